/*
 * Manages rows keyed by the pair id and Empresa, so every read, update and delete filters on both
 * values. Callers fill at least id and Empresa in Cols before ListKey, Modificar or Eliminar;
 * Guardar needs only Empresa and computes the id itself through GetNext_Identity, which numbers
 * ids separately for each Empresa. Listar always filters by pParam.Empresa and writes its results
 * to ColsList, while ListKey replaces Cols. The Boolean methods report failure by returning false
 * with the reason in MsgError, and Record_Col substitutes defaults for columns a query did not
 * select.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;

namespace WELVAVEX.RH
{
    public class TTipoCxC : TManagerTable
    {

        /// <summary>
        /// Single record: input for ListKey, Modificar, Eliminar and Guardar, and replaced by
        /// ListKey with the row it finds.
        /// </summary>
        public TRegTipoCxC Cols { get; set; }

        /// <summary>
        /// Filled by Listar; a Listar that returns false leaves the previous list in place.
        /// </summary>
        public List<TRegTipoCxC> ColsList { get; set; }

        public TTipoCxC(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegTipoCxC();
            ColsList = new List<TRegTipoCxC>();
            MsgError = "";
        }

        /// <summary>
        /// Updates Nombre, CtaContable, all five Centro_Costo columns and Usuario_Modifica on the
        /// row matching both Cols.id and Cols.Empresa, stamping Usuario_Fecha_Actualiza with
        /// TGetDate. Every one of these columns is written, so Cols should be loaded first, for
        /// example by ListKey, or fields left unset overwrite the stored values.
        /// </summary>
        public Boolean Modificar()
        {
            try
            {
                Boolean Result = true;
                TUpdate Query = new TUpdate(_Transaccion.Conexion);
                Query.Table = "RH_TipoCXC";
                Query.SetValue("Nombre", new TValue(Cols.Nombre));
                Query.SetValue("CtaContable", new TValue(Cols.CtaContable));
                Query.SetValue("Centro_Costo", new TValue(Cols.Centro_Costo));
                Query.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Query.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                Query.SetValue("Centro_Costo2", new TValue(Cols.Centro_Costo2));
                Query.SetValue("Centro_Costo3", new TValue(Cols.Centro_Costo3));
                Query.SetValue("Centro_Costo4", new TValue(Cols.Centro_Costo4));
                Query.SetValue("Centro_Costo5", new TValue(Cols.Centro_Costo5));

                // Both conditions are needed because GetNext_Identity numbers ids per Empresa, so
                // the same id can exist under several Empresa values.
                Query.Where(new TField("id"), OperadoresFiltros.Igual, new TValue(Cols.id));
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));


                if (Query.Execute() == false)
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Modificar");
                    MsgError = Query.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes the row matching Cols.id and Cols.Empresa, first stamping Usuario_Modifica and
        /// the update date on it; when that update fails it returns false before the delete is
        /// attempted.
        /// </summary>
        public Boolean Eliminar()
        {
            try
            {
                Boolean Result = true;
                TUpdate Query = new TUpdate(_Transaccion.Conexion);
                Query.Table = "RH_TipoCXC";
                Query.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Query.SetValue("Usuario_Fecha_Actualiza", new TGetDate());

                Query.Where(new TField("id"), OperadoresFiltros.Igual, new TValue(Cols.id));
                Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                if (Query.Execute() == false)
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Modificar del eliminar");
                    MsgError = Query.MSG_Error;
                    Result = false;
                    return Result;
                }

                TDelete Query2 = new TDelete(_Transaccion.Conexion);
                Query2.Table = "RH_TipoCxc";
                Query2.Where(new TField("id"), OperadoresFiltros.Igual, new TValue(Cols.id));
                Query2.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                if (Query2.Execute() == false)
                {
                    Metodos.Save_Msg(this, Query2.MSG_Error, "Eliminar");
                    MsgError = Query2.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads the row matching Cols.id and Cols.Empresa into Cols. Usuario_Modifica and
        /// Usuario_Fecha_Actualiza are not selected, so the loaded Cols carries an empty
        /// Usuario_Modifica and DateTime.Now from Record_Col instead of the stored values.
        /// </summary>
        public Boolean ListKey()
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "id"));
                Query.Selected(new TField("A", "Nombre"));
                Query.Selected(new TField("A", "CtaContable"));
                Query.Selected(new TField("A", "Centro_Costo"));
                Query.Selected(new TField("A", "Centro_Costo2"));
                Query.Selected(new TField("A", "Centro_Costo3"));
                Query.Selected(new TField("A", "Centro_Costo4"));
                Query.Selected(new TField("A", "Centro_Costo5"));

                Query.From(new TFrom("RH_TipoCXC", "A", true));
                Query.Where(new TField("A", "id"), OperadoresFiltros.Igual, new TValue(Cols.id));
                Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));

                if (Query.Open() == true)
                {
                    if (Query.RowCount > 0)
                    {
                        // Clear precedes the add because Record_Load reads _Data.Tables[0].
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(Query.Data);
                        Record_Load();
                        return true;
                    }
                    Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                    MsgError = "No se encontró el registro";
                    return false;
                }
                Metodos.Save_Msg(this, Query.MSG_Error, "ListKey");
                MsgError = Query.MSG_Error;
                return false;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ListKey");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Inserts a new row for Cols.Empresa with an id from GetNext_Identity. For example, if
        /// that Empresa already has ids 1, 2 and 5 the new row gets 6, and an Empresa with no rows
        /// gets 1. Usuario_Modifica is inserted as an empty string whatever Cols holds, and Cols.id
        /// is not updated with the id used.
        /// </summary>
        public Boolean Guardar()
        {
            try
            {
                Boolean Result = true;
                TInsert Query = new TInsert(_Transaccion.Conexion);
                Query.Table = "RH_TipoCxc";

                
                    // A result of -1 means the MAX query failed; GetNext_Identity has already set
                    // MsgError and logged it, so this returns false without inserting.
                    int id = this.GetNext_Identity(Cols.Empresa);
                    if (id == -1) return false;
                    Query.Into("id", new TValue(id));                
                

                Query.Into("Empresa", new TValue(Cols.Empresa));
                Query.Into("Nombre", new TValue(Cols.Nombre));
                Query.Into("CtaContable", new TValue(Cols.CtaContable));
                Query.Into("Centro_Costo", new TValue(Cols.Centro_Costo));
                Query.Into("Usuario_Modifica", new TValue(""));
                Query.Into("Usuario_Fecha_Actualiza", new TGetDate());
                Query.Into("Centro_Costo2", new TValue(Cols.Centro_Costo2));
                Query.Into("Centro_Costo3", new TValue(Cols.Centro_Costo3));
                Query.Into("Centro_Costo4", new TValue(Cols.Centro_Costo4));
                Query.Into("Centro_Costo5", new TValue(Cols.Centro_Costo5));


                if (Query.Execute() == false)
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Guardar");
                    MsgError = Query.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists rows of pParam.Empresa, optionally narrowed by Nombre, CtaContable and
        /// Centro_Costo, ordered by Nombre ascending. CtaContable and Centro_Costo filter only when
        /// above zero; Centro_Costo2 to Centro_Costo5 are returned but cannot be filtered.
        /// </summary>
        public Boolean Listar(ParamFilter pParam)
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);
                Query.Selected(new TField("A", "id"));
                Query.Selected(new TField("A", "Empresa"));
                Query.Selected(new TField("A", "Nombre"));
                Query.Selected(new TField("A", "CtaContable"));
                Query.Selected(new TField("A", "Centro_Costo"));
                Query.Selected(new TField("A", "Centro_Costo2"));
                Query.Selected(new TField("A", "Centro_Costo3"));
                Query.Selected(new TField("A", "Centro_Costo4"));
                Query.Selected(new TField("A", "Centro_Costo5"));

                Query.From(new TFrom("RH_TipoCxc", "A", true));

                // Added unconditionally, so an Empresa of zero is searched for as the value zero
                // and does not mean every Empresa.
                Query.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));

                if (pParam.Nombre != null && pParam.Nombre.Length > 0)
                {
                    Query.Where(new TField("A", "Nombre"), OperadoresFiltros.LIke, new TConjunto(pParam.Nombre));
                }

                if (pParam.CtaContable > 0)
                {
                    Query.Where(new TField("A", "CtaContable"), OperadoresFiltros.Igual, new TValue(pParam.CtaContable));
                }

                if (pParam.Centro_Costo > 0)
                {
                    Query.Where(new TField("A", "Centro_Costo"), OperadoresFiltros.Igual, new TValue(pParam.Centro_Costo));
                }

                Query.OrdenBy("A", "Nombre", TipoOrden.Ascendente);

                if (Query.Open() == true)
                {
                    if (Query.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(Query.Data);
                        Record_Load_List();
                        return true;
                    }
                    // An empty result is reported in MsgError only, without Save_Msg.
                    MsgError = "No hay datos por mostrar";
                    return false;
                }
                Metodos.Save_Msg(this, Query.MSG_Error, "Listar");
                MsgError = Query.MSG_Error;
                return false;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Listar");
                MsgError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Rebuilds ColsList from scratch, one record per result row, keeping the Nombre order of
        /// the query.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegTipoCxC>();
            
            foreach (DataRow rw in _Data.Tables[0].Rows)
            {
                TRegTipoCxC Col = new TRegTipoCxC();
                Col = Record_Col(rw);
                ColsList.Add(Col);
            }
        }

        /// <summary>
        /// Uses only the first row of the result loaded by ListKey.
        /// </summary>
        private void Record_Load()
        {
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Reads each column only when the result contains it, so one mapper serves queries with
        /// different select lists; absent columns become 0, an empty string, or DateTime.Now for
        /// Usuario_Fecha_Actualiza. A column that is present but holds a database null still makes
        /// Field&lt;Int32&gt; or Field&lt;DateTime&gt; throw, while Field&lt;String&gt; returns
        /// null.
        /// </summary>
        private TRegTipoCxC Record_Col(DataRow pItem)
        {
            TRegTipoCxC Col = new TRegTipoCxC();
            Col.id = pItem.Table.Columns.Contains("id") ? pItem.Field<Int32>("id") : 0;
            Col.Empresa = pItem.Table.Columns.Contains("Empresa") ? pItem.Field<Int32>("Empresa") : 0;
            Col.Nombre = pItem.Table.Columns.Contains("Nombre") ? pItem.Field<String>("Nombre") : "";
            Col.CtaContable = pItem.Table.Columns.Contains("CtaContable") ? pItem.Field<Int32>("CtaContable") : 0;
            Col.Centro_Costo = pItem.Table.Columns.Contains("Centro_Costo") ? pItem.Field<Int32>("Centro_Costo") : 0;
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<String>("Usuario_Modifica") : "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : DateTime.Now;
            Col.Centro_Costo2 = pItem.Table.Columns.Contains("Centro_Costo2") ? pItem.Field<Int32>("Centro_Costo2") : 0;
            Col.Centro_Costo3 = pItem.Table.Columns.Contains("Centro_Costo3") ? pItem.Field<Int32>("Centro_Costo3") : 0;
            Col.Centro_Costo4 = pItem.Table.Columns.Contains("Centro_Costo4") ? pItem.Field<Int32>("Centro_Costo4") : 0;
            Col.Centro_Costo5 = pItem.Table.Columns.Contains("Centro_Costo5") ? pItem.Field<Int32>("Centro_Costo5") : 0;
            return Col;
        }

        /// <summary>
        /// Returns the highest id among rows with the given Empresa plus one, 1 when that Empresa
        /// has no rows, and -1 when the query fails, in which case MsgError is set. It has no try
        /// block of its own, so its exceptions reach the caller; inside Guardar they are caught
        /// there.
        /// </summary>
        public int GetNext_Identity(int Empresa)
        {
            int cont = -1;
            TQuery Que = new TQuery(_Transaccion.Conexion);
            Que.Selected(new TMax(new TField("A", "id"), "Maximo"));
            Que.From(new TFrom("RH_TipoCxc", "A", true));
            Que.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));


            if (Que.Open() == true)
            {
                // MAX over no matching rows still yields one row holding null, which is why
                // Rows[0] exists here and the null check yields 1.
                if (Que.Data.Rows[0].IsNull("Maximo"))
                {
                    cont = 1;
                }
                else
                {
                    cont = Que.Data.Rows[0].Field<Int32>("Maximo");
                    cont++;
                }
            }
            else
            {
                Metodos.Save_Msg(this, Que.MSG_Error, "List");
                this.MsgError = Que.MSG_Error;
            }
            return cont;
        }

    }
}
