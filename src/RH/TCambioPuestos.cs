/*
 * Inserts, updates, deletes and reads rows of table RH_CambioPuestos, where Empresa, Empleado and
 * Numero together pick one row. Cols holds the single row that callers fill before a write or
 * before ListKey, and that ListKey replaces with the row it reads. ColsList receives every row
 * that Listar finds. Each public method builds its statement on _Transaccion.Conexion and returns
 * true or false instead of throwing. On failure it stores the text in MsgError, and most failure
 * paths also log it through Metodos.Save_Msg. Both reads clear the inherited _Data store, add the
 * query table and map its rows through Record_Col.
 */
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;
using System;

using System.Data;
using System.Collections.Generic;



namespace WELVAVEX.RH
{

    /// <summary>
    /// Uses these inherited TManagerTable members: _Transaccion.Conexion to build every statement,
    /// _Data whose Tables[0] holds the latest read, and _Eof, Clear and MsgError, which are set
    /// around each load.
    /// </summary>
    public class TCambioPuestos : TManagerTable
    {


        /// <summary>
        /// Input for Guardar, Modificar and Eliminar, and the key for ListKey. A successful ListKey
        /// overwrites it with the row read from the table.
        /// </summary>
        public TRegCambioPuestos Cols { get; set; }
        /// <summary>
        /// Replaced with a new list only when Listar finds rows. Any other outcome leaves it as it
        /// was.
        /// </summary>
        public List<TRegCambioPuestos> ColsList { get; set; }

        /// <summary>
        /// MsgError starts empty here. No later method resets it on success, so after a true result
        /// it may still hold text from an earlier failure.
        /// </summary>
        public TCambioPuestos(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegCambioPuestos(); ColsList = new List<TRegCambioPuestos>();
            MsgError = "";

        }


        /// <summary>
        /// Changes PuestoAnterior, PuestoActual and Usuario_Modifica on the row whose three key
        /// fields match Cols, and stamps the update time. The key columns themselves are never
        /// rewritten, so a key change needs Eliminar followed by Guardar.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool lResult = true;
                TUpdate tUpdate = new TUpdate(_Transaccion.Conexion);
                tUpdate.Table = "RH_CambioPuestos";

                tUpdate.SetValue("PuestoAnterior", new TValue(Cols.PuestoAnterior));
                tUpdate.SetValue("PuestoActual", new TValue(Cols.PuestoActual));
                tUpdate.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The timestamp comes from a TGetDate expression, not from Cols, so
                // Cols.Usuario_Fecha_Actualiza is ignored by every write.
                tUpdate.SetValue("Usuario_Fecha_Actualiza", new TGetDate());

