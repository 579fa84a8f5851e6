/*
 * Record that TTipoDocumentos saves from Cols and lists in ColsList; Id is a short.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegTipoDocumentos
    {
        public string Descripcion { get; set; }
        public string Usuario_Modifica { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
        public short Id { get; set; }
        public int Empresa { get; set; }
    }
}
