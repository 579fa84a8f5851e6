/*
 * Manages rows of the RH_CategoriasAP table, keyed by Empresa, Empleado and Numero, with the
 * columns CategoriaOrigen, CategoriaDestino, SalarioAnterior and SalarioActual. Cols serves as
 * both input and output: Guardar, Modificar, Eliminar and ListKey read its key and values, and
 * ListKey overwrites it with the stored row. Listar fills ColsList instead, using Cols.Empresa
 * plus optional filters from a ParamFilter. Every public method returns a bool and catches
 * exceptions into MsgError, and database failures are also sent to Mensajes.Metodos.Save_Msg.
 * Query results go into the base _Data set, whose first table the Record_ helpers read.
 */
using System;
using System.Data;
using WELVAVEX.AccesoTablas;
using WELVAVEX.AccesoDatos;
using System.Collections.Generic;

namespace WELVAVEX.RH
{
    public class TCategoriasAP : TManagerTable
    {
        /// <summary>
        /// Current record: set its fields before any call, since every public method takes its
        /// WHERE or INSERT values from it.
        /// </summary>
        public TRegCategoriasAP Cols { get; set; }

        /// <summary>
        /// Filled only by Listar through Record_Load_List, which replaces the list on each call
        /// that finds rows.
        /// </summary>
        public List<TRegCategoriasAP> ColsList { get; set; }  

        public TCategoriasAP(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegCategoriasAP();
            ColsList = new List<TRegCategoriasAP>();
            this.MsgError = "";
        }
        
