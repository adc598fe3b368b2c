namespace ClasesContract
{
    public class DatoArticuloPrecioActualAntProyeccion
    {
    }
}
