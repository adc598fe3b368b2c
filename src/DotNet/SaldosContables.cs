/*
 * Computes accounting figures per contabilidad from movimientoscontables, and analysis figures
 * from movimientosestadisticas. Most public methods reduce to Sumar, which queries through
 * Movimientos and returns debits, credits and the signed balance change per contabilidad. Columna
 * then keeps one of those three figures, chosen by cDebito, cCredito or cSaldo. A balance at a
 * date is the sum of all movements up to it, so an opening balance is a Sumar that ends the day
 * before the start. Statements seed a dictionary with opening balances and let Lineas walk the
 * movements in date order, turning it into running balances.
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
    /// Balances of a rubro (pBase) for a code, the codes of a group (pEsGrupo) or the codes that a
    /// view gives to some roles, summed from movimientoscontables. An amount is one figure per
    /// contabilidad. Balances are (credits - debits) times the rubro's sign; credits and debits are
    /// plain sums. pAlDia true takes the dates as given; false widens them to whole months.
    /// pFechaUltimaCoincidenciaMascara receives the date of the last movement counted.
    /// </summary>
    public class SaldosContables
    {
        /// <summary>
        /// Indexes into the three-element arrays built in Sumar; they must match the order of that
        /// array: debit, credit, balance.
        /// </summary>
        private const int cDebito = 0;
        private const int cCredito = 1;
        private const int cSaldo = 2;

        public SaldosContables(TipoBD pTipoBD)
        {
        }
        public double SaldoContable_Contabilidad(Dictionary<string, double> pImporte, string pContabilidad)
        {
            double lValor;
            // A contabilidad with no movements is absent from the dictionary and counts as 0.
            return pImporte.TryGetValue(pContabilidad, out lValor) ? lValor : 0;
        }
        public Dictionary<string, double> GetSaldoFinal(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada, out DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            pFechaUltimaCoincidenciaMascara = DateTime.MinValue;
            // No lower bound, so this is every movement up to the end of the day, or of the month
            // when pAlDia is false.
            return Columna(Sumar(pBase, pCodigo, pEsGrupo, "", null, Fin(pAlDia, pFecha), pConnection, ref pFechaUltimaCoincidenciaMascara), cSaldo);
        }
        public Dictionary<string, double> GetSaldoInicial(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada, out DateTime pFechaUltimaCoincidenciaMascara, object p9, object p10, bool pSoyEvolucion, string pContabilidad)
        {
            pFechaUltimaCoincidenciaMascara = DateTime.MinValue;
            // Ends the day before the start. With pAlDia false and a date on the 17th, it counts
            // through the last day of the previous month.
            return Columna(Sumar(pBase, pCodigo, pEsGrupo, "", null, Inicio(pAlDia, pFecha).AddDays(-1), pConnection, ref pFechaUltimaCoincidenciaMascara), cSaldo);
        }
        public Dictionary<string, double> GetCredito(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, ref DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            // Plain sum of credits inside the range, without the rubro's sign.
            return Columna(Sumar(pBase, pCodigo, pEsGrupo, "", Inicio(pAlDia, pDesde), Fin(pAlDia, pHasta), pConnection, ref pFechaUltimaCoincidenciaMascara), cCredito);
        }
        public Dictionary<string, double> GetDebito(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, ref DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            return Columna(Sumar(pBase, pCodigo, pEsGrupo, "", Inicio(pAlDia, pDesde), Fin(pAlDia, pHasta), pConnection, ref pFechaUltimaCoincidenciaMascara), cDebito);
        }
        /// <summary>
        /// The change of the balance from pDesde to pHasta (the closing balance at pHasta less the
        /// opening balance at pDesde).
        /// </summary>
        public Dictionary<string, double> EvolucionSaldo(bool pAlDia, int p2, string pBase, string pCodigo, bool pEsGrupo, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, ref DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            // Summing (credito - debito) * signo over the range equals the closing balance less
            // the opening one, because balances are cumulative sums.
            return Columna(Sumar(pBase, pCodigo, pEsGrupo, "", Inicio(pAlDia, pDesde), Fin(pAlDia, pHasta), pConnection, ref pFechaUltimaCoincidenciaMascara), cSaldo);
        }
        /// <summary>
        /// The rubros of base pBase with their signs; a rubro that is not a base stands for itself.
        /// </summary>
        public FormulaCalculada GetBaseExpandida(string pBase, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            FormulaCalculada lFormula = new FormulaCalculada();
            lFormula.Base = pBase;
            lFormula.Rubros = new List<RubrosSigno>();
            // The first branch lists the rubros of base pBase. The second returns pBase itself
            // when no base has that name, so a plain rubro expands to itself.
            OdbcCommand lCommand = new OdbcCommand("SELECT rubro, signo FROM rubros WHERE rubro IN (SELECT rubro FROM basesrubros WHERE base = ?)"
                + " OR (rubro = ? AND NOT EXISTS (SELECT 1 FROM bases WHERE base = ?)) ORDER BY rubro", pConnection.OdbcConn);
            // The three ? marks all take pBase, in order.
            lCommand.Parameters.AddWithValue("", pBase);
            lCommand.Parameters.AddWithValue("", pBase);
            lCommand.Parameters.AddWithValue("", pBase);
            using (OdbcDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    RubrosSigno lRubro = new RubrosSigno();
                    lRubro.Rubro = lReader.GetString(0);
                    lRubro.Signo = Convert.ToInt32(lReader[1]);
                    lFormula.Rubros.Add(lRubro);
                }
            }
            // Neither a base nor a rubro by that name: the empty result is rejected here.
            if (lFormula.Rubros.Count == 0)
            {
                throw new Exception("No existe la base: " + pBase);
            }
            return lFormula;
        }
        /// <summary>
        /// The statement of code pCodigo in rubro pBase in the contabilidad kept in moneda pMoneda;
        /// pAgruparMovimientos gives one line per asiento.
        /// </summary>
        public EstaCta GetEstaCta(string pBase, string pCodigo, DateTime pDesde, DateTime pHasta, int pMoneda, bool pAgruparMovimientos, object p7, ConnectionClass pConnection)
        {
            // If several contabilidades share the moneda, the lowest code is used.
            OdbcCommand lCommand = new OdbcCommand("SELECT MIN(contabilidad) FROM contabilidades WHERE moneda = ?", pConnection.OdbcConn);
            lCommand.Parameters.AddWithValue("", pMoneda);
            EstaCta lEstaCta = new EstaCta();
            lEstaCta.Contabilidad = Convert.ToString(lCommand.ExecuteScalar());
            // With no match, MIN yields NULL, ExecuteScalar returns DBNull, and Convert.ToString
            // turns it into "", which this test catches.
            if (lEstaCta.Contabilidad == "")
            {
                throw new Exception("No hay contabilidad en la moneda: " + pMoneda);
            }
            DateTime lUltima = DateTime.MinValue;
            // The opening balance runs through the day before pDesde across all contabilidades;
            // SaldoContable_Contabilidad picks this one, or 0 if it has no movements.
            lEstaCta.SaldoInicial = SaldoContable_Contabilidad(Columna(Sumar(pBase, pCodigo, false, "", null, pDesde.Date.AddDays(-1), pConnection, ref lUltima), cSaldo), lEstaCta.Contabilidad);
            Dictionary<string, double> lSaldos = new Dictionary<string, double> { { lEstaCta.Contabilidad, lEstaCta.SaldoInicial } };
            // Lineas updates lSaldos in place, so after it returns the entry holds the closing
            // balance.
            lEstaCta.Movimientos = Lineas(pBase, pCodigo, false, lEstaCta.Contabilidad, pDesde, pHasta, pAgruparMovimientos, lSaldos, pConnection);
            // The key is present because lSaldos was seeded with it just above.
            lEstaCta.SaldoFinal = lSaldos[lEstaCta.Contabilidad];
            return lEstaCta;
        }
        /// <summary>
        /// The movements of a code or group in rubro pBase between two dates (either may be null),
        /// each with the running balance of its contabilidad.
        /// </summary>
        public List<EstadoCuenta> GetEstadoCuenta(string pBase, string pCodigo, bool pEsGrupo, DateTime? pDesde, DateTime? pHasta, DatosLlamada pDatosLlamada, ConnectionClass pConnection, string pOrigen)
        {
            DateTime lUltima = DateTime.MinValue;
            // Without pDesde, every movement is listed and each contabilidad starts at 0 through
            // TryGetValue in Lineas.
            Dictionary<string, double> lSaldos = pDesde.HasValue
                ? Columna(Sumar(pBase, pCodigo, pEsGrupo, "", null, pDesde.Value.Date.AddDays(-1), pConnection, ref lUltima), cSaldo)
                : new Dictionary<string, double>();
            // A null contabilidad means no contabilidad filter; each contabilidad keeps its own
            // running balance in lSaldos.
            return Lineas(pBase, pCodigo, pEsGrupo, null, pDesde, pHasta, false, lSaldos, pConnection);
        }
        /// <summary>
        /// One SaldosContablesImportes per rubro of base pBase and per code (pCodigo, or each code of
        /// group pCodigo); those whose closing balance is zero in every contabilidad only when
        /// pMostrarConSaldoCero.
        /// </summary>
        public List<SaldosContablesImportes> GetPosicionRubros(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime? pDesde, DateTime? pHasta, bool pMostrarConSaldoCero, ConnectionClass pConnection, DatosLlamada pDatosLlamada, object p10, string p11)
        {
            List<string> lCodigos = new List<string>();
            // The group is expanded here so each code gets its own entry; Importes is then called
            // with pEsGrupo false.
            if (pEsGrupo)
            {
                OdbcCommand lCommand = new OdbcCommand("SELECT codigo FROM gruposcodigos WHERE grupo = ? ORDER BY codigo", pConnection.OdbcConn);
                lCommand.Parameters.AddWithValue("", pCodigo);
                using (OdbcDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lCodigos.Add(lReader.GetString(0));
                    }
                }
            }
            else
            {
                lCodigos.Add(pCodigo);
            }
            List<SaldosContablesImportes> lPosicion = new List<SaldosContablesImportes>();
            foreach (RubrosSigno lRubro in GetBaseExpandida(pBase, pConnection, pDatosLlamada).Rubros)
            {
                foreach (string lCodigo in lCodigos)
                {
                    SaldosContablesImportes lImportes = Importes(pAlDia, lRubro.Rubro, lCodigo, false, "", pDesde, pHasta, pConnection);
                    // A code with no movements has an empty SaldoFinal, so Any is false and it is
                    // dropped unless pMostrarConSaldoCero.
                    if (pMostrarConSaldoCero || lImportes.SaldoFinal.Values.Any(v => v != 0))
                    {
                        lPosicion.Add(lImportes);
                    }
                }
            }
            return lPosicion;
        }
        /// <summary>
        /// The figures of analysis pAnalisis from the month of pDesde to the month of pHasta (an
        /// analysis goes by whole months), with its signo as second figure: balances are (credits -
        /// debits) * signo, credits and debits plain sums. Character i of pOrdenMascara ("1234" when
        /// empty) names the parameter (1 to 4) that position i of a row must equal; an empty
        /// parameter, or another character, leaves that position free.
        /// </summary>
        public Tuple<SaldosContablesImportes, double> GetEvolucionEstadistica(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, out DateTime pFechaUltimaCoincidenciaMascara, DatosLlamada pDatosLlamada, bool pSoyEvolucion)
        {
            OdbcCommand lCommand = new OdbcCommand("SELECT signo FROM estadisticas WHERE estadistica = ?", pConnection.OdbcConn);
            lCommand.Parameters.AddWithValue("", pAnalisis);
            object lSigno = lCommand.ExecuteScalar();
            // ExecuteScalar returns null when no row matches, so an unknown analysis throws.
            if (lSigno == null)
            {
                throw new Exception("No existe la estadística: " + pAnalisis);
            }
            int lSignoEstadistica = Convert.ToInt32(lSigno);
            // Analyses always use whole months: the start is moved to the first of its month, and
            // below the end goes to its last day.
            DateTime lInicio = Inicio(false, pDesde);
            lCommand = new OdbcCommand("", pConnection.OdbcConn);
            // Added in the order of the ? marks in lSql: three start dates, the analysis, the end
            // date, then the mask values.
            lCommand.Parameters.AddWithValue("", lInicio);
            lCommand.Parameters.AddWithValue("", lInicio);
            lCommand.Parameters.AddWithValue("", lInicio);
            lCommand.Parameters.AddWithValue("", pAnalisis);
            lCommand.Parameters.AddWithValue("", Fin(false, pHasta));
            // Column 1 is the unsigned net before the start; columns 2 and 3 are debits and
            // credits from the start to the end.
            string lSql = "SELECT contabilidad, SUM(CASE WHEN fecha < ? THEN credito - debito ELSE 0 END), SUM(CASE WHEN fecha >= ? THEN debito ELSE 0 END),"
                + " SUM(CASE WHEN fecha >= ? THEN credito ELSE 0 END), MAX(fecha) FROM movimientosestadisticas WHERE estadistica = ? AND fecha <= ?";
            string[] lParametros = { pParametro1, pParametro2, pParametro3, pParametro4 };
            string lMascara = string.IsNullOrEmpty(pOrdenMascara) ? "1234" : pOrdenMascara;
            for (int lPosicion = 0; lPosicion < Math.Min(lMascara.Length, 4); lPosicion++)
            {
                // Each character selects a parameter. With mask "31", parametro1 must equal
                // pParametro3 and parametro2 must equal pParametro1, while positions 3 and 4 stay
                // free. A character such as '0' gives -1 and is skipped.
                int lParametro = lMascara[lPosicion] - '1';
                if (lParametro >= 0 && lParametro < 4 && !string.IsNullOrEmpty(lParametros[lParametro]))
                {
                    lSql += " AND parametro" + (lPosicion + 1) + " = ?";
                    lCommand.Parameters.AddWithValue("", lParametros[lParametro]);
                }
            }
            lCommand.CommandText = lSql + " GROUP BY contabilidad";
            SaldosContablesImportes lImportes = new SaldosContablesImportes();
            lImportes.SaldoInicial = new Dictionary<string, double>();
            lImportes.Debitos = new Dictionary<string, double>();
            lImportes.Creditos = new Dictionary<string, double>();
            lImportes.SaldoFinal = new Dictionary<string, double>();
            pFechaUltimaCoincidenciaMascara = DateTime.MinValue;
            using (OdbcDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    string lContabilidad = lReader.GetString(0);
                    double lAnterior = Convert.ToDouble(lReader[1]);
                    lImportes.Debitos.Add(lContabilidad, Convert.ToDouble(lReader[2]));
                    lImportes.Creditos.Add(lContabilidad, Convert.ToDouble(lReader[3]));
                    lImportes.SaldoInicial.Add(lContabilidad, lAnterior * lSignoEstadistica);
                    // With an earlier net of 100, credits of 30, debits of 50 and signo -1:
                    // SaldoInicial is -100 and SaldoFinal is (100 + 30 - 50) * -1 = -80.
                    lImportes.SaldoFinal.Add(lContabilidad, (lAnterior + lImportes.Creditos[lContabilidad] - lImportes.Debitos[lContabilidad]) * lSignoEstadistica);
                    // Keeps the latest MAX(fecha) across all contabilidades.
                    if (lReader.GetDateTime(4) > pFechaUltimaCoincidenciaMascara)
                    {
                        pFechaUltimaCoincidenciaMascara = lReader.GetDateTime(4);
                    }
                }
            }
            return Tuple.Create(lImportes, (double)lSignoEstadistica);
        }
        /// <summary>
        /// All the figures of rubro pRubrosSigno.Rubro over the range; with pCodVista, for the codes
        /// that view gives to the roles listed (comma-separated) in pCodigo.
        /// </summary>
        public SaldosContablesImportes GetEvolucion_SaldosContImportes(bool pAlDia, RubrosSigno pRubrosSigno, string pCodigo, bool pEsGrupo, string pCodVista, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, object p10 = null, object p11 = null, bool pSoyEvolucion = false, string pContabilidad = "")
        {
            return Importes(pAlDia, pRubrosSigno.Rubro, pCodigo, pEsGrupo, pCodVista, pDesde, pHasta, pConnection);
        }

        private SaldosContablesImportes Importes(bool pAlDia, string pRubro, string pCodigo, bool pEsGrupo, string pVista, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection)
        {
            DateTime lUltima = DateTime.MinValue;
            // A null date leaves that side of the range open in Sumar.
            DateTime? lInicio = pDesde.HasValue ? Inicio(pAlDia, pDesde.Value) : (DateTime?)null;
            DateTime? lFin = pHasta.HasValue ? Fin(pAlDia, pHasta.Value) : (DateTime?)null;
            Dictionary<string, double[]> lRango = Sumar(pRubro, pCodigo, pEsGrupo, pVista, lInicio, lFin, pConnection, ref lUltima);
            SaldosContablesImportes lImportes = new SaldosContablesImportes();
            lImportes.Rubro = pRubro;
            lImportes.Codigo = pCodigo;
            lImportes.SignoRubro = SignoRubro(pRubro, pConnection);
            // Without a start there is no opening figure, so the dictionary is empty rather than
            // zero-filled.
            lImportes.SaldoInicial = lInicio.HasValue
                ? Columna(Sumar(pRubro, pCodigo, pEsGrupo, pVista, null, lInicio.Value.AddDays(-1), pConnection, ref lUltima), cSaldo)
                : new Dictionary<string, double>();
            lImportes.Debitos = Columna(lRango, cDebito);
            lImportes.Creditos = Columna(lRango, cCredito);
            lImportes.Neto = Columna(lRango, cSaldo);
            // For each contabilidad, SaldoInicial plus Neto equals SaldoFinal, counting an absent
            // key as 0. lUltima accumulates across all three Sumar calls and is then discarded.
            lImportes.SaldoFinal = Columna(Sumar(pRubro, pCodigo, pEsGrupo, pVista, null, lFin, pConnection, ref lUltima), cSaldo);
            return lImportes;
        }
        private DateTime Inicio(bool pAlDia, DateTime pFecha)
        {
            // With pAlDia false, the 17th of a month becomes the 1st.
            return pAlDia ? pFecha.Date : new DateTime(pFecha.Year, pFecha.Month, 1);
        }
        private DateTime Fin(bool pAlDia, DateTime pFecha)
        {
            // With pAlDia false, the 17th of a 30-day month becomes the 30th; DaysInMonth handles
            // February in leap years.
            return pAlDia ? pFecha.Date : new DateTime(pFecha.Year, pFecha.Month, DateTime.DaysInMonth(pFecha.Year, pFecha.Month));
        }
        private int SignoRubro(string pRubro, ConnectionClass pConnection)
        {
            // Every Sumar and Lineas call reads the sign here, so an unknown rubro fails before
            // its movements are queried.
            OdbcCommand lCommand = new OdbcCommand("SELECT signo FROM rubros WHERE rubro = ?", pConnection.OdbcConn);
            lCommand.Parameters.AddWithValue("", pRubro);
            object lSigno = lCommand.ExecuteScalar();
            if (lSigno == null)
            {
                throw new Exception("No existe el rubro: " + pRubro);
            }
            return Convert.ToInt32(lSigno);
        }
        /// <summary>
        /// Debits, credits and balance change per contabilidad of the movements between the dates.
        /// </summary>
        private Dictionary<string, double[]> Sumar(string pRubro, string pCodigo, bool pEsGrupo, string pVista, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection, ref DateTime pFechaUltima)
        {
            int lSigno = SignoRubro(pRubro, pConnection);
            Dictionary<string, double[]> lSumas = new Dictionary<string, double[]>();
            using (OdbcDataReader lReader = Movimientos("contabilidad, SUM(debito), SUM(credito), MAX(fecha)", pRubro, pCodigo, pEsGrupo, pVista, null,
                pDesde, pHasta, " GROUP BY contabilidad", pConnection).ExecuteReader())
            {
                while (lReader.Read())
                {
                    double lDebito = Convert.ToDouble(lReader[1]);
                    double lCredito = Convert.ToDouble(lReader[2]);
                    // GROUP BY makes each contabilidad unique, so Add cannot collide. A debit of
                    // 200, credit of 50 and sign -1 give [200, 50, 150].
                    lSumas.Add(lReader.GetString(0), new double[] { lDebito, lCredito, (lCredito - lDebito) * lSigno });
                    // The ref date only ever moves later, so it can be shared across several
                    // calls.
                    if (lReader.GetDateTime(3) > pFechaUltima)
                    {
                        pFechaUltima = lReader.GetDateTime(3);
                    }
                }
            }
            return lSumas;
        }
        private Dictionary<string, double> Columna(Dictionary<string, double[]> pSumas, int pColumna)
        {
            // Keeps the same contabilidad keys and takes one figure from each array.
            return pSumas.ToDictionary(s => s.Key, s => s.Value[pColumna]);
        }
        /// <summary>
        /// The statement lines, one per movement or (pAgrupar) per asiento; pSaldos holds the running
        /// balance of each contabilidad and is left at the closing one.
        /// </summary>
        private List<EstadoCuenta> Lineas(string pRubro, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime? pDesde, DateTime? pHasta, bool pAgrupar, Dictionary<string, double> pSaldos, ConnectionClass pConnection)
        {
            int lSigno = SignoRubro(pRubro, pConnection);
            List<EstadoCuenta> lLineas = new List<EstadoCuenta>();
            // Grouped mode gives one line per fecha, asiento, codigo and contabilidad, with summed
            // amounts and the smallest concepto. Ungrouped mode also orders by numero within an
            // asiento. The order matters because each balance builds on the previous line.
            using (OdbcDataReader lReader = Movimientos(
                pAgrupar ? "fecha, asiento, codigo, contabilidad, MIN(concepto), SUM(debito), SUM(credito)" : "fecha, asiento, codigo, contabilidad, concepto, debito, credito",
                pRubro, pCodigo, pEsGrupo, "", pContabilidad, pDesde, pHasta,
                pAgrupar ? " GROUP BY fecha, asiento, codigo, contabilidad ORDER BY fecha, asiento" : " ORDER BY fecha, asiento, numero", pConnection).ExecuteReader())
            {
                while (lReader.Read())
                {
                    EstadoCuenta lLinea = new EstadoCuenta();
                    lLinea.Fecha = lReader.GetDateTime(0);
                    lLinea.Asiento = Convert.ToInt32(lReader[1]);
                    lLinea.Codigo = lReader.GetString(2);
                    lLinea.Contabilidad = lReader.GetString(3);
                    lLinea.Concepto = Convert.ToString(lReader[4]);
                    lLinea.Debito = Convert.ToDouble(lReader[5]);
                    lLinea.Credito = Convert.ToDouble(lReader[6]);
                    double lSaldo;
                    // A contabilidad not yet in pSaldos leaves lSaldo at 0.
                    pSaldos.TryGetValue(lLinea.Contabilidad, out lSaldo);
                    // With a previous balance of 100, a debit of 40, no credit and sign -1: 100 +
                    // (0 - 40) * -1 = 140.
                    lLinea.Saldo = lSaldo + (lLinea.Credito - lLinea.Debito) * lSigno;
                    pSaldos[lLinea.Contabilidad] = lLinea.Saldo;
                    lLineas.Add(lLinea);
                }
            }
            return lLineas;
        }
        /// <summary>
        /// The query over the movements of one rubro and its codes: pCodigo, the codes of group
        /// pCodigo, or (pVista) the codes that view gives to the roles in pCodigo.
        /// </summary>
        private OdbcCommand Movimientos(string pCampos, string pRubro, string pCodigo, bool pEsGrupo, string pVista, string pContabilidad, DateTime? pDesde, DateTime? pHasta, string pFin, ConnectionClass pConnection)
        {
            // lValores collects the bound values in the same order as the ? marks are appended to
            // lSql.
            List<object> lValores = new List<object> { pRubro };
            string lSql = "SELECT " + pCampos + " FROM movimientoscontables WHERE rubro = ?";
            if (!string.IsNullOrEmpty(pVista))
            {
                // Here pCodigo is a comma-separated list of roles that string_to_array splits in
                // the query; the view's codes for those roles are kept.
                lSql += " AND codigo IN (SELECT codigo FROM vistasroles WHERE vista = ? AND rol = ANY (string_to_array(?, ',')))";
                lValores.Add(pVista);
            }
            else if (pEsGrupo)
            {
                lSql += " AND codigo IN (SELECT codigo FROM gruposcodigos WHERE grupo = ?)";
            }
            else
            {
                lSql += " AND codigo = ?";
            }
            // pCodigo is bound in all three branches: as the role list, the group, or the single
            // code.
            lValores.Add(pCodigo);
            // Only null skips the filter; an empty string would filter on an empty contabilidad.
            if (pContabilidad != null)
            {
                lSql += " AND contabilidad = ?";
                lValores.Add(pContabilidad);
            }
            if (pDesde.HasValue)
            {
                lSql += " AND fecha >= ?";
                // .Date drops the time, so the bounds are whole days and both ends are inclusive.
                lValores.Add(pDesde.Value.Date);
            }
            if (pHasta.HasValue)
            {
                lSql += " AND fecha <= ?";
                lValores.Add(pHasta.Value.Date);
            }
            // pFin, either GROUP BY or ORDER BY, goes after every WHERE condition, and so after
            // all the ? marks.
            OdbcCommand lCommand = new OdbcCommand(lSql + pFin, pConnection.OdbcConn);
            foreach (object lValor in lValores)
            {
                lCommand.Parameters.AddWithValue("", lValor);
            }
            return lCommand;
        }
    }
}
