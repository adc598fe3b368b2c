/*
 * One price from a named list: its date, moneda, amount and unit.
 */
using System;

namespace ClasesContract
{
    public class ListaDePreciosResponse
    {
        public string Nombre { get; set; }
        public DateTime Fecha { get; set; }
        public string Moneda { get; set; }
        public double Precio { get; set; }
        public string Unidad { get; set; }
    }
}
