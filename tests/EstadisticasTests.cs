/*
 * Tests the statistics operations of ImplePSIGWS, which takes the "psig" credentials, and of
 * ImplePSIGWS_Auth, which takes a user and password from the seeded usuarios and permisos rows.
 * Each call returns a ResponseDouble: a value on success, or code -1 and a message on failure.
 * Unknown function codes raise an Exception instead. Dates are always whole months: a single date
 * stands for its month and a range covers every month from the first to the last.
 */
using System;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// Analysis VTA (signo -1) by customer (position 1) and article (position 2), contabilidad F:
    /// customer C1 ends January at 70 (debit 100, credit 30) and February at 190 (debit 200, credit
    /// 80); C2 has a February debit of 40; C1 a January debit of 50 in contabilidad G.
    /// </summary>
    [Collection("BD")]
    public class EstadisticasTests
    {
        private const string O = BaseDeDatos.Origen;

        public EstadisticasTests()
        {
            // Seeds the movements described in the class summary, the company's last update date
            // of 2024-02-15 that month 0 counts from, and user ana with view permission on both
            // statistics objects.
            BaseDeDatos.Cargar("INSERT INTO estadisticas VALUES ('VTA', 'Ventas por cliente', -1);"
                + "INSERT INTO movimientosestadisticas (estadistica, fecha, parametro1, parametro2, contabilidad, debito, credito) VALUES "
                + "('VTA', '2024-01-10', 'C1', 'A1', 'F', 100, 0), ('VTA', '2024-01-20', 'C1', 'A1', 'F', 0, 30),"
                + "('VTA', '2024-02-05', 'C1', 'A1', 'F', 200, 0), ('VTA', '2024-02-25', 'C1', 'A1', 'F', 0, 80),"
                + "('VTA', '2024-02-10', 'C2', 'A1', 'F', 40, 0), ('VTA', '2024-01-10', 'C1', 'A1', 'G', 50, 0);"
                + "INSERT INTO datosempresa VALUES ('Acme SA', '2024-02-15');"
                + "INSERT INTO usuarios VALUES ('ana', 'clave', true, 'psig', 'psig');"
                + "INSERT INTO permisos VALUES ('ana', 'Estadistica', 'Visualizacion'), ('ana', 'DatoEstadistica', 'Visualizacion');");
        }

        /// <summary>
        /// Shortens the 2024 dates every test uses.
        /// </summary>
        private static DateTime D(int pMes, int pDia)
        {
            return new DateTime(2024, pMes, pDia);
        }

        [Fact]
        public void OperacionesIPSIGWS()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // Balance at the end of February for C1 in F: January 100−30=70, plus February
            // 200−80=120, gives 190.
            Assert.Equal(190, lWS.Estadistica_SaldoMes("VTA", "F", "", "C1", "", "", "", D(2, 10), false, O, "psig", "psig").ResponseValue);
            // Contabilidad G holds only the 50 debit, so the F movements do not leak into it.
            Assert.Equal(50, lWS.Estadistica_SaldoMes("VTA", "G", "", "C1", "", "", "", D(2, 10), false, O, "psig", "psig").ResponseValue);
            // January 15 to February 10 covers both whole months: 70+120=190.
            Assert.Equal(190, lWS.Estadistica_Evolucion("VTA", "F", "", "C1", "", "", "", D(1, 15), D(2, 10), O, "psig", "psig").ResponseValue);
            // With the flag true the sum is the credits, 30+80=110; with false it is the debits,
            // 100+200=300.
            Assert.Equal(110, lWS.Estadistica_CreditoDebito("VTA", "F", "", "C1", "", "", "", D(1, 15), D(2, 10), true, O, "psig", "psig").ResponseValue);
            Assert.Equal(300, lWS.Estadistica_CreditoDebito("VTA", "F", "", "C1", "", "", "", D(1, 15), D(2, 10), false, O, "psig", "psig").ResponseValue);
            // "SI" over February alone returns 70, the balance January leaves before the first
            // month of the range.
            Assert.Equal(70, lWS.PSIGSTK("SI", "VTA", "F", "", "C1", "", "", "", 2, 2024, 2, 2024, O, "psig", "psig").ResponseValue);
            // Month and year 0 or less count from the company's last update (February 2024): January to February.
            Assert.Equal(190, lWS.PSIGSTK("ES", "VTA", "F", "", "C1", "", "", "", -1, 0, 0, 0, O, "psig", "psig").ResponseValue);
            // "ES" over February counts only that month's movement, 200−80=120.
            Assert.Equal(120, lWS.PSIGEstadisticas("ES", "VTA", "F", "", "C1", "", "", "", D(2, 1), D(2, 29), O, "psig", "psig").ResponseValue);
            // The "nombre" attribute returns the estadisticas name column.
            Assert.Equal("Ventas por cliente", lWS.DatoEstadistica("VTA", "nombre", O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void OperacionesIPSIGWS_Auth()
        {
            ImplePSIGWS_Auth lAuth = new ImplePSIGWS_Auth();
            // ana's permission rows let the Auth service answer; January 5 stands for January,
            // whose balance is 70.
            Assert.Equal(70, lAuth.Estadistica_SaldoMes("VTA", "F", "", "C1", "", "", "", D(1, 5), true, O, "ana", "clave").ResponseValue);
            Assert.Equal(70, lAuth.Estadistica_Evolucion("VTA", "F", "", "C1", "", "", "", D(1, 1), D(1, 31), O, "ana", "clave").ResponseValue);
            // February 1 alone still covers all February credits, 80.
            Assert.Equal(80, lAuth.Estadistica_CreditoDebito("VTA", "F", "", "C1", "", "", "", D(2, 1), D(2, 1), true, O, "ana", "clave").ResponseValue);
            // "SF" from January to February returns the balance at the end of the last month, 190.
            Assert.Equal(190, lAuth.PSIGSTK("SF", "VTA", "F", "", "C1", "", "", "", 1, 2024, 2, 2024, O, "ana", "clave").ResponseValue);
            // "DB" with no customer adds every February debit in F: 200 from C1 and 40 from C2,
            // 240.
            Assert.Equal(240, lAuth.PSIGEstadisticas("DB", "VTA", "F", "", "", "", "", "", D(2, 1), D(2, 1), O, "ana", "clave").ResponseValue);
            // Attributes come back as strings, so the sign is "-1".
            Assert.Equal("-1", lAuth.DatoEstadistica("VTA", "signo", O, "ana", "clave").ResponseValue);
        }

        [Fact]
        public void LosParametrosEligenLasFilas()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // An empty parameter leaves its position free: every customer.
            Assert.Equal(230, lWS.Estadistica_SaldoMes("VTA", "F", "", "", "A1", "", "", D(2, 1), false, O, "psig", "psig").ResponseValue);
            // No movement has article A2, so the balance is 0, not an error.
            Assert.Equal(0, lWS.Estadistica_SaldoMes("VTA", "F", "", "C1", "A2", "", "", D(2, 1), false, O, "psig", "psig").ResponseValue);
            // Mask 21: position 1 (customer) takes parameter 2, position 2 (article) parameter 1.
            Assert.Equal(40, lWS.Estadistica_SaldoMes("VTA", "F", "21", "A1", "C2", "", "", D(2, 1), false, O, "psig", "psig").ResponseValue);
            // The default order looks for customer A1 and article C2, which do not exist.
            Assert.Equal(0, lWS.Estadistica_SaldoMes("VTA", "F", "12", "A1", "C2", "", "", D(2, 1), false, O, "psig", "psig").ResponseValue);
            // Mask 02: position 1 free, position 2 takes parameter 2.
            Assert.Equal(230, lWS.Estadistica_SaldoMes("VTA", "F", "02", "C1", "A1", "", "", D(2, 1), false, O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void MesContraRango()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // One date is its whole month; a range runs from the first month to the last, whole.
            Assert.Equal(70, lWS.Estadistica_SaldoMes("VTA", "F", "", "C1", "", "", "", D(1, 31), false, O, "psig", "psig").ResponseValue);
            // A one-day range on February 28 returns the whole of February, 120.
            Assert.Equal(120, lWS.Estadistica_Evolucion("VTA", "F", "", "C1", "", "", "", D(2, 28), D(2, 28), O, "psig", "psig").ResponseValue);
            // February 26–27 still adds the 200 debit dated February 5, because the range widens
            // to the whole month.
            Assert.Equal(200, lWS.Estadistica_CreditoDebito("VTA", "F", "", "C1", "", "", "", D(2, 26), D(2, 27), false, O, "psig", "psig").ResponseValue);
            // March has no movements, so the sum is 0.
            Assert.Equal(0, lWS.Estadistica_CreditoDebito("VTA", "F", "", "C1", "", "", "", D(3, 1), D(3, 31), false, O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void EstadisticaVaciaODesconocida()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // All three operations reject an empty statistic code the same way.
            foreach (ResponseDouble lRespuesta in new[] {
                lWS.Estadistica_SaldoMes("", "F", "", "C1", "", "", "", D(2, 1), false, O, "psig", "psig"),
                lWS.Estadistica_Evolucion("", "F", "", "C1", "", "", "", D(2, 1), D(2, 1), O, "psig", "psig"),
                lWS.Estadistica_CreditoDebito("", "F", "", "C1", "", "", "", D(2, 1), D(2, 1), true, O, "psig", "psig") })
            {
                Assert.Equal(-1, lRespuesta.ResponseCode);
                Assert.Equal("No se puede calcular. Estadística vacía.", lRespuesta.ResponseDesc);
            }
            // An unknown code gives a message naming that code.
            Assert.Equal("No existe la estadística: ZZ", lWS.Estadistica_SaldoMes("ZZ", "F", "", "C1", "", "", "", D(2, 1), false, O, "psig", "psig").ResponseDesc);
            // A company that names no data source is a failure, not a balance.
            ResponseDouble lSinEmpresa = lWS.Estadistica_SaldoMes("VTA", "F", "", "C1", "", "", "", D(2, 1), false, "no_existe", "psig", "psig");
            // IM002 is the ODBC state for a data source name that cannot be found.
            Assert.Equal(-1, lSinEmpresa.ResponseCode);
            Assert.Contains("IM002", lSinEmpresa.ResponseDesc);
            Assert.Equal("No existe la estadística: ZZ", lWS.DatoEstadistica("ZZ", "nombre", O, "psig", "psig").ResponseDesc);
            // DatoEstadistica names the attribute it does not know.
            Assert.Equal("No existe el atributo: color", lWS.DatoEstadistica("VTA", "color", O, "psig", "psig").ResponseDesc);
        }

        [Fact]
        public void FuncionDesconocida()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // Both function dispatchers throw the same message for an unknown function code.
            Assert.Equal("La operacion no es valida.", Assert.Throws<Exception>(() => lWS.PSIGSTK("XX", "VTA", "F", "", "C1", "", "", "", 1, 2024, 2, 2024, O, "psig", "psig")).Message);
            Assert.Equal("La operacion no es valida.", Assert.Throws<Exception>(() => lWS.PSIGEstadisticas("XX", "VTA", "F", "", "C1", "", "", "", D(1, 1), D(2, 1), O, "psig", "psig")).Message);
        }
    }
}
