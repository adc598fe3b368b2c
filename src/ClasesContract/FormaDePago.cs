namespace ClasesContract
{
    public class FormaDePago
    {
    }
}
