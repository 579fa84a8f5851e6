/*
 * Plain data holder with no logic. Fecha, Desde, Hasta and Usuario_Fecha_Actualiza start at
 * DateTime.MinValue and DiasAplicar is decimal. Tipo is a string here, unlike the int Tipo in
 * TRegIncapacidad.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegCese
    {
        public string Tipo { get; set; }
        public DateTime Fecha { get; set; }
        public decimal DiasAplicar { get; set; }
        public DateTime Desde { get; set; }
        public DateTime Hasta { get; set; }
        public string Usuario_Modifica { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
        public string NomCompleto { get; set; }
        public string TipoDesc { get; set; }
    }
}
