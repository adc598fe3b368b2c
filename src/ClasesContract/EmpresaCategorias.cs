namespace ClasesContract
{
    public class EmpresaCategorias
    {
    }
}
