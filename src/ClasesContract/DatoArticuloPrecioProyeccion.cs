/*
 * One boolean flag for each field of DatoArticuloPrecio: article, list, date, moneda, price and
 * unit.
 */
namespace ClasesContract
{
    public class DatoArticuloPrecioProyeccion
    {
        public bool Articulo { get; set; }
        public bool Lista { get; set; }
        public bool Fecha { get; set; }
        public bool Moneda { get; set; }
        public bool Precio { get; set; }
        public bool Unidad { get; set; }
    }
}
