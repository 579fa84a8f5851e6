using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;

namespace WELVAVEX.RH
{
    /// <summary>
    /// Table manager for rows of RH_AccionPeriodicoEncabezado, keyed by Empresa, Empleado and
    /// Numero. Write methods take their values from Cols. Read methods put the result table in the
    /// inherited _Data and map its rows back into Cols or ColsList through Record_Col. Every public
    /// method returns false instead of throwing and leaves the reason in MsgError, except the union
    /// query, which reports through Cols.MsgError.
    /// </summary>
    public class TAccionPeriodicoEncabezado : TManagerTable
    {
        /// <summary>
        /// The current record. It is the input for Guardar, Modificar, Anular, ActualizarEstado,
        /// Eliminar, ListKey and ValidarFechas, and it is replaced by the first row when ListKey or
        /// ValidarFechas finds data.
        /// </summary>
        public TRegAccionPeriodicoEncabezado Cols { get; set; }
        /// <summary>
        /// Output of Listar and ConsultaEncabezadoAccionPersonal. It is rebuilt as a new list on
        /// each successful load, so results from an earlier call are never mixed in.
        /// </summary>
        public List<TRegAccionPeriodicoEncabezado> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty record, an empty list and an empty MsgError, so a caller that reads
        /// MsgError before any failure gets "" rather than null.
        /// </summary>
        public TAccionPeriodicoEncabezado(Acceso_Generico pConexion) :
            base(pConexion)
        {
            this.Cols = new TRegAccionPeriodicoEncabezado();
            this.ColsList = new List<TRegAccionPeriodicoEncabezado>();
            this.MsgError = "";
        }        

        /// <summary>
        /// Updates every non-key column of the row matching Cols.Empresa, Cols.Empleado and
        /// Cols.Numero. The key columns appear only in the WHERE clause, so this method cannot move
        /// a record to another key.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool rbln = true;
                var qUpdate = new TUpdate(this._Transaccion.Conexion);
                qUpdate.Table = "RH_AccionPeriodicoEncabezado";

