namespace PSIGContracts
{
    public class PagingEntity
    {
    }
}
