/*
 * Reads and writes the automatic actions of a transaction and reads files attached to transactions
 * and journal entries, all through an open ConnectionClass the caller supplies. Actions and their
 * variables are stored in two tables joined by the action number. File readers share Archivos,
 * which binds its values positionally and turns each row into a name and a byte array. The
 * constructor keeps nothing, so every method depends only on the connection passed to it.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    /// <summary>
    /// Automatic actions of a transaction (accionesauto, their variables in accionesautovariables)
    /// and the files attached to a transaction (archivostransacciones; imagen marks the images) or to
    /// a journal entry (imagenesasientos).
    /// </summary>
    public class Acciones
    {
        /// <summary>
        /// Neither the connection string nor any other state is kept.
        /// </summary>
        public Acciones(string pConnectionString)
        {
        }
        /// <summary>The variables of every action of transaction pNumeroTransaccion, action by action.</summary>
        public List<Variable> GetAccionesAutomaticas(string pNumeroTransaccion, ConnectionClass pConnection)
        {
            // The inner join drops actions that have no variables. Ordering by action and then
            // variable keeps each action's variables next to one another, in name order.
            OdbcCommand lCommand = new OdbcCommand("SELECT a.nombre, v.variable, v.valor FROM accionesauto a JOIN accionesautovariables v ON v.accion = a.accion"
                + " WHERE a.transaccion = ? ORDER BY a.accion, v.variable", pConnection.OdbcConn);
            // The number is converted to int before binding; a non-numeric string throws before
            // any query runs. ODBC parameters are positional, so an empty name is enough.
            lCommand.Parameters.AddWithValue("", Convert.ToInt32(pNumeroTransaccion));
            List<Variable> lVariables = new List<Variable>();
            using (OdbcDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    // The value column goes through Convert.ToString, so a database null becomes
                    // an empty string. The name columns are read with GetString and must not be
                    // null.
                    lVariables.Add(new Variable { Accion = lReader.GetString(0), Nombre = lReader.GetString(1), Valor = Convert.ToString(lReader[2]) });
                }
            }
            return lVariables;
        }
        /// <summary>
        /// Writes action pNombreAccion, numbered after the last one, for the transaction that its
        /// variable Transaccion names, with all of pVariables; returns what it wrote.
        /// </summary>
        public string SetAccionesAutomaticas(string pNombreAccion, List<Variable> pVariables, ConnectionClass pConnection)
        {
            // Only the first variable named exactly Transaccion counts, matched case-sensitively.
            // It is also written below as an ordinary variable.
            Variable lTransaccion = pVariables.Find(v => v.Nombre == "Transaccion");
            if (lTransaccion == null)
            {
                throw new Exception("Falta la variable Transaccion");
            }
            // The new number is one more than the highest existing one, or 1 when the table is
            // empty. RETURNING hands that number back to ExecuteScalar so the variables can be
            // linked to it.
            OdbcCommand lCommand = new OdbcCommand("INSERT INTO accionesauto (accion, nombre, transaccion)"
                + " SELECT COALESCE(MAX(accion), 0) + 1, ?, ? FROM accionesauto RETURNING accion", pConnection.OdbcConn);
            lCommand.Parameters.AddWithValue("", pNombreAccion);
            lCommand.Parameters.AddWithValue("", Convert.ToInt32(lTransaccion.Valor));
            int lAccion = Convert.ToInt32(lCommand.ExecuteScalar());
            // One insert runs per variable in list order. A duplicate name produces two rows for
            // the same action.
            foreach (Variable lVariable in pVariables)
            {
                lCommand = new OdbcCommand("INSERT INTO accionesautovariables (accion, variable, valor) VALUES (?, ?, ?)", pConnection.OdbcConn);
                lCommand.Parameters.AddWithValue("", lAccion);
                lCommand.Parameters.AddWithValue("", lVariable.Nombre);
                lCommand.Parameters.AddWithValue("", lVariable.Valor);
                lCommand.ExecuteNonQuery();
            }
            // Example: with highest action 7, name Cobro and variables Transaccion=42 and
            // Cuenta=1101, this returns Acción 8 Cobro de la transacción 42: Transaccion=42,
            // Cuenta=1101.
            return "Acción " + lAccion + " " + pNombreAccion + " de la transacción " + lTransaccion.Valor + ": "
                + string.Join(", ", pVariables.Select(v => v.Nombre + "=" + v.Valor));
        }
        /// <summary>The images of the transaction of that date, type and number.</summary>
        public List<Media> GetIMGTransaccion(Transaccion pTransaccion, ConnectionClass pConnection, string pOrigen)
        {
            // Only rows flagged imagen are returned. The date is matched on Fecha.Date, so any
            // time of day is dropped, and Numero must parse as an int.
            return Archivos("SELECT a.nombre, a.contenido FROM archivostransacciones a JOIN transacciones t ON t.transaccion = a.transaccion"
                + " WHERE a.imagen AND t.fecha = ? AND t.tipodoc = ? AND t.numero = ? ORDER BY a.nombre", pConnection,
                pTransaccion.Fecha.Date, pTransaccion.TipoDoc, Convert.ToInt32(pTransaccion.Numero));
        }
        /// <summary>The files (not the images) attached to transaction pNumeroTransaccion.</summary>
        public List<Media> GetArchivosTransaccion(string pNumeroTransaccion, ConnectionClass pConnection, string pOrigen)
        {
            // Returns the complement of GetIMGTransaccion: attached files that are not flagged
            // imagen, looked up by transaction number.
            return Archivos("SELECT nombre, contenido FROM archivostransacciones WHERE NOT imagen AND transaccion = ? ORDER BY nombre", pConnection,
                Convert.ToInt32(pNumeroTransaccion));
        }
        /// <summary>The images of journal entry pAsiento.Numero.</summary>
        public List<Media> GetIMGAsiento(Asiento pAsiento, ConnectionClass pConnection, string pOrigen)
        {
            return Archivos("SELECT nombre, contenido FROM imagenesasientos WHERE asiento = ? ORDER BY nombre", pConnection, pAsiento.Numero);
        }

        /// <summary>
        /// Binds pValores in order, one per question mark in pSql, so the order of the values must
        /// match the order of the marks.
        /// </summary>
        private List<Media> Archivos(string pSql, ConnectionClass pConnection, params object[] pValores)
        {
            OdbcCommand lCommand = new OdbcCommand(pSql, pConnection.OdbcConn);
            foreach (object lValor in pValores)
            {
                lCommand.Parameters.AddWithValue("", lValor);
            }
            List<Media> lArchivos = new List<Media>();
            using (OdbcDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    // The content column is cast straight to byte[], so every row must carry
                    // binary content.
                    lArchivos.Add(new Media { Nombre = lReader.GetString(0), Contenido = (byte[])lReader[1] });
                }
            }
            return lArchivos;
        }
    }
}
