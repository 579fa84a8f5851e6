/*
 * Reads and writes rows of the RH_Tipo_Documentos table through the query builders TQuery,
 * TInsert, TUpdate and TDelete, all bound to the connection of the inherited _Transaccion. A row
 * is identified by the pair Id and Empresa. Callers fill Cols with those keys and the values, then
 * call Guardar, Modificar, Eliminar or ListKey, while Listar fills ColsList from a filter. Every
 * public operation reports failure by returning false and leaving the text in MsgError rather than
 * throwing. Fetched rows are first placed in _Data and then mapped to records by Record_Col.
 */
using System;
using System.Data;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;

namespace WELVAVEX.RH
{
    public class TTipoDocumentos : TManagerTable
    {


        #region CREACION DE PROPIEDADES

        /// <summary>
        /// Cols is both the input for writes and key lookups and the output of ListKey. ColsList
        /// holds only Listar's results.
        /// </summary>
        public TRegTipoDocumentos Cols { get; set; }
        public System.Collections.Generic.List<TRegTipoDocumentos> ColsList { get; set; }

        #endregion



        #region CONSTRUCTOR

        /// <summary>
        /// Starts with an empty record, an empty list and an empty MsgError, so callers can read
        /// all three before any operation has run.
        /// </summary>
        public TTipoDocumentos(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegTipoDocumentos();
            ColsList = new System.Collections.Generic.List<TRegTipoDocumentos>();
            MsgError = "";
        }

        #endregion



        #region Modificar

        /// <summary>
        /// Updates Descripcion and the audit columns of the row that matches both Cols.Id and
        /// Cols.Empresa. Id and Empresa themselves are never changed here. Returns true when
        /// Execute succeeds.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool ok = true;

                TUpdate oModif = new TUpdate(_Transaccion.Conexion)
                {
                    Table = "RH_Tipo_Documentos"
                };
                oModif.SetValue(nameof(Cols.Descripcion), new TValue(Cols.Descripcion));

                oModif.SetValue(nameof(Cols.Usuario_Modifica), new TValue(Cols.Usuario_Modifica));
                // The timestamp is given as a TGetDate, not taken from Cols, so
                // Cols.Usuario_Fecha_Actualiza is not read by this method.
                oModif.SetValue(nameof(Cols.Usuario_Fecha_Actualiza), new TGetDate());

                // Both conditions are needed because GetNext_Identity numbers Id separately for
                // each Empresa, so Id alone can match rows of several companies.
                oModif.Where(new TField("Id"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.Id));
                oModif.Where(new TField("Empresa"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.Empresa));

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
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        #endregion



        #region Eliminar

        /// <summary>
        /// Deletes by the same Id and Empresa pair, so Cols must hold both before the call.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool ok = true;

                TDelete oDelete = new TDelete(_Transaccion.Conexion)
                {
                    Table = "RH_Tipo_Documentos"
                };

                oDelete.Where(new TField("Id"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.Id));
                oDelete.Where(new TField("Empresa"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.Empresa));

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
        /// Loads one row by Id and Empresa into Cols. A query that succeeds but returns no rows
        /// counts as a failure, and that message is both logged and stored in MsgError.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery qry = new TQuery(_Transaccion.Conexion);

                qry.Selected(new TField("A", "Id"));
                qry.Selected(new TField("A", "Empresa"));
                qry.Selected(new TField("A", "Descripcion"));



                qry.From(new TFrom("RH_Tipo_Documentos", "A",true));
                qry.Where(new TField("A", "Id"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.Id));
                qry.Where(new TField("A", "Empresa"), OperadoresFiltros.gvOP_Igual, new TValue(Cols.Empresa));

