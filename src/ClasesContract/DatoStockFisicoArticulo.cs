/*
 * The estado, depósito and date of a stock request for one article.
 */
using System;

namespace ClasesContract
{
    public class DatoStockFisicoArticulo
    {
        public string Estado { get; set; }
        public string Deposito { get; set; }
        public DateTime Fecha { get; set; }
    }
}
