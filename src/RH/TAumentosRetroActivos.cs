/*
 * Reads, inserts, updates and deletes rows of table RH_AumentosRetroactivos. Cols is both the
 * source of key and column values and the target of a single-row load, and ColsList holds
 * multi-row results. A row is identified by nine columns: Empresa, TipoPlanillaAplica,
 * NumNominaAplica, Empleado, NumeroAP, TipoPlanilla, NumNomina, IngresoDeduccion and Tipo.
 * ListKey, Modificar and Eliminar match on all nine, while EliminarEmpleadoNumeroAP matches on
 * only three. Query results go into the inherited _Data and are mapped by Record_Col, and public
 * methods return false or -1 on failure with the reason in MsgError.
 */
using WELVAVEX.AccesoTablas;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

namespace WELVAVEX.RH
{
    public class TAumentosRetroActivos : TManagerTable
    {

        #region atributos

        /// <summary>
        /// Holds the nine key columns read by ListKey, Modificar and Eliminar, plus the values
        /// written by Guardar and Modificar. A successful ListKey overwrites it with the loaded
        /// row.
        /// </summary>
        TRegAumentosRetroactivos _Cols;
        /// <summary>
        /// Replaced with a new list on each successful Listar, and kept as it was when the query
        /// fails or finds nothing.
        /// </summary>
        List<TRegAumentosRetroactivos> _ColsList;

        #endregion

        #region propiedades

        public TRegAumentosRetroactivos Cols
        {
            get { return _Cols; }
            set { _Cols = value; }
        }

