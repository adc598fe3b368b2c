/*
 * Checks single-value lookups on rubros, articles, currencies, codes, bases, families, auxiliary
 * accounts, company data and fiscal years, plus exchange rates and the sum of documents due in a
 * date range. The calls go through ImplePSIGWS, ImplePSIGWS_Auth and PSIGImplementation, with rows
 * reloaded from the constructor before each test. ImplePSIGWS is called with psig, psig as its
 * last two arguments; ImplePSIGWS_Auth is called with a user name and password that must match the
 * usuarios and permisos rows. Failures come back as code -1 with a message, not as exceptions. One
 * test checks that repeated lookups hand their server connections back.
 */
using System;
using System.Data.Odbc;
using System.Linq;
using ClasesContract;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// Currency 2 (dollars) at 40/39.5/40.5 from 2024-01-10 and 41/40.5/41.5 from 2024-02-01; fiscal
    /// years from April to March; documents of rubro 1101 due in February: C1 100 and 50 in pesos, 30
    /// cancelled, 10 in dollars, C2 20; C1 70 due in March.
    /// </summary>
    [Collection("BD")]
    public class EntidadesDatosTests
    {
        /// <summary>
        /// Short alias for the psig_test data source, passed as each call's database argument.
        /// </summary>
        private const string O = BaseDeDatos.Origen;
        /// <summary>
        /// One service per test instance, since xUnit creates a new instance for every test.
        /// </summary>
        private readonly ImplePSIGWS mWS = new ImplePSIGWS();

        public EntidadesDatosTests()
        {
            // Contabilidad F uses currency 1 and D uses currency 2, which is how the due-date sums
            // choose pesos or dollars. Document 6 belongs to C2, a code with no codigos row, yet
            // it still counts when no code is given. The single user has one permisos row for each
            // lookup called through ImplePSIGWS_Auth.
            BaseDeDatos.Cargar("INSERT INTO rubros VALUES ('1101', 'Deudores', -1, 1);"
                + "INSERT INTO codigos VALUES ('C1', 'Ana', 'CLI', 'G1');"
                + "INSERT INTO bases VALUES ('B1', 'Ventas');"
                + "INSERT INTO articulos VALUES ('A1', 'Arroz', '0101', 'E1');"
                + "INSERT INTO familias VALUES ('0101', 'Granos');"
                + "INSERT INTO cuentasauxiliares VALUES ('CLI', 'Clientes');"
                + "INSERT INTO monedas VALUES (1, 'Pesos'), (2, 'Dólares');"
                + "INSERT INTO contabilidades VALUES ('F', 'Fiscal', 1), ('D', 'En dólares', 2);"
                + "INSERT INTO tiposcambio VALUES (2, '2024-01-10', 40, 39.5, 40.5), (2, '2024-02-01', 41, 40.5, 41.5);"
                + "INSERT INTO ejercicios VALUES ('2023', 'Ejercicio 2023', '2023-04-01', '2024-03-31'),"
                + "('2024', 'Ejercicio 2024', '2024-04-01', '2025-03-31'), ('2025', 'Ejercicio 2025', '2025-04-01', '2026-03-31');"
                + "INSERT INTO datosempresa VALUES ('Acme SA', '2024-03-31');"
                + "INSERT INTO documentos VALUES (1, '1101', 'C1', '2024-01-05', '2024-02-10', 1, 100, false),"
                + "(2, '1101', 'C1', '2024-01-05', '2024-02-29', 1, 50, false), (3, '1101', 'C1', '2024-01-05', '2024-02-15', 1, 30, true),"
                + "(4, '1101', 'C1', '2024-01-05', '2024-03-01', 1, 70, false), (5, '1101', 'C1', '2024-01-05', '2024-02-12', 2, 10, false),"
                + "(6, '1101', 'C2', '2024-01-05', '2024-02-01', 1, 20, false);"
                + "INSERT INTO usuarios VALUES ('ana', 'clave', true, 'psig', 'psig');"
                + "INSERT INTO permisos VALUES ('ana', 'codigos', 'Visualizacion'), ('ana', 'DatoBase', 'Visualizacion'),"
                + "('ana', 'familias', 'Visualizacion'), ('ana', 'tipcod', 'Visualizacion'), ('ana', 'DatoEmpresa', 'Visualizacion'),"
                + "('ana', 'DatoEjercicio', 'Visualizacion'), ('ana', 'tipocam', 'Visualizacion'), ('ana', 'DocVencimientos', 'Visualizacion');");
        }

        private static DateTime D(int pAño, int pMes, int pDia)
        {
            return new DateTime(pAño, pMes, pDia);
        }

        [Fact]
        public void DatosPorIPSIGWS()
        {
            Assert.Equal("Deudores", mWS.DatoRubro("1101", "nombre", O, "psig", "psig").ResponseValue);
            // The attribute name matches regardless of case: NOMBRE finds the same column as
            // nombre.
            Assert.Equal("Arroz", mWS.DatoArticulo("A1", "NOMBRE", O, "psig", "psig").ResponseValue);
            ResponseDatoEntidad lMoneda = mWS.DatoMoneda("2", "nombre", O, "psig", "psig");
            // Success carries code 0, with the value as text.
            Assert.Equal(0, lMoneda.ResponseCode);
            Assert.Equal("Dólares", lMoneda.ResponseValue);
        }

        [Fact]
        public void DatosPorIPSIGWS_Auth()
        {
            ImplePSIGWS_Auth lAuth = new ImplePSIGWS_Auth();
            // Each call here is allowed by one of the user's permission rows, and the password
            // must match the usuarios row.
            Assert.Equal("CLI", lAuth.DatoCodigo("C1", "cuentaauxiliar", O, "ana", "clave").ResponseValue);
            Assert.Equal("Ventas", lAuth.DatoBase("B1", "nombre", O, "ana", "clave").ResponseValue);
            Assert.Equal("Granos", lAuth.DatoFamilia("0101", "nombre", O, "ana", "clave").ResponseValue);
            Assert.Equal("Clientes", lAuth.DatoCuentaAuxiliar("CLI", "nombre", O, "ana", "clave").ResponseValue);
            // Dates come back as text in year-month-day form.
            Assert.Equal("2024-03-31", lAuth.DatoEmpresa("fechaultimaactualizacion", O, "ana", "clave").ResponseValue);
            Assert.Equal("Acme SA", lAuth.DatoEmpresa("nombre", O, "ana", "clave").ResponseValue);
            // Offset 0 picks the fiscal year that holds June 15, 2024, the one running from April
            // 2024 to March 2025.
            Assert.Equal("2024", lAuth.DatoEjercicio(D(2024, 6, 15), 0, "ejercicio", O, "ana", "clave").ResponseValue);
            // TCV reads the third rate of the row in force on February 5, which is the February 1
            // row: 41.5.
            Assert.Equal(41.5, lAuth.GetTipoCambio("2", D(2024, 2, 5), "TCV", O, "ana", "clave").ResponseValue);
            Assert.Equal(150, lAuth.DocVencimientos("1101", "C1", "", "F", D(2024, 2, 1), D(2024, 2, 29), O, "ana", "clave").ResponseValue);
        }

        [Fact]
        public void DatoMonedaDevuelveSusConexiones()
        {
            using (OdbcConnection lConexion = new OdbcConnection("DSN=" + O))
            {
                lConexion.Open();
                mWS.DatoMoneda("2", "nombre", O, "psig", "psig");
                // The baseline is taken after one lookup, so three more lookups must leave the
                // backend count unchanged.
                object lTrasUna = BaseDeDatos.Conexiones(lConexion);
                for (int i = 0; i < 3; i++)
                {
                    mWS.DatoMoneda("2", "nombre", O, "psig", "psig");
                }
                Assert.Equal(lTrasUna, BaseDeDatos.Conexiones(lConexion));
            }
        }

        [Fact]
        public void EntidadOAtributoDesconocido()
        {
            // Every response is built while the array is filled, before the loop checks them; none
            // throws, and each returns -1 with its message.
            foreach (Tuple<ResponseDatoEntidad, string> lCaso in new[] {
                Tuple.Create(mWS.DatoRubro("9999", "nombre", O, "psig", "psig"), "No existe el rubro: 9999"),
                Tuple.Create(mWS.DatoArticulo("A1", "color", O, "psig", "psig"), "No existe el atributo: color"),
                Tuple.Create(mWS.DatoMoneda("9", "nombre", O, "psig", "psig"), "No existe la moneda: 9"),
                Tuple.Create(mWS.DatoEmpresa("telefono", O, "psig", "psig"), "No existe el atributo: telefono"),
                Tuple.Create(mWS.DatoEjercicio(D(2026, 6, 1), 0, "ejercicio", O, "psig", "psig"), "No existe el ejercicio de la fecha: 2026-06-01") })
            {
                // June 1, 2026 falls after the last fiscal year, which ends March 31, 2026, so no
                // year is found; the message writes the date as year-month-day.
                Assert.Equal(-1, lCaso.Item1.ResponseCode);
                Assert.Equal(lCaso.Item2, lCaso.Item1.ResponseDesc);
            }
        }

        [Fact]
        public void EjercicioAnteriorYSiguiente()
        {
            // Offsets step from the fiscal year that holds the date: -1 from 2024 gives 2023, and
            // +1 gives 2025, whose nombre is asked for here.
            Assert.Equal("2023", mWS.DatoEjercicio(D(2024, 6, 15), -1, "ejercicio", O, "psig", "psig").ResponseValue);
            Assert.Equal("Ejercicio 2025", mWS.DatoEjercicio(D(2024, 6, 15), 1, "nombre", O, "psig", "psig").ResponseValue);
            // A date in February lies in the fiscal year that began the April before.
            Assert.Equal("2023-04-01", mWS.DatoEjercicio(D(2024, 2, 10), 0, "desde", O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void TipoCambioExactoOUltimo()
        {
            PSIGImplementation lPSIG = new PSIGImplementation();
            // GetTipoCambio needs a row on that exact date: there is none on January 20, while
            // January 10 gives 40.
            Assert.Empty(lPSIG.GetTipoCambio("2", D(2024, 1, 20), O));
            Assert.Equal(40, lPSIG.GetTipoCambio("2", D(2024, 1, 10), O).Single().TipoCambio);
            // GetTipoCambio02 with false falls back to the latest row on or before the date,
            // returning all three rates and that row's own date.
            DatoTipoCambio lUltimo = lPSIG.GetTipoCambio02("2", D(2024, 1, 31), false, O).Single();
            Assert.Equal(new[] { 40, 39.5, 40.5 }, new[] { lUltimo.TipoCambio, lUltimo.Comprador, lUltimo.Vendedor });
            Assert.Equal(D(2024, 1, 10), lUltimo.Fecha);
            // With true, only an exact date counts, so January 31 finds nothing; January 9 comes
            // before every row, so even the fallback is empty.
            Assert.Empty(lPSIG.GetTipoCambio02("2", D(2024, 1, 31), true, O));
            Assert.Empty(lPSIG.GetTipoCambio02("2", D(2024, 1, 9), false, O));
            // With no date and the flag true, the result is the latest row: February 1 at 41.
            Assert.Equal(41, lPSIG.GetTipoCambio02("2", null, true, O).Single().TipoCambio);
            // The service form falls back too: January 31 yields the January 10 rates, where TCO
            // takes the first (40); on February 1, TCC takes the second, 40.5.
            Assert.Equal(40, mWS.GetTipoCambio("2", D(2024, 1, 31), "TCO", O, "psig", "psig").ResponseValue);
            Assert.Equal(40.5, mWS.GetTipoCambio("2", D(2024, 2, 1), "TCC", O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void VencimientosDentroYFueraDelRango()
        {
            // Pesos (F) of C1 in February: 100 + 50; the cancelled 30, the March 70 and the 10 in dollars stay out.
            Assert.Equal(150, mWS.DocVencimientos("1101", "C1", "", "F", D(2024, 2, 10), D(2024, 2, 29), O, "psig", "psig").ResponseValue);
            // Ending on February 28 drops document 2, due on the 29th, leaving 100; the call above
            // starts on the 10th and still counts document 1, due that day, so both ends are
            // inclusive.
            Assert.Equal(100, mWS.DocVencimientos("1101", "C1", "", "F", D(2024, 2, 1), D(2024, 2, 28), O, "psig", "psig").ResponseValue);
            // March holds only document 4, worth 70.
            Assert.Equal(70, mWS.DocVencimientos("1101", "C1", "", "F", D(2024, 3, 1), D(2024, 3, 31), O, "psig", "psig").ResponseValue);
            // Contabilidad D means currency 2, so only the 10 in dollars counts.
            Assert.Equal(10, mWS.DocVencimientos("1101", "C1", "", "D", D(2024, 2, 1), D(2024, 2, 29), O, "psig", "psig").ResponseValue);
            // An empty contabilidad adds every currency as it stands: 100 + 50 + 10 = 160, with no
            // exchange rate applied.
            Assert.Equal(160, mWS.DocVencimientos("1101", "C1", "", "", D(2024, 2, 1), D(2024, 2, 29), O, "psig", "psig").ResponseValue);
            // An empty code takes every code: 150 from C1 plus C2's 20, due February 1.
            Assert.Equal(170, mWS.DocVencimientos("1101", "", "", "F", D(2024, 2, 1), D(2024, 2, 29), O, "psig", "psig").ResponseValue);
            // With the third argument 2 the sum is 50, which matches document 2 alone.
            Assert.Equal(50, mWS.DocVencimientos("1101", "C1", "2", "F", D(2024, 2, 1), D(2024, 2, 29), O, "psig", "psig").ResponseValue);
        }
    }
}
