namespace PSIGContracts
{
    public class FacturaContract
    {
    }
}
