/*
 * Wraps a list of PartidaSaldo entries with an integer response code and description text.
 */
using System.Collections.Generic;

namespace PSIGContracts
{
    public class ResponsePartidaSaldoArray
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public List<PartidaSaldo> ResponseValue { get; set; }
    }
}
