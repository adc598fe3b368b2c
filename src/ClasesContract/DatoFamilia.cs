namespace ClasesContract
{
    public class DatoFamilia
    {
        public string Familia { get; set; }
    }
}
