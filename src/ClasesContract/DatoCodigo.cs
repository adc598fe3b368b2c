/*
 * A code with its name, its auxiliary account and its economic group.
 */
namespace ClasesContract
{
    public class DatoCodigo
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string CuentaAuxiliar { get; set; }
        public string GrupoEconomico { get; set; }
    }
}
