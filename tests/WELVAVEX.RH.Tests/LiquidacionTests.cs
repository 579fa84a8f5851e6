/*
 * Runs the severance managers and procedures against the test database. It covers maintenance of
 * the pre-liquidation and its CxC, salary and accrued-salary rows, maintenance of the final
 * liquidation, and LiquidarEmpleado, which turns a pre-liquidation into a numbered liquidation. It
 * also covers TRH.CalcularLiquidacion, which converts a twelve-month window of accrued salaries at
 * an exchange rate. Most tests save a row in a second company (number plus 1000) to show that
 * filters stay within one company.
 */
using System;
using System.Linq;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    public class LiquidacionTests
    {
        /// <summary>
        /// Builds a complete pre-liquidation row. The beneficiary is null unless given, which
        /// LiquidarEmpleado treats differently.
        /// </summary>
        static TRegPreLiquidacion PreLiquidacion(int pEmpresa, int pEmpleado, string pBeneficiario = null) => new TRegPreLiquidacion
        {
            Empresa = pEmpresa, Empleado = pEmpleado, Tipo = 1, Fecha_Ingreso = new DateTime(2020, 1, 6), Fecha_Salida = new DateTime(2026, 3, 31),
            ProCesantia = 900m, ProVacaciones = 850m, DiasVacaciones = 4.5m, DiasCesantia = 120m, DiasPreaviso = 30m, SalarioNeto = 1000m,
            AcumAguinaldo = 250m, Motivo = "Renuncia", MontoLiq = 5400.75m, Comentario = "Sin pendientes", Fecha_Cese = new DateTime(2026, 3, 31),
            TotalCesantia = 3600m, TotalVacaciones = 127.5m, DiasAguinaldo = 90, DiasBono14 = 0, Beneficiario_Liquidacion = pBeneficiario
        };

        /// <summary>
        /// Builds a liquidation with the number supplied by the caller, in company 131 unless
        /// another is given.
        /// </summary>
        static TRegLiquidacion Liquidacion(int pNumero, int pEmpresa = 131) => new TRegLiquidacion
        {
            Empresa = pEmpresa, Empleado = 1, Numero = pNumero, Tipo = 1, Fecha_Ingreso = new DateTime(2020, 1, 6), Fecha_Salida = new DateTime(2026, 3, 31),
            SalarioNeto = 1000m, MontoLiq = 5400.75m, Fecha_Cese = new DateTime(2026, 3, 31), AsientoConta = 0, Usuario_Modifica = "ana",
            Usuario_Fecha_Actualiza = new DateTime(2026, 4, 1), DiasAguinaldo = 90, Beneficiario_Liquidacion = "Ana Mora"
        };

        [Fact]
        public void PreLiquidacion_Mantenimiento()
        {
            var m = new TPreLiquidacion(Bd.Conexion) { Cols = PreLiquidacion(127, 1) };
            Assert.True(m.Guardar(), m.MsgError);
            Assert.True(new TPreLiquidacion(Bd.Conexion) { Cols = PreLiquidacion(127, 2) }.Guardar());
            // This row in company 1127 must not show up in company 127's lists.
            Assert.True(new TPreLiquidacion(Bd.Conexion) { Cols = PreLiquidacion(1127, 2) }.Guardar());
            m.Cols.MontoLiq = 5500m;
            m.Cols.DiasBono14 = 15;
            // Modificar updates the stored row by company and employee with the changed amount and
            // bono days.
            Assert.True(m.Modificar(), m.MsgError);
            // The pre-liquidation key is only company and employee.
            m.Cols = new TRegPreLiquidacion { Empresa = 127, Empleado = 1 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((5500m, (short)15, 4.5m, "Renuncia", new DateTime(2020, 1, 6)), (m.Cols.MontoLiq, m.Cols.DiasBono14, m.Cols.DiasVacaciones, m.Cols.Motivo, m.Cols.Fecha_Ingreso));

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 127 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            // Two rows, not three, because the row of company 1127 is excluded.
            Assert.Equal(2, m.ColsList.Count);
            Assert.True(m.Listar(new ParamFilter { Empresa = 127, Empleado = 2 }), m.MsgError);
            Assert.Equal(5400.75m, m.ColsList.Single().MontoLiq);

            // Cols is still the employee 1 record read above, so this deletes employee 1 and the
            // ListKey after it finds nothing.
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void PreLiquidacionCxC_SeBorraUnaOTodas()
        {
            var m = new TPreLiquidacionCXC(Bd.Conexion);
            foreach (var Tipo in new[] { 1, 2, 3 })
            {
                // Three CxC types of 100, 200 and 300 for the same employee.
                m.Cols = new TRegPreLiquidacionCXC { Empresa = 128, Empleado = 1, TipoCXC = Tipo, Monto = 100m * Tipo, Beneficiario_CXC = "Banco" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            Assert.True(new TPreLiquidacionCXC(Bd.Conexion) { Cols = new TRegPreLiquidacionCXC { Empresa = 1128, Empleado = 1, TipoCXC = 3, Monto = 50m } }.Guardar());
            // Modificar matches on company, employee and TipoCXC. It changes type 2 from 200 to
            // 250.
            m.Cols = new TRegPreLiquidacionCXC { Empresa = 128, Empleado = 1, TipoCXC = 2, Monto = 250m };
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(250m, m.Cols.Monto);

            // Deleting type 2 leaves types 1 and 3, so the list has two rows and the intTipo 3
            // filter returns 300.
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 128, Empleado = 1 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);
            Assert.True(m.Listar(new ParamFilter { Empresa = 128, Empleado = 1, intTipo = 3 }), m.MsgError);
            Assert.Equal(300m, m.ColsList.Single().Monto);

            // TipoCXC 0 deletes every CxC row of the employee.
            m.Cols = new TRegPreLiquidacionCXC { Empresa = 128, Empleado = 1, TipoCXC = 0 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.Listar(new ParamFilter { Empresa = 128, Empleado = 1 }));
        }

        [Fact]
        public void PreLiquidacionSalario()
        {
            var m = new TPreLiquidacionSalario(Bd.Conexion);
            // Each row is keyed by Tipo ("I" or "D") and the IngresoDeduccion code. The company
            // 1129 row stays out of company 129's lists.
            foreach (var (Empresa, Tipo, Ingreso) in new[] { (129, "I", 10), (129, "D", 20), (1129, "D", 30) })
            {
                m.Cols = new TRegPreLiquidacionSalario { Empresa = Empresa, Empleado = 1, Tipo = Tipo, IngresoDeduccion = Ingreso, Monto = 75m };
                Assert.True(m.Guardar(), m.MsgError);
            }
            // Only the "I"/10 row is changed, from 75 to 80.
            m.Cols = new TRegPreLiquidacionSalario { Empresa = 129, Empleado = 1, Tipo = "I", IngresoDeduccion = 10, Monto = 80m };
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(80m, m.Cols.Monto);

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 129, Empleado = 1 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);
            Assert.True(m.Listar(new ParamFilter { Empresa = 129, Empleado = 1, Tipo = "D" }), m.MsgError);
            Assert.Equal(20, m.ColsList.Single().IngresoDeduccion);

            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
            // With Tipo and IngresoDeduccion left at their defaults, Eliminar removes all
            // remaining rows of the employee.
            m.Cols = new TRegPreLiquidacionSalario { Empresa = 129, Empleado = 1 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.Listar(new ParamFilter { Empresa = 129, Empleado = 1 }));
        }

        [Fact]
        public void PreLiquidacionSalariosDevengados()
        {
            var m = new TPreLiquidacionSalDevengados(Bd.Conexion);
            foreach (var (Empresa, Mes) in new[] { (130, 1), (130, 2), (1130, 1) })
            {
                // Accrued salaries are keyed by month and year in addition to company and
                // employee.
                m.Cols = new TRegPreLiquidacionSalDevengados { Empresa = Empresa, Empleado = 1, Mes = Mes, Ano = 2026, SalarioDiario = 33.33m, SalarioMes = 1000m, AcumCesantia = 80m, AcumVacaciones = 40m, DiasLaborados = 30m };
                Assert.True(m.Guardar(), m.MsgError);
            }
            m.Cols = new TRegPreLiquidacionSalDevengados { Empresa = 130, Empleado = 1, Mes = 2, Ano = 2026, SalarioDiario = 35m, SalarioMes = 1050m, AcumCesantia = 84m, AcumVacaciones = 42m, DiasLaborados = 28m };
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((1050m, 28m), (m.Cols.SalarioMes, m.Cols.DiasLaborados));

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 130, Empleado = 1 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);
            // Mes and Anno together pick month 1 of 2026, the row whose daily salary was never
            // modified.
            Assert.True(m.Listar(new ParamFilter { Empresa = 130, Empleado = 1, Mes = 1, Anno = 2026 }), m.MsgError);
            Assert.Equal(33.33m, m.ColsList.Single().SalarioDiario);

            // Cols still holds month 2, so that month is deleted.
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void Liquidacion_Mantenimiento()
        {
            var m = new TLiquidacion(Bd.Conexion) { Cols = Liquidacion(1) };
            Assert.True(m.Guardar(), m.MsgError);
            Assert.True(new TLiquidacion(Bd.Conexion) { Cols = Liquidacion(2) }.Guardar());
            // Same number 2 in company 1131, which the number filter below must not return.
            Assert.True(new TLiquidacion(Bd.Conexion) { Cols = Liquidacion(2, 1131) }.Guardar());
            m.Cols.AsientoConta = 7;
            m.Cols.Beneficiario_Preaviso = "Luis Mora";
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols = new TRegLiquidacion { Empresa = 131, Empleado = 1, Numero = 1 };
            Assert.True(m.ListKey(), m.MsgError);
            // AsientoConta and Beneficiario_Preaviso change, while MontoLiq and DiasAguinaldo keep
            // their saved values.
            Assert.Equal((7, "Luis Mora", 5400.75m, (short)90), (m.Cols.AsientoConta, m.Cols.Beneficiario_Preaviso, m.Cols.MontoLiq, m.Cols.DiasAguinaldo));

            var Actual = m.Cols;
            // Numero is a string filter. "2" returns only the company 131 row with that number.
            Assert.True(m.Listar(new ParamFilter { Empresa = 131, Numero = "2" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal((131, 2), (m.ColsList.Single().Empresa, m.ColsList.Single().Numero));
            // An empty Numero adds no number filter, so both liquidations of employee 1 come back.
            Assert.True(m.Listar(new ParamFilter { Empresa = 131, Empleado = 1, Numero = "" }), m.MsgError);
            Assert.Equal(new[] { 1, 2 }, m.ColsList.Select(l => l.Numero).OrderBy(n => n));

            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void LiquidarEmpleado_PasaLaPreLiquidacionALaLiquidacion()
        {
            Bd.Empleado(132, 1, "Ana");
            Bd.Empleado(132, 2, "Luis");
            Bd.Empleado(132, 3, "Eva");
            // Only employees 1 and 2 get a pre-liquidation. Employee 3 is used for the failing
            // case.
            Assert.True(new TPreLiquidacion(Bd.Conexion) { Cols = PreLiquidacion(132, 1) }.Guardar());
            Assert.True(new TPreLiquidacion(Bd.Conexion) { Cols = PreLiquidacion(132, 2, "Marta Solis") }.Guardar());

            var m = new TLiquidacion(Bd.Conexion);
            // The true flag for employee 1 goes with ListaNegra being "1" on the employee
            // afterwards.
            Assert.True(m.LiquidarEmpleado(132, 1, "Ana Mora Solis", new DateTime(2026, 4, 15), true, "ana"), m.MsgError);
            // LiquidarEmpleado assigns the number, and the next call in the same company gets the
            // next number.
            int Numero = m.Cols.Numero;
            Assert.True(m.LiquidarEmpleado(132, 2, "Luis Mora Solis", new DateTime(2026, 4, 15), false, "ana"), m.MsgError);
            Assert.Equal(Numero + 1, m.Cols.Numero);

            m.Cols = new TRegLiquidacion { Empresa = 132, Empleado = 1, Numero = Numero };
            Assert.True(m.ListKey(), m.MsgError);
            // Fecha_Salida and the user come from the arguments. MontoLiq and TotalCesantia are
            // copied from the pre-liquidation. The beneficiary comes from the name argument
            // because the pre-liquidation has none.
            Assert.Equal((new DateTime(2026, 4, 15), "Ana Mora Solis", "ana", 0, 5400.75m, 3600m), (m.Cols.Fecha_Salida, m.Cols.Beneficiario_Liquidacion, m.Cols.Usuario_Modifica, m.Cols.AsientoConta, m.Cols.MontoLiq, m.Cols.TotalCesantia));
            // Liquidating sets the employee's state to "I" and ListaNegra to "1".
            Assert.Equal(("I", "1"), ((string)Bd.Valor("SELECT Estado FROM PL_Empleados WHERE Empresa = 132 AND Empleado = 1"), (string)Bd.Valor("SELECT ListaNegra FROM PL_Empleados WHERE Empresa = 132 AND Empleado = 1")));
            m.Cols = new TRegLiquidacion { Empresa = 132, Empleado = 2, Numero = Numero + 1 };
            Assert.True(m.ListKey());
            // When the pre-liquidation has its own beneficiary, that one is kept over the name
            // argument.
            Assert.Equal("Marta Solis", m.Cols.Beneficiario_Liquidacion);

            var SinPre = new TLiquidacion(Bd.Conexion);
            // Without a pre-liquidation the call fails with a message naming it, and the employee
            // stays in state "A".
            Assert.False(SinPre.LiquidarEmpleado(132, 3, "Eva Mora Solis", new DateTime(2026, 4, 15), false, "ana"));
            Assert.Contains("preliquidación", SinPre.MsgError);
            Assert.Equal("A", Bd.Valor("SELECT Estado FROM PL_Empleados WHERE Empresa = 132 AND Empleado = 3"));
        }

        [Fact]
        public void CalcularLiquidacion_DoceMesesAlTipoDeCambio()
        {
            var Devengados = new TPreLiquidacionSalDevengados(Bd.Conexion);
            foreach (var (Mes, Ano) in new[] { (3, 2025), (4, 2025), (3, 2026), (4, 2026) })
            {
                // SalarioMes is 900 plus the month, so each month's amount can be told apart:
                // March gives 903 and April gives 904.
                Devengados.Cols = new TRegPreLiquidacionSalDevengados { Empresa = 133, Empleado = 1, Mes = Mes, Ano = Ano, SalarioDiario = 30m, SalarioMes = 900m + Mes, AcumCesantia = 75m, AcumVacaciones = 37.5m, DiasLaborados = 30m };
                Assert.True(Devengados.Guardar(), Devengados.MsgError);
            }
            var m = new TRH(Bd.Conexion);
            // The window ends in the month of the date passed, which keeps April 2025 and March
            // 2026 and drops March 2025 and April 2026. Each amount is multiplied by the rate of
            // 2: 904 gives 1808 and 903 gives 1806, oldest month first.
            Assert.True(m.CalcularLiquidacion(133, 1, new DateTime(2026, 3, 15), 2m), m.MsgError);
            Assert.Equal(new[] { ("04/2025", 1808m, 4, 2025), ("03/2026", 1806m, 3, 2026) }, m.ColsList.Select(c => (c.Periodo, c.Monto, c.Mes, c.Ano)));
            // Daily salary 30 × 2 = 60, vacation 37.5 × 2 = 75 and severance 75 × 2 = 150, while
            // the days worked stay at 30.
            Assert.Equal((60m, 30m, 75m, 150m), (m.ColsList[0].MontoDia, m.ColsList[0].DiasLaborados, m.ColsList[0].MontoVaca, m.ColsList[0].MontoCesa));
            Assert.True(m.CalcularLiquidacion(133, 1, new DateTime(2026, 3, 15), 2m), m.MsgError);
            // A second call replaces ColsList instead of appending to it.
            Assert.Equal(2, m.ColsList.Count);

            // Employee 2 has no accrued salaries, so the calculation returns false.
            Assert.False(new TRH(Bd.Conexion).CalcularLiquidacion(133, 2, new DateTime(2026, 3, 15), 2m));
        }
    }
}
