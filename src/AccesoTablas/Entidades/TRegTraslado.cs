/*
 * Plain data holder with four origin fields (AreaOrigen, DeptoOrigen, SeccionOrigen and
 * OficinaOrigen) and their four Destino counterparts. All are ints that start at 0, alongside
 * Empresa, Empleado and Numero.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegTraslado
    {
        public int AreaOrigen { get; set; }
        public int DeptoOrigen { get; set; }
        public int SeccionOrigen { get; set; }
        public int OficinaOrigen { get; set; }
        public int AreaDestino { get; set; }
        public int DeptoDestino { get; set; }
        public int SeccionDestino { get; set; }
        public int OficinaDestino { get; set; }
        public string Usuario_Modifica { get; set; }
        public int Empresa { get; set; }
        public int Empleado { get; set; }
        public int Numero { get; set; }
        public DateTime Usuario_Fecha_Actualiza { get; set; }
    }
}
