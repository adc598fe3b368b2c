/*
 * Wraps a string result with an integer response code and description text.
 */
namespace PSIGContracts
{
    public class ResponseString
    {
        public int ResponseCode { get; set; }
        public string ResponseDesc { get; set; }
        public string ResponseValue { get; set; }
    }
}
