namespace ClasesContract
{
    public class DatoHorarioProyeccion
    {
    }
}
