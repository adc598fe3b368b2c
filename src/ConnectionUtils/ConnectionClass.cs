/*
 * One open ODBC connection along with the company, connection string, database kind and id that
 * ConnectionManager recorded for it.
 */
using System.Data.Odbc;

namespace ConnectionUtils
{
    public class ConnectionClass
    {
        public int IdConexion { get; set; }
        public string Empresa { get; set; }
        public string ConnectionString { get; set; }
        public OdbcConnection OdbcConn { get; set; }
        public TipoBD TipoBaseDatos { get; set; }
    }
}
