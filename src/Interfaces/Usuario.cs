/*
 * Carries a user's login name, password and integer id, with no logic.
 */
namespace Interfaces
{
    public class Usuario
    {
        public string UsuarioPsig { get; set; }
        public string Password { get; set; }
        public int IdUsuario { get; set; }
    }
}
