/*
 * Keeps a TCP connection to the device's message port open on a background thread, reads
 * HTTP-style messages that carry "/TORNETOR_MA" and a Content-Length header, and passes each
 * complete body to the device by the type marked in its first bytes. StartMessageReception stops
 * any earlier thread and then starts MessageReception_Thread. StopMessageReception sets the stop
 * flag and closes the socket to break a blocking read, then waits for the thread and finally
 * aborts it. The stop, active and error flags are shared with the thread under lock(this), and
 * either side may close and null the socket and stream. The thread loops while reception is active
 * and not stopped. A read failure inside a message body drops the connection so the next pass
 * reconnects, while most other failures set the error flag and end the loop.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	internal class Device_Communicator_TCPIP_MsgReceptionThreadClass
	{

		protected int m_iDeviceNetwork_MessagePort;
		protected string m_strDeviceNetwork_Address;
		protected Device_Device m_oDevice = null;
		protected bool m_bIsDisposed = false;

		protected Thread m_oMessageReception_Thread = null;
		/// <summary>
		/// Starts as true and is only cleared by StartMessageReception, so the thread loop never
		/// runs before that call.
		/// </summary>
		protected bool m_bStopThread = true;
		protected bool m_bMessageReceptionActive = false;
		protected bool m_bMessageReceptionError = false;

		/// <summary>
		/// Written by the reception thread without a lock whenever a connection opens or header
		/// bytes arrive, and readable from outside through LastMessageTime.
		/// </summary>
		DateTime m_oLastMessageTime = DateTime.Now;

		/// <summary>
		/// A null socket or null stream makes the next loop pass connect again; the thread and
		/// StopMessageReception both close and null these fields.
		/// </summary>
		protected TcpClient m_oTCPMessageSocket = null;
		protected NetworkStream m_oMessageStream = null;

		#region Construct - Destruct

		public Device_Communicator_TCPIP_MsgReceptionThreadClass(Device_Device oDevice, string strDeviceNetwork_Address, int iDeviceNetwork_MessagePort)
		{

			m_oDevice = oDevice;
			m_strDeviceNetwork_Address = strDeviceNetwork_Address;
			m_iDeviceNetwork_MessagePort = iDeviceNetwork_MessagePort;
			lock (this)
			{
				m_bMessageReceptionError = false;
				m_bMessageReceptionActive = false;
			}

		}

		~Device_Communicator_TCPIP_MsgReceptionThreadClass()
		{
			Dispose();
		}


		public bool IsDisposed()
		{
			return m_bIsDisposed;
		}
		/// <summary>
		/// Only sets the stop flag and drops the device reference; it does not close the socket or
		/// join the thread, so a running thread ends at its next stop check.
		/// </summary>
		public virtual void Dispose()
		{
			if (m_bIsDisposed) return;
			m_bIsDisposed = true;

			lock (this)
			{
				m_bStopThread = true;
			}
			m_oDevice = null;

		}
		public bool IsStopThread
		{
			get
			{
				bool bRet;
				lock (this)
				{
					bRet = m_bStopThread;
				}
				return bRet;
			}
		}

		public bool IsMessageReceptionActive
		{
			get
			{
				bool bRet;
				lock (this)
				{
					// An error always reports reception as inactive, whatever the active flag
					// holds.
					if (m_bMessageReceptionError) return false;
					bRet = m_bMessageReceptionActive;
				}
				return bRet;
			}
		}

		public bool IsMessageReceptionError
		{
			get
			{
				bool bRet;
				lock (this)
				{
					bRet = m_bMessageReceptionError;
				}
				return bRet;
			}
		}

		public DateTime LastMessageTime
		{
			get
			{
				return m_oLastMessageTime;
			}
			set
			{
				m_oLastMessageTime = value;
			}
		}

		#endregion

		#region Start - Stop Methoden

		public bool StartMessageReception()
		{
			// If an earlier thread cannot be stopped, no new thread is started and the call
			// returns false.
			if (m_oMessageReception_Thread != null && !StopMessageReception()) return false;

			m_oMessageReception_Thread = new Thread(new ThreadStart(this.MessageReception_Thread));
			// Needs the device reference, so this is called before Dispose clears it.
			m_oMessageReception_Thread.Name = "Device_Communicator_TCPIP_MsgReceptionThreadClass for " + m_oDevice.DeviceName;
			m_oMessageReception_Thread.Priority = ThreadPriority.Normal;
			m_oMessageReception_Thread.IsBackground = true;
			lock (this)
			{
				m_bStopThread = false;
				m_bMessageReceptionActive = false;
				m_bMessageReceptionError = false;
			}
			m_oMessageReception_Thread.Start();
			return true;
		}

		public bool StopMessageReception()
		{
			lock (this)
			{
				m_bMessageReceptionActive = false;
				m_bStopThread = true;
			}
			// The field is read once into a local, so the null check and the Close use the same
			// socket even if the thread nulls the field meanwhile; closing it ends a blocking Read
			// in the thread.
			TcpClient oTCPMessageSocket = m_oTCPMessageSocket;
			if (oTCPMessageSocket != null) oTCPMessageSocket.Close();
			// Gives the thread time to see the stop flag before the Join and Abort steps.
			Thread.Sleep(100);
			if (m_oMessageReception_Thread != null)
			{
				if (m_oMessageReception_Thread.IsAlive)
				{
					if (m_oMessageReception_Thread.IsAlive)
					{
						if (m_oMessageReception_Thread.Join(200) == false)
						{
							try
							{
								m_oMessageReception_Thread.Abort();
								m_oMessageReception_Thread.Join(200);
							}
							catch (Exception ex)
							{
								Trace.WriteLine(ex.Message);
							}
						}
					}
				}
				// a thread that still runs closes and nulls the stream and socket itself
				if (m_oMessageReception_Thread.IsAlive) return false;
				m_oMessageReception_Thread = null;
			}
			lock (this)
			{
				m_bMessageReceptionActive = false;
				// Clears the error flag so a later start begins without an old error.
				m_bMessageReceptionError = false;
			}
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
		#endregion

		#region Message Thread
		/// <summary>
		/// UNKNOWN is -1 and the four named types follow as 0 to 3.
		/// </summary>
		public enum MessageType : int { UNKNOWN = -1, MLIVEDT, MSTATUS, MAUTOST, MAUTODT };

		public void MessageReception_Thread()
		{

			// Holds up to 140 header bytes per pass plus any carried-over bytes of the next
			// message; iCarry counts how many of those sit at its start.
			byte[] btReceivedBufferBegin = new byte[150];
			int iReceived = 0;
			int iReceived_HeaderUsed = 0;
			int iCarry = 0;

			int iToRead;

			int iBufferSize = 65536;

			byte bWaitLiveDT = 0;
			try
			{
				string strLookFor_Header = "/TORNETOR_MA";
				string strLookFor_Length = "Content-Length: ";
				string strLookFor_Length_End = "\r\n";
				string strLookFor_Rest = "\r\n\r\n";
				bool bTORNETORMessage;

				lock (this)
				{
					m_bMessageReceptionError = false;
					m_bMessageReceptionActive = false;
				}

				Int32 iDeviceNetwork_MessagePort = Convert.ToInt32(m_iDeviceNetwork_MessagePort);
				// A port of zero or less sets the error flag and ends the thread without
				// connecting.
				if (iDeviceNetwork_MessagePort <= 0)
				{
					lock (this)
					{
						m_bMessageReceptionError = true;
					}
					return;
				}

				do
				{

					iReceived = 0;
					iReceived_HeaderUsed = 0;

					bTORNETORMessage = false;
					int iContentLength = 0;


					if (m_oMessageStream == null || m_oTCPMessageSocket == null)
					{
						// setup socket
						if (!IsStopThread)
						{
							// establish the socket connection
							try
							{
								if (m_oTCPMessageSocket == null)
								{
									Trace.Write("MessageReception_Thread: Erstelle neuen Socket\r\n");

									m_oTCPMessageSocket = new TcpClient();

									IPAddress oIPAddress = null;
									try
									{
										// If the address does not parse as an IP address, the
										// Connect below resolves it as a host name.
										oIPAddress = IPAddress.Parse(m_strDeviceNetwork_Address);
									}
									catch
									{
										Trace.WriteLine("Not a valid IP address !");
										oIPAddress = null;
									}

									if (oIPAddress != null)
									{
										m_oTCPMessageSocket.Connect(oIPAddress, iDeviceNetwork_MessagePort);
									}
									else
									{
										m_oTCPMessageSocket.Connect(m_strDeviceNetwork_Address, iDeviceNetwork_MessagePort);
									}


									iBufferSize = 65536;

									// The socket's receive buffer size caps each body read, and a
									// receive timeout of 20 s bounds each blocking Read.
									iBufferSize = m_oTCPMessageSocket.ReceiveBufferSize;
									m_oTCPMessageSocket.ReceiveTimeout = 20000;

								}


								if (m_oMessageStream == null && m_oTCPMessageSocket != null && !IsStopThread)
								{
									Trace.Write("MessageReception_Thread: Erstelle neuen Stream\r\n");

									m_oMessageStream = m_oTCPMessageSocket.GetStream();

									if (m_oMessageStream != null)
									{
										if (m_oMessageStream.CanRead)
										{
											// Reception becomes active only once a readable stream
											// exists; the do-while condition depends on this flag.
											lock (this)
											{
												m_bMessageReceptionActive = true;
												m_bMessageReceptionError = false;
											}

											LastMessageTime = DateTime.Now;
										}
									}
								}
							}
							catch (ThreadAbortException e)
							{
								Thread.ResetAbort();
								lock (this)
								{
									m_bMessageReceptionActive = false;
								}
								Trace.WriteLine((string)e.ExceptionState);
							}
							catch (Exception e)
							{
								Trace.WriteLine(e.ToString());
								lock (this)
								{
									m_bMessageReceptionError = true;
									m_bMessageReceptionActive = false;
								}

								return;
							}
						}
					}
					try
					{
						if (m_oMessageStream != null)
						{
							// Read into a buffer
							iReceived = iCarry;
							iCarry = 0;
							// Reads until the blank line that ends the header has arrived or 140
							// bytes are held; a Read of 0 bytes ends the loop early.
							while (iReceived < 140 && System.Text.Encoding.ASCII.GetString(btReceivedBufferBegin, 0, iReceived).IndexOf(strLookFor_Rest) < 0)
							{
								int iMore = m_oMessageStream.Read(btReceivedBufferBegin, iReceived, 140 - iReceived);
								if (iMore <= 0) break;
								iReceived += iMore;
							}
							// Bytes read after a stop request are dropped.
							if (!IsStopThread)
							{
								if (iReceived > 0)
								{
									LastMessageTime = DateTime.Now;

									string strHeader = System.Text.Encoding.ASCII.GetString(btReceivedBufferBegin, 0, iReceived);

									int iPos = strHeader.IndexOf(strLookFor_Header);
									if (iPos >= 0)
									{
										// With no "/TORNETOR_MA" in these bytes, they are dropped
										// and the next pass reads a fresh header with iCarry 0.
										iReceived_HeaderUsed = iPos;
										bTORNETORMessage = true;
										iPos = strHeader.IndexOf(strLookFor_Length, iReceived_HeaderUsed);
										if (iPos >= 0)
										{
											iPos += strLookFor_Length.Length;
											int iLenEnd = strHeader.IndexOf(strLookFor_Length_End, iPos);
											if (iLenEnd >= 0)
											{
												iReceived_HeaderUsed = iLenEnd;
												string strLength = strHeader.Substring(iPos, iLenEnd - iPos);
												// A non-numeric length throws here, outside the
												// inner try, so the outer catch sets the error flag
												// and ends the loop.
												iContentLength = Convert.ToInt32(strLength);
											}

											if (iContentLength > 0 && iContentLength < System.Int32.MaxValue && !IsStopThread)
											{
												int iHeaderEnd = strHeader.IndexOf(strLookFor_Rest, iReceived_HeaderUsed);
												if (iHeaderEnd >= 0)
												{
													iReceived_HeaderUsed = iHeaderEnd + strLookFor_Rest.Length;
													try
													{
														byte[] btReceivedBuffer = new byte[iContentLength];
														// Example: a 60-byte header inside 140 bytes read
														// leaves 80 body bytes; with Content-Length 200, 80
														// are copied and 120 are still to be read.
														iReceived = iReceived - iReceived_HeaderUsed;
														if (iReceived > iContentLength)
														{
															// Example: the same 80 bytes with Content-Length 50
															// give iCarry 30, iReceived 50 and iToRead 0; the 30
															// bytes are moved to the front of the header buffer
															// for the next pass.
															iCarry = iReceived - iContentLength;
															iReceived = iContentLength;
														}
														iToRead = iContentLength - iReceived;
														int iReadDone = 0;
														if (iReceived > 0)
														{
															System.Array.Copy(btReceivedBufferBegin, iReceived_HeaderUsed, btReceivedBuffer, 0, iReceived);
														}
														if (iCarry > 0)
														{
															System.Array.Copy(btReceivedBufferBegin, iReceived_HeaderUsed + iReceived, btReceivedBufferBegin, 0, iCarry);
														}
														// Each Read asks for at most iBufferSize bytes, and
														// the loop stops early when reception turns inactive
														// or is stopped.
														while (iToRead > 0 && IsMessageReceptionActive && !IsStopThread)
														{
															if (iToRead > iBufferSize) iReadDone = iBufferSize;
															else iReadDone = iToRead;

															int iIntermediateRead = 0;

															int iReadTry = 0;
															// Up to three attempts per Read; the third failure
															// is rethrown to the inner catch below.
															while (iReadTry < 3)
															{
																try
																{
																	iIntermediateRead = m_oMessageStream.Read(btReceivedBuffer, iReceived, iReadDone);
																	iReadTry = 3;
																	break;

																}
																catch (Exception ex)
																{
																	Trace.WriteLine("MessageReception_Thread(): Inner Read retry " + iReadTry.ToString() + " with " + ex.ToString());
																	if (iReadTry == 2)
																	{
																		Trace.WriteLine("MessageReception_Thread(): Inner Read completely failed, Abort now");
																		throw ex;
																	}
																}

																iReadTry++;
															}

															// A Read of 0 bytes means the peer closed, so the
															// message stays incomplete and is not delivered.
															if (iIntermediateRead == 0)
															{
																break;
															}

															iReceived = iReceived + iIntermediateRead;
															iToRead = iToRead - iIntermediateRead;


															// A stop request during a body read closes the
															// connection here and ends the thread at once.
															if (IsStopThread)
															{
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

														// A body is delivered only when all Content-Length
														// bytes arrived while reception was still active and
														// the device reference is still set.
														if (bTORNETORMessage && iToRead <= 0 && IsMessageReceptionActive && !IsStopThread && m_oDevice != null)
														{
															if (btReceivedBuffer.Length > 3)
															{
																MessageType iMessageType = MessageType.UNKNOWN;
																// The type comes from the body's first bytes: "-M"
																// followed by 'L' or 'S', or by 'A' with byte 6
																// being 'D' or 'S'; any other body is ignored.
																if (btReceivedBuffer[0] == (byte)'-' && btReceivedBuffer[1] == (byte)'M')
																{
																	if (btReceivedBuffer[2] == (byte)'L') iMessageType = MessageType.MLIVEDT;
																	else if (btReceivedBuffer[2] == (byte)'S') iMessageType = MessageType.MSTATUS;
																	else if (btReceivedBuffer[2] == (byte)'A' && btReceivedBuffer[6] == (byte)'D') iMessageType = MessageType.MAUTODT;
																	else if (btReceivedBuffer[2] == (byte)'A' && btReceivedBuffer[6] == (byte)'S') iMessageType = MessageType.MAUTOST;

																	switch (iMessageType)
																	{
																		case MessageType.MLIVEDT:
																			// Live data that arrives while the device is still
																			// processing earlier live data is dropped.
																			if (!m_oDevice.ProcessingLiveData)
																			{
																				m_oDevice.LiveDataReceived_Raise(this, btReceivedBuffer);
																				// The counter rises by one for each dropped frame
																				// and falls by 5 for each delivered one; for
																				// example, 7 drops followed by two deliveries give 2
																				// and then 0. It only feeds the trace output.
																				if (bWaitLiveDT > 5)
																				{
																					bWaitLiveDT -= (Byte)5;
																					Trace.WriteLine("MessageHandling_Thread: bWaitLiveDT-- : " + bWaitLiveDT.ToString());
																				}
																				else bWaitLiveDT = 0;
																			}
																			else
																			{
																				if (bWaitLiveDT < 0xFE)
																				{
																					bWaitLiveDT++;
																					Trace.WriteLine("MessageHandling_Thread: bWaitLiveDT++ : " + bWaitLiveDT.ToString());
																				}
																				else
																				{
																					// Resets at 0xFE so the byte counter never wraps.
																					bWaitLiveDT = 0;
																					Trace.WriteLine("MessageHandling_Thread: bWaitLiveDT zurücksetzen");
																				}
																			}
																			break;
																		case MessageType.MSTATUS:
																			m_oDevice.DeviceStatusReceived_Raise(this, new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.MessagePackage_Received_EventArgs(m_oDevice, new Device_MessagePackage("STATUS", btReceivedBuffer)));

																			break;
																		case MessageType.MAUTOST:
																			m_oDevice.RecordStatusReceived_Raise(this, new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.MessagePackage_Received_EventArgs(m_oDevice, new Device_MessagePackage("AUTOST", btReceivedBuffer)));

																			break;
																		case MessageType.MAUTODT:
																			m_oDevice.RecordDataReceived_Raise(this, btReceivedBuffer);

																			break;
																	}
																}
															}
														}
													}
													catch (Exception ex)
													{
														Trace.WriteLine("MessageHandling_Thread: Innere Read Exception:" + ex.ToString());
														// Only I/O and disposed-object errors drop the
														// connection and the carried bytes, and reception
														// stays active so the next pass reconnects; other
														// errors are only logged.
														if (ex is IOException || ex is ObjectDisposedException)
														{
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
															iCarry = 0;
														}
													}
												}
												else
												{
													Trace.WriteLine("MessageHandling_Thread: Kein HTTP Headerende gefunden");
												}
											}
											else
											{
												Trace.WriteLine("MessageHandling_Thread: Content size <= 0");
											}
										}
										else
										{
											Trace.WriteLine("MessageHandling_Thread: Keine Content-Länge gefunden nach TORNETOR_MA");
										}
									}
									else
									{
										Trace.WriteLine("MessageHandling_Thread: Kein TORNETOR_MA gefunden");
									}
								}
								else
								{
									// Zero bytes with no stop request means the peer closed the
									// connection; the IOException makes the catch below end
									// reception.
									Thread.Sleep(200);
									throw new IOException("MessageReception_Thread: connection closed by remote side");
								}
							}
						}
					}
					catch (ThreadAbortException e)
					{
						Thread.ResetAbort();
						lock (this)
						{
							m_bMessageReceptionActive = false;
						}
						Trace.WriteLine("MessageHandling_Thread:" + (string)e.ExceptionState);
					}
					catch (Exception e)
					{
						bool bErrorToDisplay = true;

						IOException oIOException = e as IOException;
						if (oIOException != null)
						{
							SocketException oSocketExeption = oIOException.InnerException as SocketException;
							if (oSocketExeption != null)
							{
								// An IOException whose inner SocketException has one of these two
								// codes is ignored, so the connection is kept and the loop reads
								// again.
								if (oSocketExeption.ErrorCode == 10060 || oSocketExeption.ErrorCode == 10035)
								{
									bErrorToDisplay = false;
								}
							}
						}

						if (bErrorToDisplay)
						{
							lock (this)
							{
								m_bMessageReceptionError = true;
								m_bMessageReceptionActive = false;
							}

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

							// The device is told of the communication error only if no stop was
							// requested and the device reports itself online.
							if (m_oDevice != null && !IsStopThread)
							{
								if (m_oDevice.DeviceOnline)
								{
									m_oDevice.DeviceCommunicationError_Raise("MessageConnection");
								}
							}
						}
					}



				} while (IsMessageReceptionActive && !IsStopThread);
				// Closes the connection once the loop has ended for any reason other than an early
				// return.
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
			catch (ThreadAbortException e)
			{
				Thread.ResetAbort();
				Trace.WriteLine((string)e.ExceptionState);
			}
			finally
			{
				// Runs on every exit, so IsMessageReceptionActive reads false once the thread has
				// ended.
				lock (this)
				{
					m_bMessageReceptionActive = false;
				}
			}


		}

		#endregion
	}

}
