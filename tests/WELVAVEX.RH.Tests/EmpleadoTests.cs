/*
 * Runs the employee-level managers against the test database. One test covers children, which are
 * numbered per employee and deleted one at a time or all at once. The other covers documents per
 * employee, which are voided and then filtered. Each test fills a manager's Cols, calls Guardar,
 * reads the row back with ListKey, and lists with a ParamFilter into ColsList. Listar is expected
 * to leave Cols as the same object.
 */
using System;
using System.Linq;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    public class EmpleadoTests
    {
        [Fact]
        public void Hijos_SeNumeranPorEmpleadoYSeBorranUnoOTodos()
        {
            var m = new THijos(Bd.Conexion);
            // Three children are saved in company 105, two for employee 1 and one for employee 2.
            // Linea is never set, so the checks below show that it is assigned per employee: 1 for
            // the first child and 2 for the second.
            foreach (var (Empleado, Nombre) in new[] { (1, "Sofía"), (1, "Mateo"), (2, "Lucía") })
            {
                m.Cols = new TRegHijos { Empresa = 105, Empleado = Empleado, Nombre = Nombre, Fec_Nacimiento = new DateTime(2015, 4, 2), Usuario = "ana", Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            m.Cols = new TRegHijos { Empresa = 105, Empleado = 1, Linea = 2 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(("Mateo", new DateTime(2015, 4, 2)), (m.Cols.Nombre, m.Cols.Fec_Nacimiento));

            // Kept so the test can check that Listar fills ColsList without replacing Cols.
            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 105, Empleado = 1 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(new[] { ("Mateo", 2), ("Sofía", 1) }, m.ColsList.Select(c => (c.Nombre, c.Linea)));

            // A positive line deletes just that child.
            m.Cols = new TRegHijos { Empresa = 105, Empleado = 1, Linea = 1 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 105, Empleado = 1 }));
            Assert.Equal("Mateo", m.ColsList.Single().Nombre);

            // A line of -1 deletes every child of employee 1. Employee 2's child survives, so the
            // delete is scoped to company and employee. Listar returns false when nothing matches.
            m.Cols = new TRegHijos { Empresa = 105, Empleado = 1, Linea = -1 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.Listar(new ParamFilter { Empresa = 105, Empleado = 1 }));
            Assert.True(m.Listar(new ParamFilter { Empresa = 105, Empleado = 2 }));
        }

        [Fact]
        public void DocumentosPorEmpleado_SeAnulanYSeFiltran()
        {
            // The fourth argument of Bd.Empleado sets the employee's state. Employee 2 is seeded
            // as "I" for the SoloActivos filter below.
            Bd.Empleado(106, 1, "Ana");
            Bd.Empleado(106, 2, "Luis", "I");
            // The documents below use IdTipoDocumento 1, so this must be the first document type
            // saved for company 106.
            var Tipos = new TTipoDocumentos(Bd.Conexion) { Cols = new TRegTipoDocumentos { Empresa = 106, Descripcion = "Título" } };
            Assert.True(Tipos.Guardar(), Tipos.MsgError);

            var m = new TDocumentosxEmpleado(Bd.Conexion);
            foreach (var (Empleado, Nombre) in new[] { (1, "Título universitario"), (2, "Título técnico") })
            {
                m.Cols = new TRegDocumentosxEmpleado { Empresa = 106, Empleado = Empleado, IdTipoDocumento = 1, Nombre = Nombre, Descripcion = "Copia", FechaObtencion = new DateTime(2020, 6, 1), Ubicacion = "Archivo 3", Usuario_Crea = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            // The document key is company, employee, type and name.
            m.Cols = new TRegDocumentosxEmpleado { Empresa = 106, Empleado = 1, IdTipoDocumento = 1, Nombre = "Título universitario" };
            Assert.True(m.ListKey(), m.MsgError);
            // ListKey also brings back the employee's full name and the type description. A newly
            // saved document is in state "A".
            Assert.Equal(("Ana Mora Solis", "Título", "A"), (m.Cols.NomCompleto, m.Cols.NombreTipoDoc, m.Cols.Estado));
            // Fecha_Crea is stamped with the current day on save. Fecha_Inactiva holds a fixed
            // sentinel value while the document is active.
            Assert.Equal((DateTime.Today, new DateTime(1900, 1, 1)), (m.Cols.Fecha_Crea.Date, m.Cols.Fecha_Inactiva));

            // Voiding is a Modificar with state "N", the voiding user and a reason. The check
            // below shows that Fecha_Inactiva becomes today.
            m.Cols.Estado = "N";
            m.Cols.Usuario_Inactiva = "luis";
            m.Cols.Motivo_Anula = "Vencido";
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListKey());
            Assert.Equal(("N", "luis", "Vencido", DateTime.Today), (m.Cols.Estado, m.Cols.Usuario_Inactiva, m.Cols.Motivo_Anula, m.Cols.Fecha_Inactiva.Date));

            // Local helper that returns only the document names of the list, in the order Listar
            // gives them.
            string[] Listar(ParamFilter pParam)
            {
                m.Listar(pParam);
                return m.ColsList.Select(c => c.Nombre).ToArray();
            }
            var Actual = m.Cols;
            Assert.Equal(new[] { "Título técnico", "Título universitario" }, Listar(new ParamFilter { Empresa = 106, TipoDoc = 1 }));
            // SoloActivos still returns the voided document, because it filters on the employee's
            // state (employee 2 is "I"). EstadoDoc filters on the document's own state, and Nombre
            // matches part of the name.
            Assert.Equal(new[] { "Título universitario" }, Listar(new ParamFilter { Empresa = 106, SoloActivos = true }));
            Assert.Equal(new[] { "Título técnico" }, Listar(new ParamFilter { Empresa = 106, EstadoDoc = "A" }));
            Assert.Equal(new[] { "Título técnico" }, Listar(new ParamFilter { Empresa = 106, Nombre = "técnico" }));
            Assert.Equal(new[] { "Título técnico" }, Listar(new ParamFilter { Empresa = 106, Empleado = 2 }));
            Assert.Same(Actual, m.Cols);

            // A second document for the same employee and type but with another name is a separate
            // key. Saving it leaves the voided document unchanged.
            m.Cols = new TRegDocumentosxEmpleado { Empresa = 106, Empleado = 1, IdTipoDocumento = 1, Nombre = "Copia del título universitario", FechaObtencion = new DateTime(2020, 6, 1), Usuario_Crea = "ana" };
            Assert.True(m.Guardar(), m.MsgError);
            m.Cols = new TRegDocumentosxEmpleado { Empresa = 106, Empleado = 1, IdTipoDocumento = 1, Nombre = "Título universitario" };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(("Título universitario", "N"), (m.Cols.Nombre, m.Cols.Estado));
        }
    }
}