        public List<TRegAumentosRetroactivos> ColsList
        {
            get { return _ColsList; }
            set { _ColsList = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Cols and ColsList start empty so callers can fill Cols before any call, and MsgError
        /// starts empty.
        /// </summary>
        public TAumentosRetroActivos(Acceso_Generico pConexion) : base(pConexion)
        {
            _Cols = new TRegAumentosRetroactivos();
            _ColsList = new List<TRegAumentosRetroactivos>();
            MsgError = "";
        }

        #endregion

        #region publicos

        /// <summary>
        /// Changes only ValorAnterior and ValorActual of the rows whose nine key columns equal
        /// those in Cols, so every key field must be set. The result is whatever Execute reports;
        /// nothing here checks how many rows changed.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool vReturn = true;

                TUpdate vUpdate = new TUpdate(_Transaccion.Conexion);
                vUpdate.Table = "RH_AumentosRetroactivos";
                vUpdate.SetValue("ValorAnterior", new TValue(Cols.ValorAnterior));
                vUpdate.SetValue("ValorActual", new TValue(Cols.ValorActual));
                vUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                vUpdate.Where(new TField("TipoPlanillaAplica"), OperadoresFiltros.Igual, new TValue(Cols.TipoPlanillaAplica));
                vUpdate.Where(new TField("NumNominaAplica"), OperadoresFiltros.Igual, new TValue(Cols.NumNominaAplica));
                vUpdate.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                vUpdate.Where(new TField("NumeroAP"), OperadoresFiltros.Igual, new TValue(Cols.NumeroAP));
                vUpdate.Where(new TField("TipoPlanilla"), OperadoresFiltros.Igual, new TValue(Cols.TipoPlanilla));
                vUpdate.Where(new TField("NumNomina"), OperadoresFiltros.Igual, new TValue(Cols.NumNomina));
                vUpdate.Where(new TField("IngresoDeduccion"), OperadoresFiltros.Igual, new TValue(Cols.IngresoDeduccion));
                vUpdate.Where(new TField("Tipo"), OperadoresFiltros.Igual, new TValue(Cols.Tipo));
                

                // A failed Execute is both logged through Save_Msg and copied to MsgError before
                // false is returned.
                if (!vUpdate.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, vUpdate.MSG_Error, "Modificar");
                    MsgError = vUpdate.MSG_Error;
                    vReturn = false;
                }
                return vReturn;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes the row matched by all nine key columns in Cols, the same condition that
        /// Modificar and ListKey use. As in Modificar, success depends only on Execute, and the
        /// number of deleted rows is not checked here.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool vReturn = true;

                TDelete vDelete = new TDelete(_Transaccion.Conexion);
                vDelete.Table = "RH_AumentosRetroactivos";
                vDelete.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                vDelete.Where(new TField("TipoPlanillaAplica"), OperadoresFiltros.Igual, new TValue(Cols.TipoPlanillaAplica));
                vDelete.Where(new TField("NumNominaAplica"), OperadoresFiltros.Igual, new TValue(Cols.NumNominaAplica));
                vDelete.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                vDelete.Where(new TField("NumeroAP"), OperadoresFiltros.Igual, new TValue(Cols.NumeroAP));
                vDelete.Where(new TField("TipoPlanilla"), OperadoresFiltros.Igual, new TValue(Cols.TipoPlanilla));
                vDelete.Where(new TField("NumNomina"), OperadoresFiltros.Igual, new TValue(Cols.NumNomina));
                vDelete.Where(new TField("IngresoDeduccion"), OperadoresFiltros.Igual, new TValue(Cols.IngresoDeduccion));
                vDelete.Where(new TField("Tipo"), OperadoresFiltros.Igual, new TValue(Cols.Tipo));
                

                if (!vDelete.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, vDelete.MSG_Error, "Eliminar");
                    MsgError = vDelete.MSG_Error;
                    vReturn = false;
                }
                return vReturn;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes by Empresa, Empleado and NumeroAP only, so every row of that employee and
        /// NumeroAP is removed across all payroll types, payroll numbers, IngresoDeduccion and Tipo
        /// values. For example, Empresa 1, Empleado 25 and NumeroAP 3 removes the matching rows
        /// whether NumNomina is 10 or 11. Errors are logged under the name "Eliminar", the same
        /// name the nine-column delete uses.
        /// </summary>
        public bool EliminarEmpleadoNumeroAP()
        {
            try
            {
                bool vReturn = true;

                TDelete vDelete = new TDelete(_Transaccion.Conexion);
                vDelete.Table = "RH_AumentosRetroactivos";
                vDelete.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                vDelete.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                vDelete.Where(new TField("NumeroAP"), OperadoresFiltros.Igual, new TValue(Cols.NumeroAP));

                if (!vDelete.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, vDelete.MSG_Error, "Eliminar");
                    MsgError = vDelete.MSG_Error;
                    vReturn = false;
                }
                return vReturn;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }



        /// <summary>
        /// Loads the one row whose nine key columns equal those in Cols and replaces Cols with it.
        /// No match is logged through Save_Msg and stored in MsgError; a failed query passes on
        /// vQuery.MSG_Error instead.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery vQuery = new TQuery(_Transaccion.Conexion);
                vQuery.Selected(new TField("A", "Empresa"));
                vQuery.Selected(new TField("A", "TipoPlanillaAplica"));
                vQuery.Selected(new TField("A", "NumNominaAplica"));
                vQuery.Selected(new TField("A", "Empleado"));
                vQuery.Selected(new TField("A", "NumeroAP"));
                vQuery.Selected(new TField("A", "TipoPlanilla"));
                vQuery.Selected(new TField("A", "NumNomina"));
                vQuery.Selected(new TField("A", "IngresoDeduccion"));
                vQuery.Selected(new TField("A", "Tipo"));
                vQuery.Selected(new TField("A", "ValorAnterior"));
                vQuery.Selected(new TField("A", "ValorActual"));
                vQuery.From(new TFrom("RH_AumentosRetroactivos", "A", true));
                vQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                vQuery.Where(new TField("A", "TipoPlanillaAplica"), OperadoresFiltros.Igual, new TValue(Cols.TipoPlanillaAplica));
                vQuery.Where(new TField("A", "NumNominaAplica"), OperadoresFiltros.Igual, new TValue(Cols.NumNominaAplica));
                vQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                vQuery.Where(new TField("A", "NumeroAP"), OperadoresFiltros.Igual, new TValue(Cols.NumeroAP));
                vQuery.Where(new TField("A", "TipoPlanilla"), OperadoresFiltros.Igual, new TValue(Cols.TipoPlanilla));
                vQuery.Where(new TField("A", "NumNomina"), OperadoresFiltros.Igual, new TValue(Cols.NumNomina));
                vQuery.Where(new TField("A", "IngresoDeduccion"), OperadoresFiltros.Igual, new TValue(Cols.IngresoDeduccion));
                vQuery.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(Cols.Tipo));
                

