using System.Collections.Generic;
using System.ServiceModel;
using KNmHemvaBD;
using Xunit;

// Mono's reading of the WCF client config is not safe on several threads at once, and the COM client
// calls from one thread, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmHemvaBD.Tests
{
    /// <summary>
    /// Opens the stand-in server once a port on 127.0.0.1 and connects a KNmHemva to it through the
    /// endpoint of the example's App.config, as the client does.
    /// </summary>
    static class Bridge
    {
        static readonly Dictionary<string, ServiceHost> hosts = new Dictionary<string, ServiceHost>();

        public static KNmHemva Connect(int port, int idleSeconds = 600)
        {
            string address = "net.tcp://127.0.0.1:" + port + "/KNmHemvaWCF";
            if (!hosts.ContainsKey(address))
                hosts[address] = AppServer.AppServer.Open(address, idleSeconds);
            KNmHemva bridge = new KNmHemva();
            bridge.Set_Appserver("NetTcpBinding_IKNmHemvaWCF", address);
            return bridge;
        }

        public static KNmHemva LoggedIn(int port, int idleSeconds = 600)
        {
            KNmHemva bridge = Connect(port, idleSeconds);
            object dataOut;
            string error;
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            return bridge;
        }
    }
}
