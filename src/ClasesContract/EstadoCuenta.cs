namespace ClasesContract
{
    public class EstadoCuenta
    {
    }
}
