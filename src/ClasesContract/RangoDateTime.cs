namespace ClasesContract
{
    public class RangoDateTime
    {
    }
}
