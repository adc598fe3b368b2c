/*
 * An open document of a rubro and code, holding its number, dates, moneda as a number, amount and
 * a cancelled flag.
 */
using System;

namespace ClasesContract
{
    /// <summary>An open document of an account (rubro) and code.</summary>
    public class Inventario
    {
        public long Documento { get; set; }
        public string Rubro { get; set; }
        public string Codigo { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime Vencimiento { get; set; }
        public int Moneda { get; set; }
        public double Importe { get; set; }
        public bool Cancelado { get; set; }
    }
}
