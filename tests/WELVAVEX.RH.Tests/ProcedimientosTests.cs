/*
 * Runs the TRH procedures against seeded rows. Vacation days are voided in part and then in full,
 * with the header following its details. A category's salary range is revalued by amount or by
 * percentage. A retroactive raise is applied to one employee or to the whole company, and each
 * raised salary is checked together with the increase rows it leaves behind.
 */
using System;
using System.Linq;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    public class ProcedimientosTests
    {
        [Fact]
        public void AnularVacaciones_EnParteYEnTodo()
        {
            // Header 501 for employee 1 covers three days, and each day then gets its own one-day
            // detail in state "A".
            Bd.Encabezado(134, 1, 501, "VA", "V", new DateTime(2026, 4, 1), new DateTime(2026, 4, 3));
            var Detalle = new TAccionPeriodicoDetalle(Bd.Conexion);
            foreach (var Dia in new[] { 1, 2, 3 })
            {
                Detalle.Cols = new TRegAccionPeriodicoDetalle { Empresa = 134, Empleado = 1, Numero = 501, Estado = "A", Desde = new DateTime(2026, 4, Dia), Hasta = new DateTime(2026, 4, Dia), DiasAAplicar = 1m };
                Assert.True(Detalle.Guardar(), Detalle.MsgError);
            }
            // Reads the header's state fresh from the database on each call.
            string EstadoEncabezado()
            {
                var Encabezado = new TAccionPeriodicoEncabezado(Bd.Conexion) { Cols = new TRegAccionPeriodicoEncabezado { Empresa = 134, Empleado = 1, Numero = 501 } };
                Assert.True(Encabezado.ListKey(), Encabezado.MsgError);
                return Encabezado.Cols.Estado;
            }
            var m = new TRH(Bd.Conexion);

            // Voiding days 1 and 2 sets those details to "N". The header stays "A" because day 3
            // is still active.
            Assert.True(m.AnularVacaciones(134, 1, 501, new DateTime(2026, 4, 1), new DateTime(2026, 4, 2), "N"), m.MsgError);
            // ListarDias lists the details of this header in the state given in Cols, here "N".
            Detalle.Cols = new TRegAccionPeriodicoDetalle { Empresa = 134, Empleado = 1, Numero = 501, Estado = "N" };
            Assert.True(Detalle.ListarDias());
            Assert.Equal(new[] { 1, 2 }, Detalle.ColsList.Select(l => l.Desde.Day).OrderBy(d => d));
            Assert.Equal("A", EstadoEncabezado());

            // Voiding the last active day also sets the header to "N".
            Assert.True(m.AnularVacaciones(134, 1, 501, new DateTime(2026, 4, 3), new DateTime(2026, 4, 3), "N"), m.MsgError);
            Assert.Equal("N", EstadoEncabezado());

            // The call returns false for a header number that doesn't exist, and also when the
            // state passed is "V".
            Assert.False(m.AnularVacaciones(134, 1, 502, new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), "N"));
            Assert.False(m.AnularVacaciones(134, 1, 501, new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), "V"));
        }

        [Fact]
        public void RevaluacionCategoria_PorMontoYPorPorcentaje()
        {
            // The category starts with a minimum of 1000 and a maximum of 2000.
            Bd.Sql("INSERT INTO RH_Categorias (Empresa, Categoria, Descripcion, Salario_Minimo, Salario_Maximo) VALUES (135, 4, 'Técnico', 1000, 2000)");
            var m = new TRH(Bd.Conexion);
            (decimal, decimal, string, string) Categoria()
            {
                var Fila = Bd.Conexion.Consultar("SELECT Salario_Minimo, Salario_Maximo, Comentario, Usuario_Modifica FROM RH_Categorias WHERE Empresa = 135 AND Categoria = 4", new object[0]).Rows[0];
                return ((decimal)Fila[0], (decimal)Fila[1], (string)Fila[2], (string)Fila[3]);
            }

            // "M" adds an amount. With only the first flag set, only the minimum moves: 1000 + 100
            // = 1100.
            Assert.True(m.RevaluacionCategoria(135, 4, "M", 100m, true, false, "Revaluación por monto", "ana"), m.MsgError);
            Assert.Equal((1100m, 2000m, "Revaluación por monto", "ana"), Categoria());
            // "P" applies a percentage. With only the second flag set, the maximum goes from 2000
            // to 2000 × 1.10 = 2200. The comment and the modifying user are overwritten each time.
            Assert.True(m.RevaluacionCategoria(135, 4, "P", 10m, false, true, "Revaluación por porcentaje", "luis"), m.MsgError);
            Assert.Equal((1100m, 2200m, "Revaluación por porcentaje", "luis"), Categoria());
        }

        [Fact]
        public void AumentoRetroActivo_DeUnEmpleadoYDeLaEmpresa()
        {
            Bd.Empleado(136, 1, "Ana", "A", 1000m);
            Bd.Empleado(136, 2, "Luis", "A", 2000m);
            // Employee 3 is seeded in state "I" to show that a company-wide raise skips it.
            Bd.Empleado(136, 3, "Eva", "I", 3000m);
            var m = new TRH(Bd.Conexion);
            // @p0 is bound to the first extra argument of Bd.Valor.
            decimal Salario(int pEmpleado) => (decimal)Bd.Valor("SELECT Salario FROM PL_Empleados WHERE Empresa = 136 AND Empleado = @p0", pEmpleado);

            // Employee 1 gets a 10% raise, so 1000 becomes 1100.
            Assert.True(m.AumentoRetroActivo(136, new DateTime(2026, 1, 1), "Aumento de ley", 1, "P", 10m, "ana"), m.MsgError);
            Assert.Equal(1100m, Salario(1));
            var Aumentos = new TAumentos(Bd.Conexion) { Cols = new TRegAumento { Empresa = 136 } };
            // The filter has no company. Cols.Empresa was set to 136 beforehand, and every
            // expected row belongs to company 136.
            Assert.True(Aumentos.Listar(new ParamFilter { Empleado = 1 }), Aumentos.MsgError);
            TRegAumento Aumento = Aumentos.ColsList.Single();
            Aumentos.Cols = new TRegAumento { Empresa = 136, Empleado = 1, Numero = Aumento.Numero };
            Assert.True(Aumentos.ListKey(), Aumentos.MsgError);
            Assert.Equal((1000m, 1100m, "P", "ana"), (Aumentos.Cols.SalarioAnterior, Aumentos.Cols.SalarioActual, Aumentos.Cols.Tipo, Aumentos.Cols.Usuario_Modifica));
            // The raise also creates a personnel action of type "AU" with the same number, dated
            // with the effective date passed in.
            Assert.Equal(("AU", new DateTime(2026, 1, 1)), ((string)Bd.Valor("SELECT Tipo FROM RH_AccionPersonal WHERE Empresa = 136 AND Numero = @p0", Aumento.Numero), (DateTime)Bd.Valor("SELECT Fecha FROM RH_AccionPersonal WHERE Empresa = 136 AND Numero = @p0", Aumento.Numero)));

            // Employee 0 applies the raise to the whole company. The fixed 50 reaches the active
            // employees 1 and 2, and employee 3 keeps 3000.
            Assert.True(m.AumentoRetroActivo(136, new DateTime(2026, 2, 1), "Aumento general", 0, "M", 50m, "ana"), m.MsgError);
            Assert.Equal((1150m, 2050m, 3000m), (Salario(1), Salario(2), Salario(3)));
            Assert.True(Aumentos.Listar(new ParamFilter()), Aumentos.MsgError);
            // Three increase rows in all: two for employee 1 and one for employee 2.
            Assert.Equal(new[] { (1, 1000m, 1100m), (1, 1100m, 1150m), (2, 2000m, 2050m) }, Aumentos.ColsList.Select(a => (a.Empleado, a.SalarioAnterior, a.SalarioActual)).OrderBy(a => a));
        }
    }
}
