/*
 * The same request as DatoStockFisico, keyed by an alternative article code instead.
 */
using System;

namespace ClasesContract
{
    public class DatoStockFisicoAlternativo
    {
        public string ArticuloAlternativo { get; set; }
        public string Deposito { get; set; }
        public string Estado { get; set; }
        public DateTime Fecha { get; set; }
    }
}
