namespace ClasesContract
{
    public class RubrosSigno
    {
        public string Rubro { get; set; }
    }
}
