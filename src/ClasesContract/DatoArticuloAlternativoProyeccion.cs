namespace ClasesContract
{
    public class DatoArticuloAlternativoProyeccion
    {
    }
}
