namespace PSIGContracts
{
    public class TransaccionContract
    {
    }
}
