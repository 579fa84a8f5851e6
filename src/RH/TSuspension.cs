/*
 * Reads and writes employee suspension rows in the RH_Suspencion table through a query-builder
 * layer (TInsert, TUpdate, TDelete, TQuery, TUnion), all run on the connection held by the base
 * class's _Transaccion. Writes take their values from the single record Cols, so a caller fills
 * Cols, including the Empresa, Empleado and Numero key, before calling Guardar, Modificar,
 * ModificarEstado or Eliminar. Reads put the result table into the base _Data set and convert it:
 * ListKey loads one row into Cols, and the listing queries load every row into ColsList, all
 * through Record_Col. Each public method returns a bool instead of throwing; the reason for a
 * false result is left in MsgError, or in Cols.MsgError for ConsultaSuspensionEncabezado.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WELVAVEX.AccesoTablas;
using static WELVAVEX.Mensajes.Metodos;


namespace WELVAVEX.RH
{
    /// <summary>
    /// Table manager for suspensions: Cols is both the input for writes and the output of ListKey,
    /// and ColsList is the output of the listing queries.
    /// </summary>
    public class TSuspension : TManagerTable
    {

        /// <summary>
        /// Current record; its Empresa, Empleado and Numero values are the key that Modificar,
        /// ModificarEstado, Eliminar and ListKey match on.
        /// </summary>
        public TRegSuspension Cols
        {
            get; set;
        }
        /// <summary>
        /// Rows from the last successful listing query; a later listing call replaces the whole
        /// list instead of appending to it.
        /// </summary>
        public List<TRegSuspension> ColsList
        {
            get; set;
        }

        /// <summary>
        /// Starts with an empty record and list and a cleared error message, so Cols and ColsList
        /// are never null before the first query.
        /// </summary>
        public TSuspension(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegSuspension();
            ColsList = new List<TRegSuspension>();
            MsgError = "";
        }


        /// <summary>
        /// Overwrites every non-key column of the one row whose Empresa, Empleado and Numero equal
        /// those in Cols; the key columns themselves are only used in the WHERE clause and cannot
        /// be changed here.
        /// </summary>
        public bool Modificar()
        {
            try
            {

                bool Actualizado = true;

                TUpdate pQuerySuspension = new TUpdate(_Transaccion.Conexion);

                pQuerySuspension.Table = "RH_Suspencion";
                pQuerySuspension.SetValue("Desde", new TValue(Cols.Desde));
                pQuerySuspension.SetValue("Hasta", new TValue(Cols.Hasta));
                pQuerySuspension.SetValue("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                pQuerySuspension.SetValue("DiasSaldo", new TValue(Cols.DiasSaldo));
                pQuerySuspension.SetValue("Estado", new TValue(Cols.Estado));
                pQuerySuspension.SetValue("Motivo", new TValue(Cols.Motivo));
                pQuerySuspension.SetValue("idDetalleAP", new TValue(Cols.idDetalleAP));
                pQuerySuspension.SetValue("Info_Desde", new TValue(Cols.Info_Desde));
                pQuerySuspension.SetValue("Info_Hasta", new TValue(Cols.Info_Hasta));
                pQuerySuspension.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The update time is set by a TGetDate expression, not taken from Cols, so
                // whatever Cols.Usuario_Fecha_Actualiza holds is ignored on writes.
                pQuerySuspension.SetValue("Usuario_Fecha_Actualiza", new TGetDate());

                pQuerySuspension.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                pQuerySuspension.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                pQuerySuspension.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                // A failed Execute is logged through Save_Msg and copied into MsgError; an
                // exception thrown while building or running the statement takes the same route in
                // the catch block.
                if (!pQuerySuspension.Execute())
                {
                    Save_Msg(this, pQuerySuspension.MSG_Error, "Modificar");
                    MsgError = pQuerySuspension.MSG_Error;
                    Actualizado = false;
                }

                return Actualizado;
            }
            catch (Exception ex)
            {
                Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Narrow update that changes only Estado plus the user and update time, leaving dates, day
        /// counts and Motivo as they are in the table; errors are logged under the same "Modificar"
        /// label as the full update.
        /// </summary>
        public bool ModificarEstado()
        {
            try
            {

                bool Actualizado = true;

                TUpdate pQuerySuspension = new TUpdate(_Transaccion.Conexion);

                pQuerySuspension.Table = "RH_Suspencion";
                pQuerySuspension.SetValue("Estado", new TValue(Cols.Estado));
                pQuerySuspension.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                pQuerySuspension.SetValue("Usuario_Fecha_Actualiza", new TGetDate());

                pQuerySuspension.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                pQuerySuspension.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                pQuerySuspension.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                if (!pQuerySuspension.Execute())
                {
                    Save_Msg(this, pQuerySuspension.MSG_Error, "Modificar");
                    MsgError = pQuerySuspension.MSG_Error;
                    Actualizado = false;
                }

                return Actualizado;
            }
            catch (Exception ex)
            {
                Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes the row matching the key in Cols; only the three key fields of Cols need to be
        /// set for this call.
        /// </summary>
        public bool Eliminar()
        {
            try
            {

                bool Actualizado = true;

                TDelete pQuerySuspension = new TDelete(_Transaccion.Conexion);

                pQuerySuspension.Table = "RH_Suspencion";
                pQuerySuspension.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                pQuerySuspension.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                pQuerySuspension.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                if (!pQuerySuspension.Execute())
                {
                    Save_Msg(this, pQuerySuspension.MSG_Error, "Eliminar");
                    MsgError = pQuerySuspension.MSG_Error;
                    Actualizado = false;
                }

                return Actualizado;
            }
            catch (Exception ex)
            {
                Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Bulk delete that ignores Cols: removes the given employee's rows whose Estado is "A" and
        /// whose idDetalleAP is in listaIdDetalle, so rows with any other Estado survive even when
        /// their idDetalleAP is in the list.
        /// </summary>
        public bool Eliminar_PorListaIdDetalle(int Empresa,int Empleado, string  listaIdDetalle)
        {
            try
            {

                bool Actualizado = true;

                TDelete pQuerySuspension = new TDelete(_Transaccion.Conexion);

                pQuerySuspension.Table = "RH_Suspencion";
                pQuerySuspension.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                pQuerySuspension.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Empleado));
                pQuerySuspension.Where(new TField("Estado"), OperadoresFiltros.Igual, new TValue( "A"));
                // The list arrives as one string and is handed unchanged to TConjunto for the IN
                // clause, so its format must be whatever TConjunto expects.
                pQuerySuspension.Where(new TField("idDetalleAP"), OperadoresFiltros.In, new TConjunto(listaIdDetalle ));

                if (!pQuerySuspension.Execute())
                {
                    Save_Msg(this, pQuerySuspension.MSG_Error, "Eliminar_PorListaIdDetalle");
                    MsgError = pQuerySuspension.MSG_Error;
                    Actualizado = false;
                }

                return Actualizado;
            }
            catch (Exception ex)
            {
                Save_Msg(this, ex.Message, "Eliminar_PorListaIdDetalle");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks up a single row by the key in Cols and, on success, replaces Cols with it;
        /// NomCompleto and Version stay empty because they are not selected here.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery pQrySuspension = new TQuery(_Transaccion.Conexion);
                pQrySuspension.Selected(new TField("A", "Empresa"));
                pQrySuspension.Selected(new TField("A", "Empleado"));
                pQrySuspension.Selected(new TField("A", "Numero"));
                pQrySuspension.Selected(new TField("A", "Desde"));
                pQrySuspension.Selected(new TField("A", "Hasta"));
                pQrySuspension.Selected(new TField("A", "DiasAAplicar"));
                pQrySuspension.Selected(new TField("A", "DiasSaldo"));
                pQrySuspension.Selected(new TField("A", "Estado"));
                pQrySuspension.Selected(new TField("A", "Motivo"));
                pQrySuspension.Selected(new TField("A", "idDetalleAP"));
                pQrySuspension.Selected(new TField("A", "Info_Desde"));
                pQrySuspension.Selected(new TField("A", "Info_Hasta"));
                pQrySuspension.Selected(new TField("A", "Usuario_Modifica"));
                pQrySuspension.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                pQrySuspension.From(new TFrom("RH_Suspencion", "A", true));
                pQrySuspension.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                pQrySuspension.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                pQrySuspension.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                // Three outcomes: rows found returns true; an open query with no rows logs and
                // returns false with Cols unchanged; a failed Open logs the query's own error.
                if (pQrySuspension.Open())
                {
                    if (pQrySuspension.RowCount > 0)
                    {
                        // Record_Load reads _Data.Tables[0], so the result table is added after
                        // Clear and before the load; with several matches only the first row
                        // reaches Cols.
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(pQrySuspension.Data);
                        Record_Load();
                        return true;
                    }
                    else
                    {
                        Save_Msg(this, "No se encontró el registro", "ListKey");
                        MsgError = "No se encontró el registro";
                        return false;
                    }

                }
                else
                {
                    Save_Msg(this, pQrySuspension.MSG_Error, "ListKey");
                    MsgError = pQrySuspension.MSG_Error;
                    return false;
                }

            }
            catch (Exception Err)
            {
                Save_Msg(this, Err.Message, "ListKey");
                MsgError = Err.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts a new row from Cols, including the key; Numero is taken from Cols as given and
        /// not generated here, so the caller must supply a value not already used for that Empresa
        /// and Empleado.
        /// </summary>
        public bool Guardar()
        {
            try
            {

                bool Actualizado = true;

                TInsert pQuerySuspension = new TInsert(_Transaccion.Conexion);

                pQuerySuspension.Table = "RH_Suspencion";
                pQuerySuspension.Into("Empresa", new TValue(Cols.Empresa));
                pQuerySuspension.Into("Empleado", new TValue(Cols.Empleado));
                pQuerySuspension.Into("Numero", new TValue(Cols.Numero));
                pQuerySuspension.Into("Desde", new TValue(Cols.Desde));
                pQuerySuspension.Into("Hasta", new TValue(Cols.Hasta));
                pQuerySuspension.Into("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                pQuerySuspension.Into("DiasSaldo", new TValue(Cols.DiasSaldo));
                pQuerySuspension.Into("Motivo", new TValue(Cols.Motivo));
                pQuerySuspension.Into("Estado", new TValue(Cols.Estado));
                pQuerySuspension.Into("idDetalleAP", new TValue(Cols.idDetalleAP));
                pQuerySuspension.Into("Info_Desde", new TValue(Cols.Info_Desde));
                pQuerySuspension.Into("Info_Hasta", new TValue(Cols.Info_Hasta));
                pQuerySuspension.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                pQuerySuspension.Into("Usuario_Fecha_Actualiza", new TGetDate());


                if (!pQuerySuspension.Execute())
                {
                    Save_Msg(this, pQuerySuspension.MSG_Error, "Guardar");
                    MsgError = pQuerySuspension.MSG_Error;
                    Actualizado = false;
                }

                return Actualizado;
            }
            catch (Exception ex)
            {
                Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists suspensions with optional filters from pParam, each added only when set, and fills
        /// ColsList; with no filter set every row of the table is returned.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery pQuery = new TQuery(_Transaccion.Conexion);

                pQuery.Selected(new TField("A", "Empresa"));
                pQuery.Selected(new TField("A", "Empleado"));
                pQuery.Selected(new TField("A", "Numero"));
                pQuery.Selected(new TField("A", "Desde"));
                pQuery.Selected(new TField("A", "Hasta"));
                pQuery.Selected(new TField("A", "DiasAAplicar"));
                pQuery.Selected(new TField("A", "DiasSaldo"));
                pQuery.Selected(new TField("A", "Motivo"));
                pQuery.Selected(new TField("A", "Estado"));
                pQuery.Selected(new TField("A", "idDetalleAP"));
                pQuery.Selected(new TField("A", "Info_Desde"));
                pQuery.Selected(new TField("A", "Info_Hasta"));
                pQuery.Selected(new TField("A", "Usuario_Modifica"));
                pQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));


                pQuery.From(new TFrom("RH_Suspencion", "A", true));

                // A zero or negative Empresa or Empleado counts as "not set", so no filter is
                // added for that field.
                if (pParam.Empresa > 0) pQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                if (pParam.Empleado > 0) pQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                // Numero is passed as a string and run through int.Parse; a non-numeric value
                // throws a FormatException, which the catch block turns into a false result with
                // the parse message in MsgError.
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0) pQuery.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                // Filters on a Tipo column that is not in the select list, so the value is not
                // returned in ColsList.
                if (pParam.intTipo > 0) pQuery.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.intTipo));
                // The value in pParam.EstadoHoras is matched against the suspension's Estado
                // column.
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0) pQuery.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));


                // Any Fecha later than the 1900 sentinel keeps only the suspensions whose period
                // contains it, both ends inclusive: a period from the 5th to the 10th matches a
                // Fecha of the 5th, 7th or 10th but not the 11th.
                if (pParam.Fecha > new DateTime(1900, 1, 1))
                {
                    pQuery.Where(new TValue(pParam.Fecha), OperadoresFiltros.Mayor_Igual, new TField("A", "Desde"));
                    pQuery.Where(new TValue(pParam.Fecha), OperadoresFiltros.Menor_Igual, new TField("A", "Hasta"));
                }

                if (pQuery.Open())
                {

                    if (pQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(pQuery.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // An empty result is not logged through Save_Msg and leaves ColsList
                        // holding the previous results, so callers must test the return value
                        // rather than the list.
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Save_Msg(this, pQuery.MSG_Error, "Listar");
                    MsgError = pQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same filters as Listar except Tipo, but joined to PL_Empleados so that only employees
        /// whose Estado is "A" appear and each row carries the employee's full name; results are
        /// sorted by name and then by start date.
        /// </summary>
        public bool ConsultarDetalleSuspensionPorEstado(ParamFilter pParam)
        {
            try
            {
                TQuery pQuery = new TQuery(_Transaccion.Conexion);




                // The inner join on both Empresa and Empleado drops any suspension whose employee
                // row is missing.
                TJoin pJoin = new TJoin(TTipoJoin.INNER_JOIN, "PL_Empleados", "B");
                pJoin.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                pJoin.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));


                pQuery.Selected(new TField("A", "Empresa"));
                pQuery.Selected(new TField("A", "Empleado"));
                // Two nested TConcat calls, each given " " as its last argument: the trimmed
                // Apellido1 and Apellido2 are combined first, then the trimmed Nombre is appended,
                // and the result is returned as NomCompleto.
                pQuery.Selected(new TConcat(new TConcat(new TTrim(new TField("B", "Apellido1")), new TTrim(new TField("B", "Apellido2")), " "), new TTrim(new TField("B", "Nombre")), "NomCompleto", " "));
                pQuery.Selected(new TField("A", "Desde"));
                pQuery.Selected(new TField("A", "Hasta"));
                pQuery.Selected(new TField("A", "DiasAAplicar"));
                pQuery.Selected(new TField("A", "DiasSaldo"));
                pQuery.Selected(new TField("A", "Numero"));
                pQuery.Selected(new TField("A", "Estado"));
                pQuery.Selected(new TField("A", "Motivo"));
                pQuery.Selected(new TField("A", "idDetalleAP"));
                pQuery.Selected(new TField("A", "Info_Desde"));
                pQuery.Selected(new TField("A", "Info_Hasta"));
                pQuery.From(new TFrom("RH_Suspencion", "A", true));
                pQuery.From(pJoin);
                pQuery.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));

                if (pParam.Empresa > 0) pQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                // Filters on B.Empleado; because the join equates it with A.Empleado this selects
                // the same rows as filtering on the suspension table.
                if (pParam.Empleado > 0) pQuery.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0) pQuery.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0) pQuery.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));


                if (pParam.Fecha > new DateTime(1900, 1, 1))
                {
                    pQuery.Where(new TValue(pParam.Fecha), OperadoresFiltros.Mayor_Igual, new TField("A", "Desde"));
                    pQuery.Where(new TValue(pParam.Fecha), OperadoresFiltros.Menor_Igual, new TField("A", "Hasta"));
                }

                // Sorting uses the computed alias NomCompleto without a table prefix, since that
                // column exists only in the select list.
                pQuery.OrdenBy(new TField("NomCompleto"), TipoOrden.ASC);
                pQuery.OrdenBy(new TField("Desde"), TipoOrden.ASC);
                if (pQuery.Open())
                {

                    if (pQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(pQuery.Data);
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
                    // Errors here are logged under the "Listar" label, the same as in Listar.
                    Save_Msg(this, pQuery.MSG_Error, "Listar");
                    MsgError = pQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Merges two sources for one company into ColsList: suspension rows tagged Version "V" and
        /// RH_AccionPeriodicoEncabezado rows of the given TipoAccion tagged "N", both restricted to
        /// Estado equal to the argument and to employees whose Estado is "A".
        /// </summary>
        public bool ConsultaSuspensionEncabezado(int Empresa, string Estado, string TipoAccion)
        {
            try
            {
                TUnion pUnion = new TUnion(_Transaccion.Conexion);
                TQuery pQuery1 = new TQuery(_Transaccion.Conexion);
                TQuery pQuery2 = new TQuery(_Transaccion.Conexion);
                // One join object is shared by both halves of the union, so any change to it
                // affects both queries.
                TJoin pJoin = new TJoin(TTipoJoin.LEFT_JOIN, "Pl_Empleados", "B");

                pJoin.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                pJoin.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));



                // The first half takes Empleado from the employee table and the second from the
                // action table; both halves select the same eleven columns in the same order,
                // which the union needs to line up the columns.
                pQuery1.Selected(new TField("B", "Empleado"));
                pQuery1.Selected(new TConcat(new TConcat(
                    new TTrim(new TField("B", "Apellido1")),
                    new TTrim(new TField("B", "Apellido2")),
                    " "),
                    new TTrim(new TField("B", "Nombre")),
                    "NomCompleto",
                    " "

                    ));
                pQuery1.Selected(new TField("A", "Desde"));
                pQuery1.Selected(new TField("A", "Hasta"));
                pQuery1.Selected(new TField("A", "DiasAAplicar"));
                pQuery1.Selected(new TField("A", "DiasSaldo"));
                pQuery1.Selected(new TField("A", "Numero"));
                pQuery1.Selected(new TField("A", "Estado"));
                pQuery1.Selected(new TValue("V", "Version"));
                pQuery1.Selected(new TField("A", "Info_Desde"));
                pQuery1.Selected(new TField("A", "Info_Hasta"));
                pQuery1.From(new TFrom("RH_Suspencion", "A", true));
                pQuery1.From(pJoin);

                // Although the join is a LEFT JOIN, these WHERE conditions on B columns reject
                // rows with no matching employee, since a NULL B.Estado or B.Empresa never equals
                // a value, so the result behaves like an inner join.
                pQuery1.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));
                pQuery1.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(Estado));
                pQuery1.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));

                pQuery2.Selected(new TField("A", "Empleado"));
                pQuery2.Selected(new TConcat(new TConcat(
                    new TTrim(new TField("B", "Apellido1")),
                    new TTrim(new TField("B", "Apellido2")),
                    " "),
                    new TTrim(new TField("B", "Nombre")),
                    "NomCompleto",
                    " "

                    ));
                pQuery2.Selected(new TField("A", "Desde"));
                pQuery2.Selected(new TField("A", "Hasta"));
                pQuery2.Selected(new TField("A", "DiasAAplicar"));
                pQuery2.Selected(new TField("A", "DiasSaldo"));
                pQuery2.Selected(new TField("A", "Numero"));
                pQuery2.Selected(new TField("A", "Estado"));
                pQuery2.Selected(new TValue("N", "Version"));
                pQuery2.Selected(new TField("A", "Info_Desde"));
                pQuery2.Selected(new TField("A", "Info_Hasta"));
                pQuery2.From(new TFrom("RH_AccionPeriodicoEncabezado", "A", true));
                pQuery2.From(pJoin);

                pQuery2.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                pQuery2.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));
                pQuery2.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(Estado));
                pQuery2.Where(new TField("A", "TipoAccion"), OperadoresFiltros.Igual, new TValue(TipoAccion));

                // The ordering is attached to the second query with an empty table alias so it
                // refers to the output names NomCompleto and Desde.
                pQuery2.OrdenBy(new TField("", "NomCompleto"), TipoOrden.ASC);
                pQuery2.OrdenBy(new TField("", "Desde"), TipoOrden.ASC);


                // Rows are merged in this order: the suspension query first, then the
                // action-header query.
                pUnion.AddSql(pQuery1);
                pUnion.AddSql(pQuery2);

                if (pUnion.Open())
                {

                    if (pUnion.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(pUnion.Data);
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
                    // Unlike the other methods, a failure here leaves MsgError alone and is not
                    // logged: the error goes into a fresh Cols, which also becomes the only item
                    // of ColsList, so callers read the message from Cols.MsgError or the first
                    // list item.
                    Cols = new TRegSuspension();
                    Cols.MsgError = pUnion.MSG_Error;
                    ColsList = new List<TRegSuspension>();
                    ColsList.Add(Cols);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cols = new TRegSuspension();
                Cols.MsgError = ex.Message;
                ColsList = new List<TRegSuspension>();
                ColsList.Add(Cols);
                return false;
            }
        }

        #region Conversion
        /// <summary>
        /// Maps every row of the first table in _Data to a record and replaces ColsList with the
        /// new list.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = _Data.Tables[0].AsEnumerable().Select(x => Record_Col(x)).ToList();
        }

        /// <summary>
        /// Takes only the first row of the first table; the blank record created first is replaced
        /// by the result of Record_Col on the next line.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegSuspension();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// One mapper serves queries with different column sets: each field is read only when its
        /// column exists, otherwise it gets a default of 0, "" or the 1900 sentinel date. For
        /// example, a row from ConsultaSuspensionEncabezado has no Motivo or idDetalleAP column, so
        /// those come back as "" and 0.
        /// </summary>
        private TRegSuspension Record_Col(DataRow pItem)
        {
            TRegSuspension Col = new TRegSuspension();
            // Field<int>, Field<decimal> and Field<DateTime> throw InvalidCastException when a
            // present column holds DBNull, which makes the calling query method return false
            // through its catch block; Field<string> returns null instead.
            Col.Empresa = pItem.Table.Columns.Contains("Empresa") ? pItem.Field<int>("Empresa") : 0;
            Col.Empleado = pItem.Table.Columns.Contains("Empleado") ? pItem.Field<int>("Empleado") : 0;
            Col.Numero = pItem.Table.Columns.Contains("Numero") ? pItem.Field<int>("Numero") : 0;
            Col.Desde = pItem.Table.Columns.Contains("Desde") ? pItem.Field<DateTime>("Desde") : new DateTime(1900, 1, 1);
            Col.Hasta = pItem.Table.Columns.Contains("Hasta") ? pItem.Field<DateTime>("Hasta") : new DateTime(1900, 1, 1);
            Col.DiasAAplicar = pItem.Table.Columns.Contains("DiasAAplicar") ? pItem.Field<decimal>("DiasAAplicar") : 0;
            Col.DiasSaldo = pItem.Table.Columns.Contains("DiasSaldo") ? pItem.Field<decimal>("DiasSaldo") : 0;
            Col.Motivo = pItem.Table.Columns.Contains("Motivo") ? pItem.Field<string>("Motivo") : "";
            Col.Estado = pItem.Table.Columns.Contains("Estado") ? pItem.Field<string>("Estado") : "";
            Col.idDetalleAP = pItem.Table.Columns.Contains("idDetalleAP") ? pItem.Field<int>("idDetalleAP") : 0;
            Col.Info_Desde = pItem.Table.Columns.Contains("Info_Desde") ? pItem.Field<DateTime>("Info_Desde") : new DateTime(1900, 1, 1);
            Col.Info_Hasta = pItem.Table.Columns.Contains("Info_Hasta") ? pItem.Field<DateTime>("Info_Hasta") : new DateTime(1900, 1, 1);
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<string>("Usuario_Modifica") : "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900, 1, 1);
            // NomCompleto is filled only by the queries that join the employee table, and Version
            // only by the union query, where it is "V" or "N".
            Col.NomCompleto = pItem.Table.Columns.Contains("NomCompleto") ? pItem.Field<string>("NomCompleto") : "";
            Col.Version = pItem.Table.Columns.Contains("Version") ? pItem.Field<string>("Version") : "";
            return Col;
        }

        #endregion
    }
}
