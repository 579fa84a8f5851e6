/*
 * Plain data holder. Empresa, Empleado and Numero are ints, the two salary fields are decimal, and
 * Usuario_Fecha_Actualiza defaults to DateTime.MinValue.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegAumento
    {
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public decimal SalarioAnterior { get; set; }
        public decimal SalarioActual { get; set; }
        public string Tipo { get; set; }
        public string Usuario_Modifica { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
    }
}
