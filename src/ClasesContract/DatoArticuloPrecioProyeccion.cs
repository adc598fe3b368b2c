namespace ClasesContract
{
    public class DatoArticuloPrecioProyeccion
    {
    }
}
