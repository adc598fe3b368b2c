namespace ClasesContract
{
    public class CategoriaEmpresas
    {
    }
}
