/*
 * Reads and writes rows of the RH_CargaAumento_Excel_Detalle table on the connection held by the
 * TManagerTable base. ColsDetalle is a one-record buffer that the caller fills before calling the
 * delete, update and insert methods. Those methods take their column values and WHERE keys from
 * it. ListarDetalle instead fills ColsListDetalle from a query. Every public method returns a bool
 * and catches exceptions, leaving the reason in MsgError; database and exception failures are also
 * passed to Mensajes.Metodos.Save_Msg. Query results are stored in the base _Data set, and the
 * Record_ helpers turn its first table into record objects.
 */
using System;
using WELVAVEX.AccesoTablas;
using WELVAVEX.AccesoDatos;
using System.Collections.Generic;
using System.Data;

namespace WELVAVEX.RH
{
    public class TCargaAumentoExcelDetalle : TManagerTable
    {
        /// <summary>
        /// Single-record buffer: its Empresa, Id, Empleado and other values are what the write
        /// methods send, so it must be filled before calling them.
        /// </summary>
        public TRegCargaAumentoExcelDetalle ColsDetalle { get; set; }
        /// <summary>
        /// Holds the result of the last ListarDetalle that found rows; Record_Load_ListDetalle
        /// replaces it as a whole rather than appending to it.
        /// </summary>
        public List<TRegCargaAumentoExcelDetalle> ColsListDetalle { get; set; }         
        /// <summary>
        /// Starts with an empty record, an empty list and an empty MsgError, so callers can read
        /// them before any query runs.
        /// </summary>
        public TCargaAumentoExcelDetalle(Acceso_Generico pConexion) : base(pConexion)
        {
            ColsDetalle = new TRegCargaAumentoExcelDetalle();
            ColsListDetalle = new List<TRegCargaAumentoExcelDetalle>();
            this.MsgError = "";
        }

        /// <summary>
        /// Lists the company's detail rows for pParam.Empresa, optionally narrowed to one ID.
        /// Returns true only when at least one row is found. Zero rows gives false with a fixed
        /// message and leaves ColsListDetalle as it was. A failed open or an exception also logs
        /// through Save_Msg.
        /// </summary>
        public bool ListarDetalle(ParamFilter pParam)
        {
            try
            {            
                TQuery Query = new TQuery(this._Transaccion.Conexion);
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "ID"));
                Query.Selected(new TField("A", "Empleado"));
                Query.Selected(new TField("A", "Nombre"));
                Query.Selected(new TField("A", "Cedula"));
                Query.Selected(new TField("A", "SalarioActual"));
                Query.Selected(new TField("A", "MontoAplicaSug"));
                Query.Selected(new TField("A", "MontoAplica"));
                Query.Selected(new TField("A", "AccionGenerada"));
                Query.Selected(new TField("A", "Moneda_Salario"));
                Query.Selected(new TField("A", "Salario_Base_Extranjera"));
                Query.From(new TFrom("RH_CargaAumento_Excel_Detalle", "A", true));                
                Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                // ID acts as a filter only when positive, so a pParam.Id of 0 or less returns
                // every row of the company regardless of ID.
                if (pParam.Id > 0)
                {
                    Query.Where(new TField("A", "ID"), OperadoresFiltros.Igual, new TValue(pParam.Id));
                }

                if (Query.Open())
                {
                    if (Query.RowCount > 0)
                    {
                        this._Eof = false;
                        // Clear runs before the Add because Record_Load_ListDetalle reads
                        // _Data.Tables[0], so the query table has to end up in that first
                        // position.
                        this.Clear();
                        this._Data.Tables.Add(Query.Data);
                        Record_Load_ListDetalle();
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
        /// Deletes by Empresa and ID only, with no Empleado condition, so every detail row sharing
        /// ColsDetalle's ID in that company is removed in one statement.
        /// </summary>
        public bool EliminarDetalle()
        {
            try
            {
                bool Result = true;
                TDelete Executer = new TDelete(this._Transaccion.Conexion);
                Executer.Table = "RH_CargaAumento_Excel_Detalle";
                Executer.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(this.ColsDetalle.Empresa));
                Executer.Where(new TField("ID"), OperadoresFiltros.Igual, new TValue(this.ColsDetalle.Id));

                if (!Executer.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, Executer.MSG_Error, "Eliminar Detalle");
                    this.MsgError = Executer.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "Eliminar Detalle");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes only AccionGenerada for the row matching ColsDetalle's Id, Empresa and Empleado;
        /// all other columns are left untouched.
        /// </summary>
        public bool ActualizarArchivoDetalle()
        {
            try
            {
                bool Result = true;
                TUpdate Executer = new TUpdate(_Transaccion.Conexion);                
                Executer.Table = "RH_CargaAumento_Excel_Detalle";
                Executer.SetValue("AccionGenerada", new TValue(ColsDetalle.AccionGenerada));
                Executer.Where(new TField("Id"), OperadoresFiltros.Igual, new TValue(ColsDetalle.Id));
                Executer.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(ColsDetalle.Empresa));
                Executer.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(ColsDetalle.Empleado));
                if (!Executer.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, Executer.MSG_Error, "ActualizarArchivoDetalle");
                    this.MsgError = Executer.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "ActualizarArchivoDetalle");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Uses the same three-part key as ActualizarArchivoDetalle but sets only MontoAplica, so
        /// an amount can be changed without touching AccionGenerada.
        /// </summary>
        public bool ActualizarArchivoDetalleMontoAplica()
        {
            try
            {
                bool Result = true;
                TUpdate Executer = new TUpdate(_Transaccion.Conexion);
                Executer.Table = "RH_CargaAumento_Excel_Detalle";
                Executer.SetValue("MontoAplica", new TValue(ColsDetalle.MontoAplica));
                Executer.Where(new TField("Id"), OperadoresFiltros.Igual, new TValue(ColsDetalle.Id));
                Executer.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(ColsDetalle.Empresa));
                Executer.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(ColsDetalle.Empleado));
                if (!Executer.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, Executer.MSG_Error, "ActualizarArchivoDetalleMontoAplica");
                    this.MsgError = Executer.MSG_Error;
                    Result = false;
                }

