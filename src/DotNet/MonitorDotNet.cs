using System;
using System.Collections.Generic;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class MonitorDotNet
    {
        public MonitorDotNet(string pConnectionString)
        {
        }
        public List<FacturaContract> GetMonitorTransaccionesContratoViejo(string pFiltros, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public List<TransaccionContract> GetMonitorTransacciones(string pFiltros, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public List<PKTransaccionContract> GetMonitorPKTransacciones(string pFiltros, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public MonitorContract GetFacturas_Monitor(string pCodigoMonitor, ConnectionClass pConnection, string pOrigen, bool pEsLocal, string pFiltros)
        {
            throw new NotImplementedException();
        }
        public MonitorContract GetFacturas_Monitor(string pCodigoMonitor, int pCantFilas, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public MonitorContract GetMonitor_ClienteFecha(string pCodMoni, string pCliente, string pVendedor, DateTime? pDesde, DateTime? pHasta, ConnectionClass pConnection, string pOrigen)
        {
            throw new NotImplementedException();
        }
    }
}
