using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class DeviceManager_Communicator_TCPIP:	IDevice_Communicator
	{
		/// <summary>
		/// Member for the Device connections / network properties
		/// </summary>
		private Device_NetworkProperties m_oNetworkProperties;
		/// <summary>
		/// Member to reference the Devicemanager, who instanciate us (so we can send events to him for example)
		/// </summary>
		private DeviceManager m_oDeviceManager;

		/// <summary>
		/// The Status of connection, long term (can go false in case of error)
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_CommunicatorStatus Status
		{
			get
			{
				if (m_bIsConnected == false)
					return eDevice_CommunicatorStatus.Status_NotConnected;
				return eDevice_CommunicatorStatus.Status_Connected;
			}
		}

		/// <summary>
		/// TRUE while the data socket is connected
		/// </summary> 
		protected bool m_bIsConnected;
		/// <summary>
		/// TCP/IP Data Socket (TCPClient encapsulate the socket)
		/// </summary>
		private Mutex m_oMutexDataSocket;
		private TcpClient m_oTCPDataSocket;
		private NetworkStream m_oDataStream;
		/// <summary>
		/// The TimeOut resp. the TimeOut as used in the Connect, Disconnect subsequent communications
		/// </summary>
		public int TimeOut
		{
			get
			{
				return m_oNetworkProperties.TimeOut;
			}
		}
		/// <summary>
		/// Returns TRUE if the DataSocket is locked. Note: This state is instable ! - especially after testing it, it can change it state.
		/// </summary>
		/// <returns></returns>
		public bool IsDataSocket_Locked()
		{
			// The mutex is probed with a zero wait and released immediately, so the answer can be
			// stale as soon as it is returned. Because a Mutex is re-entrant, the thread that
			// already holds it sees it as unlocked.
			bool returnValue = true;
			if (m_oMutexDataSocket.WaitOne(0, false))
			{
				returnValue = false;
				m_oMutexDataSocket.ReleaseMutex();
			}
			return returnValue;
		}

		/// <summary>
		/// Connects the Data TCP Socket
		/// </summary>
		/// <returns>TRUE if connect was ok, else FALSE</returns>
		protected bool DataSocket_Connect()
		{
			string sAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iPort = m_oNetworkProperties.DeviceNetwork_DataPort;
			try
			{
				if (m_oTCPDataSocket == null)
				{
					TimerCallback oTimerCallback = new TimerCallback(DataSocketConnectTimer);
					// The one-shot timer fires after 3 × TimeOut and closes a socket whose Connect
					// is still blocking, which makes Connect throw. It is disposed once Connect
					// returns.
					Timer oTimer  =new Timer(oTimerCallback, null, TimeOut * 3, 0);
					System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Erstelle neue Verbindung");
					// A stream left over from an earlier socket is closed before a new socket is
					// built, so the stream is never reused on a different connection.
					if (m_oDataStream != null)
					{
						System.Diagnostics.Trace.WriteLine("### DataSocket_Connect: Lösche alten Stream");
						try
						{
							m_oDataStream.Flush();
							m_oDataStream.Close();
						}
						catch (Exception exc1)
						{
							System.Diagnostics.Trace.WriteLine("Closing stream to creat a new socket, but exception: " + exc1.ToString() );
						}
						m_oDataStream = null;
					}
					try
					{
						m_oTCPDataSocket = new TcpClient();
						m_oTCPDataSocket.ReceiveTimeout = TimeOut * 2;
						m_oTCPDataSocket.SendTimeout = TimeOut * 2;
						System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Connect Socket auf: " + sAddress + "   bei: " + DateTime.Now.ToString());
						// Test if we got an IP address
						IPAddress ipAdress = null;
						try
						{
							ipAdress = IPAddress.Parse(sAddress);
						}
						catch
						{
							System.Diagnostics.Trace.WriteLine("Not a valid IP address !");
							ipAdress = null;
						}
						// A literal IP address is connected to directly. Anything else is passed
						// on as a host name to be resolved by DNS.
						if (ipAdress != null)
							m_oTCPDataSocket.Connect(ipAdress ,iPort);
						else
							m_oTCPDataSocket.Connect(sAddress ,iPort);
						m_bIsConnected = true;
					}
					catch (Exception exc2)
					{
						 System.Diagnostics.Trace.WriteLine("Exception when created a new socket:    bei: "+ DateTime.Now.ToString() + "\r\n" + exc2.ToString() );
						m_bIsConnected = false;
						m_oTCPDataSocket = null;
						GC.Collect();
					}
					oTimer.Dispose();
					oTimer = null;
				}
				//Create the Data Stream to send / receive the data 
				if (m_oDataStream == null  && m_oTCPDataSocket != null)
				{
					System.Diagnostics.Trace.Write("DataSocket_Connect: Erstelle neuen Stream auf neuem erstellen Socket\r\n" );
					try
					{
						m_oDataStream = m_oTCPDataSocket.GetStream();
					}
					catch (Exception exc3)
					{
						System.Diagnostics.Trace.WriteLine("Exception when created a new stream for the socket: " + exc3.ToString() );
						m_oDataStream = null;
						m_oTCPDataSocket.Close();
						m_oTCPDataSocket = null;
						GC.Collect();
					}
				}
				// Success requires a stream that is both readable and writable. Any other outcome
				// falls through to the reset below and returns false.
				if ((m_oDataStream != null) && (m_oDataStream.CanRead) && (m_oDataStream.CanWrite) )
				{
					this.LastCommunicationTime = DateTime.Now;
					m_bIsConnected = true;
					return true;	// if connect was possible.
				}
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Exception " + exc.ToString() );
			}
			System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Neues Socket erstellen ist fehlgeschlagen");
			m_oDataStream = null;
			m_oTCPDataSocket = null;
			m_bIsConnected = false;
			GC.Collect();
			return false;
		}
		/// <summary>
		/// This is a timer that is used when we try to connect a socket. 
		/// If it takes too long, we just close it again (cancel the communication)
		/// </summary>
		/// <param name="oObject"></param>
		void DataSocketConnectTimer(Object oObject)
		{
			try
			{
				// The callback does nothing once the connection succeeded, so a connect that
				// completes just before the timer fires is not torn down.
				if (  (m_bIsConnected == false) && (m_oTCPDataSocket != null) )
				{
					//Socket.Close seemed to work mostly not properly, it will take up to 2 Minutes to clise in fact.
					m_oTCPDataSocket.NoDelay = true;
					// A disabled linger option makes Close return without waiting for unsent data.
					m_oTCPDataSocket.LingerState = new LingerOption(false,0);
					System.Diagnostics.Trace.WriteLine("DataSocketConnectTimer: DataSocketConnectTimer: Close() bei: " + DateTime.Now.ToString());
					m_oTCPDataSocket.Close();
					m_oTCPDataSocket = null;
					m_bIsConnected = false;
					GC.Collect();
				}
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc.ToString() );
			}
		}


		/// <summary>
		/// Disconnects the Data Socket
		/// </summary>
		/// <returns></returns>
		protected bool DataSocket_DisConnect()
		{
			// The connected flag is cleared first, so DataSocket_Lock refuses new users while the
			// stream is being closed.
			m_bIsConnected = false;
			bool bOk = true;
			// dispose the TCPClient if necessary
			if (m_oDataStream != null)
				if (  m_oMutexDataSocket.WaitOne(5 * TimeOut,false) )
				{
					if (m_oDataStream != null)
					{
						try
						{
							m_oDataStream.Flush();
							m_oDataStream.Close();
						}
						catch (Exception exc1)
						{
							System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Closing stream to disconnect the socket, but exception: " + exc1.ToString() );
							bOk = false;
						}
						m_oDataStream = null;
					}
					DataSocket_Unlock();
				}
				else 
				{
					System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Stream wurde benutzt (timeout) , trotzdem Stream nun schliessen - irgendow kann nun eine Exception entstehen !" );
					try
					{
						m_oDataStream.Flush();
						m_oDataStream.Close();
					}
					catch (Exception exc1)
					{
						System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Closing stream WITHOUT mutex lock to disconnect the socket, but exception: " + exc1.ToString() );
						bOk = false;
					}
					m_oDataStream = null;
				}
			if (m_oTCPDataSocket != null)
			{
				System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Schliesse Socket");
				// Workaround: doesn't hurt too much if exceptions are thrown
				try { m_oTCPDataSocket.Close(); } catch {bOk = false;};
				m_oTCPDataSocket = null;
			}
			GC.Collect();
			return bOk;
		}
			
		/// <summary>
		/// Lock the Data Stream so we can use it for L/S. Plz give back as soon as possible.
		/// </summary>
		/// <returns></returns>
		public NetworkStream DataSocket_Lock()
		{
			//Mutex.WaitOne(): 
			//Waits until the mutex gets free (due timeout) or it gets locked by this thread
			//is not yet locked: continue without waiting and lock it now
			//is already locked: we wait to get it unlocked - before we lock it
			if (this.m_bIsConnected == false)
				return null;
			NetworkStream oReturn = null;
			try
			{
				// The wait is 20 × TimeOut, far longer than a single transfer's socket timeouts (2
				// × TimeOut), so a caller queues behind a slow transfer instead of failing.
				if (m_oMutexDataSocket.WaitOne(20 * TimeOut,false))
				{
					// The mutex is released again when no usable stream is returned. The caller only
					// unlocks when it gets a stream back.
					if (m_oDataStream != null)
						if (m_oDataStream.CanRead && m_oDataStream.CanWrite)
							oReturn = m_oDataStream;
					if (oReturn == null)
						DataSocket_Unlock();
				}
				else 
					System.Diagnostics.Trace.WriteLine("DataSocket_Lock: Stream wurde nicht erstellt, da ein anderer Thread die Mutex länger als den Timeout gelockt hat");
			}
			catch (Exception exc)
			{
				// ReleaseMutex throws when this thread does not own the mutex. DataSocket_Unlock
				// swallows that exception.
				DataSocket_Unlock();
				System.Diagnostics.Trace.WriteLine("DataSocket_Lock(): Cound not get Stream: " + exc.ToString() );
				throw new DeviceCommunicationException(null, "Cound not get Stream", exc);
			}
			return oReturn;
		}

		public void DataSocket_Unlock()
		{
			try 
			{ 
				m_oMutexDataSocket.ReleaseMutex();
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine("DataSocket_Unlock: " + exc.Message  );
			}
		}

		/// <summary>
		/// IDevice_Communicator Interface: Sends a Data Package and does NOT expect an answer 
		/// </summary>
		/// <param name="?"></param>
		/// <returns></returns>
		public byte[] SendData(Byte[] baSendData) 
		{
			// Both send and request use the same synchronous round trip and wait for the device's
			// HTTP reply. SendData also returns the response body.
			return TransmitData(baSendData); 
		}
		/// <summary>
		/// IDevice_Communicator Interface: Requests Data from a Device and expects an answer 
		/// </summary>
		/// <param name="?"></param>
		/// <returns></returns>
		public byte[] RequestData(Byte[] baRequestData) 
		{
			return TransmitData(baRequestData); 
		}

		/// <summary>
		/// This is the worker for transmitting data via tcp.
		/// Warning: This method should stay synchronous, never change it to Async during status or request Operation to a Module
		/// Otherwise, when Aborting the Thread with Thread.Abort, we will get a Aborted Socket exception
		/// from the TCPClientLib - seems not to be documented.
		/// </summary>
		/// <param name="baTransmitData"></param>
		/// <returns></returns>
		protected byte[] TransmitData(Byte[] baTransmitData)
		{
			byte[] baReceiveData = null;
			// A disconnected link, a null payload and an empty payload all return null without
			// touching the socket.
			if (m_bIsConnected == false)
				return baReceiveData;
			if (baTransmitData == null)
				return baReceiveData;
			int iTransmitLen = baTransmitData.GetLength(0);
			if (iTransmitLen <= 0)
				return baReceiveData;
			
			//
			// Den Stream holen (mit lock, da n der Future ev. Multiple access gewünscht ist - um dennoch pro Communicator das senden und emfangen machen zu können)
			//
			// Dataexchange mit Troubleshooting
			NetworkStream oDataStream = null;
			try
			{
				try
				{
					oDataStream = DataSocket_Lock();
					// A null stream means the mutex could not be acquired or the stream is
					// unusable. Nothing has been sent yet, and the finally block skips the unlock
					// because oDataStream is null.
					if (oDataStream == null)
						return baReceiveData;

					// Header für POST .. aufbauen
					string sHeader = "";
					sHeader += "POST /TORNETOR_MA HTTP/1.1" + "\r\n";
					sHeader += "Content-Type: application/octet-stream" + "\r\n";

					sHeader += "Content-Length: ";
					sHeader += iTransmitLen.ToString();
					sHeader += "\r\n";

					sHeader += "\r\n";

					// ... und an Server senden
					Byte[] baHeader = new Byte[sHeader.Length];
					// The header is converted to bytes one char at a time, which is only correct
					// while the header stays pure ASCII.
					for (int j = 0; j < baHeader.Length; j++)
						baHeader[j] = (byte)sHeader[j];
					try
					{
						oDataStream.Write(baHeader, 0, baHeader.Length);
					}
					catch (Exception exc1)
					{
						System.Diagnostics.Trace.WriteLine("TransmitData() sending Header failed");
						throw new DeviceCommunicationException ( null, "TransmitData Exception" ,exc1);
					}
					//sending will only succeed in blocked 16kb chunks.... loop until done!
					// some kind of hack to get the HTTP header trough the TCP/IP ´(64kbit limited) tunnel.
					int iLen2Send= iTransmitLen;
					int iSendOffset = 0;
					int iBlockSize = 16384;
					int iSendBlockSize = 0;
					while ( iLen2Send > 0 )
					{
						if ( iLen2Send > iBlockSize )
						{
							iSendBlockSize = iBlockSize;
						}
						else
						{
							iSendBlockSize = iLen2Send;
						}
						try
						{
							oDataStream.Write(baTransmitData, iSendOffset, iSendBlockSize); 
							oDataStream.Flush();
						}
						catch (Exception exc1)
						{
							System.Diagnostics.Trace.WriteLine("TransmitData() sending TransmitData failed");
							throw new DeviceCommunicationException ( null, "TransmitData Exception" ,exc1);
						}
						// Every successful block updates LastCommunicationTime, so a long upload
						// keeps the watchdog from pinging mid-transfer.
						LastCommunicationTime = DateTime.Now;
						iSendOffset += iSendBlockSize;
						iLen2Send -= iSendBlockSize;
					}

					//
					// Das Datenpaket vom Modnul lesen / empfangen, und es umwandeln / auslesen / verpacken
					//
					byte[] baWorkData = new byte [150];
					int iBytes;
					int i;
					int iBytesRead = 0;
					// We don't wait for 150 Bytes read !!, we need a fast connection....
					iBytesRead = oDataStream.Read(baWorkData, 0,140);
					while ( (iBytesRead > 0) && (iBytesRead < 140) && (System.Text.Encoding.ASCII.GetString(baWorkData,0,iBytesRead).IndexOf("\r\n\r\n") < 0) )
					{
						iBytes = oDataStream.Read(baWorkData, iBytesRead, 140 - iBytesRead);
						if (iBytes <= 0)
							break;
						iBytesRead += iBytes;
					}
					if (iBytesRead <= 0)
						return null;
					this.LastCommunicationTime = DateTime.Now;
					string sReceive;
					int iPos, iPos2;
					string sReceived;
					string sStart   = "HTTP/1.1 200 OK\r\n";
					string sContInd = "Content-Length: ";
					string sEnd     = "\r\n";
					string sStartEnd = "\r\n\r\n";
					int iLen = 0;
					// init
					iBytes = iBytesRead;
					// The header is searched as ASCII text. Any body bytes that arrived in the
					// same reads are copied out of baWorkData further down.
					sReceive = System.Text.Encoding.ASCII.GetString(baWorkData,0,iBytesRead);
					iPos = sReceive.IndexOf(sStart); 
					if (iPos >= 0)
					{
						i = iPos;
						iPos = sReceive.IndexOf(sContInd, i); 
						if (iPos >= 0)
						{
							iPos = iPos +  sContInd.Length;
							iPos2    = sReceive.IndexOf(sEnd, iPos); 
							if (iPos2 >= 0)
							{
								i = iPos2;
								sReceived = sReceive.Substring(iPos, iPos2 - iPos);
								// Convert.ToInt32 throws on a non-numeric length. The outer catch
								// turns that into a DeviceCommunicationException.
								iLen = Convert.ToInt32(sReceived);
							}
							// A missing or zero Content-Length leaves iLen at 0, and the method
							// then returns null instead of an empty array.
							if ( (iLen > 0) && (iLen < (int)Int32.MaxValue))
							{
								iPos = sReceive.IndexOf(sStartEnd, i);
								if (iPos >= 0)
								{
									i = iPos;
									try
									{
										//
										// Daten bis zur angegebenen Länge, nur bei der Request, lesen...
										//
										// reading will only succeed in blocked 64kb chunks.... loop until done!
										// some kind of hack to get the HTTP header trough the TCP/IP ´(64kbit limited) tunnel.
										int iBlockSize2 = 65536;
										i += sStartEnd.Length;
											
										// collect the content with the length specified in HTTP header as it arrives
										MemoryStream oContentStream = new MemoryStream();
										try
										{
											// take the already read in data in first attempt of read from the stream
											iBytes = Math.Min(iBytesRead - i, iLen);
											if (iBytes > 0)
												oContentStream.Write(baWorkData, i, iBytes);
											// calc the remaing bytes to read in
											iLen = ( iLen - iBytes );

											// now read in the remaing bytes from the stream
											int iLen2Read=0;
											// The block buffer is sized to the smaller of the
											// remaining length and 64 KB. It is clamped at zero
											// when the whole body was already in the first read.
											byte[] baBlock = new byte[Math.Min(Math.Max(iLen, 0), iBlockSize2)];
											while ( iLen > 0 )
											{
												if ( iLen > iBlockSize2 )
												{
													iLen2Read= iBlockSize2;
												}
												else
												{
													iLen2Read = iLen;
												}
												iBytesRead = oDataStream.Read(baBlock, 0, iLen2Read);
												this.LastCommunicationTime = DateTime.Now;
												// A zero-byte read means the peer closed the
												// connection. The loop stops, and the body, shorter
												// than Content-Length announced, is dropped below.
												if (iBytesRead == 0)
												{
													// Communication can be corrupt here, maybe we stoped read too early.
													break;
												}
												oContentStream.Write(baBlock, 0, iBytesRead);
												iBytes += iBytesRead;
												iLen -= iBytesRead;
											}
										}
										finally
										{
											// The finally block stores whatever body was collected.
											// An incomplete one is dropped, so null is returned,
											// also when a read throws.
											baReceiveData = oContentStream.ToArray();
										}
										if (iLen > 0) baReceiveData = null;
									}
									catch (Exception exc2)
									{
										System.Diagnostics.Trace.WriteLine("TransmitData: Innere Read Exception:" + exc2.ToString() );
										baReceiveData = null;
									}
								}
								else
									System.Diagnostics.Trace.WriteLine("TransmitData: Kein HTTP Headerende gefunden");
							}
							else
								System.Diagnostics.Trace.WriteLine("TransmitData: Content size <= 0");
						}
						else
							System.Diagnostics.Trace.WriteLine("TransmitData: Keine Content-Länge gefunden nach HTTP/1.1 200 OK");
					}
					else
						System.Diagnostics.Trace.WriteLine("TransmitData: Kein HTTP/1.1 200 OK gefunden");
				}
				catch (Exception exc)
				{
					// Every failure, including the header and block write errors, leaves as a
					// DeviceCommunicationException. The finally block below still releases the
					// mutex.
					throw new DeviceCommunicationException ( null, "TransmitData Exception" ,exc);
				}
			}
			finally
			{
				if (oDataStream != null)
				{
					//!!WICHTIG!!
					//
					//Den Stream muss man mit Unlock aller Event Subscriber IMMER freigeben, so dass kein anderer 
					//Thread, der auch Network - Datenverkehr machen möchte, benachteiligt ist. 
					//Genau aus dem Grund ist auch alles in der äusseren Exception behandelt worden, da in der Exception auch die
					//Freigabe der Verbindung ausgeführt werden soll.
					//
					DataSocket_Unlock();
					oDataStream = null;
				}
			}
			//
			return baReceiveData;
		}

		#region Asynchronous data handling for the IDevice_Communicator

		/// <summary>
		/// The event handler that occurs after req/resp tranmistion is finished (i.e. query status)
		/// </summary>
		public event System.EventHandler SendDataAsync_Ready;
		public virtual void SendDataAsync_Ready_Raise(Object sender, EventArgs e)
		{
			if (SendDataAsync_Ready != null)
				SendDataAsync_Ready(sender, e);
		}

		public event System.EventHandler RequestDataAsync_Ready;
		public virtual void RequestDataAsync_Ready_Raise(Object Requester,EventArgs e)
		{
			if (RequestDataAsync_Ready != null)
				RequestDataAsync_Ready(Requester,e);
		}

		/// <summary>
		/// Start a SendData trasmitdataasync() operation.
		/// Waits until the the data is transmitted and a response arrived.
		/// When the data transmit is done (either fail or success) the TransmitData_Request event is raised 
		/// and the delegate is notified with the result.
		/// </summary>
		/// <param name="SenderPackage ">Package to identify the sender in the delegate</param>
		/// <param name="baData">Data to be send</param>
		public virtual bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, Byte[] baSendData)
		{
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);
		}
		/// <summary>
		/// Start a RequestData trasmitdataasync() operation.
		/// Waits until the the data is transmitted and a response arrived.
		/// When the data transmit is done (either fail or success) the TransmitData_Request event is raised 
		/// and the delegate is notified with the result.
		/// </summary>
		/// <param name="SenderPackage  ">Package to identify the sender in the delegate</param>
		/// <param name="baData">Data to be request</param>
		public virtual bool BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage,Byte[] baSendData)
		{
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
		}

		/// <summary>
		/// Starts the asynchronous transmitting of data; not supported by this communicator.
		/// </summary>
		protected virtual bool BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, Byte[] oTransmitData, bool bIsRequest)
		{
			// The asynchronous path always returns false here, so the Begin and End methods report
			// that no operation was started.
			return false;
		}
		/// <summary>
		/// Call this to finish the Asynchronous Transmitting of Data
		/// </summary>
		/// <returns></returns>
		public virtual bool EndSendDataAsync()
		{
			return EndTransmitDataAsync();
		}
		public virtual bool EndRequestDataAsync()
		{
			return EndTransmitDataAsync();
		}
		protected virtual bool EndTransmitDataAsync()
		{
			return false;
		}
		/// <summary>
		/// This method reads recveived data (Request Data). For sending data no response from the device is required
		/// so there will be no reply at all.
		/// </summary>
		/// <returns></returns>
		public virtual bool SendDataAsync_GetReceivedData(Byte[] baReceivedData)
		{
			return false;
		}
		public virtual bool RequestDataAsync_GetReceivedData(Byte[] baReceivedData)
		{
			return false;
		}
		protected virtual bool TransmitDataAsync_GetReceivedData(Byte[] baReceivedData)
		{
			return false;
		}
		#endregion

		protected DateTime m_oLastDataTime;
		public virtual DateTime LastCommunicationTime
		{
			get
			{
				return m_oLastDataTime;
			}
			set
			{
				m_oLastDataTime = value;
			}
		}
		#region Special Methods for TCPIP Communicator

		/// <summary>
		/// Connect to the Module
		/// </summary>
		/// <returns></returns>
		public bool Connect()
		{
			string sAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iPort = m_oNetworkProperties.DeviceNetwork_DataPort;
			System.Diagnostics.Trace.Write("Connect(): Erstelle Verbindung zu SBO..-M:" + 
					sAddress + ":" + iPort.ToString() + "\r\n");
			// The socket must be connected before SYNCRO is sent, because TransmitData returns
			// nothing while the link is down.
			if (!this.DataSocket_Connect() )
				throw new DeviceCommunicationException(null, "Cound not connect Data Socket", null);
			//
			// CSYNCHRO senden
			//
			DeviceManager_CommandPackage oDeviceManager_CommandPackage = new DeviceManager_CommandPackage("SYNCRO");
			try 
			{ 
				System.Diagnostics.Trace.WriteLine("Connect(): Sende erstes CSYNCRO zu SBO..-M:" + 
					sAddress + ":" + iPort.ToString() );

				bool bSendPackage = oDeviceManager_CommandPackage.SendPackage(this); 
				oDeviceManager_CommandPackage.Dispose();
				oDeviceManager_CommandPackage = null;
				// A failed SYNCRO closes the socket again, so Connect never leaves a half-open
				// link behind.
				if (bSendPackage == false)
				{
					System.Diagnostics.Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist fehlgeschlagen bei:" + 
						sAddress + ":" + iPort.ToString() + "\r\n");
					this.DataSocket_DisConnect();
					return false;
				}
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist mit Exception fehlgeschlagen bei:" + 
						sAddress + ":" + iPort.ToString() + "\r\n");
				oDeviceManager_CommandPackage.Dispose();
				oDeviceManager_CommandPackage = null;
				DataSocket_DisConnect();
				throw new DeviceCommunicationException(null, "Cound not connect to Device", exc);
			}
			return true;
		}

		/// <summary>
		/// Sends a login to the device with the is passwd to login to the device. 
		/// Used if the device is on a higher security level and no active login was sent previously.
		/// </summary>
		/// <param name="baDevicePassword"></param>
		public void Send_Login(Byte[] baDevicePassword)
		{
				DeviceManager_CommandPackage oLoginPackage = new DeviceManager_CommandPackage("LOGIN_");
				// Payload layout: 4-byte little-endian length, then the password bytes. For a
				// 6-byte password this is 10 bytes in total.
				byte[] baData = new byte[4 + baDevicePassword.Length];
				System.IO.MemoryStream oMemoryStream = null;
				System.IO.BinaryWriter oBinWriter = null;

				oMemoryStream = new System.IO.MemoryStream( baData,  0,  baData.Length);
				oBinWriter = new System.IO.BinaryWriter(oMemoryStream);
				oBinWriter.Write(baDevicePassword.Length);
				oBinWriter.Write(baDevicePassword);
				oBinWriter.Close();
				oMemoryStream.Close();
				oLoginPackage.Data = baData;
				bool bOk = true;
				try
				{
					bOk = oLoginPackage.SendPackage(this);
				}
				catch
				{
					throw new SecurityException(2,
						"Password Timeout");
				}
				if (bOk == false)
				{
					// Error codes are read from the first two reply bytes and must be equal pairs.
					// Any other reply becomes a generic DeviceException.
					if ((oLoginPackage.ErrorReply.Length >= 2))
					{
						if ( (oLoginPackage.ErrorReply[0] == 17) &&
							(oLoginPackage.ErrorReply[1] == 17) )
							throw new SecurityException(1,
								"Invalid Password");
						if ( (oLoginPackage.ErrorReply[0] == 34) &&
							(oLoginPackage.ErrorReply[1] == 34) )
							throw new SecurityException(2,
								"Password Timeout");
						if ( (oLoginPackage.ErrorReply[0] == 51) &&
							(oLoginPackage.ErrorReply[1] == 51) )
							throw new SecurityException(3,
								"Device used by other user");
					}
					throw new DeviceException(null, "Could not send password to device");
				}
		}

		/// <summary>
		/// Disconnect to the Module
		/// </summary>
		/// <returns></returns>
		public bool DisConnect()
		{
			string sAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iPort = m_oNetworkProperties.DeviceNetwork_DataPort;
			//
			// IMMER ZUERST DISCONNECT CSYNCRO ETC. hier ausführen, auf jeden Fall dies der erste Schritt im Disconnect sein...
			//		sonst gibt es dem Thread des Statemachine.. Kommunikationskonflikte
			StopCommunicationWatchDog();
			System.Diagnostics.Trace.WriteLine("Send_Logout() Sende LOGOUT an Gerät !");
			try
			{
				DeviceManager_CommandPackage oDeviceManager_CommandPackage = new DeviceManager_CommandPackage("LOGOUT");
				// The result of LOGOUT is ignored. The socket is closed whether or not the device
				// confirms.
				if (oDeviceManager_CommandPackage.SendPackage(this) == false)
				{
				}
			}
			catch(Exception exc)
			{
				System.Diagnostics.Trace.WriteLine("Send_Logout() Cause exception: " + exc.Message );
			}
			//
			//
			System.Diagnostics.Trace.Write("DisConnect(): Verbindung wird jetzt getrennt von SBO..-M:" + 
				sAddress + ":" + iPort.ToString() + "\r\n");
			// Only a failed stream or socket close counts as an error here.
			if (this.DataSocket_DisConnect() == false)	// false wird in einem schweren Fehlerfall zurückgegeben.
			{
				System.Diagnostics.Trace.Write("DisConnect(): Exception bei Verbindungstrennung von SBO..-M:" + 
					sAddress + ":" + iPort.ToString() + "\r\n");
				throw new DeviceCommunicationException(null, "Cound not disconnect Connection", null);
			}
			return true;
		}

		/// <summary>
		/// Disconnect to the Module after a Security exception was raised during connect.
		/// </summary>
		/// <returns></returns>
		public bool DisConnect_AfterSecurityException()
		{
			string sAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iPort = m_oNetworkProperties.DeviceNetwork_DataPort;
			try
			{
				StopCommunicationWatchDog();
				System.Diagnostics.Trace.Write("DisConnect(): Verbindung wird jetzt getrennt von SBO..-M:" + 
					sAddress + ":" + iPort.ToString() + "\r\n");
				if (this.DataSocket_DisConnect() == true)
					return true;
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.Write("DisConnect(): Exception bei Verbindungstrennung von SBO..-M:" + 
					sAddress + ":" + iPort.ToString() + "\r\n");
				throw new DeviceCommunicationException(null, "Cound not disconnect Connection", exc);
			}
			return false;
		}
		/// <summary>
		/// So sendet man über die Kommandoebene (mit WRITE Komando / Data Package) ein Passwort für den Device
		/// Geräte-Dialog (Parameter Settings, SBO/D/C/H/M), und auch alle normalen Parameter (SBO/B/C/H/M) werden damit
		/// freigeschaltet und sind abakannt. sonst meldet das System nur noch "does not exists !".
		/// Die Device Set -> IP_Adresse muss mit der IP-Address
		/// aus den Connect-Parametern übereinstimmen, sonst wird das nicht akzeptiert !  
		/// </summary>
		/// <param name="baCurrentPassword"></param>
		/// <param name="baNewPassword"></param>
		/// <returns></returns> 
		public bool SendPassword(Byte[] baCurrentPassword, Byte[] baNewPassword)
		{
			if ( (baCurrentPassword == null) || 
				 (baNewPassword == null) )
				 return false;
			// Payload layout: uint length and bytes of the old password, then uint length and
			// bytes of the new one. Passwords of 4 and 6 bytes give 4+4+4+6 = 18 bytes.
			int iSize = 4 + baCurrentPassword.Length + 4 + baNewPassword.Length;
			byte[] baData = new Byte[iSize];
			System.IO.MemoryStream oMemoryStream = null;
			System.IO.BinaryWriter oBinWriter    = null;
				
			// Serialize the command arguments
			oMemoryStream = new System.IO.MemoryStream( baData,  0,  baData.Length);
			oBinWriter    = new System.IO.BinaryWriter(oMemoryStream);
			// write the old pwd
			uint uiSize   = (uint)baCurrentPassword.Length;
			oBinWriter.Write(uiSize);
			oBinWriter.Write(baCurrentPassword);
			// write the new pwd
			uiSize   = (uint)baNewPassword.Length;
			oBinWriter.Write(uiSize);
			oBinWriter.Write(baNewPassword);
			oBinWriter.Close();
			oMemoryStream.Close();
			
			DeviceManager_CommandPackage oPwdPacket = new DeviceManager_CommandPackage("PASSWD");
			oPwdPacket.Data = baData;			
			try
			{
				// The device's refusals thrown inside this try pass on to the caller as they are.
				// Only a failed transfer reaches the caller as a Password Timeout SecurityException.
				if (oPwdPacket.SendPackage(this) == false)
				{
				    if ( (oPwdPacket.ErrorReply[0] == 0x11) &&
						 (oPwdPacket.ErrorReply[1] == 0x11) )
						 throw new SecurityException(1, "Invalid Password");
					throw new DeviceException (null, "Could not send password to device");
				}
			}
			catch (Exception exc)
			{
				if ( (exc is SecurityException) || (exc is DeviceException) )
					throw;
				throw new SecurityException(2,
					"Password Timeout");
			}

			return true;
		}
		/// <summary>
		/// SEnds a Reboot comm package with the according reset-type. Note: After sending the reboot command, the device module
		/// will close its network interfaces, so there is no more way to change or setup a device via TORNETOR after this. Not even this
		/// method itselfs works then.
		/// </summary>
		/// <param name="iResetType">Use types from SBOXM_000_Basic_Constants in the App_Hardware domain: RESETTYPE_??? values.</param>
		/// <param name="iRebootDelay">Use Milliseconds for the reboot delay, the larger the secure.</param>
		/// <returns></returns>
		public bool SendReset(int iResetType, int iRebootDelay)
		{
			// Payload layout: two little-endian Int32 values, reset type then delay in
			// milliseconds, 8 bytes in total.
			int iSize = 8;
			byte[] baData = new Byte[iSize];
			System.IO.MemoryStream oMemoryStream = null;
			System.IO.BinaryWriter oBinWriter    = null;
				
			// Serialize the command arguments
			oMemoryStream = new System.IO.MemoryStream( baData,  0,  baData.Length);
			oBinWriter    = new System.IO.BinaryWriter(oMemoryStream);
			oBinWriter.Write(iResetType);
			oBinWriter.Write(iRebootDelay);
			oBinWriter.Close();
			oMemoryStream.Close();
			
			DeviceManager_CommandPackage oci = new DeviceManager_CommandPackage("RESET_");
			oci.Data = baData;			
			try
			{
				if (oci.SendPackage(this) == false)
					return false;
			}
			catch(Exception exc)
			{
				throw new DeviceException(null, "Could not send rebbot ", exc);				
			}
			return true;
		}
		#endregion

		#region Communication Watchdog
		/// <summary>
		/// For our long term communiation watchdog - if the device gets disconnected while working, we will try a ping...
		/// WARNING: Disconnecting via network while this WatchDogtimeris still alive we will generate uuuges comTimeouts !!! 
		/// The watchdog routine must get quited/ be destroyed before disconnect !
		/// </summary>
		public void StartCommunicationWatchDog()
		{
			// The stop flag is cleared on every call, but a new timer is only created when none
			// exists, so repeated starts never stack timers.
			m_bDoStopCommunicationWatchDog = false;

			if (m_oCommunicationWatchDogTimer == null)
			{
				TimerCallback oTimerCallback = new TimerCallback(CommunicationWatchDog);
				// The first tick and the period both use the watchdog timeout. The value is cast
				// to int milliseconds, so it must fit that range.
				m_oCommunicationWatchDogTimer  =new Timer(oTimerCallback, null,
					(int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds);
			}
		}
		public void StopCommunicationWatchDog()
		{
			try
			{
				m_bDoStopCommunicationWatchDog = true;

				if (m_oCommunicationWatchDogTimer != null)
				{
					// Change(0,5) reschedules the timer just before it is disposed. Any callback
					// it triggers returns at once because the stop flag is already set above.
					m_oCommunicationWatchDogTimer.Change(0,5);
                    m_oCommunicationWatchDogTimer.Dispose();
					m_oCommunicationWatchDogTimer = null;
				}
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine("StopCommunicationWatchDog" + exc.Message);
				m_oCommunicationWatchDogTimer = null;
			}
		}

		System.TimeSpan m_oCommunicationWatchDogTimeOut;
		bool m_bCommunicationWatchDog_InProgress;
		protected bool m_bDoStopCommunicationWatchDog;

		Timer m_oCommunicationWatchDogTimer;
		void CommunicationWatchDog(Object oObject)
		{
			// This flag is checked before anything else because a callback already queued by the
			// timer can still fire after StopCommunicationWatchDog has disposed the timer.
			if (m_bDoStopCommunicationWatchDog)
			{
				System.Diagnostics.Trace.WriteLine ("###> CommunicationWatchDog was activated, but StopCommunicationWatchDog == true: "
					+ DateTime.Now.ToString());
				return;
			}
 			//
			// Prevent further WatchDogs whild this exists
			//
			lock (this)
			{
				if (m_bCommunicationWatchDog_InProgress)
				{
					System.Diagnostics.Trace.WriteLine ("###> CommunicationWatchDog was activated, but previous is still in progress at: "
						+ DateTime.Now.ToString());
					return;
				}
				m_bCommunicationWatchDog_InProgress = true;
			}
			try
			{
				// The 100 ms pause runs before the idle check, so a transfer that starts meanwhile
				// updates LastCommunicationTime and the ping is skipped.
				Thread.Sleep(100);
				TimeSpan oTimeDiffToLastCommunication = DateTime.Now - this.LastCommunicationTime;
				// Only Test if there was no communcation within the watchdog timeout (less half a second)...
				if (oTimeDiffToLastCommunication >= m_oCommunicationWatchDogTimeOut - new TimeSpan(5000000))
				{
					bool bQueryStatusOk = false;
					try
					{
						// A locked socket means another thread is busy with a transfer, so that
						// traffic counts as proof of life. Waiting on the mutex from here could
						// block behind that transfer, so the state is only probed.
						if (this.IsDataSocket_Locked() )
						{
							// in use, i had deadloakc here, so we assume ok, but should still try another time.
							bQueryStatusOk = true;
							System.Diagnostics.Trace.WriteLine ("###> CommunicationWatchDog was activated, but IsDataSocket_Locked at: "
								+ DateTime.Now.ToString());
						}
						else
						{
							System.Diagnostics.Trace.WriteLine ("--> CommunicationWatchDog was activated, sending Ping at: "
								+ DateTime.Now.ToString() + 
								" Timediff to last: "
								+ oTimeDiffToLastCommunication.ToString());

							DeviceManager_DataPackage oDeviceManager_DataPackage = new DeviceManager_DataPackage("STATUS");
							bQueryStatusOk = oDeviceManager_DataPackage.RequestPackage(this);
							oDeviceManager_DataPackage.Dispose();
							if (bQueryStatusOk == false)
								System.Diagnostics.Trace.WriteLine ("###> CommunicationWatchDog Ping failed at: "
									+ DateTime.Now.ToString());
						}
					}
					catch (Exception exc)
					{
						bQueryStatusOk = false;
						System.Diagnostics.Trace.WriteLine ("###> CommunicationWatchDog Ping failed with Exception at: "
							+ DateTime.Now.ToString() + 
							"\r\nException raised:\r\n" + exc.Message);
					}
					if (!bQueryStatusOk)
						if (!m_bDoStopCommunicationWatchDog)
							System.Diagnostics.Trace.WriteLine ("###> CommunicationWatchDog Device not OK, raising CommunicationError at: "
													   + DateTime.Now.ToString());
				}
				else
				{
					System.Diagnostics.Trace.WriteLine ("###> CommunicationWatchDog was activated, but oTimeDiffToLastCommunication is: "
						+ oTimeDiffToLastCommunication.ToString());
				}
			}
			finally
			{
				m_bCommunicationWatchDog_InProgress = false;
			}
		}
		#endregion
	}
}
