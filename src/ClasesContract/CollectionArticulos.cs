/*
 * A plain list of article codes with no members of its own.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class CollectionArticulos : List<string>
    {
    }
}
