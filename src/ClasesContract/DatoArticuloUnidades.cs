namespace ClasesContract
{
    public class DatoArticuloUnidades
    {
    }
}
