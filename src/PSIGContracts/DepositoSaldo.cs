/*
 * Holds one depot's saldo and latest movement date, the shape StockFisico's depot queries fill.
 */
using System;

namespace PSIGContracts
{
    public class DepositoSaldo
    {
        public string Deposito { get; set; }
        public DateTime FechaUltMov { get; set; }
        public double Saldo { get; set; }
    }
}
