/*
 * xUnit tests that seed one database with accounts, codes, families, articles, rates, schedules,
 * discount scales, payment forms and contacts, then check what the list getters of
 * PSIGImplementation return from it. xUnit builds a new instance for each test, so the
 * constructor's inserts run before every test. Every query goes to the company named by
 * BaseDeDatos.Origen. Most assertions project the results to joined strings, so one Equal checks
 * both the values and their order.
 */
using System;
using System.Linq;
using ClasesContract;
using PSIGContractsNull;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// Test classes in the same xUnit collection never run in parallel, which keeps the classes
    /// that seed this one database from interleaving.
    /// </summary>
    [Collection("BD")]
    public class EntidadesListasTests
    {
        /// <summary>
        /// Company name passed as the last argument of every getter, so each query reaches the test
        /// database.
        /// </summary>
        private const string O = BaseDeDatos.Origen;
        private readonly PSIGImplementation mPSIG = new PSIGImplementation();

        public EntidadesListasTests()
        {
            // Rows chosen for edge cases: C2 has an empty economic group, A2 has a NULL location
            // and family 0102, which has no row in familias, and C1 has two article scales for A1,
            // one ending 2024-06-30 and one open-ended from 2024-07-01.
            BaseDeDatos.Cargar("INSERT INTO cuentasauxiliares VALUES ('CLI', 'Clientes'), ('PRO', 'Proveedores'); "
                + "INSERT INTO codigos VALUES ('C1', 'Ana', 'CLI', 'G1'), ('C2', 'Beto', 'CLI', ''), ('C3', 'Ana', 'PRO', 'G1'); "
                + "INSERT INTO familias VALUES ('01', 'Almacén'), ('0101', 'Granos'); "
                + "INSERT INTO articulos VALUES ('A1', 'Arroz', '0101', 'E1'), ('A2', 'Azúcar', '0102', NULL), ('B1', 'Balde', '0201', 'E2'); "
                + "INSERT INTO atributosarticulos VALUES ('A1', 'COLOR', 'BLANCO'), ('A1', 'PESO', '1KG'); "
                + "INSERT INTO vinculosarticulos VALUES ('A1', 'A2'); "
                + "INSERT INTO articulosalternativos VALUES ('7790001', 'A1'); "
                + "INSERT INTO rubros VALUES ('1101', 'Deudores', -1), ('2101', 'Proveedores', 1); "
                + "INSERT INTO horarios VALUES ('NORMAL', '08:00', '12:00', 'Mañana'), ('NORMAL', '14:00', '18:00', 'Tarde'), ('EXTRA', '18:00', '22:00', 'Noche'); "
                + "INSERT INTO escalasdescuento VALUES ('C1', 'A', 'A1', '2024-01-01', '2024-06-30', 10, 5), ('C1', 'A', 'A1', '2024-07-01', NULL, 10, 7), "
                + "('C1', 'F', '01', '2024-03-01', NULL, 1, 2), ('C2', 'A', 'A1', '2024-02-01', NULL, 5, 3); "
                + "INSERT INTO variedades VALUES ('V1', 'Temprana'), ('V2', 'Tardía'); "
                + "INSERT INTO formaspago VALUES ('CON', 'Contado'), ('30D', 'A 30 días'); "
                + "INSERT INTO empresascontactos VALUES ('E1', 'Acme'), ('E2', 'Beta'); "
                + "INSERT INTO contactos VALUES ('E1', 'K1', 'Juan', 'VENTAS', '555', 'juan@acme'), ('E1', 'K2', 'Lía', 'COBROS', '556', NULL), "
                + "('E2', 'K1', 'Marta', 'VENTAS', '557', NULL);");
        }

        [Fact]
        public void CodigosPorCuentaYGrupoEconomico()
        {
            // A name filter crosses auxiliary accounts: "Ana" is C1 under CLI and C3 under PRO.
            Assert.Equal(new[] { "C1 Ana", "C3 Ana" }, mPSIG.GetCodigos01(new DatoCodigo { Nombre = "Ana" }, null, O).Select(c => c.Codigo + " " + c.Nombre));
            // The account filter alone returns both CLI codes, whatever their name or group.
            Assert.Equal(new[] { "C1 Ana", "C2 Beto" }, mPSIG.GetCodigos02(new DatoCodigoNull { CuentaAuxiliar = "CLI" }, null, O).Select(c => c.Codigo + " " + c.Nombre));
            // The by-account getter fills the account and the economic group too, here PRO and G1
            // for C3.
            Assert.Equal(new[] { "C3 Ana PRO G1" }, mPSIG.GetCodigosPorCuenta01("PRO", null, O).Select(c => c.Codigo + " " + c.Nombre + " " + c.CuentaAuxiliar + " " + c.GrupoEconomico));
            // The account argument and the filter object combine: within CLI only Beto remains.
            Assert.Equal(new[] { "C2 Beto" }, mPSIG.GetCodigosPorCuenta02("CLI", new DatoCodigoNull { Nombre = "Beto" }, null, O).Select(c => c.Codigo + " " + c.Nombre));
            // An empty filter object leaves only the group argument: G1 holds C1 and C3, and C2
            // with an empty group stays out.
            Assert.Equal(new[] { "C1", "C3" }, mPSIG.GetCodigosPorGrupoEconomico("G1", new DatoCodigoNull(), null, O).Select(c => c.Codigo));
            // Adding CLI to the filter drops C3, whose account is PRO.
            Assert.Equal(new[] { "C1" }, mPSIG.GetCodigosPorGrupoEconomico("G1", new DatoCodigoNull { CuentaAuxiliar = "CLI" }, null, O).Select(c => c.Codigo));
        }

        [Fact]
        public void ArticulosConAtributosVinculosYCodigoDeBarras()
        {
            // Family "0101" matches only A1; Single fails if the query returns anything other than
            // one row.
            DatoArticulo lArticulo = mPSIG.GetArticulos01(new DatoArticulo { Familia = "0101" }, new DatoArticuloProyeccion(), O).Single();
            // Atributo joins the article's attribute rows as NAME=VALUE pairs separated by "; ",
            // here COLOR before PESO.
            Assert.Equal("A1 Arroz 0101 COLOR=BLANCO; PESO=1KG", lArticulo.Articulo + " " + lArticulo.Nombre + " " + lArticulo.Familia + " " + lArticulo.Atributo);
            // ListaAtributos holds the same pairs one per element instead of joined.
            Assert.Equal(new[] { "COLOR=BLANCO", "PESO=1KG" }, lArticulo.ListaAtributos);
            // Sin proyección GetArticulos02 carga las listas y la ubicación, pero no Atributo.
            DatoArticuloNull lNull = mPSIG.GetArticulos02(new DatoArticuloNull { Articulo = "A1" }, new DatoArticuloNullProyeccion(), O).Single();
            // Ubicacion is the fourth articulos column, E1 for A1.
            Assert.Equal("Arroz 0101 E1", lNull.Nombre + " " + lNull.Familia + " " + lNull.Ubicacion);
            // Linked articles come from vinculosarticulos, where A1 points to A2.
            Assert.Equal(new[] { "A2" }, lNull.ListaVinculos);
            Assert.Equal(2, lNull.ListaAtributos.Count);
            Assert.Null(lNull.Atributo);
            // A barcode lookup returns the article it maps to together with that article's name.
            DatoArticuloAlternativo lAlternativo = mPSIG.GetArticulosAlternativos("7790001", null, O).Single();
            Assert.Equal("A1 7790001 Arroz", lAlternativo.Articulo + " " + lAlternativo.Alternativo + " " + lAlternativo.Nombre);
        }

        [Fact]
        public void FamiliasRubrosHorariosVariedadesYFormasDePago()
        {
            // An empty family filter returns both families in code order.
            Assert.Equal(new[] { "01 Almacén", "0101 Granos" }, mPSIG.GetFamilias01(new DatoFamilia(), null, O).Select(f => f.Familia + " " + f.Nombre));
            // GetRubros takes no projection; a name filter of "Proveedores" matches only rate
            // 2101.
            Assert.Equal(new[] { "2101 Proveedores" }, mPSIG.GetRubros(new DatoRubro { Nombre = "Proveedores" }, O).Select(r => r.Rubro + " " + r.Nombre));
            // TipoHora NORMAL returns its two ranges ordered by start time, and the EXTRA range is
            // left out.
            Assert.Equal(new[] { "NORMAL 08:00-12:00 Mañana", "NORMAL 14:00-18:00 Tarde" },
                mPSIG.GetHorarios(new DatoHorario { TipoHora = "NORMAL" }, null, O).Select(h => h.TipoHora + " " + h.Desde + "-" + h.Hasta + " " + h.Nombre));
            // GetTipoVariedad with a code returns only that variety.
            Assert.Equal(new[] { "V2 Tardía" }, mPSIG.GetTipoVariedad("V2", O).Select(v => v.Variedad + " " + v.Nombre));
            // An empty code returns every variety, two here.
            Assert.Equal(2, mPSIG.GetTipoVariedad("", O).Count);
            // Codes are ordered by character, so "30D" comes before "CON".
            Assert.Equal(new[] { "30D A 30 días", "CON Contado" }, mPSIG.GetFormaDePago(new FormaDePago(), O).Select(f => f.FormaPago + " " + f.Nombre));
        }

        /// <summary>
        /// The order of the scales depends on the filter set. With a code, family "01" comes before
        /// the A1 rows, which follow by start date. With an article, rows follow by customer. With
        /// a date, rows follow by start date, and only rows in force on 2024-08-01 count, so C1's
        /// A1 scale that ended 2024-06-30 drops out.
        /// </summary>
        [Fact]
        public void EscalasDeDescuentoEnElOrdenDelFiltro()
        {
            // Each scale is reduced to code, target, start month-day and discount, the fields that
            // tell the rows apart.
            Func<DatoEscalDtRequest, string[]> lEscalas = r => mPSIG.GetEscalasDescuento(r, O)
                .Select(e => e.Codigo + " " + e.ArticuloFamilia + " " + e.FechaVigenciaDesde.ToString("MM-dd") + " " + e.Descuento).ToArray();
            Assert.Equal(new[] { "C1 01 03-01 2", "C1 A1 01-01 5", "C1 A1 07-01 7" }, lEscalas(new DatoEscalDtRequest { Codigo = "C1" }));
            Assert.Equal(new[] { "C1 A1 01-01 5", "C1 A1 07-01 7", "C2 A1 02-01 3" }, lEscalas(new DatoEscalDtRequest { ArticuloFamilia = "A1", EsArticuloOFamilia = "A" }));
            // Vigentes al 1 de agosto, por fecha de vigencia.
            Assert.Equal(new[] { "C2 A1 02-01 3", "C1 01 03-01 2", "C1 A1 07-01 7" }, lEscalas(new DatoEscalDtRequest { FechaVigencia = new DateTime(2024, 8, 1) }));
        }

        [Fact]
        public void ContactosPorEmpresaYPorCategoria()
        {
            // Empty company and contact arguments do not filter; category VENTAS yields one
            // contact under each company, together with the company name.
            EmpresaCategorias[] lEmpresas = mPSIG.GetContactos_Empresa("", "VENTAS", "", O);
            Assert.Equal(new[] { "E1 Acme K1 Juan", "E2 Beta K1 Marta" }, lEmpresas.Select(e => e.Empresa + " " + e.Nombre + " " + string.Join(",", e.Contactos.Select(c => c.Contacto + " " + c.Nombre))));
            // With a company and a contact code, the category may stay empty; only E1's K2 comes
            // back.
            Assert.Equal(new[] { "K2" }, mPSIG.GetContactos_Empresa("E1", "", "K2", O).Single().Contactos.Select(c => c.Contacto));
            // Companies are given as one comma-separated string with a space after the comma.
            // Results group by category, COBROS before VENTAS, each listing company and contact
            // codes.
            CategoriaEmpresas[] lCategorias = mPSIG.GetContactos_Categoria("", "E1, E2", O);
            Assert.Equal(new[] { "COBROS E1K2", "VENTAS E1K1,E2K1" }, lCategorias.Select(c => c.Categoria + " " + string.Join(",", c.Contactos.Select(k => k.Empresa + k.Contacto))));
            // A single contact is looked up by company and contact code and carries the company
            // name, phone and e-mail.
            ContactoCompleto lContacto = mPSIG.GetContacto("E1", "K1", O);
            Assert.Equal("Acme Juan VENTAS 555 juan@acme", lContacto.NombreEmpresa + " " + lContacto.Nombre + " " + lContacto.Categoria + " " + lContacto.Telefono + " " + lContacto.Correo);
        }

        [Fact]
        public void FiltrosVaciosNulosYComodines()
        {
            // Two filled filters must both match: Ana under CLI is only C1.
            Assert.Equal(new[] { "C1" }, mPSIG.GetCodigos01(new DatoCodigo { Nombre = "Ana", CuentaAuxiliar = "CLI" }, null, O).Select(c => c.Codigo));
            // Vacío no filtra en DatoCodigo; en DatoCodigoNull solo null no filtra.
            Assert.Equal(3, mPSIG.GetCodigos01(new DatoCodigo { GrupoEconomico = "" }, null, O).Length);
            // Only C2 is stored with an empty group, so "" matches just that code.
            Assert.Equal(new[] { "C2" }, mPSIG.GetCodigos02(new DatoCodigoNull { GrupoEconomico = "" }, null, O).Select(c => c.Codigo));
            // A filter with every field null returns all three codes.
            Assert.Equal(3, mPSIG.GetCodigos02(new DatoCodigoNull(), null, O).Length);
            // Family "01%" works as a pattern prefix, so 0101 and 0102 match and B1's 0201 does
            // not; A2 comes back even though its family has no familias row.
            Assert.Equal(new[] { "A1", "A2" }, mPSIG.GetArticulos01(new DatoArticulo { Familia = "01%" }, new DatoArticuloProyeccion(), O).Select(a => a.Articulo));
            // An unknown code yields an empty array, not null.
            Assert.Empty(mPSIG.GetCodigos01(new DatoCodigo { Codigo = "C9" }, null, O));
            // An unknown barcode likewise yields an empty array.
            Assert.Empty(mPSIG.GetArticulosAlternativos("0000", null, O));
        }

        [Fact]
        public void ProyeccionSoloLosCamposPedidos()
        {
            // With only Nombre projected, every other field of the result stays null.
            DatoCodigo lCodigo = mPSIG.GetCodigos01(new DatoCodigo { Codigo = "C2" }, new DatoCodigoProyeccion { Nombre = true }, O).Single();
            Assert.Equal("Beto", lCodigo.Nombre);
            Assert.Null(lCodigo.Codigo);
            Assert.Null(lCodigo.CuentaAuxiliar);
            // Projecting Articulo and Atributos fills the joined Atributo string but not
            // ListaAtributos or Nombre.
            DatoArticulo lArticulo = mPSIG.GetArticulos01(new DatoArticulo { Articulo = "A1" }, new DatoArticuloProyeccion { Articulo = true, Atributos = true }, O).Single();
            Assert.Equal("A1 COLOR=BLANCO; PESO=1KG", lArticulo.Articulo + " " + lArticulo.Atributo);
            Assert.Null(lArticulo.Nombre);
            Assert.Null(lArticulo.ListaAtributos);
            // Projecting only Ubicacion on GetArticulos02 leaves the code and the linked-article
            // list null.
            DatoArticuloNull lNull = mPSIG.GetArticulos02(new DatoArticuloNull { Articulo = "B1" }, new DatoArticuloNullProyeccion { Ubicacion = true }, O).Single();
            Assert.Equal("E2", lNull.Ubicacion);
            Assert.Null(lNull.Articulo);
            Assert.Null(lNull.ListaVinculos);
        }
    }
}
