/*
 * A transaction identified by its date, document type and number.
 */
using System;

namespace ClasesContract
{
    public class Transaccion
    {
        public DateTime Fecha { get; set; }
        public string TipoDoc { get; set; }
        public string Numero { get; set; }
    }
}
