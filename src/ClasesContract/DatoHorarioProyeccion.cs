/*
 * One boolean flag for each of the four fields of DatoHorario.
 */
namespace ClasesContract
{
    public class DatoHorarioProyeccion
    {
        public bool TipoHora { get; set; }
        public bool Nombre { get; set; }
        public bool Desde { get; set; }
        public bool Hasta { get; set; }
    }
}
