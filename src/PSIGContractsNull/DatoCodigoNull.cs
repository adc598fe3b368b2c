namespace PSIGContractsNull
{
    public class DatoCodigoNull
    {
        public string Codigo { get; set; }
    }
}
