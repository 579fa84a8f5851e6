/*
 * Plain data holder. Monto is decimal, IngresoDeduccion is an int and Tipo is a string.
 */
namespace WELVAVEX.AccesoTablas
{
    public class TRegPreLiquidacionSalario
    {
        public decimal Monto { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int IngresoDeduccion { get; set; }
        public string Tipo { get; set; }
    }
}
