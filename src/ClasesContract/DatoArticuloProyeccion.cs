namespace ClasesContract
{
    public class DatoArticuloProyeccion
    {
        public bool Atributos { get; set; }
        public bool ListaAtributos { get; set; }
    }
}
