/*
 * Carries the filter values that a manager's Listar receives, and holds no logic. Every field
 * starts at its default value (0, null, false or DateTime.MinValue), so a caller sets only what it
 * needs. The example sets only Empresa = 1 when it lists document types.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class ParamFilter
    {
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Id { get; set; }
        public string Numero { get; set; }
        public string Tipo { get; set; }
        public int intTipo { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public DateTime Fecha { get; set; }
        public string EstadoHoras { get; set; }
        public string EstadoDoc { get; set; }
        public int TipoDoc { get; set; }
        public bool SoloActivos { get; set; }
        public int CtaContable { get; set; }
        public int Centro_Costo { get; set; }
        public int Ingreso { get; set; }
        public int Mes { get; set; }
        public int Anno { get; set; }
        public int TipoPlanilla { get; set; }
        public int NumNomina { get; set; }
    }
}
