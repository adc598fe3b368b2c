/*
 * A plain list of depósito codes with no members of its own.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class CollectionDepositos : List<string>
    {
    }
}
