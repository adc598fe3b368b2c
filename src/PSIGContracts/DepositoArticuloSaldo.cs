/*
 * Holds one article's saldo in one depot, with that pair's latest movement date.
 */
using System;

namespace PSIGContracts
{
    public class DepositoArticuloSaldo
    {
        public string Articulo { get; set; }
        public string Deposito { get; set; }
        public DateTime FechaUltMov { get; set; }
        public double Saldo { get; set; }
    }
}
