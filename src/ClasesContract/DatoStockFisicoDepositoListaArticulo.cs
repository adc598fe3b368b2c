/*
 * A physical stock request covering a list of articles across several depósitos, for one estado
 * and one date.
 */
using System;
using System.Collections.Generic;

namespace ClasesContract
{
    public class DatoStockFisicoDepositoListaArticulo
    {
        public string Estado { get; set; }
        public CollectionDepositos Depositos { get; set; }
        public DateTime Fecha { get; set; }
        public List<ItemArticulo> Articulos { get; set; }
    }
}
