using System;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    /// <summary>
    /// Stock valorado: sumas de los valores (valoresstock) de los movimientos de movimientosstock en
    /// una contabilidad, por estado, artículo y depósito, con los tipos y los meses enteros de
    /// StockFisico. Un filtro vacío no filtra.
    /// </summary>
    public class StockValorado
    {
        private const string cValores = "SELECT COALESCE(SUM({0}), 0) FROM (SELECT s.fecha, s.estado, s.articulo, s.deposito, s.partida,"
            + " v.contabilidad, v.entrada, v.salida FROM movimientosstock s JOIN valoresstock v ON v.movimiento = s.id) m";

        public StockValorado(TipoBD pTipoBD)
        {
        }
        public double GetSaldoFinalStockValorado(bool pAlDia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Sumar(0, pAlDia, pEstado, pArticulo, pDeposito, pContabilidad, null, pFecha, pConnection);
        }
        /// <summary>
        /// pTipo: 1 entradas, 3 evolución (entradas - salidas), 4 salidas.
        /// </summary>
        public double GetStockValorado_TipoSaldo(int pTipo, bool pAlDia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            return Sumar(pTipo, pAlDia, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pConnection);
        }
        public bool AbiertoPorDeposito(string pEstado, bool pValorado, OdbcConnection pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("SELECT COUNT(*) FROM estados WHERE estado = ? AND valoradopordeposito", pConnection);
            lComando.Parameters.AddWithValue("", pEstado);
            return Convert.ToInt32(lComando.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// PSIGStock marca con F la selección por familia (CTF, MNF, MEF, TRF): la contabilidad es CT, MN, ME o TR.
        /// </summary>
        private double Sumar(int pTipo, bool pAlDia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection)
        {
            OdbcCommand lComando = StockFisico.Comando(string.Format(cValores, StockFisico.Cantidad(pTipo)), null, pConnection,
                pEstado, pArticulo, new[] { pDeposito }, "", StockFisico.Desde(pAlDia, pDesde), StockFisico.Hasta(pAlDia, pHasta));
            lComando.CommandText += " AND m.contabilidad = ?";
            lComando.Parameters.AddWithValue("", Regex.IsMatch(pContabilidad, "^(CT|MN|ME|TR)F") ? pContabilidad.Substring(0, 2) : pContabilidad);
            return Convert.ToDouble(lComando.ExecuteScalar());
        }
    }
}
