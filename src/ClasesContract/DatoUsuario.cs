namespace ClasesContract
{
    public class DatoUsuario
    {
        public string Usuario { get; set; }
    }
}
