/*
 * Checks price lookups over the price-list, supplier-price and unit-factor rows that the
 * constructor loads. Two entry points are used: ImplePSIGWS, whose calls return a response
 * carrying ResponseValue, ResponseCode and ResponseDesc, and PSIGImplementation, which returns
 * plain objects and arrays. Each fact compares results with values traced by hand from the loaded
 * rows, such as a price taking effect on its own date and a previous price being looked up within
 * one currency. The class shares the "BD" collection with the other database test classes, so
 * xUnit runs them one after another rather than in parallel against the same data source.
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
    [Collection("BD")]
    public class PreciosTests
    {
        /// <summary>
        /// Origin handed to every call below, so all lookups read the rows loaded into that data
        /// source.
        /// </summary>
        private const string O = BaseDeDatos.Origen;
        private readonly ImplePSIGWS mWS = new ImplePSIGWS();
        private readonly PSIGImplementation mPSIG = new PSIGImplementation();

        /// <summary>
        /// xUnit creates a new instance for each fact, so these rows are loaded before every test.
        /// In list L1, A1 has two UYU prices (100 from January 1, 120 from June 1), while A2
        /// changes from USD 1.5 to UYU 50. Supplier P1 prices A1 twice, and A1's units UN and CJ
        /// have factors 1 and 12. No row mentions A9, A2 in L2 or unit KG, which the failure cases
        /// rely on.
        /// </summary>
        public PreciosTests()
        {
            BaseDeDatos.Cargar("INSERT INTO precios VALUES "
                + "('L1', 'A1', 'UYU', '2024-01-01', 100, 'UN'), ('L1', 'A1', 'UYU', '2024-06-01', 120, 'UN'), "
                + "('L1', 'A2', 'USD', '2024-01-01', 1.5, 'UN'), ('L1', 'A2', 'UYU', '2024-06-01', 50, 'UN'), "
                + "('L2', 'A1', 'USD', '2024-01-01', 3, 'CJ'), ('L2', 'A1', 'USD', '2024-06-01', 3.5, 'CJ'); "
                + "INSERT INTO preciosproveedores VALUES ('P1', 'A1', 'USD', '2024-01-01', 2, 'UN'), ('P1', 'A1', 'USD', '2024-03-01', 2.2, 'CJ'); "
                + "INSERT INTO unidadesarticulos VALUES ('A1', 'UN', 1), ('A1', 'CJ', 12);");
        }

        [Fact]
        public void PreciosDeListaPorElServicio()
        {
            // On March 1 the January 1 row for A1 (100) is the latest not after the date, so the
            // June price of 120 is not yet in force.
            Assert.Equal(100, mWS.PSIGArticuloPrecio("A1", "L1", new DateTime(2024, 3, 1), O, "psig", "psig").ResponseValue);
            Assert.Equal(1.5, mWS.ListaPrecio_Precio("A2", "L1", "USD", false, O, "psig", "psig").ResponseValue);
            // With false the current price is asked for, which is the latest row, 120.
            Assert.Equal(120, mWS.PSIGPrecio("A1", "L1", false, O, "psig", "psig").ResponseValue);
            Assert.Equal(new DateTime(2024, 6, 1), mWS.ListaPrecio_FechaVigencia("A1", "L1", O, "psig", "psig").ResponseValue);
            Assert.Equal("CJ", mWS.ListaPrecio_Unidad("A1", "L2", O, "psig", "psig").ResponseValue);
            Assert.Equal("USD", mWS.ListaPrecio_MonedaDeArticulo("A1", "L2", O, "psig", "psig").ResponseValue);
            // A2 has a USD row from January and a UYU row from June; the expected UYU shows that
            // the currency comes from the latest row.
            Assert.Equal("UYU", mWS.ListaPrecio_MonedaDeArticulo("A2", "L1", O, "psig", "psig").ResponseValue);
            Assert.Equal(12, mWS.ListaPrecio_FactorConversionUnidad("A1", "CJ", O, "psig", "psig").ResponseValue);
            // The function name is accepted in lower case: the average of 100 and 120 within the
            // year is 110, and COUNT over the same range gives the 2 rows.
            Assert.Equal(110, mWS.PSIGPromedioPrecios("avg", "A1", "L1", "UYU", new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), O, "psig", "psig").ResponseValue);
            Assert.Equal(2, mWS.PSIGPromedioPrecios("COUNT", "A1", "L1", "UYU", new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void PreciosDeProveedorPorElServicio()
        {
            // P1 has 2 USD from January 1 and 2.2 from March 1; all three expectations come from
            // the March row, including its unit CJ.
            Assert.Equal(2.2, mWS.ListaPrecio_PrecioProveedor("A1", "P1", "USD", O, "psig", "psig").ResponseValue);
            Assert.Equal(new DateTime(2024, 3, 1), mWS.ListaPrecio_FechaVigenciaProveedor("A1", "P1", O, "psig", "psig").ResponseValue);
            Assert.Equal("CJ", mWS.ListaPrecio_UnidadProveedor("A1", "P1", O, "psig", "psig").ResponseValue);
        }

        [Fact]
        public void PreciosDeVariosArticulosYMonedas()
        {
            PSIGOperaciones lOperaciones = new PSIGOperaciones(false, false, true);
            // A9 has no price rows, so it appears in neither result, while A2 gets one entry per
            // currency it has a price in.
            List<string> lArticulos = new List<string> { "A1", "A2", "A9" };
            List<string> lMonedas = new List<string> { "UYU", "USD" };
            ResponseDatoArticuloPrecio lActuales = lOperaciones.ListaPrecio_Precio(lArticulos, "L1", lMonedas, false, O, "psig", "psig");
            Assert.Equal(new[] { "A1 UYU 120", "A2 USD 1.5", "A2 UYU 50" }, lActuales.ResponseValue.Select(p => p.Articulo + " " + p.Moneda + " " + p.Precio));
            // With true the previous price is requested. Only A1 in UYU has two rows, so the
            // result holds its January price of 100; A2 has a single row per currency and yields
            // nothing.
            ResponseDatoArticuloPrecio lAnteriores = lOperaciones.ListaPrecio_Precio(lArticulos, "L1", lMonedas, true, O, "psig", "psig");
            Assert.Equal(new[] { "A1 UYU 100 2024-01-01" }, lAnteriores.ResponseValue.Select(p => p.Articulo + " " + p.Moneda + " " + p.Precio + " " + p.Fecha.ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void ListasDePreciosPorIPSIG()
        {
            DatoArticuloPrecio lPedido = new DatoArticuloPrecio { Lista = "L1" };
            // Only the list is filled in, so the request returns the current price of every
            // article and currency in L1.
            Assert.Equal(new[] { "A1 L1 UYU 120 UN", "A2 L1 USD 1.5 UN", "A2 L1 UYU 50 UN" }, mPSIG.GetArticulosPrecio01(lPedido, null, O).Select(Texto));
            // Filtering by currency alone spans lists: A1 has USD only in L2 and A2 only in L1.
            // The empty projection still leaves every field filled, as Texto's output shows.
            lPedido = new DatoArticuloPrecio { Moneda = "USD" };
            Assert.Equal(new[] { "A1 L2 USD 3.5 CJ", "A2 L1 USD 1.5 UN" }, mPSIG.GetArticulosPrecios02(lPedido, new DatoArticuloPrecioProyeccion(), O).Select(Texto));

            DatoArticulosPreciosRequest lListas = new DatoArticulosPreciosRequest { Listas = new List<ListaDePreciosRequest> { new ListaDePreciosRequest { Nombre = "L2" }, new ListaDePreciosRequest { Nombre = "L1" } } };
            // A9 has no price and is left out, so Single holds. A1's prices come back in the order
            // the lists were requested, L2 before L1.
            ArticuloPrecio[] lPorArticulo = mPSIG.PrecioMonedaUnidad_ArticulosListas(new CollectionArticulos { "A1", "A9" }, lListas, null, O);
            Assert.Equal("A1", lPorArticulo.Single().Articulo);
            Assert.Equal(new[] { "L2 USD 3.5 CJ", "L1 UYU 120 UN" }, lPorArticulo[0].Precios.Select(p => p.Nombre + " " + p.Moneda + " " + p.Precio + " " + p.Unidad));

            DatoArticuloPrecioActualAnterior lActualAnterior = mPSIG.GetArticulosPrecioActualAnterior(
                new DatoArticuloPrecioActualAnterior { Articulo = "A1", Lista = "L1" }, null, O).Single();
            Assert.Equal(120, lActualAnterior.Precio);
            Assert.Equal(new DateTime(2024, 6, 1), lActualAnterior.Fecha);
            Assert.Equal(100, lActualAnterior.PrecioAnterior);
            Assert.Equal(new DateTime(2024, 1, 1), lActualAnterior.FechaAnterior);

            // The expected order is CJ then UN, with the factors 12 and 1 loaded in
            // unidadesarticulos.
            Assert.Equal(new[] { "CJ 12", "UN 1" }, mPSIG.GetArticulosUnidades("A1", O).Select(u => u.Unidad + " " + u.Factor));
        }

        [Fact]
        public void PrecioSegunLaFecha()
        {
            // December 31, 2023 precedes the earliest row, so no price is in force and the service
            // answers with code -1 and a message instead of a value.
            ResponseDouble lAntes = mWS.PSIGArticuloPrecio("A1", "L1", new DateTime(2023, 12, 31), O, "psig", "psig");
            Assert.Equal(-1, lAntes.ResponseCode);
            Assert.Contains("no tiene precio", lAntes.ResponseDesc);
            // These are the boundaries: a row is in force from its own date on (January 1 gives
            // 100, June 1 gives 120), and the last row stays in force for any later date such as
            // 2025.
            Assert.Equal(100, mWS.PSIGArticuloPrecio("A1", "L1", new DateTime(2024, 1, 1), O, "psig", "psig").ResponseValue);
            Assert.Equal(100, mWS.PSIGArticuloPrecio("A1", "L1", new DateTime(2024, 5, 31), O, "psig", "psig").ResponseValue);
            Assert.Equal(120, mWS.PSIGArticuloPrecio("A1", "L1", new DateTime(2024, 6, 1), O, "psig", "psig").ResponseValue);
            Assert.Equal(120, mWS.PSIGArticuloPrecio("A1", "L1", new DateTime(2025, 1, 1), O, "psig", "psig").ResponseValue);
            // Without a currency argument, A2's price follows the latest row in force, switching
            // from 1.5 USD to 50 UYU on June 1.
            Assert.Equal(1.5, mWS.PSIGArticuloPrecio("A2", "L1", new DateTime(2024, 3, 1), O, "psig", "psig").ResponseValue);
            Assert.Equal(50, mWS.PSIGArticuloPrecio("A2", "L1", new DateTime(2024, 6, 1), O, "psig", "psig").ResponseValue);
            DatoArticuloPrecio lPedido = new DatoArticuloPrecio { Articulo = "A1", Lista = "L1", Moneda = "UYU", Fecha = new DateTime(2024, 3, 1) };
            Assert.Equal(100, mPSIG.GetArticulosPrecio01(lPedido, null, O).Single().Precio);
        }

        [Fact]
        public void PrecioAnterior()
        {
            // A1 in L1 goes from 100 to 120 and A1 in L2 from 3 to 3.5, so the previous prices are
            // 100 and 3.
            Assert.Equal(100, mWS.PSIGPrecio("A1", "L1", true, O, "psig", "psig").ResponseValue);
            Assert.Equal(3, mWS.ListaPrecio_Precio("A1", "L2", "USD", true, O, "psig", "psig").ResponseValue);
            // A2 has two rows in L1 but in different currencies, so it has no previous price: the
            // previous price is looked for only within one currency.
            Assert.Equal(-1, mWS.PSIGPrecio("A2", "L1", true, O, "psig", "psig").ResponseCode);
            ResponseDouble lSinAnterior = mWS.ListaPrecio_Precio("A2", "L1", "USD", true, O, "psig", "psig");
            Assert.Equal(-1, lSinAnterior.ResponseCode);
            Assert.Contains("no tiene precio anterior", lSinAnterior.ResponseDesc);
            // Without a list filter A2 yields one entry per currency; the UYU one has a current
            // price but its PrecioAnterior stays null.
            DatoArticuloPrecioActualAnterior lSoloUno = mPSIG.GetArticulosPrecioActualAnterior(
                new DatoArticuloPrecioActualAnterior { Articulo = "A2" }, null, O).Single(p => p.Moneda == "UYU");
            Assert.Equal(50, lSoloUno.Precio);
            Assert.Null(lSoloUno.PrecioAnterior);
        }

        [Fact]
        public void SinPrecioNiFactor()
        {
            // A2 has no row in L2, and the message names the list.
            ResponseDouble lSinPrecio = mWS.PSIGPrecio("A2", "L2", false, O, "psig", "psig");
            Assert.Equal(-1, lSinPrecio.ResponseCode);
            Assert.Contains("no tiene precio en la lista L2", lSinPrecio.ResponseDesc);
            Assert.Equal(-1, mWS.ListaPrecio_FechaVigencia("A9", "L1", O, "psig", "psig").ResponseCode);
            // An article without prices gives an empty result rather than an error.
            Assert.Empty(mPSIG.GetArticulosPrecio01(new DatoArticuloPrecio { Articulo = "A9" }, null, O));
            // A1 has factors only for UN and CJ.
            ResponseDouble lSinFactor = mWS.ListaPrecio_FactorConversionUnidad("A1", "KG", O, "psig", "psig");
            Assert.Equal(-1, lSinFactor.ResponseCode);
            Assert.Contains("no tiene factor de conversión para la unidad KG", lSinFactor.ResponseDesc);
        }

        [Fact]
        public void ProyeccionDeAlgunosCampos()
        {
            DatoArticuloPrecio lPedido = new DatoArticuloPrecio { Articulo = "A1", Lista = "L2" };
            // Only Moneda and Precio are asked for, so the other fields keep their defaults: null
            // strings, and DateTime.MinValue for Fecha.
            DatoArticuloPrecio lPrecio = mPSIG.GetArticulosPrecios02(lPedido, new DatoArticuloPrecioProyeccion { Moneda = true, Precio = true }, O).Single();
            Assert.Equal("USD", lPrecio.Moneda);
            Assert.Equal(3.5, lPrecio.Precio);
            Assert.Null(lPrecio.Articulo);
            Assert.Null(lPrecio.Unidad);
            Assert.Equal(DateTime.MinValue, lPrecio.Fecha);
        }

        /// <summary>
        /// Joins the fields the list tests compare into one string. The double is formatted with
        /// the current culture, so the expected "1.5" assumes a dot as the decimal separator.
        /// </summary>
        private static string Texto(DatoArticuloPrecio pPrecio)
        {
            return pPrecio.Articulo + " " + pPrecio.Lista + " " + pPrecio.Moneda + " " + pPrecio.Precio + " " + pPrecio.Unidad;
        }
    }
}
