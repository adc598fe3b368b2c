/*
 * Wraps a list of DatoArticuloPrecio values from ClasesContract with an integer response code and
 * description text.
 */
using System.Collections.Generic;
using ClasesContract;

namespace PSIGContracts
{
    public class ResponseDatoArticuloPrecio
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public List<DatoArticuloPrecio> ResponseValue { get; set; }
    }
}
