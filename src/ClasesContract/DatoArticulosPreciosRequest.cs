/*
 * A request that carries the names of the price lists.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class DatoArticulosPreciosRequest
    {
        public List<ListaDePreciosRequest> Listas { get; set; }
    }
}
