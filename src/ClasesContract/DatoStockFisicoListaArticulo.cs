/*
 * A physical stock request covering a list of articles in one depósito, for one estado and one
 * date.
 */
using System;
using System.Collections.Generic;

namespace ClasesContract
{
    public class DatoStockFisicoListaArticulo
    {
        public string Estado { get; set; }
        public string Deposito { get; set; }
        public DateTime Fecha { get; set; }
        public List<ItemArticulo> Articulos { get; set; }
    }
}
