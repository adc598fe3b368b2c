/*
 * One boolean flag for each field of DatoFamilia.
 */
namespace ClasesContract
{
    public class DatoFamiliaProyeccion
    {
        public bool Familia { get; set; }
        public bool Nombre { get; set; }
    }
}
