/*
 * Reads and writes rows of the RH_PRELiquidacionSalDevengados table. Each row is keyed by company,
 * employee, month and year and carries daily and monthly salary, two accumulated amounts and days
 * worked. Callers fill Cols and then call Guardar, Modificar, Eliminar or ListKey, while Listar
 * takes its filters from a ParamFilter instead. Each statement is built with the query builders on
 * the connection of the inherited _Transaccion and run at once, and reads put their result table
 * into the inherited _Data before Record_Col maps it into Cols or ColsList. Every public method
 * returns false on failure and leaves the reason in MsgError.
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
    /// The key fields are Empresa, Empleado, Mes and Ano. Modificar and ListKey always filter on
    /// all four, while Eliminar can leave out the last two.
    /// </summary>
    public class TPreLiquidacionSalDevengados : TManagerTable
    {

        #region Constructor

        /// <summary>
        /// Starts with an empty record, an empty list and no error message, so Cols can be filled
        /// before the first call and ColsList is not null before any read.
        /// </summary>
        public TPreLiquidacionSalDevengados(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols= new TRegPreLiquidacionSalDevengados();
            ColsList = new List<TRegPreLiquidacionSalDevengados>();
            MsgError = "";
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Works as both input and output: its key and values feed the write statements and
        /// ListKey, and a successful ListKey replaces it with the row it read.
        /// </summary>
        public TRegPreLiquidacionSalDevengados Cols { get; set; }

        /// <summary>
        /// Variable para almacenar todos los datos en una lista
        /// </summary>
        public List<TRegPreLiquidacionSalDevengados> ColsList { get; set; }
        #endregion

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
                    Table = "RH_PRELiquidacionSalDevengados"
                };

                // Only the five value columns are written. The key fields appear only in the WHERE
                // clause, so this method cannot change a row's key.
                _Query.SetValue("SalarioDiario", new TValue(Cols.SalarioDiario));
                _Query.SetValue("SalarioMes", new TValue(Cols.SalarioMes));
                _Query.SetValue("AcumCesantia", new TValue(Cols.AcumCesantia));
                _Query.SetValue("AcumVacaciones", new TValue(Cols.AcumVacaciones));
                _Query.SetValue("DiasLaborados", new TValue(Cols.DiasLaborados));
                // All four key filters are always added, so with Mes or Ano left at 0 the
                // statement looks for a row whose month or year is 0, unlike Eliminar, which drops
                // those filters.
                _Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _Query.Where(new TField("Mes"), OperadoresFiltros.Igual, new TValue(Cols.Mes));
                _Query.Where(new TField("Ano"), OperadoresFiltros.Igual, new TValue(Cols.Ano));

                // A false Execute is logged through Save_Msg and copied to MsgError. Exceptions
                // take the same path in the catch below, so callers only need to check the
                // returned bool and read MsgError.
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
                    Table = "RH_PRELiquidacionSalDevengados"
                };

                // Company and employee are always filtered, even when they are 0.
                _Query.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _Query.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                // Month and year are optional: a value of 0 or less drops that filter. For
                // example, Empresa 1, Empleado 5, Mes 0, Ano 0 deletes every month and year stored
                // for that employee, and Mes 3 with Ano 0 deletes month 3 of every year.
                if (Cols.Mes>0)
                {
                    _Query.Where(new TField("Mes"), OperadoresFiltros.Igual, new TValue(Cols.Mes));
                }
                if (Cols.Ano > 0)
                {
                    _Query.Where(new TField("Ano"), OperadoresFiltros.Igual, new TValue(Cols.Ano));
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
                Consulta.Selected(new TField("A", "Mes"));
                Consulta.Selected(new TField("A", "Ano"));
                Consulta.Selected(new TField("A", "SalarioDiario"));
                Consulta.Selected(new TField("A", "SalarioMes"));
                Consulta.Selected(new TField("A", "AcumCesantia"));
                Consulta.Selected(new TField("A", "AcumVacaciones"));
                Consulta.Selected(new TField("A", "DiasLaborados"));

                Consulta.From(new TFrom("RH_PRELiquidacionSalDevengados", "A", true));

                // Filters on all four key fields, so Cols must hold the full key before the call.
                Consulta.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                Consulta.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                Consulta.Where(new TField("A", "Mes"), OperadoresFiltros.Igual, new TValue(Cols.Mes));
                Consulta.Where(new TField("A", "Ano"), OperadoresFiltros.Igual, new TValue(Cols.Ano));

                if (Consulta.Open())
                {
                    // An empty result counts as a failure and is logged, so a false return can
                    // mean either that the row was not found or that the query failed. MsgError
                    // tells the two apart.
                    if (Consulta.RowCount > 0)
                    {
                        _Eof = false;
                        // Clear runs before the new table is added because Record_Load reads
                        // _Data.Tables[0]. Keeping this order is what makes index 0 this query's
                        // result.
                        Clear();
                        _Data.Tables.Add(Consulta.Data);
                        // Replaces Cols with the row found. On any false return, Cols keeps the
                        // key the caller set.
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
                    Table = "RH_PRELiquidacionSalDevengados"
                };

                // Inserts all nine columns from Cols, key included, with no prior check. Any
                // rejection by the database shows up only as a false Execute or an exception, and
                // both end in MsgError.
                _Query.Into("Empresa", new TValue(Cols.Empresa));
                _Query.Into("Empleado", new TValue(Cols.Empleado));
                _Query.Into("Mes", new TValue(Cols.Mes));
                _Query.Into("Ano", new TValue(Cols.Ano));
                _Query.Into("SalarioDiario", new TValue(Cols.SalarioDiario));
                _Query.Into("SalarioMes", new TValue(Cols.SalarioMes));
                _Query.Into("AcumCesantia", new TValue(Cols.AcumCesantia));
                _Query.Into("AcumVacaciones", new TValue(Cols.AcumVacaciones));
                _Query.Into("DiasLaborados", new TValue(Cols.DiasLaborados));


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
                _Consulta.Selected(new TField("A", "Mes"));
                _Consulta.Selected(new TField("A", "Ano"));
                _Consulta.Selected(new TField("A", "SalarioDiario"));
                _Consulta.Selected(new TField("A", "SalarioMes"));
                _Consulta.Selected(new TField("A", "AcumCesantia"));
                _Consulta.Selected(new TField("A", "AcumVacaciones"));
                _Consulta.Selected(new TField("A", "DiasLaborados"));
               
                _Consulta.From(new TFrom("RH_PRELiquidacionSalDevengados", "A", true));

                // Each filter is added only when its ParamFilter value is above 0, so a
                // ParamFilter with all four at 0 lists the whole table. The year filter is read
                // from Anno.
                if (pParam.Empresa > 0)
                    _Consulta.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                if (pParam.Empleado > 0)
                    _Consulta.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                if (pParam.Mes > 0)
                    _Consulta.Where(new TField("A", "Mes"), OperadoresFiltros.Igual, new TValue(pParam.Mes));
                if (pParam.Anno > 0)
                    _Consulta.Where(new TField("A", "Ano"), OperadoresFiltros.Igual, new TValue(pParam.Anno));
               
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
                        // Unlike ListKey, finding no rows is not logged through Save_Msg. Only
                        // MsgError is set, and ColsList keeps whatever it held before.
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
            ColsList = new List<TRegPreLiquidacionSalDevengados>();
            TRegPreLiquidacionSalDevengados Reg;
            foreach (var Item in _Data.Tables[0].AsEnumerable())
            {
                Reg = new TRegPreLiquidacionSalDevengados();
                Reg = Record_Col(Item);
                ColsList.Add(Reg);
            }
        }

        private void Record_Load()
        {
            Cols = new TRegPreLiquidacionSalDevengados();
            // Reads only the first row. If the filters matched several rows, the others stay in
            // _Data but are not mapped.
            var Item = _Data.Tables[0].Rows[0];
            Cols = Record_Col(Item);
        }

        private TRegPreLiquidacionSalDevengados Record_Col(DataRow pItem)
        {
            TRegPreLiquidacionSalDevengados Col = new TRegPreLiquidacionSalDevengados();
            // Field<int> and Field<decimal> throw on a database null, so a null in any of these
            // columns makes the calling method fail through its catch and return false.
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            Col.Mes = pItem.Field<int>("Mes");
            Col.Ano = pItem.Field<int>("Ano");
            Col.SalarioDiario = pItem.Field<decimal>("SalarioDiario");
            Col.SalarioMes = pItem.Field<decimal>("SalarioMes");
            Col.AcumCesantia = pItem.Field<decimal>("AcumCesantia");
            Col.AcumVacaciones = pItem.Field<decimal>("AcumVacaciones");
            Col.DiasLaborados = pItem.Field<decimal>("DiasLaborados");

            return Col;
        }

        #endregion
    }
}
