namespace ClasesContract
{
    /// <summary>A variable of an automatic action (Accion: the action's name).</summary>
    public class Variable
    {
        public string Accion { get; set; }
        public string Nombre { get; set; }
        public string Valor { get; set; }
    }
}
