using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using PSIGContracts;
using DALDataObject;
using Utils;
using ClasesContract;
using DotNet;
using PsigInterfaces;
using ConnectionUtils;
using Psig6Interop;
using System.ServiceModel;
using Interfaces;
using PSIGContractsNull;
using PSIGDatos;

namespace PSIGImplementations
{
    /// <summary>
    /// Fields are assigned only in the two constructors. Each operation leases and returns its own
    /// connection, so one instance can serve repeated calls as long as the mode its constructor
    /// chose suits them.
    /// </summary>
    public class PSIGOperaciones
    {
        /// <summary>
        /// Passed to ConnectionManager.Instance, to every DatosLlamada and to every Util.Tracear
        /// call. The AmbienteDeEjecucion constructor forces it to true.
        /// </summary>
        private bool EsLocal;
        /// <summary>
        /// In the BDPsig branch of Inicializacion, true makes the connection open with a database
        /// user and password resolved by gComponenteValidacion instead of the caller's. The flag is
        /// also copied into each DatosLlamada built here.
        /// </summary>
        private bool LogIn;
        /// <summary>
        /// Copied into every DatosLlamada built by this class. The AmbienteDeEjecucion constructor
        /// forces it to true.
        /// </summary>
        private bool LocalMachine;
        /// <summary>
        /// Built once per instance for the constructor's TipoBD. SaldoFinal, EvolucionSaldo,
        /// GetBaseExpandida and the vista path of PSIGSaldos use it. The other accounting methods
        /// build a fresh SaldosContables from the leased connection's TipoBaseDatos.
        /// </summary>
        private SaldosContables saldosContables;
        /// <summary>
        /// Obtained through GetInstance for the constructor's TipoBD. It performs the permission
        /// checks in Inicializacion and, when LogIn is set, resolves the database user and password
        /// for the BDPsig connection.
        /// </summary>
        private ComponenteValidacion gComponenteValidacion;
        /// <summary>
        /// Set only by the AmbienteDeEjecucion constructor. A non-null value switches
        /// Inicializacion to its BDSeven branch. The overloads without credentials and
        /// GetBaseExpandida require it and throw errorMalCreadoPsigOperaciones without it.
        /// </summary>
        AmbienteDeEjecucion mAmbienteDeEjecucion;
        /// <summary>
        /// Read from the Conection app setting by the flag constructor. It is handed to
        /// ConnectionManager.Instance, CalculoVirtualDotNet and TipoNumerador. The
        /// AmbienteDeEjecucion constructor does not assign it, so it is null on such instances.
        /// </summary>
        private string ConnectionString1 { get; set; }
        /// <summary>
        /// Message thrown by every member that needs mAmbienteDeEjecucion when the instance was
        /// built with the flag constructor instead.
        /// </summary>
        private readonly string errorMalCreadoPsigOperaciones = "No se creó psigOperaciones pasando el ambiente de ejecución. Si está ejecutando desde Seven inicialice correctamente. Gracias.";

        /// <summary>
        /// Builds an instance for TipoBD.BDPsig. Callers pass credentials and an origin on each
        /// call, and the three flags shape every DatosLlamada and connection lease made afterwards.
        /// </summary>
        public PSIGOperaciones(bool pLogIn, bool pEsLocal, bool pLocalMachine)
        {
            // The app setting is read only when the key exists, so without it ConnectionString1
            // stays null and is passed to ConnectionManager.Instance that way.
            if (!ParamConfigIsNull("Conection"))
            {
                ConnectionString1 = ConfigurationManager.AppSettings["Conection"];
            }
            // The shared saldosContables and the validation component are both created for BDPsig,
            // so permission checks in Inicializacion take the BDPsig branch's arguments.
            saldosContables = new SaldosContables(TipoBD.BDPsig);
            gComponenteValidacion = ComponenteValidacion.GetInstance(TipoBD.BDPsig);
            EsLocal = pEsLocal;
            LogIn = pLogIn;
            LocalMachine = pLocalMachine;
        }
        /// <summary>
        /// Builds an instance for TipoBD.BDSeven that takes user, password, company and system
        /// connection data from pAmbienteDeEjecucion. This enables the overloads that take no
        /// credentials.
        /// </summary>
        public PSIGOperaciones(AmbienteDeEjecucion pAmbienteDeEjecucion)
        {
            saldosContables = new SaldosContables(TipoBD.BDSeven);
            gComponenteValidacion = ComponenteValidacion.GetInstance(TipoBD.BDSeven);
            mAmbienteDeEjecucion = pAmbienteDeEjecucion;
            // The ambiente's session id is registered on the validation component before any
            // permission check runs through it.
            gComponenteValidacion.SetIdSesion(mAmbienteDeEjecucion.IdSesion);
            // All three flags are fixed to true here. Every DatosLlamada and connection-manager
            // call from such an instance therefore sees local, logged-in and local-machine values,
            // whatever the environment.
            EsLocal = true;
            LogIn = true;
            LocalMachine = true;
        }

        #region Métodos privados
        /// <summary>
        /// Answers true when appSettings has no entry under p_paramConfig. An entry holding an
        /// empty string counts as present.
        /// </summary>
        private bool ParamConfigIsNull(string p_paramConfig)
        {
            return ConfigurationManager.AppSettings[p_paramConfig] == null;
        }

