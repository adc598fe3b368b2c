/*
 * A number range with nullable bounds; GetHoras uses it to bound boleta numbers.
 */
namespace ClasesContract
{
    public class RangoDouble
    {
        public double? Desde { get; set; }
        public double? Hasta { get; set; }
    }
}
