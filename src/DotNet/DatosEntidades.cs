using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using PSIGContracts;
using ClasesContract;
using PSIGContractsNull;
using ConnectionUtils;

namespace DotNet
{
    public class DatosEntidades
    {
        public DatosEntidades(TipoBD pTipoBD)
        {
        }
        /// <summary>
        /// The fields of an entity that a page may be filtered on.
        /// </summary>
        public List<string> GetFiltrosEntidad(EntidadPaginar pEntidad)
        {
            switch (pEntidad)
            {
                case EntidadPaginar.Rubro:
                    return new List<string> { "rubro", "nombre", "signo" };
                case EntidadPaginar.ClieContrato:
                    return new List<string> { "cliente", "contrato" };
            }
            throw new Exception("Entidad desconocida: " + pEntidad);
        }
        /// <summary>
        /// The fields of an entity that a page may hold: the columns of its table, in their order.
        /// </summary>
        public List<string> GetDatosObtener(EntidadPaginar pEntidad, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            OdbcCommand lComando = new OdbcCommand("SELECT column_name FROM information_schema.columns"
                + " WHERE table_schema = current_schema() AND table_name = ? ORDER BY ordinal_position", pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", new Paginacion().GetPagingEntity(pEntidad, pConnection, "", pOrigen, pEsLocal).Tabla);
            List<string> lCampos = new List<string>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    lCampos.Add(lLector.GetString(0));
                }
            }
            return lCampos;
        }
        public EntidadPaginar GetEntidadPaginarFromString(string pEntidad)
        {
            foreach (EntidadPaginar lEntidad in Enum.GetValues(typeof(EntidadPaginar)))
            {
                if (string.Equals(lEntidad.ToString(), pEntidad, StringComparison.OrdinalIgnoreCase))
                {
                    return lEntidad;
                }
            }
            throw new Exception("Entidad desconocida: " + pEntidad);
        }
        public ResponseDatoEntidad DatoRubro(string pRubro, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public ResponseDatoEntidad DatoCodigo(string pCodigo, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public ResponseDatoEntidad DatoArticulo(string pArticulo, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public ResponseDatoEntidad DatoBase(string pBase, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// El atributo pAtributo (el nombre de una columna de estadisticas, p. ej. nombre) de la estadística.
        /// </summary>
        public ResponseDatoEntidad DatoEstadistica(string pEstadistica, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            OdbcCommand lComando = new OdbcCommand("SELECT * FROM estadisticas WHERE estadistica = ?", pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", pEstadistica);
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                if (!lLector.Read())
                {
                    throw new Exception("No existe la estadística: " + pEstadistica);
                }
                for (int lColumna = 0; lColumna < lLector.FieldCount; lColumna++)
                {
                    if (string.Equals(lLector.GetName(lColumna), pAtributo, StringComparison.OrdinalIgnoreCase))
                    {
                        return new ResponseDatoEntidad { ResponseValue = Convert.ToString(lLector.GetValue(lColumna)) };
                    }
                }
            }
            throw new Exception("No existe el atributo: " + pAtributo);
        }
        public ResponseDatoEntidad DatoFamilia(string pFamilia, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public ResponseDatoEntidad DatoCuentaAuxiliar(string pCuentaAuxiliar, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public ResponseDatoEntidad DatoMoneda(string pMoneda, string pAtributo, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public ResponseDatoEntidad DatoEmpresa(string pAtributo, ConnectionClass pConnection, string pOrigen, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public ResponseDatoEntidad DatoEjercicio(DateTime pFecha, int pDelta, string pAtributo, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoTipoCambio> GetTipoCambio(string pMoneda, DateTime? pFecha, bool pFechaExacta, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public double Vencimientos(string pRubro, string pCodigo, string pDocumento, string pContabilidad, DateTime pDesde, DateTime pHasta, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Los largos de las partes familia, grupo y subgrupo del código de familia de los artículos.
        /// </summary>
        public FamiliaGrupoSubGrupo ObtenerLargoFamiliaGrupoSubGrupo(ConnectionClass pConnection, bool pEsLocal)
        {
            using (OdbcDataReader lLector = new OdbcCommand("SELECT familia, grupo, subgrupo FROM largosfamilia", pConnection.OdbcConn).ExecuteReader())
            {
                if (!lLector.Read())
                {
                    throw new Exception("No están definidos los largos de familia, grupo y subgrupo.");
                }
                return new FamiliaGrupoSubGrupo { Familia = lLector.GetInt32(0), Grupo = lLector.GetInt32(1), SubGrupo = lLector.GetInt32(2) };
            }
        }
        /// <summary>
        /// Los artículos del ejemplo: Articulo igual, Familia como patrón LIKE; un campo null no filtra.
        /// </summary>
        public List<DatoArticuloNull> GetArticulosNull(DatoArticuloNull pArticulo, DatoArticuloNullProyeccion pProyeccion, ConnectionClass pConnection, bool pEsLocal)
        {
            OdbcCommand lComando = new OdbcCommand("", pConnection.OdbcConn);
            string lSql = "SELECT articulo, familia FROM articulos WHERE 1 = 1";
            if (pArticulo.Articulo != null)
            {
                lSql += " AND articulo = ?";
                lComando.Parameters.AddWithValue("", pArticulo.Articulo);
            }
            if (pArticulo.Familia != null)
            {
                lSql += " AND familia LIKE ?";
                lComando.Parameters.AddWithValue("", pArticulo.Familia);
            }
            lComando.CommandText = lSql + " ORDER BY articulo";
            List<DatoArticuloNull> lArticulos = new List<DatoArticuloNull>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    lArticulos.Add(new DatoArticuloNull { Articulo = lLector.GetString(0), Familia = lLector.GetValue(1) as string });
                }
            }
            return lArticulos;
        }
        public List<DatoArticulo> GetArticulos(DatoArticulo pArticulo, DatoArticuloProyeccion pProyeccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoArticuloUnidades> GetArticulosUnidades(string pArticulo, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("SELECT unidad, factor FROM unidadesarticulos WHERE articulo = ? ORDER BY unidad", pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", pArticulo ?? "");
            List<DatoArticuloUnidades> lUnidades = new List<DatoArticuloUnidades>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    DatoArticuloUnidades lUnidad = new DatoArticuloUnidades();
                    lUnidad.Articulo = pArticulo;
                    lUnidad.Unidad = lLector.GetString(0);
                    lUnidad.Factor = Convert.ToDouble(lLector.GetValue(1));
                    lUnidades.Add(lUnidad);
                }
            }
            return lUnidades;
        }
        /// <summary>
        /// Los precios vigentes a pArticulo.Fecha (hoy si no viene) por artículo, lista y moneda; Articulo,
        /// Lista y Moneda vacíos no filtran.
        /// </summary>
        public List<DatoArticuloPrecio> GetArticulosPrecio(DatoArticuloPrecio pArticulo, ConnectionClass pConnection, bool p3)
        {
            return ListaDePrecio.GetPreciosPedidos(pArticulo.Articulo, pArticulo.Lista, pArticulo.Moneda, pArticulo.Fecha, pConnection)
                .Select(p => p[0]).ToList();
        }
        /// <summary>
        /// Como GetArticulosPrecio, con el precio anterior al vigente y su fecha (nulos si no hubo).
        /// </summary>
        public List<DatoArticuloPrecioActualAnterior> GetArticulosPrecio_PrecioAnt(DatoArticuloPrecioActualAnterior pArticulo, ConnectionClass pConnection, bool p3)
        {
            List<DatoArticuloPrecioActualAnterior> lPrecios = new List<DatoArticuloPrecioActualAnterior>();
            foreach (List<DatoArticuloPrecio> lFilas in ListaDePrecio.GetPreciosPedidos(pArticulo.Articulo, pArticulo.Lista, pArticulo.Moneda, pArticulo.Fecha, pConnection))
            {
                DatoArticuloPrecioActualAnterior lPrecio = new DatoArticuloPrecioActualAnterior();
                lPrecio.Articulo = lFilas[0].Articulo;
                lPrecio.Lista = lFilas[0].Lista;
                lPrecio.Moneda = lFilas[0].Moneda;
                lPrecio.Fecha = lFilas[0].Fecha;
                lPrecio.Precio = lFilas[0].Precio;
                if (lFilas.Count > 1)
                {
                    lPrecio.FechaAnterior = lFilas[1].Fecha;
                    lPrecio.PrecioAnterior = lFilas[1].Precio;
                }
                lPrecios.Add(lPrecio);
            }
            return lPrecios;
        }
        public List<DatoArticuloAlternativo> GetArticuloAlternativo(string pCodigoBarra, ConnectionClass pConnection)
        {
            OdbcCommand lComando = new OdbcCommand("SELECT articulo, alternativo FROM articulosalternativos WHERE alternativo = ? ORDER BY articulo", pConnection.OdbcConn);
            lComando.Parameters.AddWithValue("", pCodigoBarra);
            List<DatoArticuloAlternativo> lArticulos = new List<DatoArticuloAlternativo>();
            using (OdbcDataReader lLector = lComando.ExecuteReader())
            {
                while (lLector.Read())
                {
                    lArticulos.Add(new DatoArticuloAlternativo { Articulo = lLector.GetString(0), Alternativo = lLector.GetString(1) });
                }
            }
            return lArticulos;
        }
        public List<DatoCodigo> GetCodigos(DatoCodigo pCodigo, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoCodigoNull> GetCodigosNull(string pGrupoEconomico, DatoCodigoNull pCodigo, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoCodigo> GetCodigosFromCuentaAuxiliar(string pCuentaAuxiliar, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoCodigoNull> GetCodigosFromCuentaAuxiliarFiltrado(string pCuentaAuxiliar, DatoCodigoNull pCodigo, DatoCodigoProyeccion pProyeccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoFamilia> GetFamilas(DatoFamilia pFamilia, DatoFamiliaProyeccion pProyeccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoHorario> GetHorarios(DatoHorario pHorario, DatoHorarioProyeccion pProyeccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoEscalDtResponse> GetEscalDtn(DatoEscalDtRequest pDato, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoRubro> GetRubros(DatoRubro pRubro, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<DatoUsuario> GetDatoUsuario(DatoUsuario pUsuario, ConnectionClass pConnection)
        {
            List<DatoUsuario> lUsuarios = new List<DatoUsuario>();
            using (System.Data.Odbc.OdbcCommand lComando = new System.Data.Odbc.OdbcCommand(
                "SELECT usuario FROM usuarios WHERE usuario = ? AND contrasena = ? AND activo", pConnection.OdbcConn))
            {
                lComando.Parameters.AddWithValue("", pUsuario.Usuario);
                lComando.Parameters.AddWithValue("", pUsuario.Password);
                using (System.Data.Odbc.OdbcDataReader lLector = lComando.ExecuteReader())
                {
                    while (lLector.Read())
                    {
                        lUsuarios.Add(new DatoUsuario { Usuario = lLector.GetString(0) });
                    }
                }
            }
            return lUsuarios;
        }
        public List<DatoTipoVariedad> GetTipoVariedad(DatoTipoVariedad pDato, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<EmpresaCategorias> GetContactos_Empresa(string pEmpresas, string pCategorias, string pContacto, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<CategoriaEmpresas> GetContactos_Categoria(string pCategorias, string pEmpresas, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public ContactoCompleto GetContacto(string pEmpresa, string pContacto, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<FormaDePago> GetFormaPago(FormaDePago pFormaPago, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
    }
}
