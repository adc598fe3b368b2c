/*
 * A string range; GetHoras drops a bound that is null or empty.
 */
namespace ClasesContract
{
    public class RangoString
    {
        public string Desde { get; set; }
        public string Hasta { get; set; }
    }
}
