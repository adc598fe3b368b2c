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
        public List<FacturaContract> GetFacturaContract(string pFecha, string pTipoDoc, string pNumero, ConnectionClass pConnection, List<DataRow> pTransacciones, string pOrigen, bool pEsLocal = false)
        {
            throw new NotImplementedException();
        }
    }
}
