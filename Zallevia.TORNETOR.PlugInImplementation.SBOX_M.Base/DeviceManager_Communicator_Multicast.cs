using System;
using System.Text;
using System.Collections;
using System.IO;

using System.Net;
using System.Net.Sockets;

using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;


using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Finds and configures devices over UDP multicast. It keeps one socket and one receive thread
	/// per local IPv4 address, and replies from all threads collect in
	/// m_oaMulticast_ResponsePackages.
	/// </summary>
	public class DeviceManager_Communicator_Multicast
	{
		private DeviceManager	m_oDeviceManager;
		bool					m_bMulticastReceivThread_Stop	= false;
		Socket[]				m_oMulticastSockets				= null;
		Thread[]				m_oMulticastSockets_ReceiveThreads	= null;

		IPAddress				m_IPMulticastGroup			= null;
		int						m_iMulticastPort			= 0;
		int						m_iMulticastTTL				= 0;

		IPEndPoint				m_IPEndPointMulticastGroup	= null;

		IPAddress[]				m_oaPCIPAddresses			= new IPAddress[0];

		public DeviceManager_Communicator_Multicast(	DeviceManager oDeviceManager,
										IPAddress IPMulticastGroup, int iMulticastPort, int iMulticastTTL)
		{
			if (oDeviceManager == null)
			{
				throw new System.ArgumentNullException("DeviceManager oDeviceManager", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");
			}

			m_oDeviceManager = oDeviceManager;

			m_IPMulticastGroup = IPMulticastGroup;
			m_iMulticastPort = iMulticastPort;
			m_iMulticastTTL = iMulticastTTL;

		}

		/// <summary>
		/// This list is synchronized because the receive threads add to it while the calling thread
		/// polls, reads and clears it.
		/// </summary>
		private System.Collections.ArrayList	m_oaMulticast_ResponsePackages	= System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList());

		/// <summary>
		/// Initialises multicast receiving and sending.
		/// </summary>
		/// <returns>true if operation was successfull</returns>
		protected bool Init_Multicast(bool bReceiveFrom)
		{
			// Sockets are built only while the socket array is null, that is, after construction
			// or after MulticastStop. While the array exists, this call changes nothing and
			// returns true.
			bool bResult = true;

			// Init group endpoint
			m_IPEndPointMulticastGroup = new IPEndPoint(m_IPMulticastGroup, m_iMulticastPort);

			// Get the ip addresses of the local computer.
			IPHostEntry oIPHostEntry = Dns.GetHostByName(Dns.GetHostName());
			m_oaPCIPAddresses = oIPHostEntry.AddressList;
			// A loopback search address is reached only through the loopback interface.
			if (IPAddress.IsLoopback(m_IPMulticastGroup))
				m_oaPCIPAddresses = new IPAddress[] { IPAddress.Loopback };
			// Multicasting requires a Datagram-oriented socket using UDP.
			// Create the socket with local send/receive endpoint.
			try
			{
				if (m_oMulticastSockets == null)
				{
					// The address, socket and thread arrays share one index per local address.
					// MulticastStop uses that index to drop membership, and each receive thread
					// uses it to find its socket.
					m_oMulticastSockets = new Socket[m_oaPCIPAddresses.Length];

					for (int i = 0; i < m_oaPCIPAddresses.Length; i++)
					{
						// catch inner socket errors and continue
						try
						{
							// An address that fails here leaves a null slot, for example an IPv6
							// address, which cannot bind to this IPv4 socket. Null slots are
							// skipped later, and Init_Multicast still returns true even if every
							// slot failed.
							m_oMulticastSockets[i] = new Socket(AddressFamily.InterNetwork,
								SocketType.Dgram,
								ProtocolType.Udp);

							// bind to special adress
							EndPoint oEndPoint = (EndPoint) new IPEndPoint(m_oaPCIPAddresses[i], m_iMulticastPort);

							try
							{
								Trace.WriteLine("Init_Multicast(): Binding Multicast Socket to: "+oEndPoint.ToString());
							}
							catch {}

							// Each socket binds to the group port on its own local address, so
							// replies arriving through that interface reach it.
							m_oMulticastSockets[i].Bind(oEndPoint);

							try
							{
								Trace.WriteLine("Init_Multicast(): Successful binded to Multicast Socket: "+((IPEndPoint) m_oMulticastSockets[i].LocalEndPoint).Address.ToString());
							}
							catch {}


							// Set outgoing multicast interface on the ServerSocket.
							m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP,
								SocketOptionName.MulticastInterface,
								(int) Utils_V0101.IPV4AddressToLong(m_oaPCIPAddresses[i]));

							// Multicast group join request on the ServerSocket.
							// A unicast search address (a single device) has no group to join.
							if ((m_IPMulticastGroup.GetAddressBytes()[0] & 0xF0) == 0xE0)
								m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP,
									SocketOptionName.AddMembership,
									(object) new MulticastOption(m_IPMulticastGroup, m_oaPCIPAddresses[i]));

							// Set time to live on multicast packets
							m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP,
								SocketOptionName.MulticastTimeToLive,
								m_iMulticastTTL);

							// Disable multicast loopback to server socket.
							// If you enable this, these Datagrams get resend to you,
							// all Udp packages get resent to you no matter
							// which group / port you send it to
							m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP,
								SocketOptionName.MulticastLoopback,
								0);
						} // try
						catch (Exception eL)
						{
							Trace.WriteLine("*** Exception a in  Init_Multicast():  Message: " + eL.Message );
							// try to close socket, ignore any errors
							try
							{
								m_oMulticastSockets[i].Close();
							}
							catch{}
							// ensure socket is set to null !!!
							finally
							{
								m_oMulticastSockets[i] = null;
							}
						}
					} // for (int i = 0; i < m_oaPCIPAddresses.Length; i++)

					// allow new receive threads to run
					m_bMulticastReceivThread_Stop = false;

					// create threads
					m_oMulticastSockets_ReceiveThreads = new Thread[m_oMulticastSockets.Length];
					for (int i = 0; i < m_oMulticastSockets.Length; i++)
					{
						if (m_oMulticastSockets[i] != null)
						{
							// create receive threads
							if (!bReceiveFrom)
							{
								// Receive-all threads keep every SBOMCAST reply. Receive-from
								// threads keep only replies that match
								// MulticastReceiveFrom_PacketID and MulticastReceiveFrom_UniqueID.
								m_oMulticastSockets_ReceiveThreads[i]	=	new Thread(new ThreadStart(MulticastReceiveAll_Thread));
								m_oMulticastSockets_ReceiveThreads[i].Name = "MulticastReceiveAll_Thread "+ i;
							} // if (!bReceiveFrom)
							else
							{
								m_oMulticastSockets_ReceiveThreads[i]	=	new Thread(new ThreadStart(MulticastReceiveFrom_Thread));
								m_oMulticastSockets_ReceiveThreads[i].Name = "MulticastReceiveFrom_Thread "+ i;
							} // else
							// Background threads do not keep the process alive if MulticastStop is
							// never reached.
							m_oMulticastSockets_ReceiveThreads[i].IsBackground = true;

							// The thread starts only after its slot is assigned, so it can find
							// its own index by comparing itself against this array.
							m_oMulticastSockets_ReceiveThreads[i].Start();
						} // if (m_oMulticastSockets[i] != null)
					} // for (int i = 0; i < m_oMulticastSockets.Length; i++)

					// Gives the receive threads time to start before the caller sends its request.
					System.Threading.Thread.Sleep(100);

					return true;
				} // if (m_oMulticastSockets == null)
			} // try
			catch (Exception eLoc)
			{
				bResult = false;

				//try to erase , may not be initialized
				MulticastStop();

				// send to higher levels
				throw eLoc;
			}
			return bResult;
		}

		/// <summary>
		/// Stops multicasting
		/// </summary>	
		protected void MulticastStop()
		{
			// Order matters here. The stop flag is set and the threads are shut down before the
			// sockets close. Closing a socket makes any ReceiveFrom still blocked on it fail, and
			// the thread's general catch then ends it.
			try
			{
				/////////////////////////////////
				// stop receive thread
				/////////////////////////////////
				if (m_oMulticastSockets_ReceiveThreads != null && m_oMulticastSockets_ReceiveThreads.Length > 0)
				{
					// Stop receive threads
					m_bMulticastReceivThread_Stop = true;

					for (int i = 0; i < m_oMulticastSockets_ReceiveThreads.Length; i++)
					{
						try
						{
							if (m_oMulticastSockets_ReceiveThreads[i] != null)
							{
								// try to abort the receivent thread
								m_oMulticastSockets_ReceiveThreads[i].Interrupt();
								// Each thread gets up to 200 ms after Interrupt and another 200 ms
								// after Abort, so stopping waits at most about 400 ms per thread.
								if (!m_oMulticastSockets_ReceiveThreads[i].Join(200))
								{
									m_oMulticastSockets_ReceiveThreads[i].Abort();
									m_oMulticastSockets_ReceiveThreads[i].Join(200);
								}
								// ensure thread is initialised
								m_oMulticastSockets_ReceiveThreads[i] = null;
							}
						}
						catch (Exception eThread)
						{
							Trace.WriteLine(eThread.ToString());
							//try again with thread.join
							m_bMulticastReceivThread_Stop = true;

							// wait for the receng thread to stop
							if (m_oMulticastSockets_ReceiveThreads[i] != null)
							{
								m_oMulticastSockets_ReceiveThreads[i].Join(200);
							}
							// ensure thread is initialised
							m_oMulticastSockets_ReceiveThreads[i] = null;
						}
					} // for (int i = 0; i < m_oMulticastSockets_ReceiveThreads.Length; i++)
				} // if (m_oMulticastSockets_ReceiveThreads != null && m_oMulticastSockets_ReceiveThreads.Length > 0)

				if (m_oMulticastSockets != null)
				{
					for (int i = 0; i < m_oMulticastSockets.Length; i++)
					{
						if (m_oMulticastSockets[i] != null)
						{
							// The membership is dropped with the local address at the same index
							// the socket was bound to. For a unicast search address no group was
							// joined, so this may fail, and the failure is only traced.
							try
							{
								/////////////////////////////////
								// Drop multicast group membership
								/////////////////////////////////
								m_oMulticastSockets[i].SetSocketOption( SocketOptionLevel.IP,
									SocketOptionName.DropMembership,
									(object) new MulticastOption(m_IPMulticastGroup, m_oaPCIPAddresses[i]) );
							}
							catch (Exception eSoc)
							{
								Trace.WriteLine("*** EXCEPTION in MulticastStop bei SetSocketOption( DropMembership )" + eSoc.Message );
							}

							////////////////////////////
							// Shutdown any communication
							////////////////////////////
							try
							{
								m_oMulticastSockets[i].Shutdown( SocketShutdown.Both );
							}
							catch (Exception eSoc)
							{
								Trace.WriteLine("*** EXCEPTION in MulticastStop bei Socket Shutdown() " + eSoc.Message );
							}

                            /////////////////////////////////
							// 
							// Close Socket
							// 
							// - also set to null, in any case
							// 
							/////////////////////////////////
							try
							{
								m_oMulticastSockets[i].Close();
							}
							catch (Exception eSocCls)
							{
								Trace.WriteLine("*** EXCEPTION in MulticastStop Socket.Close()" + eSocCls.Message );
							}
							// ensure socket is initialised
							finally
							{
								m_oMulticastSockets[i] = null;
							}
						} // if (m_oMulticastSockets[i] != null)
					} // for (int i = 0; i < m_oMulticastSockets.Length; i++)
				} // if (m_oMulticastSockets != null)
			} // try
			catch (Exception eLoc)
			{
				throw eLoc;
			}
			finally
			{
				// Both arrays are nulled even after an exception, which lets the next
				// Init_Multicast build new sockets.
				m_oMulticastSockets_ReceiveThreads = null;
				m_oMulticastSockets = null;
			}
		}					// MulticastStop()


		/// <summary>
		/// Sends a Byte-array to a remote machine.
		/// </summary>
		/// <param name="baPackageData">Data to send to all devices.</param>
		/// <returns> return true, if the data is sent, false otherwonse</returns>
		protected bool MulticastSendAll( byte[] baPackageData, out int iPacketID)
		{
			// init result value
			iPacketID = 0;
			// The result stays false when no socket array exists or every slot is null.
			bool bResult = false;
			// do not send multicast, if port is not open
			if (m_oMulticastSockets != null && m_oMulticastSockets.Length > 0)
			{
				// try to send via multiple network interfaces
				foreach (Socket oSocket in m_oMulticastSockets)
				{
					if (oSocket  != null)
					{
						try
						{
							/////////////////////////////////
							//
							// Create packetized multicast data
							//
							/////////////////////////////////
							bResult = true;

							string ProtocollName		=		"SBOMCAST";
							uint uiPackageLength		=		0;
							// A new packet ID is drawn for each socket, so every interface sends a
							// different ID. The out value is the ID of the last socket used.
							iPacketID					=		System.DateTime.Now.GetHashCode();
							uint uiSegmentNumber		=		0;
							uint uiNumSegments			=		0;
							// Length of nummeric device unique id is allways 6 bytes
							byte[] baDeviceUniqueID	=	new byte[6];
							byte[] baDevicePassword	=	new byte[0];

							int StartIndex				=		0;
							int SegemtnSizeBytes		=		1024;			// size of segment, not including header !


							////////////
							// Calculate # of segments
							///////////
							uiNumSegments	= (uint)((baPackageData.Length + 8 + 4 + 4 + 4 + 4 + 6 + 4 + baDevicePassword.Length)  / SegemtnSizeBytes + 1);
							while (baPackageData.Length > StartIndex && bResult != false)
							{
								int iBytesToSend = baPackageData.Length - StartIndex;
								if (iBytesToSend > SegemtnSizeBytes)
								{
									iBytesToSend = SegemtnSizeBytes;
								}
								// The 34 fixed header bytes are 8 name, 4 length, 4 packet ID, 4
								// segment number, 4 segment count, 6 unique ID and 4 password
								// length. The password follows, then this segment's data. The
								// MemoryStream wraps this fixed array and cannot grow, so the
								// writes below must fill it exactly.
								byte[] baPackage = new byte[8 + 4 + 4 + 4 + 4 + 6 + 4 + baDevicePassword.Length + iBytesToSend];

								//////////////////////////////////////
								// write packets as little-endian
								//////////////////////////////////////
								System.IO.MemoryStream memStream = null;
								System.IO.BinaryWriter binWriter = null;

								// create a write-stream
								memStream = new System.IO.MemoryStream(baPackage, 0, baPackage.Length);

								// create binary writer
								binWriter = new System.IO.BinaryWriter( memStream);

								////////////////////////////////
								// write 8 byte protocol
								////////////////////////////////
								for (int i = 0; i < 8; i++)
								{
									// Names shorter than 8 characters are padded with '_' and
									// longer ones are cut. Each char contributes only its low
									// byte.
									if (ProtocollName.Length > i)
									{
										binWriter.Write((byte) ProtocollName[i]);
									}
									else
									{
										binWriter.Write((byte) '_');
									}
								} // for (int i = 0; i < 8; i++)

								//////////////////////
								// byte counter
								//////////////////////
								uiPackageLength	= (uint) baPackage.Length - 8 - 4;
								binWriter.Write( uiPackageLength);

								//////////////////////
								// Packet ID
								//////////////////////
								binWriter.Write( iPacketID);

								//////////////////////
								// Segemnet Number
								//////////////////////
								binWriter.Write( uiSegmentNumber);

								//////////////////////
								// NumSegments
								//////////////////////
								binWriter.Write( uiNumSegments);

								//////////////////////
								// Device unique ID, 6 bytes
								//////////////////////
								for (int i = 0; i < 6; i++)
								{
									if (baDeviceUniqueID.Length > i)
									{
										binWriter.Write((byte) baDeviceUniqueID[i]);
									}
									else
									{
										binWriter.Write((byte) 0);
									}
								} // for ()
									
								//////////////////////
								// Devies password length
								//////////////////////
								binWriter.Write( (uint )baDevicePassword.Length);

								//////////////////////
								// Devies password
								//////////////////////
								for (int i = 0; i < baDevicePassword.Length; i++)
								{
									binWriter.Write( baDevicePassword[i]);
								}

								//////////////////////
								// Finally write data
								//////////////////////
								for (int i = 0; i < iBytesToSend;i++)
								{
									binWriter.Write( baPackageData[StartIndex + i]);
								} // for (int i = 0; i < )
								StartIndex = StartIndex + iBytesToSend;

								//////////////////////
								// close streams
								//////////////////////
								binWriter.Close();
								memStream.Close();

								// A short send sets the result to false, which also ends the
								// segment loop for this socket.
								if (baPackage.Length != oSocket.SendTo(baPackage, m_IPEndPointMulticastGroup))
								{
									bResult = false;
								}
								// try to trace nternal
								Trace.WriteLine("MulticastSendAll on " + ((IPEndPoint) oSocket.LocalEndPoint).Address.ToString() + " Send Data to: " + m_IPEndPointMulticastGroup.Address.ToString() );

								uiSegmentNumber = uiSegmentNumber + 1;

							} // while ()
						}
						catch (Exception eLoc)
						{
							throw eLoc;
						}
					} // if (oSocket  != null)
				} // foreach (Socket oSocket in m_oMulticastSockets)
			} // if (m_oMulticastSockets != null && m_oMulticastSockets.Length > 0)
			else
			{
				bResult = false;
			}

			return bResult;
		} // MulticastSendAll()


		/// <summary>
		/// Sends a Byte-array to a remote machine.
		/// </summary>
		/// <param name="baPackageData">Data to send to device.</param>
		/// <returns> return true, if the data is sent, false otherwonse</returns>
		protected bool MulticastSendTo(byte[] baUniqueID, byte[] baPassword, byte[] baPackageData, int iPacketID)
		{
			// init result value
			bool bResult = false;
			// do not send multicast, if port is not open
			if (m_oMulticastSockets != null && m_oMulticastSockets.Length > 0 &&
				baPackageData != null && baPackageData.Length > 0 &&
				baUniqueID!= null && baUniqueID.Length == 6 &&
				baPassword != null)
			{
				// try to send via multiple network interfaces
				foreach (Socket oSocket in m_oMulticastSockets)
				{
					// This point is reached only when the data is non-empty, the unique ID is
					// exactly 6 bytes and the password is non-null (it may be empty). Otherwise
					// false is returned without sending. Every socket sends the same packet ID, so
					// the receive-from filter accepts a reply on any interface.
					if (oSocket  != null)
					{
						try
						{
							/////////////////////////////////
							//
							// Create packetized multicast data
							//
							/////////////////////////////////
							bResult = true;

							string ProtocollName		=		"SBOMCAST";
							uint uiPackageLength		=		0;
							uint uiSegmentNumber		=		0;
							uint uiNumSegments			=		0;
							// Length of nummeric device unique id is allways 6 bytes

							int StartIndex				=		0;
							int SegemtnSizeBytes		=		500;			// size of segment, not including header !

							////////////
							// Calculate # of segments
							///////////
							uiNumSegments	= (uint)((baPackageData.Length + 8 + 4 + 4 + 4 + 4 + 6 + 4 + baPassword.Length)  / SegemtnSizeBytes + 1);
							while (baPackageData.Length > StartIndex && bResult != false)
							{
								int iBytesToSend = baPackageData.Length - StartIndex;
								if (iBytesToSend > SegemtnSizeBytes)
								{
									iBytesToSend = SegemtnSizeBytes;
								}
								byte[] baPackage = new byte[8 + 4 + 4 + 4 + 4 + 6 + 4 + baPassword.Length + iBytesToSend];

								//////////////////////////////////////
								// write packets as little-endian
								//////////////////////////////////////
								System.IO.MemoryStream memStream = null;
								System.IO.BinaryWriter binWriter = null;

								// create a write-stream
								memStream = new System.IO.MemoryStream(baPackage, 0, baPackage.Length);

								// create binary writer
								binWriter = new System.IO.BinaryWriter( memStream);

								////////////////////////////////
								// write 8 byte protocol
								////////////////////////////////
								for (int i = 0; i < 8; i++)
								{
									if (ProtocollName.Length > i)
									{
										binWriter.Write((byte) ProtocollName[i]);
									}
									else
									{
										binWriter.Write((byte) '_');
									}
								} // for (int i = 0; i < 8; i++)

								//////////////////////
								// byte counter
								//////////////////////
								uiPackageLength	= (uint) baPackage.Length - 8 - 4;
								binWriter.Write( uiPackageLength);

								//////////////////////
								// Packet ID
								//////////////////////
								binWriter.Write( iPacketID);

								//////////////////////
								// Segemnet Number
								//////////////////////
								binWriter.Write( uiSegmentNumber);

								//////////////////////
								// NumSegments
								//////////////////////
								binWriter.Write( uiNumSegments);

								//////////////////////
								// Device unique ID, 6 bytes
								//////////////////////
								for (int i = 0; i < 6; i++)
								{
									if (baUniqueID.Length > i)
									{
										binWriter.Write((byte) baUniqueID[i]);
									}
									else
									{
										binWriter.Write((byte) 0);
									}
								} // for ()
									
								//////////////////////
								// Devies password length
								//////////////////////
								binWriter.Write( (uint )baPassword.Length);

								//////////////////////
								// Devies password
								//////////////////////
								for (int i = 0; i < baPassword.Length; i++)
								{
									binWriter.Write( baPassword[i]);
								}

								//////////////////////
								// Finally write data
								//////////////////////
								for (int i = 0; i < iBytesToSend;i++)
								{
									binWriter.Write( baPackageData[StartIndex + i]);
								} // for (int i = 0; i < )
								StartIndex = StartIndex + iBytesToSend;

								//////////////////////
								// close streams
								//////////////////////
								binWriter.Close();
								memStream.Close();

								if (baPackage.Length != oSocket.SendTo(baPackage, m_IPEndPointMulticastGroup))
								{
									bResult = false;
								}
								uiSegmentNumber = uiSegmentNumber + 1;
							} // while ()
						}
						catch (Exception eLoc)
						{
							throw eLoc;
						}
					} // if (oSocket  != null)
				} // foreach (Socket oSocket in m_oMulticastSockets)
			} // if (m_oMulticastSockets != null && m_oMulticastSockets.Length > 0)

			return bResult;
		} // MulticastSendTo()


		/// <summary>
		/// Reads one datagram and splits an SBOMCAST packet into its header fields and data. It
		/// returns false for other, too short, or stop-time datagrams. Socket errors are rethrown
		/// to the receive thread.
		/// </summary>
		protected bool MulticastReceive_Thread_Receive( Socket oSocket,
			                                        out IPEndPoint oReceivedFrom,
			                                        out byte[] baUniqueID,
			                                        out int    iPacketID,
			                                        out uint   uiSegmentNumber,
													out uint   uiNumSegments,
													out byte[] baPassword,
			                                        out byte[] baPackageData)
		{
			//////////////////////////////////////
			// init out parameters
			//////////////////////////////////////
			oReceivedFrom		= new IPEndPoint(IPAddress.Any, 0);
			// Every out value is set first, so callers get empty arrays and zeros whenever nothing
			// valid was read.
			baUniqueID			= new byte[0];
			baPackageData		= new byte[0];
			iPacketID			= 0;
			uiSegmentNumber		= 0;
			uiNumSegments		= 0;
			baPassword			= new byte[0];

			bool bResult = false;

			if (oSocket != null)
			{
				try
				{
					////////////////////////////////
					// Receive Buffer of Socket!
					////////////////////////////////
					byte[] baRcvBuf = new byte[8000]; // os tries to cast package into several listen(ip)
					EndPoint oReceivedFromTmp = new IPEndPoint(IPAddress.Any,0); // address

					int iLen = oSocket.ReceiveFrom( baRcvBuf, ref oReceivedFromTmp);
					oReceivedFrom = (IPEndPoint) oReceivedFromTmp;


					// return packet, delete unsused otherwise wise
					byte[] baRetPackage = new byte[iLen];
					int i;

					for (i = 0; i < iLen; i++)
					{
						baRetPackage[i] = baRcvBuf[i];
					}

					/////////////////////////////////
					// if thread must close, return
					/////////////////////////////////
					if (m_bMulticastReceivThread_Stop)
					{
						// A datagram that arrives while stopping is taken off the socket but
						// dropped.
						return false;
					}

					/////////////////////////////////////////////
					// Receive 'Multicast Packet'
					// and reconstruct Data into package buffer
					/////////////////////////////////////////////
					byte[] baProtocollNameBytes = new byte[8];

					// More than 34 bytes means at least one byte follows the fixed header. Shorter
					// datagrams return false.
					if (baRetPackage.Length > 34)
					{
						System.IO.MemoryStream memStream = null;
						System.IO.BinaryReader binReader = null;

						////////////////////////////////
						// Read 8 Bytes Pcking Protocoll
						////////////////////////////////
						memStream = new System.IO.MemoryStream(baRetPackage, 0, baRetPackage.Length);
						binReader = new System.IO.BinaryReader( memStream);

						// Read Protocoll Name, fixed length 8, padded with underLine
						baProtocollNameBytes	=	binReader.ReadBytes(8);
						StringBuilder asProtocollBytes = new StringBuilder("-_______");
						for (i = 0; i < 8 && i < baProtocollNameBytes.Length; i++)
						{
							asProtocollBytes[i] = (char) baProtocollNameBytes[i];
						}
						string asProtocoll	=	asProtocollBytes.ToString(0,8);
						if (asProtocoll == "SBOMCAST")
						{
							uint uiPackLen			=	binReader.ReadUInt32();
							
							iPacketID				=	binReader.ReadInt32();
							uiSegmentNumber			=	binReader.ReadUInt32();
							uiNumSegments			=	binReader.ReadUInt32();

							////////////
							// Device unique ID
							////////////
							baUniqueID				=	binReader.ReadBytes(6);

							////////////
							// Device user password
							////////////
							int iPasswordLength		= binReader.ReadInt32();
							// The password is read only when its stated length is positive and
							// below the datagram length minus 6. Otherwise it stays empty, and all
							// bytes after the length field become the data.
							if (iPasswordLength > 0 &&  iPasswordLength < (baRetPackage.Length - 6))
							{
								baPassword			=	binReader.ReadBytes(iPasswordLength);
							}

							// read remaining data, siez wihtout already read elements
							baPackageData			=	binReader.ReadBytes((int ) ( binReader.BaseStream.Length - binReader.BaseStream.Position) );

							bResult = true;
						} // if (asProtocoll == "SBOMCAST")
					} // if (baRetPackage.Length > 34)
				} // try()
				catch (Exception eLoc)
				{
					// send to higher levels
					throw eLoc;
				}
			} // if (oSocket != null)

			return bResult;
		} // MulticastReceive_Thread_Receive


		/// <summary>
		/// receive data from calling endpoint, with no address
		/// </summary>
		protected void MulticastReceiveAll_Thread()
		{
			try
			{
				if (m_oMulticastSockets_ReceiveThreads == null || m_oMulticastSockets_ReceiveThreads.Length == 0)
				{
					return;	// no sockets
				}

				// find currently active index
				int iThreadPortIndex = -1;
				// The thread finds its own slot by identity and stops at the first match. If no
				// slot matches, no socket is picked and the thread ends at once.
				for (int i = 0; i < m_oMulticastSockets_ReceiveThreads.Length && iThreadPortIndex==-1; i++)
				{
					if (Thread.CurrentThread == m_oMulticastSockets_ReceiveThreads[i])
					{
						iThreadPortIndex = i;
					}
				}

				Socket oListenSocket = null;
				if (iThreadPortIndex >= 0 && iThreadPortIndex < m_oMulticastSockets.Length)
				{
					oListenSocket = m_oMulticastSockets[iThreadPortIndex];
				}

				if (oListenSocket != null)
				{
					while (m_bMulticastReceivThread_Stop == false && oListenSocket != null)
					{
						//////////////////////////////
						// receive from special server socket
						//////////////////////////////
						IPEndPoint oReceived_Ep_From;
						byte[] baUniqueID;
						int iPacketID;
						uint uiSegmentNumber;
						uint uiNumSegments;
						byte[] baPassword;
						byte[] baByteInBuffer;

						if ( MulticastReceive_Thread_Receive( oListenSocket,
							out oReceived_Ep_From,
							out baUniqueID,
							out iPacketID,
							out uiSegmentNumber,
							out uiNumSegments,
							out baPassword,
							out baByteInBuffer) )
						{
							// A payload must start with '-' and have at least 4 bytes. Its first 8
							// bytes name the reply type, padded with '_' when shorter. "-UNETINF"
							// replies become network info packages, and all others become plain
							// data packages.
							if (baByteInBuffer.Length > 3 && baByteInBuffer[0] == '-' )
							{
								StringBuilder asProtocollBytes = new StringBuilder("-_______");
								for (int i = 0; i < 8 && i < baByteInBuffer.Length; i++)
								{
									asProtocollBytes[i] = (char) baByteInBuffer[i];
								}
								string sProtocol = asProtocollBytes.ToString(0,8);
								Trace.WriteLine("Multicast Received on Thread: "+ iThreadPortIndex+" from: " + oReceived_Ep_From.Address.ToString() + " Length = " + baByteInBuffer.Length );

								switch (sProtocol)
								{
									case "-UNETINF":
										DeviceManager_DataPackage_NetInf oDP_NetInf =	new DeviceManager_DataPackage_NetInf();
										if (oDP_NetInf.SetData_FromResponse(baByteInBuffer) == true)
										{
											oDP_NetInf.ReceivedFrom	= oReceived_Ep_From;
											m_oaMulticast_ResponsePackages.Add(oDP_NetInf);
										}
										break;

									default:
										DeviceManager_DataPackage oDP =	new DeviceManager_DataPackage();
										if (oDP.SetData_FromResponse(baByteInBuffer) == true)
										{
											oDP.ReceivedFrom	= oReceived_Ep_From;
											m_oaMulticast_ResponsePackages.Add(oDP);
										}
										break;
								} // switch (sProtocol)

							}
						} // if ( MulticastReceive_Thread_Receive( oListenSocket, out  oReceived_Ep_From, out baByteInBuffer) )
					} // while (m_bMulticastReceivThread_Stop == false && oListenSocket != null)
				} // if (oListenSocket != null)
			} // try()
			catch (System.Threading.ThreadAbortException sysEx)
			{
				// ResetAbort cancels the abort raised by MulticastStop, so the thread finishes by
				// returning from this method.
				Thread.ResetAbort();
				Trace.WriteLine(sysEx.ExceptionState);
			} // catch (Exception ...)
			catch (System.Threading.ThreadInterruptedException sysEx)
			{
				// will occur, when no data has been received and the thread is aborted
				Trace.WriteLine(sysEx.Message);
			} // catch (Exception ...)
			catch (Exception eLoc)
			{
				Trace.WriteLine(eLoc.Message);
			} // catch (Exception)
		} // protected void MulticastReceiveAll_Thread ()

		/// <summary>
		/// receive data from special unique id and password
		/// </summary>
		protected byte[] MulticastReceiveFrom_UniqueID
		{
			get
			{
				return m_MulticastReceiveFrom_UniqueID;
			}
			set
			{
				m_MulticastReceiveFrom_UniqueID = value;
			}
		}
		/// <summary>
		/// Must hold exactly 6 bytes, or the receive-from filter rejects every packet.
		/// </summary>
		byte[] m_MulticastReceiveFrom_UniqueID	= new byte[6];

		protected int MulticastReceiveFrom_PacketID
		{
			get
			{
				return m_MulticastReceiveFrom_Thread_PacketID;
			}
			set
			{
				m_MulticastReceiveFrom_Thread_PacketID = value;
			}
		}
		/// <summary>
		/// A value of 0 turns off filtering by packet ID.
		/// </summary>
		int m_MulticastReceiveFrom_Thread_PacketID = 0;

		/// <summary>
		/// Works like MulticastReceiveAll_Thread, but keeps only replies that pass the packet ID
		/// and unique ID filter. It also keeps 2-byte payloads as error replies.
		/// </summary>
		protected void MulticastReceiveFrom_Thread()
		{
			try
			{
				if (m_oMulticastSockets_ReceiveThreads == null || m_oMulticastSockets_ReceiveThreads.Length == 0)
				{
					return;	// no sockets
				}

				// find currently active index
				int iThreadPortIndex = -1;
				for (int i = 0; i < m_oMulticastSockets_ReceiveThreads.Length && iThreadPortIndex==-1; i++)
				{
					if (Thread.CurrentThread == m_oMulticastSockets_ReceiveThreads[i])
					{
						iThreadPortIndex = i;
					}
				}

				Socket oListenSocket = null;
				if (iThreadPortIndex >= 0 && iThreadPortIndex < m_oMulticastSockets.Length)
				{
					oListenSocket = m_oMulticastSockets[iThreadPortIndex];
				}

				if (oListenSocket != null)
				{
					while (m_bMulticastReceivThread_Stop == false && oListenSocket != null)
					{
						//////////////////////////////
						// receive from special server socket
						//////////////////////////////
						IPEndPoint oReceived_Ep_From;
						byte[] baUniqueID;
						int iPacketID;
						uint uiSegmentNumber;
						uint uiNumSegments;
						byte[] baPassword;
						byte[] baByteInBuffer;
						if ( MulticastReceive_Thread_Receive( oListenSocket,
							out oReceived_Ep_From,
							out baUniqueID,
							out iPacketID,
							out uiSegmentNumber,
							out uiNumSegments,
							out baPassword,
							out baByteInBuffer) )
						{
							////////////////////
							// filter packets
							////////////////////
							bool bAccepted = true;
							// filter by packetId
							if (MulticastReceiveFrom_PacketID != 0 && MulticastReceiveFrom_PacketID != iPacketID)
							{
								// A packet is rejected here only when a filter ID is set. A filter
								// ID of 0 accepts every packet ID.
								bAccepted = false;
							}
							// filter by unique id
							if (m_MulticastReceiveFrom_UniqueID.Length == 6 && baUniqueID.Length == 6)
							{
								// The unique ID must match byte for byte. If either side is not
								// exactly 6 bytes, the packet is rejected.
								for (int i = 0 ; i < 6; i++)
								{
									if (m_MulticastReceiveFrom_UniqueID[i] != baUniqueID[i])
									{
										bAccepted = false;
									}
								} // for (int i = 0 ; i < 6; i++)
							} // if (m_MulticastReceiveFrom_UniqueID.Length == 6 && baUniqueID.Length == 6)
							else
							{
								bAccepted = false;
							}

							if (bAccepted)
							{
								// Payloads of 3 or more bytes go through the '-' type check, so
								// this thread needs one byte less than the receive-all thread.
								if( baByteInBuffer.Length > 2)
								{
									if (baByteInBuffer[0] == '-' )
									{
										StringBuilder asProtocollBytes = new StringBuilder("-_______");

										for (int i = 0; i < 8 && i < baByteInBuffer.Length; i++)
										{
											asProtocollBytes[i] = (char) baByteInBuffer[i];
										}
										string sProtocol	 = asProtocollBytes.ToString(0,8);
										Trace.WriteLine("Multicast Received from: " + oReceived_Ep_From.ToString() + " Length = " + baByteInBuffer.Length );

										switch (sProtocol)
										{
											case "-UNETINF":
												DeviceManager_DataPackage_NetInf oDP_NetInf =	new DeviceManager_DataPackage_NetInf();
												if (oDP_NetInf.SetData_FromResponse(baByteInBuffer) == true)
												{
													oDP_NetInf.ReceivedFrom	= oReceived_Ep_From;
													m_oaMulticast_ResponsePackages.Add(oDP_NetInf);
												}
												break;

											default:
												DeviceManager_DataPackage oDP =	new DeviceManager_DataPackage();
												if (oDP.SetData_FromResponse(baByteInBuffer) == true)
												{
													oDP.ReceivedFrom	= oReceived_Ep_From;
													m_oaMulticast_ResponsePackages.Add(oDP);
												}
												break;
										} // switch (sProtocol)
									} // if (baByteInBuffer[0] == '-' )
								} // if( baByteInBuffer.Length > 2)
								else if (baByteInBuffer.Length == 2)							// probably error code like { 0x00 , 0x01} !!! shall be replaced :+((
								{
									// add also error-messages (shall be replaced)
									DeviceManager_DataPackage oDP =	new DeviceManager_DataPackage();
									// A bare 2-byte payload is kept as the status. Callers read
									// its two bytes to decide success or failure.
									oDP.ErrorReply = baByteInBuffer;

									oDP.ReceivedFrom	= oReceived_Ep_From;
									m_oaMulticast_ResponsePackages.Add(oDP);
								}
							} // if (bAccepted)
						} // if ( MulticastReceive_Thread_Receive( oListenSocket, out  oReceived_Ep_From, out baByteInBuffer) )
					} // while (m_bMulticastReceivThread_Stop == false && oListenSocket != null)
				} // if (oListenSocket != null)
			} // try()
			catch (System.Threading.ThreadAbortException sysEx)
			{
				Thread.ResetAbort();
				Trace.WriteLine(sysEx.ExceptionState);
			} // catch (Exception ...)
			catch (System.Threading.ThreadInterruptedException sysEx)
			{
				// will occur, when no data has been received and the thread is aborted
				Trace.WriteLine(sysEx.Message);
			} // catch (Exception ...)
			catch (Exception eLoc)
			{
				Trace.WriteLine(eLoc.Message);
			} // catch (Exception)
		} // protected void MulticastReceiveFrom_Thread ()

		/// <summary>
		/// Notifies all SBOM_M multicast enabled network devices to
		/// transmit the data that describes themselves.
		/// The search time is the amount of time where responses from the
		/// devices are awaited.
		/// The device descriptions are added to the specified descriptio object
		/// </summary>
		public int FindDevices_Multicast(Device_NetworkPropertyList	oDevice_NetworkPropertyList,
												   int iDeviceNetwork_Search_Time)
		{

			int iResult = 0;
			try
			{
				// Passing false selects receive-all threads, because replies come from devices not
				// known in advance.
				if (Init_Multicast(false))
				{
					// first clear result-array, then send request-headers to
					// multicast clients
					m_oaMulticast_ResponsePackages.Clear();

					DeviceManager_DataPackage_NetInf oDP_NetInfRequest		= new DeviceManager_DataPackage_NetInf();

					oDP_NetInfRequest.HeaderData_ResponseTTL				= (ushort) m_iMulticastTTL;

					byte[] baPackage							= oDP_NetInfRequest.GetRequestData();

					int iPacketID = 0;
					if (MulticastSendAll( baPackage, out iPacketID))
					{
						ProgressWindow oProgressWin = new ProgressWindow(m_oDeviceManager, m_oDeviceManager);

							oProgressWin.Text					= m_oDeviceManager.Translate("CommonTitle.Searching","Suche..." );
							oProgressWin.InfoText				= m_oDeviceManager.Translate("CommonTitle.Search","Suche nach Geräten");
							oProgressWin.AllowAbort				= true;
							// This blocks for the search time while the receive threads collect
							// replies in the background.
							oProgressWin.StartThread_DoSleep(iDeviceNetwork_Search_Time );

					} // if (MulticastSendAll( baPackage))

					// close receive
					MulticastStop();

					// generate return string combined with all found items
					int iCountReceivedPackages = m_oaMulticast_ResponsePackages.Count;

					// The receivers are stopped before this point, so the list no longer changes
					// while it is read. Only valid network info packages are added, and the return
					// value is their count.
					for (int iIndex = 0; iIndex < iCountReceivedPackages; iIndex++)
					{
						DeviceManager_DataPackage_NetInf	oDP_NetInfResponse	= m_oaMulticast_ResponsePackages[iIndex] as DeviceManager_DataPackage_NetInf;
						if (oDP_NetInfResponse != null)
						{
							// Validate, all packages must be valid
							if (oDP_NetInfResponse.IsValidMuticasted)
							{
								// copy values from package to object informations
								Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDeviceInformation = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties) oDP_NetInfResponse;
								oDevice_NetworkPropertyList.Add(oDeviceInformation);
								iResult = iResult + 1;
							} // if (oDP_NetInfItem.IsValidMuticasted)
						} // if (oDP_NetInfItem != null)
					} // for (int iIndex = 0; iIndex < iCountReceivedPackages; iIndex++)
				} //if (Init_Multicast())
			}
			catch (Exception eLoc)
			{
				MulticastStop();

				throw eLoc;
			}

			// Return parameter describing the result of this method
			return iResult;
		} //end of method FindDevices_Multicast()


		/////////////////////////////////////////////////////////
		// 
		// Implementation of special multicast commands
		//
		/////////////////////////////////////////////////////////
		public bool RebootDevice(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties itfNetProp)
		{
			// The result is true only when the device answers the reboot command with a zero
			// status within about 5 s. Without a password nothing is sent and Init_Multicast is
			// not called.
			bool bResult = false;

			try
			{
				byte[] baUser_Password = null;

				if (itfNetProp.ApplicationTypeID == (uint) DeviceManager.Firmware_ApplicationType.SBOX_M_CAM_V10 )
				{
					// note: reboot is not supported on wrong authorization,
					// in order to allow reboot admin password is always used if already known
					baUser_Password = m_oDeviceManager.GetDevicePassword(itfNetProp);
				}
				else
				{
					baUser_Password = m_oDeviceManager.EnterEncodeDevicePassword("Zallevia", itfNetProp, false);
				}

				////////////////
				// if no password has been spedcified, return false
				// note: this should not happen because the password dialog should prevent this error
				////////////////
				if (baUser_Password == null || baUser_Password.Length == 0)
				{
					bResult = false;
				}
				else if (Init_Multicast(true) == false)
				{
					bResult = false;
				}
				else
				{
					/////////////////////////
					// Get the unique id of the device
					/////////////////////////
					DeviceManager_DataPackage_NetInf oNetInf	= new DeviceManager_DataPackage_NetInf();
					oNetInf.CopyFrom( itfNetProp);
					// Init_Multicast(true) started receive-from threads, so only replies carrying
					// this unique ID and the filter packet ID are collected.
					byte[] baUniqueID		= oNetInf.DeviceUniqueID_Bytes;

					// clear receive buffer
					m_oaMulticast_ResponsePackages.Clear();
					int iPacketID = System.DateTime.Now.GetHashCode();

					// set packet id and device unique id
					MulticastReceiveFrom_PacketID			= iPacketID;
					MulticastReceiveFrom_UniqueID			= baUniqueID;

					/////////////////////////
					// Second, reboot
					/////////////////////////
					
						/////////////////////////////////////////////////////////////
						// 
						// Build up reboot-package
						//
						/////////////////////////////////////////////////////////////
						int iSourcePacketLength = 8;
						// The buffer holds exactly the two Int32 values written below,
						// little-endian.
						byte[] baSourcePacket = new byte[iSourcePacketLength];

						// Binary serialize the data into the internal
						// data stream.
						// set write position to 0
						System.IO.MemoryStream oMemStream = null;
						System.IO.BinaryWriter oWriter		= null;

						// create a write-stream
						oMemStream = new System.IO.MemoryStream(baSourcePacket, 0, baSourcePacket.Length);

						// create binary writer
						oWriter = new System.IO.BinaryWriter( oMemStream);

						////////////
						// 1. Data point: reboot Packet-state
						////////////
						oWriter.Write( (Int32) 2);

						////////////
						// 2. Data point: package-length
						////////////
						oWriter.Write( (Int32) 0);

						// close streams
						oWriter.Close();
						oMemStream.Close();

						DeviceManager_CommandPackage oCPReboot = new DeviceManager_CommandPackage("REBOOT");
						oCPReboot.Data = baSourcePacket;

						byte[] baRebootData = oCPReboot.GetSendData();

						//////////////////////////////
						// Send UDP Reboot PackageSend
						//////////////////////////////
						iPacketID = System.DateTime.Now.GetHashCode();
						// set packet id and device unique id
						MulticastReceiveFrom_PacketID			= iPacketID;
						// The filter ID and a cleared list are set before sending, so a reply that
						// arrives at once is matched and no earlier reply is taken.
						m_oaMulticast_ResponsePackages.Clear();
					if (MulticastSendTo( baUniqueID,
						baUser_Password,
						baRebootData,
						MulticastReceiveFrom_PacketID ))
					{
						// wait for response, max. 5 sec

						int iCount = 0;
						// Polls every 100 ms for up to 50 rounds, about 5 s. Only the first reply
						// in the list decides the result.
						while (m_oaMulticast_ResponsePackages.Count == 0 && iCount < 50 )
						{
							iCount++;
							System.Threading.Thread.Sleep(100);
						} // while (m_oaMulticast_ResponsePackages.Count == 0 && iCount < 50 )

						if(m_oaMulticast_ResponsePackages.Count > 0)
						{

							DeviceManager_DataPackage oDataPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;
							// Success requires both status bytes to be 0.
							if (	oDataPackage.ErrorReply[0] == 0
								&&	oDataPackage.ErrorReply[1] == 0)
							{
								// if no error, return responded data
								bResult = true;
							} // if (oDataPackage.ErrorReply[0] == 0 && oDataPackage.ErrorReply[1] == 0)
						} // if(m_oaMulticast_ResponsePackages.Count > 0)
					} // if (MulticastSendTo( baUniqueID, baUser_Password, baRebootData, ))

					// close receive
					MulticastStop();
				} // else if (Init_Multicast() == false)
			} // try()
			catch (Exception eLoc)
			{
				System.Diagnostics.Trace.WriteLine("ChangeDeviceNetworkSettings: " + eLoc.Message);

				MulticastStop();

				bResult = false;
			}		// Otherwise continue

			return bResult;
		} // RebootDevice()


		/// <summary>
		/// Sends the new network settings to one device and, if they are accepted, a reboot
		/// command. It then shows the outcome in a dialog and returns whether the settings were
		/// accepted.
		/// </summary>
		public bool ChangeDeviceNetworkSettings(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties itfNetProp)
		{
			//////////////////
			// Return value
			//////////////////
			bool bResult = false;

			//////////////////
			// Failure message
			/////////////////
			string sErrMsg = m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkErr1", "Die Netzwerkeinstellungen konnten nicht geändert werden:\r\n\r\n");

			try
			{
				//////////////////////////////
				// request password
				//////////////////////////////
				byte[] baUser_Password = null;

				if (itfNetProp.ApplicationTypeID == (uint) DeviceManager.Firmware_ApplicationType.SBOX_M_CAM_V10 )
				{
					// note: reboot is not supported on wrong authorization,
					// in order to allow reboot admin password is always used if already known
					baUser_Password = m_oDeviceManager.GetDevicePassword(itfNetProp);
				}
				else
				{
					baUser_Password = m_oDeviceManager.EnterEncodeDevicePassword("Zallevia", itfNetProp, false);
				}

				//////////////////
				// password not provided, fail!
				//////////////////
				if (baUser_Password == null||baUser_Password.Length == 0)
				{
					sErrMsg = sErrMsg
						+ "  - "+itfNetProp.GetDisplayName()+":"
						+ m_oDeviceManager.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
					bResult = false;
				}
				else if (Init_Multicast(true) == false)
				{
					sErrMsg = sErrMsg
						+ "  - "+itfNetProp.GetDisplayName()+":"
						+ m_oDeviceManager.Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden\r\n");
					bResult = false;
				}
				else
				{
					/////////////////////////
					// First, submit new network config to the device
					/////////////////////////
					DeviceManager_DataPackage_NetInf oNetInf	= new DeviceManager_DataPackage_NetInf();
oNetInf.CopyFrom( itfNetProp);
					byte[] baByteUniqueID	= oNetInf.DeviceUniqueID_Bytes;

					// clear receive buffer
					m_oaMulticast_ResponsePackages.Clear();

					int iPacketID = System.DateTime.Now.GetHashCode();

					// set packet id and device unique id
					MulticastReceiveFrom_PacketID			= iPacketID;
					// Setting the filter before the send means a fast reply is not rejected by a
					// stale ID.
					MulticastReceiveFrom_UniqueID			= baByteUniqueID;
					if (MulticastSendTo( baByteUniqueID,
										baUser_Password,
										oNetInf.GetSendData(),
										MulticastReceiveFrom_PacketID) == false)
					{
						sErrMsg = sErrMsg
							+ "  - "+itfNetProp.GetDisplayName()+":"
							+ m_oDeviceManager.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
						bResult = false;
					}
					else
					{
						// wait for response, max. 5 sec

						int iCount = 0;
						while (m_oaMulticast_ResponsePackages.Count == 0 && iCount < 50 )
						{
							iCount++;
							System.Threading.Thread.Sleep(100);
						} // while (m_oaMulticast_ResponsePackages.Count == 0 && iCount < 50 )

						if(m_oaMulticast_ResponsePackages.Count > 0)
						{

							DeviceManager_DataPackage oDataPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;
							if (	oDataPackage.ErrorReply[0] == 0
								&&	oDataPackage.ErrorReply[1] == 0)
							{
								bResult = true;
							} // if (oDataPackage.ErrorReply[0] == 0 && oDataPackage.ErrorReply[1] == 0)
							else
							{
								bResult = false;
								// Status bytes 0x11 0x11 are reported as a refused password. Any
								// other nonzero status is reported as a communication problem.
								if (	oDataPackage.ErrorReply[0] == 0x11
									&&	oDataPackage.ErrorReply[1] == 0x11)
								{
									// invalid password
										sErrMsg = sErrMsg
											+ "  - "+itfNetProp.GetDisplayName()+":"
											+ m_oDeviceManager.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
								} // if (   )
								else
								{
									// error, probably could not connect to this entry
									sErrMsg = sErrMsg
										+ "  - "+itfNetProp.GetDisplayName()+":"
										+ m_oDeviceManager.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen\r\n");
								} // else


							} // if (oDataPackage.ErrorReply[0] != 0 || oDataPackage.ErrorReply[1] != 0)
						} // if(m_oaMulticast_ResponsePackages.Count > 0)
					} // else if (MulticastSendTo( baByteUniqueID, baUser_Password, baSendData))

					// The reboot is attempted only after the settings were accepted. Its outcome
					// picks which instructions are shown but does not change the returned result.
					bool bRebootCamera = false;
					if (bResult == true)
					{
						/////////////////////////
						// Second, reboot
						/////////////////////////

						/////////////////////////////////////////////////////////////
						// 
						// Build up reboot-package
						//
						/////////////////////////////////////////////////////////////
						// setup request-parameter
						int iSourcePacketLength		= 8;
						byte[] baSourcePacket		= new byte[iSourcePacketLength];

						// Binary serialize the data into the internal
						// data stream.
						// set write position to 0
						System.IO.MemoryStream oMemStream = null;
						System.IO.BinaryWriter oWriter		= null;

						// create a write-stream
						oMemStream = new System.IO.MemoryStream(baSourcePacket, 0, baSourcePacket.Length);

						// create binary writer
						oWriter = new System.IO.BinaryWriter( oMemStream);

						////////////
						// 1. Data Point: Packet State
						////////////
						oWriter.Write( (Int32) 2);

						////////////
						// 2. Data Point: Pacakge Length
						////////////
						oWriter.Write( (Int32) 0);

						// close streams
						oWriter.Close();
						oMemStream.Close();

						DeviceManager_CommandPackage oCPReboot = new DeviceManager_CommandPackage("REBOOT");
						oCPReboot.Data =  baSourcePacket;

						byte[] baRebootData = oCPReboot.GetSendData();

						//////////////////////////////
						// Send UDP Reboot PackageSend
						//////////////////////////////
						iPacketID = System.DateTime.Now.GetHashCode();
						// set packet id and device unique id
						MulticastReceiveFrom_PacketID			= iPacketID;
						m_oaMulticast_ResponsePackages.Clear();
						if (MulticastSendTo( baByteUniqueID,
							baUser_Password,
							baRebootData,
							MulticastReceiveFrom_PacketID ))
						{
							// wait for response, max. 5 sec

							int iCount = 0;
							while (m_oaMulticast_ResponsePackages.Count == 0 && iCount < 50 )
							{
								iCount++;
								System.Threading.Thread.Sleep(100);
							} // while (m_oaMulticast_ResponsePackages.Count == 0 && iCount < 50 )

							if(m_oaMulticast_ResponsePackages.Count > 0)
							{

								DeviceManager_DataPackage oDataPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;
								if (	oDataPackage.ErrorReply[0] == 0
									&&	oDataPackage.ErrorReply[1] == 0)
								{
									bRebootCamera = true;
								} // if (oDataPackage.ErrorReply[0] == 0 && oDataPackage.ErrorReply[1] == 0)
							} // if(m_oaMulticast_ResponsePackages.Count > 0)
						} // if (MulticastSendTo( baUniqueID, baUser_Password, baRebootData, ))

						// close receive
						MulticastStop();

						if (bRebootCamera)
						{
							System.Windows.Forms.MessageBox.Show(   m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkReboot1", "Die Kamera führt nun einen Neustart durch, um die Einstellungen zu übernehmen.\r\n\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf"),
								m_oDeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
						}
						else
						{
							System.Windows.Forms.MessageBox.Show(   m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkReboot2", "Die Kamera muss nun neu gestartet werden, damit die Einstellungen übernommen werden.\r\nTrennen Sie dazu die Kamera von der Stromversorgung. Nach kurzer Wartezeit verbinden Sie sie wieder.\r\n\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf"),
								m_oDeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
						}
					} // if (bResult == true)
					else
					{
						// close receive
						MulticastStop();
						System.Threading.Thread.Sleep(100);
					}
				} // else (!Init_Multicast)

			} // try()
			catch (Exception eLoc)
			{
				System.Diagnostics.Trace.WriteLine("ChangeDeviceNetworkSettings: " + eLoc.Message);

				MulticastStop();

				bResult = false;
			}		// Otherwise continue
			// Exactly one closing dialog follows. It shows the collected errors on failure,
			// including after an exception, and the success note otherwise.
			if (bResult == false)
			{
				System.Windows.Forms.MessageBox.Show(   sErrMsg,
					m_oDeviceManager.Translate("DialogTitle.Error", "Fehler"),
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(   m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkOK", "Die Netzwerkeinstellungen wurde erfolgreich geändert.\r\nBitte warten Sie bis das Geräte neu gestartet ist,\r\ndamit die Gerätesuche das Gerät finden kann."),
					m_oDeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}

			return bResult;
		} // bool ChangeDeviceNetworkSettings(IDevice_NetworkProperties oDeviceNetPro)
	}
}