                if (vQuery.Open())
                {
                    if (vQuery.RowCount > 0)
                    {
                        _Eof = false;
                        // Clear comes before the result is added because Record_Load reads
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
        /// Inserts all eleven columns from Cols, keys and values alike. Nothing here checks for an
        /// existing row with the same key, so a duplicate is left to how the table and Execute
        /// respond.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool vReturn = true;

                TInsert vInsert = new TInsert(_Transaccion.Conexion);
                vInsert.Table = "RH_AumentosRetroactivos";
                vInsert.Into("Empresa", new TValue(Cols.Empresa));
                vInsert.Into("TipoPlanillaAplica", new TValue(Cols.TipoPlanillaAplica));
                vInsert.Into("NumNominaAplica", new TValue(Cols.NumNominaAplica));
                vInsert.Into("Empleado", new TValue(Cols.Empleado));
                vInsert.Into("NumeroAP", new TValue(Cols.NumeroAP));
                vInsert.Into("TipoPlanilla", new TValue(Cols.TipoPlanilla));
                vInsert.Into("NumNomina", new TValue(Cols.NumNomina));
                vInsert.Into("IngresoDeduccion", new TValue(Cols.IngresoDeduccion));
                vInsert.Into("Tipo", new TValue(Cols.Tipo));
                vInsert.Into("ValorAnterior", new TValue(Cols.ValorAnterior));
                vInsert.Into("ValorActual", new TValue(Cols.ValorActual));

                if (!vInsert.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, vInsert.MSG_Error, "Guardar");
                    MsgError = vInsert.MSG_Error;
                    vReturn = false;
                }
                return vReturn;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Every filter is optional. Empresa, Empleado, Id, TipoPlanilla and NumNomina apply only
        /// when greater than zero, Tipo only when neither null nor empty, and Id is matched against
        /// NumeroAP. With every field at zero or empty, no condition is added and all rows are
        /// read. For example, Empresa 1 with the rest zero lists every row of company 1 for all
        /// employees. TipoPlanillaAplica, NumNominaAplica and IngresoDeduccion cannot be filtered
        /// here.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery vQuery = new TQuery(_Transaccion.Conexion);
                vQuery.Selected(new TField("A", "Empresa"));
                vQuery.Selected(new TField("A", "TipoPlanillaAplica"));
                vQuery.Selected(new TField("A", "NumNominaAplica"));
                vQuery.Selected(new TField("A", "Empleado"));
                vQuery.Selected(new TField("A", "NumeroAP"));
                vQuery.Selected(new TField("A", "TipoPlanilla"));
                vQuery.Selected(new TField("A", "NumNomina"));
                vQuery.Selected(new TField("A", "IngresoDeduccion"));
                vQuery.Selected(new TField("A", "Tipo"));
                vQuery.Selected(new TField("A", "ValorAnterior"));
                vQuery.Selected(new TField("A", "ValorActual"));
                vQuery.From(new TFrom("RH_AumentosRetroactivos", "A", true));
                // Unlike Listar in the raises table, the company comes from pParam rather than
                // Cols and may be left out entirely.
                if (pParam.Empresa > 0)
                {
                    vQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    vQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                if (pParam.Id > 0)
                {
                    vQuery.Where(new TField("A", "NumeroAP"), OperadoresFiltros.Igual, new TValue(pParam.Id));
                }
                if (pParam.TipoPlanilla > 0)
                {
                    vQuery.Where(new TField("A", "TipoPlanilla"), OperadoresFiltros.Igual, new TValue(pParam.TipoPlanilla));
                }
                if (pParam.NumNomina > 0)
                {
                    vQuery.Where(new TField("A", "NumNomina"), OperadoresFiltros.Igual, new TValue(pParam.NumNomina));
                }
                // Both null and empty mean no Tipo filter.
                if (pParam.Tipo != null && pParam.Tipo != "")
                {
                    vQuery.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));
                }
                
