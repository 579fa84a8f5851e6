/*
 * Runs the human-resources stored procedures for settlement calculation, vacation cancellation,
 * category revaluation and retroactive raises over the connection of the inherited _Transaccion.
 * Each method builds a TStoreProcedure, adds its arguments as input parameters, executes it and
 * reports the outcome as a bool. On failure the reason is left in MsgError. Only
 * CalcularLiquidacion keeps a result set, turning its rows into ColsList. The other methods go by
 * execution status alone, or, in AnularVacaciones, by the affected-row count. Exceptions are
 * caught inside every method, so callers test the return value and then read MsgError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;

namespace WELVAVEX.RH
{
    public class TRH : TManagerTable
    {
        public TRegCalculoLiquidacion Cols { get; set; }
        public List<TRegCalculoLiquidacion> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty record, an empty list and a blank MsgError, so a caller that reads
        /// them before any call finds no data.
        /// </summary>
        public TRH(Acceso_Generico pconexion) : base(pconexion)
        {
            Cols = new TRegCalculoLiquidacion();
            ColsList = new List<TRegCalculoLiquidacion>();
            MsgError = "";
        }

        /// <summary>
        /// Fecha is sent as a yyyyMMdd string and TipoCambio as a decimal. On success with at least
        /// one row, ColsList is rebuilt from the result table, one entry per row in the order
        /// returned. If the procedure reports no rows, the method returns false without touching
        /// ColsList or MsgError, so both keep what an earlier call left in them.
        /// </summary>
        public bool CalcularLiquidacion(int Empresa, int Empleado,DateTime Fecha, decimal TipoCambio)
        {
            try
            {
                TStoreProcedure store = new TStoreProcedure(_Transaccion.Conexion);
                // ResultData is set so that the procedure's result set is kept in store.Data,
                // which the loop below reads.
                store.ResultData = true;
                store.SpName = "RH_Calculos_Liquidacion";
                // The Param calls pass no parameter names, so their order is what lines them up
                // with the procedure's parameters.
                store.Param(new TValue(Empresa), TTipoParamSP.In);                
                store.Param(new TValue(Empleado), TTipoParamSP.In);
                store.Param(new TValue(string.Format("{0:yyyyMMdd}", Fecha)), TTipoParamSP.In);
                store.Param(new TValue(TipoCambio), TTipoParamSP.In);
                if (store.Execute())
                {
                    if (store.RowAfected>0)
                    {
                        ColsList = new List<TRegCalculoLiquidacion>();
                        foreach (DataRow Row in store.Data.Rows)
                        {
                            // Field<T> throws if a column is missing or if an int or decimal
                            // column holds NULL. The catch below then returns false with that
                            // message, and ColsList keeps the entries added before the failing
                            // row.
                            ColsList.Add(new TRegCalculoLiquidacion()
                            {
                                Periodo = Row.Field<string>("Periodo"),
                                MontoDia = Row.Field<decimal>("MontoDia"),
                                Monto = Row.Field<decimal>("Monto"),
                                DiasLaborados= Row.Field<decimal>("DiasLaborados"),
                                MontoVaca = Row.Field<decimal>("MontoVaca"),
                                MontoCesa = Row.Field<decimal>("MontoCesa"),
                                Mes = Row.Field<int>("Mes"),
                                Ano = Row.Field<int>("Ano"),
                            }) ;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // MsgError is cleared only on this path; the other methods of this class leave
                    // it as it was when they succeed.
                    MsgError = "";
                    return true;
                }
                else
                {
                    MsgError = store.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Desde and Hasta go as yyyyMMdd strings and Version as text. Success here means the
        /// procedure reported at least one affected row. A run that executes but affects nothing
        /// returns false without setting MsgError.
        /// </summary>
        public bool AnularVacaciones(int Empresa, int Empleado, int Numero, DateTime Desde,DateTime Hasta, string Version)
        {
            try
            {
                TStoreProcedure store = new TStoreProcedure(_Transaccion.Conexion);
                store.ResultData = false;
                store.SpName = "RH_AnularVacaciones";
                store.Param(new TValue(Empresa), TTipoParamSP.In);
                store.Param(new TValue(Empleado), TTipoParamSP.In);
                store.Param(new TValue(Numero), TTipoParamSP.In);
                store.Param(new TValue(string.Format("{0:yyyyMMdd}", Desde)), TTipoParamSP.In);
                store.Param(new TValue(string.Format("{0:yyyyMMdd}", Hasta)), TTipoParamSP.In);
                store.Param(new TValue(Version), TTipoParamSP.In);
                if (store.Execute())
                {
                    if (store.RowAfected > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    MsgError = store.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true whenever the procedure executes, whatever number of rows it changes.
        /// IndMontoPorc, Valor, ChkMin, ChkMax, MSG and Usuario_id are passed through unchanged for
        /// the procedure to interpret.
        /// </summary>
        public bool RevaluacionCategoria(int pEmpresa, int Categoria, string IndMontoPorc, decimal Valor, bool ChkMin, bool ChkMax, string MSG, string Usuario_id)
        {
            try
            {
                TStoreProcedure store = new TStoreProcedure(_Transaccion.Conexion);
                store.ResultData = false;
                store.SpName = "RH_RevalucionCategoria";
                store.Param(new TValue(pEmpresa), TTipoParamSP.In);
                store.Param(new TValue(Categoria), TTipoParamSP.In);
                store.Param(new TValue(IndMontoPorc), TTipoParamSP.In);
                store.Param(new TValue(Valor), TTipoParamSP.In);
                store.Param(new TValue(ChkMin), TTipoParamSP.In);
                store.Param(new TValue(ChkMax), TTipoParamSP.In);
                store.Param(new TValue(MSG), TTipoParamSP.In);
                store.Param(new TValue(Usuario_id), TTipoParamSP.In);
                if (store.Execute())
                {
                    return true;
                }
                else
                {
                    MsgError =store.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same pattern as RevaluacionCategoria: Desde travels as a yyyyMMdd string and the other
        /// arguments as given. Only an execution failure or an exception gives false.
        /// </summary>
        public bool AumentoRetroActivo(int Empresa, DateTime Desde, string Proposito, int Empleado, string IndPorcMontoSal, decimal Valor, string Usuario_id)
        {
            try
            {
                TStoreProcedure store = new TStoreProcedure(_Transaccion.Conexion);
                store.ResultData = false;
                store.SpName = "RH_AumenRetroactivos";
                store.Param(new TValue(Empresa), TTipoParamSP.In);
                store.Param(new TValue(string.Format("{0:yyyyMMdd}", Desde)), TTipoParamSP.In);
                store.Param(new TValue(Proposito), TTipoParamSP.In);
                store.Param(new TValue(Empleado), TTipoParamSP.In);
                store.Param(new TValue(IndPorcMontoSal), TTipoParamSP.In);
                store.Param(new TValue(Valor), TTipoParamSP.In);
                store.Param(new TValue(Usuario_id), TTipoParamSP.In);
                if (store.Execute())
                {
                    return true;
                }
                else
                {
                    MsgError = store.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MsgError = ex.Message;
                return false;
            }
        }
    }
}
