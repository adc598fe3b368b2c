using System.Collections.Generic;

namespace PSIGContracts
{
    public class MonitorContract
    {
        public List<Fila> Filas { get; set; }
    }
}
