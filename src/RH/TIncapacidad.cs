/*
 * Stores and reads incapacity records in the RH_Incapacidad table using the query-builder classes
 * TUpdate, TDelete, TInsert, TQuery and TUnion, all bound to the connection of the inherited
 * _Transaccion. The single-row writes take their values from Cols and match rows on Empresa,
 * Empleado and Numero. The read methods replace the contents of the inherited _Data set with the
 * result table and convert rows to TRegIncapacidad through Record_Col, filling Cols with one row
 * or ColsList with all rows. Each public method catches its own exceptions and reports failure by
 * returning false instead of throwing. Callers therefore fill Cols before a write or ListKey, and
 * read Cols or ColsList only after a true return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WELVAVEX.AccesoTablas;
using WELVAVEX.AccesoTablas.TExceptions;
using WELVAVEX.AccesoDatos;
using WELVAVEX.Mensajes;

namespace WELVAVEX.RH
{
    /// <summary>
    /// _Transaccion, _Data, _Eof, Clear and MsgError are not declared in this class and are used as
    /// members of TManagerTable; every query here runs on _Transaccion.Conexion.
    /// </summary>
    public class TIncapacidad : TManagerTable
    {

        /// <summary>
        /// Cols is the input of Modificar, ModificarEstado, Eliminar, Guardar and the key of
        /// ListKey, and ListKey also overwrites it with the row it loads.
        /// </summary>
        public TRegIncapacidad Cols { get; set; }
        /// <summary>
        /// ColsList is replaced as a whole, never appended to, by Listar,
        /// ConsultarDetalleIncapacidadPorEstado and ConsultaIncapacidadEncabezado; a call that
        /// finds no rows leaves the previous list in place.
        /// </summary>
        public List<TRegIncapacidad> ColsList { get; set; }

        /// <summary>
        /// Cols and ColsList start as empty objects, so a caller can set fields on Cols right after
        /// construction without a null check.
        /// </summary>
        public TIncapacidad(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegIncapacidad();
            ColsList = new List<TRegIncapacidad>();
            MsgError = "";
        }

        /// <summary>
        /// Writes every non-key column from Cols to the single row matched on Empresa, Empleado and
        /// Numero. The key columns only go into the WHERE clause, so this method cannot change a
        /// record's key. The result reflects only whether Execute reported success; the code does
        /// not count how many rows matched.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool _result = true;

                var _sql = new TUpdate(_Transaccion.Conexion);
                _sql.Table = "RH_Incapacidad";
                _sql.SetValue("Tipo", new TValue(Cols.Tipo));
                _sql.SetValue("Desde", new TValue(Cols.Desde));
                _sql.SetValue("Hasta", new TValue(Cols.Hasta));
                _sql.SetValue("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                _sql.SetValue("DiasAplicados", new TValue(Cols.DiasAplicados));
                _sql.SetValue("Motivo", new TValue(Cols.Motivo));
                _sql.SetValue("Estado", new TValue(Cols.Estado));                
                _sql.SetValue("idDetalleAP", new TValue(Cols.IdDetalleAP));
                _sql.SetValue("MontoPagoDia", new TValue(Cols.MontoPagoDia));
                _sql.SetValue("Info_Desde", new TValue(Cols.Info_Desde));
                _sql.SetValue("Info_Hasta", new TValue(Cols.Info_Hasta));         



                _sql.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The update time comes from TGetDate, so whatever Cols.Usuario_Fecha_Actualiza
                // holds is ignored here, unlike in Guardar.
                _sql.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                _sql.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _sql.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _sql.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                // On a failed Execute, the builder's MSG_Error is both logged under "Modificar"
                // and copied to MsgError, so callers can show it after getting false.
                if (!_sql.Execute())
                {
                    Metodos.Save_Msg(this, _sql.MSG_Error, "Modificar");
                    MsgError = _sql.MSG_Error;
                    _result = false;
                }

                return _result;
            }
            catch (Exception ex)
            {
                // Any exception from building or running the statement ends up here and is
                // reported the same way as a failed Execute.
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }




        /// <summary>
        /// Changes only Estado and the two audit columns of the row keyed by Empresa, Empleado and
        /// Numero. All other columns keep their stored values, even if Cols holds different ones.
        /// Errors are logged under the label "Modificar", so log entries from this method and from
        /// Modificar share that name.
        /// </summary>
        public bool ModificarEstado()
        {
            try
            {
                bool _result = true;

                var _sql = new TUpdate(_Transaccion.Conexion);
                _sql.Table = "RH_Incapacidad";                
                _sql.SetValue("Estado", new TValue(Cols.Estado));


                _sql.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                _sql.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                _sql.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _sql.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _sql.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                if (!_sql.Execute())
                {
                    Metodos.Save_Msg(this, _sql.MSG_Error, "Modificar");
                    MsgError = _sql.MSG_Error;
                    _result = false;
                }

                return _result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        

        /// <summary>
        /// Deletes the one row whose Empresa, Empleado and Numero equal those in Cols; only those
        /// three fields of Cols need to be set.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool _result = true;

                var _sql = new TDelete(_Transaccion.Conexion);
                _sql.Table = "RH_Incapacidad";
                _sql.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _sql.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _sql.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                if (!_sql.Execute())
                {
                    Metodos.Save_Msg(this, _sql.MSG_Error, "Eliminar");
                    MsgError = _sql.MSG_Error;
                    _result = false;
                }

                return _result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes, for one employee, every row with Estado "A" whose idDetalleAP appears in
        /// listaIdDetalle, without using Cols. Rows with any other Estado are kept even if their
        /// idDetalleAP is listed. For example, an Estado "A" row with idDetalleAP 5 is removed when
        /// the list contains 5. listaIdDetalle is passed to TConjunto unchanged, so it must already
        /// be in the form TConjunto expects.
        /// </summary>
        public bool Eliminar_PorListaIdDetalle(int Empresa, int Empleado, string listaIdDetalle)
        {
            try
            {
                bool _result = true;

                var _sql = new TDelete(_Transaccion.Conexion);
                _sql.Table = "RH_Incapacidad";
                _sql.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                _sql.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Empleado));
                _sql.Where(new TField("Estado"), OperadoresFiltros.Igual, new TValue("A"));
                _sql.Where(new TField("idDetalleAP"), OperadoresFiltros.IN, new TConjunto(listaIdDetalle));

                if (!_sql.Execute())
                {
                    Metodos.Save_Msg(this, _sql.MSG_Error, "Eliminar");
                    MsgError = _sql.MSG_Error;
                    _result = false;
                }

                return _result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads the single row keyed by Cols.Empresa, Cols.Empleado and Cols.Numero into Cols. It
        /// selects the same sixteen table columns as Listar, so Record_Col fills every table field
        /// but leaves NomCompleto, TipoDesc and Version empty. When no row matches, the method logs
        /// and returns false and leaves Cols as it was.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery _sql = new TQuery(_Transaccion.Conexion);
                _sql.Selected(new TField("A", "Empresa"));
                _sql.Selected(new TField("A", "Empleado"));
                _sql.Selected(new TField("A", "Numero"));
                _sql.Selected(new TField("A", "Tipo"));
                _sql.Selected(new TField("A", "Desde"));
                _sql.Selected(new TField("A", "Hasta"));
                _sql.Selected(new TField("A", "DiasAAplicar"));
                _sql.Selected(new TField("A", "DiasAplicados"));
                _sql.Selected(new TField("A", "Motivo"));
                _sql.Selected(new TField("A", "Estado"));
                _sql.Selected(new TField("A", "idDetalleAP"));
                _sql.Selected(new TField("A", "MontoPagoDia"));
                _sql.Selected(new TField("A", "Info_Desde"));
                _sql.Selected(new TField("A", "Info_Hasta"));
                _sql.Selected(new TField("A", "Usuario_Modifica"));
                _sql.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                _sql.From(new TFrom("RH_Incapacidad", "A", true));
                _sql.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _sql.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _sql.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                if (_sql.Open())
                {
                    if (_sql.RowCount > 0)
                    {
                        // Record_Load reads _Data.Tables[0], so the new result has to be the first
                        // table in _Data after Clear runs; adding it before clearing would leave
                        // an older table in that position.
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_sql.Data);

                        Record_Load();
                        return true;
                    }
                    else
                    {
                        Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        MsgError = "No se encontró el registro";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, _sql.MSG_Error, "ListKey");
                    MsgError = _sql.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ListKey");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts a complete row from Cols, including all three key columns. The code generates no
        /// Numero, so the caller must supply one that is not yet used for that Empresa and
        /// Empleado. Unlike Modificar, the audit date here is taken from
        /// Cols.Usuario_Fecha_Actualiza.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool _result = true;

                var _sql = new TInsert(_Transaccion.Conexion);
                _sql.Table = "RH_Incapacidad";                
                _sql.Into("Empresa", new TValue(Cols.Empresa));
                _sql.Into("Empleado", new TValue(Cols.Empleado));
                _sql.Into("Numero", new TValue(Cols.Numero));
                _sql.Into("Tipo", new TValue(Cols.Tipo));
                _sql.Into("Desde", new TValue(Cols.Desde));
                _sql.Into("Hasta", new TValue(Cols.Hasta));
                _sql.Into("DiasAAplicar", new TValue(Cols.DiasAAplicar));
                _sql.Into("DiasAplicados", new TValue(Cols.DiasAplicados));
                _sql.Into("Motivo", new TValue(Cols.Motivo));
                _sql.Into("Estado", new TValue(Cols.Estado));
                _sql.Into("idDetalleAP", new TValue(Cols.IdDetalleAP));
                _sql.Into("MontoPagoDia", new TValue(Cols.MontoPagoDia));
                _sql.Into("Info_Desde", new TValue(Cols.Info_Desde));
                _sql.Into("Info_Hasta", new TValue(Cols.Info_Hasta));
                _sql.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                _sql.Into("Usuario_Fecha_Actualiza", new TValue(Cols.Usuario_Fecha_Actualiza));

                if (!_sql.Execute())
                {
                    Metodos.Save_Msg(this, _sql.MSG_Error, "Guardar");
                    MsgError = _sql.MSG_Error;
                    _result = false;
                }

                return _result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists RH_Incapacidad rows and adds a WHERE condition only for each filter in pParam that
        /// is set: a number above 0, a non-empty string, or a date after 1900-01-01. With nothing
        /// set, every row in the table is returned. On success ColsList holds one record per row;
        /// an empty result sets MsgError to "No hay datos por mostrar" without logging it.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                var _SQL = new TQuery(_Transaccion.Conexion);
                _SQL.Selected(new TField("A", "Empresa"));
                _SQL.Selected(new TField("A", "Empleado"));
                _SQL.Selected(new TField("A", "Numero"));
                _SQL.Selected(new TField("A", "Tipo"));
                _SQL.Selected(new TField("A", "Desde"));
                _SQL.Selected(new TField("A", "Hasta"));
                _SQL.Selected(new TField("A", "DiasAAplicar"));
                _SQL.Selected(new TField("A", "DiasAplicados"));
                _SQL.Selected(new TField("A", "Motivo"));
                _SQL.Selected(new TField("A", "Estado"));
                _SQL.Selected(new TField("A", "idDetalleAP"));
                _SQL.Selected(new TField("A", "MontoPagoDia"));
                _SQL.Selected(new TField("A", "Info_Desde"));
                _SQL.Selected(new TField("A", "Info_Hasta"));
                _SQL.Selected(new TField("A", "Usuario_Modifica"));
                _SQL.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                _SQL.From(new TFrom("RH_Incapacidad", "A", true));

                if (pParam.Empresa > 0)
                {
                    _SQL.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    _SQL.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));

                }
                // int.Parse throws on non-numeric text, which the catch turns into false. A Numero
                // of "0" adds no filter, while "7" filters on 7.
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    _SQL.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
                if (pParam.intTipo > 0)
                {
                    _SQL.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.intTipo));
                }
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0)
                {
                    _SQL.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));
                }
                // A default DateTime is earlier than 1900-01-01, so leaving Fecha unset skips the
                // date filter.
                if (pParam.Fecha > DateTime.Parse("1900/01/01"))
                {
                    // Together with the next line this keeps rows where Desde <= Fecha <= Hasta,
                    // comparing on the date alone because the time is dropped by the yyyyMMdd
                    // format. For example, a Fecha on the 15th matches a row running from the 10th
                    // to the 20th of the same month, including its last day.
                    _SQL.Where(new TValue(string.Format("{0:yyyyMMdd}", pParam.Fecha)), OperadoresFiltros.Mayor_o_Igual, new TField("A","Desde"));
                    _SQL.Where(new TValue(string.Format("{0:yyyyMMdd}", pParam.Fecha)), OperadoresFiltros.Menor_o_Igual, new TField("A","Hasta"));

                    
                }
                if (_SQL.Open())
                {
                    if (_SQL.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_SQL.Data);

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
                    Metodos.Save_Msg(this, _SQL.MSG_Error, "Listar");
                    MsgError = _SQL.MSG_Error;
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
        /// Lists incapacities together with the type description (TipoDesc) and the employee's full
        /// name (NomCompleto), sorted by name and then by start date. Because the WHERE requires
        /// B.Estado = "A", rows without a matching PL_Empleados record or with an employee in
        /// another state are dropped, even though the join is a left join. Unlike Listar, it has no
        /// filter on Tipo. Errors are logged under the label "Listar".
        /// </summary>
        public bool ConsultarDetalleIncapacidadPorEstado(ParamFilter pParam)
        {
            try
            {
                TQuery _SQL = new TQuery(_Transaccion.Conexion);
                TJoin _oJoin = new TJoin(TTipoJoin.Left, "PL_Empleados", "B");
                _oJoin.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                _oJoin.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));

                TJoin _oJoin1 = new TJoin(TTipoJoin.Active, "Rh_TipoIncapacidad", "C");
                
                _oJoin1.Where(new TField("C", "id"),OperadoresFiltros.Igual, new TField("A", "Tipo"));
               

                _SQL.Selected(new TField("C", "Descripcion", "TipoDesc"));                
                // NomCompleto is built from the trimmed Apellido1, Apellido2 and Nombre, in that
                // order and joined by single spaces, so sorting on it orders people by first
                // surname.
                _SQL.Selected(new TConcat(
                                    new TConcat(
                                        new TTrim(
                                            new TField("B", "Apellido1")
                                            ),
                                        new TTrim(
                                            new TField("B", "Apellido2")
                                            ), " "),
                                    new TTrim(
                                        new TField("B", "Nombre")),
                                        "NomCompleto", " "));

                _SQL.Selected(new TField("A", "Empresa"));
                _SQL.Selected(new TField("A", "Empleado"));
                _SQL.Selected(new TField("A", "Numero"));
                _SQL.Selected(new TField("A", "Tipo"));
                _SQL.Selected(new TField("A", "Desde"));
                _SQL.Selected(new TField("A", "Hasta"));
                _SQL.Selected(new TField("A", "DiasAAplicar"));
                _SQL.Selected(new TField("A", "DiasAplicados"));
                _SQL.Selected(new TField("A", "Motivo"));
                _SQL.Selected(new TField("A", "Estado"));
                _SQL.Selected(new TField("A", "idDetalleAP"));
                _SQL.Selected(new TField("A", "MontoPagoDia"));
                _SQL.Selected(new TField("A", "Info_Desde"));
                _SQL.Selected(new TField("A", "Info_Hasta"));
                _SQL.Selected(new TField("A", "Usuario_Modifica"));
                _SQL.Selected(new TField("A", "Usuario_Fecha_Actualiza"));

                _SQL.From(new TFrom("RH_Incapacidad", "A", true));
                _SQL.From(_oJoin);
                _SQL.From(_oJoin1);
                _SQL.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));
               
                if (pParam.Empresa > 0)
                {
                    _SQL.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    // The employee filter is applied to B.Empleado, which the join makes equal to
                    // A.Empleado, so it selects the same rows as filtering on A.
                    _SQL.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));

                }
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    _SQL.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
               
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0)
                {
                    _SQL.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));
                }
                if (pParam.Fecha > DateTime.Parse("1900/01/01"))
                {
                    _SQL.Where(new TValue(string.Format("{0:yyyyMMdd}", pParam.Fecha)), OperadoresFiltros.Mayor_o_Igual, new TField("A", "Desde"));
                    _SQL.Where(new TValue(string.Format("{0:yyyyMMdd}", pParam.Fecha)), OperadoresFiltros.Menor_o_Igual, new TField("A", "Hasta"));

                }

                // The sort uses unqualified names: NomCompleto is the computed alias and Desde is
                // the only column of that name in the select list.
                _SQL.OrdenBy(new TField("NomCompleto"), TipoOrden.ASC);
                _SQL.OrdenBy(new TField("Desde"), TipoOrden.ASC);

                if (_SQL.Open())
                {
                    if (_SQL.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_SQL.Data);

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
                    Metodos.Save_Msg(this, _SQL.MSG_Error, "Listar");
                    MsgError = _SQL.MSG_Error;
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
        /// Builds a union of two result sets for one Empresa and Estado, restricted to employees
        /// with Estado "A". The first set holds RH_Incapacidad rows with idDetalleAP of 0 or less,
        /// tagged Version "V". The second holds RH_AccionPeriodicoEncabezado rows of the given
        /// TipoAccion, tagged Version "N". Both selects list the same twelve columns in the same
        /// order, because a SQL union pairs columns by position; a column added to one must be
        /// added to the other at the same place.
        /// </summary>
        public bool ConsultaIncapacidadEncabezado(int Empresa, string Estado, string TipoAccion)
        {
            try
            {

                var _SQLUNION = new TUnion(_Transaccion.Conexion);

                TQuery _SQL = new TQuery(_Transaccion.Conexion);
                TQuery _SQLAccionPersonal = new TQuery(_Transaccion.Conexion);

                TJoin _oJoin10 = new TJoin(TTipoJoin.Active, "Rh_TipoIncapacidad", "B");
                _oJoin10.Where(new TField("B", "id"), OperadoresFiltros.Igual, new TField("A", "Tipo"));

                TJoin _oJoin11 = new TJoin(TTipoJoin.Active, "Pl_Empleados", "C");
                _oJoin11.Where(new TField("C", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                _oJoin11.Where(new TField("C", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));

                TJoin _oJoin13 = new TJoin(TTipoJoin.Active, "Rh_TipoIncapacidad", "B");
                // In the header table, Tipo is compared as text, so this join casts
                // Rh_TipoIncapacidad.id to a string, while _oJoin10 compares the values directly.
                _oJoin13.Where(new TCast(new TField("B", "id"), TypeField.Cte_String), OperadoresFiltros.Igual, new TField("A", "Tipo"));

                _SQL.Selected(new TField("B", "Descripcion", "TipoDesc"));
                _SQL.Selected(new TField("C", "Empleado"));
                _SQL.Selected(new TConcat(new TConcat(new TTrim(new TField("C", "Apellido1")), new TTrim(new TField("C", "Apellido2")), " "), new TTrim(new TField("C", "Nombre")), "NomCompleto", " "));
                _SQL.Selected(new TField("A", "Desde"));
                _SQL.Selected(new TField("A", "Hasta"));
                _SQL.Selected(new TField("A", "DiasAAplicar"));
                _SQL.Selected(new TField("A", "Numero"));
                _SQL.Selected(new TField("A", "DiasAplicados"));
                _SQL.Selected(new TField("A", "Estado"));                
                _SQL.Selected(new TField("A", "Info_Desde"));
                _SQL.Selected(new TField("A", "Info_Hasta"));                
                // The constant Version lets a reader of ColsList tell where each row came from:
                // "V" for RH_Incapacidad and "N" for the periodic-action header.
                _SQL.Selected(new TValue("V","Version"));

                _SQL.From(new TFrom("RH_Incapacidad", "A", true)); 
                _SQL.From(_oJoin10);
                _SQL.From(_oJoin11);

                _SQL.Where(new TField("C", "Estado"), OperadoresFiltros.Igual, new TValue("A"));
                _SQL.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(Estado));
                _SQL.Where(new TField("A", "idDetalleAP"), OperadoresFiltros.Menor_o_Igual, new TValue(0));
                _SQL.Where(new TField("C", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));

                _SQLAccionPersonal.Selected(new TField("B", "Descripcion", "TipoDesc"));
                _SQLAccionPersonal.Selected(new TField("A", "Empleado"));
                _SQLAccionPersonal.Selected(new TConcat(new TConcat(new TTrim(new TField("C", "Apellido1")), new TTrim(new TField("C", "Apellido2")), " "), new TTrim(new TField("C", "Nombre")), "NomCompleto", " "));
                _SQLAccionPersonal.Selected(new TField("A", "Desde"));
                _SQLAccionPersonal.Selected(new TField("A", "Hasta"));
                _SQLAccionPersonal.Selected(new TField("A", "DiasAAplicar"));
                _SQLAccionPersonal.Selected(new TField("A", "Numero"));
                // In this set DiasAplicados is computed as DiasAAplicar minus DiasSaldo; for
                // example 10 days to apply with a balance of 4 gives 6 applied.
                _SQLAccionPersonal.Selected(new TExpOperation(new TField("A", "DiasAAplicar"), OperacionExp.Resta, new TField("A", "DiasSaldo"),"DiasAplicados"));
                _SQLAccionPersonal.Selected(new TField("A", "Estado"));
                _SQLAccionPersonal.Selected(new TField("A", "Info_Desde"));
                _SQLAccionPersonal.Selected(new TField("A", "Info_Hasta"));
                _SQLAccionPersonal.Selected(new TValue("N", "Version"));

                _SQLAccionPersonal.From(new TFrom("RH_AccionPeriodicoEncabezado", "A", true));
                _SQLAccionPersonal.From(_oJoin13);
                // The same _oJoin11 object, joining Pl_Empleados on Empresa and Empleado, is added
                // to both queries.
                _SQLAccionPersonal.From(_oJoin11);

                _SQLAccionPersonal.Where(new TField("C", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                _SQLAccionPersonal.Where(new TField("C", "Estado"), OperadoresFiltros.Igual, new TValue("A"));
                _SQLAccionPersonal.Where(new TField("A", "Estado"), OperadoresFiltros.Igual, new TValue(Estado));
                _SQLAccionPersonal.Where(new TField("A", "TipoAccion"), OperadoresFiltros.Igual, new TValue(TipoAccion));                

                _SQLUNION.AddSql(_SQL);
                _SQLUNION.AddSql(_SQLAccionPersonal);


                if (_SQLUNION.Open())
                {
                    if (_SQLUNION.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_SQLUNION.Data);

                        // Record_Col fills Empresa, Tipo, Motivo, idDetalleAP, MontoPagoDia and
                        // the audit fields with defaults here, because neither query selects those
                        // columns.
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
                    // Unlike the other methods, a failure here does not set MsgError or log
                    // anything. The message goes into a new Cols.MsgError, and that same record
                    // becomes the only entry of ColsList, so callers must read the error from Cols
                    // or ColsList[0].
                    Cols = new TRegIncapacidad();
                    Cols.MsgError = _SQLUNION.MSG_Error;
                    ColsList = new List<TRegIncapacidad>();
                    ColsList.Add(Cols);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cols = new TRegIncapacidad();
                Cols.MsgError = ex.Message;
                ColsList = new List<TRegIncapacidad>();
                ColsList.Add(Cols);
                return false;
            }
        }
        /// <summary>
        /// Converts every row of _Data.Tables[0] into its own record, keeping row order and
        /// replacing ColsList.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = _Data.Tables[0].AsEnumerable().Select(x => Record_Col(x)).ToList();
        }
        /// <summary>
        /// Only the first row of _Data.Tables[0] is used; any further rows are ignored.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegIncapacidad();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Each field is read only if the result has a column of that name; otherwise it gets 0, ""
        /// or 1900-01-01. This lets one mapper serve queries with different column lists.
        /// Field&lt;T&gt; must match the column's stored type exactly. A NULL in a present int,
        /// decimal or DateTime column makes Field&lt;T&gt; throw, which the calling method's catch
        /// turns into false, while a NULL in a string column yields null rather than "".
        /// </summary>
        private TRegIncapacidad Record_Col(DataRow pItem)
        {
            TRegIncapacidad Col = new TRegIncapacidad();

            Col.Empresa = pItem.Table.Columns.Contains("Empresa") ? pItem.Field<int>("Empresa") : 0;
            Col.Empleado = pItem.Table.Columns.Contains("Empleado") ? pItem.Field<int>("Empleado") : 0;
            Col.Numero = pItem.Table.Columns.Contains("Numero") ? pItem.Field<int>("Numero") : 0;
            Col.Tipo = pItem.Table.Columns.Contains("Tipo") ? pItem.Field<int>("Tipo") : 0;
            Col.Desde = pItem.Table.Columns.Contains("Desde") ? pItem.Field<DateTime>("Desde") : new DateTime(1900, 1, 1);
            Col.Hasta = pItem.Table.Columns.Contains("Hasta") ? pItem.Field<DateTime>("Hasta") : new DateTime(1900, 1, 1);
            Col.DiasAAplicar = pItem.Table.Columns.Contains("DiasAAplicar") ? pItem.Field<decimal>("DiasAAplicar") : 0;
            Col.DiasAplicados = pItem.Table.Columns.Contains("DiasAplicados") ? pItem.Field<decimal>("DiasAplicados") : 0;
            Col.Motivo = pItem.Table.Columns.Contains("Motivo") ? pItem.Field<string>("Motivo") : "";
            Col.Estado = pItem.Table.Columns.Contains("Estado") ? pItem.Field<string>("Estado") : "";
            Col.IdDetalleAP = pItem.Table.Columns.Contains("idDetalleAP") ? pItem.Field<int>("idDetalleAP") : 0;
            Col.MontoPagoDia = pItem.Table.Columns.Contains("MontoPagoDia") ? pItem.Field<decimal>("MontoPagoDia") : 0;
            Col.Info_Desde = pItem.Table.Columns.Contains("Info_Desde") ? pItem.Field<DateTime>("Info_Desde") : new DateTime(1900, 1, 1);
            Col.Info_Hasta = pItem.Table.Columns.Contains("Info_Hasta") ? pItem.Field<DateTime>("Info_Hasta") : new DateTime(1900, 1, 1);
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<string>("Usuario_Modifica") : "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900, 1, 1);
           
           
           
            // NomCompleto and TipoDesc are filled only by the two queries that join the employee
            // and type tables.
            Col.NomCompleto = pItem.Table.Columns.Contains("NomCompleto") ? pItem.Field<string>("NomCompleto") : "";
            Col.TipoDesc = pItem.Table.Columns.Contains("TipoDesc") ? pItem.Field<string>("TipoDesc") : "";
            // Version is filled only by ConsultaIncapacidadEncabezado; it is "" for every other
            // read.
            Col.Version = pItem.Table.Columns.Contains("Version") ? pItem.Field<string>("Version") : "";

            return Col;
        }        
    }
}
