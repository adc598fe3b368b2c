/*
 * Pools ODBC connections process-wide behind one shared instance. A connection is opened from a
 * string built out of the company and login, then registered in mAbiertas. After release it waits
 * in mLibres under that exact string until a later call with the same string takes it back. The
 * close methods and DisposeConnection take a connection out of both collections before disposing
 * it, so a closed connection is never handed out again. Every read or write of the two collections
 * happens under the lock on mAbiertas.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;

namespace ConnectionUtils
{
    /// <summary>
    /// Opens one ODBC connection per company (DSN=Origen, with UID/PWD when the call carries a
    /// database login) and keeps the released ones open, so the next call for the same company and
    /// login reuses them.
    /// </summary>
    public class ConnectionManager
    {
        /// <summary>
        /// The single instance that both Instance overloads return; it and its pools last as long
        /// as the process.
        /// </summary>
        private static readonly ConnectionManager gInstancia = new ConnectionManager();
        /// <summary>
        /// The last id handed out, incremented under the lock, so the first connection gets id 1
        /// and ids never repeat within a process.
        /// </summary>
        private static int gUltimoId;
        /// <summary>
        /// Idle connections keyed by the full connection string. The same company opened with two
        /// different logins therefore lands in two separate lists, and neither is handed the
        /// other's connection.
        /// </summary>
        private readonly Dictionary<string, List<ConnectionClass>> mLibres = new Dictionary<string, List<ConnectionClass>>();
        /// <summary>
        /// Every registered connection, whether idle or handed out. It is also the lock object that
        /// guards both collections.
        /// </summary>
        private readonly List<ConnectionClass> mAbiertas = new List<ConnectionClass>();

        /// <summary>
        /// Both overloads ignore their arguments and return gInstancia.
        /// </summary>
        public static ConnectionManager Instance(string pConnectionString)
        {
            return gInstancia;
        }
        public static ConnectionManager Instance(string pConnectionString, bool pEsLocal)
        {
            return gInstancia;
        }
        public ConnectionClass GetConnectionFromConnectionManager(string pEmpresa)
        {
            return GetConnectionFromConnectionManager(pEmpresa, false);
        }
        public ConnectionClass GetConnectionFromConnectionManager(string pEmpresa, bool pEsLocal)
        {
            // Passes no login, the BDPsig kind and no retry, so the string built is just
            // DSN=company; with no UID or PWD.
            return GetConnectionFromConnectionManager(pEmpresa, null, null, null, TipoBD.BDPsig, "", null, pEsLocal, false);
        }
        public ConnectionClass GetConnectionFromConnectionManager(string pEmpresa, string pUsuario, string pPassword, object pContextEmpresa, TipoBD pTipoBD,
            string pConnectionStringSistema, object pContextSistema, bool pEsLocal, bool pReintento)
        {
            string lConnectionString;
            if (pTipoBD == TipoBD.BDSeven)
            {
                // The in-process environment names its database by a whole connection string (its
                // ConnectionStringSistema), login included; pUsuario is its application user.
                lConnectionString = pEmpresa;
            }
            else
            {
                // For company X and login u with password p this gives DSN=X;UID=u;PWD=p;. When
                // the user is null or empty, only DSN=X; is used and the password is ignored.
                lConnectionString = "DSN=" + pEmpresa + ";";
                if (!string.IsNullOrEmpty(pUsuario))
                {
                    lConnectionString += "UID=" + pUsuario + ";PWD=" + pPassword + ";";
                }
            }
            lock (mAbiertas)
            {
                List<ConnectionClass> lLibres;
                // Reuse takes the most recently released connection, last in first out, and
                // removes it from the idle list so no other caller gets it.
                if (mLibres.TryGetValue(lConnectionString, out lLibres) && lLibres.Count > 0)
                {
                    ConnectionClass lLibre = lLibres[lLibres.Count - 1];
                    lLibres.RemoveAt(lLibres.Count - 1);
                    return lLibre;
                }
            }
            // The open runs outside the lock so a slow open does not hold up other callers. Two
            // callers that both find the pool empty at the same time each open a new connection.
            // If Open throws, nothing has been registered yet.
            OdbcConnection lOdbcConnection = new OdbcConnection(lConnectionString);
            lOdbcConnection.Open();
            ConnectionClass lConnection = new ConnectionClass();
            lConnection.OdbcConn = lOdbcConnection;
            lConnection.TipoBaseDatos = pTipoBD;
            lConnection.Empresa = pEmpresa;
            lConnection.ConnectionString = lConnectionString;
            lock (mAbiertas)
            {
                // The id is assigned and the connection registered in the same lock, so no two
                // connections share an id.
                lConnection.IdConexion = ++gUltimoId;
                mAbiertas.Add(lConnection);
            }
            return lConnection;
        }
        public void ReleaseConnectionFromConnectionManager(ConnectionClass pConnection, string pEmpresa)
        {
            lock (mAbiertas)
            {
                // A connection that is not registered, for example one already closed through a
                // close method, is ignored instead of being pooled again.
                if (!mAbiertas.Contains(pConnection))
                {
                    return;
                }
                List<ConnectionClass> lLibres;
                if (!mLibres.TryGetValue(pConnection.ConnectionString, out lLibres))
                {
                    lLibres = new List<ConnectionClass>();
                    mLibres.Add(pConnection.ConnectionString, lLibres);
                }
                // Releasing the same connection twice leaves a single idle entry, so it cannot
                // later be handed to two callers.
                if (!lLibres.Contains(pConnection))
                {
                    lLibres.Add(pConnection);
                }
            }
        }
        public void DisposeConnection(OdbcConnection pConnection)
        {
            lock (mAbiertas)
            {
                // Forgets every registered wrapper around this OdbcConnection. The disposal after
                // the lock also runs when no wrapper matched.
                foreach (ConnectionClass lConnection in mAbiertas.Where(c => c.OdbcConn == pConnection).ToList())
                {
                    Olvidar(lConnection);
                }
            }
            pConnection.Dispose();
        }
        public void CloseAllConnections()
        {
            lock (mAbiertas)
            {
                foreach (ConnectionClass lConnection in mAbiertas.ToList())
                {
                    Olvidar(lConnection);
                    lConnection.OdbcConn.Dispose();
                }
            }
        }
        public void CloseConnection(int pIdConexion, ConnectionClass pConn, string pEmpresa)
        {
            lock (mAbiertas)
            {
                // Matches a connection either by reference or by the id and company pair together;
                // an id alone never matches.
                foreach (ConnectionClass lConnection in mAbiertas.Where(c => c == pConn || (c.IdConexion == pIdConexion && c.Empresa == pEmpresa)).ToList())
                {
                    Olvidar(lConnection);
                    lConnection.OdbcConn.Dispose();
                }
            }
        }
        public void CloseConnections(string pEmpresa)
        {
            lock (mAbiertas)
            {
                // Only idle connections are closed; those handed out and not yet released stay
                // open and registered. Empresa holds whatever was passed when the connection was
                // opened, which for BDSeven is the whole connection string.
                foreach (ConnectionClass lConnection in mLibres.Values.SelectMany(l => l).Where(c => c.Empresa == pEmpresa).ToList())
                {
                    Olvidar(lConnection);
                    lConnection.OdbcConn.Dispose();
                }
            }
        }
        /// <summary>
        /// Removes a connection from the registered list and from its idle list. Every caller
        /// already holds the lock on mAbiertas.
        /// </summary>
        private void Olvidar(ConnectionClass pConnection)
        {
            mAbiertas.Remove(pConnection);
            List<ConnectionClass> lLibres;
            if (mLibres.TryGetValue(pConnection.ConnectionString, out lLibres))
            {
                lLibres.Remove(pConnection);
            }
        }
    }
}
