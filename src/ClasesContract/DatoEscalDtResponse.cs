using System;

namespace ClasesContract
{
    public class DatoEscalDtResponse
    {
        public string Codigo { get; set; }
        public string ArticuloFamilia { get; set; }
        public DateTime FechaVigenciaDesde { get; set; }
    }
}
