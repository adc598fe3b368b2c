/*
 * A contact category with the complete contacts that belong to it.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class CategoriaEmpresas
    {
        public string Categoria { get; set; }
        public List<ContactoCompleto> Contactos { get; set; }
    }
}
