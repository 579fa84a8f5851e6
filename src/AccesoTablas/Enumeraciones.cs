/*
 * Declares the enums the query classes take: filter operators, sort order, join kind, the
 * direction of a procedure parameter, and the one-member TypeField and OperacionExp. Each alias
 * shares its value, so a switch on one spelling also catches the others.
 */
namespace WELVAVEX.AccesoTablas
{
    /// <summary>
    /// Operadores de los filtros Where. Los nombres de una misma línea son alias del mismo
    /// operador.
    /// </summary>
    public enum OperadoresFiltros
    {
        /// <summary>
        /// TFiltro indexes its symbol array "=", "&lt;&gt;", "&gt;", "&gt;=", "&lt;=" by values 0
        /// to 4, so renumbering them changes the SQL that is written.
        /// </summary>
        Igual = 0, eq = Igual, Equal = Igual, gvOP_Igual = Igual,
        Diferente = 1, Distinto = Diferente, ne = Diferente,
        gt = 2,
        MayorIgual = 3, Mayor_o_Igual = MayorIgual, Mayor_Igual = MayorIgual,
        MenorIgual = 4, Menor_o_Igual = MenorIgual, Menor_Igual = MenorIgual,
        Like = 5, LIke = Like, gvOP_Like = Like,
        In = 6, IN = In, @in = In,
        IsNull = 7,
        NoNulo = 8
    }

    public enum TipoOrden
    {
        Asc = 0, ASC = Asc, Ascendente = Asc, Ascending = Asc,
        Descendente = 1
    }

    public enum TTipoJoin
    {
        Inner = 0, INNER_JOIN = Inner, Active = Inner,
        Left = 1, LEFT_JOIN = Left, Outer_Left = Left
    }

    public enum TTipoParamSP
    {
        In = 0, Input = In, Entrada = In,
        OutPut = 1
    }

    public enum TypeField
    {
        Cte_String
    }

    public enum OperacionExp
    {
        Resta
    }
}
