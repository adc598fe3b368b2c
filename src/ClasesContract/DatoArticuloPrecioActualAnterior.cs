/*
 * An article's current price on a list, with the previous date and price. Both are nullable, so
 * there may be no previous price.
 */
using System;

namespace ClasesContract
{
    public class DatoArticuloPrecioActualAnterior
    {
        public string Articulo { get; set; }
        public DateTime Fecha { get; set; }
        public string Lista { get; set; }
        public string Moneda { get; set; }
        public double Precio { get; set; }
        public DateTime? FechaAnterior { get; set; }
        public double? PrecioAnterior { get; set; }
    }
}
