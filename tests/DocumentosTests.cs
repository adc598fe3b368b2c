/*
 * Checks PSIGImplementation's document queries against rows loaded before each test: inventories
 * of pending documents by code, code list or code group over a rubro or a base of rubros, the
 * payments assigned to documents with their on-account remainders, reading and writing automatic
 * actions, and the files and images kept for transactions and journal entries. Each query takes
 * the psig_test data source as its last argument. Two helpers join the returned document numbers,
 * or file names with their bytes, into one string, so each assert compares a single text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClasesContract;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    [Collection("BD")]
    public class DocumentosTests
    {
        /// <summary>
        /// February 1, 2024: documents dated after it, such as document 4 on March 1, fall outside
        /// the inventory.
        /// </summary>
        private static readonly DateTime cFecha = new DateTime(2024, 2, 1);

        public DocumentosTests()
        {
            // Base DEU spans rubros 1101 and 1102, whose last columns (1 and 2) line up with the
            // document currencies in the rubro-currency check; group G1 holds C1 and C2. Payment
            // 10 of 80 gives 60 to document 1, and payment 11 gives all its 30.
            BaseDeDatos.Cargar(
                "INSERT INTO rubros VALUES ('1101', 'Deudores', -1, 1), ('1102', 'Deudores exterior', -1, 2); "
                + "INSERT INTO bases VALUES ('DEU', 'Deudores'); INSERT INTO basesrubros VALUES ('DEU', '1101'), ('DEU', '1102'); "
                + "INSERT INTO gruposcodigos VALUES ('G1', 'C1'), ('G1', 'C2'); "
                + "INSERT INTO documentos VALUES (1, '1101', 'C1', '2024-01-10', '2024-02-10', 1, 100, false), "
                + "(2, '1101', 'C1', '2024-01-20', '2024-02-20', 2, 50, false), (3, '1101', 'C1', '2024-01-05', '2024-02-05', 1, 70, true), "
                + "(4, '1101', 'C1', '2024-03-01', '2024-04-01', 1, 30, false), (5, '1102', 'C2', '2024-01-15', '2024-02-15', 2, 200, false), "
                + "(6, '1101', 'C2', '2024-01-12', '2024-02-12', 1, 40, false); "
                + "INSERT INTO pagos VALUES (10, '1101', 'C1', '2024-01-25', 1, 80), (11, '1101', 'C1', '2024-01-28', 1, 30), "
                + "(12, '1101', 'C1', '2024-03-05', 1, 20), (13, '1101', 'C2', '2024-01-25', 1, 15); "
                + "INSERT INTO pagosdocumentos VALUES (10, 1, 60), (11, 1, 30), (12, 1, 10); "
                + "INSERT INTO transacciones VALUES (1, '2024-03-01', 'FC', 101, 'C1', 'V1', 100), (2, '2024-03-02', 'FC', 102, 'C1', 'V1', 50); "
                + "INSERT INTO archivostransacciones VALUES (1, 'factura.pdf', false, decode('255044', 'hex')), (1, 'foto.png', true, decode('89504e47', 'hex')); "
                + "INSERT INTO imagenesasientos VALUES (7, 'asiento7.jpg', decode('ffd8', 'hex')); "
                + "INSERT INTO accionesauto VALUES (1, 'Imprimir', 1); "
                + "INSERT INTO accionesautovariables VALUES (1, 'Transaccion', '1'), (1, 'Copias', '2');");
        }

        private static string Documentos(IEnumerable<Inventario> pInventario)
        {
            return string.Join(",", pInventario.Select(i => i.Documento));
        }
        private static string Archivos(IEnumerable<Media> pArchivos)
        {
            // BitConverter writes the bytes as upper-case hex pairs joined by dashes, so the
            // stored bytes come back as, for example, 25-50-44.
            return string.Join(";", pArchivos.Select(m => m.Nombre + " " + BitConverter.ToString(m.Contenido)));
        }

        [Fact]
        public void InventarioDeUnCodigoDeVariosYDeUnGrupo()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            // Code C1 over base DEU on February 1: document 3 is cancelled and document 4 is dated
            // March 1, so only 1 and 2 remain.
            Inventario[] lInventario = lServicio.GetInventario("DEU", "C1", false, cFecha, false, false, BaseDeDatos.Origen);
            Assert.Equal("1,2", Documentos(lInventario));
            Inventario lPrimero = lInventario[0];
            Assert.Equal("1101 C1 01-10 02-10 1 100 False", lPrimero.Rubro + " " + lPrimero.Codigo + " " + lPrimero.Fecha.ToString("MM-dd") + " "
                + lPrimero.Vencimiento.ToString("MM-dd") + " " + lPrimero.Moneda + " " + lPrimero.Importe + " " + lPrimero.Cancelado);
            // At March 1, document 4, dated that same day, joins, so the date bound includes its
            // own day.
            Assert.Equal("1,2,4", Documentos(lServicio.GetInventario("1101", "C1", false, new DateTime(2024, 3, 1), false, false, BaseDeDatos.Origen)));
            // Over rubro 1101 for C1 and C2, document 5 (rubro 1102) stays out; C1's documents
            // come before C2's.
            Assert.Equal("1,2,6", Documentos(lServicio.GetInventarios("1101", new CollectionCodigos { "C1", "C2" }, false, cFecha, false, false, BaseDeDatos.Origen)));
            // With the third argument true, G1 stands for its codes C1 and C2; document 5 of rubro
            // 1102 comes last, after all of rubro 1101.
            Assert.Equal("1,2,6,5", Documentos(lServicio.GetInventario("DEU", "G1", true, cFecha, false, false, BaseDeDatos.Origen)));
        }

        [Fact]
        public void CanceladosYMonedaDelRubro()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            // With cancelled documents included, 3 comes first because it has the earliest date
            // and due date, so the order follows dates, not document numbers.
            Inventario[] lConCancelados = lServicio.GetInventario("1101", "C1", false, cFecha, true, false, BaseDeDatos.Origen);
            Assert.Equal("3,1,2", Documentos(lConCancelados));
            Assert.True(lConCancelados[0].Cancelado);
            // With the last flag true, a document stays only when its currency equals its rubro's:
            // C1's document 2 is in currency 2 while 1101 has 1, leaving document 1. For C2,
            // document 6 (1101, currency 1) and document 5 (1102, currency 2) both stay.
            Assert.Equal("1", Documentos(lServicio.GetInventario("1101", "C1", false, cFecha, false, true, BaseDeDatos.Origen)));
            Assert.Equal("6,5", Documentos(lServicio.GetInventario("DEU", "C2", false, cFecha, false, true, BaseDeDatos.Origen)));
        }

        [Fact]
        public void PagosAsignadosYACuenta()
        {
            // Payment 10 of 80 put 60 on document 1, so its other 20 shows as on account (ACuenta
            // true) after the assigned lines. Payment 11 was fully assigned; payment 12, dated
            // March 5, is after the date, and payment 13 belongs to C2.
            Pago[] lPagos = new PSIGImplementation().GetPagosAsignados("1101", "C1", 1, cFecha, BaseDeDatos.Origen);
            Assert.Equal("10 01-25 1 60 False;11 01-28 1 30 False;10 01-25 1 20 True",
                string.Join(";", lPagos.Select(p => p.Numero + " " + p.Fecha.ToString("MM-dd") + " " + p.Moneda + " " + p.Importe + " " + p.ACuenta)));
        }

        [Fact]
        public void AccionAutomaticaGrabadaYLeida()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            Func<string, string> lLeer = t => string.Join(";", lServicio.GetAccionesAutomaticas(t, BaseDeDatos.Origen).Select(v => v.Accion + " " + v.Nombre + "=" + v.Valor));
            // Variables come back ordered by name, Copias before Transaccion; argument 2 has
            // nothing yet, so the result is an empty string.
            Assert.Equal("Imprimir Copias=2;Imprimir Transaccion=1", lLeer("1"));
            Assert.Equal("", lLeer("2"));

            // The new action gets number 2, and the returned text takes the transaction from the
            // Transaccion variable and lists the variables in the order given.
            string lResultado = lServicio.SetAccionesAutomaticas("Enviar", new List<Variable>
            {
                new Variable { Nombre = "Transaccion", Valor = "2" },
                new Variable { Nombre = "Destino", Valor = "ana@correo" }
            }, BaseDeDatos.Origen);
            Assert.Equal("Acción 2 Enviar de la transacción 2: Transaccion=2, Destino=ana@correo", lResultado);
            // Read back under 2, the saved variables come sorted by name, so Destino now precedes
            // Transaccion.
            Assert.Equal("Enviar Destino=ana@correo;Enviar Transaccion=2", lLeer("2"));
        }

        [Fact]
        public void ArchivosEImagenesDeTransaccionesYAsientos()
        {
            PSIGImplementation lServicio = new PSIGImplementation();
            // Transaction 1 has two stored rows; the one with the false flag comes back as a file,
            // and the one with the true flag only as an image.
            Assert.Equal("factura.pdf 25-50-44", Archivos(lServicio.GetArchivosTransaccion("1", BaseDeDatos.Origen)));
            // The image query identifies the transaction by date, document type and number, which
            // together match transactions row 1.
            Transaccion lTransaccion = new Transaccion { Fecha = new DateTime(2024, 3, 1), TipoDoc = "FC", Numero = "101" };
            Assert.Equal("foto.png 89-50-4E-47", Archivos(lServicio.GetIMGTransaccion(lTransaccion, BaseDeDatos.Origen)));
            Assert.Equal("asiento7.jpg FF-D8", Archivos(lServicio.GetIMGAsiento(new Asiento { Numero = 7 }, BaseDeDatos.Origen)));

            Assert.Empty(lServicio.GetArchivosTransaccion("2", BaseDeDatos.Origen));
            // Number 102 on March 2 is transaction 2, which has no images, so the list is empty
            // and not null.
            lTransaccion.Numero = "102";
            lTransaccion.Fecha = new DateTime(2024, 3, 2);
            Assert.Empty(lServicio.GetIMGTransaccion(lTransaccion, BaseDeDatos.Origen));
        }
    }
}
