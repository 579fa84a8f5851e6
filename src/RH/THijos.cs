/*
 * Manages an employee's children in the RH_Hijos table, keyed by Empresa, Empleado and a
 * per-employee line number Linea. Guardar gets the next Linea from GetNext_Identity before
 * inserting. Eliminar, ListKey and Listar filter on the same key columns taken from Cols or a
 * ParamFilter. Results load into Cols or ColsList, and failures return false (or -1) with the
 * reason in MsgError.
 */
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace WELVAVEX.RH
{
    /// <summary>
    /// Cols is both the input key and the ListKey output; ColsList holds the result of Listar.
    /// </summary>
    public class THijos : TManagerTable
    {
        public TRegHijos Cols { get; set; }
        public List<TRegHijos> ColsList { get; set; }

        public THijos(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegHijos();
            ColsList = new List<TRegHijos>();
            MsgError = "";
        }

        /// <summary>
        /// Deletes children of the employee in Cols. When Cols.Linea is -1 or lower, no line filter
        /// is added and every child row for that Empresa and Empleado is deleted.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                Boolean _Result = true;
                TDelete _SQL = new TDelete(_Transaccion.Conexion);
                _SQL.Table = "RH_Hijos";
                
                _SQL.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _SQL.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                
                // For example, Linea = 3 deletes one row, while Linea = -1 deletes the whole set
                // for the employee.
                if (Cols.Linea > -1)
                {
                    _SQL.Where(new TField("Linea"), OperadoresFiltros.Igual, new TValue(Cols.Linea));
                }

                if (!_SQL.Execute())
                {
                    Metodos.Save_Msg(this, _SQL.MSG_Error, "Eliminar");
                    MsgError = _SQL.MSG_Error;
                    _Result = false;
                }
                return _Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Loads the one child row matching Empresa, Empleado and Linea from Cols and replaces Cols
        /// with it. A missing row is logged and reported in MsgError.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery _SQL = new TQuery(_Transaccion.Conexion);

                _SQL.Selected(new TField("A", "Empresa"));
                _SQL.Selected(new TField("A", "Empleado"));
                _SQL.Selected(new TField("A", "Linea"));
                _SQL.Selected(new TField("A", "Nombre"));
                _SQL.Selected(new TField("A", "Fec_Nacimiento"));
                _SQL.Selected(new TField("A", "Usuario"));

                _SQL.From(new TFrom("RH_Hijos", "A", true));

                _SQL.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _SQL.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _SQL.Where(new TField("A", "Linea"), OperadoresFiltros.Igual, new TValue(Cols.Linea));
                

                if (_SQL.Open())
                {
                    if (_SQL.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_SQL.Data);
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
                    Metodos.Save_Msg(this, _SQL.MSG_Error, "ListKey");
                    MsgError = _SQL.MSG_Error;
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
        /// Inserts a child from Cols with a Linea computed here; Cols.Linea is ignored and is not
        /// updated with the value used.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                Boolean _Result = true;
                TInsert _SQL = new TInsert(_Transaccion.Conexion);
                _SQL.Table = "RH_Hijos";

                _SQL.Into("Empresa", new TValue(Cols.Empresa));
                _SQL.Into("Empleado", new TValue(Cols.Empleado));
                int Linea = GetNext_Identity(Cols.Empresa, Cols.Empleado);
                // A failed lookup aborts the insert; GetNext_Identity has already set MsgError.
                if (Linea == -1) return false;
                _SQL.Into("Linea", new TValue(Linea));

                _SQL.Into("Nombre", new TValue(Cols.Nombre));
                _SQL.Into("Fec_Nacimiento", new TValue(Cols.Fec_Nacimiento));
                _SQL.Into("Usuario", new TValue(Cols.Usuario));
                _SQL.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The update date is taken from TGetDate, not from Cols.
                _SQL.Into("Usuario_Fecha_Actualiza", new TGetDate());
                
                if (!_SQL.Execute())
                {
                    Metodos.Save_Msg(this, _SQL.MSG_Error, "Guardar");
                    MsgError = _SQL.MSG_Error;
                    _Result = false;
                }
                return _Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists all children of one employee ordered by name. Empleado is always filtered, even
        /// when zero, so that ParamFilter field must be set.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery _SQL = new TQuery(_Transaccion.Conexion);

                _SQL.Selected(new TField("A", "Empresa"));
                _SQL.Selected(new TField("A", "Empleado"));
                _SQL.Selected(new TField("A", "Linea"));
                _SQL.Selected(new TField("A", "Nombre"));
                _SQL.Selected(new TField("A", "Fec_Nacimiento"));
                _SQL.Selected(new TField("A", "Usuario"));

                _SQL.From(new TFrom("RH_Hijos", "A", true));

                _SQL.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                _SQL.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                

                _SQL.OrdenBy("A", "Nombre", TipoOrden.Asc);

                if (_SQL.Open())
                {
                    if (_SQL.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_SQL.Data);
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
                    Metodos.Save_Msg(this, _SQL.MSG_Error, "Listar");
                    MsgError = _SQL.MSG_Error;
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
        /// Rebuilds ColsList from every row of the loaded table in query order.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegHijos>();
            foreach (DataRow item in _Data.Tables[0].Rows)
            {
                TRegHijos Col = new TRegHijos();
                Col = Record_Col(item);
                ColsList.Add(Col);
            }
        }
        private void Record_Load()
        {
            Cols = new TRegHijos();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }
        /// <summary>
        /// Maps a row by column name. Usuario_Modifica is not selected by the queries, so it stays
        /// at its default in the result.
        /// </summary>
        private TRegHijos Record_Col(DataRow pItem)
        {
            TRegHijos Col = new TRegHijos();

            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Linea = pItem.Field<int>("Linea");
            Col.Nombre = pItem.Field<string>("Nombre");
            Col.Usuario = pItem.Field<string>("Usuario");
            Col.Fec_Nacimiento = pItem.Field<DateTime>("Fec_Nacimiento");

            return Col;

        }
        

        public int GetNext_Identity(int Empresa, int Empleado)
        {
            int Result = -1;

            TQuery _SQL = new TQuery(_Transaccion.Conexion);

            // An aggregate with no GROUP BY returns exactly one row even when no rows match, so
            // Rows[0] exists whenever Open succeeds.
            _SQL.Selected(new TMax(new TField("A", "Linea"), "Maximo"));

            _SQL.From(new TFrom("RH_Hijos", "A", true));
            _SQL.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
            _SQL.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Empleado));

            if (_SQL.Open())
            {
                if (_SQL.Data.Rows[0].IsNull("Maximo"))
                {
                    Result = 1;
                }
                else
                {
                    Result = _SQL.Data.Rows[0].Field<int>("Maximo");
                    Result++;
                }

            }
            else
            {
                Metodos.Save_Msg(this, _SQL.MSG_Error, "List");
                MsgError = _SQL.MSG_Error;
            }
            return Result;
        }

    }
}
