/*
 * A request for a code and an article or familia, with an optional validity date.
 */
using System;

namespace ClasesContract
{
    public class DatoEscalDtRequest
    {
        public string Codigo { get; set; }
        public string ArticuloFamilia { get; set; }
        public string EsArticuloOFamilia { get; set; }
        public DateTime? FechaVigencia { get; set; }
    }
}
