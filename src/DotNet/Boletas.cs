using System;
using System.Collections.Generic;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    public class Boletas
    {
        public Boletas(string pConnectionString)
        {
        }
        public List<BoletasCliente> GetHoras(RangoString pClientes, RangoString pTecnicos, RangoDateTime pFechas, RangoDouble pBoletas, bool pSoloPendientes, string pFacturacion, string pContrato, int pMinutosMinimos, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
    }
}
