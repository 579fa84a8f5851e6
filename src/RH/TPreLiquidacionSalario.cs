/*
 * Reads and writes rows of RH_PRELiquidacionSalario, where a company and employee can hold several
 * amounts told apart by IngresoDeduccion and Tipo, with Monto as the only value column. It follows
 * the same flow as TPreLiquidacionSalDevengados. Cols carries the key and values for Guardar,
 * Modificar, Eliminar and ListKey, and Listar reads its filters from a ParamFilter. Results go
 * from the inherited _Data through Record_Col into Cols or ColsList. Every public method returns
 * false on failure and leaves the reason in MsgError.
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
    /// The key fields are Empresa, Empleado, IngresoDeduccion and Tipo. Tipo is a string, so its
    /// "not set" checks differ from the numeric ones.
    /// </summary>
    public class TPreLiquidacionSalario : TManagerTable
    {
        #region Propiedades

        /// <summary>
        /// Works as both input and output: its key and Monto feed the write statements and ListKey,
        /// and a successful ListKey replaces it with the row it read.
        /// </summary>
        public TRegPreLiquidacionSalario Cols { get; set; }

        /// <summary>
        /// Variable para almacenar todos los datos en una lista
        /// </summary>
        public List<TRegPreLiquidacionSalario> ColsList { get; set; }

        #endregion Propiedades

        #region Constructor

        /// <summary>
        /// Starts with an empty record, an empty list and no error message, so Cols can be filled
        /// before the first call and ColsList is not null before any read.
        /// </summary>
        public TPreLiquidacionSalario(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegPreLiquidacionSalario();
            ColsList = new List<TRegPreLiquidacionSalario>();
            MsgError = "";
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Modifica un registro en la BD
        /// </summary>
        /// <returns>Retorna true si la modificación es exitosa o False si la modificación es fallida</returns>
        public bool Modificar()
        {
            try
            {
                bool _Respuesta = true;
                TUpdate _Query = new TUpdate(_Transaccion.Conexion)
                {
                    Table = "RH_PRELiquidacionSalario"
                };

                // Monto is the only column updated. All four key fields are always in the WHERE
                // clause, so Cols needs the complete key, Tipo included.
                _Query.SetValue("Monto", new TValue(Cols.Monto));
                _Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _Query.Where(new TField("IngresoDeduccion"), OperadoresFiltros.Igual, new TValue(Cols.IngresoDeduccion));
                _Query.Where(new TField("Tipo"), OperadoresFiltros.Igual, new TValue(Cols.Tipo));
                // A false Execute is logged through Save_Msg and copied to MsgError. Exceptions
                // follow the same path in the catch, so callers only need the bool and MsgError.
                if (!_Query.Execute())
                {
                    Metodos.Save_Msg(this, _Query.MSG_Error, "Modificar");
                    MsgError = _Query.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Elimina un registro en BD
        /// </summary>
        /// <returns>Retorna true cuando la eliminacion se realiza correctamente o false cuando 
        /// la operación es fallida</returns>
        public bool Eliminar()
        {
            try
            {
                bool _Respuesta = true;
                TDelete _Query = new TDelete(_Transaccion.Conexion)
                {
                    Table = "RH_PRELiquidacionSalario"
                };

                // Company and employee are always filtered, even when they are 0.
                _Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                // IngresoDeduccion stops being a filter when it is 0 or less, and Tipo stops being
                // one when it is null or only spaces. For example, Empresa 1, Empleado 5,
                // IngresoDeduccion 0 and Tipo null deletes every amount for that employee, while
                // IngresoDeduccion 7 alone deletes that concept under every Tipo.
                if (Cols.IngresoDeduccion > 0)
                {
                    _Query.Where(new TField("IngresoDeduccion"), OperadoresFiltros.Igual, new TValue(Cols.IngresoDeduccion));
                }
                if (Cols.Tipo != null && Cols.Tipo.Trim().Length > 0)
                {
                    _Query.Where(new TField("Tipo"), OperadoresFiltros.Igual, new TValue(Cols.Tipo));
                }
                if (!_Query.Execute())
                {
                    Metodos.Save_Msg(this, _Query.MSG_Error, "Eliminar");
                    MsgError = _Query.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lista un registro por llaves primarias
        /// </summary>
        /// <returns>Retorna true cuando el registro existe, si no existe retorta false en caso de un error tambien retorna false</returns>
        public bool ListKey()
        {
            try
            {
                TQuery Consulta = new TQuery(_Transaccion.Conexion);
                Consulta.Selected(new TField("A", "Empresa"));
                Consulta.Selected(new TField("A", "Empleado"));
                Consulta.Selected(new TField("A", "Tipo"));
                Consulta.Selected(new TField("A", "IngresoDeduccion"));
                Consulta.Selected(new TField("A", "Monto"));

                Consulta.From(new TFrom("RH_PRELiquidacionSalario", "A", true));

                // Filters on all four key fields, so Cols must hold the full key, Tipo included,
                // before the call.
                Consulta.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Consulta.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Consulta.Where(new TField("A", "IngresoDeduccion"), OperadoresFiltros.Igual, new TValue(Cols.IngresoDeduccion));
                Consulta.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(Cols.Tipo));

                if (Consulta.Open())
                {
                    // An empty result counts as a failure and is logged, so a false return means
                    // either that the row was not found or that the query failed. MsgError tells
                    // which.
                    if (Consulta.RowCount > 0)
                    {
                        _Eof = false;
                        // Clear runs before the new table is added because Record_Load reads
                        // _Data.Tables[0]. Keeping this order makes index 0 this query's result.
                        Clear();
                        _Data.Tables.Add(Consulta.Data);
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
                    Metodos.Save_Msg(this, Consulta.MSG_Error, "ListKey");
                    MsgError = Consulta.MSG_Error;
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

        public bool Guardar()
        {
            try
            {
                bool _Respuesta = true;
                TInsert _Query = new TInsert(_Transaccion.Conexion)
                {
                    Table = "RH_PRELiquidacionSalario"
                };

                // Inserts the full key and Monto from Cols with no prior check. Any rejection by
                // the database only shows as a false Execute or an exception, both reported
                // through MsgError.
                _Query.Into("Empresa", new TValue(Cols.Empresa));
                _Query.Into("Empleado", new TValue(Cols.Empleado));
                _Query.Into("Tipo", new TValue(Cols.Tipo));
                _Query.Into("IngresoDeduccion", new TValue(Cols.IngresoDeduccion));
                _Query.Into("Monto", new TValue(Cols.Monto));

                if (!_Query.Execute())
                {
                    Metodos.Save_Msg(this, _Query.MSG_Error, "Guardar");
                    MsgError = _Query.MSG_Error;
                    _Respuesta = false;
                }

                return _Respuesta;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lista todos los registros de la bodega de datos
        /// </summary>
        /// <param name="pParam">Variable de filtros donde se almacenan los datos por utilizar en el WHERE de la consulta</param>
        /// <returns>True si la consulta es exitosa o False si genera un error</returns>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery _Consulta = new TQuery(_Transaccion.Conexion);
                _Consulta.Selected(new TField("A", "Empresa"));
                _Consulta.Selected(new TField("A", "Empleado"));
                _Consulta.Selected(new TField("A", "Tipo"));
                _Consulta.Selected(new TField("A", "IngresoDeduccion"));
                _Consulta.Selected(new TField("A", "Monto"));

                _Consulta.From(new TFrom("RH_PRELiquidacionSalario", "A", true));

                // Numeric filters apply only above 0, and the IngresoDeduccion filter is read from
                // the Ingreso field of ParamFilter. With nothing set, the whole table is listed.
                if (pParam.Empresa > 0)
                    _Consulta.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                if (pParam.Empleado > 0)
                    _Consulta.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                if (pParam.Ingreso > 0)
                    _Consulta.Where(new TField("A", "IngresoDeduccion"), OperadoresFiltros.Igual, new TValue(pParam.Ingreso));
                // Unlike Eliminar, Tipo is not trimmed here, so a value made only of spaces is
                // still applied as a filter.
                if (pParam.Tipo != null && pParam.Tipo.Length > 0)
                    _Consulta.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));

                if (_Consulta.Open())
                {
                    if (_Consulta.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(_Consulta.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // Finding no rows is not logged through Save_Msg. Only MsgError is set,
                        // and ColsList keeps its previous contents.
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, _Consulta.MSG_Error, "Listar");
                    MsgError = _Consulta.MSG_Error;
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

        private void Record_Load_List()
        {
            // Builds a new list on every successful load, so earlier results are discarded rather
            // than added to.
            ColsList = new List<TRegPreLiquidacionSalario>();
            TRegPreLiquidacionSalario Reg;
            foreach (var Item in _Data.Tables[0].AsEnumerable())
            {
                Reg = new TRegPreLiquidacionSalario();
                Reg = Record_Col(Item);
                ColsList.Add(Reg);
            }
        }

        private void Record_Load()
        {
            Cols = new TRegPreLiquidacionSalario();
            // Reads only the first row. Any other matching rows stay in _Data unmapped.
            var Item = _Data.Tables[0].Rows[0];
            Cols = Record_Col(Item);
        }

        private TRegPreLiquidacionSalario Record_Col(DataRow pItem)
        {
            TRegPreLiquidacionSalario Col = new TRegPreLiquidacionSalario();
            // Field<int> and Field<decimal> throw on a database null, which makes the calling
            // method fail through its catch and return false.
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            // Field<string> returns null for a database null, so Tipo can come back null without
            // an error.
            Col.Tipo = pItem.Field<string>("Tipo");
            Col.IngresoDeduccion = pItem.Field<int>("IngresoDeduccion");
            Col.Monto = pItem.Field<decimal>("Monto");
            return Col;
        }

        #endregion Methods
    }
}
