using System;
using WELVAVEX.AccesoDatos;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>
    /// La conexión que el llamador entrega a cada manager. Sin cadena, toma la del ajuste
    /// WELVAVEX_CONEXION, y si no está, la base local que arranca db/setup.sh.
    /// </summary>
    public class Acceso_Generico : TConexionBD
    {
        const string Ajuste = "WELVAVEX_CONEXION";

        public Acceso_Generico(string pCadenaConexion = null)
            : base(pCadenaConexion ?? Environment.GetEnvironmentVariable(Ajuste)
                   ?? "Server=localhost;Port=3307;Database=welvavex_rh;User ID=welvavex;Password=welvavex")
        {
        }
    }
}
