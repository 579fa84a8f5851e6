using System;
using System.Data;
using WELVAVEX.Mensajes;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>
    /// La transacción del manager: su Conexion es el Acceso_Generico que recibió.
    /// </summary>
    public class TTransaccion
    {
        public Acceso_Generico Conexion { get; }

        public TTransaccion(Acceso_Generico pConexion)
        {
            Conexion = pConexion;
        }
    }

    /// <summary>
    /// Base de los managers: la conexión, los datos leídos y el último mensaje de error.
    /// </summary>
    public class TManagerTable
    {
        protected TTransaccion _Transaccion;
        protected DataSet _Data;
        protected bool _Eof;

        public string MsgError { get; set; }

        public TManagerTable(Acceso_Generico pConexion)
        {
            _Transaccion = new TTransaccion(pConexion);
            _Data = new DataSet();
            _Eof = true;
        }

        /// <summary>
        /// Vacía los datos, así la siguiente tabla agregada queda en el índice 0.
        /// </summary>
        public void Clear()
        {
            _Data.Tables.Clear();
        }

        /// <summary>
        /// MAX(campo) + 1 de la tabla; 1 si la tabla está vacía, -1 si la consulta falla.
        /// </summary>
        public int GetNext_Identity(string pTabla, string pCampo)
        {
            TQuery qry = new TQuery(_Transaccion.Conexion);
            qry.Selected(new TMax(new TField(pCampo), "Maximo"));
            qry.From(new TFrom(pTabla, ""));
            if (!qry.Open())
            {
                Metodos.Save_Msg(this, qry.MSG_Error, "GetNext_Identity");
                MsgError = qry.MSG_Error;
                return -1;
            }
            return qry.Data.Rows[0].IsNull("Maximo") ? 1 : Convert.ToInt32(qry.Data.Rows[0]["Maximo"]) + 1;
        }
    }
}
