namespace DotNet
{
    public class FormulaCalculada
    {
    }
}
