namespace ClasesContract
{
    public class RangoString
    {
    }
}
