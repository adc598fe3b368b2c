/*
 * One boolean flag for each of the four fields of DatoCodigo.
 */
namespace ClasesContract
{
    public class DatoCodigoProyeccion
    {
        public bool Codigo { get; set; }
        public bool Nombre { get; set; }
        public bool CuentaAuxiliar { get; set; }
        public bool GrupoEconomico { get; set; }
    }
}
