/*
 * Plain data holder. CtaContable and the five Centro_Costo fields are ints that start at 0, and id
 * is lowercase while Empresa is not.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegTipoCxC
    {
        public string Nombre { get; set; }
        public int CtaContable { get; set; }
        public int Centro_Costo { get; set; }
        public string Usuario_Modifica { get; set; }
        public int Centro_Costo2 { get; set; }
        public int Centro_Costo3 { get; set; }
        public int Centro_Costo4 { get; set; }
        public int Centro_Costo5 { get; set; }
        public int id { get; set; }
        public int Empresa { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
    }
}
