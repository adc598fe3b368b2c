namespace PSIGContracts
{
    public class PKTransaccionContract
    {
    }
}
