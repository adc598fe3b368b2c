/*
 * One boolean flag for each field of DatoArticuloPrecioActualAnterior, covering the current price
 * and the previous one.
 */
namespace ClasesContract
{
    public class DatoArticuloPrecioActualAntProyeccion
    {
        public bool Articulo { get; set; }
        public bool Fecha { get; set; }
        public bool Lista { get; set; }
        public bool Moneda { get; set; }
        public bool Precio { get; set; }
        public bool FechaAnterior { get; set; }
        public bool PrecioAnterior { get; set; }
    }
}
