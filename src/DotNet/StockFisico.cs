using System;
using System.Collections.Generic;
using System.Data.Odbc;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    public class StockFisico
    {
        public StockFisico(TipoBD pTipoBD)
        {
        }
        public double GetStockFisico_TipoStock(bool pAlDia, int pTipo, string pEstado, string pArticulo, string pDeposito, string p6, string pContabilidad, DateTime? pDesde, DateTime? pHasta, DatoStockFisicoSaldoProyeccion pProyeccion, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public List<StockFisicoSaldoArticulos> GetStockFisico_TipoStockArticulos(bool pAlDia, int pTipo, string pEstado, string pDeposito, string p5, string pContabilidad, DateTime? pDesde, DateTime? pHasta, DatoStockFisicoSaldoProyeccion pProyeccion, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetStockFisicoResumido_TipoSaldo(int pTipo, bool pAlDia, string pEstado, string pArticulo, string pContabilidad, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetSaldoFinalStockFisicoResumido(bool pAlDia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetSaldoFinalFisicoPartidas(string pEstado, string pArticulo, string pDeposito, string pPartida, string pContabilidad, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public List<DepositoSaldo> GetDepositosSaldos(string pEstado, string pArticulo, CollectionDepositos pDepositos, string pPartida, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public List<DepositoArticuloSaldo> GetDepositosArticulosSaldos(string pEstado, string pArticulo, string pDeposito, string pPartida, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public List<DepositoSaldo> DepositosSaldos_SumaEstadosArticuloFecha(string pEvaluacionEstados, string pArticulo, CollectionDepositos pDepositos, string pPartida, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public List<DepositoArticuloPartida> GetPartidasSaldos(DatosPartida pDatos, DateTime? pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public DateTime PSIGFUltStockFisMov(string pEstado, string pDeposito, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public DateTime PSIGFUltStockFisMes(string pEstado, string pDeposito, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public bool AbiertoPorDeposito(string pEstado, bool pValorado, OdbcConnection pConnection)
        {
            throw new NotImplementedException();
        }
    }
}
