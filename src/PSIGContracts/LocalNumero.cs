/*
 * Plain data holder pairing a string Local with an integer Numero.
 */
namespace PSIGContracts
{
    public class LocalNumero
    {
        public string Local { get; set; }
        public int Numero { get; set; }
    }
}
