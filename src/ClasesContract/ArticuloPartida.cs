using System.Collections.Generic;
using PSIGContracts;

namespace ClasesContract
{
    public class ArticuloPartida
    {
        public List<PartidaSaldo> Partidas { get; set; }
    }
}
