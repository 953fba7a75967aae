/*
 * Exposes a WCF session-based service to COM clients as a class created by ProgId, forwarding each
 * call to the service channel held in com. COM arguments arrive as object and are cast to object[]
 * where the contract requires it. Service errors reach the caller as COMException. Set_Appserver
 * must run first to build the channel, and ProgramLogin saves its input so that InicializaServer
 * can rebuild the channel, log in again with the same data, and retry some calls once after a
 * CommunicationException.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmHemvaBD
{
    /// <summary>
    /// COM interface for the non-Midas operations; the fixed Guid is the identity COM clients bind
    /// to, so changing it breaks existing clients.
    /// </summary>
    [Guid("3E29CACA-4B93-4C2D-B6A0-FE5FF249626A")]
    [ComVisible(true)]
    public interface IAppServerComBridge
    {
        void Set_Appserver(string endpointName, string address);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// AutoDual exposes every public member, including the AS_ methods that implement
    /// Midas.IAppServer, to both early- and late-bound COM callers.
    /// </summary>
    [Guid("FBB75529-15CB-4DAA-A42A-42A63590AF2D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmHemvaBD.KNmHemva")]
    public class KNmHemva : IAppServerComBridge, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. A call made before that throws NullReferenceException
        /// inside the try, which the general catch turns into a COMException.
        /// </summary>
        private ServiceReference.IKNmHemvaWCF com;
        /// <summary>
        /// Last input given to ProgramLogin, replayed by InicializaServer. It stays null if
        /// ProgramLogin was never called.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Receive the output and error text of the automatic re-login in InicializaServer;
        /// g_Txterror becomes the COMException message when that login returns 1.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Kept so InicializaServer can rebuild the channel with the same endpoint configuration
        /// and address.
        /// </summary>
        private String g_endpointName;
        private String g_address;

        /// <summary>
        /// Appended to the exception type name on timeouts and, in several methods, on
        /// communication failures, telling the user to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// A null result is turned into DBNull.Value so the COM caller receives a Null variant
        /// rather than an Empty one.
        /// </summary>
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object l_oReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (l_oReturn == null)
                    return DBNull.Value;
                return l_oReturn;
            }
            catch (FaultException E1)
            {
                // Service faults pass their message through unprefixed, while other errors are
                // prefixed with the exception type name.
                throw new COMException(E1.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once. If the retry fails, its exception escapes this
                // catch block as a raw WCF exception, not a COMException.
                InicializaServer();
                Object l_oReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (l_oReturn == null)
                    return DBNull.Value;
                return l_oReturn;
            }
            catch (TimeoutException E3)
            {
                // The server may have applied the update before the reply timed out, so it is not
                // sent again: the channel is rebuilt and the caller gets the inactivity message.
                InicializaServer();
                throw new COMException(E3.GetType().FullName + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }

        }

        /// <summary>
        /// Normalises COM inputs before the call. Params DBNull becomes "" and then [""]. A single
        /// value such as 5 becomes [5]. An object[] is sent unchanged.
        /// </summary>
        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";

            object[] l_Params;
            if (Params is object[])
                l_Params = (object[])Params;
            else
            {
                l_Params = new object[1];
                l_Params[0] = Params;
            }

            try
            {
                Object l_oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref l_Params, ref  OwnerData);
                // The caller's ref Params is reset to "", so any values the service writes back
                // into l_Params do not reach the COM caller.
                Params = "";
                return l_oReturn;
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object l_oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref l_Params, ref  OwnerData);
                Params = "";
                return l_oReturn;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here also rebuilds the channel and repeats the
                // read once.
                InicializaServer();
                Object l_oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref l_Params, ref  OwnerData);
                Params = "";
                return l_oReturn;
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }
        }

        /// <summary>
        /// l_Data is declared outside the try so the retry in the CommunicationException handler
        /// reuses the converted array. A non-DBNull Data that is not an object[] fails the cast and
        /// surfaces as a COMException naming InvalidCastException.
        /// </summary>
        public Object AS_DataRequest(string ProviderName, Object Data)
        {
            object[] l_Data = null;
            try
            {
                if (!(Data is DBNull))
                    l_Data = (object[])Data;
                else
                {
                    l_Data = new object[1];
                    l_Data[0] = "";
                }
                return com.AS_DataRequest(ProviderName, l_Data);
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, l_Data);
            }
            catch (TimeoutException E3)
            {
                // A timeout here does not rebuild the channel; only the message is returned.
                throw new COMException(E3.GetType().FullName + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }
        }

        /// <summary>
        /// Same retry rule as AS_DataRequest: one reconnect and retry on CommunicationException, no
        /// reconnect on timeout.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }
        }

        /// <summary>
        /// AS_GetParams and AS_RowRequest follow the same pattern and pass OwnerData by ref both
        /// times, so the retry sees whatever the failed call left in it.
        /// </summary>
        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }
        }

        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref  OwnerData);
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref  OwnerData);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }
        }

        /// <summary>
        /// No retry on any failure. A CommunicationException gives its own message rather than the
        /// inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref  OwnerData);
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                throw new COMException(E2.Message);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }
        }

        /// <summary>
        /// Communication and timeout failures do not throw here: the method returns 0, sets
        /// p_data_out to 0 and puts the exception message in p_txtError.
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so the next reconnect replays this exact input even when
                // this call fails.
                g_data_in = p_data_in;
                object[] l_data_in = (object[])p_data_in;
                object[] l_data_out;
                int l_return = com.ProgramLogin(l_data_in, out  l_data_out, out  p_txtError);
                p_data_out = l_data_out;
                return l_return;
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                p_data_out = 0;
                p_txtError = E2.Message;
                return 0;
            }
            catch (TimeoutException E3)
            {
                p_data_out = 0;
                p_txtError = E3.Message;
                return 0;
            }
            catch (Exception E4)
            {
                throw new COMException(E4.Message);
            }
        }

        //----------------------------------------- CODIGO HEMVA-BD


        public int Generic(object pDataIN, out object pDataOUT)
        {
            // The cast is outside the try, so an input that is neither DBNull nor object[] throws
            // InvalidCastException directly instead of a COMException. DBNull becomes [""], as in
            // AS_DataRequest.
            object[] l_pDataIN;
            if (pDataIN is DBNull)
            {
                l_pDataIN = new object[1];
                l_pDataIN[0] = "";
            }
            else
                l_pDataIN = (object[])pDataIN;

            try
            {
                object[] l_pDataOUT;
                int l_return = com.Generic(l_pDataIN, out l_pDataOUT);
                pDataOUT = l_pDataOUT;
                return l_return;
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                // No reconnect here. A communication failure is reported with the inactivity
                // message, the same as a timeout.
                throw new COMException(E2.GetType().FullName + Message);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + E4.Message);
            }
        }

        /// <summary>
        /// From here on, messages put two spaces between the exception type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                throw new COMException(E2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + "  " + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + "  " + E4.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                throw new COMException(E2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + "  " + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + "  " + E4.Message);
            }
        }

        /// <summary>
        /// The cast is inside the try, so a wrong argument type comes back as a COMException
        /// prefixed with InvalidCastException. GenerarRMT and AsignaEmpresa do the same.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] l_pArrPrograma = (object[])pArrPrograma;
                object[] l_pDataOUT;
                com.BuscarPathProgramaArreglo(l_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out  l_pDataOUT);
                pDataOUT = l_pDataOUT;
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                throw new COMException(E2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + "  " + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + "  " + E4.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] l_pDataIN = (object[])pDataIN;
                return com.GenerarRMT(l_pDataIN);
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                throw new COMException(E2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + "  " + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + "  " + E4.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] l_pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(l_pDataIN);
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException E2)
            {
                throw new COMException(E2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException E3)
            {
                throw new COMException(E3.GetType().FullName + "  " + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + "  " + E4.Message);
            }
        }

        /// <summary>
        /// Retries once after CommunicationException. The cast is repeated because the locals of
        /// the try block are out of scope in the handler.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] l_pDataIN = (object[])pDataIN;
                object[] l_pDataOUT;
                int l_return =  com.EjecutarSQL(l_pDataIN, out  l_pDataOUT, out  pStError);
                pDataOUT = l_pDataOUT;
                return l_return;
            }
            catch (FaultException E1)
            {
                throw new COMException(E1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] l_pDataIN = (object[])pDataIN;
                object[] l_pDataOUT;
                int l_return = com.EjecutarSQL(l_pDataIN, out l_pDataOUT, out pStError);
                pDataOUT = l_pDataOUT;
                return l_return;
            }
            catch (TimeoutException E3)
            {
                // The statement may have run on the server before the reply timed out, so it is
                // not run again.
                InicializaServer();
                throw new COMException(E3.GetType().FullName + "  " + Message);
            }
            catch (Exception E4)
            {
                throw new COMException(E4.GetType().FullName + "  " + E4.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel with the saved endpoint, then logs in again with the saved input.
        /// Only a login return value of 1 throws. A login that fails by communication error or
        /// timeout returns 0, so the caller's retry still goes ahead on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_endpointName, g_address);
            // Overwrites g_data_out and g_Txterror with the re-login results; the original caller
            // of ProgramLogin never sees these.
            if (ProgramLogin(g_data_in, out  g_data_out, out  g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// These values are stored so that InicializaServer can rebuild the same channel after a
        /// failure. The previous channel is aborted before it is replaced, so its session is freed.
        /// </summary>
        public void Set_Appserver(String endpointName, String address)
        {
            // Stored before the channel is built, so a failure in building it still leaves these
            // values for the next reconnect.
            g_endpointName = endpointName;
            g_address = address;
            // The cast to IClientChannel is valid because WCF channel proxies implement it. Abort
            // is used because the old channel may already be faulted, where Close would throw.
            if (com != null)
                ((IClientChannel)com).Abort();

            // The channel comes from KactusDiscovery's ServiceWrapper, built from the endpoint
            // configuration name and the address.
            this.com = new ServiceWrapper<KNmHemvaBD.ServiceReference.IKNmHemvaWCF>(endpointName, address).Channel;
        }

        /// <summary>
        /// A faulted channel is aborted because Close throws on a faulted WCF channel. Other states
        /// are closed gracefully so the session ends on the server. com is not cleared afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }

            }
        }
    }
}
