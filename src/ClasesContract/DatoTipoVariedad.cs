/*
 * A variedad code and its name.
 */
namespace ClasesContract
{
    public class DatoTipoVariedad
    {
        public string Variedad { get; set; }
        public string Nombre { get; set; }
    }
}
