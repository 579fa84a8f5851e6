/*
 * Turns TExpresion trees into MariaDB statements and runs them on the shared Acceso_Generico. Each
 * statement first collects its parts through Selected, From, Where, Into, SetValue or Param. Open
 * or Execute then renders the text into a new parameter list, where each TValue appends its value
 * and names it @pN by position, so rendering order fixes the numbering. The text and list go to
 * Consultar for rows or to Ejecutar for a count, and Correr wraps every run so errors come back as
 * false with MSG_Error instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WELVAVEX.AccesoTablas.TExceptions;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>
    /// Base de las sentencias: arman su SQL, lo corren por la conexión y nunca lanzan
    /// excepciones: ante cualquier error devuelven false con el mensaje en MSG_Error.
    /// </summary>
    public abstract class TSentencia
    {
        protected readonly Acceso_Generico _Conexion;

        public string MSG_Error { get; protected set; } = "";

        protected TSentencia(Acceso_Generico pConexion)
        {
            _Conexion = pConexion;
        }

        /// <summary>
        /// Clears MSG_Error on success so a message from an earlier failure does not linger, and
        /// turns any exception, from Tabla's check or from the database, into false. Open assigns
        /// Data only after Consultar returns, so a failed Open leaves the previous Data and
        /// RowCount in place.
        /// </summary>
        protected bool Correr(Action pAccion)
        {
            try
            {
                pAccion();
                MSG_Error = "";
                return true;
            }
            catch (Exception ex)
            {
                MSG_Error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Guards INSERT, UPDATE and DELETE. A null or empty Table throws TSentenciaInvalida, which
        /// Correr turns into false with a message such as "La sentencia UPDATE no tiene tabla".
        /// </summary>
        protected static string Tabla(string pTabla, string pSentencia)
        {
            if (string.IsNullOrEmpty(pTabla))
            {
                throw new TSentenciaInvalida("La sentencia " + pSentencia + " no tiene tabla");
            }
            return pTabla;
        }
    }

    /// <summary>
    /// SELECT. Sin From, el campo crudo lleva todo el resto de la consulta.
    /// </summary>
    public class TQuery : TSentencia
    {
        readonly List<TExpresion> _Campos = new List<TExpresion>();
        readonly List<TFrom> _Tablas = new List<TFrom>();
        readonly TFiltros _Filtros = new TFiltros();
        readonly List<Tuple<TField, TipoOrden>> _Orden = new List<Tuple<TField, TipoOrden>>();

        public DataTable Data { get; private set; }

        /// <summary>
        /// RowCount is zero until an Open succeeds.
        /// </summary>
        public int RowCount => Data == null ? 0 : Data.Rows.Count;

        public TQuery(Acceso_Generico pConexion) : base(pConexion)
        {
        }

        public void Selected(TExpresion pCampo)
        {
            _Campos.Add(pCampo);
        }

        public void From(TFrom pTabla)
        {
            _Tablas.Add(pTabla);
        }

        public void Where(TExpresion pIzquierda, OperadoresFiltros pOperador, TExpresion pDerecha = null, TQuery pSubConsulta = null)
        {
            _Filtros.Add(new TFiltro(pIzquierda, pOperador, pDerecha, pSubConsulta));
        }

        public void OrdenBy(TField pCampo, TipoOrden pOrden = TipoOrden.Asc)
        {
            _Orden.Add(Tuple.Create(pCampo, pOrden));
        }

        public void OrdenBy(string pAlias, string pCampo, TipoOrden pOrden)
        {
            OrdenBy(new TField(pAlias, pCampo), pOrden);
        }

        internal string Sql(List<object> pParametros)
        {
            string Texto = "SELECT " + string.Join(", ", _Campos.Select(c => c.SqlSelect(pParametros)));
            if (_Tablas.Count > 0)
            {
                // Only the first table lacks the leading comma; a TJoin ignores that flag and
                // writes its own JOIN keyword.
                Texto += " FROM " + string.Concat(_Tablas.Select((t, i) => t.Sql(pParametros, i == 0)));
            }
            Texto += _Filtros.Sql(pParametros, " WHERE ");
            if (_Orden.Count > 0)
            {
                // Every TipoOrden other than Descendente is written as ASC.
                Texto += " ORDER BY " + string.Join(", ", _Orden.Select(o => o.Item1.Sql(pParametros) + (o.Item2 == TipoOrden.Descendente ? " DESC" : " ASC")));
            }
            return Texto;
        }

        public bool Open()
        {
            return Correr(() =>
            {
                List<object> Parametros = new List<object>();
                string Texto = Sql(Parametros);
                Data = _Conexion.Consultar(Texto, Parametros);
            });
        }
    }

    /// <summary>
    /// UNION de consultas; un ORDER BY escrito en la última ordena toda la unión.
    /// </summary>
    public class TUnion : TSentencia
    {
        readonly List<TQuery> _Consultas = new List<TQuery>();

        public DataTable Data { get; private set; }

        public int RowCount => Data == null ? 0 : Data.Rows.Count;

        public TUnion(Acceso_Generico pConexion) : base(pConexion)
        {
        }

        public void AddSql(TQuery pConsulta)
        {
            _Consultas.Add(pConsulta);
        }

        public bool Open()
        {
            return Correr(() =>
            {
                List<object> Parametros = new List<object>();
                // All members share one parameter list, so the second query's first value takes
                // the number after the last value of the first query.
                string Texto = string.Join(" UNION ", _Consultas.Select(q => q.Sql(Parametros)));
                Data = _Conexion.Consultar(Texto, Parametros);
            });
        }
    }

    public class TInsert : TSentencia
    {
        readonly List<Tuple<string, TExpresion>> _Valores = new List<Tuple<string, TExpresion>>();

        public string Table { get; set; }

        public TInsert(Acceso_Generico pConexion) : base(pConexion)
        {
        }

        public void Into(string pCampo, TExpresion pValor)
        {
            _Valores.Add(Tuple.Create(pCampo, pValor));
        }

        public bool Execute()
        {
            return Correr(() =>
            {
                List<object> Parametros = new List<object>();
                // Column names go in as written. Values render left to right, so parameter numbers
                // follow Into order, skipping expressions such as TGetDate that add no parameter.
                string Texto = "INSERT INTO " + Tabla(Table, "INSERT") + " (" + string.Join(", ", _Valores.Select(v => v.Item1))
                    + ") VALUES (" + string.Join(", ", _Valores.Select(v => v.Item2.Sql(Parametros))) + ")";
                _Conexion.Ejecutar(Texto, Parametros);
            });
        }
    }

    public class TUpdate : TSentencia
    {
        readonly List<Tuple<string, TExpresion>> _Valores = new List<Tuple<string, TExpresion>>();
        readonly TFiltros _Filtros = new TFiltros();

        public string Table { get; set; }

        public TUpdate(Acceso_Generico pConexion) : base(pConexion)
        {
        }

        public void SetValue(string pCampo, TExpresion pValor)
        {
            _Valores.Add(Tuple.Create(pCampo, pValor));
        }

        public void Where(TExpresion pIzquierda, OperadoresFiltros pOperador, TExpresion pDerecha = null, TQuery pSubConsulta = null)
        {
            _Filtros.Add(new TFiltro(pIzquierda, pOperador, pDerecha, pSubConsulta));
        }

        public bool Execute()
        {
            return Correr(() =>
            {
                List<object> Parametros = new List<object>();
                // TFiltros writes nothing for an empty filter list, so an UPDATE with no Where
                // call has no WHERE clause.
                string Texto = "UPDATE " + Tabla(Table, "UPDATE") + " SET "
                    + string.Join(", ", _Valores.Select(v => v.Item1 + " = " + v.Item2.Sql(Parametros)))
                    + _Filtros.Sql(Parametros, " WHERE ");
                _Conexion.Ejecutar(Texto, Parametros);
            });
        }
    }

    public class TDelete : TSentencia
    {
        readonly TFiltros _Filtros = new TFiltros();

        public string Table { get; set; }

        public TDelete(Acceso_Generico pConexion) : base(pConexion)
        {
        }

        public void Where(TExpresion pIzquierda, OperadoresFiltros pOperador, TExpresion pDerecha = null, TQuery pSubConsulta = null)
        {
            _Filtros.Add(new TFiltro(pIzquierda, pOperador, pDerecha, pSubConsulta));
        }

        public bool Execute()
        {
            return Correr(() =>
            {
                List<object> Parametros = new List<object>();
                // The same rule as UPDATE applies: with no Where call, there is no WHERE clause.
                string Texto = "DELETE FROM " + Tabla(Table, "DELETE") + _Filtros.Sql(Parametros, " WHERE ");
                _Conexion.Ejecutar(Texto, Parametros);
            });
        }
    }

    /// <summary>
    /// CALL de un procedimiento. Un parámetro OutPut se pasa como variable de sesión.
    /// Con ResultData, Data tiene el primer conjunto de resultados y RowAfected sus filas;
    /// sin él, RowAfected es la cantidad de filas afectadas.
    /// </summary>
    public class TStoreProcedure : TSentencia
    {
        readonly List<Tuple<TValue, TTipoParamSP>> _Parametros = new List<Tuple<TValue, TTipoParamSP>>();

        public string SpName { get; set; }

        public bool ResultData { get; set; }

        public DataTable Data { get; private set; }

        public int RowAfected { get; private set; }

        public TStoreProcedure(Acceso_Generico pConexion) : base(pConexion)
        {
        }

        /// <summary>
        /// pTipo defaults to In; an OutPut parameter's own TValue is never sent.
        /// </summary>
        public void Param(TValue pValor, TTipoParamSP pTipo = TTipoParamSP.In)
        {
            _Parametros.Add(Tuple.Create(pValor, pTipo));
        }

        public bool Execute()
        {
            return Correr(() =>
            {
                List<object> Parametros = new List<object>();
                // An OutPut parameter is written as @SpSalida plus its position among all
                // parameters and adds nothing to the list; TConexionBD allows this by enabling
                // user variables. So (In a, OutPut b, In c) gives CALL sp(@p0, @SpSalida1, @p1)
                // with the list [a, c].
                string Texto = "CALL " + SpName + "(" + string.Join(", ", _Parametros.Select((p, i) =>
                    p.Item2 == TTipoParamSP.OutPut ? "@SpSalida" + i : p.Item1.Sql(Parametros))) + ")";
                // ResultData chooses Consultar, and RowAfected then counts the rows read rather
                // than the rows changed.
                if (ResultData)
                {
                    Data = _Conexion.Consultar(Texto, Parametros);
                    RowAfected = Data.Rows.Count;
                }
                else
                {
                    RowAfected = _Conexion.Ejecutar(Texto, Parametros);
                }
            });
        }
    }
}
