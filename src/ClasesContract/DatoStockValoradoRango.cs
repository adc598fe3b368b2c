/*
 * The same request as DatoStockValorado, but over a range from Desde to Hasta instead of a single
 * date.
 */
using System;

namespace ClasesContract
{
    public class DatoStockValoradoRango
    {
        public string Estado { get; set; }
        public string Articulo { get; set; }
        public string Deposito { get; set; }
        public string Contabilidad { get; set; }
        public DateTime Desde { get; set; }
        public DateTime Hasta { get; set; }
    }
}
