/*
 * Exposes a WCF service to COM clients: AppServerClient forwards each call through a channel proxy
 * built by Set_Appserver, turns COM values such as DBNull or a lone value into the object[] the
 * contract expects, and converts service errors into COMException. The proxy, the server and
 * service names and the last login input are kept in fields, so Set_Appserver must run before any
 * call, and ProgramLogin must run before a reconnect can log in again. On a CommunicationException
 * or TimeoutException several methods call InicializaServer, which rebuilds the channel and
 * replays the stored login, then resend the call once; the rest report the failure as an error
 * instead.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerBridge.ServiceReference;

namespace AppServerBridge
{
    /// <summary>
    /// AutoDual makes the generated class interface cover every public member, including those from
    /// Midas.IAppServer, for both early- and late-bound COM callers. The Guid and ProgId are what
    /// registered clients bind to, so changing them breaks existing registrations.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9CF2A310-034D-4431-A61F-859AAB41775F")]
    [ProgId("KNmNprnoBD.KNmNprno")]
    public class AppServerClient : IAppServerClient, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service proxy, null until Set_Appserver runs. A call made before then throws
        /// NullReferenceException on the proxy, and the catch clauses wrap it in a COMException.
        /// </summary>
        private IAppServerService com = null;

        // replicacion de login
        object g_data_in = null;
        /// <summary>
        /// These receive the output and error text of the login replayed by InicializaServer;
        /// g_Txterror becomes the COMException message when that login reports failure.
        /// </summary>
        object g_data_out = null;
        string g_Txterror = null;
        /// <summary>
        /// Kept by Set_Appserver so InicializaServer can rebuild the same channel after a failure.
        /// </summary>
        string g_servidor = null;
        string g_servicio = null;
        /// <summary>
        /// Appended to the exception type name in most reports of channel failures that are not
        /// retried. For example, a timeout in AS_GetParams yields "System.TimeoutException"
        /// followed directly by this text, with no separator.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM activation through the ProgId needs this public parameterless constructor; no
        /// channel exists until Set_Appserver is called.
        /// </summary>
        public AppServerClient()
        {
        }

        /// <summary>
        /// Reconnects after a channel failure: it rebuilds the proxy from the stored server and
        /// service names, then repeats ProgramLogin with the last login input. Only a return of 1
        /// counts as a failed login. ProgramLogin returns 0 when the login call itself hits a
        /// communication or timeout error, so in that case the caller's resend goes ahead on the
        /// new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Must be called before any service method; both names are stored so later reconnects
        /// target the same endpoint, and the proxy comes from the wrapper's Channel property.
        /// </summary>
        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            com = new KactusDiscovery.ServiceWrapper<IAppServerService>(servidor, servicio).Channel;
        }

        #region IAppServer Members

        /// <summary>
        /// Forwards an update batch; a null result is returned as DBNull.Value, which COM interop
        /// hands to the caller as a null variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object o;
            try
            {
                o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (o != null) ? o : DBNull.Value;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the next one; otherwise service-side faults would trigger a reconnect
                // and resend instead of being reported.
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects once and resends once. The resend runs inside the catch block, so if
                // it fails again the later catch clauses do not wrap it, and the original .NET
                // exception reaches the caller.
                InicializaServer();
                o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (o != null) ? o : DBNull.Value;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (o != null) ? o : DBNull.Value;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null) CommandText = "";
            // The contract takes an array. A DBNull Params first becomes an empty string and then,
            // like any non-array value, is wrapped in a one-element array: DBNull gives {""} and
            // the value 5 gives {5}. An existing object[] is passed unchanged.
            if (Params is System.DBNull) Params = "";

            object[] a;
            if (Params is object[])
            {
                a = (object[])Params;
            }
            else
            {
                a = new object[1];
                a[0] = Params;
            }

            object o;
            try
            {
                o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                // Params is reset to an empty string for the caller, so any array the service
                // returned in a is not passed back.
                Params = "";
                return o;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                Params = "";
                return o;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                Params = "";
                return o;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] a;
            // Data must be DBNull or an object[]. DBNull becomes {""}; any other value fails the
            // cast before the try block, so that InvalidCastException reaches the caller without
            // being turned into a COMException.
            if (!(Data is DBNull))
            {
                a = (object[])Data;
            }
            else
            {
                a = new object[1];
                a[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, a);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, a);
            }
            catch (TimeoutException e)
            {
                // Only communication failures reconnect and resend here; a timeout is reported
                // with the inactivity message.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same error handling as AS_DataRequest: one reconnect on a communication
        /// failure, and the inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other provider methods, no failure here reconnects: a communication error is
        /// reported with its own message, and a timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region ProgramLogin
        /// <summary>
        /// Stores the login input before calling the service, so even a rejected or failed attempt
        /// becomes the input that InicializaServer replays.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pDataOUT;
                // p_data_in must be an object[]; any other value throws InvalidCastException,
                // which is reported as a COMException carrying only its message.
                int retVal = this.com.ProgramLogin((object[])p_data_in, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return retVal;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication and timeout failures are returned rather than thrown: the result
                // is 0, p_data_out is set to 0 and p_txtError holds the exception message.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        #endregion

        #region Generic
        /// <summary>
        /// A DBNull input is sent as {""}; anything else must be an object[], and a failed cast
        /// here, before the try block, reaches the caller unwrapped. Channel failures are reported,
        /// not retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data;
            if (pDataIN is DBNull)
            {
                data = new object[1];
                data[0] = "";
            }
            else
            {
                data = (object[])pDataIN;
            }

            try
            {
                object[] pDataOut;
                int retVal = this.com.Generic(data, out pDataOut);
                pDataOUT = pDataOut;
                return retVal;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region BuscarFechaServidor
        /// <summary>
        /// This method and the ones after it, up to EjecutarSQL, never reconnect. They put two
        /// spaces between the exception type name and the text, for example
        /// "System.TimeoutException  " followed by the inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region ActualizarSalidas
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region BuscarPathProgramaArreglo
        /// <summary>
        /// pArrPrograma must be an object[]; the cast is inside the try block, so a mismatch comes
        /// back as a COMException that names the cast exception type.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOut;
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region GenerarRMT
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return this.com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region AsignaEmpresa
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                this.com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region EjecutarSQL
        /// <summary>
        /// Like AS_ApplyUpdates, this reconnects once on a communication failure or timeout and
        /// resends the same input; a failure of the resend itself is not wrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOut;
                int retVal = this.com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return retVal;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                object[] pDataOut;
                int retVal = this.com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return retVal;
            } 
            catch (TimeoutException)
            {
                this.InicializaServer();
                object[] pDataOut;
                int retVal = this.com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return retVal;
            } 
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// Abort is used on a faulted channel because WCF's Close throws on a faulted channel;
        /// otherwise Close ends the session gracefully. The cast requires the proxy to implement
        /// IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
