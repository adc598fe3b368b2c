namespace ClasesContract
{
    public class DatoArticuloAlternativo
    {
        public string Articulo { get; set; }
    }
}
