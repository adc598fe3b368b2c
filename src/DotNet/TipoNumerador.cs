using System;
using PSIGContracts;
using ConnectionUtils;

namespace DotNet
{
    public class TipoNumerador
    {
        public TipoNumerador(string pConnectionString)
        {
        }
        public ResponseNumerador ObtenerNumeradoraUtilizar(string pNumerador, string pLocal, bool p3, int pNumero, ConnectionClass pConnection)
        {
            throw new NotImplementedException();
        }
    }
}
