/*
 * A plain list of codes with no members of its own.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class CollectionCodigos : List<string>
    {
    }
}
