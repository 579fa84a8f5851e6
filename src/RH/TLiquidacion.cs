/*
 * Maps rows of the RH_Liquidacion table to TRegLiquidacion records and runs the RH_Liquidar stored
 * procedure, all through the connection of the inherited transaction. Callers fill Cols with the
 * key (Empresa, Empleado, Numero) and the values, then call Guardar, Modificar or Eliminar.
 * ListKey and Listar read rows into the inherited _Data set and turn them into Cols or ColsList
 * through Record_Col. Every public method except the constructor returns success as a bool and
 * leaves the failure text in MsgError; most also pass it to Metodos.Save_Msg with the method name.
 * LiquidarEmpleado stores its result table in _Data as Liquidacion and writes the number it
 * returns into Cols.Numero.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;

namespace WELVAVEX.RH
{
    /// <summary>
    /// Data access for one table, keyed by the three columns Empresa, Empleado and Numero. The
    /// inherited members _Transaccion, _Data, _Eof, Clear and MsgError carry the shared state
    /// between calls, so one instance holds the last loaded result until the next load replaces it.
    /// </summary>
    public class TLiquidacion : TManagerTable
    {
        #region <Propiedades>
        /// <summary>
        /// The single current record. Guardar, Modificar and Eliminar read from it, and ListKey
        /// overwrites it. LiquidarEmpleado changes only its Numero.
        /// </summary>
        public TRegLiquidacion Cols { get; set; }
        /// <summary>
        /// Records filled by Listar. It is rebuilt as a new list on each successful Listar, so
        /// references taken from an earlier call keep the old items.
        /// </summary>
        public List<TRegLiquidacion> ColsList { get; set; }
        #endregion

        #region <Public>

        /// <summary>
        /// Both properties start as empty objects and MsgError as an empty string, so a caller can
        /// read them before any query without meeting null.
        /// </summary>
        public TLiquidacion(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegLiquidacion();
            ColsList = new List<TRegLiquidacion>();
            MsgError = "";
        }

        /// <summary>
        /// Updates every non-key column from Cols on the row matched by Empresa, Empleado and
        /// Numero. The three key columns are used only in the WHERE clause and are never written,
        /// so a key cannot be changed here. To change one, delete the row with Eliminar and insert
        /// it again with Guardar. Returns false with MsgError set if Execute fails or anything
        /// throws.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool bExec = true;

                // Commands are built on the transaction's connection, so this update runs in the
                // same transaction as the other calls made on this instance.
                TUpdate up = new TUpdate(this._Transaccion.Conexion);
                up.Table = "RH_Liquidacion";
                up.SetValue("Fecha_Ingreso", new TValue(Cols.Fecha_Ingreso));
                up.SetValue("Fecha_Salida", new TValue(Cols.Fecha_Salida));
                up.SetValue("Tipo", new TValue(Cols.Tipo));
                up.SetValue("ProCesantia", new TValue(Cols.ProCesantia));
                up.SetValue("ProVacaciones", new TValue(Cols.ProVacaciones));
                up.SetValue("DiasVacaciones", new TValue(Cols.DiasVacaciones));
                up.SetValue("DiasCesantia", new TValue(Cols.DiasCesantia));
                up.SetValue("DiasPreaviso", new TValue(Cols.DiasPreaviso));
                up.SetValue("DiasLactancia", new TValue(Cols.DiasLactancia));
                up.SetValue("SalarioNeto", new TValue(Cols.SalarioNeto));
                up.SetValue("AcumAguinaldo", new TValue(Cols.AcumAguinaldo));
                up.SetValue("AportePatrono", new TValue(Cols.AportePatrono));
                up.SetValue("Motivo", new TValue(Cols.Motivo));
                up.SetValue("DiasPreavRe", new TValue(Cols.DiasPreavRe));
                up.SetValue("DiasOtrosRe", new TValue(Cols.DiasOtrosRe));
                up.SetValue("MontoRebaja", new TValue(Cols.MontoRebaja));
                up.SetValue("MontoLiq", new TValue(Cols.MontoLiq));
                up.SetValue("Comentario", new TValue(Cols.Comentario));
                up.SetValue("AsientoConta", new TValue(Cols.AsientoConta));
                up.SetValue("Fecha_Cese", new TValue(Cols.Fecha_Cese));
                up.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The caller must set Usuario_Modifica and Usuario_Fecha_Actualiza in Cols before
                // calling, because this method writes whatever they hold.
                up.SetValue("Usuario_Fecha_Actualiza", new TValue(Cols.Usuario_Fecha_Actualiza));
                up.SetValue("TotalCesantia", new TValue(Cols.TotalCesantia));
                up.SetValue("TotalPreaviso", new TValue(Cols.TotalPreaviso));
                up.SetValue("TotalVacaciones", new TValue(Cols.TotalVacaciones));
                up.SetValue("TotalAguinaldo", new TValue(Cols.TotalAguinaldo));
                up.SetValue("TotalBono14", new TValue(Cols.TotalBono14));
                up.SetValue("DiasAguinaldo", new TValue(Cols.DiasAguinaldo));
                up.SetValue("DiasBono14", new TValue(Cols.DiasBono14));
                up.SetValue("Dias_AdelantoCesantia", new TValue(Cols.Dias_AdelantoCesantia));
                up.SetValue("Total_AdelantoCesantia", new TValue(Cols.Total_AdelantoCesantia));
                up.SetValue("Beneficiario_Liquidacion", new TValue(Cols.Beneficiario_Liquidacion));
                up.SetValue("Beneficiario_Preaviso", new TValue(Cols.Beneficiario_Preaviso));
                up.SetValue("Beneficiario_OtrosDias", new TValue(Cols.Beneficiario_OtrosDias));
                // The three equality filters are combined so that only the row with this exact key
                // is matched. If a key field is left at its default, the update targets whatever
                // row matches that default.
                up.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                up.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                up.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                // A false result from Execute is turned into a false return value rather than an
                // exception, and the command's own error text is kept in MsgError.
                if (!up.Execute())
                {
                    Metodos.Save_Msg(this, up.MSG_Error, "Modificar");
                    MsgError = up.MSG_Error;
                    bExec = false;
                }
                return bExec;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes the row whose Empresa, Empleado and Numero equal the values in Cols. No other
        /// column of Cols is read. The error handling follows the same pattern as Modificar.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool bExec = true;

                TDelete del = new TDelete(this._Transaccion.Conexion);
                del.Table = "RH_Liquidacion";
                // All three key filters are applied together. The delete is therefore limited to
                // the single keyed row and does not remove every liquidation of an employee.
                del.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                del.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                del.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!del.Execute())
                {
                    Metodos.Save_Msg(this, del.MSG_Error, "Eliminar");
                    MsgError = del.MSG_Error;
                    bExec = false;
                }
                return bExec;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads one row by its full key into Cols. Empresa, Empleado and Numero must already be
        /// set in Cols. The column list matches Guardar and Record_Col, so every field of Cols is
        /// refilled.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery qr = new TQuery(this._Transaccion.Conexion);
                qr.Selected(new TField("A", "Empresa"));
                qr.Selected(new TField("A", "Empleado"));
                qr.Selected(new TField("A", "Numero"));
                qr.Selected(new TField("A", "Tipo"));
                qr.Selected(new TField("A", "Fecha_Ingreso"));
                qr.Selected(new TField("A", "Fecha_Salida"));
                qr.Selected(new TField("A", "ProCesantia"));
                qr.Selected(new TField("A", "ProVacaciones"));
                qr.Selected(new TField("A", "DiasVacaciones"));
                qr.Selected(new TField("A", "DiasCesantia"));
                qr.Selected(new TField("A", "DiasPreaviso"));
                qr.Selected(new TField("A", "DiasLactancia"));
                qr.Selected(new TField("A", "SalarioNeto"));
                qr.Selected(new TField("A", "AcumAguinaldo"));
                qr.Selected(new TField("A", "AportePatrono"));
                qr.Selected(new TField("A", "Motivo"));
                qr.Selected(new TField("A", "DiasPreavRe"));
                qr.Selected(new TField("A", "DiasOtrosRe"));
                qr.Selected(new TField("A", "MontoRebaja"));
                qr.Selected(new TField("A", "MontoLiq"));
                qr.Selected(new TField("A", "Comentario"));
                qr.Selected(new TField("A", "AsientoConta"));
                qr.Selected(new TField("A", "Fecha_Cese"));
                qr.Selected(new TField("A", "Usuario_Modifica"));
                qr.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                qr.Selected(new TField("A", "TotalCesantia"));
                qr.Selected(new TField("A", "TotalPreaviso"));
                qr.Selected(new TField("A", "TotalVacaciones"));
                qr.Selected(new TField("A", "TotalAguinaldo"));
                qr.Selected(new TField("A", "TotalBono14"));
                qr.Selected(new TField("A", "DiasAguinaldo"));
                qr.Selected(new TField("A", "DiasBono14"));
                qr.Selected(new TField("A", "Dias_AdelantoCesantia"));
                qr.Selected(new TField("A", "Total_AdelantoCesantia"));
                qr.Selected(new TField("A", "Beneficiario_Liquidacion"));
                qr.Selected(new TField("A", "Beneficiario_Preaviso"));
                qr.Selected(new TField("A", "Beneficiario_OtrosDias"));
                // Table RH_Liquidacion is given the alias A, which every selected field and filter
                // refers to.
                qr.From(new TFrom("RH_Liquidacion", "A", true));
                qr.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                qr.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                qr.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));
                if (!qr.Open())
                {
                    Metodos.Save_Msg(this, qr.MSG_Error, "ListKey");
                    MsgError = qr.MSG_Error;
                    return false;
                }
                else
                {
                    // A query that succeeds but returns no rows is treated as a failure. In that
                    // case the fixed not-found message is both logged and returned, while Cols
                    // keeps its previous values.
                    if (qr.RowCount > 0)
                    {
                        // Marks that data is present, then empties the inherited set before adding
                        // the new table. Record_Load reads the first table, so this order matters:
                        // without Clear, an older table could still be the one in position zero.
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(qr.Data);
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
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ListKey");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts a new row with every column taken from Cols, including the three key columns.
        /// The caller must therefore choose Numero before calling. Any failure, such as the
        /// database rejecting a duplicate key, comes back as false with the message in MsgError.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool bExec = true;

                TInsert ins = new TInsert(this._Transaccion.Conexion);
                ins.Table = "RH_Liquidacion";
                ins.Into("Empresa", new TValue(Cols.Empresa));
                ins.Into("Empleado", new TValue(Cols.Empleado));
                ins.Into("Numero", new TValue(Cols.Numero));
                ins.Into("Tipo", new TValue(Cols.Tipo));
                ins.Into("Fecha_Ingreso", new TValue(Cols.Fecha_Ingreso));
                ins.Into("Fecha_Salida", new TValue(Cols.Fecha_Salida));
                ins.Into("ProCesantia", new TValue(Cols.ProCesantia));
                ins.Into("ProVacaciones", new TValue(Cols.ProVacaciones));
                ins.Into("DiasVacaciones", new TValue(Cols.DiasVacaciones));
                ins.Into("DiasCesantia", new TValue(Cols.DiasCesantia));
                ins.Into("DiasPreaviso", new TValue(Cols.DiasPreaviso));
                ins.Into("DiasLactancia", new TValue(Cols.DiasLactancia));
                ins.Into("SalarioNeto", new TValue(Cols.SalarioNeto));
                ins.Into("AcumAguinaldo", new TValue(Cols.AcumAguinaldo));
                ins.Into("AportePatrono", new TValue(Cols.AportePatrono));
                ins.Into("Motivo", new TValue(Cols.Motivo));
                ins.Into("DiasPreavRe", new TValue(Cols.DiasPreavRe));
                ins.Into("DiasOtrosRe", new TValue(Cols.DiasOtrosRe));
                ins.Into("MontoRebaja", new TValue(Cols.MontoRebaja));
                ins.Into("MontoLiq", new TValue(Cols.MontoLiq));
                ins.Into("Comentario", new TValue(Cols.Comentario));
                ins.Into("AsientoConta", new TValue(Cols.AsientoConta));
                ins.Into("Fecha_Cese", new TValue(Cols.Fecha_Cese));
                ins.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                ins.Into("Usuario_Fecha_Actualiza", new TValue(Cols.Usuario_Fecha_Actualiza));
                ins.Into("TotalCesantia", new TValue(Cols.TotalCesantia));
                ins.Into("TotalPreaviso", new TValue(Cols.TotalPreaviso));
                ins.Into("TotalVacaciones", new TValue(Cols.TotalVacaciones));
                ins.Into("TotalAguinaldo", new TValue(Cols.TotalAguinaldo));
                ins.Into("TotalBono14", new TValue(Cols.TotalBono14));
                ins.Into("DiasAguinaldo", new TValue(Cols.DiasAguinaldo));
                ins.Into("DiasBono14", new TValue(Cols.DiasBono14));
                ins.Into("Dias_AdelantoCesantia", new TValue(Cols.Dias_AdelantoCesantia));
                ins.Into("Total_AdelantoCesantia", new TValue(Cols.Total_AdelantoCesantia));
                ins.Into("Beneficiario_Liquidacion", new TValue(Cols.Beneficiario_Liquidacion));
                ins.Into("Beneficiario_Preaviso", new TValue(Cols.Beneficiario_Preaviso));
                ins.Into("Beneficiario_OtrosDias", new TValue(Cols.Beneficiario_OtrosDias));
                if (!ins.Execute())
                {
                    Metodos.Save_Msg(this, ins.MSG_Error, "Guardar");
                    MsgError = ins.MSG_Error;
                    bExec = false;
                }
                return bExec;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists rows filtered by pParam and fills ColsList. The selected columns are the same as
        /// in ListKey. Each filter is added only when its parameter holds a meaningful value, so a
        /// parameter left at zero or empty returns rows of every company, employee, number or type.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery qr = new TQuery(this._Transaccion.Conexion);
                qr.Selected(new TField("A", "Empresa"));
                qr.Selected(new TField("A", "Empleado"));
                qr.Selected(new TField("A", "Numero"));
                qr.Selected(new TField("A", "Tipo"));
                qr.Selected(new TField("A", "Fecha_Ingreso"));
                qr.Selected(new TField("A", "Fecha_Salida"));
                qr.Selected(new TField("A", "ProCesantia"));
                qr.Selected(new TField("A", "ProVacaciones"));
                qr.Selected(new TField("A", "DiasVacaciones"));
                qr.Selected(new TField("A", "DiasCesantia"));
                qr.Selected(new TField("A", "DiasPreaviso"));
                qr.Selected(new TField("A", "DiasLactancia"));
                qr.Selected(new TField("A", "SalarioNeto"));
                qr.Selected(new TField("A", "AcumAguinaldo"));
                qr.Selected(new TField("A", "AportePatrono"));
                qr.Selected(new TField("A", "Motivo"));
                qr.Selected(new TField("A", "DiasPreavRe"));
                qr.Selected(new TField("A", "DiasOtrosRe"));
                qr.Selected(new TField("A", "MontoRebaja"));
                qr.Selected(new TField("A", "MontoLiq"));
                qr.Selected(new TField("A", "Comentario"));
                qr.Selected(new TField("A", "AsientoConta"));
                qr.Selected(new TField("A", "Fecha_Cese"));
                qr.Selected(new TField("A", "Usuario_Modifica"));
                qr.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                qr.Selected(new TField("A", "TotalCesantia"));
                qr.Selected(new TField("A", "TotalPreaviso"));
                qr.Selected(new TField("A", "TotalVacaciones"));
                qr.Selected(new TField("A", "TotalAguinaldo"));
                qr.Selected(new TField("A", "TotalBono14"));
                qr.Selected(new TField("A", "DiasAguinaldo"));
                qr.Selected(new TField("A", "DiasBono14"));
                qr.Selected(new TField("A", "Dias_AdelantoCesantia"));
                qr.Selected(new TField("A", "Total_AdelantoCesantia"));
                qr.Selected(new TField("A", "Beneficiario_Liquidacion"));
                qr.Selected(new TField("A", "Beneficiario_Preaviso"));
                qr.Selected(new TField("A", "Beneficiario_OtrosDias"));
                qr.From(new TFrom("RH_Liquidacion", "A", true));
                // Zero or a negative value means no filter. For example, Empresa 3 with Empleado 0
                // lists every liquidation of company 3.
                if (pParam.Empresa > 0)
                {
                    qr.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    qr.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                // Numero arrives as a string. It is checked for emptiness first and then parsed;
                // only a parsed value above zero adds the filter, so "0" means no filter. Text
                // that is not a whole number makes Int32.Parse throw, and the catch below returns
                // false with the parse error in MsgError. The filter compares against the original
                // string, not the parsed number.
                if (!String.IsNullOrEmpty(pParam.Numero))
                {
                    if (Int32.Parse(pParam.Numero) > 0)
                    {
                        qr.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                    }
                }

                // intTipo filters the Tipo column, again only when it is positive.
                if (pParam.intTipo > 0)
                {
                    qr.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.intTipo));
                }
                if (qr.Open())
                {
                    // An empty result returns false with its own message. This case only sets
                    // MsgError and does not call Metodos.Save_Msg, unlike the other failure
                    // branches.
                    if (qr.RowCount > 0)
                    {
                        // Uses the same sequence as ListKey, resetting the data set before adding
                        // the new table, but loads every row into ColsList instead of the first
                        // row into Cols.
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(qr.Data);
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
                    Metodos.Save_Msg(this, qr.MSG_Error, "Listar");
                    MsgError = qr.MSG_Error;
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
        /// Runs the stored procedure RH_Liquidar for one employee and keeps its result table. The
        /// first column of the first result row is read as the new liquidation number and stored in
        /// Cols.Numero. Unlike the other methods, failures are only written to MsgError and are
        /// never passed to Metodos.Save_Msg.
        /// </summary>
        public bool LiquidarEmpleado(int Empresa, int Empleado, string NombreEmpleado, DateTime Fecha, bool ListaNegra, string UsuarioId)
        {
            bool bExec = false;

            try
            {
                // Starts at -1. This is the value that ends up in Cols.Numero when the procedure
                // reports failure.
                int Numero = -1;

                TStoreProcedure spData = new TStoreProcedure(this._Transaccion.Conexion);

                // Asks the procedure object to return its result rows. The number below is read
                // from those rows in spData.Data.
                spData.ResultData = true;
                spData.SpName = "RH_Liquidar";

                // The parameters are positional, so their order must match the order the procedure
                // declares.
                spData.Param(new TValue(Empresa), TTipoParamSP.Entrada);
                spData.Param(new TValue(Empleado), TTipoParamSP.Entrada);
                spData.Param(new TValue(NombreEmpleado), TTipoParamSP.Entrada);
                // The date is sent as text in the form yyyyMMdd: four digits for the year, then
                // two for the month and two for the day. The flag is sent as the text "1" or "0".
                spData.Param(new TValue(Fecha.ToString("yyyyMMdd")), TTipoParamSP.Entrada);
                spData.Param(new TValue(ListaNegra ? "1" : "0"), TTipoParamSP.Entrada);
                spData.Param(new TValue(UsuarioId), TTipoParamSP.Entrada);
                // The output parameter is built from a copy of the int value, so the local Numero
                // never changes through it. The number is read from the result rows instead.
                spData.Param(new TValue(Numero), TTipoParamSP.OutPut);

                if (spData.Execute())
                {
                    // The table is renamed and any earlier table with the same name is removed
                    // first, because a DataSet rejects a second table with an existing name. Clear
                    // is not called, so other tables already in _Data stay where they are.
                    spData.Data.TableName = "Liquidacion";
                    if (_Data.Tables.Contains(spData.Data.TableName))
                        _Data.Tables.Remove(spData.Data.TableName);

                    _Data.Tables.Add(spData.Data);

                    // Field<int>(0) needs a non-null int in the first column of the first row. If
                    // the result has no rows or a different type, this throws. The catch then
                    // returns false, but the table has already been added to _Data and Cols.Numero
                    // is left unchanged.
                    Numero = spData.Data.Rows[0].Field<int>(0);

                    bExec = true;
                }
                else
                {
                    MsgError = spData.MSG_Error;
                    bExec = false;
                }

                // This runs after both branches. On success it stores the returned number; when
                // Execute fails it stores -1. An exception skips it, so the previous Cols.Numero
                // is kept.
                this.Cols.Numero = Numero;
            }
            catch (Exception ex)
            {
                MsgError = ex.Message;
                bExec = false;
            }

            return bExec;
        }
        #endregion

        #region <Private>
        /// <summary>
        /// Turns every row of the first table in _Data into a TRegLiquidacion, keeping the row
        /// order of the query. Callers add the query result as that first table right after Clear.
        /// </summary>
        private void Record_Load_List()
        {
            this.ColsList = new List<TRegLiquidacion>();
            TRegLiquidacion Item;

            foreach (DataRow eRow in _Data.Tables[0].Rows)
            {
                Item = new TRegLiquidacion();

                // The record built by Record_Col replaces the one created on the line above, so
                // each list item is a separate object built from its own row.
                Item = Record_Col(eRow);

                this.ColsList.Add(Item);
            }
        }

        /// <summary>
        /// Copies the first row of the first table into Cols. It expects at least one row, which
        /// ListKey checks before calling it.
        /// </summary>
        private void Record_Load()
        {
            this.Cols = new TRegLiquidacion();

            this.Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Builds one record from a row by column name, so every name must appear in the query's
        /// select list. DataRowExtensions.Field&lt;T&gt; throws InvalidCastException when a
        /// value-type column holds DBNull or when the stored type differs from T, while string
        /// columns simply return null. Because of this, any nullable numeric or date column in the
        /// table will make ListKey and Listar fail.
        /// </summary>
        private TRegLiquidacion Record_Col(DataRow pItem)
        {
            TRegLiquidacion Col = new TRegLiquidacion();

            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Numero = pItem.Field<int>("Numero");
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
            Col.AsientoConta = pItem.Field<int>("AsientoConta");
            Col.Fecha_Cese = pItem.Field<DateTime>("Fecha_Cese");
            Col.Usuario_Modifica = pItem.Field<string>("Usuario_Modifica");
            Col.Usuario_Fecha_Actualiza = pItem.Field<DateTime>("Usuario_Fecha_Actualiza");
            Col.TotalCesantia = pItem.Field<decimal>("TotalCesantia");
            Col.TotalPreaviso = pItem.Field<decimal>("TotalPreaviso");
            Col.TotalVacaciones = pItem.Field<decimal>("TotalVacaciones");
            Col.TotalAguinaldo = pItem.Field<decimal>("TotalAguinaldo");
            Col.TotalBono14 = pItem.Field<decimal>("TotalBono14");
            // These two columns are read as Int16, so they must come back from the database as
            // smallint values. An int or decimal column here would throw instead of converting.
            Col.DiasAguinaldo = pItem.Field<Int16>("DiasAguinaldo");
            Col.DiasBono14 = pItem.Field<Int16>("DiasBono14");
            Col.Dias_AdelantoCesantia = pItem.Field<decimal>("Dias_AdelantoCesantia");
            Col.Total_AdelantoCesantia = pItem.Field<decimal>("Total_AdelantoCesantia");
            Col.Beneficiario_Liquidacion = pItem.Field<string>("Beneficiario_Liquidacion");
            Col.Beneficiario_Preaviso = pItem.Field<string>("Beneficiario_Preaviso");
            Col.Beneficiario_OtrosDias = pItem.Field<string>("Beneficiario_OtrosDias");

            return Col;
        }
        #endregion
    }
}
