/*
 * An article, given only by its code.
 */
namespace ClasesContract
{
    public class ItemArticulo
    {
        public string Codigo { get; set; }
    }
}
