/*
 * Reads and writes the termination records in table RH_Cese for the HR module, where each record
 * is keyed by Empresa, Empleado and Numero. Modificar, Eliminar and Guardar build an update,
 * delete or insert from the values in Cols. ListKey loads one record back into Cols. Listar and
 * ConsultarDatosCese fill ColsList from a filtered query. Every public method returns false on
 * failure rather than throwing, and it leaves the reason in MsgError. Query results pass through
 * the inherited _Data set and are mapped to TRegCese objects by Record_Col.
 */
using WELVAVEX.Mensajes;
using System;
using System.Collections.Generic;
using WELVAVEX.AccesoTablas;
using System.Data;



namespace WELVAVEX.RH
{
    public class TCese : TManagerTable
    {
        /// <summary>
        /// Holds a single record in both directions: callers fill it before a write or before
        /// ListKey, and ListKey replaces it with the row it reads.
        /// </summary>
        public TRegCese Cols { get; set; }
        /// <summary>
        /// Holds the rows from the last successful Listar or ConsultarDatosCese; a failed or empty
        /// query leaves the previous list in place.
        /// </summary>
        public List<TRegCese> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty record, an empty list and an empty error text, so that callers can
        /// read Cols, ColsList and MsgError before any query has run.
        /// </summary>
        public TCese(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegCese();
            ColsList = new List<TRegCese>();
            MsgError = "";
        }

