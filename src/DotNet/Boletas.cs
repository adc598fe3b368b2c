/*
 * Searches boletas with optional filters and returns them grouped by customer. GetHoras begins
 * from a query that always keeps only boletas with at least the minimum minutes. Filtrar then adds
 * one condition and its parameter for each filter value that is given. The rows come back sorted
 * by customer, which lets one pass cut them into customer groups.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text;
using PSIGContracts;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    public class Boletas
    {
        /// <summary>
        /// Neither the connection string nor any other state is kept.
        /// </summary>
        public Boletas(string pConnectionString)
        {
        }
        /// <summary>
        /// The boletas that pass every filter, grouped by customer. A null range or bound, an empty
        /// invoicing mode or contract and pSoloPendientes false leave that filter out.
        /// </summary>
        public List<BoletasCliente> GetHoras(RangoString pClientes, RangoString pTecnicos, RangoDateTime pFechas, RangoDouble pBoletas, bool pSoloPendientes, string pFacturacion, string pContrato, int pMinutosMinimos, ConnectionClass pConnection, DatosLlamada pDatosLlamada)
        {
            // The command text is set only after all conditions are appended. Parameters are added
            // in step with each question mark, keeping positional binding aligned.
            OdbcCommand lCommand = new OdbcCommand("", pConnection.OdbcConn);
            StringBuilder lSql = new StringBuilder("SELECT numero, cliente, tecnico, fecha, minutos, pendiente::int, facturacion, contrato FROM boletas WHERE minutos >= ?");
            // The minimum minutes filter is always applied; a value of 0 keeps every boleta with
            // zero or more minutes.
            lCommand.Parameters.AddWithValue("", pMinutosMinimos);
            // The ?. operators let a null range skip both of its bounds, because Filtrar ignores a
            // null value.
            Filtrar(lSql, lCommand, "cliente >= ?", pClientes?.Desde);
            Filtrar(lSql, lCommand, "cliente <= ?", pClientes?.Hasta);
            Filtrar(lSql, lCommand, "tecnico >= ?", pTecnicos?.Desde);
            Filtrar(lSql, lCommand, "tecnico <= ?", pTecnicos?.Hasta);
            Filtrar(lSql, lCommand, "fecha >= ?", pFechas?.Desde);
            Filtrar(lSql, lCommand, "fecha <= ?", pFechas?.Hasta);
            // The boleta numbers are compared against double bounds taken from RangoDouble.
            Filtrar(lSql, lCommand, "numero >= ?", pBoletas?.Desde);
            Filtrar(lSql, lCommand, "numero <= ?", pBoletas?.Hasta);
            Filtrar(lSql, lCommand, "facturacion = ?", pFacturacion);
            Filtrar(lSql, lCommand, "contrato = ?", pContrato);
            if (pSoloPendientes)
            {
                // pendiente is a boolean column used directly as a condition. The select casts it
                // with ::int so the reader sees 1 or 0.
                lSql.Append(" AND pendiente");
            }
            // Sorting by customer first puts each customer's rows next to one another, which the
            // grouping below relies on. Within a customer the boletas come in date and number
            // order.
            lCommand.CommandText = lSql.Append(" ORDER BY cliente, fecha, numero").ToString();
            List<BoletasCliente> lClientes = new List<BoletasCliente>();
            using (OdbcDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    string lCliente = lReader.GetString(1);
                    // A new group starts whenever the customer differs from the last group's.
                    // Example: rows for A, A, B give two groups holding 2 and 1 boletas. No rows
                    // give an empty list.
                    if (lClientes.Count == 0 || lClientes[lClientes.Count - 1].Cliente != lCliente)
                    {
                        lClientes.Add(new BoletasCliente { Cliente = lCliente, Boletas = new List<Boleta>() });
                    }
                    // The numeric columns go through Convert.ToInt32, while the text and date
                    // columns use typed getters that require non-null values.
                    lClientes[lClientes.Count - 1].Boletas.Add(new Boleta
                    {
                        Numero = Convert.ToInt32(lReader[0]),
                        Tecnico = lReader.GetString(2),
                        Fecha = lReader.GetDateTime(3),
                        Minutos = Convert.ToInt32(lReader[4]),
                        Pendiente = Convert.ToInt32(lReader[5]) == 1,
                        Facturacion = lReader.GetString(6),
                        Contrato = lReader.GetString(7)
                    });
                }
            }
            return lClientes;
        }
        private static void Filtrar(StringBuilder pSql, OdbcCommand pCommand, string pCondicion, object pValor)
        {
            // Skips null and the empty string. A boxed date or number never equals the empty
            // string, so those values are skipped only when null.
            if (pValor != null && !"".Equals(pValor))
            {
                // Appending the condition and adding its parameter together keeps each question
                // mark paired with its value.
                pSql.Append(" AND " + pCondicion);
                pCommand.Parameters.AddWithValue("", pValor);
            }
        }
    }
}
