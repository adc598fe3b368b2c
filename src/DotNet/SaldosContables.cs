using System;
using System.Collections.Generic;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    public class SaldosContables
    {
        public SaldosContables(TipoBD pTipoBD)
        {
        }
        public double SaldoContable_Contabilidad(Dictionary<string, double> pImporte, string pContabilidad)
        {
            throw new NotImplementedException();
        }
        public Dictionary<string, double> GetSaldoFinal(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada, out DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            throw new NotImplementedException();
        }
        public Dictionary<string, double> GetSaldoInicial(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada, out DateTime pFechaUltimaCoincidenciaMascara, object p9, object p10, bool pSoyEvolucion, string pContabilidad)
        {
            throw new NotImplementedException();
        }
        public Dictionary<string, double> GetCredito(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, ref DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            throw new NotImplementedException();
        }
        public Dictionary<string, double> GetDebito(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, ref DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            throw new NotImplementedException();
        }
        public Dictionary<string, double> EvolucionSaldo(bool pAlDia, int p2, string pBase, string pCodigo, bool pEsGrupo, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, ref DateTime pFechaUltimaCoincidenciaMascara, bool pSoyEvolucion, string pContabilidad)
        {
            throw new NotImplementedException();
        }
        public FormulaCalculada GetBaseExpandida(string pBase, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public EstaCta GetEstaCta(string pBase, string pCodigo, DateTime pDesde, DateTime pHasta, int pMoneda, bool pAgruparMovimientos, object p7, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<EstadoCuenta> GetEstadoCuenta(string pBase, string pCodigo, bool pEsGrupo, DateTime? pDesde, DateTime? pHasta, DatosLlamada pDatosLlamada, ConnectionClass pConnection, string p8)
        {
            throw new NotImplementedException();
        }
        public List<SaldosContablesImportes> GetPosicionRubros(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime? pDesde, DateTime? pHasta, bool pMostrarConSaldoCero, ConnectionClass pConnection, DatosLlamada pDatosLlamada, object p10, string p11)
        {
            throw new NotImplementedException();
        }
        public Tuple<SaldosContablesImportes, double> GetEvolucionEstadistica(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, out DateTime pFechaUltimaCoincidenciaMascara, DatosLlamada pDatosLlamada, bool pSoyEvolucion)
        {
            throw new NotImplementedException();
        }
        public SaldosContablesImportes GetEvolucion_SaldosContImportes(bool pAlDia, RubrosSigno pRubrosSigno, string pCodigo, bool pEsGrupo, string pCodVista, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada, object p10 = null, object p11 = null, bool pSoyEvolucion = false, string pContabilidad = "")
        {
            throw new NotImplementedException();
        }
    }
}
