/*
 * Plain data holder with no logic. Its three DateTime fields start at DateTime.MinValue and its
 * strings start at null.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegDocumentosxEmpleado
    {
        public string Estado { get; set; }
        public string Usuario_Inactiva { get; set; }
        public string Motivo_Anula { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        /// <summary>
        /// A short, the same type as TRegTipoDocumentos.Id, so a document type's Id can be assigned
        /// here without a cast.
        /// </summary>
        public short IdTipoDocumento { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaObtencion { get; set; }
        public string Ubicacion { get; set; }
        public string Usuario_Crea { get; set; }
        public DateTime Fecha_Crea { get; set; }
        public DateTime Fecha_Inactiva { get; set; }
        public string NombreTipoDoc { get; set; }
        public string NomCompleto { get; set; }
    }
}
