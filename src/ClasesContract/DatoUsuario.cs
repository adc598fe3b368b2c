/*
 * A user name and the password that goes with it.
 */
namespace ClasesContract
{
    public class DatoUsuario
    {
        public string Usuario { get; set; }
        public string Password { get; set; }
    }
}
