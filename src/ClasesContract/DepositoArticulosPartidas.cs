/*
 * A depósito with its articles and their partidas.
 */
using System.Collections.Generic;

namespace ClasesContract
{
    public class DepositoArticulosPartidas
    {
        public string Deposito { get; set; }
        public List<ArticuloPartida> ArticulosPartidas { get; set; }
    }
}
