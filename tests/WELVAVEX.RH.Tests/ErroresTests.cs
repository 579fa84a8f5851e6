/*
 * Drives the failure paths of the managers: a key that isn't in the database, a statement the
 * database rejects, a delete blocked by detail rows, an id list that isn't all numbers, and an
 * unknown linked type. Each one reports through a false return and the text in MsgError, and
 * ListKey also writes a line to Trace.
 */
using System.Collections.Generic;
using System.Diagnostics;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    /// <summary>
    /// Los caminos de error en que descansan los managers.
    /// </summary>
    public class ErroresTests
    {
        /// <summary>
        /// Collects what is written to Trace through WriteLine so the test can inspect it. Write
        /// calls are discarded.
        /// </summary>
        class Mensajes : TraceListener
        {
            public readonly List<string> Lineas = new List<string>();
            public override void Write(string pMensaje) { }
            public override void WriteLine(string pMensaje) => Lineas.Add(pMensaje);
        }

        [Fact]
        public void ListKeySinRegistro_DevuelveFalseYLoAvisaASaveMsg()
        {
            var Avisos = new Mensajes();
            // Trace.Listeners is process-wide, so the listener is removed in finally to keep it
            // from seeing other tests' output.
            Trace.Listeners.Add(Avisos);
            try
            {
                var m = new TTipoCxC(Bd.Conexion) { Cols = new TRegTipoCxC { Empresa = 140, id = 1 } };
                Assert.False(m.ListKey());
                // The traced line is prefixed with the class and method name, while MsgError
                // carries only the message.
                Assert.Contains("TTipoCxC.ListKey: No se encontró el registro", Avisos.Lineas);
            }
            finally
            {
                Trace.Listeners.Remove(Avisos);
            }
            // Cada manager, con una llave que no está en la base, dice por qué no encontró nada.
            foreach (dynamic m in new TManagerTable[]
            {
                new TTipoDocumentos(Bd.Conexion), new TTipoIncapacidad(Bd.Conexion), new TTipoCxC(Bd.Conexion), new TTipoAccionInformativa(Bd.Conexion),
                new THijos(Bd.Conexion), new TDocumentosxEmpleado(Bd.Conexion), new TCategoriasAP(Bd.Conexion), new TCambioPuestos(Bd.Conexion),
                new TTraslado(Bd.Conexion), new TAumentos(Bd.Conexion), new TAumentosRetroActivos(Bd.Conexion), new TCese(Bd.Conexion),
                new THorasNoLaboradas(Bd.Conexion), new TPermisos(Bd.Conexion), new TIncapacidad(Bd.Conexion), new TSuspension(Bd.Conexion),
                new TAccionPeriodicoEncabezado(Bd.Conexion), new TPreLiquidacion(Bd.Conexion), new TPreLiquidacionCXC(Bd.Conexion),
                new TPreLiquidacionSalario(Bd.Conexion), new TPreLiquidacionSalDevengados(Bd.Conexion), new TLiquidacion(Bd.Conexion), new TRecargos(Bd.Conexion)
            })
            {
                // dynamic lets ListKey and MsgError be reached on every concrete manager. Each
                // Cols is left at its defaults, which matches no stored row.
                bool Encontrado = m.ListKey();
                string Nombre = m.GetType().Name;
                // The type name is part of the compared tuple so that a failure shows which
                // manager broke.
                Assert.Equal((Nombre, false, "No se encontró el registro"), (Nombre, Encontrado, (string)m.MsgError));
            }
        }

        [Fact]
        public void SentenciaQueLaBaseRechaza_DejaElMensajeDeLaBase()
        {
            var m = new TCambioPuestos(Bd.Conexion) { Cols = new TRegCambioPuestos { Empresa = 141, Empleado = 1, Numero = 1 } };
            Assert.True(m.Guardar(), m.MsgError);
            // Saving the same key twice fails, and MsgError holds the database's own duplicate-key
            // text.
            Assert.False(m.Guardar());
            Assert.Contains("Duplicate entry", m.MsgError);
        }

        [Fact]
        public void CargaDeAumentosConDetalle_NoSeElimina()
        {
            var Carga = new TCargaAumentoExcel(Bd.Conexion) { Cols = new TRegCargaAumentoExcel { Empresa = 142, Comentario = "Con detalle" } };
            Assert.True(Carga.Guardar(), Carga.MsgError);
            // Carga.Cols.Id is filled in by Guardar, which ties the detail row to this header.
            var Detalle = new TCargaAumentoExcelDetalle(Bd.Conexion) { ColsDetalle = new TRegCargaAumentoExcelDetalle { Empresa = 142, Id = Carga.Cols.Id, Empleado = 1 } };
            Assert.True(Detalle.GuardarDetalle(), Detalle.MsgError);

            // Eliminar refuses while detail rows exist, and the header can still be listed
            // afterwards.
            Assert.False(Carga.Eliminar());
            Assert.Equal("No se puede Eliminar si hay Datos en el Detalle de CargaAumentoExcel", Carga.MsgError);
            Assert.True(Carga.Listar(new ParamFilter { Empresa = 142, Id = Carga.Cols.Id }));
        }

        [Fact]
        public void ListaDeDetallesQueNoEsDeNumeros_NoBorraNada()
        {
            var m = new TPermisos(Bd.Conexion) { Cols = AusenciasTests.Permiso(143, 1, 5) };
            Assert.True(m.Guardar(), m.MsgError);
            // The id list contains text other than numbers, so it is rejected before any delete.
            // The permit saved above must still be listed.
            Assert.False(m.Eliminar_PorListaIdDetalle(143, 1, "5) OR (1=1"));
            Assert.Equal("Lista de detalles no válida", m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 143 }));
        }

        [Fact]
        public void AusenciasLigadasDeUnTipoDesconocido_DevuelveFalse()
        {
            var m = new TAccionPeriodicoDetalle(Bd.Conexion);
            // "XX" has no table mapped to it, so the call returns false without deleting.
            Assert.False(m.EliminarAccionPDetaLigue(144, 1, 1, "A", "XX"));
            Assert.Contains("no tiene tabla", m.MsgError);
        }
    }
}
