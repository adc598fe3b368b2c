/*
 * Wraps a list of DepositoSaldo values with an integer response code and description text.
 */
using System.Collections.Generic;

namespace PSIGContracts
{
    public class ResponseDepositoSaldoArray
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public List<DepositoSaldo> ResponseValue { get; set; }
    }
}
