/*
 * Plain data holder. Tipo and TipoPago are strings, DiasPaga is an int, PorcentajePaga is decimal,
 * AcumCompleto is a bool that starts false, and id is lowercase.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegTipoIncapacidad
    {
        public string Tipo { get; set; }
        public string Descripcion { get; set; }
        public string TipoPago { get; set; }
        public bool AcumCompleto { get; set; }
        public int DiasPaga { get; set; }
        public decimal PorcentajePaga { get; set; }
        public string Tipo_CalculoDeduccion { get; set; }
        public string Usuario_Modifica { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
        public int id { get; set; }
    }
}
