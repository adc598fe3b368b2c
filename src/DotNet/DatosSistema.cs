/*
 * Checks logins against the system database, records their sessions, lists the companies a login
 * may use and keeps the system company. A login is either an application user (LogIn true), looked
 * up in usuarios, or a database login, tested by opening a connection with the caller's own
 * credentials. Rechazo holds both checks and returns a refusal text or null. Validar turns a
 * refusal into an exception before GetEmpresas and LogOut touch data, while ValidarUsuario returns
 * it as an error code. Every SQL statement goes through Comando, which opens a new ODBC connection
 * for the call and binds values by position; ConsultarSistema and Ejecutar dispose it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using PSIGContracts;
using ConnectionUtils;
using DALDataObject;

namespace DotNet
{
    /// <summary>
    /// The system database (appSetting Conection): application users, their companies and
    /// permissions, sessions and the system company.
    /// </summary>
    public class DatosSistema
    {
        /// <summary>
        /// Database kind fixed at construction. Only EmpresaSistema and SetEmpresaSistema use it;
        /// the other methods take their own pTipoBD on each call.
        /// </summary>
        private readonly TipoBD mTipoBD;

        public DatosSistema(TipoBD pTipoBD)
        {
            mTipoBD = pTipoBD;
        }
        public List<string> GetEmpresas(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string pConnectionStringSistema, object pContextSistema)
        {
            DataTable lEmpresas;
            // An application user is validated first, which throws on a refused login, and sees
            // only the companies linked to it in usuariosempresas. Any other caller gets every
            // company in empresas. Both lists are ordered by empresa.
            if (pDatosLlamada.LogIn)
            {
                Validar(pDatosLlamada, pTipoBD);
                lEmpresas = Consultar(pTipoBD, "SELECT empresa FROM usuariosempresas WHERE usuario = ? ORDER BY empresa", pDatosLlamada.Usuario);
            }
            else
            {
                lEmpresas = Consultar(pTipoBD, "SELECT empresa FROM empresas ORDER BY empresa");
            }
            return lEmpresas.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToList();
        }
        public string EmpresaSistema(bool pEsLocal)
        {
            DataTable lEmpresa = Consultar(mTipoBD, "SELECT empresa FROM empresasistema");
            // An empty empresasistema table is an error rather than a null result.
            if (lEmpresa.Rows.Count == 0)
            {
                throw new Exception("No está definida la empresa del sistema");
            }
            return (string)lEmpresa.Rows[0][0];
        }
        public void SetEmpresaSistema(string pEmpresa, bool pEsLocal)
        {
            // Update-then-insert: the UPDATE rewrites every existing row and returns how many it
            // changed. Only when that count is 0, meaning an empty table, is a first row inserted,
            // so repeated calls keep a single row once one exists.
            if (Ejecutar(mTipoBD, "UPDATE empresasistema SET empresa = ?", pEmpresa) == 0)
            {
                Ejecutar(mTipoBD, "INSERT INTO empresasistema (empresa) VALUES (?)", pEmpresa);
            }
        }
        public void BorrarBuffer(string pOrigen, bool pEsLocal)
        {
            ConnectionManager.Instance(ConfigurationManager.AppSettings["Conection"], pEsLocal).CloseConnections(pOrigen);
        }
        public Retorno ValidarUsuario(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string pConnectionStringSistema, object pContextSistema, string pDescripcion)
        {
            Retorno lRetorno = new Retorno();
            // Rechazo returns null for a valid login. Any text is the refusal reason, which is
            // returned with CodigoError 1 and no session is recorded.
            lRetorno.Descripcion = Rechazo(pDatosLlamada, pTipoBD);
            if (lRetorno.Descripcion != null)
            {
                lRetorno.CodigoError = 1;
                return lRetorno;
            }
            // Opens a session row that takes the database's current time as its start and has no
            // end. LogOut later closes it by filling fin.
            Ejecutar(pTipoBD, "INSERT INTO sesiones (usuario, descripcion, inicio) VALUES (?, ?, CURRENT_TIMESTAMP)", pDatosLlamada.Usuario, pDescripcion);
            return lRetorno;
        }
        public bool ValidarPermisoAccionSistema(DatosLlamada pDatosLlamada, string pControlador, string pAccion, TipoBD pTipoBD, string pConnectionStringSistema, object pNotificacion, string pTerminal, object pContextSistema)
        {
            if (!pDatosLlamada.LogIn)
            {
                // A database login holds no application permissions: what it may read is up to the database's own grants.
                return true;
            }
            // This query passes pConnectionStringSistema through, so for BDSeven it reads that
            // environment's permisos. The join on u.activo makes a permission count only while its
            // user is active, so deactivating a user withdraws every permission without deleting
            // any.
            return ConsultarSistema(pTipoBD, pConnectionStringSistema, "SELECT p.usuario FROM permisos p JOIN usuarios u ON u.usuario = p.usuario WHERE p.usuario = ? AND p.entidad = ? AND p.accion = ? AND u.activo",
                pDatosLlamada.Usuario, pControlador, pAccion).Rows.Count > 0;
        }
        public bool LogOut(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string pDescripcion)
        {
            // Validar throws on a refused login before anything is written. The UPDATE closes
            // every session of the user that is still open, so the result is true when at least
            // one was open and false when none were.
            Validar(pDatosLlamada, pTipoBD);
            return Ejecutar(pTipoBD, "UPDATE sesiones SET fin = CURRENT_TIMESTAMP, descripcionfin = ? WHERE usuario = ? AND fin IS NULL", pDescripcion, pDatosLlamada.Usuario) > 0;
        }
        public bool UsuarioEmpresaValida(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string pConnectionStringSistema, object pContextSistema, string pDescripcion)
        {
            if (!pDatosLlamada.LogIn)
            {
                // A database login is tested against a DSN named by Origen rather than against the
                // Conection setting. For example, Origen X gives the connection string "DSN=X"
                // plus the caller's UID and PWD.
                return RechazoBaseDeDatos("DSN=" + pDatosLlamada.Origen, pDatosLlamada) == null;
            }
            // An application user must both pass Rechazo and be linked to Origen in
            // usuariosempresas.
            return Rechazo(pDatosLlamada, pTipoBD) == null
                && Consultar(pTipoBD, "SELECT empresa FROM usuariosempresas WHERE usuario = ? AND empresa = ?", pDatosLlamada.Usuario, pDatosLlamada.Origen).Rows.Count > 0;
        }

        /// <summary>
        /// Why the caller's login is refused, or null when it is valid: an application user must
        /// exist with that password and be active; a database login must open the system database.
        /// pConnectionStringSistema: the system database of a BDSeven environment.
        /// </summary>
        internal static string Rechazo(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string pConnectionStringSistema = "")
        {
            if (!pDatosLlamada.LogIn)
            {
                // For a database login, pTipoBD and pConnectionStringSistema play no part; the
                // only test is whether the caller's credentials open the Conection database.
                return RechazoBaseDeDatos(ConfigurationManager.AppSettings["Conection"], pDatosLlamada);
            }
            // activo is cast to int in the SQL and read with Convert.ToInt32, so 0 means inactive
            // and any other value means active.
            DataTable lUsuario = ConsultarSistema(pTipoBD, pConnectionStringSistema, "SELECT contrasena, activo::int FROM usuarios WHERE usuario = ?", pDatosLlamada.Usuario);
            // A missing user and a wrong password give the same message. The active check comes
            // only after this one, so an inactive user with a wrong password also gets this
            // message.
            if (lUsuario.Rows.Count == 0 || (string)lUsuario.Rows[0][0] != pDatosLlamada.Password)
            {
                return "Usuario o contraseña incorrectos";
            }
            if (Convert.ToInt32(lUsuario.Rows[0][1]) == 0)
            {
                return "El usuario: " + pDatosLlamada.Usuario + " no está activo";
            }
            return null;
        }
        private static string RechazoBaseDeDatos(string pConnectionString, DatosLlamada pDatosLlamada)
        {
            // Starts from the given connection string and overrides UID and PWD with the caller's
            // credentials, keeping every other key.
            OdbcConnectionStringBuilder lCadena = new OdbcConnectionStringBuilder(pConnectionString);
            lCadena["UID"] = pDatosLlamada.Usuario;
            lCadena["PWD"] = pDatosLlamada.Password;
            try
            {
                using (OdbcConnection lConexion = new OdbcConnection(lCadena.ConnectionString))
                {
                    // Opening the connection is the whole test; the using block closes it at once.
                    lConexion.Open();
                }
                return null;
            }
            catch (OdbcException ex)
            {
                // Only ODBC failures become a refusal reason, carrying the driver's message. Other
                // exceptions propagate, for example a malformed connection string rejected by the
                // builder, which runs before the try block.
                return ex.Message;
            }
        }
        /// <summary>
        /// Turns a refusal from Rechazo into an exception that carries its message, so the caller
        /// stops before any data is read or written.
        /// </summary>
        private static void Validar(DatosLlamada pDatosLlamada, TipoBD pTipoBD)
        {
            string lRechazo = Rechazo(pDatosLlamada, pTipoBD);
            if (lRechazo != null)
            {
                throw new Exception(lRechazo);
            }
        }
        internal static DataTable Consultar(TipoBD pTipoBD, string pSql, params object[] pValores)
        {
            // Queries with an empty system connection string; Comando decides which connection
            // that gives.
            return ConsultarSistema(pTipoBD, "", pSql, pValores);
        }
        private static DataTable ConsultarSistema(TipoBD pTipoBD, string pConnectionStringSistema, string pSql, params object[] pValores)
        {
            DataTable lTabla = new DataTable();
            // Comando returns the command with its connection already open. The two using blocks
            // dispose the connection and then the command, even when Fill throws.
            using (OdbcCommand lComando = Comando(pTipoBD, pConnectionStringSistema, pSql, pValores))
            using (lComando.Connection)
            {
                new OdbcDataAdapter(lComando).Fill(lTabla);
            }
            return lTabla;
        }
        private static int Ejecutar(TipoBD pTipoBD, string pSql, params object[] pValores)
        {
            using (OdbcCommand lComando = Comando(pTipoBD, "", pSql, pValores))
            using (lComando.Connection)
            {
                // Returns the affected-row count, which SetEmpresaSistema and LogOut branch on.
                return lComando.ExecuteNonQuery();
            }
        }
        private static OdbcCommand Comando(TipoBD pTipoBD, string pConnectionStringSistema, string pSql, object[] pValores)
        {
            // BDSeven: the in-process environment's own system database (AmbienteDeEjecucion.ConnectionStringSistema).
            OdbcCommand lComando = new OdbcCommand(pSql, new OdbcConnection(pTipoBD == TipoBD.BDSeven ? pConnectionStringSistema : ConfigurationManager.AppSettings["Conection"]));
            // ODBC binds ? markers by position, not by name, so the values must come in the SQL's
            // marker order. A null value is sent as DBNull.Value.
            foreach (object lValor in pValores)
            {
                lComando.Parameters.AddWithValue("", lValor ?? DBNull.Value);
            }
            // The connection is opened here, and disposing it falls to the caller;
            // ConsultarSistema and Ejecutar do so.
            lComando.Connection.Open();
            return lComando;
        }
    }
}
