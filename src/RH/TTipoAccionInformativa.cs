/*
 * Reads and writes rows of the RH_TipoAccionInformativa table through the shared query builders,
 * keeping the last single row in Cols and the last list in ColsList. Callers set Cols.id before
 * ListKey, or fill Cols before Guardar, Modificar or Eliminar, while Listar takes its filters from
 * a ParamFilter. Each of the Boolean methods catches its own exceptions and returns false, leaving
 * the reason in MsgError and, on most paths, passing it to Metodos.Save_Msg with the method name.
 * Query results are placed in the inherited _Data set, and the private Record_* helpers turn its
 * first table into typed records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;

namespace WELVAVEX.RH
{
    public class TTipoAccionInformativa : TManagerTable
    {
        /// <summary>
        /// Single record: input for ListKey, Guardar, Modificar and Eliminar, and replaced by
        /// ListKey with the row it finds.
        /// </summary>
        public TRegTipoAccionInformativa Cols { get; set; }

        /// <summary>
        /// Filled by Listar and replaced with a new list on each successful call; a Listar that
        /// returns false leaves the previous list as it was.
        /// </summary>
        public List<TRegTipoAccionInformativa> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty Cols and ColsList so callers can set fields or read the list
        /// without a null check, and with MsgError cleared.
        /// </summary>
        public TTipoAccionInformativa(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegTipoAccionInformativa();
            ColsList = new List<TRegTipoAccionInformativa>();
            MsgError = "";
        }

        /// <summary>
        /// Loads the row whose id equals Cols.id into Cols; when the query fails or finds no row it
        /// returns false with MsgError set and Cols left unchanged.
        /// </summary>
        public Boolean ListKey()
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);
                Query.Selected(new TField("A", "id"));
                Query.Selected(new TField("A", "nombre"));
                Query.Selected(new TField("A", "fecha_Actualizacion"));

                Query.From(new TFrom("RH_TipoAccionInformativa", "A", true));
                Query.Where(new TField("A", "id"), OperadoresFiltros.Igual, new TValue(Cols.id));

                if (Query.Open() == true)
                {
                    if (Query.RowCount > 0)
                    {
                        // Clear runs before the table is added because Record_Load reads
                        // _Data.Tables[0]; an earlier table left in front would be read instead of
                        // this result.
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
        /// Lists rows matching the optional filters in pParam into ColsList, sorted by nombre
        /// ascending. With an Id of zero or less and a null or empty Nombre, no condition is added
        /// and the whole table is returned.
        /// </summary>
        public Boolean Listar(ParamFilter pParam)
        {
            try
            {
                TQuery Query = new TQuery(_Transaccion.Conexion);
                Query.Selected(new TField("A", "id"));
                Query.Selected(new TField("A", "nombre"));
                Query.Selected(new TField("A", "fecha_Actualizacion"));

                Query.From(new TFrom("RH_TipoAccionInformativa", "A", true));

                if (pParam.Id > 0)
                {
                    Query.Where(new TField("A", "id"), OperadoresFiltros.Igual, new TValue(pParam.Id));
                }

                // Null is tested before Length, so both a null and an empty Nombre skip this
                // filter.
                if (pParam.Nombre != null && pParam.Nombre.Length > 0)
                {
                    Query.Where(new TField("A", "nombre"),OperadoresFiltros.LIke ,new TConjunto(pParam.Nombre));
                }

                Query.OrdenBy("A", "nombre", TipoOrden.Ascendente);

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
                    // An empty result is reported in MsgError only; unlike the other false paths
                    // it is not passed to Save_Msg.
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
        /// Inserts a row from Cols.nombre and Cols.Usuario_Modifica, stamping both date columns
        /// with the database date through TGetDate. No id is written and Cols.id is not updated
        /// afterwards, so Cols does not learn the new row's key.
        /// </summary>
        public Boolean Guardar()
        {
            try
            {
                Boolean Result = true;
                TInsert Query = new TInsert(_Transaccion.Conexion);
                Query.Table = "RH_TipoAccionInformativa";

                
                Query.Into("nombre", new TValue(Cols.nombre));
                Query.Into("fecha_Actualizacion", new TGetDate());
                Query.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Query.Into("Usuario_Fecha_Actualiza", new TGetDate());
                
                    
    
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
        /// Rewrites nombre and Usuario_Modifica and refreshes both date columns on the row whose id
        /// equals Cols.id, so Cols.id must already hold the key, for example from ListKey.
        /// </summary>
        public Boolean Modificar()
        {
            try
            {
                Boolean Result = true;
                TUpdate Query = new TUpdate(_Transaccion.Conexion);
                Query.Table = "RH_TipoAccionInformativa";

                Query.SetValue("nombre", new TValue(Cols.nombre));
                Query.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Query.SetValue("fecha_Actualizacion", new TGetDate());
                Query.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                
                Query.Where(new TField("id"), OperadoresFiltros.Igual, new TValue(Cols.id));
                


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
        /// Deletes the row whose id equals Cols.id in two steps: an update first stamps
        /// Usuario_Modifica and the update date on it, then the delete runs. If that update fails
        /// the method returns at once and the delete is never attempted.
        /// </summary>
        public Boolean Eliminar()
        {
            try
            {
                Boolean Result = true;
                TUpdate Query = new TUpdate(_Transaccion.Conexion);
                Query.Table = "RH_TipoAccionInformativa";
                Query.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                Query.SetValue("Usuario_Fecha_Actualiza", new TGetDate());

                Query.Where(new TField("id"), OperadoresFiltros.Igual, new TValue(Cols.id));
                if (Query.Execute() == false)
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Modificar de eliminar");
                    MsgError = Query.MSG_Error;
                    Result = false;
                    return Result;
                }

                TDelete Query2 = new TDelete(_Transaccion.Conexion);
                Query2.Table = "RH_TipoAccionInformativa";
                Query2.Where(new TField("id"), OperadoresFiltros.Igual, new TValue(Cols.id));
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
        /// Rebuilds ColsList from scratch, one record per row of _Data.Tables[0], keeping row order
        /// and so the nombre ordering set by Listar.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegTipoAccionInformativa>();
            
            foreach (DataRow rw in _Data.Tables[0].Rows)
            {
                TRegTipoAccionInformativa Col = new TRegTipoAccionInformativa();
                Col = Record_Col(rw);
                ColsList.Add(Col);
            }
        }

        /// <summary>
        /// Takes only the first row; ListKey filters on id, so any further rows would be ignored.
        /// </summary>
        private void Record_Load()
        {
            
            Cols = new TRegTipoAccionInformativa();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Maps the three selected columns onto a new record; its other fields keep whatever a new
        /// record starts with. Field&lt;Int32&gt; and Field&lt;DateTime&gt; throw on a database
        /// null, and since callers run this inside their try blocks, such a row becomes a false
        /// result with the exception message in MsgError.
        /// </summary>
        private TRegTipoAccionInformativa Record_Col(DataRow pItem)
        {
            TRegTipoAccionInformativa Col = new TRegTipoAccionInformativa();
            Col.id = pItem.Field<Int32>("id");
            Col.nombre = pItem.Field<String>("nombre");
            Col.fecha_Actualizacion = pItem.Field<DateTime>("fecha_Actualizacion");
            return Col;
        }

    }
}
