/*
 * Plain data holder. Its empresa, empleado and numero fields are lowercase, unlike the other
 * records, and C# names are case-sensitive, so code must use that spelling.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegRecargos
    {
        public DateTime Desde { get; set; }
        public int Planillas { get; set; }
        public int Planillas_aplicadas { get; set; }
        public string Tipo { get; set; }
        public decimal Monto { get; set; }
        public string Usuario_Modifica { get; set; }
        public int empresa { get; set; }
        public int empleado { get; set; }
        public int numero { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
        public string NomCompleto { get; set; }
    }
}
