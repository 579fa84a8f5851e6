using System.Collections.Generic;
using System.Linq;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>
    /// Una expresión de SQL. Sql escribe su texto y agrega a pParametros cada valor que usa,
    /// que el texto nombra @p0, @p1... en el mismo orden.
    /// </summary>
    public abstract class TExpresion
    {
        protected string AsName { get; set; }

        internal abstract string Sql(List<object> pParametros);

        internal string SqlSelect(List<object> pParametros)
        {
            string Texto = Sql(pParametros);
            return string.IsNullOrEmpty(AsName) ? Texto : Texto + " AS " + AsName;
        }
    }

    /// <summary>
    /// Un campo, con o sin alias de tabla; el nombre se escribe tal como viene.
    /// </summary>
    public class TField : TExpresion
    {
        readonly string _Alias;
        readonly string _Nombre;

        public TField(string pNombre) : this("", pNombre)
        {
        }

        public TField(string pAlias, string pNombre, string pAsName = null)
        {
            _Alias = pAlias;
            _Nombre = pNombre;
            AsName = pAsName;
        }

        internal override string Sql(List<object> pParametros)
        {
            return string.IsNullOrEmpty(_Alias) ? _Nombre : _Alias + "." + _Nombre;
        }
    }

    /// <summary>
    /// Un valor: siempre un parámetro del comando, nunca pegado al texto.
    /// </summary>
    public class TValue : TExpresion
    {
        readonly object _Valor;

        public TValue(object pValor, string pAsName = null)
        {
            _Valor = pValor;
            AsName = pAsName;
        }

        internal override string Sql(List<object> pParametros)
        {
            pParametros.Add(_Valor);
            return "@p" + (pParametros.Count - 1);
        }
    }

    /// <summary>
    /// La fecha y hora del servidor.
    /// </summary>
    public class TGetDate : TExpresion
    {
        internal override string Sql(List<object> pParametros)
        {
            return "NOW()";
        }
    }

    public class TMax : TExpresion
    {
        readonly TExpresion _Expresion;

        public TMax(TExpresion pExpresion, string pAsName)
        {
            _Expresion = pExpresion;
            AsName = pAsName;
        }

        internal override string Sql(List<object> pParametros)
        {
            return "MAX(" + _Expresion.Sql(pParametros) + ")";
        }
    }

    public class TTrim : TExpresion
    {
        readonly TExpresion _Expresion;

        public TTrim(TExpresion pExpresion)
        {
            _Expresion = pExpresion;
        }

        internal override string Sql(List<object> pParametros)
        {
            return "TRIM(" + _Expresion.Sql(pParametros) + ")";
        }
    }

    /// <summary>
    /// Une dos expresiones con un separador: (a, b, separador) o (a, b, nombre, separador).
    /// </summary>
    public class TConcat : TExpresion
    {
        readonly TExpresion _Primera;
        readonly TExpresion _Segunda;
        readonly string _Separador;

        public TConcat(TExpresion pPrimera, TExpresion pSegunda, string pSeparador)
            : this(pPrimera, pSegunda, null, pSeparador)
        {
        }

        public TConcat(TExpresion pPrimera, TExpresion pSegunda, string pAsName, string pSeparador)
        {
            _Primera = pPrimera;
            _Segunda = pSegunda;
            _Separador = pSeparador;
            AsName = pAsName;
        }

        internal override string Sql(List<object> pParametros)
        {
            string Primera = _Primera.Sql(pParametros);
            string Separador = new TValue(_Separador).Sql(pParametros);
            return "CONCAT(" + Primera + ", " + Separador + ", " + _Segunda.Sql(pParametros) + ")";
        }
    }

    /// <summary>
    /// CASE expresión WHEN ... THEN ... ELSE otro END.
    /// </summary>
    public class TCase : TExpresion
    {
        readonly TExpresion _Expresion;
        readonly TExpresion _Otro;
        readonly List<TExpresion[]> _Casos = new List<TExpresion[]>();

        public TCase(TExpresion pExpresion, TExpresion pOtro, string pAsName)
        {
            _Expresion = pExpresion;
            _Otro = pOtro;
            AsName = pAsName;
        }

        public void AddWhen(TExpresion pCuando, TExpresion pEntonces)
        {
            _Casos.Add(new[] { pCuando, pEntonces });
        }

        internal override string Sql(List<object> pParametros)
        {
            string Texto = "CASE " + _Expresion.Sql(pParametros);
            foreach (TExpresion[] Caso in _Casos)
            {
                Texto += " WHEN " + Caso[0].Sql(pParametros) + " THEN " + Caso[1].Sql(pParametros);
            }
            return Texto + " ELSE " + _Otro.Sql(pParametros) + " END";
        }
    }

    public class TCast : TExpresion
    {
        readonly TExpresion _Expresion;

        public TCast(TExpresion pExpresion, TypeField pTipo)
        {
            _Expresion = pExpresion;
        }

        internal override string Sql(List<object> pParametros)
        {
            // TypeField tiene un solo tipo: Cte_String
            return "CAST(" + _Expresion.Sql(pParametros) + " AS CHAR)";
        }
    }

    public class TExpOperation : TExpresion
    {
        readonly TExpresion _Primera;
        readonly TExpresion _Segunda;

        public TExpOperation(TExpresion pPrimera, OperacionExp pOperacion, TExpresion pSegunda, string pAsName)
        {
            _Primera = pPrimera;
            _Segunda = pSegunda;
            AsName = pAsName;
        }

        internal override string Sql(List<object> pParametros)
        {
            // OperacionExp tiene una sola operación: Resta
            return "(" + _Primera.Sql(pParametros) + " - " + _Segunda.Sql(pParametros) + ")";
        }
    }

    /// <summary>
    /// Un texto para In o Like: después de In es la lista misma, "1,2,3" o "(1,2,3)", que el
    /// llamador valida; después de Like es el patrón, que se busca en cualquier parte.
    /// </summary>
    public class TConjunto : TExpresion
    {
        internal string Texto { get; }

        public TConjunto(string pTexto)
        {
            Texto = pTexto;
        }

        internal override string Sql(List<object> pParametros)
        {
            return new TValue(Texto).Sql(pParametros);
        }
    }

    /// <summary>
    /// Una tabla del FROM con su alias. El tercer parámetro era el NOLOCK de SQL Server:
    /// en MariaDB no hace nada.
    /// </summary>
    public class TFrom
    {
        protected readonly string _Tabla;
        protected readonly string _Alias;

        public TFrom(string pTabla, string pAlias, bool pSinBloqueo = false)
        {
            _Tabla = pTabla;
            _Alias = pAlias;
        }

        internal virtual string Sql(List<object> pParametros, bool pPrimera)
        {
            return (pPrimera ? "" : ", ") + _Tabla + (string.IsNullOrEmpty(_Alias) ? "" : " " + _Alias);
        }
    }

    /// <summary>
    /// Una tabla unida con JOIN; sus Where son las condiciones del ON.
    /// </summary>
    public class TJoin : TFrom
    {
        readonly TTipoJoin _Tipo;
        readonly TFiltros _Filtros = new TFiltros();

        public TJoin(TTipoJoin pTipo, string pTabla, string pAlias) : base(pTabla, pAlias)
        {
            _Tipo = pTipo;
        }

        public void Where(TExpresion pIzquierda, OperadoresFiltros pOperador, TExpresion pDerecha = null, TQuery pSubConsulta = null)
        {
            _Filtros.Add(new TFiltro(pIzquierda, pOperador, pDerecha, pSubConsulta));
        }

        internal override string Sql(List<object> pParametros, bool pPrimera)
        {
            return (_Tipo == TTipoJoin.Left ? " LEFT JOIN " : " INNER JOIN ") + _Tabla + " " + _Alias
                + _Filtros.Sql(pParametros, " ON ");
        }
    }

    /// <summary>
    /// Una condición: izquierda operador derecha, o izquierda IN (subconsulta).
    /// </summary>
    internal class TFiltro
    {
        readonly TExpresion _Izquierda;
        readonly OperadoresFiltros _Operador;
        readonly TExpresion _Derecha;
        readonly TQuery _SubConsulta;

        internal TFiltro(TExpresion pIzquierda, OperadoresFiltros pOperador, TExpresion pDerecha, TQuery pSubConsulta)
        {
            _Izquierda = pIzquierda;
            _Operador = pOperador;
            _Derecha = pDerecha;
            _SubConsulta = pSubConsulta;
        }

        internal string Sql(List<object> pParametros)
        {
            string Izquierda = _Izquierda.Sql(pParametros);
            switch (_Operador)
            {
                case OperadoresFiltros.IsNull:
                    return Izquierda + " IS NULL";
                case OperadoresFiltros.NoNulo:
                    return Izquierda + " IS NOT NULL";
                case OperadoresFiltros.Like:
                    return Izquierda + " LIKE CONCAT('%', " + _Derecha.Sql(pParametros) + ", '%')";
                case OperadoresFiltros.In:
                    if (_SubConsulta != null)
                    {
                        return Izquierda + " IN (" + _SubConsulta.Sql(pParametros) + ")";
                    }
                    string Lista = ((TConjunto)_Derecha).Texto.Trim();
                    return Izquierda + " IN " + (Lista.StartsWith("(") ? Lista : "(" + Lista + ")");
            }
            string[] Simbolos = { "=", "<>", ">", ">=", "<=" };
            return Izquierda + " " + Simbolos[(int)_Operador] + " " + (_Derecha == null ? "NULL" : _Derecha.Sql(pParametros));
        }
    }

    /// <summary>
    /// Las condiciones de un WHERE o de un ON, unidas con AND.
    /// </summary>
    internal class TFiltros : List<TFiltro>
    {
        internal string Sql(List<object> pParametros, string pPalabra)
        {
            return Count == 0 ? "" : pPalabra + string.Join(" AND ", this.Select(f => f.Sql(pParametros)));
        }
    }
}
