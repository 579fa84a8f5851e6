/*
 * Plain data holder. Horas is decimal, so it can hold values such as 1.5, Fecha starts at
 * DateTime.MinValue, and Estado and Motivo are strings.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegHorasNoLaboradas
    {
        public DateTime Fecha { get; set; }
        public decimal Horas { get; set; }
        public string Motivo { get; set; }
        public string Usuario_Modifica { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
        public string NomCompleto { get; set; }
        public string Estado { get; set; }
    }
}
