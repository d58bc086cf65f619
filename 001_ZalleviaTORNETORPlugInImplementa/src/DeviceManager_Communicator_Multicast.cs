/*
 * Sends framed UDP multicast packets from one socket per host address and collects device replies
 * on one background thread per socket, so that devices can be found, rebooted or given new network
 * settings. Each public operation first calls Init_Multicast, which binds the sockets and starts
 * the receive threads in either collect-all or filtered mode. It then sends through
 * MulticastSendAll or MulticastSendTo and waits while the threads parse replies with
 * MulticastReceive_Thread_Receive into the shared synchronized response list. Finally it calls
 * MulticastStop. Filtered mode keeps only replies whose packet ID and six-byte device ID match
 * values the caller set beforehand. Every datagram starts with the 8-byte marker SBOMCAST,
 * followed by little-endian header fields written with BinaryWriter.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Zallevia.Common;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for DeviceManager_Communicator_Multicast.
	/// </summary>
	public class DeviceManager_Communicator_Multicast
	{
		/// <summary>
		/// Supplies translated texts, device passwords and the owner of the progress window; the
		/// constructor rejects null, so later calls use it without checks.
		/// </summary>
		private DeviceManager m_oDeviceManager = null;


		private IPAddress m_IPMulticastGroup = null;				// Angegebene IP der Multicast Gruppe
		private int m_iMulticastPort = 0;					// Angegebener Port
		private int m_iMulticastTTL = 0;					// Angegebene TimeToLeave in Hops
		private IPEndPoint m_IPEndPointMulticastGroup = null;		// Die Multicastgruppen IP+Port für den Datenversand
		private bool m_bMulticastReceivThread_Stop = false;		// Flag zum Stoppen des Threads


		/// <summary>
		/// Receive threads add to this list while the calling thread counts, reads and clears it,
		/// hence the synchronized wrapper; callers clear it right before each send so only replies
		/// to that send are judged.
		/// </summary>
		private ArrayList m_oaMulticast_ResponsePackages = ArrayList.Synchronized(new ArrayList());

		private Socket[] m_oMulticastSockets = null;				// Sockets zum Multicasten
		private System.Threading.Thread[] m_oMulticastSockets_ReceiveThreads = null; // Thread um Daten zu empfangen
		/// <summary>
		/// Filled by Init_Multicast from the host's address list; slot x belongs to socket x, which
		/// MulticastStop relies on when it drops the group membership of each socket.
		/// </summary>
		private IPAddress[] m_oaPCIPAddresses = new IPAddress[0];

		/// <summary>
		/// Only stores the settings; no socket exists until Init_Multicast runs, and the group
		/// address, port and TTL are first used when sockets are bound and joined.
		/// </summary>
		public DeviceManager_Communicator_Multicast( DeviceManager oDeviceManager, IPAddress IPMulticastGroup, int iMulticastPort, int iMulticastTTL )
		{
			if( oDeviceManager == null ) throw new System.ArgumentNullException( "DeviceManager oDeviceManager", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference" );
			m_oDeviceManager = oDeviceManager;
			m_IPMulticastGroup = IPMulticastGroup;
			m_iMulticastPort = iMulticastPort;
			m_iMulticastTTL = iMulticastTTL;
		}


		// für MulticastReceiveFrom_Thread // Receive Data From Specific Device
		private byte[] m_MulticastReceiveFrom_UniqueID = new byte[6];
		/// <summary>
		/// Packet ID that MulticastReceiveFrom_Thread requires in replies; zero turns the packet ID
		/// check off, while the device ID above must still match.
		/// </summary>
		private int m_MulticastReceiveFrom_Thread_PacketID = 0;


		/// <summary>
		/// Returns true after building sockets and threads, or at once when sockets already exist;
		/// in that case the running threads keep their earlier mode whatever bReceiveFrom says.
		/// bReceiveFrom picks MulticastReceiveFrom_Thread, which filters by device, instead of
		/// MulticastReceiveAll_Thread. An exception while starting threads stops everything and is
		/// rethrown.
		/// </summary>
		protected bool Init_Multicast( bool bReceiveFrom )
		{
			bool rc = true;
            
			m_IPEndPointMulticastGroup = new IPEndPoint( m_IPMulticastGroup, m_iMulticastPort );

			// Einen Socket pro Netzwerkkarte/IP Adresse erstellen
			IPHostEntry he = Dns.GetHostByName( Dns.GetHostName() );
			// Every address of the local host name gets a slot, and the socket array below is
			// sized from this list.
			m_oaPCIPAddresses = he.AddressList;

			try
			{
				if( m_oMulticastSockets == null )
				{
					m_oMulticastSockets = new Socket[ m_oaPCIPAddresses.Length ];

					for( int x=0; x<m_oaPCIPAddresses.Length; x++ )
					{
						try
						{
							// IPv4
							m_oMulticastSockets[x] = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );  

							// Den betreffenden Adapter binden
							EndPoint epAbsender = new IPEndPoint( m_oaPCIPAddresses[x], m_iMulticastPort );
							// Binds the socket to this adapter address on the multicast port; the
							// receive thread started for slot x reads from exactly this socket.
							m_oMulticastSockets[x].Bind( epAbsender );
							Trace.WriteLine( "Binding to: " + ((IPEndPoint)m_oMulticastSockets[x].LocalEndPoint).Address.ToString() );

							// Den zu verwendenden Adapter festlegen
							m_oMulticastSockets[x].SetSocketOption( SocketOptionLevel.IP, SocketOptionName.MulticastInterface, (int)Utils_V0101.IPV4AddressToLong( m_oaPCIPAddresses[x] ) );

							// Joins the group on this adapter only, then limits sends to
							// m_iMulticastTTL hops and turns loopback off so the host does not
							// receive its own requests.
							m_oMulticastSockets[x].SetSocketOption( SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption( m_IPMulticastGroup, m_oaPCIPAddresses[x] ) );
							m_oMulticastSockets[x].SetSocketOption( SocketOptionLevel.IP,  SocketOptionName.MulticastTimeToLive, m_iMulticastTTL );
							m_oMulticastSockets[x].SetSocketOption( SocketOptionLevel.IP,  SocketOptionName.MulticastLoopback, 0 );
						}
						catch 
						{
							// Any failure leaves this slot null and later loops skip null slots,
							// so one unusable address does not block the others; with no usable
							// slot, MulticastSendAll returns false.
							m_oMulticastSockets[x] = null;
						}
					}

					// Cleared before any thread starts, otherwise the flag left set by the last
					// MulticastStop would end the new receive loops at once.
					m_bMulticastReceivThread_Stop = false;
					// Same length as the socket array; each thread finds its own socket by
					// locating itself here, so every entry is stored before Start is called.
					m_oMulticastSockets_ReceiveThreads = new System.Threading.Thread[ m_oMulticastSockets.Length ];

					for( int x=0; x<m_oMulticastSockets.Length; x++ )
					{
						if( m_oMulticastSockets[x] != null )
						{
							if( !bReceiveFrom )
							{
								m_oMulticastSockets_ReceiveThreads[x] = new System.Threading.Thread( new ThreadStart( this.MulticastReceiveAll_Thread ) );
								m_oMulticastSockets_ReceiveThreads[x].Name = "MulticastReceiveAll_Thread " + x.ToString();
							}
							else
							{
								m_oMulticastSockets_ReceiveThreads[x] = new System.Threading.Thread( new ThreadStart( this.MulticastReceiveFrom_Thread ) );
								m_oMulticastSockets_ReceiveThreads[x].Name = "MulticastReceiveFrom_Thread " + x.ToString();
							}


							// Background threads do not keep the process alive if MulticastStop is
							// never reached.
							m_oMulticastSockets_ReceiveThreads[x].IsBackground = true;
							m_oMulticastSockets_ReceiveThreads[x].Start();
						}
					}

                    // Short pause so the receive threads are already waiting before the caller
                    // sends a request whose replies they must catch.
                    Thread.Sleep(100);        
					return true;
				}
			}
			catch( System.Exception exc )
			{
				rc = false;				
				MulticastStop();
				throw exc;
			}

			return rc;
		}


		/// <summary>
		/// Sets the stop flag, then interrupts each thread and waits up to 200 ms for it. It then
		/// leaves the group and closes every socket. The finally block nulls both arrays even on
		/// error, and that is what lets the next Init_Multicast build fresh sockets in the mode it
		/// asks for.
		/// </summary>
		protected void MulticastStop()
		{
			try
			{
				if( m_oMulticastSockets_ReceiveThreads != null && m_oMulticastSockets_ReceiveThreads.Length > 0 )
				{
					m_bMulticastReceivThread_Stop = true;
					for( int x=0; x<m_oMulticastSockets_ReceiveThreads.Length; x++ )
					{
						try
						{
							if( m_oMulticastSockets_ReceiveThreads[x] != null )
							{
								m_oMulticastSockets_ReceiveThreads[x].Interrupt();
								// If the thread has not ended within 200 ms, for example while it
								// waits in ReceiveFrom, an abort is requested and another 200 ms
								// allowed; the thread's own catch block resets the abort.
								if( !m_oMulticastSockets_ReceiveThreads[x].Join( 200 ) )
								{
									m_oMulticastSockets_ReceiveThreads[x].Abort();
									m_oMulticastSockets_ReceiveThreads[x].Join( 200 );
								}

								m_oMulticastSockets_ReceiveThreads[x] = null;
							}
						}
						catch( System.Exception exc )
						{
							Trace.WriteLine( exc.ToString() );
							m_bMulticastReceivThread_Stop = true;
							if( m_oMulticastSockets_ReceiveThreads[x] != null )
								m_oMulticastSockets_ReceiveThreads[x].Join( 200 );
							m_oMulticastSockets_ReceiveThreads[x] = null;
						}
					}
				}

				// Sockets are closed only after the threads have been stopped or given up on.
				if( m_oMulticastSockets != null )
				{
					for( int x=0; x<m_oMulticastSockets.Length; x++ )
					{
						if( m_oMulticastSockets[x] != null )
						{
							// Leaves the group with the same group and adapter pair used for
							// AddMembership, which needs the address at the same index.
							m_oMulticastSockets[x].SetSocketOption( SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption( m_IPMulticastGroup, m_oaPCIPAddresses[x] ) );
							// Den Socket schließen
							m_oMulticastSockets[x].Close();
							m_oMulticastSockets[x] = null;
						}
					}
				}
			}
			catch( System.Exception exc )
			{
				throw exc;
			}
			finally
			{
				m_oMulticastSockets_ReceiveThreads = null;
				m_oMulticastSockets = null;
			}
		}


		#region Muticast "Office"
		/// <summary>
		/// Sends baPackageData through every non-null socket, split into segments of at most 1024
		/// data bytes, each with its own header. iPacketID is taken from the current time's hash
		/// code and recomputed per socket, so the out value is the ID used on the last socket.
		/// Returns false when no socket array exists; otherwise the result reflects the last socket
		/// that sent, because bSuccess is set to true again for each one. Exceptions are rethrown.
		/// </summary>
		protected bool MulticastSendAll( byte[] baPackageData, out int iPacketID )
		{
			iPacketID = 0;
			bool bSuccess = false;
            
			if( m_oMulticastSockets != null && m_oMulticastSockets.Length > 0 )
			{
				foreach( Socket oMulticastSocket in m_oMulticastSockets )
				{
					if( oMulticastSocket != null )
					{
						try
						{
							bSuccess = true;

							// The 8-byte marker every receiver checks before reading any other
							// field; the loop below would pad it with '_' if it were shorter.
							byte[] baMCAST = new byte[] { (byte)'S', (byte)'B', (byte)'O', (byte)'M', (byte)'C', (byte)'A', (byte)'S', (byte)'T' };
							uint uiPackageLength = 0;
							iPacketID = System.DateTime.Now.GetHashCode();
							uint uiSegmentNumber = 0;
							uint uiNumSegments = 0;
							// Pakete
							byte[] baUniqueID = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };			// Id der Sendestation ( MAC )
							byte[] baPassword = new byte[0];												// PW (keines )
							int iPackageOffset = 0;															// Offset vom Paket
							// Segment count in the header is the total byte count including one
							// 34-byte header, divided by 1024, plus one. For 2000 data bytes and
							// no password: (2000 + 34) / 1024 + 1 = 2, and the loop sends 1024 and
							// then 976 data bytes as segments 0 and 1.
							int iSegmentLen = 1024; // Länge der Teile												// Grosse Pakete auteilen

							// Number of Packages
							uiNumSegments = (uint)( ( baPackageData.Length + baMCAST.Length + 4 + 4 + 4 + 4 + baUniqueID.Length + 4 + baPassword.Length ) / iSegmentLen + 1 );
							// Stops after the first short send; with empty data no segment is sent
							// and bSuccess stays true for that socket.
							while( iPackageOffset < baPackageData.Length && bSuccess != false )
							{							
								int iLengthToCopy = baPackageData.Length - iPackageOffset;
								if( iLengthToCopy > iSegmentLen ) iLengthToCopy = iSegmentLen;

								// The 34-byte header plus password plus this segment's data; the
								// MemoryStream writes into this fixed-size array, so the writes
								// below must fill exactly this many bytes.
								byte[] baSendData = new byte[ 8 + 4 + 4 + 4 + 4 + baUniqueID.Length + 4 + baPassword.Length + iLengthToCopy ];


								//Package
								MemoryStream oMemoryStream = null;
								BinaryWriter oPackageBinaryWriter = null;
								oMemoryStream = new MemoryStream( baSendData, 0, baSendData.Length );
								oPackageBinaryWriter = new BinaryWriter( oMemoryStream );

								// "SBOMCAST"
								for( int i=0; i<8; i++ )
									if( baMCAST.Length > i ) 
										oPackageBinaryWriter.Write( baMCAST[i] );
									else 
										oPackageBinaryWriter.Write( (byte)'_' );
								// PaketLenge
								uiPackageLength = (uint)( baSendData.Length - baMCAST.Length - 4 );
								// Counts the bytes after the marker and this length field: a
								// 100-byte segment without password makes a 134-byte buffer and a
								// length of 134 - 8 - 4 = 122.
								oPackageBinaryWriter.Write( uiPackageLength );
								// PacketID
								oPackageBinaryWriter.Write( iPacketID );

								// The segment number starts at 0 and rises per datagram, while the
								// segment count is the same in every segment.
								oPackageBinaryWriter.Write( uiSegmentNumber );
								oPackageBinaryWriter.Write( uiNumSegments );

								// The device ID field is always 6 bytes, zero-padded, so receivers
								// can read it at a fixed offset.
								for( int i=0; i<6; i++ )
									if( baUniqueID.Length > i ) 
										oPackageBinaryWriter.Write( baUniqueID[i] ); 
									else 
										oPackageBinaryWriter.Write( (byte)0x00 );

								// The password length comes before the password bytes; the
								// receiver uses it to split the password from the data.
								oPackageBinaryWriter.Write( (uint)baPassword.Length );

								for( int i=0; i<baPassword.Length; i++ )
									oPackageBinaryWriter.Write( baPassword[i] );

								// Datenblock
								for( int i=0; i<iLengthToCopy; i++ )
									oPackageBinaryWriter.Write( baPackageData[ iPackageOffset +i ] );

								iPackageOffset += iLengthToCopy;

								// Closing the writer and stream leaves baSendData intact, and that
								// array is what gets sent.
								oPackageBinaryWriter.Close();
								oMemoryStream.Close();


								// Jetzt an die Adresse senden
								if( baSendData.Length != oMulticastSocket.SendTo( baSendData, m_IPEndPointMulticastGroup ) )							
									bSuccess = false;	
                                

								Trace.WriteLine( "MulticastSendAll on " + ((IPEndPoint)oMulticastSocket.LocalEndPoint).Address.ToString() + " Send Data to: " + m_IPEndPointMulticastGroup.Address.ToString() );                    
				
								uiSegmentNumber++;
							}
						}
						catch( System.Exception exc )
						{
							throw exc;
						}
					}
				}
			}
			else
				bSuccess = false;

			return bSuccess;
		}
		#endregion


		#region Muticast "Receive From"
		/// <summary>
		/// Uses the same segmenting and header as MulticastSendAll, but puts the caller's device
		/// ID, password and packet ID into every segment so the addressed device and
		/// MulticastReceiveFrom_Thread can match them. Returns false without sending unless sockets
		/// exist, the data is non-empty, the ID has exactly 6 bytes and the password is not null.
		/// The result then reflects the last non-null socket.
		/// </summary>
		protected bool MulticastSendTo( byte[] baUniqueID, byte[] baPassword, byte[] baPackageData, int iPacketID )
		{
			bool bSuccess = false;
            
			if( m_oMulticastSockets != null && m_oMulticastSockets.Length > 0 && baPackageData != null && baPackageData.Length > 0 && baUniqueID != null && baUniqueID.Length == 6 && baPassword != null )
			{
				foreach( Socket oMulticastSocket in m_oMulticastSockets )
				{
					if( oMulticastSocket != null )
					{
						try
						{
							bSuccess = true;

							byte[] baMCAST = new byte[] { (byte)'S', (byte)'B', (byte)'O', (byte)'M', (byte)'C', (byte)'A', (byte)'S', (byte)'T' };
							uint uiPackageLength = 0;
							uint uiSegmentNumber = 0;
							uint uiNumSegments = 0;
							// Pakete
							int iPackageOffset = 0;															// Offset vom Paket
							// Example: 3000 data bytes with an 8-byte password give (3000 + 34 +
							// 8) / 1024 + 1 = 3 segments, carrying 1024, 1024 and 952 data bytes.
							int iSegmentLen = 1024; // Länge der Teile												// Grosse Pakete auteilen

							// Number of Packages
							uiNumSegments = (uint)( ( baPackageData.Length + baMCAST.Length + 4 + 4 + 4 + 4 + baUniqueID.Length + 4 + baPassword.Length ) / iSegmentLen + 1 );
							while( iPackageOffset < baPackageData.Length && bSuccess != false )
							{							
								int iLengthToCopy = baPackageData.Length - iPackageOffset;
								if( iLengthToCopy > iSegmentLen ) iLengthToCopy = iSegmentLen;

								byte[] baSendData = new byte[ 8 + 4 + 4 + 4 + 4 + baUniqueID.Length + 4 + baPassword.Length + iLengthToCopy ];


								//Package
								MemoryStream oMemoryStream = null;
								BinaryWriter oPackageBinaryWriter = null;
								oMemoryStream = new MemoryStream( baSendData, 0, baSendData.Length );
								oPackageBinaryWriter = new BinaryWriter( oMemoryStream );

								// "SBOMCAST"
								for( int i=0; i<8; i++ )
									if( baMCAST.Length > i ) 
										oPackageBinaryWriter.Write( baMCAST[i] );
									else 
										oPackageBinaryWriter.Write( (byte)'_' );
								// PaketLenge
								uiPackageLength = (uint)( baSendData.Length - baMCAST.Length - 4 );
								oPackageBinaryWriter.Write( uiPackageLength );
								// PacketID
								oPackageBinaryWriter.Write( iPacketID );

								oPackageBinaryWriter.Write( uiSegmentNumber );
								oPackageBinaryWriter.Write( uiNumSegments );

								for( int i=0; i<6; i++ )
									if( baUniqueID.Length > i ) 
										oPackageBinaryWriter.Write( baUniqueID[i] ); 
									else 
										oPackageBinaryWriter.Write( (byte)0x00 );

								oPackageBinaryWriter.Write( (uint)baPassword.Length );

								for( int i=0; i<baPassword.Length; i++ )
									oPackageBinaryWriter.Write( baPassword[i] );

								// Datenblock
								for( int i=0; i<iLengthToCopy; i++ )
									oPackageBinaryWriter.Write( baPackageData[ iPackageOffset +i ] );

								iPackageOffset += iLengthToCopy;

								oPackageBinaryWriter.Close();
								oMemoryStream.Close();


								// Jetzt an die Adresse senden
								if( baSendData.Length != oMulticastSocket.SendTo( baSendData, m_IPEndPointMulticastGroup ) )							
									bSuccess = false;	
                                
								uiSegmentNumber++;
							}
						}
						catch( System.Exception exc )
						{
							throw exc;
						}					
					}
				}
			}
			return bSuccess;
		}

		#endregion


		#region Multicast "Get Thread"

		/// <summary>
		/// Blocks in ReceiveFrom for one datagram, then decodes the header written by the send
		/// methods. Returns false, with empty arrays and zero fields, when the stop flag is set,
		/// the datagram has 34 bytes or fewer, or the marker differs. On success the out values
		/// hold the header fields, the sender's endpoint and whatever follows the password as
		/// package data. Socket errors, including those from a closed socket, are rethrown to the
		/// receive thread.
		/// </summary>
		protected bool MulticastReceive_Thread_Receive( Socket oSocket, out IPEndPoint oReceivedFrom, out byte[] baUniqueID, out int iPacketID, out uint uiSegmentNumber, out uint uiNumSegments, out byte[] baPassword, out byte[] baPackageData )
		{
			// Every out value gets a default first, so callers can read them even when false is
			// returned.
			oReceivedFrom = new IPEndPoint( IPAddress.Any, 0 );
			baUniqueID = new byte[0];
			baPackageData = new byte[0];
			iPacketID = 0;
			uiSegmentNumber = 0;
			uiNumSegments = 0;
			baPassword = new byte[0];
			bool bSuccess = false;
					
			if( oSocket != null )
			{
				try
				{
					// Larger than any segment the send methods build, which is 34 header bytes
					// plus password plus at most 1024 data bytes.
					byte[] baTempBuffer = new byte[8000];

					EndPoint ep = new IPEndPoint( IPAddress.Any, 0 );

					//Receive the Call contents
					int iNumBytesReceived = oSocket.ReceiveFrom( baTempBuffer, ref ep );

					// Remeber the client that sent the call so we can send a response message back.
					oReceivedFrom = (IPEndPoint)ep;

					// Copies only the received bytes so the length test and parsing below see the
					// datagram's real size.
					byte[] baReceiveData = new byte[iNumBytesReceived];

					for( int iPos=0; iPos<iNumBytesReceived; iPos++ )
						baReceiveData[iPos] = baTempBuffer[iPos];

					
					//Process the received character string!             
					if( m_bMulticastReceivThread_Stop ) return false;
                    
					// Package data
					byte[] baMCAST = new byte[8];
					uint uiPackageLength = 0;
                                   
					// A usable datagram holds the 34-byte header plus at least one more byte, so
					// shorter ones are dropped.
					if( baReceiveData.Length > 34 )
					{
						MemoryStream oMemoryStream = null;
						BinaryReader oPackageBinaryReader = null;
						oMemoryStream = new MemoryStream( baReceiveData, 0, baReceiveData.Length );
						oPackageBinaryReader = new BinaryReader( oMemoryStream );

						// "SBOMCAST" indicator
						baMCAST = oPackageBinaryReader.ReadBytes(8);
						StringBuilder oStrBldMCAST = new StringBuilder("________");						
						for( int iPos=0; iPos<8 && iPos<baMCAST.Length; iPos++ )
							oStrBldMCAST[ iPos ] = (char)baMCAST[iPos];						
						string strMCAST = oStrBldMCAST.ToString(0,8);
						// The marker is compared as text built from the first 8 bytes; anything
						// else leaves bSuccess false and the datagram is ignored.
						if( strMCAST == "SBOMCAST" )
						{												
							// The length field is read only to advance the stream; the data length
							// is taken from the actual byte count instead.
							uiPackageLength = oPackageBinaryReader.ReadUInt32();		
							iPacketID = oPackageBinaryReader.ReadInt32();		
							uiSegmentNumber = oPackageBinaryReader.ReadUInt32();		
							uiNumSegments = oPackageBinaryReader.ReadUInt32();							
							baUniqueID = oPackageBinaryReader.ReadBytes(6);
							int iPassWordLen = oPackageBinaryReader.ReadInt32();
							// Password bytes are taken only for a positive length below the
							// datagram size minus 6; otherwise baPassword stays empty and all
							// following bytes become package data.
							if( iPassWordLen > 0 && iPassWordLen < ( baReceiveData.Length - 6 ) )
								baPassword = oPackageBinaryReader.ReadBytes(iPassWordLen);
							// Package data is everything from the current position to the end: a
							// 134-byte datagram without password yields 134 - 34 = 100 bytes.
							baPackageData = oPackageBinaryReader.ReadBytes( (int)(oPackageBinaryReader.BaseStream.Length - oPackageBinaryReader.BaseStream.Position) );							
				
							bSuccess = true;
						}										
					}										
				}
				catch( System.Exception exc )
				{					
					throw exc;
				}				
			}		
			return bSuccess;
		}
		

		/// <summary>
		/// Receive loop for collect-all mode: it finds its socket through its own index in the
		/// thread array and keeps receiving until the stop flag is set. Datagrams whose package
		/// data has more than 3 bytes and starts with '-' become response packages, which are added
		/// to the shared list together with the sender's endpoint. An abort is reset and logged,
		/// and an interrupt or any other exception, such as one from a closed socket, ends the loop
		/// after logging.
		/// </summary>
		protected void MulticastReceiveAll_Thread()
		{
			try
			{
				// Returns at once if MulticastStop has already cleared the thread array.
				if( m_oMulticastSockets_ReceiveThreads == null || m_oMulticastSockets_ReceiveThreads.Length == 0 ) return;

				// Additional Tests because variables can be changed as program runs between STOP
				int iSocket = -1;
				// The lookup relies on Init_Multicast storing this thread in the array before
				// starting it; if the thread is not found, iSocket stays -1, no socket is chosen
				// and the thread ends.
				for( int iPos=0; iPos<m_oMulticastSockets_ReceiveThreads.Length && iSocket == -1; iPos++ )
					if( System.Threading.Thread.CurrentThread == m_oMulticastSockets_ReceiveThreads[iPos] )
						iSocket = iPos;

				Socket oSocket = null;
				if( iSocket >= 0 && iSocket < m_oMulticastSockets.Length )
					oSocket = m_oMulticastSockets[iSocket];

				if( oSocket != null )
				{					
					while( !m_bMulticastReceivThread_Stop && oSocket != null )
					{						
						IPEndPoint epReceivedFrom;
						byte[] baUniqueID;
						int iPacketID = 0;
						uint uiSegmentNumber = 0;
						uint uiNumSegments = 0;
						byte[] baPassword;
						byte[] baPackageData;
						// Datagrams that fail parsing or the '-' test are skipped and the loop
						// waits for the next one.
						if( MulticastReceive_Thread_Receive( oSocket, out epReceivedFrom, out baUniqueID, out iPacketID, out uiSegmentNumber, out uiNumSegments, out baPassword, out baPackageData ) == true && baPackageData.Length > 3 && baPackageData[0] == '-' )
						{
							
							// Package ID
							StringBuilder oStrBldID = new StringBuilder("_____________________");						
							// The first 8 bytes form the type ID, padded with '_' when shorter:
							// data '-ABCD' gives '-ABCD___', which falls to the default branch.
							for( int iPos=0; iPos<8 && iPos<baPackageData.Length; iPos++ )
								oStrBldID[ iPos ] = (char)baPackageData[iPos];						
							string strID = oStrBldID.ToString(0,8);

							
							Trace.WriteLine( "Multicast Received on Thread: " + iSocket + " from: " + epReceivedFrom.Address.ToString() + " Length = " + baPackageData.Length );

							// '-UNETINF' replies become network-info packages, which
							// FindDevices_Multicast later picks from the list; any other type
							// becomes a generic package, and packages whose SetData_FromResponse
							// returns false are dropped.
							switch( strID )
							{
								case "-UNETINF":
									DeviceManager_DataPackage_NetInf oNetInfPackage = new DeviceManager_DataPackage_NetInf();
									if( oNetInfPackage.SetData_FromResponse( baPackageData ) == true )
									{
										oNetInfPackage.ReceivedFrom = epReceivedFrom;
										m_oaMulticast_ResponsePackages.Add( oNetInfPackage );
									}
								break;
								default:
									DeviceManager_DataPackage oGenPackage = new DeviceManager_DataPackage();
									if( oGenPackage.SetData_FromResponse( baPackageData ) == true )
									{
										oGenPackage.ReceivedFrom = epReceivedFrom;
										m_oaMulticast_ResponsePackages.Add( oGenPackage );
									}
								break;
							}
						}
					}
				}
			}
			catch( System.Threading.ThreadAbortException exc )
			{
				// ResetAbort lets the thread end normally after MulticastStop aborts it, instead
				// of the abort being raised again at the end of this handler.
				System.Threading.Thread.ResetAbort();
				Trace.WriteLine( (string)exc.ExceptionState );
			}
			catch( System.Threading.ThreadInterruptedException exc )
			{
				Trace.WriteLine( exc.Message );
			}
			catch( System.Exception exc )
			{				
				Trace.WriteLine( exc.Message );
			}
		}


		/// <summary>
		/// Device ID that a reply must carry to pass MulticastReceiveFrom_Thread; only a 6-byte
		/// value can ever match.
		/// </summary>
		protected byte[] MulticastReceiveFrom_UniqueID
		{
			get { return m_MulticastReceiveFrom_UniqueID; }
			set { m_MulticastReceiveFrom_UniqueID = value; }
		}

		/// <summary>
		/// Callers set this just before each MulticastSendTo so that replies carrying an earlier ID
		/// are filtered out; zero disables the check.
		/// </summary>
		protected int MulticastReceiveFrom_PacketID
		{
			get { return m_MulticastReceiveFrom_Thread_PacketID; }
			set { m_MulticastReceiveFrom_Thread_PacketID = value; }
		}


		/// <summary>
		/// Receive loop for filtered mode, which finds its socket and stops the same way as
		/// MulticastReceiveAll_Thread. A datagram is kept only if its packet ID matches
		/// MulticastReceiveFrom_PacketID, when that is non-zero, and its device ID equals
		/// MulticastReceiveFrom_UniqueID byte for byte. Accepted data longer than 2 bytes that
		/// starts with '-' is parsed by type; exactly 2 bytes are stored as an error reply, which
		/// the callers test as the command's status.
		/// </summary>
		protected void MulticastReceiveFrom_Thread()
		{
			try
			{
				if( m_oMulticastSockets_ReceiveThreads == null || m_oMulticastSockets_ReceiveThreads.Length == 0 ) return;

				// Additional Tests because variables can be changed as program runs between STOP
				int iSocket = -1;
				for( int iPos=0; iPos<m_oMulticastSockets_ReceiveThreads.Length && iSocket == -1; iPos++ )
					if( System.Threading.Thread.CurrentThread == m_oMulticastSockets_ReceiveThreads[iPos] )
						iSocket = iPos;

				Socket oSocket = null;
				if( iSocket >= 0 && iSocket < m_oMulticastSockets.Length )
					oSocket = m_oMulticastSockets[iSocket];

				if( oSocket != null )
				{
					while( !m_bMulticastReceivThread_Stop && oSocket != null )
					{
						IPEndPoint epReceivedFrom;
						byte[] baUniqueID;
						int iPacketID = 0;
						uint uiSegmentNumber = 0;
						uint uiNumSegments = 0;
						byte[] baPassword;
						byte[] baPackageData;
						if( MulticastReceive_Thread_Receive( oSocket, out epReceivedFrom, out baUniqueID, out iPacketID, out uiSegmentNumber, out uiNumSegments, out baPassword, out baPackageData ) == true )
						{
							// Nur Antworten des angesprochenen Geräts auf das gesendete Paket übernehmen
							bool bAccept = true;
							if( MulticastReceiveFrom_PacketID != 0 && MulticastReceiveFrom_PacketID != iPacketID )
								bAccept = false;

							// Either ID having a length other than 6 rejects the datagram.
							if( m_MulticastReceiveFrom_UniqueID.Length == 6 && baUniqueID.Length == 6 )
							{
								for( int iPos=0; iPos<6; iPos++ )
									if( m_MulticastReceiveFrom_UniqueID[iPos] != baUniqueID[iPos] )
										bAccept = false;
							}
							else
								bAccept = false;

							if( bAccept )
							{
								// Empty and 1-byte replies, and longer ones not starting with '-',
								// are ignored.
								if( baPackageData.Length > 2 )
								{
									if( baPackageData[0] == '-' )
									{
										// Package ID
										StringBuilder oStrBldID = new StringBuilder("-_______");
										// Padded as in MulticastReceiveAll_Thread: 3 bytes '-AB'
										// become '-AB_____'.
										for( int iPos=0; iPos<8 && iPos<baPackageData.Length; iPos++ )
											oStrBldID[ iPos ] = (char)baPackageData[iPos];
										string strID = oStrBldID.ToString(0,8);

										Trace.WriteLine( "Multicast Received from: " + epReceivedFrom.ToString() + " Length = " + baPackageData.Length );

										switch( strID )
										{
											case "-UNETINF":
												DeviceManager_DataPackage_NetInf oNetInfPackage = new DeviceManager_DataPackage_NetInf();
												if( oNetInfPackage.SetData_FromResponse( baPackageData ) == true )
												{
													oNetInfPackage.ReceivedFrom = epReceivedFrom;
													m_oaMulticast_ResponsePackages.Add( oNetInfPackage );
												}
											break;
											default:
												DeviceManager_DataPackage oGenPackage = new DeviceManager_DataPackage();
												if( oGenPackage.SetData_FromResponse( baPackageData ) == true )
												{
													oGenPackage.ReceivedFrom = epReceivedFrom;
													m_oaMulticast_ResponsePackages.Add( oGenPackage );
												}
											break;
										}
									}
								}
								else if( baPackageData.Length == 2 )
								{
									// Nur Fehlercode als Antwort
									DeviceManager_DataPackage oErrPackage = new DeviceManager_DataPackage();
									// Stored as ErrorReply so that RebootDevice and
									// ChangeDeviceNetworkSettings can test both bytes for zero.
									oErrPackage.ErrorReply = baPackageData;
									oErrPackage.ReceivedFrom = epReceivedFrom;
									m_oaMulticast_ResponsePackages.Add( oErrPackage );
								}
							}
						}
					}
				}
			}
			catch( System.Threading.ThreadAbortException exc )
			{
				System.Threading.Thread.ResetAbort();
				Trace.WriteLine( (string)exc.ExceptionState );
			}
			catch( System.Threading.ThreadInterruptedException exc )
			{
				Trace.WriteLine( exc.Message );
			}
			catch( System.Exception exc )
			{
				Trace.WriteLine( exc.Message );
			}
		}
		#endregion


		#region FindDevices
		/// <summary>
		/// Starts collect-all receiving, multicasts one network-info request on every adapter and
		/// lets the threads collect while the progress window runs for iDeviceNetwork_Search_Time.
		/// It then stops and copies every valid network-info reply into
		/// oDevice_NetworkPropertyList. Returns the number of entries added; each accepted reply is
		/// added, without removing repeats. Errors stop multicasting and are rethrown.
		/// </summary>
		public int FindDevices_Multicast( Device_NetworkPropertyList oDevice_NetworkPropertyList, int iDeviceNetwork_Search_Time )
		{
			int iNumDevicesFound = 0;

			try
			{
				if( Init_Multicast( false ) )
				{

					// Cleared after the threads start and before the request is sent, so earlier
					// replies are dropped.
					m_oaMulticast_ResponsePackages.Clear();

					DeviceManager_DataPackage_NetInf oNetInfPackage = new DeviceManager_DataPackage_NetInf();
					// Copies the socket TTL into the request's response TTL field.
					oNetInfPackage.HeaderData_ResponseTTL = (ushort)m_iMulticastTTL;

					int iPacketID = 0;
					// If the send fails, the search window is skipped and stopping follows at
					// once.
					if( MulticastSendAll( oNetInfPackage.GetRequestData(), out iPacketID ) )
					{
						// Create a Progress Window
						ProgressWindow oPrgDlgWin = new ProgressWindow( m_oDeviceManager, m_oDeviceManager ); 
						oPrgDlgWin.Text = m_oDeviceManager.Translate( "CommonTitle.Searching", "Suche..."  );
						oPrgDlgWin.InfoText = m_oDeviceManager.Translate( "CommonTitle.Search", "Suche nach Geräten"  );
						oPrgDlgWin.AllowAbort = true;
                        
						oPrgDlgWin.StartThread_DoSleep( iDeviceNetwork_Search_Time );
					}

					// Stopping before reading means no thread adds to the list while it is counted
					// and copied, and it frees the sockets for the next Init_Multicast.
					MulticastStop();
					
					// Gefundene Daten auslesen und bereitstellen


					int iResponsePackages = m_oaMulticast_ResponsePackages.Count;
					for( int iPacket=0; iPacket<iResponsePackages; iPacket++ )
					{						
						DeviceManager_DataPackage_NetInf oNetInfResponsePackage = m_oaMulticast_ResponsePackages[ iPacket ] as DeviceManager_DataPackage_NetInf;
						// Only network-info packages that report themselves valid are added;
						// generic packages in the list are skipped.
						if( oNetInfResponsePackage != null && oNetInfResponsePackage.IsValidMuticasted  )
						{
							IDevice_NetworkProperties oNetProp = (IDevice_NetworkProperties)oNetInfResponsePackage;
							oDevice_NetworkPropertyList.Add( oNetProp );														
							iNumDevicesFound++;
						}
					}					
				}
			}
			catch( System.Exception exc )
			{
				MulticastStop();
				throw exc;
			}
			
			return iNumDevicesFound;
		}
		#endregion


		#region RebootDevice
		/// <summary>
		/// Sends a REBOOT command addressed to one device and waits up to about 5 seconds for its
		/// reply. The password comes from GetDevicePassword for bootloader devices and from
		/// EnterEncodeDevicePassword otherwise; a null or empty password returns false before any
		/// socket is opened. Returns true only when the first stored reply has two zero error
		/// bytes. Any exception is logged, multicasting is stopped and false is returned.
		/// </summary>
		public bool RebootDevice( IDevice_NetworkProperties itfNetProp )
		{
			bool bRebootInit = false;
            
			try
			{
				byte[] baPW;
				if( itfNetProp.ApplicationTypeID == (uint)DeviceApplicationType.Bootloader )
					baPW = m_oDeviceManager.GetDevicePassword( itfNetProp );
				else
					baPW = m_oDeviceManager.EnterEncodeDevicePassword( "Zallevia", itfNetProp, false );

				if( baPW == null || baPW.Length == 0 )
					bRebootInit = false;
				else
				{
					// Filtered mode, so only replies carrying this device's ID and the current
					// packet ID reach the list.
					if( Init_Multicast( true ) == false )
						bRebootInit = false;
					else
					{
						DeviceManager_DataPackage_NetInf oNetInfPackage = new DeviceManager_DataPackage_NetInf();
						oNetInfPackage.CopyFrom ( itfNetProp );

						byte[] baUniqueID = oNetInfPackage.DeviceUniqueID_Bytes;

						m_oaMulticast_ResponsePackages.Clear();

						// Both filters are set before any send so the threads can accept the reply
						// as soon as it arrives.
						int iPacketID = System.DateTime.Now.GetHashCode();
						MulticastReceiveFrom_PacketID = iPacketID;
						MulticastReceiveFrom_UniqueID = baUniqueID;

						//
						// Send Data
						//						
						int iResetParamLength = 8;
						// Eight-byte parameter block of two little-endian Int32 values, 2 and then
						// 0, as noted on the writes.
						byte[] baResetParam = new byte[iResetParamLength];

						MemoryStream oMemoryStream = null;
						BinaryWriter oParamWriter = null;
						oMemoryStream = new MemoryStream( baResetParam, 0, baResetParam.Length );
						oParamWriter = new BinaryWriter( oMemoryStream );

						oParamWriter.Write( (int)0x2 );			// System I32
						oParamWriter.Write( (int)0 );				// Erase I32

						oParamWriter.Close();
						oMemoryStream.Close();


						// Generate Packet data
						DeviceManager_CommandPackage oCmdPackage = new DeviceManager_CommandPackage( "REBOOT" );
						oCmdPackage.Data = baResetParam;

						// Send PasswdPacket
						iPacketID = System.DateTime.Now.GetHashCode();
						// A fresh packet ID and an emptied list right before sending mean anything
						// still arriving under an earlier ID is rejected.
						MulticastReceiveFrom_PacketID = iPacketID;

						m_oaMulticast_ResponsePackages.Clear();

						if( MulticastSendTo( baUniqueID, baPW, oCmdPackage.GetSendData(), MulticastReceiveFrom_PacketID ) )
						{
							int iCounter = 0;
							// Polls every 100 ms for at most 50 rounds, about 5 seconds, until the
							// receive thread has stored a reply.
							while( m_oaMulticast_ResponsePackages.Count == 0 && iCounter < 50 )
							{
								iCounter++;
								Thread.Sleep( 100 );
							}

							if( m_oaMulticast_ResponsePackages.Count > 0 )
							{
								DeviceManager_DataPackage oRcvDataPackage;

								// Only the first stored reply is judged; success needs both
								// ErrorReply bytes to be zero.
								oRcvDataPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;

								if( oRcvDataPackage.ErrorReply[0] == 0 && oRcvDataPackage.ErrorReply[1] == 0 )
									bRebootInit = true;
							}
						}

						// Stopped on this path too, so the next Init_Multicast builds new sockets
						// instead of reusing these in filtered mode.
						MulticastStop();	
					}
				}
			}				
			catch( System.Exception exc )
			{
				Trace.WriteLine( "ChangeDeviceNetworkSettings: " + exc.Message );
				MulticastStop();
			
				bRebootInit = false;
			}
			
			return bRebootInit;
		}
		#endregion


		#region ChangeDeviceNetworkSettings
		/// <summary>
		/// Sends the device's network settings as a filtered multicast and waits up to about 5
		/// seconds for its status reply. If both status bytes are zero, it sends the same REBOOT
		/// command as RebootDevice. The user is told the outcome by message boxes: a restart notice
		/// after the reboot attempt, then either a success message or strErrorMessage. Returns true
		/// only when the settings reply was zero; whether the reboot was acknowledged only changes
		/// which restart notice is shown.
		/// </summary>
		public bool ChangeDeviceNetworkSettings( IDevice_NetworkProperties itfNetProp )
		{
			bool bSuccess = false;            
			// Header text to which each failure branch appends one line; when no reply arrives
			// within the wait, nothing is appended and the error box shows only this header.
			string strErrorMessage = m_oDeviceManager.Translate( "DeviceManager_Dlg.ChangeNetworkErr1", "Die Netzwerkeinstellungen konnten nicht geändert werden:\r\n\r\n" );

			try
			{
				byte[] baPW;
				if( itfNetProp.ApplicationTypeID == (uint)DeviceApplicationType.Bootloader )
					baPW = m_oDeviceManager.GetDevicePassword( itfNetProp );
				else
					baPW = m_oDeviceManager.EnterEncodeDevicePassword( "Zallevia", itfNetProp, false );

                
				// A null or empty password ends here with a message, before any socket is opened.
				if( baPW == null || baPW.Length == 0 )
				{
					strErrorMessage += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate( "DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n" );
					bSuccess = false;
				}
				else
				{
					if( Init_Multicast( true ) == false )
					{
						strErrorMessage += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate( "DeviceManager.ConnectErr2", " konnte nicht verbunden werden\r\n" );
						bSuccess = false;
					}
					else
					{
						DeviceManager_DataPackage_NetInf oNetInfPackage = new DeviceManager_DataPackage_NetInf();
						oNetInfPackage.CopyFrom ( itfNetProp );

						// Das Gerät löscht intern den Flash, und startet selbstständig neu.
						// Wir schicken jedoch einen Reset zum Neustart (dann übernimmt das Gerät auch die 
						// neuen IP Parameter)
						bool bFlashOK = false;

                        byte[] baUniqueID = oNetInfPackage.DeviceUniqueID_Bytes;

						m_oaMulticast_ResponsePackages.Clear();

						// The packet ID filter and device ID filter are set before the send so the
						// reply is accepted as soon as it arrives.
						int iPacketID = System.DateTime.Now.GetHashCode();
						MulticastReceiveFrom_PacketID = iPacketID;
						MulticastReceiveFrom_UniqueID = baUniqueID;


						// Sends the settings package built from itfNetProp, with the device's ID,
						// its password and the packet ID that the filter now expects.
						if( !MulticastSendTo( baUniqueID, baPW, oNetInfPackage.GetSendData(), MulticastReceiveFrom_PacketID ) )
						{
							strErrorMessage += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate( "DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen" );
							bSuccess = false;
						}
						else
						{
							// Same wait as in RebootDevice: up to 50 polls of 100 ms for the first
							// reply.
							int iCounter = 0;
							while( m_oaMulticast_ResponsePackages.Count == 0 && iCounter < 50 )
							{
								iCounter++;
								Thread.Sleep( 100 );
							}

							if( m_oaMulticast_ResponsePackages.Count > 0 )
							{
								DeviceManager_DataPackage oRcvNetPackage;

								oRcvNetPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;

								// Two zero bytes accept the change; 0x11 0x11 selects the
								// password-refused text, and any other pair selects the
								// communication-error text.
								if( oRcvNetPackage.ErrorReply[0] == 0x00 && oRcvNetPackage.ErrorReply[1] == 0x00 )
								{
									bFlashOK = true;
									bSuccess = true;                                    
								}
								else
								{
									bFlashOK = false;
									bSuccess = false;

									if( oRcvNetPackage.ErrorReply[0] == 0x11 && oRcvNetPackage.ErrorReply[1] == 0x11 )
										strErrorMessage += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate( "DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n" );
									else
										strErrorMessage += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate( "DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen\r\n" );
								}
							}
						}
                        	
						

						bool bRebootInit = false;
						// The reboot is only attempted after an accepted change; both branches
						// stop multicasting so the next operation can set up again.
						if( bFlashOK )
						{
							//
							// Send Data
							//						
							int iResetParamLength = 8;
							byte[] baResetParam = new byte[iResetParamLength];

							MemoryStream oMemoryStream = null;
							BinaryWriter oParamWriter = null;
							oMemoryStream = new MemoryStream( baResetParam, 0, baResetParam.Length );
							oParamWriter = new BinaryWriter( oMemoryStream );

							oParamWriter.Write( (int)0x2 );			// System I32
							oParamWriter.Write( (int)0 );				// Erase I32

							oParamWriter.Close();
							oMemoryStream.Close();


							// Generate Packet data
							DeviceManager_CommandPackage oCmdPackage = new DeviceManager_CommandPackage( "REBOOT" );
							oCmdPackage.Data = baResetParam;

							// Send PasswdPacket
							iPacketID = System.DateTime.Now.GetHashCode();
							MulticastReceiveFrom_PacketID = iPacketID;

							// Emptied right after the new packet ID is set, so the settings reply
							// cannot be mistaken for the reboot reply.
							m_oaMulticast_ResponsePackages.Clear();

							if( MulticastSendTo( baUniqueID, baPW, oCmdPackage.GetSendData(), MulticastReceiveFrom_PacketID ) )
							{
								int iCounter = 0;
								while( m_oaMulticast_ResponsePackages.Count == 0 && iCounter < 50 )
								{
									iCounter++;
									Thread.Sleep( 100 );
								}

								if( m_oaMulticast_ResponsePackages.Count > 0 )
								{
									DeviceManager_DataPackage oRcvNetPackage;

									oRcvNetPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;

									if( oRcvNetPackage.ErrorReply[0] == 0 && oRcvNetPackage.ErrorReply[1] == 0 )
										bRebootInit = true;
								}
							}

							// Sockets are closed before the modal message boxes, which wait until
							// the user presses OK.
							MulticastStop();	

							if( bRebootInit )
								MessageBox.Show( m_oDeviceManager.Translate( "DeviceManager_Dlg.ChangeNetworkReboot1", "Die Kamera führt nun einen Neustart durch, um die Einstellungen zu übernehmen.\r\n\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf" ), m_oDeviceManager.Translate( "DialogTitle.Info", "Hinweis" ), MessageBoxButtons.OK, MessageBoxIcon.Information );
							else
								MessageBox.Show( m_oDeviceManager.Translate( "DeviceManager_Dlg.ChangeNetworkReboot2", "Die Kamera muss nun neu gestartet werden, damit die Einstellungen übernommen werden.\r\nTrennen Sie dazu die Kamera von der Stromversorgung. Nach kurzer Wartezeit verbinden Sie sie wieder.\r\n\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf" ), m_oDeviceManager.Translate( "DialogTitle.Info", "Hinweis" ), MessageBoxButtons.OK, MessageBoxIcon.Information );						
						}
						else
						{
							// Brief pause after stopping when no reboot is sent.
							MulticastStop();
							Thread.Sleep( 100 );
						}
					}
				}
			}
			catch( System.Exception exc )
			{
				Trace.WriteLine( "ChangeDeviceNetworkSettings: " + exc.Message );
				MulticastStop();
                
				bSuccess = false;
			}

			// Shown after any earlier restart notice; after an exception the error box shows only
			// the lines appended before the failure.
			if( bSuccess )
				MessageBox.Show( m_oDeviceManager.Translate( "DeviceManager_Dlg.ChangeNetworkOK", "Die Netzwerkeinstellungen wurde erfolgreich geändert.\r\nBitte warten Sie bis das Geräte neu gestartet ist,\r\ndamit die Gerätesuche das Gerät finden kann." ), m_oDeviceManager.Translate( "DialogTitle.Info", "Hinweis" ), MessageBoxButtons.OK, MessageBoxIcon.Information );
			else
				MessageBox.Show( strErrorMessage, m_oDeviceManager.Translate( "DialogTitle.Error", "Fehler" ), MessageBoxButtons.OK, MessageBoxIcon.Error );

			return bSuccess;
		}
		#endregion
	}
}