        /// <summary>
        /// Inserts Cols as a new row. Numero is sent exactly as Cols holds it, because this method
        /// computes no key; the caller chooses it.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool Result = true;
                TInsert Executer = new TInsert(this._Transaccion.Conexion);
                Executer.Table = "RH_CategoriasAP";                
                Executer.Into("Empresa", new TValue(Cols.Empresa));
                Executer.Into("Empleado", new TValue(Cols.Empleado));
                Executer.Into("Numero", new TValue(Cols.Numero));
                Executer.Into("CategoriaOrigen", new TValue(Cols.CategoriaOrigen));
                Executer.Into("CategoriaDestino", new TValue(Cols.CategoriaDestino));
                Executer.Into("SalarioAnterior", new TValue(Cols.SalarioAnterior));                
                Executer.Into("SalarioActual", new TValue(Cols.SalarioActual));
                Executer.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // TGetDate supplies the update timestamp, so Cols needs no date; Usuario_Modifica
                // must still be set by the caller.
                Executer.Into("Usuario_Fecha_Actualiza", new TGetDate());
                if (!Executer.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, Executer.MSG_Error, "Guardar");
                    this.MsgError = Executer.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Guardar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Overwrites the four category and salary columns, plus the audit user and timestamp, of
        /// the row matching Cols' full key. Empresa, Empleado and Numero themselves cannot be
        /// changed here.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool Result = true;
                TUpdate Executer = new TUpdate(this._Transaccion.Conexion);
                Executer.Table = "RH_CategoriasAP";
                Executer.SetValue("CategoriaOrigen", new TValue(Cols.CategoriaOrigen));
                Executer.SetValue("CategoriaDestino", new TValue(Cols.CategoriaDestino));
                Executer.SetValue("SalarioAnterior", new TValue(Cols.SalarioAnterior));
                Executer.SetValue("SalarioActual", new TValue(Cols.SalarioActual));
                Executer.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Executer.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                Executer.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Executer.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Executer.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!Executer.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, Executer.MSG_Error, "Modificar");
                    this.MsgError = Executer.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Modificar");
                this.MsgError = ex.Message;
                return false;
            }
        }
        
        /// <summary>
        /// Deletes only rows matching all three of Cols' key fields: Empresa, Empleado and Numero.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool Result = true;
                TDelete Executer = new TDelete(this._Transaccion.Conexion);
                Executer.Table = "RH_CategoriasAP";
                Executer.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Executer.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Executer.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!Executer.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, Executer.MSG_Error, "Eliminar");
                    this.MsgError = Executer.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Eliminar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks up one record by Cols' full key and, on success, replaces Cols with the stored
        /// values through Record_Load. A missing row is logged through Save_Msg as well as set in
        /// MsgError, unlike Listar, which only sets MsgError on an empty result.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery Query = new TQuery(this._Transaccion.Conexion);
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "CategoriaOrigen"));
                Query.Selected(new TField("A", "CategoriaDestino"));
                Query.Selected(new TField("A", "SalarioAnterior"));
                Query.Selected(new TField("A", "SalarioActual"));                
                Query.From(new TFrom("RH_CategoriasAP", "A", true));                
                Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));                
                if (Query.Open())
                {
                    if (Query.RowCount > 0)
                    {
                        this._Eof = false;
                        // Clear precedes the Add so that Record_Load reads this query's table at
                        // _Data.Tables[0].
                        this.Clear();
                        this._Data.Tables.Add(Query.Data);
                        Record_Load();
                        return true;
                    }
                    else
                    {
                        Mensajes.Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        this.MsgError = "No se encontró el registro";
                        return false;
                    }
                }
                else
                {
                    Mensajes.Metodos.Save_Msg(this, Query.MSG_Error, "ListKey");
                    this.MsgError = Query.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "ListKey");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists records for Cols.Empresa, not a company taken from pParam, narrowed by
        /// pParam.Empleado and pParam.Numero when they are positive. Returns true only when rows
        /// are found.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {            
                TQuery Query = new TQuery(this._Transaccion.Conexion);
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Numero"));
                Query.Selected(new TField("A", "CategoriaOrigen"));
                Query.Selected(new TField("A", "CategoriaDestino"));
                Query.Selected(new TField("A", "SalarioAnterior"));
                Query.Selected(new TField("A", "SalarioActual"));                
                Query.From(new TFrom("RH_CategoriasAP", "A", true));                
                Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                if (pParam.Empleado > 0)
                {
                    Query.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }

                // Numero arrives as a string. Null or empty skips the filter without parsing. "0"
                // parses to 0 and also skips it. "12" adds the filter, passing the string value. A
                // non-numeric value such as "x" makes int.Parse throw FormatException, which the
                // catch turns into false with that message.
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    Query.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
                
                if (Query.Open())
                {
                    if (Query.RowCount > 0)
                    {
                        this._Eof = false;
                        this.Clear();
                        this._Data.Tables.Add(Query.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // An empty result is reported only through MsgError, not Save_Msg, and
                        // ColsList keeps its previous contents.
                        this.MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Mensajes.Metodos.Save_Msg(this, Query.MSG_Error, "Listar");
                    this.MsgError = Query.MSG_Error;
                    return false;
                }

            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Listar");
                this.MsgError = ex.Message;
                return false;
            }
        }       

        /// <summary>
        /// Rebuilds ColsList with one record per row of _Data.Tables[0], in row order.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegCategoriasAP>();
            foreach (DataRow Row in this._Data.Tables[0].Rows)
            {                
                TRegCategoriasAP Col = new TRegCategoriasAP();
                Col = Record_Col(Row);
                ColsList.Add(Col);
            }
        }
        /// <summary>
        /// Takes only the first row. ListKey calls it only after checking RowCount &gt; 0, since
        /// Rows[0] on an empty table throws IndexOutOfRangeException.
        /// </summary>
        private void Record_Load()
        {
            this.Cols = new TRegCategoriasAP();
            this.Cols = Record_Col(this._Data.Tables[0].Rows[0]);
        }
        /// <summary>
        /// Field&lt;T&gt; with a non-nullable int or decimal throws InvalidCastException on a
        /// DBNull column, so every selected column must be non-NULL for the mapping to succeed.
        /// </summary>
        private TRegCategoriasAP Record_Col(DataRow pItem)
        {
            TRegCategoriasAP Col = new TRegCategoriasAP();
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Numero = pItem.Field<int>("Numero");
            Col.CategoriaOrigen = pItem.Field<int>("CategoriaOrigen");
            Col.CategoriaDestino = pItem.Field<int>("CategoriaDestino");
            Col.SalarioAnterior = pItem.Field<decimal>("SalarioAnterior");
            Col.SalarioActual = pItem.Field<decimal>("SalarioActual");

            return Col;
        }

        /// <summary>
        /// Runs the PL_ConsecutivoWeb stored procedure with the two fixed input values shown and
        /// returns the int in the first column of its first result row, or -1 on failure. The
        /// result table is renamed Consecutivo and added to _Data. An execution failure only sets
        /// MsgError. An exception, including IndexOutOfRangeException when no row comes back, is
        /// also logged and yields -1.
        /// </summary>
        private int Next_Identity()
        {
            try
            {
                int Result = -1;
                TStoreProcedure Query = new TStoreProcedure(_Transaccion.Conexion);
                Query.ResultData = true;
                Query.SpName = "PL_ConsecutivoWeb";
                Query.Param(new TValue(999999), TTipoParamSP.In);
                Query.Param(new TValue("AccionP"), TTipoParamSP.In);
                if (Query.Execute())
                {
                    Query.Data.TableName = "Consecutivo";
                    this._Data.Tables.Add(Query.Data);
                    // Field<int>(0) reads by column position, so the procedure's first result
                    // column must hold a non-NULL int.
                    Result = Query.Data.Rows[0].Field<int>(0);
                }
                else
                {
                    this.MsgError = Query.MSG_Error;
                    Result = -1;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Next_Identity");
                this.MsgError = ex.Message;
                return -1;
            }
        }        
    }
}
