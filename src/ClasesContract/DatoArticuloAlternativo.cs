/*
 * An article code paired with an alternative code and a name.
 */
namespace ClasesContract
{
    public class DatoArticuloAlternativo
    {
        public string Articulo { get; set; }
        public string Alternativo { get; set; }
        public string Nombre { get; set; }
    }
}
