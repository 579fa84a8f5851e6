/*
 * Plain data holder. The salary, accumulated and day fields are decimal, and Empresa, Empleado,
 * Mes and Ano are ints that start at 0.
 */
namespace WELVAVEX.AccesoTablas
{
    public class TRegPreLiquidacionSalDevengados
    {
        public decimal SalarioDiario { get; set; }
        public decimal SalarioMes { get; set; }
        public decimal AcumCesantia { get; set; }
        public decimal AcumVacaciones { get; set; }
        public decimal DiasLaborados { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Mes { get; set; }
        public int Ano { get; set; }
    }
}
