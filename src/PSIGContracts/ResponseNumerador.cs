/*
 * Holds a list of LocalNumero pairs, with no response code or description.
 */
using System.Collections.Generic;

namespace PSIGContracts
{
    public class ResponseNumerador
    {
        public List<LocalNumero> Locales { get; set; }
    }
}
