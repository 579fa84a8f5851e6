/*
 * Plain data holder with no logic. Estado is a short, and Monto and Porcentaje are decimal.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegCargaAumentoExcel
    {
        public int Id { get; set; }
        public int Empresa { get; set; }
        public string Usuario_Crea { get; set; }
        public DateTime Fecha_crea { get; set; }
        public string Comentario { get; set; }
        public decimal Monto { get; set; }
        public decimal Porcentaje { get; set; }
        public short Estado { get; set; }
        public string Usuario_Modifica { get; set; }
        public string Usuario_Carga { get; set; }
        /// <summary>
        /// Fecha_Carga and Fecha_Aplica are nullable, so they can stay null until set, while
        /// Fecha_crea defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? Fecha_Carga { get; set; }
        public string Usuario_aplica { get; set; }
        public DateTime? Fecha_Aplica { get; set; }
        public string EstadoDesc { get; set; }
    }
}
