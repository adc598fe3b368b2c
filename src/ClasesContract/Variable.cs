namespace ClasesContract
{
    public class Variable
    {
    }
}
