using System.Collections.Generic;

namespace ClasesContract
{
    public class SaldosContablesImportes
    {
        public Dictionary<string, double> SaldoInicial { get; set; }
        public Dictionary<string, double> SaldoFinal { get; set; }
        public Dictionary<string, double> Creditos { get; set; }
        public Dictionary<string, double> Debitos { get; set; }
        public int SignoRubro { get; set; }
    }
}
