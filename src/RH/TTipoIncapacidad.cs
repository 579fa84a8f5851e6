/*
 * Reads and writes rows of the RH_TipoIncapacidad table, with the same pattern of query builders,
 * the shared _Data set and MsgError reporting used for document types. Here a row is identified by
 * id alone, and each record carries a type code, a description, payment settings (TipoPago,
 * AcumCompleto, DiasPaga, PorcentajePaga) and a deduction calculation type. Cols is the input for
 * Guardar, Modificar, Eliminar and ListKey and is refilled by ListKey. Listar fills ColsList.
 * Failures return false and leave the message in MsgError, and in most paths it is also logged
 * through Metodos.Save_Msg.
 */
using System;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;
using System.Data;

namespace WELVAVEX.RH
{

    public class TTipoIncapacidad : TManagerTable
    {
        #region CREACION DE PROPIEDADES

        /// <summary>
        /// Cols holds the single record used by writes and key lookups. ColsList is replaced by
        /// each successful Listar.
        /// </summary>
        public TRegTipoIncapacidad Cols { get; set; }
        public System.Collections.Generic.List<TRegTipoIncapacidad> ColsList { get; set; }

        #endregion



        #region CONSTRUCTOR

        /// <summary>
        /// Starts with an empty record, an empty list and an empty MsgError, so all three can be
        /// read before any query runs.
        /// </summary>
        public TTipoIncapacidad(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegTipoIncapacidad();
            ColsList = new System.Collections.Generic.List<TRegTipoIncapacidad>();
            MsgError = "";
        }

        #endregion



        #region Modificar

        /// <summary>
        /// Rewrites all seven data columns plus the audit columns of the row whose id equals
        /// Cols.id. Whatever Cols holds for each field is written, so Cols should be fully filled
        /// first, for example by ListKey followed by edits.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool ok = true;

                TUpdate oModif = new TUpdate(_Transaccion.Conexion)
                {
                    Table = "RH_TipoIncapacidad"
                };

                oModif.SetValue(nameof(Cols.Tipo), new TValue(Cols.Tipo));
                oModif.SetValue(nameof(Cols.Descripcion), new TValue(Cols.Descripcion));
                oModif.SetValue(nameof(Cols.TipoPago), new TValue(Cols.TipoPago));
                oModif.SetValue(nameof(Cols.AcumCompleto),new TValue(Cols.AcumCompleto));
                oModif.SetValue(nameof(Cols.DiasPaga), new TValue(Cols.DiasPaga));
                oModif.SetValue(nameof(Cols.PorcentajePaga), new TValue(Cols.PorcentajePaga));
                oModif.SetValue(nameof(Cols.Tipo_CalculoDeduccion), new TValue(Cols.Tipo_CalculoDeduccion));

                oModif.SetValue(nameof(Cols.Usuario_Modifica), new TValue(Cols.Usuario_Modifica));
                oModif.SetValue(nameof(Cols.Usuario_Fecha_Actualiza), new TGetDate());

                // Only id identifies the row here; no Empresa condition is added, unlike the
                // document-type table.
                oModif.Where(new TField("id"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.id));

                if (!oModif.Execute())
                {
                    Metodos.Save_Msg(this,oModif.MSG_Error, "Modificar");
                    MsgError = oModif.MSG_Error;
                    ok = false;
                }

                return ok;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message,"Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        #endregion



        #region Eliminar

        /// <summary>
        /// Deletes the row whose id equals Cols.id. Returns true when Execute succeeds.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool ok = true;

                TDelete oDelete = new TDelete(_Transaccion.Conexion)
                {
                    Table = "RH_TipoIncapacidad"
                };

                oDelete.Where(new TField("id"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.id));

                if (!oDelete.Execute())
                {
                    Metodos.Save_Msg(this,oDelete.MSG_Error,"Eliminar");
                    MsgError = oDelete.MSG_Error;
                    ok = false;
                }

                return ok;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        #endregion



        #region Lista

