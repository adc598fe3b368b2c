/*
 * Holds only a company's integer id, exposed as a property.
 */
namespace Interfaces
{
    public class Empresa
    {
        public int IdEmpresa { get; set; }
    }
}
