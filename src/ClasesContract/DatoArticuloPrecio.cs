/*
 * One price of an article: the list and date it comes from, its moneda, the amount and the unit.
 */
using System;

namespace ClasesContract
{
    public class DatoArticuloPrecio
    {
        public string Articulo { get; set; }
        public string Lista { get; set; }
        public DateTime Fecha { get; set; }
        public string Moneda { get; set; }
        public double Precio { get; set; }
        public string Unidad { get; set; }
    }
}
