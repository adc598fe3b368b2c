using System.Collections.Generic;

namespace ClasesContract
{
    /// <summary>
    /// An account statement in the contabilidad of one moneda.
    /// </summary>
    public class EstaCta
    {
        public string Contabilidad { get; set; }
        public double SaldoInicial { get; set; }
        public double SaldoFinal { get; set; }
        public List<EstadoCuenta> Movimientos { get; set; }
    }
}
