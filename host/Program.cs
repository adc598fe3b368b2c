/*
 * Starts three WCF service hosts, prints each endpoint's contract name and address, then blocks
 * until Ctrl-C. On Ctrl-C it closes every host. Each ServiceHost takes its endpoints from the
 * configuration file, because only the service type is passed in.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using PSIGImplementations;

namespace PSIGHost
{
    /// <summary>
    /// The start: opens the three services with the endpoints of App.config and runs until
    /// Ctrl-C or SIGTERM.
    /// </summary>
    public static class Program
    {
        public static List<ServiceHost> AbrirServicios()
        {
            List<ServiceHost> lHosts = new List<ServiceHost>();
            foreach (Type lServicio in new[] { typeof(ImplePSIGWS), typeof(ImplePSIGWS_Auth), typeof(PSIGImplementation) })
            {
                ServiceHost lHost = new ServiceHost(lServicio);
                lHost.Open();
                lHosts.Add(lHost);
            }
            return lHosts;
        }

        public static void Main()
        {
            List<ServiceHost> lHosts = AbrirServicios();
            foreach (ServiceHost lHost in lHosts)
            {
                foreach (var lEndpoint in lHost.Description.Endpoints)
                {
                    Console.WriteLine(lEndpoint.Contract.Name + ": " + lEndpoint.Address.Uri);
                }
            }
            ManualResetEvent lFin = new ManualResetEvent(false);
            // Setting e.Cancel keeps the process from ending at once, so the wait below returns
            // and the hosts are closed.
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; lFin.Set(); };
            lFin.WaitOne();
            foreach (ServiceHost lHost in lHosts)
            {
                lHost.Close();
            }
        }
    }
}
