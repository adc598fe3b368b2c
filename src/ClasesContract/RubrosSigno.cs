/*
 * A rubro with an integer sign.
 */
namespace ClasesContract
{
    public class RubrosSigno
    {
        public string Rubro { get; set; }
        public int Signo { get; set; }
    }
}
