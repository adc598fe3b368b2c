using System.Collections.Generic;

namespace PSIGContracts
{
    public class PagingResult
    {
        public List<object> Valores { get; set; }
    }
}
