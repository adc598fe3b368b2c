/*
 * Reads master data over the caller's ODBC connection and maps the rows into contract objects:
 * rubros, codes, articles, families, currencies, fiscal years, exchange rates, discount scales,
 * users and contacts. Single-value lookups go through Atributo, which runs a query, takes its
 * first row and returns one named column as text. List queries go through Listar, which builds a
 * query-by-example WHERE from the string properties of a sample object, and Proyectar then trims
 * the fields. Filtros adds parameters to a command at the moment it builds their SQL text, so
 * callers must append SQL and parameters in the same order as the ? marks. The class keeps no
 * state, and its constructor ignores its argument.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using PSIGContracts;
using ClasesContract;
using PSIGContractsNull;
using ConnectionUtils;
using Utils;

namespace DotNet
{
    public class DatosEntidades
    {
        public DatosEntidades(TipoBD pTipoBD)
        {
        }
        /// <summary>
        /// The fields of an entity that a page may be filtered on.
        /// </summary>
        public List<string> GetFiltrosEntidad(EntidadPaginar pEntidad)
        {
            // Only Rubro and ClieContrato have filter lists. Any other EntidadPaginar value falls
            // through to the exception.
            switch (pEntidad)
            {
                case EntidadPaginar.Rubro:
                    return new List<string> { "rubro", "nombre", "signo" };
                case EntidadPaginar.ClieContrato:
                    return new List<string> { "cliente", "contrato" };
            }
            throw new Exception("Entidad desconocida: " + pEntidad);
        }
        /// <summary>
        /// The fields of an entity that a page may hold: the columns of its table, in their order.
        /// </summary>
        public List<string> GetDatosObtener(EntidadPaginar pEntidad, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            // Lists the columns of the entity's table in the current schema, in definition order.
            // A table that is not in the current schema yields an empty list rather than an error.
            OdbcCommand lComando = new OdbcCommand("SELECT column_name FROM information_schema.columns"
                + " WHERE table_schema = current_schema() AND table_name = ? ORDER BY ordinal_position", pConnection.OdbcConn);
            // The table name comes from the Tabla of the paging entity that Paginacion builds for
            // pEntidad. It is bound as a parameter and compared as a string value.
            lComando.Parameters.AddWithValue("", new Paginacion().GetPagingEntity(pEntidad, pConnection, "", pOrigen, pEsLocal).Tabla);
            List<string> lCampos = new List<string>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    lCampos.Add(lLector.GetString(0));
                }
            }
            return lCampos;
        }
        public EntidadPaginar GetEntidadPaginarFromString(string pEntidad)
        {
            // Compares enum names case-insensitively, so "rubro" and "RUBRO" both give
            // EntidadPaginar.Rubro. Only names are compared, so a numeric string does not match a
            // value.
            foreach (EntidadPaginar lEntidad in Enum.GetValues(typeof(EntidadPaginar)))
            {
                if (string.Equals(lEntidad.ToString(), pEntidad, StringComparison.OrdinalIgnoreCase))
                {
                    return lEntidad;
                }
            }
            throw new Exception("Entidad desconocida: " + pEntidad);
        }
        /// <summary>
        /// El atributo pAtributo (el nombre de una columna de la tabla de la entidad, p. ej. nombre) de la
        /// entidad; como este, DatoCodigo, DatoArticulo, DatoBase, DatoFamilia, DatoCuentaAuxiliar y DatoMoneda.
        /// </summary>
        public ResponseDatoEntidad DatoRubro(string pRubro, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // For example, DatoRubro("10", "nombre") runs the query with rubro = '10' and returns
            // the nombre column of the first row as text.
            return Atributo("SELECT * FROM rubros WHERE rubro = ?", "No existe el rubro: " + pRubro, pAtributo, pConnection, pRubro);
        }
        public ResponseDatoEntidad DatoCodigo(string pCodigo, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Atributo("SELECT * FROM codigos WHERE codigo = ?", "No existe el código: " + pCodigo, pAtributo, pConnection, pCodigo);
        }
        public ResponseDatoEntidad DatoArticulo(string pArticulo, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Atributo("SELECT * FROM articulos WHERE articulo = ?", "No existe el artículo: " + pArticulo, pAtributo, pConnection, pArticulo);
        }
        public ResponseDatoEntidad DatoBase(string pBase, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Atributo("SELECT * FROM bases WHERE base = ?", "No existe la base: " + pBase, pAtributo, pConnection, pBase);
        }
        /// <summary>
        /// El atributo pAtributo (el nombre de una columna de estadisticas, p. ej. nombre) de la estadística.
        /// </summary>
        public ResponseDatoEntidad DatoEstadistica(string pEstadistica, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Atributo("SELECT * FROM estadisticas WHERE estadistica = ?", "No existe la estadística: " + pEstadistica, pAtributo, pConnection, pEstadistica);
        }
        public ResponseDatoEntidad DatoFamilia(string pFamilia, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Atributo("SELECT * FROM familias WHERE familia = ?", "No existe la familia: " + pFamilia, pAtributo, pConnection, pFamilia);
        }
        public ResponseDatoEntidad DatoCuentaAuxiliar(string pCuentaAuxiliar, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Atributo("SELECT * FROM cuentasauxiliares WHERE cuentaauxiliar = ?", "No existe la cuenta auxiliar: " + pCuentaAuxiliar,
                pAtributo, pConnection, pCuentaAuxiliar);
        }
        public ResponseDatoEntidad DatoMoneda(string pMoneda, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // The CAST makes the comparison textual whatever the column's type. With that, "2"
            // matches moneda 2 but "02" does not.
            return Atributo("SELECT * FROM monedas WHERE CAST(moneda AS varchar) = ?", "No existe la moneda: " + pMoneda, pAtributo, pConnection, pMoneda);
        }
        /// <summary>
        /// El atributo (p. ej. nombre, fechaultimaactualizacion) de la única fila de datosempresa.
        /// </summary>
        public ResponseDatoEntidad DatoEmpresa(string pAtributo, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            // No parameters are passed, so the first row of datosempresa answers. pOrigen appears
            // only in the error message.
            return Atributo("SELECT * FROM datosempresa", "No existen los datos de la empresa: " + pOrigen, pAtributo, pConnection);
        }
        /// <summary>
        /// El atributo (p. ej. ejercicio, nombre, desde, hasta) del ejercicio que contiene la fecha movida pDelta años.
        /// </summary>
        public ResponseDatoEntidad DatoEjercicio(DateTime pFecha, int pDelta, string pAtributo, ConnectionClass pConnection)
        {
            // The time part is dropped before the shift. pDelta 0 gives the fiscal year containing
            // the date, and -1 the one containing the same day a year earlier. BETWEEN includes
            // both desde and hasta.
            DateTime lFecha = pFecha.Date.AddYears(pDelta);
            return Atributo("SELECT * FROM ejercicios WHERE ? BETWEEN desde AND hasta", "No existe el ejercicio de la fecha: " + lFecha.ToString("yyyy-MM-dd"),
                pAtributo, pConnection, lFecha);
        }
        /// <summary>
        /// El tipo de cambio de la moneda a la fecha (pFechaExacta) o el último hasta ella; sin fecha, el último.
        /// </summary>
        public List<DatoTipoCambio> GetTipoCambio(string pMoneda, DateTime? pFecha, bool pFechaExacta, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            // Parameters are added in the order their ? marks appear in the text: the currency
            // first, then the date if one is given.
            string lSql = "SELECT fecha, oficial, comprador, vendedor FROM tiposcambio WHERE CAST(moneda AS varchar) = ?";
            lComando.Parameters.AddWithValue("", pMoneda);
            if (pFecha != null)
            {
                lSql += pFechaExacta ? " AND fecha = ?" : " AND fecha <= ?";
                lComando.Parameters.AddWithValue("", pFecha.Value.Date);
            }
            // ORDER BY fecha DESC LIMIT 1 keeps at most one rate. With pFechaExacta it is the rate
            // of that exact day. Without it, it is the latest one on or before the date, and
            // without a date the latest overall. When none exists the list is empty.
            lComando.CommandText = lSql + " ORDER BY fecha DESC LIMIT 1";
            List<DatoTipoCambio> lTipos = new List<DatoTipoCambio>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    DatoTipoCambio lTipo = new DatoTipoCambio();
                    lTipo.Fecha = lLector.GetDateTime(0);
                    // The oficial column is mapped to TipoCambio. comprador and vendedor are
                    // mapped to the properties of the same name.
                    lTipo.TipoCambio = Convert.ToDouble(lLector.GetValue(1));
                    lTipo.Comprador = Convert.ToDouble(lLector.GetValue(2));
                    lTipo.Vendedor = Convert.ToDouble(lLector.GetValue(3));
                    lTipos.Add(lTipo);
                }
            }
            return lTipos;
        }
        /// <summary>
        /// El importe de los documentos no cancelados del rubro (y del código y el documento, si vienen) que
        /// vencen de pDesde a pHasta; con pContabilidad, solo los de la moneda de esa contabilidad.
        /// </summary>
        public double Vencimientos(string pRubro, string pCodigo, string pDocumento, string pContabilidad, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            // COALESCE turns an empty sum into 0, so ExecuteScalar does not return DBNull and the
            // method returns 0.0 when nothing matches. BETWEEN includes both dates.
            string lSql = "SELECT COALESCE(SUM(importe), 0) FROM documentos WHERE NOT cancelado AND vencimiento BETWEEN ? AND ?";
            lComando.Parameters.AddWithValue("", pDesde.Date);
            lComando.Parameters.AddWithValue("", pHasta.Date);
            // The filters are appended after the two date parameters so their ? marks line up.
            // Null or empty values add no condition, and without lists each one becomes an IN with
            // a single ?, which is equality. documento is compared as text.
            lSql += Filtros(lComando, false, new[] { "rubro", pRubro }, new[] { "codigo", pCodigo }, new[] { "CAST(documento AS varchar)", pDocumento });
            if (!string.IsNullOrEmpty(pContabilidad))
            {
                // The currency comes from a subquery on the accounting. If the accounting does not
                // exist, the subquery yields NULL, moneda = NULL matches nothing and the result is
                // 0. Its parameter is added last because its ? comes last.
                lSql += " AND moneda = (SELECT moneda FROM contabilidades WHERE contabilidad = ?)";
                lComando.Parameters.AddWithValue("", pContabilidad);
            }
            lComando.CommandText = lSql;
            return Convert.ToDouble(lComando.ExecuteScalar());
        }
        /// <summary>
        /// Los largos de las partes familia, grupo y subgrupo del código de familia de los artículos.
        /// </summary>
        public FamiliaGrupoSubGrupo ObtenerLargoFamiliaGrupoSubGrupo(ConnectionClass pConnection, bool pEsLocal)
        {
            // Only the first row of largosfamilia is read. An empty table throws instead of
            // returning default lengths.
            using (OdbcDataReader lLector = new OdbcCommand("SELECT familia, grupo, subgrupo FROM largosfamilia", pConnection.OdbcConn).ExecuteReader())
            {
                if (!lLector.Read())
                {
                    throw new Exception("No están definidos los largos de familia, grupo y subgrupo.");
                }
                return new FamiliaGrupoSubGrupo { Familia = lLector.GetInt32(0), Grupo = lLector.GetInt32(1), SubGrupo = lLector.GetInt32(2) };
            }
        }
        /// <summary>
        /// Los artículos del ejemplo (ver Listar; un campo null no filtra). Atributos carga los atributos en un
        /// texto (Atributo), ListaAtributos en una lista, ListaVinculos los artículos vinculados.
        /// </summary>
        public List<DatoArticuloNull> GetArticulosNull(DatoArticuloNull pArticulo, DatoArticuloNullProyeccion pProyeccion, ConnectionClass pConnection, bool pEsLocal)
        {
            // Runs in null mode: a null field of the example adds no condition, while an empty
            // string becomes LIKE '' and matches only empty values. For example, Nombre "TORN%"
            // keeps names starting with TORN.
            List<DatoArticuloNull> lArticulos = Listar("articulos", "Articulo,Nombre,Familia,Ubicacion", pArticulo, true, null, null, pConnection);
            foreach (DatoArticuloNull lArticulo in lArticulos)
            {
                // Attributes are read with one query per article, and only when either projection
                // flag asks for them. Joined with "; ", a list like a=1 and b=2 becomes "a=1;
                // b=2".
                List<string> lAtributos = pProyeccion.Atributos || pProyeccion.ListaAtributos ? Valores(SqlAtributos, lArticulo.Articulo, pConnection) : null;
                lArticulo.Atributo = pProyeccion.Atributos ? string.Join("; ", lAtributos) : null;
                lArticulo.ListaAtributos = pProyeccion.ListaAtributos ? lAtributos : null;
                if (pProyeccion.ListaVinculos)
                {
                    // One more query per article, made only when links are requested. Otherwise
                    // ListaVinculos is not assigned here.
                    lArticulo.ListaVinculos = Valores("SELECT vinculado FROM vinculosarticulos WHERE articulo = ? ORDER BY vinculado", lArticulo.Articulo, pConnection);
                }
            }
            return lArticulos;
        }
        /// <summary>
        /// Los artículos del ejemplo (ver Listar; un campo vacío no filtra), con los atributos como GetArticulosNull.
        /// </summary>
        public List<DatoArticulo> GetArticulos(DatoArticulo pArticulo, DatoArticuloProyeccion pProyeccion, ConnectionClass pConnection)
        {
            // Outside null mode, both null and empty fields of the example add no condition.
            // Unlike GetArticulosNull, Ubicacion is neither selected nor filtered.
            List<DatoArticulo> lArticulos = Listar("articulos", "Articulo,Nombre,Familia", pArticulo, false, null, null, pConnection);
            foreach (DatoArticulo lArticulo in lArticulos)
            {
                List<string> lAtributos = pProyeccion.Atributos || pProyeccion.ListaAtributos ? Valores(SqlAtributos, lArticulo.Articulo, pConnection) : null;
                lArticulo.Atributo = pProyeccion.Atributos ? string.Join("; ", lAtributos) : null;
                lArticulo.ListaAtributos = pProyeccion.ListaAtributos ? lAtributos : null;
            }
            return lArticulos;
        }
        public List<DatoArticuloUnidades> GetArticulosUnidades(string pArticulo, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("SELECT unidad, factor FROM unidadesarticulos WHERE articulo = ? ORDER BY unidad", pConnection.OdbcConn);
            // A null article is bound as "", while each returned unit still gets pArticulo as
            // given.
            lComando.Parameters.AddWithValue("", pArticulo ?? "");
            List<DatoArticuloUnidades> lUnidades = new List<DatoArticuloUnidades>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    DatoArticuloUnidades lUnidad = new DatoArticuloUnidades();
                    lUnidad.Articulo = pArticulo;
                    lUnidad.Unidad = lLector.GetString(0);
                    lUnidad.Factor = Convert.ToDouble(lLector.GetValue(1));
                    lUnidades.Add(lUnidad);
                }
            }
            return lUnidades;
        }
        /// <summary>
        /// Los precios vigentes a pArticulo.Fecha (hoy si no viene) por artículo, lista y moneda; Articulo,
        /// Lista y Moneda vacíos no filtran.
        /// </summary>
        public List<DatoArticuloPrecio> GetArticulosPrecio(DatoArticuloPrecio pArticulo, ConnectionClass pConnection, bool pEsLocal)
        {
            // ListaDePrecio.GetPreciosPedidos returns one list per article, list and currency.
            // Only the first element of each list is kept.
            return ListaDePrecio.GetPreciosPedidos(pArticulo.Articulo, pArticulo.Lista, pArticulo.Moneda, pArticulo.Fecha, pConnection)
                .Select(p => p[0]).ToList();
        }
        /// <summary>
        /// Como GetArticulosPrecio, con el precio anterior al vigente y su fecha (nulos si no hubo).
        /// </summary>
        public List<DatoArticuloPrecioActualAnterior> GetArticulosPrecio_PrecioAnt(DatoArticuloPrecioActualAnterior pArticulo, ConnectionClass pConnection, bool pEsLocal)
        {
            List<DatoArticuloPrecioActualAnterior> lPrecios = new List<DatoArticuloPrecioActualAnterior>();
            foreach (List<DatoArticuloPrecio> lFilas in ListaDePrecio.GetPreciosPedidos(pArticulo.Articulo, pArticulo.Lista, pArticulo.Moneda, pArticulo.Fecha, pConnection))
            {
                DatoArticuloPrecioActualAnterior lPrecio = new DatoArticuloPrecioActualAnterior();
                lPrecio.Articulo = lFilas[0].Articulo;
                lPrecio.Lista = lFilas[0].Lista;
                lPrecio.Moneda = lFilas[0].Moneda;
                lPrecio.Fecha = lFilas[0].Fecha;
                lPrecio.Precio = lFilas[0].Precio;
                // The second element of a list fills the previous date and price. With a single
                // element those two fields are left unassigned.
                if (lFilas.Count > 1)
                {
                    lPrecio.FechaAnterior = lFilas[1].Fecha;
                    lPrecio.PrecioAnterior = lFilas[1].Precio;
                }
                lPrecios.Add(lPrecio);
            }
            return lPrecios;
        }
        public List<DatoArticuloAlternativo> GetArticuloAlternativo(string pCodigoBarra, ConnectionClass pConnection)
        {
            // The LEFT JOIN keeps alternatives whose article is missing from articulos. Their
            // Nombre is then null, because "as string" turns DBNull into null.
            OdbcCommand lComando = new OdbcCommand("SELECT a.articulo, a.alternativo, r.nombre FROM articulosalternativos a "
                + "LEFT JOIN articulos r ON r.articulo = a.articulo WHERE a.alternativo = ? ORDER BY a.articulo", pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", pCodigoBarra);
            List<DatoArticuloAlternativo> lArticulos = new List<DatoArticuloAlternativo>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    lArticulos.Add(new DatoArticuloAlternativo { Articulo = lLector.GetString(0), Alternativo = lLector.GetString(1), Nombre = lLector.GetValue(2) as string });
                }
            }
            return lArticulos;
        }
        public List<DatoCodigo> GetCodigos(DatoCodigo pCodigo, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            return Proyectar(Listar("codigos", CamposCodigo, pCodigo, false, null, null, pConnection), pProyeccion);
        }
        /// <summary>
        /// Los códigos del ejemplo; con pGrupoEconomico, solo los de ese grupo económico.
        /// </summary>
        public List<DatoCodigoNull> GetCodigosNull(string pGrupoEconomico, DatoCodigoNull pCodigo, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            // A non-null grupo económico adds an exact-equality condition before the LIKE filters.
            // A null one adds none.
            return Proyectar(Listar("codigos", CamposCodigo, pCodigo, true, pGrupoEconomico == null ? null : "grupoeconomico", pGrupoEconomico, pConnection), pProyeccion);
        }
        public List<DatoCodigo> GetCodigosFromCuentaAuxiliar(string pCuentaAuxiliar, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            // A null example adds no LIKE filters, so every code of the auxiliary account is
            // returned. The type argument is explicit because T cannot be inferred from null.
            return Proyectar(Listar<DatoCodigo>("codigos", CamposCodigo, null, false, "cuentaauxiliar", pCuentaAuxiliar, pConnection), pProyeccion);
        }
        public List<DatoCodigoNull> GetCodigosFromCuentaAuxiliarFiltrado(string pCuentaAuxiliar, DatoCodigoNull pCodigo, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            return Proyectar(Listar("codigos", CamposCodigo, pCodigo, true, "cuentaauxiliar", pCuentaAuxiliar, pConnection), pProyeccion);
        }
        public List<DatoFamilia> GetFamilas(DatoFamilia pFamilia, DatoFamiliaProyeccion pProyeccion, ConnectionClass pConnection)
        {
            return Proyectar(Listar("familias", "Familia,Nombre", pFamilia, false, null, null, pConnection), pProyeccion);
        }
        public List<DatoHorario> GetHorarios(DatoHorario pHorario, DatoHorarioProyeccion pProyeccion, ConnectionClass pConnection)
        {
            return Proyectar(Listar("horarios", "TipoHora,Desde,Hasta,Nombre", pHorario, false, null, null, pConnection), pProyeccion);
        }
        /// <summary>
        /// Las escalas de descuento del código, del artículo o familia (EsArticuloOFamilia A o F) y vigentes a
        /// FechaVigencia; lo vacío no filtra. El orden lo pone quien llama.
        /// </summary>
        public List<DatoEscalDtResponse> GetEscalDtn(DatoEscalDtRequest pDato, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            string lSql = "SELECT codigo, esarticuloofamilia, articulofamilia, fechavigenciadesde, fechavigenciahasta, cantidad, descuento "
                + "FROM escalasdescuento WHERE 1 = 1" + Filtros(lComando, false, new[] { "codigo", pDato.Codigo },
                new[] { "esarticuloofamilia", pDato.EsArticuloOFamilia }, new[] { "articulofamilia", pDato.ArticuloFamilia });
            // The same date is bound twice because the condition has two ? marks. A scale with a
            // NULL end date counts as current from its start date on.
            if (pDato.FechaVigencia != null)
            {
                lSql += " AND fechavigenciadesde <= ? AND (fechavigenciahasta IS NULL OR fechavigenciahasta >= ?)";
                lComando.Parameters.AddWithValue("", pDato.FechaVigencia.Value.Date);
                lComando.Parameters.AddWithValue("", pDato.FechaVigencia.Value.Date);
            }
            lComando.CommandText = lSql + " ORDER BY codigo, articulofamilia, fechavigenciadesde, cantidad";
            List<DatoEscalDtResponse> lEscalas = new List<DatoEscalDtResponse>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    DatoEscalDtResponse lEscala = new DatoEscalDtResponse();
                    lEscala.Codigo = lLector.GetString(0);
                    lEscala.EsArticuloOFamilia = lLector.GetString(1);
                    lEscala.ArticuloFamilia = lLector.GetString(2);
                    lEscala.FechaVigenciaDesde = lLector.GetDateTime(3);
                    // fechavigenciahasta may be NULL, so it is checked before GetDateTime, which
                    // cannot read a NULL.
                    lEscala.FechaVigenciaHasta = lLector.IsDBNull(4) ? (DateTime?)null : lLector.GetDateTime(4);
                    lEscala.Cantidad = Convert.ToDouble(lLector.GetValue(5));
                    lEscala.Descuento = Convert.ToDouble(lLector.GetValue(6));
                    lEscalas.Add(lEscala);
                }
            }
            return lEscalas;
        }
        public List<DatoRubro> GetRubros(DatoRubro pRubro, ConnectionClass pConnection)
        {
            return Listar("rubros", "Rubro,Nombre", pRubro, false, null, null, pConnection);
        }
        public List<DatoUsuario> GetDatoUsuario(DatoUsuario pUsuario, ConnectionClass pConnection)
        {
            List<DatoUsuario> lUsuarios = new List<DatoUsuario>();
            // A row is returned only when the user, the password and the active flag all match. A
            // wrong password gives an empty list, not an error.
            using (OdbcCommand lComando = new OdbcCommand(
                "SELECT usuario FROM usuarios WHERE usuario = ? AND contrasena = ? AND activo", pConnection.OdbcConn))
            {
                lComando.Parameters.AddWithValue("", pUsuario.Usuario);
                lComando.Parameters.AddWithValue("", pUsuario.Password);
                using (OdbcDataReader lLector = lComando.ExecuteReader())
                {
                    while (lLector.Read())
                    {
                        lUsuarios.Add(new DatoUsuario { Usuario = lLector.GetString(0) });
                    }
                }
            }
            return lUsuarios;
        }
        public List<DatoTipoVariedad> GetTipoVariedad(DatoTipoVariedad pDato, ConnectionClass pConnection)
        {
            return Listar("variedades", "Variedad,Nombre", pDato, false, null, null, pConnection);
        }
        /// <summary>
        /// Los contactos de cada empresa (pEmpresas, pCategorias y pContacto: listas separadas por comas; vacía no filtra).
        /// </summary>
        public List<EmpresaCategorias> GetContactos_Empresa(string pEmpresas, string pCategorias, string pContacto, ConnectionClass pConnection)
        {
            // GroupBy keeps the order in which keys first appear. Since Contactos sorts by
            // company, the groups come out in company order. A company's name is taken from its
            // first contact's joined row.
            return Contactos(pEmpresas, pCategorias, pContacto, pConnection).GroupBy(c => c.Empresa)
                .Select(g => new EmpresaCategorias { Empresa = g.Key, Nombre = g.First().NombreEmpresa, Contactos = g.ToList() }).ToList();
        }
        /// <summary>
        /// Los contactos de cada categoría, de empresa en empresa.
        /// </summary>
        public List<CategoriaEmpresas> GetContactos_Categoria(string pCategorias, string pEmpresas, ConnectionClass pConnection)
        {
            // Groups are re-sorted by category. Inside each group the contacts keep the query's
            // company-then-contact order.
            return Contactos(pEmpresas, pCategorias, null, pConnection).GroupBy(c => c.Categoria).OrderBy(g => g.Key)
                .Select(g => new CategoriaEmpresas { Categoria = g.Key, Contactos = g.ToList() }).ToList();
        }
        public ContactoCompleto GetContacto(string pEmpresa, string pContacto, ConnectionClass pConnection)
        {
            // pEmpresa and pContacto go through the same comma-list filters, so "A,B" would search
            // both companies. The result is the first contact found, or null when there are none.
            return Contactos(pEmpresa, null, pContacto, pConnection).FirstOrDefault();
        }
        public List<FormaDePago> GetFormaPago(FormaDePago pFormaPago, ConnectionClass pConnection)
        {
            return Listar("formaspago", "FormaPago,Nombre", pFormaPago, false, null, null, pConnection);
        }
        /// <summary>
        /// La columna pAtributo (sin distinguir mayúsculas; las fechas como yyyy-MM-dd) de la primera fila de
        /// pSql con pValores como parámetros; sin fila, el error pNoExiste.
        /// </summary>
        private static ResponseDatoEntidad Atributo(string pSql, string pNoExiste, string pAtributo, ConnectionClass pConnection, params object[] pValores)
        {
            // Parameters are bound in the order given, matching the ? marks of pSql.
            OdbcCommand lComando = new OdbcCommand(pSql, pConnection.OdbcConn);
            foreach (object lValor in pValores)
            {
                lComando.Parameters.AddWithValue("", lValor);
            }
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                if (!lLector.Read())
                {
                    throw new Exception(pNoExiste);
                }
                for (int lColumna = 0; lColumna < lLector.FieldCount; lColumna++)
                {
                    // The column name is matched case-insensitively, so "NOMBRE" finds nombre.
                    // Dates become yyyy-MM-dd, and a NULL value becomes "" through
                    // Convert.ToString.
                    if (string.Equals(lLector.GetName(lColumna), pAtributo, StringComparison.OrdinalIgnoreCase))
                    {
                        object lDato = lLector.GetValue(lColumna);
                        return new ResponseDatoEntidad { ResponseValue = lDato is DateTime ? ((DateTime)lDato).ToString("yyyy-MM-dd") : Convert.ToString(lDato) };
                    }
                }
            }
            // Reached only when the row exists but has no column with that name, so the message
            // differs from the missing-row case.
            throw new Exception("No existe el atributo: " + pAtributo);
        }
        /// <summary>
        /// These are property names of the code contracts. Lowercased, the same list serves as the
        /// SELECT columns and the ORDER BY.
        /// </summary>
        private const string CamposCodigo = "Codigo,Nombre,CuentaAuxiliar,GrupoEconomico";
        private const string SqlAtributos = "SELECT atributo || '=' || valor FROM atributosarticulos WHERE articulo = ? ORDER BY atributo";
        /// <summary>
        /// Las filas de pTabla (columnas: los pCampos de T en minúsculas, que ordenan) cuya pColumna es pValor
        /// (si pColumna no es null) y que se parecen (LIKE: % y _ comodines) a cada campo dado de pEjemplo: en las
        /// clases *Null un campo null no filtra; en las otras tampoco uno vacío.
        /// </summary>
        private static List<T> Listar<T>(string pTabla, string pCampos, T pEjemplo, bool pEsNull, string pColumna, string pValor, ConnectionClass pConnection) where T : new()
        {
            // Worked example: Listar("rubros", "Rubro,Nombre", example with Nombre "VEN%", false,
            // null, null, ...) builds SELECT rubro,nombre FROM rubros WHERE 1 = 1 AND nombre LIKE
            // ? ORDER BY rubro,nombre with one parameter, "VEN%".
            string[] lCampos = pCampos.Split(',');
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            // WHERE 1 = 1 lets every later condition start with AND, whether or not any are added.
            string lSql = "SELECT " + pCampos.ToLowerInvariant() + " FROM " + pTabla + " WHERE 1 = 1";
            if (pColumna != null)
            {
                lSql += " AND " + pColumna + " = ?";
                // This parameter is added before the LIKE parameters because its ? comes first in
                // the text.
                lComando.Parameters.AddWithValue("", pValor);
            }
            foreach (string lCampo in lCampos)
            {
                // Properties are found by exact, case-sensitive name and cast to string, so every
                // name in pCampos must be a string property of T. A null example adds no filters.
                string lValor = pEjemplo == null ? null : (string)typeof(T).GetProperty(lCampo).GetValue(pEjemplo);
                if (pEsNull ? lValor != null : !string.IsNullOrEmpty(lValor))
                {
                    lSql += " AND " + lCampo.ToLowerInvariant() + " LIKE ?";
                    lComando.Parameters.AddWithValue("", lValor);
                }
            }
            lComando.CommandText = lSql + " ORDER BY " + pCampos.ToLowerInvariant();
            List<T> lFilas = new List<T>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    T lFila = new T();
                    for (int i = 0; i < lCampos.Length; i++)
                    {
                        // Columns are read by position, which matches lCampos because the SELECT
                        // uses the same list. A NULL or non-string value is stored as null.
                        typeof(T).GetProperty(lCampos[i]).SetValue(lFila, lLector.GetValue(i) as string);
                    }
                    lFilas.Add(lFila);
                }
            }
            return lFilas;
        }
        /// <summary>
        /// Las filas con solo los campos que pide pProyeccion; enteras si no pide ninguno.
        /// </summary>
        private static List<T> Proyectar<T>(List<T> pFilas, object pProyeccion)
        {
            // When Util.GetValoresProyeccion returns null, the rows are returned unchanged.
            // Otherwise each row goes through Util.Proyectar with the requested field names and is
            // cast back to T.
            List<string> lCampos = Util.GetValoresProyeccion(pProyeccion);
            return lCampos == null ? pFilas : pFilas.Select(f => (T)Util.Proyectar(f, lCampos)).ToList();
        }
        /// <summary>
        /// La primera columna de pSql (con el artículo como parámetro) en una lista.
        /// </summary>
        private static List<string> Valores(string pSql, string pArticulo, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand(pSql, pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", pArticulo);
            List<string> lValores = new List<string>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    lValores.Add(lLector.GetString(0));
                }
            }
            return lValores;
        }
        /// <summary>
        /// Las condiciones " AND columna IN (?, ...)" de los filtros {columna, valor} con valor (con pListas, sus
        /// valores separados por comas), con los valores como parámetros de pComando.
        /// </summary>
        private static string Filtros(OdbcCommand pComando, bool pListas, params string[][] pFiltros)
        {
            string lSql = "";
            // Filters whose value is null or empty are skipped. In list mode, "A, B" is split and
            // trimmed into " AND c.empresa IN (?, ?)" with parameters "A" and "B". An empty item
            // such as in "A,,B" becomes an empty-string parameter.
            foreach (string[] lFiltro in pFiltros.Where(f => !string.IsNullOrEmpty(f[1])))
            {
                string[] lValores = pListas ? lFiltro[1].Split(',').Select(v => v.Trim()).ToArray() : new[] { lFiltro[1] };
                lSql += " AND " + lFiltro[0] + " IN (" + string.Join(", ", lValores.Select(v => "?")) + ")";
                foreach (string lValor in lValores)
                {
                    // Parameters go into pComando right away, so the returned text must be placed
                    // in the SQL at the same point where these parameters fall in the command's
                    // order.
                    pComando.Parameters.AddWithValue("", lValor);
                }
            }
            return lSql;
        }
        /// <summary>
        /// Los contactos de las empresas, categorías y contactos pedidos, por empresa, categoría y contacto.
        /// </summary>
        private static List<ContactoCompleto> Contactos(string pEmpresas, string pCategorias, string pContactos, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            // The LEFT JOIN keeps contacts whose company is missing from empresascontactos, with
            // NombreEmpresa null. All three filters take comma-separated lists.
            string lSql = "SELECT c.empresa, e.nombre, c.contacto, c.nombre, c.categoria, c.telefono, c.correo FROM contactos c "
                + "LEFT JOIN empresascontactos e ON e.empresa = c.empresa WHERE 1 = 1"
                + Filtros(lComando, true, new[] { "c.empresa", pEmpresas }, new[] { "c.categoria", pCategorias }, new[] { "c.contacto", pContactos });
            lComando.CommandText = lSql + " ORDER BY c.empresa, c.categoria, c.contacto";
            List<ContactoCompleto> lContactos = new List<ContactoCompleto>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    ContactoCompleto lContacto = new ContactoCompleto();
                    lContacto.Empresa = lLector.GetString(0);
                    lContacto.NombreEmpresa = lLector.GetValue(1) as string;
                    lContacto.Contacto = lLector.GetString(2);
                    lContacto.Nombre = lLector.GetValue(3) as string;
                    lContacto.Categoria = lLector.GetValue(4) as string;
                    lContacto.Telefono = lLector.GetValue(5) as string;
                    lContacto.Correo = lLector.GetValue(6) as string;
                    lContactos.Add(lContacto);
                }
            }
            return lContactos;
        }
    }
}
