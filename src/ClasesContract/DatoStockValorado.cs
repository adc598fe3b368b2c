/*
 * A valued stock request for an article, depósito, estado and contabilidad at one date.
 */
using System;

namespace ClasesContract
{
    public class DatoStockValorado
    {
        public string Estado { get; set; }
        public string Articulo { get; set; }
        public string Deposito { get; set; }
        public string Contabilidad { get; set; }
        public DateTime Fecha { get; set; }
    }
}
