/*
 * Checks the user and company rules of the authenticated service: login and session rows,
 * companies per user, action permissions, the single system company and the flushing of pooled
 * connections. ana (active, linked to psig_test, permitted), beto (inactive but permitted) and
 * carla (active, without permission) cover the cases. Contar reads the tables directly to see what
 * the service wrote.
 */
using System;
using System.Data;
using System.Data.Odbc;
using ClasesContract;
using ConnectionUtils;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    [Collection("BD")]
    public class SistemaTests
    {
        private readonly ImplePSIGWS_Auth mAuth = new ImplePSIGWS_Auth();

        public SistemaTests()
        {
            BaseDeDatos.Cargar(
                "INSERT INTO usuarios VALUES ('ana', 'clave', true, 'psig', 'psig'), ('beto', 'clave', false, 'psig', 'psig'), ('carla', 'clave', true, 'psig', 'psig');"
                + "INSERT INTO empresas VALUES ('psig_test'), ('otra');"
                + "INSERT INTO usuariosempresas VALUES ('ana', 'psig_test');"
                + "INSERT INTO permisos VALUES ('ana', 'SaldoContable', 'Visualizacion'), ('beto', 'SaldoContable', 'Visualizacion');"
                + "INSERT INTO empresasistema VALUES ('psig_test');");
        }

        /// <summary>
        /// Opens its own ODBC connection outside the manager's pool, and the using block closes it
        /// after the scalar is read.
        /// </summary>
        private static int Contar(string pSql)
        {
            using (OdbcConnection lConexion = new OdbcConnection("DSN=" + BaseDeDatos.Origen))
            {
                lConexion.Open();
                return Convert.ToInt32(new OdbcCommand(pSql, lConexion).ExecuteScalar());
            }
        }

        [Fact]
        public void ValidarUsuarioAbreSesionYLogOutLaCierra()
        {
            // A valid login writes one open session (fin null) with the Excel description, and
            // LogOut closes it. A second LogOut finds no open session and returns false.
            ResponseBoolean lValido = mAuth.ValidarUsuario("ana", "clave");
            Assert.True(lValido.ResponseValue);
            Assert.Equal(0, lValido.ResponseCode);
            Assert.Equal(1, Contar("SELECT count(*) FROM sesiones WHERE usuario = 'ana' AND fin IS NULL AND descripcion = 'Autenticar Psig Excel'"));

            Assert.True(mAuth.LogOut("ana", "clave").ResponseValue);
            Assert.Equal(1, Contar("SELECT count(*) FROM sesiones WHERE usuario = 'ana' AND fin IS NOT NULL AND descripcionfin = 'Desloguear Psig Excel'"));
            Assert.False(mAuth.LogOut("ana", "clave").ResponseValue);
        }

        [Fact]
        public void ValidarUsuarioRechazaContraseñaEInactivo()
        {
            // A wrong password and an inactive user are rejected with distinct messages, and
            // neither opens a session; LogOut with a wrong password answers -1.
            ResponseBoolean lContraseña = mAuth.ValidarUsuario("ana", "otra");
            Assert.False(lContraseña.ResponseValue);
            Assert.NotEqual(0, lContraseña.ResponseCode);
            Assert.Equal("Usuario o contraseña incorrectos", lContraseña.ResponseDesc);

            ResponseBoolean lInactivo = mAuth.ValidarUsuario("beto", "clave");
            Assert.False(lInactivo.ResponseValue);
            Assert.NotEqual(0, lInactivo.ResponseCode);
            Assert.Equal("El usuario: beto no está activo", lInactivo.ResponseDesc);

            Assert.Equal(0, Contar("SELECT count(*) FROM sesiones"));
            ResponseBoolean lLogOut = mAuth.LogOut("ana", "otra");
            Assert.Equal(-1, lLogOut.ResponseCode);
            Assert.Equal("Usuario o contraseña incorrectos", lLogOut.ResponseDesc);
        }

        [Fact]
        public void EmpresasDelUsuario()
        {
            // ana sees only the companies linked to her, and a wrong password yields null rather
            // than an empty list.
            Assert.Equal(new[] { "psig_test" }, mAuth.GetEmpresas("ana", "clave"));
            Assert.Null(mAuth.GetEmpresas("ana", "otra"));
            // A database login (IPSIGWS) may use every company.
            Assert.Equal(new[] { "otra", "psig_test" }, new ImplePSIGWS().GetEmpresas("psig", "psig"));

            // A company not linked to ana, or a wrong password, gives false.
            Assert.True(mAuth.UsuarioEmpresaValida("ana", "clave", "psig_test").ResponseValue);
            Assert.False(mAuth.UsuarioEmpresaValida("ana", "clave", "otra").ResponseValue);
            Assert.False(mAuth.UsuarioEmpresaValida("ana", "otra", "psig_test").ResponseValue);
        }

        [Fact]
        public void PermisoAccionSistema()
        {
            // Both conditions are needed: carla is active but has no permission row, and beto has
            // the row but is inactive.
            Assert.True(mAuth.ValidarPermisoAccionSistema("ana", "", "SaldoContable", "Visualizacion").ResponseValue);
            Assert.False(mAuth.ValidarPermisoAccionSistema("ana", "", "Saldostock", "Visualizacion").ResponseValue);
            Assert.False(mAuth.ValidarPermisoAccionSistema("carla", "", "SaldoContable", "Visualizacion").ResponseValue);
            Assert.False(mAuth.ValidarPermisoAccionSistema("beto", "", "SaldoContable", "Visualizacion").ResponseValue);
        }

        [Fact]
        public void EmpresaSistemaSeLeeYSeCambia()
        {
            Assert.Equal("psig_test", mAuth.EmpresaSistema().ResponseValue);
            // Setting the system company replaces the stored one instead of adding a second row.
            mAuth.SetEmpresaSistema("otra");
            Assert.Equal("otra", mAuth.EmpresaSistema().ResponseValue);
            Assert.Equal(1, Contar("SELECT count(*) FROM empresasistema"));
        }

        [Fact]
        public void ActualizarBufferCierraLasConexionesDeLaEmpresa()
        {
            // Taking and releasing a connection leaves it pooled; ActualizarBuffer closes it, so
            // the next request gets a new one.
            ConnectionManager lManager = ConnectionManager.Instance("DSN=" + BaseDeDatos.Origen);
            ConnectionClass lConexion = lManager.GetConnectionFromConnectionManager(BaseDeDatos.Origen);
            lManager.ReleaseConnectionFromConnectionManager(lConexion, BaseDeDatos.Origen);

            Assert.Equal(0, mAuth.ActualizarBuffer(BaseDeDatos.Origen).ResponseCode);
            Assert.Equal(ConnectionState.Closed, lConexion.OdbcConn.State);
            Assert.NotSame(lConexion, lManager.GetConnectionFromConnectionManager(BaseDeDatos.Origen));
        }

        [Fact]
        public void LoginDeUsuario()
        {
            PSIGImplementation lPsig = new PSIGImplementation();
            // Login applies the same rules as ValidarUsuario: a wrong password or an inactive user
            // gives false.
            Assert.True(lPsig.Login(new DatoUsuario { Usuario = "ana", Password = "clave" }, BaseDeDatos.Origen));
            Assert.False(lPsig.Login(new DatoUsuario { Usuario = "ana", Password = "otra" }, BaseDeDatos.Origen));
            Assert.False(lPsig.Login(new DatoUsuario { Usuario = "beto", Password = "clave" }, BaseDeDatos.Origen));
        }

        [Fact]
        public void ElPermisoDejaPasarAlSaldo()
        {
            // Without the permission the authenticated service throws instead of answering with a
            // code, and a wrong password also throws.
            Exception lSinPermiso = Assert.Throws<Exception>(() =>
                mAuth.SaldoFinal(false, "1", "C1", false, "1", DateTime.Today, BaseDeDatos.Origen, "carla", "clave"));
            Assert.Equal("El Usuario: carla no tiene permiso para calcular el Saldo", lSinPermiso.Message);
            Assert.Throws<Exception>(() => mAuth.SaldoFinal(false, "1", "C1", false, "1", DateTime.Today, BaseDeDatos.Origen, "ana", "otra"));

            // Past the gate the call runs on ana's database login (psig/psig); its answer is the accounting issue's.
            ResponseDouble lConPermiso = mAuth.SaldoFinal(false, "1", "C1", false, "1", DateTime.Today, BaseDeDatos.Origen, "ana", "clave");
            // ResponseDesc may be null, so it is coalesced to empty before the check.
            Assert.DoesNotContain("no tiene permiso", lConPermiso.ResponseDesc ?? "");
        }
    }
}
