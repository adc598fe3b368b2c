/*
 * One contact together with its company: codes and names of both, plus the contact's category,
 * phone and mail.
 */
namespace ClasesContract
{
    public class ContactoCompleto
    {
        public string Empresa { get; set; }
        public string NombreEmpresa { get; set; }
        public string Contacto { get; set; }
        public string Nombre { get; set; }
        public string Categoria { get; set; }
        public string Telefono { get; set; }
        public string Correo { get; set; }
    }
}
