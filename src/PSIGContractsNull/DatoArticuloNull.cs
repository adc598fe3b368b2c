namespace PSIGContractsNull
{
    public class DatoArticuloNull
    {
        public string Articulo { get; set; }
        public string Familia { get; set; }
    }
}
