/*
 * Holds a transaction's integer number, date, document type and string Numero; TransaccionContract
 * extends it.
 */
using System;

namespace PSIGContracts
{
    public class PKTransaccionContract
    {
        public int Transaccion { get; set; }
        public DateTime Fecha { get; set; }
        public string TipoDoc { get; set; }
        public string Numero { get; set; }
    }
}
