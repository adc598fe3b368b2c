namespace PSIGContracts
{
    /// <summary>
    /// Who calls and for which company: the login (a database login when LogIn is false, an
    /// application user when it is true) and the company (Origen, the ODBC data source).
    /// </summary>
    public class DatosLlamada
    {
        public DatosLlamada(bool pLogIn, string pOrigen)
            : this(null, null, pLogIn, pOrigen, false, false)
        {
        }
        public DatosLlamada(bool pLogIn, string pOrigen, bool pEsLocal)
            : this(null, null, pLogIn, pOrigen, pEsLocal, false)
        {
        }
        public DatosLlamada(string pUsuario, string pPassword, bool pLogIn, string pOrigen, bool pEsLocal, bool pLocalMachine)
        {
            Usuario = pUsuario;
            Password = pPassword;
            LogIn = pLogIn;
            Origen = pOrigen;
            EsLocal = pEsLocal;
        }
        public DatosLlamada(string pUsuario, bool pLogIn, string pOrigen, bool pEsLocal, bool pLocalMachine)
            : this(pUsuario, null, pLogIn, pOrigen, pEsLocal, pLocalMachine)
        {
        }
        public DatosLlamada(string pUsuario, string pPassword, bool pLogIn, string pOrigen, bool pEsLocal, int pIdUsuario, int pIdEmpresa, bool pLocalMachine)
            : this(pUsuario, pPassword, pLogIn, pOrigen, pEsLocal, pLocalMachine)
        {
        }
        public string Usuario { get; set; }
        public string Password { get; set; }
        public bool LogIn { get; set; }
        public string Origen { get; set; }
        public bool EsLocal { get; set; }
    }
}
