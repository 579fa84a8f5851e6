/*
 * Plain data holder with no logic, and the widest record in this set. Day counts and amounts are
 * decimal, except DiasAguinaldo and DiasBono14, which are short. Tipo and AsientoConta are ints,
 * and the four DateTime fields start at DateTime.MinValue.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegLiquidacion
    {
        public DateTime Fecha_Ingreso { get; set; }
        public DateTime Fecha_Salida { get; set; }
        public int Tipo { get; set; }
        public decimal ProCesantia { get; set; }
        public decimal ProVacaciones { get; set; }
        public decimal DiasVacaciones { get; set; }
        public decimal DiasCesantia { get; set; }
        public decimal DiasPreaviso { get; set; }
        public decimal DiasLactancia { get; set; }
        public decimal SalarioNeto { get; set; }
        public decimal AcumAguinaldo { get; set; }
        public decimal AportePatrono { get; set; }
        public string Motivo { get; set; }
        public decimal DiasPreavRe { get; set; }
        public decimal DiasOtrosRe { get; set; }
        public decimal MontoRebaja { get; set; }
        public decimal MontoLiq { get; set; }
        public string Comentario { get; set; }
        public int AsientoConta { get; set; }
        public DateTime Fecha_Cese { get; set; }
        public string Usuario_Modifica { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
        public decimal TotalCesantia { get; set; }
        public decimal TotalPreaviso { get; set; }
        public decimal TotalVacaciones { get; set; }
        public decimal TotalAguinaldo { get; set; }
        public decimal TotalBono14 { get; set; }
        /// <summary>
        /// These two are short, unlike the decimal day counts above, so they hold only whole
        /// numbers up to 32767.
        /// </summary>
        public short DiasAguinaldo { get; set; }
        public short DiasBono14 { get; set; }
        /// <summary>
        /// Dias_AdelantoCesantia and Total_AdelantoCesantia are decimal, like the other totals, and
        /// start at 0.
        /// </summary>
        public decimal Dias_AdelantoCesantia { get; set; }
        public decimal Total_AdelantoCesantia { get; set; }
        /// <summary>
        /// Beneficiario_Liquidacion, Beneficiario_Preaviso and Beneficiario_OtrosDias are
        /// independent strings, each null until set.
        /// </summary>
        public string Beneficiario_Liquidacion { get; set; }
        public string Beneficiario_Preaviso { get; set; }
        public string Beneficiario_OtrosDias { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
    }
}
