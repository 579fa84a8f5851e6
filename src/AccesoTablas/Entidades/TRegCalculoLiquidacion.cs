/*
 * Plain data holder. MontoDia, Monto, DiasLaborados, MontoVaca and MontoCesa are decimal, Mes and
 * Ano are ints, and Periodo is a string.
 */
namespace WELVAVEX.AccesoTablas
{
    public class TRegCalculoLiquidacion
    {
        public string Periodo { get; set; }
        public decimal MontoDia { get; set; }
        public decimal Monto { get; set; }
        public decimal DiasLaborados { get; set; }
        public decimal MontoVaca { get; set; }
        public decimal MontoCesa { get; set; }
        public int Mes { get; set; }
        public int Ano { get; set; }
    }
}
