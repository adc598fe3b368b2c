/*
 * A depósito with its description and an expiry date, along with its articles and their partidas.
 */
using System;
using System.Collections.Generic;

namespace ClasesContract
{
    public class DepositoArticuloPartida
    {
        public string Deposito { get; set; }
        public string Descripcion { get; set; }
        public DateTime Vencimiento { get; set; }
        public List<ArticuloPartida> ArticulosPartidas { get; set; }
    }
}