                qUpdate.SetValue("TipoAccion", new TValue(this.Cols.TipoAccion));
                // Dates are sent as eight-digit yyyyMMdd text; for example, the fifth of March
                // ends in 0305. Guardar and ValidarFechas use the same form, so stored and
                // compared values match.
                qUpdate.SetValue("Fecha", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Fecha)));
                qUpdate.SetValue("Comentario", new TValue(this.Cols.Comentario));
                qUpdate.SetValue("Estado", new TValue(this.Cols.Estado));
                qUpdate.SetValue("Desde", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Desde)));
                qUpdate.SetValue("Hasta", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Hasta)));
                qUpdate.SetValue("DiasAAplicar", new TValue(this.Cols.DiasAAplicar));
                qUpdate.SetValue("DiasSaldo", new TValue(this.Cols.DiasSaldo));
                qUpdate.SetValue("Motivo", new TValue(this.Cols.Motivo));
                qUpdate.SetValue("CantPendienteVac", new TValue(this.Cols.CantPendienteVac));
                qUpdate.SetValue("Tipo", new TValue(this.Cols.Tipo));
                qUpdate.SetValue("MontoPagoDia", new TValue(this.Cols.MontoPagoDia));
                qUpdate.SetValue("Info_Desde", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Info_Desde)));
                qUpdate.SetValue("Info_Hasta", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Info_Hasta)));
                qUpdate.SetValue("Usuario_Modifica", new TValue(this.Cols.Usuario_Modifica));
                // The update timestamp comes from TGetDate, not from Cols, so
                // Cols.Usuario_Fecha_Actualiza is ignored on every write.
                qUpdate.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                // All three key parts come from Cols as they stand. With Numero left at 0 the
                // filter targets Numero 0 rather than failing.
                qUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(this.Cols.Empresa));
                qUpdate.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(this.Cols.Empleado));
                qUpdate.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(this.Cols.Numero));

                // A failed Execute is reported through MSG_Error. An exception is caught below and
                // reported the same way, so callers only need the return value and MsgError.
                if (!qUpdate.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, qUpdate.MSG_Error, "Modificar");
                    this.MsgError = qUpdate.MSG_Error;
                    rbln = false;
                }
                return rbln;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Modificar");
                this.MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes only Estado and the two audit columns of the keyed row, leaving the period, days
        /// and amounts untouched. The caller must set Cols.Estado to the state wanted, because no
        /// value is fixed here.
        /// </summary>
        public bool Anular()
        {
            try
            {
                bool rbln = true;
                var qUpdate = new TUpdate(this._Transaccion.Conexion);
                qUpdate.Table = "RH_AccionPeriodicoEncabezado";

                qUpdate.SetValue("Estado", new TValue(this.Cols.Estado));
                qUpdate.SetValue("Usuario_Modifica", new TValue(this.Cols.Usuario_Modifica));
                qUpdate.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                qUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(this.Cols.Empresa));
                qUpdate.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(this.Cols.Empleado));
                qUpdate.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(this.Cols.Numero));

                if (!qUpdate.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, qUpdate.MSG_Error, "Anular");
                    this.MsgError = qUpdate.MSG_Error;
                    rbln = false;
                }
                return rbln;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Anular");
                this.MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Performs the same three-column keyed update as Anular, taking the state from
        /// Cols.Estado. Its Save_Msg entries carry the label "Modificar".
        /// </summary>
        public bool ActualizarEstado()
        {
            try
            {
                bool rbln = true;
                var qUpdate = new TUpdate(this._Transaccion.Conexion);
                qUpdate.Table = "RH_AccionPeriodicoEncabezado";

                qUpdate.SetValue("Estado", new TValue(this.Cols.Estado));
                qUpdate.SetValue("Usuario_Modifica", new TValue(this.Cols.Usuario_Modifica));
                qUpdate.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                qUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(this.Cols.Empresa));
                qUpdate.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(this.Cols.Empleado));
                qUpdate.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(this.Cols.Numero));

                if (!qUpdate.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, qUpdate.MSG_Error, "Modificar");
                    this.MsgError = qUpdate.MSG_Error;
                    rbln = false;
                }
                return rbln;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Modificar");
                this.MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes the row matching the three key parts in Cols. Nothing in this method touches
        /// rows in other tables.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool rbln = true;
                var qDelete = new TDelete(this._Transaccion.Conexion);
                qDelete.Table = "RH_AccionPeriodicoEncabezado";

                qDelete.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(this.Cols.Empresa));
                qDelete.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(this.Cols.Empleado));
                qDelete.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(this.Cols.Numero));

                if (!qDelete.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, qDelete.MSG_Error, "Eliminar");
                    this.MsgError = qDelete.MSG_Error;
                    rbln = false;
                }
                return rbln;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Eliminar");
                this.MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads one record by its full key taken from Cols. On success Cols is overwritten with
        /// the first row, so any unsaved edits in Cols are lost. Zero rows gives false with "No se
        /// encontró el registro" in MsgError.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                var qSelect = new TQuery(this._Transaccion.Conexion);
                qSelect.Selected(new TField("A", "Empresa"));
                qSelect.Selected(new TField("A", "Empleado"));
                qSelect.Selected(new TField("A", "Numero"));
                qSelect.Selected(new TField("A", "TipoAccion"));
                qSelect.Selected(new TField("A", "Fecha"));
                qSelect.Selected(new TField("A", "Comentario"));
                qSelect.Selected(new TField("A", "Estado"));
                qSelect.Selected(new TField("A", "Desde"));
                qSelect.Selected(new TField("A", "Hasta"));
                qSelect.Selected(new TField("A", "DiasAAplicar"));
                qSelect.Selected(new TField("A", "DiasSaldo"));
                qSelect.Selected(new TField("A", "Motivo"));
                qSelect.Selected(new TField("A", "CantPendienteVac"));
                qSelect.Selected(new TField("A", "Tipo"));
                qSelect.Selected(new TField("A", "MontoPagoDia"));
                qSelect.Selected(new TField("A", "Info_Desde"));
                qSelect.Selected(new TField("A", "Info_Hasta"));
                qSelect.Selected(new TField("A", "Usuario_Modifica"));
                qSelect.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                qSelect.From(new TFrom("RH_AccionPeriodicoEncabezado", "A"));
                qSelect.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(this.Cols.Empresa));
                qSelect.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(this.Cols.Empleado));
                qSelect.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(this.Cols.Numero));

                // A false from Open means the query failed, while true with zero rows means the
                // key was not found. The two cases leave different texts in MsgError.
                if (qSelect.Open())
                {
                    if (qSelect.RowCount > 0)
                    {
                        // _Eof is cleared only when rows were found. On the no-row and error paths
                        // it keeps whatever value it had before.
                        this._Eof = false;

                        this.Clear();
                        this._Data.Tables.Add(qSelect.Data);

                        // Record_Load maps only row 0 of the result into Cols.
                        Record_Load();
                        return true;
                    }

                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                    this.MsgError = "No se encontró el registro";
                    return false;
                }

                WELVAVEX.Mensajes.Metodos.Save_Msg(this, qSelect.MSG_Error, "ListKey");
                this.MsgError = qSelect.MSG_Error;
                return false;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "ListKey");
                this.MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts Cols as a new row. Numero is taken from Next_Identity before anything is
        /// written, overwriting any Numero the caller set. After a successful call Cols.Numero
        /// holds the new number for later key-based calls.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool rbln = true;
                var qInsert = new TInsert(this._Transaccion.Conexion);

                Cols.Numero = this.Next_Identity();
                // -1 is Next_Identity's failure value, and MsgError was already set there. The
                // insert is skipped and false is returned without a further Save_Msg entry here.
                if (Cols.Numero == -1) return false;
                qInsert.Table = "RH_AccionPeriodicoEncabezado";

                qInsert.Into("Empresa", new TValue(this.Cols.Empresa));
                qInsert.Into("Empleado", new TValue(this.Cols.Empleado));
                qInsert.Into("Numero", new TValue(this.Cols.Numero));
                qInsert.Into("TipoAccion", new TValue(this.Cols.TipoAccion));
                qInsert.Into("Fecha", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Fecha)));
                qInsert.Into("Comentario", new TValue(this.Cols.Comentario));
                qInsert.Into("Estado", new TValue(this.Cols.Estado));
                qInsert.Into("Desde", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Desde)));
                qInsert.Into("Hasta", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Hasta)));
                qInsert.Into("DiasAAplicar", new TValue(this.Cols.DiasAAplicar));
                qInsert.Into("DiasSaldo", new TValue(this.Cols.DiasSaldo));
                qInsert.Into("Motivo", new TValue(this.Cols.Motivo));
                qInsert.Into("CantPendienteVac", new TValue(this.Cols.CantPendienteVac));
                qInsert.Into("Tipo", new TValue(this.Cols.Tipo));
                qInsert.Into("MontoPagoDia", new TValue(this.Cols.MontoPagoDia));
                qInsert.Into("Info_Desde", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Info_Desde)));
                qInsert.Into("Info_Hasta", new TValue(String.Format("{0:yyyyMMdd}", this.Cols.Info_Hasta)));
                qInsert.Into("Usuario_Modifica", new TValue(this.Cols.Usuario_Modifica));
                qInsert.Into("Usuario_Fecha_Actualiza", new TGetDate());

                if (!qInsert.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, qInsert.MSG_Error, "Guardar");
                    this.MsgError = qInsert.MSG_Error;
                    rbln = false;
                }
                return rbln;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Guardar");
                this.MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists the records of pParam.Empresa and pParam.Empleado into ColsList, oldest Fecha
        /// first. The list can optionally be narrowed by number and by action type.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                var qSelect = new TQuery(this._Transaccion.Conexion);
                qSelect.Selected(new TField("A", "Empresa"));
                qSelect.Selected(new TField("A", "Empleado"));
                qSelect.Selected(new TField("A", "Numero"));
                qSelect.Selected(new TField("A", "TipoAccion"));
                qSelect.Selected(new TField("A", "Fecha"));
                qSelect.Selected(new TField("A", "Comentario"));
                qSelect.Selected(new TField("A", "Estado"));
                qSelect.Selected(new TField("A", "Desde"));
                qSelect.Selected(new TField("A", "Hasta"));
                qSelect.Selected(new TField("A", "DiasAAplicar"));
                qSelect.Selected(new TField("A", "DiasSaldo"));
                qSelect.Selected(new TField("A", "Motivo"));
                qSelect.Selected(new TField("A", "CantPendienteVac"));
                qSelect.Selected(new TField("A", "Tipo"));
                qSelect.Selected(new TField("A", "MontoPagoDia"));
                qSelect.Selected(new TField("A", "Info_Desde"));
                qSelect.Selected(new TField("A", "Info_Hasta"));
                qSelect.Selected(new TField("A", "Usuario_Modifica"));
                qSelect.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                qSelect.From(new TFrom("RH_AccionPeriodicoEncabezado", "A"));
                qSelect.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                qSelect.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));


                // The number filter is added only for a positive value, so null, "" or "0" list
                // every number. A non-numeric Numero makes Int32.Parse throw, and the catch turns
                // that into false with the parse message.
                if (!String.IsNullOrEmpty(pParam.Numero) && Int32.Parse(pParam.Numero) > 0)
                {
                    qSelect.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
                // pParam.Tipo filters the TipoAccion column, not the Tipo column.
                if (pParam.Tipo != null && pParam.Tipo != "")
                {
                    qSelect.Where(new TField("A", "TipoAccion"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));
                }

                qSelect.OrdenBy(new TField("A", "Fecha"), TipoOrden.Asc);

                if (qSelect.Open())
                {
                    if (qSelect.RowCount > 0)
                    {
                        this._Eof = false;

                        this.Clear();
                        this._Data.Tables.Add(qSelect.Data);

                        Record_Load_List();
                        return true;
                    }

                    // An empty result sets MsgError but, unlike the other failure paths here, is
                    // not passed to Save_Msg.
                    this.MsgError = "No hay datos por mostrar";
                    return false;
                }

                WELVAVEX.Mensajes.Metodos.Save_Msg(this, qSelect.MSG_Error, "Listar");
                this.MsgError = qSelect.MSG_Error;
                return false;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Listar");
                this.MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the rows for Empresa and Numero that have no Empleado, combining
        /// RH_AccionPeriodicoEncabezado and RH_AccionPersonal in one union. A number found in
        /// either table yields rows in ColsList. Failures are reported on a fresh record in
        /// Cols.MsgError and as the only entry of ColsList, not in this.MsgError.
        /// </summary>
        public bool ConsultaEncabezadoAccionPersonal(Int32 Empresa, Int32 Numero)
        {
            try
            {
                TUnion qUnion = new TUnion(this._Transaccion.Conexion);                
                var qSelect = new TQuery(this._Transaccion.Conexion);
                TQuery qAccionPersonal = new TQuery(this._Transaccion.Conexion);

                qSelect.Selected(new TField("A", "Empresa"));
                qSelect.Selected(new TField("A", "Empleado"));
                qSelect.Selected(new TField("A", "Numero"));
                qSelect.Selected(new TField("A", "TipoAccion"));
                qSelect.Selected(new TField("A", "Fecha"));
                qSelect.Selected(new TField("A", "Comentario"));
                qSelect.Selected(new TField("A", "Estado"));
                qSelect.Selected(new TField("A", "Desde"));
                qSelect.Selected(new TField("A", "Hasta"));
                qSelect.Selected(new TField("A", "DiasAAplicar"));
                qSelect.Selected(new TField("A", "DiasSaldo"));
                qSelect.Selected(new TField("A", "Motivo"));
                qSelect.Selected(new TField("A", "CantPendienteVac"));
                qSelect.Selected(new TField("A", "Tipo"));
                qSelect.Selected(new TField("A", "MontoPagoDia"));
                qSelect.Selected(new TField("A", "Info_Desde"));
                qSelect.Selected(new TField("A", "Info_Hasta"));
                qSelect.From(new TFrom("RH_AccionPeriodicoEncabezado", "A"));
                qSelect.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                // Both parts of the union filter on Empleado IS NULL, so rows tied to a specific
                // employee are left out. Record_Col turns the resulting null Empleado into 0.
                qSelect.Where(new TField("A", "Empleado"), OperadoresFiltros.IsNull, null);
                qSelect.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Numero));

                // This part must select the same number of columns in the same order as qSelect,
                // seventeen each, for the union to line up. Its Tipo lands in the TipoAccion
                // position. The constants fill Desde through Info_Hasta with the same defaults
                // Record_Col uses for absent columns.
                qAccionPersonal.Selected(new TField("A", "Empresa"));
                qAccionPersonal.Selected(new TField("A", "Empleado"));
                qAccionPersonal.Selected(new TField("A", "Numero"));
                qAccionPersonal.Selected(new TField("A", "Tipo"));
                qAccionPersonal.Selected(new TField("A", "Fecha"));
                qAccionPersonal.Selected(new TField("A", "Comentario"));
                qAccionPersonal.Selected(new TField("A", "Estado"));
                qAccionPersonal.Selected(new TValue(new DateTime(1900, 1, 1)));
                qAccionPersonal.Selected(new TValue(new DateTime(1900, 1, 1)));
                qAccionPersonal.Selected(new TValue(0));
                qAccionPersonal.Selected(new TValue(0));
                qAccionPersonal.Selected(new TValue(""));
                qAccionPersonal.Selected(new TValue(0));
                qAccionPersonal.Selected(new TValue(""));
                qAccionPersonal.Selected(new TValue(0));
                qAccionPersonal.Selected(new TValue(new DateTime(1900, 1, 1)));
                qAccionPersonal.Selected(new TValue(new DateTime(1900, 1, 1)));
                qAccionPersonal.From(new TFrom("RH_AccionPersonal", "A"));
                qAccionPersonal.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                qAccionPersonal.Where(new TField("A", "Empleado"), OperadoresFiltros.IsNull, null);
                qAccionPersonal.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Numero));

                // The order of the two parts matters. In a SQL union the result column names come
                // from the first query, so qSelect must stay first for Record_Col to find names
                // such as TipoAccion and Desde.
                qUnion.AddSql(qSelect);
                qUnion.AddSql(qAccionPersonal);

                if (qUnion.Open())
                {
                    if (qUnion.RowCount > 0)
                    {
                        this._Eof = false;

                        this.Clear();
                        this._Data.Tables.Add(qUnion.Data);

                        Record_Load_List();
                        return true;
                    }
                    // With no rows the method returns false and sets no message, neither in
                    // MsgError nor in Cols.
                    return false;
                }

                // Failure replaces both Cols and ColsList, discarding any previously loaded data.
                this.Cols = new TRegAccionPeriodicoEncabezado();
                this.Cols.MsgError = qUnion.MSG_Error;
                this.ColsList = new List<TRegAccionPeriodicoEncabezado>();
                this.ColsList.Add(this.Cols);
                return false;
            }
            catch (Exception e)
            {
                this.Cols = new TRegAccionPeriodicoEncabezado();
                this.Cols.MsgError = e.Message;
                this.ColsList = new List<TRegAccionPeriodicoEncabezado>();
                this.ColsList.Add(this.Cols);
                return false;
            }

        }

        /// <summary>
        /// Looks for another record of the same employee whose period overlaps Desde to Hasta in
        /// Cols. Returns true when at least one such row exists, which is the conflict case.
        /// Empresa, Empleado, Desde, Hasta and Numero must be set in Cols; TipoAccion is optional.
        /// </summary>
        public bool ValidarFechas()
        {
            try
            {
               
                // The text begins directly with the column list and is handed over whole as a
                // single TField below, so it is written as the part that follows the select
                // keyword.
                StringBuilder sql = new StringBuilder("");
                sql.Append(" Empleado, TipoAccion ");
                sql.Append(" from RH_AccionPeriodicoEncabezado ");
                sql.Append("	where empresa = " + this.Cols.Empresa.ToString() + " ");
                sql.Append("	and empleado = " + this.Cols.Empleado.ToString() + " ");
                // Rows whose Estado is 'N' are left out, so records in that state never count as a
                // conflict.
                sql.Append("	and Estado <> 'N' ");
                // The three tests catch any overlap: an existing start inside the new range, an
                // existing end inside it, or an existing range that covers it. With a new range of
                // days 10 to 20, an existing 5 to 12 matches by its end, 15 to 25 by its start and
                // 1 to 30 by the third test, while 1 to 9 matches none. The yyyyMMdd literals sort
                // in date order.
                sql.Append(" and ((Desde >= '" + String.Format("{0:yyyyMMdd}", this.Cols.Desde) + "' and Desde <= '" + String.Format("{0:yyyyMMdd}", this.Cols.Hasta) + "') ");
                sql.Append("	or (Hasta >= '" + String.Format("{0:yyyyMMdd}", this.Cols.Desde) + "' and Hasta <= '" + String.Format("{0:yyyyMMdd}", this.Cols.Hasta) + "') ");
                sql.Append("	or (Desde <= '" + String.Format("{0:yyyyMMdd}", this.Cols.Desde) + "' and Hasta >= '" + String.Format("{0:yyyyMMdd}", this.Cols.Hasta) + "')) ");
                // Excluding the record's own Numero lets a saved record be checked again without
                // matching itself.
                sql.Append(" and Numero <> " + this.Cols.Numero.ToString() + " ");
                // When TipoAccion is given, only records of the same type count as conflicts.
                // rtrim on the column and Trim on the value let padded values match, and doubling
                // each quote keeps a quote in the type inside the literal.
                if (this.Cols.TipoAccion != null && this.Cols.TipoAccion != String.Empty)
                {
                    sql.Append(" and rtrim(TipoAccion) = '" + this.Cols.TipoAccion.Trim().Replace("'", "''") + "' ");
                }

                var qSelect = new TQuery(this._Transaccion.Conexion);

                qSelect.Selected(new TField(sql.ToString()));

                if (qSelect.Open())
                {
                    if (qSelect.RowCount > 0)
                    {
                        this._Eof = false;

                        this.Clear();
                        this._Data.Tables.Add(qSelect.Data);

                        // On conflict Cols is replaced by the first conflicting row, which holds
                        // only Empleado and TipoAccion. Record_Col leaves the other fields at
                        // their defaults, so Numero becomes 0 and Cols no longer holds the record
                        // being validated.
                        Record_Load();
                        return true;
                    }

                    // The no-conflict case also returns false, so false alone does not tell it
                    // apart from a query error; only the MsgError text differs.
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                    this.MsgError = "No se encontró el registro " + qSelect.MSG_Error;
                    return false;
                }
                
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, qSelect.MSG_Error, "ValidarFechas");
                this.MsgError = qSelect.MSG_Error;
                return false;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "ListKey");
                this.MsgError = e.Message;
                return false;
            }
        }


        #region Funciones Privadas
        /// <summary>
        /// Builds a fresh ColsList from every row of the first table in _Data, in result order.
        /// </summary>
        private void Record_Load_List()
        {
            this.ColsList = new List<TRegAccionPeriodicoEncabezado>();
            foreach (DataRow r in this._Data.Tables[0].Rows)
            {
                TRegAccionPeriodicoEncabezado Registro = new TRegAccionPeriodicoEncabezado();
                Registro = Record_Col(r);
                this.ColsList.Add(Registro);
            }
        }

        /// <summary>
        /// Replaces Cols with row 0 of the first table. Every caller checks RowCount &gt; 0 before
        /// calling it.
        /// </summary>
        private void Record_Load()
        {
            this.Cols = new TRegAccionPeriodicoEncabezado();
            this.Cols = Record_Col(this._Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Maps one row into a new record. Each column is checked by name, so the partial select of
        /// ValidarFechas and the union fill only what they return and the rest gets 0, "" or the
        /// 1900 default date. Field&lt;T&gt; with a non-nullable type throws on a database null, so
        /// only Empleado, read as int?, tolerates a null there. String fields come back null, not
        /// "", when the column exists but holds null.
        /// </summary>
        private TRegAccionPeriodicoEncabezado Record_Col(DataRow pItem)
        {
            TRegAccionPeriodicoEncabezado Col = new TRegAccionPeriodicoEncabezado();            
            Col.Empresa = pItem.Table.Columns.Contains("Empresa") ? pItem.Field<int>("Empresa") : 0;
            Col.Empleado = pItem.Table.Columns.Contains("Empleado") ? pItem.Field<int?>("Empleado") ?? 0 : 0;
            Col.Numero = pItem.Table.Columns.Contains("Numero") ? pItem.Field<int>("Numero") : 0;
            Col.TipoAccion = pItem.Table.Columns.Contains("TipoAccion") ? pItem.Field<String>("TipoAccion") : "";
            Col.Fecha = pItem.Table.Columns.Contains("Fecha") ? pItem.Field<DateTime>("Fecha") : new DateTime(1900, 1, 1);
            Col.Comentario = pItem.Table.Columns.Contains("Comentario") ? pItem.Field<String>("Comentario") : "";
            Col.Estado = pItem.Table.Columns.Contains("Estado") ? pItem.Field<String>("Estado") : "";
            Col.Desde = pItem.Table.Columns.Contains("Desde") ? pItem.Field<DateTime>("Desde") : new DateTime(1900, 1, 1);
            Col.Hasta = pItem.Table.Columns.Contains("Hasta") ? pItem.Field<DateTime>("Hasta") : new DateTime(1900, 1, 1);
            Col.DiasAAplicar = pItem.Table.Columns.Contains("DiasAAplicar") ? pItem.Field<Decimal>("DiasAAplicar") : 0.0m;
            Col.DiasSaldo = pItem.Table.Columns.Contains("DiasSaldo") ? pItem.Field<Decimal>("DiasSaldo") : 0.0m;
            Col.Motivo = pItem.Table.Columns.Contains("Motivo") ? pItem.Field<String>("Motivo") : "";
            // Field<T> casts rather than converts, so each type must match the column exactly.
            // CantPendienteVac is read as Double while the other amounts are Decimal.
            Col.CantPendienteVac = pItem.Table.Columns.Contains("CantPendienteVac") ? pItem.Field<Double>("CantPendienteVac") : 0.0;
            Col.Tipo = pItem.Table.Columns.Contains("Tipo") ? pItem.Field<String>("Tipo") : "";
            Col.MontoPagoDia = pItem.Table.Columns.Contains("MontoPagoDia") ? pItem.Field<Decimal>("MontoPagoDia") : 0.0m;
            Col.Info_Desde = pItem.Table.Columns.Contains("Info_Desde") ? pItem.Field<DateTime>("Info_Desde") : new DateTime(1900, 1, 1);
            Col.Info_Hasta = pItem.Table.Columns.Contains("Info_Hasta") ? pItem.Field<DateTime>("Info_Hasta") : new DateTime(1900, 1, 1);
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<String>("Usuario_Modifica") : "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900, 1, 1);
            return Col;

        }
        #endregion

        #region Manager de llaves
        /// <summary>
        /// Gets the next Numero from the stored procedure PL_ConsecutivoWeb, called with the fixed
        /// arguments 999999 and "AccionP". Returns the first column of the first result row, or -1
        /// on any failure.
        /// </summary>
        public int Next_Identity()
        {
            try
            {
                int rNext = -1;
                var qNext = new TStoreProcedure(this._Transaccion.Conexion);

                qNext.ResultData = true;

                qNext.SpName = "PL_ConsecutivoWeb";
                qNext.Param(new TValue(999999), TTipoParamSP.Input);
                qNext.Param(new TValue("AccionP"), TTipoParamSP.Input);

                if (qNext.Execute())
                {
                    // The result is kept in _Data under the name Consecutivo. An earlier copy is
                    // removed first because DataSet.Tables.Add throws on a duplicate table name,
                    // which a second Guardar on the same instance would otherwise hit.
                    qNext.Data.TableName = "Consecutivo";
                    if (this._Data.Tables.Contains(qNext.Data.TableName))
                    {
                        this._Data.Tables.Remove(qNext.Data.TableName);
                    }
                    this._Data.Tables.Add(qNext.Data);
                    // An empty result makes Rows[0] throw, and a null or non-Int32 first column
                    // makes Field<Int32> throw. Either way the catch returns -1.
                    rNext = qNext.Data.Rows[0].Field<Int32>(0);
                }
                else
                {
                    // A failed Execute sets MsgError but is not passed to Save_Msg; only
                    // exceptions are logged by this method.
                    this.MsgError = qNext.MSG_Error;
                    rNext = -1;
                }

                return rNext;

            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Next_Identity");
                this.MsgError = e.Message;
                return -1;
            }
        }
        #endregion

    }
}
