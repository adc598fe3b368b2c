/*
 * Reads transactions, with their lines for invoices, and the rows of saved monitors. Each query is
 * built from fixed SQL fragments with ? markers, plus a list of values kept in the same order as
 * those markers. The public methods seed that list with the values of their query's earlier
 * markers, such as the monitor code, customer and seller; where a filter applies, Condicion then
 * appends its values. Transacciones fills each result as far as the requested contract type
 * allows, while Monitor first confirms the monitor exists and then reads its rows. Comando binds
 * the list to a command on the caller's connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Xml;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    /// <summary>
    /// Transactions (table transacciones, lines in transaccionlineas) read through a filter
    /// &lt;RangoTransacciones&gt;&lt;Fecha&gt;yyyy-MM-dd&lt;/Fecha&gt;&lt;TipoDoc/&gt;&lt;Numero/&gt;&lt;/RangoTransacciones&gt;,
    /// where a missing element leaves that bound open; and monitors (monitores), saved selections
    /// of transactions by code whose rows (monitorfilas) name a transaction by date, type and number.
    /// </summary>
    public class MonitorDotNet
    {
        public MonitorDotNet(string pConnectionString)
        {
        }
        /// <summary>
        /// Runs the same query as the other two readers; the type argument alone decides how much
        /// of each row is filled and whether invoice lines are loaded.
        /// </summary>
        public List<FacturaContract> GetMonitorTransaccionesContratoViejo(string pFiltros, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            List<object> lValores = new List<object>();
            return Transacciones<FacturaContract>(Condicion(pFiltros, lValores), lValores, pConnection);
        }
        public List<TransaccionContract> GetMonitorTransacciones(string pFiltros, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            List<object> lValores = new List<object>();
            return Transacciones<TransaccionContract>(Condicion(pFiltros, lValores), lValores, pConnection);
        }
        public List<PKTransaccionContract> GetMonitorPKTransacciones(string pFiltros, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            List<object> lValores = new List<object>();
            return Transacciones<PKTransaccionContract>(Condicion(pFiltros, lValores), lValores, pConnection);
        }
        public MonitorContract GetFacturas_Monitor(string pCodigoMonitor, ConnectionClass pConnection, string pOrigen, bool pEsLocal, string pFiltros)
        {
            // The monitor code fills the first marker (f.monitor = ?), so it has to be in the list
            // before Condicion appends the filter values.
            List<object> lValores = new List<object> { pCodigoMonitor };
            // No join is added, so the filter's unqualified fecha, tipodoc and numero columns
            // refer to the monitor rows.
            return Monitor(pCodigoMonitor, "", Condicion(pFiltros, lValores), "", lValores, pConnection);
        }
        public MonitorContract GetFacturas_Monitor(string pCodigoMonitor, int pCantFilas, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            // Values follow marker order: the code for f.monitor first, then pCantFilas for the
            // LIMIT at the end of the SQL.
            List<object> lValores = new List<object> { pCodigoMonitor, pCantFilas };
            return Monitor(pCodigoMonitor, "", "", " LIMIT ?", lValores, pConnection);
        }
        public MonitorContract GetMonitor_ClienteFecha(string pCodMoni, string pCliente, string pVendedor, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection, string pOrigen)
        {
            // The values must match the markers in order: code, customer, seller, then whichever
            // optional date bounds are added below.
            List<object> lValores = new List<object> { pCodMoni, pCliente, pVendedor };
            string lCondicion = " AND t.cliente = ? AND t.vendedor = ?";
            if (pDesde != null)
            {
                lCondicion += " AND f.fecha >= ?";
                lValores.Add(pDesde.Value.Date);
            }
            if (pHasta != null)
            {
                lCondicion += " AND f.fecha <= ?";
                lValores.Add(pHasta.Value.Date);
            }
            // The join to transacciones (alias t) is what lets the customer and seller conditions
            // apply. The date bounds test the monitor row's own f.fecha and include both ends.
            return Monitor(pCodMoni, " JOIN transacciones t ON t.fecha = f.fecha AND t.tipodoc = f.tipodoc AND t.numero = f.numero",
                lCondicion, "", lValores, pConnection);
        }

        /// <summary>
        /// The bounds of a filter as SQL conditions on fecha, tipodoc and numero, their values added
        /// to pValores; none when there is no filter.
        /// </summary>
        private static string Condicion(string pFiltros, List<object> pValores)
        {
            // A null or empty filter adds no condition and no value.
            if (string.IsNullOrEmpty(pFiltros))
            {
                return "";
            }
            XmlDocument lXml = new XmlDocument();
            // Malformed XML throws here.
            lXml.LoadXml(pFiltros);
            // Looks up a direct child of the root by name. A missing element gives null and leaves
            // that bound open, while a present but empty element gives "" and still adds its
            // condition.
            Func<string, string> lTexto = pNombre => lXml.DocumentElement[pNombre] == null ? null : lXml.DocumentElement[pNombre].InnerText;
            return Condicion(lTexto("Fecha"), lTexto("TipoDoc"), lTexto("Numero"), pValores);
        }
        internal static string Condicion(string pFecha, string pTipoDoc, string pNumero, List<object> pValores)
        {
            string lCondicion = "";
            string[] lTextos = { pFecha, pTipoDoc, pNumero };
            // Values stay as text and the database converts them through these casts. For example,
            // with Fecha and Numero present and TipoDoc missing, the result is " AND fecha =
            // CAST(? AS date) AND numero = CAST(? AS integer)", with two values appended in that
            // order.
            string[] lColumnas = { "fecha = CAST(? AS date)", "tipodoc = ?", "numero = CAST(? AS integer)" };
            for (int i = 0; i < lTextos.Length; i++)
            {
                if (lTextos[i] != null)
                {
                    lCondicion += " AND " + lColumnas[i];
                    // Values are appended after whatever the caller's list already holds, so the
                    // caller must add its earlier markers' values first.
                    pValores.Add(lTextos[i]);
                }
            }
            return lCondicion;
        }

        /// <summary>
        /// The transactions that meet pCondicion, in order of date, type and number, filled as far as
        /// T holds: the key, then customer, seller and total, then (invoices) the lines.
        /// </summary>
        internal static List<T> Transacciones<T>(string pCondicion, List<object> pValores, ConnectionClass pConnection) where T : PKTransaccionContract, new()
        {
            List<T> lLista = new List<T>();
            // WHERE true lets every condition start with AND, and an empty condition still leaves
            // valid SQL.
            using (OdbcDataReader lLector = Comando("SELECT transaccion, fecha, tipodoc, numero, cliente, vendedor, total FROM transacciones WHERE true"
                + pCondicion + " ORDER BY fecha, tipodoc, numero", pValores, pConnection).ExecuteReader())
            {
                while (lLector.Read())
                {
                    T lTransaccion = new T();
                    lTransaccion.Transaccion = lLector.GetInt32(0);
                    lTransaccion.Fecha = lLector.GetDateTime(1);
                    lTransaccion.TipoDoc = lLector.GetString(2);
                    // Numero is read as an integer and stored as text.
                    lTransaccion.Numero = lLector.GetInt32(3).ToString();
                    // Header fields are filled only when the instance is a TransaccionContract.
                    // For a plain key contract the extra columns are read but ignored.
                    TransaccionContract lEncabezado = lTransaccion as TransaccionContract;
                    if (lEncabezado != null)
                    {
                        lEncabezado.Cliente = lLector.GetString(4);
                        lEncabezado.Vendedor = lLector.GetString(5);
                        lEncabezado.Total = Convert.ToDouble(lLector.GetValue(6));
                    }
                    lLista.Add(lTransaccion);
                }
            }
            // Lines are read only after the first reader has closed, so just one reader is open on
            // pConnection at a time. Each invoice costs one more query, and its lines come in
            // linea order.
            foreach (FacturaContract lFactura in lLista.OfType<FacturaContract>())
            {
                lFactura.Lineas = new List<LineaFactura>();
                using (OdbcDataReader lLector = Comando("SELECT articulo, cantidad, importe FROM transaccionlineas WHERE transaccion = ? ORDER BY linea",
                    new List<object> { lFactura.Transaccion }, pConnection).ExecuteReader())
                {
                    while (lLector.Read())
                    {
                        LineaFactura lLinea = new LineaFactura();
                        lLinea.Articulo = lLector.GetString(0);
                        lLinea.Cantidad = Convert.ToDouble(lLector.GetValue(1));
                        lLinea.Importe = Convert.ToDouble(lLector.GetValue(2));
                        lFactura.Lineas.Add(lLinea);
                    }
                }
            }
            return lLista;
        }

        /// <summary>
        /// The monitor pCodigo with its rows (alias f, joined by pUnion) that meet pCondicion, cut by
        /// pLimite; pValores starts with the code. An unknown code throws.
        /// </summary>
        private static MonitorContract Monitor(string pCodigo, string pUnion, string pCondicion, string pLimite, List<object> pValores, ConnectionClass pConnection)
        {
            MonitorContract lMonitor = new MonitorContract();
            // ExecuteScalar gives null when no monitor row matches, and that null is what triggers
            // the exception below.
            lMonitor.Nombre = (string)Comando("SELECT nombre FROM monitores WHERE codigo = ?", new List<object> { pCodigo }, pConnection).ExecuteScalar();
            if (lMonitor.Nombre == null)
            {
                throw new Exception("No existe el monitor " + pCodigo);
            }
            lMonitor.Codigo = pCodigo;
            lMonitor.Filas = new List<Fila>();
            // pValores must start with the code for f.monitor = ?, then hold the condition values,
            // then the limit when pLimite carries a marker.
            using (OdbcDataReader lLector = Comando("SELECT f.fecha, f.tipodoc, f.numero FROM monitorfilas f" + pUnion + " WHERE f.monitor = ?"
                + pCondicion + " ORDER BY f.fecha, f.tipodoc, f.numero" + pLimite, pValores, pConnection).ExecuteReader())
            {
                while (lLector.Read())
                {
                    Fila lFila = new Fila();
                    lFila.Fecha = lLector.GetDateTime(0);
                    lFila.TipoDoc = lLector.GetString(1);
                    lFila.Numero = lLector.GetInt32(2).ToString();
                    lMonitor.Filas.Add(lFila);
                }
            }
            return lMonitor;
        }
        private static OdbcCommand Comando(string pSql, List<object> pValores, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand(pSql, pConnection.OdbcConn);
            foreach (object lValor in pValores)
            {
                // Values are bound by position, so the list order must match the ? markers in
                // pSql.
                lComando.Parameters.AddWithValue("", lValor);
            }
            return lComando;
        }
    }
}
