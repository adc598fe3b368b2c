using System;
using System.Collections.Generic;
using ClasesContract;
using ConnectionUtils;

namespace DotNet
{
    public class Acciones
    {
        public Acciones(string pConnectionString)
        {
        }
        public List<Variable> GetAccionesAutomaticas(string pNumeroTransaccion, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public string SetAccionesAutomaticas(string pNombreAccion, List<Variable> pVariables, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
        public List<Media> GetIMGTransaccion(Transaccion pTransaccion, ConnectionClass pConnection, string pOrigen)
        {
            throw new NotImplementedException();
        }
        public List<Media> GetArchivosTransaccion(string pNumeroTransaccion, ConnectionClass pConnection, string pOrigen)
        {
            throw new NotImplementedException();
        }
        public List<Media> GetIMGAsiento(Asiento pAsiento, ConnectionClass pConnection, string pOrigen)
        {
            throw new NotImplementedException();
        }
    }
}
