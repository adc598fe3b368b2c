/*
 * One scale of a code for an article or familia: the quantity and discount, valid from a required
 * date to an optional end.
 */
using System;

namespace ClasesContract
{
    public class DatoEscalDtResponse
    {
        public string Codigo { get; set; }
        public string EsArticuloOFamilia { get; set; }
        public string ArticuloFamilia { get; set; }
        public DateTime FechaVigenciaDesde { get; set; }
        public DateTime? FechaVigenciaHasta { get; set; }
        public double Cantidad { get; set; }
        public double Descuento { get; set; }
    }
}
