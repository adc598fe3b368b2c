/*
 * An estado together with lists of articles, depósitos and partidas that a request about partidas
 * carries.
 */
namespace ClasesContract
{
    public class DatosPartida
    {
        public string Estado { get; set; }
        public CollectionArticulos Articulos { get; set; }
        public CollectionDepositos Depositos { get; set; }
        public CollectionPartidas Partidas { get; set; }
    }
}
