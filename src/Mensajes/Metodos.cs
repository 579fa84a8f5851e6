using System.Diagnostics;

namespace WELVAVEX.Mensajes
{
    public static class Metodos
    {
        /// <summary>
        /// Registra el mensaje con la clase que lo envía y el método, en System.Diagnostics.Trace.
        /// </summary>
        public static void Save_Msg(object pSender, string pMsg, string pMetodo)
        {
            Trace.WriteLine(pSender.GetType().Name + "." + pMetodo + ": " + pMsg);
        }
    }
}
