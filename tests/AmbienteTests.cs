/*
 * Runs PSIGOperaciones in process against the psig_test database, built either with an
 * AmbienteDeEjecucion or without one. xUnit creates a new instance for every test, so the
 * constructor reloads the rows each time, and the helper Operaciones then builds the environment
 * for one user. One test checks balance results and the permission error. One checks that
 * GetBaseExpandida leaves no extra server backends open after repeated calls. The last checks that
 * every short form refuses to run without an environment.
 */
using System;
using System.Data.Odbc;
using System.Linq;
using Interfaces;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    /// <summary>
    /// In-process use: PSIGOperaciones built with an AmbienteDeEjecucion whose system database is
    /// psig_test. Rubro 1101 (sign -1), contabilidad F: C1 debit 200 on February 5 and credit 80 on
    /// February 25; C2 debit 40 on February 10. View V1 gives role A code C1 and role B code C2.
    /// </summary>
    [Collection("BD")]
    public class AmbienteTests
    {
        /// <summary>
        /// Cargar truncates every public table before running these inserts, so each test starts
        /// from exactly these rows and nothing left by another test class.
        /// </summary>
        public AmbienteTests()
        {
            // Only the first user gets permission rows (SaldoContable and DatoBase); the second
            // has none, which drives the refusal checked in the first test.
            BaseDeDatos.Cargar("INSERT INTO rubros VALUES ('1101', 'Deudores', -1);"
                + "INSERT INTO codigos VALUES ('C1', 'Cliente uno'), ('C2', 'Cliente dos');"
                + "INSERT INTO vistasroles VALUES ('V1', 'A', 'C1'), ('V1', 'B', 'C2');"
                + "INSERT INTO movimientoscontables (asiento, fecha, rubro, codigo, contabilidad, debito, credito, concepto) VALUES "
                + "(1, '2024-02-05', '1101', 'C1', 'F', 200, 0, 'Venta'), (2, '2024-02-25', '1101', 'C1', 'F', 0, 80, 'Cobro'),"
                + "(3, '2024-02-10', '1101', 'C2', 'F', 40, 0, 'Venta');"
                + "INSERT INTO usuarios VALUES ('ana', 'clave', true, 'psig', 'psig'), ('carla', 'clave', true, 'psig', 'psig');"
                + "INSERT INTO permisos VALUES ('ana', 'SaldoContable', 'Visualizacion'), ('ana', 'DatoBase', 'Visualizacion');");
        }

        /// <summary>
        /// The user name and password must match a usuarios row above; IdUsuario and IdEmpresa are
        /// fixed at 1, and the system connection goes through the psig_test data source.
        /// </summary>
        private static PSIGOperaciones Operaciones(string pUsuario)
        {
            AmbienteDeEjecucion lAmbiente = new AmbienteDeEjecucion();
            lAmbiente.Usuario = new Usuario { UsuarioPsig = pUsuario, Password = "clave", IdUsuario = 1 };
            lAmbiente.Empresa = new Empresa { IdEmpresa = 1 };
            lAmbiente.ConnectionStringSistema = "DSN=" + BaseDeDatos.Origen;
            return new PSIGOperaciones(lAmbiente);
        }

        [Fact]
        public void SaldoFinalPorCodigoYPorVistaConElAmbiente()
        {
            PSIGOperaciones lOperaciones = Operaciones("ana");
            // With the first flag true the result is 200, just the February 5 debit; with false it
            // is 120, which equals 200 minus the February 25 credit of 80.
            Assert.Equal(200, lOperaciones.SaldoFinal(true, "1101", "C1", false, "F", new DateTime(2024, 2, 10)).ResponseValue);
            Assert.Equal(120, lOperaciones.SaldoFinal(false, "1101", "C1", false, "F", new DateTime(2024, 2, 10)).ResponseValue);
            // By view: roles A and B add C1's 120 and C2's 40 into 160; role B alone with the flag
            // true gives C2's debit of 40.
            Assert.Equal(160, lOperaciones.SaldoFinal(false, "1101", "V1", "A,B", "F", new DateTime(2024, 2, 10)).ResponseValue);
            Assert.Equal(40, lOperaciones.SaldoFinal(true, "1101", "V1", "B", "F", new DateTime(2024, 2, 10)).ResponseValue);

            // The user with no permission rows gets a plain Exception with this exact text, not a
            // response code.
            Exception lSinPermiso = Assert.Throws<Exception>(() => Operaciones("carla").SaldoFinal(true, "1101", "C1", false, "F", new DateTime(2024, 2, 10)));
            Assert.Equal("El Usuario: carla no tiene permiso para calcular el Saldo", lSinPermiso.Message);
        }

        [Fact]
        public void BaseExpandidaConElAmbienteDevuelveSuConexion()
        {
            PSIGOperaciones lOperaciones = Operaciones("ana");
            using (OdbcConnection lConexion = new OdbcConnection("DSN=" + BaseDeDatos.Origen))
            {
                lConexion.Open();
                // The expansion of rubro 1101 is just itself with its sign -1, written as
                // rubro:sign pairs.
                Assert.Equal("1101:-1", string.Join(",", lOperaciones.GetBaseExpandida("1101").Rubros.Select(r => r.Rubro + ":" + r.Signo)));
                // The baseline is taken after one call, so three more calls must leave the backend
                // count unchanged; any connection GetBaseExpandida opens must be handed back.
                object lTrasUna = BaseDeDatos.Conexiones(lConexion);
                for (int i = 0; i < 3; i++)
                {
                    lOperaciones.GetBaseExpandida("1101");
                }
                Assert.Equal(lTrasUna, BaseDeDatos.Conexiones(lConexion));
            }
        }

        [Fact]
        public void SinAmbienteLasFormasCortasNoCorren()
        {
            // Built from three false flags and no AmbienteDeEjecucion, so every call listed below
            // has no environment to work from.
            PSIGOperaciones lOperaciones = new PSIGOperaciones(false, false, false);
            DateTime lFecha = new DateTime(2024, 2, 10);
            Action[] lLlamadas =
            {
                () => lOperaciones.SaldoFinal(true, "1101", "C1", false, "F", lFecha),
                () => lOperaciones.SaldoFinal(true, "1101", "V1", "A", "F", lFecha),
                () => lOperaciones.SaldoInicial(true, "1101", "C1", false, "F", lFecha),
                () => lOperaciones.SaldoInicial(true, "1101", "V1", "A", "F", lFecha),
                () => lOperaciones.EvolucionSaldo(true, "1101", "C1", false, "F", lFecha, lFecha),
                () => lOperaciones.EvolucionSaldo(true, "1101", "V1", "A", "F", lFecha, lFecha),
                () => lOperaciones.Creditos(true, "1101", "C1", false, "F", lFecha, lFecha),
                () => lOperaciones.Creditos(true, "1101", "V1", "A", "F", lFecha, lFecha),
                () => lOperaciones.Debitos(true, "1101", "C1", false, "F", lFecha, lFecha),
                () => lOperaciones.Debitos(true, "1101", "V1", "A", "F", lFecha, lFecha),
                () => lOperaciones.GetBaseExpandida("1101")
            };
            foreach (Action lLlamada in lLlamadas)
            {
                // Each call is checked on its own: every one must throw a plain Exception carrying
                // this same message.
                Assert.Equal("No se creó psigOperaciones pasando el ambiente de ejecución. Si está ejecutando desde Seven inicialice correctamente. Gracias.",
                    Assert.Throws<Exception>(lLlamada).Message);
            }
        }
    }
}
