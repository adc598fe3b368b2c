/*
 * One boolean flag for each field of DatoArticuloAlternativo.
 */
namespace ClasesContract
{
    public class DatoArticuloAlternativoProyeccion
    {
        public bool Articulo { get; set; }
        public bool Alternativo { get; set; }
        public bool Nombre { get; set; }
    }
}
