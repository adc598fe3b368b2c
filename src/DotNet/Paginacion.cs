using System;
using System.Collections.Generic;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class Paginacion
    {
        public PagingEntity GetPagingEntity(EntidadPaginar pEntidad, ConnectionClass pConnection, string pConnectionString, string pOrigen, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public PagingResult PaginacionEntidad(PagingEntity pPagingEntity, List<DbField> pParamPagingFields, int pCantidad, List<string> pProyeccion, List<DbField> pFiltros, ConnectionClass pConnection, DatosLlamada pDatosLlamada, string pConnectionString)
        {
            throw new NotImplementedException();
        }
    }
}
