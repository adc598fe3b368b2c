namespace PSIGContractsNull
{
    public class DatoArticuloNullProyeccion
    {
        public DatoArticuloNullProyeccion()
        {
        }
        /// <summary>
        /// Asks for every field (true) or for none (false); the caller then turns on the ones it wants.
        /// </summary>
        public DatoArticuloNullProyeccion(bool pTodos)
        {
            Articulo = pTodos;
            Nombre = pTodos;
            Familia = pTodos;
            Atributos = pTodos;
            ListaAtributos = pTodos;
            ListaVinculos = pTodos;
            Ubicacion = pTodos;
        }
        public bool Articulo { get; set; }
        public bool Nombre { get; set; }
        public bool Familia { get; set; }
        public bool Atributos { get; set; }
        public bool ListaAtributos { get; set; }
        public bool ListaVinculos { get; set; }
        public bool Ubicacion { get; set; }
    }
}
