/*
 * Sends byte payloads to the device over one TCP data connection and returns the body of its
 * reply. Each payload is wrapped in an HTTP POST with a Content-Length header, and only an
 * "HTTP/1.1 200 OK" reply is read back. Connect stores the network settings, opens the socket and
 * stream through DataSocket_Connect and then sends a SYNCRO command package; DisConnect and
 * Dispose tear this down again. Every synchronous transfer goes through the single shared stream,
 * guarded by a mutex that DataSocket_Lock takes and DataSocket_Unlock releases. A timer-driven
 * watchdog sends a STATUS request when no traffic has been seen for about ten seconds and reports
 * a communication error to the device if that request fails. Message reception and asynchronous
 * transfers run in separate helper thread classes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Diagnostics;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
	#region Device_Communicator_TCPIP
	/// <summary>
	///	Class for the implementation of the communication to the SBO
	/// </summary>
	public class Device_Communicator_TCPIP : Device_Communicator
	{
		#region Private and Protected Items

		/// <summary>
		/// Host name or IP literal; DataSocket_Connect first tries to parse it as an IP address and
		/// otherwise passes it to TcpClient.Connect as a host name.
		/// </summary>
		protected string m_strDeviceNetwork_Address;
		protected int m_iDeviceNetwork_DataPort;
		protected int m_iDeviceNetwork_MessagePort;
		protected bool m_bUseProxy;
		/// <summary>
		/// Milliseconds, used as a base unit: socket timeouts start at twice this, connect gives up
		/// after three times this, closing waits five times this and locking waits twenty times
		/// this.
		/// </summary>
		protected int m_iTimeOut;

		/// <summary>
		/// Set only after a connect succeeds and cleared by any disconnect or failed connect;
		/// TransmitData, DataSocket_Lock, StartMessageReception and Status all check it first.
		/// </summary>
		protected bool m_bIsConnected;

		
		private Device_Communicator_TCPIP_MsgReceptionThreadClass m_oMessageReception_ThreadClass;
		private Device_Communicator_TCPIP_TransmitDataThreadClass m_oTransmitDataThreadClass;

		/// <summary>
		/// Guards m_oDataStream so that only one thread writes a request and reads its reply at a
		/// time; a Mutex is owned by the thread that acquired it, so the same thread must call
		/// DataSocket_Unlock.
		/// </summary>
		private Mutex m_oMutexDataSocket;
		private TcpClient m_oTCPDataSocket;
		private NetworkStream m_oDataStream;

		/// <summary>
		/// Set before the watchdog timer is disposed, so a callback already queued on the thread
		/// pool returns at once instead of sending a ping.
		/// </summary>
		protected bool m_bDoStopCommunicationWatchDog;
		private System.Threading.Timer m_oCommunicationWatchDogTimer;
		private TimeSpan m_oCommunicationWatchDogTimeOut;
		/// <summary>
		/// Guarded by lock(this) in CommunicationWatchDog so that a slow ping is never overlapped
		/// by the next timer tick.
		/// </summary>
		private bool m_bCommunicationWatchDog_InProgress;
		#endregion Private and Protected Items
		#region Destructor
		public Device_Communicator_TCPIP(Device_Device oDevice) : base(oDevice)
		{
			m_oMutexDataSocket = new Mutex();
			// Watchdog period of 10 s; CommunicationWatchDog pings only when the last traffic is
			// at least 9.5 s old (this value minus 0.5 s).
			m_oCommunicationWatchDogTimeOut = new TimeSpan(0, 0, 10);
		}
		~Device_Communicator_TCPIP()
		{
			// Dispose is guarded by m_bIsDisposed, so running it from the finalizer after an
			// explicit Dispose does nothing.
			Dispose();
		}
		/// <summary>
		/// Guarded so it runs once, whether it is called directly or from the finalizer. It stops
		/// the helper thread classes and the watchdog timer, and closes the data socket.
		/// </summary>
		public override void Dispose()
		{
			if (m_bIsDisposed) return;

			m_bIsDisposed = true;

			// The watchdog is stopped before the socket is closed so that it cannot send a ping on
			// a connection that is being torn down.
			StopCommunicationWatchDog();
			DataSocket_DisConnect();

			if (m_oMessageReception_ThreadClass != null)
			{
				m_oMessageReception_ThreadClass.Dispose();
				m_oMessageReception_ThreadClass = null;
			}
			if (m_oTransmitDataThreadClass != null)
			{
				m_oTransmitDataThreadClass.Dispose();
				m_oTransmitDataThreadClass = null;
			}

			m_oDevice = null;
			
			base.Dispose();
		}
		#endregion Destructor
		#region Properties
		public int TimeOut
		{
			get
			{
				return m_iTimeOut;
			}
			set
			{
				m_iTimeOut = value;
				// With no socket yet, only the value is stored. On a live socket the plain value
				// replaces the doubled timeouts set in DataSocket_Connect.
				if (m_oTCPDataSocket != null)
				{
					try
					{
						m_oTCPDataSocket.ReceiveTimeout = m_iTimeOut;
						m_oTCPDataSocket.SendTimeout = m_iTimeOut;
					}
					catch
					{
						Trace.WriteLine("Could not set the m_oTCPDataSocket Timeouts");
					}
				}
			}
		}
		#endregion Properties
		#region Public Methods

		public override bool Connect(IDevice_NetworkProperties itfDevice_NetworkProperties, byte [] baDevicePassword)
		{
			// The settings are copied first because DataSocket_Connect, StartMessageReception and
			// the trace messages read them from the fields.
			m_strDeviceNetwork_Address = itfDevice_NetworkProperties.DeviceNetwork_Address;
			m_iDeviceNetwork_DataPort = itfDevice_NetworkProperties.DeviceNetwork_DataPort;
			m_iDeviceNetwork_MessagePort = itfDevice_NetworkProperties.DeviceNetwork_MessagePort;
			m_bUseProxy = itfDevice_NetworkProperties.UseProxy;
			TimeOut = itfDevice_NetworkProperties.TimeOut;

			Trace.Write("Connect(): Erstelle Verbindung zu SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");

			// A failed socket connect is thrown as an exception, while a rejected SYNCRO is
			// reported by returning false, so callers must handle both outcomes.
			if (! DataSocket_Connect())
				throw new DeviceCommunicationException(m_oDevice, "Cound not connect Data Socket");

			//------------------------------
			//Connect with Synchro Packages
			Device_CommandPackage oDeviceCommandPackage;
			// The SYNCRO command is the first traffic on the new socket. It is sent through this
			// communicator, which is why DataSocket_Connect has to have opened the stream before
			// this point.
			oDeviceCommandPackage = new Device_CommandPackage("SYNCRO");
			try
			{
				Trace.WriteLine("Connect(): Sende erstes CSYNCRO zu SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString());

				bool bIsOK = oDeviceCommandPackage.SendPackage(this);
				oDeviceCommandPackage.Dispose();
				oDeviceCommandPackage = null;
                #region bIsOK
				if (! bIsOK)
				{
					Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist fehlgeschlagen bei:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
					DataSocket_DisConnect();
					return false;
				}
                #endregion
            }
			catch (Exception oException)
			{
				Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist mit Exception fehlgeschlagen bei:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
				// SendPackage threw before the package was disposed in the try block, so it is
				// disposed here before the socket is closed and the error is wrapped.
				oDeviceCommandPackage.Dispose();
				oDeviceCommandPackage = null;
			
				DataSocket_DisConnect();
				throw new DeviceCommunicationException(m_oDevice, "Cound not connect to Device", oException);
			}
			
			return true;
		}

		public override bool DisConnect()
		{
			StopCommunicationWatchDog();

			Trace.Write("DisConnect(): Verbindung wird jetzt getrennt von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
			int iLastTimeOut;
			iLastTimeOut = TimeOut;
			// Setting TimeOut to 1 ms makes DataSocket_DisConnect wait at most 5 ms for the data
			// mutex and gives the live socket 1 ms timeouts. The old value is restored afterwards,
			// when the socket is already gone and only the field is written.
			TimeOut = 1;

			bool bIsOK;
			bIsOK = true;

			// Every step is still tried after an earlier one fails; the failures are collected in
			// bIsOK and turned into one exception at the end.
			if (! DataSocket_DisConnect())
				bIsOK = false;

			try
			{
				if (m_oMessageReception_ThreadClass != null)
				{
					m_oMessageReception_ThreadClass.StopMessageReception();
					m_oMessageReception_ThreadClass = null;
				}
			}
			catch
			{
				bIsOK = false;
			}

			try
			{
				if (m_oTransmitDataThreadClass != null)
				{
					m_oTransmitDataThreadClass.StopTransmitDataThread();
					m_oTransmitDataThreadClass = null;
				}
			}
			catch
			{
				bIsOK = false;
			}

			TimeOut = iLastTimeOut;

            #region bIsOK
            if (!bIsOK)
			{
				Trace.Write("DisConnect(): Exception bei Verbindungstrennung von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
				throw new DeviceCommunicationException(m_oDevice, "Cound not disconnect Connection");
			}
            #endregion
            Trace.Write("DisConnect(): Verbindung erfolgreich getrennt von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");

			return true;
		}

		public override bool StartMessageReception()
		{
			// The message port is only used after the data connection is up.
			if (! m_bIsConnected) return false;

			try
			{
				// An earlier reception is stopped before a new one is created, so only one
				// listener runs on the message port.
				if (m_oMessageReception_ThreadClass != null)
				{
					m_oMessageReception_ThreadClass.StopMessageReception();
					m_oMessageReception_ThreadClass = null;
				}
				m_oMessageReception_ThreadClass = new Device_Communicator_TCPIP_MsgReceptionThreadClass(m_oDevice, m_strDeviceNetwork_Address, m_iDeviceNetwork_MessagePort);

				if (! m_oMessageReception_ThreadClass.StartMessageReception()) return false;
			}
			catch (Exception oException)
			{
				throw new DeviceCommunicationException(m_oDevice, "Cound not start Message Reception", oException);
			}

			// Polls up to 500 times at 50 ms, that is for at most 25 s, until the reception thread
			// reports it is active or has failed; the result tells whether it became active.
			for (int i = 500; i > 0; i--)
			{
				if (m_oMessageReception_ThreadClass.IsMessageReceptionActive || m_oMessageReception_ThreadClass.IsMessageReceptionError)
					break;
				Thread.Sleep(50);
			}

			return m_oMessageReception_ThreadClass.IsMessageReceptionActive;
		}

		
		public bool IsDataSocket_Locked()
		{
			bool bIsLocked;
			bIsLocked = true;

			// A zero wait only tests the mutex and releases it at once if it was free. Because a
			// Mutex can be re-entered by its owner, this reports false when called on the thread
			// that already holds the lock.
			if (m_oMutexDataSocket.WaitOne(0, false))
			{
				bIsLocked = false;
				m_oMutexDataSocket.ReleaseMutex();
			}

			return bIsLocked;
		}

		
		protected bool DataSocket_Connect()
		{
			//---------------------------------
			//Create Data Socket and NetStream
            #region try
            try
			{
				// An existing socket is reused, and only a missing stream is created for it.
				if (m_oTCPDataSocket == null)
				{
					TimerCallback oTimerCallBackDelegate = new TimerCallback(this.DataSocketConnectTimer);
					// One-shot timer (period 0): after three times TimeOut, e.g. 3000 ms for a
					// TimeOut of 1000, DataSocketConnectTimer closes the socket if the connect has
					// not yet set m_bIsConnected.
					Timer oTimer = new Timer(oTimerCallBackDelegate, null, TimeOut * 3, 0);

					Trace.Write("DataSocket_Connect: Erstelle neue Verbindung\r\n");

					#region Create Socket
					// A stream left over from an earlier socket is closed before a new socket
					// replaces it.
					if (m_oDataStream != null)
					{
						Trace.Write("### DataSocket_Connect: Lösche alten Stream\r\n");
						try
						{
							m_oDataStream.Flush();
							m_oDataStream.Close();
						}
						catch (Exception e)
						{
							Trace.Write("Closing stream to creat a new socket, but exception: " + e.ToString() + "\r\n");
						}
						m_oDataStream = null;
					}
#region
					try
					{
						m_oTCPDataSocket = new TcpClient();
						m_oTCPDataSocket.ReceiveTimeout = TimeOut * 2;
						m_oTCPDataSocket.SendTimeout = TimeOut * 2;
						Trace.Write("DataSocket_Connect: Connect Socket auf: " + m_strDeviceNetwork_Address + "   bei: " + DateTime.Now.ToString() + "\r\n");
                        IPAddress addr = null;
                        #region
                        try
                        {
                            addr = IPAddress.Parse(m_strDeviceNetwork_Address);
                        }
                        catch
                        {
                            Trace.Write("Not a valid IP address !\r\n");
                            addr = null;
                        }
                        #endregion

                        // Using the parsed address skips name resolution; any other string is
                        // handed to Connect as a host name.
                        if (addr != null)
                            m_oTCPDataSocket.Connect(addr, m_iDeviceNetwork_DataPort);
                        else
                            m_oTCPDataSocket.Connect(m_strDeviceNetwork_Address, m_iDeviceNetwork_DataPort);

						m_bIsConnected = true;
					}
					catch (Exception ex)
					{
						Trace.Write("Exception when created a new socket:    bei: " + DateTime.Now.ToString() + "\r\n" + ex.ToString() + "\r\n");
						m_bIsConnected = false;
						m_oTCPDataSocket = null;
						// A failed connect leaves m_oTCPDataSocket null, so the stream step below
						// is skipped and the method falls through to the failure path.
						GC.Collect();
					}
					oTimer.Dispose();
					oTimer = null;
#endregion


					#endregion
				}
				#region Create Stream
				if (m_oDataStream == null && m_oTCPDataSocket != null)
				{
					Trace.Write("DataSocket_Connect: Erstelle neuen Stream auf neuem erstellen Socket\r\n");
#region
					try
					{
						m_oDataStream = m_oTCPDataSocket.GetStream();
					}
					catch (Exception ex)
					{
						Trace.Write("Exception when created a new stream for the socket: " + ex.ToString() + "\r\n");
						m_oDataStream = null;
						m_oTCPDataSocket.Close();
						m_oTCPDataSocket = null;
						GC.Collect();
					}
#endregion
				}
				#endregion

				#region Check Stram and return
				// Success requires a stream that can both read and write. LastCommunicationTime is
				// reset here so that the watchdog measures idle time from the moment of
				// connecting.
				if (m_oDataStream != null && m_oDataStream.CanRead && m_oDataStream.CanWrite)
				{
					LastCommunicationTime = DateTime.Now;
					m_bIsConnected = true;
					return true;
				}
				#endregion
			}
#endregion
            catch (Exception ex)
			{
				Trace.Write("DataSocket_Connect: Exception " + ex.ToString() +  "\r\n");
			}
			Trace.Write("DataSocket_Connect: Neues Socket erstellen ist fehlgeschlagen\r\n");
			// Every failure path ends here and clears the socket, the stream and the connected
			// flag together.
			m_oDataStream = null;
			m_oTCPDataSocket = null;
			m_bIsConnected = false;
			GC.Collect();
			return false;
		}
		/// <summary>
		/// Callback of the connect timer in DataSocket_Connect. It only acts when the connect has
		/// not completed by then; it turns off linger and closes and drops the socket.
		/// </summary>
		private void DataSocketConnectTimer(object oObject)
		{
			try
			{
				if (!m_bIsConnected && m_oTCPDataSocket != null)
				{
					m_oTCPDataSocket.NoDelay = true;
					m_oTCPDataSocket.LingerState = new LingerOption(false, 0);
					Trace.Write("DataSocketConnectTimer: DataSocketConnectTimer: Close() bei: " + DateTime.Now.ToString() + "\r\n");
					m_oTCPDataSocket.Close();
					m_oTCPDataSocket = null;
					m_bIsConnected = false;
					GC.Collect();
				}
			}
			catch (Exception ex)
			{
				Trace.Write(ex.ToString());
			}

		}


		
		protected bool DataSocket_DisConnect()
		{
			// Cleared first, so new callers of DataSocket_Lock and TransmitData return at once
			// while the stream is being closed.
			m_bIsConnected = false;
			bool bIsOK;
			bIsOK = true;
			
			//------------------------------
			//Schliesse Socket und Network-stream
			if (m_oDataStream != null)
			{
				// Waits up to five times TimeOut for a running transfer to finish. The stream is
				// checked again after the wait because another thread may have cleared it
				// meanwhile.
				if (m_oMutexDataSocket.WaitOne(5 * TimeOut, false))
				{
					if (m_oDataStream != null)
					{
                        #region
						try
						{
							m_oDataStream.Flush();
							m_oDataStream.Close();
						}
						catch (Exception ex)
						{
							Trace.Write("DataSocket_DisConnect: Closing stream to disconnect the socket, but exception: " + ex.ToString() + "\r\n");
							bIsOK = false;
						}
                        #endregion

                        m_oDataStream = null;
					}
					m_oMutexDataSocket.ReleaseMutex();
				}
				else
				{
					// When the wait times out, the stream is closed anyway while another thread
					// still holds the lock; that thread's pending read or write may then throw.
					Trace.Write("DataSocket_DisConnect: Stream wurde benutzt (timeout) , trotzdem Stream nun schliessen - irgendow kann nun eine Exception entstehen !\r\n");
                    #region
                    try
					{
						m_oDataStream.Flush();
						m_oDataStream.Close();
					}
					catch (Exception ex)
					{
						Trace.Write("DataSocket_DisConnect: Closing stream WITHOUT mutex lock to disconnect the socket, but exception: " + ex.ToString() + "\r\n");
						bIsOK = false;
					}
                    #endregion

                    m_oDataStream = null;
				}
			}
			if (m_oTCPDataSocket != null)
			{
				Trace.Write("DataSocket_DisConnect: Schliesse Socket\r\n");
				try
				{
					// The fields are cleared even when closing throws; the return value reports
					// only whether every close succeeded.
					m_oTCPDataSocket.Close();
				}
				catch
				{
					bIsOK = false;
				}
				m_oTCPDataSocket = null;
			}

			GC.Collect();
			return bIsOK;
		}

		public NetworkStream DataSocket_Lock()
		{
			if (! m_bIsConnected) return null;

			NetworkStream oNetworkStream;
			oNetworkStream = null;

			try
			{
				// Waits up to twenty times TimeOut. When a stream is returned the caller holds the
				// mutex and must call DataSocket_Unlock; otherwise the mutex is released here.
				if (m_oMutexDataSocket.WaitOne(20 * TimeOut, false))
				{
					// A stream that can no longer read or write is not handed out; the mutex is
					// released and null is returned, which TransmitData treats as no reply.
					if (m_oDataStream != null && m_oDataStream.CanRead && m_oDataStream.CanWrite)
						oNetworkStream = m_oDataStream;
					else
						m_oMutexDataSocket.ReleaseMutex();
				}
				else
				{
					Trace.Write("DataSocket_Lock: Stream wurde nicht erstellt, da ein anderer Thread die Mutex länger als den Timeout gelockt hat\r\n");
				}
			}
			catch (Exception oException)
			{
				DataSocket_Unlock();
				Trace.Write("DataSocket_Lock(): Cound not get Stream: " + oException.ToString() + "\r\n");
				throw new DeviceCommunicationException(m_oDevice, "Cound not get Stream", oException);
			}

			return oNetworkStream;
		}

		public void DataSocket_Unlock()
		{
			try
			{
				// Releasing a mutex the calling thread does not own throws; the exception is
				// caught and only traced.
				m_oMutexDataSocket.ReleaseMutex();
			}
			catch (Exception oException)
			{
				Trace.Write("DataSocket_Unlock: " + oException.Message + "\r\n");
			}
		}


		public void StartCommunicationWatchDog()
		{
			m_bDoStopCommunicationWatchDog = false;
			// The timer is created only once; calling this again while it runs just clears the
			// stop flag. The first tick comes one period (10 s) after the start.
			if (m_oCommunicationWatchDogTimer == null)
			{
				TimerCallback oTimerCallBackDelegate = new TimerCallback(this.CommunicationWatchDog);
				m_oCommunicationWatchDogTimer  = new Timer(oTimerCallBackDelegate, null, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds);
			}
		}

		public void StopCommunicationWatchDog()
		{
            #region try
            try
            {
                m_bDoStopCommunicationWatchDog = true;
                if (m_oCommunicationWatchDogTimer != null)
                {
                    // Because the stop flag is already set, a callback triggered by this change
                    // returns without pinging.
                    m_oCommunicationWatchDogTimer.Change(0, 5);
                    m_oCommunicationWatchDogTimer.Dispose();
                    m_oCommunicationWatchDogTimer = null;
                }
            }
            #endregion
            catch (Exception ex)
            {
                Trace.Write("StopCommunicationWatchDog" + ex.Message + "\r\n");
                m_oCommunicationWatchDogTimer = null;
            }
		}
		private void CommunicationWatchDog(Object oObject)
		{
			if (m_bDoStopCommunicationWatchDog)
			{
				Trace.Write("###> CommunicationWatchDog was activated, but StopCommunicationWatchDog == true: " + DateTime.Now.ToString() + "\r\n");
				return;
			}



			// Timer callbacks run on thread-pool threads, so a tick may arrive while the previous
			// one is still pinging; the flag checked here under the lock skips such overlapping
			// ticks.
			lock (this)
			{
				if (m_bCommunicationWatchDog_InProgress)
				{
					Trace.Write("###> CommunicationWatchDog was activated, but previous is still in progress at: " + DateTime.Now.ToString() + "\r\n");
					return;
				}

				m_bCommunicationWatchDog_InProgress = true;
			}
#region try
			try
			{
				Thread.Sleep(100);
				TimeSpan oTimeDiffToLastCommunication;
				oTimeDiffToLastCommunication = DateTime.Now.Subtract(LastCommunicationTime);

				// TimeSpan(5000000) is 5,000,000 ticks, i.e. 0.5 s, so the threshold is 9.5 s.
				// Traffic 9.6 s ago leads to a ping; traffic 4 s ago is only traced.
				if (oTimeDiffToLastCommunication >= m_oCommunicationWatchDogTimeOut - new TimeSpan(5000000))
				{
					bool bPingIsOK;
					bPingIsOK = false;
                    #region try

					try
					{
						// A held data mutex means a transfer is running, which counts as a live
						// connection, so no ping is sent.
						if (IsDataSocket_Locked())
						{
							bPingIsOK = true;
							Trace.Write("###> CommunicationWatchDog was activated, but IsDataSocket_Locked at: " + DateTime.Now.ToString() + "\r\n");
						}
						else
						{
							Trace.Write("--> CommunicationWatchDog was activated, sending Ping at: " + DateTime.Now.ToString() + " Timediff to last: " + oTimeDiffToLastCommunication.ToString() + "\r\n");
							Device_DataPackage oPingPackage = new Device_DataPackage("STATUS");
							bPingIsOK = oPingPackage.RequestPackage(this);
							oPingPackage.Dispose();
							if (! bPingIsOK) Trace.Write("###> CommunicationWatchDog Ping failed at: " + DateTime.Now.ToString() + "\r\n");
						}
					}
					catch (Exception ex)
					{
						bPingIsOK = false;
						Trace.Write("###> CommunicationWatchDog Ping failed with Exception at: " + DateTime.Now.ToString() + "\r\nException raised:\r\n" + ex.Message + "\r\n");
					}
#endregion

					// The stop flag is checked again because StopCommunicationWatchDog may have
					// run during the ping, and the error is raised only for a device that is
					// online.
					if (! bPingIsOK && ! m_bDoStopCommunicationWatchDog)
					{
						Trace.Write("###> CommunicationWatchDog Device not OK, raising CommunicationError at: " + DateTime.Now.ToString() + "\r\n");

						if (m_oDevice != null && m_oDevice.DeviceOnline)
							m_oDevice.DeviceCommunicationError_Raise("DataConnection");
					}
				}
				else
				{
					Trace.Write("###> CommunicationWatchDog was activated, but oTimeDiffToLastCommunication is: " + oTimeDiffToLastCommunication.ToString() + "\r\n");
				}
			}
			finally
			{
				// Reset in finally so that an exception thrown during a tick does not block every
				// later tick.
				m_bCommunicationWatchDog_InProgress = false;
			}
#endregion
		}



		#endregion Public Methods

		#region Protected Methods

		public override byte [] SendData(byte [] baSendData)
		{
			// Sending and requesting use the same HTTP exchange; both return the reply body or
			// null.
			return TransmitData(baSendData);
		}

		public override byte[] RequestData(byte[] baRequestData)
		{
			return TransmitData(baRequestData);
		}

		protected override byte[] TransmitData(byte [] baTransmitData)
		{
			byte [] oReceiveData;
			oReceiveData = null;

			// null is returned without an exception when not connected, for null or empty data,
			// and when the stream lock cannot be obtained.
			if (! m_bIsConnected) return oReceiveData;
			if (baTransmitData == null) return oReceiveData;

			int iTransmitDataLength;
			iTransmitDataLength = baTransmitData.GetLength(0);
			if (iTransmitDataLength <= 0) return oReceiveData;


			//Local Variables
			NetworkStream oNetworkStream = null;
			
			try
			{
				//----------------------------------
				//Get the Data-NetworkStream and send
				oNetworkStream = DataSocket_Lock();
				if (oNetworkStream == null)
					return oReceiveData;


				#region "POST" Header an Transmitdata anhängen und senden
				// Add "POST" Header in buffer and send it
				string szHeader = "";
				szHeader += "POST /TORNETOR_MA HTTP/1.1\r\n";
				szHeader += "Content-Type: application/octet-stream\r\n";
				szHeader += "Content-Length: ";
				szHeader += iTransmitDataLength.ToString();
				szHeader += "\r\n";
				szHeader += "\r\n";

				// Each character is cast to one byte, which matches the text because the header
				// contains only ASCII; a payload of 3 bytes produces "Content-Length: 3".
				byte[]	oHeaderArray = new byte[szHeader.Length];
				int		i;

                #region
                for (i = 0; i < oHeaderArray.Length; i++)
				{
					oHeaderArray[i] = (byte)szHeader[i];
				}

				try
				{
					oNetworkStream.Write(oHeaderArray, 0, oHeaderArray.Length);
				}
				catch (Exception oException)
				{
					Trace.Write("TransmitData() sending Header failed\r\n");
					throw new DeviceCommunicationException(m_oDevice, "TransmitData Exception", oException);
				}
                #endregion
                #endregion

				#region Transmitdata in Bloecken senden
				int iBytesToSend = iTransmitDataLength;
				int iSendOffset = 0;
				// The payload is written in blocks of at most 16384 bytes, with a flush after
				// each, e.g. 40000 bytes go out as 16384, 16384 and 7232.
				int iMaxSendBlockSize = 16384;
				int iSendBlockSize = 0;
				while (iBytesToSend > 0)
				{
					if (iBytesToSend > iMaxSendBlockSize)
						iSendBlockSize = iMaxSendBlockSize;
					else
						iSendBlockSize = iBytesToSend;

					try
					{
						oNetworkStream.Write(baTransmitData, iSendOffset, iSendBlockSize);
						oNetworkStream.Flush();
					}
					catch (Exception oException)
					{
						Trace.Write("TransmitData() sending TransmitData failed\r\n");
						throw new DeviceCommunicationException(m_oDevice, "TransmitData Exception", oException);
					}
					// LastCommunicationTime is refreshed after every block, so a long upload does
					// not make the watchdog think the line is idle.
					LastCommunicationTime = DateTime.Now;
					iSendOffset += iSendBlockSize;
					iBytesToSend -= iSendBlockSize;
				}
				#endregion

				#region Antwort lesen
				// The reply header is read until the blank line that ends it has arrived or the
				// peer closes the connection; the buffer grows when the header does not fit. Only
				// these bytes are searched for the status line, Content-Length and the blank line.
				// Body bytes that arrive in the same reads are kept and copied below.
				byte[] baHeaderBuffer = new byte[150];
				int iSearchPosition;
				int iBytesRead = 0;
				// The first read takes at most 140 bytes into the 150-byte buffer. Later reads
				// fill the rest, and the buffer doubles to 300 once all 150 bytes are used.
				iBytesRead = oNetworkStream.Read(baHeaderBuffer, 0, 140);
				int iHeaderRead = iBytesRead;
				while (iHeaderRead > 0 && Encoding.ASCII.GetString(baHeaderBuffer, 0, iBytesRead).IndexOf("\r\n\r\n") < 0)
				{
					if (iBytesRead == baHeaderBuffer.Length)
						Array.Resize(ref baHeaderBuffer, baHeaderBuffer.Length * 2);
					iHeaderRead = oNetworkStream.Read(baHeaderBuffer, iBytesRead, baHeaderBuffer.Length - iBytesRead);
					iBytesRead += iHeaderRead;
				}
				// A reply of zero bytes yields null. Every header check below that fails is only
				// traced and also yields null.
				if (iBytesRead > 0)
				{
					LastCommunicationTime = DateTime.Now;

					string strResponse;
					int iStart, iEnd;
					string strContentLengthValue;
					string strHttpOK = "HTTP/1.1 200 OK\r\n";
					string strContentLength = "Content-Length: ";
					string strLineEnd = "\r\n";
					string strHeaderEnd = "\r\n\r\n";
					int iContentLength = 0;

					strResponse = Encoding.ASCII.GetString(baHeaderBuffer, 0, iBytesRead);
					iStart = strResponse.IndexOf(strHttpOK);
					if (iStart >= 0)
					{
						iSearchPosition = iStart;
						iStart = strResponse.IndexOf(strContentLength, iSearchPosition);
						if (iStart >= 0)
						{
							iStart += strContentLength.Length;
							iEnd = strResponse.IndexOf(strLineEnd, iStart);
							if (iEnd >= 0)
							{
								iSearchPosition = iEnd;
								strContentLengthValue = strResponse.Substring(iStart, iEnd - iStart);
								// Content-Length is searched for only after the 200 status line. A
								// value that is not a number makes Convert.ToInt32 throw, which
								// the outer catch turns into a DeviceCommunicationException.
								iContentLength = Convert.ToInt32(strContentLengthValue);
							}
							if (iContentLength > 0 && iContentLength < int.MaxValue)
							{
								iStart = strResponse.IndexOf(strHeaderEnd, iSearchPosition);
								if (iStart >= 0)
								{
									iSearchPosition = iStart + strHeaderEnd.Length;
									int iMaxReadBlockSize = 65536;
									using (MemoryStream oReceiveStream = new MemoryStream(Math.Min(iContentLength, iMaxReadBlockSize)))
									{
										try
										{
											int iRead, iReceived, iRemaining;
											byte[] baReadBlock = new byte[iMaxReadBlockSize];
											// Body bytes that came in with the header are used
											// first, capped at Content-Length. Example: 150 bytes
											// read with the body starting at index 100 and
											// Content-Length 200 gives 50 bytes here and 150 still
											// to read.
											iReceived = iBytesRead - iSearchPosition;
											if (iReceived > iContentLength)
												iReceived = iContentLength;
											iRemaining = iContentLength - iReceived;
											int iReadBlockSize = 0;
											if (iReceived > 0)
												oReceiveStream.Write(baHeaderBuffer, iSearchPosition, iReceived);

											// The remainder is read in blocks of at most 65536
											// bytes; each read may return fewer bytes, and the
											// loop runs until the count reaches zero.
											while (iRemaining > 0)
											{
												if (iRemaining > iMaxReadBlockSize)
													iReadBlockSize = iMaxReadBlockSize;
												else
													iReadBlockSize = iRemaining;

												iRead = oNetworkStream.Read(baReadBlock, 0, iReadBlockSize);
												LastCommunicationTime = DateTime.Now;
												// A zero-byte read means the peer closed the
												// connection before Content-Length bytes arrived;
												// this is thrown as an error.
												if (iRead == 0)
													throw new IOException("TransmitData: Connection closed before all data was received");

												oReceiveStream.Write(baReadBlock, 0, iRead);
												iReceived += iRead;
												iRemaining -= iRead;
											}
										}
										catch (Exception ex)
										{
											Trace.Write("TransmitData: Innere Read Exception:" + ex.ToString() + "\r\n");
											throw;
										}
										oReceiveData = oReceiveStream.ToArray();
									}
								}
								else
								{
									Trace.Write("TransmitData: Kein HTTP Headerende gefunden\r\n");
								}
							}
							else
							{
								Trace.Write("TransmitData: Content size <= 0\r\n");
							}
						}
						else
						{
							Trace.Write("TransmitData: Keine Content-Länge gefunden nach HTTP/1.1 200 OK\r\n");
						}
					}
					else
					{
						Trace.Write("TransmitData: Kein HTTP/1.1 200 OK gefunden\r\n");
					}
				}
				#endregion
            }
			catch (Exception oException)
			{
				// Every exception inside the transfer, including a failed header write, is wrapped
				// here once more as a DeviceCommunicationException.
				throw new DeviceCommunicationException(m_oDevice, "TransmitData Exception", oException);
			}
			finally
			{
				if (oNetworkStream != null)
				{
					DataSocket_Unlock();
					oNetworkStream = null;
				}
			}

			return oReceiveData;
		}

		public override bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte [] baSendData)
		{
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);
		}
		public override bool BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
		{
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
		}
		
		protected override bool BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, byte [] oTransmitData, bool bIsRequest)
		{
			if (! m_bIsConnected) return false;

			// Any previous asynchronous transfer is stopped first, so only one helper thread sends
			// at a time.
			if (m_oTransmitDataThreadClass != null)
			{
				m_oTransmitDataThreadClass.StopTransmitDataThread();
				m_oTransmitDataThreadClass = null;
			}

			try
			{
				if (oTransmitData == null) return false;
				int iTransmitDataLength;
				iTransmitDataLength = oTransmitData.GetLength(0);
				if (iTransmitDataLength <= 0) return false;

				// The thread class receives this communicator and the sending package. bIsRequest
				// distinguishes a request, which expects reply data, from a plain send.
				m_oTransmitDataThreadClass = new Device_Communicator_TCPIP_TransmitDataThreadClass(this, itfSenderPackage, oTransmitData, bIsRequest);

				Trace.Write("Starte TransmitDataAsync Thread mit SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
				if (! m_oTransmitDataThreadClass.StartTransmitDataThread()) return false;
			}
			catch (Exception oException)
			{
				throw new DeviceCommunicationException(m_oDevice, "Beginn Transmit Data Async failed", oException);
			}
			finally
			{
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
		/// Stops and drops the helper thread if one exists; true is returned in every case.
		/// </summary>
		protected override bool EndTransmitDataAsync()
		{
			if (m_oTransmitDataThreadClass != null)
			{
				m_oTransmitDataThreadClass.StopTransmitDataThread();
				m_oTransmitDataThreadClass = null;
			}
			return true;
		}
		#endregion Protected Methods
		#region IDevice_Communicator Member

		public override eDevice_CommunicatorStatus Status
		{
			get
			{
				// Reflects only the connected flag set by connect and disconnect.
				if (! m_bIsConnected)
					return eDevice_CommunicatorStatus.Offline;
				return eDevice_CommunicatorStatus.OK_Online;
			}
		}
		#endregion
	}
	#endregion Device_Communicator
}
