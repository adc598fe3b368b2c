using System;
using System.Collections.Generic;
using PSIGContracts;
using ConnectionUtils;
using DALDataObject;

namespace DotNet
{
    public class DatosSistema
    {
        public DatosSistema(TipoBD pTipoBD)
        {
        }
        public List<string> GetEmpresas(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string p3, object p4)
        {
            throw new NotImplementedException();
        }
        public string EmpresaSistema(bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public void SetEmpresaSistema(string pEmpresa, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public void BorrarBuffer(string pOrigen, bool pEsLocal)
        {
            throw new NotImplementedException();
        }
        public Retorno ValidarUsuario(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string p3, object p4, string pDescripcion)
        {
            throw new NotImplementedException();
        }
        public bool ValidarPermisoAccionSistema(DatosLlamada pDatosLlamada, string pControlador, string pAccion, TipoBD pTipoBD, string p5, object p6, string p7, object p8)
        {
            throw new NotImplementedException();
        }
        public bool LogOut(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string pDescripcion)
        {
            throw new NotImplementedException();
        }
        public bool UsuarioEmpresaValida(DatosLlamada pDatosLlamada, TipoBD pTipoBD, string p3, object p4, string p5)
        {
            throw new NotImplementedException();
        }
    }
}
