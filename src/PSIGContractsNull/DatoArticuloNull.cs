/*
 * Holds five text fields and two string lists for an article; DatoArticuloNullProyeccion has a
 * bool flag of the same name for most of them.
 */
using System.Collections.Generic;

namespace PSIGContractsNull
{
    public class DatoArticuloNull
    {
        public string Articulo { get; set; }
        public string Nombre { get; set; }
        public string Familia { get; set; }
        public string Ubicacion { get; set; }
        public string Atributo { get; set; }
        public List<string> ListaAtributos { get; set; }
        public List<string> ListaVinculos { get; set; }
    }
}
