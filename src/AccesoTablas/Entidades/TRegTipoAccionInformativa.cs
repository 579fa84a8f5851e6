/*
 * Plain data holder whose id, nombre and fecha_Actualizacion start lowercase.
 */
using System;

namespace WELVAVEX.AccesoTablas
{
    public class TRegTipoAccionInformativa
    {
        public int id { get; set; }
        public string nombre { get; set; }
        public string Usuario_Modifica { get; set; }
        public DateTime fecha_Actualizacion { get; set; }
    }
}
