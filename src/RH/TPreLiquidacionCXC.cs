/*
 * Reads and writes rows of RH_PRELiquidacionCXC, each holding a Monto for one company, employee
 * and TipoCXC. It uses the same query builders and inherited _Transaccion, _Data and MsgError as
 * the pre-liquidation table class. Cols is the single record passed in and out: Modificar,
 * Eliminar and ListKey filter on its key values, Guardar inserts it, and ListKey replaces it with
 * the row found. Listar fills ColsList from the positive ParamFilter values. Each public operation
 * reports failure by returning false, with the reason in MsgError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;

namespace WELVAVEX.RH
{
    public class TPreLiquidacionCXC : TManagerTable
    {
        #region Propiedades

        /// <summary>
        /// The current record. Its Empresa, Empleado and TipoCXC act as the key for Modificar and
        /// ListKey, and ListKey replaces it on success.
        /// </summary>
        public TRegPreLiquidacionCXC Cols { get; set; }
        /// <summary>
        /// Replaced with a new list by each successful Listar.
        /// </summary>
        public List<TRegPreLiquidacionCXC> ColsList { get; set; }
        #endregion
        #region Instancias

        public TPreLiquidacionCXC(Acceso_Generico pConexion)
            : base(pConexion)
        {
            Cols = new TRegPreLiquidacionCXC();
            ColsList = new List<TRegPreLiquidacionCXC>();
            this.MsgError = "";
        }

        #endregion
        #region Methods

        #region Methods Update
        /// <summary>
        /// Changes only Monto, on rows matching Empresa, Empleado and TipoCXC together.
        /// Beneficiario_CXC, which Guardar sets, is left as stored.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool Result = true;

                TUpdate isql = new TUpdate(_Transaccion.Conexion);

                //Se asigna la tabla
                isql.Table = "RH_PRELiquidacionCXC";

                /*Valores de los campos*/

                isql.SetValue("Monto", new TValue(Cols.Monto));

                /*Campos que contienen los filtros del UPDATE*/

                isql.Where(new TField("Empresa"), OperadoresFiltros.Equal, new TValue(Cols.Empresa));
                isql.Where(new TField("Empleado"), OperadoresFiltros.Equal, new TValue(Cols.Empleado));
                isql.Where(new TField("TipoCXC"), OperadoresFiltros.Equal, new TValue(Cols.TipoCXC));

                if (!isql.Execute())
                {
                    Metodos.Save_Msg(this, isql.MSG_Error, "Modificar");
                    this.MsgError = isql.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception Ex)
            {
                Metodos.Save_Msg(this, Ex.Message, "Modificar");
                this.MsgError = Ex.Message;
                return false;
            }
        }
        #endregion

        #region Methods Delete
        /// <summary>
        /// Removes rows for the company and employee in Cols. Unlike in Modificar and ListKey,
        /// TipoCXC is optional here.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool Result = true;
                TDelete isql = new TDelete(_Transaccion.Conexion);

                //Asigano la tabla
                isql.Table = "RH_PRELiquidacionCXC";

                //Asignar las columnas PK en el Where
                isql.Where(new TField("Empresa"), OperadoresFiltros.Equal, new TValue(Cols.Empresa));
                isql.Where(new TField("Empleado"), OperadoresFiltros.Equal, new TValue(Cols.Empleado));
                // Only a positive TipoCXC narrows the delete. With TipoCXC 0, say Empresa 1 and
                // Empleado 15, every CXC row of employee 15 in company 1 is removed.
                if (Cols.TipoCXC > 0)
                {
                    isql.Where(new TField("TipoCXC"), OperadoresFiltros.Equal, new TValue(Cols.TipoCXC));
                }

                if (!isql.Execute())
                {
                    Metodos.Save_Msg(this, isql.MSG_Error, "Eliminar");
                    this.MsgError = isql.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception Ex)
            {
                Metodos.Save_Msg(this, Ex.Message, "Eliminar");
                this.MsgError = Ex.Message;
                return false;
            }
        }
        #endregion

        #region Methods Select
        /// <summary>
        /// Always filters on all three key values, so a zero TipoCXC matches only rows stored with
        /// TipoCXC 0, not every type.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery osql = new TQuery(this._Transaccion.Conexion);

                osql.Selected(new TField("A", "Empresa"));
                osql.Selected(new TField("A", "Empleado"));
                osql.Selected(new TField("A", "TipoCXC"));
                osql.Selected(new TField("A", "Monto"));

                //Tabla
                osql.From(new TFrom("RH_PRELiquidacionCXC", "A", true));
                osql.Where(new TField("A", "Empresa"), OperadoresFiltros.Equal, new TValue(Cols.Empresa));
                osql.Where(new TField("A", "Empleado"), OperadoresFiltros.Equal, new TValue(Cols.Empleado));
                osql.Where(new TField("A", "TipoCXC"), OperadoresFiltros.Equal, new TValue(Cols.TipoCXC));

                if (osql.Open())
                {
                    // An empty result fails with a fixed message and leaves Cols, _Data and _Eof
                    // as the previous call left them.
                    if (osql.RowCount > 0)
                    {
                        _Eof = false;

                        // Record_Load reads Tables[0], so this result is used only if Clear leaves
                        // _Data without earlier tables before the Add.
                        this.Clear();

                        this._Data.Tables.Add(osql.Data);
                        Record_Load();

                        return true;
                    }
                    else
                    {
                        Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        this.MsgError = "No se encontró el registro";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, osql.MSG_Error, "ListKey");
                    this.MsgError = osql.MSG_Error;
                    return false;
                }
            }
            catch (Exception Ex)
            {
                Metodos.Save_Msg(this, Ex.Message, "ListKey");
                this.MsgError = Ex.Message;
                return false;
            }
        }
        #endregion

        #region Methods Guardar
        /// <summary>
        /// Inserts Cols as a new row. Beneficiario_CXC is written only here and is neither selected
        /// nor mapped by Record_Col, so it does not come back on reads.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool Result = true;

                TInsert isql = new TInsert(_Transaccion.Conexion);

                isql.Table = "RH_PRELiquidacionCXC";

                isql.Into("Empresa", new TValue(Cols.Empresa));
                isql.Into("Empleado", new TValue(Cols.Empleado));
                isql.Into("TipoCXC", new TValue(Cols.TipoCXC));
                isql.Into("Monto", new TValue(Cols.Monto));
                isql.Into("Beneficiario_CXC", new TValue(Cols.Beneficiario_CXC));

                if (!isql.Execute())
                {
                    Metodos.Save_Msg(this, isql.MSG_Error, "Guardar");
                    this.MsgError = isql.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception Ex)
            {
                Metodos.Save_Msg(this, Ex.Message, "Guardar");
                this.MsgError = Ex.Message;
                return false;
            }
        }
        #endregion

        #region Methods Listar
        /// <summary>
        /// Lists rows for the positive values in pParam; zero or negative values add no filter.
        /// Here intTipo filters TipoCXC, so Empresa 2, Empleado 9 and intTipo 0 returns every CXC
        /// type of employee 9 in company 2.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery osql = new TQuery(this._Transaccion.Conexion);

                osql.Selected(new TField("A", "Empresa"));
                osql.Selected(new TField("A", "Empleado"));
                osql.Selected(new TField("A", "TipoCXC"));
                osql.Selected(new TField("A", "Monto"));

                //Tabla
                osql.From(new TFrom("RH_PRELiquidacionCXC", "A", true));

                if (pParam.Empresa > 0)
                    osql.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));

                if (pParam.Empleado > 0)
                    osql.Where(new TField("A", "Empleado"), OperadoresFiltros.Equal, new TValue(pParam.Empleado));
                if (pParam.intTipo > 0)
                    osql.Where(new TField("A", "TipoCXC"), OperadoresFiltros.Equal, new TValue(pParam.intTipo));


                if (osql.Open())
                {
                    // An empty result only sets MsgError and does not call Metodos.Save_Msg.
                    // ColsList keeps its previous contents.
                    if (osql.RowCount > 0)
                    {
                        _Eof = false;

                        this.Clear();

                        this._Data.Tables.Add(osql.Data);
                        Record_Load_List();

                        return true;
                    }
                    else
                    {
                        this.MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, osql.MSG_Error, "Listar");
                    this.MsgError = osql.MSG_Error;
                    return false;
                }

            }
            catch (Exception Ex)
            {
                Metodos.Save_Msg(this, Ex.Message, "Listar");
                this.MsgError = Ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Maps every row of _Data.Tables[0] into a new ColsList in query order. An exception from
        /// Record_Col stops the loop partway, and Listar catches it.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegPreLiquidacionCXC>();
            TRegPreLiquidacionCXC Col;

            foreach (DataRow Item in this._Data.Tables[0].Rows)
            {
                Col = new TRegPreLiquidacionCXC();

                Col = Record_Col(Item);

                ColsList.Add(Col);
            }
        }
        #endregion

        #region Methods Record_Load
        /// <summary>
        /// Takes only the first row; ListKey has already checked that at least one exists.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegPreLiquidacionCXC();

            Cols = Record_Col(this._Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Field&lt;T&gt; requires non-null values of exactly these types: int for the three key
        /// columns and decimal for Monto. A NULL or a different stored type throws
        /// InvalidCastException, which the calling read turns into false.
        /// </summary>
        private TRegPreLiquidacionCXC Record_Col(DataRow pItem)
        {
            TRegPreLiquidacionCXC Col = new TRegPreLiquidacionCXC();

            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.TipoCXC = pItem.Field<int>("TipoCXC");
            Col.Monto = pItem.Field<decimal>("Monto");
            return Col;
        }

        #endregion

        #endregion
    }
}
