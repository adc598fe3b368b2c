/*
 * Boolean flags that mirror the fields of DatoArticulo, with Atributos standing for its Atributo.
 */
namespace ClasesContract
{
    public class DatoArticuloProyeccion
    {
        public bool Articulo { get; set; }
        public bool Nombre { get; set; }
        public bool Familia { get; set; }
        public bool Atributos { get; set; }
        public bool ListaAtributos { get; set; }
    }
}
