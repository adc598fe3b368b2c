namespace ClasesContract
{
    public class DatoCodigo
    {
        public string Codigo { get; set; }
    }
}
