/*
 * Runs ODBC queries over movimientosstock, and also partidas, cierresstock and estados, that sum
 * stock quantities or read their latest dates, on the caller's connection, which must be open.
 * Most public methods pass their arguments to Sumar or straight to Comando. Comando adds an IN
 * filter for each non-empty value list, optional date bounds and an optional GROUP BY with ORDER
 * BY. Cantidad picks the summed expression from the tipo, and Desde and Hasta widen dates to whole
 * months unless pAlDia is set. Readers are read by column position, and no state is kept between
 * calls. StockValorado reuses the internal helpers.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Text.RegularExpressions;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;
using Utils;

namespace DotNet
{
    /// <summary>
    /// Stock físico: sumas de las entradas y salidas de movimientosstock por estado, artículo,
    /// depósito y partida. Un filtro vacío no filtra.
    /// </summary>
    public class StockFisico
    {
        /// <summary>
        /// {0} receives the select list. Comando's filters name columns as m.x, so every query
        /// handed to it must alias its source as m.
        /// </summary>
        private const string cMovimientos = "SELECT {0} FROM movimientosstock m";

        public StockFisico(TipoBD pTipoBD)
        {
        }
        /// <summary>
        /// pTipo: 0 saldo, 1 entradas, 3 evolución (entradas - salidas), 4 salidas. La proyección
        /// dice qué datos (Estado, Articulo, Deposito) separan la suma; sin pAlDia van meses enteros.
        /// </summary>
        public double GetStockFisico_TipoStock(bool pAlDia, int pTipo, string pEstado, string pArticulo, string pDeposito, string pPartida, string pContabilidad, DateTime? pDesde, DateTime? pHasta, DatoStockFisicoSaldoProyeccion pProyeccion, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // A null projection counts as empty. Campo then turns Estado, Articulo and Deposito
            // into "", so none of them filters. With a projection of only Articulo, the article
            // filter stays, the state and depot filters drop, and pPartida always filters.
            List<string> lCampos = Util.GetValoresProyeccion(pProyeccion) ?? new List<string>();
            // pTipo goes through Cantidad, so a tipo other than 0, 1, 3 or 4 throws before any
            // query runs.
            return Sumar(pAlDia, pTipo, Campo(lCampos, "Estado", pEstado), Campo(lCampos, "Articulo", pArticulo), Campo(lCampos, "Deposito", pDeposito), pPartida, pDesde, pHasta, pConnection);
        }
        public List<StockFisicoSaldoArticulos> GetStockFisico_TipoStockArticulos(bool pAlDia, int pTipo, string pEstado, string pDeposito, string pPartida, string pContabilidad, DateTime? pDesde, DateTime? pHasta, DatoStockFisicoSaldoProyeccion pProyeccion, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            List<string> lCampos = Util.GetValoresProyeccion(pProyeccion) ?? new List<string>();
            List<StockFisicoSaldoArticulos> lSaldos = new List<StockFisicoSaldoArticulos>();
            // The null article resolves to the string overload and becomes a one-element array of
            // null. Filtro drops it, so every article is read, one row each.
            using (OdbcDataReader lLector = Comando(string.Format(cMovimientos, "m.articulo, SUM(" + Cantidad(pTipo) + ")"), "m.articulo", pConnection,
                Campo(lCampos, "Estado", pEstado), null, new[] { Campo(lCampos, "Deposito", pDeposito) }, pPartida, Desde(pAlDia, pDesde), Hasta(pAlDia, pHasta)).ExecuteReader())
            {
                while (lLector.Read())
                {
                    lSaldos.Add(new StockFisicoSaldoArticulos { Articulo = lLector.GetString(0), Saldo = Convert.ToDouble(lLector.GetValue(1)) });
                }
            }
            return lSaldos;
        }
        public double GetStockFisicoResumido_TipoSaldo(int pTipo, bool pAlDia, string pEstado, string pArticulo, string pContabilidad, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // Depot and partida go as "", which Filtro drops, so the sum spans all of them.
            return Sumar(pAlDia, pTipo, pEstado, pArticulo, "", "", pDesde, pHasta, pConnection);
        }
        public double GetSaldoFinalStockFisicoResumido(bool pAlDia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // Tipo 0 with no lower bound gives the saldo up to pFecha. Without pAlDia, a pFecha on
            // the 10th still counts its whole month.
            return Sumar(pAlDia, 0, pEstado, pArticulo, "", "", null, pFecha, pConnection);
        }
        public double GetSaldoFinalFisicoPartidas(string pEstado, string pArticulo, string pDeposito, string pPartida, string pContabilidad, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // pAlDia is fixed to true, so pFecha is the exact last day and is never widened.
            return Sumar(true, 0, pEstado, pArticulo, pDeposito, pPartida, null, pFecha, pConnection);
        }
        /// <summary>
        /// Saldo a pFecha y fecha del último movimiento de cada depósito (pDepositos null: todos).
        /// </summary>
        public List<DepositoSaldo> GetDepositosSaldos(string pEstado, string pArticulo, CollectionDepositos pDepositos, string pPartida, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            List<DepositoSaldo> lSaldos = new List<DepositoSaldo>();
            // The date filter runs before grouping, so MAX(m.fecha) is each depot's latest
            // movement on or before pFecha. There is no lower bound.
            using (OdbcDataReader lLector = Comando(string.Format(cMovimientos, "m.deposito, MAX(m.fecha), SUM(m.entrada - m.salida)"), "m.deposito", pConnection,
                pEstado, pArticulo, pDepositos, pPartida, null, pFecha).ExecuteReader())
            {
                while (lLector.Read())
                {
                    // A depot with no movement up to pFecha returns no row, so it is missing
                    // rather than listed with 0.
                    lSaldos.Add(new DepositoSaldo { Deposito = lLector.GetString(0), FechaUltMov = lLector.GetDateTime(1), Saldo = Convert.ToDouble(lLector.GetValue(2)) });
                }
            }
            return lSaldos;
        }
        public List<DepositoArticuloSaldo> GetDepositosArticulosSaldos(string pEstado, string pArticulo, string pDeposito, string pPartida, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            List<DepositoArticuloSaldo> lSaldos = new List<DepositoArticuloSaldo>();
            // The shape matches GetDepositosSaldos, but with one row per depot and article pair,
            // ordered by depot and then article.
            using (OdbcDataReader lLector = Comando(string.Format(cMovimientos, "m.deposito, m.articulo, MAX(m.fecha), SUM(m.entrada - m.salida)"), "m.deposito, m.articulo", pConnection,
                pEstado, pArticulo, new[] { pDeposito }, pPartida, null, pFecha).ExecuteReader())
            {
                while (lLector.Read())
                {
                    lSaldos.Add(new DepositoArticuloSaldo { Deposito = lLector.GetString(0), Articulo = lLector.GetString(1), FechaUltMov = lLector.GetDateTime(2), Saldo = Convert.ToDouble(lLector.GetValue(3)) });
                }
            }
            return lSaldos;
        }
        /// <summary>
        /// pEvaluacionEstados suma y resta estados, p. ej. "DEP+TRA-RES": el saldo de cada depósito
        /// lleva cada estado con su signo, y la fecha del último movimiento es la mayor de ellos.
        /// </summary>
        public List<DepositoSaldo> DepositosSaldos_SumaEstadosArticuloFecha(string pEvaluacionEstados, string pArticulo, CollectionDepositos pDepositos, string pPartida, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // Keying by depot keeps each depot once across all terms, and the result comes out
            // ordered by depot with the default string comparer.
            SortedDictionary<string, DepositoSaldo> lSaldos = new SortedDictionary<string, DepositoSaldo>();
            // Each match is one term: an optional sign, optional spaces, then a name up to the
            // next sign or space. "DEP+TRA-RES" gives DEP, +TRA and -RES. Each term runs its own
            // query, and text with no term yields an empty list.
            foreach (Match lTermino in Regex.Matches(pEvaluacionEstados, @"([+-]?)\s*([^+\-\s]+)"))
            {
                double lSigno = lTermino.Groups[1].Value == "-" ? -1d : 1d;
                foreach (DepositoSaldo lSaldo in GetDepositosSaldos(lTermino.Groups[2].Value, pArticulo, pDepositos, pPartida, pFecha, pConnection, pDatosLlamada))
                {
                    DepositoSaldo lTotal;
                    if (!lSaldos.TryGetValue(lSaldo.Deposito, out lTotal))
                    {
                        // A new total starts at 0 with the first term's date. A depot seen only in
                        // subtracted terms ends negative.
                        lTotal = new DepositoSaldo { Deposito = lSaldo.Deposito, FechaUltMov = lSaldo.FechaUltMov };
                        lSaldos.Add(lSaldo.Deposito, lTotal);
                    }
                    // Depot D1 with DEP 10, TRA 2 and RES 4 gives 10 + 2 - 4 = 8. D2 with only RES
                    // 3 gives -3.
                    lTotal.Saldo += lSigno * lSaldo.Saldo;
                    // Subtracted states' dates count too, so the result is the latest movement of
                    // any term.
                    if (lSaldo.FechaUltMov > lTotal.FechaUltMov)
                    {
                        lTotal.FechaUltMov = lSaldo.FechaUltMov;
                    }
                }
            }
            return lSaldos.Values.ToList();
        }
        /// <summary>
        /// Una entrada por depósito, artículo y partida con movimientos, con la descripción y el
        /// vencimiento de la partida y su saldo a pFecha.
        /// </summary>
        public List<DepositoArticuloPartida> GetPartidasSaldos(DatosPartida pDatos, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            List<DepositoArticuloPartida> lPartidas = new List<DepositoArticuloPartida>();
            // The inner JOIN leaves out movements whose article and partida have no row in
            // partidas.
            string lConsulta = "SELECT m.deposito, m.articulo, m.partida, p.descripcion, p.vencimiento, SUM(m.entrada - m.salida) FROM movimientosstock m"
                + " JOIN partidas p ON p.articulo = m.articulo AND p.partida = m.partida";
            using (OdbcDataReader lLector = Comando(lConsulta, "m.deposito, m.articulo, m.partida, p.descripcion, p.vencimiento", pConnection,
                pDatos.Estado, pDatos.Articulos, pDatos.Depositos, pDatos.Partidas, null, pFecha).ExecuteReader())
            {
                while (lLector.Read())
                {
                    // The as casts turn a null description into null and a null vencimiento into
                    // DateTime.MinValue instead of throwing.
                    PartidaSaldo lSaldo = new PartidaSaldo { Partida = lLector.GetString(2), Descripcion = lLector.GetValue(3) as string,
                        Vencimiento = lLector.GetValue(4) as DateTime? ?? DateTime.MinValue, Saldo = Convert.ToDouble(lLector.GetValue(5)) };
                    // Each row becomes its own DepositoArticuloPartida with one article and one
                    // partida. Rows are not merged, so a depot with three partidas appears three
                    // times.
                    ArticuloPartida lArticulo = new ArticuloPartida { Articulo = lLector.GetString(1), Partidas = new List<PartidaSaldo> { lSaldo } };
                    lPartidas.Add(new DepositoArticuloPartida { Deposito = lLector.GetString(0), Descripcion = lSaldo.Descripcion, Vencimiento = lSaldo.Vencimiento,
                        ArticulosPartidas = new List<ArticuloPartida> { lArticulo } });
                }
            }
            return lPartidas;
        }
        public DateTime PSIGFUltStockFisMov(string pEstado, string pDeposito, ConnectionClass pConnection)
        {
            return UltimaFecha(string.Format(cMovimientos, "MAX(m.fecha)"), pEstado, pDeposito, pConnection);
        }
        /// <summary>
        /// Fecha del último mes cerrado (cierresstock) del estado y, si se da, del depósito.
        /// </summary>
        public DateTime PSIGFUltStockFisMes(string pEstado, string pDeposito, ConnectionClass pConnection)
        {
            // Article and partida go empty, so against cierresstock only m.fecha, m.estado and, if
            // given, m.deposito are referenced.
            return UltimaFecha("SELECT MAX(m.fecha) FROM cierresstock m", pEstado, pDeposito, pConnection);
        }
        public bool AbiertoPorDeposito(string pEstado, bool pValorado, OdbcConnection pConnection)
        {
            // The flag column is tested as a boolean. The result is false when the state does not
            // exist.
            OdbcCommand lComando = new OdbcCommand("SELECT COUNT(*) FROM estados WHERE estado = ? AND abiertopordeposito", pConnection);
            lComando.Parameters.AddWithValue("", pEstado);
            return Convert.ToInt32(lComando.ExecuteScalar()) > 0;
        }

        private double Sumar(bool pAlDia, int pTipo, string pEstado, string pArticulo, string pDeposito, string pPartida, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection)
        {
            return Convert.ToDouble(Comando(string.Format(cMovimientos, "COALESCE(SUM(" + Cantidad(pTipo) + "), 0)"), null, pConnection,
                pEstado, pArticulo, new[] { pDeposito }, pPartida, Desde(pAlDia, pDesde), Hasta(pAlDia, pHasta)).ExecuteScalar());
        }
        private DateTime UltimaFecha(string pConsulta, string pEstado, string pDeposito, ConnectionClass pConnection)
        {
            object lFecha = Comando(pConsulta, null, pConnection, pEstado, "", new[] { pDeposito }, "", null, null).ExecuteScalar();
            // MAX over no rows yields NULL, which is read as DBNull, so an empty selection returns
            // DateTime.MinValue.
            return lFecha == null || lFecha == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(lFecha);
        }
        internal static string Cantidad(int pTipo)
        {
            switch (pTipo)
            {
                // Tipos 0 and 3 sum the same expression and differ only in the date bounds that
                // callers pass.
                case 0:
                case 3:
                    return "m.entrada - m.salida";
                case 1:
                    return "m.entrada";
                case 4:
                    return "m.salida";
                default:
                    // Tipo 2, and any other value not listed, throws, for StockValorado as well.
                    throw new Exception("Tipo de stock no válido: " + pTipo);
            }
        }
        private static string Campo(List<string> pCampos, string pCampo, string pValor)
        {
            // The match is exact and case-sensitive. A field missing from the projection yields
            // "", which means no filter.
            return pCampos.Contains(pCampo) ? pValor : "";
        }
        internal static DateTime? Desde(bool pAlDia, DateTime? pDesde)
        {
            // Without pAlDia, a date moves to the 1st of its month: the 17th becomes the 1st, with
            // the time dropped. Null stays null, which means no lower bound.
            return pAlDia || !pDesde.HasValue ? pDesde : new DateTime(pDesde.Value.Year, pDesde.Value.Month, 1);
        }
        internal static DateTime? Hasta(bool pAlDia, DateTime? pHasta)
        {
            // The date goes to the 1st, plus one month, minus one day. Any day of February becomes
            // the 28th or 29th, and December passes through the next January before stepping back
            // to the 31st.
            return pAlDia || !pHasta.HasValue ? pHasta : new DateTime(pHasta.Value.Year, pHasta.Value.Month, 1).AddMonths(1).AddDays(-1);
        }
        /// <summary>
        /// pConsulta con los filtros dados (cada lista sin valores no filtra), agrupada y ordenada
        /// por pAgrupar si no es null.
        /// </summary>
        private static OdbcCommand Comando(string pConsulta, string pAgrupar, ConnectionClass pConnection, string pEstado, IEnumerable<string> pArticulos,
            IEnumerable<string> pDepositos, IEnumerable<string> pPartidas, DateTime? pDesde, DateTime? pHasta)
        {
            // The command exists before its text because Filtro adds parameters to it while the
            // text is built.
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            // ODBC binds ? by position, and C# evaluates the + operands left to right. Parameters
            // are therefore added in marker order: state, articles, depots, partidas, then the
            // dates.
            string lSql = pConsulta + " WHERE 1 = 1" + Filtro(lComando, "m.estado", new[] { pEstado }) + Filtro(lComando, "m.articulo", pArticulos)
                + Filtro(lComando, "m.deposito", pDepositos) + Filtro(lComando, "m.partida", pPartidas);
            if (pDesde.HasValue)
            {
                lSql += " AND m.fecha >= ?";
                // Only the date part is bound, so a bound carrying a time of day still compares
                // against midnight.
                lComando.Parameters.AddWithValue("", pDesde.Value.Date);
            }
            if (pHasta.HasValue)
            {
                lSql += " AND m.fecha <= ?";
                lComando.Parameters.AddWithValue("", pHasta.Value.Date);
            }
            // Text appended after this, as StockValorado does with contabilidad, stays inside the
            // WHERE clause only when pAgrupar is null.
            lComando.CommandText = pAgrupar == null ? lSql : lSql + " GROUP BY " + pAgrupar + " ORDER BY " + pAgrupar;
            return lComando;
        }
        internal static OdbcCommand Comando(string pConsulta, string pAgrupar, ConnectionClass pConnection, string pEstado, string pArticulo,
            IEnumerable<string> pDepositos, string pPartida, DateTime? pDesde, DateTime? pHasta)
        {
            // Single values become one-element arrays. A null or "" inside is dropped by Filtro,
            // so it means all.
            return Comando(pConsulta, pAgrupar, pConnection, pEstado, new[] { pArticulo }, pDepositos, new[] { pPartida }, pDesde, pHasta);
        }
        private static string Filtro(OdbcCommand pComando, string pColumna, IEnumerable<string> pValores)
        {
            // A null list counts as empty, and null or empty values are removed. Duplicates stay,
            // so "A","A" gives IN (?, ?).
            List<string> lValores = (pValores ?? new string[0]).Where(v => !string.IsNullOrEmpty(v)).ToList();
            if (lValores.Count == 0)
            {
                return "";
            }
            lValores.ForEach(v => pComando.Parameters.AddWithValue("", v));
            // There is one ? per value, bound above in the same order, so two depots give " AND
            // m.deposito IN (?, ?)".
            return " AND " + pColumna + " IN (" + string.Join(", ", lValores.Select(v => "?")) + ")";
        }
    }
}
