using System.Collections.Generic;

namespace ClasesContract
{
    /// <summary>
    /// The figures of one rubro and code over a range, each one amount per contabilidad.
    /// </summary>
    public class SaldosContablesImportes
    {
        public string Rubro { get; set; }
        public string Codigo { get; set; }
        public Dictionary<string, double> SaldoInicial { get; set; }
        public Dictionary<string, double> SaldoFinal { get; set; }
        public Dictionary<string, double> Creditos { get; set; }
        public Dictionary<string, double> Debitos { get; set; }
        public Dictionary<string, double> Neto { get; set; }
        public int SignoRubro { get; set; }
    }
}
