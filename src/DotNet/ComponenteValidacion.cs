/*
 * Keeps one validator per database type, checks whether a caller may perform an action on a system
 * entity, and reads the database login mapped to an application user. GetInstance creates the
 * instances and shares them across callers under a lock, so any state set on one instance is seen
 * by everyone using that TipoBD. The permission check treats database logins and application users
 * differently. Both login getters run the same users query keyed by the caller's user name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class ComponenteValidacion
    {
        /// <summary>
        /// Also serves as the lock object, so the lookup and the insert happen as one step and two
        /// threads asking for the same TipoBD get the same instance.
        /// </summary>
        private static readonly Dictionary<TipoBD, ComponenteValidacion> gInstancias = new Dictionary<TipoBD, ComponenteValidacion>();
        private readonly TipoBD mTipoBD;
        /// <summary>
        /// Shared by every caller holding this TipoBD's instance, so the last SetIdSesion call
        /// wins.
        /// </summary>
        private object mIdSesion;

        private ComponenteValidacion(TipoBD pTipoBD)
        {
            mTipoBD = pTipoBD;
        }

        public static ComponenteValidacion GetInstance(TipoBD pTipoBD)
        {
            lock (gInstancias)
            {
                ComponenteValidacion lInstancia;
                if (!gInstancias.TryGetValue(pTipoBD, out lInstancia))
                {
                    lInstancia = new ComponenteValidacion(pTipoBD);
                    gInstancias.Add(pTipoBD, lInstancia);
                }
                return lInstancia;
            }
        }
        public void SetIdSesion(object pIdSesion)
        {
            mIdSesion = pIdSesion;
        }
        /// <summary>
        /// The system check uses the pTipoBD argument, not the instance's mTipoBD. Because of the
        /// &amp;&amp; short-circuit, a non-null Rechazo result means the entity-and-action
        /// permission query is never run.
        /// </summary>
        public bool ValidarPermisoAccionSistema(DatosLlamada pDatosLlamada, string pEntidad, string pAccion, TipoBD pTipoBD, string pConnectionStringSistema, object pNotificacion, string pTerminal, object pContextSistema)
        {
            if (!pDatosLlamada.LogIn)
            {
                // The caller's login is a database login: what it may read is up to the database's own grants.
                return true;
            }
            // An application user: valid login (password, active) and the permission for this entity and action,
            // in the system database (for BDSeven, the environment's pConnectionStringSistema).
            return DatosSistema.Rechazo(pDatosLlamada, pTipoBD, pConnectionStringSistema) == null
                && new DatosSistema(pTipoBD).ValidarPermisoAccionSistema(pDatosLlamada, pEntidad, pAccion, pTipoBD, pConnectionStringSistema, pNotificacion, pTerminal, pContextSistema);
        }
        public string GetUsuarioBaseDeDatos(DatosLlamada pDatosLlamada)
        {
            return (string)LoginBaseDeDatos(pDatosLlamada)["usuariobd"];
        }
        public string GetContraseñaBaseDeDatos(DatosLlamada pDatosLlamada)
        {
            return (string)LoginBaseDeDatos(pDatosLlamada)["contrasenabd"];
        }
        /// <summary>
        /// Each getter runs this query on its own, so reading both user and password takes two
        /// round trips. If no row matches, Rows[0] throws instead of returning null.
        /// </summary>
        private DataRow LoginBaseDeDatos(DatosLlamada pDatosLlamada)
        {
            return DatosSistema.Consultar(mTipoBD, "SELECT usuariobd, contrasenabd FROM usuarios WHERE usuario = ?", pDatosLlamada.Usuario).Rows[0];
        }
    }
}
