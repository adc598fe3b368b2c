namespace ClasesContract
{
    public class DatoFamiliaProyeccion
    {
    }
}
