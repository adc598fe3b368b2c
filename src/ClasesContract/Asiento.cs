/*
 * A journal entry identified only by its number.
 */
namespace ClasesContract
{
    public class Asiento
    {
        public int Numero { get; set; }
    }
}
