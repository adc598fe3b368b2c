namespace ClasesContract
{
    public class ContactoCompleto
    {
    }
}
