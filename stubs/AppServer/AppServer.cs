// Stand-in for the WCF application server that KNmHemva talks to: it serves the contract
// IKNmHemvaWCF over net.tcp with one logged-in session per channel, drops idle sessions, and keeps
// each provider's data packet and last params in memory. It is no real application server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using KNmHemvaBD.ServiceReference;

namespace AppServer
{
    // A host keeps its own idle limit, so hosts in one process can differ.
    public class Host : ServiceHost
    {
        public TimeSpan Idle;

        public Host() : base(typeof(AppServer)) { }
    }

    // Mono sends a FaultException's own text only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmHemvaWCF
    {
        static readonly Dictionary<string, byte[]> packets = new Dictionary<string, byte[]>();
        static readonly Dictionary<string, object[]> providerParams = new Dictionary<string, object[]>();

        bool loggedIn;
        DateTime lastCall = DateTime.Now;

        public static void Main(string[] args)
        {
            Open(args[0], args.Length > 1 ? int.Parse(args[1]) : 600);
            Console.WriteLine("Servidor escuchando en " + args[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public static ServiceHost Open(string address, int idleSeconds)
        {
            Host host = new Host { Idle = TimeSpan.FromSeconds(idleSeconds) };
            host.AddServiceEndpoint(typeof(IKNmHemvaWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        static string Show(object value)
        {
            if (value is object[] items)
                return "{" + string.Join(",", items.Select(Show)) + "}";
            if (value is byte[] bytes)
                return "byte[" + bytes.Length + "]";
            return Convert.ToString(value);
        }

        // Prints the call, drops the session when it has been idle too long, and refuses a session
        // that has not logged in.
        void Begin(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
            if (DateTime.Now - lastCall > ((Host)OperationContext.Current.Host).Idle)
            {
                OperationContext.Current.Channel.Abort();
                throw new FaultException("Sesión inactiva");
            }
            lastCall = DateTime.Now;
            if (!loggedIn && operation != "ProgramLogin")
                throw new FaultException("Sesión sin ingreso: llame primero a ProgramLogin");
        }

        static byte[] Packet(string providerName)
        {
            lock (packets)
            {
                if (!packets.ContainsKey(providerName))
                    throw new FaultException("El proveedor " + providerName + " no tiene datos");
                return packets[providerName];
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Begin("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            string user = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (user == "")
            {
                pStError = "Usuario no informado";
                return 1;
            }
            loggedIn = true;
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Begin("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (packets)
                packets[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetProviderNames()
        {
            Begin("AS_GetProviderNames");
            lock (packets)
                return string.Join(",", packets.Keys.OrderBy(name => name, StringComparer.Ordinal));
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Begin("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            byte[] packet = Packet(ProviderName);
            lock (packets)
                providerParams[ProviderName] = Params;
            RecsOut = Encoding.UTF8.GetString(packet).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
            return packet;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Begin("AS_GetParams", ProviderName, OwnerData);
            Packet(ProviderName);
            lock (packets)
                return providerParams.ContainsKey(ProviderName) ? string.Join(",", providerParams[ProviderName]) : "";
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Begin("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Packet(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Begin("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Begin("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Begin("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Begin("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Begin("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Begin("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Begin("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Begin("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Begin("EjecutarSQL", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            if (pDataIN.Length == 0 || Convert.ToString(pDataIN[0]) == "")
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            return 0;
        }
    }
}
