using System;

namespace WELVAVEX.AccesoTablas.TExceptions
{
    /// <summary>
    /// La sentencia no se puede armar (por ejemplo un TInsert o un TDelete sin Table).
    /// Execute y Open la atrapan como cualquier error y la dejan en MSG_Error.
    /// </summary>
    public class TSentenciaInvalida : Exception
    {
        public TSentenciaInvalida(string pMensaje) : base(pMensaje)
        {
        }
    }
}
