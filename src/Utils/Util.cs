using System;
using System.Collections.Generic;
using System.IO;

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
        public static List<string> GetValoresProyeccion(object pProyeccion)
        {
            throw new NotImplementedException();
        }
        public static object Proyectar(object pObjeto, List<string> pProyeccion)
        {
            throw new NotImplementedException();
        }
    }
}
