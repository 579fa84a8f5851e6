using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;

namespace WELVAVEX.AccesoDatos
{
    /// <summary>
    /// Abre la conexión a MariaDB y ejecuta un comando: su texto y sus parámetros @p0, @p1...
    /// en el orden de la lista. Devuelve un DataTable o la cantidad de filas afectadas.
    /// </summary>
    public class TConexionBD
    {
        readonly string _CadenaConexion;

        public TConexionBD(string pCadenaConexion)
        {
            // Los parámetros OutPut de un procedimiento viajan como variables de sesión (@SpSalida...)
            _CadenaConexion = new MySqlConnectionStringBuilder(pCadenaConexion) { AllowUserVariables = true }.ConnectionString;
        }

        public DataTable Consultar(string pSql, IList<object> pParametros)
        {
            using (MySqlConnection Conexion = new MySqlConnection(_CadenaConexion))
            using (MySqlCommand Comando = Crear(Conexion, pSql, pParametros))
            {
                DataTable Tabla = new DataTable();
                new MySqlDataAdapter(Comando).Fill(Tabla);
                return Tabla;
            }
        }

        public int Ejecutar(string pSql, IList<object> pParametros)
        {
            using (MySqlConnection Conexion = new MySqlConnection(_CadenaConexion))
            using (MySqlCommand Comando = Crear(Conexion, pSql, pParametros))
            {
                return Comando.ExecuteNonQuery();
            }
        }

        static MySqlCommand Crear(MySqlConnection pConexion, string pSql, IList<object> pParametros)
        {
            pConexion.Open();
            MySqlCommand Comando = new MySqlCommand(pSql, pConexion);
            for (int i = 0; i < pParametros.Count; i++)
            {
                Comando.Parameters.AddWithValue("@p" + i, pParametros[i] ?? DBNull.Value);
            }
            return Comando;
        }
    }
}
