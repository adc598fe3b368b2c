/*
 * Reads an entity's table one page at a time, using keyset paging. GetPagingEntity maps the entity
 * to its table and reads that table's primary key columns from information_schema.
 * PaginacionEntidad uses those columns both in ORDER BY and in a row-value comparison with the
 * last key seen, so each call returns the rows strictly after the previous page. Projected and
 * filtered field names are checked against lists from DatosEntidades before they are put into SQL.
 * Connections come from Conectar and go back through Cerrar, which disposes only a connection that
 * Conectar opened itself.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    /// <summary>
    /// Pages through the table of an entity in the order of its primary key. Names of tables and
    /// columns come only from the entity's description and the database's catalog; every value goes
    /// as a parameter. Without a company connection it opens pConnectionString.
    /// </summary>
    public class Paginacion
    {
        public PagingEntity GetPagingEntity(EntidadPaginar pEntidad, ConnectionClass pConnection, string pConnectionString, string pOrigen, bool pEsLocal)
        {
            PagingEntity lEntidad = new PagingEntity();
            lEntidad.Entidad = pEntidad;
            // An unknown entity throws here, before any connection is opened.
            switch (pEntidad)
            {
                case EntidadPaginar.Rubro:
                    lEntidad.Tabla = "rubros";
                    break;
                case EntidadPaginar.ClieContrato:
                    lEntidad.Tabla = "clientescontratos";
                    break;
                default:
                    throw new Exception("Entidad desconocida: " + pEntidad);
            }
            // A non-null pConnection is reused and left open by the finally block; a null one
            // makes Conectar open pConnectionString, and Cerrar disposes it.
            ConnectionClass lConexion = Conectar(pConnection, pConnectionString);
            try
            {
                // Key columns come back in ordinal_position order, so a composite key (a, b)
                // yields [a, b]. The query is limited to current_schema(), so a table with the
                // same name in another schema is not read.
                OdbcCommand lComando = new OdbcCommand("SELECT k.column_name FROM information_schema.table_constraints t"
                    + " JOIN information_schema.key_column_usage k ON k.constraint_schema = t.constraint_schema AND k.constraint_name = t.constraint_name"
                    + " WHERE t.constraint_type = 'PRIMARY KEY' AND t.table_schema = current_schema() AND t.table_name = ? ORDER BY k.ordinal_position", lConexion.OdbcConn);
                // OdbcCommand binds parameters to the ? marks by position; the empty name is
                // ignored.
                lComando.Parameters.AddWithValue("", lEntidad.Tabla);
                lEntidad.CamposOrden = new List<string>();
                using (OdbcDataReader lLector = lComando.ExecuteReader())
                {
                    while (lLector.Read())
                    {
                        lEntidad.CamposOrden.Add(lLector.GetString(0));
                    }
                }
                return lEntidad;
            }
            finally
            {
                Cerrar(lConexion, pConnection);
            }
        }
        /// <summary>
        /// The first pCantidad rows, in key order, after the row whose key fields are
        /// pParamPagingFields (none: from the first row), that match every filter (field = value),
        /// each row with the fields of pProyeccion (none: every field).
        /// </summary>
        public PagingResult PaginacionEntidad(PagingEntity pPagingEntity, List<DbField> pParamPagingFields, int pCantidad, List<string> pProyeccion, List<DbField> pFiltros, ConnectionClass pConnection, DatosLlamada pDatosLlamada, string pConnectionString)
        {
            ConnectionClass lConexion = Conectar(pConnection, pConnectionString);
            try
            {
                // Passing lConexion means GetPagingEntity's Cerrar gets the same reference twice
                // and leaves this connection open.
                PagingEntity lEntidad = GetPagingEntity(pPagingEntity.Entidad, lConexion, "", pDatosLlamada.Origen, pDatosLlamada.EsLocal);
                DatosEntidades lDatosEntidades = new DatosEntidades(lConexion.TipoBaseDatos);
                // lCampos is both the allowed list for a projection and the default projection.
                List<string> lCampos = lDatosEntidades.GetDatosObtener(lEntidad.Entidad, lConexion, pDatosLlamada.Origen, pDatosLlamada.EsLocal);
                List<string> lFiltrables = lDatosEntidades.GetFiltrosEntidad(lEntidad.Entidad);
                if (pProyeccion != null && pProyeccion.Count > 0)
                {
                    // Requested fields keep their order; any name not in lCampos makes Campo
                    // throw.
                    lCampos = pProyeccion.Select(c => Campo(c, lCampos)).ToList();
                }
                string lOrden = string.Join(", ", lEntidad.CamposOrden);
                OdbcCommand lComando = new OdbcCommand("", lConexion.OdbcConn);
                // WHERE 1 = 1 lets each filter and the key condition be appended with a uniform "
                // AND ".
                string lSql = "SELECT " + string.Join(", ", lCampos) + " FROM " + lEntidad.Tabla + " WHERE 1 = 1";
                // Parameters are added in the same order as the ? marks: first filters, then key
                // values, then LIMIT. Reordering these blocks would bind values to the wrong
                // marks.
                foreach (DbField lFiltro in pFiltros ?? new List<DbField>())
                {
                    lSql += " AND " + Campo(lFiltro.Nombre, lFiltrables) + " = ?";
                    lComando.Parameters.AddWithValue("", lFiltro.Valor);
                }
                if (pParamPagingFields != null && pParamPagingFields.Count > 0)
                {
                    // Row comparison is lexicographic. With key (serie, numero) and last row (2,
                    // 15), rows (2, 16) and (3, 1) pass, while (2, 15) and (1, 99) do not.
                    lSql += " AND (" + lOrden + ") > (" + string.Join(", ", lEntidad.CamposOrden.Select(c => "?")) + ")";
                    foreach (string lCampo in lEntidad.CamposOrden)
                    {
                        // Names must match the key column exactly. Extra entries in
                        // pParamPagingFields are ignored, and a missing key column throws.
                        DbField lValor = pParamPagingFields.FirstOrDefault(f => f.Nombre == lCampo);
                        if (lValor == null)
                        {
                            throw new Exception("Falta el campo de orden: " + lCampo);
                        }
                        lComando.Parameters.AddWithValue("", lValor.Valor);
                    }
                }
                lComando.CommandText = lSql + " ORDER BY " + lOrden + " LIMIT ?";
                lComando.Parameters.AddWithValue("", pCantidad);
                PagingResult lResultado = new PagingResult();
                lResultado.Valores = new List<object>();
                using (OdbcDataReader lLector = lComando.ExecuteReader())
                {
                    while (lLector.Read())
                    {
                        List<DbField> lFila = new List<DbField>();
                        for (int i = 0; i < lLector.FieldCount; i++)
                        {
                            // Values become invariant-culture strings, so 3.5 is "3.5" whatever
                            // the locale; a database NULL stays null. Names are the ones the
                            // reader reports.
                            lFila.Add(new DbField { Nombre = lLector.GetName(i), Valor = lLector.IsDBNull(i) ? null : Convert.ToString(lLector.GetValue(i), CultureInfo.InvariantCulture) });
                        }
                        lResultado.Valores.Add(lFila);
                    }
                }
                return lResultado;
            }
            finally
            {
                Cerrar(lConexion, pConnection);
            }
        }
        /// <summary>
        /// Whitelist check with List.Contains, which is case-sensitive, so only names already
        /// listed ever reach the SQL text.
        /// </summary>
        private static string Campo(string pNombre, List<string> pCampos)
        {
            if (!pCampos.Contains(pNombre))
            {
                throw new Exception("Campo no permitido: " + pNombre);
            }
            return pNombre;
        }
        /// <summary>
        /// Hands back the caller's connection unchanged, or opens a new one that the caller must
        /// release through Cerrar.
        /// </summary>
        private static ConnectionClass Conectar(ConnectionClass pConnection, string pConnectionString)
        {
            if (pConnection != null)
            {
                return pConnection;
            }
            ConnectionClass lConexion = new ConnectionClass();
            lConexion.OdbcConn = new OdbcConnection(pConnectionString);
            lConexion.OdbcConn.Open();
            return lConexion;
        }
        private static void Cerrar(ConnectionClass pConexion, ConnectionClass pConnection)
        {
            // Reference comparison: only a connection Conectar created differs from pConnection
            // and gets disposed.
            if (pConexion != pConnection)
            {
                pConexion.OdbcConn.Dispose();
            }
        }
    }
}
