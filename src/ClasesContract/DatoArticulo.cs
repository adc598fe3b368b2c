namespace ClasesContract
{
    public class DatoArticulo
    {
        public string Articulo { get; set; }
    }
}
