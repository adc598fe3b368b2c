/*
 * An hour type with its name and its from and to times, both held as strings.
 */
namespace ClasesContract
{
    public class DatoHorario
    {
        public string TipoHora { get; set; }
        public string Nombre { get; set; }
        public string Desde { get; set; }
        public string Hasta { get; set; }
    }
}
