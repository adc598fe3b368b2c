/*
 * An article code with the partidas that hold a balance of it.
 */
using System.Collections.Generic;
using PSIGContracts;

namespace ClasesContract
{
    public class ArticuloPartida
    {
        public string Articulo { get; set; }
        public List<PartidaSaldo> Partidas { get; set; }
    }
}
