/*
 * Exercises the catalog managers for document types, incapacity types, receivable types and
 * informative action types, checking how each one assigns its id. Document and receivable types
 * are numbered per company, incapacity types take consecutive ids, and informative action types
 * get an id from the database. Every test saves, lists, modifies, reloads by key and deletes
 * through one manager instance. List calls fill ColsList and keep the same Cols.
 */
using System;
using System.Linq;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    public class CatalogosTests
    {
        [Fact]
        public void TiposDeDocumento_SeNumeranPorEmpresa()
        {
            var m = new TTipoDocumentos(Bd.Conexion);
            // Two types go into company 101 and one into 102, so the ids come out as 1 and 2 in
            // 101 and as 1 again in 102.
            foreach (var (Empresa, Descripcion) in new[] { (101, "Pasaporte"), (101, "Cedula"), (102, "Licencia") })
            {
                m.Cols = new TRegTipoDocumentos { Empresa = Empresa, Descripcion = Descripcion, Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            // Id 1 under company 102 reads back the third description, which shows that numbering
            // restarts per company.
            m.Cols = new TRegTipoDocumentos { Empresa = 102, Id = 1 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal("Licencia", m.Cols.Descripcion);

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 101 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);
            // The record is rebuilt with key fields and the new values only, and Modificar applies
            // it to id 2.
            m.Cols = new TRegTipoDocumentos { Empresa = 101, Id = 2, Descripcion = "Cédula de identidad", Usuario_Modifica = "luis" };
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 101 }), m.MsgError);
            Assert.Equal(new[] { "Cédula de identidad", "Pasaporte" }, m.ColsList.Select(c => c.Descripcion));
            // Ids are short here; after the rename, the expected order is id 2 before id 1.
            Assert.Equal(new short[] { 2, 1 }, m.ColsList.Select(c => c.Id));

            m.Cols = new TRegTipoDocumentos { Empresa = 101, Id = 1 };
            Assert.True(m.Eliminar(), m.MsgError);
            // After Eliminar, ListKey returns false for that key.
            Assert.False(m.ListKey());
        }

        [Fact]
        public void TiposDeIncapacidad_SeNumeranConElSiguienteId()
        {
            var m = new TTipoIncapacidad(Bd.Conexion);
            // AcumCompleto is true here and false in the second type, so reading false back after
            // ListKey is a real check.
            m.Cols = new TRegTipoIncapacidad { Tipo = "E", Descripcion = "Enfermedad J2", TipoPago = "P", AcumCompleto = true, DiasPaga = 3, PorcentajePaga = 60m, Tipo_CalculoDeduccion = "D" };
            Assert.True(m.Guardar(), m.MsgError);
            m.Cols = new TRegTipoIncapacidad { Tipo = "M", Descripcion = "Maternidad J2", TipoPago = "T", AcumCompleto = false, DiasPaga = 120, PorcentajePaga = 100m, Tipo_CalculoDeduccion = "N" };
            Assert.True(m.Guardar(), m.MsgError);

            var Actual = m.Cols;
            // "J2" matches both descriptions, so the Descripcion filter works by substring.
            Assert.True(m.Listar(new ParamFilter { Descripcion = "J2" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(new[] { "Enfermedad J2", "Maternidad J2" }, m.ColsList.Select(c => c.Descripcion));
            int Id = m.ColsList[1].id;
            // The second saved type must take the first type's id plus one.
            Assert.Equal(m.ColsList[0].id + 1, Id);

            // The key is id alone, with no company.
            m.Cols = new TRegTipoIncapacidad { id = Id };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.False(m.Cols.AcumCompleto);
            Assert.Equal(120, m.Cols.DiasPaga);
            m.Cols.PorcentajePaga = 80m;
            m.Cols.Usuario_Modifica = "ana";
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListKey());
            Assert.Equal(80m, m.Cols.PorcentajePaga);

            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
            // Only the first type is left under "J2" after the delete.
            Assert.True(m.Listar(new ParamFilter { Descripcion = "J2" }), m.MsgError);
            Assert.Equal("Enfermedad J2", m.ColsList.Single().Descripcion);
        }

        [Fact]
        public void TiposDeCxC_SeNumeranPorEmpresaYSeFiltran()
        {
            var m = new TTipoCxC(Bd.Conexion);
            m.Cols = new TRegTipoCxC { Empresa = 103, Nombre = "Préstamo personal", CtaContable = 4100, Centro_Costo = 7, Centro_Costo2 = 2, Centro_Costo3 = 3, Centro_Costo4 = 4, Centro_Costo5 = 5 };
            Assert.True(m.Guardar(), m.MsgError);
            m.Cols = new TRegTipoCxC { Empresa = 103, Nombre = "Adelanto de salario", CtaContable = 4200, Centro_Costo = 7 };
            Assert.True(m.Guardar(), m.MsgError);

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 103 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            // Ids are numbered within company 103; the second saved type, id 2, is listed first.
            Assert.Equal(new[] { 2, 1 }, m.ColsList.Select(c => c.id));
            // Nombre matches by substring, while CtaContable matches the exact account.
            Assert.True(m.Listar(new ParamFilter { Empresa = 103, Nombre = "stamo" }), m.MsgError);
            Assert.Equal(4100, m.ColsList.Single().CtaContable);
            Assert.True(m.Listar(new ParamFilter { Empresa = 103, CtaContable = 4200 }), m.MsgError);
            Assert.Equal("Adelanto de salario", m.ColsList.Single().Nombre);

            // The update sends only some fields; the reload below checks name, account and
            // Centro_Costo5.
            m.Cols = new TRegTipoCxC { Empresa = 103, id = 1, Nombre = "Préstamo", CtaContable = 4101, Centro_Costo5 = 9, Usuario_Modifica = "ana" };
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols = new TRegTipoCxC { Empresa = 103, id = 1 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(("Préstamo", 4101, 9), (m.Cols.Nombre, m.Cols.CtaContable, m.Cols.Centro_Costo5));

            // Eliminar gets only the key fields and the user.
            m.Cols = new TRegTipoCxC { Empresa = 103, id = 2, Usuario_Modifica = "ana" };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void TiposDeAccionInformativa_ElIdLoDaLaBase()
        {
            var m = new TTipoAccionInformativa(Bd.Conexion);
            // No id is given; the saved row gets an id greater than zero.
            m.Cols = new TRegTipoAccionInformativa { nombre = "Felicitación J4", Usuario_Modifica = "ana" };
            Assert.True(m.Guardar(), m.MsgError);
            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Nombre = "Felicitación J4" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            TRegTipoAccionInformativa Leido = m.ColsList.Single();
            Assert.True(Leido.id > 0);
            // The update date is set on save to today, not supplied by the test.
            Assert.Equal(DateTime.Today, Leido.fecha_Actualizacion.Date);

            m.Cols = new TRegTipoAccionInformativa { id = Leido.id, nombre = "Reconocimiento J4", Usuario_Modifica = "luis" };
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols = new TRegTipoAccionInformativa { id = Leido.id };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal("Reconocimiento J4", m.Cols.nombre);
            // The renamed row keeps the same id.
            Assert.True(m.Listar(new ParamFilter { Nombre = "Reconocimiento J4" }), m.MsgError);
            Assert.Equal(Leido.id, m.ColsList.Single().id);

            // Cols still holds the record loaded by ListKey, since Listar leaves it in place, so
            // only the user needs setting before Eliminar.
            m.Cols.Usuario_Modifica = "luis";
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }
    }
}
