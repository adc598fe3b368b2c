/*
 * Wraps a string result; the tests show code 0 on success and -1 with a message otherwise.
 */
namespace PSIGContracts
{
    public class ResponseDatoEntidad
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public string ResponseValue { get; set; }
    }
}
