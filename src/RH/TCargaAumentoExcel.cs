/*
 * Manages rows of table RH_CargaAumento_Excel, keyed by Empresa and ID, through Cols for a single
 * row and ColsList for query results. Guardar first draws a new ID from stored procedure
 * PL_ConsecutivoWeb through Next_Identity, then inserts. Eliminar deletes only when
 * TCargaAumentoExcelDetalle lists no detail rows for the same Empresa and ID.
 * ActualizarEstadoArchivo writes a new Estado and stamps the Carga or Aplica user and time
 * according to that value. Listar adds a computed EstadoDesc column and fills ColsList through
 * Record_Col. As in the other managers, failures return false and leave their text in MsgError.
 */
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;
using System;

using System.Data;
using System.Collections.Generic;


namespace WELVAVEX.RH
{

    /// <summary>
    /// Statements run on the inherited _Transaccion.Conexion. The inherited _Data store holds both
    /// query results and the "Consecutivo" table that Next_Identity adds.
    /// </summary>
    public class TCargaAumentoExcel : TManagerTable
    {

        /// <summary>
        /// Callers fill it before the write methods. Guardar overwrites its Id with the newly drawn
        /// number.
        /// </summary>
        public TRegCargaAumentoExcel Cols { get; set; }
        /// <summary>
        /// Filled by Listar, and left unchanged when Listar returns false.
        /// </summary>
        public List<TRegCargaAumentoExcel> ColsList { get; set; }

        public TCargaAumentoExcel(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegCargaAumentoExcel(); ColsList = new List<TRegCargaAumentoExcel>();
            MsgError = "";

        }
        /// <summary>
        /// Draws the ID first. If Next_Identity returns -1, the method returns false before any
        /// insert, with MsgError already set and nothing logged. Usuario_Carga, Fecha_Carga,
        /// Usuario_aplica and Fecha_Aplica are not inserted, so they take whatever the table
        /// supplies.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                // Cols.Id keeps the new number even if the insert below fails, so the caller's
                // earlier Id is lost either way.
                Cols.Id =  Next_Identity();
                if (Cols.Id == -1) return false;
                bool lResult = true;
                TInsert tInsert = new TInsert(_Transaccion.Conexion);
                tInsert.Table = "RH_CargaAumento_Excel";

                tInsert.Into("Empresa", new TValue(Cols.Empresa));
                tInsert.Into("ID", new TValue(Cols.Id));
                tInsert.Into("Usuario_Crea", new TValue(Cols.Usuario_Crea));
                // Fecha_crea is taken from Cols as given, while Usuario_Fecha_Actualiza is stamped
                // with TGetDate.
                tInsert.Into("Fecha_crea", new TValue(Cols.Fecha_crea));
                tInsert.Into("Comentario", new TValue(Cols.Comentario));
                tInsert.Into("Monto", new TValue(Cols.Monto));
                tInsert.Into("Porcentaje", new TValue(Cols.Porcentaje));
                tInsert.Into("Estado", new TValue(Cols.Estado));
                tInsert.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                tInsert.Into("Usuario_Fecha_Actualiza", new TGetDate());

