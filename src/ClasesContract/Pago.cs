namespace ClasesContract
{
    public class Pago
    {
    }
}
