/*
 * Connects a KNmHemva to the address given as the first argument and logs in as the user given as
 * the second, with a fixed password. Only if the login does not return 1 does it go on, on the
 * same bridge, to apply an update, list the providers, read the records and their params, fetch
 * the server date and run one SQL statement, printing each answer. The bridge is disposed on both
 * the failure path and the normal end.
 */
using System;
using System.Text;
using KNmHemvaBD;

namespace Example
{
    /// <summary>
    /// Does what the Delphi client does: Example.exe ADDRESS USER.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            KNmHemva bridge = new KNmHemva();
            bridge.Set_Appserver("NetTcpBinding_IKNmHemvaWCF", args[0]);

            object dataOut;
            string error;
            // A result of 1 is treated as a failed login, with the reason in error, and the bridge
            // is released before the early return.
            if (bridge.ProgramLogin(new object[] { args[1], "clave" }, out dataOut, out error) == 1)
            {
                Console.WriteLine("Ingreso fallido: " + error);
                bridge.Dispose();
                return;
            }

            int errorCount, recsOut;
            object ownerData = null;
            bridge.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;Ana\n2;Luis\n"), 0, out errorCount, ref ownerData);
            Console.WriteLine("Proveedores: " + bridge.AS_GetProviderNames());

            // Params is passed by ref, so the call may replace the 5; the tests see it come back
            // as an empty string.
            object parameters = 5;
            byte[] packet = (byte[])bridge.AS_GetRecords("Empleados", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            // The packet is decoded as UTF-8, the same encoding used to build the applied update,
            // so the text printed here matches what was sent.
            Console.WriteLine("Registros (" + recsOut + "):\n" + Encoding.UTF8.GetString(packet));
            Console.WriteLine("Parámetros: " + bridge.AS_GetParams("Empleados", ref ownerData));
            Console.WriteLine("Fecha del servidor: " + bridge.BuscarFechaServidor());

            int result = bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + result + " " + string.Join(",", (object[])dataOut));
            bridge.Dispose();
        }
    }
}
