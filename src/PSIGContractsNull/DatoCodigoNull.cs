/*
 * Holds a Codigo with three more string fields about it, all plain settable properties.
 */
namespace PSIGContractsNull
{
    public class DatoCodigoNull
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string CuentaAuxiliar { get; set; }
        public string GrupoEconomico { get; set; }
    }
}
