/*
 * Reads and writes rows of the RH_PRELiquidacion table for one company and employee, using the
 * TQuery, TInsert, TUpdate and TDelete builders on the connection of the inherited _Transaccion.
 * Cols carries a single record both ways. Callers fill Empresa, Empleado and the other values
 * before calling Guardar, Modificar, Eliminar or ListKey, and ListKey then overwrites Cols with
 * the row it finds. Listar filters by whichever ParamFilter values are positive and fills ColsList
 * instead. Both reads load their result into the inherited _Data and turn each row into a record
 * through Record_Col. Each public operation catches its own exceptions and reports failure as
 * false, with the reason in MsgError.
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
    /// <summary>
    /// Empresa and Empleado together act as the key. ListKey, Modificar and Eliminar filter on
    /// exactly that pair, so an update or delete affects every row sharing it.
    /// </summary>
    public class TPreLiquidacion : TManagerTable
    {
        #region Propiedades

        /// <summary>
        /// The current record. Its Empresa and Empleado are the filter for ListKey, Modificar and
        /// Eliminar, and its other values are what Guardar and Modificar write. A successful
        /// ListKey replaces the whole object.
        /// </summary>
        public TRegPreLiquidacion Cols { get; set; }
        /// <summary>
        /// Filled only by Listar. Each successful call swaps in a new list, so references taken
        /// earlier keep the old rows.
        /// </summary>
        public List<TRegPreLiquidacion> ColsList { get; set; }
        #endregion
        #region Instancias

        /// <summary>
        /// Starts with an empty record, an empty list and a blank MsgError, so both properties can
        /// be read before any query has run.
        /// </summary>
        public TPreLiquidacion(Acceso_Generico pConexion)
            : base(pConexion)
        {
            Cols = new TRegPreLiquidacion();
            ColsList = new List<TRegPreLiquidacion>();
            this.MsgError = "";
        }

        #endregion
        #region Methods

        #region Methods Update
        /// <summary>
        /// Writes the value columns of Cols to the rows matching Cols.Empresa and Cols.Empleado.
        /// The key pair is used only as a filter. The three Beneficiario columns that Guardar
        /// inserts are not set here, so this method cannot change them.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool Result = true;

                TUpdate isql = new TUpdate(_Transaccion.Conexion);

                //Se asigna la tabla
                isql.Table = "RH_PRELiquidacion";

                /*Valores de los campos*/

                isql.SetValue("Tipo", new TValue(Cols.Tipo));
                isql.SetValue("Fecha_Ingreso", new TValue(Cols.Fecha_Ingreso));
                isql.SetValue("Fecha_Salida", new TValue(Cols.Fecha_Salida));
                isql.SetValue("ProCesantia", new TValue(Cols.ProCesantia));
                isql.SetValue("ProVacaciones", new TValue(Cols.ProVacaciones));
                isql.SetValue("DiasVacaciones", new TValue(Cols.DiasVacaciones));
                isql.SetValue("DiasCesantia", new TValue(Cols.DiasCesantia));
                isql.SetValue("DiasPreaviso", new TValue(Cols.DiasPreaviso));
                isql.SetValue("DiasLactancia", new TValue(Cols.DiasLactancia));
                isql.SetValue("SalarioNeto", new TValue(Cols.SalarioNeto));
                isql.SetValue("AcumAguinaldo", new TValue(Cols.AcumAguinaldo));
                isql.SetValue("AportePatrono", new TValue(Cols.AportePatrono));
                isql.SetValue("Motivo", new TValue(Cols.Motivo));
                isql.SetValue("DiasPreavRe", new TValue(Cols.DiasPreavRe));
                isql.SetValue("DiasOtrosRe", new TValue(Cols.DiasOtrosRe));
                isql.SetValue("MontoRebaja", new TValue(Cols.MontoRebaja));
                isql.SetValue("MontoLiq", new TValue(Cols.MontoLiq));
                isql.SetValue("Comentario", new TValue(Cols.Comentario));
                isql.SetValue("Fecha_Cese", new TValue(Cols.Fecha_Cese));
                isql.SetValue("TotalCesantia", new TValue(Cols.TotalCesantia));
                isql.SetValue("TotalPreaviso", new TValue(Cols.TotalPreaviso));
                isql.SetValue("TotalVacaciones", new TValue(Cols.TotalVacaciones));
                isql.SetValue("TotalAguinaldo", new TValue(Cols.TotalAguinaldo));
                isql.SetValue("TotalBono14", new TValue(Cols.TotalBono14));
                isql.SetValue("DiasAguinaldo", new TValue(Cols.DiasAguinaldo));
                isql.SetValue("DiasBono14", new TValue(Cols.DiasBono14));
                isql.SetValue("Dias_AdelantoCesantia", new TValue(Cols.Dias_AdelantoCesantia));
                isql.SetValue("Total_AdelantoCesantia", new TValue(Cols.Total_AdelantoCesantia));

                /*Campos que contienen los filtros del UPDATE*/

                isql.Where(new TField("Empresa"), OperadoresFiltros.Equal, new TValue(Cols.Empresa));
                isql.Where(new TField("Empleado"), OperadoresFiltros.Equal, new TValue(Cols.Empleado));

                // A false from Execute is passed to Metodos.Save_Msg with the method name and
                // copied into MsgError. The method returns false instead of throwing, so callers
                // must check the result.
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
                // Any exception while building or running the statement ends in the same false
                // result, with the exception text as MsgError.
                Metodos.Save_Msg(this, Ex.Message, "Modificar");
                this.MsgError = Ex.Message;
                return false;
            }
        }
        #endregion

        #region Methods Delete
        /// <summary>
        /// Deletes by Empresa and Empleado only; every other field of Cols is ignored.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool Result = true;
                TDelete isql = new TDelete(_Transaccion.Conexion);

                //Asigano la tabla
                isql.Table = "RH_PRELiquidacion";

                //Asignar las columnas PK en el Where
                isql.Where(new TField("Empresa"), OperadoresFiltros.Equal, new TValue(Cols.Empresa));
                isql.Where(new TField("Empleado"), OperadoresFiltros.Equal, new TValue(Cols.Empleado));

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
        /// Looks up the row for Cols.Empresa and Cols.Empleado and, on success, replaces Cols with
        /// it, so the caller must set those two keys first.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery osql = new TQuery(this._Transaccion.Conexion);

                // These names must match the ones Record_Col reads. A column missing here makes
                // Field throw inside Record_Col, and the catch turns that into false. The
                // Beneficiario columns are not selected, so they are not loaded into Cols.
                osql.Selected(new TField("A", "Empresa"));
                osql.Selected(new TField("A", "Empleado"));
                osql.Selected(new TField("A", "Tipo"));
                osql.Selected(new TField("A", "Fecha_Ingreso"));
                osql.Selected(new TField("A", "Fecha_Salida"));
                osql.Selected(new TField("A", "ProCesantia"));
                osql.Selected(new TField("A", "ProVacaciones"));
                osql.Selected(new TField("A", "DiasVacaciones"));
                osql.Selected(new TField("A", "DiasCesantia"));
                osql.Selected(new TField("A", "DiasPreaviso"));
                osql.Selected(new TField("A", "DiasLactancia"));
                osql.Selected(new TField("A", "SalarioNeto"));
                osql.Selected(new TField("A", "AcumAguinaldo"));
                osql.Selected(new TField("A", "AportePatrono"));
                osql.Selected(new TField("A", "Motivo"));
                osql.Selected(new TField("A", "DiasPreavRe"));
                osql.Selected(new TField("A", "DiasOtrosRe"));
                osql.Selected(new TField("A", "MontoRebaja"));
                osql.Selected(new TField("A", "MontoLiq"));
                osql.Selected(new TField("A", "Comentario"));
                osql.Selected(new TField("A", "Fecha_Cese"));
                osql.Selected(new TField("A", "TotalCesantia"));
                osql.Selected(new TField("A", "TotalPreaviso"));
                osql.Selected(new TField("A", "TotalVacaciones"));
                osql.Selected(new TField("A", "TotalAguinaldo"));
                osql.Selected(new TField("A", "TotalBono14"));
                osql.Selected(new TField("A", "DiasAguinaldo"));
                osql.Selected(new TField("A", "DiasBono14"));
                osql.Selected(new TField("A", "Dias_AdelantoCesantia"));
                osql.Selected(new TField("A", "Total_AdelantoCesantia"));

                //Tabla
                osql.From(new TFrom("RH_PRELiquidacion", "A", true));
                osql.Where(new TField("A", "Empresa"), OperadoresFiltros.Equal, new TValue(Cols.Empresa));
                osql.Where(new TField("A", "Empleado"), OperadoresFiltros.Equal, new TValue(Cols.Empleado));

                if (osql.Open())
                {
                    // Zero rows counts as a failure with a fixed message. In that case _Data, _Eof
                    // and Cols keep whatever the previous call left.
                    if (osql.RowCount > 0)
                    {
                        _Eof = false;

                        // Record_Load reads Tables[0], so it picks up this result only if Clear
                        // leaves _Data without earlier tables before the Add.
                        this.Clear();

                        this._Data.Tables.Add(osql.Data);
                        // Only the first row reaches Cols. If the key pair matched several rows,
                        // the rest stay in _Data but are never mapped.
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
        /// Inserts Cols as a new row, key pair included. If Execute rejects it, for a duplicate key
        /// or any other reason, the text goes to MsgError and the method returns false.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool Result = true;

                TInsert isql = new TInsert(_Transaccion.Conexion);

                isql.Table = "RH_PRELiquidacion";

                isql.Into("Empresa", new TValue(Cols.Empresa));
                isql.Into("Empleado", new TValue(Cols.Empleado));
                isql.Into("Tipo", new TValue(Cols.Tipo));
                isql.Into("Fecha_Ingreso", new TValue(Cols.Fecha_Ingreso));
                isql.Into("Fecha_Salida", new TValue(Cols.Fecha_Salida));
                isql.Into("ProCesantia", new TValue(Cols.ProCesantia));
                isql.Into("ProVacaciones", new TValue(Cols.ProVacaciones));
                isql.Into("DiasVacaciones", new TValue(Cols.DiasVacaciones));
                isql.Into("DiasCesantia", new TValue(Cols.DiasCesantia));
                isql.Into("DiasPreaviso", new TValue(Cols.DiasPreaviso));
                isql.Into("DiasLactancia", new TValue(Cols.DiasLactancia));
                isql.Into("SalarioNeto", new TValue(Cols.SalarioNeto));
                isql.Into("AcumAguinaldo", new TValue(Cols.AcumAguinaldo));
                isql.Into("AportePatrono", new TValue(Cols.AportePatrono));
                isql.Into("Motivo", new TValue(Cols.Motivo));
                isql.Into("DiasPreavRe", new TValue(Cols.DiasPreavRe));
                isql.Into("DiasOtrosRe", new TValue(Cols.DiasOtrosRe));
                isql.Into("MontoRebaja", new TValue(Cols.MontoRebaja));
                isql.Into("MontoLiq", new TValue(Cols.MontoLiq));
                isql.Into("Comentario", new TValue(Cols.Comentario));
                isql.Into("Fecha_Cese", new TValue(Cols.Fecha_Cese));
                isql.Into("TotalCesantia", new TValue(Cols.TotalCesantia));
                isql.Into("TotalPreaviso", new TValue(Cols.TotalPreaviso));
                isql.Into("TotalVacaciones", new TValue(Cols.TotalVacaciones));
                isql.Into("TotalAguinaldo", new TValue(Cols.TotalAguinaldo));
                isql.Into("TotalBono14", new TValue(Cols.TotalBono14));
                isql.Into("DiasAguinaldo", new TValue(Cols.DiasAguinaldo));
                isql.Into("DiasBono14", new TValue(Cols.DiasBono14));
                isql.Into("Dias_AdelantoCesantia", new TValue(Cols.Dias_AdelantoCesantia));
                isql.Into("Total_AdelantoCesantia", new TValue(Cols.Total_AdelantoCesantia));
                // These three columns are written only here. Modificar, ListKey, Listar and
                // Record_Col do not touch them, so a record read back will not carry them.
                isql.Into("Beneficiario_Liquidacion", new TValue(Cols.Beneficiario_Liquidacion));
                isql.Into("Beneficiario_Preaviso", new TValue(Cols.Beneficiario_Preaviso));
                isql.Into("Beneficiario_OtrosDias", new TValue(Cols.Beneficiario_OtrosDias));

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
        /// Lists the rows matching the positive values in pParam and loads them into ColsList. A
        /// zero or negative value adds no filter. For example, Empresa 3, Empleado 0 and intTipo 2
        /// lists every employee of company 3 with Tipo 2, and all three at zero lists the whole
        /// table.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery osql = new TQuery(this._Transaccion.Conexion);

                osql.Selected(new TField("A", "Empresa"));
                osql.Selected(new TField("A", "Empleado"));
                osql.Selected(new TField("A", "Tipo"));
                osql.Selected(new TField("A", "Fecha_Ingreso"));
                osql.Selected(new TField("A", "Fecha_Salida"));
                osql.Selected(new TField("A", "ProCesantia"));
                osql.Selected(new TField("A", "ProVacaciones"));
                osql.Selected(new TField("A", "DiasVacaciones"));
                osql.Selected(new TField("A", "DiasCesantia"));
                osql.Selected(new TField("A", "DiasPreaviso"));
                osql.Selected(new TField("A", "DiasLactancia"));
                osql.Selected(new TField("A", "SalarioNeto"));
                osql.Selected(new TField("A", "AcumAguinaldo"));
                osql.Selected(new TField("A", "AportePatrono"));
                osql.Selected(new TField("A", "Motivo"));
                osql.Selected(new TField("A", "DiasPreavRe"));
                osql.Selected(new TField("A", "DiasOtrosRe"));
                osql.Selected(new TField("A", "MontoRebaja"));
                osql.Selected(new TField("A", "MontoLiq"));
                osql.Selected(new TField("A", "Comentario"));
                osql.Selected(new TField("A", "Fecha_Cese"));
                osql.Selected(new TField("A", "TotalCesantia"));
                osql.Selected(new TField("A", "TotalPreaviso"));
                osql.Selected(new TField("A", "TotalVacaciones"));
                osql.Selected(new TField("A", "TotalAguinaldo"));
                osql.Selected(new TField("A", "TotalBono14"));
                osql.Selected(new TField("A", "DiasAguinaldo"));
                osql.Selected(new TField("A", "DiasBono14"));
                osql.Selected(new TField("A", "Dias_AdelantoCesantia"));
                osql.Selected(new TField("A", "Total_AdelantoCesantia"));

                //Tabla
                osql.From(new TFrom("RH_PRELiquidacion", "A", true));

                if (pParam.Empresa > 0)
                    osql.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));

                if (pParam.Empleado > 0)
                    osql.Where(new TField("A", "Empleado"), OperadoresFiltros.Equal, new TValue(pParam.Empleado));
                // intTipo filters the Tipo column in this table.
                if (pParam.intTipo > 0)
                    osql.Where(new TField("A", "Tipo"), OperadoresFiltros.Equal, new TValue(pParam.intTipo));


                if (osql.Open())
                {
                    // Unlike ListKey, an empty result is not passed to Metodos.Save_Msg; only
                    // MsgError is set. ColsList keeps the list from the previous successful call.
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
        /// Builds a fresh ColsList from every row of _Data.Tables[0], in the order the query
        /// returned them. If Record_Col throws on some row, the loop stops and Listar catches the
        /// exception, leaving ColsList holding only the rows before it.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegPreLiquidacion>();
            TRegPreLiquidacion Col;

            foreach (DataRow Item in this._Data.Tables[0].Rows)
            {
                Col = new TRegPreLiquidacion();

                Col = Record_Col(Item);

                ColsList.Add(Col);
            }
        }
        #endregion

        #region Methods Record_Load
        /// <summary>
        /// Replaces Cols with the first row of _Data.Tables[0]. It assumes that row exists, which
        /// ListKey checks through RowCount before calling it.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegPreLiquidacion();

            Cols = Record_Col(this._Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Copies one row into a new record by column name. Field&lt;T&gt; needs the stored type to
        /// match exactly and a non-null value for the int, decimal, short and DateTime columns. A
        /// NULL or a differently typed value there throws InvalidCastException, while Motivo and
        /// Comentario may come back null.
        /// </summary>
        private TRegPreLiquidacion Record_Col(DataRow pItem)
        {
            TRegPreLiquidacion Col = new TRegPreLiquidacion();

            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Tipo = pItem.Field<int>("Tipo");
            Col.Fecha_Ingreso = pItem.Field<DateTime>("Fecha_Ingreso");
            Col.Fecha_Salida = pItem.Field<DateTime>("Fecha_Salida");
            Col.ProCesantia = pItem.Field<decimal>("ProCesantia");
            Col.ProVacaciones = pItem.Field<decimal>("ProVacaciones");
            Col.DiasVacaciones = pItem.Field<decimal>("DiasVacaciones");
            Col.DiasCesantia = pItem.Field<decimal>("DiasCesantia");
            Col.DiasPreaviso = pItem.Field<decimal>("DiasPreaviso");
            Col.DiasLactancia = pItem.Field<decimal>("DiasLactancia");
            Col.SalarioNeto = pItem.Field<decimal>("SalarioNeto");
            Col.AcumAguinaldo = pItem.Field<decimal>("AcumAguinaldo");
            Col.AportePatrono = pItem.Field<decimal>("AportePatrono");
            Col.Motivo = pItem.Field<string>("Motivo");
            Col.DiasPreavRe = pItem.Field<decimal>("DiasPreavRe");
            Col.DiasOtrosRe = pItem.Field<decimal>("DiasOtrosRe");
            Col.MontoRebaja = pItem.Field<decimal>("MontoRebaja");
            Col.MontoLiq = pItem.Field<decimal>("MontoLiq");
            Col.Comentario = pItem.Field<string>("Comentario");
            Col.Fecha_Cese = pItem.Field<DateTime>("Fecha_Cese");
            Col.TotalCesantia = pItem.Field<decimal>("TotalCesantia");
            Col.TotalPreaviso = pItem.Field<decimal>("TotalPreaviso");
            Col.TotalVacaciones = pItem.Field<decimal>("TotalVacaciones");
            Col.TotalAguinaldo = pItem.Field<decimal>("TotalAguinaldo");
            Col.TotalBono14 = pItem.Field<decimal>("TotalBono14");
            // DiasAguinaldo and DiasBono14 are read as short, so their columns must hold 16-bit
            // integers; an int value here would throw.
            Col.DiasAguinaldo = pItem.Field<short>("DiasAguinaldo");
            Col.DiasBono14 = pItem.Field<short>("DiasBono14");
            Col.Dias_AdelantoCesantia = pItem.Field<decimal>("Dias_AdelantoCesantia");
            Col.Total_AdelantoCesantia = pItem.Field<decimal>("Total_AdelantoCesantia");
            return Col;
        }

        #endregion

        #endregion
    }
}
