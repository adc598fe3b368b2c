/*
 * Tests the keyset paging of ImplePSIGWS over two entities, accounts (rubros) and customer
 * contracts. GetPagingEntity describes an entity's table and ordering fields, and
 * PaginacionEntidad returns the rows ordered by those fields that come after a given row, limited
 * in count, projected and filtered. Projection and filter names outside the entity's fields make
 * the page come back null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// Five accounts (two with sign -1) and four contracts of three customers.
    /// </summary>
    [Collection("BD")]
    public class PaginacionTests
    {
        private const string O = BaseDeDatos.Origen;
        /// <summary>
        /// Credentials "psig" and the company in O go with every call below.
        /// </summary>
        private readonly ImplePSIGWS mWS = new ImplePSIGWS();

        public PaginacionTests()
        {
            // Rows go in out of key order, so the assertions show that the paging sorts them.
            BaseDeDatos.Cargar("INSERT INTO rubros (rubro, nombre, signo) VALUES ('1103', 'Deudores', -1), ('1101', 'Caja', -1),"
                + " ('2101', 'Proveedores', 1), ('1102', 'Bancos', 1), ('3101', 'Capital', 1);"
                + "INSERT INTO clientescontratos VALUES ('C2', 'K1', 'Soporte'), ('C1', 'K2', 'Horas'), ('C1', 'K1', 'Mantenimiento'), ('C3', 'K1', 'Licencia');");
        }

        /// <summary>
        /// Describes the entity first, then asks for one page of it in the same company.
        /// </summary>
        private PagingResult Paginar(EntidadPaginar pEntidad, List<DbField> pDespues, int pCantidad, List<string> pProyeccion, List<DbField> pFiltros)
        {
            PagingEntity lEntidad = mWS.GetPagingEntity(pEntidad, O, "psig", "psig", "");
            return mWS.PaginacionEntidad(lEntidad, pDespues, pCantidad, pProyeccion, pFiltros, O, "psig", "psig", "");
        }

        /// <summary>
        /// Each row in Valores is a List&lt;DbField&gt;; a row renders as name=value pairs and the
        /// rows are separated by ";".
        /// </summary>
        private static string Filas(PagingResult pPagina)
        {
            return string.Join(";", pPagina.Valores.Select(f => string.Join(",", ((List<DbField>)f).Select(c => c.Nombre + "=" + c.Valor))));
        }

        /// <summary>
        /// Takes the arguments as name, value pairs, so it expects an even count.
        /// </summary>
        private static List<DbField> Campos(params string[] pNombreValor)
        {
            List<DbField> lCampos = new List<DbField>();
            for (int i = 0; i < pNombreValor.Length; i += 2)
            {
                lCampos.Add(new DbField { Nombre = pNombreValor[i], Valor = pNombreValor[i + 1] });
            }
            return lCampos;
        }

        [Fact]
        public void OperacionesIPSIGWS()
        {
            // The name is matched without regard to case, as "rubro" gives Rubro.
            Assert.Equal(EntidadPaginar.ClieContrato, mWS.GetEntidadPaginarFromString("ClieContrato"));
            Assert.Equal(EntidadPaginar.Rubro, mWS.GetEntidadPaginarFromString("rubro"));
            // Only cliente and contrato can filter contracts, while descripcion can also be read.
            Assert.Equal(new[] { "cliente", "contrato" }, mWS.GetFiltrosEntidad(EntidadPaginar.ClieContrato));
            Assert.Equal(new[] { "cliente", "contrato", "descripcion" }, mWS.GetDatosObtener(EntidadPaginar.ClieContrato, O, "psig", "psig"));

            PagingEntity lEntidad = mWS.GetPagingEntity(EntidadPaginar.ClieContrato, O, "psig", "psig", "");
            // Contracts live in clientescontratos and are ordered by cliente and then contrato.
            Assert.Equal("clientescontratos", lEntidad.Tabla);
            Assert.Equal(new[] { "cliente", "contrato" }, lEntidad.CamposOrden);

            // A page of two accounts in code order: 1101 and then 1102, with only the projected
            // fields.
            Assert.Equal("rubro=1101,nombre=Caja;rubro=1102,nombre=Bancos",
                Filas(mWS.PaginacionEntidad(mWS.GetPagingEntity(EntidadPaginar.Rubro, O, "psig", "psig", ""), null, 2, new List<string> { "rubro", "nombre" }, null, O, "psig", "psig", "")));
        }

        [Fact]
        public void PrimeraPaginaYLaQueSigueAUnaFila()
        {
            // An empty "after" list starts at the first row, and all three columns come back when
            // no projection is given.
            Assert.Equal("cliente=C1,contrato=K1,descripcion=Mantenimiento;cliente=C1,contrato=K2,descripcion=Horas",
                Filas(Paginar(EntidadPaginar.ClieContrato, new List<DbField>(), 2, null, null)));

            // Sin origen: la base del sistema (Conection), no la cadena de conexión que manda el llamador.
            PagingEntity lEntidad = mWS.GetPagingEntity(EntidadPaginar.ClieContrato, "", "", "", "DSN=otra");
            // The Auth service orders accounts by rubro alone.
            Assert.Equal(new[] { "rubro" }, new ImplePSIGWS_Auth().GetPagingEntity(EntidadPaginar.Rubro, "", "", "", "DSN=otra").CamposOrden);
            Assert.Equal(new[] { "cliente", "contrato" }, lEntidad.CamposOrden);
            // The after-row is given with contrato first, yet paging still continues past C1/K2 in
            // ordering-field order. Only two rows remain, fewer than the five asked for.
            Assert.Equal("cliente=C2,contrato=K1;cliente=C3,contrato=K1",
                Filas(mWS.PaginacionEntidad(lEntidad, Campos("contrato", "K2", "cliente", "C1"), 5, new List<string> { "cliente", "contrato" }, null, "", "", "", "DSN=otra")));
            // After the last row, the page is empty rather than null.
            Assert.Empty(Paginar(EntidadPaginar.ClieContrato, Campos("cliente", "C3", "contrato", "K1"), 2, null, null).Valores);
        }

        [Fact]
        public void FiltroYProyeccionSoloConCamposDeLaEntidad()
        {
            // Filter sign -1 keeps 1101 Caja and 1103 Deudores in code order.
            Assert.Equal("nombre=Caja;nombre=Deudores", Filas(Paginar(EntidadPaginar.Rubro, null, 10, new List<string> { "nombre" }, Campos("signo", "-1"))));
            // Both filters must hold: sign 1 and name Bancos leave only 1102.
            Assert.Equal("rubro=1102", Filas(Paginar(EntidadPaginar.Rubro, null, 10, new List<string> { "rubro" }, Campos("signo", "1", "nombre", "Bancos"))));
            // descripcion is not a contract filter field, so no page comes back.
            Assert.Null(Paginar(EntidadPaginar.ClieContrato, null, 5, null, Campos("descripcion", "Horas")));
            // A projection name that is not an entity field also yields null.
            Assert.Null(Paginar(EntidadPaginar.Rubro, null, 5, new List<string> { "current_user" }, null));
        }

        [Fact]
        public void EntidadDesconocida()
        {
            Assert.Equal("Entidad desconocida: Factura", Assert.Throws<Exception>(() => mWS.GetEntidadPaginarFromString("Factura")).Message);
            // An enum value outside the known entities has no filter fields and no paging entity.
            Assert.Empty(mWS.GetFiltrosEntidad((EntidadPaginar)7));
            Assert.Null(mWS.GetPagingEntity((EntidadPaginar)7, O, "psig", "psig", ""));
        }
    }
}
