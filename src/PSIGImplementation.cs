/*
 * Implements IPSIG as a service layer over accounting balances, physical and valued stock, master
 * data, numbering, monitors and attached files. Most methods get a connection for the caller's
 * origin from ConnectionUtils.ConnectionManager, build a DotNet helper for that connection's
 * TipoBaseDatos or for the connection string, and return the helper's result, often turned into an
 * array, sorted or cut down by a projection. The shared state is small: the connection string and
 * tracing flag are read once in the constructor, and the trace path is static and copied into
 * Util. The usual order is: get the manager, ask it for the connection, reject null, call the
 * helper, then hand the connection back in finally under the same origin. Failures are written
 * through Util.Tracear and are usually rethrown. A few methods build on others, such as the Neto
 * family, SaldoFinalFisicoAlternativo01 and GetMonitor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Linq;
using PSIGContracts;
using System.Data.Odbc;
using ClasesContract;
using PSIGContractsNull;
using Utils;

namespace PSIGImplementations
{
    /// <summary>
    /// Calls do not share mutable fields except ConnectionString1, the tracing flag and the static
    /// trace path. Each database method keeps its manager reference, connection and helper objects
    /// as locals. That is why two calls on one instance do not see each other's connections or
    /// partial results.
    /// </summary>
    public class PSIGImplementation : IPSIG
    {
        /// <summary>
        /// Holds the appSettings value under the key Conection. It is passed to
        /// ConnectionManager.Instance on every database call and to the helpers that are built from
        /// a connection string. It stays null when the key is missing, because the constructor
        /// assigns it only when the key is present.
        /// </summary>
        string ConnectionString1 { get; set; }
        /// <summary>
        /// Static, so every instance reads and writes the same trace path. The constructor writes
        /// it directly, which does not touch Util.gPath. The Path setter writes it and Util.gPath
        /// together.
        /// </summary>
        static string gPath;
		/// <summary>
		/// Starts false, so tracing is off when the tracearOp key is missing. In that case
		/// Util.gTracearOp is never written by this class, because only the TracearOp setter copies
		/// the flag into Util.
		/// </summary>
		bool gTracearOp=false;
        /// <summary>
        /// Static wrapper around gPath. Setting it through this property keeps Util.gPath in step,
        /// so Util writes to the same place. A read returns only gPath, which can differ from
        /// Util.gPath after the constructor took its non-tracing branch.
        /// </summary>
        public static string Path
        {
            get
            {
                return gPath;
            }
            set
            {
                // Written before Util.gPath. Both stores are needed: gPath serves this class's
                // getter and Util.gPath serves the trace writer.
                gPath = value;
                Util.gPath = value;
            }
        }

        /// <summary>
        /// The setter also updates Util.gTracearOp, which decides whether Util writes the trace.
        /// </summary>
        public bool TracearOp
        {
            get
            {
                return gTracearOp;
            }
            set
            {
                gTracearOp = value;
                Util.gTracearOp = value;
            }
        }

        /// <summary>
        /// Reads three appSettings keys in a fixed order. The order matters: tracearOp must be read
        /// before pathtrace, because the branch that builds the path tests gTracearOp, which was
        /// set by the earlier line. If the order is reversed, the path is always built as if
        /// tracing were off.
        /// </summary>
        public PSIGImplementation()
        {
            // Assigned only when the key exists. With no key, ConnectionString1 keeps its default
            // of null, and later calls hand null to ConnectionManager.Instance.
            if (ParamConfigIsNull("Conection") == false) ConnectionString1 = ConfigurationManager.AppSettings["Conection"];
            // The match is exact and case-sensitive: "true" turns tracing on, while "True",
            // "TRUE", "1" or "yes" all turn it off. The value is assigned through the TracearOp
            // property rather than the field, so Util.gTracearOp is updated too.
            if (ParamConfigIsNull("tracearOp") == false) TracearOp = ConfigurationManager.AppSettings["tracearOp"] == "true" ? true : false;
            // The pathtrace value is used as a composite format string; placeholder {0} receives
            // either a date stamp or nothing. When the key is missing, gPath keeps whatever static
            // value it already had, which may come from an earlier instance.
            if (ParamConfigIsNull("pathtrace") == false)
            {
                // Uses the flag set on the line that reads tracearOp. With tracing on, the file
                // name carries the day of construction; with tracing off, the date is left out.
                if (gTracearOp)
                {
                    // Example: a pattern of trace_{0}.log becomes trace_ followed by eight digits
                    // in yyyyMMdd form, then .log. Each instance built on a new day therefore
                    // points to a new file. Since gPath is static, the newest instance's path
                    // replaces the older one for all instances.
                    gPath = string.Format(ConfigurationManager.AppSettings["pathtrace"], DateTime.Today.ToString("yyyyMMdd"));
                    // Only this branch copies the path into Util, so Util writes only to the dated
                    // file when tracing is on.
                    Util.gPath = gPath;
                }
                else
                {
                    // With tracing off, {0} is replaced by nothing, so trace_{0}.log becomes
                    // trace_.log. Util.gPath is not updated here and keeps its previous value.
                    gPath = string.Format(ConfigurationManager.AppSettings["pathtrace"], "");
                }
            }
        }

        /// <summary>
        /// Returns true only when the key is missing from appSettings. A key that is present with a
        /// blank value counts as present, so the caller still reads and uses it.
        /// </summary>
        private bool ParamConfigIsNull(string p_paramConfig)
        {
            return ConfigurationManager.AppSettings[p_paramConfig] == null;
        }

        #region Contabilidad

        /// <summary>
        /// Returns its argument unchanged. It never asks the connection manager for a connection
        /// and never calls a helper, so it does not depend on the database or on ConnectionString1.
        /// </summary>
        public string LoopBack(string Prueba)
        {
            return Prueba;
        }
        /// <summary>
        /// Returns the credit amount for a base and code over a date range, with the date
        /// boundaries handled by SaldosContables.GetCredito. It differs from CreditosMeses only in
        /// the first argument to GetCredito, which is true here and false there. The result is
        /// passed through SaldoContable_Contabilidad together with p_cont to produce the double
        /// that is returned.
        /// </summary>
        public double Creditos(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            // The manager comes from ConnectionManager.Instance for ConnectionString1. It is taken
            // before the try block so that finally can use the same manager to hand the connection
            // back.
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                // The connection is looked up by Origen. Because this happens inside try, a
                // failure here is traced and rethrown like any other. In that case empresa stays
                // null, so finally hands nothing back.
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                // Stops before any helper is built. The helpers are constructed from
                // empresa.TipoBaseDatos, so a missing connection is reported as an exception with
                // the text "Empresa nula".
                if (empresa == null)
                    throw new Exception("Empresa nula");
                // A new SaldosContables is built per call from the connection's database type. No
                // helper instance is kept between calls or shared between methods.
                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                // The two-argument DatosLlamada passes false and the origin.
                // EvolucionSaldosContables and several later methods use a three-argument form
                // with an extra false.
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                // Starts at DateTime.MinValue and is passed by ref to GetCredito. Whatever value
                // the helper writes back is not used by this method.
                DateTime date = DateTime.MinValue;
                // GetCredito produces a raw value from the balance tables, and
                // SaldoContable_Contabilidad then turns it into a double for the accounting
                // p_cont. The flag true here is what separates this method from CreditosMeses,
                // which otherwise passes the same arguments.
                return sc.SaldoContable_Contabilidad(sc.GetCredito(true, p_base, p_codig, p_esGrupo, p_desde, p_hasta, empresa, llamada, ref date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                // The trace is written in three entries: a label naming the method, the exception
                // itself, and a line with every argument, so a failure in the log can be matched
                // to the input that caused it.
                Util.Tracear("ImplePSIG - Creditos ");
                Util.Tracear(e);
                // DateTime values are joined using their default ToString, so the dates in this
                // line follow the server's culture format.
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Desde: " + p_desde + " Hasta: " + p_hasta + " Origen: " + Origen);
                // Rethrows after tracing so the caller still sees the failure; the log entry and
                // the exception describe the same call.
                throw e;
            }
            finally
            {
                // finally runs on both the return path and the throw path, so a connection
                // obtained earlier is always handed back to the manager. The null check covers the
                // case where the lookup failed or returned null, when there is nothing to hand
                // back. The release uses the same Origen as the lookup.
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns the credit for a single date. The same p_fecha is passed as both the start and
        /// the end of the range, with the GetCredito flag set to false, as in CreditosMeses.
        /// </summary>
        public double CreditosMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");

                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date = DateTime.MinValue;

                // p_fecha is given twice, so the range starts and ends on that date. For example,
                // a call for day 10 asks GetCredito for day 10 through day 10.
                return sc.SaldoContable_Contabilidad(sc.GetCredito(false, p_base, p_codig, p_esGrupo, p_fecha, p_fecha, empresa, llamada, ref date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - CreditosMes ");
                Util.Tracear(e);
                // Logs one Fecha value instead of Desde and Hasta, because this method only
                // receives a single date.
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Fecha: " + p_fecha + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Same as Creditos except that false is passed as the first GetCredito argument. NetoMeses
        /// follows the same false-flag form for the evolution query.
        /// </summary>
        public double CreditosMeses(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa.OdbcConn;

                if (empresa == null)
                    throw new Exception("Empresa nula");

                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);

                DateTime date = DateTime.MinValue;

                // The false flag here, together with the caller's separate start and end dates, is
                // what sets this call apart from both Creditos (flag true) and CreditosMes (flag
                // false, one date).
                return sc.SaldoContable_Contabilidad(sc.GetCredito(false, p_base, p_codig, p_esGrupo, p_desde, p_hasta, empresa, llamada, ref date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - CreditosMeses ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Desde: " + p_desde + " Hasta: " + p_hasta + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Debit counterpart of Creditos: it calls GetDebito instead of GetCredito with the same
        /// argument layout and the flag set to true, then converts the result through
        /// SaldoContable_Contabilidad for p_cont.
        /// </summary>
        public double Debitos(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");

                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date = DateTime.MinValue;
                // The true flag matches Creditos. DebitosMeses passes false with the same range.
                return sc.SaldoContable_Contabilidad(sc.GetDebito(true, p_base, p_codig, p_esGrupo, p_desde, p_hasta, empresa, llamada, ref date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - Debitos ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Desde: " + p_desde + " Hasta: " + p_hasta + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Debit for one date: p_fecha is used as both bounds and the flag is false, mirroring
        /// CreditosMes.
        /// </summary>
        public double DebitosMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");

                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date = DateTime.MinValue;
                // Both date arguments are p_fecha, so the query covers that date alone.
                return sc.SaldoContable_Contabilidad(sc.GetDebito(false, p_base, p_codig, p_esGrupo, p_fecha, p_fecha, empresa, llamada, ref date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - DebitosMes ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Fecha: " + p_fecha + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Debit over a range with the flag false; it differs from Debitos only in that flag.
        /// </summary>
        public double DebitosMeses(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");
                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date = DateTime.MinValue;
                // The caller's start and end dates are passed as given. This method does not check
                // that p_desde is on or before p_hasta.
                return sc.SaldoContable_Contabilidad(sc.GetDebito(false, p_base, p_codig, p_esGrupo, p_desde, p_hasta, empresa, llamada, ref date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - DebitosMeses ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Desde: " + p_desde + " Hasta: " + p_hasta + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns the net movement from EvolucionSaldo. The call has an extra 0 before p_base, and
        /// true in the slot where the credit and debit calls pass false. Neto calls this method
        /// directly, so a failure in Neto is traced under this method's label.
        /// </summary>
        public double EvolucionDeSaldos(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");
                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date = DateTime.MinValue;
                // The first flag is true here and false in EvolucionDeSaldosMes; the 0 and the
                // later true are the same in both.
                return sc.SaldoContable_Contabilidad(sc.EvolucionSaldo(true, 0, p_base, p_codig, p_esGrupo, p_desde, p_hasta, empresa, llamada, ref date, true, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - EvolucionDeSaldos ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Desde: " + p_desde + " Hasta: " + p_hasta + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Same as EvolucionDeSaldos except that the first EvolucionSaldo flag is false. NetoMes
        /// and NetoMeses both call this method.
        /// </summary>
        public double EvolucionDeSaldosMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");

                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date = DateTime.MinValue;

                // NetoMes reaches this call with p_desde equal to p_hasta, while NetoMeses passes
                // a real range.
                return sc.SaldoContable_Contabilidad(sc.EvolucionSaldo(false, 0, p_base, p_codig, p_esGrupo, p_desde, p_hasta, empresa, llamada, ref date, true, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - EvolucionDeSaldosMes ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Desde: " + p_desde + " Hasta: " + p_hasta + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Retorna un SaldosContablesImportes que contiene Credito, Debito, SaldoInicial, SaldoFinal y Neto
        /// </summary>
        /// <param name="pBase">Rubro</param>           
        public SaldosContablesImportes EvolucionSaldosContables(bool pAl_dia, string pBase,
            string pCodigo, bool pEsGrupo, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen)
        {
            // Unlike the double-returning balance methods, this one returns the whole
            // SaldosContablesImportes object from the helper, with no conversion step and no
            // p_cont argument.
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;

            try
            {
                empresa = t.GetConnectionFromConnectionManager(pOrigen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");

                DotNet.SaldosContables value = new DotNet.SaldosContables(empresa.TipoBaseDatos);

                // Uses the three-argument DatosLlamada with an extra false, where the single-value
                // balance methods use the two-argument form.
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);

                // Only Rubro is filled from pBase; every other member of RubrosSigno keeps its
                // default value from construction.
                RubrosSigno rubroSigno = new RubrosSigno();

                rubroSigno.Rubro = pBase;
                // The empty string goes in the slot between pEsGrupo and the dates. pAl_dia is
                // passed through unchanged, so the caller chooses that mode directly instead of
                // having it fixed by the method name.
                SaldosContablesImportes result = value.GetEvolucion_SaldosContImportes(
                    pAl_dia, rubroSigno, pCodigo,
                    pEsGrupo, "", pFechaDesde, pFechaHasta, empresa, llamada);

                // A null result from the helper is replaced by a new, empty
                // SaldosContablesImportes, so a call that succeeds never returns null to the
                // caller.
                if (result == null)
                    result = new SaldosContablesImportes();

                return result;
            }
            catch (Exception e)
            {
                // The label in the trace names the helper method, GetEvolucion_SaldosContImportes,
                // rather than this public method.
                Util.Tracear("ImplePSIG - GetEvolucion_SaldosContImportes ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "AlDia: " + pAl_dia + " Base: " + pBase + " Codigo: " + pCodigo + " EsGrupo: " + pEsGrupo + " Desde: " + pFechaDesde + " Hasta: " + pFechaHasta + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Returns the closing balance at p_fecha with the GetSaldoFinal flag set to true. The date
        /// is an out argument here, not a ref one, so it needs no initial value.
        /// </summary>
        public double SaldoFinal(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;

            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");
                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date;

                // The value written to date by GetSaldoFinal is ignored; only the converted
                // balance is returned.
                return sc.SaldoContable_Contabilidad(sc.GetSaldoFinal(true, p_base, p_codig,
                    p_esGrupo, p_fecha, empresa, llamada, out date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoFinal ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Fecha: " + p_fecha + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Closing balance with the GetSaldoFinal flag false; otherwise the same call as
        /// SaldoFinal.
        /// </summary>
        public double SaldoFinalMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");
                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                System.DateTime date;
                // The out date is filled by the helper and then discarded, as in SaldoFinal.
                return sc.SaldoContable_Contabilidad(sc.GetSaldoFinal(false, p_base, p_codig, p_esGrupo, p_fecha, empresa, llamada, out date, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoFinalMes ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Fecha: " + p_fecha + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns the opening balance from GetSaldoInicial with the flag set to true. Two nulls
        /// are passed in the slots after the out date, and the rest of the layout matches
        /// SaldoFinal.
        /// </summary>
        public double SaldoInicial(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa.OdbcConn;

                if (empresa == null)
                    throw new Exception("Empresa nula");
                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                System.DateTime date;

                // The two null arguments sit between the out date and the false flag; the method
                // leaves them for the helper to handle.
                return sc.SaldoContable_Contabilidad(sc.GetSaldoInicial(true, p_base, p_codig, p_esGrupo, p_fecha, empresa, llamada, out date, null, null, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoInicial ");
                Util.Tracear(e);
                // The single date is logged under the label Desde even though it is the same
                // p_fecha used by SaldoFinal.
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Desde: " + p_fecha + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Opening balance with the GetSaldoInicial flag false; otherwise the same call as
        /// SaldoInicial, nulls included.
        /// </summary>
        public double SaldoInicialMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen)
        {
            ConnectionUtils.ConnectionManager t = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;

            try
            {
                empresa = t.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");
                DotNet.SaldosContables sc = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                DateTime date;
                // Same nulls and trailing false as SaldoInicial; only the first flag differs.
                return sc.SaldoContable_Contabilidad(sc.GetSaldoInicial(false, p_base, p_codig,
                    p_esGrupo, p_fecha, empresa, llamada, out date, null, null, false, p_cont), p_cont);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoInicialMes ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Base: " + p_base + " Codigo: " + p_codig + " EsGrupo: " + p_esGrupo + " Cont: " + p_cont + " Fecha: " + p_fecha + "Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    t.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Calls EvolucionDeSaldos with the same arguments, so Neto always returns the same value
        /// as EvolucionDeSaldos. The connection is obtained, traced and handed back inside that
        /// method, not here.
        /// </summary>
        public double Neto(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            return EvolucionDeSaldos(p_base, p_codig, p_esGrupo, p_cont, p_desde, p_hasta, Origen);
        }
        /// <summary>
        /// Net movement for one date: p_fecha is passed as both bounds of EvolucionDeSaldosMes. A
        /// failure is traced under the EvolucionDeSaldosMes label, showing the repeated date as
        /// Desde and Hasta.
        /// </summary>
        public double NetoMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen)
        {
            return EvolucionDeSaldosMes(p_base, p_codig, p_esGrupo, p_cont, p_fecha, p_fecha, Origen);
        }
        /// <summary>
        /// Passes the caller's range to EvolucionDeSaldosMes, so NetoMeses and EvolucionDeSaldosMes
        /// give the same result for the same arguments.
        /// </summary>
        public double NetoMeses(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen)
        {
            return EvolucionDeSaldosMes(p_base, p_codig, p_esGrupo, p_cont, p_desde, p_hasta, Origen);
        }

        #endregion
        #region PSIG OFICE
        /// <summary>
        /// Returns invoices selected by the pFiltros string through
        /// MonitorDotNet.GetMonitorTransaccionesContratoViejo, with the final flag set to false.
        /// </summary>
        public List<FacturaContract> GetFacturasRango(string pFiltros, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                // MonitorDotNet is built from the connection string before any connection is
                // requested. If its constructor throws, finally finds empresa null and has nothing
                // to hand back.
                DotNet.MonitorDotNet monitor = new DotNet.MonitorDotNet(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                // pOrigen is passed both inside empresa and as a separate argument, so the helper
                // gets the origin name as well as the connection.
                return monitor.GetMonitorTransaccionesContratoViejo(pFiltros, empresa, pOrigen, false);
            }
            catch (Exception e)
            {
                Util.Tracear(" GetFacturasRango ");
                Util.Tracear(e);
                Util.Tracear("Parametros - Filtros: " + pFiltros + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Returns transaction headers matching pFiltros. GetMonitor calls this method once per
        /// monitor row, with a filter built from that row, while it still holds its own connection.
        /// </summary>
        public List<TransaccionContract> GetTransacciones(string pFiltros, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                DotNet.MonitorDotNet monitor = new DotNet.MonitorDotNet(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                // GetMonitorTransacciones gets the raw filter string; this method does not parse
                // or check it.
                return monitor.GetMonitorTransacciones(pFiltros, empresa, pOrigen, false);
            }
            catch (Exception e)
            {
                Util.Tracear(" GetTransacciones ");
                Util.Tracear(e);
                Util.Tracear("Parametros - Filtros: " + pFiltros + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Same flow as GetTransacciones but calls GetMonitorPKTransacciones, which returns
        /// PKTransaccionContract items instead of full transaction contracts.
        /// </summary>
        public List<PKTransaccionContract> GetPKTransacciones(string pFiltros, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                DotNet.MonitorDotNet monitor = new DotNet.MonitorDotNet(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                return monitor.GetMonitorPKTransacciones(pFiltros, empresa, pOrigen, false);
            }
            catch (Exception e)
            {
                Util.Tracear(" GetPKTransacciones ");
                Util.Tracear(e);
                Util.Tracear("Parametros - filtros: " + pFiltros + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        #endregion
        #region Posiciones
        /// <summary>
        /// Returns balance positions for a base and code. pFechaDesde and pFechaHasta are nullable
        /// and are passed on as given, so either end can be left open by passing null.
        /// </summary>
        public SaldosContablesImportes[] GetPosicion(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo,
            DateTime? pFechaDesde, DateTime? pFechaHasta, bool pMostrarConSaldoCero, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                OdbcConnection odbcCon = empresa?.OdbcConn;
                if (empresa == null)
                    throw new Exception("Empresa nula");
                DotNet.SaldosContables saldosConatbles = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // null and the empty string fill the last two helper slots. The list returned is
                // copied into an array, so the caller gets a fixed-size snapshot.
                return saldosConatbles.GetPosicionRubros(
                    pAlDia, pBase, pCodigo, pEsGrupo, pFechaDesde, pFechaHasta, pMostrarConSaldoCero, empresa, llamada, null, "").ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - Posicion ");
                Util.Tracear(e);
                // pMostrarConSaldoCero is not part of this trace line; the other arguments are
                // logged in declaration order.
                Util.Tracear("Parametros - "
                    + "AlDia: " + pAlDia
                    + " Base: " + pBase
                    + " Codigo: " + pCodigo
                    + " EsGrupo: " + pEsGrupo
                    + " Desde: " + pFechaDesde
                    + " Hasta: " + pFechaHasta
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns statement rows for a base and code between optional dates. In this helper call
        /// the DatosLlamada comes before the connection, the reverse of most other SaldosContables
        /// calls in this class.
        /// </summary>
        public EstadoCuenta[] GetEstadoDeCuenta(string Base, string Codigo, bool EsGrupo, DateTime? Desde, DateTime? Hasta, string Origen)
        {
            List<EstadoCuenta> estadoCuenta = new List<EstadoCuenta>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.SaldosContables saldosConatbles = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                return saldosConatbles.GetEstadoCuenta(Base, Codigo, EsGrupo, Desde, Hasta, llamada, empresa, "").ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetEstadoDeCuenta ");
                Util.Tracear(e);
                // Nullable dates are logged as their value or the literal null, so an open bound
                // is easy to tell apart from a set one in the log.
                Util.Tracear("Parametros - "
                    + "Base: " + Base
                    + " Codigo: " + Codigo
                    + " EsGrupo: " + EsGrupo
                    + " Desde: " + (Desde.HasValue ? Desde.Value.ToString() : "null")
                    + " Hasta: " + (Hasta.HasValue ? Hasta.Value.ToString() : "null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns an EstaCta statement built by SaldosContables.GetEstaCta from the base, code,
        /// date range, currency and grouping flag. null is passed in the slot before the
        /// connection.
        /// </summary>
        public EstaCta GetEstaCta(string Base, string Codigo, DateTime Desde, DateTime Hasta,
            int Moneda, bool AgruparMovimientos, string Origen)
        {
            EstaCta estaCta = new EstaCta();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.SaldosContables saldosConatbles = new DotNet.SaldosContables(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // This call receives the connection but no DatosLlamada, unlike GetEstadoDeCuenta.
                return saldosConatbles.GetEstaCta(
                    Base, Codigo, Desde, Hasta, Moneda, AgruparMovimientos, null, empresa);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetEstaCta ");
                Util.Tracear(e);
                // Moneda and AgruparMovimientos are not logged; only the base, code, dates and
                // origin are.
                Util.Tracear("Parametros - "
                    + "Base: " + Base
                    + " Codigo: " + Codigo
                    + " Desde: " + Desde.ToString()
                    + " Hasta: " + Hasta.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Returns deposit balances for one state, article and batch (partida) at an optional date.
        /// The helper's deposit slot is null; Partida is passed on as given.
        /// </summary>
        public DepositoSaldo[] DepositosSaldos_EstadoArticuloPartida(string Estado, string Articulo, string Partida, DateTime? Fecha, string Origen)
        {
            List<DepositoSaldo> depositosSaldos = new List<DepositoSaldo>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // The third argument is null and Partida goes in the fourth slot.
                // DepositosSaldos_EstadoArticuloFecha uses the same layout with an empty partida.
                return stockFisico.GetDepositosSaldos(Estado, Articulo, null, Partida, Fecha, empresa, llamada).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" ImplePSIG - DepositosSaldos_EstadoArticuloPartida ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + Estado
                    + " Articulo: " + Articulo
                    + " Partida: " + Partida
                    + " Fecha: " + (Fecha.HasValue ? Fecha.Value.ToString() : "null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Same query as DepositosSaldos_EstadoArticuloPartida except that the partida argument is
        /// fixed to the empty string, so the caller gives no batch.
        /// </summary>
        public DepositoSaldo[] DepositosSaldos_EstadoArticuloFecha(string Estado, string Articulo, DateTime? Fecha, string Origen)
        {
            List<DepositoSaldo> depositosSaldos = new List<DepositoSaldo>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // The only difference from the partida variant is the "" in the fourth slot.
                return stockFisico.GetDepositosSaldos(Estado, Articulo, null, "", Fecha, empresa, llamada).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" ImplePSIG - DepositosSaldos_EstadoArticuloFecha ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + Estado
                    + " Articulo: " + Articulo
                    + " Fecha: " + (Fecha.HasValue ? Fecha.Value.ToString() : "null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns balances by deposit and article for one state at an optional date. Article,
        /// deposit and the fourth slot are all passed as empty strings.
        /// </summary>
        public DepositoArticuloSaldo[] DepositosArticulosSaldos_EstadoFecha(string Estado, DateTime? Fecha, string Origen)
        {
            List<DepositoArticuloSaldo> depositosArticulosSaldos = new List<DepositoArticuloSaldo>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // OrderBy is a stable sort, so rows with the same Deposito keep the order the
                // helper returned. The result is sorted by deposit only, not by article.
                return stockFisico.GetDepositosArticulosSaldos(Estado, "", "", "", Fecha, empresa, llamada)
                    .OrderBy(p => p.Deposito)
                    .ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" ImplePSIG - DepositosArticulosSaldos_EstadoFecha ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + Estado
                    + " Fecha: " + (Fecha.HasValue ? Fecha.Value.ToString() : "null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// evaluacionEstados goes in the state slot of DepositosSaldos_SumaEstadosArticuloFecha;
        /// this method passes it on without reading it.
        /// </summary>
        public DepositoSaldo[] DepositosSaldos_SumaEstadosArticuloFecha(string evaluacionEstados, string Articulo, DateTime? Fecha, string Origen)
        {
            List<DepositoSaldo> depositosSaldos = new List<DepositoSaldo>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // The deposit slot is null and the fourth slot is empty, the same layout used by
                // DepositosSaldos_EstadoArticuloFecha.
                return stockFisico.DepositosSaldos_SumaEstadosArticuloFecha(evaluacionEstados, Articulo, null, "", Fecha, empresa, llamada).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" ImplePSIG - DepositosSaldos_SumaEstadosArticuloFecha ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Evaluacion Estado: " + evaluacionEstados
                    + " Articulo: " + Articulo
                    + " Fecha: " + (Fecha.HasValue ? Fecha.Value.ToString() : "null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Returns one float for the physical stock of a state, article and optional deposit over a
        /// date range, by calling GetStockFisico_TipoStock with type 1. EvolucionFisico01,
        /// SalidasFisico01 and SaldoFinalFisico01 make the same call with types 3, 4 and 0.
        /// </summary>
        public float EntradasFisico01(DatoStockFisicoRango StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // The projection always includes Articulo, Estado and Saldo; any member not set
                // here keeps its default.
                DatoStockFisicoSaldoProyeccion proyeccion = new DatoStockFisicoSaldoProyeccion
                {
                    Articulo = true,
                    Estado = true,
                    Saldo = true
                };
                // Deposito is added to the projection only when the request names a deposit, so a
                // blank or null deposit leaves it out of the projected columns.
                if (!string.IsNullOrEmpty(StockFisico.Deposito))
                {
                    proyeccion.Deposito = true;
                }
                // "CT" and an empty string are fixed arguments. The helper's result is converted
                // to float. Because float keeps only about seven significant digits, a value such
                // as 12345678.9 comes back as 12345679.
                return Convert.ToSingle(
                stockFisico.GetStockFisico_TipoStock(true, 1, StockFisico.Estado, StockFisico.Articulo, StockFisico.Deposito, "", "CT", StockFisico.Desde, StockFisico.Hasta
                            , proyeccion, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - EntradasFisico01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Articulo: " + StockFisico.Articulo
                    + " Deposito: " + StockFisico.Deposito
                    + " Desde: " + StockFisico.Desde.ToString()
                    + " Hasta: " + StockFisico.Hasta.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Same as EntradasFisico01 except for the type code: this method passes 3 to
        /// GetStockFisico_TipoStock.
        /// </summary>
        public float EvolucionFisico01(DatoStockFisicoRango StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                DatoStockFisicoSaldoProyeccion proyeccion = new DatoStockFisicoSaldoProyeccion
                {
                    Articulo = true,
                    Estado = true,
                    Saldo = true
                };
                if (!string.IsNullOrEmpty(StockFisico.Deposito))
                {
                    proyeccion.Deposito = true;
                }
                    // Type 3 is the only argument that differs from EntradasFisico01.
                    return Convert.ToSingle(
                stockFisico.GetStockFisico_TipoStock(true, 3, StockFisico.Estado, StockFisico.Articulo, StockFisico.Deposito, "", "CT", StockFisico.Desde, StockFisico.Hasta
                            , proyeccion, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - EvolucionFisico01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Articulo: " + StockFisico.Articulo
                    + " Deposito: " + StockFisico.Deposito
                    + " Desde: " + StockFisico.Desde.ToString()
                    + " Hasta: " + StockFisico.Hasta.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns one float from StockValorado.GetStockValorado_TipoSaldo using type 1.
        /// EvolucionValorado01 and SalidasValorado01 pass 3 and 4. Here the type code comes first
        /// and the true flag second, the reverse of the physical stock calls.
        /// </summary>
        public float EntradasValorado01(DatoStockValoradoRango StockValorado, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");

                OdbcConnection odbcCon = empresa.OdbcConn;

                DotNet.StockValorado stockValorado = new DotNet.StockValorado(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new PSIGContracts.DatosLlamada(false, Origen);
                // Contabilidad is passed from the request, which the physical stock calls do not
                // take. The double from the helper is converted to float.
                return Convert.ToSingle(
                    stockValorado.GetStockValorado_TipoSaldo(
                            1, true, StockValorado.Estado, StockValorado.Articulo, StockValorado.Deposito
                            , StockValorado.Contabilidad, StockValorado.Desde, StockValorado.Hasta, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - EntradasValorado01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockValorado.Estado
                    + " Articulo: " + StockValorado.Articulo
                    + " Deposito: " + StockValorado.Deposito
                    + " Desde: " + StockValorado.Desde.ToString()
                    + " Hasta: " + StockValorado.Hasta.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Valued counterpart of EvolucionFisico01: type 3 in the first slot, otherwise the same
        /// arguments as EntradasValorado01.
        /// </summary>
        public float EvolucionValorado01(DatoStockValoradoRango StockValorado, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockValorado stockValorado = new DotNet.StockValorado(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new PSIGContracts.DatosLlamada(false, Origen);
                return Convert.ToSingle(
                    stockValorado.GetStockValorado_TipoSaldo(
                            3, true, StockValorado.Estado, StockValorado.Articulo, StockValorado.Deposito
                            , StockValorado.Contabilidad, StockValorado.Desde, StockValorado.Hasta, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - EvolucionValorado01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockValorado.Estado
                    + " Articulo: " + StockValorado.Articulo
                    + " Deposito: " + StockValorado.Deposito
                    + " Desde: " + StockValorado.Desde.ToString()
                    + " Hasta: " + StockValorado.Hasta.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns article balances for a state, deposit and date. When no article list is given,
        /// it runs one query for all articles. Otherwise it runs one query per listed article.
        /// Either way, each row returned becomes its own StockFisicoSaldoArticulos entry.
        /// </summary>
        public StockFisicoSaldoArticulos[] ArticulosSaldo_EstadoArticulosDepositofecha(DatoStockFisicoListaArticulo StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                // Results are collected into one list across all queries and copied into an array
                // at the end.
                List<StockFisicoSaldoArticulos> arts = new List<StockFisicoSaldoArticulos>();
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;

                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // A null list and an empty list are treated the same way: both take the
                // all-articles path.
                if (StockFisico.Articulos == null || StockFisico.Articulos.Count == 0)
                {
                    // The all-articles query passes the raw Deposito string. The per-article path
                    // instead converts it with UtilStr.CrearListaDepositos.
                    List<DepositoArticuloSaldo> lisArticulos = stockFisico.GetDepositosArticulosSaldos(
                        StockFisico.Estado, "", StockFisico.Deposito, "", StockFisico.Fecha, empresa, llamada);
                    // A null result from the helper adds nothing, so the method returns an empty
                    // array instead of failing.
                    if (lisArticulos != null)
                        foreach (var item in lisArticulos)
                        {
                            arts.Add(new StockFisicoSaldoArticulos
                            {
                                Articulo = item.Articulo,
                                Saldo = item.Saldo
                            });
                        }

                }
                else
                {
                    // One helper call is made per listed article, all on the same connection. For
                    // example, two articles each found in three deposits give six entries, and
                    // each article code appears three times.
                    foreach (var item in StockFisico.Articulos)
                    {
                        // The deposit string is turned into a list by UtilStr.CrearListaDepositos
                        // before the query, and the partida slot is empty.
                        var depositos = stockFisico.GetDepositosSaldos(StockFisico.Estado, item.Codigo, UtilStr.CrearListaDepositos(StockFisico.Deposito), "", StockFisico.Fecha, empresa, llamada);
                        if (depositos != null)
                            foreach (var dep in depositos)
                            {
                                // The article code comes from the request item, not from the row,
                                // and only the Saldo of each deposit row is kept.
                                arts.Add(new StockFisicoSaldoArticulos
                                {
                                    Articulo = item.Codigo,
                                    Saldo = dep.Saldo
                                });
                            }
                    }
                }
                return arts.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - ArticulosSaldo_EstadoArticulosDepositofecha ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Deposito: " + StockFisico.Deposito
                    + " Fecha: " + StockFisico.Fecha.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// For each requested article, sums the balances of the given states per deposit through
        /// DepositosSaldos_SumaEstadosArticuloFecha. The result is one flat list of article,
        /// deposit, last movement date and balance.
        /// </summary>
        public DepositoArticuloSaldo[] ArticulosDepositoSaldo_EstadoArticulosDepositofecha(DatoStockFisicoDepositoListaArticulo StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                List<DepositoArticuloSaldo> arts = new List<DepositoArticuloSaldo>();
                // The starting list is replaced by the helper's result on each pass, so it only
                // holds the current article's deposits.
                List<DepositoSaldo> out_depositos = new List<DepositoSaldo>();
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;

                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);

                // All queries run on one connection. The number of entries equals the total number
                // of deposit rows returned across all articles.
                foreach (var item in StockFisico.Articulos)
                {
                    // StockFisico.Depositos is passed as given, and the fourth slot is empty.
                    out_depositos = stockFisico.DepositosSaldos_SumaEstadosArticuloFecha
                        (StockFisico.Estado, item.Codigo, StockFisico.Depositos, "", StockFisico.Fecha, empresa, llamada);
                    if (out_depositos != null)
                        foreach (var dep in out_depositos)
                        {
                            // Article comes from the request item. Deposito, FechaUltMov and Saldo
                            // come from the row.
                            arts.Add(new DepositoArticuloSaldo
                            {
                                Articulo = item.Codigo,
                                Deposito = dep.Deposito,
                                FechaUltMov = dep.FechaUltMov,
                                Saldo = dep.Saldo
                            });
                        }
                }

                return arts.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - ArticulosDepositoSaldo_EstadoArticulosDepositofecha ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Fecha: " + StockFisico.Fecha.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns the closing physical balance at StockFisico.Fecha by calling
        /// GetStockFisico_TipoStock with type 0, a null start date and Fecha as the end date.
        /// SaldoInicialFisico01 makes the same call with the end date moved back one day.
        /// </summary>
        public float SaldoFinalFisico01(DatoStockFisico StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");

                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                DatoStockFisicoSaldoProyeccion proyeccion = new DatoStockFisicoSaldoProyeccion
                {
                    Articulo = true,
                    Estado = true,
                    Saldo = true
                };
                if (!string.IsNullOrEmpty(StockFisico.Deposito))
                {
                    proyeccion.Deposito = true;
                }
                // The null start leaves the range open at the beginning, so the balance covers
                // every movement up to Fecha.
                return Convert.ToSingle(
                stockFisico.GetStockFisico_TipoStock(true, 0, StockFisico.Estado, StockFisico.Articulo, StockFisico.Deposito, "", "CT", null, StockFisico.Fecha
                            , proyeccion, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoFinalFisico01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Articulo: " + StockFisico.Articulo
                    + " Deposito: " + StockFisico.Deposito
                    + " Fecha: " + StockFisico.Fecha.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Returns closing balances per article at StockFisico.Fecha by calling
        /// GetStockFisico_TipoStockArticulos with type 0. That helper takes no article argument and
        /// returns a list, which is copied into an array.
        /// </summary>
        public StockFisicoSaldoArticulos[] SaldoFinalFisicoArticulos01(DatoStockFisicoArticulo StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");

                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                DatoStockFisicoSaldoProyeccion proyeccion = new DatoStockFisicoSaldoProyeccion
                {
                    Articulo = true,
                    Estado = true,
                    Saldo = true
                };
                if (!string.IsNullOrEmpty(StockFisico.Deposito))
                {
                    proyeccion.Deposito = true;
                }
                // Same arguments as SaldoFinalFisico01 except that the article argument is absent;
                // the rows come back one per article.
                return
                stockFisico.GetStockFisico_TipoStockArticulos(true, 0, StockFisico.Estado, StockFisico.Deposito, "", "CT", null, StockFisico.Fecha
                            , proyeccion, empresa, llamada).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoFinalFisicoArticulos01 ");
                Util.Tracear(e);
                // The Articulo label is logged with nothing after it, because this request carries
                // no article.
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Articulo: "
                    + " Deposito: " + StockFisico.Deposito
                    + " Fecha: " + StockFisico.Fecha.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Finds the article for a bar code through GetArticulosAlternativos, then returns
        /// SaldoFinalFisico01 for that article with the caller's deposit, state and date. Each call
        /// makes three connection requests: two lookups and one balance query.
        /// </summary>
        public float SaldoFinalFisicoAlternativo01(DatoStockFisicoAlternativo StockFisico, string Origen)
        {
            // This trace line is written on every call, before any lookup, not only on failure.
            Util.Tracear("ImplePSIG - SaldoFinalFisicoAlternativo01: funcion llamada");
            // The lookup runs with a null projection. Its array becomes a list only so it can be
            // counted.
            List<DatoArticuloAlternativo> arts = GetArticulosAlternativos(StockFisico.ArticuloAlternativo, null, Origen).ToList();
            // An empty lookup stops the method with an exception that names the bar code. This
            // part sits outside any try block, so it is not traced under this method's label.
            if (arts.Count() == 0)
                throw new Exception("No existen articulos con codigo de barra: " + StockFisico.ArticuloAlternativo);
            // The lookup runs a second time, on a newly obtained connection, and the first row is
            // taken. Only the first match is used when one bar code maps to several articles.
            DatoArticuloAlternativo art = GetArticulosAlternativos(StockFisico.ArticuloAlternativo, null, Origen).First();
            // A first match whose article code is empty is traced and rejected before any balance
            // query.
            if (art.Articulo == "")
            {
                Util.Tracear("No existe Articulo para el codigo de barras " + StockFisico.ArticuloAlternativo);
                throw new Exception("No existe Articulo para el codigo de barras " + StockFisico.ArticuloAlternativo);
            }

            // Only Articulo, Deposito, Estado and Fecha are copied into the physical stock
            // request.
            DatoStockFisico DatosFisico = new DatoStockFisico();
            DatosFisico.Articulo = art.Articulo;
            DatosFisico.Deposito = StockFisico.Deposito;
            DatosFisico.Estado = StockFisico.Estado;
            DatosFisico.Fecha = StockFisico.Fecha;

            // Failures in the balance query are traced under SaldoFinalFisico01, because that
            // method does the work.
            return SaldoFinalFisico01(DatosFisico, Origen);
        }

        /// <summary>
        /// Returns the physical balance for one batch (partida) at an optional date through
        /// GetSaldoFinalFisicoPartidas, converted to double rather than float, with the fixed
        /// argument "CT".
        /// </summary>
        public double SaldoFinalFisicoPartidas01(string Estado, string Articulo, string Deposito, string Partida, DateTime? Fecha, string p_origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(p_origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, p_origen);
                return Convert.ToDouble(stockFisico.GetSaldoFinalFisicoPartidas(Estado, Articulo, Deposito, Partida, "CT", Fecha, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoFinalFisicoPartidas01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + Estado
                    + " Articulo: " + Articulo
                    + " Deposito: " + Deposito
                    + " Partida: " + Partida
                    + " Fecha: " + (Fecha.HasValue ? Fecha.Value.ToString() : "null")
                    + " Origen: " + p_origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, p_origen);
            }
        }

        /// <summary>
        /// Returns the closing valued balance at StockValorado.Fecha from
        /// GetSaldoFinalStockValorado with the flag true, converted to float.
        /// SaldoInicialValorado01 makes the same call one day earlier.
        /// </summary>
        public float SaldoFinalValorado01(DatoStockValorado StockValorado, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");

                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockValorado stockValorado = new DotNet.StockValorado(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new PSIGContracts.DatosLlamada(false, Origen);
                // Contabilidad is passed from the request, and the date is used as given.
                return Convert.ToSingle(
                    stockValorado.GetSaldoFinalStockValorado(
                            true, StockValorado.Estado, StockValorado.Articulo, StockValorado.Deposito
                            , StockValorado.Contabilidad, StockValorado.Fecha, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoFinalValorado01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockValorado.Estado
                    + " Articulo: " + StockValorado.Articulo
                    + " Deposito: " + StockValorado.Deposito
                    + " Fecha: " + StockValorado.Fecha
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Opening physical balance, computed as the closing balance on the previous day: the same
        /// type 0 query as SaldoFinalFisico01 with Fecha moved back one day.
        /// </summary>
        public float SaldoInicialFisico01(DatoStockFisico StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");

                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                DatoStockFisicoSaldoProyeccion proyeccion = new DatoStockFisicoSaldoProyeccion
                {
                    Articulo = true,
                    Estado = true,
                    Saldo = true
                };
                if (!string.IsNullOrEmpty(StockFisico.Deposito))
                {
                    proyeccion.Deposito = true;
                }
                // AddDays(-1) moves the end of the open range back one day and keeps the time of
                // day. For example, a request for day 10 returns the closing balance at day 9.
                return Convert.ToSingle(
                stockFisico.GetStockFisico_TipoStock(true, 0, StockFisico.Estado, StockFisico.Articulo, StockFisico.Deposito, "", "CT", null, StockFisico.Fecha.AddDays(-1)
                            , proyeccion, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoInicialFisico01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Articulo: " + StockFisico.Articulo
                    + " Deposito: " + StockFisico.Deposito
                    + " Fecha: " + StockFisico.Fecha
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Opening valued balance, taken as the valued closing balance of the previous day. It
        /// calls GetSaldoFinalStockValorado rather than a separate opening-balance helper.
        /// </summary>
        public float SaldoInicialValorado01(DatoStockValorado StockValorado, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");

                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockValorado stockValorado = new DotNet.StockValorado(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                // The only difference from SaldoFinalValorado01 is the AddDays(-1) on the date.
                return Convert.ToSingle(
                    stockValorado.GetSaldoFinalStockValorado(
                            true, StockValorado.Estado, StockValorado.Articulo, StockValorado.Deposito
                            , StockValorado.Contabilidad, StockValorado.Fecha.AddDays(-1), empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldoInicialValorado01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockValorado.Estado
                    + " Articulo: " + StockValorado.Articulo
                    + " Deposito: " + StockValorado.Deposito
                    + " Fecha: " + StockValorado.Fecha
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Returns batch (partida) balances for one state, article and deposit. It wraps these in a
        /// DatosPartida and flattens the nested deposit, article and partida result from
        /// GetPartidasSaldos.
        /// </summary>
        public PartidaSaldo[] SaldosPartidas01(string Estado, string Articulo, string Deposito, DateTime? Fecha, string p_origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(p_origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, p_origen);
                // Each collection holds exactly one entry: the article, the deposit and a single
                // "" partida.
                var datos = new DatosPartida();
                datos.Estado = Estado;
                
                datos.Articulos = new CollectionArticulos();
                datos.Articulos.Add(Articulo);
                datos.Depositos = new CollectionDepositos();
                datos.Depositos.Add(Deposito);
                datos.Partidas = new CollectionPartidas();
                datos.Partidas.Add("");
                // The helper returns a list of deposits, each with article entries, each with
                // partidas. The loops below walk all three levels.
                List<DepositoArticuloPartida> dep_art_part = stockFisico.GetPartidasSaldos(datos, Fecha, empresa, llamada);
                List<PartidaSaldo> partidasSaldos = new List<PartidaSaldo>();
                // Example: one deposit with one article holding three partidas gives three
                // PartidaSaldo entries. Two deposits of that shape give six.
                foreach (var deposito in dep_art_part)
                {
                    foreach (var artpart in deposito.ArticulosPartidas)
                    {
                        foreach (var item in artpart.Partidas)
                        {
                            PartidaSaldo objPS = new PartidaSaldo();
                            // Descripcion and Vencimiento come from the deposit level, not the
                            // partida. Every partida under the same deposit therefore gets the
                            // same description and due date.
                            objPS.Descripcion = deposito.Descripcion;
                            objPS.Partida = item.Partida;
                            objPS.Saldo = item.Saldo;
                            objPS.Vencimiento = deposito.Vencimiento;
                            partidasSaldos.Add(objPS);
                        }
                    }
                }

                return partidasSaldos.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldosPartidas01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + Estado
                    + " Articulo: " + Articulo
                    + " Deposito: " + Deposito
                    + " Fecha: " + (Fecha.HasValue ? Fecha.Value.ToString() : "null")
                    + " Origen: " + p_origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, p_origen);
            }
        }


        /// <summary>
        /// Returns GetPartidasSaldos results reshaped to one DepositoArticulosPartidas per deposit.
        /// The caller's DatosPartida is passed on unchanged.
        /// </summary>
        public DepositoArticulosPartidas[] DepositosArticulosPartidas_EstadosDepositosArticulosPartidas(DatosPartida Datos,
            DateTime? Fecha, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                List<DepositoArticuloPartida> dep_art_part = stockFisico.GetPartidasSaldos(Datos, Fecha, empresa, llamada);
                List<DepositoArticulosPartidas> depArtPart = new List<DepositoArticulosPartidas>();
                // Only Deposito and ArticulosPartidas are copied. The nested article and partida
                // list is handed over as the same object the helper returned, not a copy.
                foreach (var deposito in dep_art_part)
                {
                    DepositoArticulosPartidas objDAP = new DepositoArticulosPartidas();
                    objDAP.Deposito = deposito.Deposito;
                    objDAP.ArticulosPartidas = deposito.ArticulosPartidas;
                    depArtPart.Add(objDAP);

                }

                return depArtPart.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SaldosPartidas01 ");
                Util.Tracear(e);
                // Only the state, date and origin are logged. The article, deposit and partida
                // lists inside Datos are not written to the trace.
                Util.Tracear("Parametros - "
                    + "Estado: " + Datos.Estado
                    + " Fecha: " + (Fecha.HasValue ? Fecha.Value.ToString() : "null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Same as EntradasFisico01 except that GetStockFisico_TipoStock is called with type 4. The
        /// helper is built after the projection here, which does not change the result.
        /// </summary>
        public float SalidasFisico01(DatoStockFisicoRango StockFisico, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                PSIGContracts.DatosLlamada llamada = new DatosLlamada(false, Origen);
                DatoStockFisicoSaldoProyeccion proyeccion = new DatoStockFisicoSaldoProyeccion
                {
                    Articulo = true,
                    Estado = true,
                    Saldo = true
                };
                if (!string.IsNullOrEmpty(StockFisico.Deposito))
                {
                    proyeccion.Deposito = true;
                }
                DotNet.StockFisico stockFisico = new DotNet.StockFisico(empresa.TipoBaseDatos);
                // Type 4 sets this call apart from the entries (1), evolution (3) and balance (0)
                // calls that share the same argument layout.
                return Convert.ToSingle(
                    stockFisico.GetStockFisico_TipoStock(true, 4, StockFisico.Estado, StockFisico.Articulo, StockFisico.Deposito, "", "CT", StockFisico.Desde, StockFisico.Hasta
                            , proyeccion, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SalidasFisico01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockFisico.Estado
                    + " Articulo: " + StockFisico.Articulo
                    + " Deposito: " + StockFisico.Deposito
                    + " Desde: " + StockFisico.Desde.ToString()
                    + " Hasta: " + StockFisico.Hasta.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Valued counterpart of SalidasFisico01: type 4 in the first slot of
        /// GetStockValorado_TipoSaldo, otherwise the same arguments as EntradasValorado01.
        /// </summary>
        public float SalidasValorado01(DatoStockValoradoRango StockValorado, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.StockValorado stockValorado = new DotNet.StockValorado(empresa.TipoBaseDatos);
                PSIGContracts.DatosLlamada llamada = new PSIGContracts.DatosLlamada(false, Origen);
                return Convert.ToSingle(
                    stockValorado.GetStockValorado_TipoSaldo(
                            4, true, StockValorado.Estado, StockValorado.Articulo, StockValorado.Deposito
                            , StockValorado.Contabilidad, StockValorado.Desde, StockValorado.Hasta, empresa, llamada));
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - SalidasValorado01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Estado: " + StockValorado.Estado
                    + " Articulo: " + StockValorado.Articulo
                    + " Deposito: " + StockValorado.Deposito
                    + " Desde: " + StockValorado.Desde.ToString()
                    + " Hasta: " + StockValorado.Hasta.ToString()
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        #endregion
        #region Datos Entidad

        /// <summary>
        /// Returns code records that match the DatoCodigo example, with columns chosen by
        /// Proyeccion. Both objects go straight to DatosEntidades.GetCodigos.
        /// </summary>
        public DatoCodigo[] GetCodigos01(DatoCodigo Codigo, DatoCodigoProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                // No ordering or projection is applied here. The helper's list is returned as an
                // array in its original order.
                return datosEntidad.GetCodigos(Codigo, Proyeccion, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetCodigos01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Codigo: " + Codigo.Codigo
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Nullable-field variant of GetCodigos01 using GetCodigosNull. It passes null in the group
        /// slot, so it runs the same query as GetCodigosPorGrupoEconomico without a group.
        /// </summary>
        public DatoCodigoNull[] GetCodigos02(DatoCodigoNull Codigo, DatoCodigoProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                // The leading null is the economic group argument that GetCodigosPorGrupoEconomico
                // fills in.
                return datosEntidad.GetCodigosNull(null, Codigo, Proyeccion, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetCodigos02 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Codigo: " + Codigo.Codigo
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns the codes linked to an auxiliary account through GetCodigosFromCuentaAuxiliar,
        /// with the given projection and no further filter.
        /// </summary>
        public DatoCodigo[] GetCodigosPorCuenta01(string CuentaAuxiliar, DatoCodigoProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return datosEntidad.GetCodigosFromCuentaAuxiliar(CuentaAuxiliar, Proyeccion, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetCodigosPorCuenta01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Cuenta Aux: " + CuentaAuxiliar
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Like GetCodigosPorCuenta01 but also filters by a nullable Codigo example through
        /// GetCodigosFromCuentaAuxiliarFiltrado.
        /// </summary>
        public DatoCodigoNull[] GetCodigosPorCuenta02(string CuentaAuxiliar, DatoCodigoNull Codigo, DatoCodigoProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return datosEntidad.GetCodigosFromCuentaAuxiliarFiltrado(CuentaAuxiliar, Codigo, Proyeccion, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetCodigosPorCuenta02 ");
                Util.Tracear(e);
                // A null Codigo.Codigo is logged as the text Null, so an unset filter shows
                // clearly in the trace.
                Util.Tracear("Parametros - "
                    + "Cuenta Aux: " + CuentaAuxiliar
                    + " Codigo: " + (Codigo.Codigo != null ? Codigo.Codigo : "Null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Calls GetCodigosNull with the given group, making it the grouped form of GetCodigos02.
        /// </summary>
        public DatoCodigoNull[] GetCodigosPorGrupoEconomico(string GrupoEconomico, DatoCodigoNull Codigo, DatoCodigoProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return datosEntidad.GetCodigosNull(GrupoEconomico, Codigo, Proyeccion, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetCodigosPorGrupoEconomico ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Grupo Ec" + GrupoEconomico
                    + "Codigo: " + Codigo.Codigo
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns exchange rates for a currency at a required date by calling GetTipoCambio with
        /// the third argument true. GetTipoCambio02 makes the same call with that argument and a
        /// nullable date both chosen by the caller.
        /// </summary>
        public List<DatoTipoCambio> GetTipoCambio(string Moneda, DateTime Fecha, string p_origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(p_origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);

                // The true here is passed in the same slot that GetTipoCambio02 fills from its
                // FechaExacta parameter.
                return datosEntidad.GetTipoCambio(Moneda, Fecha, true, empresa);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetTipoCambio ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Moneda: " + Moneda
                    + " Fecha: " + Fecha.ToString()
                    + " Origen: " + p_origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, p_origen);
            }
        }
        /// <summary>
        /// Lets the caller pass a null date and choose FechaExacta. Both values go to GetTipoCambio
        /// unchanged.
        /// </summary>
        public List<DatoTipoCambio> GetTipoCambio02(string Moneda, DateTime? Fecha, bool FechaExacta, string p_origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(p_origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return datosEntidad.GetTipoCambio(Moneda, Fecha, FechaExacta, empresa);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetTipoCambio02 ");
                Util.Tracear(e);
                // A nullable DateTime with no value gives an empty string from ToString, so an
                // omitted date appears as nothing after the Fecha label.
                Util.Tracear("Parametros - "
                    + "Moneda: " + Moneda
                    + " Fecha: " + Fecha.ToString()
                    + " Origen: " + p_origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, p_origen);
            }
        }
        /// <summary>
        /// Returns families matching the example through GetFamilas with the given projection. It
        /// also writes a trace line before and after each step, so the log shows how far a call got
        /// when it failed.
        /// </summary>
        public DatoFamilia[] GetFamilias01(DatoFamilia Familia, DatoFamiliaProyeccion Proyeccion, string Origen)
        {
            // This and the following step traces run on every call, not only on failure.
            Util.Tracear("entro a get familia");
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                Util.Tracear("antes de connection");
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                Util.Tracear("dsp de connection");
                if (empresa == null)
                    throw new Exception("Empresa nula");
                Util.Tracear("paso connection == null");
                OdbcConnection odbcCon = empresa.OdbcConn;
                Util.Tracear("paso odcconn = connection.odbcconn");

                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                Util.Tracear("paso datosent");
                // The helper method is spelled GetFamilas, and the list it returns is copied into
                // an array.
                return datosEntidad.GetFamilas(Familia, Proyeccion, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetFamilias01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Familia: " + Familia.Familia
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns schedules matching the DatoHorario example with the given projection. Only
        /// TipoHora is logged when the call fails.
        /// </summary>
        public DatoHorario[] GetHorarios(DatoHorario Horario, DatoHorarioProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return datosEntidad.GetHorarios(Horario, Proyeccion, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetHorarios ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Horario: " + Horario.TipoHora
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Returns discount tiers from GetEscalDtn. They are sorted by the key the request did not
        /// fix, and then by validity start when a validity date was given.
        /// </summary>
        public DatoEscalDtResponse[] GetEscalasDescuento(DatoEscalDtRequest DatoEscalDt, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                List<DatoEscalDtResponse> datosOut = datosEntidad.GetEscalDtn(DatoEscalDt, empresa);
                // When a Codigo is given, the rows differ by ArticuloFamilia, so that column
                // becomes the sort key.
                if (!string.IsNullOrEmpty(DatoEscalDt.Codigo))
                {
                    datosOut = datosOut.OrderBy(x => x.ArticuloFamilia).ToList();
                }
                else if (!string.IsNullOrEmpty(DatoEscalDt.ArticuloFamilia))
                {
                    datosOut = datosOut.OrderBy(x => x.Codigo).ToList();
                }
                else
                {
                    // When neither filter is set, rows are ordered by Codigo and then by
                    // ArticuloFamilia.
                    datosOut = datosOut.OrderBy(x => x.Codigo).ThenBy(x => x.ArticuloFamilia).ToList();
                }
                // OrderBy is stable, so this second sort keeps the earlier order among rows with
                // the same FechaVigenciaDesde. For example, two tiers starting on the same day
                // stay sorted by Codigo.
                if (DatoEscalDt.FechaVigencia != null)
                {
                    datosOut = datosOut.OrderBy(x => x.FechaVigenciaDesde).ToList();
                }
                return datosOut.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetEscalasDescuento ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "DatoEscalDt: Tipo: " + DatoEscalDt.EsArticuloOFamilia
                    + " ArtiFami: " + DatoEscalDt.ArticuloFamilia
                    + " Codigo: " + DatoEscalDt.Codigo
                    + " FechaVigencia: " + DatoEscalDt.FechaVigencia
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns rubros matching the DatoRubro example. Unlike most lookups here, it takes no
        /// projection.
        /// </summary>
        public DatoRubro[] GetRubros(DatoRubro Rubro, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return datosEntidad.GetRubros(Rubro, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetRubros ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Rubro: " + Rubro.Rubro
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Returns true when GetDatoUsuario finds at least one row for the given user, and false
        /// when it finds none. The connection request uses a second argument, true.
        /// </summary>
        public bool Login(DatoUsuario DatoUsuario, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                // This is the only GetConnectionFromConnectionManager call in this class that
                // passes the extra true.
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen, true);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                // Only the existence of a first row is checked; the user data is not returned to
                // the caller.
                return datosEntidad.GetDatoUsuario(DatoUsuario, empresa).FirstOrDefault() != null;
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - Login ");
                Util.Tracear(e);
                // Only Usuario is logged; no other DatoUsuario field is written to the trace.
                Util.Tracear("Parametros - "
                    + "Usuario: " + DatoUsuario.Usuario
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns articles for the example. The caller's Proyeccion is changed before the query so
        /// attribute data is loaded, and when named fields were requested each row is then cut down
        /// with Util.Proyectar.
        /// </summary>
        public DatoArticulo[] GetArticulos01(DatoArticulo Articulo, DatoArticuloProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                // Util.GetValoresProyeccion gives the list of requested field names, or null. Null
                // sends the method down the full-row path.
                var proyeccionAux = Util.GetValoresProyeccion(Proyeccion);
                // With no named fields, both attribute flags are switched on, so the query loads
                // attributes and the rows are returned without Util.Proyectar.
                if (proyeccionAux == null)
                {
                    Proyeccion.Atributos = true;
                    Proyeccion.ListaAtributos = true;
                }
                else
                {
                    // The entry Atributos sets the query flag and is renamed Atributo in the name
                    // list, so Util.Proyectar receives the singular form.
                    if (proyeccionAux.Contains("Atributos"))
                    {
                        Proyeccion.Atributos = true;
                        int i = proyeccionAux.FindIndex(x => x.Equals("Atributos"));
                        proyeccionAux[i] = "Atributo";
                    }
                    if (proyeccionAux.Contains("ListaAtributos"))
                        Proyeccion.ListaAtributos = true;
                }
                // The query sees the flags set above. Changes to Proyeccion are visible to the
                // caller after the call returns.
                List<DatoArticulo> articulos = datosEntidad.GetArticulos(Articulo, Proyeccion, empresa);
                // Projection is skipped when no names were requested or when the query returned no
                // rows. In both cases the helper's list is returned as it is.
                if (proyeccionAux != null && articulos.Count > 0)
                {
                    List<DatoArticulo> articulosAux = new List<DatoArticulo>();
                    foreach (var item in articulos)
                    {
                        // Util.Proyectar returns an object that is cast back to DatoArticulo, one
                        // per row, in the same order.
                        DatoArticulo artAux = (DatoArticulo)Util.Proyectar(item, proyeccionAux);
                        articulosAux.Add(artAux);
                    }
                    return articulosAux.ToArray();
                }
                return articulos.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetArticulos01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Articulo: " + Articulo.Articulo
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Nullable-field variant of GetArticulos01 using GetArticulosNull with a trailing false.
        /// Its defaults differ: with no named fields it switches on ListaAtributos, ListaVinculos
        /// and Ubicacion instead of Atributos.
        /// </summary>
        public DatoArticuloNull[] GetArticulos02(DatoArticuloNull Articulo, DatoArticuloNullProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                var proyeccionAux = Util.GetValoresProyeccion(Proyeccion);
                if (proyeccionAux == null)
                {
                    // These three flags are set only when the projection names nothing; Atributos
                    // is left as the caller set it.
                    Proyeccion.ListaAtributos = true;
                    Proyeccion.ListaVinculos = true;
                    Proyeccion.Ubicacion = true;
                }
                else
                {
                    // The same Atributos rename as in GetArticulos01, so Util.Proyectar receives
                    // Atributo.
                    if (proyeccionAux.Contains("Atributos"))
                    {
                        Proyeccion.Atributos = true;
                        int i = proyeccionAux.FindIndex(x => x.Equals("Atributos"));
                        proyeccionAux[i] = "Atributo";
                    }
                    if (proyeccionAux.Contains("ListaAtributos"))
                        Proyeccion.ListaAtributos = true;
                }
                // The trailing false is fixed by this method and is not exposed to callers.
                List<DatoArticuloNull> articulos = datosEntidad.GetArticulosNull(Articulo, Proyeccion, empresa, false);
                if (proyeccionAux != null && articulos.Count > 0)
                {
                    List<DatoArticuloNull> articulosAux = new List<DatoArticuloNull>();
                    foreach (var item in articulos)
                    {
                        DatoArticuloNull artAux = (DatoArticuloNull)Util.Proyectar(item, proyeccionAux);
                        articulosAux.Add(artAux);
                    }
                    return articulosAux.ToArray();
                }
                return articulos.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetArticulos02 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Articulo: " + Articulo.Articulo
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns the units for one article code through GetArticulosUnidades, with no projection
        /// or sorting.
        /// </summary>
        public DatoArticuloUnidades[] GetArticulosUnidades(string Articulo, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return datosEntidad.GetArticulosUnidades(Articulo, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetArticulosUnidades ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Articulo: " + Articulo
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Returns prices for the example article through GetArticulosPrecio with the flag false.
        /// No projection step is applied to the rows.
        /// </summary>
        public DatoArticuloPrecio[] GetArticulosPrecio01(DatoArticuloPrecio p_datoArticulo, DatoArticuloPrecio p_datoArticuloProyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);

                return datosEntidad.GetArticulosPrecio(p_datoArticulo, empresa, false).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetArticulosPrecio01 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Articulo: " + p_datoArticulo.Articulo
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Same query as GetArticulosPrecio01, followed by Util.Proyectar on each row when the
        /// projection names fields and rows were returned.
        /// </summary>
        public DatoArticuloPrecio[] GetArticulosPrecios02(DatoArticuloPrecio pDatoArticulo, DatoArticuloPrecioProyeccion p_datoArticuloProyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                List<DatoArticuloPrecio> articulosPrecios = datosEntidad.GetArticulosPrecio(pDatoArticulo, empresa, false);
                // The projection is worked out after the query, so it only narrows what is
                // returned and never changes what is read from the database.
                var proyeccionAux = Util.GetValoresProyeccion(p_datoArticuloProyeccion);
                if (proyeccionAux != null && articulosPrecios.Count > 0)
                {
                    List<DatoArticuloPrecio> articulosPreciosAux = new List<DatoArticuloPrecio>();
                    foreach (var item in articulosPrecios)
                    {
                        DatoArticuloPrecio artAux = (DatoArticuloPrecio)Util.Proyectar(item, proyeccionAux);
                        articulosPreciosAux.Add(artAux);
                    }
                    return articulosPreciosAux.ToArray();
                }
                return articulosPrecios.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetArticulosPrecio02 ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Articulo: " + pDatoArticulo.Articulo
                    + " Lista de Precio: " + pDatoArticulo.Lista
                    + "Moneda: " + pDatoArticulo.Moneda
                    + " Precio: " + pDatoArticulo.Precio
                    + " Fecha: " + pDatoArticulo.Fecha
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Builds one ArticuloPrecio per article with its prices across every requested list. It
        /// makes one GetArticulosPrecio call per article and list pair. For example, three articles
        /// and two lists mean six queries on one connection. With no article list, it queries each
        /// list for all articles.
        /// </summary>
        public ArticuloPrecio[] PrecioMonedaUnidad_ArticulosListas(CollectionArticulos Articulos, DatoArticulosPreciosRequest pDatoArticulo, DatoArticuloPrecioProyeccion p_datoArticuloProyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                List<ArticuloPrecio> artpre = new List<ArticuloPrecio>();
                // A single request object is reused inside each article loop, and only Lista is
                // overwritten for each price list.
                DatoArticuloPrecio datoArtNorequest;
                // A null collection sends the method to the all-articles branch. An empty,
                // non-null collection adds nothing and returns an empty array.
                if (Articulos != null)
                {
                    foreach (var item in Articulos)
                    {
                        // A new request is made per article, so the Lista value from the previous
                        // article does not carry over.
                        datoArtNorequest = new DatoArticuloPrecio();
                        datoArtNorequest.Articulo = item;
                        ArticuloPrecio artials = new ArticuloPrecio();
                        artials.Articulo = item;
                        artials.Precios = new List<ListaDePreciosResponse>();
                        // Every price list in the request is queried for this article, in the
                        // order the lists were given.
                        foreach (var item2 in pDatoArticulo.Listas)
                        {
                            datoArtNorequest.Lista = item2.Nombre;

                            // Each result row becomes one ListaDePreciosResponse, so a list that
                            // returns two prices adds two entries.
                            List<DatoArticuloPrecio> articulosPrecios = datosEntidad.GetArticulosPrecio(datoArtNorequest, empresa, false);
                            // The projection is worked out again for each list, giving the same
                            // names every time; it only decides whether the rows pass through
                            // Util.Proyectar first.
                            var proyeccionAux = Util.GetValoresProyeccion(p_datoArticuloProyeccion);
                            if (proyeccionAux != null && articulosPrecios.Count > 0)
                            {
                                List<DatoArticuloPrecio> articulosPreciosAux = new List<DatoArticuloPrecio>();
                                foreach (var item3 in articulosPrecios)
                                {
                                    DatoArticuloPrecio artAux = (DatoArticuloPrecio)Util.Proyectar(item3, proyeccionAux);
                                    articulosPreciosAux.Add(artAux);
                                }
                                // After projection, the response is still built from the projected
                                // rows' Lista, Fecha, Moneda, Precio and Unidad. Fields cut by the
                                // projection come through as whatever Util.Proyectar left in them.
                                foreach (var item4 in articulosPreciosAux)
                                {
                                    ListaDePreciosResponse preli = new ListaDePreciosResponse();
                                    preli.Nombre = item4.Lista;
                                    preli.Fecha = item4.Fecha;
                                    preli.Moneda = item4.Moneda;
                                    preli.Precio = item4.Precio;
                                    preli.Unidad = item4.Unidad;
                                    artials.Precios.Add(preli);
                                }
                            }
                            else
                            {
                                // Without named fields, the rows are mapped directly with the same
                                // five fields.
                                foreach (var item3 in articulosPrecios)
                                {
                                    ListaDePreciosResponse preli = new ListaDePreciosResponse();
                                    preli.Nombre = item3.Lista;
                                    preli.Fecha = item3.Fecha;
                                    preli.Moneda = item3.Moneda;
                                    preli.Precio = item3.Precio;
                                    preli.Unidad = item3.Unidad;
                                    artials.Precios.Add(preli);
                                }
                            }
                        }
                        // An article is added only when at least one list was requested and at
                        // least one price was found. Articles with no prices in any list are left
                        // out of the result.
                        if (pDatoArticulo.Listas.Count() > 0 && artials.Precios.Count > 0)
                            artpre.Add(artials);
                    }
                }
                else
                {
                    // The all-articles branch uses an empty article code in the request and
                    // gathers every returned price into a single ArticuloPrecio.
                    datoArtNorequest = new DatoArticuloPrecio();
                    datoArtNorequest.Articulo = "";
                    ArticuloPrecio artials = new ArticuloPrecio();
                    artials.Precios = new List<ListaDePreciosResponse>();
                    foreach (var item2 in pDatoArticulo.Listas)
                    {
                        datoArtNorequest.Lista = item2.Nombre;

                        List<DatoArticuloPrecio> articulosPrecios = datosEntidad.GetArticulosPrecio(datoArtNorequest, empresa, false);
                        var proyeccionAux = Util.GetValoresProyeccion(p_datoArticuloProyeccion);
                        if (proyeccionAux != null && articulosPrecios.Count > 0)
                        {
                            List<DatoArticuloPrecio> articulosPreciosAux = new List<DatoArticuloPrecio>();
                            foreach (var item3 in articulosPrecios)
                            {
                                // Articulo is set only in the projected branch, from each row in
                                // turn, so it ends up holding the code of the last row processed.
                                artials.Articulo = item3.Articulo;
                                DatoArticuloPrecio artAux = (DatoArticuloPrecio)Util.Proyectar(item3, proyeccionAux);
                                articulosPreciosAux.Add(artAux);
                            }
                            foreach (var item4 in articulosPreciosAux)
                            {
                                ListaDePreciosResponse preli = new ListaDePreciosResponse();
                                preli.Nombre = item4.Lista;
                                preli.Fecha = item4.Fecha;
                                preli.Moneda = item4.Moneda;
                                preli.Precio = item4.Precio;
                                preli.Unidad = item4.Unidad;
                                artials.Precios.Add(preli);
                            }
                        }
                        else
                        {
                            foreach (var item3 in articulosPrecios)
                            {
                                ListaDePreciosResponse preli = new ListaDePreciosResponse();
                                preli.Nombre = item3.Lista;
                                preli.Fecha = item3.Fecha;
                                preli.Moneda = item3.Moneda;
                                preli.Precio = item3.Precio;
                                preli.Unidad = item3.Unidad;
                                artials.Precios.Add(preli);
                            }
                        }
                    }
                    // Same condition as the per-article branch: a single aggregate entry is added
                    // only if some price was found.
                    if (pDatoArticulo.Listas.Count() > 0 && artials.Precios.Count > 0)
                        artpre.Add(artials);
                }
                return artpre.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - PrecioMonedaUnidad_ArticulosListas ");
                Util.Tracear(e);
                // Only the first article and the first list name are logged. An empty or null
                // collection is logged as an empty string.
                Util.Tracear("Parametros - "
                    + "Articulo: " + (Articulos != null ? Articulos.FirstOrDefault() : "")
                    + " Lista de Precio: " + (pDatoArticulo.Listas.FirstOrDefault() != null ? pDatoArticulo.Listas.FirstOrDefault().Nombre : "")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        /// <summary>
        /// Returns current and previous prices from GetArticulosPrecio_PrecioAnt with the flag
        /// false, then projects each row when the projection names fields and rows were found.
        /// </summary>
        public DatoArticuloPrecioActualAnterior[] GetArticulosPrecioActualAnterior(DatoArticuloPrecioActualAnterior pDatoArticulo, DatoArticuloPrecioActualAntProyeccion pDatoArticuloProyeccion, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                List<DatoArticuloPrecioActualAnterior> articulosPreciosAct_Ant = datosEntidad.GetArticulosPrecio_PrecioAnt(pDatoArticulo, empresa, false);
                var proyeccionAux = Util.GetValoresProyeccion(pDatoArticuloProyeccion);
                if (proyeccionAux != null && articulosPreciosAct_Ant.Count > 0)
                {
                    List<DatoArticuloPrecioActualAnterior> articulosPreciosAux = new List<DatoArticuloPrecioActualAnterior>();
                    foreach (DatoArticuloPrecioActualAnterior item in articulosPreciosAct_Ant)
                    {
                        // Each row is cast back to DatoArticuloPrecioActualAnterior after
                        // Util.Proyectar, and the order of the rows is kept.
                        DatoArticuloPrecioActualAnterior artAux = (DatoArticuloPrecioActualAnterior)Util.Proyectar(item, proyeccionAux);
                        articulosPreciosAux.Add(artAux);
                    }
                    return articulosPreciosAux.ToArray();
                }
                return articulosPreciosAct_Ant.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetArticulosPrecioActualAnterior ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Articulo: " + pDatoArticulo.Articulo
                    + " Lista de Precio: " + pDatoArticulo.Lista
                    + "Moneda: " + pDatoArticulo.Moneda
                    + " Precio: " + pDatoArticulo.Precio
                    + " Fecha: " + pDatoArticulo.Fecha
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Returns the articles linked to a bar code from GetArticuloAlternativo, projected when
        /// the projection names fields. SaldoFinalFisicoAlternativo01 calls this method with a null
        /// projection.
        /// </summary>
        public DatoArticuloAlternativo[] GetArticulosAlternativos(string CodigoBarra, DatoArticuloAlternativoProyeccion Proyeccion, string Origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                List<DatoArticuloAlternativo> arts = datosEntidad.GetArticuloAlternativo(CodigoBarra, empresa);
                var proyeccionAux = Util.GetValoresProyeccion((object)Proyeccion);
                // Rows are projected only when the helper returned a list and the projection names
                // fields. An empty list passes through this branch and comes back as an empty
                // array.
                if (proyeccionAux != null && arts != null)
                {
                    List<DatoArticuloAlternativo> articulosAux = new List<DatoArticuloAlternativo>();
                    foreach (var item in arts)
                    {
                        DatoArticuloAlternativo artAux = (DatoArticuloAlternativo)Util.Proyectar(item, proyeccionAux);
                        articulosAux.Add(artAux);
                    }
                    return articulosAux.ToArray();
                }
                return arts.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetArticulosAlternativos ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Codigo Barra: " + CodigoBarra
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }
        /// <summary>
        /// Wraps the variety text in a DatoTipoVariedad with only Variedad set and returns the
        /// helper's list directly, without copying it into an array.
        /// </summary>
        public List<DatoTipoVariedad> GetTipoVariedad(string tipoVariedad, string origen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.DatosEntidades datosEntidad = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                var datos = new DatoTipoVariedad { Variedad = tipoVariedad };
                return datosEntidad.GetTipoVariedad(datos, empresa);
            }
            catch (Exception ex)
            {
                Util.Tracear("ImplePSIG - GetTipoVariedad ");
                Util.Tracear(ex);
                Util.Tracear("Parametros - "
                    + "Tipo Variedad: " + tipoVariedad
                    + " Origen: " + origen);
                throw ex;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, origen);
            }
        }
        #endregion


        /// <summary>
        /// Returns the invoice contracts for one document identified by date, document type and
        /// number, through CalculoVirtualDotNet.GetFacturaContract.
        /// </summary>
        public List<PSIGContracts.FacturaContract> GetFactura(DateTime pFecha, string pTipoDoc, int pNumero, string pOrigen)
        {
            List<FacturaContract> listaOut;
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                // This helper is built from the connection string, not from the connection's
                // database type.
                DotNet.CalculoVirtualDotNet calculo = new DotNet.CalculoVirtualDotNet(ConnectionString1);
                List<DataRow> listaTransacciones = null;
                // The date is sent as yyyy-MM-dd text and the number as its decimal string, so the
                // helper receives text keys. A null transaction list is passed in the slot before
                // the origin.
                listaOut = calculo.GetFacturaContract(pFecha.ToString("yyyy-MM-dd"), pTipoDoc, pNumero.ToString()
                    , empresa, listaTransacciones, pOrigen);
            }
            catch (Exception e)
            {
                Util.Tracear("ImplePSIG - GetFactura ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Fecha: " + pFecha
                    + " TipoDoc: " + pTipoDoc
                    + " Numero: " + pNumero
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
            // The return comes after finally. It is reached only when GetFacturaContract
            // succeeded, because the catch block always rethrows and so listaOut is assigned
            // whenever this line runs.
            return listaOut;
        }

        /// <summary>
        /// Returns only the Numero of the first local from ObtenerNumeradoraUtilizar, called with
        /// the flag true and -1. GetNumera uses false and returns the whole response. SetNumera
        /// passes the caller's number instead of -1.
        /// </summary>
        public int Numera(string pNumerador, string pLocal, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.TipoNumerador tipoNumerador = new DotNet.TipoNumerador(ConnectionString1);
                // The true flag and -1 are the two values that set this call apart from GetNumera
                // and SetNumera.
                ResponseNumerador respuesta = tipoNumerador.ObtenerNumeradoraUtilizar(pNumerador, pLocal, true, -1, empresa);
                // Only the first entry in Locales is read; any other locals in the response are
                // ignored.
                return respuesta.Locales.FirstOrDefault().Numero;
            }
            catch (Exception e)
            {
                Util.Tracear(" Numera ");
                Util.Tracear(e);
                Util.Tracear("Parametros - " + "Numerador: " + pNumerador + " Local " + pLocal + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Same numbering lookup as Numera but with the flag false. The full ResponseNumerador is
        /// returned so the caller can read every local.
        /// </summary>
        public ResponseNumerador GetNumera(string pNumerador, string pLocal, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.TipoNumerador tipoNumerador = new DotNet.TipoNumerador(ConnectionString1);
                // The false flag here is the only argument that differs from Numera's call.
                ResponseNumerador respuesta = tipoNumerador.ObtenerNumeradoraUtilizar(pNumerador, pLocal, false, -1, empresa);
                return respuesta;
            }
            catch (Exception e)
            {
                Util.Tracear(" Numera ");
                Util.Tracear(e);
                // This method uses the same trace label as Numera and SetNumera, so the parameter
                // line is what tells the three apart.
                Util.Tracear("Parametros - " + "Numerador: " + pNumerador + " Local " + pLocal + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Calls the numbering helper with the flag true and the number given in pLocales.Numero,
        /// in the slot where Numera passes -1. The local is taken from pLocales.Local.
        /// </summary>
        public ResponseNumerador SetNumera(string pNumerador, LocalNumero pLocales, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DotNet.TipoNumerador tipoNumerador = new DotNet.TipoNumerador(ConnectionString1);
                ResponseNumerador respuesta = tipoNumerador.ObtenerNumeradoraUtilizar(pNumerador, pLocales.Local, true, pLocales.Numero, empresa);
                return respuesta;
            }
            catch (Exception e)
            {
                Util.Tracear(" Numera ");
                Util.Tracear(e);
                // pLocales is joined as an object, so the trace shows its ToString value rather
                // than its Local and Numero fields.
                Util.Tracear("Parametros - " + "Numerador: " + pNumerador + " Local " + pLocales + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Returns time entries (boletas) selected by client, technician, date and number ranges,
        /// pending flag, billing, contract and a minimum number of minutes through
        /// Boletas.GetHoras.
        /// </summary>
        public BoletasCliente[] GetHoras(RangoString pClientes, RangoString pTecnicos, RangoDateTime pFechas, RangoDouble pBoletas, bool pSoloPendientes, string pFacturacion, string pContrato, int pMinutosMinimos, string pOrigen)
        {
            List<BoletasCliente> listaBoletas = new List<BoletasCliente>();

            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                // Uses the three-argument DatosLlamada with an extra false, as
                // EvolucionSaldosContables does.
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.Boletas bol = new DotNet.Boletas(ConnectionString1);
                return bol.GetHoras(pClientes, pTecnicos, pFechas, pBoletas, pSoloPendientes, pFacturacion, pContrato, pMinutosMinimos, empresa, llamada).ToArray();
            }
            catch (Exception e)
            {
                // Only the label and the exception are traced; the range arguments are not written
                // to the log.
                Util.Tracear(" GetHoras ");
                Util.Tracear(e);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Obtenemos las acciones automaticas de la tabla AccionesAuto
        /// </summary>
        /// <param name="pNumeroTransaccion"></param>
        /// <param name="pOrigen"></param>
        /// <returns></returns>
        public Variable[] GetAccionesAutomaticas(string pNumeroTransaccion, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            // Starts as an empty list and is replaced only by a successful helper call, so a
            // failure returns an empty array.
            List<Variable> variables = new List<Variable>();
            try
            {
                DotNet.Acciones acciones = new DotNet.Acciones(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                variables = acciones.GetAccionesAutomaticas(pNumeroTransaccion, empresa);

                return variables.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" GetAccionesAutomaticas ");
                Util.Tracear(e);
                // The exception is traced and then dropped. The caller cannot tell a failure from
                // a transaction that has no automatic actions.
                return variables.ToArray();
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Grabar Acciones automaticas en la tabla AccionesAuto
        /// </summary>
        /// <param name="pNombreAccion">Nombre de la accion</param>
        /// <param name="pVariables">Variables de la accion</param>
        /// <param name="pOrigen">Base de datos a la que se conecta</param>
        /// <returns></returns>
        public string SetAccionesAutomaticas(string pNombreAccion, List<Variable> pVariables, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            // Starts empty and is returned only after SetAccionesAutomaticas succeeds. A failure
            // is rethrown instead of returning it.
            string resultado = "";
            try
            {
                DotNet.Acciones acciones = new DotNet.Acciones(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                resultado = acciones.SetAccionesAutomaticas(pNombreAccion, pVariables, empresa);

                return resultado;
            }
            catch (Exception e)
            {
                Util.Tracear(" SetAccionesAutomaticas ");
                Util.Tracear(e);
                // Unlike GetAccionesAutomaticas, saving rethrows, so a failed write is visible to
                // the caller.
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Returns the media files attached to a transaction through Acciones.GetIMGTransaccion. A
        /// failure is traced with the transaction's date, document type and number, then rethrown.
        /// </summary>
        public Media[] GetIMGTransaccion(Transaccion pTransaccion, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            List<Media> archivos = new List<Media>();
            try
            {
                DotNet.Acciones acc = new DotNet.Acciones(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;

                // The origin is passed both inside empresa and as a separate argument, as in the
                // other Acciones calls.
                return acc.GetIMGTransaccion(pTransaccion, empresa, pOrigen).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" GetIMGTransaccion ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Fecha: " + pTransaccion.Fecha
                    + " TipoDoc: " + pTransaccion.TipoDoc
                    + " Numero: " + pTransaccion.Numero
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Obtenemos la info de un archivo dependiendo del numero de la transaccion
        /// </summary>
        /// <param name="pNumeroTransaccion">Numero de la transaccion</param>
        /// <param name="pOrigen">Base de datos a la que se conecta</param>
        /// <returns></returns>
        public Media[] GetArchivosTransaccion(string pNumeroTransaccion, string pOrigen)
        {
            // The Acciones helper is built before the connection is requested, so a failure in its
            // constructor leaves nothing to hand back in finally.
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            List<Media> archivos = new List<Media>();
            try
            {
                DotNet.Acciones acc = new DotNet.Acciones(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                archivos = acc.GetArchivosTransaccion(pNumeroTransaccion, empresa, pOrigen);
                return archivos.ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" GetArchivosTransaccion ");
                Util.Tracear(e);
                // As in GetAccionesAutomaticas, a failure is traced and turned into an empty array
                // instead of an exception.
                return archivos.ToArray();
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Returns the media attached to an accounting entry through Acciones.GetIMGAsiento.
        /// Failures are traced without arguments and rethrown.
        /// </summary>
        public Media[] GetIMGAsiento(Asiento pAsiento, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            List<Media> archivos = new List<Media>();
            try
            {
                DotNet.Acciones asientoAcciones = new DotNet.Acciones(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;

                return asientoAcciones.GetIMGAsiento(pAsiento, empresa, pOrigen).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" GetIMGAsiento ");
                Util.Tracear(e);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }


        /// <summary>
        /// Runs Documentos.GetInventario once per code on the same connection and joins the
        /// results. For example, three codes returning 4, 0 and 2 rows give six inventory entries,
        /// in the order the codes were given.
        /// </summary>
        public Inventario[] GetInventarios(string pBase, CollectionCodigos pCodigos, bool pEsGrupo, DateTime pFecha,
            bool pMostrarCancelados, bool pSoloMonedaRubro, string pOrigen)
        {
            List<Inventario> lstInventarios = new List<Inventario>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.Documentos asientoAcciones = new DotNet.Documentos(ConnectionString1, empresa.TipoBaseDatos);
                // Every code shares the base, group flag, date and options. The codes are queried
                // one after another, and a failure on any code discards what earlier codes had
                // returned.
                foreach (var cod in pCodigos)
                {
                    lstInventarios.AddRange(asientoAcciones.GetInventario(pBase, cod, pEsGrupo, pFecha,
                        pMostrarCancelados, pSoloMonedaRubro, empresa, llamada));
                }
                return lstInventarios.ToArray();

            }
            catch (Exception e)
            {
                Util.Tracear(" GetInventario ");
                Util.Tracear(e);
                // The codes collection is not written to this trace line; the shared options are.
                Util.Tracear("Parametros - "
                    + "Base: " + pBase
                    + " EsGrupo: " + pEsGrupo
                    + " Fecha: " + pFecha
                    + " MostrarCancelados: " + pMostrarCancelados
                    + " SoloMonedaRubro:" + pSoloMonedaRubro
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Single-code form of GetInventarios: one GetInventario call with the same shared options.
        /// </summary>
        public Inventario[] GetInventario(string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, bool pMostrarCancelados, bool pSoloMonedaRubro, string pOrigen)
        {
            List<Inventario> lstInventarios = new List<Inventario>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.Documentos asientoAcciones = new DotNet.Documentos(ConnectionString1, empresa.TipoBaseDatos);
                return asientoAcciones.GetInventario(pBase, pCodigo, pEsGrupo, pFecha, pMostrarCancelados, pSoloMonedaRubro, empresa, llamada).ToArray();

            }
            catch (Exception e)
            {
                Util.Tracear(" GetInventario ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Base: " + pBase
                    + " Codigo: " + pCodigo
                    + " EsGrupo: " + pEsGrupo
                    + " Fecha: " + pFecha
                    + " MostrarCancelados: " + pMostrarCancelados
                    + " SoloMonedaRubro:" + pSoloMonedaRubro
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Returns the payments from GetPagosAsignadosyACuentas for a rubro, code, document number
        /// and date.
        /// </summary>
        public Pago[] GetPagosAsignados(string pRubro, string pCodigo, long pDocumento, DateTime pFecha, string pOrigen)
        {
            List<Pago> pagosOut = new List<Pago>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.Documentos asientoAcciones = new DotNet.Documentos(ConnectionString1, empresa.TipoBaseDatos);
                List<Pago> pagos = asientoAcciones.GetPagosAsignadosyACuentas(pRubro, pCodigo, pDocumento, pFecha, empresa, llamada);
                return pagos.ToArray();

            }
            catch (Exception e)
            {
                Util.Tracear(" GetPagosAsignados ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Rubro: " + pRubro
                    + " Codigo: " + pCodigo
                    + " Documento: " + pDocumento
                    + " Fecha: " + pFecha
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Returns companies with their contact categories from GetContactos_Empresa, filtered by
        /// the company, category and contact strings given.
        /// </summary>
        public EmpresaCategorias[] GetContactos_Empresa(string pEmpresas, string pCategorias, string pContacto, string pOrigen)
        {
            List<EmpresaCategorias> empresaCategorias = new List<EmpresaCategorias>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.DatosEntidades contactos = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return contactos.GetContactos_Empresa(pEmpresas, pCategorias, pContacto, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" GetContactos_EmpresaCategorias ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Empresas: " + pEmpresas
                    + " Categoria: " + pCategorias
                    + " Contacto: " + pContacto
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Returns categories with their companies from GetContactos_Categoria. The arguments come
        /// in category-then-company order here, the reverse of GetContactos_Empresa.
        /// </summary>
        public CategoriaEmpresas[] GetContactos_Categoria(string pCategorias, string pEmpresas, string pOrigen)
        {
            List<CategoriaEmpresas> empresaCategorias = new List<CategoriaEmpresas>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.DatosEntidades contactos = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return contactos.GetContactos_Categoria(pCategorias, pEmpresas, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" GetContactos_CategoriaEmpresas ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Categorias: " + pCategorias
                    + " Empresas: " + pEmpresas
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Returns the full record for one contact of one company. The helper's object is returned
        /// directly, not copied.
        /// </summary>
        public ContactoCompleto GetContacto(string pEmpresa, string pContacto, string pOrigen)
        {
            ContactoCompleto contactoOut = new ContactoCompleto();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.DatosEntidades contactos = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return contactos.GetContacto(pEmpresa, pContacto, empresa);
            }
            catch (Exception e)
            {
                Util.Tracear(" GetContacto ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Empresa: " + pEmpresa
                    + " Contacto: " + pContacto
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }
        /// <summary>
        /// Returns payment methods matching the FormaDePago example through GetFormaPago.
        /// </summary>
        public FormaDePago[] GetFormaDePago(FormaDePago pFormaPago, string pOrigen)
        {
            List<FormaDePago> formaPagoOut = new List<FormaDePago>();
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                DatosLlamada llamada = new DatosLlamada(false, pOrigen, false);
                DotNet.DatosEntidades contactos = new DotNet.DatosEntidades(empresa.TipoBaseDatos);
                return contactos.GetFormaPago(pFormaPago, empresa).ToArray();
            }
            catch (Exception e)
            {
                Util.Tracear(" GetFormaPago ");
                Util.Tracear(e);
                // The example object is joined as a whole, so the trace shows its ToString value,
                // not its individual fields.
                Util.Tracear("Parametros - "
                    + "Forma Pago: " + pFormaPago
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Loads a monitor's invoice rows. When a filter was given and transactions were requested,
        /// it keeps only the rows that match exactly one transaction header and attaches that
        /// header to the row.
        /// </summary>
        public MonitorContract GetMonitor(string pCodigoMonitor, string pFiltros, bool pTransacciones, string pOrigen)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            MonitorContract monitorContract = null;
            try
            {
                DotNet.MonitorDotNet monitor = new DotNet.MonitorDotNet(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                // The filter string is passed to GetFacturas_Monitor along with the monitor code,
                // and the local flag is fixed to false.
                monitorContract = monitor.GetFacturas_Monitor(pCodigoMonitor, empresa, pOrigen, false, pFiltros);

                // With a null filter, the rows are returned exactly as the helper gave them, even
                // when pTransacciones is true.
                if (pFiltros != null)
                {
                    List<Fila> filas = monitorContract.Filas;
                    List<Fila> filasValidadas = new List<Fila>();
                    // The per-row check runs only when there are rows and transactions were
                    // requested. Otherwise Filas is left untouched.
                    if (filas.Count > 0 && pTransacciones == true)
                    {
                        foreach (var item in filas)
                        {
                            // Each row is turned into a RangoTransacciones XML filter made of its
                            // date in yyyy-MM-dd form, its document type and its number.
                            string filtros = @"<RangoTransacciones><Fecha>{0}</Fecha><TipoDoc>{1}</TipoDoc><Numero>{2}</Numero></RangoTransacciones>";
                            filtros = string.Format(filtros, item.Fecha.ToString("yyyy-MM-dd"), item.TipoDoc, item.Numero);
                            // GetTransacciones asks the manager for its own connection for the
                            // same origin while this method still holds one, so each row briefly
                            // uses a second connection.
                            List<TransaccionContract> encabezadoTransacciones = GetTransacciones(filtros, pOrigen);
                            // Zero matches drops the row; one match attaches the header and keeps
                            // the row; more than one stops the whole call with an exception. For
                            // example, five rows with two unmatched give a monitor with three
                            // rows.
                            switch (encabezadoTransacciones.Count())
                            {
                                case 0:
                                    break;
                                case 1:
                                    item.Transaccion = encabezadoTransacciones.First();
                                    filasValidadas.Add(item);
                                    break;
                                default:
                                    throw new Exception("No podría venir más de una factura aquí");
                            }
                        }
                        // The validated list replaces the helper's rows only inside this branch.
                        monitorContract.Filas = filasValidadas;
                    }
                }
                return monitorContract;

            }
            catch (Exception e)
            {
                Util.Tracear(" GetMonitor ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Codigo Monitor: " + pCodigoMonitor
                    + " Origen: " + pOrigen);
                throw e;
            }
            finally
            {

                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Loads at most pCantFilas rows of a monitor through GetFacturas_Monitor, with the caller
        /// choosing the local flag.
        /// </summary>
        public MonitorContract GetMonitorCantFilas(string pCodigoMonitor, int pCantFilas, string pOrigen, bool pEsLocal)
        {
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            MonitorContract monitorContract = null;
            try
            {
                DotNet.MonitorDotNet monitor = new DotNet.MonitorDotNet(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(pOrigen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;
                monitorContract = monitor.GetFacturas_Monitor(pCodigoMonitor, pCantFilas, empresa, pOrigen, pEsLocal);
                return monitorContract;

            }
            catch (Exception e)
            {
                Util.Tracear(" GetMonitor ");
                Util.Tracear(e);
                Util.Tracear("Parametros - "
                    + "Codigo Monitor: " + pCodigoMonitor
                    + " Origen: " + pOrigen);
                // Failures are traced and swallowed. Since monitorContract is assigned only by a
                // successful helper call, the caller then receives null.
                return monitorContract;
            }
            finally
            {

                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, pOrigen);
            }
        }

        /// <summary>
        /// Obtiene el monitor por cliente y fecha
        /// </summary>
        /// <param name="CodMoni">Codigo de Monitor actual</param>
        /// <param name="Cliente">Codigo de Cliente</param>
        /// <param name="Vendedor">Codigo de Vendedor</param>
        /// <param name="FechaDesde">Fecha Desde</param>
        /// <param name="FechaHasta">Fecha Hasta</param>
        /// <param name="Origen">Organismo</param>
        /// <returns></returns>
        public MonitorContract GetMonitor_ClienteFecha(string CodMoni, string Cliente, string Vendedor, DateTime? FechaDesde,
            DateTime? FechaHasta, string Origen)
        {
            // The MonitorDotNet helper is built before the connection is requested, and the origin
            // is passed to it as well as the connection.
            ConnectionUtils.ConnectionManager connectionManager = ConnectionUtils.ConnectionManager.Instance(ConnectionString1);
            ConnectionUtils.ConnectionClass empresa = null;
            try
            {
                DotNet.MonitorDotNet monitor = new DotNet.MonitorDotNet(ConnectionString1);
                empresa = connectionManager.GetConnectionFromConnectionManager(Origen);
                if (empresa == null)
                    throw new Exception("Empresa nula");
                OdbcConnection odbcCon = empresa.OdbcConn;

                // The client, vendor and both nullable dates are passed on unchanged, so any of
                // them can be left open by passing null.
                return monitor.GetMonitor_ClienteFecha(CodMoni, Cliente, Vendedor,
                    FechaDesde, FechaHasta, empresa, Origen);
            }
            catch (Exception e)
            {
                Util.Tracear(" GetMonitor_ClienteFecha ");
                Util.Tracear(e);
                // Nullable dates are logged as their value or the literal null, so an open bound
                // can be told apart in the log.
                Util.Tracear("Parametros - "
                    + "CodMoni: " + CodMoni
                    + " Cliente: " + Cliente
                    + " Fecha Desde: " + (FechaDesde != null ? FechaDesde.ToString() : "null")
                    + " Fecha Hasta: " + (FechaHasta != null ? FechaHasta.ToString() : "null")
                    + " Origen: " + Origen);
                throw e;
            }
            finally
            {
                if (empresa != null)
                    connectionManager.ReleaseConnectionFromConnectionManager(empresa, Origen);
            }
        }

        public List<DatoArticuloPrecioCodigo> GetArticulosPrecioCodigo01(DatoArticuloPrecioCodigo p_datoArticulo, DatoArticuloPrecioCodigo p_datoArticuloProyeccion, string Origen)
        {
            return null;
        }
    }
}
