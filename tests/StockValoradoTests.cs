/*
 * Checks the valued stock queries, which report amounts per accounting code rather than
 * quantities, through the web-service class, the application-user class and the implementation
 * class. The constructor seeds movements with explicit ids and a values table keyed by movement id
 * and accounting code. One movement can therefore carry amounts under several codes, and every
 * expected figure below is a sum of those amounts. V unwraps a double response and fails the test
 * with the service's description on a nonzero code.
 */
using System;
using ClasesContract;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// VAL valorado por depósito, GEN abierto por depósito pero no valorado; A1 y A2 de la familia
    /// 0101. A1 en VAL, contabilidad CT: D1 +1000 -300 +440, D2 +500 -100: 1140 en D1, 400 en D2,
    /// 1540 en total; en MN, D1 +50.
    /// </summary>
    [Collection("BD")]
    public class StockValoradoTests
    {
        private const string U = "psig";
        private static readonly string O = BaseDeDatos.Origen;
        private static readonly DateTime Ene01 = new DateTime(2024, 1, 1), Ene15 = new DateTime(2024, 1, 15), Ene31 = new DateTime(2024, 1, 31);
        /// <summary>
        /// Feb05 falls between the February 3 inflow of 440 and the February 10 outflow of 100, so
        /// month-based and day-based functions differ there.
        /// </summary>
        private static readonly DateTime Feb01 = new DateTime(2024, 2, 1), Feb05 = new DateTime(2024, 2, 5), Feb29 = new DateTime(2024, 2, 29);
        private readonly ImplePSIGWS mWS = new ImplePSIGWS();
        private readonly ImplePSIGWS_Auth mAuth = new ImplePSIGWS_Auth();
        private readonly PSIGImplementation mPSIG = new PSIGImplementation();

        public StockValoradoTests()
        {
            // Here each state row carries a second flag: VAL has both flags set and GEN only the
            // first. Value rows reference movements by id: movement 1 has 1000 under CT and 50
            // under MN, movement 6 is A2's 70, and movement 7 is GEN's 2000 in D1.
            BaseDeDatos.Cargar("INSERT INTO estados VALUES ('VAL', 'Valorado', true, true), ('GEN', 'General', true, false); "
                + "INSERT INTO largosfamilia VALUES (2, 2, 3); "
                + "INSERT INTO articulos VALUES ('A1', 'Arroz', '0101001'), ('A2', 'Azúcar', '0101002'); "
                + "INSERT INTO movimientosstock (id, fecha, estado, articulo, deposito, entrada, salida) VALUES "
                + "(1, '2024-01-05', 'VAL', 'A1', 'D1', 10, 0), (2, '2024-01-10', 'VAL', 'A1', 'D2', 5, 0), "
                + "(3, '2024-01-15', 'VAL', 'A1', 'D1', 0, 3), (4, '2024-02-03', 'VAL', 'A1', 'D1', 4, 0), "
                + "(5, '2024-02-10', 'VAL', 'A1', 'D2', 0, 1), (6, '2024-01-08', 'VAL', 'A2', 'D1', 7, 0), "
                + "(7, '2024-01-05', 'GEN', 'A1', 'D1', 20, 0); "
                + "INSERT INTO valoresstock VALUES (1, 'CT', 1000, 0), (1, 'MN', 50, 0), (2, 'CT', 500, 0), (3, 'CT', 0, 300), "
                + "(4, 'CT', 440, 0), (5, 'CT', 0, 100), (6, 'CT', 70, 0), (7, 'CT', 2000, 0); "
                + "INSERT INTO usuarios VALUES ('ana', 'clave', true, 'psig', 'psig'); INSERT INTO empresas VALUES ('psig_test'); "
                + "INSERT INTO usuariosempresas VALUES ('ana', 'psig_test'); INSERT INTO permisos VALUES ('ana', 'Saldostock', 'Visualizacion');");
        }

        private static double V(ResponseDouble pRespuesta)
        {
            Assert.True(pRespuesta.ResponseCode == 0, pRespuesta.ResponseDesc);
            return pRespuesta.ResponseValue;
        }

        [Fact]
        public void SaldosEntradasSalidasYEvolucionPorDepositoYTotal()
        {
            // An empty deposit acts as all deposits, matching the implementation call further down
            // that passes Deposito as empty.
            Assert.Equal(1140, V(mWS.SaldoFinalStockValorado(true, "VAL", "A1", "D1", "CT", Feb29, O, U, U)));
            Assert.Equal(400, V(mWS.SaldoFinalStockValorado(true, "VAL", "A1", "D2", "CT", Feb29, O, U, U)));
            Assert.Equal(1540, V(mWS.SaldoFinalStockValorado(true, "VAL", "A1", "", "CT", Feb29, O, U, U)));
            // The initial balance at January 15 leaves out that day's outflow of 300, leaving
            // movement 1's 1000; at February 1, further down, it is 1000 - 300 = 700.
            Assert.Equal(1000, V(mWS.SaldoInicialStockValorado(true, "VAL", "A1", "D1", "CT", Ene15, O, U, U)));
            // Inflows over both months: 1000 + 500 + 440 = 1940 across deposits, and 1000 + 440 =
            // 1440 for D1 alone.
            Assert.Equal(1940, V(mWS.EntradasStockValorado(true, "VAL", "A1", "", "CT", Ene01, Feb29, O, U, U)));
            Assert.Equal(300, V(mWS.SalidasStockValorado(true, "VAL", "A1", "D1", "CT", Ene01, Feb29, O, U, U)));
            // February evolution across deposits: 440 - 100 = 340.
            Assert.Equal(340, V(mWS.EvolucionStockValorado(true, "VAL", "A1", "", "CT", Feb01, Feb29, O, U, U)));
            Assert.Equal(1540, mPSIG.SaldoFinalValorado01(new DatoStockValorado { Estado = "VAL", Articulo = "A1", Deposito = "", Contabilidad = "CT", Fecha = Feb29 }, O));
            Assert.Equal(700, mPSIG.SaldoInicialValorado01(new DatoStockValorado { Estado = "VAL", Articulo = "A1", Deposito = "D1", Contabilidad = "CT", Fecha = Feb01 }, O));
            DatoStockValoradoRango lRango = new DatoStockValoradoRango { Estado = "VAL", Articulo = "A1", Deposito = "D1", Contabilidad = "CT", Desde = Ene01, Hasta = Feb29 };
            Assert.Equal(1440, mPSIG.EntradasValorado01(lRango, O));
            Assert.Equal(300, mPSIG.SalidasValorado01(lRango, O));
            Assert.Equal(1140, mPSIG.EvolucionValorado01(lRango, O));
        }

        [Fact]
        public void FuncionesMesesEnterosYFamilia()
        {
            // SF takes the balance at the end of February, 1540 after the February 10 outflow,
            // while SFD stops at February 5 and gives 1640.
            Assert.Equal(1540, V(mWS.PSIGStockValorado("SF", "VAL", "A1", "", "CT", Ene01, Feb05, O, U, U)));
            Assert.Equal(1640, V(mWS.PSIGStockValorado("SFD", "VAL", "A1", "", "CT", Ene01, Feb05, O, U, U)));
            Assert.Equal(1640, V(mWS.PSIGStockValorado("SI", "VAL", "A1", "", "CT", Feb05, Feb05, O, U, U)));
            // SID reads the initial balance at the start date: before January 31 the balance is
            // 1000 + 500 - 300 = 1200.
            Assert.Equal(1200, V(mWS.PSIGStockValorado("SID", "VAL", "A1", "", "CT", Ene31, Feb05, O, U, U)));
            // ENT widens the range to whole months, so a start of January 15 still counts the
            // January 5 and 10 inflows: 1000 + 500 + 440 = 1940.
            Assert.Equal(1940, V(mWS.PSIGStockValorado("ENT", "VAL", "A1", "", "CT", Ene15, Feb05, O, U, U)));
            Assert.Equal(1000, V(mWS.PSIGStockValorado("ENTD", "VAL", "A1", "D1", "CT", Ene01, Ene15, O, U, U)));
            // SAL covers all of February and catches the outflow of 100, and ES gives February's
            // 440 - 100 = 340; the D variants keep the exact days, so ESD from February 1 to 5
            // gives only 440.
            Assert.Equal(100, V(mWS.PSIGStockValorado("SAL", "VAL", "A1", "", "CT", Feb05, Feb05, O, U, U)));
            Assert.Equal(300, V(mWS.PSIGStockValorado("SALD", "VAL", "A1", "", "CT", Ene01, Ene15, O, U, U)));
            Assert.Equal(340, V(mWS.PSIGStockValorado("ES", "VAL", "A1", "", "CT", Feb05, Feb05, O, U, U)));
            Assert.Equal(440, V(mWS.PSIGStockValorado("ESD", "VAL", "A1", "", "CT", Feb01, Feb05, O, U, U)));
            // With V, PSIGStock computes the valued figure: A1 at January 31 is 1200, and the
            // family query after it adds A2's 70 to A1's 1540 for 1610.
            Assert.Equal(1200, V(mWS.PSIGStock("SFD", "V", false, "VAL", "A1", "", "CT", Ene01, Ene31, O, U, U)));
            // The family prefix 0101 selects A1 and A2; CTF is contabilidad CT.
            Assert.Equal(1610, V(mWS.PSIGStock("SFD", "V", false, "VAL", "0101", "", "CTF", Ene01, Feb29, O, U, U)));
        }

        [Fact]
        public void PorUsuarioDeAplicacion()
        {
            const string A = "ana", C = "clave";
            // Under ana's credentials, D2 holds 500 before February, its inflows total 500, and
            // outflows across deposits are 300 + 100 = 400.
            Assert.Equal(500, V(mAuth.SaldoInicialStockValorado(true, "VAL", "A1", "D2", "CT", Feb01, O, A, C)));
            Assert.Equal(1140, V(mAuth.SaldoFinalStockValorado(true, "VAL", "A1", "D1", "CT", Feb29, O, A, C)));
            Assert.Equal(500, V(mAuth.EntradasStockValorado(true, "VAL", "A1", "D2", "CT", Ene01, Feb29, O, A, C)));
            Assert.Equal(400, V(mAuth.SalidasStockValorado(true, "VAL", "A1", "", "CT", Ene01, Feb29, O, A, C)));
            Assert.Equal(1200, V(mAuth.EvolucionStockValorado(true, "VAL", "A1", "", "CT", Ene01, Ene31, O, A, C)));
            Assert.Equal(440, V(mAuth.PSIGStockValorado("ENTD", "VAL", "A1", "D1", "CT", Feb01, Feb29, O, A, C)));
            Assert.Equal(400, V(mAuth.PSIGStock("SFD", "V", true, "VAL", "A1", "D2", "CT", Ene01, Feb29, O, A, C)));
        }

        [Fact]
        public void EstadoNoValoradoPorDeposito()
        {
            // GEN is open by deposit but not valued by deposit. A valued query at deposit level
            // fails with code -1, the total without a deposit is movement 7's 2000, and the
            // physical query for D1 still returns 20.
            ResponseDouble lRespuesta = mWS.SaldoFinalStockValorado(true, "GEN", "A1", "D1", "CT", Feb29, O, U, U);
            Assert.Equal(-1, lRespuesta.ResponseCode);
            Assert.Equal("Estado no valorado por depósito.", lRespuesta.ResponseDesc);
            Assert.Equal(2000, V(mWS.SaldoFinalStockValorado(true, "GEN", "A1", "", "CT", Feb29, O, U, U)));
            Assert.Equal(20, V(mWS.SaldoFinalStockFisico(true, "GEN", "A1", "D1", "CT", Feb29, O, U, U)));
        }

        [Fact]
        public void LaContabilidadElegida()
        {
            // Each accounting code sums only its own values: MN has only movement 1's 50, and ME,
            // which has no rows at all, gives 0 rather than an error.
            Assert.Equal(50, V(mWS.SaldoFinalStockValorado(true, "VAL", "A1", "D1", "MN", Feb29, O, U, U)));
            Assert.Equal(1140, V(mWS.SaldoFinalStockValorado(true, "VAL", "A1", "D1", "CT", Feb29, O, U, U)));
            Assert.Equal(0, V(mWS.SaldoFinalStockValorado(true, "VAL", "A1", "", "ME", Feb29, O, U, U)));
        }

        [Fact]
        public void FuncionDesconocida()
        {
            // An unknown function code throws a plain Exception with this message.
            Assert.Equal("La operacion no es valida.", Assert.Throws<Exception>(() => mWS.PSIGStockValorado("XX", "VAL", "A1", "", "CT", Ene01, Feb29, O, U, U)).Message);
        }
    }
}
