/*
 * One row holds a date, a document type, a number as text and its transaction.
 */
using System;
using ClasesContract;

namespace PSIGContracts
{
    public class Fila
    {
        public DateTime Fecha { get; set; }
        public string TipoDoc { get; set; }
        public string Numero { get; set; }
        public TransaccionContract Transaccion { get; set; }
    }
}
