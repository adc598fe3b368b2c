namespace ClasesContract
{
    public class Inventario
    {
    }
}
