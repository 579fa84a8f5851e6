/*
 * Holds one row for THijos. The example saves one without Linea, then reads it back by Empresa,
 * Empleado and Linea 1.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegHijos
    {
        public int Empleado { get; set; }
        public int Empresa { get; set; }
        public int Linea { get; set; }
        public string Nombre { get; set; }
        public DateTime Fec_Nacimiento { get; set; }
        public string Usuario { get; set; }
        public string Usuario_Modifica { get; set; }
    }
}
