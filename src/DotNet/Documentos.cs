using System;
using System.Collections.Generic;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    public class Documentos
    {
        public Documentos(string pConnectionString, TipoBD pTipoBD)
        {
        }
        public List<Inventario> GetInventario(string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, bool pMostrarCancelados, bool pSoloMonedaRubro, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public List<Pago> GetPagosAsignadosyACuentas(string pRubro, string pCodigo, long pDocumento, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
    }
}
