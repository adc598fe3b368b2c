namespace ClasesContract
{
    public class RangoDouble
    {
    }
}