                // These filters on Empresa, Empleado and Numero identify the row, so Cols must
                // carry all three key values before the call.
                tUpdate.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
				tUpdate.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
				tUpdate.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));


                if (!tUpdate.Execute())
                {
                    Metodos.Save_Msg(this, tUpdate.MSG_Error, "Modificar");
                    MsgError = tUpdate.MSG_Error;
                    lResult = false;
                }
                return lResult;
            }
            catch (Exception ex)
            {
                // Exceptions from building or running the statement are logged, copied to MsgError
                // and turned into a false result, so callers only need to check the return value.
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Deletes by the same three-field key as Modificar. This class makes no check for rows
        /// that depend on the deleted one.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool lResult = true;
                TDelete tDelete = new TDelete(_Transaccion.Conexion);
                tDelete.Table = "RH_CambioPuestos";
                tDelete.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
				tDelete.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
				tDelete.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));


                if (!tDelete.Execute())
                {
                    Metodos.Save_Msg(this, tDelete.MSG_Error, "Eliminar");
                    MsgError = tDelete.MSG_Error;
                    lResult = false;
                }
                return lResult;

            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the row matching Cols's key. On success it replaces Cols with the stored values,
        /// including the stamped Usuario_Fecha_Actualiza. If no row is found, it logs "No se
        /// encontró el registro", returns false and leaves Cols untouched.
        /// </summary>
        public bool ListKey()
        {

            try
            {
                TQuery tQuery = new TQuery(_Transaccion.Conexion);
                tQuery.Selected(new TField("A", "Empresa"));
				tQuery.Selected(new TField("A", "Empleado"));
				tQuery.Selected(new TField("A", "Numero"));
				tQuery.Selected(new TField("A", "PuestoAnterior"));
				tQuery.Selected(new TField("A", "PuestoActual"));
				tQuery.Selected(new TField("A", "Usuario_Modifica"));
				tQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));

                tQuery.From(new TFrom("RH_CambioPuestos", "A", true));

                tQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
				tQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
				tQuery.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.Numero));



                if (tQuery.Open())
                {
                    if (tQuery.RowCount > 0)
                    {
                        // Clear runs before Add so that the query table becomes _Data.Tables[0],
                        // the table Record_Load reads. Without it, an older table could stay
                        // first.
                        _Eof = false; Clear();
                        _Data.Tables.Add(tQuery.Data);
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
                else
                {
                    Metodos.Save_Msg(this, tQuery.MSG_Error, "ListKey");
                    MsgError = tQuery.MSG_Error;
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
        /// Every filter is added only when its value is above zero, so zero means "any". For
        /// example, Empresa = 3, Empleado = 0 and Id = 0 lists every row of Empresa 3. Id filters
        /// the Numero column. A null pParam throws on the first test, and the catch turns that into
        /// false.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery tQuery = new TQuery(_Transaccion.Conexion);
                tQuery.Selected(new TField("A", "Empresa"));
				tQuery.Selected(new TField("A", "Empleado"));
				tQuery.Selected(new TField("A", "Numero"));
				tQuery.Selected(new TField("A", "PuestoAnterior"));
				tQuery.Selected(new TField("A", "PuestoActual"));
				tQuery.Selected(new TField("A", "Usuario_Modifica"));
				tQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));

                tQuery.From(new TFrom("RH_CambioPuestos", "A", true));

                if (pParam.Empresa > 0)
                    tQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                if (pParam.Empleado > 0)
                    tQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
				if (pParam.Id > 0)
					tQuery.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(pParam.Id));


                if (tQuery.Open())
                {
                    // When no rows match, MsgError is set to "No hay datos por mostrar" without
                    // logging, and ColsList keeps its earlier contents.
                    if (tQuery.RowCount > 0)
                    {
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
        /// Inserts every column from Cols, including Numero, so the caller must supply the whole
        /// key. No number is generated here.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool lResult = true;
                TInsert tInsert = new TInsert(_Transaccion.Conexion);
                tInsert.Table = "RH_CambioPuestos";

                tInsert.Into("Empresa", new TValue(Cols.Empresa));
				tInsert.Into("Empleado", new TValue(Cols.Empleado));
				tInsert.Into("Numero", new TValue(Cols.Numero));
				tInsert.Into("PuestoAnterior", new TValue(Cols.PuestoAnterior));
				tInsert.Into("PuestoActual", new TValue(Cols.PuestoActual));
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
        /// Rebuilds ColsList as a new list with one entry per row of _Data.Tables[0], in the order
        /// the query returned them. A list reference taken before the call still sees its old
        /// contents.
        /// </summary>
        void Record_Load_List()
        {
            ColsList = new List<TRegCambioPuestos>();
            foreach (DataRow Item in _Data.Tables[0].Rows)
            {
                TRegCambioPuestos Col = new TRegCambioPuestos();
                Col = Record_Col(Item);
                ColsList.Add(Col);
            }
        }

        /// <summary>
        /// Maps only the first row of _Data.Tables[0]. ListKey filters on the full key, so at most
        /// one row is expected there.
        /// </summary>
        void Record_Load()
        {

            Cols = new TRegCambioPuestos();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Field&lt;int&gt; and Field&lt;DateTime&gt; throw InvalidCastException on a database
        /// NULL, so every column read here except Usuario_Modifica must be non-null.
        /// Usuario_Modifica is read as a string and may come back null.
        /// </summary>
        TRegCambioPuestos Record_Col(DataRow pItem)
        {
            TRegCambioPuestos Col = new TRegCambioPuestos();
			Col.Empresa = pItem.Field<int>("Empresa");
			Col.Empleado = pItem.Field<int>("Empleado");
			Col.Numero = pItem.Field<int>("Numero");
			Col.PuestoAnterior = pItem.Field<int>("PuestoAnterior");
			Col.PuestoActual = pItem.Field<int>("PuestoActual");
			Col.Usuario_Modifica = pItem.Field<string>("Usuario_Modifica");
			Col.Usuario_Fecha_Actualiza = pItem.Field<DateTime>("Usuario_Fecha_Actualiza");
            return Col;
        }


        int Next_Identity()
        {
            try
            {

                int NextID = -1;
                TStoreProcedure sp = new TStoreProcedure(_Transaccion.Conexion);
                sp.ResultData = true;
                sp.SpName = "PL_ConsecutivoWeb";
                sp.Param(new TValue(999999));
                sp.Param(new TValue("AccionP"));

                if (sp.Execute())
                {
                    sp.Data.TableName = "Consecutivo";
                    _Data.Tables.Add(sp.Data);
                    NextID = sp.Data.Rows[0].Field<int>(0);
                }
                else
                {
                    MsgError = sp.MSG_Error;
                    NextID = -1;
                }

                return NextID;

            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Next_Identity");
                MsgError = ex.Message;
                return -1;
            }
        }

    }

}
