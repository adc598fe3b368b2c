/*
 * An article's code, name, familia and atributo, along with a list of further atributos.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class DatoArticulo
    {
        public string Articulo { get; set; }
        public string Nombre { get; set; }
        public string Familia { get; set; }
        public string Atributo { get; set; }
        public List<string> ListaAtributos { get; set; }
    }
}
