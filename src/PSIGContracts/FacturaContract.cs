/*
 * An invoice is a TransaccionContract plus a list of lines, each holding an article, a quantity
 * and an amount.
 */
using System.Collections.Generic;

namespace PSIGContracts
{
    public class FacturaContract : TransaccionContract
    {
        public List<LineaFactura> Lineas { get; set; }
    }
    public class LineaFactura
    {
        public string Articulo { get; set; }
        public double Cantidad { get; set; }
        public double Importe { get; set; }
    }
}
