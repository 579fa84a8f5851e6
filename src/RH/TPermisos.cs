/*
 * Reads and writes rows of the RH_Permisos table through the query builders that run on the
 * inherited transaction's connection. The write methods and ListKey work on the row whose Empresa,
 * Empleado and Numero match those in Cols, so that key must be set before calling them. The list
 * methods add optional filters from a ParamFilter, put the result table into the inherited _Data,
 * and turn its rows into ColsList through Record_Col; ListKey fills Cols instead. Each method
 * returns a bool, and on most failures it stores the reason in MsgError and logs it with
 * Metodos.Save_Msg.
 */
namespace WELVAVEX.RH
{
    using WELVAVEX.AccesoTablas;
    using WELVAVEX.Mensajes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;

    /// <summary>
    /// Table manager whose state between calls is Cols, ColsList, MsgError and the inherited _Data;
    /// each successful read rebuilds _Data and one of the two record holders.
    /// </summary>
    public class TPermisos : TManagerTable
    {

        /// <summary>
        /// Current record: the input for Guardar, Modificar, ActualizarEstado and Eliminar, the key
        /// source for ListKey, and the record ListKey fills on success.
        /// </summary>
        public TRegPermisos Cols { get; set; }

        /// <summary>
        /// Rows produced by Listar and the two ConsultarDetalle methods, one entry per result row
        /// in query order.
        /// </summary>
        public List<TRegPermisos> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty record, an empty list and an empty message, so Cols and ColsList
        /// are non-null before any query runs.
        /// </summary>
        public TPermisos(Acceso_Generico pConexion):base(pConexion)
        {
            Cols = new TRegPermisos();
            ColsList = new List<TRegPermisos>();
            MsgError = "";
        }

        #region "Insert, Update, Delete"

