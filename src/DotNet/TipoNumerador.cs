using System;
using System.Collections.Generic;
using System.Data.Odbc;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class TipoNumerador
    {
        public TipoNumerador(string pConnectionString)
        {
        }
        /// <summary>
        /// pActualizar false reads the numerator with all its locals. pActualizar true with pNumero -1
        /// takes the next number of pLocal; with another pNumero it sets pLocal's number to pNumero.
        /// Each update is one statement, so two calls at once never take the same number; it is wrapped
        /// in a SELECT because the ODBC driver opens no cursor for an UPDATE that changes no row.
        /// </summary>
        public ResponseNumerador ObtenerNumeradoraUtilizar(string pNumerador, string pLocal, bool pActualizar, int pNumero, ConnectionClass pConnection)
        {
            OdbcCommand lCommand = new OdbcCommand("SELECT local, numero FROM numeradores WHERE numerador = ? ORDER BY local", pConnection.OdbcConn);
            if (pActualizar)
            {
                lCommand.CommandText = "WITH t AS (UPDATE numeradores SET numero = " + (pNumero == -1 ? "numero + 1" : "?")
                    + " WHERE numerador = ? AND local = ? RETURNING local, numero) SELECT local, numero FROM t";
                if (pNumero != -1)
                {
                    lCommand.Parameters.AddWithValue("", pNumero);
                }
            }
            lCommand.Parameters.AddWithValue("", pNumerador);
            if (pActualizar)
            {
                lCommand.Parameters.AddWithValue("", pLocal);
            }
            ResponseNumerador lRespuesta = new ResponseNumerador();
            lRespuesta.Locales = new List<LocalNumero>();
            using (OdbcDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read())
                {
                    lRespuesta.Locales.Add(new LocalNumero { Local = lReader.GetString(0), Numero = lReader.GetInt32(1) });
                }
            }
            if (lRespuesta.Locales.Count == 0)
            {
                throw new Exception("No existe el numerador " + pNumerador + (pActualizar ? " para el local " + pLocal : ""));
            }
            return lRespuesta;
        }
    }
}
