/*
 * A price list, given only by its name.
 */
namespace ClasesContract
{
    public class ListaDePreciosRequest
    {
        public string Nombre { get; set; }
    }
}
