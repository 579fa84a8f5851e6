/*
 * Maintains rows of the RH_Recargos table, keyed by Empresa, Empleado and Numero, through query
 * builders on the inherited _Transaccion connection. Guardar, Modificar and Eliminar write from
 * the single record Cols, so the caller fills Cols, at least its three key fields, before calling
 * them. ListKey reads one row by that key back into Cols, while Listar and
 * ConsultarDetalleRecargoPorEstado fill ColsList. All three readers first put the result table
 * into _Data and then map it through Record_Col. Each method returns a bool, keeps the reason for
 * a failure in MsgError, and hands most failures to Mensajes.Metodos.Save_Msg.
 */
using WELVAVEX.AccesoTablas;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace WELVAVEX.RH
{
    public class TRecargos : TManagerTable
    {
        /// <summary>
        /// Cols is both input and output. Its key fields select the row for ListKey, Modificar and
        /// Eliminar, all its fields feed Guardar and Modificar, and ListKey overwrites it with the
        /// row it finds.
        /// </summary>
        public TRegRecargos Cols { get; set; }
        /// <summary>
        /// Replaced as a whole by Listar and ConsultarDetalleRecargoPorEstado when they find rows;
        /// when they find none or fail, the previous list stays.
        /// </summary>
        public List<TRegRecargos> ColsList { get; set; }

        public TRecargos(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegRecargos();
            ColsList = new List<TRegRecargos>();
            MsgError = "";
        }

        /// <summary>
        /// Updates every non-key column of the row matching the three key fields in Cols. The
        /// result depends only on Execute succeeding, not on how many rows matched.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool BD = true;
                var MyQuery = new TUpdate(_Transaccion.Conexion);
                MyQuery.Table = "RH_Recargos";
                // A "/" in a .NET custom date format is replaced by the current culture's date
                // separator. So the text sent is yyyy/MM/dd only where that separator is a slash;
                // under a culture that uses '-' it becomes yyyy-MM-dd. Guardar formats Desde the
                // same way.
                MyQuery.SetValue("Desde", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Desde)));
                MyQuery.SetValue("Planillas", new TValue(Cols.Planillas));
                MyQuery.SetValue("Planillas_aplicadas", new TValue(Cols.Planillas_aplicadas));
                MyQuery.SetValue("Tipo", new TValue(Cols.Tipo));
                MyQuery.SetValue("Monto", new TValue(Cols.Monto));
                MyQuery.SetValue("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                // The update time comes from TGetDate rather than from Cols, so any value in
                // Cols.Usuario_Fecha_Actualiza is ignored on write; Guardar does the same.
                MyQuery.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                MyQuery.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.empresa));
                MyQuery.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.empleado));
                MyQuery.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.numero));
                if (!MyQuery.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, MyQuery.MSG_Error, "Modificar");
                    MsgError = MyQuery.MSG_Error;
                    BD = false;
                }
                return BD;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Modificar");
                MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes by the same three-part key as Modificar; only a failed Execute or an exception
        /// gives false.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool BD = true;
                var MyQuery = new TDelete(_Transaccion.Conexion);
                MyQuery.Table = "RH_Recargos";
                MyQuery.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.empresa));
                MyQuery.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.empleado));
                MyQuery.Where(new TField("Numero"), OperadoresFiltros.Igual, new TValue(Cols.numero));
                if (!MyQuery.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, MyQuery.MSG_Error, "Eliminar");
                    MsgError = MyQuery.MSG_Error;
                    BD = false;
                }
                return BD;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Eliminar");
                MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the row whose key equals the key fields in Cols and loads it into Cols. An empty
        /// result counts as an error here: it goes to Save_Msg and sets MsgError, whereas Listar
        /// only sets MsgError in the same case.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                var MyQuery = new TQuery(_Transaccion.Conexion);
                MyQuery.Selected(new TField("A", "empresa"));
                MyQuery.Selected(new TField("A", "empleado"));
                MyQuery.Selected(new TField("A", "numero"));
                MyQuery.Selected(new TField("A", "Desde"));
                MyQuery.Selected(new TField("A", "Planillas"));
                MyQuery.Selected(new TField("A", "Planillas_aplicadas"));
                MyQuery.Selected(new TField("A", "Tipo"));
                MyQuery.Selected(new TField("A", "Monto"));
                MyQuery.Selected(new TField("A", "Usuario_Modifica"));
                MyQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                MyQuery.From(new TFrom("RH_Recargos", "A", true));
                MyQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.empresa));
                MyQuery.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.empleado));
                MyQuery.Where(new TField("A", "Numero"), OperadoresFiltros.Igual, new TValue(Cols.numero));
                if (MyQuery.Open())
                {
                    if (MyQuery.RowCount > 0)
                    {
                        // The result table is added to _Data after Clear(), and Record_Load then
                        // reads row 0 of _Data.Tables[0].
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(MyQuery.Data);
                        Record_Load();
                        return true;
                    }
                    else
                    {
                        WELVAVEX.Mensajes.Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        MsgError = "No se encontró el registro";
                        return false;
                    }
                }
                else
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, MyQuery.MSG_Error, "ListKey");
                    MsgError = MyQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "ListKey");
                MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts a new row with every column taken from Cols. Numero is not generated here, so
        /// the caller chooses it along with Empresa and Empleado. Desde and the update time are
        /// handled as in Modificar.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool BD = true;

                var MyQuery = new TInsert(_Transaccion.Conexion);
                MyQuery.Table = "RH_Recargos";
                MyQuery.Into("Empresa", new TValue(Cols.empresa));
                MyQuery.Into("Empleado", new TValue(Cols.empleado));
                MyQuery.Into("Numero", new TValue(Cols.numero));
                MyQuery.Into("Desde", new TValue(string.Format("{0:yyyy/MM/dd}", Cols.Desde)));
                MyQuery.Into("Planillas", new TValue(Cols.Planillas));
                MyQuery.Into("Planillas_aplicadas", new TValue(Cols.Planillas_aplicadas));
                MyQuery.Into("Tipo", new TValue(Cols.Tipo));
                MyQuery.Into("Monto", new TValue(Cols.Monto));
                MyQuery.Into("Usuario_Modifica", new TValue(Cols.Usuario_Modifica));
                MyQuery.Into("Usuario_Fecha_Actualiza", new TGetDate());

                if (!MyQuery.Execute())
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, MyQuery.MSG_Error, "Guardar");
                    MsgError = MyQuery.MSG_Error;
                    BD = false;
                }
                return BD;
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Guardar");
                MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds the filter from pParam. A condition is added only for a positive Empresa or
        /// Empleado, a Numero that parses to a positive int, and a non-empty Tipo. For example,
        /// Empresa 3, Empleado 0, Numero "" and Tipo "P" filter on empresa and Tipo only, while
        /// all-empty values list every row of the table.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                var MyQuery = new TQuery(_Transaccion.Conexion);
                MyQuery.Selected(new TField("A", "empresa"));
                MyQuery.Selected(new TField("A", "empleado"));
                MyQuery.Selected(new TField("A", "numero"));
                MyQuery.Selected(new TField("A", "Desde"));
                MyQuery.Selected(new TField("A", "Planillas"));
                MyQuery.Selected(new TField("A", "Planillas_aplicadas"));
                MyQuery.Selected(new TField("A", "Tipo"));
                MyQuery.Selected(new TField("A", "Monto"));
                MyQuery.Selected(new TField("A", "Usuario_Modifica"));
                MyQuery.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                MyQuery.From(new TFrom("RH_Recargos", "A", true));
                if (pParam.Empresa > 0)
                {
                    MyQuery.Where(new TField("A", "empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Empleado > 0)
                {
                    MyQuery.Where(new TField("A", "empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                // int.Parse throws FormatException on text that is not a whole number, such as
                // "A1", and the catch turns that into a false return with the exception's message.
                // The filter value itself is the original string, not the parsed number.
                if (!string.IsNullOrEmpty(pParam.Numero) && int.Parse(pParam.Numero) > 0)
                {
                    MyQuery.Where(new TField("A", "numero"), OperadoresFiltros.Igual, new TValue(pParam.Numero));
                }
                if (pParam.Tipo != null && pParam.Tipo.Length > 0)
                {
                    MyQuery.Where(new TField("A", "Tipo"), OperadoresFiltros.Igual, new TValue(pParam.Tipo));
                }
                if (MyQuery.Open())
                {
                    if (MyQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(MyQuery.Data);
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // An empty result is reported only through MsgError, without Save_Msg, and
                        // ColsList keeps its previous content.
                        MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, MyQuery.MSG_Error, "Listar");
                    MsgError = MyQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "Listar");
                MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists the surcharges of one company whose linked RH_AccionPersonal row has the given
        /// Estado, for employees whose PL_Empleados Estado is "A". Results are ordered by full name
        /// and then by Desde.
        /// </summary>
        public bool ConsultarDetalleRecargoPorEstado(int Empresa, string Estado)
        {
            try
            {
                var MyQuery = new TQuery(_Transaccion.Conexion);

                // Both joins are LEFT, but the WHERE conditions compare B.Estado and C.Estado with
                // values. A NULL from an unmatched row fails that comparison, so rows without a
                // matching employee or action are dropped.
                TJoin JoinEmpleados = new TJoin(TTipoJoin.Left, "PL_Empleados", "B");
                JoinEmpleados.Where(new TField("B", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                JoinEmpleados.Where(new TField("B", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));
                // The action is matched on Empresa and Numero only, so A.Numero serves as the
                // RH_AccionPersonal number and Empleado plays no part in this join.
                TJoin JoinAccion = new TJoin(TTipoJoin.Left, "RH_AccionPersonal", "C");
                JoinAccion.Where(new TField("C", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                JoinAccion.Where(new TField("C", "Numero"), OperadoresFiltros.Igual, new TField("A", "Numero"));

                // Turns the stored code into a label, "P" into "Porcentaje" and "M" into "Monto".
                // The output is named Tipo, so Record_Col maps the label into the same Tipo field
                // that holds the raw code in the other queries.
                TCase FilCase = new TCase(new TField("A", "Tipo"), new TValue(""), "Tipo");
                FilCase.AddWhen(new TValue("P"), new TValue("Porcentaje"));
                FilCase.AddWhen(new TValue("M"), new TValue("Monto"));
                MyQuery.Selected(new TField("A", "Numero"));
                MyQuery.Selected(FilCase);
                MyQuery.Selected(new TField("B", "Empleado"));
                // Builds NomCompleto from trimmed Apellido1, a space, trimmed Apellido2, a space
                // and trimmed Nombre; for example "X ", " Y" and "Z" give "X Y Z". The ORDER BY
                // below refers to this alias.
                MyQuery.Selected(new TConcat(new TConcat(new TTrim(new TField("B", "Apellido1")), new TTrim(new TField("B", "Apellido2")), " "), new TTrim(new TField("B", "Nombre")), "NomCompleto", " "));
                MyQuery.Selected(new TField("A", "Desde"));
                MyQuery.Selected(new TField("A", "Planillas"));
                MyQuery.Selected(new TField("A", "Planillas_aplicadas"));
                MyQuery.Selected(new TField("C", "Estado"));
                MyQuery.Selected(new TField("A", "Monto"));
                MyQuery.From(new TFrom("RH_Recargos", "A", true));
                MyQuery.From(JoinEmpleados);
                MyQuery.From(JoinAccion);
                MyQuery.Where(new TField("A", "Numero"), OperadoresFiltros.NoNulo);
                MyQuery.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Empresa));
                MyQuery.Where(new TField("B", "Estado"), OperadoresFiltros.Igual, new TValue("A"));
                MyQuery.Where(new TField("C", "Estado"), OperadoresFiltros.Igual, new TValue(Estado));
                MyQuery.OrdenBy(new TField("NomCompleto"));
                MyQuery.OrdenBy(new TField("Desde"));
                if (MyQuery.Open())
                {
                    if (MyQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(MyQuery.Data);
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
                    WELVAVEX.Mensajes.Metodos.Save_Msg(this, MyQuery.MSG_Error, "ConsultarDetalleRecargoPorEstado");
                    MsgError = MyQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception e)
            {
                WELVAVEX.Mensajes.Metodos.Save_Msg(this, e.Message, "ConsultarDetalleRecargoPorEstado");
                MsgError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Maps every row of _Data.Tables[0], in order, into a new ColsList.
        /// </summary>
        void Record_Load_List()
        {
            ColsList = _Data.Tables[0].AsEnumerable().Select(x => Record_Col(x)).ToList();
        }

        /// <summary>
        /// Maps only the first row into Cols; ListKey calls this only after checking that RowCount
        /// &gt; 0.
        /// </summary>
        void Record_Load()
        {
            Cols = new TRegRecargos();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Each field is read only if the result has that column; otherwise it gets 0, an empty
        /// string or the fixed 1900 date. DataColumnCollection lookups ignore case, so "numero"
        /// matches A.Numero and "empleado" matches B.Empleado. ConsultarDetalleRecargoPorEstado
        /// returns no empresa or Usuario columns, so those fields take the defaults, and its Estado
        /// column has no field here. Field&lt;int&gt;, Field&lt;decimal&gt; and
        /// Field&lt;DateTime&gt; throw on a NULL value, and the calling method's catch then returns
        /// false.
        /// </summary>
        TRegRecargos Record_Col(DataRow pItem)
        {
            TRegRecargos Col = new TRegRecargos();
            Col.empresa = pItem.Table.Columns.Contains("empresa") ? pItem.Field<int>("empresa") : 0;
            Col.empleado = pItem.Table.Columns.Contains("empleado") ? pItem.Field<int>("empleado") : 0;
            Col.numero = pItem.Table.Columns.Contains("numero") ? pItem.Field<int>("numero") : 0;
            Col.Desde = pItem.Table.Columns.Contains("Desde") ? pItem.Field<DateTime>("Desde") : new DateTime(1900, 1, 1);
            Col.Planillas = pItem.Table.Columns.Contains("Planillas") ? pItem.Field<int>("Planillas") : 0;
            Col.Planillas_aplicadas = pItem.Table.Columns.Contains("Planillas_aplicadas") ? pItem.Field<int>("Planillas_aplicadas") : 0;
            Col.Tipo = pItem.Table.Columns.Contains("Tipo") ? pItem.Field<string>("Tipo") : "";
            Col.Monto = pItem.Table.Columns.Contains("Monto") ? pItem.Field<decimal>("Monto") : 0;
            Col.Usuario_Modifica = pItem.Table.Columns.Contains("Usuario_Modifica") ? pItem.Field<string>("Usuario_Modifica") : "";
            Col.Usuario_Fecha_Actualiza = pItem.Table.Columns.Contains("Usuario_Fecha_Actualiza") ? pItem.Field<DateTime>("Usuario_Fecha_Actualiza") : new DateTime(1900, 1, 1);
            Col.NomCompleto = pItem.Table.Columns.Contains("NomCompleto") ? pItem.Field<string>("NomCompleto") : "";
            return Col;
        }
    }
}
