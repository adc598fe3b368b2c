/*
 * Wraps a DateTime result with an integer response code and description text.
 */
using System;

namespace PSIGContracts
{
    public class ResponseDateTime
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public DateTime ResponseValue { get; set; }
    }
}
