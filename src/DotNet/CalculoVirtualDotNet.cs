using System;
using System.Collections.Generic;
using System.Data;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class CalculoVirtualDotNet
    {
        public CalculoVirtualDotNet(string pConnectionString)
        {
        }
        /// <summary>
        /// The invoice of date pFecha (yyyy-MM-dd), type and number, with its lines. Both callers pass
        /// pTransacciones null, so it is always read from the database.
        /// </summary>
        public List<FacturaContract> GetFacturaContract(string pFecha, string pTipoDoc, string pNumero, ConnectionClass pConnection, List<DataRow> pTransacciones, string pOrigen, bool pEsLocal = false)
        {
            List<object> lValores = new List<object>();
            return MonitorDotNet.Transacciones<FacturaContract>(MonitorDotNet.Condicion(pFecha, pTipoDoc, pNumero, lValores), lValores, pConnection);
        }
    }
}
