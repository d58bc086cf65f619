/*
 * Keeps one TCP connection to a device and exchanges binary payloads over it as HTTP-style
 * requests and replies. Each transfer writes a POST header with Content-Length and the payload,
 * then parses a "200 OK" reply and reads exactly the body size it announces. One mutex serialises
 * use of the shared stream: DataSocket_Lock hands the stream out, DataSocket_Unlock releases it,
 * and transfers, the watchdog and disconnect all go through that mutex. Connect opens the socket
 * and sends a SYNCRO command package; login, password change, reset and logout are further command
 * packages sent through this object. A timer-driven watchdog requests a STATUS package once
 * nothing has been exchanged for about four seconds.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class DeviceManager_Communicator_TCPIP : IDevice_Communicator
	{
		private DeviceManager m_oDeviceManager;
		/// <summary>
		/// Never null: the first constructor leaves it at the defaults of Device_NetworkProperties,
		/// and the second fills it through CopyFrom from the caller's interface.
		/// </summary>
		private Device_NetworkProperties m_oNetworkProperties = new Device_NetworkProperties();

		/// <summary>
		/// Set once a TCP connect succeeds, and cleared by DataSocket_DisConnect and by failed
		/// connects; Status, DataSocket_Lock and TransmitData check it before touching the stream.
		/// </summary>
		protected bool m_bIsConnected;
		protected bool m_bIsDisposed;
		/// <summary>
		/// Serialises access to m_oDataStream so only one request/reply runs at a time.
		/// DataSocket_DisConnect closes it and creates a new instance, while Dispose closes it and
		/// sets it to null.
		/// </summary>
		private Mutex m_oMutexDataSocket = new Mutex();
		private TcpClient m_oTCPDataSocket;
		private NetworkStream m_oDataStream;

		/// <summary>
		/// Time of the last socket activity, read through LastCommunicationTime by the watchdog to
		/// decide whether a ping is due.
		/// </summary>
		protected DateTime m_oLastDataTime = DateTime.Now;

		public DeviceManager_Communicator_TCPIP(DeviceManager oDeviceManager) 
		{
			if (oDeviceManager == null)
			{
				throw new ArgumentNullException("DeviceManager oDeviceManager", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");
			}
			m_oDeviceManager = oDeviceManager;
		}

		public DeviceManager_Communicator_TCPIP(DeviceManager oDeviceManager, IDevice_NetworkProperties itfNetworkProperties) 
		{
			if (oDeviceManager == null)
			{
				throw new ArgumentNullException("DeviceManager oDeviceManager", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");
			}
			if (itfNetworkProperties == null)
			{
				throw new ArgumentNullException("IDevice_NetworkProperties itfNetworkProperties", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");
			}
			m_oDeviceManager = oDeviceManager;
			m_oNetworkProperties.CopyFrom(itfNetworkProperties);
		}

		// Destructor/Finalize
		~DeviceManager_Communicator_TCPIP()
		{
			// The finalizer runs the same cleanup as Dispose, including the mutex wait of up to 5
			// * TimeOut ms inside DataSocket_DisConnect.
			Dispose();
		}

		public void Dispose()
		{
			// A second call returns at once, so an explicit Dispose followed by the finalizer does
			// the cleanup only once.
			if (m_bIsDisposed)
			{
				return;
			}

			// DataSocket_DisConnect itself closes the mutex and creates a new one, and that new
			// instance is then closed below.
			DataSocket_DisConnect();

			if (m_oMutexDataSocket != null)
			{
				try {
					m_oMutexDataSocket.Close();
				}
				catch (Exception exc1)
				{
					Trace.WriteLine("Device_Communicator_TCPIP Dispose(): Exception when cleaning up Mutex: " + exc1.ToString());
				}
				m_oMutexDataSocket = null;
			}

			m_oDeviceManager = null;

			m_bIsDisposed = true;
		}

		public bool IsDisposed()
		{
			return m_bIsDisposed;
		}

		public eDevice_CommunicatorStatus Status
		{
			get
			{
				// Derived only from m_bIsConnected; the socket itself is not checked here.
				if (!m_bIsConnected)
				{
					return eDevice_CommunicatorStatus.Offline;
				}
				return eDevice_CommunicatorStatus.OK_Online;
			}
		}

		/// <summary>
		/// Four seconds. It is the watchdog timer's due time and period and, minus 500 ms, the idle
		/// time after which a ping is sent.
		/// </summary>
		private TimeSpan m_oCommunicationWatchDogTimeOut = new TimeSpan(0,0,4);
		/// <summary>
		/// Used as a millisecond base. With TimeOut = 1000, the connect abort fires after 3000 ms,
		/// send and receive timeouts are 2000 ms, disconnect waits 5000 ms for the mutex and
		/// DataSocket_Lock waits 20000 ms.
		/// </summary>
		public int TimeOut
		{
			get
			{
				return m_oNetworkProperties.TimeOut;
			}
		}

		public bool IsDataSocket_Locked()
		{
			bool bIsLocked = true;
			// Probes without blocking: a mutex that can be taken at once is released again
			// immediately and counts as free. Because a Mutex is reentrant, a thread that already
			// holds it also gets false.
			if (m_oMutexDataSocket.WaitOne(0, false))
			{
				bIsLocked = false;
				m_oMutexDataSocket.ReleaseMutex();
			}
			return bIsLocked;
		}

		/// <summary>
		/// Builds the socket and the stream as needed and returns true only when a readable and
		/// writable stream exists. Every failure path ends in the cleanup at the bottom, which
		/// nulls both and clears m_bIsConnected.
		/// </summary>
		protected bool DataSocket_Connect()
		{
			string szAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iDataPort = m_oNetworkProperties.DeviceNetwork_DataPort;
			try 
			{
				// A new TcpClient is built only when none exists; an existing client is kept and
				// only its stream is recreated if it is missing.
				if (m_oTCPDataSocket == null)
				{
					TimerCallback oTimerCallback = new TimerCallback(DataSocketConnectTimer);
					// One-shot timer (period 0) that runs DataSocketConnectTimer after TimeOut * 3
					// ms. If no connection is flagged by then, it closes the client, aborting a
					// Connect that is still blocking.
					Timer oTimer = new Timer(oTimerCallback, null, TimeOut * 3, 0);

					Trace.WriteLine("DataSocket_Connect: Erstelle neue Verbindung");

					// A stream left from an earlier socket is flushed and closed before the new
					// client is built.
					if (m_oDataStream != null)
					{
						Trace.WriteLine("### DataSocket_Connect: Lösche alten Stream");
						try 
						{
							m_oDataStream.Flush();
							m_oDataStream.Close();
						} 
						catch (Exception exc3)
						{
							Trace.WriteLine("Closing stream to creat a new socket, but exception: " + exc3.ToString());
						}
						m_oDataStream = null;
					}

					try 
					{
						m_oTCPDataSocket = new TcpClient();
						m_oTCPDataSocket.ReceiveTimeout = TimeOut * 2;
						m_oTCPDataSocket.SendTimeout = TimeOut * 2; // Diese Zeitenwählen dürfen nicht zu kurz gewählt werden, da unter Vollastbetrieb stockende Kommunikation vorkommt.
						Trace.WriteLine("DataSocket_Connect: Connect Socket auf: " + szAddress + "   bei: " + DateTime.Now);
						IPAddress oIpAddress = null;
						try 
						{
							// Text that parses as an IP address is connected to directly; any
							// other text goes to Connect(string, int), which resolves it as a host
							// name.
							oIpAddress = IPAddress.Parse(szAddress);
						} 
						catch 
						{
							Trace.WriteLine("Not a valid IP address !");
							oIpAddress = null;
						}

						if (oIpAddress != null)
						{
							m_oTCPDataSocket.Connect(oIpAddress, iDataPort);
						}
						else
						{
							m_oTCPDataSocket.Connect(szAddress, iDataPort);
						}
						// Setting the flag here makes the abort timer leave an established client
						// alone if it fires later.
						m_bIsConnected = true;
					}
					catch (Exception exc1)
					{
						Trace.WriteLine("Exception when created a new socket:    bei: " + DateTime.Now + "\r\n" + exc1.ToString());
						m_bIsConnected = false;
						m_oTCPDataSocket = null;
						GC.Collect();
					}
					// The abort timer is disposed whether the connect succeeded or failed.
					oTimer.Dispose();
					oTimer = null;
				}

				// Also reached when an existing client has no stream. If the stream cannot be
				// obtained, the client is closed and dropped, so the next call starts with a new
				// one.
				if (m_oDataStream == null && m_oTCPDataSocket != null)
				{
					Trace.Write("DataSocket_Connect: Erstelle neuen Stream auf neuem erstellen Socket\r\n");
					try 
					{
						m_oDataStream = m_oTCPDataSocket.GetStream();
					} 
					catch (Exception exc2)
					{
						Trace.WriteLine("Exception when created a new stream for the socket: " + exc2.ToString());
						m_oDataStream = null;
						m_oTCPDataSocket.Close();
						m_oTCPDataSocket = null;
						GC.Collect();
					}
				}
			
				// Success needs a stream that can both read and write. The activity time is
				// stamped so the watchdog does not ping right after connecting.
				if (m_oDataStream != null && m_oDataStream.CanRead && m_oDataStream.CanWrite)
				{
					LastCommunicationTime = DateTime.Now;
					m_bIsConnected = true;
					return true;
				}
			}
			catch (Exception exc4)
			{
				Trace.WriteLine("DataSocket_Connect: Exception " + exc4.ToString());
			}

			// Common failure exit, also reached after an exception or when the stream is unusable.
			Trace.WriteLine("DataSocket_Connect: Neues Socket erstellen ist fehlgeschlagen");
			m_oDataStream = null;
			m_oTCPDataSocket = null;
			m_bIsConnected = false;
			GC.Collect();
			return false;
		}

		/// <summary>
		/// Runs on a thread-pool thread TimeOut * 3 ms after the connect starts, and acts only when
		/// no connection is flagged and a client exists. Linger is switched off before Close, so
		/// Close does not wait for unsent data.
		/// </summary>
		void DataSocketConnectTimer(Object oObject)
		{
			try 
			{
				if (!m_bIsConnected && m_oTCPDataSocket != null)
				{
					m_oTCPDataSocket.NoDelay = true;
					m_oTCPDataSocket.LingerState = new LingerOption(false, 0);		// No wait till end	
					Trace.WriteLine("DataSocketConnectTimer: DataSocketConnectTimer: Close() bei: " + DateTime.Now);
					m_oTCPDataSocket.Close();
					m_oTCPDataSocket = null;
					m_bIsConnected = false;
					GC.Collect();
				}
			}
			catch (Exception exc1)
			{
				Trace.WriteLine(exc1.ToString());
			}
		}


		/// <summary>
		/// Clears m_bIsConnected first, so new DataSocket_Lock and TransmitData calls return null
		/// at once; then closes the stream and the socket. Returns false if any close threw, and
		/// always ends with a fresh mutex.
		/// </summary>
		protected bool DataSocket_DisConnect()
		{
			m_bIsConnected = false;

			bool bOk = true;
			// Waits up to 5 * TimeOut ms for the mutex so a running transfer can finish first. If
			// the wait times out, the stream is closed anyway, and the thread using it gets an
			// exception on its next read or write.
			if (m_oDataStream != null)
			{
				// Mutex-Besatzung auf unbestimmte Zeit ebenfalls sperren

				if (m_oMutexDataSocket.WaitOne(5 * TimeOut, false))
				{
					// Checked again because the stream may have been cleared while this thread
					// waited.
					if (m_oDataStream != null)
					{
						try 
						{
							m_oDataStream.Flush();
							m_oDataStream.Close();
						}
						catch (Exception exc1)
						{
							Trace.WriteLine("DataSocket_DisConnect: Closing stream to disconnect the socket, but exception: " + exc1.ToString());
							bOk = false;
						}

						m_oDataStream = null;
					}
				}
				else
				{
					Trace.WriteLine("DataSocket_DisConnect: Stream wurde benutzt (timeout) , trotzdem Stream nun schliessen - irgendow kann nun eine Exception entstehen !");
					try 
					{
						m_oDataStream.Flush();
						m_oDataStream.Close();
					}
					catch (Exception exc1)
					{
						Trace.WriteLine("DataSocket_DisConnect: Closing stream WITHOUT mutex lock to disconnect the socket, but exception: " + exc1.ToString());
						bOk = false;
					}

					m_oDataStream = null;
				}
			}

			if (m_oTCPDataSocket != null)
			{
				Trace.WriteLine("DataSocket_DisConnect: Schliesse Socket");
				try 
				{
					m_oTCPDataSocket.Close();
				} 
				catch 
				{
					bOk = false;
				}
				m_oTCPDataSocket = null;
			}

			try 
			{
				// Later DataSocket_Lock calls wait on the new instance. A DataSocket_Unlock from a
				// thread that locked the old mutex then fails, and that failure is only traced.
				m_oMutexDataSocket.Close();
			}
			catch (Exception exc1)
			{
				Trace.WriteLine("DataSocket_DisConnect: Exception when cleaning up Mutex: " + exc1.ToString());
			}

			m_oMutexDataSocket = new Mutex();
			GC.Collect();
			return bOk;
		}

		/// <summary>
		/// Returns the shared stream with the mutex held. It returns null without holding the mutex
		/// when not connected, when the wait of 20 * TimeOut ms times out, or when the stream can
		/// no longer read and write. A non-null result must be paired with DataSocket_Unlock on the
		/// same thread, as TransmitData does in its finally block.
		/// </summary>
		public NetworkStream DataSocket_Lock()
		{
			if (!m_bIsConnected)
				return null;

			NetworkStream oStream = null;

			try 
			{
				if (m_oMutexDataSocket.WaitOne(20 * TimeOut, false))
				{
					if (m_oDataStream != null && m_oDataStream.CanRead && m_oDataStream.CanWrite)
					{
						oStream = m_oDataStream;
					}
					else
					{
						DataSocket_Unlock();
					}
				}
				else
				{
					Trace.WriteLine("DataSocket_Lock: Stream wurde nicht erstellt, da ein anderer Thread die Mutex länger als den Timeout gelockt hat");
				}
			}
			catch (Exception exc1)
			{
				// The mutex is released before the DeviceCommunicationException is thrown; if it
				// was never taken, the release fails and is only traced.
				DataSocket_Unlock();
				Trace.WriteLine("DataSocket_Lock(): Cound not get Stream: "+ exc1.ToString());
				throw new DeviceCommunicationException(null, "Cound not get Stream", exc1);
			}
			return oStream;
		}

		/// <summary>
		/// Failures, such as releasing a mutex this thread does not own, are traced and swallowed,
		/// so callers can call this unconditionally.
		/// </summary>
		public void DataSocket_Unlock()
		{
			try 
			{
				m_oMutexDataSocket.ReleaseMutex();
			}
			catch (Exception exc1)
			{
				Trace.WriteLine("DataSocket_Unlock: " + exc1.Message);
			}
		}

		public byte[] SendData(byte[] baSendData) 
		{
			return TransmitData(baSendData);
		}

		public byte[] RequestData(byte[] baRequestData) 
		{
			return TransmitData(baRequestData);
		}

		/// <summary>
		/// Returns null without touching the socket when not connected or when the payload is null
		/// or empty. Otherwise it returns the body of a 200 OK reply, or null if the reply lacks
		/// the expected fields or the peer closes during the body. Every exception leaves wrapped
		/// in a DeviceCommunicationException.
		/// </summary>
		protected byte[] TransmitData(byte[] baTransmitData) 
		{
			byte[] baReceivedData = null;
			if (!m_bIsConnected) 
			{
				return baReceivedData;
			}
			if (baTransmitData == null)
			{
				return baReceivedData;
			}
			int iSendingDataSize = baTransmitData.GetLength(0);
			if (iSendingDataSize <= 0) 
			{
				return baReceivedData;
			}
			NetworkStream oStream = null;
			try 
			{	
				oStream = DataSocket_Lock();
				if (oStream == null)
					return baReceivedData;

				// Plain ASCII header: the POST line, an octet-stream content type, the payload
				// size in decimal and an empty line. For a 10-byte payload the length line reads
				// "Content-Length: 10".
				string szHttpHeader = "";
				szHttpHeader += "POST /TORNETOR_MA HTTP/1.1\r\n";
				szHttpHeader += "Content-Type: application/octet-stream\r\n";
				szHttpHeader += "Content-Length: ";
				szHttpHeader += iSendingDataSize.ToString();
				szHttpHeader += "\r\n";		// end line is a CRLF		
				szHttpHeader += "\r\n";		// end of HTTP Header
				byte[] baSend_HttpHeader = new byte[szHttpHeader.Length];
				// Each char becomes one byte, which is exact only for ASCII text such as this
				// header.
				for (int i = 0; i < baSend_HttpHeader.Length; i++) 
				{
					baSend_HttpHeader[i] = (byte)(szHttpHeader[i]);
				}
				try 
				{	
					// Sende Header
					oStream.Write(baSend_HttpHeader, 0, baSend_HttpHeader.Length); // Losschicken
				} 
				catch (Exception exc1)
				{
					Trace.WriteLine("TransmitData() sending Header failed");
					throw new DeviceCommunicationException(null, "TransmitData Exception", exc1);
				}

				// Sende evtl. Datenpaket 

				int iRestWriteDataSize = iSendingDataSize;
				// The payload goes out in chunks of at most 16384 bytes, with a flush and an
				// activity stamp after each. A 40000-byte payload is sent as 16384, 16384 and 7232
				// bytes.
				int iWritePosInBuffer = 0;
				int iMaxPackageSize = 16384;
				int iNextPackageSize = 0;
				while (iRestWriteDataSize > 0)
				{
					if (iRestWriteDataSize > iMaxPackageSize)
					{
						iNextPackageSize = iMaxPackageSize;
					}
					else
					{
						iNextPackageSize = iRestWriteDataSize;
					}
					try 
					{	
						// Sende evtl. Datenpaket 
						oStream.Write(baTransmitData, iWritePosInBuffer, iNextPackageSize);	// Losschicken
						oStream.Flush();
					} 
					catch (Exception exc1)
					{
						Trace.WriteLine("TransmitData() sending TransmitData failed");
						throw new DeviceCommunicationException(null, "TransmitData Exception", exc1);
					}

					LastCommunicationTime = DateTime.Now;

					iWritePosInBuffer += iNextPackageSize; 
					iRestWriteDataSize -= iNextPackageSize;
				}
				// The buffer holds 150 bytes but at most 140 are used, so the reply header, plus
				// any body bytes arriving with it, must fit in 140 bytes to be parsed.
				byte[] baReceiveBuffer = new byte[150];

				string szHttpLogOkHeader1 = "";
				szHttpLogOkHeader1 += "HTTP/1.1 200 OK\r\n";
				string szHttpLogOkHeader2 = "";
				szHttpLogOkHeader2 += "Content-Length: ";
				string szHttpLogOkHeader_EndLine = "";
				szHttpLogOkHeader_EndLine += "\r\n";
				string szHttpLogOkHeader_EndHeader = "";
				szHttpLogOkHeader_EndHeader += "\r\n\r\n";

				int iContentSize = 0;
				string szReceivedFromHeader;
				int iIndex;
				int iIndex_Zwischenspeicher;
				int iIndex_End;
				string szTemp;

				int iBytesRead;

				// Reading continues until the blank line ending the header appears, 140 bytes are
				// collected, or a read returns nothing. A first read of exactly 140 bytes skips
				// the loop.
				iBytesRead = oStream.Read(baReceiveBuffer, 0, 140);
				while (iBytesRead > 0 && iBytesRead < 140 && System.Text.Encoding.ASCII.GetString(baReceiveBuffer, 0, iBytesRead).IndexOf(szHttpLogOkHeader_EndHeader) < 0)
				{
					int iHeaderBytesRead = oStream.Read(baReceiveBuffer, iBytesRead, 140 - iBytesRead);
					if (iHeaderBytesRead <= 0)
						break;
					iBytesRead += iHeaderBytesRead;
				}
				if (iBytesRead > 0)
				{
					LastCommunicationTime = DateTime.Now;
					szReceivedFromHeader = System.Text.Encoding.ASCII.GetString(baReceiveBuffer, 0, iBytesRead);

					//-----------------------------------------------------------------------------------
					// Check incoming message header
					//-----------------------------------------------------------------------------------
					
					iIndex_Zwischenspeicher = szReceivedFromHeader.IndexOf(szHttpLogOkHeader1);
					// Parsed in order: the status line, "Content-Length: " after it, the decimal
					// value up to the next CRLF, then the header end after that value. Each
					// missing step leaves the result null and is only traced, and a non-numeric
					// length makes Convert.ToInt32 throw.
					if (iIndex_Zwischenspeicher >= 0)
					{
						iIndex = iIndex_Zwischenspeicher;
						iIndex = szReceivedFromHeader.IndexOf(szHttpLogOkHeader2, iIndex);
						if (iIndex >= 0)
						{
							iIndex = iIndex + szHttpLogOkHeader2.Length;
							iIndex_End = szReceivedFromHeader.IndexOf(szHttpLogOkHeader_EndLine, iIndex);
							if (iIndex_End >= 0)
							{
								szTemp = szReceivedFromHeader.Substring(iIndex, iIndex_End-iIndex);
								iIndex = iIndex_End;
								iContentSize = Convert.ToInt32(szTemp);
							}

							// A missing Content-Length leaves iContentSize at 0, so no body is
							// read and null is returned.
							if (iContentSize > 0  &&  iContentSize < Int32.MaxValue)
							{
								iIndex_Zwischenspeicher = szReceivedFromHeader.IndexOf(szHttpLogOkHeader_EndHeader, iIndex);
								if (iIndex_Zwischenspeicher >= 0)
								{
									iIndex = iIndex_Zwischenspeicher + szHttpLogOkHeader_EndHeader.Length;

									//------------------------------------------------------------------------
									// Read given data. Sometimes reading a bigger amount of data failed
									//------------------------------------------------------------------------
									try 
									{
										//-------------------------------------------------------------------------------
										// read data by parts of 65536 bytes to avoid problems with high datarates
										//-------------------------------------------------------------------------------
										int iMaxReadBytes = 65536;
										// Body bytes that arrived with the header are copied
										// first. Example: 140 bytes read, header ending at index
										// 100 and Content-Length 500 copy 40 bytes, and the loop
										// reads the other 460 in requests of at most 65536 bytes.
										baReceivedData = new byte[iContentSize];
										int iBytes_FromHeader = iBytesRead - iIndex;
										int iRestSizeToRead = iContentSize - iBytes_FromHeader;
										int iWishedIncomingSize = 0;
										if (iBytes_FromHeader > 0)									// Copy data Data after Header
										{
											Array.Copy(baReceiveBuffer, iIndex, baReceivedData, 0, iBytes_FromHeader);
										}
										while (iRestSizeToRead > 0)
										{
											if (iRestSizeToRead > iMaxReadBytes)
											{
												iWishedIncomingSize = iMaxReadBytes;
											}
											else
											{
												iWishedIncomingSize = iRestSizeToRead;
											}
						
											iBytesRead = 0;
											for (int iRetryEventually = 0; iRetryEventually < 3; iRetryEventually++)		// DIRTY FIX: Error: Read or write operation did not started, no data read or sent
											{																				// Sometimes reading data, ends with this error
												try 
												{
													// Each request gets up to three read attempts: a
													// successful read leaves the retry loop, and the
													// third failure rethrows. A short read only advances
													// the offset by the bytes actually read.
													iBytesRead = oStream.Read(baReceivedData, iBytes_FromHeader, iWishedIncomingSize);
													iRetryEventually = 3;
													break;
												}
												catch (Exception exc1)
												{
													// Sometimes reading data, ends with this error, but then later it's possible to read the rest
													Trace.WriteLine("TransmitData(): Inner Read retry " + iRetryEventually + " with " + exc1.ToString());	
													if (iRetryEventually == 2)	// 3 Tries -> (0...1...2)
													{
														Trace.WriteLine("TransmitData(): Inner Read completely failed, Abort now");	
														throw exc1;
													}
												}
											}
											LastCommunicationTime = DateTime.Now;
											// Zero bytes means the peer closed; the partial body
											// is dropped and null is returned.
											if (iBytesRead == 0)
											{
												baReceivedData = null;
												break;
											}
						
											iBytes_FromHeader += iBytesRead; // Index nachstellen
											iRestSizeToRead -= iBytesRead; 
										}
									}
									catch (Exception exc26)
									{
										// The partial result is cleared and the exception
										// rethrown, so the outer catch wraps it.
										Trace.WriteLine("TransmitData: Innere Read Exception:" + exc26.ToString());
										baReceivedData = null;
										throw;
									}
								}
								else
								{
									Trace.WriteLine("TransmitData: Kein HTTP Headerende gefunden");
								}
							}
							else
							{
								Trace.WriteLine("TransmitData: Content size <= 0");
							}
						}
						else
						{
							Trace.WriteLine("TransmitData: Keine Content-Länge gefunden nach HTTP/1.1 200 OK");
						}
					}
					else
					{
						Trace.WriteLine("TransmitData: Kein HTTP/1.1 200 OK gefunden");
					}
				}
			} 
			catch (Exception exc1)
			{
				throw new DeviceCommunicationException(null, "TransmitData Exception", exc1);
			}
			finally
			{
				// The mutex is released only when DataSocket_Lock returned a stream, since a null
				// result means it is not held.
				if (oStream != null)
				{
					DataSocket_Unlock();
					oStream = null;
				}
			}
			return baReceivedData;
		}

		// for req/ack package

		public event EventHandler SendDataAsync_Ready; 

		/// <summary>
		/// Raises the event only when at least one handler is subscribed, and passes the sender
		/// through unchanged.
		/// </summary>
		public virtual void SendDataAsync_Ready_Raise(object sender, EventArgs e)
		{
			if (SendDataAsync_Ready != null)
			{  
				SendDataAsync_Ready(sender, e);
			}
		}

		/// <summary>
		/// Event for Communicator-Events. The RequestDataAsync_Ready-Delegate is raised from this class when the 
		/// received data from the device is processed.
		/// </summary>
		public event EventHandler RequestDataAsync_Ready;

		/// <summary>
		/// Same pattern for RequestDataAsync_Ready, with the requester as the event sender.
		/// </summary>
		public virtual void RequestDataAsync_Ready_Raise(object Requester, EventArgs e)
		{
			if (RequestDataAsync_Ready != null)
			{  
				RequestDataAsync_Ready(Requester, e);
			}
		}

		/// <summary>
		/// Transmit Data at Request/Response Basis, no need in this class,
		/// </summary>
		/// <param name="oSenderPackage"></param>
		/// <param name="oSendData"></param>
		/// <returns></returns>
		public virtual bool  BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
		{
			// Passes bIsRequest false; BeginnRequestDataAsync passes true, so one override of
			// BeginnTransmitDataAsync serves both.
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);
		}

		/// <summary>
		/// Transmit Data at Request/Response Basis, no need in this class,
		/// </summary>
		/// <param name="oSenderPackage"></param>
		/// <param name="oSendData"></param>
		/// <returns></returns>
		public virtual bool  BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
		{
			return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
		}

		/// <summary>
		/// Dummy for input data stream
		/// </summary>
		/// <param name="oTransmitDeviceCommandPackage"></param>
		/// <param name="oTransmitData"></param>
		/// <returns></returns>
		protected virtual bool BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, byte[] oTransmitData, bool bIsRequest)
		{
			// The base version starts nothing and reports false; a derived class may override it.
			return false;
		}

		/// <summary>
		/// Transmit Data at Request/Response Basis, no need in this class
		/// </summary>
		/// <returns></returns>
		public virtual bool EndSendDataAsync()
		{
			// Both End methods route to EndTransmitDataAsync, which returns false in this class.
			return EndTransmitDataAsync();
		}

		/// <summary>
		/// Transmit Data at Request/Response Basis, no need in this class
		/// </summary>
		/// <returns></returns>
		public virtual bool EndRequestDataAsync()
		{
			return EndTransmitDataAsync();
		}

		/// <summary>
		/// Dummy for input data stream
		/// </summary>
		/// <returns></returns>
		protected virtual bool EndTransmitDataAsync()
		{
			return false;
		}

		/// <summary>
		/// Transmit Data at Request/Response Basis, no need in this class
		/// </summary>
		/// <param name="baReceivedData"></param>
		/// <returns></returns>
		public virtual bool SendDataAsync_GetReceivedData(byte[] baReceivedData)
		{
			return false;
		}

		/// <summary>
		/// Transmit Data at Request/Response Basis, no need in this class
		/// </summary>
		/// <param name="baReceivedData"></param>
		/// <returns></returns>
		public virtual bool RequestDataAsync_GetReceivedData(byte[] baReceivedData)
		{
			return false;
		}

		/// <summary>
		/// Dummy for input data stream
		/// </summary>
		/// <param name="baReceivedData"></param>
		/// <returns></returns>
		protected virtual bool TransmitDataAsync_GetReceivedData(byte[] baReceivedData)
		{
			return false;
		}


		/// <summary>
		/// Written by DataSocket_Connect and after each send chunk and read in TransmitData;
		/// virtual, so a derived class can change how the time is kept.
		/// </summary>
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

		/// <summary>
		/// Throws DeviceCommunicationException when the socket cannot be opened. Returns false when
		/// the first SYNCRO package is rejected and throws when sending it raises; both paths close
		/// the socket again. The watchdog is not started here.
		/// </summary>
		public bool Connect()
		{
			string szAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iDataPort = m_oNetworkProperties.DeviceNetwork_DataPort;

			Trace.Write("Connect(): Erstelle Verbindung zu SBO..-M:" + szAddress + ":" + iDataPort + "\r\n");

			// connect Socket, and stream

			if (!DataSocket_Connect())
			{
				throw new DeviceCommunicationException(null, "Cound not connect Data Socket", null);
			}


			//Create package and write it

			DeviceManager_CommandPackage oSenderPackage = new DeviceManager_CommandPackage("SYNCRO");

			try
			{
				Trace.WriteLine("Connect(): Sende erstes CSYNCRO zu SBO..-M:" + szAddress + ":" + iDataPort);
				bool bResult = oSenderPackage.SendPackage(this);
				oSenderPackage.Dispose();
				oSenderPackage = null;
				if (!bResult)
				{
					Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist fehlgeschlagen bei:" + szAddress + ":" + iDataPort + "\r\n");
					DataSocket_DisConnect();
					return false;
				}			

			}
			catch(Exception e1)
			{
				Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist mit Exception fehlgeschlagen bei:" + szAddress + ":" + iDataPort + "\r\n");
				oSenderPackage.Dispose();
				oSenderPackage = null;
				DataSocket_DisConnect();
				throw new DeviceCommunicationException(null, "Cound not connect to Device", e1);
			}
			return true;
		}

		public void Send_Login(byte[] baDevicePassword) 
		{
			// Payload is a 4-byte length followed by the password bytes, with the int written
			// little-endian by BinaryWriter; a 6-byte password gives a 10-byte buffer.
			DeviceManager_CommandPackage oSenderPackage = new DeviceManager_CommandPackage("LOGIN_");

			// Loginpaket mit Password bei GlobalVariable-Klasse anfordern
			byte[] baOutBuffer = new Byte[4+baDevicePassword.Length];	// 4 for password length field
			// The MemoryStream wraps baOutBuffer directly, so the writer fills the array that
			// becomes the package data.
			MemoryStream oFifoMemStream = null;
			BinaryWriter oFifoMemStreamWriteBin = null; 
			oFifoMemStream = new MemoryStream(baOutBuffer, 0, baOutBuffer.Length);
	
			oFifoMemStreamWriteBin = new BinaryWriter(oFifoMemStream);                  // Daten-Objekt raus
			oFifoMemStreamWriteBin.Write(baDevicePassword.Length);
			oFifoMemStreamWriteBin.Write(baDevicePassword);

			oFifoMemStreamWriteBin.Close();
			oFifoMemStream.Close();
			oSenderPackage.Data = baOutBuffer;

			bool bResult = true;
			try 
			{
				// Any exception while sending is reported as SecurityException code 2, the same as
				// a timeout reply.
				bResult = oSenderPackage.SendPackage(this);
			}
			catch 
			{
				throw new SecurityException(2, "Password Timeout");
			}
		
			// On rejection, the first two ErrorReply bytes choose the SecurityException: 0x11 0x11
			// gives code 1, 0x22 0x22 code 2 and 0x33 0x33 code 3. Any other or shorter reply
			// gives a DeviceException.
			if (!bResult)
			{
				if (oSenderPackage.ErrorReply.Length >= 2)
				{
					if (oSenderPackage.ErrorReply[0] == 0x11  &&  oSenderPackage.ErrorReply[1] == 0x11)
					{
						throw new SecurityException(1, "Invalid Password");
					}

					if (oSenderPackage.ErrorReply[0] == 0x22  &&  oSenderPackage.ErrorReply[1] == 0x22)
					{
						throw new SecurityException(2, "Password Timeout");
					}

					if (oSenderPackage.ErrorReply[0] == 0x33  &&  oSenderPackage.ErrorReply[1] == 0x33)
					{
						throw new SecurityException(3, "Device used by other user");
					}
				}

				throw new DeviceException(null, "Could not send password to device");
			}
		}

		/// <summary>
		/// Stops the watchdog first so later timer ticks return without pinging. A failed LOGOUT is
		/// only traced, and the method throws only when closing the stream or socket reports an
		/// error.
		/// </summary>
		public bool DisConnect()
		{
			string szAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iDataPort = m_oNetworkProperties.DeviceNetwork_DataPort;

			StopCommunicationWatchDog();

			//----------------------------------------
			// end connection
			//----------------------------------------
			Trace.WriteLine("Send_Logout() Sende LOGOUT an Gerät !");

			try 
			{
				DeviceManager_CommandPackage oTransmitPackage = new DeviceManager_CommandPackage("LOGOUT");
				oTransmitPackage.SendPackage(this);
			}
			catch (Exception exc1)
			{
				Trace.WriteLine("Send_Logout() Cause exception: " + exc1.Message);
			}

			Trace.Write("DisConnect(): Verbindung wird jetzt getrennt von SBO..-M:" + szAddress + ":" + iDataPort + "\r\n");
			if (!DataSocket_DisConnect())
			{
				Trace.Write("DisConnect(): Exception bei Verbindungstrennung von SBO..-M:" + szAddress + ":" + iDataPort + "\r\n");
				throw new DeviceCommunicationException(null, "Cound not disconnect Connection", null);
			}
			return true;
		}


		/// <summary>
		/// Like DisConnect but without LOGOUT. Returns false instead of throwing when closing
		/// reports an error, and throws only if the sequence raises.
		/// </summary>
		public bool DisConnect_AfterSecurityException()
		{
			string szAddress = m_oNetworkProperties.DeviceNetwork_Address;
			int iDataPort = m_oNetworkProperties.DeviceNetwork_DataPort;

			try 
			{
				StopCommunicationWatchDog();

				//----------------------------------------
				// end connection
				//----------------------------------------
				Trace.Write("DisConnect(): Verbindung wird jetzt getrennt von SBO..-M:" + szAddress + ":" + iDataPort + "\r\n");
				if (DataSocket_DisConnect())
				{
					return true;
				}
			}
			catch (Exception exc1)
			{
				Trace.Write("DisConnect(): Exception bei Verbindungstrennung von SBO..-M:" + szAddress + ":" + iDataPort + "\r\n");
				throw new DeviceCommunicationException(null, "Cound not disconnect Connection", exc1);
			}
			return false;
		}
		
		public bool SendPassword(byte[] baCurrentPassword, byte[] baNewPassword) 
		{
			// If either password is null, nothing is sent and false is returned.
			if (baCurrentPassword == null || baNewPassword == null)
			{
				return false;
			}
			// Paket mit Password bei GlobalVariable-Klasse anfordern
			int iMemSize = 4 + baCurrentPassword.Length + 4 + baNewPassword.Length;
			// Layout: uint length, current password, uint length, new password. Passwords of 5 and
			// 7 bytes give 4 + 5 + 4 + 7 = 20 bytes.
			byte[] baOutBuffer = new Byte[iMemSize];
			MemoryStream oFifoMemStream = null;
			BinaryWriter oFifoMemStreamWriteBin = null; 
			oFifoMemStream = new MemoryStream(baOutBuffer, 0, baOutBuffer.Length);
	
			oFifoMemStreamWriteBin = new BinaryWriter(oFifoMemStream);                  // Daten-Objekt raus
			uint uiSize = (uint)baCurrentPassword.Length;
			oFifoMemStreamWriteBin.Write(uiSize);
			oFifoMemStreamWriteBin.Write(baCurrentPassword);
			uiSize = (uint)baNewPassword.Length;
			oFifoMemStreamWriteBin.Write(uiSize);
			oFifoMemStreamWriteBin.Write(baNewPassword);

			oFifoMemStreamWriteBin.Close();
			oFifoMemStream.Close();

			// Paket erstellen

			DeviceManager_CommandPackage oSenderPackage = new DeviceManager_CommandPackage("PASSWD");
			oSenderPackage.Data = baOutBuffer;
			
			bool bResult = true;
			try 
			{
				bResult = oSenderPackage.SendPackage(this);
			}
			catch
			{
				throw new SecurityException(2, "Password Timeout");
			}

			if (!bResult)
			{
				// Only a 0x11 0x11 reply maps to SecurityException code 1; every other rejection
				// is a DeviceException.
				if (oSenderPackage.ErrorReply.Length >= 2  &&  oSenderPackage.ErrorReply[0] == 0x11  &&  oSenderPackage.ErrorReply[1] == 0x11)
				{
					throw new SecurityException(1, "Invalid Password");
				}
				throw new DeviceException(null, "Could not send password to device");
			}

			return true;
		}

		public bool SendReset(int iResetType, int iRebootDelay) 
		{
			// Paket mit Password bei GlobalVariable-Klasse anfordern
			int iMemSize = 8;
			// Eight bytes: the reset type, then the reboot delay, each as a little-endian Int32.
			byte[] baOutBuffer = new Byte[iMemSize];
			MemoryStream oFifoMemStream = null;
			BinaryWriter oFifoMemStreamWriteBin = null; 
			oFifoMemStream = new MemoryStream(baOutBuffer, 0, baOutBuffer.Length);
	
			oFifoMemStreamWriteBin = new BinaryWriter(oFifoMemStream);                  // Daten-Objekt raus
			oFifoMemStreamWriteBin.Write(iResetType);
			oFifoMemStreamWriteBin.Write(iRebootDelay);

			oFifoMemStreamWriteBin.Close();
			oFifoMemStream.Close();

			// Paket erstellen

			DeviceManager_CommandPackage oSenderPackage = new DeviceManager_CommandPackage("RESET_");
			oSenderPackage.Data = baOutBuffer;
			
			try 
			{
				// A rejected package returns false; an exception becomes a DeviceException
				// carrying it as inner exception.
				if (!oSenderPackage.SendPackage(this))
				{
					return false;
				}
			}
			catch (Exception exc1)
			{
				throw new DeviceException(null, "Could not send rebbot ", exc1);
			}

			return true;
		}


		/// <summary>
		/// Set by StopCommunicationWatchDog and checked by the callback at entry and before its
		/// final trace, so ticks queued while stopping do nothing.
		/// </summary>
		protected bool m_bDoStopCommunicationWatchDog;
		Timer			m_oCommunicationWatchDogTimer = null;
		/// <summary>
		/// Set under lock(this), so a tick cannot overlap one that is still running.
		/// </summary>
		bool			m_bCommunicationWatchDog_InProgress = false;

		/// <summary>
		/// Clears the stop flag and creates the timer only if none exists, with a due time and
		/// period of 4000 ms; a second call keeps the first timer.
		/// </summary>
		public void StartCommunicationWatchDog()
		{
			m_bDoStopCommunicationWatchDog = false;
			if (m_oCommunicationWatchDogTimer == null)
			{
				TimerCallback oTimerCallback = new TimerCallback(CommunicationWatchDog);
				m_oCommunicationWatchDogTimer = new Timer(oTimerCallback, null, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds);
			}
		}

		/// <summary>
		/// The stop flag is set before the timer is touched, so ticks fired by Change(0, 5) or
		/// already queued return at once. The timer is then disposed and dropped, and a later Start
		/// builds a new one.
		/// </summary>
		public void StopCommunicationWatchDog()
		{
			try 
			{
				m_bDoStopCommunicationWatchDog = true;
				if (m_oCommunicationWatchDogTimer != null)
				{
					m_oCommunicationWatchDogTimer.Change(0, 5);
					m_oCommunicationWatchDogTimer.Dispose();
					m_oCommunicationWatchDogTimer = null;
				}
			}
			catch (Exception exc1)
			{
				Trace.WriteLine("StopCommunicationWatchDog" + exc1.Message);
				m_oCommunicationWatchDogTimer = null;
			}
		}

		private void CommunicationWatchDog(Object oObject)
		{
			// Falls zwischenzeitlich Stop-Kommando vom Hauptthread gesendet wurde, nicht weitermachen
			if (m_bDoStopCommunicationWatchDog)
			{
				Trace.WriteLine("###> CommunicationWatchDog was activated, but StopCommunicationWatchDog == true: " + DateTime.Now.ToString());
				return;
			}

			// Wenn Timer nochmal wärend Bearbeitung reinkommt, den neuen Event ignorieren
			lock(this) 
			{
				// Test and set happen under one lock, so of two overlapping ticks only one
				// proceeds. The flag is cleared in finally, even if the ping throws.
				if (m_bCommunicationWatchDog_InProgress)
				{
					Trace.WriteLine("###> CommunicationWatchDog was activated, but previous is still in progress at: " + DateTime.Now.ToString());
					return;
				}
				m_bCommunicationWatchDog_InProgress = true;
			}

			try 
			{
				Thread.Sleep(100);
				TimeSpan oTimeDiffToLastCommunication = DateTime.Now - LastCommunicationTime;
				// The threshold is 4 s minus 500 ms, i.e. 3.5 s. If the last exchange was 3.6 s
				// ago a ping is considered; if it was 2 s ago, the tick only traces.
				if (oTimeDiffToLastCommunication >= (m_oCommunicationWatchDogTimeOut - new TimeSpan(0, 0, 0, 0, 500)))
				{
					bool bResult = false;
					try 
					{
						// A held mutex means a transfer is running, so no ping is sent and the
						// result counts as success.
						if (IsDataSocket_Locked())
						{
							bResult = true;
							Trace.WriteLine("###> CommunicationWatchDog was activated, but IsDataSocket_Locked at: " + DateTime.Now.ToString() );
						}
						else
						{
							// > Ping Device, so that device communications does not start Timer Timeoutcounting in device
							Trace.WriteLine("--> CommunicationWatchDog was activated, sending Ping at: " + DateTime.Now.ToString() + " Timediff to last: " + oTimeDiffToLastCommunication.ToString());
							// The STATUS package is requested with this communicator passed in; a
							// false result or an exception counts as a failed ping.
							DeviceManager_DataPackage oDeviceManager_DataPackage= new DeviceManager_DataPackage("STATUS");
							bResult = oDeviceManager_DataPackage.RequestPackage(this);
							oDeviceManager_DataPackage.Dispose();
							if (!bResult)
							{
								Trace.WriteLine("###> CommunicationWatchDog Ping failed at: " + DateTime.Now.ToString());
							}
						}
					}
					catch (Exception exc1)
					{
						bResult = false;
						Trace.WriteLine("###> CommunicationWatchDog Ping failed with Exception at: " + DateTime.Now.ToString() + "\r\nException raised:\r\n" + exc1.Message);
					}
			
					// A failed ping while the watchdog is still running leads only to a trace
					// line; m_bIsConnected is left unchanged.
					if (bResult == false && !m_bDoStopCommunicationWatchDog)
					{
						Trace.WriteLine("###> CommunicationWatchDog Device not OK, raising CommunicationError at: " + DateTime.Now.ToString());
					}
				}
				else
				{
					Trace.WriteLine("###> CommunicationWatchDog was activated, but oTimeDiffToLastCommunication is: " + oTimeDiffToLastCommunication.ToString());
				}
			}
			finally
			{
				m_bCommunicationWatchDog_InProgress = false;
			}
		}
	}
}
