/*
 * Reads and inserts rows of table RH_Aumentos, keeping one record in Cols and a result set in
 * ColsList. ListKey and Listar build a TQuery from key or filter values, put the result table into
 * the inherited _Data and map its rows through Record_Col into Cols or ColsList. Guardar inserts
 * the values held in Cols, and Next_Identity runs a stored procedure and returns the first column
 * of its first row. Each public method reports failure by returning false or -1 and leaving the
 * reason in MsgError instead of throwing.
 */
using WELVAVEX.AccesoTablas;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

namespace WELVAVEX.RH
{
    public class TAumentos : TManagerTable
    {

        #region atributos

        /// <summary>
        /// Used as both input and output: ListKey and Guardar read their key and column values from
        /// it, and a successful ListKey replaces it with the loaded row.
        /// </summary>
        TRegAumento _Cols;
        /// <summary>
        /// Replaced by a new list on each successful Listar, and left as it was when the query
        /// fails or returns no rows.
        /// </summary>
        List<TRegAumento> _ColsList;

        #endregion

        #region propiedades

        public TRegAumento Cols
        {
            get { return _Cols; }
            set { _Cols = value; }
        }

        public List<TRegAumento> ColsList
        {
            get { return _ColsList; }
            set { _ColsList = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Starts with an empty record and list so callers can fill Cols before the first query or
        /// insert.
        /// </summary>
        public TAumentos(Acceso_Generico pConexion) : base(pConexion)
        {
            _Cols = new TRegAumento();
            _ColsList = new List<TRegAumento>();
            MsgError = "";
        }

        #endregion

        #region publicos

        /// <summary>
        /// Looks up one row by Empresa, Empleado and Numero taken from Cols, so those three must be
        /// set first. On success Cols is overwritten with the loaded row. When nothing matches, the
        /// message is logged through Save_Msg, stored in MsgError, and the method returns false.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery vQuery = new TQuery(_Transaccion.Conexion);
                vQuery.Selected(new TField("A", "Empresa"));
                vQuery.Selected(new TField("A", "Empleado"));
                vQuery.Selected(new TField("A", "Numero"));
                vQuery.Selected(new TField("A", "SalarioAnterior"));
                vQuery.Selected(new TField("A", "SalarioActual"));
                vQuery.Selected(new TField("A", "Tipo"));
                vQuery.Selected(new TField("A", "Usuario_Modifica"));
                vQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                vQuery.From(new TFrom("RH_Aumentos", "A", true));
                vQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                vQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                vQuery.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));

                // Open returning false means the query itself failed, as opposed to running and
                // matching nothing, which the inner branch handles.
                if (vQuery.Open())
                {
                    if (vQuery.RowCount > 0)
                    {
                        _Eof = false;
                        // Clear runs before the new table is added because Record_Load reads
                        // _Data.Tables[0] and expects it to be this query's result.
                        Clear();
                        _Data.Tables.Add(vQuery.Data);
                        Record_Load();
                        return true;
                    }
                    else
                    {
                        Mensajes.Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        MsgError = "No se encontró el registro";
                        return false;
                    }
                }
                else
                {
                    Mensajes.Metodos.Save_Msg(this, vQuery.MSG_Error, "ListKey");
                    MsgError = vQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "ListKey");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The company filter always comes from Cols.Empresa, not from pParam. Empleado and Id are
        /// applied only when greater than zero, and Id is matched against Numero. For example, with
        /// Cols.Empresa 1 and pParam.Empleado and pParam.Id both 0, every raise of company 1 is
        /// listed, while Empleado 25 narrows the list to that employee.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery vQuery = new TQuery(_Transaccion.Conexion);
                vQuery.Selected(new TField("A", "Empresa"));
                vQuery.Selected(new TField("A", "Empleado"));
                vQuery.Selected(new TField("A", "Numero"));
                vQuery.Selected(new TField("A", "SalarioAnterior"));
                vQuery.Selected(new TField("A", "SalarioActual"));
                vQuery.Selected(new TField("A", "Tipo"));
                vQuery.Selected(new TField("A", "Usuario_Modifica"));
                vQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                vQuery.From(new TFrom("RH_Aumentos", "A", true));
                vQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                if (pParam.Empleado > 0)
                {
                    vQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                if (pParam.Id > 0)
                {
                    vQuery.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Id));
                }
                 
