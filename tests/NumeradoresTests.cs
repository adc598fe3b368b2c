/*
 * Tests the per-local counters of PSIGImplementation and PSIGOperaciones, and GetHoras, which
 * groups service tickets by customer. Numera increments a counter and returns the new number,
 * GetNumera lists every local of a counter, and SetNumera fixes one local's number. Each test
 * starts from three counters and five tickets seeded in the constructor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ClasesContract;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    [Collection("BD")]
    public class NumeradoresTests
    {
        private readonly PSIGImplementation mServicio = new PSIGImplementation();

        public NumeradoresTests()
        {
            // numeradores rows are counter, local and last number. boletas rows are number,
            // customer, technician, date, minutes, pending, billing and contract.
            BaseDeDatos.Cargar("INSERT INTO numeradores VALUES ('FAC', 'L1', 10), ('FAC', 'L2', 50), ('REC', 'L1', 7);"
                + "INSERT INTO boletas VALUES (1, 'C1', 'T1', '2024-01-05', 60, true, 'H', 'K1'),"
                + " (2, 'C1', 'T2', '2024-02-10', 30, false, 'F', 'K1'), (3, 'C2', 'T1', '2024-01-20', 15, true, 'H', 'K2'),"
                + " (4, 'C3', 'T3', '2024-03-01', 90, false, 'H', 'K2'), (5, 'C2', 'T2', '2024-02-28', 45, true, 'F', 'K1');");
        }

        /// <summary>
        /// Renders each local of a counter response as local=number, in the order returned.
        /// </summary>
        private string Locales(ResponseNumerador pRespuesta)
        {
            return string.Join(",", pRespuesta.Locales.Select(l => l.Local + "=" + l.Numero));
        }

        /// <summary>
        /// Every parameter defaults to "no filter", so each call in the filter test sets one filter
        /// only. The result reads as customer:ticket numbers, one group per customer separated by
        /// ";".
        /// </summary>
        private string Horas(RangoString pClientes = null, RangoString pTecnicos = null, RangoDateTime pFechas = null, RangoDouble pBoletas = null,
            bool pSoloPendientes = false, string pFacturacion = "", string pContrato = "", int pMinutosMinimos = 0)
        {
            return string.Join(";", mServicio.GetHoras(pClientes, pTecnicos, pFechas, pBoletas, pSoloPendientes, pFacturacion, pContrato, pMinutosMinimos, BaseDeDatos.Origen)
                .Select(c => c.Cliente + ":" + string.Join(",", c.Boletas.Select(b => b.Numero))));
        }

        [Fact]
        public void NumeraALaVezDaNumerosSeguidosYGetNumeraMuestraElUltimo()
        {
            // Two calls run at once on separate instances; each must get its own next number after
            // 10.
            Task<int> lPrimera = Task.Run(() => new PSIGImplementation().Numera("FAC", "L1", BaseDeDatos.Origen));
            Task<int> lSegunda = Task.Run(() => new PSIGImplementation().Numera("FAC", "L1", BaseDeDatos.Origen));
            // Which task finishes first is not fixed, so the two numbers are sorted before
            // comparing.
            Assert.Equal(new[] { 11, 12 }, new[] { lPrimera.Result, lSegunda.Result }.OrderBy(n => n));
            // GetNumera lists all locals of FAC, not only L1: L1 is now 12 after two increments
            // and L2 is still 50.
            Assert.Equal("L1=12,L2=50", Locales(mServicio.GetNumera("FAC", "L1", BaseDeDatos.Origen)));
            // PSIGOperaciones shares the same counter and continues at 13.
            Assert.Equal(13, new PSIGOperaciones(false, false, false).Numera("FAC", "L1", BaseDeDatos.Origen));
        }

        [Fact]
        public void SetNumeraYLuegoNumeraSigueDesdeElNumeroFijado()
        {
            // SetNumera returns only the local it set.
            Assert.Equal("L2=100", Locales(mServicio.SetNumera("FAC", new LocalNumero { Local = "L2", Numero = 100 }, BaseDeDatos.Origen)));
            // The next number follows the fixed one: 100+1=101.
            Assert.Equal(101, mServicio.Numera("FAC", "L2", BaseDeDatos.Origen));
            // An empty local lists every local of the counter.
            Assert.Equal("L1=10,L2=101", Locales(mServicio.GetNumera("FAC", "", BaseDeDatos.Origen)));
        }

        [Fact]
        public void NumeradorInexistenteDaError()
        {
            // Numera's message names the missing counter and the local.
            Assert.Equal("No existe el numerador NO para el local L1",
                Assert.Throws<Exception>(() => mServicio.Numera("NO", "L1", BaseDeDatos.Origen)).Message);
            // GetNumera's message names only the counter.
            Assert.Equal("No existe el numerador NO", Assert.Throws<Exception>(() => mServicio.GetNumera("NO", "L1", BaseDeDatos.Origen)).Message);
            // PSIGOperaciones returns -1 instead of throwing.
            Assert.Equal(-1, new PSIGOperaciones(false, false, false).Numera("NO", "L1", BaseDeDatos.Origen));
        }

        [Fact]
        public void GetHorasAgrupaLasBoletasPorCliente()
        {
            BoletasCliente[] lClientes = mServicio.GetHoras(null, null, null, null, false, "", "", 0, BaseDeDatos.Origen);
            // Customers come in code order, and tickets by number within each customer.
            Assert.Equal("C1:1,2;C2:3,5;C3:4", Horas());
            // The second customer's second ticket is C2's ticket 5.
            Boleta lBoleta = lClientes[1].Boletas[1];
            Assert.Equal("T2 2024-02-28 45 True F K1", lBoleta.Tecnico + " " + lBoleta.Fecha.ToString("yyyy-MM-dd") + " " + lBoleta.Minutos
                + " " + lBoleta.Pendiente + " " + lBoleta.Facturacion + " " + lBoleta.Contrato);
        }

        [Fact]
        public void CadaFiltroDeGetHorasAcotaLasBoletas()
        {
            // A range with only Desde has an open upper end: C2 and C3.
            Assert.Equal("C2:3,5;C3:4", Horas(pClientes: new RangoString { Desde = "C2" }));
            Assert.Equal("C1:1;C2:3", Horas(pTecnicos: new RangoString { Desde = "T1", Hasta = "T1" }));
            // Tickets dated in January are 1 (January 5) and 3 (January 20).
            Assert.Equal("C1:1;C2:3", Horas(pFechas: new RangoDateTime { Desde = new DateTime(2024, 1, 1), Hasta = new DateTime(2024, 1, 31) }));
            // Number bounds are inclusive: tickets 2 and 3.
            Assert.Equal("C1:2;C2:3", Horas(pBoletas: new RangoDouble { Desde = 2, Hasta = 3 }));
            Assert.Equal("C1:1;C2:3,5", Horas(pSoloPendientes: true));
            Assert.Equal("C1:2;C2:5", Horas(pFacturacion: "F"));
            Assert.Equal("C2:3;C3:4", Horas(pContrato: "K2"));
            // The minimum is inclusive: 60, 45 and 90 minutes stay, while 30 and 15 drop out.
            Assert.Equal("C1:1;C2:5;C3:4", Horas(pMinutosMinimos: 45));
        }
    }
}
