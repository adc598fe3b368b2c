using System;

namespace ClasesContract
{
    /// <summary>
    /// One line of an account statement; Saldo is the running balance of its contabilidad.
    /// </summary>
    public class EstadoCuenta
    {
        public DateTime Fecha { get; set; }
        public int Asiento { get; set; }
        public string Codigo { get; set; }
        public string Contabilidad { get; set; }
        public string Concepto { get; set; }
        public double Debito { get; set; }
        public double Credito { get; set; }
        public double Saldo { get; set; }
    }
}
