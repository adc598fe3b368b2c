/*
 * A plain list of partida codes with no members of its own.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class CollectionPartidas : List<string>
    {
    }
}
