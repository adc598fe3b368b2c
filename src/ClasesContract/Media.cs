namespace ClasesContract
{
    public class Media
    {
    }
}
