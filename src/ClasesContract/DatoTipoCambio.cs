namespace ClasesContract
{
    public class DatoTipoCambio
    {
        public double TipoCambio { get; set; }
        public double Comprador { get; set; }
        public double Vendedor { get; set; }
    }
}
