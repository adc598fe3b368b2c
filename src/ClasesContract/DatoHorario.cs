namespace ClasesContract
{
    public class DatoHorario
    {
        public string TipoHora { get; set; }
    }
}
