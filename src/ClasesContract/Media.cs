namespace ClasesContract
{
    /// <summary>A file attached to a transaction or a journal entry.</summary>
    public class Media
    {
        public string Nombre { get; set; }
        public byte[] Contenido { get; set; }
    }
}
