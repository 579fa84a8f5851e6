/*
 * Reads and writes employee document records in the RH_DocumentosxEmpleado table through the
 * query-builder classes over the inherited transaction connection. Guardar inserts a new record
 * from Cols, and Modificar updates its status and inactivation fields. Listar (filtered) and
 * ListKey (single key) join employees and document types, then load rows into ColsList or Cols.
 * Every public method returns false on failure and leaves the reason in MsgError. Callers fill
 * Cols, or a ParamFilter, before calling and read the results back from the same instance.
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
    /// Manager for one employee-document table; Cols holds the current record and ColsList the last
    /// filtered result.
    /// </summary>
    public class TDocumentosxEmpleado : TManagerTable
    {
        /// <summary>
        /// Input for Guardar, Modificar and ListKey, and the output of ListKey, which replaces it
        /// with a new object.
        /// </summary>
        public TRegDocumentosxEmpleado Cols { get; set; }
        /// <summary>
        /// Filled only by Listar; a Listar that finds no rows leaves the previous list untouched.
        /// </summary>
        public List<TRegDocumentosxEmpleado> ColsList { get; set; }

        /// <summary>
        /// Starts with empty Cols and ColsList and an empty MsgError, so callers can read them
        /// before any query runs.
        /// </summary>
        public TDocumentosxEmpleado(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegDocumentosxEmpleado();
            ColsList = new List<TRegDocumentosxEmpleado>();
            MsgError = "";
        }

        /// <summary>
        /// Marks an existing document with a new status, the inactivating user and a reason. The
        /// row is found by the four-column key Empresa, Empleado, TipoDocumento_id and
        /// Documento_Nombre, so all four must be set in Cols. Descripcion, Ubicacion and the other
        /// data columns are not changed.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                Boolean _Result = true;
                TUpdate _SQL = new TUpdate(_Transaccion.Conexion);
                _SQL.Table = "RH_DocumentosxEmpleado";
                _SQL.SetValue("Documento_Estado", new TValue(Cols.Estado));               
                _SQL.SetValue("Documento_Usuario_Inactiva", new TValue(Cols.Usuario_Inactiva));
                // The inactivation date comes from TGetDate, not from Cols, so any
                // Cols.Fecha_Inactiva set by the caller is ignored.
                _SQL.SetValue("Documento_Fecha_Inactiva", new TGetDate());                
                _SQL.SetValue("Documento_Motivo_Anula", new TValue(Cols.Motivo_Anula));                 
                
                _SQL.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _SQL.Where(new TField("Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _SQL.Where(new TField("TipoDocumento_id"), OperadoresFiltros.Igual, new TValue(Cols.IdTipoDocumento));
                _SQL.Where(new TField("Documento_Nombre"), OperadoresFiltros.Igual, new TValue(Cols.Nombre));
                
                // A failed statement is logged through Save_Msg and its text copied to MsgError;
                // exceptions below take the same path.
                if (!_SQL.Execute())
                {
                    Metodos.Save_Msg(this, _SQL.MSG_Error, "Modificar");
                    MsgError = _SQL.MSG_Error;
                    _Result = false;
                }
                return _Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Inserts a new document row from Cols. The same four columns that Modificar and ListKey
        /// use as the key are written here, so a second insert with the same Empresa, Empleado,
        /// type and name targets the same key.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                Boolean _Result = true;
                TInsert _SQL = new TInsert(_Transaccion.Conexion);
                _SQL.Table = "RH_DocumentosxEmpleado";
                

                _SQL.Into("Empresa", new TValue(Cols.Empresa));
                _SQL.Into("Empleado", new TValue(Cols.Empleado));
                _SQL.Into("TipoDocumento_id", new TValue(Cols.IdTipoDocumento));
                _SQL.Into("Documento_Nombre", new TValue(Cols.Nombre));                             
                _SQL.Into("Documento_Descripcion", new TValue(Cols.Descripcion));
                _SQL.Into("Documento_Fecha_Obtencion", new TValue(Cols.FechaObtencion));
                _SQL.Into("Documento_Ubicacion", new TValue(Cols.Ubicacion));            
                // Estado, Fecha_Crea and the inactivation columns are not written by this insert;
                // values in Cols for them are ignored.
                _SQL.Into("Documento_Usuario_Crea", new TValue(Cols.Usuario_Crea));                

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
        /// Builds a filtered listing for one company. Optional filters are added only when the
        /// parameter is set. On success the rows go to ColsList. No rows returns false with a
        /// message, but unlike ListKey nothing is logged.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                // Inner joins drop any document whose employee or document type has no match for
                // the same company.
                TJoin JoinEmpleado = new TJoin(TTipoJoin.Inner, "Pl_Empleados", "E");
                JoinEmpleado.Where(new TField("E", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                JoinEmpleado.Where(new TField("E", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));

                TJoin JoinTipoDocumento = new TJoin(TTipoJoin.Inner, "RH_Tipo_Documentos", "T");
                JoinTipoDocumento.Where(new TField("T", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                JoinTipoDocumento.Where(new TField("T", "id"), OperadoresFiltros.Igual, new TField("A", "TipoDocumento_id"));


                TQuery _SQL = new TQuery(_Transaccion.Conexion);
                _SQL.Selected(new TField("A", "Empresa"));
                _SQL.Selected(new TField("A", "Empleado"));
                _SQL.Selected(new TField("A", "TipoDocumento_id"));
                _SQL.Selected(new TField("A", "Documento_Nombre"));
                _SQL.Selected(new TField("A", "Documento_Estado"));
                _SQL.Selected(new TField("A", "Documento_Descripcion"));
                _SQL.Selected(new TField("A", "Documento_Fecha_Obtencion"));
                _SQL.Selected(new TField("A", "Documento_Ubicacion"));
                _SQL.Selected(new TField("A", "Documento_Fecha_Crea"));
                _SQL.Selected(new TField("A", "Documento_Usuario_Crea"));
                _SQL.Selected(new TField("A", "Documento_Fecha_Inactiva"));
                _SQL.Selected(new TField("A", "Documento_Usuario_Inactiva"));
                _SQL.Selected(new TField("A", "Documento_Motivo_Anula"));

                // Builds the full name from trimmed Nombre, Apellido1 and Apellido2 joined with
                // spaces. For example, "Ana ", "Ruiz" and "Mora" give "Ana Ruiz Mora" under the
                // alias NomCompleto.
                _SQL.Selected(new TConcat(new TConcat(new TTrim(new TField("E", "Nombre")), new TTrim(new TField("E", "Apellido1")), " "), new TTrim(new TField("E", "Apellido2")), "NomCompleto", " "));
                _SQL.Selected(new TField("T", "Descripcion", "NombreTipodoc"));

                _SQL.From( new TFrom("RH_DocumentosxEmpleado", "A" , true));

                _SQL.From( JoinEmpleado);                
                _SQL.From( JoinTipoDocumento);

                // Company is the only filter that is always applied.
                _SQL.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                // Zero or negative values mean all employees, and the same rule holds for TipoDoc
                // below.
                if (pParam.Empleado > 0)
                {
                    _SQL.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(pParam.Empleado));
                }
                // Both null and an empty name skip the filter. Otherwise the name is matched with
                // Like through TConjunto, not with equality.
                if (pParam.Nombre != null && pParam.Nombre.Length > 0)
                {
                    _SQL.Where(new TField("A", "Documento_Nombre"), OperadoresFiltros.Like, new TConjunto(pParam.Nombre));
                }
                if (pParam.TipoDoc >0)
                {
                    _SQL.Where(new TField("A", "TipoDocumento_id"), OperadoresFiltros.Igual, new TValue(pParam.TipoDoc));
                }
                // Filters on the employee's status in Pl_Empleados, not on the document's own
                // status, which EstadoDoc handles.
                if (pParam.SoloActivos)
                {
                    _SQL.Where(new TField("E", "Estado"), OperadoresFiltros.Igual, new TValue("A"));
                }
                if (pParam.EstadoDoc != null && pParam.EstadoDoc.Length >0)
                {
                    _SQL.Where(new TField("A", "Documento_Estado"), OperadoresFiltros.Igual, new TValue(pParam.EstadoDoc));
                }

                // Results are sorted by document name, so ColsList keeps that order.
                _SQL.OrdenBy("A", "Documento_Nombre", TipoOrden.Asc);

                if (_SQL.Open())
                {
                    // Clear() runs before the query table is added. The loaders always read
                    // _Data.Tables[0].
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
        /// Loads the single record matching the four-part key in Cols and replaces Cols with it.
        /// The query is the same as in Listar, but all key columns are filtered by equality. If
        /// several rows ever matched, only the first is kept.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TJoin JoinEmpleado = new TJoin(TTipoJoin.Inner, "Pl_Empleados", "E");
                JoinEmpleado.Where(new TField("E", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                JoinEmpleado.Where(new TField("E", "Empleado"), OperadoresFiltros.Igual, new TField("A", "Empleado"));

                TJoin JoinTipoDocumento = new TJoin(TTipoJoin.Inner, "RH_Tipo_Documentos", "T");
                JoinTipoDocumento.Where(new TField("T", "Empresa"), OperadoresFiltros.Igual, new TField("A", "Empresa"));
                JoinTipoDocumento.Where(new TField("T", "id"), OperadoresFiltros.Igual, new TField("A", "TipoDocumento_id"));


                TQuery _SQL = new TQuery(_Transaccion.Conexion);
                _SQL.Selected(new TField("A", "Empresa"));
                _SQL.Selected(new TField("A", "Empleado"));
                _SQL.Selected(new TField("A", "TipoDocumento_id"));
                _SQL.Selected(new TField("A", "Documento_Nombre"));
                _SQL.Selected(new TField("A", "Documento_Estado"));
                _SQL.Selected(new TField("A", "Documento_Descripcion"));
                _SQL.Selected(new TField("A", "Documento_Fecha_Obtencion"));
                _SQL.Selected(new TField("A", "Documento_Ubicacion"));
                _SQL.Selected(new TField("A", "Documento_Fecha_Crea"));
                _SQL.Selected(new TField("A", "Documento_Usuario_Crea"));
                _SQL.Selected(new TField("A", "Documento_Fecha_Inactiva"));
                _SQL.Selected(new TField("A", "Documento_Usuario_Inactiva"));
                _SQL.Selected(new TField("A", "Documento_Motivo_Anula"));

                _SQL.Selected(new TConcat(new TConcat(new TTrim(new TField("E", "Nombre")), new TTrim(new TField("E", "Apellido1")), " "), new TTrim(new TField("E", "Apellido2")), "NomCompleto", " "));
                _SQL.Selected(new TField("T", "Descripcion", "NombreTipoDoc"));

                _SQL.From(new TFrom("RH_DocumentosxEmpleado", "A", true));

                _SQL.From(JoinEmpleado);
                _SQL.From(JoinTipoDocumento);

                _SQL.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                _SQL.Where(new TField("A", "Empleado"), OperadoresFiltros.Igual, new TValue(Cols.Empleado));
                _SQL.Where(new TField("A", "TipoDocumento_id"), OperadoresFiltros.Igual, new TValue(Cols.IdTipoDocumento));
                _SQL.Where(new TField("A", "Documento_Nombre"), OperadoresFiltros.Igual, new TValue(Cols.Nombre));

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
                        // A missing key is logged, unlike an empty Listar, so callers can tell the
                        // two apart through the log.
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
        /// Replaces ColsList with a new list built row by row from the loaded table.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList = new List<TRegDocumentosxEmpleado>();
            foreach (DataRow item in _Data.Tables[0].Rows)
            {
                TRegDocumentosxEmpleado ColsX = new TRegDocumentosxEmpleado();
                ColsX = Record_Col(item);
                ColsList.Add(ColsX);
            }
        }
        /// <summary>
        /// Takes only row 0 of the loaded table. Callers reach it only after RowCount &gt; 0 has
        /// been checked.
        /// </summary>
        private void Record_Load()
        {
            Cols = new TRegDocumentosxEmpleado();
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }
        /// <summary>
        /// Maps one result row to a record by column name or alias. Field&lt;T&gt; needs the stored
        /// type to match T exactly, so a change in a column's type breaks this mapping.
        /// </summary>
        private TRegDocumentosxEmpleado Record_Col(DataRow pItem)
        {

            TRegDocumentosxEmpleado Col = new TRegDocumentosxEmpleado();
            Col.Empresa = pItem.Field<int>("Empresa");
            Col.Empleado = pItem.Field<int>("Empleado");
            // The type id is read as Int16, so the column must come back as a smallint-sized value
            // for this cast to work.
            Col.IdTipoDocumento = pItem.Field<System.Int16>("TipoDocumento_id");
            Col.Nombre = pItem.Field<string>("Documento_Nombre");
            Col.Estado = pItem.Field<string>("Documento_Estado");
            Col.Descripcion = pItem.Field<string>("Documento_Descripcion");
            Col.FechaObtencion = pItem.Field<DateTime>("Documento_Fecha_Obtencion");
            Col.Ubicacion = pItem.Field<string>("Documento_Ubicacion");
            Col.Fecha_Crea = pItem.Field<DateTime>("Documento_Fecha_Crea");
            Col.Usuario_Crea = pItem.Field<string>("Documento_Usuario_Crea");
            Col.Fecha_Inactiva = pItem.Field<DateTime>("Documento_Fecha_Inactiva");
            Col.Usuario_Inactiva = pItem.Field<string>("Documento_Usuario_Inactiva");
            Col.Motivo_Anula = pItem.Field<string>("Documento_Motivo_Anula");

             // These two come from the joined tables through the aliases set in the queries, not
             // from RH_DocumentosxEmpleado.
             Col.NombreTipoDoc = pItem.Field<string>("NombreTipoDoc");
            Col.NomCompleto= pItem.Field<string>("NomCompleto");

            return Col;
        }
       
    }
}
