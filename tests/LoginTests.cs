/*
 * Checks that ProgramLogin passes the server's answer through: 0 with the user echoed in dataOut,
 * or 1 with the error text when the user is empty.
 */
using Xunit;

namespace KNmHemvaBD.Tests
{
    public class LoginTests
    {
        [Fact]
        public void ProgramLogin_ReturnsTheServersAnswer()
        {
            KNmHemva bridge = Bridge.Connect(8741);
            object dataOut;
            string error;

            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);

            Assert.Equal(1, bridge.ProgramLogin(new object[] { "", "clave" }, out dataOut, out error));
            Assert.Equal("Usuario no informado", error);
        }
    }
}
