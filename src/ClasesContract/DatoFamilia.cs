/*
 * A familia code and its name.
 */
namespace ClasesContract
{
    public class DatoFamilia
    {
        public string Familia { get; set; }
        public string Nombre { get; set; }
    }
}
