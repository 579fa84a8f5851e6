/*
 * Plain data holder with no logic. Tipo is an int, and DiasAAplicar, DiasAplicados and
 * MontoPagoDia are decimal. Apart from Usuario_Fecha_Actualiza, its dates come in two pairs:
 * Desde/Hasta and Info_Desde/Info_Hasta.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegIncapacidad
    {
        public int Tipo { get; set; }
        public DateTime Desde { get; set; }
        public DateTime Hasta { get; set; }
        public decimal DiasAAplicar { get; set; }
        public decimal DiasAplicados { get; set; }
        public string Motivo { get; set; }
        public string Estado { get; set; }
        public int IdDetalleAP { get; set; }
        public decimal MontoPagoDia { get; set; }
        public DateTime Info_Desde { get; set; }
        public DateTime Info_Hasta { get; set; }
        public string Usuario_Modifica { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
        /// <summary>
        /// Unlike the other records here, this one carries MsgError and Version strings, both null
        /// until set.
        /// </summary>
        public string MsgError { get; set; }
        public string NomCompleto { get; set; }
        public string TipoDesc { get; set; }
        public string Version { get; set; }
    }
}