        /// <summary>
        /// Updates the record chosen by the three key values in Cols; the key columns are only used
        /// in the filter and never change.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool Result = true;
                TUpdate Query = new TUpdate(_Transaccion.Conexion);
                Query.Table = "RH_Cese";
                Query.SetValue("Tipo", new TValue(Cols.Tipo));
                // The dates are sent as text through the yyyy/MM/dd custom format, and .NET swaps
                // the slash for the current culture's date separator, so the text depends on the
                // running culture.
                Query.SetValue("Fecha", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Fecha)));
                Query.SetValue("DiasAplicar", new TValue(Cols.DiasAplicar));
                Query.SetValue("Desde", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Desde)));
                Query.SetValue("Hasta", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Hasta)));
                Query.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The update stamp comes from a TGetDate expression and not from a value in Cols,
                // so Cols.Usuario_Fecha_Actualiza is ignored on writes.
                Query.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                // A failed Execute and a thrown exception end the same way: the message is logged
                // through Save_Msg under the method name, copied to MsgError, and false is
                // returned.
                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error,"Modificar");
                    MsgError = Query.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Deletes the record that matches the key values in Cols; no other field of Cols is read.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool Result = true;
                TDelete Query = new TDelete(_Transaccion.Conexion);
                Query.Table = "RH_Cese";
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Eliminar");
                    MsgError = Query.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Loads the record whose key is in Cols and maps its first row back into Cols, replacing
        /// every field, including the user and update stamp.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "Tipo"));
                Query.Selected(new TField("A", "Fecha"));
                Query.Selected(new TField("A", "DiasAplicar"));
                Query.Selected(new TField("A", "Desde"));
                Query.Selected(new TField("A", "Hasta"));
                Query.Selected(new TField("A", "Usuario_Modifica"));
                Query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                Query.From(new TFrom("RH_Cese", "A", true));
                Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (Query.Open())
                {
                    if (Query.RowCount > 0)
                    {
                        _Eof = false;
                        // Record_Load reads _Data.Tables[0], so the new result table has to be the
                        // one found at index 0; Clear runs just before the table is added for that
                        // reason.
                        Clear();
                        _Data.Tables.Add(Query.Data);
                        Record_Load();
                        return true;
                    }
                    // An empty result counts as an error here: it is logged and returned as false,
                    // and Cols still holds the key values that were searched for.
                    Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                    MsgError = "No se encontró el registro";
                    return false;
                }
                else
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "ListKey");
                    MsgError = Query.MSG_Error;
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
        /// Inserts a new record that includes the three key columns, so the caller supplies Numero
        /// rather than letting the table generate it.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool Result = true;
                TInsert Query = new TInsert(_Transaccion.Conexion);
                Query.Table = "RH_Cese";
                Query.Into("Empresa", new TValue(Cols.Empresa));
                Query.Into("Empleado", new TValue(Cols.Empleado));
                Query.Into("Numero", new TValue(Cols.Numero));
                Query.Into("Tipo", new TValue(Cols.Tipo));
                Query.Into("Fecha", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Fecha)));
                Query.Into("DiasAplicar", new TValue(Cols.DiasAplicar));
                Query.Into("Desde", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Desde)));
                Query.Into("Hasta", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Hasta)));
                Query.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Query.Into("Usuario_Fecha_Actualiza", new TGetDate());
                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Guardar");
                    MsgError = Query.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Each filter value is optional. Zero, a null or empty string, or a Numero that parses to
        /// 0 or less adds no condition, so a default ParamFilter lists the whole table.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "Tipo"));
                Query.Selected(new TField("A", "Fecha"));
                Query.Selected(new TField("A", "DiasAplicar"));
                Query.Selected(new TField("A", "Desde"));
                Query.Selected(new TField("A", "Hasta"));
                Query.Selected(new TField("A", "Usuario_Modifica"));
                Query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                Query.From(new TFrom("RH_Cese", "A", true));
                if (pParam.Empresa > 0)
                {
                    Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    Query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                // Numero arrives as text and is checked with int.Parse. A non-numeric value such
                // as "abc" throws FormatException, which the catch block turns into false with
                // that message. A value such as "5" filters on the text "5".
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
                if (pParam.Tipo != null && pParam.Tipo.Length > 0)
                {
                    Query.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));
                }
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
                    // Unlike ListKey, an empty result only sets MsgError and is not logged through
                    // Save_Msg.
                    MsgError = "No hay datos por mostrar";
                    return false;
                }
                else
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Listar");
                    MsgError = Query.MSG_Error;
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
        /// Lists termination records with the employee's full name, a description of the
        /// termination type and the Estado of the matching RH_AccionPersonal row, ordered by name
        /// and then by date.
        /// </summary>
        public bool ConsultarDatosCese(ParamFilter pParam)
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);
                // The employee is joined on Empresa and Empleado. The personnel action is joined
                // on Empresa and Numero only, so its match does not depend on the employee.
                TJoin Enlace1 = new TJoin(TTipoJoin.Outer_Left, "PL_Empleados", "B");
                Enlace1.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                Enlace1.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));
                TJoin Enlace2 = new TJoin(TTipoJoin.Outer_Left, "RH_AccionPersonal", "C");
                Enlace2.Where(new TField("C", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                Enlace2.Where(new TField("C", "Numero"), OperadoresFiltros.Igual, new TField("A", "Numero"));
                // Maps Tipo to a readable text in the TipoDesc column: "C" and "S" get their
                // descriptions, and any other code falls back to the empty default value.
                TCase TipoDesc = new TCase(new TField("A", "Tipo"), new TValue(""), "TipoDesc");
				TipoDesc.AddWhen(new TValue("C"), new TValue("Con Responsabilidad"));
				TipoDesc.AddWhen(new TValue("S"), new TValue("Sin Responsabilidad"));

				Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
				// Builds NomCompleto from the trimmed Apellido1 and Apellido2 joined by a space,
				// followed by the trimmed Nombre after another space. The ordering below refers to
				// this alias.
				Query.Selected(new TConcat(new TConcat(new TTrim(new TField("B", "Apellido1")), new TTrim(new TField("B", "Apellido2"))," "), new TTrim(new TField("B", "Nombre")), "NomCompleto", " "));
				Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "Fecha"));
                Query.Selected(new TField("A", "DiasAplicar"));
                Query.Selected(new TField("A", "Tipo"));
                Query.Selected(TipoDesc);
                Query.Selected(new TField("A", "Desde"));
                Query.Selected(new TField("A", "Hasta"));
                Query.Selected(new TField("C", "Estado"));
                Query.Selected(new TField("A", "Usuario_Modifica"));
                Query.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                Query.From(new TFrom("RH_Cese", "A", true));
				Query.From(Enlace1);
				Query.From(Enlace2);
                // This filter on the left-joined employee table always applies. A record with no
                // matching employee has no B.Estado equal to "A" and drops out, so the outer join
                // keeps only employees in state "A".
                Query.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));


				if (pParam.Empresa > 0)
                {
                    Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    Query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
                if (pParam.Tipo != null && pParam.Tipo.Length > 0)
                {
                    Query.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));
                }
                // EstadoHoras excludes one action state and Descripcion requires one. Both act on
                // C.Estado, and when both are set the two conditions are combined.
                if (pParam.EstadoHoras != null && pParam.EstadoHoras.Length > 0)
                {
                    Query.Where(new TField("C", "Estado"), OperadoresFiltros.Distinto, new TValue(pParam.EstadoHoras));
                }
                if (pParam.Descripcion != null && pParam.Descripcion.Length > 0)
                {
                    Query.Where(new TField("C", "Estado"), OperadoresFiltros.Igual, new TValue(pParam.Descripcion));
                }

                Query.OrdenBy(new TField("NomCompleto"), TipoOrden.Ascendente);
                Query.OrdenBy(new TField("A","Fecha"), TipoOrden.Ascendente);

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
                    MsgError = "No hay datos por mostrar";
                    return false;
                }
                else
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "ConsultarDatosCese");
                    MsgError = Query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ConsultarDatosCese");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds ColsList from scratch with one mapped record per row of _Data.Tables[0], in the
        /// order the query returned them.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegCese>();
            TRegCese item;

            foreach (DataRow row in _Data.Tables[0].Rows)
            {
                item = new TRegCese();
                item = Record_Col(row);
                ColsList.Add(item);
            }

        }

        /// <summary>
        /// Reads only the first row, so when a key matches more than one row, the rest are ignored.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegCese();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Turns a result row into a TRegCese. The core columns are read with Field&lt;T&gt;, so a
        /// missing column or a database null in an int, decimal or DateTime column throws.
        /// </summary>
        private TRegCese Record_Col(DataRow pItem)
        {
            TRegCese Col = new TRegCese();
            Col.Empresa = pItem.Field<int>("Empresa");
			Col.Empleado = pItem.Field<int>("Empleado");
			Col.Numero = pItem.Field<int>("Numero");
			Col.Tipo = pItem.Field<string>("Tipo");
			Col.Fecha = pItem.Field<DateTime>("Fecha");
			Col.DiasAplicar = pItem.Field<decimal>("DiasAplicar");
			Col.Desde = pItem.Field<DateTime>("Desde");
			Col.Hasta = pItem.Field<DateTime>("Hasta");
			// These four columns are guarded because the row may come from queries with different
			// column lists. Listar and ListKey select no NomCompleto or TipoDesc, so those fields
			// end up as empty strings, and a missing update stamp becomes a fixed default
			// DateTime.
			Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<string>("Usuario_Modifica") : ""; 
			Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900, 1, 1);
			Col.NomCompleto = pItem.Table.Columns.Contains("NomCompleto") ? pItem.Field<string>("NomCompleto") : "";
			Col.TipoDesc = pItem.Table.Columns.Contains("TipoDesc") ? pItem.Field<string>("TipoDesc") : "";
            return Col;
        }
    }
}
