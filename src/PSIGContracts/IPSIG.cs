/*
 * Declares the WCF service contract. Every method carries [OperationContract], so each one is a
 * callable operation, and the types in its signatures travel as serialized data. Every operation
 * except LoopBack takes an origin string, named Origen, pOrigen, p_origen or origen, and in all of
 * them but GetMonitorCantFilas it comes last. The operations cover account sums, stock quantities
 * and values, codes, articles and prices, numerators, monitors, media and contacts. Changing any
 * name or parameter changes the published contract that clients bind to.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ClasesContract;
using PSIGContractsNull;

namespace PSIGContracts
{
    /// <summary>
    /// With no Name or Namespace set, the contract takes the interface name and WCF's default
    /// namespace.
    /// </summary>
    [ServiceContract]
    public interface IPSIG
    {
        /// <summary>
        /// This is the only operation with no origin: one string in, one string out.
        /// </summary>
        [OperationContract]
        string LoopBack(string Prueba);
        /// <summary>
        /// Through NetoMeses, each operation takes base, code, a group flag, a cont string and a
        /// range, while the Mes forms take a single p_fecha instead of the range.
        /// </summary>
        [OperationContract]
        double Creditos(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        [OperationContract]
        double CreditosMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen);
        [OperationContract]
        double CreditosMeses(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        [OperationContract]
        double Debitos(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        [OperationContract]
        double DebitosMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen);
        [OperationContract]
        double DebitosMeses(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        [OperationContract]
        double EvolucionDeSaldos(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        /// <summary>
        /// Unlike the other Mes forms, this one keeps p_desde and p_hasta.
        /// </summary>
        [OperationContract]
        double EvolucionDeSaldosMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        /// <summary>
        /// This operation has no cont string, puts the al-día flag first and returns a
        /// SaldosContablesImportes object rather than a double.
        /// </summary>
        [OperationContract]
        SaldosContablesImportes EvolucionSaldosContables(bool pAl_dia, string pBase, string pCodigo, bool pEsGrupo, DateTime pFechaDesde, DateTime pFechaHasta, string pOrigen);
        [OperationContract]
        double SaldoFinal(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen);
        [OperationContract]
        double SaldoFinalMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen);
        [OperationContract]
        double SaldoInicial(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen);
        [OperationContract]
        double SaldoInicialMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen);
        [OperationContract]
        double Neto(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        [OperationContract]
        double NetoMes(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_fecha, string Origen);
        [OperationContract]
        double NetoMeses(string p_base, string p_codig, bool p_esGrupo, string p_cont, DateTime p_desde, DateTime p_hasta, string Origen);
        /// <summary>
        /// Filters arrive as one pFiltros string whose format the contract does not define. WCF
        /// serializes a List and an array alike, so proxies may show either.
        /// </summary>
        [OperationContract]
        List<FacturaContract> GetFacturasRango(string pFiltros, string pOrigen);
        [OperationContract]
        List<TransaccionContract> GetTransacciones(string pFiltros, string pOrigen);
        [OperationContract]
        List<PKTransaccionContract> GetPKTransacciones(string pFiltros, string pOrigen);
        /// <summary>
        /// Nullable dates let a caller omit either bound, and pMostrarConSaldoCero is a plain flag.
        /// </summary>
        [OperationContract]
        SaldosContablesImportes[] GetPosicion(bool pAlDia, string pBase, string pCodigo, bool pEsGrupo, DateTime? pFechaDesde, DateTime? pFechaHasta, bool pMostrarConSaldoCero, string Origen);
        [OperationContract]
        EstadoCuenta[] GetEstadoDeCuenta(string Base, string Codigo, bool EsGrupo, DateTime? Desde, DateTime? Hasta, string Origen);
        /// <summary>
        /// Here the dates are non-nullable and the currency is an int.
        /// </summary>
        [OperationContract]
        EstaCta GetEstaCta(string Base, string Codigo, DateTime Desde, DateTime Hasta, int Moneda, bool AgruparMovimientos, string Origen);
        /// <summary>
        /// Fecha is nullable in these depot operations, so callers can leave it out.
        /// </summary>
        [OperationContract]
        DepositoSaldo[] DepositosSaldos_EstadoArticuloPartida(string Estado, string Articulo, string Partida, DateTime? Fecha, string Origen);
        [OperationContract]
        DepositoSaldo[] DepositosSaldos_EstadoArticuloFecha(string Estado, string Articulo, DateTime? Fecha, string Origen);
        [OperationContract]
        DepositoArticuloSaldo[] DepositosArticulosSaldos_EstadoFecha(string Estado, DateTime? Fecha, string Origen);
        /// <summary>
        /// The name and the evaluacionEstados string match
        /// StockFisico.DepositosSaldos_SumaEstadosArticuloFecha, but there is no depot list or
        /// partida here.
        /// </summary>
        [OperationContract]
        DepositoSaldo[] DepositosSaldos_SumaEstadosArticuloFecha(string evaluacionEstados, string Articulo, DateTime? Fecha, string Origen);
        /// <summary>
        /// The float results keep about seven significant digits, so a double 1234567.89 arrives as
        /// 1234567.875.
        /// </summary>
        [OperationContract]
        float EntradasFisico01(DatoStockFisicoRango StockFisico, string Origen);
        [OperationContract]
        float EvolucionFisico01(DatoStockFisicoRango StockFisico, string Origen);
        [OperationContract]
        float EntradasValorado01(DatoStockValoradoRango StockValorado, string Origen);
        [OperationContract]
        float EvolucionValorado01(DatoStockValoradoRango StockValorado, string Origen);
        /// <summary>
        /// StockFisicoSaldoArticulos is the type StockFisico fills with Articulo and Saldo.
        /// </summary>
        [OperationContract]
        StockFisicoSaldoArticulos[] ArticulosSaldo_EstadoArticulosDepositofecha(DatoStockFisicoListaArticulo StockFisico, string Origen);
        [OperationContract]
        DepositoArticuloSaldo[] ArticulosDepositoSaldo_EstadoArticulosDepositofecha(DatoStockFisicoDepositoListaArticulo StockFisico, string Origen);
        [OperationContract]
        float SaldoFinalFisico01(DatoStockFisico StockFisico, string Origen);
        [OperationContract]
        StockFisicoSaldoArticulos[] SaldoFinalFisicoArticulos01(DatoStockFisicoArticulo StockFisico, string Origen);
        [OperationContract]
        float SaldoFinalFisicoAlternativo01(DatoStockFisicoAlternativo StockFisico, string Origen);
        /// <summary>
        /// This returns double and takes plain strings, unlike its float siblings that take Dato
        /// request objects. Its parameters match StockFisico.GetSaldoFinalFisicoPartidas except for
        /// contabilidad.
        /// </summary>
        [OperationContract]
        double SaldoFinalFisicoPartidas01(string Estado, string Articulo, string Deposito, string Partida, DateTime? Fecha, string p_origen);
        [OperationContract]
        float SaldoFinalValorado01(DatoStockValorado StockValorado, string Origen);
        [OperationContract]
        float SaldoInicialFisico01(DatoStockFisico StockFisico, string Origen);
        [OperationContract]
        float SaldoInicialValorado01(DatoStockValorado StockValorado, string Origen);
        /// <summary>
        /// PartidaSaldo is the type StockFisico.GetPartidasSaldos puts inside each ArticuloPartida.
        /// </summary>
        [OperationContract]
        PartidaSaldo[] SaldosPartidas01(string Estado, string Articulo, string Deposito, DateTime? Fecha, string p_origen);
        /// <summary>
        /// DatosPartida is the same request type that StockFisico.GetPartidasSaldos takes.
        /// </summary>
        [OperationContract]
        DepositoArticulosPartidas[] DepositosArticulosPartidas_EstadosDepositosArticulosPartidas(DatosPartida Datos, DateTime? Fecha, string Origen);
        [OperationContract]
        float SalidasFisico01(DatoStockFisicoRango StockFisico, string Origen);
        [OperationContract]
        float SalidasValorado01(DatoStockValoradoRango StockValorado, string Origen);
        /// <summary>
        /// The 02 forms take and return the Null-suffixed types from PSIGContractsNull, and both
        /// forms use DatoCodigoProyeccion.
        /// </summary>
        [OperationContract]
        DatoCodigo[] GetCodigos01(DatoCodigo Codigo, DatoCodigoProyeccion Proyeccion, string Origen);
        [OperationContract]
        DatoCodigoNull[] GetCodigos02(DatoCodigoNull Codigo, DatoCodigoProyeccion Proyeccion, string Origen);
        /// <summary>
        /// The 01 form takes only the account and a projection, and the 02 form adds a
        /// DatoCodigoNull filter.
        /// </summary>
        [OperationContract]
        DatoCodigo[] GetCodigosPorCuenta01(string CuentaAuxiliar, DatoCodigoProyeccion Proyeccion, string Origen);
        [OperationContract]
        DatoCodigoNull[] GetCodigosPorCuenta02(string CuentaAuxiliar, DatoCodigoNull Codigo, DatoCodigoProyeccion Proyeccion, string Origen);
        [OperationContract]
        DatoCodigoNull[] GetCodigosPorGrupoEconomico(string GrupoEconomico, DatoCodigoNull Codigo, DatoCodigoProyeccion Proyeccion, string Origen);
        [OperationContract]
        List<DatoTipoCambio> GetTipoCambio(string Moneda, DateTime Fecha, string p_origen);
        /// <summary>
        /// Compared with GetTipoCambio, the date becomes nullable and a FechaExacta flag is added.
        /// </summary>
        [OperationContract]
        List<DatoTipoCambio> GetTipoCambio02(string Moneda, DateTime? Fecha, bool FechaExacta, string p_origen);
        [OperationContract]
        DatoFamilia[] GetFamilias01(DatoFamilia Familia, DatoFamiliaProyeccion Proyeccion, string Origen);
        [OperationContract]
        DatoHorario[] GetHorarios(DatoHorario Horario, DatoHorarioProyeccion Proyeccion, string Origen);
        [OperationContract]
        DatoEscalDtResponse[] GetEscalasDescuento(DatoEscalDtRequest DatoEscalDt, string Origen);
        [OperationContract]
        DatoRubro[] GetRubros(DatoRubro Rubro, string Origen);
        /// <summary>
        /// Returns only a bool for the DatoUsuario it is given.
        /// </summary>
        [OperationContract]
        bool Login(DatoUsuario DatoUsuario, string Origen);
        [OperationContract]
        DatoArticulo[] GetArticulos01(DatoArticulo Articulo, DatoArticuloProyeccion Proyeccion, string Origen);
        [OperationContract]
        DatoArticuloNull[] GetArticulos02(DatoArticuloNull Articulo, DatoArticuloNullProyeccion Proyeccion, string Origen);
        [OperationContract]
        DatoArticuloUnidades[] GetArticulosUnidades(string Articulo, string Origen);
        /// <summary>
        /// The 01 form takes DatoArticuloPrecio both as filter and as projection, and the 02 form
        /// has a dedicated projection type.
        /// </summary>
        [OperationContract]
        DatoArticuloPrecio[] GetArticulosPrecio01(DatoArticuloPrecio p_datoArticulo, DatoArticuloPrecio p_datoArticuloProyeccion, string Origen);
        [OperationContract]
        DatoArticuloPrecio[] GetArticulosPrecios02(DatoArticuloPrecio pDatoArticulo, DatoArticuloPrecioProyeccion p_datoArticuloProyeccion, string Origen);
        /// <summary>
        /// A CollectionArticulos selects the articles, alongside a request and a projection.
        /// </summary>
        [OperationContract]
        ArticuloPrecio[] PrecioMonedaUnidad_ArticulosListas(CollectionArticulos Articulos, DatoArticulosPreciosRequest pDatoArticulo, DatoArticuloPrecioProyeccion p_datoArticuloProyeccion, string Origen);
        [OperationContract]
        DatoArticuloPrecioActualAnterior[] GetArticulosPrecioActualAnterior(DatoArticuloPrecioActualAnterior pDatoArticulo, DatoArticuloPrecioActualAntProyeccion pDatoArticuloProyeccion, string pOrigen);
        [OperationContract]
        DatoArticuloAlternativo[] GetArticulosAlternativos(string CodigoBarra, DatoArticuloAlternativoProyeccion Proyeccion, string Origen);
        [OperationContract]
        List<DatoTipoVariedad> GetTipoVariedad(string tipoVariedad, string origen);
        [OperationContract]
        List<FacturaContract> GetFactura(DateTime pFecha, string pTipoDoc, int pNumero, string pOrigen);
        /// <summary>
        /// Numera returns a bare int. GetNumera and SetNumera return ResponseNumerador, whose
        /// Locales list TipoNumerador fills with one LocalNumero per row.
        /// </summary>
        [OperationContract]
        int Numera(string pNumerador, string pLocal, string pOrigen);
        [OperationContract]
        ResponseNumerador GetNumera(string pNumerador, string pLocal, string pOrigen);
        /// <summary>
        /// The pLocales parameter is a single LocalNumero.
        /// </summary>
        [OperationContract]
        ResponseNumerador SetNumera(string pNumerador, LocalNumero pLocales, string pOrigen);
        /// <summary>
        /// Clients, technicians, dates and boleta numbers each come as a range type, and
        /// pMinutosMinimos is an int.
        /// </summary>
        [OperationContract]
        BoletasCliente[] GetHoras(RangoString pClientes, RangoString pTecnicos, RangoDateTime pFechas, RangoDouble pBoletas, bool pSoloPendientes, string pFacturacion, string pContrato, int pMinutosMinimos, string pOrigen);
        [OperationContract]
        Variable[] GetAccionesAutomaticas(string pNumeroTransaccion, string pOrigen);
        /// <summary>
        /// The variables come in a List and the result is a string.
        /// </summary>
        [OperationContract]
        string SetAccionesAutomaticas(string pNombreAccion, List<Variable> pVariables, string pOrigen);
        /// <summary>
        /// Media is looked up by a Transaccion object here, by a transaction number string below,
        /// and by an Asiento in GetIMGAsiento.
        /// </summary>
        [OperationContract]
        Media[] GetIMGTransaccion(Transaccion pTransaccion, string pOrigen);
        [OperationContract]
        Media[] GetArchivosTransaccion(string pNumeroTransaccion, string pOrigen);
        [OperationContract]
        Media[] GetIMGAsiento(Asiento pAsiento, string pOrigen);
        /// <summary>
        /// GetInventarios takes a CollectionCodigos and GetInventario a single code, with the
        /// remaining parameters the same.
        /// </summary>
        [OperationContract]
        Inventario[] GetInventarios(string pBase, CollectionCodigos pCodigos, bool pEsGrupo, DateTime pFecha, bool pMostrarCancelados, bool pSoloMonedaRubro, string pOrigen);
        [OperationContract]
        Inventario[] GetInventario(string pBase, string pCodigo, bool pEsGrupo, DateTime pFecha, bool pMostrarCancelados, bool pSoloMonedaRubro, string pOrigen);
        /// <summary>
        /// The document number is a long.
        /// </summary>
        [OperationContract]
        Pago[] GetPagosAsignados(string pRubro, string pCodigo, long pDocumento, DateTime pFecha, string pOrigen);
        /// <summary>
        /// Both contact operations take company and category strings, in swapped order.
        /// </summary>
        [OperationContract]
        EmpresaCategorias[] GetContactos_Empresa(string pEmpresas, string pCategorias, string pContacto, string pOrigen);
        [OperationContract]
        CategoriaEmpresas[] GetContactos_Categoria(string pCategorias, string pEmpresas, string pOrigen);
        [OperationContract]
        ContactoCompleto GetContacto(string pEmpresa, string pContacto, string pOrigen);
        [OperationContract]
        FormaDePago[] GetFormaDePago(FormaDePago pFormaPago, string pOrigen);
        [OperationContract]
        MonitorContract GetMonitor(string pCodigoMonitor, string pFiltros, bool pTransacciones, string pOrigen);
        /// <summary>
        /// This is the only operation with a parameter, pEsLocal, after the origin.
        /// </summary>
        [OperationContract]
        MonitorContract GetMonitorCantFilas(string pCodigoMonitor, int pCantFilas, string pOrigen, bool pEsLocal);
        /// <summary>
        /// Both dates are nullable, so either bound may be omitted.
        /// </summary>
        [OperationContract]
        MonitorContract GetMonitor_ClienteFecha(string CodMoni, string Cliente, string Vendedor, DateTime? FechaDesde, DateTime? FechaHasta, string Origen);
        /// <summary>
        /// As in GetArticulosPrecio01, one type serves as filter and projection, but this operation
        /// returns a List.
        /// </summary>
        [OperationContract]
        List<DatoArticuloPrecioCodigo> GetArticulosPrecioCodigo01(DatoArticuloPrecioCodigo p_datoArticulo, DatoArticuloPrecioCodigo p_datoArticuloProyeccion, string Origen);
    }
}
