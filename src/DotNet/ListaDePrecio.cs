using System;
using System.Collections.Generic;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    public class ListaDePrecio
    {
        public ListaDePrecio(TipoBD pTipoBD)
        {
        }
        public double GetPrecioListaArticulo(string pArticulo, string pListaPrecio, DateTime pFecha, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetPrecioListaArticulo(string pArticulo, string pListaPrecio, string pMoneda, bool pPrecioAnterior, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public List<DatoArticuloPrecio> GetPrecioListaArticulo(List<string> pArticulos, string pListaPrecio, List<string> pMonedas, bool pPrecioAnterior, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetPrecioListaArticulo(string pArticulo, string pListaPrecio, bool pPrecioAnterior, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public DateTime GetFechaVigenciaListaArticulo(string pArticulo, string pListaPrecio, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public string GetUnidadListaArticulo(string pArticulo, string pListaPrecio, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetPrecioArticuloProveedor(string pArticulo, string pProveedor, string pMoneda, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public DateTime GetFechaVigenciaArticuloProveedor(string pArticulo, string pProveedor, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public string GetUnidadArticuloProveedor(string pArticulo, string pProveedor, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public string GetListaPrecioArticuloMoneda(string pArticulo, string pListaPrecio, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetFactorConversionUnidad(string pArticulo, string pUnidad, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public double GetPromedioPrecios(string pFuncion, string pArticulo, string pLista, string pMoneda, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
    }
}
