/*
 * Checks the service host and connection pooling: the WCF hosts are opened and called over HTTP, a
 * released ODBC connection is handed out again, and an unknown origin ends in an OdbcException.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.ServiceModel;
using ConnectionUtils;
using PSIGContracts;
using PSIGImplementations;
using Xunit;

namespace PSIGTests
{
    [Collection("BD")]
    public class ServicioTests
    {
        [Fact]
        public void LoopBackPorElHost()
        {
            // The hosts are closed in finally, so the endpoint is freed even when the call fails.
            List<ServiceHost> lHosts = PSIGHost.Program.AbrirServicios();
            try
            {
                ChannelFactory<IPSIG> lFabrica = new ChannelFactory<IPSIG>(new BasicHttpBinding(), "http://localhost:8734/PSIG");
                Assert.Equal("hola", lFabrica.CreateChannel().LoopBack("hola"));
                lFabrica.Close();
            }
            finally
            {
                lHosts.ForEach(h => h.Close());
            }
        }

        [Fact]
        public void ConexionLiberadaSeReusa()
        {
            ConnectionManager lManager = ConnectionManager.Instance("DSN=" + BaseDeDatos.Origen);
            ConnectionClass lPrimera = lManager.GetConnectionFromConnectionManager(BaseDeDatos.Origen);
            // After release the same connection object is handed out again, while a second request
            // made while it is still taken gets a different one.
            lManager.ReleaseConnectionFromConnectionManager(lPrimera, BaseDeDatos.Origen);
            Assert.Same(lPrimera, lManager.GetConnectionFromConnectionManager(BaseDeDatos.Origen));
            Assert.NotSame(lPrimera, lManager.GetConnectionFromConnectionManager(BaseDeDatos.Origen));
        }

        [Fact]
        public void EmpresaSinOrigenDaError()
        {
            // An origin with no matching data source makes the ODBC layer throw, and
            // PSIGImplementation lets that exception through unwrapped.
            Assert.Throws<OdbcException>(() => new PSIGImplementation().SaldoFinal("1", "C1", false, "1", DateTime.Today, "no_existe"));
        }
    }
}
