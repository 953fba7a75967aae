/*
 * Checks the data-provider calls on a logged-in bridge against the server on port 8742. A packet
 * applied under a name is listed and read back, with one record per non-empty line. The params
 * sent with a read are what AS_GetParams later reports. Data, row and execute requests reach the
 * server.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace KNmHemvaBD.Tests
{
    public class ProviderTests
    {
        readonly KNmHemva bridge = Bridge.LoggedIn(8742);
        object ownerData;

        [Fact]
        public void AppliedPacket_IsListedAndReadBack()
        {
            int errorCount, recsOut;
            byte[] packet = Encoding.UTF8.GetBytes("1;Ana\n2;Luis\n");
            // The server answers null, which arrives here as DBNull.Value.
            Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates("Empleados", packet, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Contains("Empleados", ((string)bridge.AS_GetProviderNames()).Split(','));

            object parameters = 5;
            Assert.Equal(packet, bridge.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            // The packet "1;Ana\n2;Luis\n" has two non-empty lines, so two records are counted.
            Assert.Equal(2, recsOut);
            // The ref params come back as an empty string while the server keeps the 5, so
            // AS_GetParams below reports "5".
            Assert.Equal("", parameters);
            Assert.Equal("5", bridge.AS_GetParams("Empleados", ref ownerData));

            parameters = DBNull.Value;
            bridge.AS_GetRecords("Empleados", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            // Sending DBNull.Value as the params leaves nothing to report, so AS_GetParams gives
            // an empty string.
            Assert.Equal("", bridge.AS_GetParams("Empleados", ref ownerData));
        }

        [Fact]
        public void DataRequest_TakesAnArrayOrDBNullButNoScalar()
        {
            Assert.Equal("a,b", bridge.AS_DataRequest("Empleados", new object[] { "a", "b" }));
            Assert.Equal("", bridge.AS_DataRequest("Empleados", DBNull.Value));
            // A scalar is refused with a COMException whose text names InvalidCastException.
            COMException error = Assert.Throws<COMException>(() => bridge.AS_DataRequest("Empleados", 5));
            Assert.Contains("InvalidCastException", error.Message);
        }

        [Fact]
        public void RowRequestAndExecute_ReachTheServer()
        {
            int errorCount;
            bridge.AS_ApplyUpdates("Cargos", Encoding.UTF8.GetBytes("1;Jefe\n"), 0, out errorCount, ref ownerData);
            Assert.Equal("fila", bridge.AS_RowRequest("Cargos", "fila", 1, ref ownerData));
            object parameters = "x";
            bridge.AS_Execute("Cargos", "DELETE", ref parameters, ref ownerData);
        }
    }
}
