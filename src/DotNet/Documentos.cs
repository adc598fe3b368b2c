using System;
using System.Collections.Generic;
using System.Data.Odbc;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    /// <summary>
    /// Documents (documentos) of an account (rubro) and code, and the payments (pagos) assigned to
    /// them (pagosdocumentos); what a payment has not assigned is on account.
    /// </summary>
    public class Documentos
    {
        private readonly TipoBD mTipoBD;

        public Documentos(string pConnectionString, TipoBD pTipoBD)
        {
            mTipoBD = pTipoBD;
        }
        /// <summary>
        /// The documents dated up to pFecha of each rubro of base pBase and of code pCodigo (each code
        /// of group pCodigo when pEsGrupo); cancelled ones only with pMostrarCancelados, and only
        /// those in the rubro's currency with pSoloMonedaRubro.
        /// </summary>
        public List<Inventario> GetInventario(string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, bool pMostrarCancelados, bool pSoloMonedaRubro, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            string lSql = "SELECT d.documento, d.rubro, d.codigo, d.fecha, d.vencimiento, d.moneda, d.importe, d.cancelado::int FROM documentos d"
                + " WHERE d.rubro = ? AND d.fecha <= ?"
                + (pEsGrupo ? " AND d.codigo IN (SELECT codigo FROM gruposcodigos WHERE grupo = ?)" : " AND d.codigo = ?");
            if (!pMostrarCancelados)
            {
                lSql += " AND NOT d.cancelado";
            }
            if (pSoloMonedaRubro)
            {
                lSql += " AND d.moneda = (SELECT moneda FROM rubros WHERE rubro = d.rubro)";
            }
            lSql += " ORDER BY d.codigo, d.fecha, d.documento";
            List<Inventario> lInventario = new List<Inventario>();
            foreach (RubrosSigno lRubro in new SaldosContables(mTipoBD).GetBaseExpandida(pBase, pConnection, pDatosLlamada).Rubros)
            {
                OdbcCommand lCommand = new OdbcCommand(lSql, pConnection.OdbcConn);
                lCommand.Parameters.AddWithValue("", lRubro.Rubro);
                lCommand.Parameters.AddWithValue("", pFecha.Date);
                lCommand.Parameters.AddWithValue("", pCodigo);
                using (OdbcDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lInventario.Add(new Inventario
                        {
                            Documento = Convert.ToInt64(lReader[0]),
                            Rubro = lReader.GetString(1),
                            Codigo = lReader.GetString(2),
                            Fecha = lReader.GetDateTime(3),
                            Vencimiento = lReader.GetDateTime(4),
                            Moneda = Convert.ToInt32(lReader[5]),
                            Importe = Convert.ToDouble(lReader[6]),
                            Cancelado = Convert.ToInt32(lReader[7]) == 1
                        });
                    }
                }
            }
            return lInventario;
        }
        /// <summary>
        /// The payments of rubro pRubro and code pCodigo dated up to pFecha: first what each assigned
        /// to document pDocumento, then what each has left on account (not assigned to any document).
        /// </summary>
        public List<Pago> GetPagosAsignadosyACuentas(string pRubro, string pCodigo, long pDocumento, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            OdbcCommand lCommand = new OdbcCommand("SELECT p.pago, p.fecha, p.moneda, a.importe, 0 FROM pagos p JOIN pagosdocumentos a ON a.pago = p.pago"
                + " WHERE a.documento = ? AND p.rubro = ? AND p.codigo = ? AND p.fecha <= ?"
                + " UNION ALL SELECT * FROM (SELECT p.pago, p.fecha, p.moneda, p.importe - COALESCE((SELECT SUM(a.importe) FROM pagosdocumentos a WHERE a.pago = p.pago), 0) AS importe, 1"
                + " FROM pagos p WHERE p.rubro = ? AND p.codigo = ? AND p.fecha <= ?) c WHERE c.importe <> 0"
                + " ORDER BY 5, 2, 1", pConnection.OdbcConn);
            lCommand.Parameters.AddWithValue("", pDocumento);
            for (int i = 0; i < 2; i++)
            {
                lCommand.Parameters.AddWithValue("", pRubro);
                lCommand.Parameters.AddWithValue("", pCodigo);
                lCommand.Parameters.AddWithValue("", pFecha.Date);
            }
            List<Pago> lPagos = new List<Pago>();
            using (OdbcDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    lPagos.Add(new Pago
                    {
                        Numero = Convert.ToInt64(lReader[0]),
                        Fecha = lReader.GetDateTime(1),
                        Moneda = Convert.ToInt32(lReader[2]),
                        Importe = Convert.ToDouble(lReader[3]),
                        ACuenta = Convert.ToInt32(lReader[4]) == 1
                    });
                }
            }
            return lPagos;
        }
    }
}
