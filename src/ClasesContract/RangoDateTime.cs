/*
 * A date range with nullable bounds; GetHoras drops any bound left null.
 */
using System;

namespace ClasesContract
{
    public class RangoDateTime
    {
        public DateTime? Desde { get; set; }
        public DateTime? Hasta { get; set; }
    }
}
