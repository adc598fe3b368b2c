using System;
using System.Data.Odbc;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class StockValorado
    {
        public StockValorado(TipoBD pTipoBD)
        {
        }
        public double GetSaldoFinalStockValorado(bool pAlDia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetStockValorado_TipoSaldo(int pTipo, bool pAlDia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public bool AbiertoPorDeposito(string pEstado, bool pValorado, OdbcConnection pConnection)
        {
            throw new NotImplementedException();
        }
    }
}
