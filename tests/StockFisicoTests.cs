/*
 * Checks the physical stock queries of three entry points against one seeded set of movements: the
 * web-service class, the class that takes an application user and its key, and the implementation
 * class. The constructor loads states, articles, an alternative code, deposits, lots, movements,
 * month closings and a user with a permission before each test. Every expected number below is
 * traced from those rows. V unwraps responses that carry a double and fails the test on a nonzero
 * code. The T overloads flatten list results into one string, so a whole list is checked with one
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClasesContract;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// Estado DEP abierto por depósito y GEN no; A1 y A2 de la familia 0101, B1 de la 0201;
    /// A1 en DEP: D1 +10 -3 (P1) +4 (P2), D2 +5 -1 (P2): 11 en D1, 4 en D2, 15 en total.
    /// </summary>
    [Collection("BD")]
    public class StockFisicoTests
    {
        /// <summary>
        /// Passed twice after the origin O, in the two positions where the application-user tests
        /// pass the seeded user ana and her key.
        /// </summary>
        private const string U = "psig";
        private static readonly string O = BaseDeDatos.Origen;
        /// <summary>
        /// Ene15 is the day of the 3-unit outflow from D1, which is what separates initial from
        /// final balances; Feb29 is a valid date because 2024 is a leap year.
        /// </summary>
        private static readonly DateTime Ene01 = new DateTime(2024, 1, 1), Ene15 = new DateTime(2024, 1, 15), Ene31 = new DateTime(2024, 1, 31);
        /// <summary>
        /// Feb05 sits between the February 3 inflow of 4 and the February 10 outflow of 1, so
        /// day-based and month-based functions give different figures there.
        /// </summary>
        private static readonly DateTime Feb01 = new DateTime(2024, 2, 1), Feb05 = new DateTime(2024, 2, 5), Feb29 = new DateTime(2024, 2, 29);
        /// <summary>
        /// xUnit builds a new instance for each test, so the constructor, and with it the data
        /// load, runs once per test alongside fresh service objects.
        /// </summary>
        private readonly ImplePSIGWS mWS = new ImplePSIGWS();
        private readonly ImplePSIGWS_Auth mAuth = new ImplePSIGWS_Auth();
        private readonly PSIGImplementation mPSIG = new PSIGImplementation();

        public StockFisicoTests()
        {
            // Movement rows give date, state, article, deposit, lot, quantity in and quantity out.
            // The GEN rows have an empty deposit and lot and net 20 - 2 = 18, and the A2 and B1
            // rows have an empty lot. D1 is closed through January 31, while D2's closing row lies
            // before any of its movements. ana is linked to psig_test and given a Saldostock
            // visualization permission for the application-user tests.
            BaseDeDatos.Cargar("INSERT INTO estados VALUES ('DEP', 'Por depósito', true), ('GEN', 'General', false); "
                + "INSERT INTO largosfamilia VALUES (2, 2, 3); "
                + "INSERT INTO articulos VALUES ('A1', 'Arroz', '0101001'), ('A2', 'Azúcar', '0101002'), ('B1', 'Balde', '0201001'); "
                + "INSERT INTO articulosalternativos VALUES ('7790001', 'A1'); "
                + "INSERT INTO depositos VALUES ('D1', 'Central'), ('D2', 'Norte'); "
                + "INSERT INTO partidas VALUES ('A1', 'P1', 'Lote 1', '2025-06-30'), ('A1', 'P2', 'Lote 2', '2025-12-31'); "
                + "INSERT INTO movimientosstock (fecha, estado, articulo, deposito, partida, entrada, salida) VALUES "
                + "('2024-01-05', 'DEP', 'A1', 'D1', 'P1', 10, 0), ('2024-01-10', 'DEP', 'A1', 'D2', 'P2', 5, 0), "
                + "('2024-01-15', 'DEP', 'A1', 'D1', 'P1', 0, 3), ('2024-02-03', 'DEP', 'A1', 'D1', 'P2', 4, 0), "
                + "('2024-02-10', 'DEP', 'A1', 'D2', 'P2', 0, 1), ('2024-01-08', 'DEP', 'A2', 'D1', '', 7, 0), "
                + "('2024-01-08', 'DEP', 'B1', 'D1', '', 100, 0), ('2024-01-05', 'GEN', 'A1', '', '', 20, 0), "
                + "('2024-02-01', 'GEN', 'A1', '', '', 0, 2); "
                + "INSERT INTO cierresstock VALUES ('DEP', 'D1', '2024-01-31'), ('DEP', 'D2', '2023-12-31'); "
                + "INSERT INTO usuarios VALUES ('ana', 'clave', true, 'psig', 'psig'); INSERT INTO empresas VALUES ('psig_test'); "
                + "INSERT INTO usuariosempresas VALUES ('ana', 'psig_test'); INSERT INTO permisos VALUES ('ana', 'Saldostock', 'Visualizacion');");
        }

        /// <summary>
        /// Fails with the service's own description whenever the code is not 0, so an error
        /// surfaces as that message rather than as a wrong number; otherwise returns the wrapped
        /// value.
        /// </summary>
        private static double V(ResponseDouble pRespuesta)
        {
            Assert.True(pRespuesta.ResponseCode == 0, pRespuesta.ResponseDesc);
            return pRespuesta.ResponseValue;
        }
        /// <summary>
        /// Renders each deposit as deposit=balance@MMdd of its last movement, e.g. D1=7@0115 for D1
        /// holding 7 after the January 15 outflow; a deposit-less row renders as a bare = sign.
        /// </summary>
        private static string T(IEnumerable<DepositoSaldo> pSaldos)
        {
            return string.Join(" ", pSaldos.Select(s => s.Deposito + "=" + s.Saldo + "@" + s.FechaUltMov.ToString("MMdd")));
        }
        /// <summary>
        /// Renders deposit/article=balance; a row with no deposit starts with the slash, as in
        /// /A1=18.
        /// </summary>
        private static string T(IEnumerable<DepositoArticuloSaldo> pSaldos)
        {
            return string.Join(" ", pSaldos.Select(s => s.Deposito + "/" + s.Articulo + "=" + s.Saldo));
        }
        /// <summary>
        /// Renders article=balance in the order returned, so an article held in two deposits shows
        /// twice.
        /// </summary>
        private static string T(IEnumerable<StockFisicoSaldoArticulos> pSaldos)
        {
            return string.Join(" ", pSaldos.Select(s => s.Articulo + "=" + s.Saldo));
        }
        /// <summary>
        /// Renders lot=balance followed by the lot's description and expiry date, as in P1=7 Lote 1
        /// 2025-06-30.
        /// </summary>
        private static string T(IEnumerable<PartidaSaldo> pSaldos)
        {
            return string.Join(" ", pSaldos.Select(s => s.Partida + "=" + s.Saldo + " " + s.Descripcion + " " + s.Vencimiento.ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void SaldosEntradasSalidasYEvolucionPorDepositoYTotal()
        {
            // A deposit of "" counts every deposit, and the summarized call without a deposit
            // argument gives that same total.
            Assert.Equal(11, V(mWS.SaldoFinalStockFisico(true, "DEP", "A1", "D1", "CT", Feb29, O, U, U)));
            Assert.Equal(4, V(mWS.SaldoFinalStockFisico(true, "DEP", "A1", "D2", "CT", Feb29, O, U, U)));
            Assert.Equal(15, V(mWS.SaldoFinalStockFisico(true, "DEP", "A1", "", "CT", Feb29, O, U, U)));
            Assert.Equal(15, V(mWS.SaldoFinalStockFisicoResumido(true, "DEP", "A1", "CT", Feb29, O, U, U)));
            // Inflows over January and February: D1 receives 10 + 4 = 14, and all deposits
            // together 10 + 5 + 4 = 19.
            Assert.Equal(14, V(mWS.EntradasStockFisico(true, "DEP", "A1", "D1", "CT", Ene01, Feb29, O, U, U)));
            Assert.Equal(19, V(mWS.EntradasStockFisicoResumido(true, "DEP", "A1", "CT", Ene01, Feb29, O, U, U)));
            // Outflows: 3 from D1, plus D2's 1 for the summarized total of 4.
            Assert.Equal(3, V(mWS.SalidasStockFisico(true, "DEP", "A1", "D1", "CT", Ene01, Feb29, O, U, U)));
            Assert.Equal(4, V(mWS.SalidasStockFisicoResumido(true, "DEP", "A1", "CT", Ene01, Feb29, O, U, U)));
            // Evolution is inflows minus outflows over the range: 14 - 3 = 11 for D1, and February
            // alone gives 4 - 1 = 3 across deposits.
            Assert.Equal(11, V(mWS.EvolucionStockFisico(true, "DEP", "A1", "D1", "CT", Ene01, Feb29, O, U, U)));
            Assert.Equal(3, V(mWS.EvolucionStockFisicoResumido(true, "DEP", "A1", "CT", Feb01, Feb29, O, U, U)));
            // The implementation class returns the same figures as plain numbers, each call taking
            // one request object instead of separate arguments.
            Assert.Equal(15, mPSIG.SaldoFinalFisico01(new DatoStockFisico { Estado = "DEP", Articulo = "A1", Deposito = "", Fecha = Feb29 }, O));
            DatoStockFisicoRango lRango = new DatoStockFisicoRango { Estado = "DEP", Articulo = "A1", Deposito = "D1", Desde = Ene01, Hasta = Feb29 };
            Assert.Equal(14, mPSIG.EntradasFisico01(lRango, O));
            Assert.Equal(3, mPSIG.SalidasFisico01(lRango, O));
            Assert.Equal(11, mPSIG.EvolucionFisico01(lRango, O));
            // Per-article balances inside D1, listed as A1, A2, B1: 11, 7 and 100.
            Assert.Equal("A1=11 A2=7 B1=100", T(mPSIG.SaldoFinalFisicoArticulos01(new DatoStockFisicoArticulo { Estado = "DEP", Deposito = "D1", Fecha = Feb29 }, O)));
            // The alternative code 7790001 resolves to A1 through the seeded mapping, so its D2
            // balance is A1's 4.
            Assert.Equal(4, mPSIG.SaldoFinalFisicoAlternativo01(new DatoStockFisicoAlternativo { ArticuloAlternativo = "7790001", Estado = "DEP", Deposito = "D2", Fecha = Feb29 }, O));
            Assert.Equal("A1", mPSIG.GetArticulosAlternativos("7790001", null, O).Single().Articulo);
        }

        [Fact]
        public void SaldoInicialEsElFinalDelDiaAnterior()
        {
            // At January 15 the initial balance is 10, leaving out that day's outflow of 3, while
            // the final balance includes it: 10 - 3 = 7.
            Assert.Equal(10, V(mWS.SaldoInicialStockFisico(true, "DEP", "A1", "D1", "CT", Ene15, O, U, U)));
            Assert.Equal(7, V(mWS.SaldoFinalStockFisico(true, "DEP", "A1", "D1", "CT", Ene15, O, U, U)));
            Assert.Equal(10, mPSIG.SaldoInicialFisico01(new DatoStockFisico { Estado = "DEP", Articulo = "A1", Deposito = "D1", Fecha = Ene15 }, O));
        }

        [Fact]
        public void EstadoNoAbiertoPorDeposito()
        {
            // GEN is not open by deposit, so naming D1 is rejected with code -1 and a message,
            // while an empty deposit is accepted and sums GEN's 20 - 2 = 18.
            ResponseDouble lRespuesta = mWS.SaldoFinalStockFisico(true, "GEN", "A1", "D1", "CT", Feb29, O, U, U);
            Assert.Equal(-1, lRespuesta.ResponseCode);
            Assert.Equal("Estado físico no abierto por depósito.", lRespuesta.ResponseDesc);
            Assert.Equal(18, V(mWS.SaldoFinalStockFisico(true, "GEN", "A1", "", "CT", Feb29, O, U, U)));
        }

        [Fact]
        public void SaldosPorDeposito()
        {
            // Lot P2 of A1 per deposit: 4 in D1 from the February 3 inflow, and 5 - 1 = 4 in D2,
            // last moved February 10.
            Assert.Equal("D1=4@0203 D2=4@0210", T(mWS.DepositosSaldos_EstadoArticuloPartida("DEP", "A1", "P2", Feb29, O, U, U).ResponseValue));
            // At January 31 no February movement counts yet: D1 holds 10 - 3 = 7 and D2 holds 5.
            Assert.Equal("D1=7@0115 D2=5@0110", T(mWS.DepositosSaldos_EstadoArticuloFecha("DEP", "A1", Ene31, O, U, U).ResponseValue));
            Assert.Equal("D1/A1=11 D1/A2=7 D1/B1=100 D2/A1=4", T(mWS.DepositosArticulosSaldos_EstadoFecha("DEP", Feb29, O, U, U).ResponseValue));
            // With DEP-GEN the GEN balance is subtracted and shows as -18 on its empty deposit,
            // last moved February 1; with DEP+GEN further down the same row is +18, while D1 and
            // D2 come only from DEP.
            Assert.Equal("=-18@0201 D1=11@0203 D2=4@0210", T(mWS.DepositosSaldos_SumaEstadosArticuloFecha("DEP-GEN", "A1", Feb29, O, U, U).ResponseValue));
            Assert.Equal("D1=7@0115", T(mPSIG.DepositosSaldos_EstadoArticuloPartida("DEP", "A1", "P1", Feb29, O)));
            Assert.Equal("D1=7@0108", T(mPSIG.DepositosSaldos_EstadoArticuloFecha("DEP", "A2", Feb29, O)));
            // GEN rows have no deposit, so the single row starts with an empty deposit before the
            // slash.
            Assert.Equal("/A1=18", T(mPSIG.DepositosArticulosSaldos_EstadoFecha("GEN", Feb29, O)));
            Assert.Equal("=18@0201 D1=11@0203 D2=4@0210", T(mPSIG.DepositosSaldos_SumaEstadosArticuloFecha("DEP+GEN", "A1", Feb29, O)));
            List<ItemArticulo> lArticulos = new List<ItemArticulo> { new ItemArticulo { Codigo = "A1" }, new ItemArticulo { Codigo = "A2" } };
            // Deposito takes a comma-separated list here: A1 gets a row for each of D1 and D2, and
            // A2 gets only one, since it has no movement in D2.
            Assert.Equal("A1=11 A1=4 A2=7", T(mPSIG.ArticulosSaldo_EstadoArticulosDepositofecha(
                new DatoStockFisicoListaArticulo { Estado = "DEP", Deposito = "D1, D2", Fecha = Feb29, Articulos = lArticulos }, O)));
            // Without an article list, D2 reports every article it holds, which is A1 alone.
            Assert.Equal("A1=4", T(mPSIG.ArticulosSaldo_EstadoArticulosDepositofecha(new DatoStockFisicoListaArticulo { Estado = "DEP", Deposito = "D2", Fecha = Feb29 }, O)));
            // Restricting to D1 keeps GEN's deposit-less movements out, so DEP+GEN gives only
            // DEP's 11 for A1.
            Assert.Equal("D1/A1=11", T(mPSIG.ArticulosDepositoSaldo_EstadoArticulosDepositofecha(new DatoStockFisicoDepositoListaArticulo
            { Estado = "DEP+GEN", Depositos = new CollectionDepositos { "D1" }, Fecha = Feb29, Articulos = lArticulos.Take(1).ToList() }, O)));
        }

        [Fact]
        public void PartidasConSuSaldo()
        {
            // With an empty deposit each lot is listed once per deposit, so P2 appears twice, 4 in
            // D1 and 4 in D2, and P1 is 10 - 3 = 7 in D1.
            Assert.Equal("P1=7 Lote 1 2025-06-30 P2=4 Lote 2 2025-12-31 P2=4 Lote 2 2025-12-31",
                T(mWS.SaldosStockFisicoPartidas("DEP", "A1", "", Feb29, O, U, U).ResponseValue));
            Assert.Equal("P1=7 Lote 1 2025-06-30 P2=4 Lote 2 2025-12-31", T(mPSIG.SaldosPartidas01("DEP", "A1", "D1", Feb29, O)));
            Assert.Equal(7, V(mWS.SaldoFinalStockFisicoPartidas("DEP", "A1", "D1", "CT", "P1", Feb29, O, U, U)));
            Assert.Equal(4, mPSIG.SaldoFinalFisicoPartidas01("DEP", "A1", "D2", "P2", Feb29, O));
            // A single empty lot entry does not limit the result to lot-less movements: A1's P2 in
            // D2 still comes back with its balance of 4.
            DatosPartida lDatos = new DatosPartida { Estado = "DEP", Articulos = new CollectionArticulos { "A1" },
                Depositos = new CollectionDepositos { "D2" }, Partidas = new CollectionPartidas { "" } };
            DepositoArticulosPartidas lDeposito = mPSIG.DepositosArticulosPartidas_EstadosDepositosArticulosPartidas(lDatos, Feb29, O).Single();
            Assert.Equal("D2", lDeposito.Deposito);
            Assert.Equal("A1", lDeposito.ArticulosPartidas.Single().Articulo);
            Assert.Equal("P2=4 Lote 2 2025-12-31", T(lDeposito.ArticulosPartidas.Single().Partidas));
        }

        [Fact]
        public void UltimoMovimientoYUltimoMesCerrado()
        {
            // Last DEP movement date: February 3 within D1, and February 10 across all deposits
            // when the deposit is empty.
            Assert.Equal(new DateTime(2024, 2, 3), mWS.PSIGFUltStockFisMov("DEP", "D1", O, U, U).ResponseValue);
            Assert.Equal(new DateTime(2024, 2, 10), mWS.PSIGFUltStockFisMov("DEP", "", O, U, U).ResponseValue);
            // The last closed month comes from the closing rows: January 31 for D1.
            Assert.Equal(Ene31, mWS.PSIGFUltStockFisMes("DEP", "D1", O, U, U).ResponseValue);
        }

        [Fact]
        public void FuncionesDeStockYFamilia()
        {
            // The function code picks the operation: SFD gives the final balance at the end date
            // (11), ENTD the inflows over the range (14) and SALD the outflows (4 across
            // deposits).
            Assert.Equal(11, V(mWS.PSIGStockFisico("SFD", "DEP", "A1", "D1", "CT", Ene01, Feb29, O, U, U)));
            Assert.Equal(14, V(mWS.PSIGStockFisico("ENTD", "DEP", "A1", "D1", "CT", Ene01, Feb29, O, U, U)));
            Assert.Equal(4, V(mWS.PSIGStockFisicoResumido("SALD", "DEP", "A1", "CT", Ene01, Feb29, O, U, U)));
            // At February 5, A1 across deposits holds 10 + 5 - 3 + 4 = 16, because the 1-unit
            // outflow of February 10 comes later.
            Assert.Equal(16, V(mWS.PSIGStock("SFD", "F", false, "DEP", "A1", "", "CT", Ene01, Feb05, O, U, U)));
            // The family prefix 0101 selects A1 and A2; SF takes the whole month, SFD the day.
            Assert.Equal(22, V(mWS.PSIGStock("SF", "F", false, "DEP", "0101", "", "CTF", Ene01, Feb05, O, U, U)));
            // A1 and A2 give 16 + 7 = 23 on February 5, against 15 + 7 = 22 through the end of
            // February for SF above; the prefix 02 below matches only B1, with 100.
            Assert.Equal(23, V(mWS.PSIGStock("SFD", "F", false, "DEP", "0101", "", "CTF", Ene01, Feb05, O, U, U)));
            Assert.Equal(100, V(mWS.PSIGStock("SFD", "F", true, "DEP", "02", "", "CTF", Ene01, Feb05, O, U, U)));
        }

        [Fact]
        public void PorUsuarioDeAplicacion()
        {
            const string A = "ana", C = "clave";
            // The same queries through the application-user class, signed in as the seeded ana
            // with her key; the figures follow the same rows, e.g. January inflows of 10 + 5 = 15
            // and January evolution of 10 + 5 - 3 = 12.
            Assert.Equal(10, V(mAuth.SaldoInicialStockFisico(true, "DEP", "A1", "D1", "CT", Ene15, O, A, C)));
            Assert.Equal(11, V(mAuth.SaldoFinalStockFisico(true, "DEP", "A1", "D1", "CT", Feb29, O, A, C)));
            Assert.Equal(15, V(mAuth.SaldoFinalStockFisicoResumido(true, "DEP", "A1", "CT", Feb29, O, A, C)));
            Assert.Equal(19, V(mAuth.EntradasStockFisico(true, "DEP", "A1", "", "CT", Ene01, Feb29, O, A, C)));
            Assert.Equal(15, V(mAuth.EntradasStockFisicoResumido(true, "DEP", "A1", "CT", Ene01, Ene31, O, A, C)));
            Assert.Equal(4, V(mAuth.SalidasStockFisico(true, "DEP", "A1", "", "CT", Ene01, Feb29, O, A, C)));
            // Only D2's 1-unit outflow falls in February.
            Assert.Equal(1, V(mAuth.SalidasStockFisicoResumido(true, "DEP", "A1", "CT", Feb01, Feb29, O, A, C)));
            Assert.Equal(4, V(mAuth.EvolucionStockFisico(true, "DEP", "A1", "D2", "CT", Ene01, Feb29, O, A, C)));
            Assert.Equal(12, V(mAuth.EvolucionStockFisicoResumido(true, "DEP", "A1", "CT", Ene01, Ene31, O, A, C)));
            Assert.Equal(4, V(mAuth.SaldoFinalStockFisicoPartidas("DEP", "A1", "D1", "CT", "P2", Feb29, O, A, C)));
            Assert.Equal("P2=4 Lote 2 2025-12-31", T(mAuth.SaldosStockFisicoPartidas("DEP", "A1", "D2", Feb29, O, A, C).ResponseValue));
            Assert.Equal("D1=7@0115", T(mAuth.DepositosSaldos_EstadoArticuloPartida("DEP", "A1", "P1", Feb29, O, A, C).ResponseValue));
            Assert.Equal("D1=11@0203 D2=4@0210", T(mAuth.DepositosSaldos_EstadoArticuloFecha("DEP", "A1", Feb29, O, A, C).ResponseValue));
            Assert.Equal("/A1=18", T(mAuth.DepositosArticulosSaldos_EstadoFecha("GEN", Feb29, O, A, C).ResponseValue));
            Assert.Equal("=18@0201 D1=11@0203 D2=4@0210", T(mAuth.DepositosSaldos_SumaEstadosArticuloFecha("DEP+GEN", "A1", Feb29, O, A, C).ResponseValue));
            Assert.Equal(new DateTime(2024, 2, 10), mAuth.PSIGFUltStockFisMov("DEP", "D2", O, A, C).ResponseValue);
            // D2's last closed month and last movement are reported independently, even though its
            // closing row predates all of its movements.
            Assert.Equal(new DateTime(2023, 12, 31), mAuth.PSIGFUltStockFisMes("DEP", "D2", O, A, C).ResponseValue);
            Assert.Equal(3, V(mAuth.PSIGStockFisico("SAL", "DEP", "A1", "D1", "CT", Ene01, Feb05, O, A, C)));
            // SF takes the whole month of the end date, so an end of January 15 yields January's
            // closing figure of 10 + 5 - 3 = 12.
            Assert.Equal(12, V(mAuth.PSIGStockFisicoResumido("SF", "DEP", "A1", "CT", Ene01, Ene15, O, A, C)));
            // The prefix 01 covers A1 and A2 at month end: 15 + 7 = 22.
            Assert.Equal(22, V(mAuth.PSIGStock("SFD", "F", true, "DEP", "01", "", "CTF", Ene01, Feb29, O, A, C)));
        }

        [Fact]
        public void FuncionDesconocida()
        {
            // An unknown function code throws a plain Exception with this message instead of
            // returning an error code in the response.
            Assert.Equal("La operacion no es valida.", Assert.Throws<Exception>(() => mWS.PSIGStockFisico("XX", "DEP", "A1", "D1", "CT", Ene01, Feb29, O, U, U)).Message);
            Assert.Equal("La operacion no es valida.", Assert.Throws<Exception>(() => mWS.PSIGStock("XX", "F", true, "DEP", "A1", "", "CT", Ene01, Feb29, O, U, U)).Message);
        }
    }
}
