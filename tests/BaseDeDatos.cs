using System;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// Makes a fresh database psig_test (data source psig_test, see .ci/run) from db/schema.sql once
    /// per run; each test class loads its own rows with Cargar.
    /// </summary>
    public class BaseDeDatos
    {
        public const string Origen = "psig_test";

        public BaseDeDatos()
        {
            Psql("postgres", "-c", "DROP DATABASE IF EXISTS " + Origen + " WITH (FORCE)");
            Psql("postgres", "-c", "CREATE DATABASE " + Origen);
            string lCarpeta = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(lCarpeta, "db", "schema.sql")))
            {
                lCarpeta = Path.GetDirectoryName(lCarpeta);
            }
            Psql(Origen, "-f", Path.Combine(lCarpeta, "db", "schema.sql"));
        }

        /// <summary>Empties every table and runs pSql (the rows of one test class).</summary>
        public static void Cargar(string pSql)
        {
            Psql(Origen, "-c", "DO $$DECLARE t text; BEGIN FOR t IN SELECT tablename FROM pg_tables WHERE schemaname = 'public' LOOP "
                + "EXECUTE 'TRUNCATE TABLE ' || quote_ident(t) || ' CASCADE'; END LOOP; END$$; " + pSql);
        }

        /// <summary>
        /// The backends open on the test database, read once the count holds still: the backend of a
        /// closed connection leaves pg_stat_activity a moment after the close.
        /// </summary>
        public static object Conexiones(OdbcConnection pConexion)
        {
            OdbcCommand lCuenta = new OdbcCommand("SELECT count(*) FROM pg_stat_activity WHERE datname = ?", pConexion);
            lCuenta.Parameters.AddWithValue("datname", Origen);
            object lAntes = lCuenta.ExecuteScalar();
            for (int i = 0; i < 50; i++)
            {
                Thread.Sleep(100);
                object lAhora = lCuenta.ExecuteScalar();
                if (Equals(lAhora, lAntes))
                {
                    break;
                }
                lAntes = lAhora;
            }
            return lAntes;
        }

        private static void Psql(string pBase, string pOpcion, string pTexto)
        {
            ProcessStartInfo lInicio = new ProcessStartInfo("psql", "-q -v ON_ERROR_STOP=1 -h localhost -U psig -d " + pBase + " " + pOpcion + " \"" + pTexto.Replace("\"", "\\\"") + "\"");
            lInicio.EnvironmentVariables["PGPASSWORD"] = "psig";
            lInicio.UseShellExecute = false;
            lInicio.RedirectStandardError = true;
            using (Process lProceso = Process.Start(lInicio))
            {
                string lError = lProceso.StandardError.ReadToEnd();
                lProceso.WaitForExit();
                if (lProceso.ExitCode != 0)
                {
                    throw new Exception(lError);
                }
            }
        }
    }

    [CollectionDefinition("BD")]
    public class ColeccionBD : ICollectionFixture<BaseDeDatos>
    {
    }
}
