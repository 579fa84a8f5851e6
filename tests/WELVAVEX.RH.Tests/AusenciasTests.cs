/*
 * Exercises the permit, incapacity and suspension data managers against the shared test database,
 * with each test using its own company number. Factory methods build fully populated records
 * spanning Dia10 through Dia15. Each test chains Guardar, Modificar, status updates, ListKey and
 * Eliminar on one manager, reading key lookups from Cols and query results from ColsList.
 * Employees and periodic headers are inserted through Bd so that joined queries can return full
 * names and header rows.
 */
using System;
using System.Linq;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    public class AusenciasTests
    {
        /// <summary>
        /// Every fixture range runs from Dia10 to Dia15, so Dia12 lies inside all of them and
        /// serves as the filter day.
        /// </summary>
        static readonly DateTime Dia10 = new DateTime(2026, 3, 10), Dia12 = new DateTime(2026, 3, 12), Dia15 = new DateTime(2026, 3, 15);

        /// <summary>
        /// A permit with six days to apply and six days of balance; the optional detail id lets
        /// tests group rows for Eliminar_PorListaIdDetalle.
        /// </summary>
        internal static TRegPermisos Permiso(int pEmpresa, int pNumero, int pIdDetalleAP = 0) => new TRegPermisos
        {
            Empresa = pEmpresa, Empleado = 1, Numero = pNumero, Tipo = "CG", Desde = Dia10, Hasta = Dia15, DiasAAplicar = 6m, DiasSaldo = 6m,
            Motivo = "Boda", Estado = "A", idDetalleAP = pIdDetalleAP, Info_Desde = Dia10, Info_Hasta = Dia15, Usuario_Modifica = "ana", Usuario_Fecha_Actualiza = DateTime.Now
        };

        /// <summary>
        /// pTipo must be an existing incapacity type id wherever a test reads the type description
        /// back, so callers take it from TipoIncapacidad.
        /// </summary>
        internal static TRegIncapacidad Incapacidad(int pEmpresa, int pNumero, int pTipo, int pIdDetalleAP = 0) => new TRegIncapacidad
        {
            Empresa = pEmpresa, Empleado = 1, Numero = pNumero, Tipo = pTipo, Desde = Dia10, Hasta = Dia15, DiasAAplicar = 6m, DiasAplicados = 0m, Motivo = "Gripe",
            Estado = "A", IdDetalleAP = pIdDetalleAP, MontoPagoDia = 20m, Info_Desde = Dia10, Info_Hasta = Dia15, Usuario_Modifica = "ana", Usuario_Fecha_Actualiza = DateTime.Now
        };

        /// <summary>
        /// Unlike the other two factories, this one sets no Tipo and no Usuario_Fecha_Actualiza.
        /// </summary>
        static TRegSuspension Suspension(int pEmpresa, int pNumero, int pIdDetalleAP = 0) => new TRegSuspension
        {
            Empresa = pEmpresa, Empleado = 1, Numero = pNumero, Desde = Dia10, Hasta = Dia15, DiasAAplicar = 6m, DiasSaldo = 6m, Motivo = "Falta",
            Estado = "A", idDetalleAP = pIdDetalleAP, Info_Desde = Dia10, Info_Hasta = Dia15, Usuario_Modifica = "ana"
        };

        /// <summary>
        /// Saves a type and recovers its database-assigned id by listing on the description; Single
        /// fails the test if that text already exists, so each caller passes a distinct one.
        /// </summary>
        static int TipoIncapacidad(string pDescripcion)
        {
            var Tipos = new TTipoIncapacidad(Bd.Conexion) { Cols = new TRegTipoIncapacidad { Tipo = "E", Descripcion = pDescripcion, TipoPago = "P", DiasPaga = 3, PorcentajePaga = 60m, Tipo_CalculoDeduccion = "D" } };
            Assert.True(Tipos.Guardar(), Tipos.MsgError);
            Assert.True(Tipos.Listar(new ParamFilter { Descripcion = pDescripcion }), Tipos.MsgError);
            return Tipos.ColsList.Single().id;
        }

        [Fact]
        public void Permisos_Mantenimiento()
        {
            var m = new TPermisos(Bd.Conexion) { Cols = Permiso(118, 71) };
            Assert.True(m.Guardar(), m.MsgError);
            m.Cols.DiasSaldo = 4m;
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols.Estado = "N";
            m.Cols.Usuario_Modifica = "luis";
            Assert.True(m.ActualizarEstado(), m.MsgError);
            // Replacing Cols with a key-only record shows that ListKey reloads every field from
            // the database instead of keeping earlier values.
            m.Cols = new TRegPermisos { Empresa = 118, Empleado = 1, Numero = 71 };
            Assert.True(m.ListKey(), m.MsgError);
            // DiasSaldo 4 comes from Modificar and the state and user come from ActualizarEstado,
            // so both updates must have been stored.
            Assert.Equal(("CG", Dia10, 4m, "N", "luis"), (m.Cols.Tipo, m.Cols.Desde, m.Cols.DiasSaldo, m.Cols.Estado, m.Cols.Usuario_Modifica));

            Assert.True(m.Eliminar(), m.MsgError);
            // A missing key makes ListKey return false.
            Assert.False(m.ListKey());
        }

        [Fact]
        public void Permisos_SeEncuentranEnUnDiaDentroDeSuRango()
        {
            // The employee row is needed for the NomCompleto join checked below.
            Bd.Empleado(120, 1, "Ana");
            Assert.True(new TPermisos(Bd.Conexion) { Cols = Permiso(120, 72) }.Guardar());
            // The same Numero under another company checks that Listar keeps to the filtered
            // Empresa.
            Assert.True(new TPermisos(Bd.Conexion) { Cols = Permiso(1120, 72) }.Guardar());
            // This header runs from the day before Dia12 to the day after, so Dia12 also falls
            // inside it.
            Bd.Encabezado(120, 1, 73, "PE", "CG", new DateTime(2026, 3, 11), new DateTime(2026, 3, 13));

            var m = new TPermisos(Bd.Conexion);
            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 120, Numero = "", Fecha = Dia12 }), m.MsgError);
            // Listar fills ColsList but keeps the same Cols instance.
            Assert.Same(Actual, m.Cols);
            Assert.Equal(72, m.ColsList.Single().Numero);
            // A day after every range matches nothing, and Listar then returns false.
            Assert.False(m.Listar(new ParamFilter { Empresa = 120, Fecha = new DateTime(2026, 3, 20) }));

            Assert.True(m.ConsultarDetallePermisosEmpleado(new ParamFilter { Empresa = 120, Numero = "", Fecha = Dia12 }), m.MsgError);
            // NomCompleto joins the two surnames and then the name, as Bd.Empleado inserted them.
            Assert.Equal((72, "Mora Solis Ana"), (m.ColsList.Single().Numero, m.ColsList.Single().NomCompleto));

            Assert.True(m.ConsultarDetallePermisosEncabezado(new ParamFilter { Empresa = 120, Numero = "", Fecha = Dia12, EstadoHoras = "A" }), m.MsgError);
            // The saved permit comes back as version "V" with its own Desde, and the header from
            // Bd.Encabezado comes back as "N".
            Assert.Equal(new[] { (72, "V", Dia10), (73, "N", new DateTime(2026, 3, 11)) }, m.ColsList.Select(p => (p.Numero, p.Version, p.Desde)));
        }

        [Fact]
        public void Permisos_SeBorranPorListaDeDetalles()
        {
            var m = new TPermisos(Bd.Conexion);
            foreach (var (Numero, IdDetalle) in new[] { (74, 5), (75, 6), (76, 7) })
            {
                m.Cols = Permiso(121, Numero, IdDetalle);
                Assert.True(m.Guardar(), m.MsgError);
            }
            // An incapacity sharing detail id 5 in the same company checks that the permit
            // deletion leaves the other table alone.
            Assert.True(new TIncapacidad(Bd.Conexion) { Cols = Incapacidad(121, 77, 1, 5) }.Guardar());

            // Ids travel as comma-separated text; 5 and 6 remove permits 74 and 75, which leaves
            // 76.
            Assert.True(m.Eliminar_PorListaIdDetalle(121, 1, "5,6"), m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 121 }));
            Assert.Equal(76, m.ColsList.Single().Numero);
            Assert.True(new TIncapacidad(Bd.Conexion).Listar(new ParamFilter { Empresa = 121 }));
        }

        [Fact]
        public void Incapacidades_ConSuTipoYSuEncabezado()
        {
            Bd.Empleado(122, 1, "Ana");
            int Tipo = TipoIncapacidad("Enfermedad J18");
            var m = new TIncapacidad(Bd.Conexion);
            // Record 81 has no detail id, while 82 and 83 are tied to details 5 and 6.
            foreach (var (Numero, IdDetalle) in new[] { (81, 0), (82, 5), (83, 6) })
            {
                m.Cols = Incapacidad(122, Numero, Tipo, IdDetalle);
                Assert.True(m.Guardar(), m.MsgError);
            }
            // The type id is passed as text because Bd.Encabezado takes Tipo as a string.
            Bd.Encabezado(122, 1, 84, "IN", Tipo.ToString(), Dia10, Dia12);

            m.Cols = Incapacidad(122, 81, Tipo);
            m.Cols.DiasAplicados = 2m;
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols.Estado = "P";
            Assert.True(m.ModificarEstado(), m.MsgError);
            m.Cols = new TRegIncapacidad { Empresa = 122, Empleado = 1, Numero = 81 };
            Assert.True(m.ListKey(), m.MsgError);
            // MontoPagoDia keeps the value 20 from Guardar through both updates.
            Assert.Equal((Tipo, 2m, "P", 20m), (m.Cols.Tipo, m.Cols.DiasAplicados, m.Cols.Estado, m.Cols.MontoPagoDia));

            var Actual = m.Cols;
            // Record 81 is now "P", so the estado "A" filter leaves 82 and 83; they are sorted
            // because the test does not rely on result order.
            Assert.True(m.Listar(new ParamFilter { Empresa = 122, Numero = "", intTipo = Tipo, Fecha = Dia12, EstadoHoras = "A" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(new[] { 82, 83 }, m.ColsList.Select(i => i.Numero).OrderBy(n => n));
            Assert.False(m.Listar(new ParamFilter { Empresa = 122, Fecha = new DateTime(2026, 3, 20) }));

            // Only 81 carries estado "P", and it comes back with the joined type description and
            // full name.
            Assert.True(m.ConsultarDetalleIncapacidadPorEstado(new ParamFilter { Empresa = 122, Numero = "", EstadoHoras = "P" }), m.MsgError);
            Assert.Equal(("Enfermedad J18", "Mora Solis Ana", 81), (m.ColsList.Single().TipoDesc, m.ColsList.Single().NomCompleto, m.ColsList.Single().Numero));

            // Only saved row 81 matches "P", and it has version "V".
            Assert.True(m.ConsultaIncapacidadEncabezado(122, "P", "IN"), m.ColsList.FirstOrDefault()?.MsgError);
            Assert.Equal((81, "V"), (m.ColsList.Single().Numero, m.ColsList.Single().Version));
            // Only header 84 comes back, as version "N"; it was inserted with DiasAAplicar 5 and
            // DiasSaldo 3, and the query reports DiasAplicados 2 for it.
            Assert.True(m.ConsultaIncapacidadEncabezado(122, "A", "IN"), m.ColsList.FirstOrDefault()?.MsgError);
            TRegIncapacidad Periodica = m.ColsList.Single();
            Assert.Equal((84, "N", "Enfermedad J18", 2m), (Periodica.Numero, Periodica.Version, Periodica.TipoDesc, Periodica.DiasAplicados));

            // Detail 5 removes 82; 81 is "P", so only 83 still matches estado "A".
            Assert.True(m.Eliminar_PorListaIdDetalle(122, 1, "5"), m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 122, EstadoHoras = "A" }));
            Assert.Equal(83, m.ColsList.Single().Numero);

            m.Cols = new TRegIncapacidad { Empresa = 122, Empleado = 1, Numero = 81 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void Suspensiones_ConSuEncabezado()
        {
            Bd.Empleado(123, 1, "Ana");
            var m = new TSuspension(Bd.Conexion);
            foreach (var (Numero, IdDetalle) in new[] { (91, 0), (92, 5), (93, 6) })
            {
                m.Cols = Suspension(123, Numero, IdDetalle);
                Assert.True(m.Guardar(), m.MsgError);
            }
            // An empty Tipo is passed because suspension records carry none; this header covers
            // Dia12 through Dia15.
            Bd.Encabezado(123, 1, 94, "SU", "", Dia12, Dia15);

            m.Cols = Suspension(123, 91);
            m.Cols.DiasSaldo = 1m;
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols.Estado = "P";
            Assert.True(m.ModificarEstado(), m.MsgError);
            m.Cols = new TRegSuspension { Empresa = 123, Empleado = 1, Numero = 91 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((1m, "P"), (m.Cols.DiasSaldo, m.Cols.Estado));

            var Actual = m.Cols;
            // Record 91 was moved to "P", so only 92 and 93 match.
            Assert.True(m.Listar(new ParamFilter { Empresa = 123, Numero = "", Fecha = Dia12, EstadoHoras = "A" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(new[] { 92, 93 }, m.ColsList.Select(s => s.Numero).OrderBy(n => n));
            Assert.False(m.Listar(new ParamFilter { Empresa = 123, Fecha = new DateTime(2026, 3, 20) }));

            Assert.True(m.ConsultarDetalleSuspensionPorEstado(new ParamFilter { Empresa = 123, Numero = "", EstadoHoras = "P" }), m.MsgError);
            Assert.Equal((91, "Mora Solis Ana"), (m.ColsList.Single().Numero, m.ColsList.Single().NomCompleto));

            // Unlike the incapacity query, the saved "A" rows 92 and 93 come back here as "V" next
            // to header 94 as "N".
            Assert.True(m.ConsultaSuspensionEncabezado(123, "A", "SU"), m.ColsList.FirstOrDefault()?.MsgError);
            Assert.Equal(new[] { (92, "V"), (93, "V"), (94, "N") }, m.ColsList.Select(s => (s.Numero, s.Version)).OrderBy(s => s.Numero));

            // The id list is given in parentheses with spaces here, and the call still succeeds.
            Assert.True(m.Eliminar_PorListaIdDetalle(123, 1, "(5, 6)"), m.MsgError);
            // With 92 and 93 gone and 91 at "P", no row is left, so Listar returns false.
            Assert.False(m.Listar(new ParamFilter { Empresa = 123, EstadoHoras = "A" }));

            m.Cols = new TRegSuspension { Empresa = 123, Empleado = 1, Numero = 91 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }
    }
}
