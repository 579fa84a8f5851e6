/*
 * Reads and writes rows of the RH_Traslado table, each holding an employee's origin and
 * destination area, department, section and office, keyed by Empresa, Empleado and Numero.
 * Guardar, Modificar and Eliminar take their values and key from the single record in Cols.
 * ListKey fills Cols and Listar fills ColsList, both by way of the inherited _Data DataSet and
 * Record_Col. Each public method runs its statement on _Transaccion.Conexion from the base class
 * and catches exceptions. On failure it stores the error text in MsgError, logs it with Save_Msg
 * and returns false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using WELVAVEX.AccesoTablas;

namespace WELVAVEX.RH
{
    public class TTraslado: WELVAVEX.AccesoTablas.TManagerTable
    {
        /// <summary>
        /// Single working record. It supplies the values and key for every write and the key for
        /// ListKey, and ListKey replaces it with the row it reads.
        /// </summary>
        public WELVAVEX.AccesoTablas.TRegTraslado Cols { get; set; }
        /// <summary>
        /// Result of the last successful Listar. No other method here changes it.
        /// </summary>
        public List<WELVAVEX.AccesoTablas.TRegTraslado> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty record and list so Cols and ColsList are not null before the first
        /// query, and with an empty MsgError.
        /// </summary>
        public TTraslado(Acceso_Generico pConexion): base(pConexion) {
            Cols = new WELVAVEX.AccesoTablas.TRegTraslado();
            ColsList = new List<WELVAVEX.AccesoTablas.TRegTraslado>();
            MsgError = "";
        }

        /// <summary>
        /// Updates every non-key column of the row whose key matches Cols. Empresa, Empleado and
        /// Numero are only used to find the row, so they cannot be changed here. To move a record
        /// to another key, call Eliminar and then Guardar.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool blReturn = true;

                TUpdate sqlUpdate = new TUpdate(_Transaccion.Conexion);
                sqlUpdate.Table = "RH_Traslado";
                sqlUpdate.SetValue("AreaOrigen", new TValue(Cols.AreaOrigen));
                sqlUpdate.SetValue("DeptoOrigen", new TValue(Cols.DeptoOrigen));
                sqlUpdate.SetValue("SeccionOrigen", new TValue(Cols.SeccionOrigen));
                sqlUpdate.SetValue("OficinaOrigen", new TValue(Cols.OficinaOrigen));
                sqlUpdate.SetValue("AreaDestino", new TValue(Cols.AreaDestino));
                sqlUpdate.SetValue("DeptoDestino", new TValue(Cols.DeptoDestino));
                sqlUpdate.SetValue("SeccionDestino", new TValue(Cols.SeccionDestino));
                sqlUpdate.SetValue("OficinaDestino", new TValue(Cols.OficinaDestino));
                sqlUpdate.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The change date is set with a TGetDate value rather than taken from Cols, so
                // Cols.Usuario_Fecha_Actualiza is ignored on writes.
                sqlUpdate.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                // Together, the three conditions on Empresa, Empleado and Numero pick out one
                // transfer. Dropping any of them would make the update reach other rows with the
                // same remaining values.
                sqlUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                sqlUpdate.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                sqlUpdate.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                // A false result from Execute is not an exception, so its MSG_Error is copied into
                // MsgError and logged here.
                if (!sqlUpdate.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, sqlUpdate.MSG_Error, "Modificar");
                    MsgError = sqlUpdate.MSG_Error;
                    blReturn = false;
                }
                return blReturn;
            }
            catch (Exception vEr)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, vEr.Message, "Modificar");
                MsgError = vEr.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes by the same three-column key as Modificar. Only Empresa, Empleado and Numero are
        /// read from Cols.
        /// </summary>
        public bool Eliminar()
        {
            try
            {

                bool blReturn = true;

                TDelete sqlDelete = new TDelete(_Transaccion.Conexion);
                sqlDelete.Table = "RH_Traslado";
                sqlDelete.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                sqlDelete.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                sqlDelete.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!sqlDelete.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, sqlDelete.MSG_Error, "Eliminar");
                    MsgError = sqlDelete.MSG_Error;
                    blReturn = false;
                }
                return blReturn;
            }
            catch (Exception vEr)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, vEr.Message, "Eliminar");
                MsgError = vEr.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads one transfer by the key in Cols and overwrites Cols with the stored values. It
        /// selects the same columns as Listar, so Record_Col finds both user columns.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery sqlSelect = new TQuery(_Transaccion.Conexion);
                sqlSelect.Selected(new TField("A", "Empresa"));
               sqlSelect.Selected(new TField("A", "Empleado"));
               sqlSelect.Selected(new TField("A", "Numero"));
               sqlSelect.Selected(new TField("A", "AreaOrigen"));
               sqlSelect.Selected(new TField("A", "DeptoOrigen"));
               sqlSelect.Selected(new TField("A", "SeccionOrigen"));
               sqlSelect.Selected(new TField("A", "OficinaOrigen"));
               sqlSelect.Selected(new TField("A", "AreaDestino"));
               sqlSelect.Selected(new TField("A", "DeptoDestino"));
               sqlSelect.Selected(new TField("A", "SeccionDestino"));
               sqlSelect.Selected(new TField("A", "OficinaDestino"));
               sqlSelect.Selected(new TField("A", "Usuario_Modifica"));
               sqlSelect.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                sqlSelect.From(new TFrom("RH_Traslado", "A", true));
                sqlSelect.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                sqlSelect.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                sqlSelect.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (sqlSelect.Open())
                {
                    if (sqlSelect.RowCount > 0)
                    {
                        // Record_Load reads _Data.Tables[0], so this relies on Clear leaving _Data
                        // without earlier tables before the new result is added.
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(sqlSelect.Data);
                        Record_Load();
                        return true;
                    }
                    // An empty result counts as a failure here and is logged. Cols keeps the key
                    // values the caller set.
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                    MsgError = "No se encontró el registro";
                    return false;
                }
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, sqlSelect.MSG_Error, "ListKey");
                MsgError = sqlSelect.MSG_Error;
                return false;
            }
            catch (Exception vEr)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, vEr.Message, "ListKey");
                MsgError = vEr.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts the full record, key included. Numero comes from Cols and is not generated here,
        /// so the caller must supply a value not already used for that Empresa and Empleado.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool blReturn = true;

                TInsert sqlInsert = new TInsert(_Transaccion.Conexion);
                sqlInsert.Table = "RH_Traslado";
                sqlInsert.Into("Empresa", new TValue(Cols.Empresa));
                sqlInsert.Into("Empleado", new TValue(Cols.Empleado));
                sqlInsert.Into("Numero", new TValue(Cols.Numero));
                sqlInsert.Into("AreaOrigen", new TValue(Cols.AreaOrigen));
                sqlInsert.Into("DeptoOrigen", new TValue(Cols.DeptoOrigen));
                sqlInsert.Into("SeccionOrigen", new TValue(Cols.SeccionOrigen));
                sqlInsert.Into("OficinaOrigen", new TValue(Cols.OficinaOrigen));
                sqlInsert.Into("AreaDestino", new TValue(Cols.AreaDestino));
                sqlInsert.Into("DeptoDestino", new TValue(Cols.DeptoDestino));
                sqlInsert.Into("SeccionDestino", new TValue(Cols.SeccionDestino));
                sqlInsert.Into("OficinaDestino", new TValue(Cols.OficinaDestino));
                sqlInsert.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                sqlInsert.Into("Usuario_Fecha_Actualiza", new TGetDate());
                if (!sqlInsert.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, sqlInsert.MSG_Error, "Guardar");
                    MsgError = sqlInsert.MSG_Error;
                    blReturn = false;
                }
                return blReturn;
            }
            catch (Exception vEr)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, vEr.Message, "Guardar");
                MsgError = vEr.Message;
                return false;
            }
        }

        /// <summary>
        /// Every filter is optional. A zero or negative Empresa or Empleado, or an empty Numero,
        /// leaves that column unfiltered. For example, Empresa 1, Empleado 0 and Numero "" return
        /// all transfers of company 1, and all three unset return the whole table.
        /// </summary>
        public bool Listar(WELVAVEX.AccesoTablas.ParamFilter pParam) {
            try
            {
                TQuery sqlSelect = new TQuery(_Transaccion.Conexion);
                sqlSelect.Selected(new TField("A", "Empresa"));
                sqlSelect.Selected(new TField("A", "Empleado"));
                sqlSelect.Selected(new TField("A", "Numero"));
                sqlSelect.Selected(new TField("A", "AreaOrigen"));
                sqlSelect.Selected(new TField("A", "DeptoOrigen"));
                sqlSelect.Selected(new TField("A", "SeccionOrigen"));
                sqlSelect.Selected(new TField("A", "OficinaOrigen"));
                sqlSelect.Selected(new TField("A", "AreaDestino"));
                sqlSelect.Selected(new TField("A", "DeptoDestino"));
                sqlSelect.Selected(new TField("A", "SeccionDestino"));
                sqlSelect.Selected(new TField("A", "OficinaDestino"));
                sqlSelect.Selected(new TField("A", "Usuario_Modifica"));
                sqlSelect.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                sqlSelect.From(new TFrom("RH_Traslado", "A", true));
                
                if(pParam.Empresa > 0)
                {
                    sqlSelect.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    sqlSelect.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                // Numero arrives as a string. A non-numeric value makes int.Parse throw, and the
                // catch below turns that into a false return with the parse message. The string
                // itself is what is passed to TValue, not the parsed number.
                if(!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    sqlSelect.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }

                if (sqlSelect.Open())
                {
                    if (sqlSelect.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(sqlSelect.Data);
                        Record_Load_List();
                        return true;
                    }
                    // Unlike ListKey, an empty result is not logged with Save_Msg, and ColsList
                    // keeps the list from the previous call.
                    MsgError = "No hay datos por mostrar";
                    return false;
                }
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, sqlSelect.MSG_Error, "Listar");
                MsgError = sqlSelect.MSG_Error;
                return false;
            }
            catch (Exception vEr)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, vEr.Message, "Listar");
                MsgError = vEr.Message;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds ColsList with one record per row of the first table in _Data, in the order the
        /// query returned them.
        /// </summary>
        void Record_Load_List() {
            ColsList = new List<WELVAVEX.AccesoTablas.TRegTraslado>();
            ColsList.AddRange((from item in _Data.Tables[0].AsEnumerable()
                               select Record_Col(item)));
        }
        /// <summary>
        /// Uses only the first row. With the full key in the filter, ListKey expects no more than
        /// one row anyway.
        /// </summary>
        void Record_Load() {
            Cols = new WELVAVEX.AccesoTablas.TRegTraslado();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }
        /// <summary>
        /// Maps one row to a record. Field&lt;int&gt; throws on a NULL value, and
        /// Field&lt;DateTime&gt; does the same for Usuario_Fecha_Actualiza, so a NULL in any of
        /// these columns makes the calling method return false through its catch. The two user
        /// columns are checked for presence and fall back to an empty string and 1900-01-01 when
        /// absent. That can happen only with a table whose columns differ from those selected here.
        /// </summary>
        WELVAVEX.AccesoTablas.TRegTraslado Record_Col(DataRow pItem) {
            WELVAVEX.AccesoTablas.TRegTraslado Col = new WELVAVEX.AccesoTablas.TRegTraslado();
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Numero = pItem.Field<int>("Numero");
            Col.AreaOrigen = pItem.Field<int>("AreaOrigen");
            Col.DeptoOrigen = pItem.Field<int>("DeptoOrigen");
            Col.SeccionOrigen = pItem.Field<int>("SeccionOrigen");
            Col.OficinaOrigen = pItem.Field<int>("OficinaOrigen");
            Col.AreaDestino = pItem.Field<int>("AreaDestino");
            Col.DeptoDestino = pItem.Field<int>("DeptoDestino");
            Col.SeccionDestino = pItem.Field<int>("SeccionDestino");
            Col.OficinaDestino = pItem.Field<int>("OficinaDestino");
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<string>("Usuario_Modifica") : "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900, 1, 1);
            return Col;
        }
    }
}
