/*
 * Plain data holder. MontoAplica, SalarioActual, MontoAplicaSug and Salario_Base_Extranjera are
 * decimal, and Moneda_Salario is an int.
 */
namespace WELVAVEX.AccesoTablas
{
    public class TRegCargaAumentoExcelDetalle
    {
        public int Empresa { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// AccionGenerada is the only nullable field, so it can be null, while the other ints start
        /// at 0.
        /// </summary>
        public int? AccionGenerada { get; set; }
        public int Empleado { get; set; }
        public decimal MontoAplica { get; set; }
        public string Nombre { get; set; }
        public string Cedula { get; set; }
        public decimal SalarioActual { get; set; }
        public decimal MontoAplicaSug { get; set; }
        public int Moneda_Salario { get; set; }
        public decimal Salario_Base_Extranjera { get; set; }
        public string Usuario_Modifica { get; set; }
    }
}
