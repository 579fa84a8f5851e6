/*
 * Plain data holder. Monto is decimal, TipoCXC is an int and Beneficiario_CXC is a string.
 */
namespace WELVAVEX.AccesoTablas
{
    public class TRegPreLiquidacionCXC
    {
        public decimal Monto { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int TipoCXC { get; set; }
        public string Beneficiario_CXC { get; set; }
    }
}
