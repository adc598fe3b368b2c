/*
 * Boolean flags for the article, estado, saldo and depósito of a stock balance.
 */
namespace ClasesContract
{
    public class DatoStockFisicoSaldoProyeccion
    {
        public bool Articulo { get; set; }
        public bool Estado { get; set; }
        public bool Saldo { get; set; }
        public bool Deposito { get; set; }
    }
}
