/*
 * Serves a WCF contract, IPSIGWS_Auth, by forwarding each operation's arguments to one
 * PSIGOperaciones object held in a static field and returning its response. The constructor
 * creates that shared object the first time it finds none. It also reads the "Conection",
 * "tracearOp" and "pathtrace" appSettings keys and copies trace settings into Utils.Util as well
 * as into this class. Most operations catch any exception and return a fresh response with
 * ResponseCode -1 and the message in ResponseDesc. Those returning a List, PagingEntity or
 * PagingResult give an empty list or null on failure, and the rest let exceptions reach WCF.
 * Because the operations object is static, every service instance in the process works through the
 * same one.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using PSIGContracts;
using Utils;

using System.Configuration;

namespace PSIGImplementations
{
    /// <summary>
    /// The attribute has no arguments, so WCF's default instancing and concurrency settings apply.
    /// The constructor below runs each time WCF creates an instance of this class, so the
    /// configuration reads are repeated per instance while psigOperaciones is built only once.
    /// </summary>
    [ServiceBehavior]
    public class ImplePSIGWS_Auth : IPSIGWS_Auth
    {
        /// <summary>
        /// This field is shared by every instance in the process. The constructor assigns it only
        /// when it is still null, with the arguments true, false, true, and nothing in this class
        /// replaces it afterwards. Every operation below depends on it being set before the first
        /// call, which the constructor guarantees.
        /// </summary>
        private static PSIGOperaciones psigOperaciones;
        private int count = 0;
        /// <summary>
        /// This field is static, so the trace path written by the most recently constructed
        /// instance, or by the Path setter, is what all instances see. If "pathtrace" is absent,
        /// the constructor leaves it unchanged, so an earlier value survives.
        /// </summary>
        private static string gPath;
        /// <summary>
        /// The counter belongs to this instance only and starts at 0. The compound assignment
        /// yields the new value, so the first call returns 1 and the second returns 2. A new
        /// service instance starts again from 0, unlike the static fields that persist across
        /// instances.
        /// </summary>
        public int Increment() {
            return this.count += 1;
        }
        /// <summary>
        /// This holds the "Conection" appSetting read in the constructor and stays null when that
        /// key is missing. It is the connection string handed to psigOperaciones by the two paging
        /// operations near the end of the class.
        /// </summary>
        private string ConnectionString1 { get; set; }
        #region Trace
        /// <summary>
        /// The setter writes both gPath and Utils.Util.gPath so the two stay equal. The constructor
        /// assigns gPath directly instead of going through this setter, which is why it copies the
        /// value to Util itself in the tracing branch.
        /// </summary>
        public static string Path {
            get {
                return gPath;
            }
            set {
                gPath = value;
                Utils.Util.gPath = value;
            }
        }

        /// <summary>
        /// This starts as false for each new instance. The constructor's "pathtrace" branch reads
        /// it, so it must be set from "tracearOp" before that branch runs. When the key is missing
        /// it stays false and the non-tracing path format is used.
        /// </summary>
        private bool gTracearOp;
        /// <summary>
        /// The setter mirrors the value into Utils.Util.gTracearOp, which is reached through the
        /// type name and so is shared across the process. Each constructed instance that finds the
        /// "tracearOp" key overwrites that shared flag with its own reading.
        /// </summary>
        public bool TracearOp {
            get {
                return gTracearOp;
            }
            set {
                gTracearOp = value;
                Utils.Util.gTracearOp = value;
            }
        }
        #endregion Trace

        /// <summary>
        /// The order of steps matters here. The shared operations object is created first, then the
        /// connection string is read, then the tracing flag, and only then the trace path, whose
        /// formatting depends on the flag. A missing key simply skips its step, leaving the
        /// corresponding field at its previous or default value.
        /// </summary>
        public ImplePSIGWS_Auth()
        {
            // Only the first instance to find the static field null creates the object. Later
            // instances reuse it, so the constructor arguments given here apply to the whole
            // process for its lifetime.
            if (psigOperaciones == null)
                psigOperaciones = new PSIGOperaciones(true, false, true);
            // When the key is absent, ConnectionString1 keeps its default of null. The paging
            // operations then pass null on to psigOperaciones.
            if (!ParamConfigIsNull("Conection"))
                ConnectionString1 = ConfigurationManager.AppSettings["Conection"];

            // Trace
            if (!ParamConfigIsNull("tracearOp"))
                TracearOp = ConfigurationManager.AppSettings["tracearOp"] == "true";
            // This step must come after "tracearOp" has been read because the branch inside tests
            // gTracearOp. The earlier comparison with "true" is an ordinal, case-sensitive string
            // equality, so a value such as "True" leaves tracing off and the non-dated path is
            // built.
            if (!ParamConfigIsNull("pathtrace"))
            {
                // With tracing on, the {0} placeholder in the configured pattern receives today's
                // date as eight digits, year then month then day. Each day therefore gets its own
                // file name. For example, the pattern "trace_{0}.log" becomes "trace_" followed by
                // those eight digits and then ".log".
                if (gTracearOp)
                {
                    // DateTime.Today uses the machine's local clock. If the configured pattern
                    // contains an index above {0} or unbalanced braces, string.Format throws
                    // FormatException. That exception leaves the constructor, so the service
                    // instance cannot be created.
                    gPath = string.Format(ConfigurationManager.AppSettings["pathtrace"], DateTime.Today.ToString("yyyyMMdd"));
                    // gPath was assigned directly rather than through the Path setter, so this
                    // copy is what keeps Utils.Util.gPath in step with it.
                    Utils.Util.gPath = gPath;
                }
                else
                {
                    // With tracing off, the placeholder is filled with an empty string, so
                    // "trace_{0}.log" becomes "trace_.log". Utils.Util.gPath is not assigned in
                    // this branch and keeps whatever value it held before.
                    gPath = string.Format(ConfigurationManager.AppSettings["pathtrace"], "");
                }
            }
        }

        /// <summary>
        /// The AppSettings indexer returns null for a key that is not configured, so this returns
        /// true only when the key is missing. Any configured value, whatever its content, counts as
        /// present.
        /// </summary>
        private bool ParamConfigIsNull(string p_paramConfig)
        {
            return ConfigurationManager.AppSettings[p_paramConfig] == null ? true : false;
        }

        #region DATOS GENERALES
        /// <summary>
        /// This forwards to psigOperaciones.SaldoFinal, inserting a fixed false between pOrigen and
        /// the credentials. There is no try/catch here, so any exception reaches WCF as a fault
        /// instead of becoming a response with ResponseCode -1.
        /// </summary>
        public ResponseDouble SaldoFinal(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.SaldoFinal(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFecha, pOrigen, false,
                pUsuario, pPassword);

        }

        /// <summary>
        /// This matches SaldoFinal argument for argument, including the fixed false after pOrigen,
        /// and differs only in the operation it calls. Exceptions are likewise not caught here.
        /// </summary>
        public ResponseDouble SaldoInicial(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.SaldoInicial(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFecha, pOrigen, false,
                pUsuario, pPassword);
        }

        /// <summary>
        /// This takes a from-to date range instead of a single date. It is the only operation in
        /// this region that passes true in the fixed slot after pOrigen. It has no catch, so
        /// failures surface as WCF faults.
        /// </summary>
        public ResponseDouble EvolucionSaldo(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.EvolucionSaldo(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, true,
                pUsuario, pPassword);
        }

        /// <summary>
        /// This takes a from-to range and passes a fixed false after pOrigen. The arguments are
        /// forwarded in the same order they arrive, with no check here that pFechaDesde precedes
        /// pFechaHasta.
        /// </summary>
        public ResponseDouble Creditos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.Creditos(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, false,
                pUsuario, pPassword);
        }

        /// <summary>
        /// This has the same signature and forwarding shape as Creditos, including the fixed false,
        /// and calls Debitos instead. Exceptions propagate to WCF.
        /// </summary>
        public ResponseDouble Debitos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            return psigOperaciones.Debitos(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta, pOrigen, false,
                pUsuario, pPassword);
        }

        #endregion

        #region STOCK FISICO
        /// <summary>
        /// pFecha is nullable and is passed on unchanged, so a null date reaches psigOperaciones as
        /// null. Unlike the general balance operations, the stock operations insert no fixed
        /// boolean, and their failures come back as response objects rather than faults.
        /// </summary>
        public ResponseDouble SaldoInicialStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            // The response is created before the call so the catch block has an object to fill. On
            // success it is replaced by the object psigOperaciones returns, so this pre-built
            // instance is only ever returned on the failure path.
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SaldoInicialStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                // The failure response carries the top-level exception message and ResponseCode
                // -1. Every other field keeps whatever the ResponseDouble constructor set. Callers
                // must therefore test ResponseCode before trusting the numeric value.
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This forwards the same nine arguments in the same order as SaldoInicialStockFisico to
        /// the final-balance operation. It converts any exception into a ResponseCode -1 response.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SaldoFinalStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This is the summarised variant and takes no pDeposito, so the arguments shift by one
        /// compared with SaldoFinalStockFisico. Failures come back as ResponseCode -1 with the
        /// exception message.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SaldoFinalStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// Both range bounds are nullable and are forwarded as given, including nulls. The ordering
        /// of the two dates is not checked here and is left to psigOperaciones.
        /// </summary>
        public ResponseDouble EntradasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.EntradasStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This matches EntradasStockFisico without pDeposito, with the remaining arguments kept in
        /// the same order. Any exception becomes a -1 response.
        /// </summary>
        public ResponseDouble EntradasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.EntradasStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This mirrors EntradasStockFisico argument for argument and calls the outflow operation
        /// instead. Nullable dates pass through untouched.
        /// </summary>
        public ResponseDouble SalidasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SalidasStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This is the summarised outflow variant with no pDeposito. Its error handling matches
        /// every other stock operation: a fresh response with the message and code -1.
        /// </summary>
        public ResponseDouble SalidasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SalidasStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This forwards the nullable date range and deposit to EvolucionStockFisico. Unlike
        /// EvolucionSaldo it passes no fixed flag, because the stock operations take none.
        /// </summary>
        public ResponseDouble EvolucionStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {

            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.EvolucionStockFisico(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }
        /// <summary>
        /// This is the summarised evolution variant without pDeposito. Failures return ResponseCode
        /// -1 with the exception message.
        /// </summary>
        public ResponseDouble EvolucionStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {

            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.EvolucionStockFisicoResumido(pAl_dia, pEstado, pArticulo, pContabilidad, pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }
        #endregion

        #region STOCK FISICO POR PARTIDAS

        /// <summary>
        /// The per-lot operations take no pAl_dia flag. The lot argument, named Partida without the
        /// p prefix, sits between pContabilidad and pFecha and is forwarded in that position.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, string pContabilidad, string Partida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SaldoFinalStockFisicoPartidas(pEstado, pArticulo, pDeposito, pContabilidad, Partida, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This returns an array response. On failure, the code and message are set on a freshly
        /// built ResponsePartidaSaldoArray, whose collection content is whatever its constructor
        /// leaves. This operation takes no pContabilidad.
        /// </summary>
        public ResponsePartidaSaldoArray SaldosStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponsePartidaSaldoArray respuesta = new ResponsePartidaSaldoArray();
            try
            {
                respuesta = psigOperaciones.SaldosStockFisicoPartidas(pEstado, pArticulo, pDeposito, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This is keyed by status, article and lot plus an optional date. Any exception is turned
        /// into an array response with ResponseCode -1 and the message.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloPartida(string pEstado, string pArticulo, string pPartida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray respuesta = new ResponseDepositoSaldoArray();
            try
            {
                respuesta = psigOperaciones.DepositosSaldos_EstadoArticuloPartida(pEstado, pArticulo, pPartida, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        #endregion

        #region STOCK FISICO POR JERARQUIAS

        /// <summary>
        /// This is the same shape as DepositosSaldos_EstadoArticuloPartida without a lot argument.
        /// It returns the same array response type, with the same failure handling.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloFecha(string pEstado, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray respuesta = new ResponseDepositoSaldoArray();
            try
            {
                respuesta = psigOperaciones.DepositosSaldos_EstadoArticuloFecha(pEstado, pArticulo, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This has the narrowest filter in the region, only status and an optional date, and
        /// returns an array response of a different type. Failures are reported through
        /// ResponseCode -1.
        /// </summary>
        public ResponseDepositoArticuloSaldoArray DepositosArticulosSaldos_EstadoFecha(string pEstado, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoArticuloSaldoArray respuesta = new ResponseDepositoArticuloSaldoArray();
            try
            {
                respuesta = psigOperaciones.DepositosArticulosSaldos_EstadoFecha(pEstado, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }
        /// <summary>
        /// This takes pEvaluacionEstados where its siblings take a single pEstado. The string is
        /// forwarded unchanged, and this method neither parses nor validates it.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_SumaEstadosArticuloFecha(string pEvaluacionEstados, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray respuesta = new ResponseDepositoSaldoArray();
            try
            {
                respuesta = psigOperaciones.DepositosSaldos_SumaEstadosArticuloFecha(pEvaluacionEstados, pArticulo, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }
        #endregion

        #region FECHAS STOCK FISICO

        /// <summary>
        /// This has no try/catch, so any exception from psigOperaciones propagates to WCF. The
        /// local response built first is never the one returned.
        /// </summary>
        public ResponseDateTime PSIGFUltStockFisMov(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime respuesta = new ResponseDateTime();
            return psigOperaciones.PSIGFUltStockFisMov(pEstado, pDeposito, pOrigen, pUsuario, pPassword);
        }

        /// <summary>
        /// This behaves like PSIGFUltStockFisMov: a direct forward whose exceptions are not
        /// converted into a response code.
        /// </summary>
        public ResponseDateTime PSIGFUltStockFisMes(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime respuesta = new ResponseDateTime();
            return psigOperaciones.PSIGFUltStockFisMes(pEstado, pDeposito, pOrigen, pUsuario, pPassword);
        }

        #endregion

        #region STOCK VALORADO

        /// <summary>
        /// This follows the physical-stock pattern for valued stock, with a nullable date passed
        /// through and any exception returned as ResponseCode -1 with the message.
        /// </summary>
        public ResponseDouble SaldoInicialStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SaldoInicialStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha, pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This forwards the same arguments as SaldoInicialStockValorado to the final-balance
        /// operation, with identical error handling.
        /// </summary>
        public ResponseDouble SaldoFinalStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SaldoFinalStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This takes a nullable from-to range that is forwarded unchanged. Failures produce a
        /// ResponseCode -1 response instead of a fault.
        /// </summary>
        public ResponseDouble EntradasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.EntradasStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This mirrors EntradasStockValorado and calls the outflow operation. It catches and
        /// converts exceptions in the same way.
        /// </summary>
        public ResponseDouble SalidasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.SalidasStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad,
                pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        /// <summary>
        /// This forwards the valued-stock evolution over a nullable range. As with the other stock
        /// operations, no fixed flag is inserted after pOrigen.
        /// </summary>
        public ResponseDouble EvolucionStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito,
            string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario,
            string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.EvolucionStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad,
                pFechaDesde, pFechaHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }

        #endregion

        #region ESTADISTICA

        /// <summary>
        /// This passes a fixed false after pOrigen, as SaldoFinal and SaldoInicial do. pInicial is
        /// a separate, caller-supplied flag that is forwarded in its own earlier position. The four
        /// free-form parameters are passed through in order without inspection.
        /// </summary>
        public ResponseDouble Estadistica_SaldoMes(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFecha, bool pInicial, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.Estadistica_SaldoMes(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFecha, pInicial,
             pOrigen, false, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }
        /// <summary>
        /// Like EvolucionSaldo, this evolution operation passes true in the fixed slot after
        /// pOrigen. Its non-nullable from-to dates are forwarded as given.
        /// </summary>
        public ResponseDouble Estadistica_Evolucion(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.Estadistica_Evolucion(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta,
             pOrigen, true, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }
        /// <summary>
        /// A single operation serves both directions: pEsCredito is forwarded to choose between
        /// them, while the fixed slot after pOrigen is false. Exceptions become ResponseCode -1
        /// responses.
        /// </summary>
        public ResponseDouble Estadistica_CreditoDebito(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, bool pEsCredito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, pEsCredito,
             pOrigen, false, pUsuario, pPassword);
                return respuesta;

            }
            catch (Exception ex)
            {
                respuesta.ResponseDesc = ex.Message;
                respuesta.ResponseCode = -1;
                return respuesta;
            }
        }
        #endregion

        #region LISTA PRECIOS
        /// <summary>
        /// This calls the ListaPrecio_Precio overload whose third parameter is a DateTime. The
        /// compiler picks among the three overloads used in this region by the types of their
        /// arguments. This one takes no currency and no previous-price flag.
        /// </summary>
        public ResponseDouble PSIGArticuloPrecio(string pArticulo, string pListaPrecio, DateTime pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_Precio(pArticulo, pListaPrecio, pFecha,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// This reaches the overload taking a currency string and a previous-price flag. Its public
        /// name matches the operation it calls, unlike PSIGArticuloPrecio and PSIGPrecio, which
        /// also land on ListaPrecio_Precio.
        /// </summary>
        public ResponseDouble ListaPrecio_Precio(string pArticulo, string pListaPrecio, string pMoneda, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_Precio(pArticulo, pListaPrecio, pMoneda, pPrecioAnterior,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// This selects the overload with a bool directly after the price list, so no currency or
        /// date is sent. Failures return code -1 with the exception message.
        /// </summary>
        public ResponseDouble PSIGPrecio(string pArticulo, string pListaPrecio, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_Precio(pArticulo, pListaPrecio, pPrecioAnterior,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// This forwards the article and price list for a validity date and returns a
        /// ResponseDateTime. On failure that response carries -1 and the message, and its date is
        /// left as the constructor set it.
        /// </summary>
        public ResponseDateTime ListaPrecio_FechaVigencia(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime respuesta = new ResponseDateTime();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_FechaVigencia(pArticulo, pListaPrecio,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        /// <summary>
        /// This returns a string response for the article and price list. It converts any exception
        /// into ResponseCode -1.
        /// </summary>
        public ResponseString ListaPrecio_Unidad(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseString respuesta = new ResponseString();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_Unidad(pArticulo, pListaPrecio,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        /// <summary>
        /// This is keyed by supplier instead of price list, and a currency is forwarded too. The
        /// error handling matches the other price operations.
        /// </summary>
        public ResponseDouble ListaPrecio_PrecioProveedor(string pArticulo, string pProveedor, string pMoneda, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_PrecioProveedor(pArticulo, pProveedor, pMoneda,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        /// <summary>
        /// This is the supplier counterpart of ListaPrecio_FechaVigencia and takes no currency
        /// argument.
        /// </summary>
        public ResponseDateTime ListaPrecio_FechaVigenciaProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime respuesta = new ResponseDateTime();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_FechaVigenciaProveedor(pArticulo, pProveedor,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        /// <summary>
        /// This is the supplier counterpart of ListaPrecio_Unidad and returns a string response,
        /// with -1 on failure.
        /// </summary>
        public ResponseString ListaPrecio_UnidadProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseString respuesta = new ResponseString();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_UnidadProveedor(pArticulo, pProveedor,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        /// <summary>
        /// This takes the article and price list and returns a string response. Errors are reported
        /// through ResponseCode -1.
        /// </summary>
        public ResponseString ListaPrecio_MonedaDeArticulo(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseString respuesta = new ResponseString();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_MonedaDeArticulo(pArticulo, pListaPrecio,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        /// <summary>
        /// This takes an article and a unit rather than a price list and returns a numeric
        /// response. Any exception becomes a -1 response.
        /// </summary>
        public ResponseDouble ListaPrecio_FactorConversionUnidad(string pArticulo, string pUnidad, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.ListaPrecio_FactorConversionUnidad(pArticulo, pUnidad,
             pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        #endregion

        #region PROMEDIOS
        /// <summary>
        /// The function selector pFuncion and the from-to dates are forwarded unchanged to the
        /// averaging operation. Failures come back as ResponseCode -1.
        /// </summary>
        public ResponseDouble PSIGPromedioPrecios(string pFuncion, string pArticulo, string pLista, string pMoneda, DateTime pDesde, DateTime pHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.PSIGPromedioPrecios(pFuncion, pArticulo, pLista, pMoneda, pDesde, pHasta,
                pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }
        #endregion

        #region DATOS ENTIDAD

        // Obtener Filtros para una entidad
        public List<string> GetFiltrosEntidad(EntidadPaginar pEntidad)
        {
            // No credentials are passed to psigOperaciones here. On any exception the empty list r
            // is returned, so a caller cannot tell a failure apart from an entity that has no
            // filters.
            List<string> r = new List<string>();
            try
            {
                return psigOperaciones.GetFiltrosEntidad(pEntidad);
            }
            catch (Exception ex)
            {
                return r;
            }
        }

        // Obtener Campos para una entidad
        public List<string> GetDatosObtener(EntidadPaginar pEntidad, string pOrigen, string pUsuario, string pPassword)
        {
            // As with GetFiltrosEntidad, a failure yields an empty list instead of an error, which
            // is indistinguishable from a successful result with no fields.
            List<string> r = new List<string>();
            try
            {
                return psigOperaciones.GetDatosObtener(pEntidad, pOrigen, pUsuario, pPassword);
            }
            catch (Exception ex)
            {
                return r;
            }
        }

        // Convertir String a Tipo Entidad
        public EntidadPaginar GetEntidadPaginarFromString(string pEntidad)
        {
            // Unlike its neighbours, this builds no error response. The catch block rethrows
            // whatever the conversion raised, so callers receive the exception itself.
            try
            {
                return psigOperaciones.GetEntidadPaginarFromString(pEntidad);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The entity lookups each pair a key with an attribute name. Here a failure sets
        /// ResponseCode -1 and uses only the exception's own Message as the description.
        /// </summary>
        public ResponseDatoEntidad DatoRubro(string pRubro, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoRubro(pRubro, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// This is the same lookup shape as DatoRubro, with a code as the key, and the same
        /// ex.Message error text.
        /// </summary>
        public ResponseDatoEntidad DatoCodigo(string pCodigo, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoCodigo(pCodigo, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// This is the article lookup, with the same forwarding and error handling as DatoRubro.
        /// </summary>
        public ResponseDatoEntidad DatoArticulo(string pArticulo, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoArticulo(pArticulo, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// This looks up by base code, with failures reported through ResponseCode -1 and
        /// ex.Message.
        /// </summary>
        public ResponseDatoEntidad DatoBase(string pBase, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoBase(pBase, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// The error text here comes from UtilStr.GetMessagesFromExceptions rather than ex.Message
        /// alone, so it can differ from the text DatoRubro produces for the same exception.
        /// </summary>
        public ResponseDatoEntidad DatoEstadistica(string pEstadistica, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoEstadistica(pEstadistica, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = UtilStr.GetMessagesFromExceptions(ex);
                return respuesta;
            }
        }

        /// <summary>
        /// This takes no entity key, only the attribute, since it reads company data. Like
        /// DatoEstadistica, it builds its error text through UtilStr.GetMessagesFromExceptions.
        /// </summary>
        public ResponseDatoEntidad DatoEmpresa(string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoEmpresa(pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = UtilStr.GetMessagesFromExceptions(ex);
                return respuesta;
            }
        }

        /// <summary>
        /// The integer pDelta is forwarded alongside the date unchanged, with no range check here.
        /// This is the third lookup that uses UtilStr.GetMessagesFromExceptions for its error text.
        /// </summary>
        public ResponseDatoEntidad DatoEjercicio(DateTime pFecha, int pDelta, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoEjercicio(pFecha, pDelta, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = UtilStr.GetMessagesFromExceptions(ex);
                return respuesta;
            }
        }

        /// <summary>
        /// This is the family lookup. It reverts to ex.Message for the error description.
        /// </summary>
        public ResponseDatoEntidad DatoFamilia(string pFamilia, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoFamilia(pFamilia, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }

        }

        /// <summary>
        /// This is the auxiliary account lookup, with -1 and ex.Message on failure.
        /// </summary>
        public ResponseDatoEntidad DatoCuentaAuxiliar(string pCuentaAuxiliar, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoCuentaAuxiliar(pCuentaAuxiliar, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        /// <summary>
        /// This is the currency lookup, with the same pattern as DatoFamilia.
        /// </summary>
        public ResponseDatoEntidad DatoMoneda(string pMoneda, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDatoEntidad respuesta = new ResponseDatoEntidad();
            try
            {
                respuesta = psigOperaciones.DatoMoneda(pMoneda, pAtributo, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        #endregion

        #region  Documento

        /// <summary>
        /// This forwards the key fields and a non-nullable date range to
        /// psigOperaciones.DocVencimientos. Any exception is converted into ResponseCode -1 with
        /// the message.
        /// </summary>
        public ResponseDouble DocVencimientos(string pRubro, string pCodigo, string pDocumento, string pContabilidad, DateTime pfechaDesde, DateTime pfechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.DocVencimientos(pRubro, pCodigo, pDocumento, pContabilidad, pfechaDesde,
                    pfechaHasta, pOrigen, pUsuario, pPassword);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }
        }

        #endregion

        #region

        /// <summary>
        /// The public name differs from the call, psigOperaciones.TipoCambio, and the parameters
        /// lack the p prefix used elsewhere. The arguments keep their order, and errors return -1.
        /// </summary>
        public ResponseDouble GetTipoCambio(string Moneda, DateTime Fecha, string TipoCambio, string Origen, string Usuario, string Password)
        {
            ResponseDouble respuesta = new ResponseDouble();
            try
            {
                respuesta = psigOperaciones.TipoCambio(Moneda, Fecha, TipoCambio, Origen, Usuario, Password);
                return respuesta;
            }
            catch (Exception ex)
            {
                respuesta.ResponseCode = -1;
                respuesta.ResponseDesc = ex.Message;
                return respuesta;
            }

        }
        #endregion

        #region Multi Empresa

        /// <summary>
        /// On failure this returns null rather than an empty list, unlike GetFiltrosEntidad.
        /// Callers must therefore check for null before iterating.
        /// </summary>
        public List<string> GetEmpresas(string pUsuario, string pPassword)
        {
            try
            {
                return psigOperaciones.GetEmpresas(pUsuario, pPassword);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// This takes no credentials or origin and lets exceptions reach WCF.
        /// </summary>
        public ResponseString EmpresaSistema()
        {
            return psigOperaciones.EmpresaSistema();
        }

        /// <summary>
        /// The call goes to the single static psigOperaciones, so any state it keeps as a result is
        /// shared by every service instance, not just this one. It returns nothing and catches
        /// nothing.
        /// </summary>
        public void SetEmpresaSistema(string pEmpresa)
        {
            psigOperaciones.SetEmpresaSistema(pEmpresa);
        }

        /// <summary>
        /// Only the origin is passed, and exceptions are not caught here.
        /// </summary>
        public ResponseString ActualizarBuffer(string pOrigen)
        {
            return psigOperaciones.ActualizarBuffer(pOrigen);
        }
        #endregion
        #region Paginacion




        /// <summary>
        /// The connection string given to psigOperaciones is ConnectionString1 from the "Conection"
        /// appSetting, which is null when that key was missing. Any exception yields null, so
        /// callers must check the result.
        /// </summary>
        public PagingEntity GetPagingEntity(EntidadPaginar pEntidadPaginar, string pOrigen, string pUsuario, string pPassword, string pConnectionString)
        {
            try
            {
                return psigOperaciones.GetPagingEntity(pEntidadPaginar, pOrigen, pUsuario, pPassword, ConnectionString1);
            }
            catch (Exception e)
            {
                return null;
            }

        }

        /// <summary>
        /// The page size pCantidad, the projection list and the filter list are forwarded
        /// unchanged, with ConnectionString1 as the connection. The result is stored in a local and
        /// returned, or null on any exception.
        /// </summary>
        public  PagingResult PaginacionEntidad(PagingEntity pPagingEntity, List<DbField> pParamPagingFields, int pCantidad, List<string> pProyeccion, List<DbField> pFiltros, string pOrigen, string pUsuario, string pPassword, string pConnectionString)
        {
            try
            {
                PagingResult cpsp = psigOperaciones.PaginacionEntidad(pPagingEntity, pParamPagingFields, pCantidad, pProyeccion, pFiltros, pOrigen, pUsuario, pPassword, ConnectionString1);
                return cpsp;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        #endregion 

        #region Factura Contrato

        /// <summary>
        /// The date is turned into a string before forwarding: a four-digit year, two-digit month
        /// and two-digit day joined by hyphens, with the time of day dropped. Any exception returns
        /// null instead of a list.
        /// </summary>
        public List<FacturaContract> GetFactura(DateTime pFecha, string pTipoDoc, string pNumero, string pOrigen, string pUsuario, string pPassword)
        {
            try
            {
                return psigOperaciones.GetFactura(pFecha.ToString("yyyy-MM-dd"), pTipoDoc, pNumero, pOrigen, pUsuario, pPassword);
            }
            catch (Exception e)
            {
                return null;
            }
        }
        
        #endregion Factura Contrato

        #region Usuario

        /// <summary>
        /// This has no try/catch, so a failure inside ValidarUsuario reaches WCF as a fault. The
        /// returned object is the one psigOperaciones produced.
        /// </summary>
        public ResponseBoolean ValidarUsuario(string pUsuario, string pPassword)
        {
            ResponseBoolean r = new ResponseBoolean();
            return psigOperaciones.ValidarUsuario(pUsuario,pPassword);
        }

        /// <summary>
        /// This takes a company, controller and action alongside the user, but no password. It is a
        /// direct forward with no error conversion.
        /// </summary>
        public ResponseBoolean ValidarPermisoAccionSistema(string pUsuario, string pEmpresa, string pControlador, string pAccion)
        {
            ResponseBoolean r = new ResponseBoolean();
            return psigOperaciones.ValidarPermisoAccionSistema(pUsuario, pEmpresa, pControlador, pAccion);
        }

        /// <summary>
        /// This forwards the user name and password unchanged, with no exception handling.
        /// </summary>
        public ResponseBoolean LogOut(string pUsuario, string pPassword)
        {
           return psigOperaciones.LogOut(pUsuario, pPassword);
        }

        /// <summary>
        /// This forwards the user, password and company in that order. Exceptions propagate to WCF.
        /// </summary>
        public ResponseBoolean UsuarioEmpresaValida(string pUsuario, string pPassword, string pEmpresa)
        {
            ResponseBoolean r = new ResponseBoolean();
            return psigOperaciones.UsuarioEmpresaValida(pUsuario, pPassword, pEmpresa);
        }

        #endregion Usuario

        #region PSIG
        /// <summary>
        /// Versiones para los metodos PSIG
        /// </summary>
        public ResponseDouble PSIGContable(string pFuncion, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            // This and the other PSIG operations below take a company argument, pEmpresa, in the
            // slot where most earlier operations take pOrigen, and use non-nullable dates. None
            // catch exceptions, so failures surface as WCF faults.
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGContable(pFuncion, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
        }

        /// <summary>
        /// This adds type and view-code arguments ahead of the code. They are forwarded in the same
        /// order as declared.
        /// </summary>
        public ResponseDouble PSIGSaldos(string pFuncion, string pBase, string pTipo, string pCodVista, string pCodigo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGSaldos(pFuncion, pBase, pTipo, pCodVista, pCodigo, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
        }

        /// <summary>
        /// pTipoStock and pEsResumido are forwarded as arguments instead of being split into
        /// separate methods, so the choice of stock kind and summary level is made inside
        /// psigOperaciones.
        /// </summary>
        public ResponseDouble PSIGStock(string pFuncion, string pTipoStock, bool pEsResumido, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGStock(pFuncion, pTipoStock, pEsResumido, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
        }

        /// <summary>
        /// This is the physical-stock PSIG form, with pDeposito and a from-to range. It is a direct
        /// forward with no error conversion.
        /// </summary>
        public ResponseDouble PSIGStockFisico(string pFuncion, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGStockFisico(pFuncion, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
        }

        /// <summary>
        /// This is the summarised physical-stock PSIG form and takes no pDeposito.
        /// </summary>
        public ResponseDouble PSIGStockFisicoResumido(string pFuncion, string pEstado, string pArticulo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGStockFisicoResumido(pFuncion, pEstado, pArticulo, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
        }

        /// <summary>
        /// This is the valued-stock PSIG form. Its argument list matches PSIGStockFisico.
        /// </summary>
        public ResponseDouble PSIGStockValorado(string pFuncion, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGStockValorado(pFuncion, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
        }

        /// <summary>
        /// Unlike the other PSIG operations, this takes the period as four integers (month and year
        /// for each bound) and pOrigen rather than pEmpresa. The integers are forwarded without any
        /// range check here.
        /// </summary>
        public ResponseDouble PSIGSTK(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, int pMesDesde, int pAnioDesde, int pMesHasta, int pAnioHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGSTK(pFuncion, pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pMesDesde, pAnioDesde, pMesHasta, pAnioHasta, pOrigen, pUsuario, pPassword);
        }

        /// <summary>
        /// This takes a DateTime range and pOrigen, together with the analysis, mask and four free
        /// parameters forwarded in order. Exceptions propagate.
        /// </summary>
        public ResponseDouble PSIGEstadisticas(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble r = new ResponseDouble();
            return psigOperaciones.PSIGEstadisticas(pFuncion, pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, pOrigen, pUsuario, pPassword);
        }
 
        #endregion PSIG
    }
}