                if (!tInsert.Execute())
                {
                    Metodos.Save_Msg(this, tInsert.MSG_Error, "Guardar"); MsgError = tInsert.MSG_Error;
                    lResult = false;
                }
                return lResult;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Rewrites every non-key column from Cols, including the Carga and Aplica users and dates
        /// exactly as Cols holds them. ActualizarEstadoArchivo, by contrast, stamps those dates
        /// itself. The row is matched on Empresa and ID.
        /// </summary>
        public bool Modificar() {
            try {
                bool lResult = true;
                TUpdate tUpdate = new TUpdate(_Transaccion.Conexion);
                tUpdate.Table = "RH_CargaAumento_Excel";
                tUpdate.SetValue("Usuario_Crea", new TValue(Cols.Usuario_Crea));
                tUpdate.SetValue("Fecha_crea", new TValue(Cols.Fecha_crea));
                tUpdate.SetValue("Comentario", new TValue(Cols.Comentario));
                tUpdate.SetValue("Monto", new TValue(Cols.Monto));
                tUpdate.SetValue("Porcentaje", new TValue(Cols.Porcentaje));
                tUpdate.SetValue("Estado", new TValue(Cols.Estado));
                tUpdate.SetValue("Usuario_Carga", new TValue(Cols.Usuario_Carga));
                tUpdate.SetValue("Fecha_Carga", new TValue(Cols.Fecha_Carga));
                tUpdate.SetValue("Usuario_aplica", new TValue(Cols.Usuario_aplica));
                tUpdate.SetValue("Fecha_Aplica", new TValue(Cols.Fecha_Aplica));
                tUpdate.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                tUpdate.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                tUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                tUpdate.Where(new TField("ID"), OperadoresFiltros.Igual, new TValue(Cols.Id));

                if (!tUpdate.Execute()) {
                    Metodos.Save_Msg(this, tUpdate.MSG_Error, "Modificar");
                    MsgError = tUpdate.MSG_Error;
                    lResult = false;
                }
                return lResult;
            }
            catch (Exception ex) {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Lists detail rows first and deletes only when none come back. The delete statement is
        /// built before the check but runs only in the empty case.
        /// </summary>
        public bool Eliminar() {
            TCargaAumentoExcelDetalle rDetalle = new TCargaAumentoExcelDetalle(_Transaccion.Conexion);
            try {
                bool lResult = true;
                // The outcome of ListarDetalle is not checked. Only the count of
                // rDetalle.ColsListDetalle afterwards decides whether the delete runs.
                rDetalle.ListarDetalle(new ParamFilter {Empresa = Cols.Empresa, Id = Cols.Id });
                TDelete tDelete = new TDelete(_Transaccion.Conexion);
                tDelete.Table = "RH_CargaAumento_Excel";
                tDelete.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                tDelete.Where(new TField("ID"), OperadoresFiltros.Igual, new TValue(Cols.Id));
                // When detail rows exist, the method returns false with a fixed message and
                // nothing is logged.
                if (rDetalle.ColsListDetalle.Count == 0) {
                    if (!tDelete.Execute()) {
                        Metodos.Save_Msg(this, tDelete.MSG_Error, "Eliminar");
                        MsgError = tDelete.MSG_Error;
                        lResult = false;
                    }
                }
                else {
                    lResult = false;
                    MsgError = "No se puede Eliminar si hay Datos en el Detalle de CargaAumentoExcel";
                }
                return lResult;

            }
            catch (Exception ex) {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Empresa is always filtered, even when it is zero, while ID is filtered only when it is
        /// above zero. For example, Empresa = 2 and Id = 0 lists every load of Empresa 2, and
        /// Empresa = 0 matches only rows stored with Empresa 0.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery tQuery = new TQuery(_Transaccion.Conexion);
                // Builds EstadoDesc as a CASE on Estado: 0 gives "Generado", 1 gives "Cargado",
                // and "Aplicado" is supplied as the other value. Record_Col reads the result by
                // its alias.
                TCase tCase = new TCase(new TField("A", "Estado"), new TValue("Aplicado"), "EstadoDesc");
                    tCase.AddWhen(new TValue(0), new TValue("Generado"));
                    tCase.AddWhen(new TValue(1), new TValue("Cargado"));
                tQuery.Selected(new TField("A", "Empresa"));
                tQuery.Selected(new TField("A", "ID"));
                tQuery.Selected(new TField("A", "Usuario_Crea"));
                tQuery.Selected(new TField("A", "Fecha_crea"));
                tQuery.Selected(new TField("A", "Comentario"));
                tQuery.Selected(new TField("A", "Monto"));
                tQuery.Selected(new TField("A", "Porcentaje"));
                tQuery.Selected(new TField("A", "Estado"));
                tQuery.Selected(tCase);
                tQuery.Selected(new TField("A", "Usuario_Carga"));
                tQuery.Selected(new TField("A", "Fecha_Carga"));
                tQuery.Selected(new TField("A", "Usuario_aplica"));
                tQuery.Selected(new TField("A", "Fecha_Aplica"));
                tQuery.Selected(new TField("A", "Usuario_Modifica"));
                tQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));

                tQuery.From(new TFrom("RH_CargaAumento_Excel", "A", true));

                // pParam must not be null. Reading pParam.Empresa on a null throws, and the catch
                // turns that into false.
                tQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                if (pParam.Id > 0)
                    tQuery.Where(new TField("A", "ID"), OperadoresFiltros.Igual, new TValue(pParam.Id));


                if (tQuery.Open())
                {
                    if (tQuery.RowCount > 0)
                    {
                        // Clear empties _Data, which also drops any "Consecutivo" table, so the
                        // query table becomes Tables[0] for Record_Load_List.
                        _Eof = false; Clear();
                        _Data.Tables.Add(tQuery.Data);
                        Record_Load_List();
                        return true;
                    }
                    else { MsgError = "No hay datos por mostrar"; return false; }

                }
                else
                {
                    Metodos.Save_Msg(this, tQuery.MSG_Error, "Listar");
                    MsgError = tQuery.MSG_Error;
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
        /// Estado 1 stamps Usuario_Carga and the load time. Estado 2 stamps Usuario_Aplica and the
        /// apply time. Any other value changes only Estado and the modification fields. For
        /// example, Cols.Estado = 2 updates Usuario_Aplica, Fecha_Aplica, Estado and the
        /// modification columns, and leaves the Carga fields as they were.
        /// </summary>
        public bool ActualizarEstadoArchivo() {
            try {
                bool lResult = true;
                TUpdate tUpdate = new TUpdate(_Transaccion.Conexion);
                tUpdate.Table = "RH_CargaAumento_Excel";
                if (Cols.Estado == 1) {
                    tUpdate.SetValue("Usuario_Carga", new TValue(Cols.Usuario_Carga));
                    tUpdate.SetValue("Fecha_carga", new TGetDate());

                }
                else if (Cols.Estado == 2) {

                    tUpdate.SetValue("Usuario_Aplica", new TValue(Cols.Usuario_aplica));
                    tUpdate.SetValue("Fecha_Aplica", new TGetDate());
                }
                
                tUpdate.SetValue("Estado", new TValue(Cols.Estado));
                tUpdate.SetValue("Usuario_Modifica ", new TValue(Cols.Usuario_Modifica));
                tUpdate.SetValue("Usuario_Fecha_Actualiza ", new TGetDate());
                // The row is matched on Empresa and Id from Cols, so both must be set. Cols.Estado
                // must already hold the target state before the call.
                tUpdate.Where(new TField("Id"), OperadoresFiltros.Igual, new TValue(Cols.Id));
                tUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));

                if (!tUpdate.Execute()) {
                    Metodos.Save_Msg(this, tUpdate.MSG_Error, "ActualizarEstadoArchivo");
                    MsgError = tUpdate.MSG_Error;
                    lResult = false;
                }

                return lResult;
            }
            catch (Exception ex) {
                Metodos.Save_Msg(this, ex.Message, "ActualizarEstadoArchivo");
                MsgError = ex.Message;
                return false;
            }
        }

       

        /// <summary>
        /// Creates a new list and maps each row of _Data.Tables[0] in the order returned, replacing
        /// whatever ColsList held.
        /// </summary>
        void Record_Load_List()
        {
            ColsList = new List<TRegCargaAumentoExcel>();
            foreach (DataRow Item in _Data.Tables[0].Rows)
            {
                TRegCargaAumentoExcel Col = new TRegCargaAumentoExcel();
                Col = Record_Col(Item);
                ColsList.Add(Col);
            }
        }

        void Record_Load()
        {

            Cols = new TRegCargaAumentoExcel();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// ID, Empresa, Fecha_crea, Monto and Porcentaje must be non-null, because Field on a
        /// non-nullable type throws on NULL. Estado must come back as a short. The Contains checks
        /// let rows without Estado or EstadoDesc map to -1 and "" instead of throwing. Fecha_Carga
        /// and Fecha_Aplica accept NULL for states where those steps have not happened yet.
        /// </summary>
        TRegCargaAumentoExcel Record_Col(DataRow pItem)
        {
            TRegCargaAumentoExcel Col = new TRegCargaAumentoExcel();
            Col.Id= pItem.Field<int>("ID");
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Usuario_Crea = pItem.Field<string>("Usuario_Crea");
            Col.Fecha_crea = pItem.Field<DateTime>("Fecha_crea");
            Col.Comentario = pItem.Field<string>("Comentario");
            Col.Monto = pItem.Field<decimal>("Monto");
            Col.Porcentaje = pItem.Field<decimal>("Porcentaje");
            Col.Estado = pItem.Table.Columns.Contains("Estado") ? pItem.Field<short>("Estado") : (short)-1;
            Col.EstadoDesc = pItem.Table.Columns.Contains("EstadoDesc") ? pItem.Field<string>("EstadoDesc") : "";
            Col.Usuario_Carga = pItem.Field<string>("Usuario_Carga");
            Col.Fecha_Carga = pItem.Field<DateTime?>("Fecha_Carga");
            Col.Usuario_aplica = pItem.Field<string>("Usuario_aplica");
            Col.Fecha_Aplica = pItem.Field<DateTime?>("Fecha_Aplica");
            return Col;
        }


        /// <summary>
        /// Asks PL_ConsecutivoWeb for the next number for Cols.Empresa and the key
        /// "CARGA_EXCEL_AUMENTO", and reads the first column of the first returned row as an int.
        /// Failure, or an empty result where Rows[0] throws, yields -1 with MsgError set and
        /// nothing logged.
        /// </summary>
        public int Next_Identity()
        {
            try
            {

                int NextID = -1;
                TStoreProcedure sp = new TStoreProcedure(_Transaccion.Conexion);
                sp.ResultData = true;
                sp.SpName = "PL_ConsecutivoWeb";
                sp.Param(new TValue(Cols.Empresa));
                sp.Param(new TValue("CARGA_EXCEL_AUMENTO"));

                if (sp.Execute()) {
                    sp.Data.TableName = "Consecutivo";
                    // DataSet.Tables.Add throws DuplicateNameException when a table with the same
                    // name is already present. Removing the older "Consecutivo" table first lets
                    // Next_Identity run more than once on the same instance.
                    if (_Data.Tables.Contains(sp.Data.TableName))
                        _Data.Tables.Remove(sp.Data.TableName);
                    _Data.Tables.Add(sp.Data);
                    NextID = sp.Data.Rows[0].Field<int>(0);
                }
                else {
                    MsgError = sp.MSG_Error;
                    NextID = -1;
                }

                return NextID;

            }
            catch (Exception ex) {
                MsgError = ex.Message;
                return -1;
            }
        }



    }

}
