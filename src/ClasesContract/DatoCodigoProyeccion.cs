namespace ClasesContract
{
    public class DatoCodigoProyeccion
    {
    }
}
