namespace ClasesContract
{
    public class BoletasCliente
    {
    }
}
