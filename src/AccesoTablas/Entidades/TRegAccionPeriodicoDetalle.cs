/*
 * Plain data holder with no logic. Empresa, Empleado, Numero and IdDetalle are ints that start at
 * 0, Desde and Hasta start at DateTime.MinValue, and UltimoReg starts false.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegAccionPeriodicoDetalle
    {
        public string Estado { get; set; }
        public DateTime Desde { get; set; }
        public DateTime Hasta { get; set; }
        public decimal DiasAAplicar { get; set; }
        public bool UltimoReg { get; set; }
        public string Usuario_Modifica { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public int IdDetalle { get; set; }
        public string EstadoAct { get; set; }
    }
}
