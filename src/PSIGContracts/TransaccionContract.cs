/*
 * Adds Cliente, Vendedor and a double Total to the key fields of PKTransaccionContract.
 */
namespace PSIGContracts
{
    public class TransaccionContract : PKTransaccionContract
    {
        public string Cliente { get; set; }
        public string Vendedor { get; set; }
        public double Total { get; set; }
    }
}
