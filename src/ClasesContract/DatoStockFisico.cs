/*
 * A request for the physical stock of an article in a depósito and estado at one date.
 */
using System;

namespace ClasesContract
{
    public class DatoStockFisico
    {
        public string Articulo { get; set; }
        public string Deposito { get; set; }
        public string Estado { get; set; }
        public DateTime Fecha { get; set; }
    }
}
