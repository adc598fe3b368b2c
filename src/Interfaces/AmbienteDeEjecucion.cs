using PSIGContracts;
using ConnectionUtils;

namespace Interfaces
{
    /// <summary>
    /// The in-process caller's environment: its user (UsuarioPsig, an application user of the system
    /// database), its company and ConnectionStringSistema, the ODBC connection string of the
    /// database the short overloads of PSIGOperaciones check the user in and read from.
    /// </summary>
    public class AmbienteDeEjecucion
    {
        public AmbienteDeEjecucion()
        {
        }
        public AmbienteDeEjecucion(DatosLlamada pDatosLlamada, ConnectionClass pConnection)
        {
            DatosLlamada = pDatosLlamada;
            Connection = pConnection;
        }
        public ConnectionClass Connection { get; set; }
        public DatosLlamada DatosLlamada { get; set; }
        public Usuario Usuario { get; set; }
        public Empresa Empresa { get; set; }
        public string ConnectionStringSistema { get; set; }
        public object ContextEmpresa { get; set; }
        public object ContextSistema { get; set; }
        public object Notificacion { get; set; }
        public string Terminal { get; set; }
        public object IdSesion { get; set; }
    }
}
