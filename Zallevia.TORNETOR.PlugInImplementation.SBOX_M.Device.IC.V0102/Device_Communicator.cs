using System; 
using System.Windows.Forms; 

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces; 


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// Base class for device specific communicator. 
    /// Use this class as a template to implement your own communicator
    /// </summary>
    public class Device_Communicator : IDevice_Communicator
    {
        /// <summary>
        /// Guards Dispose so its body runs at most once; the finalizer calls Dispose as well, so a
        /// second call must do nothing.
        /// </summary>
        protected bool m_bIsDisposed = false;  //Set dispose state         

        protected Device_Device m_oDevice = null;
        /// <summary>
        /// Starts at construction time, so a communicator that has never exchanged data reports
        /// when it was created.
        /// </summary>
        protected System.DateTime m_oLastDataTime = DateTime.Now;



        public Device_Communicator(Device_Device oDevice)
        {
            // Only the public constructor needs a device; the protected one leaves it null for
            // subclasses that set it themselves.
            if (oDevice == null)
                throw new System.ArgumentNullException("Device oDevice", "Device_Communicator(): Contructor was called with null reference");
            m_oDevice = oDevice;
        }

        protected Device_Communicator()
        { }


        ~Device_Communicator()
        {
            // Runs on the finalizer thread, so it must not touch other managed objects. Dispose
            // here only clears fields.
            Dispose();
            m_oDevice = null; 
        }


        public bool IsDisposed()
        {
            return m_bIsDisposed;
        }


        public virtual void Dispose()
        {
            if (m_bIsDisposed == true)
                return;

            m_bIsDisposed = true;
            // Dropping the reference makes Device return null after Dispose.
            m_oDevice = null; 
        }


        public IDevice Device
        {
            get { return m_oDevice; }
        }

        public virtual bool Connect(IDevice_NetworkProperties itfDevice_NetworkProperties, byte[] baDevicePassword)
        {
            // The base class cannot connect, so it always returns false.
            return false;
        }

        public virtual bool DisConnect()
        {
            return false;
        }

        public virtual bool StartMessageReception()
        {
            return false;
        }

        public virtual byte[] SendData(byte[] baSendData)
        {
            // Send and request share one blocking path, so a subclass can override TransmitData
            // once and serve both.
            return TransmitData(baSendData); 
        }


        public virtual byte[] RequestData(byte[] baRequestData)
        {
            return TransmitData(baRequestData);
        }


        /// <summary>
        /// Transmit data in synchronize mode, means wait for device result.
        /// </summary>
        protected virtual byte[] TransmitData(byte[] baTransmitData)
        {
            // The base class has no transport, so the blocking path returns null and callers must
            // handle a null result.
            return null;
        }


        /// <summary>
        /// THIS EVENT WILL BE RAISED WHEN ASYNCRON TRANSMISSION IS READY
        /// </summary>
        public event EventHandler SendDataAsync_Ready;

        /// <summary>
        /// THIS METHOD MUST BE CALLED INTERNAL OF CLASS!!! 
        /// AND ONLY IF COMMAND WAS SEND OR ERROR OCCURED!!!
        /// </summary>
        public virtual void SendDataAsync_Ready_Raise(object sender, EventArgs e)
        {
            // Invoking the event with no subscribers would throw, so the handler list is checked
            // first.
            if (SendDataAsync_Ready != null)
                SendDataAsync_Ready(sender, e);
        }


        /// <summary>
        /// THIS EVENT WILL BE RAISED WHEN ASYNCRON TRANSMISSION IS READY
        /// </summary>
        public event EventHandler RequestDataAsync_Ready;

        /// <summary>
        /// THIS METHOD MUST BE CALLED INTERNAL OF CLASS!!! 
        /// AND ONLY IF COMMAND WAS SEND OR ERROR OCCURED!!!
        /// </summary>
        public virtual void RequestDataAsync_Ready_Raise(object Requester, EventArgs e)
        {
            // Same null check as the send event. The requester is passed on as the sender so
            // handlers can tell which caller finished.
            if (RequestDataAsync_Ready != null)
                RequestDataAsync_Ready(Requester, e);
        }

        public virtual bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
        {
            // The last argument tells the shared async path whether the caller expects a response:
            // false for a send, true for a request.
            return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);
        }


        public virtual bool BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
        {
            return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
        }


        /// <summary>
        /// Transmit data in async mode, caller haven't wait for device result.
        /// This method sends only the command. EndTransmitDataAsync() must be called to finish the command transmission and to receive the response.
        /// </summary>
        /// <param name="oTransmitData">Complete Data Telegram to transmit.</param>
        protected virtual bool BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, byte[] oTransmitData, bool bIsRequest)
        {
            // Returns false in the base class, meaning nothing was started; a subclass has to
            // override this to send anything.
            return false;
        }


        public virtual bool EndSendDataAsync()
        {
            return EndTransmitDataAsync();
        }


        public virtual bool EndRequestDataAsync()
        {
            return EndTransmitDataAsync();
        }


        /// <summary>
        /// Method must be called by caller after async transmit is ready. 
        /// </summary>
        protected virtual bool EndTransmitDataAsync()
        {
            return false;
        }


        /// <summary>
        /// Method must be called by caller after EndSendDataAsync() or EndRequestDataAsync().
        /// This method is not Blocking.
        /// </summary>
        public virtual bool SendDataAsync_GetReceivedData(byte[] baReceivedData)
        {
            return TransmitDataAsync_GetReceivedData(baReceivedData);
        }


        /// <summary>
        /// Method must be called by caller after EndSendDataAsync() or EndRequestDataAsync().
        /// This method is not Blocking.
        /// </summary>
        public virtual bool RequestDataAsync_GetReceivedData(byte[] baReceivedData)
        {
            return TransmitDataAsync_GetReceivedData(baReceivedData);
        }


        protected virtual bool TransmitDataAsync_GetReceivedData(byte[] baReceivedData)
        {
            return false;
        }


        public virtual eDevice_CommunicatorStatus Status
        {
            // The base class cannot know the connection state, so it always reports unknown.
            get { return eDevice_CommunicatorStatus.NotAvailable; }
        }

        public virtual System.DateTime LastCommunicationTime
        {
            get { return m_oLastDataTime; }
            set { m_oLastDataTime = value; }
        }
    } 
} 
