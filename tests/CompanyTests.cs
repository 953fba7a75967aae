/*
 * Checks, against the server on port 8743 with a logged-in bridge, that the company calls pass the
 * server's answers through. Generic and BuscarPathProgramaArreglo echo their arrays, GenerarRMT
 * returns the array length, and the server date falls near now. EjecutarSQL answers 0 with the
 * data, or 1 with an error text.
 */
using System;
using Xunit;

namespace KNmHemvaBD.Tests
{
    public class CompanyTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test logs in on its own bridge, while
        /// Bridge reuses one server per address.
        /// </summary>
        readonly KNmHemva bridge = Bridge.LoggedIn(8743);
        object dataOut;

        [Fact]
        public void CompanyCalls_ReachTheServer()
        {
            Assert.Equal(2, bridge.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "a", "b" }, (object[])dataOut);
            // A DBNull.Value argument gives a count of 1 and echoes back as {""}, so it reaches
            // the server as a one-element array holding an empty string.
            Assert.Equal(1, bridge.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);

            // The one-minute window covers the time between the server reading its clock and the
            // test reading its own.
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            bridge.ActualizarSalidas("NM001");
            bridge.BuscarPathProgramaArreglo(new object[] { "NM001" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NM001" }, (object[])dataOut);
            Assert.Equal(3, bridge.GenerarRMT(new object[] { 1, 2, 3 }));
            bridge.AsignaEmpresa(new object[] { "01" });
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheDataOrTheErrorText()
        {
            string error;
            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }
    }
}
