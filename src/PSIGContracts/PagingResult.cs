using System.Collections.Generic;

namespace PSIGContracts
{
    /// <summary>
    /// A page of rows: each element of Valores is one row, a List&lt;DbField&gt; of the fields asked for.
    /// </summary>
    public class PagingResult
    {
        public List<object> Valores { get; set; }
    }
}
