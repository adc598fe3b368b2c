namespace PSIGContracts
{
    public class DbField
    {
    }
}
