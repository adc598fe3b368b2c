/*
 * One customer's boletas, as Boletas.GetHoras groups them in date and number order, and the fields
 * of each single boleta.
 */
using System;
using System.Collections.Generic;

namespace ClasesContract
{
    public class BoletasCliente
    {
        public string Cliente { get; set; }
        public List<Boleta> Boletas { get; set; }
    }
    public class Boleta
    {
        public int Numero { get; set; }
        public string Tecnico { get; set; }
        public DateTime Fecha { get; set; }
        public int Minutos { get; set; }
        public bool Pendiente { get; set; }
        public string Facturacion { get; set; }
        public string Contrato { get; set; }
    }
}
