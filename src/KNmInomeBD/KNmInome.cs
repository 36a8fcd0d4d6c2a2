/*
 * Exposes a COM class that forwards each call from COM clients to a sessionful WCF service
 * channel. It converts loosely typed COM arguments (object, DBNull) into the object arrays the
 * service contract expects, and turns service errors into COMException. Set_Appserver builds the
 * channel from a server and port and remembers them, and ProgramLogin remembers its input, so
 * InicializaServer can rebuild the channel and log in again. Some operations use that to retry
 * once after a communication failure or timeout; the rest report such failures with the inactivity
 * message. Dispose closes the channel, or aborts it when it has faulted.
 */
using System;
using System.ServiceModel;
using KactusDiscovery;
using KNmInomeBD.ServiceReference;
using System.Runtime.InteropServices;

namespace KNmInomeBD
{
    /// <summary>
    /// Registered for COM with a fixed class GUID and ProgId; AutoDual also publishes the class's
    /// public members through a generated dual interface.
    /// </summary>
    [Guid("67E39291-F36D-415F-B9E5-17B306C66207")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmInomeBD.KNmInome")]
    public class KNmInome : IKNmInome, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Client channel for the service session; it is null until Set_Appserver runs, so every
        /// forwarding method depends on that call having been made first.
        /// </summary>
        private IKNmInomeWCF com;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so that InicializaServer can replay the login
        /// on a freshly built channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login; only InicializaServer writes it, and its value
        /// is not read anywhere else.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from a replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused when the channel is rebuilt
        /// after a failure.
        /// </summary>
        private string g_Servidor;
        private string g_Puerto;
        /// <summary>
        /// Text sent to COM callers when a call fails on a communication problem or a timeout and
        /// is not retried; it says the inactivity time was exceeded and asks the user to sign in
        /// again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #region IAppServer Members
        /// <summary>
        /// Forwards an update delta and retries once on a new, logged-in channel after a
        /// CommunicationException or TimeoutException. The FaultException handler has to stay first
        /// because FaultException derives from CommunicationException; placed below it, service
        /// faults would trigger a reconnect instead of being reported.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is handed to COM as DBNull.Value, so the caller gets a Null
                // variant rather than an empty one.
                if (ret == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return ret;
                }
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // The retry runs inside the catch block, so if the second attempt also fails, its
                // exception leaves the method as is rather than as a COMException.
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (ret == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return ret;
                }
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (ret == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                // Any other error is reported with its type name joined directly to its message,
                // with no separator between them.
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Normalises COM arguments before forwarding: a null command text becomes empty, and a
        /// parameter that is not already an object array is wrapped in a one-element array. For
        /// example, Params = DBNull becomes "" and is sent as { "" }, while an object[] of two
        /// values is sent unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] _Params;
            if (Params is object[] && !(Params is DBNull))
            {
                _Params = (object[])Params;
            }
            else
            {
                _Params = new object[1];
                _Params[0] = Params;
            }
            try
            {
                // The service may rewrite _Params, but that value is not passed back; the caller's
                // Params is reset to an empty string after every successful call, retried or not.
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Retried once after reconnecting and logging in again, for communication failures
                // and timeouts alike.
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch(TimeoutException e)
            {
                InicializaServer();
                object ret = com.AS_GetRecords (ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return ret;
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// A DBNull argument is sent as the one-element array { "" }; anything else must be an
        /// object array. The cast runs before the try block, so an InvalidCastException reaches the
        /// caller without being turned into a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _Data;
            if (!(Data is System.DBNull))
            {
                _Data = (object[])Data;
            }
            else
            {
                _Data = new object[1];
                _Data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Only communication failures are retried here; a timeout ends at once with the
                // inactivity message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same error policy as AS_DataRequest: one retry after a communication failure, the
        /// inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, so any change the service makes to it reaches the COM
        /// caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row is forwarded exactly as received, without the DBNull or array conversion applied in
        /// AS_GetRecords and AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Has no retry path: communication failures and timeouts both become COMException, the
        /// former carrying the service's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region Metodos
        /// <summary>
        /// Stores the input before anything else so that InicializaServer can replay this login
        /// later; since this happens before the cast, even input that fails the cast is kept.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The input must be an object array; anything else fails the cast and is reported
                // as a COMException carrying the cast error's message.
                object[] _p_data_in = (object[])p_data_in;
                object[] _p_data_out;
                int result = com.ProgramLogin(_p_data_in, out _p_data_out, out p_txtError);
                p_data_out = _p_data_out;

                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Communication failures and timeouts do not throw here: the call returns 0, sets
                // the output to the boxed integer 0 and passes the exception message back as the
                // error text.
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
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// A DBNull input is sent as { "" }; other input must be an object array, and because that
        /// cast sits before the try block, a wrong type escapes unconverted. No failure is retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _pDataIN;
            if (pDataIN is System.DBNull)
            {
                _pDataIN = new object[1];
                _pDataIN[0] = "";
            }
            else
            {
                _pDataIN = (object[])pDataIN;
            }
            try
            {
            object[] _pDataOUT;
            int result = com.Generic(_pDataIN, out _pDataOUT);
            pDataOUT = _pDataOUT;
            return result; }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // The exception's type name and the inactivity message are joined without a
                // separator, unlike the methods below, which put two spaces between them.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the server's current date and time as the service reports it; every failure,
        /// including a communication failure, ends as a COMException without a retry.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Void operation: nothing comes back to the caller except an exception on failure.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The program array must be an object array; the cast is inside the try, so a wrong type
        /// becomes a COMException whose text begins with the InvalidCastException type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pArrPrograma = (object[])pArrPrograma;
                object[] _pDataOut;
                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOut);
                pDataOUT = _pDataOut;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; every failure ends as a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                return com.GenerarRMT(_pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends the input array and returns nothing; as with the other non-retrying methods, a
        /// dropped connection surfaces as the inactivity message.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(_pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Same shape as ProgramLogin, but retries once on a fresh, logged-in channel after a
        /// communication failure or timeout. The input is cast again inside each handler because
        /// variables declared in the try block are out of scope there.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                // A failed replayed login raises a COMException from InicializaServer before this
                // second attempt is made.
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Shared with the four methods after it: cast the input to an object array, forward it,
        /// copy the output array and error text back, and report every failure as a COMException
        /// without retrying.
        /// </summary>
        public int procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIn;
                object[] _pDataOUT;
                int result = com.procesar(_pDataIN, out _pDataOUT, out pStError);
                pDataOut = _pDataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as procesar, with the same error handling and the same casting
        /// rule for its input.
        /// </summary>
        public int progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIn;
                object[] _pDataOUT;
                int result = com.progreso(_pDataIN, out _pDataOUT, out pStError);
                pDataOut = _pDataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as procesar; a connection lost between calls is not recovered
        /// here, so the caller sees the inactivity message.
        /// </summary>
        public int ConsultaEstado(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIn;
                object[] _pDataOUT;
                int result = com.ConsultaEstado(_pDataIN, out _pDataOUT, out pStError);
                pDataOut = _pDataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as procesar; the output array is handed back exactly as the
        /// service returned it.
        /// </summary>
        public int LeerInfoGeneral(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIn;
                object[] _pDataOUT;
                int result = com.LeerInfoGeneral(_pDataIN, out _pDataOUT, out pStError);
                pDataOut = _pDataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Last of the forwarding methods; pDataOut receives the returned array as is, null
        /// included, and the error text comes straight from the service.
        /// </summary>
        public int GuardaInfoGeneral(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIn;
                object[] _pDataOUT;
                int result = com.GuardaInfoGeneral(_pDataIN, out _pDataOUT, out pStError);
                pDataOut = _pDataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region Infraestructura


        /// <summary>
        /// Rebuilds the channel from the stored server and port, then replays the stored login. A
        /// result of 1 is treated as a failed login and thrown as a COMException with the returned
        /// error text; any other result lets the caller go on with its retry. It relies on
        /// Set_Appserver and ProgramLogin having run earlier, since it reuses their stored
        /// arguments.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_Servidor, g_Puerto);
            // Because ProgramLogin turns communication failures and timeouts into a return of 0, a
            // reconnect that still cannot reach the service does not throw here; the caller's
            // retry then fails on its own.
            int result = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (result == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Records the server and port for later reconnects, then replaces the channel with the
        /// Channel property of a ServiceWrapper built from them; each call creates a new channel.
        /// </summary>
        public void Set_Appserver(string pServidor, string pPuerto)
        {
            this.g_Servidor = pServidor;
            this.g_Puerto = pPuerto;
            com = new ServiceWrapper<IKNmInomeWCF>(pServidor, pPuerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted, because WCF's Close throws on a channel in the Faulted
        /// state; any other channel is closed normally. If Set_Appserver was never called, nothing
        /// happens.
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

        #endregion
    }
}
