using System;
using Interfaces;
using PSIGContracts;
using PSIGImplementations;

namespace Ejemplo
{
    /// <summary>
    /// In-process use of PSIGOperaciones: Ejemplo.exe ConnectionStringSistema usuario contraseña.
    /// Prints the balance of rubro 1101, contabilidad F, at the end of February 2024, for code C1
    /// and for view V1 with roles A and B.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] pArgumentos)
        {
            AmbienteDeEjecucion lAmbiente = new AmbienteDeEjecucion();
            lAmbiente.ConnectionStringSistema = pArgumentos[0];
            lAmbiente.Usuario = new Usuario { UsuarioPsig = pArgumentos[1], Password = pArgumentos[2] };
            lAmbiente.Empresa = new Empresa();
            PSIGOperaciones lOperaciones = new PSIGOperaciones(lAmbiente);
            DateTime lFecha = new DateTime(2024, 2, 29);
            Mostrar("SaldoFinal rubro 1101 codigo C1", lOperaciones.SaldoFinal(false, "1101", "C1", false, "F", lFecha));
            Mostrar("SaldoFinal rubro 1101 vista V1 roles A,B", lOperaciones.SaldoFinal(false, "1101", "V1", "A,B", "F", lFecha));
        }

        private static void Mostrar(string pTitulo, ResponseDouble pRespuesta)
        {
            Console.WriteLine(pTitulo + ": " + (pRespuesta.ResponseCode == 0 ? pRespuesta.ResponseValue.ToString() : pRespuesta.ResponseDesc));
        }
    }
}
