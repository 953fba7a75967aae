/*
 * Checks that server faults reach the caller as a COMException carrying the fault's own text, both
 * for a provider with no packet and for a session that never logged in, and that a call after
 * Dispose also throws a COMException.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace KNmHemvaBD.Tests
{
    public class ErrorTests
    {
        const int Port = 8744;
        object ownerData;

        [Fact]
        public void ServerFault_ReachesTheCallerWithItsText()
        {
            KNmHemva bridge = Bridge.LoggedIn(Port);
            COMException noPacket = Assert.Throws<COMException>(() => bridge.AS_GetParams("SinDatos", ref ownerData));
            Assert.Equal("El proveedor SinDatos no tiene datos", noPacket.Message);

            // Connect skips the login, so the first call on this fresh bridge is refused.
            COMException noLogin = Assert.Throws<COMException>(() => Bridge.Connect(Port).GenerarRMT(new object[] { 1 }));
            Assert.Equal("Sesión sin ingreso: llame primero a ProgramLogin", noLogin.Message);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KNmHemva bridge = Bridge.LoggedIn(Port);
            bridge.Dispose();
            Assert.Throws<COMException>(() => bridge.AS_GetProviderNames());
        }
    }
}
