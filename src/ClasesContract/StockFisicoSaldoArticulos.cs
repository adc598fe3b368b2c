/*
 * An article's physical stock balance.
 */
namespace ClasesContract
{
    public class StockFisicoSaldoArticulos
    {
        public string Articulo { get; set; }
        public double Saldo { get; set; }
    }
}