        /// <summary>
        /// Loads the row with id equal to Cols.id into Cols. A query that succeeds but returns no
        /// rows is treated as a failure, and that message is both logged and stored.
        /// </summary>
        public bool ListKey()
        {
            try
            {

                TQuery qry = new TQuery(_Transaccion.Conexion);

                qry.Selected(new TField("A", "id"));
                qry.Selected(new TField("A", "Tipo"));
                qry.Selected(new TField("A", "Descripcion"));
                qry.Selected(new TField("A", "TipoPago"));
                qry.Selected(new TField("A", "AcumCompleto"));
                qry.Selected(new TField("A", "DiasPaga"));
                qry.Selected(new TField("A", "PorcentajePaga"));
                qry.Selected(new TField("A", "Tipo_CalculoDeduccion"));

                qry.From(new TFrom("RH_TipoIncapacidad", "A",true));
                qry.Where(new TField("A", "id"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.id));

                if (qry.Open())
                {
                    if (qry.RowCount > 0)
                    {
                        // _Data is reset only after a match is found. Record_Load reads
                        // _Data.Tables[0], so this table must be the first one present after
                        // Clear.
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(qry.Data);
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
                    Metodos.Save_Msg(this, qry.MSG_Error, "ListKey");
                    MsgError = qry.MSG_Error;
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

        #endregion



        #region Guardar

        /// <summary>
        /// Inserts a new row whose id is computed here. Cols.id is ignored and is not updated with
        /// the new value.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool ok = true;

                TInsert oMaster = new TInsert(_Transaccion.Conexion)
                {
                    Table = "RH_TipoIncapacidad"
                };

                // The two-argument GetNext_Identity receives the table and column names. A return
                // value of -1 aborts the method before any insert.
                int id = GetNext_Identity("RH_TipoIncapacidad", nameof(Cols.id));
                if (id == -1) return false;
                // The insert writes only these eight columns. Unlike Modificar, it sets no
                // Usuario_Modifica or Usuario_Fecha_Actualiza.
                oMaster.Into(nameof(Cols.id), new TValue(id));
                oMaster.Into(nameof(Cols.Tipo), new TValue(Cols.Tipo));
                oMaster.Into(nameof(Cols.Descripcion), new TValue(Cols.Descripcion));                
                oMaster.Into(nameof(Cols.TipoPago), new TValue(Cols.TipoPago));
                oMaster.Into(nameof(Cols.AcumCompleto), new TValue(Cols.AcumCompleto));
                oMaster.Into(nameof(Cols.DiasPaga), new TValue(Cols.DiasPaga));
                oMaster.Into(nameof(Cols.PorcentajePaga), new TValue(Cols.PorcentajePaga));
                oMaster.Into(nameof(Cols.Tipo_CalculoDeduccion), new TValue(Cols.Tipo_CalculoDeduccion));

                if (!oMaster.Execute())
                {
                    Metodos.Save_Msg(this, oMaster.MSG_Error, "Guardar");
                    MsgError = oMaster.MSG_Error;
                    ok = false;
                }

                return ok;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        #endregion



        #region Listar Tipo de Incapacidad

        /// <summary>
        /// Lists records with optional filters, ordered by Descripcion in ascending order. An empty
        /// filter returns every row.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {

            try

            {

                TQuery qry = new TQuery(_Transaccion.Conexion);

                qry.Selected(new TField("A", "id"));
                qry.Selected(new TField("A", "Tipo"));
                qry.Selected(new TField("A", "Descripcion"));                
                qry.Selected(new TField("A", "TipoPago"));
                qry.Selected(new TField("A", "AcumCompleto"));
                qry.Selected(new TField("A", "DiasPaga"));
                qry.Selected(new TField("A", "PorcentajePaga"));
                qry.Selected(new TField("A", "Tipo_CalculoDeduccion"));


                qry.From(new TFrom("RH_TipoIncapacidad", "A",true));


                // An Id of zero or less adds no condition. Neither does a null or empty Tipo or
                // Descripcion.
                if (pParam.Id > 0)
                {
                    qry.Where(new TField("A", "id"), OperadoresFiltros.gvOP_Igual, new TValue(pParam.Id));
                }

                if (pParam.Tipo != null && pParam.Tipo.Length > 0)
                {
                    // Tipo is matched exactly with equality, not with Like.
                    qry.Where(new TField("A", "Tipo"), OperadoresFiltros.gvOP_Igual, new TValue(pParam.Tipo));
                }

                if (pParam.Descripcion != null && pParam.Descripcion.Length > 0)
                {
                    // Here the Like pattern is wrapped in TConjunto, whereas the document-type
                    // Listar passes its Descripcion in a TValue.
                    qry.Where(new TField("A", "Descripcion"), OperadoresFiltros.gvOP_Like, new TConjunto(pParam.Descripcion));
                }
               
                qry.OrdenBy("A", "Descripcion", TipoOrden.Ascending);

                if (qry.Open())
                {
                    if (qry.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(qry.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // An empty result sets MsgError without calling Save_Msg. ColsList keeps
                        // its previous contents.
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, qry.MSG_Error, "Listar");
                    MsgError = qry.MSG_Error;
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
        /// Builds a fresh ColsList with one record for each row of _Data.Tables[0], keeping the
        /// query's Descripcion order.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new System.Collections.Generic.List<TRegTipoIncapacidad>();
            foreach (DataRow pItem in _Data.Tables[0].Rows)
            {
                TRegTipoIncapacidad item = new TRegTipoIncapacidad();
                item = Record_Col(pItem);
                ColsList.Add(item);

            }
        }
        /// <summary>
        /// Maps only the first row of the result. Any further rows with the same id are ignored.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegTipoIncapacidad();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Columns are read by name, so the select order doesn't matter. id, AcumCompleto, DiasPaga
        /// and PorcentajePaga are unboxed as non-nullable int, bool, int and decimal. A DBNull or a
        /// different stored type in any of them throws InvalidCastException, which the calling
        /// ListKey or Listar catches and reports as a failure. The three string columns accept
        /// null.
        /// </summary>
        private TRegTipoIncapacidad Record_Col(DataRow pItem)
        {
            TRegTipoIncapacidad Col = new TRegTipoIncapacidad();
            Col.id = pItem.Field<int>("id");
            Col.Descripcion = pItem.Field<string>("Descripcion");
            Col.Tipo = pItem.Field<string>("Tipo");
            Col.TipoPago = pItem.Field<string>("TipoPago");
            Col.AcumCompleto = pItem.Field<bool>("AcumCompleto");
            Col.DiasPaga = pItem.Field<int>("DiasPaga");
            Col.PorcentajePaga = pItem.Field<decimal>("PorcentajePaga");
            Col.Tipo_CalculoDeduccion = pItem.Field<string>("Tipo_CalculoDeduccion");
            return Col;
        }

        #endregion

    }
}
