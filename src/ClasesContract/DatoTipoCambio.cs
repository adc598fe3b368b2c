/*
 * An exchange rate for one date, with separate buyer and seller values.
 */
using System;

namespace ClasesContract
{
    public class DatoTipoCambio
    {
        public DateTime Fecha { get; set; }
        public double TipoCambio { get; set; }
        public double Comprador { get; set; }
        public double Vendedor { get; set; }
    }
}
