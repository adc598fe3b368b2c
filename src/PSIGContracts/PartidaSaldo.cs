/*
 * Plain data holder for one partida: its description, its balance as a double and its due date.
 */
using System;

namespace PSIGContracts
{
    public class PartidaSaldo
    {
        public string Descripcion { get; set; }
        public string Partida { get; set; }
        public double Saldo { get; set; }
        public DateTime Vencimiento { get; set; }
    }
}
