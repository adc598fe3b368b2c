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
        /// <summary>
        /// Los depósitos de un texto separados por comas ("D1, D2"); un texto vacío da la lista vacía.
        /// </summary>
        public static CollectionDepositos CrearListaDepositos(string pDepositos)
        {
            CollectionDepositos lDepositos = new CollectionDepositos();
            foreach (string lDeposito in (pDepositos ?? "").Split(','))
            {
                if (lDeposito.Trim() != "")
                {
                    lDepositos.Add(lDeposito.Trim());
                }
            }
            return lDepositos;
        }
    }
}
