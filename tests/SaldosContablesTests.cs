/*
 * Checks accounting balances, debits, credits and account statements computed from the rubros,
 * codes, groups, views, bases, books and movements loaded before each test. These are reached
 * through ImplePSIGWS, ImplePSIGWS_Auth (logged in as ana, who holds the SaldoContable
 * permission), PSIGImplementation and DotNet.SaldosContables. In the service calls a leading true
 * gives figures up to the given day and false gives the whole month of the date, and the flag
 * after the code makes it a group. The expected numbers show that a balance is the rubro's sign
 * times credits minus debits: debits raise rubro 1101 (sign -1) and credits raise 2101 (sign 1).
 */
using System;
using System.Linq;
using ClasesContract;
using ConnectionUtils;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// Rubro 1101 (sign -1), code C1, contabilidad F: 70 at the end of January, movements of
    /// February 5 (debits 200 and 10) and 25 (credit 80), so 200 at the end of February.
    /// </summary>
    [Collection("BD")]
    public class SaldosContablesTests
    {
        private const string O = BaseDeDatos.Origen;

        /// <summary>
        /// Besides the C1 movements in book F summed up above, book G holds a single January 10
        /// debit of 50 for 1101/C1. C2 has a February 10 debit of 40, and rubro 2101 a February 15
        /// credit of 70 for C1. Group G1 and view V1 (role A for C1, role B for C2) both cover the
        /// two codes, and base B1 joins both rubros. Books F and G carry the numbers 1 and 2 that
        /// GetEstaCta selects by.
        /// </summary>
        public SaldosContablesTests()
        {
            BaseDeDatos.Cargar("INSERT INTO rubros VALUES ('1101', 'Deudores', -1), ('2101', 'Proveedores', 1);"
                + "INSERT INTO codigos VALUES ('C1', 'Cliente uno'), ('C2', 'Cliente dos');"
                + "INSERT INTO gruposcodigos VALUES ('G1', 'C1'), ('G1', 'C2');"
                + "INSERT INTO vistasroles VALUES ('V1', 'A', 'C1'), ('V1', 'B', 'C2');"
                + "INSERT INTO bases VALUES ('B1', 'Deudores y proveedores');"
                + "INSERT INTO basesrubros VALUES ('B1', '1101'), ('B1', '2101');"
                + "INSERT INTO contabilidades VALUES ('F', 'Fiscal', 1), ('G', 'Gestion', 2);"
                + "INSERT INTO movimientoscontables (asiento, fecha, rubro, codigo, contabilidad, debito, credito, concepto) VALUES "
                + "(1, '2024-01-10', '1101', 'C1', 'F', 100, 0, 'Venta 1'), (1, '2024-01-10', '1101', 'C1', 'G', 50, 0, 'Venta 1'),"
                + "(2, '2024-01-20', '1101', 'C1', 'F', 0, 30, 'Cobro 1'), (3, '2024-02-05', '1101', 'C1', 'F', 200, 0, 'Venta 2'),"
                + "(3, '2024-02-05', '1101', 'C1', 'F', 10, 0, 'Flete 2'), (4, '2024-02-25', '1101', 'C1', 'F', 0, 80, 'Cobro 2'),"
                + "(5, '2024-02-10', '1101', 'C2', 'F', 40, 0, 'Venta 3'), (6, '2024-02-15', '2101', 'C1', 'F', 0, 70, 'Compra');"
                + "INSERT INTO usuarios VALUES ('ana', 'clave', true, 'psig', 'psig');"
                + "INSERT INTO permisos VALUES ('ana', 'SaldoContable', 'Visualizacion');");
        }

        /// <summary>
        /// Every date falls in 2024, a leap year, so D(2, 29) is a valid end of February.
        /// </summary>
        private static DateTime D(int pMes, int pDia)
        {
            return new DateTime(2024, pMes, pDia);
        }

        [Fact]
        public void OperacionesIPSIGWS()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // Up to February 10 only the January rows and the February 5 debits count: 100 - 30 +
            // 200 + 10 = 280. The same 280 is the opening balance on February 20, because nothing
            // moves between the two dates.
            Assert.Equal(280, lWS.SaldoFinal(true, "1101", "C1", false, "F", D(2, 10), O, "psig", "psig").ResponseValue);
            Assert.Equal(280, lWS.SaldoInicial(true, "1101", "C1", false, "F", D(2, 20), O, "psig", "psig").ResponseValue);
            // From January 15 to February 20 the only credit is the 30 of January 20 and the
            // debits are 200 + 10, so the change is 210 - 30 = 180.
            Assert.Equal(30, lWS.Creditos(true, "1101", "C1", false, "F", D(1, 15), D(2, 20), O, "psig", "psig").ResponseValue);
            Assert.Equal(210, lWS.Debitos(true, "1101", "C1", false, "F", D(1, 15), D(2, 20), O, "psig", "psig").ResponseValue);
            Assert.Equal(180, lWS.EvolucionSaldo(true, "1101", "C1", false, "F", D(1, 15), D(2, 20), O, "psig", "psig").ResponseValue);
            // SFD follows the day rule (280 on February 10), while CR takes all of February's
            // credits, including the 80 of the 25th, even with February 10 as both dates.
            Assert.Equal(280, lWS.PSIGContable("SFD", "1101", "C1", false, "F", D(1, 1), D(2, 10), O, "psig", "psig").ResponseValue);
            Assert.Equal(80, lWS.PSIGContable("CR", "1101", "C1", false, "F", D(2, 10), D(2, 10), O, "psig", "psig").ResponseValue);
            // Group G1 adds the February closing balances of C1 (200) and C2 (40).
            Assert.Equal(240, lWS.PSIGSaldos("SF", "1101", "G", "G1", "", "F", D(2, 1), D(2, 10), O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void OperacionesIPSIGWS_Auth()
        {
            ImplePSIGWS_Auth lAuth = new ImplePSIGWS_Auth();
            // These are the same figures as the unauthenticated service, reached here through
            // ana's login.
            Assert.Equal(280, lAuth.SaldoFinal(true, "1101", "C1", false, "F", D(2, 10), O, "ana", "clave").ResponseValue);
            Assert.Equal(280, lAuth.SaldoInicial(true, "1101", "C1", false, "F", D(2, 20), O, "ana", "clave").ResponseValue);
            Assert.Equal(30, lAuth.Creditos(true, "1101", "C1", false, "F", D(1, 15), D(2, 20), O, "ana", "clave").ResponseValue);
            Assert.Equal(210, lAuth.Debitos(true, "1101", "C1", false, "F", D(1, 15), D(2, 20), O, "ana", "clave").ResponseValue);
            Assert.Equal(180, lAuth.EvolucionSaldo(true, "1101", "C1", false, "F", D(1, 15), D(2, 20), O, "ana", "clave").ResponseValue);
            // With SF the end date February 10 gives the February closing balance of 200, not the
            // 280 of that day.
            Assert.Equal(200, lAuth.PSIGContable("SF", "1101", "C1", false, "F", D(1, 1), D(2, 10), O, "ana", "clave").ResponseValue);
            // View V1, roles A and B: February's evolution of C1 (+130) and C2 (+40).
            Assert.Equal(170, lAuth.PSIGSaldos("ES", "1101", "V", "V1", "A,B", "F", D(2, 1), D(2, 29), O, "ana", "clave").ResponseValue);
        }

        [Fact]
        public void PSIGSaldosPorVistaYRoles()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // Role A alone limits V1 to C1, whose February closing balance is 200; SI on February
            // 20 gives the balance at the start of February, 70.
            Assert.Equal(200, lWS.PSIGSaldos("SF", "1101", "V", "V1", "A", "F", D(2, 1), D(2, 29), O, "psig", "psig").ResponseValue);
            Assert.Equal(70, lWS.PSIGSaldos("SI", "1101", "V", "V1", "A", "F", D(2, 20), D(2, 29), O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void CreditosYDebitosIPSIG()
        {
            PSIGImplementation lPSIG = new PSIGImplementation();
            // The day range January 15 to February 20 has only the 30 credit, CreditosMes takes
            // all of February (80), and CreditosMeses takes whole January and February, 30 + 80 =
            // 110.
            Assert.Equal(30, lPSIG.Creditos("1101", "C1", false, "F", D(1, 15), D(2, 20), O));
            Assert.Equal(80, lPSIG.CreditosMes("1101", "C1", false, "F", D(2, 10), O));
            Assert.Equal(110, lPSIG.CreditosMeses("1101", "C1", false, "F", D(1, 15), D(2, 10), O));
            // Debits work the same way: 210 in the day range and in February, and 100 + 210 = 310
            // over January and February.
            Assert.Equal(210, lPSIG.Debitos("1101", "C1", false, "F", D(1, 15), D(2, 20), O));
            Assert.Equal(210, lPSIG.DebitosMes("1101", "C1", false, "F", D(2, 10), O));
            Assert.Equal(310, lPSIG.DebitosMeses("1101", "C1", false, "F", D(1, 15), D(2, 10), O));
        }

        [Fact]
        public void SaldosYEvolucionIPSIG()
        {
            PSIGImplementation lPSIG = new PSIGImplementation();
            // The day figures at February 10 and 20 give 280, while the month figures give
            // February's closing 200 and opening 70.
            Assert.Equal(280, lPSIG.SaldoFinal("1101", "C1", false, "F", D(2, 10), O));
            Assert.Equal(200, lPSIG.SaldoFinalMes("1101", "C1", false, "F", D(2, 10), O));
            Assert.Equal(280, lPSIG.SaldoInicial("1101", "C1", false, "F", D(2, 20), O));
            Assert.Equal(70, lPSIG.SaldoInicialMes("1101", "C1", false, "F", D(2, 20), O));
            // The net change is 210 - 30 = 180 over the day range, 210 - 80 = 130 for February,
            // and 70 + 130 = 200 over January and February.
            Assert.Equal(180, lPSIG.EvolucionDeSaldos("1101", "C1", false, "F", D(1, 15), D(2, 20), O));
            Assert.Equal(130, lPSIG.EvolucionDeSaldosMes("1101", "C1", false, "F", D(2, 10), D(2, 10), O));
            Assert.Equal(180, lPSIG.Neto("1101", "C1", false, "F", D(1, 15), D(2, 20), O));
            Assert.Equal(130, lPSIG.NetoMes("1101", "C1", false, "F", D(2, 10), O));
            Assert.Equal(200, lPSIG.NetoMeses("1101", "C1", false, "F", D(1, 15), D(2, 10), O));
        }

        [Fact]
        public void EvolucionSaldosContables()
        {
            // Amounts come back per book. G's opening 50 is its January debit, and F's opening 70
            // plus debits 210 less credits 80 gives its closing 200 and net 130; the rubro's sign
            // -1 is reported alongside.
            SaldosContablesImportes lImportes = new PSIGImplementation().EvolucionSaldosContables(false, "1101", "C1", false, D(2, 10), D(2, 10), O);
            Assert.Equal(70, lImportes.SaldoInicial["F"]);
            Assert.Equal(50, lImportes.SaldoInicial["G"]);
            Assert.Equal(80, lImportes.Creditos["F"]);
            Assert.Equal(210, lImportes.Debitos["F"]);
            Assert.Equal(130, lImportes.Neto["F"]);
            Assert.Equal(200, lImportes.SaldoFinal["F"]);
            Assert.Equal(-1, lImportes.SignoRubro);
        }

        [Fact]
        public void PosicionPorRubroYCodigo()
        {
            PSIGImplementation lPSIG = new PSIGImplementation();
            // B1 expands to rubros 1101 and 2101 and group G1 to C1 and C2. With the last flag
            // false only pairs with movements are listed, so 2101/C2 is missing; true lists all 2
            // x 2 = 4 pairs.
            SaldosContablesImportes[] lPosicion = lPSIG.GetPosicion(false, "B1", "G1", true, D(1, 1), D(2, 29), false, O);
            Assert.Equal(new[] { "1101/C1", "1101/C2", "2101/C1" }, lPosicion.Select(p => p.Rubro + "/" + p.Codigo));
            Assert.Equal(200, lPosicion[0].SaldoFinal["F"]);
            Assert.Equal(50, lPosicion[0].SaldoFinal["G"]);
            Assert.Equal(40, lPosicion[1].SaldoFinal["F"]);
            Assert.Equal(70, lPosicion[2].SaldoFinal["F"]);
            Assert.Equal(4, lPSIG.GetPosicion(false, "B1", "G1", true, D(1, 1), D(2, 29), true, O).Length);
        }

        [Fact]
        public void EstadoDeCuentaConSaldoCorriente()
        {
            // The running balance starts from January's closing 70: 70 + 200 = 270, + 10 = 280, -
            // 80 = 200.
            EstadoCuenta[] lLineas = new PSIGImplementation().GetEstadoDeCuenta("1101", "C1", false, D(2, 1), D(2, 29), O);
            Assert.Equal(new[] { "Venta 2", "Flete 2", "Cobro 2" }, lLineas.Select(l => l.Concepto));
            Assert.Equal(new double[] { 270, 280, 200 }, lLineas.Select(l => l.Saldo));
            Assert.Equal(80, lLineas[2].Credito);
        }

        [Fact]
        public void EstaCtaPorMonedaYAgrupada()
        {
            PSIGImplementation lPSIG = new PSIGImplementation();
            // Book number 1 is F, and the opening 100 is the January 10 debit before January 15.
            // With grouping, the two February 5 rows of entry 3 merge into one debit of 210;
            // without it, all four movements (30, 200, 10, 80) are listed. Book 2 is G, whose
            // whole balance is its 50 debit.
            EstaCta lEstaCta = lPSIG.GetEstaCta("1101", "C1", D(1, 15), D(2, 29), 1, true, O);
            Assert.Equal("F", lEstaCta.Contabilidad);
            Assert.Equal(100, lEstaCta.SaldoInicial);
            Assert.Equal(new[] { 2, 3, 4 }, lEstaCta.Movimientos.Select(m => m.Asiento));
            Assert.Equal(210, lEstaCta.Movimientos[1].Debito);
            Assert.Equal(200, lEstaCta.SaldoFinal);
            Assert.Equal(4, lPSIG.GetEstaCta("1101", "C1", D(1, 15), D(2, 29), 1, false, O).Movimientos.Count);
            Assert.Equal(50, lPSIG.GetEstaCta("1101", "C1", D(1, 1), D(2, 29), 2, false, O).SaldoFinal);
        }

        [Fact]
        public void BaseExpandida()
        {
            // The connection is taken from the shared manager and handed back in finally, so it
            // returns to the pool even when an assertion fails.
            ConnectionManager lManager = ConnectionManager.Instance("DSN=" + O);
            ConnectionClass lConexion = lManager.GetConnectionFromConnectionManager(O);
            try
            {
                DotNet.SaldosContables lSaldos = new DotNet.SaldosContables(TipoBD.BDPsig);
                // A base code expands to its rubros with their signs, a rubro code expands to
                // itself alone, and an unknown code throws with the message shown.
                Assert.Equal(new[] { "1101:-1", "2101:1" }, lSaldos.GetBaseExpandida("B1", lConexion, null).Rubros.Select(r => r.Rubro + ":" + r.Signo));
                Assert.Equal(new[] { "2101" }, lSaldos.GetBaseExpandida("2101", lConexion, null).Rubros.Select(r => r.Rubro));
                Assert.Equal("No existe la base: ZZ", Assert.Throws<Exception>(() => lSaldos.GetBaseExpandida("ZZ", lConexion, null)).Message);
            }
            finally
            {
                lManager.ReleaseConnectionFromConnectionManager(lConexion, O);
            }
        }

        [Fact]
        public void AlDiaContraMesEntero()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // The month rule ignores the day: February 10 still gives February's closing 200, and
            // February 20 gives its opening 70.
            Assert.Equal(200, lWS.SaldoFinal(false, "1101", "C1", false, "F", D(2, 10), O, "psig", "psig").ResponseValue);
            Assert.Equal(70, lWS.SaldoInicial(false, "1101", "C1", false, "F", D(2, 20), O, "psig", "psig").ResponseValue);
            // From February 6 to 24 no movement falls by day, since the debits are on the 5th and
            // the credit on the 25th, so credits and debits are 0. The month rule counts all of
            // February: 80, 210 and a net of 130.
            Assert.Equal(0, lWS.Creditos(true, "1101", "C1", false, "F", D(2, 6), D(2, 24), O, "psig", "psig").ResponseValue);
            Assert.Equal(80, lWS.Creditos(false, "1101", "C1", false, "F", D(2, 6), D(2, 24), O, "psig", "psig").ResponseValue);
            Assert.Equal(0, lWS.Debitos(true, "1101", "C1", false, "F", D(2, 6), D(2, 24), O, "psig", "psig").ResponseValue);
            Assert.Equal(210, lWS.Debitos(false, "1101", "C1", false, "F", D(2, 6), D(2, 24), O, "psig", "psig").ResponseValue);
            Assert.Equal(130, lWS.EvolucionSaldo(false, "1101", "C1", false, "F", D(2, 6), D(2, 24), O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void GrupoContraCodigo()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // With the group flag, G1 sums C1's 200 and C2's 40; without it, G1 is read as a code
            // with no movements and gives 0 rather than an error.
            Assert.Equal(240, lWS.SaldoFinal(false, "1101", "G1", true, "F", D(2, 10), O, "psig", "psig").ResponseValue);
            Assert.Equal(40, lWS.SaldoFinal(false, "1101", "C2", false, "F", D(2, 10), O, "psig", "psig").ResponseValue);
            Assert.Equal(0, lWS.SaldoFinal(false, "1101", "G1", false, "F", D(2, 10), O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void ContabilidadElegida()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            Assert.Equal(50, lWS.SaldoFinal(false, "1101", "C1", false, "G", D(2, 10), O, "psig", "psig").ResponseValue);
            // An unknown book also gives 0, not an error.
            Assert.Equal(0, lWS.SaldoFinal(false, "1101", "C1", false, "X", D(2, 10), O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void FuncionDesconocidaYRubroDesconocido()
        {
            ImplePSIGWS lWS = new ImplePSIGWS();
            // An unknown function code throws from the service. An unknown rubro is turned into a
            // -1 response by the service, while PSIGImplementation throws with the same message.
            Assert.Equal("La operacion no es valida.", Assert.Throws<Exception>(() => lWS.PSIGContable("XX", "1101", "C1", false, "F", D(2, 1), D(2, 29), O, "psig", "psig")).Message);
            PSIGContracts.ResponseDouble lRespuesta = lWS.SaldoFinal(true, "9999", "C1", false, "F", D(2, 10), O, "psig", "psig");
            Assert.Equal(-1, lRespuesta.ResponseCode);
            Assert.Equal("No existe el rubro: 9999", lRespuesta.ResponseDesc);
            Assert.Equal("No existe el rubro: 9999", Assert.Throws<Exception>(() => new PSIGImplementation().Creditos("9999", "C1", false, "F", D(2, 1), D(2, 29), O)).Message);
        }
    }
}
