/*
 * A company, its name and its contacts.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class EmpresaCategorias
    {
        public string Empresa { get; set; }
        public string Nombre { get; set; }
        public List<ContactoCompleto> Contactos { get; set; }
    }
}
