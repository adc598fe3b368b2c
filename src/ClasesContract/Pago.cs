using System;

namespace ClasesContract
{
    /// <summary>A payment: the amount assigned to a document, or (ACuenta) what is left on account.</summary>
    public class Pago
    {
        public long Numero { get; set; }
        public DateTime Fecha { get; set; }
        public int Moneda { get; set; }
        public double Importe { get; set; }
        public bool ACuenta { get; set; }
    }
}
