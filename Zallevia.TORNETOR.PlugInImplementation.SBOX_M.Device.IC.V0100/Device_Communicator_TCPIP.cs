/*
 * Talks to the device over HTTP and TCP. Connect builds the data-port URI, proves the link with a
 * SYNCRO package and starts a 12-second watchdog. Synchronous and asynchronous transfers then POST
 * binary bodies to that URI, serialized by one mutex: HttpWebRequest_Lock takes it and
 * HttpWebRequest_Unlock releases it, so each successful Lock needs exactly one Unlock on the same
 * thread. A separate reception object keeps a TCP connection to the message port on its own
 * thread, parses HTTP-framed messages pushed by the device and dispatches them by their leading
 * bytes to device events. Both paths refresh the times that LastCommunicationTime merges and the
 * watchdog checks.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Runtime;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Text;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Holds the connection settings copied in Connect and a connected flag that each transfer
	/// method checks first. While the flag is false, TransmitData and HttpWebRequest_Lock return
	/// null, and StartMessageReception and the async methods return false.
	/// </summary>
	public class Device_Communicator_TCPIP : Device_Communicator
	{
		protected string m_strDeviceNetwork_Address;
		protected int m_iDeviceNetwork_DataPort;
		protected int m_iDeviceNetwork_MessagePort;
		protected bool m_bUseProxy;
		/// <summary>
		/// Milliseconds, since it is handed straight to HttpWebRequest.Timeout; the lock wait is
		/// twenty times this value.
		/// </summary>
		protected int m_iTimeOut;
		protected Uri m_uriDevice_DataPort = null;
		protected bool m_bIsConnected = false;
		/// <summary>
		/// Replaced on each StartMessageReception and dropped in DisConnect; LastCommunicationTime
		/// reads its LastMessageTime while it exists.
		/// </summary>
		private Device_Communicator_TCPIP_MsgReceptionThreadClass m_oMessageReception_ThreadClass = null;
		/// <summary>
		/// At most one asynchronous transfer object is kept; starting a new one or ending the
		/// current one stops the old thread first.
		/// </summary>
		private Device_Communicator_TCPIP_TransmitDataThreadClass m_oTransmitDataThreadClass = null;

        /// <summary>
        /// Mutex for the Connection of the HttpWebRequest
        /// </summary>
        private Mutex m_oMutexWebRequest = new Mutex();
		// CommunicationWatchDog
		private System.Threading.Timer m_oCommunicationWatchDogTimer = null;
		/// <summary>
		/// Used as the timer due time, as its period and as the allowed silence, so a check runs
		/// every 12000 ms.
		/// </summary>
		private TimeSpan m_oCommunicationWatchDogTimeOut = new TimeSpan(0, 0, 12);
        /// <summary>
        /// Guarded by lock(this) in CommunicationWatchDog, so a tick that fires while a slow ping
        /// is still running returns at once.
        /// </summary>
        private bool m_bCommunicationWatchDog_InProgress = false;

		public Device_Communicator_TCPIP(Device_Device oDevice)
			: base(oDevice)
		{
		}

		/// <summary>
		/// Calls the Dispose override, which does no work in this class.
		/// </summary>
		~Device_Communicator_TCPIP()
		{
			Dispose();
		}


		public override void Dispose()
		{
		}


		/// <summary>
		/// Copies the network properties, builds the data URI and sends a SYNCRO package as a
		/// connection test. Returns false when the package reports failure, and throws
		/// DeviceCommunicationException when the URI cannot be built or the send throws; on each
		/// failure path the connected flag ends false. The watchdog starts only after a successful
		/// test.
		/// </summary>
		public override bool Connect(IDevice_NetworkProperties itfDevice_NetworkProperties, byte[] baDevicePassword)
		{
            string strUri;
            Device_CommandPackage oCommandPackage;

			m_strDeviceNetwork_Address = itfDevice_NetworkProperties.DeviceNetwork_Address;
			m_iDeviceNetwork_DataPort = itfDevice_NetworkProperties.DeviceNetwork_DataPort;
			m_iDeviceNetwork_MessagePort = itfDevice_NetworkProperties.DeviceNetwork_MessagePort;
			m_bUseProxy = itfDevice_NetworkProperties.UseProxy;
			m_iTimeOut = itfDevice_NetworkProperties.TimeOut;

            Trace.Write("Erstelle Verbindung zu SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort + "\r\n");
            try
            {
                strUri = "http://" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort + "/TORNETOR_MA";
                if (m_uriDevice_DataPort != null) m_uriDevice_DataPort = null;
                m_uriDevice_DataPort = new Uri(strUri);
            }
            catch (Exception oException)
            {
                m_bIsConnected = false;
                throw new DeviceCommunicationException(m_oDevice, "Cound not resolve URI", oException);
            }

            try
            {
                // Set before the test because this class's transfer methods refuse to build a
                // request while the flag is false.
                m_bIsConnected = true;
                // Test of Connection using a CSYNCRO package
                oCommandPackage = new Device_CommandPackage("SYNCRO");
                if (oCommandPackage.SendPackage(this) == false)
                {
                    m_bIsConnected = false;
                    return false;
                }
            }
            catch (Exception oException)
            {
                m_bIsConnected = false;
                throw new DeviceCommunicationException(m_oDevice, "Cound not connect to Device", oException);
            }
            m_bIsConnected = true;
            StartCommunicationWatchDog();

            return true;
        }

		/// <summary>
		/// Stops the watchdog first, so it cannot ping or raise an error while the link is torn
		/// down, then stops both worker threads. While the threads stop, the timeout is 1 ms, so
		/// any request created meanwhile waits only 20 ms for the lock and times out at once; the
		/// saved value is then put back.
		/// </summary>
		public override bool DisConnect()
		{
            int iTimeOut;

            StopCommunicationWatchDog();
			
            Trace.Write("DisConnect(): Verbindung wird jetzt getrennt von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort + "\r\n");
            try
            {
                // Requests made from now on carry KeepAlive false, since HttpWebRequest_Lock
                // copies this field onto each new request.
                m_bKeepAlive = false;
                iTimeOut = m_iTimeOut;
                m_iTimeOut = 1;
                m_bIsConnected = false;

                // stop thread
                if (m_oMessageReception_ThreadClass != null)
                {
                    m_oMessageReception_ThreadClass.StopMessageReception();
                    m_oMessageReception_ThreadClass = null;
                }

                if (m_oTransmitDataThreadClass != null)
                {
                    m_oTransmitDataThreadClass.StopTransmitDataThread();
                    m_oTransmitDataThreadClass = null;
                }

                m_iTimeOut = iTimeOut;
            }
            catch (Exception oException)
            {
            	Trace.Write("DisConnect(): Exception bei Verbindungstrennung von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort + "\r\n");
                throw new DeviceCommunicationException(m_oDevice, "Cound not disconnect Connection", oException);
            }
    		Trace.Write("DisConnect(): Verbindung erfolgreich getrennt von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort + "\r\n");
			return true;
		}

		/// <summary>
		/// Replaces any previous reception object, starts the new thread, then polls until the
		/// thread reports the socket stream open or an error.
		/// </summary>
		public override bool StartMessageReception()
		{
			// already connected ?
			if (m_bIsConnected == false) return false;

			try
			{
				if (m_oMessageReception_ThreadClass != null)
				{
					m_oMessageReception_ThreadClass.StopMessageReception();
					m_oMessageReception_ThreadClass = null;
				}

				m_oMessageReception_ThreadClass = new Device_Communicator_TCPIP_MsgReceptionThreadClass(m_oDevice, m_strDeviceNetwork_Address, m_iDeviceNetwork_MessagePort);
				if (m_oMessageReception_ThreadClass.StartMessageReception() == false) return false;

			}
			catch (Exception oException)
			{
				throw new DeviceCommunicationException(m_oDevice, "Cound not start Message Reception", oException);			
			}

			// 500 rounds of 50 ms allow up to about 25 seconds for the TCP connect. The loop ends
			// early on active or error, and the result is true only when the thread is active.
			int iWaitTime = 500;
			while (iWaitTime > 0 &&
				   m_oMessageReception_ThreadClass.IsMessageReceptionActive == false &&
				   m_oMessageReception_ThreadClass.IsMessageReceptionError == false)
			{
				Thread.Sleep(50);
				iWaitTime--;
			}

			if (m_oMessageReception_ThreadClass.IsMessageReceptionActive) return true;
			else return false;
		}

        /// <summary>
        /// Check if an HttpWebRequest is in progress 
        /// </summary>
        /// <returns>true=yes a request is in progress / so a new one should not be started / false=no is not in progress</returns>
        public bool IsHttpWebRequest_Locked()
        {
            bool bIsLocked = true;

            if (m_oMutexWebRequest.WaitOne(0, false) == true)
            {
                bIsLocked = false;
                m_oMutexWebRequest.ReleaseMutex();
            }

            return bIsLocked;
        }

		/// <summary>
		/// Lock the Connection of the HttpWebRequest and create a WebRequest
		/// </summary>
		/// <returns>The HttpWebRequest</returns>
		public HttpWebRequest HttpWebRequest_Lock()
		{
			// already connected ?
			if (m_bIsConnected == false) return null;

			HttpWebRequest oHttpWebRequest = null;

			try
			{
				// lock Resource
				if (m_oMutexWebRequest.WaitOne(20 * m_iTimeOut , false) == true)
				{
					oHttpWebRequest = (HttpWebRequest)WebRequest.Create(m_uriDevice_DataPort);
					oHttpWebRequest.KeepAlive = m_bKeepAlive;
					oHttpWebRequest.Timeout = m_iTimeOut;
					// Without the proxy flag the request goes direct and bypasses any system
					// proxy.
					if (m_bUseProxy == false) oHttpWebRequest.Proxy = GlobalProxySelection.GetEmptyWebProxy();
				}
                else Trace.WriteLine("HttpWebRequest_Lock: HttpWebRequest wurde nicht erstellt, da ein anderer Thread die Mutex länger als den Timeout gelockt hat");
			}
			catch (Exception oException)
			{
				m_bIsConnected = false;
				HttpWebRequest_Unlock();
                throw new DeviceCommunicationException(m_oDevice, "Cound not get Http WebRequest", oException);
			}
			return oHttpWebRequest;
		}


		/// <summary>
		/// Unlock the Connection of the HttpWebRequest
		/// </summary>
		public void HttpWebRequest_Unlock()
		{
			try
			{
				//release Mutex
				m_oMutexWebRequest.ReleaseMutex();
			}
			catch(Exception oException)
			{
				Trace.WriteLine("HttpWebRequest_Unlock: " + oException.Message);
			}
		}

		/// <summary>
		/// Returns the later of the last data-port activity and the last message-port header. For
		/// example, data at time t and a message 4 s later give the message time. The setter writes
		/// only the data-port time.
		/// </summary>
		public override DateTime LastCommunicationTime
		{
			get
			{
				DateTime dLastCommunicationTime = m_oLastDataTime;
				if (m_oMessageReception_ThreadClass != null)
				{
					if (dLastCommunicationTime < m_oMessageReception_ThreadClass.LastMessageTime) dLastCommunicationTime = m_oMessageReception_ThreadClass.LastMessageTime;
				}
				return dLastCommunicationTime;
			}
			set 
			{
				m_oLastDataTime = value;
			}
		}

        /// <summary>
        /// Creates the timer only once, so a second call while it exists has no effect; the first
        /// tick comes one timeout after the start.
        /// </summary>
        public void StartCommunicationWatchDog()
        {
			// try to start watchdog
			if (m_oCommunicationWatchDogTimer == null)
			{
				TimerCallback oTimerCallback = new TimerCallback(CommunicationWatchDog);
                m_oCommunicationWatchDogTimer = new System.Threading.Timer(oTimerCallback, null, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds);
			}
            
        }

        /// <summary>
        /// Disposing the timer stops further ticks, but a tick already running carries on. The
        /// field is nulled even if Dispose throws, so a later start can create a new timer.
        /// </summary>
        public void StopCommunicationWatchDog()
        {
            // stop watchdog
            try
            {
                if (m_oCommunicationWatchDogTimer != null)
                {
                    m_oCommunicationWatchDogTimer.Dispose();
                    m_oCommunicationWatchDogTimer = null;
                }
            }
            catch (Exception oException)
            {
                // ignore
                Trace.WriteLine("StopCommunicationWatchDog" + oException.Message);
                m_oCommunicationWatchDogTimer = null;
            }
        }

        /// <summary>
        /// Runs on a timer thread. After a 100 ms pause it checks whether more than 12 s have
        /// passed since LastCommunicationTime. If so, it pings with SYNCRO unless a request holds
        /// the lock, in which case the busy lock counts as activity. The device communication error
        /// is raised when the ping returns false or throws; a ping that returns true, or a held
        /// lock, raises nothing.
        /// </summary>
        private void CommunicationWatchDog(object oObject)
        {

			bool bIsExpired;

			// prevent reentrance
			lock(this)
			{
				if (m_bCommunicationWatchDog_InProgress) return;
				m_bCommunicationWatchDog_InProgress = true;
			}

            try
            {
                // give other things opportunity
                Thread.Sleep(100);

                // test last data
                if ((DateTime.Now - LastCommunicationTime) > m_oCommunicationWatchDogTimeOut)
                {
                    bIsExpired = false;
					try
					{
						System.Diagnostics.Trace.WriteLine("CommunicationWatchDog was activated, sending CSYNCRO as Ping");
						if(IsHttpWebRequest_Locked()) bIsExpired = true;
						else
						{
							// perform a pings
							Device_CommandPackage oCommandPackage = new Device_CommandPackage("SYNCRO");
							bIsExpired = oCommandPackage.SendPackage(this);
						}
					}
					catch (Exception oException)
					{
						System.Diagnostics.Trace.WriteLine("CommunicationWatchDog CSYNCRO Ping failed:" + oException.Message);
					}

                    // test again!! (may have received data in precedence call)
                    if (bIsExpired == false)
                    {
                        // we do not have data from device for watchdog timeout
                        // try to notify about breakdown
                        Trace.WriteLine("CommunicationWatchDog unresolved Timeout detected");
                        if (m_oDevice != null) m_oDevice.DeviceCommunicationError_Raise();
                    }
                }
            }
            finally
            {
				// Reset outside the lock; the flag only has to block a second tick while this one
				// is inside the try.
				m_bCommunicationWatchDog_InProgress = false;
			}
			return;
        }

        /// <summary>
        /// SendData and RequestData both perform the same blocking POST and return the reply body.
        /// </summary>
        public override byte[] SendData(byte[] baSendData)
		{
			return TransmitData(baSendData);
		}

		public override byte[] RequestData(byte[] baRequestData)
		{
			return TransmitData(baRequestData);
		}

		/// <summary>
		/// Takes the request lock, POSTs the bytes as application/octet-stream and reads the reply
		/// up to its stated Content-Length. Returns null when disconnected, when given null or
		/// empty data, or when the lock times out. Any failure, including a non-200 status, is
		/// rethrown as DeviceCommunicationException after the streams are closed. The finally block
		/// releases the lock whenever a request was obtained.
		/// </summary>
		protected override byte[] TransmitData(byte[] baTransmitData)
		{
			Stream oSendStream = null;
			Stream oReadStream = null;
			HttpWebResponse oHttpWebResponse = null;
			long iResponseLength;
			byte[] baData;
			int iBytes2Read;
			int iBytesReaded;
			int iRequestReadLength;
			int iHttpMaxRead2Length = 64 * 1024;

			// already connected ?
			if (m_bIsConnected == false) return null;

			// data size fits ?
			if (baTransmitData == null) return null;
			int iLength = baTransmitData.GetLength(0);
			if (iLength <= 0) return null;

			HttpWebRequest oHttpWebRequest = null;

			try
			{
				oHttpWebRequest = HttpWebRequest_Lock();
				if (oHttpWebRequest == null) return null;

	            Trace.Write("Transmit Data mit SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort + "\r\n");

				// Set partionar HTTP Objects properties
				oHttpWebRequest.Method = "POST";
				oHttpWebRequest.ContentType = "application/octet-stream";
				oHttpWebRequest.ContentLength = iLength;

				// send data
				oSendStream = oHttpWebRequest.GetRequestStream();
				oSendStream.Write(baTransmitData, 0, iLength);
				oSendStream.Close();
				// Each send and each read chunk refreshes the data time, so the watchdog does not
				// ping during a long transfer.
				m_oLastDataTime = DateTime.Now;

				oHttpWebResponse = (HttpWebResponse)oHttpWebRequest.GetResponse();

				// Check for HTTP Result
				if (oHttpWebResponse.StatusCode == HttpStatusCode.OK)
				{
					// read response header
					iResponseLength = oHttpWebResponse.ContentLength;
					// A reply without Content-Length reports -1 and is rejected here; the wrapped
					// error reaches the caller.
					if (iResponseLength < 0 || iResponseLength > int.MaxValue) throw new OverflowException("Response length out of range");

					// read response data
					oReadStream = oHttpWebResponse.GetResponseStream();
					iBytes2Read = (int)iResponseLength;
					iBytesReaded = 0;
					iRequestReadLength = iHttpMaxRead2Length;
					int iBytesReaded4Loop = 0;
					// The buffer is the smaller of the length and 64 KB. A 0-byte reply gets an
					// empty buffer, skips the loop and returns an empty array. A 150000-byte reply
					// asks for 65536, 65536 and 18928 bytes, with more rounds if Read returns
					// less.
					byte[] baChunk = new byte[Math.Min(iBytes2Read, iHttpMaxRead2Length)];
					using (MemoryStream oResponseData = new MemoryStream())
					{
						while (iBytes2Read > 0)
						{
							if (iBytes2Read > iHttpMaxRead2Length) iRequestReadLength = iHttpMaxRead2Length;
							else iRequestReadLength = iBytes2Read;
							iBytesReaded4Loop = oReadStream.Read(baChunk, 0, iRequestReadLength);
							m_oLastDataTime = DateTime.Now;
							// A 0-byte read before the count is reached means the server closed
							// early; the catch turns this into a DeviceCommunicationException.
							if (iBytesReaded4Loop == 0)
							{
								throw new IOException("Response ended before the stated content length was read");
							}
							oResponseData.Write(baChunk, 0, iBytesReaded4Loop);
							iBytesReaded += iBytesReaded4Loop;
							iBytes2Read -= iBytesReaded4Loop;
						}
						baData = oResponseData.ToArray();
					}
					oReadStream.Close();
					oHttpWebResponse.Close();
					m_oLastDataTime = DateTime.Now;
					return baData;
				}
				else
				{
					if (oReadStream != null) oReadStream.Close();
					oHttpWebResponse.Close();
				    throw new DeviceCommunicationException(m_oDevice, "Transmit Data HTTP Error Code Received");
				}
			}
			catch (Exception oException)
			{
				if (oSendStream != null) oSendStream.Close();
				if (oReadStream != null) oReadStream.Close();
				if (oHttpWebResponse != null) oHttpWebResponse.Close();
				throw new DeviceCommunicationException(m_oDevice, "Cound not get Http WebRequest", oException);
			}
			finally
			{
				if (oHttpWebRequest != null)
				{
					HttpWebRequest_Unlock();
					oHttpWebRequest = null;
				}
			}
		}

		/// <summary>
		/// The send and request variants differ only in which ready callback the transmit thread
		/// raises when it finishes.
		/// </summary>
		public override bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
		{
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);
		}

		public override bool BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
		{
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
		}

		/// <summary>
		/// Stops the watchdog while the old transfer thread is stopped and a new one started, so a
		/// tick cannot ping during the switch; the finally block restarts it on each path past the
		/// connected check. A previous transfer that is still running reports failure to its own
		/// package when stopped. Null or empty data returns false without starting a thread.
		/// </summary>
		protected override bool BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, byte[] oTransmitData, bool bIsRequest)
		{
			// already connected ?
			if (m_bIsConnected == false) return false;

			StopCommunicationWatchDog();

			// stop thread
			if (m_oTransmitDataThreadClass != null)
			{
				m_oTransmitDataThreadClass.StopTransmitDataThread();
				m_oTransmitDataThreadClass = null;
			}

			try
			{
				if (oTransmitData == null) return false;
				int iLength = oTransmitData.GetLength(0);
				if (iLength <= 0) return false;

				m_oTransmitDataThreadClass = new Device_Communicator_TCPIP_TransmitDataThreadClass(this, itfSenderPackage, oTransmitData, bIsRequest);

	            Trace.Write("Starte TransmitDataAsync Thread mit SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort + "\r\n");

                if (m_oTransmitDataThreadClass.StartTransmitDataThread() == false) return false;
			}
			catch (Exception oException)
			{
				throw new DeviceCommunicationException(m_oDevice, "Beginn Transmit Data Async failed", oException);
			}
            finally
            {
                StartCommunicationWatchDog();
            }
			return true;
		}

		public override bool EndSendDataAsync()
		{
			return EndTransmitDataAsync();
		}

		public override bool EndRequestDataAsync()
		{
			return EndTransmitDataAsync();
		}

		/// <summary>
		/// Stops the transfer thread, aborting it if it has not ended within roughly 500 ms, and
		/// always returns true. A finished transfer has already reported through its callback.
		/// </summary>
		protected override bool EndTransmitDataAsync()
		{
			// stop thread
			if (m_oTransmitDataThreadClass != null)
			{
				m_oTransmitDataThreadClass.StopTransmitDataThread();
				m_oTransmitDataThreadClass = null;
			}
			return true;
		}

		/// <summary>
		/// Reflects only the connected flag and does not probe the device.
		/// </summary>
		public override eDevice_CommunicatorStatus Status
		{
			get
			{
				if (m_bIsConnected == false) return eDevice_CommunicatorStatus.Offline;
				else return eDevice_CommunicatorStatus.OK_Online;
			}
		}
	}


	///////////////////////////////////////////////////////////////////////////
	internal class Device_Communicator_TCPIP_MsgReceptionThreadClass
	{
		/// <summary>
		/// HandleMessageData picks the value from the first bytes of a received body.
		/// </summary>
		public enum MessageType
		{
			UNKNOWN = -1,
			MLIVEDT,	// Live data
			MSTATUS,	// Status message from Device (uses BroadCast message)
			MAUTOST,	// automatic record status message from device
			MAUTODT		// automatic record data from device
		};

		// thread variables
		protected int m_iDeviceNetwork_MessagePort;
		protected string m_strDeviceNetwork_Address;
		protected Device_Device m_oDevice = null;
		protected Thread m_oMessageReception_Thread = null;
		/// <summary>
		/// Starts true; StartMessageReception clears it just before the thread starts, and
		/// StopMessageReception sets it to end the loops.
		/// </summary>
		protected bool m_bStopThread = true;
		protected bool m_bMessageReceptionActive = false;
		protected bool m_bMessageReceptionError = false;
		/// <summary>
		/// Starts at construction time, so a new reception object does not look silent to the
		/// watchdog.
		/// </summary>
		private DateTime m_oLastMessageTime = DateTime.Now;

		// TCP communication
		protected TcpClient m_oTCPMessageSocket = null;
		protected NetworkStream m_oMessageStream = null;

		public Device_Communicator_TCPIP_MsgReceptionThreadClass(Device_Device oDevice, string strDeviceNetwork_Address, int iDeviceNetwork_MessagePort)
		{
			m_oDevice = oDevice;
			m_strDeviceNetwork_Address = strDeviceNetwork_Address;
			m_iDeviceNetwork_MessagePort = iDeviceNetwork_MessagePort;
			m_bMessageReceptionError = false;
			m_bMessageReceptionActive = false;
		}

		/// <summary>
		/// Any error hides the active flag, so callers never see both active and error.
		/// </summary>
		public bool IsMessageReceptionActive
		{
			get
			{
				if (m_bMessageReceptionError) return false;
				else return m_bMessageReceptionActive;
			}
		}

		public bool IsMessageReceptionError
		{
			get
			{
				return m_bMessageReceptionError;
			}
		}
		public DateTime LastMessageTime
		{
			get
			{
				return m_oLastMessageTime;
			}
		}

		/// <summary>
		/// Stops an existing thread first and returns false if it cannot be ended. The thread runs
		/// in the background, so it does not hold the process open.
		/// </summary>
		public bool StartMessageReception()
		{
			// stop thread
			if (m_oMessageReception_Thread != null && !StopMessageReception()) return false;
			m_oMessageReception_Thread = new Thread(new ThreadStart(MessageReception_Thread));
			m_oMessageReception_Thread.Name = "Device_Communicator_TCPIP_MsgReceptionThreadClass for " + m_oDevice.DeviceName;
			m_oMessageReception_Thread.Priority = ThreadPriority.AboveNormal;
			m_oMessageReception_Thread.IsBackground = true;

			m_bStopThread = false;
			m_oMessageReception_Thread.Start();
			return true;
		}

		/// <summary>
		/// Clears the flags and closes the socket to end a blocking read. It then gives the thread
		/// 100 ms plus a 200 ms join before aborting it. Returns false if the thread survives,
		/// leaving the thread and socket fields in place. Otherwise it clears the error flag and
		/// closes whatever stream and socket remain.
		/// </summary>
		public bool StopMessageReception()
		{
			m_bMessageReceptionActive = false;
			m_bStopThread = true;
			// closing the socket ends a read the thread waits in
			TcpClient oTCPMessageSocket = m_oTCPMessageSocket;
			if (oTCPMessageSocket != null) oTCPMessageSocket.Close();

			Thread.Sleep(100);
			if (m_oMessageReception_Thread != null)
			{
				if(m_oMessageReception_Thread.IsAlive)
				{
					if(m_oMessageReception_Thread.IsAlive && !m_oMessageReception_Thread.Join(200))
					{
						try
						{
							m_oMessageReception_Thread.Abort();
							m_oMessageReception_Thread.Join(200);
						}
						catch(Exception oException)
						{
							Trace.WriteLine(oException.Message);
						}
					}
				}
				// a thread that still runs closes and nulls the stream and socket itself
				if (m_oMessageReception_Thread.IsAlive) return false;
				m_oMessageReception_Thread = null;
			}
			m_bMessageReceptionError = false;

			if (m_oMessageStream != null)
			{
				m_oMessageStream.Close();
				m_oMessageStream = null;
			}
			if (m_oTCPMessageSocket != null)
			{
				m_oTCPMessageSocket.Close();
				m_oTCPMessageSocket = null;
			}

			return true;
		}

		/// <summary>
		/// Outer loop: open the socket and stream if needed, read one HTTP header, then read a body
		/// of the stated Content-Length and dispatch it. A connection the device closed is reopened
		/// after 200 ms, and a receive timeout keeps the same socket. Other errors close the socket
		/// and set the error flag, so the next round reconnects. The loop runs while reception is
		/// active and no stop is requested; on exit the stream and socket are closed.
		/// </summary>
		public void MessageReception_Thread()
		{
			try
			{
				// Holds the header; it starts at 150 bytes, grows by doubling and keeps its size
				// for later messages.
				byte[] baResponse = new byte[150];
				int iBytesReaded;
				int iReadPos = 0;
				int iBytes2Read;
				int iBytesReceiveLoop;
				int iBytesReceived;
				int iHttpMaxRead2Length = 64*1024;
				int iReceivedBytes;

				string strReceivedString;
				int iDataPos;
				int iDataPos2;
				string strContentLength;
				int iContentLength = 0;
				string strDeviceURL = "/TORNETOR_MA";
				bool bIsMessage;
				string strContentLength_Tag = "Content-Length: ";
				string strHTTPHeader = "\r\n";
				string strHTTPEnd = "\r\n\r\n";

				m_bMessageReceptionError = false;
				m_bMessageReceptionActive = false;

				// start the thread
				int iPort = System.Convert.ToInt32(m_iDeviceNetwork_MessagePort);
				// A port of 0 or below ends the thread at once with the error flag set, which
				// StartMessageReception's wait loop sees.
				if(iPort <= 0)
				{
					m_bMessageReceptionError = true;
					return;
				}

				// outer loop
				do
				{
					iReadPos = 0;
					iBytesReaded = 0;
					bIsMessage = false;
					iContentLength = 0;

					// create TCP connection
					if(m_oMessageStream == null || m_oTCPMessageSocket == null)
					{
						try
						{
							if(m_oTCPMessageSocket == null)
							{
                                Trace.Write("MessageReception_Thread: Erstelle neuen Socket\r\n");
								m_oTCPMessageSocket = new TcpClient(m_strDeviceNetwork_Address, iPort);

								iHttpMaxRead2Length = 64*1024;
								m_oTCPMessageSocket.ReceiveBufferSize = iHttpMaxRead2Length;
								// The OS may adjust the requested size; the value read back caps
								// both the header buffer and each body read.
								iHttpMaxRead2Length = m_oTCPMessageSocket.ReceiveBufferSize;

								// A read idle for 20 s throws an IOException wrapping a timed-out
								// SocketException. The catch below treats it as harmless and keeps
								// the connection.
								m_oTCPMessageSocket.ReceiveTimeout = 20000;
							}
							if(m_oMessageStream == null && m_oTCPMessageSocket != null)
							{
                                Trace.Write("MessageReception_Thread: Erstelle neuen Stream\r\n");
								m_oMessageStream = m_oTCPMessageSocket.GetStream();
								if(m_oMessageStream != null && m_oMessageStream.CanRead == true)
								{
									// Active is set only once a readable stream exists, which is
									// what StartMessageReception waits for.
									m_bMessageReceptionActive = true;
									m_bMessageReceptionError = false;
									m_oLastMessageTime = DateTime.Now;
								}
							}
						}
						catch(ThreadAbortException oException)
						{
							// ResetAbort keeps the thread alive long enough to clear the active
							// flag; the loop condition then ends it.
							Thread.ResetAbort();
							m_bMessageReceptionActive = false;
							System.Diagnostics.Trace.WriteLine((string)oException.ExceptionState);
						}
						catch (Exception)
						{
							// A failed connect ends the thread with the error flag set.
							m_bMessageReceptionError = true;
							m_bMessageReceptionActive = false;
							return;
						}
					}

					try
					{
						// read the header up to its end, byte by byte, so no following data is consumed
						iBytesReaded = 0;
						// Stops after the four bytes \r\n\r\n. With a 65536-byte limit the buffer
						// grows 150, 300 … 76800, and the header read gives up when those 76800
						// bytes are full.
						while (m_bStopThread == false && (iBytesReaded < 4 || System.Text.Encoding.ASCII.GetString(baResponse, iBytesReaded - 4, 4) != strHTTPEnd))
						{
							if (iBytesReaded >= baResponse.Length)
							{
								if (baResponse.Length >= iHttpMaxRead2Length) break;
								Array.Resize(ref baResponse, baResponse.Length * 2);
							}
							if (m_oMessageStream.Read(baResponse, iBytesReaded, 1) <= 0)
							{
								// A zero read means the peer closed the connection; resetting the
								// count routes to the reconnect branch below.
								iBytesReaded = 0;
								break;
							}
							iBytesReaded++;
						}
						// continue re-tests the loop condition, which is false once a stop is set.
						if(m_bStopThread == true) continue;
						if (iBytesReaded <= 0)
						{
							// connection was closed by the device, reconnect in the next loop
							iBytesReaded = 0;
							if (m_oMessageStream != null)
							{
								m_oMessageStream.Close();
								m_oMessageStream = null;
							}
							if (m_oTCPMessageSocket != null)
							{
								m_oTCPMessageSocket.Close();
								m_oTCPMessageSocket = null;
							}
							Thread.Sleep(200);
							continue;
						}
						m_oLastMessageTime = DateTime.Now;

						strReceivedString = System.Text.Encoding.ASCII.GetString(baResponse, 0, iBytesReaded);
						// The header counts as a device message only if it contains the
						// /TORNETOR_MA path; other bodies are read and discarded.
						iDataPos = strReceivedString.IndexOf(strDeviceURL);
						iDataPos2 = 0;
						if(iDataPos >= 0)
						{
							iReadPos = iDataPos;
							bIsMessage = true;
						}

						// Content-Length is searched from the path onwards, and its digits run to
						// the next \r\n, so 'Content-Length: 42\r\n' gives 42. A value that
						// Convert cannot parse throws into the outer catch.
						iDataPos = strReceivedString.IndexOf(strContentLength_Tag, iReadPos);
						iDataPos2 = 0;
						if(iDataPos >= 0)
						{
							iDataPos += strContentLength_Tag.Length;
							iDataPos2 = strReceivedString.IndexOf(strHTTPHeader, iDataPos);
							if (iDataPos2 >= 0)
							{
								iReadPos = iDataPos2;
								strContentLength = strReceivedString.Substring(iDataPos, iDataPos2 - iDataPos);
								iContentLength = System.Convert.ToInt32(strContentLength);
							}
						}

						// data found ?
						if(iContentLength > 0 && iContentLength < int.MaxValue && m_bStopThread == false)
						{
							iDataPos = strReceivedString.IndexOf(strHTTPEnd, iReadPos);
							if(iDataPos >= 0)
							{
								iReadPos = iDataPos + strHTTPEnd.Length;
								try
								{
									// read loop
									MemoryStream oReceivedData = new MemoryStream();
									// Because the header read stops at the blank line, this is
									// normally 0 and the whole body comes from the loop below. For
									// example, a stated length of 42 gives iBytes2Read 42.
									iBytesReceived = iBytesReaded - iReadPos;
									iBytes2Read = iContentLength - iBytesReceived;
									iReceivedBytes = 0;

									if (iBytesReceived > iContentLength)
										throw new ArgumentException("Received data exceeds Content-Length");

									if(iBytesReceived > 0)
										oReceivedData.Write(baResponse, iReadPos, iBytesReceived);

									byte[] baChunk = new byte[iHttpMaxRead2Length];
									// Reads at most the receive buffer size per call; a stop
									// between reads closes the connection and ends the thread.
									while(iBytes2Read > 0 && m_bMessageReceptionActive == true && m_bStopThread == false)
									{
										if (iBytes2Read > iHttpMaxRead2Length) iReceivedBytes = iHttpMaxRead2Length;
										else iReceivedBytes = iBytes2Read;

										iBytesReceiveLoop = m_oMessageStream.Read(baChunk, 0, iReceivedBytes);
										if (iBytesReceiveLoop == 0)
										{
											throw new IOException("MessageReception_Thread: Verbindung vom Gerät geschlossen");
										}

										oReceivedData.Write(baChunk, 0, iBytesReceiveLoop);
										iBytesReceived += iBytesReceiveLoop;
										iBytes2Read -= iBytesReceiveLoop;

										// stop thread ?
										if (m_bStopThread == true)
										{
											// close communication
											if (m_oMessageStream != null)
											{
												m_oMessageStream.Close();
												m_oMessageStream = null;
											}
											if (m_oTCPMessageSocket != null)
											{
												m_oTCPMessageSocket.Close();
												m_oTCPMessageSocket = null;
											}
											return;
										}
									}

									// Only bodies whose header named the device path are handed
									// on.
									if (bIsMessage && m_bMessageReceptionActive && m_bStopThread == false) HandleMessageData(oReceivedData.ToArray());
								}
								catch (Exception oException)
								{
									System.Diagnostics.Trace.Write("MessageReception_Thread - Innere Read Exception:" + (oException.ToString()) + "\r\n");
								}
							}
						}
					}
					catch (ThreadAbortException oException)
					{
						Thread.ResetAbort();
						m_bMessageReceptionActive = false;
						System.Diagnostics.Trace.WriteLine((string)oException.ExceptionState);
					}
					catch (Exception oException)
					{
						// When open TCP connection is closed
						bool bIsClosedException = false;

						if (oException.GetType() == typeof(System.IO.IOException))
						{
							System.IO.IOException oIOException = (System.IO.IOException)oException;
							if (oIOException.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
							{
								System.Net.Sockets.SocketException oSocketException = (System.Net.Sockets.SocketException)oIOException.InnerException;
								if (oSocketException.ErrorCode == (int)SocketError.TimedOut)
								{
									bIsClosedException = true;
								}
							}
						}

						if (bIsClosedException == false)
						{
							// Closing and nulling the stream and socket makes the next round
							// reconnect; a successful reconnect clears the error flag again.
							m_bMessageReceptionError = true;
							if (m_oMessageStream != null)
							{
								m_oMessageStream.Close();
								m_oMessageStream = null;
							}
							if (m_oTCPMessageSocket != null)
							{
								m_oTCPMessageSocket.Close();
								m_oTCPMessageSocket = null;
							}
						}

					}
				} while(m_bMessageReceptionActive == true && m_bStopThread == false);

				// close communication
				if (m_oMessageStream != null)
				{
					m_oMessageStream.Close();
					m_oMessageStream = null;
				}
				if (m_oTCPMessageSocket != null)
				{
					m_oTCPMessageSocket.Close();
					m_oTCPMessageSocket = null;
				}
			}
			catch (ThreadAbortException oException)
			{
				Thread.ResetAbort();
				m_bMessageReceptionActive = false;
				System.Diagnostics.Trace.WriteLine((string)oException.ExceptionState);
			}
			// Reception is inactive
			m_bMessageReceptionActive = false;
		}


		/// <summary>
		/// Dispatches on the first bytes: '-M' followed by 'L' for live data, 'S' for status, or
		/// 'A' with byte 6 'D' or 'S' for automatic record data or status. Bodies of 3 bytes or
		/// less, bodies without the '-M' prefix and bodies with another letter are dropped. Status
		/// and record status go out wrapped in message packages, and live and record data as raw
		/// bytes. Each goes through the matching device event on this reception thread.
		/// </summary>
		public void HandleMessageData(byte[] baMessageData)
		{
			if (m_oDevice == null) return;

			// too short for preamble?
			if (baMessageData.Length <= 3) return;

			// Dispatch received message
			MessageType oMessageType = MessageType.UNKNOWN;
			if((char)baMessageData[0] == '-' && (char)baMessageData[1] == 'M')
			{
				if ((char)baMessageData[2] == 'L') 
					oMessageType = MessageType.MLIVEDT;
				else if ((char)baMessageData[2] == 'S') 
					oMessageType = MessageType.MSTATUS;
				else if ((char)baMessageData[2] == 'A' && (char)baMessageData[6] == 'D')
					oMessageType = MessageType.MAUTODT;
				else if ((char)baMessageData[2] == 'A' && (char)baMessageData[6] == 'S')
					oMessageType = MessageType.MAUTOST;
			}
			else return;

			switch (oMessageType)
			{
				case MessageType.MLIVEDT:	// Live data
					m_oDevice.LiveDataReceived_Raise(this, baMessageData);
					break;

				case MessageType.MSTATUS: 	// BP_UDP_DEVICESTATUS - Message (Status fast)
					m_oDevice.DeviceStatusReceived_Raise(this, new MessagePackage_Received_EventArgs(m_oDevice, new Device_MessagePackage("STATUS", baMessageData)));
					break;

				case MessageType.MAUTOST:	// automatic record status message from device
					m_oDevice.RecordStatusReceived_Raise(this, new MessagePackage_Received_EventArgs(m_oDevice, new Device_MessagePackage("AUTOST", baMessageData)));
					break;

				case MessageType.MAUTODT:	// automatic record data from device
					m_oDevice.RecordDataReceived_Raise(this, baMessageData);
					break;

				default:
					break;
			}
		}
	}
}
