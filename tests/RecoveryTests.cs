using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

namespace KNmHemvaBD.Tests
{
    /// <summary>
    /// The stand-in drops a session idle for more than a second, as the real server does after its
    /// inactivity limit.
    /// </summary>
    public class RecoveryTests
    {
        const int Port = 8745;
        object ownerData, dataOut;
        string error;

        static void PastIdle()
        {
            Thread.Sleep(1500);
        }

        [Fact]
        public void DroppedSession_IsRebuiltAndTheReadResent()
        {
            KNmHemva bridge = Bridge.LoggedIn(Port, 1);
            int errorCount, recsOut;
            byte[] packet = Encoding.UTF8.GetBytes("1;Ana\n");
            bridge.AS_ApplyUpdates("Nomina", packet, 0, out errorCount, ref ownerData);

            PastIdle();
            object parameters = "p";
            Assert.Equal(packet, bridge.AS_GetRecords("Nomina", -1, out recsOut, 0, "", ref parameters, ref ownerData));
        }

        [Fact]
        public void DroppedSession_WithoutResend_ReportsInactivity()
        {
            KNmHemva bridge = Bridge.LoggedIn(Port, 1);
            PastIdle();
            COMException dropped = Assert.Throws<COMException>(() => bridge.AS_GetProviderNames());
            Assert.Contains("El tiempo de inactividad ha sido superado", dropped.Message);

            // Under Mono a dropped session times out, as a slow reply does: an update or statement
            // that may have been applied is not sent again, and the session is rebuilt.
            bridge = Bridge.LoggedIn(Port, 1);
            PastIdle();
            int errorCount;
            dropped = Assert.Throws<COMException>(() => bridge.AS_ApplyUpdates("Recibos", Encoding.UTF8.GetBytes("1;Ana\n"), 0, out errorCount, ref ownerData));
            Assert.Contains("El tiempo de inactividad ha sido superado", dropped.Message);
            Assert.Contains("no tiene datos", Assert.Throws<COMException>(() => bridge.AS_GetParams("Recibos", ref ownerData)).Message);
            PastIdle();
            dropped = Assert.Throws<COMException>(() => bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Contains("El tiempo de inactividad ha sido superado", dropped.Message);

            // A login on the dropped channel answers 0 with the error text instead of throwing.
            bridge = Bridge.LoggedIn(Port, 1);
            PastIdle();
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.False(string.IsNullOrEmpty(error));
        }
    }
}
