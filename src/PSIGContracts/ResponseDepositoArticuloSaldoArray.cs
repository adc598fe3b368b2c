/*
 * Wraps a list of DepositoArticuloSaldo values with an integer response code and description text.
 */
using System.Collections.Generic;

namespace PSIGContracts
{
    public class ResponseDepositoArticuloSaldoArray
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public List<DepositoArticuloSaldo> ResponseValue { get; set; }
    }
}
