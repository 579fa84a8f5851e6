/*
 * Plain data holder. PuestoAnterior and PuestoActual are ints, like Empresa, Empleado and Numero,
 * and Usuario_Fecha_Actualiza defaults to DateTime.MinValue.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegCambioPuestos
    {
        public int PuestoAnterior { get; set; }
        public int PuestoActual { get; set; }
        public string Usuario_Modifica { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
    }
}