        /// <summary>
        /// Shared preamble of most operations. It builds the DatosLlamada for the caller, asks
        /// gComponenteValidacion whether that caller may perform pAccion on pEntidad, and leases a
        /// connection for pOrigen. A refused permission or a null connection throws. Callers invoke
        /// this before their try blocks, so these errors reach them as exceptions rather than as
        /// ResponseCode -1. reintento goes straight to the connection manager, and every call in
        /// this class passes false.
        /// </summary>
        private AmbienteDeEjecucion Inicializacion(string pUsuario, string pPassword, string pOrigen, string pEntidad, string pAccion, string pMensajeError, bool reintento)
        {
            // ReleaseConnectionFromConnectionManager reaches the manager through the same
            // ConnectionManager.Instance call with ConnectionString1 and EsLocal, so the lease and
            // the release address the manager with identical arguments.
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass connection;
            DatosLlamada datosLlamada;
            // A stored AmbienteDeEjecucion selects the BDSeven branch, which draws ids and
            // connection context from it. Without one, the BDPsig branch relies only on this
            // call's arguments and the instance flags.
            if (mAmbienteDeEjecucion != null)
            {
                // Besides the caller's name and password, the ambiente supplies IdUsuario and
                // IdEmpresa. Both travel inside the DatosLlamada into the permission check and
                // into the returned AmbienteDeEjecucion.
                datosLlamada = new DatosLlamada(pUsuario, pPassword, LogIn, pOrigen, EsLocal, mAmbienteDeEjecucion.Usuario.IdUsuario, mAmbienteDeEjecucion.Empresa.IdEmpresa, LocalMachine);
                // Permission is checked against BDSeven with the ambiente's system connection
                // string, notification object, terminal and system context. pEntidad and pAccion
                // are the names each public method hard-codes, for example SaldoContable with
                // Visualizacion.
                if (!gComponenteValidacion.ValidarPermisoAccionSistema(datosLlamada, pEntidad, pAccion, TipoBD.BDSeven, mAmbienteDeEjecucion.ConnectionStringSistema,
                    mAmbienteDeEjecucion.Notificacion, mAmbienteDeEjecucion.Terminal, mAmbienteDeEjecucion.ContextSistema))
                {
                    // pMensajeError starts with a space. A refused balance request for user U
                    // therefore reads: El Usuario: U no tiene permiso para calcular el Saldo.
                    throw new Exception("El Usuario: " + pUsuario + pMensajeError);
                }
                if (LogIn)
                {
                    // The lease uses the caller's name and password together with the ambiente's
                    // company context, the BDSeven type, the system connection string and the
                    // system context.
                    connection = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, pUsuario, pPassword,
                        mAmbienteDeEjecucion.ContextEmpresa, TipoBD.BDSeven, mAmbienteDeEjecucion.ConnectionStringSistema,
                        mAmbienteDeEjecucion.ContextSistema, false, reintento);
                }
                else
                {
                    connection = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, pUsuario, pPassword,
                        mAmbienteDeEjecucion.ContextEmpresa, TipoBD.BDSeven, mAmbienteDeEjecucion.ConnectionStringSistema,
                        mAmbienteDeEjecucion.ContextSistema, false, reintento);
                }
            }
            else
            {
                // Without an ambiente the call data carries only the caller's name, password,
                // origin and the instance flags. No user or company id is set.
                datosLlamada = new DatosLlamada(pUsuario, pPassword, LogIn, pOrigen, EsLocal, LocalMachine);
                // The BDPsig permission check receives an empty system connection string and null
                // notification, terminal and context. In this class those values come only from an
                // ambiente.
                if (!gComponenteValidacion.ValidarPermisoAccionSistema(datosLlamada, pEntidad, pAccion, TipoBD.BDPsig, "", null, "", null))
                {
                    throw new Exception("El Usuario: " + pUsuario + pMensajeError);
                }
                // With LogIn set, the connection does not open with the caller's own login.
                // gComponenteValidacion derives a database user and password from the
                // DatosLlamada, and those go to the manager.
                if (LogIn)
                {
                    connection = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, gComponenteValidacion.GetUsuarioBaseDeDatos(datosLlamada),
                        gComponenteValidacion.GetContraseñaBaseDeDatos(datosLlamada), null, TipoBD.BDPsig, "", null, false, reintento);
                }
                else
                {
                    // Without LogIn, the caller's own name and password are handed to the
                    // connection manager for pOrigen.
                    connection = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, pUsuario, pPassword, null, TipoBD.BDPsig, "", null, false, reintento);
                }
            }
            // A null from the manager becomes an Empresa nula exception before any data access, so
            // callers can rely on Connection being non-null once this method returns.
            if (connection == null)
            {
                throw new Exception("Empresa nula");
            }
            OdbcConnection lOdbcConnection = connection.OdbcConn;
            // A new AmbienteDeEjecucion is built per call from the DatosLlamada and the leased
            // connection; mAmbienteDeEjecucion is left untouched. The caller owns the connection
            // and must release it under the same origin string.
            return new AmbienteDeEjecucion(datosLlamada, connection);
        }
        /// <summary>
        /// Returns a leased connection to the manager under pEmpresa, which must be the origin it
        /// was leased with. Callers check the connection for null before calling.
        /// </summary>
        private void ReleaseConnectionFromConnectionManager(ConnectionClass pConnection, string pEmpresa)
        {
            ConnectionManager.Instance(ConnectionString1, EsLocal).ReleaseConnectionFromConnectionManager(pConnection, pEmpresa);
        }
        /// <summary>
        /// Returns the expanded formula for base pBase. It works only on an ambiente instance,
        /// using that ambiente's user and password as caller and its system connection string as
        /// origin. Permission is checked for entity DatoBase and action Visualizacion. Having no
        /// catch, it lets data-layer errors reach the caller, while the finally still returns the
        /// connection.
        /// </summary>
        public FormulaCalculada GetBaseExpandida(string pBase)
        {
            if (mAmbienteDeEjecucion != null)
            {
                // The system connection string serves as the origin key both for this lease and
                // for the release in the finally below.
                AmbienteDeEjecucion lAmbienteDeEjecucion =
                    Inicializacion(mAmbienteDeEjecucion.Usuario.UsuarioPsig, mAmbienteDeEjecucion.Usuario.Password, mAmbienteDeEjecucion.ConnectionStringSistema,
                    "DatoBase", "Visualizacion", " no tiene permiso para la base: " + pBase, false);
                try
                {
                    // The shared saldosContables field is used here, and on ambiente instances it
                    // was built for BDSeven.
                    return saldosContables.GetBaseExpandida(pBase, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                }
                finally
                {
                    // Released under ConnectionStringSistema, matching the origin that
                    // Inicializacion received.
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, mAmbienteDeEjecucion.ConnectionStringSistema);
                }
            }
            // Reached on instances built with the flag constructor, which have no ambiente to take
            // credentials from.
            throw new Exception(errorMalCreadoPsigOperaciones);
        }

        #endregion
        #region Contables

        /// <summary>
        /// Closing balance of an account, or of a group when pEsGrupo is set, in base pBase at
        /// pFecha, converted for pContabilidad. Success gives code 0 and the value. A data-layer
        /// exception gives code -1, the message and three trace entries. pOrigen is both the lease
        /// origin and the release key. PSIGContable and PSIGSaldos route SF and SFD here, and the
        /// ambiente overload calls it with the system connection string as origin.
        /// </summary>
        public ResponseDouble SaldoFinal(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            // Runs outside the try. A permission refusal or a null connection throws from here,
            // and the finally below is never entered.
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "SaldoContable", "Visualizacion", " no tiene permiso para calcular el Saldo", false);
            try
            {
                DateTime lFechaUltimaCoincidenciaMascara;
                // GetSaldoFinal computes the raw balance on the leased connection, honouring
                // pAl_dia and pSoyEvolucion. The outer SaldoContable_Contabilidad call then
                // expresses it for pContabilidad, so both steps receive the same contabilidad
                // code.
                double saldo = saldosContables.SaldoContable_Contabilidad(
                    saldosContables.GetSaldoFinal(pAl_dia, pBase, pCodigo, pEsGrupo, pFecha,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada, out lFechaUltimaCoincidenciaMascara, pSoyEvolucion, pContabilidad),
                    pContabilidad
                );
                response.ResponseValue = saldo;
                // Code 0 with a null description is the success shape. PSIGStock's aggregation
                // accepts it, since it stops only at code -1 or a non-empty description.
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                // Failures are returned as data. The message goes into ResponseDesc, the code
                // becomes -1, and the parameters are traced next to the exception so the log shows
                // which call failed.
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                Util.Tracear(" SaldoFinal ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - Base: " + pBase + " Codigo: " + pCodigo + " EsGrupo: " + pEsGrupo.ToString() + " Cont: " + pContabilidad + " Fecha: " + pFecha.ToString() + " Origen: " + pOrigen, this.EsLocal);
                return response;
            }
            finally
            {
                // Runs after either return above and gives the connection back under pOrigen, the
                // key it was leased with.
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Overload for ambiente instances. It fills origin, user and password from
        /// mAmbienteDeEjecucion and passes false for pSoyEvolucion.
        /// </summary>
        public ResponseDouble SaldoFinal(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha)
        {
            if (mAmbienteDeEjecucion != null)
            {
                // The ambiente's system connection string is passed in the pOrigen position, so it
                // becomes the lease and release key.
                return SaldoFinal(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFecha, this.mAmbienteDeEjecucion.ConnectionStringSistema, false,
                    this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Vista overload. Instead of an account code and a group flag it takes a vista and its
        /// roles and forwards to PSIGSaldos with type V, pVista as pCodVista and pRolesVista as
        /// pCodigo.
        /// </summary>
        public ResponseDouble SaldoFinal(bool pAl_dia, string pBase, string pVista, string pRolesVista, string pContabilidad, DateTime pFecha)
        {
            if (mAmbienteDeEjecucion != null)
            {
                // pAl_dia selects SFD or SF, and pFecha fills both ends of the range because a
                // closing balance needs only one date.
                return PSIGSaldos(pAl_dia ? "SFD" : "SF", pBase, "V", pVista, pRolesVista, pContabilidad, pFecha, pFecha, this.mAmbienteDeEjecucion.ConnectionStringSistema,
                    this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Opening-balance counterpart of SaldoFinal, with the same permission entity, error
        /// handling and release. PSIGContable and PSIGSaldos route SI and SID here and pass their
        /// pDesde date as pFecha.
        /// </summary>
        public ResponseDouble SaldoInicial(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "SaldoContable", "Visualizacion", " no tiene permiso para calcular el Saldo", false);
            try
            {
                // Unlike SaldoFinal, this method builds a SaldosContables for the leased
                // connection's TipoBaseDatos, so the data-layer object matches the database of the
                // connection actually in use.
                SaldosContables lSaldosContables = new SaldosContables(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                DateTime lFechaUltimaCoincidenciaMascara;
                // GetSaldoInicial takes two extra arguments before pSoyEvolucion, and this call
                // passes null for both.
                double saldo = lSaldosContables.SaldoContable_Contabilidad(
                    lSaldosContables.GetSaldoInicial(pAl_dia, pBase, pCodigo, pEsGrupo, pFecha, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada,
                    out lFechaUltimaCoincidenciaMascara, null, null, pSoyEvolucion, pContabilidad),
                    pContabilidad
                );
                response.ResponseValue = saldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                Util.Tracear(" SaldoInicial ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - Base: " + pBase + " Codigo: " + pCodigo + " EsGrupo: " + pEsGrupo.ToString() + " Cont: " + pContabilidad + " Fecha: " + pFecha.ToString() + " Origen: " + pOrigen, this.EsLocal);
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Overload for ambiente instances that fills origin, user and password from the ambiente
        /// and passes false for pSoyEvolucion.
        /// </summary>
        public ResponseDouble SaldoInicial(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha)
        {
            if (mAmbienteDeEjecucion != null)
            {
                return SaldoInicial(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFecha,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, false, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Vista overload mapped to PSIGSaldos with SID or SI. pFecha is given as both range ends,
        /// and the vista path reads SaldoInicial from the returned importes.
        /// </summary>
        public ResponseDouble SaldoInicial(bool pAl_dia, string pBase, string pVista, string pRolesVista, string pContabilidad, DateTime pFecha)
        {
            if (mAmbienteDeEjecucion != null)
            {
                return PSIGSaldos(pAl_dia ? "SID" : "SI", pBase, "V", pVista, pRolesVista, pContabilidad, pFecha, pFecha,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Movement of an account or group between pFechaDesde and pFechaHasta, converted for
        /// pContabilidad. PSIGContable and PSIGSaldos route ES and ESD here with pSoyEvolucion
        /// true.
        /// </summary>
        public ResponseDouble EvolucionSaldo(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "SaldoContable", "Visualizacion", " no tiene permiso para calcular el Saldo", false);

            try
            {
                // EvolucionSaldo takes this date by ref, so it must be initialised, and
                // DateTime.MinValue is the starting value handed in.
                DateTime lFechaUltimaCoincidenciaMascara = DateTime.MinValue;
                // Uses the shared saldosContables field like SaldoFinal does. The literal 0 is
                // forwarded as EvolucionSaldo's second argument.
                double saldo = this.saldosContables.SaldoContable_Contabilidad(
                    this.saldosContables.EvolucionSaldo(pAl_dia, 0, pBase, pCodigo, pEsGrupo, pFechaDesde, pFechaHasta, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada, ref lFechaUltimaCoincidenciaMascara, pSoyEvolucion, pContabilidad),
                    pContabilidad
                );
                response.ResponseValue = saldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                Util.Tracear(" EvolucionSaldo ", this.EsLocal);
                Util.Tracear("Parametros - Base: " + pBase + " Codigo: " + pCodigo + " EsGrupo: " + pEsGrupo.ToString() + " Cont: " + pContabilidad + " Desde: " + pFechaDesde.ToString() + " Hasta: " + pFechaHasta.ToString() + " Origen: " + pOrigen, this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Ambiente overload. Unlike the SaldoFinal, SaldoInicial, Creditos and Debitos overloads,
        /// it passes true for pSoyEvolucion.
        /// </summary>
        public ResponseDouble EvolucionSaldo(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta)
        {
            if (mAmbienteDeEjecucion != null)
            {
                return EvolucionSaldo(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, true, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Vista overload mapped to PSIGSaldos with ESD or ES over the full date range. On the
        /// vista path that yields credits minus debits, times the rubro sign.
        /// </summary>
        public ResponseDouble EvolucionSaldo(bool pAl_dia, string pBase, string pVista, string pRolesVista, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta)
        {
            if (mAmbienteDeEjecucion != null)
            {
                return PSIGSaldos(pAl_dia ? "ESD" : "ES", pBase, "V", pVista, pRolesVista, pContabilidad, pFechaDesde, pFechaHasta,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Sum of credits for an account or group over the date range, converted for pContabilidad.
        /// PSIGContable and PSIGSaldos route CR and CRD here with pSoyEvolucion false.
        /// </summary>
        public ResponseDouble Creditos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "SaldoContable", "Visualizacion", " no tiene permiso para calcular el Saldo", false);
            try
            {
                // A SaldosContables for the connection's database type is built per call, as in
                // SaldoInicial.
                SaldosContables lSaldosContables = new SaldosContables(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                DateTime lFechaUltimaCoincidenciaMascara = DateTime.MinValue;
                // GetCredito takes the date by ref, initialised to DateTime.MinValue just above,
                // the same way EvolucionSaldo receives it.
                double saldo = lSaldosContables.SaldoContable_Contabilidad(
                    lSaldosContables.GetCredito(pAl_dia, pBase, pCodigo, pEsGrupo, pFechaDesde, pFechaHasta, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada, ref lFechaUltimaCoincidenciaMascara, pSoyEvolucion, pContabilidad),
                    pContabilidad
                );
                response.ResponseValue = saldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                Util.Tracear(" Creditos ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - Base: " + pBase + " Codigo: " + pCodigo + " EsGrupo: " + pEsGrupo.ToString() + " Cont: " + pContabilidad + " Desde: " + pFechaDesde.ToString() + " Hasta: " + pFechaHasta.ToString() + " Origen: " + pOrigen, this.EsLocal);
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Ambiente overload with origin, user and password taken from mAmbienteDeEjecucion and
        /// pSoyEvolucion false.
        /// </summary>
        public ResponseDouble Creditos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta)
        {
            if (mAmbienteDeEjecucion != null)
            {
                return Creditos(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, false, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Vista overload mapped to PSIGSaldos with CRD or CR. On the vista path the converted
        /// Creditos amount becomes the value.
        /// </summary>
        public ResponseDouble Creditos(bool pAl_dia, string pBase, string pVista, string pRolesVista, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta)
        {
            if (mAmbienteDeEjecucion != null)
            {
                return PSIGSaldos(pAl_dia ? "CRD" : "CR", pBase, "V", pVista, pRolesVista, pContabilidad, pFechaDesde, pFechaHasta,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Sum of debits for an account or group over the range, converted for pContabilidad.
        /// PSIGContable and PSIGSaldos route DB and DBD here.
        /// </summary>
        public ResponseDouble Debitos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "SaldoContable", "Visualizacion", " no tiene permiso para calcular el Saldo", false);
            try
            {
                // Same pattern as Creditos: a per-call SaldosContables for the connection's type,
                // and a ref date starting at DateTime.MinValue.
                SaldosContables lSaldosContables = new SaldosContables(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                DateTime lFechaUltimaCoincidenciaMascara = DateTime.MinValue;
                double saldo = lSaldosContables.SaldoContable_Contabilidad(
                    lSaldosContables.GetDebito(pAl_dia, pBase, pCodigo, pEsGrupo, pFechaDesde, pFechaHasta, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada,
                    ref lFechaUltimaCoincidenciaMascara, pSoyEvolucion, pContabilidad),
                    pContabilidad
                );
                response.ResponseValue = saldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                Util.Tracear(" Debitos ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - Base: " + pBase + " Codigo: " + pCodigo + " EsGrupo: " + pEsGrupo.ToString() + " Cont: " + pContabilidad + " Desde: " + pFechaDesde.ToString() + " Hasta: " + pFechaHasta.ToString() + " Origen: " + pOrigen, this.EsLocal);
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Ambiente overload with pSoyEvolucion false.
        /// </summary>
        public ResponseDouble Debitos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta)
        {
            if (this.mAmbienteDeEjecucion != null)
            {
                return Debitos(pAl_dia, pBase, pCodigo, pEsGrupo, pContabilidad, pFechaDesde, pFechaHasta,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, false, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        /// <summary>
        /// Vista overload mapped to PSIGSaldos with DBD or DB. On the vista path the converted
        /// Debitos amount becomes the value.
        /// </summary>
        public ResponseDouble Debitos(bool pAl_dia, string pBase, string pVista, string pRolesVista, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta)
        {
            if (mAmbienteDeEjecucion != null)
            {
                return PSIGSaldos(pAl_dia ? "DBD" : "DB", pBase, "V", pVista, pRolesVista, pContabilidad, pFechaDesde, pFechaHasta,
                    this.mAmbienteDeEjecucion.ConnectionStringSistema, this.mAmbienteDeEjecucion.Usuario.UsuarioPsig, this.mAmbienteDeEjecucion.Usuario.Password);
            }
            throw new Exception(errorMalCreadoPsigOperaciones);
        }
        #endregion
        #region Stock Fisico
        /// <summary>
        /// Physical stock at the start of pFecha for an estado and an article, optionally limited
        /// to a deposit. It is computed as the closing balance of the day before: the query
        /// receives true as the al-día flag whatever pAl_dia holds, and pFecha minus one day. For a
        /// pFecha on the first of a month the figure is the stock at the last day of the previous
        /// month.
        /// </summary>
        public ResponseDouble SaldoInicialStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                // When a deposit is given, AbiertoPorDeposito must report the estado as kept per
                // deposit; it answers true for an empty estado. Otherwise this throws inside the
                // try, and the caller gets code -1 with this message.
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, false, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado físico no abierto por depósito.");
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                // A missing date means today. The default is applied before the one-day shift
                // below, so a null pFecha yields the closing stock of yesterday.
                if (!pFecha.HasValue)
                {
                    pFecha = DateTime.Today;
                }
                // The projection selects the fields the stock query works with: article, estado
                // and balance, plus deposit only when a deposit filter is present.
                DatoStockFisicoSaldoProyeccion lProyecciones = new DatoStockFisicoSaldoProyeccion();
                lProyecciones.Articulo = true;
                lProyecciones.Estado = true;
                lProyecciones.Saldo = true;
                // Deposit is added to the projection only with a deposit filter. Without one, the
                // query is not asked for per-deposit data.
                if (!string.IsNullOrEmpty(pDeposito))
                {
                    lProyecciones.Deposito = true;
                }
                // Type code 0 is what both physical balance methods pass, together with an empty
                // string and a null start date. Entries, exits and evolution pass 1, 4 and 3 with
                // a date range.
                double lSaldo = lStockFisico.GetStockFisico_TipoStock(true, 0, pEstado, pArticulo, pDeposito, "", pContabilidad, null, pFecha.Value.AddDays(-1d),
                    lProyecciones, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                // The catch traces first and fills the response afterwards. A pFecha that was
                // still null when the error happened prints as empty text in the parameter trace.
                Util.Tracear(" SaldoInicialStockFisico ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - AlDia: " + pAl_dia.ToString() + " Estado: " + pEstado + " Articulo:" + pArticulo + " Deposito: " + pDeposito + " Fecha: " + pFecha +
                " Origen: " + pOrigen, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Closing physical stock at pFecha, today when null, honouring pAl_dia. PSIGStockFisico
        /// routes SF and SFD here with pHasta.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            bool cerrarConnection = false;
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, false, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado físico no abierto por depósito.");
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                if (!pFecha.HasValue)
                {
                    pFecha = DateTime.Today;
                }
                DatoStockFisicoSaldoProyeccion lProyecciones = new DatoStockFisicoSaldoProyeccion();
                lProyecciones.Articulo = true;
                lProyecciones.Estado = true;
                lProyecciones.Saldo = true;
                if (!string.IsNullOrEmpty(pDeposito))
                {
                    lProyecciones.Deposito = true;
                }
                // Here pAl_dia and the unshifted date go to the query, unlike
                // SaldoInicialStockFisico, which shifts back a day and forces the al-día flag.
                double lSaldo = lStockFisico.GetStockFisico_TipoStock(pAl_dia, 0, pEstado, pArticulo, pDeposito, "", pContabilidad, null, pFecha,
                    lProyecciones, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SaldoFinalStockFisico ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null && !cerrarConnection)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Closing physical stock of an article without deposit detail, through
        /// GetSaldoFinalStockFisicoResumido. With no deposit parameter there is no
        /// AbiertoPorDeposito check and no projection.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                // The StockFisico is created for the leased connection's database type, as in
                // every stock method here.
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                if (!pFecha.HasValue)
                {
                    pFecha = DateTime.Today;
                }
                // Receives pAl_dia and the defaulted date directly, so a null pFecha means a
                // balance as of today.
                double lSaldo = lStockFisico.GetSaldoFinalStockFisicoResumido(pAl_dia, pEstado,
                    pArticulo, pContabilidad, pFecha, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SaldoFinalStockFisicoResumido ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Physical stock entries over a date range, type code 1. The nullable dates go through as
        /// given, without the default to today that the balance methods apply.
        /// </summary>
        public ResponseDouble EntradasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, false, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado físico no abierto por depósito.");
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                DatoStockFisicoSaldoProyeccion lProyecciones = new DatoStockFisicoSaldoProyeccion();
                lProyecciones.Articulo = true;
                lProyecciones.Estado = true;
                lProyecciones.Saldo = true;
                if (!string.IsNullOrEmpty(pDeposito))
                {
                    lProyecciones.Deposito = true;
                }
                // Type code 1 with the caller's range. PSIGStockFisico routes ENT and ENTD here.
                double lSaldo = lStockFisico.GetStockFisico_TipoStock(pAl_dia, 1, pEstado, pArticulo, pDeposito, "", pContabilidad, pFechaDesde, pFechaHasta,
                    lProyecciones, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" EntradasStockFisico ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Entries without deposit detail. The first argument of GetStockFisicoResumido_TipoSaldo
        /// is the same type code 1 that EntradasStockFisico passes.
        /// </summary>
        public ResponseDouble EntradasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                // The summary method takes the type code first and the al-día flag second, the
                // reverse of GetStockFisico_TipoStock's order.
                double lSaldo = lStockFisico.GetStockFisicoResumido_TipoSaldo(1, pAl_dia, pEstado, pArticulo, pContabilidad, pFechaDesde, pFechaHasta,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" EntradasStockFisicoResumido ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Physical stock exits over a date range, type code 4, with the same deposit check and
        /// projection as the entries method.
        /// </summary>
        public ResponseDouble SalidasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, false, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado físico no abierto por depósito.");
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                DatoStockFisicoSaldoProyeccion lProyecciones = new DatoStockFisicoSaldoProyeccion();
                lProyecciones.Articulo = true;
                lProyecciones.Estado = true;
                lProyecciones.Saldo = true;
                if (!string.IsNullOrEmpty(pDeposito))
                {
                    lProyecciones.Deposito = true;
                }
                // Type code 4 with the caller's range. PSIGStockFisico routes SAL and SALD here.
                double lSaldo = lStockFisico.GetStockFisico_TipoStock(pAl_dia, 4, pEstado, pArticulo, pDeposito, "", pContabilidad, pFechaDesde, pFechaHasta,
                    lProyecciones, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SalidasStockFisico ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Exits without deposit detail, type code 4 on the summary method.
        /// </summary>
        public ResponseDouble SalidasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                // Nullable dates go through unchanged, as in the other summary range methods.
                double lSaldo = lStockFisico.GetStockFisicoResumido_TipoSaldo(4, pAl_dia, pEstado, pArticulo,
                    pContabilidad, pFechaDesde, pFechaHasta, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SalidasStockFisicoResumido ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Physical stock evolution over a date range, type code 3, with the same deposit check and
        /// projection as entries and exits.
        /// </summary>
        public ResponseDouble EvolucionStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            bool cerrarConnection = false;
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, false, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado físico no abierto por depósito.");
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                DatoStockFisicoSaldoProyeccion lProyecciones = new DatoStockFisicoSaldoProyeccion();
                lProyecciones.Articulo = true;
                lProyecciones.Estado = true;
                lProyecciones.Saldo = true;
                if (!string.IsNullOrEmpty(pDeposito))
                {
                    lProyecciones.Deposito = true;
                }
                // Type code 3 with the caller's range. PSIGStockFisico routes ES and ESD here.
                double lSaldo = lStockFisico.GetStockFisico_TipoStock(pAl_dia, 3, pEstado, pArticulo, pDeposito, "", pContabilidad, pFechaDesde, pFechaHasta,
                    lProyecciones, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                // The trace lists the arguments in call order and prints dates with the custom
                // format yyyy/MM/dd, in which the slash stands for the current culture's date
                // separator. A null date prints as empty text.
                Util.Tracear(" EvolucionStockFisico(" + pEstado + "," + pArticulo + "," + pDeposito + "," + (pFechaDesde.HasValue ? pFechaDesde.Value.ToString("yyyy/MM/dd") : "") + "," + (pFechaHasta.HasValue ? pFechaHasta.Value.ToString("yyyy/MM/dd") : "") + "," + pOrigen, this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null && !cerrarConnection)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Evolution without deposit detail, type code 3 on the summary method.
        /// </summary>
        public ResponseDouble EvolucionStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Fisico", false);
            try
            {
                StockFisico lStockFisico = new StockFisico(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                // The same summary entry point as entries and exits. Only the leading type code
                // differs among the three.
                double lSaldo = lStockFisico.GetStockFisicoResumido_TipoSaldo(3, pAl_dia, pEstado, pArticulo,
                    pContabilidad, pFechaDesde, pFechaHasta, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" EvolucionStockFisico ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        #endregion
        #region Stock Fisico Partidas
        /// <summary>
        /// Closing physical stock of one lot (Partida) of an article in a deposit. Unlike the
        /// methods above, it makes no permission check: the connection comes straight from the
        /// manager for pOrigen, and the DatosLlamada is built here from the caller's credentials
        /// and the instance flags.
        /// </summary>
        public ResponseDouble SaldoFinalStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, string pContabilidad, string Partida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                // The lease happens inside the try, so a failed lease or a null connection becomes
                // code -1. lConnectionClass then stays null, and the finally skips the release.
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;

                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                // Built directly rather than through Inicializacion, so LogIn does not switch to
                // database credentials here; the DatosLlamada carries only what it is given.
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);

                // The lot code and pContabilidad go to GetSaldoFinalFisicoPartidas in that order,
                // which differs from this method's parameter order.
                double lSaldo = lStockFisico.GetSaldoFinalFisicoPartidas(pEstado, pArticulo, pDeposito, Partida,
                    pContabilidad, pFecha, lConnectionClass, datosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SaldoFinalStockFisicoPartidas ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Lot balances for one estado, article and deposit, returned as a flat list of
        /// PartidaSaldo. Success gives code 0, and a failure gives code -1 with no list.
        /// </summary>
        public ResponsePartidaSaldoArray SaldosStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponsePartidaSaldoArray response = new ResponsePartidaSaldoArray();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;

                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);
                // The filter object holds one estado and single-element collections for article
                // and deposit. Its lot collection holds one empty string.
                DatosPartida lDatosEstadosArticuloDepositoPartida = new DatosPartida();
                lDatosEstadosArticuloDepositoPartida.Estado = pEstado;
                lDatosEstadosArticuloDepositoPartida.Articulos = new CollectionArticulos();
                lDatosEstadosArticuloDepositoPartida.Articulos.Add(pArticulo);
                lDatosEstadosArticuloDepositoPartida.Depositos = new CollectionDepositos();
                lDatosEstadosArticuloDepositoPartida.Depositos.Add(pDeposito);
                lDatosEstadosArticuloDepositoPartida.Partidas = new CollectionPartidas();
                lDatosEstadosArticuloDepositoPartida.Partidas.Add("");
                // GetPartidasSaldos returns a tree: deposit-level entries, each holding articles,
                // each holding lots.
                List<DepositoArticuloPartida> lDepositosArticulosPartidas = lStockFisico.GetPartidasSaldos(lDatosEstadosArticuloDepositoPartida, pFecha, lConnectionClass, datosLlamada);
                List<PartidaSaldo> lPartidaSaldoArray = new List<PartidaSaldo>();
                // Each innermost lot becomes one output item. Two deposit entries, each with one
                // article of three lots, give six items. No matches give an empty list with code
                // 0.
                foreach (DepositoArticuloPartida lDepositoArticuloPartida in lDepositosArticulosPartidas)
                {
                    foreach (ArticuloPartida lArticuloPartida in lDepositoArticuloPartida.ArticulosPartidas)
                    {
                        foreach (PartidaSaldo lPartidaSaldo in lArticuloPartida.Partidas)
                        {
                            // A new object is filled instead of reusing the lot itself. Partida
                            // and Saldo come from the lot, while Descripcion and Vencimiento come
                            // from the enclosing deposit-level entry.
                            PartidaSaldo pPartidaSaldo = new PartidaSaldo();
                            pPartidaSaldo.Descripcion = lDepositoArticuloPartida.Descripcion;
                            pPartidaSaldo.Partida = lPartidaSaldo.Partida;
                            pPartidaSaldo.Saldo = lPartidaSaldo.Saldo;
                            pPartidaSaldo.Vencimiento = lDepositoArticuloPartida.Vencimiento;
                            lPartidaSaldoArray.Add(pPartidaSaldo);
                        }
                    }
                }
                List<PartidaSaldo> value = lPartidaSaldoArray;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                response.ResponseValue = value;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SaldosStockFisicoPartidas ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Balances per deposit for an estado, an article and a lot, with the deposit argument
        /// null. Success is reported with ResponseCode 1, not the 0 of the single-value methods;
        /// failure uses -1.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloPartida(string pEstado, string pArticulo, string Partida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray response = new ResponseDepositoSaldoArray();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                List<DepositoSaldo> lDepositosSaldos;
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);

                // Argument order for GetDepositosSaldos is estado, article, deposit, lot, date,
                // connection, call data.
                lDepositosSaldos = lStockFisico.GetDepositosSaldos(pEstado, pArticulo, null, Partida, pFecha, lConnectionClass, datosLlamada);
                // Success code 1, as in the other per-deposit listing methods of this region.
                response.ResponseCode = 1;
                response.ResponseDesc = null;
                response.ResponseValue = lDepositosSaldos;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DepositosSaldos_EstadoArticuloPartida ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Balances per deposit and article for a whole estado at pFecha. Article, deposit and lot
        /// filters are all empty strings, and success is reported with code 1.
        /// </summary>
        public ResponseDepositoArticuloSaldoArray DepositosArticulosSaldos_EstadoFecha(string pEstado, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoArticuloSaldoArray response = new ResponseDepositoArticuloSaldoArray();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                List<DepositoArticuloSaldo> lDepositosArticulosSaldos;
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);

                // Three empty strings fill the article, deposit and lot filters of
                // GetDepositosArticulosSaldos.
                lDepositosArticulosSaldos = lStockFisico.GetDepositosArticulosSaldos(pEstado, "", "", "", pFecha, lConnectionClass, datosLlamada);
                response.ResponseCode = 1;
                response.ResponseDesc = null;
                response.ResponseValue = lDepositosArticulosSaldos;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DepositosArticulosSaldos_EstadoFecha ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Per-deposit balances for an article under one estado. It uses the same
        /// GetDepositosSaldos call as the lot variant, with an empty string as the lot filter.
        /// Success is code 1.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloFecha(string pEstado, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray response = new ResponseDepositoSaldoArray();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                List<DepositoSaldo> lDepositosSaldos;
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);

                // Deposit is null and lot is an empty string, matching the argument layout of the
                // lot variant.
                lDepositosSaldos = lStockFisico.GetDepositosSaldos(pEstado, pArticulo, null, "", pFecha, lConnectionClass, datosLlamada);
                response.ResponseCode = 1;
                response.ResponseDesc = null;
                response.ResponseValue = lDepositosSaldos;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DepositosSaldos_EstadoArticuloFecha ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Per-deposit balances for an article where pEvaluacionEstados is passed in place of a
        /// single estado to DepositosSaldos_SumaEstadosArticuloFecha. Success is code 1.
        /// </summary>
        public ResponseDepositoSaldoArray DepositosSaldos_SumaEstadosArticuloFecha(string pEvaluacionEstados, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDepositoSaldoArray response = new ResponseDepositoSaldoArray();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                List<DepositoSaldo> lDepositosSaldos;
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);

                // Deposit null and lot empty, the same argument layout as
                // DepositosSaldos_EstadoArticuloFecha.
                lDepositosSaldos = lStockFisico.DepositosSaldos_SumaEstadosArticuloFecha(pEvaluacionEstados, pArticulo, null, "", pFecha, lConnectionClass, datosLlamada);
                response.ResponseCode = 1;
                response.ResponseDesc = null;
                response.ResponseValue = lDepositosSaldos;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DepositosSaldos_SumaEstadosArticuloFecha ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        #endregion

        #region Stock Fisico Movimientos
        /// <summary>
        /// Date of the last physical stock movement for an estado and deposit, read on a connection
        /// leased without a permission check. Success code is 0.
        /// </summary>
        public ResponseDateTime PSIGFUltStockFisMov(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime response = new ResponseDateTime();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;

                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);
                // The StockFisico call takes only estado, deposit and the connection, and its
                // DateTime becomes the response value as is.
                DateTime pUltimaCarga = lStockFisico.PSIGFUltStockFisMov(pEstado, pDeposito, lConnectionClass);
                response.ResponseValue = pUltimaCarga;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" PSIGFUltStockFisMov ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Counterpart of PSIGFUltStockFisMov that asks StockFisico.PSIGFUltStockFisMes for its
        /// date, with the same leasing and error shape.
        /// </summary>
        public ResponseDateTime PSIGFUltStockFisMes(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDateTime response = new ResponseDateTime();
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                StockFisico lStockFisico = new StockFisico(lConnectionClass.TipoBaseDatos);
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pOrigen, this.EsLocal, this.LocalMachine);

                // Same argument set as the movement variant: estado, deposit and connection.
                DateTime pUltimaCarga = lStockFisico.PSIGFUltStockFisMes(pEstado, pDeposito, lConnectionClass);
                response.ResponseValue = pUltimaCarga;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" PSIGFUltStockFisMes ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }

        #endregion
        #region Stock Valorado
        /// <summary>
        /// Valued stock at the start of pFecha, computed like its physical counterpart. The closing
        /// valued balance is taken with the al-día flag true and the date moved back one day, using
        /// today when pFecha is null.
        /// </summary>
        public ResponseDouble SaldoInicialStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Valorado", false);
            try
            {
                // A deposit filter requires an estado valued per deposit, checked by
                // AbiertoPorDeposito with pValorado true. A refusal returns code -1 with this
                // message.
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, true, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado no valorado por depósito.");
                StockValorado lStockValorado = new StockValorado(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                if (!pFecha.HasValue)
                {
                    pFecha = DateTime.Today;
                }
                // GetSaldoFinalStockValorado receives true and the shifted date. With a pFecha on
                // the first of a month, the figure is the closing valued stock of the previous
                // day.
                double lSaldo = lStockValorado.GetSaldoFinalStockValorado(true, pEstado, pArticulo, pDeposito, pContabilidad, pFecha.Value.AddDays(-1d),
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SaldoInicialStockValorado ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Closing valued stock at pFecha, today when null, honouring pAl_dia. PSIGStockValorado
        /// routes SF and SFD here with pHasta.
        /// </summary>
        public ResponseDouble SaldoFinalStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Valorado", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, true, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado no valorado por depósito.");
                StockValorado lStockValorado = new StockValorado(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                if (!pFecha.HasValue)
                {
                    pFecha = DateTime.Today;
                }
                // The unshifted, defaulted date and pAl_dia go straight to the data layer.
                double lSaldo = lStockValorado.GetSaldoFinalStockValorado(pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFecha,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SaldoFinalStockValorado ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Valued stock entries over a range, type code 1. The deposit may be empty and is passed
        /// on, since valued stock has no separate summary method here.
        /// </summary>
        public ResponseDouble EntradasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Valorado", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, true, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado no valorado por depósito.");
                StockValorado lStockValorado = new StockValorado(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                // Valued stock takes the type code first and the al-día flag second, like the
                // physical summary method.
                double lSaldo = lStockValorado.GetStockValorado_TipoSaldo(1, pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" EntradasStockValorado ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Valued stock exits over a range, type code 4, with the same deposit check as the other
        /// valued methods.
        /// </summary>
        public ResponseDouble SalidasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Valorado", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, true, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado no valorado por depósito.");
                StockValorado lStockValorado = new StockValorado(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                // Type code 4. PSIGStockValorado routes SAL and SALD here.
                double lSaldo = lStockValorado.GetStockValorado_TipoSaldo(4, pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" SalidasStockValorado ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Valued stock evolution over a range, type code 3.
        /// </summary>
        public ResponseDouble EvolucionStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = new ResponseDouble();
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Saldostock", "Visualizacion", " no tiene permiso para calcular el Stock Valorado", false);
            try
            {
                if (!string.IsNullOrEmpty(pDeposito) && !AbiertoPorDeposito(pEstado, true, lAmbienteDeEjecucion.Connection))
                    throw new Exception("Estado no valorado por depósito.");
                StockValorado lStockValorado = new StockValorado(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                // Type code 3. PSIGStockValorado routes ES and ESD here.
                double lSaldo = lStockValorado.GetStockValorado_TipoSaldo(3, pAl_dia, pEstado, pArticulo, pDeposito, pContabilidad, pFechaDesde, pFechaHasta,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseValue = lSaldo;
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" EvolucionStockValorado ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        #endregion
        #region Estadísticas

        /// <summary>
        /// Closing balance of statistic pAnalisis at pFecha for pContabilidad, filtered by
        /// pOrdenMascara and up to four parameters. An empty pAnalisis returns code -1 and value 0
        /// without querying. Errors return code -1 and also set the value to -1.
        /// </summary>
        public ResponseDouble Estadistica_SaldoMes(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFecha, bool pInicial, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            // Inicializacion and the SaldosContables construction sit before the try, so failures
            // there propagate. PSIGEstadisticas, which calls this, rethrows them as well.
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Estadistica", "Visualizacion", " no tiene permiso para hacer calculos sobre estadisticas", false);
            SaldosContables lSaldosContables = new SaldosContables(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            ResponseDouble response = new ResponseDouble();
            try
            {
                DateTime lFechaUltimaCoincidenciaMascara = DateTime.MinValue;
                // An empty analysis is answered as a failure response, yet the connection leased
                // above is still released by the finally.
                if (string.IsNullOrEmpty(pAnalisis))
                {
                    response.ResponseValue = 0;
                    response.ResponseCode = -1;
                    response.ResponseDesc = "No se puede calcular. Estadística vacía.";
                }
                else
                {

                    // GetEvolucionEstadistica gets pFecha as both range ends. Only the first tuple
                    // item is kept, and of it only SaldoFinal is used.
                    SaldosContablesImportes lSaldosContablesImportes = lSaldosContables.GetEvolucionEstadistica(pAnalisis, pContabilidad, pOrdenMascara,
                        pParametro1, pParametro2, pParametro3, pParametro4,
                        pFecha, pFecha, lAmbienteDeEjecucion.Connection, out lFechaUltimaCoincidenciaMascara, lAmbienteDeEjecucion.DatosLlamada, pSoyEvolucion).Item1;
                    // The raw closing amount is converted for pContabilidad in the same way as for
                    // account balances.
                    double lSaldo = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.SaldoFinal, pContabilidad);
                    response.ResponseValue = lSaldo;
                    response.ResponseCode = 0;
                    response.ResponseDesc = null;
                }
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" Estadistica_SaldoMes ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - Analisis: " + pAnalisis + " Contabilidad: " + pContabilidad + " OrdenMascara: " + pOrdenMascara + " Parametro1: " + pParametro1 + " Parametro2: " + pParametro2 + " Parametro3: " + pParametro3 + " Parametro4: " + pParametro4 + " Fecha: " + pFecha.ToString() + " Origen: " + pOrigen, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                // Unlike the other statistic methods, the catch here also sets the value to -1.
                response.ResponseValue = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Movement of a statistic over the range. Credits minus debits, each converted for
        /// pContabilidad, multiplied by the double that GetEvolucionEstadistica returns as its
        /// second tuple item. With credits 500, debits 200 and a second item of -1, the response is
        /// -300.
        /// </summary>
        public ResponseDouble Estadistica_Evolucion(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            bool cerrarConnection = false;
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Estadistica", "Visualizacion", " no tiene permiso para hacer calculos sobre estadisticas", false);
            SaldosContables lSaldosContables = new SaldosContables(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            ResponseDouble response = new ResponseDouble();
            try
            {
                DateTime lFechaUltimaCoincidenciaMascara = DateTime.MinValue;
                if (string.IsNullOrEmpty(pAnalisis))
                {
                    response.ResponseValue = 0;
                    response.ResponseCode = -1;
                    response.ResponseDesc = "No se puede calcular. Estadística vacía.";
                }
                else
                {
                    // Both tuple items are kept here, unlike SaldoMes and CreditoDebito, which
                    // read only Item1.
                    Tuple<SaldosContablesImportes, double> lEvolucionEstadistica = lSaldosContables.GetEvolucionEstadistica(pAnalisis, pContabilidad, pOrdenMascara,
                        pParametro1, pParametro2, pParametro3, pParametro4,
                        pFechaDesde, pFechaHasta, lAmbienteDeEjecucion.Connection, out lFechaUltimaCoincidenciaMascara, lAmbienteDeEjecucion.DatosLlamada, pSoyEvolucion);
                    SaldosContablesImportes lSaldosContablesImportes = lEvolucionEstadistica.Item1;
                    // Each side is converted separately before subtracting, so the conversion
                    // applies to credits and debits individually.
                    double lSaldoAux = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Creditos, pContabilidad)-
                        lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Debitos, pContabilidad);
                    // Item2 scales the difference. A zero difference stays 0 whatever Item2 holds.
                    response.ResponseValue = lSaldoAux * lEvolucionEstadistica.Item2;
                    response.ResponseCode = 0;
                    response.ResponseDesc = null;
                }
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" Estadistica_Evolucion ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - Analisis: " + pAnalisis + " Contabilidad: " + pContabilidad + " OrdenMascara: " + pOrdenMascara + " Parametro1: " + pParametro1 + " Parametro2: " + pParametro2 + " Parametro3: " + pParametro3 + " Parametro4: " + pParametro4 + " FechaDesde: " + pFechaDesde.ToString() + " FechaHasta: " + pFechaHasta.ToString() + " Origen: " + pOrigen, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null && !cerrarConnection)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Credits or debits of a statistic over the range, converted for pContabilidad. pEsCredito
        /// selects which importe is returned, and an empty statistic name returns code -1 and value
        /// 0.
        /// </summary>
        public ResponseDouble Estadistica_CreditoDebito(string estadistica, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, bool pEsCredito, string pOrigen, bool pSoyEvolucion, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "Estadistica", "Visualizacion", " no tiene permiso para hacer calculos sobre estadisticas", false);
            SaldosContables lSaldosContables = new SaldosContables(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            ResponseDouble response = new ResponseDouble();
            try
            {
                DateTime lFechaUltimaCoincidenciaMascara = DateTime.MinValue;
                if (string.IsNullOrEmpty(estadistica))
                {
                    response.ResponseValue = 0;
                    response.ResponseCode = -1;
                    response.ResponseDesc = "No se puede calcular. Estadística vacía.";
                }
                else
                {
                    // Only Item1 of the tuple is used, and the range ends are the caller's.
                    SaldosContablesImportes lSaldosContablesImportes = lSaldosContables.GetEvolucionEstadistica(estadistica, pContabilidad, pOrdenMascara,
                        pParametro1, pParametro2, pParametro3, pParametro4,
                        pFechaDesde, pFechaHasta, lAmbienteDeEjecucion.Connection, out lFechaUltimaCoincidenciaMascara, lAmbienteDeEjecucion.DatosLlamada, pSoyEvolucion).Item1;
                    // True returns the converted Creditos and false the converted Debitos.
                    // PSIGEstadisticas passes false for DB/DBD and true for CR/CRD.
                    if (pEsCredito)
                    {
                        response.ResponseValue = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Creditos, pContabilidad);
                    }
                    else
                    {
                        response.ResponseValue = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Debitos, pContabilidad);
                    }
                    response.ResponseCode = 0;
                    response.ResponseDesc = null;
                }
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" Estadistica_CreditoDebito ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                Util.Tracear("Parametros - Analisis: " + estadistica + " Contabilidad: " + pContabilidad + " OrdenMascara: " + pOrdenMascara + " Parametro1: " + pParametro1 + " Parametro2: " + pParametro2 + " Parametro3: " + pParametro3+ " Parametro4: " + pParametro4 + " FechaDesde: " + pFechaDesde.ToString() + " FechaHasta: " + pFechaHasta.ToString() + " Origen: " + pOrigen, this.EsLocal);
                response.ResponseDesc = ex.Message;
                response.ResponseCode = -1;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }

        #endregion
        #region ListaPrecio
        /// <summary>
        /// Price of an article in list pListaPrecio at pFecha. All list-price lookups check entity
        /// lispre with action Mantenimiento\Visualización, written with a doubled backslash in the
        /// C# literal. They build ListaDePrecio before the try, so permission and setup failures
        /// propagate while lookup failures return code -1.
        /// </summary>
        public ResponseDouble ListaPrecio_Precio(string pArticulo, string pListaPrecio, DateTime pFecha, string pOrigen, string pUsuario, string pPassword)
        {
            // Every ListaPrecio method uses the same permission pair. Changing the action text
            // here changes which permission the validation component looks up.
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDouble response = new ResponseDouble();
            // ListaDePrecio is created for the leased connection's database type before the try,
            // so a failure here skips the finally's release.
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                response.ResponseValue = lListaPrecios.GetPrecioListaArticulo(pArticulo, pListaPrecio, pFecha, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_Precio ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Price of an article in a list and currency. pPrecioAnterior is forwarded to the
        /// GetPrecioListaArticulo overload that accepts it.
        /// </summary>
        public ResponseDouble ListaPrecio_Precio(string pArticulo, string pListaPrecio, string pMoneda, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword)
        {
            bool cerrarConnection = false;
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDouble response = new ResponseDouble();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // No date is passed in this overload; pMoneda and pPrecioAnterior take its place.
                response.ResponseValue = lListaPrecios.GetPrecioListaArticulo(pArticulo, pListaPrecio, pMoneda, pPrecioAnterior, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_Precio ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null && !cerrarConnection)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Batch variant: prices for several articles and currencies in one call, returned as a
        /// ResponseDatoArticuloPrecio under a single lease.
        /// </summary>
        public ResponseDatoArticuloPrecio ListaPrecio_Precio(List<string> pArticulos, string pListaPrecio, List<string> pMonedas, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDatoArticuloPrecio response = new ResponseDatoArticuloPrecio();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // Both lists are handed to the data layer as given, and the result object becomes
                // ResponseValue directly.
                response.ResponseValue = lListaPrecios.GetPrecioListaArticulo(pArticulos, pListaPrecio, pMonedas, pPrecioAnterior, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_Precio ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Price of an article in a list without date or currency, with pPrecioAnterior forwarded.
        /// </summary>
        public ResponseDouble ListaPrecio_Precio(string pArticulo, string pListaPrecio, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDouble response = new ResponseDouble();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // This overload selects the GetPrecioListaArticulo signature that takes the
                // article, the list and the boolean only.
                response.ResponseValue = lListaPrecios.GetPrecioListaArticulo(pArticulo, pListaPrecio, pPrecioAnterior, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_Precio ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Date from which the article's price in the list applies, returned as a ResponseDateTime.
        /// </summary>
        public ResponseDateTime ListaPrecio_FechaVigencia(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDateTime response = new ResponseDateTime();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // The DateTime from GetFechaVigenciaListaArticulo becomes the response value
                // without further conversion.
                response.ResponseValue = lListaPrecios.GetFechaVigenciaListaArticulo(pArticulo, pListaPrecio, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_FechaVigencia ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Unit in which the article's list price is expressed, as a string.
        /// </summary>
        public ResponseString ListaPrecio_Unidad(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseString response = new ResponseString();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // GetUnidadListaArticulo takes the same article-and-list pair as the date lookup.
                response.ResponseValue = lListaPrecios.GetUnidadListaArticulo(pArticulo, pListaPrecio, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_Unidad ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Supplier price of an article in a currency. It is still guarded by the lispre permission
        /// like the list lookups.
        /// </summary>
        public ResponseDouble ListaPrecio_PrecioProveedor(string pArticulo, string pProveedor, string pMoneda, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDouble response = new ResponseDouble();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // Supplier, article and currency go to GetPrecioArticuloProveedor, and its double
                // becomes the value.
                response.ResponseValue = lListaPrecios.GetPrecioArticuloProveedor(pArticulo, pProveedor, pMoneda,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_PrecioProveedor ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Date from which the supplier price applies, under the same lispre permission.
        /// </summary>
        public ResponseDateTime ListaPrecio_FechaVigenciaProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDateTime response = new ResponseDateTime();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // Only article and supplier identify the record for this lookup.
                response.ResponseValue = lListaPrecios.GetFechaVigenciaArticuloProveedor(pArticulo, pProveedor, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_FechaVigenciaProveedor ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Unit of the supplier price for an article, as a string.
        /// </summary>
        public ResponseString ListaPrecio_UnidadProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseString response = new ResponseString();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // GetUnidadArticuloProveedor mirrors the list-based unit lookup, with a supplier
                // in place of a list.
                response.ResponseValue = lListaPrecios.GetUnidadArticuloProveedor(pArticulo, pProveedor, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_UnidadProveedor ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Currency in which the article is priced in list pListaPrecio, returned as a string.
        /// </summary>
        public ResponseString ListaPrecio_MonedaDeArticulo(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseString response = new ResponseString();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // GetListaPrecioArticuloMoneda takes the article and the list, plus the connection
                // and call data.
                response.ResponseValue = lListaPrecios.GetListaPrecioArticuloMoneda(pArticulo, pListaPrecio, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_MonedaDeArticulo ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Conversion factor for pUnidad of the article, guarded by the lispre permission.
        /// </summary>
        public ResponseDouble ListaPrecio_FactorConversionUnidad(string pArticulo, string pUnidad, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "lispre", "Mantenimiento\\Visualización", " no tiene permiso para hacer consultas sobre Lista de Precios", false);
            ResponseDouble response = new ResponseDouble();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // The factor is returned as a double straight from GetFactorConversionUnidad.
                response.ResponseValue = lListaPrecios.GetFactorConversionUnidad(pArticulo, pUnidad,
                    lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ListaPrecio_FactorConversionUnidad ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Returns the figure GetPromedioPrecios computes for pFuncion over the date range, for an
        /// article, list and currency. pEmpresa serves as the origin for both lease and release.
        /// </summary>
        public ResponseDouble PSIGPromedioPrecios(string pFuncion, string pArticulo, string pLista, string pMoneda, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            // Checked against entity Lprefcha with action Visualizacion, unlike the other price
            // lookups, which use lispre.
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pEmpresa, "Lprefcha", "Visualizacion", " no tiene permiso para hacer esta consulta sobre lprefcha", false);
            ResponseDouble response = new ResponseDouble();
            ListaDePrecio lListaPrecios = new ListaDePrecio(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // pFuncion goes through unchanged, so which calculation runs is decided by the
                // data layer.
                response.ResponseValue = lListaPrecios.GetPromedioPrecios(pFuncion,
                pArticulo, pLista, pMoneda, pDesde, pHasta,
                lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" PromedioPrecios ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pEmpresa);
                }
            }
        }

        #endregion
        #region FuncionesGenerales
        /// <summary>
        /// Filter names for a pageable entity, obtained without any connection through a
        /// DatosEntidades for BDPsig.
        /// </summary>
        public List<string> GetFiltrosEntidad(EntidadPaginar pEntidad)
        {
            DatosEntidades DatosEntidades = new DatosEntidades(TipoBD.BDPsig);
            List<string> valores = new List<string>();
            try
            {
                // The list from DatosEntidades replaces the empty one created above.
                valores = DatosEntidades.GetFiltrosEntidad(pEntidad);
                return valores;
            }
            catch (Exception ex)
            {
                Util.Tracear(" GetFiltrosEntidad ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                // On error, the empty list created before the try is returned, so an empty result
                // also covers failures.
                return valores;
            }
        }
        /// <summary>
        /// Data for a pageable entity, read on a connection leased with the caller's credentials
        /// for BDPsig and without a permission check. On error it returns the list built so far,
        /// empty unless the call had succeeded.
        /// </summary>
        public List<string> GetDatosObtener(EntidadPaginar pEntidad, string pOrigen, string pUsuario, string pPassword)
        {
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            List<string> valores = new List<string>();
            try
            {
                // Unlike the Inicializacion path, this lease always uses the caller's name and
                // password for BDPsig, whatever LogIn holds.
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, pUsuario, pPassword, null, TipoBD.BDPsig, "", null, false, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                // DatosEntidades is built for the leased connection's type and receives origin and
                // EsLocal rather than a DatosLlamada.
                valores = new DatosEntidades(lConnectionClass.TipoBaseDatos).GetDatosObtener(pEntidad, lConnectionClass, pOrigen, EsLocal);
                return valores;
            }
            catch (Exception ex)
            {
                Util.Tracear(" GetDatosObtener ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                return valores;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Converts an entity name into an EntidadPaginar through a BDPsig DatosEntidades. Errors
        /// are traced and rethrown rather than returned.
        /// </summary>
        public EntidadPaginar GetEntidadPaginarFromString(string pEntidad)
        {
            DatosEntidades DatosEntidades = new DatosEntidades(TipoBD.BDPsig);
            try
            {
                return DatosEntidades.GetEntidadPaginarFromString(pEntidad);
            }
            catch (Exception ex)
            {
                Util.Tracear(" GetEntidadPaginarFromString ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of rubro pRubro. Permission is checked for entity placue. The
        /// object returned by DatosEntidades replaces the local response, and its code and
        /// description are then set to 0 and null.
        /// </summary>
        public ResponseDatoEntidad DatoRubro(string pRubro, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "placue", "Visualizacion", " no tiene permiso para hacer consultas sobre rubros", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // An empty rubro is refused before querying, with code -1 and an empty value. The
                // finally still releases the connection leased above.
                if (string.IsNullOrEmpty(pRubro))
                {
                    response.ResponseValue = "";
                    response.ResponseCode = -1;
                    response.ResponseDesc = "El rubro no puede ser vacío";
                    return response;
                }
                // Assigning the data layer's response object replaces the placeholder, so any
                // field DatosEntidades filled in is kept.
                response = DatosEntidades.DatoRubro(pRubro, pAtributo, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoRubro ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of code pCodigo, guarded by entity codigos. It follows the
        /// same empty check and response replacement as DatoRubro.
        /// </summary>
        public ResponseDatoEntidad DatoCodigo(string pCodigo, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "codigos", "Visualizacion", " no tiene permiso para hacer consultas sobre codigos", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                if (string.IsNullOrEmpty(pCodigo))
                {
                    response.ResponseValue = "";
                    response.ResponseCode = -1;
                    response.ResponseDesc = "El codigo no puede ser vacío";
                    return response;
                }
                response = DatosEntidades.DatoCodigo(pCodigo, pAtributo, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoCodigo ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of article pArticulo, guarded by entity articulo. An empty
        /// article returns code -1 before querying.
        /// </summary>
        public ResponseDatoEntidad DatoArticulo(string pArticulo, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "articulo", "Visualizacion", " no tiene permiso para hacer consultas sobre articulos", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                if (string.IsNullOrEmpty(pArticulo))
                {
                    response.ResponseValue = "";
                    response.ResponseCode = -1;
                    response.ResponseDesc = "El artículo no puede ser vacío";
                    return response;
                }
                response = DatosEntidades.DatoArticulo(pArticulo, pAtributo, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoArticulo ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of base pBase, guarded by entity DatoBase. An empty base
        /// returns code -1 before querying.
        /// </summary>
        public ResponseDatoEntidad DatoBase(string pBase, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "DatoBase", "Visualizacion", " no tiene permiso para hacer consultas sobre bases", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                if (string.IsNullOrEmpty(pBase))
                {
                    response.ResponseValue = "";
                    response.ResponseCode = -1;
                    response.ResponseDesc = "La base no puede ser vacía";
                    return response;
                }
                response = DatosEntidades.DatoBase(pBase, pAtributo, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoBase ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of statistic pEstadistica, guarded by entity DatoEstadistica.
        /// There is no empty check, so an empty name reaches the data layer.
        /// </summary>
        public ResponseDatoEntidad DatoEstadistica(string pEstadistica, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "DatoEstadistica", "Visualizacion", " no tiene permiso para hacer consultas sobre estadisticas", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                response = DatosEntidades.DatoEstadistica(pEstadistica, pAtributo, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoEstadistica ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                // The description is built by UtilStr.GetMessagesFromExceptions from the
                // exception, instead of ex.Message as in most methods.
                response.ResponseDesc = UtilStr.GetMessagesFromExceptions(ex);
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                 ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads company attribute pAtributo for origin pOrigen, guarded by entity DatoEmpresa.
        /// PSIGSTK uses it with fechaultimaactualizacion to resolve relative dates.
        /// </summary>
        public ResponseDatoEntidad DatoEmpresa(string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "DatoEmpresa", "Visualizacion", " no tiene permiso para hacer consultas sobre empresas", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // DatosEntidades.DatoEmpresa takes the origin and EsLocal rather than the
                // DatosLlamada.
                response = DatosEntidades.DatoEmpresa(pAtributo, lAmbienteDeEjecucion.Connection, pOrigen, this.EsLocal);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoEmpresa ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = UtilStr.GetMessagesFromExceptions(ex);
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                 ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of the fiscal year found from pFecha and the offset pDelta,
        /// guarded by entity DatoEjercicio.
        /// </summary>
        public ResponseDatoEntidad DatoEjercicio(DateTime pFecha, int pDelta, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "DatoEjercicio", "Visualizacion", " no tiene permiso para hacer consultas sobre ejercicios", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // pFecha and pDelta go through unchanged, and no DatosLlamada is passed to this
                // lookup.
                response = DatosEntidades.DatoEjercicio(pFecha, pDelta, pAtributo, lAmbienteDeEjecucion.Connection);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoEjercicio ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = UtilStr.GetMessagesFromExceptions(ex);
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of family pFamilia, guarded by entity familias. An empty
        /// family returns code -1 before querying.
        /// </summary>
        public ResponseDatoEntidad DatoFamilia(string pFamilia, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "familias", "Visualizacion", " no tiene permiso para hacer consultas sobre familias", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                if (string.IsNullOrEmpty(pFamilia))
                {
                    response.ResponseValue = "";
                    response.ResponseCode = -1;
                    response.ResponseDesc = "La familia no puede ser vacía";
                    return response;
                }
                response = DatosEntidades.DatoFamilia(pFamilia, pAtributo, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoFamilia ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of auxiliary account pCuentaAuxiliar, guarded by entity
        /// tipcod. An empty account returns code -1 before querying.
        /// </summary>
        public ResponseDatoEntidad DatoCuentaAuxiliar(string pCuentaAuxiliar, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "tipcod", "Visualizacion", " no tiene permiso para hacer consultas sobre cuentas auxiliares", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                if (string.IsNullOrEmpty(pCuentaAuxiliar))
                {
                    response.ResponseValue = "";
                    response.ResponseCode = -1;
                    response.ResponseDesc = "La cuenta auxiliar no puede ser vacía";
                    return response;
                }
                response = DatosEntidades.DatoCuentaAuxiliar(pCuentaAuxiliar, pAtributo, lAmbienteDeEjecucion.Connection,
                    lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoFamilia ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Reads attribute pAtributo of currency pMoneda, guarded by entity monedas. The permission
        /// check and DatosLlamada come from Inicializacion, while the query itself runs on a second
        /// connection leased here with the caller's credentials for BDPsig.
        /// </summary>
        public ResponseDatoEntidad DatoMoneda(string pMoneda, string pAtributo, string pOrigen, string pUsuario, string pPassword)
        {
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;

            // Runs outside the try, so a permission failure propagates before the second lease is
            // attempted.
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "monedas", "Visualizacion", " no tiene permiso para hacer consultas sobre monedas", false);
            ResponseDatoEntidad response = new ResponseDatoEntidad();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // The second lease is taken before the empty-currency check, so both connections
                // are held even for a refused request and both are released in the finally.
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, pUsuario, pPassword, null, TipoBD.BDPsig, "", null, false, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                if (string.IsNullOrEmpty(pMoneda))
                {
                    response.ResponseValue = "";
                    response.ResponseCode = -1;
                    response.ResponseDesc = "La moneda no puede ser vacía";
                    return response;
                }
                // Queries on lConnectionClass while passing the DatosLlamada produced by
                // Inicializacion.
                response = DatosEntidades.DatoMoneda(pMoneda, pAtributo, lConnectionClass, lAmbienteDeEjecucion.DatosLlamada);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DatoMoneda ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                // Releases the direct lease first and then the one from Inicializacion, each under
                // pOrigen and each only when present.
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Exchange rate of pMoneda at fecha. tipoCambio selects the field: TCO the TipoCambio
        /// value, TCC the Comprador value, TCV the Vendedor value. Permission is checked for entity
        /// tipocam.
        /// </summary>
        public ResponseDouble TipoCambio(string pMoneda, DateTime fecha, string tipoCambio, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "tipocam", "Visualizacion", " no tiene permiso para hacer consultas sobre tipo de cambio", false);
            ResponseDouble response = new ResponseDouble();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // An empty currency is refused with code -1 and value 0 before querying.
                if (string.IsNullOrEmpty(pMoneda))
                {
                    response.ResponseValue = 0;
                    response.ResponseCode = -1;
                    response.ResponseDesc = "La moneda no puede ser vacía";
                    return response;
                }
                // The false argument is passed to GetTipoCambio as given. Only the first entry of
                // the returned list is read.
                List<DatoTipoCambio> lLista = DatosEntidades.GetTipoCambio(pMoneda, fecha, false, lAmbienteDeEjecucion.Connection);
                if (lLista.Count > 0)
                {
                    DatoTipoCambio lDato = lLista.First();
                    // An empty list, or a code other than the three cases, leaves ResponseValue
                    // unassigned by this method, and code 0 is still returned.
                    switch (tipoCambio)
                    {
                        case "TCO":
                            // Each field is turned into text and parsed back with double.Parse
                            // under the current culture, which yields a double from whatever
                            // numeric type the field has.
                            response.ResponseValue = double.Parse(lDato.TipoCambio.ToString());
                            break;
                        case "TCC":
                            response.ResponseValue = double.Parse(lDato.Comprador.ToString());
                            break;
                        case "TCV":
                            response.ResponseValue = double.Parse(lDato.Vendedor.ToString());
                            break;
                    }
                }
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" TipoCambio ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Amount of document due dates between pfechaDesde and pfechaHasta for pContabilidad,
        /// guarded by entity DocVencimientos. The filters must nest: a rubro is required once a
        /// code or document is given, and a code once a document is given.
        /// </summary>
        public ResponseDouble DocVencimientos(string pRubro, string pCodigo, string pDocumento, string pContabilidad, DateTime pfechaDesde, DateTime pfechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            AmbienteDeEjecucion lAmbienteDeEjecucion =
                Inicializacion(pUsuario, pPassword, pOrigen, "DocVencimientos", "Visualizacion", " no tiene permiso para hacer consultas sobre vencimientos", false);
            ResponseDouble response = new ResponseDouble();
            DatosEntidades DatosEntidades = new DatosEntidades(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
            try
            {
                // All three empty is refused first. Accepted combinations are rubro only, rubro
                // and code, or rubro, code and document.
                if (string.IsNullOrEmpty(pRubro) && string.IsNullOrEmpty(pCodigo) && string.IsNullOrEmpty(pDocumento))
                {
                    response.ResponseValue = 0;
                    response.ResponseCode = -1;
                    response.ResponseDesc = "No se puede calcular \"Vencimiento de Documentos\" para Rubro, Codigo y Documento vacíos";
                    return response;
                }
                // Reached with at least one filter set. An empty rubro then means a code or
                // document was given without it.
                if (string.IsNullOrEmpty(pRubro))
                {
                    if (!string.IsNullOrEmpty(pCodigo) || !string.IsNullOrEmpty(pDocumento))
                    {
                        response.ResponseValue = 0;
                        response.ResponseCode = -1;
                        response.ResponseDesc = "No se puede calcular \"Vencimiento de Documentos\" para Rubro vacío";
                        return response;
                    }
                }
                // Rubro given, code empty, document given is the remaining invalid combination.
                if (string.IsNullOrEmpty(pCodigo))
                {
                    if (!string.IsNullOrEmpty(pDocumento))
                    {
                        response.ResponseValue = 0;
                        response.ResponseCode = -1;
                        response.ResponseDesc = "No se puede calcular \"Vencimiento de Documentos\" para Codigo vacío y Documento no vacío";
                        return response;
                    }
                }
                // Vencimientos receives the three filters, contabilidad and range with the
                // connection, but no DatosLlamada.
                response.ResponseValue = DatosEntidades.Vencimientos(pRubro, pCodigo, pDocumento, pContabilidad, pfechaDesde, pfechaHasta,
                    lAmbienteDeEjecucion.Connection);
                response.ResponseCode = 0;
                response.ResponseDesc = null;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" DocVencimientos ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
            finally
            {
                if (lAmbienteDeEjecucion.Connection != null)
                {
                    ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pOrigen);
                }
            }
        }
        /// <summary>
        /// Companies available to a user, read through DatosSistema for BDPsig with an empty
        /// origin. Returns null on any error.
        /// </summary>
        public List<string> GetEmpresas(string pUsuario, string pPassword)
        {
            try
            {
                // The DatosLlamada has an empty origin, since no company is chosen yet.
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, "", EsLocal, LocalMachine);
                return new DatosSistema(TipoBD.BDPsig).GetEmpresas(datosLlamada, TipoBD.BDPsig, "", null);
            }
            catch (Exception ex)
            {
                Util.Tracear(" ODBCDataSources ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                // Null rather than an empty list marks the failure case.
                return null;
            }
        }
        /// <summary>
        /// Name of the system company from DatosSistema for BDPsig. Code 0 is set before the read,
        /// and an exception replaces it with -1.
        /// </summary>
        public ResponseString EmpresaSistema()
        {
            ResponseString response = new ResponseString();
            DatosSistema DatosSistema = new DatosSistema(TipoBD.BDPsig);
            try
            {
                response.ResponseCode = 0;
                // EmpresaSistema takes only EsLocal, so the answer depends on this instance's
                // flag.
                response.ResponseValue = DatosSistema.EmpresaSistema(EsLocal);
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" EmpresaSistema ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Stores pEmpresa as the system company through DatosSistema. Errors are traced and
        /// rethrown.
        /// </summary>
        public void SetEmpresaSistema(string pEmpresa)
        {
            DatosSistema DatosSistema = new DatosSistema(TipoBD.BDPsig);
            try
            {
                DatosSistema.SetEmpresaSistema(pEmpresa, EsLocal);
            }
            catch (Exception ex)
            {
                Util.Tracear(" EmpresaSistema ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
        }
        /// <summary>
        /// Clears the buffer DatosSistema keeps for pOrigen through BorrarBuffer. Success returns
        /// code 0 and an empty string.
        /// </summary>
        public ResponseString ActualizarBuffer(string pOrigen)
        {
            ResponseString response = new ResponseString();
            DatosSistema DatosSistema = new DatosSistema(TipoBD.BDPsig);
            try
            {
                // No connection is leased here; DatosSistema receives the origin and EsLocal
                // directly.
                DatosSistema.BorrarBuffer(pOrigen, EsLocal);
                response.ResponseCode = 0;
                response.ResponseValue = "";
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" BorrarBuffer ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Paging metadata for an entity through Paginacion. With an empty origin, no connection is
        /// leased and pConnectionString is used instead. Returns null on error.
        /// </summary>
        public PagingEntity GetPagingEntity(EntidadPaginar pEntidadPaginar, string pOrigen, string pUsuario, string pPassword, string pConnectionString)
        {
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                // The early return still passes through the finally, where the null
                // lConnectionClass skips the release.
                if (string.IsNullOrEmpty(pOrigen))
                {
                    return new Paginacion().GetPagingEntity(pEntidadPaginar, lConnectionClass, pConnectionString, pOrigen, EsLocal);
                }
                // With an origin, a connection is leased with the caller's credentials for BDPsig
                // and without a permission check.
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, pUsuario, pPassword, null, TipoBD.BDPsig, "", null, false, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                return new Paginacion().GetPagingEntity(pEntidadPaginar, lConnectionClass, pConnectionString, pOrigen, EsLocal);
            }
            catch (Exception ex)
            {
                Util.Tracear(" GetPagingEntity ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                // Null, rather than a Response object, signals failure to callers of this method.
                return null;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Fetches one page of an entity for pPagingEntity with paging fields, row count,
        /// projection and filters. A connection is leased only when an origin is given. Returns
        /// null on error.
        /// </summary>
        public PagingResult PaginacionEntidad(PagingEntity pPagingEntity, List<DbField> pParamPagingFields, int pCantidad,
        List<string> pProyeccion, List<DbField> pFiltros, string pOrigen, string pUsuario, string pPassword, string pConnectionString)
        {
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            Paginacion Paginacion = new Paginacion();
            ConnectionClass lConnectionClass = null;
            try
            {
                // Without an origin, lConnectionClass stays null and Paginacion works from
                // pConnectionString alone.
                if (!string.IsNullOrEmpty(pOrigen))
                {
                    lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, pUsuario, pPassword, null, TipoBD.BDPsig, "", null, false, false);
                    if (lConnectionClass == null)
                    {
                        throw new Exception("Empresa nula");
                    }
                    OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                }
                // The DatosLlamada carries the caller's credentials and flags even when no
                // connection was leased.
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, LogIn, pOrigen, this.EsLocal, this.LocalMachine);
                // The PagingResult from Paginacion is returned as produced.
                PagingResult Asiento = Paginacion.PaginacionEntidad(pPagingEntity, pParamPagingFields, pCantidad, pProyeccion, pFiltros, lConnectionClass, datosLlamada, pConnectionString);
                List<object> valores = Asiento.Valores;
                return Asiento;
            }
            catch (Exception ex)
            {
                Util.Tracear(" PaginacionEntidad ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                return null;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        /// <summary>
        /// Invoice contracts for a date, document type and number, read through
        /// CalculoVirtualDotNet on a connection leased for pOrigen without a permission check.
        /// Returns null on error.
        /// </summary>
        public List<FacturaContract> GetFactura(string pFecha, string pTipoDoc, string pNumero, string pOrigen, string pUsuario, string pPassword)
        {
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                // CalculoVirtualDotNet is built from ConnectionString1, so on ambiente instances
                // it receives null.
                CalculoVirtualDotNet CalculoVirtual = new CalculoVirtualDotNet(ConnectionString1);
                List<DataRow> retorno = null;
                // A null row list is passed in, and the contracts returned by GetFacturaContract
                // become the result.
                return CalculoVirtual.GetFacturaContract(pFecha, pTipoDoc, pNumero, lConnectionClass, retorno, pOrigen, EsLocal);
            }
            catch (Exception ex)
            {
                Util.Tracear(" GetFactura ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                return null;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }
        }
        #endregion
        #region PSIG EXCEL

        /// <summary>
        /// Authenticates a user through DatosSistema for BDPsig and maps the Retorno onto a
        /// ResponseBoolean. The value is true exactly when CodigoError is 0, and the code and
        /// description come from the Retorno.
        /// </summary>
        public ResponseBoolean ValidarUsuario(string pUsuario, string pPassword)
        {
            ResponseBoolean response = new ResponseBoolean();
            DatosSistema DatosSistema = new DatosSistema(TipoBD.BDPsig);
            try
            {
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, LogIn, "", this.EsLocal, this.LocalMachine);
                // The action text passed last identifies this authentication to DatosSistema. The
                // origin is empty because no company is involved.
                Retorno ret = DatosSistema.ValidarUsuario(datosLlamada, TipoBD.BDPsig, "", null, "Autenticar Psig Excel");
                response.ResponseCode = ret.CodigoError;
                // The response code mirrors CodigoError, so any non-zero error code gives both a
                // false value and that code.
                response.ResponseValue = (ret.CodigoError == 0 ? true : false);
                response.ResponseDesc = ret.Descripcion;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ValidarUsuario ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Checks whether a user may perform pAccion on pControlador, through DatosSistema for
        /// BDPsig. Success returns code 0 with the boolean answer, and a failure returns code -1.
        /// </summary>
        public ResponseBoolean ValidarPermisoAccionSistema(string pUsuario, string pEmpresa, string pControlador, string pAccion)
        {
            ResponseBoolean response = new ResponseBoolean();
            DatosSistema DatosSistema = new DatosSistema(TipoBD.BDPsig);
            try
            {
                // This DatosLlamada constructor takes no password, and the origin is an empty
                // string.
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, this.LogIn, "", this.EsLocal, this.LocalMachine);
                // The empty strings and nulls stand where the BDSeven check in Inicializacion
                // passes connection string, notification, terminal and context.
                bool result = DatosSistema.ValidarPermisoAccionSistema(datosLlamada, pControlador, pAccion, TipoBD.BDPsig, "", null, "", null);
                response.ResponseCode = 0;
                response.ResponseValue = result;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" ValidarPermisoAccionSistema ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Logs the user out through DatosSistema for BDPsig, passing an action text that names the
        /// logout. Returns the boolean from DatosSistema with code 0.
        /// </summary>
        public ResponseBoolean LogOut(string pUsuario, string pPassword)
        {
            ResponseBoolean response = new ResponseBoolean();
            DatosSistema DatosSistema = new DatosSistema(TipoBD.BDPsig);
            try
            {
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, "", this.EsLocal, this.LocalMachine);
                // LogOut gets the DatosLlamada, the database type and the action text only.
                bool result = DatosSistema.LogOut(datosLlamada, TipoBD.BDPsig, "Desloguear Psig Excel");
                response.ResponseCode = 0;
                response.ResponseValue = result;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" LogOut ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Tells whether the user is valid for company pEmpresa. pEmpresa becomes the DatosLlamada
        /// origin.
        /// </summary>
        public ResponseBoolean UsuarioEmpresaValida(string pUsuario, string pPassword, string pEmpresa)
        {
            ResponseBoolean response = new ResponseBoolean();
            DatosSistema DatosSistema = new DatosSistema(TipoBD.BDPsig);
            try
            {
                // The company is carried in the origin slot of the DatosLlamada, which
                // DatosSistema.UsuarioEmpresaValida receives together with empty strings and a
                // null.
                DatosLlamada datosLlamada = new DatosLlamada(pUsuario, pPassword, this.LogIn, pEmpresa, this.EsLocal, this.LocalMachine);
                bool result = DatosSistema.UsuarioEmpresaValida(datosLlamada, TipoBD.BDPsig, "", null, "");
                response.ResponseCode = 0;
                response.ResponseValue = result;
                return response;
            }
            catch (Exception ex)
            {
                Util.Tracear(" UsuarioEmpresaValida ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                return response;
            }
        }
        /// <summary>
        /// Obtains the connection for pOrigen from the manager and has the manager dispose its
        /// OdbcConn. Any error, including a null connection, is traced and swallowed.
        /// </summary>
        public void DisposeConnection(string pOrigen, string pUsuario, string pPassword)
        {
            try
            {
                ConnectionManager CConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
                // A null ConnectionClass makes the OdbcConn access throw, which the catch below
                // absorbs.
                OdbcConnection CConnection = CConnectionManager.GetConnectionFromConnectionManager(pOrigen, false).OdbcConn;
                CConnectionManager.DisposeConnection(CConnection);
            }
            catch (Exception ex)
            {
                Util.Tracear(" DisposeConnection ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
            }
        }
        /// <summary>
        /// Asks the manager to close all its connections. Errors are traced and swallowed.
        /// </summary>
        public void CloseAllConnections(bool pLocal)
        {
            try
            {
                ConnectionManager CConnectionManager = ConnectionManager.Instance(ConnectionString1, this.EsLocal);
                CConnectionManager.CloseAllConnections();
            }
            catch (Exception ex)
            {
                Util.Tracear(" CloseAllConnections ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
            }
        }

        /// <summary>
        /// Asks the manager to close connection pIdConexion of company pEmpresa. Errors are traced
        /// and swallowed.
        /// </summary>
        public void CloseConnection(int pIdConexion, ConnectionClass pConn, string pEmpresa)
        {
            try
            {
                ConnectionManager CConnectionManager = ConnectionManager.Instance(ConnectionString1, this.EsLocal);
                CConnectionManager.CloseConnection(pIdConexion, pConn, pEmpresa);
            }
            catch (Exception ex)
            {
                Util.Tracear(" CloseAllConnections ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
            }
        }

        #endregion

        #region Funciones NO UTILIZADAS
        /// <summary>
        /// Next number of numerator pNumerador for local pLocal, obtained through TipoNumerador on
        /// a connection leased for pOrigen. Returns -1 on any failure.
        /// </summary>
        public int Numera(string pNumerador, string pLocal, string pOrigen)
        {
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pOrigen, false);
                if (lConnectionClass == null)
                {
                    throw new Exception("Empresa nula");
                }
                OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;
                // TipoNumerador is built from ConnectionString1, like CalculoVirtualDotNet.
                TipoNumerador lTipoNumerador = new TipoNumerador(ConnectionString1);
                // Takes Numero from the first entry of Locales. An empty Locales list makes
                // FirstOrDefault return null, and the resulting exception turns into -1 like any
                // other.
                return lTipoNumerador.ObtenerNumeradoraUtilizar(pNumerador, pLocal, true, -1, lConnectionClass).Locales.FirstOrDefault().Numero;
            }
            catch (Exception ex)
            {
                Util.Tracear(" Numera ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                // -1 is the only failure signal here, so callers must treat it as no number.
                return -1;
            }
            finally
            {
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pOrigen);
                }
            }

        }
        #endregion
        #region Funciones que quedan en el PSIGOperaciones 

        /// <summary>
        /// Maps an accounting function code onto the credential-taking balance methods. SF/SFD use
        /// pHasta, SI/SID use pDesde, and DB/DBD, CR/CRD and ES/ESD use the range. A trailing D
        /// sets the al-día flag, and only ES/ESD pass pSoyEvolucion true. An unknown code throws,
        /// and the catch rethrows after tracing.
        /// </summary>
        public ResponseDouble PSIGContable(string pFuncion, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble response = null;
            try
            {
                // ToUpperInvariant makes the comparison case-insensitive, so sfd selects the same
                // branch as SFD. A null pFuncion throws here and is rethrown.
                if (string.Equals(pFuncion.ToUpperInvariant(), "SF") || string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                    {
                        // A closing balance needs one date, and pHasta is the one used.
                        response = this.SaldoFinal(true, pBase, pCodigo, pEsGrupo, pContabilidad, pHasta, pEmpresa, false, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoFinal(false, pBase, pCodigo, pEsGrupo, pContabilidad, pHasta, pEmpresa, false, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SI") || string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                    {
                        // An opening balance is taken at pDesde, the start of the requested range.
                        response = this.SaldoInicial(true, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pEmpresa, false, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoInicial(false, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pEmpresa, false, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "DB") || string.Equals(pFuncion.ToUpperInvariant(), "DBD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "DBD"))
                    {
                        response = this.Debitos(true, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.Debitos(false, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "CR") || string.Equals(pFuncion.ToUpperInvariant(), "CRD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "CRD"))
                    {
                        response = this.Creditos(true, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.Creditos(false, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                    {
                        // Evolution is the only accounting function passed with pSoyEvolucion
                        // true.
                        response = this.EvolucionSaldo(true, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, true, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.EvolucionSaldo(false, pBase, pCodigo, pEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, true, pUsuario, pPassword);
                    }
                }
                else
                {
                    // Thrown inside the try, so the catch traces it before rethrowing to the
                    // caller.
                    throw new Exception("La operacion no es valida.");
                }
                return response;
            }
            catch (Exception ex)
            {
                response = new ResponseDouble();
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                Util.Tracear(" PSIGContable ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
        }

        /// <summary>
        /// Like PSIGContable with a type selector. Type V computes from a vista; G makes pCodVista
        /// a group; any other type makes it an account code. Non-V types forward to the balance
        /// methods with pCodVista as the code. The vista path uses its own lease, permission check
        /// and catch, so its failures come back as code -1, while dispatch errors are rethrown.
        /// </summary>
        public ResponseDouble PSIGSaldos(string pFuncion, string pBase, string pTipo, string pCodVista, string pCodigo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble response = null;
            try
            {
                // Any type other than V, including an empty one, takes the account or group path.
                // A null type throws here.
                if (!string.Equals(pTipo.ToUpperInvariant(), "V"))
                {
                    bool lEsGrupo = false;
                    // Only G marks a group. All other non-V letters are treated as single
                    // accounts.
                    if (string.Equals(pTipo.ToUpperInvariant(), "G"))
                    {
                        lEsGrupo = true;
                    }
                    // Same mapping as PSIGContable: SF/SFD with pHasta, SI/SID with pDesde, and
                    // the rest with the range.
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SF") || string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                    {
                        if (string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                        {
                            response = this.SaldoFinal(true, pBase, pCodVista, lEsGrupo, pContabilidad, pHasta, pEmpresa, false, pUsuario, pPassword);
                        }
                        else
                        {
                            response = this.SaldoFinal(false, pBase, pCodVista, lEsGrupo, pContabilidad, pHasta, pEmpresa, false, pUsuario, pPassword);
                        }
                    }
                    else if (string.Equals(pFuncion.ToUpperInvariant(), "SI") || string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                    {
                        if (string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                        {
                            response = this.SaldoInicial(true, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pEmpresa, false, pUsuario, pPassword);
                        }
                        else
                        {
                            response = this.SaldoInicial(false, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pEmpresa, false, pUsuario, pPassword);
                        }
                    }
                    else if (string.Equals(pFuncion.ToUpperInvariant(), "DB") || string.Equals(pFuncion.ToUpperInvariant(), "DBD"))
                    {
                        if (string.Equals(pFuncion.ToUpperInvariant(), "DBD"))
                        {
                            response = this.Debitos(true, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                        }
                        else
                        {
                            response = this.Debitos(false, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                        }
                    }
                    else if (string.Equals(pFuncion.ToUpperInvariant(), "CR") || string.Equals(pFuncion.ToUpperInvariant(), "CRD"))
                    {
                        if (string.Equals(pFuncion.ToUpperInvariant(), "CRD"))
                        {
                            response = this.Creditos(true, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                        }
                        else
                        {
                            response = this.Creditos(false, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, false, pUsuario, pPassword);
                        }
                    }
                    else if (string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                    {
                        if (string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                        {
                            response = this.EvolucionSaldo(true, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, true, pUsuario, pPassword);
                        }
                        else
                        {
                            response = this.EvolucionSaldo(false, pBase, pCodVista, lEsGrupo, pContabilidad, pDesde, pHasta, pEmpresa, true, pUsuario, pPassword);
                        }
                    }
                    else
                    {
                        throw new Exception("La operacion no es valida.");
                    }
                }
                else
                {
                    // The vista path makes one data-layer call for every function and then picks
                    // the needed amount from the returned importes.
                    ResponseDouble lResponse = new ResponseDouble();
                    AmbienteDeEjecucion lAmbienteDeEjecucion =
                        Inicializacion(pUsuario, pPassword, pEmpresa, "SaldoContable", "Visualizacion", " no tiene permiso para calcular el Saldo", false);
                    try
                    {
                        // The base goes to the data layer wrapped in a RubrosSigno with only Rubro
                        // set.
                        RubrosSigno lRubrosSigno = new RubrosSigno();
                        lRubrosSigno.Rubro = pBase;

                        // The al-día flag comes from a trailing D on the function code, and the
                        // evolution flag is set only for ES and ESD. pCodigo, which carries the
                        // roles on vista calls, goes in the code slot, and pCodVista goes in the
                        // vista slot with the group flag false.
                        SaldosContablesImportes lSaldosContablesImportes = this.saldosContables.GetEvolucion_SaldosContImportes(pFuncion.ToUpperInvariant().EndsWith("D"), lRubrosSigno,
                            pCodigo, false, pCodVista, pDesde, pHasta, lAmbienteDeEjecucion.Connection, lAmbienteDeEjecucion.DatosLlamada, null, null, string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"), pContabilidad);
                        // A SaldosContables for the connection's database type performs the
                        // conversion for each contabilidad, while the raw amounts come from the
                        // shared field.
                        SaldosContables lSaldosContables = new SaldosContables(lAmbienteDeEjecucion.Connection.TipoBaseDatos);
                        // The importes object carries SaldoFinal, SaldoInicial, Debitos, Creditos
                        // and SignoRubro, and each function code reads the amount that matches it.
                        if (string.Equals(pFuncion.ToUpperInvariant(), "SF") || string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                        {
                            lResponse.ResponseValue = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.SaldoFinal, pContabilidad);
                        }
                        else if (string.Equals(pFuncion.ToUpperInvariant(), "SI") || string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                        {
                            lResponse.ResponseValue = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.SaldoInicial, pContabilidad);
                        }
                        else if (string.Equals(pFuncion.ToUpperInvariant(), "DB") || string.Equals(pFuncion.ToUpperInvariant(), "DBD"))
                        {
                            lResponse.ResponseValue = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Debitos, pContabilidad);
                        }
                        else if (string.Equals(pFuncion.ToUpperInvariant(), "CR") || string.Equals(pFuncion.ToUpperInvariant(), "CRD"))
                        {
                            lResponse.ResponseValue = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Creditos, pContabilidad);
                        }
                        else if (string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                        {
                            // Credits minus debits, each converted first. Credits 800, debits 300
                            // and sign -1 give -500.
                            double lValor = lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Creditos, pContabilidad) -
                               lSaldosContables.SaldoContable_Contabilidad(lSaldosContablesImportes.Debitos, pContabilidad);
                            if (lValor != 0)
                            {
                                // SignoRubro goes through Convert.ToInt32 before multiplying. A
                                // zero difference skips this and returns 0 directly.
                                lResponse.ResponseValue = lValor * Convert.ToInt32(lSaldosContablesImportes.SignoRubro);
                            }
                            else
                            {
                                lResponse.ResponseValue = 0;
                            }
                        }
                        lResponse.ResponseCode = 0;
                        lResponse.ResponseDesc = null;
                        return lResponse;
                    }
                    catch (Exception ex)
                    {
                        lResponse.ResponseDesc = ex.Message;
                        lResponse.ResponseCode = -1;
                        Util.Tracear(" SaldoFinal ", this.EsLocal);
                        Util.Tracear(ex, this.EsLocal);
                        Util.Tracear("Parametros - Base: " + pBase + " Codigo: " + pCodigo + " pTipo: " + pTipo.ToString() + "pCodVista " + pCodVista + " Cont: " + pContabilidad + " pDesde: " + pDesde.ToString() + " pHasta: " + pHasta.ToString() + " Origen: " + pEmpresa, this.EsLocal);
                        return lResponse;
                    }
                    finally
                    {
                        // The vista lease is released under pEmpresa, the origin Inicializacion
                        // received.
                        if (lAmbienteDeEjecucion.Connection != null)
                        {
                            ReleaseConnectionFromConnectionManager(lAmbienteDeEjecucion.Connection, pEmpresa);
                        }
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                // The outer catch covers the non-V dispatch and exceptions from Inicializacion on
                // the vista path. It traces and rethrows, so those reach the caller as exceptions.
                response = new ResponseDouble();
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                Util.Tracear(" PSIGContable ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
        }

        /// <summary>
        /// Stock figure for one article. For contabilidades whose code starts with CTF, MNF, MEF or
        /// TRF, it is instead the sum over every article matched by the family, group or subgroup
        /// prefix pArticulo. Type F selects physical stock: the summary method unless pEsResumido
        /// is false and a deposit is given. Type V selects valued stock, and any other type throws.
        /// </summary>
        public ResponseDouble PSIGStock(string pFuncion, string pTipoStock, bool pEsResumido, string pEstado,
            string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble response = null;
            ConnectionManager lConnectionManager = ConnectionManager.Instance(ConnectionString1, EsLocal);
            ConnectionClass lConnectionClass = null;
            try
            {
                List<string> lArticulosSeleccionados = new List<string>();
                // For these four prefixes, pArticulo becomes a family-level filter and is expanded
                // into matching articles. Otherwise it is used as one article. A null
                // pContabilidad throws here and is rethrown.
                if (pContabilidad.StartsWith("CTF") || pContabilidad.StartsWith("MNF") || pContabilidad.StartsWith("MEF") || pContabilidad.StartsWith("TRF"))
                {
                    // This lease serves only the article expansion and is held until the finally.
                    // Each per-article call below leases and releases its own connection.
                    lConnectionClass = lConnectionManager.GetConnectionFromConnectionManager(pEmpresa, false);
                    if (lConnectionClass == null)
                    {
                        throw new Exception("Empresa nula");
                    }
                    OdbcConnection lOdbcConnection = lConnectionClass.OdbcConn;

                    DatoArticuloNull lDatoArticuloNull = new DatoArticuloNull();
                    DatosEntidades DatosEntidades = new DatosEntidades(lConnectionClass.TipoBaseDatos);
                    // The segment lengths of family, group and subgroup come from the company
                    // data. They decide how pArticulo is padded into a pattern ending in %.
                    FamiliaGrupoSubGrupo lFamiliaGrupoSubGrupo = DatosEntidades.ObtenerLargoFamiliaGrupoSubGrupo(lConnectionClass, EsLocal);
                    // A code exactly one, two or three segments long gets % appended. With segment
                    // lengths 2, 2 and 3, AB becomes AB% and ABCDEFG becomes ABCDEFG%.
                    if (pArticulo.Length == lFamiliaGrupoSubGrupo.Familia ||
                        pArticulo.Length == (lFamiliaGrupoSubGrupo.Familia + lFamiliaGrupoSubGrupo.Grupo) ||
                        pArticulo.Length == (lFamiliaGrupoSubGrupo.Familia + lFamiliaGrupoSubGrupo.Grupo + lFamiliaGrupoSubGrupo.SubGrupo))
                    {
                        lDatoArticuloNull.Familia = pArticulo + "%";
                    }
                    else if (pArticulo.Length < lFamiliaGrupoSubGrupo.Familia)
                    {
                        // A code shorter than a family is padded with spaces to the family length
                        // before %. With a family of 2, A becomes A followed by a space and %.
                        lDatoArticuloNull.Familia = pArticulo.PadRight(lFamiliaGrupoSubGrupo.Familia) + "%";
                    }
                    else if (pArticulo.Length > lFamiliaGrupoSubGrupo.Familia && pArticulo.Length < (lFamiliaGrupoSubGrupo.Familia + lFamiliaGrupoSubGrupo.Grupo))
                    {
                        // A code between family and family plus group is padded to that combined
                        // length before %. With lengths 2 and 2, ABC becomes ABC followed by a
                        // space and %.
                        lDatoArticuloNull.Familia = pArticulo.PadRight(lFamiliaGrupoSubGrupo.Familia + lFamiliaGrupoSubGrupo.Grupo) + "%";
                    }
                    else
                    {
                        // Any other length is padded to the full three-segment length with no %.
                        // PadRight never shortens, so a longer code stays as is. With lengths 2, 2
                        // and 3, ABCDE gains two spaces.
                        lDatoArticuloNull.Familia = pArticulo.PadRight(lFamiliaGrupoSubGrupo.Familia + lFamiliaGrupoSubGrupo.Grupo + lFamiliaGrupoSubGrupo.SubGrupo);
                    }
                    // Only the Articulo field is projected, and each returned article code joins
                    // the selection.
                    DatoArticuloNullProyeccion lDatoArticuloNullProyeccion = new DatoArticuloNullProyeccion(false);
                    lDatoArticuloNullProyeccion.Articulo = true;
                    foreach (DatoArticuloNull lDato in DatosEntidades.GetArticulosNull(lDatoArticuloNull, lDatoArticuloNullProyeccion, lConnectionClass, EsLocal))
                    {
                        lArticulosSeleccionados.Add(lDato.Articulo);
                    }
                }
                else
                {
                    // Outside the four prefixes, the given code is the only article processed.
                    lArticulosSeleccionados.Add(pArticulo);
                }
                // Each article goes through a full dispatcher call, with its own permission check,
                // lease and release.
                foreach (string lArticulo in lArticulosSeleccionados)
                {
                    ResponseDouble lResponse = null;
                    // The type letter is compared after ToUpperInvariant, so f and v are accepted
                    // too.
                    if (string.Equals(pTipoStock.ToUpperInvariant(), "F"))
                    {
                        if (pEsResumido)
                        {
                            lResponse = this.PSIGStockFisicoResumido(pFuncion, pEstado, lArticulo, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                        }
                        else
                        {
                            // Without a deposit, a non-summary physical request also takes the
                            // summary path.
                            if (string.IsNullOrEmpty(pDeposito))
                            {
                                lResponse = this.PSIGStockFisicoResumido(pFuncion, pEstado, lArticulo, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                            }
                            else
                            {
                                lResponse = this.PSIGStockFisico(pFuncion, pEstado, lArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                            }
                        }
                    }
                    else if (string.Equals(pTipoStock.ToUpperInvariant(), "V"))
                    {
                        // Valued stock has no summary split here, and the deposit, empty or not,
                        // goes to PSIGStockValorado.
                        lResponse = this.PSIGStockValorado(pFuncion, pEstado, lArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        throw new Exception("La operacion no es valida.");
                    }
                    // The first response with code -1 or any non-empty description becomes the
                    // result and ends the loop, discarding the sum built so far. Otherwise values
                    // accumulate into the first successful response: articles worth 10, 0 and 5
                    // give 15. An empty article list leaves response null, which is returned.
                    if (lResponse.ResponseCode == -1 || !string.IsNullOrEmpty(lResponse.ResponseDesc))
                    {
                        response = lResponse;
                        break;
                    }
                    else
                    {
                        if (response == null)
                        {
                            response = lResponse;
                        }
                        else
                        {
                            // The first successful response object is reused as the accumulator,
                            // so its code and description stay those of the first article.
                            response.ResponseValue += lResponse.ResponseValue;
                        }
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                response = new ResponseDouble();
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                Util.Tracear(" PSIGStock ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
            finally
            {
                // Releases the expansion connection under pEmpresa. When the prefixes did not
                // match, nothing was leased.
                if (lConnectionClass != null)
                {
                    lConnectionManager.ReleaseConnectionFromConnectionManager(lConnectionClass, pEmpresa);
                }
            }
        }

        /// <summary>
        /// Maps function codes onto the physical stock methods with deposit detail. SF/SFD use
        /// pHasta, SI/SID use pDesde, and ENT/ENTD, SAL/SALD and ES/ESD use the range. The trailing
        /// D sets the al-día flag. An unknown code throws and is rethrown after tracing.
        /// </summary>
        public ResponseDouble PSIGStockFisico(string pFuncion, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble response = null;
            try
            {
                // Comparison after ToUpperInvariant, as in the other dispatchers. A null pFuncion
                // throws and is rethrown.
                if (string.Equals(pFuncion.ToUpperInvariant(), "SF") || string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                    {
                        response = this.SaldoFinalStockFisico(true, pEstado, pArticulo, pDeposito, pContabilidad, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoFinalStockFisico(false, pEstado, pArticulo, pDeposito, pContabilidad, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SI") || string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                    {
                        // The flag chosen by SID or SI is forwarded, and pDesde is the date the
                        // one-day shift is applied to.
                        response = this.SaldoInicialStockFisico(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoInicialStockFisico(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ENT") || string.Equals(pFuncion.ToUpperInvariant(), "ENTD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ENTD"))
                    {
                        response = this.EntradasStockFisico(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.EntradasStockFisico(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SAL") || string.Equals(pFuncion.ToUpperInvariant(), "SALD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SALD"))
                    {
                        response = this.SalidasStockFisico(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SalidasStockFisico(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                    {
                        response = this.EvolucionStockFisico(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.EvolucionStockFisico(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else
                {
                    // Unknown codes reach the caller as exceptions. PSIGStock does not catch them
                    // per article, so the whole aggregation stops.
                    throw new Exception("La operacion no es valida.");
                }
                return response;
            }
            catch (Exception ex)
            {
                response = new ResponseDouble();
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                Util.Tracear(" PSIGStockFisico ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
        }
        /// <summary>
        /// Summary counterpart of PSIGStockFisico. SF/SFD go to the dedicated summary method. The
        /// other codes go to the deposit methods with an empty deposit, which skips the
        /// AbiertoPorDeposito check and the deposit projection.
        /// </summary>
        public ResponseDouble PSIGStockFisicoResumido(string pFuncion, string pEstado, string pArticulo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble response = null;
            try
            {
                // Only the closing balance has its own summary entry point. The other four
                // functions reuse the deposit-level methods.
                if (string.Equals(pFuncion.ToUpperInvariant(), "SF") || string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                    {
                        response = this.SaldoFinalStockFisicoResumido(true, pEstado, pArticulo, pContabilidad, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoFinalStockFisicoResumido(false, pEstado, pArticulo, pContabilidad, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SI") || string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                    {
                        // The empty string in the deposit position is what keeps these calls at
                        // article level.
                        response = this.SaldoInicialStockFisico(true, pEstado, pArticulo, "", pContabilidad, pDesde, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoInicialStockFisico(false, pEstado, pArticulo, "", pContabilidad, pDesde, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ENT") || string.Equals(pFuncion.ToUpperInvariant(), "ENTD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ENTD"))
                    {
                        response = this.EntradasStockFisico(true, pEstado, pArticulo, "", pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.EntradasStockFisico(false, pEstado, pArticulo, "", pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SAL") || string.Equals(pFuncion.ToUpperInvariant(), "SALD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SALD"))
                    {
                        response = this.SalidasStockFisico(true, pEstado, pArticulo, "", pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SalidasStockFisico(false, pEstado, pArticulo, "", pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                    {
                        response = this.EvolucionStockFisico(true, pEstado, pArticulo, "", pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.EvolucionStockFisico(false, pEstado, pArticulo, "", pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else
                {
                    throw new Exception("La operacion no es valida.");
                }
                return response;
            }
            catch (Exception ex)
            {
                response = new ResponseDouble();
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                Util.Tracear(" PSIGStockFisicoResumido ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
        }
        /// <summary>
        /// Maps function codes onto the valued stock methods with the same date rules as the
        /// physical dispatcher: SF/SFD with pHasta, SI/SID with pDesde, the rest with the range.
        /// </summary>
        public ResponseDouble PSIGStockValorado(string pFuncion, string pEstado,
            string pArticulo, string pDeposito, string pContabilidad,
            DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword)
        {
            ResponseDouble response = null;
            try
            {
                // The function-code pairs and their D variants match PSIGStockFisico, so a caller
                // can switch stock type without changing codes.
                if (string.Equals(pFuncion.ToUpperInvariant(), "SF") || string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                    {
                        response = this.SaldoFinalStockValorado(true, pEstado, pArticulo, pDeposito, pContabilidad, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoFinalStockValorado(false, pEstado, pArticulo, pDeposito, pContabilidad, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SI") || string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                    {
                        response = this.SaldoInicialStockValorado(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SaldoInicialStockValorado(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ENT") || string.Equals(pFuncion.ToUpperInvariant(), "ENTD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ENTD"))
                    {
                        response = this.EntradasStockValorado(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.EntradasStockValorado(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SAL") || string.Equals(pFuncion.ToUpperInvariant(), "SALD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SALD"))
                    {
                        response = this.SalidasStockValorado(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.SalidasStockValorado(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                    {
                        response = this.EvolucionStockValorado(true, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.EvolucionStockValorado(false, pEstado, pArticulo, pDeposito, pContabilidad, pDesde, pHasta, pEmpresa, pUsuario, pPassword);
                    }
                }
                else
                {
                    throw new Exception("La operacion no es valida.");
                }
                return response;
            }
            catch (Exception ex)
            {
                response = new ResponseDouble();
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                Util.Tracear(" PSIGStockValorado ", this.EsLocal);
                Util.Tracear(ex, this.EsLocal);
                throw ex;
            }
        }

        /// <summary>
        /// Turns month and year pairs into dates for PSIGEstadisticas. Positive values are
        /// absolute. A year or month of zero or below is relative to the company's
        /// fechaultimaactualizacion, read through DatoEmpresa: the company's year or month replaces
        /// it, and the given value is then added as an offset. The day is fixed at 1.
        /// </summary>
        public ResponseDouble PSIGSTK(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, int pMesDesde, int pAnioDesde, int pMesHasta, int pAnioHasta, string pOrigen, string pUsuario, string pPassword)
        {
            // The tuples keep the raw year, month and day, so the code below can tell absolute
            // values from relative ones after the DateTime has been built.
            var lFechaDesdeDesde = (Year: pAnioDesde, Month: pMesDesde, Day: 1);
            var lFechaDesdeHasta = (Year: pAnioHasta, Month: pMesHasta, Day: 1);
            // DateTime needs a year of at least 1, so Math.Max clamps zero or negative input
            // before building. Year N and month 5 give day 1 of month 5 of year N. Year -1 first
            // gives year 1, which the block below rebases.
            DateTime lFechaDesde = new DateTime(Math.Max(pAnioDesde, 1), 1, 1).AddMonths(Math.Max(pMesDesde, 1) - 1);
            DateTime lFechaHasta = new DateTime(Math.Max(pAnioHasta, 1), 1, 1).AddMonths(Math.Max(pMesHasta, 1) - 1);

            // Any non-positive part triggers a company-date lookup. DateTime.Parse must accept the
            // returned text, and a parse failure is not caught in this method.
            if (lFechaDesdeDesde.Year <= 0 || lFechaDesdeDesde.Month <= 0 || lFechaDesdeDesde.Day <= 0)
            {
                DateTime lFechaEmpresa = DateTime.Parse(this.DatoEmpresa("fechaultimaactualizacion", pOrigen, pUsuario, pPassword).ResponseValue);
                DateTime Aux;
                // Year offset: the company's year is combined with the computed month and day,
                // then the offset is added. With a company date in year Y, year -1 and month 5
                // give day 1 of month 5 of year Y-1, and year 0 gives year Y.
                if (lFechaDesdeDesde.Year <= 0)
                {
                    Aux = new DateTime(lFechaEmpresa.Year, lFechaDesde.Month, lFechaDesde.Day);
                    lFechaDesde = Aux.AddYears(lFechaDesdeDesde.Year);
                }
                // Month offset: the company's month replaces the month, then the offset is added
                // in months, crossing years as needed. With company month 7 and month -2, month 5
                // of the same year results.
                if (lFechaDesdeDesde.Month <= 0)
                {
                    Aux = new DateTime(lFechaDesde.Year, lFechaEmpresa.Month, lFechaDesde.Day);
                    lFechaDesde = Aux.AddMonths(lFechaDesdeDesde.Month);
                }
                // Same pattern for the day, using the company's day and the tuple day as offset.
                if (lFechaDesdeDesde.Day <= 0)
                {
                    Aux = new DateTime(lFechaDesde.Year, lFechaDesde.Month, lFechaEmpresa.Day);
                    lFechaDesde = Aux.AddDays(lFechaDesdeDesde.Day);
                }
            }
            // Brings the tuple month into 1..12. Each pass adds twelve months and removes one year
            // from the date, leaving the date where the rebasing put it.
            while (lFechaDesdeDesde.Month <= 0)
            {
                lFechaDesdeDesde.Month += 12;
                lFechaDesde = lFechaDesde.AddMonths(12);
                lFechaDesde = lFechaDesde.AddYears(-1);
            }
            // Counterpart for tuple months above 12. Each pass adds a year and removes twelve
            // months from the date.
            while (lFechaDesdeDesde.Month > 12)
            {
                lFechaDesdeDesde.Month -= 12;
                lFechaDesde = lFechaDesde.AddYears(1);
                lFechaDesde = lFechaDesde.AddMonths(-12);
            }

            // The end date is resolved independently with its own company-date lookup, so relative
            // start and end values each refer to the same company date.
            if (lFechaDesdeHasta.Year <= 0 || lFechaDesdeHasta.Month <= 0 || lFechaDesdeHasta.Day <= 0)
            {
                DateTime lFechaEmpresa = DateTime.Parse(this.DatoEmpresa("fechaultimaactualizacion", pOrigen, pUsuario, pPassword).ResponseValue);
                DateTime Aux;
                if (lFechaDesdeHasta.Year <= 0)
                {
                    Aux = new DateTime(lFechaEmpresa.Year, lFechaHasta.Month, lFechaHasta.Day);
                    lFechaHasta = Aux.AddYears(lFechaDesdeHasta.Year);
                }
                if (lFechaDesdeHasta.Month <= 0)
                {
                    Aux = new DateTime(lFechaHasta.Year, lFechaEmpresa.Month, lFechaHasta.Day);
                    lFechaHasta = Aux.AddMonths(lFechaDesdeHasta.Month);
                }
                if (lFechaDesdeHasta.Day <= 0)
                {
                    Aux = new DateTime(lFechaHasta.Year, lFechaHasta.Month, lFechaEmpresa.Day);
                    lFechaHasta = Aux.AddDays(lFechaDesdeHasta.Day);
                }
            }

            // Same normalisation of the end tuple month into 1..12.
            while (lFechaDesdeHasta.Month <= 0)
            {
                lFechaDesdeHasta.Month += 12;
                lFechaHasta = lFechaHasta.AddMonths(12);
                lFechaHasta = lFechaHasta.AddYears(-1);
            }
            while (lFechaDesdeHasta.Month > 12)
            {
                lFechaDesdeHasta.Month -= 12;
                lFechaHasta = lFechaHasta.AddYears(1);
                lFechaHasta = lFechaHasta.AddMonths(-12);
            }

            // Only the two dates are resolved here. Every other argument passes to
            // PSIGEstadisticas unchanged.
            return PSIGEstadisticas(pFuncion, pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, lFechaDesde, lFechaHasta, pOrigen, pUsuario, pPassword);
        }


        /// <summary>
        /// Maps function codes onto the statistic methods. SF/SFD give the closing balance at
        /// pFechaHasta. DB/DBD and CR/CRD give debits and credits over the range. ES/ESD give the
        /// movement over the range with pSoyEvolucion true. SI/SID build an opening figure from
        /// three calls. An unknown code throws and is rethrown.
        /// </summary>
        public ResponseDouble PSIGEstadisticas(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword)
        {
            ResponseDouble response = null;
            try
            {
                // Case-insensitive through ToUpperInvariant, like the other dispatchers.
                if (string.Equals(pFuncion.ToUpperInvariant(), "SF") || string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SFD"))
                    {
                        response = this.Estadistica_SaldoMes(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaHasta, false, pOrigen, false, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.Estadistica_SaldoMes(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaHasta, false, pOrigen, false, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "SI") || string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                {
                    // SI and SID take the balance for pFechaDesde, subtract the debits and add the
                    // credits of the range pFechaDesde to pFechaDesde. A balance of 1000, debits
                    // 300 and credits 100 give 800.
                    if (string.Equals(pFuncion.ToUpperInvariant(), "SID"))
                    {
                        ResponseDouble SaldoIni = this.Estadistica_SaldoMes(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4,
                            pFechaDesde, true, pOrigen, false, pUsuario, pPassword);
                        ResponseDouble Deb = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4,
                            pFechaDesde, pFechaDesde, false, pOrigen, false, pUsuario, pPassword);
                        ResponseDouble Cred = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4,
                            pFechaDesde, pFechaDesde, true, pOrigen, false, pUsuario, pPassword);
                        // All three calls have run before any code is checked. The first non-zero
                        // code, tested in the order balance, debits, credits, is returned
                        // unchanged.
                        if (SaldoIni.ResponseCode != 0)
                        {
                            response = SaldoIni;
                        }
                        else if (Deb.ResponseCode != 0)
                        {
                            response = Deb;
                        }
                        else if (Cred.ResponseCode != 0)
                        {
                            response = Cred;
                        }
                        else
                        {
                            response = new ResponseDouble();
                            response.ResponseCode = 0;
                            response.ResponseDesc = "";
                            // A successful combined result carries an empty description rather
                            // than null. PSIGStock-style checks for a non-empty description still
                            // accept it.
                            response.ResponseValue = SaldoIni.ResponseValue - Deb.ResponseValue + Cred.ResponseValue;
                        }
                    }
                    else
                    {
                        ResponseDouble Saldo = this.Estadistica_SaldoMes(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4,
                            pFechaDesde, true, pOrigen, false, pUsuario, pPassword);
                        ResponseDouble Deb = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4,
                            pFechaDesde, pFechaDesde, false, pOrigen, false, pUsuario, pPassword);
                        ResponseDouble Cred = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4,
                            pFechaDesde, pFechaDesde, true, pOrigen, false, pUsuario, pPassword);
                        if (Saldo.ResponseCode != 0)
                        {
                            response = Saldo;
                        }
                        else if (Deb.ResponseCode != 0)
                        {
                            response = Deb;
                        }
                        else if (Cred.ResponseCode != 0)
                        {
                            response = Cred;
                        }
                        else
                        {
                            response = new ResponseDouble();
                            response.ResponseCode = 0;
                            response.ResponseDesc = "";
                            response.ResponseValue = Saldo.ResponseValue - Deb.ResponseValue + Cred.ResponseValue;
                        }
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "DB") || string.Equals(pFuncion.ToUpperInvariant(), "DBD"))
                {
                    // Debit queries pass false as the credit flag and use the caller's full range.
                    if (string.Equals(pFuncion.ToUpperInvariant(), "DBD"))
                    {
                        response = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, false, pOrigen, false, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, false, pOrigen, false, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "CR") || string.Equals(pFuncion.ToUpperInvariant(), "CRD"))
                {
                    if (string.Equals(pFuncion.ToUpperInvariant(), "CRD"))
                    {
                        response = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, true, pOrigen, false, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.Estadistica_CreditoDebito(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, true, pOrigen, false, pUsuario, pPassword);
                    }
                }
                else if (string.Equals(pFuncion.ToUpperInvariant(), "ES") || string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                {
                    // Evolution passes true for pSoyEvolucion into Estadistica_Evolucion, which
                    // multiplies the difference by the returned factor.
                    if (string.Equals(pFuncion.ToUpperInvariant(), "ESD"))
                    {
                        response = this.Estadistica_Evolucion(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, pOrigen, true, pUsuario, pPassword);
                    }
                    else
                    {
                        response = this.Estadistica_Evolucion(pAnalisis, pContabilidad, pOrdenMascara, pParametro1, pParametro2, pParametro3, pParametro4, pFechaDesde, pFechaHasta, pOrigen, true, pUsuario, pPassword);
                    }
                }
                else
                {
                    // Thrown inside the try and rethrown by the catch, so an unknown code reaches
                    // PSIGSTK's caller as an exception.
                    throw new Exception("La operacion no es valida.");
                }
                return response;
            }
            catch (Exception ex)
            {
                response = new ResponseDouble();
                response.ResponseCode = -1;
                response.ResponseDesc = ex.Message;
                throw ex;
            }
        }
        #endregion
        #region Funciones de Uso Interno
        /// <summary>
        /// Tells whether an estado is kept per deposit. It asks StockValorado or StockFisico
        /// depending on pValorado and passes the raw OdbcConn. The stock methods call it only when
        /// a deposit filter is present.
        /// </summary>
        private bool AbiertoPorDeposito(string pEstado, bool pValorado, ConnectionClass pConnectionClass)
        {
            try
            {
                // An empty or null estado counts as open, so a deposit filter without an estado
                // passes the checks in the stock methods.
                if (string.IsNullOrEmpty(pEstado))
                    return true;
                else if (pValorado)
                    return new StockValorado(pConnectionClass.TipoBaseDatos).AbiertoPorDeposito(pEstado, pValorado, pConnectionClass.OdbcConn);
                else
                    return new StockFisico(pConnectionClass.TipoBaseDatos).AbiertoPorDeposito(pEstado, pValorado, pConnectionClass.OdbcConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
