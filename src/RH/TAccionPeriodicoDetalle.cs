/*
 * Reads and writes the detail rows of RH_AccionPeriodicoDetalle, each keyed by Empresa, Empleado,
 * Numero and idDetalle, on the connection held in the inherited _Transaccion. The write methods
 * build a TUpdate, TInsert or TDelete from the record in Cols or from their parameters and run it.
 * On failure they return false, put the error text in MsgError and pass it to Metodos.Save_Msg.
 * The list methods build a TQuery and, when it returns rows, move the result into the inherited
 * _Data. Record_Load_List then turns each row into a record in ColsList through Record_Col.
 * Callers fill Cols before calling Modificar, AnularGral, Guardar or ListarDias, because those
 * read their keys and values from it.
 */
#region Using
using System;
using System.Data;
using WELVAVEX.Mensajes;
using WELVAVEX.AccesoTablas;
#endregion
namespace WELVAVEX.RH
{
    /// <summary>
    /// Table manager for the detail rows; _Transaccion, _Data, _Eof, Clear and MsgError are used
    /// here without being declared, so they come from TManagerTable.
    /// </summary>
    public class TAccionPeriodicoDetalle : TManagerTable
    {
        #region "Propiedades"
        /// <summary>
        /// Single working record: it is the input for Modificar, AnularGral, Guardar and
        /// ListarDias, which read every key and value from it.
        /// </summary>
        public TRegAccionPeriodicoDetalle Cols { get; set; }
        /// <summary>
        /// Output of the list methods, rebuilt only when a query returns at least one row; after a
        /// failed or empty query it still holds the previous result.
        /// </summary>
        public System.Collections.Generic.List<TRegAccionPeriodicoDetalle> ColsList { get; set; }
        #endregion
        #region "Metodos"
        /// <summary>
        /// Constructor
        /// </summary>
        public TAccionPeriodicoDetalle(Acceso_Generico pConexion) : base(pConexion)
        {
            // Both are created here so a caller can set fields on Cols and read ColsList straight
            // away without a null check.
            Cols = new TRegAccionPeriodicoDetalle();
            ColsList = new System.Collections.Generic.List<TRegAccionPeriodicoDetalle>();
            MsgError = "";
        }
        /// <summary>
        /// Rewrites one detail row matched on all four key columns with the values in Cols; if no
        /// row matches, what Execute returns decides the result.
        /// </summary>
        public bool Modificar()
        {
            try
            {

                Boolean _Respuesta = true;
                TUpdate _Update = new TUpdate(_Transaccion.Conexion);

                _Update.Table = "RH_AccionPeriodicoDetalle";
                _Update.SetValue("Estado", new TValue(Cols.Estado));
                // Desde and Hasta are sent as eight-digit year, month, day text built by the
                // yyyyMMdd format, not as date values; Guardar uses the same format.
                _Update.SetValue("Desde", new TValue(string.Format("{0:yyyyMMdd}", Cols.Desde)));
                _Update.SetValue("Hasta", new TValue(string.Format("{0:yyyyMMdd}", Cols.Hasta)));
                _Update.SetValue("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                _Update.SetValue("UltimoReg", new TValue(Cols.UltimoReg));
                _Update.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // This column gets its value from TGetDate, not from Cols, and only updates set
                // it; Guardar does not write it.
                _Update.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                _Update.Where(new TField("Empresa"), OperadoresFiltros.eq, new TValue(Cols.Empresa));
                _Update.Where(new TField("Empleado"), OperadoresFiltros.eq, new TValue(Cols.Empleado));
                _Update.Where(new TField("Numero"), OperadoresFiltros.eq, new TValue(Cols.Numero));
                _Update.Where(new TField("idDetalle"), OperadoresFiltros.eq, new TValue(Cols.IdDetalle));
                // A false Execute and a thrown exception end the same way: logged, copied to
                // MsgError, result false.
                if (!(_Update.Execute()))
                {
                    Metodos.Save_Msg(this, _Update.MSG_Error, "Modificar");
                    MsgError = _Update.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Changes Estado for every detail of one action (Empresa, Empleado, Numero) whose current
        /// state equals Cols.EstadoAct. Because there is no idDetalle filter, it can change many
        /// rows or none. Cols.Estado carries the new state and Cols.EstadoAct the state to match.
        /// </summary>
        public bool AnularGral()
        {
            try
            {

                Boolean _Respuesta = true;
                TUpdate _Update = new TUpdate(_Transaccion.Conexion);

                _Update.Table = "RH_AccionPeriodicoDetalle";
                _Update.SetValue("Estado", new TValue(Cols.Estado));
                _Update.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                _Update.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                _Update.Where(new TField("Empresa"), OperadoresFiltros.eq, new TValue(Cols.Empresa));
                _Update.Where(new TField("Empleado"), OperadoresFiltros.eq, new TValue(Cols.Empleado));
                _Update.Where(new TField("Numero"), OperadoresFiltros.eq, new TValue(Cols.Numero));
                // This filter on the old state keeps rows already in another state out of the
                // update; for example, with EstadoAct "P" and Estado "X", only rows still in "P"
                // become "X".
                _Update.Where(new TField("Estado"), OperadoresFiltros.eq, new TValue(Cols.EstadoAct));
                if (!(_Update.Execute()))
                {
                    Metodos.Save_Msg(this, _Update.MSG_Error, "Modificar");
                    MsgError = _Update.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts one detail row from Cols; the insert gives no idDetalle, so that column gets its
        /// value outside this method.
        /// </summary>
        public bool Guardar()
        {
            try
            {

                Boolean _Respuesta = true;
                TInsert _Insert = new TInsert(_Transaccion.Conexion);

                _Insert.Table = "RH_AccionPeriodicoDetalle";
                _Insert.Into("Empresa", new TValue(Cols.Empresa));
                _Insert.Into("Empleado", new TValue(Cols.Empleado));
                _Insert.Into("Numero", new TValue(Cols.Numero));
                _Insert.Into("Estado", new TValue(Cols.Estado));
                _Insert.Into("Desde", new TValue(string.Format("{0:yyyyMMdd}", Cols.Desde)));
                _Insert.Into("Hasta", new TValue(string.Format("{0:yyyyMMdd}", Cols.Hasta)));
                _Insert.Into("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                _Insert.Into("UltimoReg", new TValue(Cols.UltimoReg));
                _Insert.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // On success MsgError is not cleared, so it can still hold text from an earlier
                // failed call.
                if (!(_Insert.Execute()))
                {
                    Metodos.Save_Msg(this, _Insert.MSG_Error, "Guardar");
                    MsgError = _Insert.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Deletes by action key; pId 0 drops the idDetalle filter and removes every detail of the
        /// action. For example, Eliminar(1, 25, 3, 0) deletes all details of action 3 for employee
        /// 25 in company 1, while Eliminar(1, 25, 3, 7) deletes only detail 7.
        /// </summary>
        public bool Eliminar(int pEmpresa, int pEmpleado, int pNumero, int pId)
        {
            try
            {

                Boolean _Respuesta = true;
                TDelete _Delete = new TDelete(_Transaccion.Conexion);

                _Delete.Table = "RH_AccionPeriodicoDetalle";
                _Delete.Where(new TField("Empresa"), OperadoresFiltros.eq, new TValue(pEmpresa));
                _Delete.Where(new TField("Empleado"), OperadoresFiltros.eq, new TValue(pEmpleado));
                _Delete.Where(new TField("Numero"), OperadoresFiltros.eq, new TValue(pNumero));
                if (pId != 0)
                {
                    _Delete.Where(new TField("idDetalle"), OperadoresFiltros.eq, new TValue(pId));
                }
                if (!(_Delete.Execute()))
                {
                    Metodos.Save_Msg(this, _Delete.MSG_Error, "Eliminar");
                    MsgError = _Delete.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Deletes the rows in a linked table whose idDetalleAP points at a detail of this action
        /// in state pEstado. The detail rows themselves are left in place.
        /// </summary>
        public bool EliminarAccionPDetaLigue(int pEmpresa, int pEmpleado, int pNumero, string pEstado, string pTipoAccion)
        {
            try
            {
                Boolean _Respuesta = true;
                // This query is never opened here; it is built first and then passed to the delete
                // as an IN subquery, so the linked rows are found and deleted in one statement.
                TQuery _SelectIdDetalle = new TQuery(_Transaccion.Conexion);
                _SelectIdDetalle.Selected(new TField("A", "idDetalle"));
                _SelectIdDetalle.From(new TFrom("RH_AccionPeriodicodetalle", "A", true));
                _SelectIdDetalle.Where(new TField("A", "Empresa"), OperadoresFiltros.eq, new TValue(pEmpresa));
                _SelectIdDetalle.Where(new TField("A", "Empleado"), OperadoresFiltros.eq, new TValue(pEmpleado));
                _SelectIdDetalle.Where(new TField("A", "Numero"), OperadoresFiltros.eq, new TValue(pNumero));
                _SelectIdDetalle.Where(new TField("A", "Estado"), OperadoresFiltros.eq, new TValue(pEstado));

                TDelete _Delete = new TDelete(_Transaccion.Conexion);
                // Only the codes "PE", "IN" and "SU" choose a table; any other code leaves
                // _Delete.Table unset before the delete runs.
                switch (pTipoAccion)
                {
                    case "PE":
                        _Delete.Table = "RH_Permisos";
                        break;
                    case "IN":
                        _Delete.Table = "RH_Incapacidad";
                        break;
                    case "SU":
                        _Delete.Table = "RH_Suspencion";
                        break;
                }

                _Delete.Where(new TField("Empresa"), OperadoresFiltros.eq, new TValue(pEmpresa));
                _Delete.Where(new TField("Empleado"), OperadoresFiltros.eq, new TValue(pEmpleado));
                // The linked row must also carry the same Estado as the details, so a detail and
                // its linked row in different states are not matched.
                _Delete.Where(new TField("Estado"), OperadoresFiltros.eq, new TValue(pEstado));
                // The value argument is null because the fourth argument, the subquery, supplies
                // the IN list.
                _Delete.Where(new TField("idDetalleAP"), OperadoresFiltros.@in, null, _SelectIdDetalle);

 
                if (!(_Delete.Execute()))
                {
                    Metodos.Save_Msg(this, _Delete.MSG_Error, "Eliminar");
                    MsgError = _Delete.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Lists details with filters taken from pParam: Empresa is always applied, and the others
        /// only when set.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery _SelectTodo = new TQuery(_Transaccion.Conexion);
                _SelectTodo.Selected(new TField("A", "Empresa"));
                _SelectTodo.Selected(new TField("A", "Empleado"));
                _SelectTodo.Selected(new TField("A", "Numero"));
                _SelectTodo.Selected(new TField("A", "idDetalle"));
                _SelectTodo.Selected(new TField("A", "Estado"));
                _SelectTodo.Selected(new TField("A", "Desde"));
                _SelectTodo.Selected(new TField("A", "Hasta"));
                _SelectTodo.Selected(new TField("A", "DiasAAplicar"));
                _SelectTodo.Selected(new TField("A", "UltimoReg"));
 
                _SelectTodo.From(new TFrom("RH_AccionPeriodicoDetalle", "A", true));
                _SelectTodo.Where(new TField("A", "Empresa"), OperadoresFiltros.eq, new TValue(pParam.Empresa));
                // An Empleado of zero or less means all employees of the company.
                if(pParam.Empleado > 0)
                {
                    _SelectTodo.Where(new TField("A", "Empleado"), OperadoresFiltros.eq, new TValue(pParam.Empleado));
                }
                // int.Parse throws on text that is not a number; that lands in the catch, so
                // Listar returns false with the parse message. The filter itself is given the
                // original string, not the parsed int.
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    _SelectTodo.Where(new TField("A", "Numero"), OperadoresFiltros.eq, new TValue(pParam.Numero));
                }
                // Descripcion is reused here as the Estado filter; an empty string lists every
                // state.
                if (pParam.Descripcion != "")
                {
                    _SelectTodo.Where(new TField("A", "Estado"), OperadoresFiltros.eq, new TValue(pParam.Descripcion));
                }
                if (_SelectTodo.Open())
                {
                    // With no rows, nothing is logged and _Data and ColsList keep their previous
                    // contents.
                    if (_SelectTodo.RowCount > 0)//si hay datos
                    {
                        _Eof = false;
                        // Record_Load_List reads _Data.Tables[0], so it picks up this result only
                        // if Clear leaves the set with no tables before the Add.
                        Clear();
                        _Data.Tables.Add(_SelectTodo.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, _SelectTodo.MSG_Error, "Listar");
                    MsgError = _SelectTodo.MSG_Error;
                    return false;
                }


            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Lists the details of one action number across every employee of the company (Empleado
        /// greater than zero) whose state is not pEstado. For example, with pEstado "A" it returns
        /// rows in every other state.
        /// </summary>
        public bool ListarPorEstadoDistintoDe(int pEmpresa, int pNumero, string pEstado)
        {
            try
            {
                TQuery _SelectTodo = new TQuery(_Transaccion.Conexion);
                _SelectTodo.Selected(new TField("A", "Empresa"));
                _SelectTodo.Selected(new TField("A", "Empleado"));
                _SelectTodo.Selected(new TField("A", "Numero"));
                _SelectTodo.Selected(new TField("A", "idDetalle"));
                _SelectTodo.Selected(new TField("A", "Estado"));
                _SelectTodo.Selected(new TField("A", "Desde"));
                _SelectTodo.Selected(new TField("A", "Hasta"));
                _SelectTodo.Selected(new TField("A", "DiasAAplicar"));
                _SelectTodo.Selected(new TField("A", "UltimoReg"));

                _SelectTodo.From(new TFrom("RH_AccionPeriodicoDetalle", "A", true));
                _SelectTodo.Where(new TField("A", "Empresa"), OperadoresFiltros.eq, new TValue(pEmpresa));
                // With this filter, rows with Empleado zero or below are never listed.
                _SelectTodo.Where(new TField("A", "Empleado"), OperadoresFiltros.gt, new TValue(0));
                _SelectTodo.Where(new TField("A", "Numero"), OperadoresFiltros.eq, new TValue(pNumero));
                _SelectTodo.Where(new TField("A", "Estado"), OperadoresFiltros.ne, new TValue(pEstado));
                if (_SelectTodo.Open())
                {
                    if (_SelectTodo.RowCount > 0)//si hay datos
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_SelectTodo.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    // The log entry is labelled "Listar", the same as Listar, so the two methods
                    // cannot be told apart in the log by name.
                    Metodos.Save_Msg(this, _SelectTodo.MSG_Error, "Listar");
                    MsgError = _SelectTodo.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Lists the details that match the full action key and the state in Cols.
        /// </summary>
        public bool ListarDias()
        {
            try
            {
                TQuery _SelectTodo = new TQuery(_Transaccion.Conexion);
                _SelectTodo.Selected(new TField("A", "Empresa"));
                _SelectTodo.Selected(new TField("A", "Empleado"));
                _SelectTodo.Selected(new TField("A", "Numero"));
                _SelectTodo.Selected(new TField("A", "idDetalle"));
                _SelectTodo.Selected(new TField("A", "Estado"));
                _SelectTodo.Selected(new TField("A", "Desde"));
                _SelectTodo.Selected(new TField("A", "Hasta"));
                _SelectTodo.Selected(new TField("A", "DiasAAplicar"));
                _SelectTodo.Selected(new TField("A", "UltimoReg"));

                _SelectTodo.From(new TFrom("RH_AccionPeriodicoDetalle", "A", true));
                _SelectTodo.Where(new TField("A", "Empresa"), OperadoresFiltros.eq, new TValue(Cols.Empresa));
                _SelectTodo.Where(new TField("A", "Empleado"), OperadoresFiltros.eq, new TValue(Cols.Empleado));
                _SelectTodo.Where(new TField("A", "Numero"), OperadoresFiltros.eq, new TValue(Cols.Numero));
                _SelectTodo.Where(new TField("A", "Estado"), OperadoresFiltros.eq, new TValue(Cols.Estado));
                if (_SelectTodo.Open())
                {
                    if (_SelectTodo.RowCount > 0)//si hay datos
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_SelectTodo.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // Unlike the other list methods, an empty result leaves MsgError empty. A
                        // caller can therefore tell no rows (false, empty MsgError) from a failure
                        // (false, text in MsgError).
                        MsgError = "";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, _SelectTodo.MSG_Error, "Listar");
                    MsgError = _SelectTodo.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Builds a new list, so earlier results are dropped; each row of the first table in _Data
        /// becomes one record, in table order.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new System.Collections.Generic.List<TRegAccionPeriodicoDetalle>();
            foreach (DataRow item in _Data.Tables[0].Rows)
            {
                TRegAccionPeriodicoDetalle _Reg = new TRegAccionPeriodicoDetalle();
                _Reg = Record_Col(item);
                ColsList.Add(_Reg);
            }
        }
        /// <summary>
        /// Reads only the first row of the first table, so it throws on an empty table.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegAccionPeriodicoDetalle();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }
        /// <summary>
        /// Maps one row to a record by column name, so every query feeding it must select these
        /// nine columns, as the three list queries do. Field&lt;T&gt; throws InvalidCastException
        /// when a non-nullable column holds DBNull, so a null date, amount or flag makes the
        /// calling list method return false.
        /// </summary>
        private TRegAccionPeriodicoDetalle Record_Col(DataRow pItem)
        {
            TRegAccionPeriodicoDetalle Col = new TRegAccionPeriodicoDetalle();
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Numero = pItem.Field<int>("Numero");
            Col.IdDetalle = pItem.Field<int>("idDetalle");
            Col.Estado = pItem.Field<string>("Estado");
            Col.Desde = pItem.Field<DateTime>("Desde");
            Col.Hasta = pItem.Field<DateTime>("Hasta");
            // DiasAAplicar is read as a decimal, so a fractional value such as 0.5 days is kept.
            Col.DiasAAplicar = pItem.Field<decimal>("DiasAAplicar");
            // UltimoReg must come back as a bit column for Field<bool> to succeed.
            Col.UltimoReg = pItem.Field<bool>("UltimoReg");
            return Col;

        }
        /// <summary>
        /// Gets the next sequence number from stored procedure PL_ConsecutivoWeb by reading the
        /// first column of its first row as an int. It returns -1 on any failure, so a caller must
        /// check for -1 before using the value.
        /// </summary>
        private int Next_Identity()
        {
            try
            {
                int _Secuencia = -1;
                TStoreProcedure _EntityProcedure = new TStoreProcedure(_Transaccion.Conexion);
                _EntityProcedure.ResultData = true;
                _EntityProcedure.SpName = "PL_ConsecutivoWeb";
                _EntityProcedure.Param(new TValue(999999), TTipoParamSP.In);
                _EntityProcedure.Param(new TValue("AccionPDetasof"), TTipoParamSP.In);
                if (_EntityProcedure.Execute())
                {
                    // The result table is named "Consecutivo" and added to _Data, so after this
                    // call _Data holds one more table next to any list result already there.
                    _EntityProcedure.Data.TableName = "Consecutivo";
                    _Data.Tables.Add(_EntityProcedure.Data);
                    // An empty result makes Rows[0] throw; the catch then logs it and returns -1.
                    _Secuencia = _EntityProcedure.Data.Rows[0].Field<int>(0);
                }
                else
                {
                    // When Execute returns false, nothing is passed to Save_Msg; the error is only
                    // copied into MsgError.
                    MsgError = _EntityProcedure.MSG_Error;
                    _Secuencia = -1;
                }
                return _Secuencia;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Next_Identity");
                MsgError = ex.Message;
                return -1;
            }
        }
        #endregion
    }
}
