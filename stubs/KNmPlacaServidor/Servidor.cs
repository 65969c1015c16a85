// Stand-in for the application server, which is not rebuilt: it hosts ServiceReference.IKNmPlacaWCF
// and computes each answer from what it receives. A provider's rows are strings kept in memory for
// all sessions; the logged-in user and the company belong to the session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmPlacaBD.ServiceReference;

namespace KNmPlacaServidor
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKNmPlacaWCF
    {
        static readonly Dictionary<string, List<string>> Providers = new Dictionary<string, List<string>>();
        static string Usuario;
        static string Clave;

        string usuario;
        string empresa;

        /// <summary>Hosts the contract at net.tcp://localhost:port/IKNmPlacaWCF, accepting user and password.</summary>
        public static ServiceHost Abrir(int port, string user, string password)
        {
            Usuario = user;
            Clave = password;
            var host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKNmPlacaWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmPlacaWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("Escuchando en net.tcp://localhost:" + args[0] + "/IKNmPlacaWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>The provider's rows, after checking that the session has logged in.</summary>
        List<string> Filas(string provider)
        {
            Ingreso();
            List<string> rows;
            if (!Providers.TryGetValue(provider, out rows))
                Providers[provider] = rows = new List<string>();
            return rows;
        }

        void Ingreso()
        {
            if (usuario == null)
                throw new FaultException("Sesión sin ingreso");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (Providers)
                Filas(ProviderName).AddRange(((string)Delta).Split('\n'));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (Providers)
            {
                var rows = Filas(ProviderName).Where(r => r.Contains(CommandText));
                if (Count >= 0)
                    rows = rows.Take(Count);
                var list = rows.ToList();
                RecsOut = list.Count;
                return string.Join("\n", list);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            lock (Providers)
                return Filas(ProviderName).Count(r => r.Contains((string)Data[0]));
        }

        public object AS_GetProviderNames()
        {
            Ingreso();
            lock (Providers)
                return string.Join(",", Providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (Providers)
                return Filas(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (Providers)
                return Filas(ProviderName).FirstOrDefault(r => r.StartsWith((string)Row));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (Providers)
                OwnerData = Filas(ProviderName).RemoveAll(r => r.Contains(CommandText));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN.Length == 2 && Equals(pDataIN[0], Usuario) && Equals(pDataIN[1], Clave))
            {
                usuario = Usuario;
                pDataOUT = new object[] { usuario };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave no válidos";
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Ingreso();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Ingreso();
            Console.WriteLine("Salida " + pStCodProg + " " + usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Ingreso();
            foreach (var item in pDataIN)
                Console.WriteLine(item);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Ingreso();
            empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Ingreso();
            if (empresa == null)
            {
                pDataOUT = new object[0];
                pStError = "Empresa no asignada";
                return 1;
            }
            pDataOUT = new object[] { empresa, pDataIN[0] };
            pStError = "";
            return 0;
        }
    }
}
