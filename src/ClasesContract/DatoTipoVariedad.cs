namespace ClasesContract
{
    public class DatoTipoVariedad
    {
        public string Variedad { get; set; }
    }
}
