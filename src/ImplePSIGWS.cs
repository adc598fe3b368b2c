/*
 * Exposes a service class implementing IPSIGWS. Almost every operation forwards its arguments,
 * sometimes with an added fixed flag, to one static PSIGOperaciones object shared by all
 * instances, and returns that object's response. The constructor creates the shared object if it
 * does not exist yet. It then reads application settings for a connection string, a tracing switch
 * and a trace path template, and copies the tracing state into static fields of Utils.Util. Most
 * forwarding methods catch exceptions and return a response with ResponseCode -1 and the error
 * text. List and paging methods return an empty list or null instead. Some methods have no
 * try/catch at all.
 */
namespace PSIGImplementations
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Configuration;
    using PSIGContracts;    
    using Utils;    

    /// <summary>
    /// ServiceBehavior is given no arguments, so WCF's default instancing applies. How many
    /// ImplePSIGWS objects exist, and so how often the constructor rereads configuration, depends
    /// on the host and binding. The static fields below are shared no matter how many instances are
    /// made.
    /// </summary>
    [ServiceBehavior()]
    public class ImplePSIGWS : IPSIGWS
    {
        /// <summary>
        /// Set only from the "Conection" app setting in the constructor, and stays null when that
        /// key is absent. GetPagingEntity and PaginacionEntidad pass this value down in place of
        /// the string their callers supply.
        /// </summary>
        private string ConnectionString1 { get; set; }

        /// <summary>
        /// One PSIGOperaciones object for the whole process. It is created by the first constructor
        /// run that finds it null, and every later instance and every operation reuses it, so any
        /// state it holds is shared across all callers.
        /// </summary>
        private static PSIGOperaciones psigOperaciones;

        /// <summary>
        /// Per-instance counter, starting at 0 for each new service object. It only accumulates
        /// across calls that reach the same instance.
        /// </summary>
        private int count;

        /// <summary>
        /// Adds one and returns the new value, so the first call on a fresh instance returns 1 and
        /// the third returns 3.
        /// </summary>
        public int Increment()
        {
            this.count = this.count + 1;
            return count;
        }

        /// <summary>
        /// Backing field for Path. The constructor also writes this field directly, bypassing the
        /// Path setter.
        /// </summary>
        private static string gPath;
        /// <summary>
        /// Static, so the value is shared by every instance. Setting it through this property keeps
        /// Utils.Util.gPath equal to it; writing gPath directly does not.
        /// </summary>
        public static string Path
        {
            get { return gPath; }
            set
            {
                gPath = value;
                // Mirrors the value into Utils.Util so code there sees the same trace path as this
                // class.
                Utils.Util.gPath = value;
            }
        }

        /// <summary>
        /// Held per instance, but its setter also writes a static field in Utils.Util. The global
        /// tracing flag therefore ends up as whatever the most recently constructed instance read
        /// from configuration.
        /// </summary>
        private bool gTracearOp;
        public bool TracearOp
        {
            get { return gTracearOp; }
            set
            {
                gTracearOp = value;
                // Copies the flag into the static Utils.Util.gTracearOp. Constructing any instance
                // with tracearOp configured changes tracing for all code that reads that static
                // field.
                Utils.Util.gTracearOp = value;
            }
        }

        /// <summary>
        /// Runs once per service instance. The steps depend on order: the tracing flag must be read
        /// before the trace path, because the path branch tests gTracearOp. If any setting key is
        /// missing, the matching step is skipped and the field keeps its previous or default value.
        /// </summary>
        public ImplePSIGWS()
        {
            // Creates the shared operations object once. Later instances see it non-null and skip
            // creation, so the three constructor flags are fixed for the life of the process.
            if (psigOperaciones == null)
                psigOperaciones = new PSIGOperaciones(false, false, true);
            // Connection text is taken as written. An empty value counts as present and is stored,
            // since only a missing key is skipped.
            if (!ParamConfigIsNull("Conection"))
                this.ConnectionString1 = ConfigurationManager.AppSettings["Conection"];
            // Exact, case-sensitive comparison: "true" turns tracing on, while "True", "1" or
            // "yes" all set it to false. Assigning through the TracearOp property also updates
            // Utils.Util.gTracearOp.
            if (!ParamConfigIsNull("tracearOp"))
                TracearOp = ConfigurationManager.AppSettings["tracearOp"] == "true";
            // Reads gTracearOp, the field set just above. If the tracearOp key is missing, the
            // field stays false for this new instance, and the path is built without a date.
            if (!ParamConfigIsNull("pathtrace"))
            {
                if (gTracearOp)
                {
                    // The template's {0} placeholder is replaced by today's date as eight digits
                    // (year, month, day), for example "trace_{0}.log" becoming "trace_" plus those
                    // eight digits plus ".log". The date is taken once at construction, so a
                    // long-lived instance keeps its creation date. A template with no {0} is used
                    // unchanged. One with stray braces makes string.Format throw, and construction
                    // fails.
                    gPath = string.Format(ConfigurationManager.AppSettings["pathtrace"],
                        DateTime.Today.ToString("yyyyMMdd"));
                    // Only this tracing branch pushes the path to Utils.Util. The non-tracing
                    // branch below changes gPath alone.
                    Utils.Util.gPath = gPath;
                }
                else
                    gPath = string.Format(ConfigurationManager.AppSettings["pathtrace"], "");
            }
        }

        /// <summary>
        /// AppSettings returns null only when the key is not defined. A key defined with an empty
        /// value returns an empty string, so this reports false for it.
        /// </summary>
        private bool ParamConfigIsNull(string p_paramConfig)
        {
            return (ConfigurationManager.AppSettings[p_paramConfig] == null);
        }

        /// <summary>
        /// No try/catch here or in the next three methods, so any exception from the operations
        /// object reaches the WCF caller unchanged. A fixed false is inserted before the
        /// credentials, and callers cannot choose that argument.
        /// </summary>
        public ResponseDouble SaldoFinal(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, System.DateTime pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.SaldoFinal(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFecha, pOrigen, false, pUsuario, pPassword);
        }
        /// <summary>
        /// Same argument list as SaldoFinal, including the fixed false flag, but routed to the
        /// initial-balance operation.
        /// </summary>
        public ResponseDouble SaldoInicial(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, System.DateTime pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.SaldoInicial(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFecha, pOrigen, false, pUsuario, pPassword);
        }
        /// <summary>
        /// Takes a date range instead of a single date. Unlike the other balance methods around it,
        /// it inserts a fixed true in the same position.
        /// </summary>
        public ResponseDouble EvolucionSaldo(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, System.DateTime pFechaDesde, System.DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.EvolucionSaldo(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, true, pUsuario, pPassword);
        }
        /// <summary>
        /// Range-based like EvolucionSaldo, but inserts a fixed false, the same as Debitos below.
        /// </summary>
        public ResponseDouble Creditos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, System.DateTime pFechaDesde, System.DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.Creditos(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, false, pUsuario, pPassword);
        }
        public ResponseDouble Debitos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, System.DateTime pFechaDesde, System.DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.Debitos(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, false, pUsuario, pPassword);
        }

        /// <summary>
        /// Starts the stock pattern used by most methods below. A fresh response is created, the
        /// call result replaces it on success, and on an exception the fresh object is filled in
        /// instead. The nullable date is passed through as is, so a null date reaches the
        /// operations object and is handled there.
        /// </summary>
        public ResponseDouble SaldoInicialStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                // If this call throws, the assignment never happens, so _Response in the catch
                // block is still the fresh object created above, not a partly filled one.
                _Response = psigOperaciones.SaldoInicialStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                // Failure is reported in the response body rather than as a WCF fault:
                // ResponseDesc gets only the top-level exception message, and ResponseCode is set
                // to -1. Callers must check ResponseCode to tell an error from a real value.
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// Same wrapping as SaldoInicialStockFisico, with the same parameters, routed to the
        /// final-balance operation.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SaldoFinalStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// The Resumido variants have no deposit parameter and otherwise keep the argument order of
        /// their per-deposit counterpart.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SaldoFinalStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Range form of the stock queries: two nullable dates, both forwarded unchanged. Range
        /// checks, if any, happen in the operations object.
        /// </summary>
        public ResponseDouble EntradasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.EntradasStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Range form without a deposit parameter. Error handling is the same -1 plus message
        /// pattern.
        /// </summary>
        public ResponseDouble EntradasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.EntradasStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Mirrors EntradasStockFisico parameter for parameter, routed to the outgoing-movement
        /// operation.
        /// </summary>
        public ResponseDouble SalidasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SalidasStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Deposit-less variant of SalidasStockFisico, with the same error handling.
        /// </summary>
        public ResponseDouble SalidasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SalidasStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// Range form of the stock evolution query, including the deposit parameter.
        /// </summary>
        public ResponseDouble EvolucionStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.EvolucionStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Deposit-less form of EvolucionStockFisico.
        /// </summary>
        public ResponseDouble EvolucionStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.EvolucionStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// Unlike the stock methods above, it takes no pAl_dia flag and adds a Partida argument.
        /// Note that its name lacks the p prefix used by the other parameters.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, string pContabilidad, string Partida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SaldoFinalStockFisicoPartidas(pEstado, pArticulo, pDeposito, pContabilidad, Partida, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// Returns an array response type. On failure only ResponseCode and ResponseDesc are set on
        /// the freshly created response, and its other members keep whatever the new object starts
        /// with.
        /// </summary>
        public ResponsePartidaSaldoArray SaldosStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponsePartidaSaldoArray _Response = new ResponsePartidaSaldoArray();
            try
            {
                _Response = psigOperaciones.SaldosStockFisicoPartidas(pEstado, pArticulo, pDeposito, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// Queries by state, article and partida at one date, returning a per-deposit array
        /// response.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloPartida(string pEstado, string pArticulo, string pPartida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray _Response = new ResponseDepositoSaldoArray();
            try
            {
                _Response = psigOperaciones.DepositosSaldos_EstadoArticuloPartida(pEstado, pArticulo, pPartida, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// Same as the method above but without a partida, so the result is keyed only by state,
        /// article and date.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloFecha(string pEstado, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray _Response = new ResponseDepositoSaldoArray();
            try
            {
                _Response = psigOperaciones.DepositosSaldos_EstadoArticuloFecha(pEstado, pArticulo, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// Takes neither article nor deposit. The array response type differs from the per-deposit
        /// methods, so callers get deposit and article pairs.
        /// </summary>
        public ResponseDepositoArticuloSaldoArray DepositosArticulosSaldos_EstadoFecha(string pEstado, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoArticuloSaldoArray _Response = new ResponseDepositoArticuloSaldoArray();
            try
            {
                _Response = psigOperaciones.DepositosArticulosSaldos_EstadoFecha(pEstado, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// The states are supplied as one string, pEvaluacionEstados, which is passed through
        /// unparsed. Its format is whatever the operations object expects.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_SumaEstadosArticuloFecha(string pEvaluacionEstados, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray _Response = new ResponseDepositoSaldoArray();
            try
            {
                _Response = psigOperaciones.DepositosSaldos_SumaEstadosArticuloFecha(pEvaluacionEstados, pArticulo, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }

        /// <summary>
        /// No try/catch, so exceptions propagate. The value returned is the operations object's
        /// response.
        /// </summary>
        public ResponseDateTime PSIGFUltStockFisMov(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime _Response = new ResponseDateTime();
            return psigOperaciones.PSIGFUltStockFisMov(pEstado, pDeposito, pOrigen, pUsuario, pPassword);
        }
        /// <summary>
        /// Same shape as PSIGFUltStockFisMov and also without exception handling, routed to the
        /// monthly variant.
        /// </summary>
        public ResponseDateTime PSIGFUltStockFisMes(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime _Response = new ResponseDateTime();
            return psigOperaciones.PSIGFUltStockFisMes(pEstado, pDeposito, pOrigen, pUsuario, pPassword);
        }

        /// <summary>
        /// The valued-stock group repeats the physical-stock signatures and the catch-to-response
        /// pattern, with different operations as targets.
        /// </summary>
        public ResponseDouble SaldoInicialStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SaldoInicialStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Same parameters as SaldoInicialStockValorado, routed to the final valued balance.
        /// </summary>
        public ResponseDouble SaldoFinalStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SaldoFinalStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Range form for valued incoming stock, with nullable bounds passed through.
        /// </summary>
        public ResponseDouble EntradasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.EntradasStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Range form for valued outgoing stock, with the same parameter order as
        /// EntradasStockValorado.
        /// </summary>
        public ResponseDouble SalidasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.SalidasStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Range form for valued stock evolution.
        /// </summary>
        public ResponseDouble EvolucionStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.EvolucionStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// The caller's pInicial chooses the variant. In addition, a fixed false is inserted after
        /// pOrigen, and callers cannot change it.
        /// </summary>
        public ResponseDouble Estadistica_SaldoMes(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, System.DateTime pFecha, bool pInicial, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.Estadistica_SaldoMes(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFecha, pInicial, pOrigen, false, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Range-based statistics call. Like EvolucionSaldo, it inserts a fixed true where the
        /// single-date and credit/debit statistics pass false.
        /// </summary>
        public ResponseDouble Estadistica_Evolucion(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, System.DateTime pFechaDesde, System.DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.Estadistica_Evolucion(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, pOrigen, true, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// pEsCredito from the caller selects between credit and debit in one operation. A fixed
        /// false is still inserted after pOrigen.
        /// </summary>
        public ResponseDouble Estadistica_CreditoDebito(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, System.DateTime pFechaDesde, System.DateTime pFechaHasta, bool pEsCredito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, pEsCredito, pOrigen, false, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseDesc = ex.Message;
                _Response.ResponseCode = -1;
                return _Response;
            }
        }
        /// <summary>
        /// Maps to the ListaPrecio_Precio overload that takes a date. The next two service methods
        /// reach other overloads of the same name, chosen at compile time by their distinct
        /// parameter lists.
        /// </summary>
        public ResponseDouble PSIGArticuloPrecio(string pArticulo, string pListaPrecio, System.DateTime pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.ListaPrecio_Precio(pArticulo, pListaPrecio, pFecha, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Uses the overload with a currency code and a previous-price flag, and no date.
        /// </summary>
        public ResponseDouble ListaPrecio_Precio(string pArticulo, string pListaPrecio, string pMoneda, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.ListaPrecio_Precio(pArticulo, pListaPrecio, pMoneda, pPrecioAnterior, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Uses the overload with only the previous-price flag, so neither a date nor a currency is
        /// passed.
        /// </summary>
        public ResponseDouble PSIGPrecio(string pArticulo, string pListaPrecio, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.ListaPrecio_Precio(pArticulo, pListaPrecio, pPrecioAnterior, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Same catch pattern, but the response type is ResponseDateTime. On failure its date
        /// content is whatever a new ResponseDateTime holds.
        /// </summary>
        public ResponseDateTime ListaPrecio_FechaVigencia(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime _Response = new ResponseDateTime();
            try
            {
                _Response = psigOperaciones.ListaPrecio_FechaVigencia(pArticulo, pListaPrecio, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Returns a string response. Failure follows the same -1 plus message convention.
        /// </summary>
        public ResponseString ListaPrecio_Unidad(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseString _Response = new ResponseString();
            try
            {
                _Response = psigOperaciones.ListaPrecio_Unidad(pArticulo, pListaPrecio, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Supplier-based lookup: it takes pProveedor where the list-price methods take
        /// pListaPrecio.
        /// </summary>
        public ResponseDouble ListaPrecio_PrecioProveedor(string pArticulo, string pProveedor, string pMoneda, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.ListaPrecio_PrecioProveedor(pArticulo, pProveedor, pMoneda, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Supplier counterpart of ListaPrecio_FechaVigencia.
        /// </summary>
        public ResponseDateTime ListaPrecio_FechaVigenciaProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime _Response = new ResponseDateTime();
            try
            {
                _Response = psigOperaciones.ListaPrecio_FechaVigenciaProveedor(pArticulo, pProveedor, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Supplier counterpart of ListaPrecio_Unidad.
        /// </summary>
        public ResponseString ListaPrecio_UnidadProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseString _Response = new ResponseString();
            try
            {
                _Response = psigOperaciones.ListaPrecio_UnidadProveedor(pArticulo, pProveedor, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Looks up by article and price list like ListaPrecio_Unidad, but routed to the currency
        /// operation.
        /// </summary>
        public ResponseString ListaPrecio_MonedaDeArticulo(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseString _Response = new ResponseString();
            try
            {
                _Response = psigOperaciones.ListaPrecio_MonedaDeArticulo(pArticulo, pListaPrecio, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Takes a unit code instead of a price list. The double response carries the factor
        /// produced by the operations object.
        /// </summary>
        public ResponseDouble ListaPrecio_FactorConversionUnidad(string pArticulo, string pUnidad, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.ListaPrecio_FactorConversionUnidad(pArticulo, pUnidad, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }

        /// <summary>
        /// pFuncion is forwarded as an unparsed string, so the set of accepted function names is
        /// defined by the operations object.
        /// </summary>
        public ResponseDouble PSIGPromedioPrecios(string pFuncion, string pArticulo, string pLista, string pMoneda, DateTime pDesde, DateTime pHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.PSIGPromedioPrecios(pFuncion, pArticulo, pLista, pMoneda, pDesde, pHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }

        /* Utilitario para paginacion de entidades,
         * campo: filtros disponibles para cada entidad */
        public List<string> GetFiltrosEntidad(EntidadPaginar pEntidad)
        {
            // Starts as an empty list, and that list is what the catch block returns.
            List<string> _Response = new List<string>();

            try
            {
                _Response = psigOperaciones.GetFiltrosEntidad(pEntidad);
                return _Response;
            }
            catch (Exception)
            {
                // The exception is discarded. Callers get the same empty list for "no filters" and
                // for a failure, and cannot tell them apart.
                return _Response;
            }

        }

        public List<string> GetDatosObtener(EntidadPaginar pEntidad, string pOrigen, string pUsuario, string pPassword)
        {
            // Same empty-list fallback as GetFiltrosEntidad, so a failed lookup looks like an
            // entity with nothing to fetch.
            List<string> _Response = new List<string>();

            try
            {
                _Response = psigOperaciones.GetDatosObtener(pEntidad, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception)
            {
                return _Response;
            }

        }
        /// <summary>
        /// Unlike its neighbours, this method does not swallow errors.
        /// </summary>
        public EntidadPaginar GetEntidadPaginarFromString(string pEntidad)
        {
            try
            {
                return psigOperaciones.GetEntidadPaginarFromString(pEntidad);
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace intact, so the
                // method behaves as if there were no try block.
                throw;
            }
        }
        /// <summary>
        /// Start of the Dato methods. Each fetches one attribute of one entity and fills
        /// ResponseCode -1 and the message on failure.
        /// </summary>
        public ResponseDatoEntidad DatoRubro(string pRubro, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoRubro(pRubro, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Same shape as DatoRubro, keyed by a code instead of a rubro.
        /// </summary>
        public ResponseDatoEntidad DatoCodigo(string pCodigo, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoCodigo(pCodigo, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }

        /// <summary>
        /// Same shape, keyed by article.
        /// </summary>
        public ResponseDatoEntidad DatoArticulo(string pArticulo, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoArticulo(pArticulo, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Same shape, keyed by base.
        /// </summary>
        public ResponseDatoEntidad DatoBase(string pBase, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoBase(pBase, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        public ResponseDatoEntidad DatoEstadistica(string pEstadistica, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoEstadistica(pEstadistica, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                // Here, and in DatoEmpresa and DatoEjercicio, the text comes from
                // Utils.UtilStr.GetMessagesFromExceptions instead of ex.Message, so error text can
                // differ in form from the other Dato methods.
                _Response.ResponseDesc = Utils.UtilStr.GetMessagesFromExceptions(ex);
                return _Response;
            }
        }

        /// <summary>
        /// Takes no entity key, only the attribute, origin and credentials.
        /// </summary>
        public ResponseDatoEntidad DatoEmpresa(string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoEmpresa(pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = Utils.UtilStr.GetMessagesFromExceptions(ex);
                return _Response;
            }
        }
        /// <summary>
        /// pDelta is an int passed through unchanged. Any meaning or range check is left to the
        /// operations object.
        /// </summary>
        public ResponseDatoEntidad DatoEjercicio(System.DateTime pFecha, int pDelta, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoEjercicio(pFecha, pDelta, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = Utils.UtilStr.GetMessagesFromExceptions(ex);
                return _Response;
            }
        }
        /// <summary>
        /// Keyed by family, with the plain ex.Message error text.
        /// </summary>
        public ResponseDatoEntidad DatoFamilia(string pFamilia, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoFamilia(pFamilia, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Keyed by auxiliary account, with the same error handling as DatoFamilia.
        /// </summary>
        public ResponseDatoEntidad DatoCuentaAuxiliar(string pCuentaAuxiliar, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoCuentaAuxiliar(pCuentaAuxiliar, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// Keyed by currency code.
        /// </summary>
        public ResponseDatoEntidad DatoMoneda(string pMoneda, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad _Response = new ResponseDatoEntidad();
            try
            {
                _Response = psigOperaciones.DatoMoneda(pMoneda, pAtributo, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }

        /// <summary>
        /// Takes non-nullable dates, so callers must always send both range bounds, unlike the
        /// stock methods with DateTime? bounds.
        /// </summary>
        public ResponseDouble DocVencimientos(string pRubro, string pCodigo, string pDocumento, string pContabilidad, DateTime pfechaDesde, DateTime pfechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.DocVencimientos(pRubro, pCodigo, pDocumento, pContabilidad, pfechaDesde, pfechaHasta, pOrigen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }
        /// <summary>
        /// The service name differs from the target: it calls the operations object's TipoCambio.
        /// Its parameters drop the p prefix but are passed in the same order.
        /// </summary>
        public ResponseDouble GetTipoCambio(string Moneda, System.DateTime Fecha, string TipoCambio, string Origen, string pUsuario, string pPassword)
        {
            ResponseDouble _Response = new ResponseDouble();
            try
            {
                _Response = psigOperaciones.TipoCambio(Moneda, Fecha, TipoCambio, Origen, pUsuario, pPassword);
                return _Response;
            }
            catch (Exception ex)
            {
                _Response.ResponseCode = -1;
                _Response.ResponseDesc = ex.Message;
                return _Response;
            }
        }

        /// <summary>
        /// Has no fresh-list fallback.
        /// </summary>
        public List<string> GetEmpresas(string pUsuario, string pPassword)
        {
            try
            {
                List<string> _Response = psigOperaciones.GetEmpresas(pUsuario, pPassword);
                return _Response;
            }
            catch (Exception )
            {
                // Returns null on any failure, not an empty list, so callers must check for null
                // before iterating.
                return null;
            }
        }

        /// <summary>
        /// Forwards with no try/catch. The result comes straight from the shared operations object.
        /// </summary>
        public ResponseString EmpresaSistema()
        {
            return psigOperaciones.EmpresaSistema();
        }

        public void SetEmpresaSistema(string pEmpresa)
        {
            // The call goes to the static shared object, so any company state it keeps there
            // applies to every instance and caller, not only this one.
            psigOperaciones.SetEmpresaSistema(pEmpresa);
        }

        /// <summary>
        /// Forwards the origin with no exception handling. Any refresh happens in the shared object
        /// and affects all callers.
        /// </summary>
        public ResponseString ActualizarBuffer(string pOrigen)
        {
            return psigOperaciones.ActualizarBuffer(pOrigen);
        }
        /* METODOS PARA PAGINACION DE ENTIDADES */
        /* in: entidad paginar, 
         * in: usuario
         * in: password
         * in: origen
         * in: connectionstring (no se usa: la base sin origen es la del sistema, Conection), 
         * 
         * out: paging entity, */        
        public PagingEntity GetPagingEntity(EntidadPaginar pEntidadPaginar, string pOrigen, string Usuario, string Password, string pConnectionString)
        {
            try
            {
                // The last argument is this instance's ConnectionString1, read from the
                // "Conection" app setting in the constructor. It is null when that key was
                // missing.
                var data = psigOperaciones.GetPagingEntity(
                    pEntidadPaginar, pOrigen, 
                    Usuario, Password, this.ConnectionString1);
                return data;
            }
            catch (Exception )
            {
                // Any exception yields null, so a null result can mean any failure inside the
                // operations object.
                return null;
            }
        }

        /// <summary>
        /// Forwards paging parameters, projection and filters unchanged. As with GetPagingEntity,
        /// the connection comes from configuration rather than from the caller.
        /// </summary>
        public PagingResult PaginacionEntidad(PagingEntity pPagingEntity, List<DbField> pParamPagingFields, int pCantidad,
            List<string> pProyeccion,
            List<DbField> pFiltros,
            string pOrigen, string pUsuario, string pPassword, string pConnectionString)
        {
            try
            {
                // Like GetPagingEntity, it uses the configured connection string. If data comes
                // back null, the following Valores access throws, and the catch turns that into a
                // null return.
                var data = psigOperaciones.PaginacionEntidad(
                    pPagingEntity, pParamPagingFields, pCantidad,
                    pProyeccion, pFiltros,
                    pOrigen,  pUsuario, pPassword, this.ConnectionString1);
                var d = data.Valores;
                return data;
            }
            catch (Exception )
            {
                // Failure returns null, not a PagingResult carrying an error code.
                return null;
            }
        }

        /// <summary>
        /// The only query here without credential parameters. Errors yield null.
        /// </summary>
        public List<FacturaContract> GetFactura(System.DateTime pFecha, string pTipoDoc, string pNumero, string pOrigen)
        {
            try
            {
                // The date is formatted as a four-digit year, two-digit month and two-digit day
                // joined by hyphens, with no time part. Two empty strings are passed as the final
                // two arguments.
                var lstDatos = psigOperaciones.GetFactura(pFecha.ToString("yyyy-MM-dd"), pTipoDoc, pNumero, pOrigen, "", "");
                return lstDatos;
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// No try/catch, so exceptions from validation reach the caller. The response returned is
        /// the one produced by the operations object.
        /// </summary>
        public ResponseBoolean ValidarUsuario(string pUsuario, string pPassword)
        {
            ResponseBoolean resp = new ResponseBoolean();
            resp = psigOperaciones.ValidarUsuario(pUsuario, pPassword);
            return resp;
        }

        /// <summary>
        /// Checks one controller and action pair for a user within a company. It takes no password
        /// and does not catch exceptions.
        /// </summary>
        public ResponseBoolean ValidarPermisoAccionSistema(string pUsuario, string pEmpresa, string pControlador, string pAccion)
        {
            ResponseBoolean resp = new ResponseBoolean();
            resp = psigOperaciones.ValidarPermisoAccionSistema(pUsuario, pEmpresa, pControlador, pAccion);
            return resp;
        }

        /// <summary>
        /// Checks credentials together with a company in one call. Exceptions propagate to the
        /// caller.
        /// </summary>
        public ResponseBoolean UsuarioEmpresaValida(string pUsuario, string pPassword, string pEmpresa)
        {
            ResponseBoolean resp = new ResponseBoolean();
            resp = psigOperaciones.UsuarioEmpresaValida(pUsuario, pPassword, pEmpresa);
            return resp;
        }

        /// <summary>
        /// Start of the PSIG aggregate methods. These take pEmpresa instead of pOrigen and forward
        /// pFuncion unparsed. None of them catch exceptions, so failures reach the WCF caller.
        /// </summary>
        public ResponseDouble PSIGContable(string pFuncion, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGContable(pFuncion, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
            return resp;
        }

        /// <summary>
        /// Adds type and view-code arguments compared with PSIGContable. They are forwarded in the
        /// order received.
        /// </summary>
        public ResponseDouble PSIGSaldos(string pFuncion, string pBase, string pTipo, string pCodVista, string pCodigo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGSaldos(pFuncion, pBase, pTipo, pCodVista, pCodigo, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
            return resp;
        }

        /// <summary>
        /// pTipoStock and pEsResumido select the stock variant inside the operations object rather
        /// than through separate service methods.
        /// </summary>
        public ResponseDouble PSIGStock(string pFuncion, string pTipoStock, bool pEsResumido, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGStock(pFuncion, pTipoStock, pEsResumido, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
            return resp;
        }


        /// <summary>
        /// Dedicated physical-stock aggregate, with pFuncion choosing the function.
        /// </summary>
        public ResponseDouble PSIGStockFisico(string pFuncion, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGStockFisico(pFuncion, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
            return resp;
        }

        /// <summary>
        /// Deposit-less summarised form of PSIGStockFisico.
        /// </summary>
        public ResponseDouble PSIGStockFisicoResumido(string pFuncion, string pEstado, string pArticulo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGStockFisicoResumido(pFuncion,  pEstado, pArticulo, pContabilidad,  pDesde, pHasta, pEmpresa, pUsuario, pPassword);
            return resp;
        }

        /// <summary>
        /// Valued-stock aggregate with the same parameter layout as PSIGStockFisico.
        /// </summary>
        public ResponseDouble PSIGStockValorado(string pFuncion, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGStockValorado(pFuncion, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
            return resp;
        }

        /// <summary>
        /// The period is given as separate month and year ints rather than dates, with no range
        /// check here. A month of 0 or 13 reaches the operations object unchanged. Unlike its PSIG
        /// neighbours, it takes pOrigen, not pEmpresa.
        /// </summary>
        public ResponseDouble PSIGSTK(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, int pMesDesde, int pAnioDesde, int pMesHasta, int pAnioHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGSTK(pFuncion, pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pMesDesde, pAnioDesde, pMesHasta, pAnioHasta, pOrigen, pUsuario, pPassword);
            return resp;
        }

        /// <summary>
        /// Statistics aggregate over a date range, taking pOrigen like PSIGSTK. Exceptions are not
        /// caught here.
        /// </summary>
        public ResponseDouble PSIGEstadisticas(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble resp = new ResponseDouble();
            resp = psigOperaciones.PSIGEstadisticas(pFuncion, pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
            return resp;
        }
    }

   
}