                // Open returning false means the query failed; an empty result is handled in the
                // inner branch instead.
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
                        // Only MsgError is set here, unlike the not-found path in ListKey, which
                        // also calls Save_Msg.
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

        #endregion

        #region privados

        /// <summary>
        /// Rebuilds ColsList from all rows of _Data.Tables[0]. If Record_Col throws partway, the
        /// list keeps only the rows mapped before the failing one, and the caller returns false.
        /// </summary>
        void Record_Load_List()
        {
            _ColsList = new List<TRegAumentosRetroactivos>();
            foreach (DataRow vItem in _Data.Tables[0].Rows)
            {
                TRegAumentosRetroactivos vCol = new TRegAumentosRetroactivos();
                vCol = Record_Col(vItem);
                ColsList.Add(vCol);
            }
        }

        /// <summary>
        /// Takes only the first row of _Data.Tables[0]; both callers check RowCount &gt; 0 first,
        /// so Rows[0] exists.
        /// </summary>
        void Record_Load()
        {
            _Cols = new TRegAumentosRetroactivos();
            _Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Maps columns by name. The ten int and decimal columns use non-nullable Field&lt;T&gt;,
        /// so DBNull in any of them throws and the load fails in the caller's catch. Tipo is read
        /// as string and can come back null.
        /// </summary>
        TRegAumentosRetroactivos Record_Col(DataRow pItem)
        {
            TRegAumentosRetroactivos Col = new TRegAumentosRetroactivos();
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.TipoPlanillaAplica = pItem.Field<int>("TipoPlanillaAplica");
            Col.NumNominaAplica = pItem.Field<int>("NumNominaAplica");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.NumeroAP = pItem.Field<int>("NumeroAP");
            Col.TipoPlanilla = pItem.Field<int>("TipoPlanilla");
            Col.NumNomina = pItem.Field<int>("NumNomina");
            Col.IngresoDeduccion = pItem.Field<int>("IngresoDeduccion");
            Col.Tipo = pItem.Field<string>("Tipo");
            Col.ValorAnterior = pItem.Field<decimal>("ValorAnterior");
            Col.ValorActual = pItem.Field<decimal>("ValorActual");
            return Col;
        }

        /// <summary>
        /// Runs PL_Consecutivo with no parameters and returns the int in the first column of the
        /// first row. It returns -1 when Execute fails, when the result has no rows (Rows[0] throws
        /// and the catch handles it), or when the first column is not an int.
        /// </summary>
        public int Next_Identity()
        {
            try
            {
                int vResult = -1;

                TStoreProcedure vSp = new TStoreProcedure(_Transaccion.Conexion);
                vSp.ResultData = true;
                vSp.SpName = "PL_Consecutivo";

                if (vSp.Execute())
                {
                    vSp.Data.TableName = "Consecutivo";
                    // Removal comes first because DataTableCollection.Add throws on a duplicate
                    // table name; repeated calls therefore keep a single Consecutivo table in
                    // _Data.
                    if (_Data.Tables.Contains(vSp.Data.TableName))
                        _Data.Tables.Remove(vSp.Data.TableName);
                    _Data.Tables.Add(vSp.Data);
                    vResult = vSp.Data.Rows[0].Field<int>(0);
                }
                else
                {
                    // A failure from Execute is stored in MsgError only, without the Save_Msg call
                    // the catch makes.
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
