/*
 * Looks up article prices in force at a date, by list or by supplier, and also gives conversion
 * factors and aggregate price figures. Every price lookup except the aggregate one runs
 * GetPrecios. That is a single query which keeps, for each article, list-or-supplier and currency,
 * the two newest rows dated up to the given date, and returns them as groups ordered in force
 * first and previous second. GetVigente narrows the groups to one group and one entry and throws
 * when it is missing. The single-article methods read Precio, Fecha, Unidad or Moneda from that
 * entry, while the list overload and GetPreciosPedidos keep the groups. All commands run on
 * pConnection.OdbcConn with values bound by position.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    /// <summary>
    /// Precios de las listas (tabla precios) y de los proveedores (tabla preciosproveedores): cada fila
    /// vale desde su fecha hasta la siguiente del mismo artículo, lista (o proveedor) y moneda. El precio
    /// actual es el vigente hoy; el anterior, el que regía antes de él. Sin moneda, se toma la del precio
    /// vigente más reciente del artículo.
    /// </summary>
    public class ListaDePrecio
    {
        /// <summary>
        /// Whitelist for GetPromedioPrecios. The function name goes into the SQL text itself, so
        /// only these five names can ever be concatenated there.
        /// </summary>
        private static readonly string[] gFunciones = { "AVG", "MIN", "MAX", "SUM", "COUNT" };

        public ListaDePrecio(TipoBD pTipoBD)
        {
        }
        public double GetPrecioListaArticulo(string pArticulo, string pListaPrecio, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // Passes no currency filter, so the currency used is the one whose latest price dated
            // up to pFecha is the newest.
            return GetVigente(false, pArticulo, pListaPrecio, null, pFecha, false, pConnection).Precio;
        }
        public double GetPrecioListaArticulo(string pArticulo, string pListaPrecio, string pMoneda, bool pPrecioAnterior, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // Here a null currency becomes "" and still acts as a filter, unlike the overloads
            // that pass null and leave the currency open.
            return GetVigente(false, pArticulo, pListaPrecio, pMoneda ?? "", DateTime.Today, pPrecioAnterior, pConnection).Precio;
        }
        public List<DatoArticuloPrecio> GetPrecioListaArticulo(List<string> pArticulos, string pListaPrecio, List<string> pMonedas, bool pPrecioAnterior, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // Index 0 is the price in force today and index 1 is the one before it.
            int lIndice = pPrecioAnterior ? 1 : 0;
            // Runs one query for the whole list with no article or currency filter and picks the
            // requested pairs in memory. A pair with no price, or with no previous price when one
            // is asked for, is left out instead of throwing. For example, with pArticulos {A, B}
            // and only A priced, one entry comes back.
            return GetPrecios(false, null, pListaPrecio ?? "", null, DateTime.Today, pConnection)
                .Where(p => p.Count > lIndice && pArticulos.Contains(p[0].Articulo) && pMonedas.Contains(p[0].Moneda))
                .Select(p => p[lIndice]).ToList();
        }
        public double GetPrecioListaArticulo(string pArticulo, string pListaPrecio, bool pPrecioAnterior, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return GetVigente(false, pArticulo, pListaPrecio, null, DateTime.Today, pPrecioAnterior, pConnection).Precio;
        }
        public DateTime GetFechaVigenciaListaArticulo(string pArticulo, string pListaPrecio, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return GetVigente(false, pArticulo, pListaPrecio, null, DateTime.Today, false, pConnection).Fecha;
        }
        public string GetUnidadListaArticulo(string pArticulo, string pListaPrecio, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return GetVigente(false, pArticulo, pListaPrecio, null, DateTime.Today, false, pConnection).Unidad;
        }
        public double GetPrecioArticuloProveedor(string pArticulo, string pProveedor, string pMoneda, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return GetVigente(true, pArticulo, pProveedor, pMoneda ?? "", DateTime.Today, false, pConnection).Precio;
        }
        public DateTime GetFechaVigenciaArticuloProveedor(string pArticulo, string pProveedor, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return GetVigente(true, pArticulo, pProveedor, null, DateTime.Today, false, pConnection).Fecha;
        }
        public string GetUnidadArticuloProveedor(string pArticulo, string pProveedor, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return GetVigente(true, pArticulo, pProveedor, null, DateTime.Today, false, pConnection).Unidad;
        }
        public string GetListaPrecioArticuloMoneda(string pArticulo, string pListaPrecio, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return GetVigente(false, pArticulo, pListaPrecio, null, DateTime.Today, false, pConnection).Moneda;
        }
        public double GetFactorConversionUnidad(string pArticulo, string pUnidad, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            OdbcCommand lComando = new OdbcCommand("SELECT factor FROM unidadesarticulos WHERE articulo = ? AND unidad = ?", pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", pArticulo ?? "");
            lComando.Parameters.AddWithValue("", pUnidad ?? "");
            object lFactor = lComando.ExecuteScalar();
            // ExecuteScalar gives null when no row matches, so a missing article/unit pair throws
            // rather than returning a default factor.
            if (lFactor == null)
            {
                throw new Exception("El artículo " + pArticulo + " no tiene factor de conversión para la unidad " + pUnidad);
            }
            return Convert.ToDouble(lFactor);
        }
        /// <summary>
        /// pFuncion (AVG, MIN, MAX, SUM o COUNT) de los precios del artículo en la lista y moneda con
        /// fecha entre pDesde y pHasta.
        /// </summary>
        public double GetPromedioPrecios(string pFuncion, string pArticulo, string pLista, string pMoneda, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // Case is ignored, so avg is accepted as AVG. A null name becomes "" and fails the
            // check.
            string lFuncion = (pFuncion ?? "").ToUpperInvariant();
            if (!gFunciones.Contains(lFuncion))
            {
                throw new Exception("Función no válida: " + pFuncion + ". Use AVG, MIN, MAX, SUM o COUNT");
            }
            // BETWEEN includes both ends, and both bounds are truncated to the day.
            OdbcCommand lComando = new OdbcCommand("SELECT " + lFuncion + "(precio) FROM precios WHERE articulo = ? AND lista = ? AND moneda = ? AND fecha BETWEEN ? AND ?", pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", pArticulo ?? "");
            lComando.Parameters.AddWithValue("", pLista ?? "");
            lComando.Parameters.AddWithValue("", pMoneda ?? "");
            lComando.Parameters.AddWithValue("", pDesde.Date);
            lComando.Parameters.AddWithValue("", pHasta.Date);
            object lValor = lComando.ExecuteScalar();
            // AVG, MIN, MAX and SUM over no rows yield NULL and throw here. COUNT over no rows
            // yields 0, which is returned.
            if (lValor == null || lValor == DBNull.Value)
            {
                throw new Exception("El artículo " + pArticulo + " no tiene precios en la lista " + pLista + " y moneda " + pMoneda + " en el período");
            }
            return Convert.ToDouble(lValor);
        }

        /// <summary>
        /// Los precios de la lista vigentes a pFecha (hoy si no viene) por artículo, lista y moneda: el
        /// vigente y el anterior. Un filtro vacío o nulo no filtra.
        /// </summary>
        internal static List<List<DatoArticuloPrecio>> GetPreciosPedidos(string pArticulo, string pLista, string pMoneda, DateTime pFecha, ConnectionClass pConnection)
        {
            // A null filter and an empty filter both become null, which GetPrecios treats as no
            // filter; DateTime.MinValue is replaced by today.
            return GetPrecios(false, string.IsNullOrEmpty(pArticulo) ? null : pArticulo, string.IsNullOrEmpty(pLista) ? null : pLista,
                string.IsNullOrEmpty(pMoneda) ? null : pMoneda, pFecha == DateTime.MinValue ? DateTime.Today : pFecha, pConnection);
        }
        private static DatoArticuloPrecio GetVigente(bool pProveedor, string pArticulo, string pCodigo, string pMoneda, DateTime pFecha, bool pAnterior, ConnectionClass pConnection)
        {
            int lIndice = pAnterior ? 1 : 0;
            // A null article or code becomes "", so those two are always filtered and only the
            // currency can be left open. In that case each currency is its own group, and the
            // group whose newest row is latest wins. OrderByDescending is stable, so on a tie the
            // first group in SQL order (currency ascending) is kept.
            List<DatoArticuloPrecio> lPrecios = GetPrecios(pProveedor, pArticulo ?? "", pCodigo ?? "", pMoneda, pFecha, pConnection)
                .OrderByDescending(p => p[0].Fecha).FirstOrDefault();
            // A group holds one or two rows. Finding no group, or asking for the previous price
            // when only one row exists, throws with a message naming the article, the list or
            // supplier, the currency if given, and the date.
            if (lPrecios == null || lPrecios.Count <= lIndice)
            {
                throw new Exception("El artículo " + pArticulo + " no tiene precio" + (pAnterior ? " anterior" : "")
                    + (pProveedor ? " del proveedor " : " en la lista ") + pCodigo + (pMoneda == null ? "" : " en " + pMoneda) + " al " + pFecha.ToString("yyyy-MM-dd"));
            }
            return lPrecios[lIndice];
        }
        /// <summary>
        /// Por artículo, lista (o proveedor) y moneda, el precio vigente a pFecha y el anterior, en ese
        /// orden; la lista (o el proveedor) va en Lista. Un filtro nulo no filtra.
        /// </summary>
        private static List<List<DatoArticuloPrecio>> GetPrecios(bool pProveedor, string pArticulo, string pCodigo, string pMoneda, DateTime pFecha, ConnectionClass pConnection)
        {
            // The same query serves both tables; only the table and the column that holds the list
            // or supplier change, and that column's value lands in Lista.
            string lCodigo = pProveedor ? "proveedor" : "lista";
            // ROW_NUMBER numbers each article/code/currency group from newest to oldest among rows
            // dated up to pFecha, and the outer orden <= 2 keeps the price in force and the one
            // before it. For example, with rows dated days 1, 10 and 20 and pFecha on day 15, day
            // 10 gets orden 1, day 1 gets orden 2, and day 20 is excluded.
            string lSql = "SELECT articulo, " + lCodigo + ", moneda, fecha, precio, unidad FROM (SELECT *, ROW_NUMBER() OVER (PARTITION BY articulo, "
                + lCodigo + ", moneda ORDER BY fecha DESC) AS orden FROM " + (pProveedor ? "preciosproveedores" : "precios") + " WHERE fecha <= ?";
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            // The date marker comes first in the SQL, so its value must be added before the
            // optional filters.
            lComando.Parameters.AddWithValue("", pFecha);
            string[] lColumnas = { "articulo", lCodigo, "moneda" };
            string[] lValores = { pArticulo, pCodigo, pMoneda };
            for (int i = 0; i < lColumnas.Length; i++)
            {
                // A null value adds neither the condition nor a parameter, which keeps markers and
                // values aligned.
                if (lValores[i] != null)
                {
                    lSql += " AND " + lColumnas[i] + " = ?";
                    lComando.Parameters.AddWithValue("", lValores[i]);
                }
            }
            lComando.CommandText = lSql + ") p WHERE orden <= 2 ORDER BY articulo, " + lCodigo + ", moneda, fecha DESC";
            List<DatoArticuloPrecio> lFilas = new List<DatoArticuloPrecio>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    DatoArticuloPrecio lFila = new DatoArticuloPrecio();
                    lFila.Articulo = lLector.GetString(0);
                    lFila.Lista = lLector.GetString(1);
                    lFila.Moneda = lLector.GetString(2);
                    lFila.Fecha = lLector.GetDateTime(3);
                    lFila.Precio = Convert.ToDouble(lLector.GetValue(4));
                    lFila.Unidad = lLector.GetString(5);
                    lFilas.Add(lFila);
                }
            }
            // Rows arrive sorted by group and then newest first, and GroupBy keeps that order
            // within each group, so index 0 is the price in force and index 1 the previous one.
            // The newline separator keeps keys such as A1+B and A+1B apart.
            return lFilas.GroupBy(f => f.Articulo + "\n" + f.Lista + "\n" + f.Moneda).Select(g => g.ToList()).ToList();
        }
    }
}
