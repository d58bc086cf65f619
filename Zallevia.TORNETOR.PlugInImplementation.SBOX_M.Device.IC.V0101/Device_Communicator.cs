using System;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
	// Device communication base class
	// - base class must be inherited
	// - base class provides Device communication common infrastructure: 
	//   -- manages send an receive message packages
	//   -- provides event mechanism to inform consumer about finished asynchronous transfers
	public class Device_Communicator : IDevice_Communicator
	{
		public Device_Communicator(Device_Device oDevice)
		{
			// A device mirror is required on this path; only the protected constructor leaves
			// m_oDevice null.
			if (oDevice == null)
                throw new ArgumentNullException("Device oDevice", "Device_Communicator(): Contructor was called with null reference");

			m_oDevice = oDevice;

		} // con. device_communicator

		// Parameterless construction is reserved for subclasses
		protected Device_Communicator()
		{

		} // con. device_communicator

		/// <summary>
		/// The finalizer calls the virtual Dispose, so an override runs during finalization too and
		/// must not touch other managed objects that may already be collected.
		/// </summary>
		~Device_Communicator()
		{
			Dispose();
			m_oDevice = null;

		} // des. device_communicator

		#region IDisposable Members and helpers

		// Helper to detemine, if class instance was disposed
		public bool IsDisposed()
		{
			return m_bIsDisposed;

		} // end of public bool IsDisposed()

		// Dispose of the class and release the device mirror reference
		public virtual void Dispose()
		{
			// Dispose only sets a flag and drops the mirror reference, so a second call, including
			// the one from the finalizer, returns here and does nothing.
			if (m_bIsDisposed)
				return; // Don't dispose more than ones

			m_bIsDisposed = true;

			// After Dispose the Device property returns null; callers must check IsDisposed or the
			// null reference before using the mirror.
			m_oDevice = null;

		} // end of Dispose()

		#endregion

		// Return (sub-)device instance's internal device mirror (or otherwise null reference)
		public IDevice Device
		{
			get
			{
				return m_oDevice;

			} // end of Device
		}

		// Init. communication handling for device by defining network approach (unique Device serial number / IP address)
		// @return - true  if succeeded / false if failed
		public virtual bool Connect(IDevice_NetworkProperties itfDevice_NetworkProperties, byte[] baDevicePassword)
		{
			// The base class always reports failure; a subclass must override Connect to open a
			// real channel.
			return false;

		} // end of Connect

		// Shutdown communication handling for device
		// @return - true  if succeeded / false if failed
		public virtual bool DisConnect()
		{
			return false;

		} // end of Disconnect

		// Start reception of incomming network data. Direction of communication is Device->PC
		// @return - true  if succeeded / false if failed
		public virtual bool StartMessageReception()
		{
			return false;

		} // end of StartMessageReception

		// Send binary coded data to device instance take binary reply
		// On sending-error: return reply = null
		// @return reply
		public virtual byte[] SendData(byte[] baSendData)
		{
			// Send and request share one transfer path, so both return null in the base class
			// until TransmitData is overridden.
			return TransmitData(baSendData);

		} // end of SendData()

		// Request binary coded data from device instance (corresponding to a get operation) take binary reply
		// On requestion-error: return null
		// @return reply
		public virtual byte[] RequestData(byte[] baRequestData)
		{
			return TransmitData(baRequestData);

		} // end of RequestData()

		// Transmitting data helper: send (instructing; e.g. on Device-local flag) or request (reading; e.g. query Device->PC) binary coded data
		// On sending-error: return reply = null
		protected virtual byte[] TransmitData(byte[] baTransmitData)
		{
			return null;

		} // end of TransmitData

		#region Technology SendDataAsync chain
		
		#region SendDataAsync_Ready-EventBroadcast from instance to subscriber

		// Event/Delegate CallBack when SendDataAsync() teminated without blocking communication interface
		// ... Suscriber may: register at:     Device_Communicator.SendDataAsync_Ready    += ...
		// ...               unregister from : Device_Communicator.SendDataAsync_Ready    -= ...
		public event System.EventHandler SendDataAsync_Ready;

		// Raise SendDataAsync_Ready to all subscribers
		public virtual void SendDataAsync_Ready_Raise(object sender, System.EventArgs e)
		{
			// The delegate is read twice, so a subscriber that unregisters on another thread
			// between the check and the call can cause a NullReferenceException.
			if (SendDataAsync_Ready != null)
				SendDataAsync_Ready(sender, e);

		} // end of SendDataAsyncReady_Raise

		#endregion
		#region RequestDataAsync_Ready-EventBroadcast from instance to subscriber

		// Event/Delegate CallBack when RequestDataAsync() teminated without blocking communication interface
		// ... Suscriber may: register at:     Device_Communicator.RequestDataAsync_Ready    += ...
		// ...               unregister from : Device_Communicator.RequestDataAsync_Ready    -= ...
		public event System.EventHandler RequestDataAsync_Ready;

		// Raise RequestDataAsync_Ready to all subscribers
		public virtual void RequestDataAsync_Ready_Raise(object Requester, System.EventArgs e)
		{
			// Same read-twice pattern as SendDataAsync_Ready_Raise; the Requester argument is
			// passed on unchanged as the event sender.
			if (RequestDataAsync_Ready != null)
				RequestDataAsync_Ready(Requester, e);

		} // end of RequestDataAsyncReady_Raise

		#endregion

		// BeginnSendDataAsync() is called by other developer
		// @return true if succeeded / false when failed (=EndRequestDataAsync() will not be called)
		public virtual bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
		{
			// Only the flag differs between send and request: false marks a transfer that needs no
			// reply.
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);

		} // end of BeginnSendDataAsync()

		// BeginRequestDataAsync() is allway called in a pair with EndRequestDataAsync()
		// @return true is succeeded / false when failed (=EndRequestDataAsync() will not be called) / 
		public virtual bool BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
		{
			// True marks a transfer that expects a reply from the device.
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);

		} // end of BeginnRequestDataAsync()

		// BeginnTransmitDataAsync() is a helper that does the real job for Send and Receive
		// bIsRequest - true/false to distingusih sending or request (requires reply)
		// @return true or false, when succeeded or not
		protected virtual bool BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, byte[] oTransmitData, bool bIsRequest)
		{
			// The base class never starts a transfer, so no Ready event is raised and the matching
			// End call must not follow.
			return false;

		} // BeginnTransmitDataAsync()

		// EndSendDataAsync() is called when subribed callback (SendDataAsync_Ready) has occured
		// @return true is succeeded / false when failed
		public virtual bool EndSendDataAsync()
		{
			return EndTransmitDataAsync();

		} // end of EndSendDataAsync()

		// EndRequestDataAsync() is called when subribed callback (RequestDataAsync_Ready) has occured
		// @return true is succeeded / false when failed
		public virtual bool EndRequestDataAsync()
		{
			return EndTransmitDataAsync();

		} // end of EndRequestDataAsync()

		// EndTransmitDataAsync() is finalizing the communication interface
		// After this method has been called the communication go back to ready for blocked or non_blocked communication state.
		// @return true if succeeded / false when failed
		protected virtual bool EndTransmitDataAsync()
		{
			// Both End methods funnel here; the base class reports failure because it never began
			// a transfer.
			return false;

		} // EndTransmitDataAsync()

		// SendDataAsync_GetReceivedData() is used to retrieve the message that was just processed O.K. by the device.
		// this method is used by other developers code as well as "submethod" general-purpose in subclasses
		// @return true if method succeeded (=data are received); returns false if not
		public virtual bool SendDataAsync_GetReceivedData(byte[] baReceivedData)
		{
			// The received data are meant to be written into the caller's array, so the caller
			// must allocate it large enough before calling.
			return false;

		} // end of SendDataAsync_GetReceivedData()

		// RequestDataAsync_GetReceivedData() is used to retrieve the message that was just processed O.K. by the device.
		// this method is used by other developers code as well as "submethods"(general-puropse methods) in subclasses
		// @return true if method succeeded (=data are received); returns false if not
		public virtual bool RequestDataAsync_GetReceivedData(byte[] baReceivedData)
		{
			return false;

		} // end of RequestDataAsync_GetReceivedData()

		// TransmitDataAsync_GetReceivedData() is used to retrieve the message that was just processed O.K. by the device.
		// this method is used by other developers code as well as "submethod" general-purpose in subclasses
		// @return true if method succeeded (=data are received); returns false if not
		protected virtual bool TransmitDataAsync_GetReceivedData(byte[] baReceivedData)
		{
			return false;

		} // end of TransmitDataAsync_GetReceivedData()
		#endregion

		// Return current status of communicator
		public virtual eDevice_CommunicatorStatus Status
		{
			get
			{
				// The base class cannot know the link state and always reports NotAvailable; a subclass
				// should override Status.
				return eDevice_CommunicatorStatus.NotAvailable;

			} // end of Status
		} // end of property Status

		// Get/Set the point of time when the Device device communicator has received the last communication telegram
		public virtual System.DateTime LastCommunicationTime
		{
			get
			{
				return m_oLastDataTime;

			} // end of get LastCommunicationTime

			set
			{
				// No check is made here, so a subclass or caller may move the time backwards.
				m_oLastDataTime = value;

			} // end of set LastCommunicationTime

		} // end of property LastCommunicationTime

		protected bool                    m_bIsDisposed      = false;      // Signal that class instance was already disposed
		protected Device_Device           m_oDevice          = null;       // Device device mirror instance that receives this events
		/// <summary>
		/// Starts as the construction time, so before any telegram arrives the last contact looks
		/// recent rather than unset.
		/// </summary>
		protected System.DateTime         m_oLastDataTime    = System.DateTime.Now;

	}; // end of Device_Communicator

} // end of namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
