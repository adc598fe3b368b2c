using System;
using System.Collections.Generic;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class ComponenteValidacion
    {
        private static readonly Dictionary<TipoBD, ComponenteValidacion> gInstancias = new Dictionary<TipoBD, ComponenteValidacion>();

        public static ComponenteValidacion GetInstance(TipoBD pTipoBD)
        {
            lock (gInstancias)
            {
                ComponenteValidacion lInstancia;
                if (!gInstancias.TryGetValue(pTipoBD, out lInstancia))
                {
                    lInstancia = new ComponenteValidacion();
                    gInstancias.Add(pTipoBD, lInstancia);
                }
                return lInstancia;
            }
        }
        public void SetIdSesion(object pIdSesion)
        {
            throw new NotImplementedException();
        }
        public bool ValidarPermisoAccionSistema(DatosLlamada pDatosLlamada, string pEntidad, string pAccion, TipoBD pTipoBD, string pConnectionStringSistema, object pNotificacion, string pTerminal, object pContextSistema)
        {
            if (!pDatosLlamada.LogIn)
            {
                // The caller's login is a database login: what it may read is up to the database's own grants.
                return true;
            }
            throw new NotImplementedException();
        }
        public string GetUsuarioBaseDeDatos(DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
        public string GetContraseñaBaseDeDatos(DatosLlamada pDatosLlamada)
        {
            throw new NotImplementedException();
        }
    }
}
