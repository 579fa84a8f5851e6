/*
 * Reads and writes rows of the RH_Horas_No_laboradas table, keyed by Empresa, Empleado and Numero,
 * through query and command builders that run on the connection of the inherited _Transaccion.
 * Single-record operations take their input from Cols; ListKey also puts its result back into
 * Cols, while Listar, ConsultarDetalleEmpleadoEstado and ConsultarPorFecha fill ColsList. Every
 * public method returns a bool and never lets an exception escape. On failure it stores the
 * message in MsgError and, in most paths, also logs it through Save_Msg. Successful reads clear
 * the inherited _Data, add the query's table to it, and map its rows through Record_Col, so a
 * later read replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;

namespace WELVAVEX.RH
{
    public class THorasNoLaboradas: TManagerTable
    {
        /// <summary>
        /// Shared record buffer: callers fill it before Guardar, Modificar, Eliminar or ListKey,
        /// and ListKey replaces it with the row it finds.
        /// </summary>
        public TRegHorasNoLaboradas Cols { get; set; }
        /// <summary>
        /// Result of the list queries; Record_Load_List replaces it with a new list on each
        /// successful read, so earlier references keep the old contents.
        /// </summary>
        public List<TRegHorasNoLaboradas> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty record, an empty list and no error text, so MsgError reads as empty
        /// until an operation fails.
        /// </summary>
        public THorasNoLaboradas(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegHorasNoLaboradas();
            ColsList = new List<TRegHorasNoLaboradas>();
            MsgError = "";
        }

        /// <summary>
        /// Updates Fecha, Horas, Motivo and Usuario_Modifica of the row matching the three key
        /// fields in Cols; the key columns themselves are never changed, so moving a record to
        /// another key needs Eliminar plus Guardar.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool _Ok = true;
                TUpdate _Update = new TUpdate(_Transaccion.Conexion);

                _Update.Table = "RH_Horas_No_laboradas";
                _Update.SetValue("Fecha", new TValue(Cols.Fecha));
                _Update.SetValue("Horas", new TValue(Cols.Horas));
                _Update.SetValue("Motivo", new TValue(Cols.Motivo));
                _Update.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The update timestamp comes from a TGetDate object rather than from
                // Cols.Usuario_Fecha_Actualiza, so whatever the caller put in that field is
                // ignored here.
                _Update.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                // All three conditions are added, so only the exact key is targeted; dropping one
                // would widen the update to every matching row of that employee or company.
                _Update.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _Update.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _Update.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                // A failed Execute is reported through the returned bool and MsgError rather than
                // an exception, so callers must check the result.
                if (!_Update.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, _Update.MSG_Error, "Modificar");
                    MsgError = _Update.MSG_Error;
                    _Ok = false;
                }

                return _Ok;
            }
            catch (Exception ex)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes by the same three-part key as Modificar, reading only Empresa, Empleado and
        /// Numero from Cols.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool _Ok = true;
                TDelete _Delete = new TDelete(_Transaccion.Conexion);


                _Delete.Table = "RH_Horas_No_laboradas";
                _Delete.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _Delete.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _Delete.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));


                // The result of Execute is the only check made here, so the method does not report
                // separately whether a row actually existed.
                if (!_Delete.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, _Delete.MSG_Error, "Eliminar");
                    MsgError = _Delete.MSG_Error;
                    _Ok = false;
                }

                return _Ok;
            }
            catch (Exception ex)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks up one record by the full key in Cols and, if found, overwrites Cols with the row
        /// read back, including the audit columns.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery query = new TQuery(_Transaccion.Conexion);

                query.Selected(new TField("A", "Empresa"));
                query.Selected(new TField("A", "Empleado"));
                query.Selected(new TField("A", "Numero"));
                query.Selected(new TField("A", "Fecha"));
                query.Selected(new TField("A", "Horas"));
                query.Selected(new TField("A", "Motivo"));
                query.Selected(new TField("A", "Usuario_Modifica"));
                query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));

                // The table is aliased as A, and every selected and filtered field uses that
                // alias, so the column names in the result match what Record_Col reads.
                query.From(new TFrom("RH_Horas_No_laboradas", "A", true));
                query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                if (query.Open())
                {
                    // An empty result counts as failure and, unlike the list methods, is also
                    // logged through Save_Msg with a not-found message.
                    if (query.RowCount > 0)
                    {
                        _Eof = false;

                        // Clearing before adding keeps the new result at _Data.Tables[0], which is
                        // the table Record_Load reads.
                        this.Clear();
                        _Data.Tables.Add(query.Data);
                        Record_Load();
                        return true;
                    }
                    else
                    {
                        WELVAVEX.Mensajes.Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        MsgError = "No se encontró el registro";
                        return false;
                    }
                }
                else
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, query.MSG_Error, "ListKey");
                    MsgError = query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, ex.Message, "ListKey");
                MsgError = ex.Message;
                return false;
            }
        }

        public bool Guardar()
        {
            try
            {
                bool _Ok = true;
                TInsert _Insert = new TInsert(_Transaccion.Conexion);

                _Insert.Table = "RH_Horas_No_laboradas";
                _Insert.Into("Empresa", new TValue(Cols.Empresa));
                _Insert.Into("Empleado", new TValue(Cols.Empleado));
                _Insert.Into("Numero", new TValue(Cols.Numero));
                _Insert.Into("Fecha", new TValue(Cols.Fecha));
                _Insert.Into("Horas", new TValue(Cols.Horas));
                _Insert.Into("Motivo", new TValue(Cols.Motivo));
                _Insert.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                _Insert.Into("Usuario_Fecha_Actualiza", new TGetDate());

                if (!_Insert.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, _Insert.MSG_Error, "Guardar");
                    MsgError = _Insert.MSG_Error;
                    _Ok = false;
                }

                return _Ok;
            }
            catch (Exception ex)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists records with optional filters: a filter is added only when its parameter is set,
        /// so with Empresa and Empleado zero and Numero empty every row of the table is returned.
        /// </summary>
        public bool Listar(ParamFilter pParam) 
        {
            try
            {
                TQuery query = new TQuery(_Transaccion.Conexion);

                query.Selected(new TField("A", "Empresa"));
                query.Selected(new TField("A", "Empleado"));
                query.Selected(new TField("A", "Numero"));
                query.Selected(new TField("A", "Fecha"));
                query.Selected(new TField("A", "Horas"));
                query.Selected(new TField("A", "Motivo"));
                query.Selected(new TField("A", "Usuario_Modifica"));
                query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));

                query.From(new TFrom("RH_Horas_No_laboradas", "A", true));

                // Zero or negative values mean no filter; for example Empresa 5 with Empleado 0
                // returns all records of company 5.
                if (pParam.Empresa > 0)
                {
                    query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                // Numero arrives as text: "0" or an empty string skips the filter, while
                // non-numeric text makes int.Parse throw, which the catch below turns into a false
                // result with the parse message in MsgError.
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    // The filter value is the original string, not the parsed int.
                    query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }

                if (query.Open()) 
                {
                    // No rows gives false with a message in MsgError but nothing is logged, so
                    // callers must tell this case apart from a query error by checking the text.
                    if (query.RowCount > 0)
                    {
                        _Eof = false;

                        this.Clear();
                        _Data.Tables.Add(query.Data);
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
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, query.MSG_Error, "Listar");
                    MsgError = query.MSG_Error;
                    return false;
                }

            }
            catch (Exception ex) 
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Lists records together with the employee's full name and the Estado of the matching
        /// RH_AccionPersonal row, using the same optional filters as Listar plus an optional Estado
        /// filter.
        /// </summary>
        public bool ConsultarDetalleEmpleadoEstado(ParamFilter pParam)
        {
            try
            {
                TQuery query = new TQuery(_Transaccion.Conexion);

                // Inner join: records whose Empresa and Empleado have no PL_Empleados row are left
                // out of the result entirely.
                TJoin jEmpleado = new TJoin(TTipoJoin.Inner, "PL_Empleados", "B");
                jEmpleado.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                jEmpleado.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));
                
                // Left join on the full key: records with no matching RH_AccionPersonal row are
                // kept, with Estado coming back as null.
                TJoin jAccionPersonal = new TJoin(TTipoJoin.Left, "RH_AccionPersonal", "C");
                jAccionPersonal.Where(new TField("C", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                jAccionPersonal.Where(new TField("C", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));
                jAccionPersonal.Where(new TField("C", "Numero"), OperadoresFiltros.Igual, new TField("A", "Numero"));

                query.Selected(new TField("A", "Empresa"));
                query.Selected(new TField("A", "Empleado"));
                query.Selected(new TField("A", "Numero"));
                query.Selected(new TField("A", "Fecha"));
                query.Selected(new TField("A", "Horas"));
                query.Selected(new TField("A", "Motivo"));
                // Builds NomCompleto by joining trimmed Apellido1 and Apellido2 with a space, then
                // appending the trimmed Nombre after another space, e.g. "Perez", "Lopez", "Ana"
                // gives "Perez Lopez Ana".
                query.Selected(new TConcat(new TConcat(new TTrim(new TField("B", "Apellido1")), new TTrim(new TField("B", "Apellido2")), " "), new TTrim(new TField("B", "Nombre")), "NomCompleto", " "));
                query.Selected(new TField("C", "Estado"));

                query.From(new TFrom("RH_Horas_No_laboradas", "A", true));
                query.From(jEmpleado);
                query.From(jAccionPersonal);

                if (pParam.Empresa > 0)
                {
                    query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }

                if (pParam.Empleado > 0)
                {
                    query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }

                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }

                // Blank or whitespace-only EstadoHoras skips the filter; when it is applied, rows
                // without a matching RH_AccionPersonal row drop out, because their null Estado
                // never equals the value.
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Trim() != string.Empty)
                {
                    query.Where(new TField("C", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoHoras));
                }

                // Newest dates come first, and rows on the same date are sorted alphabetically by
                // surname and then by name; Fecha is given without an alias.
                query.OrdenBy(new TField("Fecha"), TipoOrden.Descendente);
                query.OrdenBy(new TField("B", "Apellido1"), TipoOrden.Ascendente);
                query.OrdenBy(new TField("B", "Apellido2"), TipoOrden.Ascendente);
                query.OrdenBy(new TField("B", "Nombre"), TipoOrden.Ascendente);

                if (query.Open())
                {
                    if (query.RowCount > 0)
                    {
                        _Eof = false;

                        this.Clear();
                        _Data.Tables.Add(query.Data);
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
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, query.MSG_Error, "ConsultarDetalleEmpleadoEstado");
                    MsgError = query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, ex.Message, "ConsultarDetalleEmpleadoEstado");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Finds the records of a calendar day that have an RH_AccionPersonal state other than "N",
        /// optionally for one company and employee and excluding one Numero.
        /// </summary>
        public bool ConsultarPorFecha(ParamFilter pParam)
        {
            try
            {
                TQuery query = new TQuery(_Transaccion.Conexion);

                TJoin jAccionPersonal = new TJoin(TTipoJoin.Left, "RH_AccionPersonal", "C");
                jAccionPersonal.Where(new TField("C", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                jAccionPersonal.Where(new TField("C", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));
                jAccionPersonal.Where(new TField("C", "Numero"), OperadoresFiltros.Igual, new TField("A", "Numero"));

                query.Selected(new TField("A", "Empresa"));
                query.Selected(new TField("A", "Empleado"));
                query.Selected(new TField("A", "Numero"));
                query.Selected(new TField("A", "Fecha"));
                query.Selected(new TField("A", "Horas"));
                query.Selected(new TField("A", "Motivo"));
                query.Selected(new TField("C", "Estado"));

                query.From(new TFrom("RH_Horas_No_laboradas", "A", true));
                query.From(jAccionPersonal);

                if (pParam.Empresa > 0) 
                {
                    query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));                
                }

                if (pParam.Empleado > 0)
                {
                    query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }

                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    // Unlike the other methods, Numero here uses Diferente, so the given record is
                    // excluded and only the other records of that day are returned.
                    query.Where(new TField("A", "Numero"), OperadoresFiltros.Diferente, new TValue(pParam.Numero));
                }

                // Under SQL comparison rules a null Estado is not "different" from "N", so records
                // without a matching RH_AccionPersonal row are also filtered out.
                query.Where(new TField("C", "Estado"), OperadoresFiltros.Diferente, new TValue("N"));
                // Both sides are reduced to an eight-digit yyyyMMdd string, so the time of day is
                // ignored and any Fecha on the same day as pParam.Fecha matches; the left side is
                // raw SQL text using the DATE_FORMAT function and the A alias.
                query.Where(new TField("", "DATE_FORMAT(A.Fecha, '%Y%m%d')"), OperadoresFiltros.Igual, new TValue(pParam.Fecha.ToString("yyyyMMdd")));


                if (query.Open())
                {
                    if (query.RowCount > 0)
                    {
                        _Eof = false;

                        this.Clear();
                        _Data.Tables.Add(query.Data);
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
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, query.MSG_Error, "ConsultarPorFecha");
                    MsgError = query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, ex.Message, "ConsultarPorFecha");
                MsgError = ex.Message;
                return false;
            }

        }



        /// <summary>
        /// Maps every row of the first table in _Data into a new ColsList, keeping the order the
        /// query returned.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegHorasNoLaboradas>();
            TRegHorasNoLaboradas item;

            foreach (DataRow row in _Data.Tables[0].Rows)
            {
                item = new TRegHorasNoLaboradas();
                item = Record_Col(row);
                ColsList.Add(item);
            }
        }

        /// <summary>
        /// Takes only the first row of the result; ListKey calls it only after checking that
        /// RowCount is above zero, so the index is in range.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegHorasNoLaboradas();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }


        /// <summary>
        /// Shared mapper for all queries: the six base columns are always read, while the four
        /// optional columns are read only when the query selected them, so one mapper serves
        /// queries with different column sets.
        /// </summary>
        private TRegHorasNoLaboradas Record_Col(DataRow pItem)
        {
            TRegHorasNoLaboradas Col = new TRegHorasNoLaboradas();
            // Field<int>, Field<DateTime> and Field<decimal> throw on a null value, so a null in
            // any of the six base columns makes the calling method fail through its catch block.
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Numero = pItem.Field<int>("Numero");
            Col.Fecha = pItem.Field<DateTime>("Fecha");
            Col.Horas = pItem.Field<decimal>("Horas");
            Col.Motivo = pItem.Field<string>("Motivo");
            // Listar and ListKey select this column and the next one; the other two queries do
            // not, so those rows get an empty user and the fixed placeholder date instead.
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<string>("Usuario_Modifica"): "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900,1,1);
            Col.NomCompleto = pItem.Table.Columns.Contains("NomCompleto") ? pItem.Field<string>("NomCompleto") : string.Empty;
            // Only the two joined queries select Estado; since it comes from a left join it can be
            // null, and Field<string> then returns null rather than the empty default used when
            // the column is absent.
            Col.Estado = pItem.Table.Columns.Contains("Estado") ? pItem.Field<string>("Estado") : string.Empty;

            return Col;
        }

    }
}
