namespace PSIGContracts
{
    /// <summary>
    /// A field of an entity by its column name, with its value as text (null for none).
    /// </summary>
    public class DbField
    {
        public string Nombre { get; set; }
        public string Valor { get; set; }
    }
}
