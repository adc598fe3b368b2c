/*
 * Declares a second WCF service contract with the same request-reply operations as IPSIGWS under
 * the same names, plus a LogOut operation, and with credentials added to GetFactura. Most
 * operations end with user and password strings and wrap their result in a Response type. A few
 * take no credentials, such as GetFiltrosEntidad, GetEntidadPaginarFromString, EmpresaSistema and
 * SetEmpresaSistema. Paging flows through the types: GetEntidadPaginarFromString makes an
 * EntidadPaginar, GetPagingEntity turns it into a PagingEntity, and PaginacionEntidad takes that
 * with field lists to produce a PagingResult. Some parameter names differ from IPSIGWS, and WCF
 * builds each endpoint's messages from its own contract's names.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace PSIGContracts
{
    /// <summary>
    /// The contract name comes from the interface name, so this contract and IPSIGWS are distinct
    /// to clients even where their operations match one for one.
    /// </summary>
    [ServiceContract]
    public interface IPSIGWS_Auth
    {
        /// <summary>
        /// The first five operations take non-nullable dates, so a client must send a value. A
        /// single pFecha marks the point-in-time calls, and a pFechaDesde/pFechaHasta pair marks
        /// the range calls.
        /// </summary>
        [OperationContract]
        ResponseDouble SaldoFinal(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble SaldoInicial(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble EvolucionSaldo(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble Creditos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble Debitos(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// The stock calls from here accept DateTime?, letting a client send nil; the contract adds
        /// no default of its own.
        /// </summary>
        [OperationContract]
        ResponseDouble SaldoInicialStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble SaldoFinalStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Resumido calls drop pDeposito and otherwise match their counterpart, e.g.
        /// EntradasStockFisicoResumido against EntradasStockFisico.
        /// </summary>
        [OperationContract]
        ResponseDouble SaldoFinalStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble EntradasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble EntradasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble SalidasStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble SalidasStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble EvolucionStockFisico(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble EvolucionStockFisicoResumido(bool pAl_dia, string pEstado, string pArticulo, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Partida has no p prefix and so becomes the element name Partida on the wire; this call
        /// also takes no pAl_dia.
        /// </summary>
        [OperationContract]
        ResponseDouble SaldoFinalStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, string pContabilidad, string Partida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// The array-returning stock queries from here take no pContabilidad and no pAl_dia.
        /// </summary>
        [OperationContract]
        ResponsePartidaSaldoArray SaldosStockFisicoPartidas(string pEstado, string pArticulo, string pDeposito, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloPartida(string pEstado, string pArticulo, string pPartida, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDepositoSaldoArray DepositosSaldos_EstadoArticuloFecha(string pEstado, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Only an estado and a nullable date select the result set.
        /// </summary>
        [OperationContract]
        ResponseDepositoArticuloSaldoArray DepositosArticulosSaldos_EstadoFecha(string pEstado, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// pEvaluacionEstados sits where pEstado sits in DepositosSaldos_EstadoArticuloFecha.
        /// </summary>
        [OperationContract]
        ResponseDepositoSaldoArray DepositosSaldos_SumaEstadosArticuloFecha(string pEvaluacionEstados, string pArticulo, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Both calls return a date wrapper and key only on estado and deposito.
        /// </summary>
        [OperationContract]
        ResponseDateTime PSIGFUltStockFisMov(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDateTime PSIGFUltStockFisMes(string pEstado, string pDeposito, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// The Valorado calls repeat the StockFisico parameter lists; no Resumido version of them
        /// is declared here either.
        /// </summary>
        [OperationContract]
        ResponseDouble SaldoInicialStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble SaldoFinalStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble EntradasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble SalidasStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble EvolucionStockValorado(bool pAl_dia, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime? pFechaDesde, DateTime? pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// The four pParametro strings are positional, so their order is part of what callers must
        /// follow.
        /// </summary>
        [OperationContract]
        ResponseDouble Estadistica_SaldoMes(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFecha, bool pInicial, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble Estadistica_Evolucion(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// A single bool pEsCredito selects between two results within one call.
        /// </summary>
        [OperationContract]
        ResponseDouble Estadistica_CreditoDebito(string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, bool pEsCredito, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Of the three article price calls, only PSIGArticuloPrecio takes a date; the other two
        /// take pPrecioAnterior instead.
        /// </summary>
        [OperationContract]
        ResponseDouble PSIGArticuloPrecio(string pArticulo, string pListaPrecio, DateTime pFecha, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble ListaPrecio_Precio(string pArticulo, string pListaPrecio, string pMoneda, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble PSIGPrecio(string pArticulo, string pListaPrecio, bool pPrecioAnterior, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDateTime ListaPrecio_FechaVigencia(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseString ListaPrecio_Unidad(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Supplier-keyed calls take pProveedor in place of pListaPrecio.
        /// </summary>
        [OperationContract]
        ResponseDouble ListaPrecio_PrecioProveedor(string pArticulo, string pProveedor, string pMoneda, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDateTime ListaPrecio_FechaVigenciaProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseString ListaPrecio_UnidadProveedor(string pArticulo, string pProveedor, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseString ListaPrecio_MonedaDeArticulo(string pArticulo, string pListaPrecio, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble ListaPrecio_FactorConversionUnidad(string pArticulo, string pUnidad, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// pDesde and pHasta are non-nullable here, unlike in the stock operations.
        /// </summary>
        [OperationContract]
        ResponseDouble PSIGPromedioPrecios(string pFuncion, string pArticulo, string pLista, string pMoneda, DateTime pDesde, DateTime pHasta, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// GetFiltrosEntidad and GetEntidadPaginarFromString take no user or password.
        /// </summary>
        [OperationContract]
        List<string> GetFiltrosEntidad(EntidadPaginar pEntidad);
        [OperationContract]
        List<string> GetDatosObtener(EntidadPaginar pEntidad, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        EntidadPaginar GetEntidadPaginarFromString(string pEntidad);
        /// <summary>
        /// Dato calls pick the attribute through the pAtributo string and return a
        /// ResponseDatoEntidad.
        /// </summary>
        [OperationContract]
        ResponseDatoEntidad DatoRubro(string pRubro, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDatoEntidad DatoCodigo(string pCodigo, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDatoEntidad DatoArticulo(string pArticulo, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDatoEntidad DatoBase(string pBase, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDatoEntidad DatoEstadistica(string pEstadistica, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// No entity key is taken, only pAtributo plus origin and credentials.
        /// </summary>
        [OperationContract]
        ResponseDatoEntidad DatoEmpresa(string pAtributo, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// An int pDelta accompanies pFecha as the lookup key.
        /// </summary>
        [OperationContract]
        ResponseDatoEntidad DatoEjercicio(DateTime pFecha, int pDelta, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDatoEntidad DatoFamilia(string pFamilia, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDatoEntidad DatoCuentaAuxiliar(string pCuentaAuxiliar, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDatoEntidad DatoMoneda(string pMoneda, string pAtributo, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble DocVencimientos(string pRubro, string pCodigo, string pDocumento, string pContabilidad, DateTime pfechaDesde, DateTime pfechaHasta, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Unlike in IPSIGWS, all six parameters here lack the p prefix, so this contract's
        /// credential elements are Usuario and Password rather than pUsuario and pPassword.
        /// </summary>
        [OperationContract]
        ResponseDouble GetTipoCambio(string Moneda, DateTime Fecha, string TipoCambio, string Origen, string Usuario, string Password);
        /// <summary>
        /// Takes credentials but no origin, and returns a bare List&lt;string&gt;.
        /// </summary>
        [OperationContract]
        List<string> GetEmpresas(string pUsuario, string pPassword);
        [OperationContract]
        ResponseString EmpresaSistema();
        /// <summary>
        /// Declared void without IsOneWay, so the caller still waits for a reply.
        /// </summary>
        [OperationContract]
        void SetEmpresaSistema(string pEmpresa);
        /// <summary>
        /// Only pOrigen is accepted.
        /// </summary>
        [OperationContract]
        ResponseString ActualizarBuffer(string pOrigen);
        /// <summary>
        /// Here the credentials are named pUsuario and pPassword, where IPSIGWS names them Usuario
        /// and Password; pConnectionString still follows them.
        /// </summary>
        [OperationContract]
        PagingEntity GetPagingEntity(EntidadPaginar pEntidadPaginar, string pOrigen, string pUsuario, string pPassword, string pConnectionString);
        /// <summary>
        /// The known-type attribute adds List&lt;DbField&gt; to this operation's serializer,
        /// matching its two List&lt;DbField&gt; parameters.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(List<DbField>))]
        PagingResult PaginacionEntidad(PagingEntity pPagingEntity, List<DbField> pParamPagingFields, int pCantidad, List<string> pProyeccion, List<DbField> pFiltros, string pOrigen, string pUsuario, string pPassword, string pConnectionString);
        /// <summary>
        /// This GetFactura takes pUsuario and pPassword after pOrigen, which the IPSIGWS GetFactura
        /// does not.
        /// </summary>
        [OperationContract]
        List<FacturaContract> GetFactura(DateTime pFecha, string pTipoDoc, string pNumero, string pOrigen, string pUsuario, string pPassword);
        [OperationContract]
        ResponseBoolean ValidarUsuario(string pUsuario, string pPassword);
        /// <summary>
        /// Takes a user but no password.
        /// </summary>
        [OperationContract]
        ResponseBoolean ValidarPermisoAccionSistema(string pUsuario, string pEmpresa, string pControlador, string pAccion);
        /// <summary>
        /// LogOut is declared only on this contract; it takes the same user and password pair as
        /// ValidarUsuario and returns a ResponseBoolean.
        /// </summary>
        [OperationContract]
        ResponseBoolean LogOut(string pUsuario, string pPassword);
        [OperationContract]
        ResponseBoolean UsuarioEmpresaValida(string pUsuario, string pPassword, string pEmpresa);
        /// <summary>
        /// The pFuncion-led operations take pEmpresa in the position where other calls take
        /// pOrigen.
        /// </summary>
        [OperationContract]
        ResponseDouble PSIGContable(string pFuncion, string pBase, string pCodigo, bool pEsGrupo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble PSIGSaldos(string pFuncion, string pBase, string pTipo, string pCodVista, string pCodigo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword);
        /// <summary>
        /// PSIGStock carries pTipoStock and pEsResumido on top of the parameters PSIGStockFisico
        /// takes.
        /// </summary>
        [OperationContract]
        ResponseDouble PSIGStock(string pFuncion, string pTipoStock, bool pEsResumido, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble PSIGStockFisico(string pFuncion, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble PSIGStockFisicoResumido(string pFuncion, string pEstado, string pArticulo, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword);
        [OperationContract]
        ResponseDouble PSIGStockValorado(string pFuncion, string pEstado, string pArticulo, string pDeposito, string pContabilidad, DateTime pDesde, DateTime pHasta, string pEmpresa, string pUsuario, string pPassword);
        /// <summary>
        /// PSIGSTK's range parameters are four ints rather than dates, and the contract does not
        /// bound them.
        /// </summary>
        [OperationContract]
        ResponseDouble PSIGSTK(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, int pMesDesde, int pAnioDesde, int pMesHasta, int pAnioHasta, string pOrigen, string pUsuario, string pPassword);
        /// <summary>
        /// Same parameters as Estadistica_Evolucion, with pFuncion first.
        /// </summary>
        [OperationContract]
        ResponseDouble PSIGEstadisticas(string pFuncion, string pAnalisis, string pContabilidad, string pOrdenMascara, string pParametro1, string pParametro2, string pParametro3, string pParametro4, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen, string pUsuario, string pPassword);
    }
}
