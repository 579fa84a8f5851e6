/*
 * Plain data holder with no logic. Every number is an int except ValorAnterior and ValorActual,
 * which are decimal, and Tipo is the only string, null until set.
 */
namespace WELVAVEX.AccesoTablas
{
    public class TRegAumentosRetroactivos
    {
        public decimal ValorAnterior { get; set; }
        public decimal ValorActual { get; set; }
        public int Empresa { get; set; }
        public int TipoPlanillaAplica { get; set; }
        public int NumNominaAplica { get; set; }
        public int Empleado { get; set; }
        public int NumeroAP { get; set; }
        public int TipoPlanilla { get; set; }
        public int NumNomina { get; set; }
        public int IngresoDeduccion { get; set; }
        public string Tipo { get; set; }
    }
}
