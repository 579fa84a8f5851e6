/*
 * Runs the personnel-action managers (category, position, transfer, raises, retroactive raises,
 * raise loads with their detail, cese, recargos and unworked hours) against the test database
 * through Bd. Each test follows the same order: save rows, read one back by key, modify, list by
 * filter, then delete. Each test writes under its own Empresa, and a few also save a twin row
 * under Empresa plus 1000 so their listings must exclude it. Several tests check that Listar fills
 * ColsList while leaving Cols as the same object, which later Eliminar calls rely on.
 */
using System;
using System.Linq;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.RH.Tests
{
    public class AccionesPersonalTests
    {
        [Fact]
        public void CambioDeCategoria()
        {
            var m = new TCategoriasAP(Bd.Conexion);
            foreach (var (Empleado, Numero) in new[] { (1, 11), (2, 12) })
            {
                // Two rows in empresa 107, empleados 1 and 2 with numbers 11 and 12, so filters
                // can be told apart.
                m.Cols = new TRegCategoriasAP { Empresa = 107, Empleado = Empleado, Numero = Numero, CategoriaOrigen = 2, CategoriaDestino = 3, SalarioAnterior = 1000m, SalarioActual = 1200m, Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            m.Cols = new TRegCategoriasAP { Empresa = 107, Empleado = 1, Numero = 11 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((3, 1200m), (m.Cols.CategoriaDestino, m.Cols.SalarioActual));
            // Modificar keeps the key in Cols, so the next ListKey rereads the same row and must
            // see 1250.
            m.Cols.SalarioActual = 1250m;
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListKey());
            Assert.Equal(1250m, m.Cols.SalarioActual);

            var Actual = m.Cols;
            // With only Numero set, Listar returns both saved rows; the Empleado 2 filter narrows
            // them to number 12.
            Assert.True(m.Listar(new ParamFilter { Numero = "" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);
            Assert.True(m.Listar(new ParamFilter { Empleado = 2 }), m.MsgError);
            Assert.Equal(12, m.ColsList.Single().Numero);

            // Eliminar then ListKey on the same key: the deleted row must no longer be found.
            m.Cols = new TRegCategoriasAP { Empresa = 107, Empleado = 1, Numero = 11 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void CambioDePuesto()
        {
            var m = new TCambioPuestos(Bd.Conexion);
            foreach (var (Empleado, Numero) in new[] { (1, 13), (2, 14) })
            {
                m.Cols = new TRegCambioPuestos { Empresa = 108, Empleado = Empleado, Numero = Numero, PuestoAnterior = 5, PuestoActual = 6, Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            // Modificar takes a whole new record with the same key. Reading back, PuestoActual is
            // 8, Usuario_Modifica is luis, and Usuario_Fecha_Actualiza carries today's date.
            m.Cols = new TRegCambioPuestos { Empresa = 108, Empleado = 1, Numero = 13, PuestoAnterior = 5, PuestoActual = 8, Usuario_Modifica = "luis" };
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols = new TRegCambioPuestos { Empresa = 108, Empleado = 1, Numero = 13 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((8, "luis", DateTime.Today), (m.Cols.PuestoActual, m.Cols.Usuario_Modifica, m.Cols.Usuario_Fecha_Actualiza.Date));

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 108 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);
            Assert.True(m.Listar(new ParamFilter { Empresa = 108, Empleado = 2 }), m.MsgError);
            Assert.Equal(14, m.ColsList.Single().Numero);

            // Cols is still the record read by ListKey, since Listar did not replace it, so this
            // deletes empresa 108, empleado 1, number 13.
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void Traslado()
        {
            var m = new TTraslado(Bd.Conexion);
            // Number 16 also appears under empresa 1109, so the Numero 16 filter below must still
            // return a single row.
            foreach (var (Empresa, Numero) in new[] { (109, 15), (109, 16), (1109, 16) })
            {
                m.Cols = new TRegTraslado { Empresa = Empresa, Empleado = 1, Numero = Numero, AreaOrigen = 1, DeptoOrigen = 2, SeccionOrigen = 3, OficinaOrigen = 4, AreaDestino = 5, DeptoDestino = 6, SeccionDestino = 7, OficinaDestino = 8, Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            m.Cols = new TRegTraslado { Empresa = 109, Empleado = 1, Numero = 16 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((5, 8), (m.Cols.AreaDestino, m.Cols.OficinaDestino));
            m.Cols.OficinaDestino = 9;
            Assert.True(m.Modificar(), m.MsgError);

            var Actual = m.Cols;
            // Numero "" matches both numbers 15 and 16. Numero "16" returns only that row, with
            // OficinaDestino 9 from Modificar.
            Assert.True(m.Listar(new ParamFilter { Empresa = 109, Empleado = 1, Numero = "" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(2, m.ColsList.Count);
            Assert.True(m.Listar(new ParamFilter { Empresa = 109, Empleado = 1, Numero = "16" }), m.MsgError);
            Assert.Equal(9, m.ColsList.Single().OficinaDestino);

            // Deletes 109, 1, 16, the key still in Cols after both listings.
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void Aumentos_YSuConsecutivoAccionP()
        {
            var m = new TAumentos(Bd.Conexion);
            foreach (int Numero in new[] { 21, 22 })
            {
                m.Cols = new TRegAumento { Empresa = 110, Empleado = 1, Numero = Numero, SalarioAnterior = 1000m, SalarioActual = 1100m, Tipo = "P", Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            m.Cols = new TRegAumento { Empresa = 110, Empleado = 1, Numero = 21 };
            Assert.True(m.ListKey(), m.MsgError);
            // Usuario_Fecha_Actualiza is stamped on save and reads back with today's date.
            Assert.Equal((1000m, 1100m, "P", DateTime.Today), (m.Cols.SalarioAnterior, m.Cols.SalarioActual, m.Cols.Tipo, m.Cols.Usuario_Fecha_Actualiza.Date));

            var Actual = m.Cols;
            // Id 22 matches the Numero column, so exactly the second raise comes back.
            Assert.True(m.Listar(new ParamFilter { Empleado = 1, Id = 22 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(22, m.ColsList.Single().Numero);

            // Each Next_Identity call moves the counter on by one, for example 57 then 58.
            int Primero = m.Next_Identity();
            Assert.True(Primero > 0);
            Assert.Equal(Primero + 1, m.Next_Identity());
        }

        [Fact]
        public void AumentosRetroactivos_YConsecutivoGeneral()
        {
            var m = new TAumentosRetroActivos(Bd.Conexion);
            // Builds a retroactive line for empresa 111 and empleado 1 from NumeroAP and
            // IngresoDeduccion; the other fields stay fixed.
            TRegAumentosRetroactivos Linea(int pNumeroAP, int pIngreso) => new TRegAumentosRetroactivos { Empresa = 111, TipoPlanillaAplica = 1, NumNominaAplica = 5, Empleado = 1, NumeroAP = pNumeroAP, TipoPlanilla = 1, NumNomina = 4, IngresoDeduccion = pIngreso, Tipo = "I", ValorAnterior = 100m, ValorActual = 150m };
            foreach (var (NumeroAP, Ingreso) in new[] { (31, 10), (31, 11), (32, 10) })
            {
                m.Cols = Linea(NumeroAP, Ingreso);
                Assert.True(m.Guardar(), m.MsgError);
            }
            // A fresh Linea with the same key fields identifies the row for Modificar and ListKey.
            m.Cols = Linea(31, 10);
            m.Cols.ValorActual = 175m;
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols = Linea(31, 10);
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(175m, m.Cols.ValorActual);

            m.Cols = Linea(31, 11);
            Assert.True(m.Eliminar(), m.MsgError);
            var Actual = m.Cols;
            // After deleting ingreso 11, Id 31 matches NumeroAP and leaves the single ingreso 10
            // line.
            Assert.True(m.Listar(new ParamFilter { Empresa = 111, Id = 31 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(10, m.ColsList.Single().IngresoDeduccion);

            // IngresoDeduccion 0 here still deletes every line of empleado 1 under NumeroAP 31,
            // leaving only 32.
            m.Cols = Linea(31, 0);
            Assert.True(m.EliminarEmpleadoNumeroAP(), m.MsgError);
            Assert.True(m.Listar(new ParamFilter { Empresa = 111, Empleado = 1 }), m.MsgError);
            Assert.Equal(32, m.ColsList.Single().NumeroAP);

            int Primero = m.Next_Identity();
            Assert.True(Primero > 0);
            Assert.Equal(Primero + 1, m.Next_Identity());
        }

        [Fact]
        public void CargaDeAumentos_SeNumeraPorEmpresaYCambiaDeEstado()
        {
            var m = new TCargaAumentoExcel(Bd.Conexion);
            foreach (var Empresa in new[] { 112, 112, 113 })
            {
                // Empresas 112, 112, 113 get Ids 1, 2 and 1: the Id counts per empresa, so the
                // last save, the first for 113, leaves Cols.Id at 1.
                m.Cols = new TRegCargaAumentoExcel { Empresa = Empresa, Usuario_Crea = "ana", Fecha_crea = new DateTime(2026, 3, 1), Comentario = "Aumento anual", Monto = 0m, Porcentaje = 5m, Estado = 0, Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            Assert.Equal(1, m.Cols.Id);

            // Reads through a separate manager so that m.Cols and m.ColsList stay as the test left
            // them.
            TRegCargaAumentoExcel Leer(int pId)
            {
                var Lector = new TCargaAumentoExcel(Bd.Conexion);
                Assert.True(Lector.Listar(new ParamFilter { Empresa = 112, Id = pId }), Lector.MsgError);
                return Lector.ColsList.Single();
            }
            // Estado 0 reads back as Generado, 1 as Cargado and 2 as Aplicado.
            Assert.Equal(("Generado", 5m), (Leer(1).EstadoDesc, Leer(1).Porcentaje));
            Assert.Equal(2, Leer(2).Id);

            m.Cols = Leer(1);
            m.Cols.Comentario = "Aumento anual 2026";
            Assert.True(m.Modificar(), m.MsgError);
            // With Estado 1, ActualizarEstadoArchivo records Usuario_Carga and sets Fecha_Carga;
            // with Estado 2 it records Usuario_aplica and sets Fecha_Aplica.
            m.Cols.Estado = 1;
            m.Cols.Usuario_Carga = "luis";
            Assert.True(m.ActualizarEstadoArchivo(), m.MsgError);
            TRegCargaAumentoExcel Cargado = Leer(1);
            Assert.Equal(("Aumento anual 2026", "Cargado", "luis", true), (Cargado.Comentario, Cargado.EstadoDesc, Cargado.Usuario_Carga, Cargado.Fecha_Carga.HasValue));

            m.Cols.Estado = 2;
            m.Cols.Usuario_aplica = "eva";
            Assert.True(m.ActualizarEstadoArchivo(), m.MsgError);
            TRegCargaAumentoExcel Aplicado = Leer(1);
            Assert.Equal(("Aplicado", "eva", true), (Aplicado.EstadoDesc, Aplicado.Usuario_aplica, Aplicado.Fecha_Aplica.HasValue));

            var Actual = m.Cols;
            // Two Listar calls in a row still give 2 rows, not 4, so ColsList does not pile up
            // across calls.
            Assert.True(m.Listar(new ParamFilter { Empresa = 112 }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.True(m.Listar(new ParamFilter { Empresa = 112 }), m.MsgError);
            Assert.Equal(2, m.ColsList.Count);
            m.Cols = new TRegCargaAumentoExcel { Empresa = 112, Id = 2 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.Listar(new ParamFilter { Empresa = 112, Id = 2 }));

            // With empresa 113's CARGA_EXCEL_AUMENTO counter at Int32.MaxValue, Guardar must fail
            // and leave only the one row saved earlier. COUNT(*) comes back as a long, hence 1L.
            Bd.Sql("UPDATE PL_Consecutivos SET Consecutivo = 2147483647 WHERE Empresa = 113 AND Tipo = 'CARGA_EXCEL_AUMENTO'");
            m.Cols = new TRegCargaAumentoExcel { Empresa = 113, Comentario = "Sin consecutivo" };
            Assert.False(m.Guardar());
            Assert.Equal(1L, Bd.Valor("SELECT COUNT(*) FROM RH_CargaAumento_Excel WHERE Empresa = 113"));
        }

        [Fact]
        public void DetalleDeCargaDeAumentos()
        {
            var m = new TCargaAumentoExcelDetalle(Bd.Conexion);
            foreach (var Empleado in new[] { 1, 2 })
            {
                // Two detail rows under load Id 1, one for each of empleados 1 and 2.
                m.ColsDetalle = new TRegCargaAumentoExcelDetalle { Empresa = 114, Id = 1, Empleado = Empleado, Nombre = "Ana Mora", Cedula = "1-111", SalarioActual = 1000m, MontoAplicaSug = 50m, MontoAplica = 50m, Moneda_Salario = 1, Salario_Base_Extranjera = 0m, Usuario_Modifica = "ana" };
                Assert.True(m.GuardarDetalle(), m.MsgError);
            }
            var Actual = m.ColsDetalle;
            Assert.True(m.ListarDetalle(new ParamFilter { Empresa = 114, Id = 1 }), m.MsgError);
            Assert.Equal(2, m.ColsListDetalle.Count);
            Assert.Same(Actual, m.ColsDetalle);
            // Only empleado 1 is named, so both updates must change that row alone. Empleado 2
            // keeps a null AccionGenerada and MontoAplica 50.
            m.ColsDetalle = new TRegCargaAumentoExcelDetalle { Empresa = 114, Id = 1, Empleado = 1, AccionGenerada = 77, MontoAplica = 60m };
            Assert.True(m.ActualizarArchivoDetalle(), m.MsgError);
            Assert.True(m.ActualizarArchivoDetalleMontoAplica(), m.MsgError);

            Assert.True(m.ListarDetalle(new ParamFilter { Empresa = 114, Id = 1 }), m.MsgError);
            Assert.Equal(new[] { (1, (int?)77, 60m), (2, null, 50m) }, m.ColsListDetalle.OrderBy(d => d.Empleado).Select(d => (d.Empleado, d.AccionGenerada, d.MontoAplica)));

            // With Empleado left unset, EliminarDetalle removes both rows of load 1.
            m.ColsDetalle = new TRegCargaAumentoExcelDetalle { Empresa = 114, Id = 1 };
            Assert.True(m.EliminarDetalle(), m.MsgError);
            Assert.False(m.ListarDetalle(new ParamFilter { Empresa = 114, Id = 1 }));
        }

        [Fact]
        public void Cese_ConSusDatosDeEmpleadoYAccion()
        {
            // Bd.Empleado and Bd.Accion add the employee and action rows that ConsultarDatosCese
            // reads NomCompleto and its estado match from.
            Bd.Empleado(115, 1, "Ana");
            Bd.Accion(115, 1, 41, "P");
            var m = new TCese(Bd.Conexion);
            m.Cols = new TRegCese { Empresa = 115, Empleado = 1, Numero = 41, Tipo = "C", Fecha = new DateTime(2026, 3, 31), DiasAplicar = 10m, Desde = new DateTime(2026, 4, 1), Hasta = new DateTime(2026, 4, 10), Usuario_Modifica = "ana" };
            Assert.True(m.Guardar(), m.MsgError);
            m.Cols.Tipo = "S";
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols = new TRegCese { Empresa = 115, Empleado = 1, Numero = 41 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal(("S", new DateTime(2026, 3, 31), 10m, new DateTime(2026, 4, 10)), (m.Cols.Tipo, m.Cols.Fecha, m.Cols.DiasAplicar, m.Cols.Hasta));

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 115, Numero = "", Tipo = "S" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(41, m.ColsList.Single().Numero);

            // With Descripcion P, the same estado as action 41, the cese is found, and Tipo S is
            // shown as Sin Responsabilidad. With only EstadoHoras P, nothing is found.
            Assert.True(m.ConsultarDatosCese(new ParamFilter { Empresa = 115, Numero = "", Descripcion = "P" }), m.MsgError);
            Assert.Equal(("Mora Solis Ana", "Sin Responsabilidad"), (m.ColsList.Single().NomCompleto, m.ColsList.Single().TipoDesc));
            Assert.False(m.ConsultarDatosCese(new ParamFilter { Empresa = 115, EstadoHoras = "P" }));

            m.Cols = new TRegCese { Empresa = 115, Empleado = 1, Numero = 41 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void Recargos_YSuDetallePorEstado()
        {
            Bd.Empleado(116, 1, "Ana");
            Bd.Accion(116, 1, 51, "P");
            var m = new TRecargos(Bd.Conexion);
            m.Cols = new TRegRecargos { empresa = 116, empleado = 1, numero = 51, Desde = new DateTime(2026, 3, 1), Planillas = 4, Planillas_aplicadas = 0, Tipo = "P", Monto = 10m, Usuario_Modifica = "ana" };
            Assert.True(m.Guardar(), m.MsgError);
            // A twin recargo under empresa 1116 with the same empleado and number; the listing and
            // estado query below must keep to 116.
            Assert.True(new TRecargos(Bd.Conexion) { Cols = new TRegRecargos { empresa = 1116, empleado = 1, numero = 51, Desde = new DateTime(2026, 3, 1), Tipo = "P" } }.Guardar());
            m.Cols.Planillas_aplicadas = 1;
            Assert.True(m.Modificar(), m.MsgError);
            m.Cols = new TRegRecargos { empresa = 116, empleado = 1, numero = 51 };
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((new DateTime(2026, 3, 1), 1, 10m), (m.Cols.Desde, m.Cols.Planillas_aplicadas, m.Cols.Monto));

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 116, Numero = "", Tipo = "P" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(51, m.ColsList.Single().numero);

            // The estado query returns Tipo as its description, Porcentaje for P, with the
            // employee's full name. Estado A matches no action and returns false.
            Assert.True(m.ConsultarDetalleRecargoPorEstado(116, "P"), m.MsgError);
            Assert.Equal(("Porcentaje", "Mora Solis Ana", 1), (m.ColsList.Single().Tipo, m.ColsList.Single().NomCompleto, m.ColsList.Single().empleado));
            Assert.False(m.ConsultarDetalleRecargoPorEstado(116, "A"));

            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }

        [Fact]
        public void HorasNoLaboradas_PorEstadoYPorFecha()
        {
            Bd.Empleado(117, 1, "Ana");
            var m = new THorasNoLaboradas(Bd.Conexion);
            // Actions 61 to 64 have estados P, P, N, P. The first three are dated the 10th at
            // 08:00 and 64 the 11th.
            foreach (var (Numero, Estado, Dia) in new[] { (61, "P", 10), (62, "P", 10), (63, "N", 10), (64, "P", 11) })
            {
                Bd.Accion(117, 1, Numero, Estado);
                m.Cols = new TRegHorasNoLaboradas { Empresa = 117, Empleado = 1, Numero = Numero, Fecha = new DateTime(2026, 3, Dia, 8, 0, 0), Horas = 2m, Motivo = "Cita", Usuario_Modifica = "ana" };
                Assert.True(m.Guardar(), m.MsgError);
            }
            Assert.True(new THorasNoLaboradas(Bd.Conexion) { Cols = new TRegHorasNoLaboradas { Empresa = 1117, Empleado = 1, Numero = 61, Fecha = new DateTime(2026, 3, 10) } }.Guardar());
            m.Cols = new TRegHorasNoLaboradas { Empresa = 117, Empleado = 1, Numero = 61, Fecha = new DateTime(2026, 3, 10, 8, 0, 0), Horas = 3.5m, Motivo = "Trámite", Usuario_Modifica = "luis" };
            Assert.True(m.Modificar(), m.MsgError);
            Assert.True(m.ListKey(), m.MsgError);
            Assert.Equal((3.5m, "Trámite"), (m.Cols.Horas, m.Cols.Motivo));

            var Actual = m.Cols;
            Assert.True(m.Listar(new ParamFilter { Empresa = 117, Empleado = 1, Numero = "" }), m.MsgError);
            Assert.Same(Actual, m.Cols);
            Assert.Equal(4, m.ColsList.Count);

            Assert.True(m.ConsultarDetalleEmpleadoEstado(new ParamFilter { Empresa = 117, Numero = "", EstadoHoras = "N" }), m.MsgError);
            Assert.Equal((63, "Mora Solis Ana"), (m.ColsList.Single().Numero, m.ColsList.Single().NomCompleto));

            // With Numero 61 and a 14:00 time on the 10th, only 62 comes back, so 61 is left out.
            // With Numero "", 61 and 62 are returned; 63, in estado N, and 64, from the 11th, are
            // not.
            Assert.True(m.ConsultarPorFecha(new ParamFilter { Empresa = 117, Empleado = 1, Numero = "61", Fecha = new DateTime(2026, 3, 10, 14, 0, 0) }), m.MsgError);
            Assert.Equal(62, m.ColsList.Single().Numero);
            Assert.True(m.ConsultarPorFecha(new ParamFilter { Empresa = 117, Empleado = 1, Numero = "", Fecha = new DateTime(2026, 3, 10) }), m.MsgError);
            Assert.Equal(new[] { 61, 62 }, m.ColsList.Select(h => h.Numero).OrderBy(n => n));

            m.Cols = new TRegHorasNoLaboradas { Empresa = 117, Empleado = 1, Numero = 64 };
            Assert.True(m.Eliminar(), m.MsgError);
            Assert.False(m.ListKey());
        }
    }
}
