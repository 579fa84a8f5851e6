/*
 * Plain data holder. CategoriaOrigen and CategoriaDestino are ints and SalarioAnterior and
 * SalarioActual are decimals, next to the Empresa, Empleado and Numero ints.
 */
namespace WELVAVEX.AccesoTablas
{
    public class TRegCategoriasAP
    {
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public int CategoriaOrigen { get; set; }
        public int CategoriaDestino { get; set; }
        public decimal SalarioAnterior { get; set; }
        public decimal SalarioActual { get; set; }
        public string Usuario_Modifica { get; set; }
    }
}
