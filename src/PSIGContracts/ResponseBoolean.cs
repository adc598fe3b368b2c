/*
 * Wraps a bool result with an integer response code and description text.
 */
namespace PSIGContracts
{
    public class ResponseBoolean
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public bool ResponseValue { get; set; }
    }
}
