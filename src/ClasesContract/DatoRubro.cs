/*
 * A rubro code and its name.
 */
namespace ClasesContract
{
    public class DatoRubro
    {
        public string Rubro { get; set; }
        public string Nombre { get; set; }
    }
}
