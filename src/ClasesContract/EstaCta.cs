namespace ClasesContract
{
    public class EstaCta
    {
    }
}
