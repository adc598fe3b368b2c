using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Utils
{
    public static class Util
    {
        public static string gPath;
        public static bool gTracearOp;
        private static readonly object gBloqueo = new object();

        public static void Tracear(string pMensaje)
        {
            Tracear(pMensaje, false);
        }
        public static void Tracear(Exception pEx)
        {
            Tracear(pEx, false);
        }
        public static void Tracear(string pMensaje, bool pEsLocal)
        {
            if (!gTracearOp || string.IsNullOrEmpty(gPath))
            {
                return;
            }
            lock (gBloqueo)
            {
                File.AppendAllText(gPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + pMensaje + Environment.NewLine);
            }
        }
        public static void Tracear(Exception pEx, bool pEsLocal)
        {
            for (Exception lEx = pEx; lEx != null; lEx = lEx.InnerException)
            {
                Tracear(lEx.GetType().Name + ": " + lEx.Message + Environment.NewLine + lEx.StackTrace, pEsLocal);
            }
        }
        /// <summary>
        /// The names of the fields that a projection object asks for (its true bool properties);
        /// null when it asks for none, so that the caller returns the whole rows.
        /// </summary>
        public static List<string> GetValoresProyeccion(object pProyeccion)
        {
            if (pProyeccion == null)
            {
                return null;
            }
            List<string> lValores = pProyeccion.GetType().GetProperties()
                .Where(p => p.PropertyType == typeof(bool) && (bool)p.GetValue(pProyeccion)).Select(p => p.Name).ToList();
            return lValores.Count > 0 ? lValores : null;
        }
        /// <summary>
        /// A copy of pObjeto with only the fields named in pProyeccion filled.
        /// </summary>
        public static object Proyectar(object pObjeto, List<string> pProyeccion)
        {
            object lProyectado = Activator.CreateInstance(pObjeto.GetType());
            foreach (PropertyInfo lPropiedad in pObjeto.GetType().GetProperties().Where(p => p.CanWrite && pProyeccion.Contains(p.Name)))
            {
                lPropiedad.SetValue(lProyectado, lPropiedad.GetValue(pObjeto));
            }
            return lProyectado;
        }
    }
}
