/*
 * Exposes a COM-visible object that forwards each call to a WCF service channel held in com,
 * adapting COM argument shapes (DBNull, single values, object versus object[]) to the service
 * contract and turning service failures into COMException. Set_Appserver must run first: it stores
 * the two connection values and builds the channel, and ProgramLogin records the login input.
 * InicializaServer uses those stored values to rebuild the channel and log in again, after which
 * several methods retry the failed call once on a CommunicationException while the others only
 * report an error. Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPlacaBD
{
    /// <summary>
    /// COM contract for the operations outside the IAppServer set; arrays arrive as plain Object
    /// because COM passes variants, and the implementation casts them to object[] for the service.
    /// </summary>
    [ComVisible(true)]
    [Guid("DC57FA8D-E3F1-453B-B3FC-790CF6B915C2")]
    public interface IKNmPlaca
    {
        void Set_Appserver(String valueA, String valueB);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);

    }


    /// <summary>
    /// One instance wraps one service channel and the login state needed to rebuild it; AutoDual
    /// exposes the members to COM through both a dual interface and late binding.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7BBF8AD4-6F7D-45C2-A2BF-B48FA4030912")]
    [ProgId("KNmPlacaBD.KNmPlaca")]
    
    public class KNmPlaca : IKNmPlaca, Midas.IAppServer, IDisposable
    {
        
        /// <summary>
        /// Null until Set_Appserver runs; a call made before that dereferences null inside its try
        /// block, so the caller receives a COMException whose text starts with
        /// "System.NullReferenceException".
        /// </summary>
        ServiceReference.IKNmPlacaWCF com;
        /// <summary>
        /// Appended straight after an exception type name: the IAppServer members add no separator,
        /// while the later methods put two spaces in between, e.g. "System.TimeoutException  "
        /// followed by this text.
        /// </summary>
        String InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        
        /// <summary>
        /// Input from the most recent ProgramLogin call, kept so InicializaServer can replay the
        /// same login; it is stored before the service call, so even a failed login's input is
        /// kept.
        /// </summary>
        Object g_data_in;
        /// <summary>
        /// Output and error targets used only by the replayed login in InicializaServer.
        /// </summary>
        Object g_data_out;
        String g_Txterror;
        /// <summary>
        /// Connection values from the last Set_Appserver call, reused when the channel is rebuilt.
        /// </summary>
        String g_valueA;
        String g_valueB;
        /// <summary>
        /// Rebuilds the channel and then logs in again over it; the order matters because
        /// ProgramLogin goes through com, which is replaced by Set_Appserver.
        /// </summary>
        private void InicializaServer()
        {
            

            this.Set_Appserver(g_valueA, g_valueB);


            // A return of 1 is taken as a failed login and its error text is raised; a
            // communication or timeout failure inside ProgramLogin comes back as 0 rather than as
            // an exception, so it does not stop the caller's retry.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            } 
        
        
        
        }

        /// <summary>
        /// The channel is not created here; COM activation needs a public parameterless
        /// constructor, and the caller must call Set_Appserver afterwards.
        /// </summary>
        public KNmPlaca()
        {
        }

       
        /// <summary>
        /// Stores both values so InicializaServer can build a new channel after a failure. Each
        /// call aborts the previous proxy and replaces com with a fresh one.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Abort drops the old channel at once, without the graceful close that a faulted
            // channel could not complete.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmPlacaWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
      

        }

        #region IAppServer Members
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so it must be caught first;
            // otherwise server-side faults would trigger a reconnect and a second submission.
            try
            {
                var retVar = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM client receives a null variant
                // instead of an empty reference.
                return retVar == null ? DBNull.Value : retVar;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                
                // Reconnect and resend once; an exception from this second call is not caught by
                // these handlers and reaches the caller with its own type.
                InicializaServer();

                var retVar = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return retVar == null ? DBNull.Value : retVar;
             
                
            }
            catch (System.TimeoutException e)
            {
                // The server may have applied the delta before the timeout, so it is not sent again.
                InicializaServer();

                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                
                // The full type name is joined to the message with no separator, e.g.
                // "System.InvalidCastException" directly followed by the cast error text.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Arguments are normalized before the call: a null CommandText becomes "", and Params is
        /// always sent as an array. For example, DBNull becomes "" and then new object[] { "" }, a
        /// single value 5 becomes new object[] { 5 }, and an object[] is passed unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            Object[] ParamsArray;
            if (Params is object[] && !(Params is DBNull))
                ParamsArray = (Object[])Params;
            else
            {
                ParamsArray = new object[] { Params };
            }
          
            try
            {
                var retVar = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsArray, ref OwnerData);
                // Params is reset to "" after the call, so any array the service returns through
                // ParamsArray is not copied back to the caller.
                Params = "";
                return retVar;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                var retVar = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsArray, ref OwnerData);
                Params = "";
                return retVar;
                
           
         
            }
            catch (System.TimeoutException)
            {
                
                // Unlike AS_ApplyUpdates, a timeout here also reconnects and repeats the read, and
                // the caller gets the result of the second attempt.
                InicializaServer();

                var retVar = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsArray, ref OwnerData);
                Params = "";
                return retVar;

             
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]; DBNull is sent as new object[] { "" }. The cast runs
        /// before the try block, so any other value raises InvalidCastException without conversion
        /// to COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            
            Object[] ParamsArray;
            if (!(Data is DBNull))
                ParamsArray = (Object[])Data;
            else
                ParamsArray = new object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, ParamsArray);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_DataRequest(ProviderName, ParamsArray);
              
            }
            catch (System.TimeoutException e)
            {
                // The client sees the type name followed directly by the fixed inactivity text, not
                // the underlying error.
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same reconnect-and-retry pattern as AS_DataRequest, with no arguments to adapt.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {

                InicializaServer();

                return com.AS_GetProviderNames();
              
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData travels by ref, so the service's changes to it flow back to the COM caller,
        /// including on the retried call.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
              
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as received, with no DBNull or array conversion.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
              
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// No reconnect here: a communication failure is reported as a COMException carrying only
        /// the exception message, and Params and OwnerData return the service's values by ref.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {


            try
            {
                 com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);


            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        #endregion



        /// <summary>
        /// Records the input for later relogin, then calls the service with it cast to object[]; a
        /// non-array input fails inside the try block and is raised as a COMException with the cast
        /// message.
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {


            try
            {
                g_data_in = p_data_in;
                Object[] p_data_out1;
                var retVar = com.ProgramLogin((Object[])p_data_in, out p_data_out1, out p_txtError);
                p_data_out = p_data_out1;
                return retVar;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication and timeout failures are returned rather than thrown: the out
                // values must be assigned on every path, so p_data_out holds a boxed 0 and
                // p_txtError holds the exception message.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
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
        /// DBNull input is sent as new object[] { "" }; any other non-array value fails the cast
        /// before the try block.
        /// </summary>
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {

            Object[] pDataIN1;
            if (pDataIN is DBNull)
                pDataIN1 = new Object[] { "" };
            else
                pDataIN1 = (Object[])pDataIN;
            try
            {
                Object[] pDataOUT1;
                var retvar = com.Generic(pDataIN1, out pDataOUT1);
                pDataOUT = pDataOUT1;
                return retvar;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // A communication failure gets the same inactivity text as a timeout, and no
                // reconnect is attempted.
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// From here on, errors other than service faults are reported as the type name, two
        /// spaces, and then either the inactivity text or the exception message; none of these
        /// methods reconnect.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {


            try
            {
                return com.BuscarFechaServidor();
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void ActualizarSalidas(String pStCodProg)
        {


            try
            {
                com.ActualizarSalidas(pStCodProg);
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// The cast of pArrPrograma is inside the try block, so a non-array argument surfaces as a
        /// COMException whose text starts with "System.InvalidCastException".
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {


            try
            {
                Object[] pDataOUT1;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUT1);
                // pDataOUT is assigned only after the service call returns; every failure path
                // throws, so no value is needed there.
                pDataOUT = pDataOUT1;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// The service's integer result is passed back unchanged; the input must be an object[].
        /// </summary>
        public Int32 GenerarRMT(Object pDataIN)
        {


            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Sends the input array with no result; errors follow the same two-space message pattern.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {


            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Like AS_ApplyUpdates, this method reconnects and resends once on a communication
        /// failure.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {


            try
            {
                Object[] pDataOUT1;
                var retvar = com.EjecutarSQL((Object[])pDataIN, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return retvar;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                // The retry repeats the cast and call after the new login; pStError and pDataOUT
                // then come from the second call.
                InicializaServer();

                Object[] pDataOUT1;
                var retvar = com.EjecutarSQL((Object[])pDataIN, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return retvar;
              

            }
            catch (System.TimeoutException e)
            {
                // The server may have run the statement before the timeout, so it is not sent again.
                InicializaServer();

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted instead; com
        /// keeps its reference afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The proxy from the wrapper is cast to IClientChannel to reach its state and its
                // Close and Abort methods.
                var channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();

            }

        }

    }
}
