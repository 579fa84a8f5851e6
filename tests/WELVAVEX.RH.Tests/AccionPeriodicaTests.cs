/*
 * Runs the periodic-action header and detail managers against the test database through Bd. Each
 * test writes under its own Empresa, 124 to 127. The header test is a single chain: each step
 * reads rows left by the step before it. The detail tests cover estado filters, bulk annulment,
 * deletion, and removal of linked permissions and incapacities.
 */
using System;
using System.Linq;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    public class AccionPeriodicaTests
    {
        /// <summary>
        /// Builds a full header for empresa 124, empleado 1, with Fecha five days before Desde.
        /// Numero stays 0, and Guardar fills it in.
        /// </summary>
        static TRegAccionPeriodicoEncabezado Encabezado(DateTime pDesde, DateTime pHasta) => new TRegAccionPeriodicoEncabezado
        {
            Empresa = 124, Empleado = 1, TipoAccion = "VA", Fecha = pDesde.AddDays(-5), Comentario = "Vacaciones", Estado = "A", Desde = pDesde, Hasta = pHasta,
            DiasAAplicar = 5m, DiasSaldo = 5m, Motivo = "Descanso", CantPendienteVac = 7.5, Tipo = "V", MontoPagoDia = 0m, Info_Desde = pDesde, Info_Hasta = pHasta, Usuario_Modifica = "ana"
        };

        /// <summary>
        /// Builds a one-day line for April 2026. Only day 3 is flagged UltimoReg, so a read-back
        /// can check that the flag survives.
        /// </summary>
        static TRegAccionPeriodicoDetalle Linea(int pEmpresa, int pEmpleado, int pNumero, int pDia, string pEstado = "A") => new TRegAccionPeriodicoDetalle
        {
            Empresa = pEmpresa, Empleado = pEmpleado, Numero = pNumero, Estado = pEstado, Desde = new DateTime(2026, 4, pDia), Hasta = new DateTime(2026, 4, pDia),
            DiasAAplicar = 1m, UltimoReg = pDia == 3, Usuario_Modifica = "ana"
        };

        [Fact]
        public void Encabezado_SeNumeraConAccionPYSeValidanFechas()
        {
            // Guardar writes the assigned number into Cols.Numero. The second save must get the
            // next one, for example 40 then 41.
            var m = new TAccionPeriodicoEncabezado(Bd.Conexion) { Cols = Encabezado(new DateTime(2026, 4, 1), new DateTime(2026, 4, 10)) };
            Assert.True(m.Guardar(), m.MsgError);
            int Primero = m.Cols.Numero;
            m.Cols = Encabezado(new DateTime(2026, 5, 1), new DateTime(2026, 5, 5));
            Assert.True(m.Guardar(), m.MsgError);
            Assert.Equal(Primero + 1, m.Cols.Numero);

            // Modificar and Anular act on the May header still held in Cols. ListKey then rereads
            // it by key and must see the new comment, Estado N and the unchanged CantPendienteVac.
            m.Cols.Comentario = "Vacaciones de mayo";
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols.Estado = "N";
            Assert.True(m.Anular(), m.MsgError);
            m.Cols = new TRegAccionPeriodicoEncabezado { Empresa = 124, Empleado = 1, Numero = Primero + 1 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(("Vacaciones de mayo", "N", 7.5, new DateTime(2026, 5, 5)), (m.Cols.Comentario, m.Cols.Estado, m.Cols.CantPendienteVac, m.Cols.Hasta));

            // ActualizarEstado needs only the key, Estado and Usuario_Modifica. Listar leaves Cols
            // as the same object and fills ColsList in Numero order: (Primero, P) then (Primero +
            // 1, N).
            m.Cols = new TRegAccionPeriodicoEncabezado { Empresa = 124, Empleado = 1, Numero = Primero, Estado = "P", Usuario_Modifica = "luis" };
            Assert.True(m.ActualizarEstado(), m.MsgError);
            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 124, Empleado = 1, Numero = "", Tipo = "VA" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(new[] { (Primero, "P"), (Primero + 1, "N") }, m.ColsList.Select(e => (e.Numero, e.Estado)));

            // The stored headers are April 1 to 10 with Estado P and May 1 to 5 with Estado N. The
            // ranges 5 to 20 April and 3 to 6 April return true; 2 to 3 May, inside the May
            // header, returns false.
            m.Cols = new TRegAccionPeriodicoEncabezado { Empresa = 124, Empleado = 1, Numero = 0, TipoAccion = "VA", Desde = new DateTime(2026, 4, 5), Hasta = new DateTime(2026, 4, 20) };
            Assert.True(m.ValidarFechas(), m.MsgError);
            Assert.Equal((1, "VA"), (m.Cols.Empleado, m.Cols.TipoAccion));
            m.Cols = new TRegAccionPeriodicoEncabezado { Empresa = 124, Empleado = 1, Numero = 0, Desde = new DateTime(2026, 4, 3), Hasta = new DateTime(2026, 4, 6) };
            Assert.True(m.ValidarFechas(), m.MsgError);
            m.Cols = new TRegAccionPeriodicoEncabezado { Empresa = 124, Empleado = 1, Numero = 0, Desde = new DateTime(2026, 5, 2), Hasta = new DateTime(2026, 5, 3) };
            Assert.False(m.ValidarFechas());

            // Putting the AccionP counter at Int32.MaxValue leaves no int for the next number, so
            // Guardar must return false. The finally block restores the saved value for later
            // tests.
            object AccionP = Bd.Valor("SELECT Consecutivo FROM PL_Consecutivos WHERE Empresa = 999999 AND Tipo = 'AccionP'");
            Bd.Sql("UPDATE PL_Consecutivos SET Consecutivo = 2147483647 WHERE Empresa = 999999 AND Tipo = 'AccionP'");
            try
            {
                m.Cols = Encabezado(new DateTime(2026, 6, 1), new DateTime(2026, 6, 5));
                Assert.False(m.Guardar());
            }
            finally
            {
                Bd.Sql("UPDATE PL_Consecutivos SET Consecutivo = @p0 WHERE Empresa = 999999 AND Tipo = 'AccionP'", AccionP);
            }

            m.Cols = new TRegAccionPeriodicoEncabezado { Empresa = 124, Empleado = 1, Numero = Primero };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void Encabezado_DeUnaAccionDeGrupo()
        {
            // Header 95 has no employee, and number 96 has only an action row in estado P. The
            // error text comes from the first row, and ?. gives null when there is none.
            Bd.Encabezado(125, null, 95, "VA", "V", new DateTime(2026, 4, 1), new DateTime(2026, 4, 3));
            Bd.Accion(125, null, 96, "P");
            var m = new TAccionPeriodicoEncabezado(Bd.Conexion);

            Assert.True(m.ConsultaEncabezadoAccionPersonal(125, 95), m.ColsList.FirstOrDefault()?.MsgError);
            Assert.Equal((0, "VA", new DateTime(2026, 4, 3)), (m.ColsList.Single().Empleado, m.ColsList.Single().TipoAccion, m.ColsList.Single().Hasta));
            Assert.True(m.ConsultaEncabezadoAccionPersonal(125, 96), m.ColsList.FirstOrDefault()?.MsgError);
            // A null employee reads back as 0. With no header row, number 96 reports TipoAccion
            // AP, Fecha 1 March 2026 and Desde 1 January 1900.
            Assert.Equal(("AP", new DateTime(2026, 3, 1), new DateTime(1900, 1, 1)), (m.ColsList.Single().TipoAccion, m.ColsList.Single().Fecha, m.ColsList.Single().Desde));
        }

        [Fact]
        public void Detalle_LineasPorEstado()
        {
            // Saves lines for days 1 to 3 in estado A for empleado 1, plus one line in estado P
            // for empleado 0, all under number 97.
            var m = new TAccionPeriodicoDetalle(Bd.Conexion);
            foreach (var Dia in new[] { 1, 2, 3 })
            {
                m.Cols = Linea(126, 1, 97, Dia);
                Assert.True(m.Guardar(), m.MsgError);
            }
            m.Cols = Linea(126, 0, 97, 4, "P");
            Assert.True(m.Guardar(), m.MsgError);

            // Descripcion carries the estado filter here. The three lines need distinct IdDetalle
            // values, which Ids keeps for the deletes below.
            Assert.True(m.Listar(new ParamFilter { Empresa = 126, Empleado = 1, Numero = "97", Descripcion = "A" }), m.MsgError);
            int[] Ids = m.ColsList.Select(l => l.IdDetalle).ToArray();
            Assert.Equal(3, Ids.Distinct().Count());
            Assert.True(m.ColsList.Single(l => l.Desde.Day == 3).UltimoReg);

            // Moving day 2 to P leaves empleado 1 with A, P, A. The query then returns one row,
            // empleado 1 in P, and leaves out the empleado 0 line even though it is also P.
            m.Cols = m.ColsList.Single(l => l.Desde.Day == 2);
            m.Cols.Estado = "P";
            m.Cols.Usuario_Modifica = "ana";
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListarPorEstadoDistintoDe(126, 97, "A"), m.MsgError);
            Assert.Equal((1, "P"), (m.ColsList.Single().Empleado, m.ColsList.Single().Estado));

            m.Cols = Linea(126, 1, 97, 1);
            var Actual = m.Cols;
            Assert.True(m.ListarDias(), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);

            // AnularGral moves lines from EstadoAct A to Estado N. The two A lines, days 1 and 3,
            // become N, so the N listing holds 2 rows.
            m.Cols = new TRegAccionPeriodicoDetalle { Empresa = 126, Empleado = 1, Numero = 97, Estado = "N", EstadoAct = "A", Usuario_Modifica = "luis" };
            Assert.True(m.AnularGral(), m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 126, Empleado = 1, Numero = "97", Descripcion = "N" }), m.MsgError);
            Assert.Equal(2, m.ColsList.Count);

            // An empty Descripcion lists every estado. Deleting Ids[0] leaves 2 of 3 lines;
            // IdDetalle 0 removes the rest, and Listar then returns false.
            Assert.True(m.Eliminar(126, 1, 97, Ids[0]), m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 126, Empleado = 1, Numero = "97", Descripcion = "" }));
            Assert.Equal(2, m.ColsList.Count);
            Assert.True(m.Eliminar(126, 1, 97, 0), m.MsgError);
            Assert.False(m.Listar(new ParamFilter { Empresa = 126, Empleado = 1, Numero = "97", Descripcion = "" }));
        }

        [Fact]
        public void Detalle_BorraLasAusenciasLigadas()
        {
            var m = new TAccionPeriodicoDetalle(Bd.Conexion);
            foreach (var Dia in new[] { 1, 2 })
            {
                m.Cols = Linea(127, 1, 98, Dia);
                Assert.True(m.Guardar(), m.MsgError);
            }
            Assert.True(m.Listar(new ParamFilter { Empresa = 127, Empleado = 1, Numero = "", Descripcion = "A" }), m.MsgError);
            int[] Ids = m.ColsList.Select(l => l.IdDetalle).ToArray();
            Assert.True(new TPermisos(Bd.Conexion) { Cols = AusenciasTests.Permiso(127, 1, Ids[0]) }.Guardar());
            Assert.True(new TPermisos(Bd.Conexion) { Cols = AusenciasTests.Permiso(127, 2, Ids[1]) }.Guardar());
            Assert.True(new TIncapacidad(Bd.Conexion) { Cols = AusenciasTests.Incapacidad(127, 3, 1, Ids[0]) }.Guardar());

            // With PE, only the two permissions of empresa 127 go and the incapacity stays. With
            // IN, the incapacity goes as well.
            Assert.True(m.EliminarAccionPDetaLigue(127, 1, 98, "A", "PE"), m.MsgError);
            Assert.False(new TPermisos(Bd.Conexion).Listar(new ParamFilter { Empresa = 127 }));
            Assert.True(new TIncapacidad(Bd.Conexion).Listar(new ParamFilter { Empresa = 127 }));
            Assert.True(m.EliminarAccionPDetaLigue(127, 1, 98, "A", "IN"), m.MsgError);
            Assert.False(new TIncapacidad(Bd.Conexion).Listar(new ParamFilter { Empresa = 127 }));
        }
    }
}
