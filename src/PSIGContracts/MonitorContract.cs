/*
 * Plain data holder: a Codigo and Nombre with a list of Fila values.
 */
using System.Collections.Generic;

namespace PSIGContracts
{
    public class MonitorContract
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public List<Fila> Filas { get; set; }
    }
}
