namespace ClasesContract
{
    public class Asiento
    {
    }
}