                if (vQuery.Open())
                {
                    if (vQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(vQuery.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // Unlike ListKey, the empty result is not passed to Save_Msg; only
                        // MsgError is set.
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Mensajes.Metodos.Save_Msg(this, vQuery.MSG_Error, "Listar");
                    MsgError = vQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts one row built from Cols, with Numero taken as given. Usuario_Fecha_Actualiza
        /// gets a TGetDate value instead, so Cols.Usuario_Fecha_Actualiza is ignored here.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool vReturn = true;        

                TInsert vInsert = new TInsert(_Transaccion.Conexion);
                vInsert.Table = "RH_Aumentos";
                vInsert.Into("Empresa", new TValue(Cols.Empresa));
                vInsert.Into("Empleado", new TValue(Cols.Empleado));
                vInsert.Into("Numero", new TValue(Cols.Numero));
                vInsert.Into("SalarioAnterior", new TValue(Cols.SalarioAnterior));
                vInsert.Into("SalarioActual", new TValue(Cols.SalarioActual));
                vInsert.Into("Tipo", new TValue(Cols.Tipo));
                vInsert.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                vInsert.Into("Usuario_Fecha_Actualiza", new TGetDate());

                if (!vInsert.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, vInsert.MSG_Error, "Guardar");
                    MsgError = vInsert.MSG_Error;
                    vReturn = false;
                }               
                return vReturn;
            }
            catch(Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        #endregion

        #region privados

        /// <summary>
        /// Builds a fresh list from every row of _Data.Tables[0]. If Record_Col throws partway,
        /// ColsList keeps only the rows mapped before the failing one.
        /// </summary>
        void Record_Load_List()
        {
            _ColsList = new List<TRegAumento>();
            foreach (DataRow vItem in _Data.Tables[0].Rows)
            {
                TRegAumento vCol = new TRegAumento();
                vCol = Record_Col(vItem);
                ColsList.Add(vCol);
            }
        }

        void Record_Load()
        {
            _Cols = new TRegAumento();
            _Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Maps one row to a record by column name. Field&lt;T&gt; with a non-nullable type throws
        /// on DBNull, so a NULL in any int, decimal or DateTime column ends in the caller's catch
        /// and the load fails.
        /// </summary>
        TRegAumento Record_Col(DataRow pItem)
        {
            TRegAumento Col = new TRegAumento();
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Numero = pItem.Field<int>("Numero");
            Col.Tipo = pItem.Field<string>("Tipo");
            Col.SalarioActual = pItem.Field<decimal>("SalarioActual");
            Col.SalarioAnterior = pItem.Field<decimal>("SalarioAnterior");
            Col.Usuario_Modifica = pItem.Field<string>("Usuario_Modifica");
            Col.Usuario_Fecha_Actualiza = pItem.Field<DateTime>("Usuario_Fecha_Actualiza");
            return Col;
        }

        /// <summary>
        /// Calls PL_ConsecutivoWeb with two fixed input parameters and returns the int in the first
        /// column of its first row, or -1 on failure. An empty result makes Rows[0] throw, and the
        /// catch turns that into -1.
        /// </summary>
        public int Next_Identity()
        {
            try
            {
                int vResult = -1;

                TStoreProcedure vSp = new TStoreProcedure(_Transaccion.Conexion);
                vSp.ResultData = true;
                vSp.SpName = "PL_ConsecutivoWeb";
                vSp.Param(new TValue(999999), TTipoParamSP.Entrada);
                vSp.Param(new TValue("AccionP"), TTipoParamSP.Entrada);

                if(vSp.Execute())
                {
                    vSp.Data.TableName = "Consecutivo";
                    // The earlier table of the same name is removed first because
                    // DataTableCollection.Add throws on a duplicate table name; repeated calls
                    // therefore keep a single Consecutivo table.
                    if (_Data.Tables.Contains(vSp.Data.TableName))
                        _Data.Tables.Remove(vSp.Data.TableName);
                    _Data.Tables.Add(vSp.Data);
                    vResult = vSp.Data.Rows[0].Field<int>(0);
                }
                else
                {
                    // This path sets MsgError without the Save_Msg call that the catch makes.
                    MsgError = vSp.MSG_Error;
                    vResult = -1;
                }
                return vResult;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Next_Identity");
                MsgError = ex.Message;
                return -1;
            }
        }

        #endregion
    }
}
