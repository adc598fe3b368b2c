/*
 * An error code with its description.
 */
namespace DALDataObject
{
    public class Retorno
    {
        public int CodigoError { get; set; }
        public string Descripcion { get; set; }
    }
}