                if (qry.Open())
                {
                    if (qry.RowCount > 0)
                    {
                        // _Data is reset and refilled only after a row is found. Record_Load reads
                        // _Data.Tables[0], so it sees this query's rows only if that table is the
                        // first one in _Data after Clear.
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
                    Metodos.Save_Msg(this,qry.MSG_Error, "ListKey");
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
        /// Inserts a new row whose Id is computed here and not taken from Cols.Id. The computed
        /// value is not written back to Cols.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool ok = true;

                TInsert oMaster = new TInsert(_Transaccion.Conexion)
                {
                    Table = "RH_Tipo_Documentos"
                };

                oMaster.Into(nameof(Cols.Empresa), new TValue(Cols.Empresa));
                // For example, if company 3 already has Ids 1, 2 and 5, GetNext_Identity(3)
                // returns 6. A value of -1 means the MAX query failed; GetNext_Identity has then
                // already set MsgError, and no insert is attempted.
                short Id = GetNext_Identity(Cols.Empresa);
                if (Id == -1) return false;
                oMaster.Into(nameof(Cols.Id), new TValue(Id));
                oMaster.Into(nameof(Cols.Descripcion), new TValue(Cols.Descripcion));

                oMaster.Into(nameof(Cols.Usuario_Modifica), new TValue(Cols.Usuario_Modifica));
                oMaster.Into(nameof(Cols.Usuario_Fecha_Actualiza), new TGetDate());

                if (!oMaster.Execute())
                {
                    Metodos.Save_Msg(this,oMaster.MSG_Error, "Guardar");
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



        #region Listar Tipo de Documentos

        /// <summary>
        /// Each filter is optional. A null or empty Descripcion adds no condition, and neither does
        /// an Empresa of zero or less. So an empty filter lists every row, sorted by Descripcion in
        /// ascending order.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {

            try

            {

                TQuery qry = new TQuery(_Transaccion.Conexion);

                qry.Selected(new TField("A", "Id"));

                qry.Selected(new TField("A", "Empresa"));

                qry.Selected(new TField("A", "Descripcion"));


                qry.From(new TFrom("RH_Tipo_Documentos", "A", true));


                if (pParam.Descripcion != null && pParam.Descripcion.Length > 0)
                {
                    qry.Where(new TField("A", "Descripcion"), OperadoresFiltros.gvOP_Like, new TValue(pParam.Descripcion));
                }


                if (pParam.Empresa > 0)
                {
                    qry.Where(new TField("A", "Empresa"), OperadoresFiltros.gvOP_Igual, new TValue(pParam.Empresa));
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
                        // An empty result sets MsgError but, unlike ListKey, is not logged through
                        // Save_Msg. ColsList keeps whatever it held before.
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this,qry.MSG_Error, "Listar");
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
        /// Replaces ColsList with a new list that holds one record for each row of the first table
        /// in _Data, in the same Descripcion order the query returned.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new System.Collections.Generic.List<TRegTipoDocumentos>();
            foreach (DataRow pItem in _Data.Tables[0].Rows)
            {
                TRegTipoDocumentos item = new TRegTipoDocumentos();
                item = Record_Col(pItem);
                ColsList.Add(item);

            }
        }
        /// <summary>
        /// Only the first row is mapped. With ListKey's Id and Empresa filter, that row is the
        /// match being looked up.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegTipoDocumentos();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Field&lt;T&gt; unboxes the column value. Id must therefore arrive as Int16 and Empresa
        /// as Int32, and neither may be DBNull, or an InvalidCastException is raised and caught by
        /// the calling ListKey or Listar. Descripcion may be null.
        /// </summary>
        private TRegTipoDocumentos Record_Col(DataRow pItem)
        {
            TRegTipoDocumentos Col = new TRegTipoDocumentos();
            Col.Id = pItem.Field<short>("Id");
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Descripcion = pItem.Field<string>("Descripcion");
            return Col;
        }



        #endregion



        #region FUNCIONES AUXILIARES

        /// <summary>
        /// Computes MAX(Id) + 1 among the rows of one Empresa, so numbering is kept per company. It
        /// returns -1 only when the query fails to open.
        /// </summary>
        public short GetNext_Identity(int Empresa)
        {
            short Result = -1;
            // There is no try block here. An exception from the query propagates to the caller,
            // and Guardar's catch handles it when called from there.
            TQuery qry = new TQuery(_Transaccion.Conexion);

            qry.Selected(new TMax(new TField("A", "Id"), "Maximo"));
            qry.From(new TFrom("RH_Tipo_Documentos", "A",true));
            qry.Where(new TField("A", "Empresa"), OperadoresFiltros.gvOP_Igual, new TValue(Empresa));

            if (qry.Open())
            {
                // MAX over no rows yields NULL, so the first row of a company gets Id 1. Otherwise
                // the maximum is incremented: a maximum of 12 gives 13.
                if (qry.Data.Rows[0].IsNull("Maximo"))
                {
                    Result = 1;
                }
                else
                {
                    Result = qry.Data.Rows[0].Field<short>("Maximo");
                    Result++;
                }
            }
            else
            {
                Metodos.Save_Msg(this, qry.MSG_Error, "List");
                MsgError = qry.MSG_Error;
            }

            return Result;
        }

        #endregion

    }
}
