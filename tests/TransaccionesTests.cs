/*
 * Checks how transactions, invoices and monitors are read back from seeded rows. The seed holds
 * three transactions with their lines and a monitor M1 whose four rows include FC 104, which has
 * no transaction. Filters are passed as RangoTransacciones XML. Claves flattens any list of
 * transaction keys into id:MM-dd type number for comparison as one string, and Numeros does the
 * same for monitor rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    [Collection("BD")]
    public class TransaccionesTests
    {
        /// <summary>
        /// Placeholders for date, document type and number, filled by string.Format where a filter
        /// needs all three fields.
        /// </summary>
        private const string cFiltro = "<RangoTransacciones><Fecha>{0}</Fecha><TipoDoc>{1}</TipoDoc><Numero>{2}</Numero></RangoTransacciones>";

        public TransaccionesTests()
        {
            // Transaction rows give id, date, document type, number, client, seller and total;
            // line rows give transaction id, line number, article, quantity and amount. The line
            // amounts of each transaction add up to its total, e.g. 60 + 40 = 100 for transaction
            // 1.
            BaseDeDatos.Cargar(
                "INSERT INTO transacciones VALUES (1, '2024-03-01', 'FC', 101, 'C1', 'V1', 100.00), (2, '2024-03-01', 'FC', 102, 'C2', 'V1', 250.50), "
                + "(3, '2024-03-02', 'FC', 103, 'C1', 'V1', 80.00); "
                + "INSERT INTO transaccionlineas VALUES (1, 1, 'A1', 2, 60.00), (1, 2, 'A2', 1, 40.00), (2, 1, 'A1', 5, 250.50), (3, 1, 'A2', 2, 80.00); "
                + "INSERT INTO monitores VALUES ('M1', 'Facturas de marzo'); "
                + "INSERT INTO monitorfilas VALUES ('M1', '2024-03-01', 'FC', 101), ('M1', '2024-03-01', 'FC', 102), ('M1', '2024-03-02', 'FC', 103), "
                + "('M1', '2024-03-02', 'FC', 104);");
        }

        /// <summary>
        /// Invoice and transaction lists are passed here too, which IEnumerable covariance allows
        /// only because those contract types derive from PKTransaccionContract.
        /// </summary>
        private static string Claves(IEnumerable<PKTransaccionContract> pLista)
        {
            return string.Join(",", pLista.Select(t => t.Transaccion + ":" + t.Fecha.ToString("MM-dd") + t.TipoDoc + t.Numero));
        }
        /// <summary>
        /// Renders each monitor row as MM-dd, type and number, in row order.
        /// </summary>
        private static string Numeros(MonitorContract pMonitor)
        {
            return string.Join(",", pMonitor.Filas.Select(f => f.Fecha.ToString("MM-dd") + f.TipoDoc + f.Numero));
        }

        [Fact]
        public void GetFacturaPorLosTresContratos()
        {
            // The web-service overload takes the number as a string and the implementation
            // overload as an integer; each returns a list, and Single asserts exactly one match.
            FacturaContract lWS = new ImplePSIGWS().GetFactura(new DateTime(2024, 3, 1), "FC", "102", BaseDeDatos.Origen).Single();
            Assert.Equal("2:03-01FC102", Claves(new[] { lWS }));
            Assert.Equal("C2", lWS.Cliente);
            Assert.Equal(250.50, lWS.Total);
            // The amount 250.50 prints as 250.5 because double formatting drops the trailing zero.
            Assert.Equal("A1 5 250.5", string.Join(";", lWS.Lineas.Select(l => l.Articulo + " " + l.Cantidad + " " + l.Importe)));

            // The application-user class takes the two credentials after the origin.
            FacturaContract lAuth = new ImplePSIGWS_Auth().GetFactura(new DateTime(2024, 3, 2), "FC", "103", BaseDeDatos.Origen, "psig", "psig").Single();
            Assert.Equal("C1", lAuth.Cliente);
            Assert.Equal(80.00, lAuth.Total);

            FacturaContract lImpl = new PSIGImplementation().GetFactura(new DateTime(2024, 3, 1), "FC", 101, BaseDeDatos.Origen).Single();
            Assert.Equal("C1 V1 100", lImpl.Cliente + " " + lImpl.Vendedor + " " + lImpl.Total);
            Assert.Equal("A1 60;A2 40", string.Join(";", lImpl.Lineas.Select(l => l.Articulo + " " + l.Importe)));
        }

        [Fact]
        public void FacturasTransaccionesYClavesPorFiltro()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            string lFiltro = "<RangoTransacciones><Fecha>2024-03-01</Fecha></RangoTransacciones>";

            List<FacturaContract> lFacturas = lServicio.GetFacturasRango(lFiltro, BaseDeDatos.Origen);
            Assert.Equal("1:03-01FC101,2:03-01FC102", Claves(lFacturas));
            Assert.Equal(350.50, lFacturas.Sum(f => f.Total));
            Assert.Equal(3, lFacturas.Sum(f => f.Lineas.Count));

            List<TransaccionContract> lTransacciones = lServicio.GetTransacciones(lFiltro, BaseDeDatos.Origen);
            Assert.Equal("1:03-01FC101,2:03-01FC102", Claves(lTransacciones));
            Assert.Equal("C1,C2", string.Join(",", lTransacciones.Select(t => t.Cliente)));

            Assert.Equal("1:03-01FC101,2:03-01FC102", Claves(lServicio.GetPKTransacciones(lFiltro, BaseDeDatos.Origen)));
        }

        [Fact]
        public void LosLimitesDelFiltro()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            // An empty filter returns every transaction, and a filter with a single field filters
            // on that field alone.
            Assert.Equal("1:03-01FC101,2:03-01FC102,3:03-02FC103", Claves(lServicio.GetTransacciones("<RangoTransacciones/>", BaseDeDatos.Origen)));
            Assert.Equal("3:03-02FC103", Claves(lServicio.GetTransacciones("<RangoTransacciones><Numero>103</Numero></RangoTransacciones>", BaseDeDatos.Origen)));
            Assert.Equal("2:03-01FC102", Claves(lServicio.GetTransacciones(string.Format(cFiltro, "2024-03-01", "FC", "102"), BaseDeDatos.Origen)));
            // Fields combine: number 102 exists, but on March 1, so asking for it on March 2
            // returns nothing.
            Assert.Empty(lServicio.GetTransacciones(string.Format(cFiltro, "2024-03-02", "FC", "102"), BaseDeDatos.Origen));
            Assert.Empty(lServicio.GetTransacciones("<RangoTransacciones><TipoDoc>NC</TipoDoc></RangoTransacciones>", BaseDeDatos.Origen));
        }

        [Fact]
        public void GetMonitorDejaSoloFilasConTransaccion()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            // Without a filter all four monitor rows come back, including 104, and no row has a
            // transaction attached.
            MonitorContract lSinFiltro = lServicio.GetMonitor("M1", null, true, BaseDeDatos.Origen);
            Assert.Equal("Facturas de marzo", lSinFiltro.Nombre);
            Assert.Equal("03-01FC101,03-01FC102,03-02FC103,03-02FC104", Numeros(lSinFiltro));
            Assert.All(lSinFiltro.Filas, f => Assert.Null(f.Transaccion));

            // With a filter, rows whose transaction fails it are dropped, and so is row 104, dated
            // March 2 but without a transaction; the kept row carries its transaction's client and
            // total.
            MonitorContract lMonitor = lServicio.GetMonitor("M1", "<RangoTransacciones><Fecha>2024-03-02</Fecha></RangoTransacciones>", true, BaseDeDatos.Origen);
            Assert.Equal("03-02FC103", Numeros(lMonitor));
            Assert.Equal("C1 80", lMonitor.Filas[0].Transaccion.Cliente + " " + lMonitor.Filas[0].Transaccion.Total);
        }

        [Fact]
        public void GetMonitorCantFilasDaLasPrimeras()
        {
            // Returns only the first two rows, in monitor order.
            Assert.Equal("03-01FC101,03-01FC102", Numeros(new PSIGImplementation().GetMonitorCantFilas("M1", 2, BaseDeDatos.Origen, false)));
        }

        [Fact]
        public void GetMonitorPorClienteVendedorYFechas()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            // C1 with V1 matches 101 and 103, and the optional dates act as inclusive bounds:
            // March 2 as the start keeps 103 and March 1 as the end keeps 101. C2's only
            // transaction is with V1, so pairing C2 with V2 yields no rows.
            Assert.Equal("03-01FC101,03-02FC103", Numeros(lServicio.GetMonitor_ClienteFecha("M1", "C1", "V1", null, null, BaseDeDatos.Origen)));
            Assert.Equal("03-02FC103", Numeros(lServicio.GetMonitor_ClienteFecha("M1", "C1", "V1", new DateTime(2024, 3, 2), null, BaseDeDatos.Origen)));
            Assert.Equal("03-01FC101", Numeros(lServicio.GetMonitor_ClienteFecha("M1", "C1", "V1", null, new DateTime(2024, 3, 1), BaseDeDatos.Origen)));
            Assert.Empty(lServicio.GetMonitor_ClienteFecha("M1", "C2", "V2", null, null, BaseDeDatos.Origen).Filas);
        }

        [Fact]
        public void MonitorInexistente()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            // A missing monitor makes GetMonitor throw, while GetMonitorCantFilas returns null
            // instead.
            Exception lError = Assert.Throws<Exception>(() => lServicio.GetMonitor("M9", null, false, BaseDeDatos.Origen));
            Assert.Equal("No existe el monitor M9", lError.Message);
            Assert.Null(lServicio.GetMonitorCantFilas("M9", 2, BaseDeDatos.Origen, false));
        }
    }
}
