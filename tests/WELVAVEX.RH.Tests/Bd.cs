using System;
using System.Data;
using WELVAVEX.AccesoTablas;
using Xunit;

// Las pruebas comparten consecutivos de la base (AccionP, PL_Consecutivo): corren una a una.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELVAVEX.RH.Tests
{
    /// <summary>
    /// La base de las pruebas (la que arranca db/setup.sh) y los datos de otras partes del
    /// sistema que los managers unen. Cada prueba usa una empresa propia.
    /// </summary>
    static class Bd
    {
        /// <summary>
        /// All tests share one connection. The test run is serial, as set above.
        /// </summary>
        public static readonly Acceso_Generico Conexion = new Acceso_Generico();

        public static void Sql(string pSql, params object[] pParametros)
        {
            Conexion.Ejecutar(pSql, pParametros);
        }

        /// <summary>
        /// Returns the first column of the first row. An empty result throws instead of returning
        /// null.
        /// </summary>
        public static object Valor(string pSql, params object[] pParametros)
        {
            DataTable Tabla = Conexion.Consultar(pSql, pParametros);
            return Tabla.Rows[0][0];
        }

        /// <summary>
        /// The surnames are fixed, which is why every expected full name contains "Mora Solis".
        /// </summary>
        public static void Empleado(int pEmpresa, int pEmpleado, string pNombre, string pEstado = "A", decimal pSalario = 1000m)
        {
            Sql("INSERT INTO PL_Empleados (Empresa, Empleado, Nombre, Apellido1, Apellido2, Estado, Salario) VALUES (@p0, @p1, @p2, 'Mora', 'Solis', @p3, @p4)",
                pEmpresa, pEmpleado, pNombre, pEstado, pSalario);
        }

        public static void Accion(int pEmpresa, int? pEmpleado, int pNumero, string pEstado)
        {
            Sql("INSERT INTO RH_AccionPersonal (Empresa, Empleado, Numero, Tipo, Fecha, Comentario, Estado) VALUES (@p0, @p1, @p2, 'AP', '2026-03-01', 'Acción', @p3)",
                pEmpresa, pEmpleado, pNumero, pEstado);
        }

        /// <summary>
        /// Un encabezado de acción periódica (la versión 'N' de permisos, incapacidades y suspensiones).
        /// </summary>
        public static void Encabezado(int pEmpresa, int? pEmpleado, int pNumero, string pTipoAccion, string pTipo, DateTime pDesde, DateTime pHasta)
        {
            // @p4 fills Fecha, Desde and Info_Desde, and @p5 fills Hasta and Info_Hasta. Days to
            // apply are 5 and the balance is 3.
            Sql("INSERT INTO RH_AccionPeriodicoEncabezado (Empresa, Empleado, Numero, TipoAccion, Fecha, Comentario, Estado, Desde, Hasta, DiasAAplicar, DiasSaldo, Motivo, CantPendienteVac, Tipo, MontoPagoDia, Info_Desde, Info_Hasta, Usuario_Fecha_Actualiza) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, 'Periódica', 'A', @p4, @p5, 5, 3, 'Motivo', 0, @p6, 0, @p4, @p5, NOW())",
                pEmpresa, pEmpleado, pNumero, pTipoAccion, pDesde, pHasta, pTipo);
        }
    }
}
