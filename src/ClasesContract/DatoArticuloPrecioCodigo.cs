/*
 * An empty class with no members.
 */
namespace ClasesContract
{
    public class DatoArticuloPrecioCodigo
    {
    }
}
