using System;
using ClasesContract;

namespace Utils
{
    public static class UtilStr
    {
        public static string GetMessagesFromExceptions(Exception pEx)
        {
            string lMensajes = pEx.Message;
            for (Exception lEx = pEx.InnerException; lEx != null; lEx = lEx.InnerException)
            {
                lMensajes += " " + lEx.Message;
            }
            return lMensajes;
        }
        public static CollectionDepositos CrearListaDepositos(string pDepositos)
        {
            throw new NotImplementedException();
        }
    }
}