                return Result;
            }
            catch (Exception ex)
            {
                Mensajes.Metodos.Save_Msg(this, ex.Message, "ActualizarArchivoDetalle");
                this.MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Inserts one detail row from ColsDetalle, sending MontoAplicaSug and MontoAplica exactly
        /// as given. Nothing here checks for an existing row with the same key; that is left to the
        /// database.
        /// </summary>
        public bool GuardarDetalle()
        {
            try
            {
                bool Result = true;
                TInsert Executer = new TInsert(_Transaccion.Conexion);                
                Executer.Table = "RH_CargaAumento_Excel_Detalle";
                Executer.Into("Empresa", new TValue(ColsDetalle.Empresa));
                Executer.Into("ID", new TValue(ColsDetalle.Id));
                Executer.Into("Empleado", new TValue(ColsDetalle.Empleado));
                Executer.Into("Nombre", new TValue(ColsDetalle.Nombre));
                Executer.Into("Cedula", new TValue(ColsDetalle.Cedula));
                Executer.Into("SalarioActual", new TValue(ColsDetalle.SalarioActual));
                Executer.Into("MontoAplicaSug", new TValue(ColsDetalle.MontoAplicaSug));
                Executer.Into("MontoAplica", new TValue(ColsDetalle.MontoAplica));
                Executer.Into("AccionGenerada", new TValue(ColsDetalle.AccionGenerada));
                Executer.Into("Moneda_Salario", new TValue(ColsDetalle.Moneda_Salario));
                Executer.Into("Salario_Base_Extranjera", new TValue(ColsDetalle.Salario_Base_Extranjera));
                Executer.Into("Usuario_Modifica", new TValue(ColsDetalle.Usuario_Modifica));
                // The update timestamp comes from TGetDate rather than a TValue, so ColsDetalle
                // carries no date; Usuario_Modifica, by contrast, must be set by the caller.
                Executer.Into("Usuario_Fecha_Actualiza", new TGetDate());
                if (!Executer.Execute())
                {
                    Mensajes.Metodos.Save_Msg(this, Executer.MSG_Error, "GuardarDetalle");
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
        /// Builds a fresh list with one record per row of _Data.Tables[0], in row order, so it
        /// depends on ListarDetalle having put the query result first.
        /// </summary>
        private void Record_Load_ListDetalle()
        {
            ColsListDetalle = new List<TRegCargaAumentoExcelDetalle>();
            foreach (DataRow Row in this._Data.Tables[0].Rows)
            {                
                TRegCargaAumentoExcelDetalle Col = new TRegCargaAumentoExcelDetalle();
                Col = Record_ColDetalle(Row);
                ColsListDetalle.Add(Col);
            }
        }
        /// <summary>
        /// Loads only the first row of _Data.Tables[0] into ColsDetalle. With no rows, Rows[0]
        /// throws IndexOutOfRangeException, so a non-empty result must be loaded first.
        /// </summary>
        private void Record_LoadDetalle()
        {
            this.ColsDetalle = new TRegCargaAumentoExcelDetalle();
            this.ColsDetalle = Record_ColDetalle(this._Data.Tables[0].Rows[0]);
        }
        /// <summary>
        /// Maps one row to a new record by column name. Field&lt;T&gt; with a non-nullable T throws
        /// InvalidCastException on DBNull. A NULL in any column except AccionGenerada therefore
        /// makes the mapping fail. AccionGenerada is read as int?, so a NULL there becomes null.
        /// </summary>
        private TRegCargaAumentoExcelDetalle Record_ColDetalle(DataRow pItem)
        {
            TRegCargaAumentoExcelDetalle Col = new TRegCargaAumentoExcelDetalle();
            Col.Id = pItem.Field<int>("ID");
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Nombre = pItem.Field<string>("Nombre");
            Col.Cedula = pItem.Field<string>("Cedula");
            Col.SalarioActual = pItem.Field<decimal>("SalarioActual");
            Col.MontoAplicaSug = pItem.Field<decimal>("MontoAplicaSug");
            Col.MontoAplica = pItem.Field<decimal>("MontoAplica");
            Col.AccionGenerada = pItem.Field<int?>("AccionGenerada");
            Col.Moneda_Salario = pItem.Field<int>("Moneda_Salario");
            Col.Salario_Base_Extranjera = pItem.Field<decimal>("Salario_Base_Extranjera");
            return Col;
        }
    }
}
