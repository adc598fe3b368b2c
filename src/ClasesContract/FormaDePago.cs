/*
 * A payment method code and its name.
 */
namespace ClasesContract
{
    public class FormaDePago
    {
        public string FormaPago { get; set; }
        public string Nombre { get; set; }
    }
}
