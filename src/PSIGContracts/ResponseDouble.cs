/*
 * Wraps a double result with an integer response code and description text.
 */
namespace PSIGContracts
{
    public class ResponseDouble
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public double ResponseValue { get; set; }
    }
}