        /// <summary>
        /// Overwrites every non-key column of the row keyed by Cols.Empresa, Cols.Empleado and
        /// Cols.Numero with the values now in Cols; the key columns appear only in the WHERE, so
        /// this method cannot move a record to another key.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool resultado = true;
                TUpdate Query = new TUpdate(this._Transaccion.Conexion);
                Query.Table = "RH_Permisos";
                Query.SetValue("Tipo", new TValue(Cols.Tipo));
                Query.SetValue("Desde", new TValue(Cols.Desde));
                Query.SetValue("Hasta", new TValue(Cols.Hasta));
                Query.SetValue("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                Query.SetValue("DiasSaldo", new TValue(Cols.DiasSaldo));
                Query.SetValue("Motivo", new TValue(Cols.Motivo));
                Query.SetValue("Estado", new TValue(Cols.Estado));
                Query.SetValue("idDetalleAP", new TValue(Cols.idDetalleAP));
                Query.SetValue("Info_Desde", new TValue(Cols.Info_Desde));
                Query.SetValue("Info_Hasta", new TValue(Cols.Info_Hasta));
                Query.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The update time comes from TGetDate, not from Cols.Usuario_Fecha_Actualiza, so
                // any value the caller put there is not written here; Guardar, by contrast, writes
                // the Cols value.
                Query.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                // A false Execute becomes a false return, with the query's own error text copied
                // to MsgError and logged under the method name.
                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Modificar");
                    this.MsgError = Query.MSG_Error;
                    resultado = false;
                }
                return resultado;
            }
            catch (Exception ex)
            {
                // Exceptions are reported the same way, so callers see only the bool and MsgError.
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Narrow update that changes only Estado and the two audit columns of the keyed row,
        /// leaving dates, day counts and Motivo as stored.
        /// </summary>
        public bool ActualizarEstado()
        {
            try
            {
                bool resultado = true;
                TUpdate Query = new TUpdate(this._Transaccion.Conexion);
                Query.Table = "RH_Permisos";
                Query.SetValue("Estado", new TValue(Cols.Estado));
                Query.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Query.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "ActualizarEstado");
                    this.MsgError = Query.MSG_Error;
                    resultado = false;
                }
                return resultado;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ActualizarEstado");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes by the full key in Cols; all three conditions are always added, so a key field
        /// left at 0 matches only rows with 0 in that column and does not widen the delete.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool resultado = true;
                TDelete Query = new TDelete(this._Transaccion.Conexion);
                Query.Table = "RH_Permisos";
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Eliminar");
                    this.MsgError = Query.MSG_Error;
                    resultado = false;
                }
                return resultado;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads the row keyed by Cols into Cols itself, replacing the whole record, including any
        /// non-key fields the caller had set.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery Query = new TQuery(this._Transaccion.Conexion);

                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "Tipo"));
                Query.Selected(new TField("A", "Desde"));
                Query.Selected(new TField("A", "Hasta"));
                Query.Selected(new TField("A", "DiasAAplicar"));
                Query.Selected(new TField("A", "DiasSaldo"));
                Query.Selected(new TField("A", "Motivo"));
                Query.Selected(new TField("A", "Estado"));
                Query.Selected(new TField("A", "idDetalleAP"));
                Query.Selected(new TField("A", "Info_Desde"));
                Query.Selected(new TField("A", "Info_Hasta"));
                Query.Selected(new TField("A", "Usuario_Modifica"));
                Query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                Query.From(new TFrom("RH_Permisos", "A", true));
                Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                // A failed Open and an empty result both return false; only the empty case uses
                // the fixed 'No se encontró el registro' text, so MsgError tells the two apart.
                if (Query.Open())
                if (Query.RowCount > 0)
                {
                    _Eof = false;
                    // Record_Load reads _Data.Tables[0], and it runs only after Clear and the Add
                    // that follows.
                    Clear();
                    _Data.Tables.Add(Query.Data);
                    // Only the first row becomes Cols; any further rows are ignored.
                    Record_Load();
                    return true;
                }
                else
                {
                    Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                    this.MsgError = "No se encontró el registro";
                    return false;
                }
                else
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "ListKey");
                    this.MsgError = Query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ListKey");
                this.MsgError = ex.Message;
                return false;

            }
        }

        /// <summary>
        /// Deletes the employee's rows with Estado 'A' whose idDetalleAP appears in listaIdDetalle,
        /// a text list passed to TConjunto for an IN condition; it works from its parameters, not
        /// from Cols.
        /// </summary>
        public bool Eliminar_PorListaIdDetalle(int Empresa, int Empleado, string listaIdDetalle)
        {
            try
            {
                // The text may hold only whitespace, digits, commas and parentheses: '12, 15' and
                // '(12,15)' pass, while '12;x' fails and returns false with MsgError set and
                // nothing logged. An empty string passes the pattern, and null skips the check and
                // goes straight to TConjunto.
                if (listaIdDetalle != null && !System.Text.RegularExpressions.Regex.IsMatch(listaIdDetalle, @"^[\s\d,()]*$"))
                {
                    this.MsgError = "Lista de detalles no válida";
                    return false;
                }
                bool resultado = true;
                TDelete Query = new TDelete(_Transaccion.Conexion);
                Query.Table = "RH_Permisos";
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Empleado));
                // Only rows in state 'A' are removed; a row with a listed idDetalleAP but any
                // other Estado is kept.
                Query.Where(new TField("Estado"), OperadoresFiltros.Igual, new TValue("A"));
                Query.Where(new TField("idDetalleAP"), OperadoresFiltros.In, new TConjunto(listaIdDetalle));
                if (!Query.Execute())
                {
                    // Failures are logged under the name 'Eliminar', the same tag the single-row
                    // Eliminar uses.
                    Metodos.Save_Msg(this, Query.MSG_Error, "Eliminar");
                    this.MsgError = Query.MSG_Error;
                    resultado = false;
                }
                return resultado;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts Cols as a new row with its key included; Numero is written as given in Cols, and
        /// nothing here assigns it.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool resultado = true;
                TInsert Query = new TInsert(this._Transaccion.Conexion);
                Query.Table = "RH_Permisos";
                Query.Into("Empresa", new TValue(Cols.Empresa));
                Query.Into("Empleado", new TValue(Cols.Empleado));
                Query.Into("Numero", new TValue(Cols.Numero));
                Query.Into("Tipo", new TValue(Cols.Tipo));
                Query.Into("Desde", new TValue(Cols.Desde));
                Query.Into("Hasta", new TValue(Cols.Hasta));
                Query.Into("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                Query.Into("DiasSaldo", new TValue(Cols.DiasSaldo));
                Query.Into("Motivo", new TValue(Cols.Motivo));
                Query.Into("Estado", new TValue(Cols.Estado));
                Query.Into("idDetalleAP", new TValue(Cols.idDetalleAP));
                Query.Into("Info_Desde", new TValue(Cols.Info_Desde));
                Query.Into("Info_Hasta", new TValue(Cols.Info_Hasta));
                Query.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The audit date is taken from Cols as the caller set it, unlike Modificar, which
                // uses TGetDate.
                Query.Into("Usuario_Fecha_Actualiza", new TValue(Cols.Usuario_Fecha_Actualiza));
                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Guardar");
                    this.MsgError = Query.MSG_Error;
                    resultado = false;
                }
                return resultado;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                this.MsgError = ex.Message;
                return false;
            }
        }
        #endregion

        #region "SELECT"

        /// <summary>
        /// Runs a filtered SELECT of every column stored in RH_Permisos into ColsList. Each filter
        /// is added only when its ParamFilter value is set, so with every value at zero, empty or
        /// no later than 1900-01-01 it lists the whole table.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery Query = new TQuery(this._Transaccion.Conexion);
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "Tipo"));
                Query.Selected(new TField("A", "Desde"));
                Query.Selected(new TField("A", "Hasta"));
                Query.Selected(new TField("A", "DiasAAplicar"));
                Query.Selected(new TField("A", "DiasSaldo"));
                Query.Selected(new TField("A", "Motivo"));
                Query.Selected(new TField("A", "Estado"));
                Query.Selected(new TField("A", "idDetalleAP"));
                Query.Selected(new TField("A", "Info_Desde"));
                Query.Selected(new TField("A", "Info_Hasta"));
                Query.Selected(new TField("A", "Usuario_Modifica"));
                Query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                Query.From(new TFrom("RH_Permisos", "A", true));
                // A zero or negative Empresa or Empleado means no filter on that column.
                if (pParam.Empresa > 0)
                {
                    Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    Query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                // Numero arrives as text and is parsed only to decide whether to filter: '0' adds
                // nothing, '7' filters on Numero with the original string '7', and a non-numeric
                // value makes int.Parse throw, which the catch below reports as a failed listing.
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }

                if (pParam.Tipo != null && pParam.Tipo != "")
                {
                    Query.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));
                }

                // EstadoHoras is the status filter and is compared with the Estado column.
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0)
                {
                    Query.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));
                }

                // A date after 1900-01-01 selects permits whose range covers it inclusively, Desde
                // <= Fecha <= Hasta: Fecha on day 10 matches a row from day 5 to day 10 but not
                // one that ends on day 9.
                if (pParam.Fecha > DateTime.Parse("1900/01/01"))
                {
                    Query.Where(new TValue(pParam.Fecha), OperadoresFiltros.MayorIgual, new TField("A", "Desde"));
                    Query.Where(new TValue(pParam.Fecha), OperadoresFiltros.MenorIgual, new TField("A", "Hasta"));
                }

                // An empty result returns false with 'No hay datos por mostrar' in MsgError,
                // without logging and without touching ColsList, so the earlier list stays in
                // place; check the return value before reading ColsList.
                if (Query.Open())
                    if (Query.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(Query.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                else
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Listar");
                    this.MsgError = Query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Listar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same listing as Listar with the employee's full name added as NomCompleto, sorted by
        /// name and then by Desde; unlike Listar it has no Tipo filter.
        /// </summary>
        public bool ConsultarDetallePermisosEmpleado(ParamFilter pParam)
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);

                // The left join to PL_Empleados on Empresa and Empleado supplies the name parts
                // and the employee's Estado.
                TJoin EmpleadoJoin = new TJoin(TTipoJoin.Left, "PL_Empleados", "B");
                EmpleadoJoin.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                EmpleadoJoin.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));

                // NomCompleto is Apellido1, Apellido2 and Nombre, each trimmed and joined with the
                // space separator passed to each TConcat, so 'A1 ', 'A2' and 'N' give 'A1 A2 N'.
                Query.Selected(new TConcat(new TConcat(new TTrim(new TField("B", "Apellido1")), new TTrim(new TField("B", "Apellido2")), " "), new TTrim(new TField("B", "Nombre")), "NomCompleto", " "));

                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "Tipo"));
                Query.Selected(new TField("A", "Desde"));
                Query.Selected(new TField("A", "Hasta"));
                Query.Selected(new TField("A", "DiasAAplicar"));
                Query.Selected(new TField("A", "DiasSaldo"));
                Query.Selected(new TField("A", "Motivo"));
                Query.Selected(new TField("A", "Estado"));
                Query.Selected(new TField("A", "idDetalleAP"));
                Query.Selected(new TField("A", "Info_Desde"));
                Query.Selected(new TField("A", "Info_Hasta"));
                Query.Selected(new TField("A", "Usuario_Modifica"));
                Query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                Query.From(new TFrom("RH_Permisos", "A", true));
                Query.From(EmpleadoJoin);
                // This condition on B.Estado is in the main WHERE, not in the join, so a permit
                // whose employee row is missing or has another Estado is dropped despite the left
                // join.
                Query.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));

                if (pParam.Empresa > 0)
                {
                    Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    // The employee filter is on B.Empleado, which the join ties to A.Empleado, so
                    // it selects the same rows as a filter on A would.
                    Query.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0)
                {
                    Query.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));
                }

                if (pParam.Fecha > DateTime.Parse("1900/01/01"))
                {
                    Query.Where(new TValue(pParam.Fecha), OperadoresFiltros.MayorIgual, new TField("A", "Desde"));
                    Query.Where(new TValue(pParam.Fecha), OperadoresFiltros.MenorIgual, new TField("A", "Hasta"));
                }

                // Sorting uses the alias NomCompleto and the unqualified Desde rather than
                // A-qualified fields.
                Query.OrdenBy(new TField("NomCompleto"), TipoOrden.Asc);
                Query.OrdenBy(new TField("Desde"), TipoOrden.Asc);

                if (Query.Open())
                {
                    if (Query.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(Query.Data);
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
                    // Failures in this method are logged under 'Listar'.
                    Metodos.Save_Msg(this, Query.MSG_Error, "Listar");
                    this.MsgError = Query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Listar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists permits from RH_Permisos together with headers from RH_AccionPeriodicoEncabezado
        /// in one UNION, both joined to active employees for NomCompleto, and loads the combined
        /// rows into ColsList.
        /// </summary>
        public bool ConsultarDetallePermisosEncabezado(ParamFilter pParam)
        {
            try
            {
                TQuery queryPermisos = new TQuery(_Transaccion.Conexion);
                TQuery queryAccionPeriodico = new TQuery(_Transaccion.Conexion);
                TUnion queryUnion = new TUnion(_Transaccion.Conexion);

                // One TJoin instance is added to both queries; its conditions fit both because
                // each query aliases its main table as A.
                TJoin EmpleadoJoin = new TJoin(TTipoJoin.Left, "PL_Empleados", "B");
                EmpleadoJoin.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                EmpleadoJoin.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));

                // Both SELECT lists name the same twelve columns in the same order, which a UNION
                // needs to line up its columns; a column added to one must be added at the same
                // position in the other.
                queryPermisos.Selected(new TField("A", "Empleado"));
                queryPermisos.Selected(new TConcat(new TConcat(new TTrim(new TField("B", "Apellido1")), new TTrim(new TField("B", "Apellido2")), " "), new TTrim(new TField("B", "Nombre")), "NomCompleto", " "));
                queryPermisos.Selected(new TField("A", "Tipo"));
                queryPermisos.Selected(new TField("A", "Desde"));
                queryPermisos.Selected(new TField("A", "Hasta"));
                queryPermisos.Selected(new TField("A", "DiasAAplicar"));
                queryPermisos.Selected(new TField("A", "DiasSaldo"));
                queryPermisos.Selected(new TField("A", "Numero"));
                queryPermisos.Selected(new TField("A", "Estado"));
                // Version is the constant 'V' on permit rows and 'N' on header rows, which lets
                // the caller tell which table a row came from; Record_Col copies it to Version.
                queryPermisos.Selected(new TValue("V", "Version"));
                queryPermisos.Selected(new TField("A", "Info_Desde"));
                queryPermisos.Selected(new TField("A", "Info_Hasta"));

                queryPermisos.From(new TFrom("RH_Permisos", "A", true));
                queryPermisos.From(EmpleadoJoin);
                // As in ConsultarDetallePermisosEmpleado, only rows whose joined employee has
                // Estado 'A' are kept, here and in the second query.
                queryPermisos.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));

                if (pParam.Empresa > 0)
                {
                    queryPermisos.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    queryPermisos.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }

                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    queryPermisos.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }

                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0)
                {
                    queryPermisos.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));
                }

                if (pParam.Fecha > DateTime.Parse("1900/01/01"))
                {
                    queryPermisos.Where(new TValue(pParam.Fecha), OperadoresFiltros.MayorIgual, new TField("A", "Desde"));
                    queryPermisos.Where(new TValue(pParam.Fecha), OperadoresFiltros.MenorIgual, new TField("A", "Hasta"));
                }

                queryAccionPeriodico.Selected(new TField("A", "Empleado"));
                queryAccionPeriodico.Selected(new TConcat(new TConcat(new TTrim(new TField("B", "Apellido1")), new TTrim(new TField("B", "Apellido2")), " "), new TTrim(new TField("B", "Nombre")), "NomCompleto", " "));
                queryAccionPeriodico.Selected(new TField("A", "Tipo"));
                queryAccionPeriodico.Selected(new TField("A", "Desde"));
                queryAccionPeriodico.Selected(new TField("A", "Hasta"));
                queryAccionPeriodico.Selected(new TField("A", "DiasAAplicar"));
                queryAccionPeriodico.Selected(new TField("A", "DiasSaldo"));
                queryAccionPeriodico.Selected(new TField("A", "Numero"));
                queryAccionPeriodico.Selected(new TField("A", "Estado"));
                queryAccionPeriodico.Selected(new TValue("N", "Version"));
                queryAccionPeriodico.Selected(new TField("A", "Info_Desde"));
                queryAccionPeriodico.Selected(new TField("A", "Info_Hasta"));

                // The second query has the same join, filters and date range as the first, plus a
                // Tipo filter.
                queryAccionPeriodico.From(new TFrom("RH_AccionPeriodicoEncabezado", "A", true));
                queryAccionPeriodico.From(EmpleadoJoin);
                queryAccionPeriodico.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));

                if (pParam.Empresa > 0)
                {
                    queryAccionPeriodico.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0)
                {
                    queryAccionPeriodico.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));
                }
                // The Tipo filter exists only in this second query and is applied to TipoAccion;
                // permit rows are not filtered by Tipo.
                if (pParam.Tipo != null && pParam.Tipo.Length > 0)
                {
                    queryAccionPeriodico.Where(new TField("A", "TipoAccion"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));
                }
                if (pParam.Empleado > 0)
                {
                    queryAccionPeriodico.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    queryAccionPeriodico.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }

                if (pParam.Fecha > DateTime.Parse("1900/01/01"))
                {
                    queryAccionPeriodico.Where(new TValue(pParam.Fecha), OperadoresFiltros.MayorIgual, new TField("A", "Desde"));
                    queryAccionPeriodico.Where(new TValue(pParam.Fecha), OperadoresFiltros.MenorIgual, new TField("A", "Hasta"));
                }

                // The ordering is added to the second query, on the unqualified NomCompleto and
                // Desde.
                queryAccionPeriodico.OrdenBy(new TField("", "NomCompleto"), TipoOrden.Asc);
                queryAccionPeriodico.OrdenBy(new TField("", "Desde"), TipoOrden.Asc);

                queryUnion.AddSql(queryPermisos);
                queryUnion.AddSql(queryAccionPeriodico);

                // Success and the empty case behave as in the other list methods, with the union's
                // result table loaded into _Data.
                if (queryUnion.Open())
                {
                    if (queryUnion.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(queryUnion.Data);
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
                    // If the union fails to open, Cols and ColsList are replaced by one blank
                    // record carrying the error in its own MsgError, and the manager's MsgError is
                    // not set, so the error is read from ColsList[0].MsgError.
                    Cols = new TRegPermisos();
                    Cols.MsgError = queryUnion.MSG_Error;
                    ColsList = new List<TRegPermisos>();
                    ColsList.Add(Cols);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including one from int.Parse on Numero, are logged under 'Listar'
                // and put in MsgError.
                Metodos.Save_Msg(this, ex.Message, "Listar");
                this.MsgError = ex.Message;
                return false;
            }
        }
        #endregion

        #region "Members"
        /// <summary>
        /// Replaces ColsList with one record per row of _Data.Tables[0], in table order; the list
        /// is built anew, not appended to.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = _Data.Tables[0].AsEnumerable().Select(x => Record_Col(x)).ToList();
        }

        /// <summary>
        /// Builds Cols from the first row only; the callers run it just after checking RowCount
        /// &gt; 0, so Rows[0] exists.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegPermisos();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Maps one row to a record, reading each column only if the result table has it and
        /// otherwise using a default: 0 for numbers, '' for text and 1900-01-01 for dates. This
        /// lets one mapper serve every SELECT above: union rows have no Empresa, Motivo,
        /// idDetalleAP or audit columns and come back with 0, '' and 1900-01-01 there, while Listar
        /// rows have no NomCompleto or Version.
        /// </summary>
        private TRegPermisos Record_Col(System.Data.DataRow pItem)
        {
            TRegPermisos Col = new TRegPermisos();
            // Field<T> reads the exact type given, so a present column must hold int, decimal,
            // DateTime or string as written here; a database NULL in an int, decimal or DateTime
            // column throws instead of falling back to the default.
            Col.Empresa = pItem.Table.Columns.Contains("Empresa") ? pItem.Field<int>("Empresa") : 0;
            Col.Empleado = pItem.Table.Columns.Contains("Empleado") ? pItem.Field<int>("Empleado") : 0;
            Col.Numero = pItem.Table.Columns.Contains("Numero") ? pItem.Field<int>("Numero") : 0;
            Col.Tipo = pItem.Table.Columns.Contains("Tipo") ? pItem.Field<string>("Tipo") : "";
            Col.Desde = pItem.Table.Columns.Contains("Desde") ? pItem.Field<DateTime>("Desde") : new DateTime(1900, 01, 01);
            Col.Hasta = pItem.Table.Columns.Contains("Hasta") ? pItem.Field<DateTime>("Hasta") : new DateTime(1900, 01, 01);
            Col.DiasAAplicar = pItem.Table.Columns.Contains("DiasAAplicar") ? pItem.Field<decimal>("DiasAAplicar") : 0;
            Col.DiasSaldo = pItem.Table.Columns.Contains("DiasSaldo") ? pItem.Field<decimal>("DiasSaldo") : 0;
            Col.Motivo = pItem.Table.Columns.Contains("Motivo") ? pItem.Field<string>("Motivo") : "";
            Col.Estado = pItem.Table.Columns.Contains("Estado") ? pItem.Field<string>("Estado") : "";
            Col.idDetalleAP = pItem.Table.Columns.Contains("idDetalleAP") ? pItem.Field<int>("idDetalleAP") : 0;
            Col.Info_Desde = pItem.Table.Columns.Contains("Info_Desde") ? pItem.Field<DateTime>("Info_Desde") : new DateTime(1900, 01, 01);
            Col.Info_Hasta = pItem.Table.Columns.Contains("Info_Hasta") ? pItem.Field<DateTime>("Info_Hasta") : new DateTime(1900, 01, 01);
            Col.Version = pItem.Table.Columns.Contains("Version") ? pItem.Field<string>("Version") : "";
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<string>("Usuario_Modifica") : "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900, 01, 01);
            Col.NomCompleto = pItem.Table.Columns.Contains("NomCompleto") ? pItem.Field<string>("NomCompleto") : "";            
            return Col;
        }
        #endregion
    }
}
