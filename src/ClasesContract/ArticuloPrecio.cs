/*
 * An article code with its prices, one per price list.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class ArticuloPrecio
    {
        public string Articulo { get; set; }
        public List<ListaDePreciosResponse> Precios { get; set; }
    }
}
