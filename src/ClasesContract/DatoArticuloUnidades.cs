/*
 * A unit of an article and that unit's conversion factor.
 */
namespace ClasesContract
{
    public class DatoArticuloUnidades
    {
        public string Articulo { get; set; }
        public string Unidad { get; set; }
        public double Factor { get; set; }
    }
}
