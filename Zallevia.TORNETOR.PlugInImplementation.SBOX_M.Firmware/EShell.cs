#region using

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Diagnostics;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	#region EShell class

	/// <summary>
	/// Client of the boot loader's emergency shell (eShell) of a booting device.
	///
	/// Transport: UDP. Every datagram is one EShell_Packet (2 ASCII name chars, 6 bytes unique ID
	/// low byte first, 2 bytes data length high byte first, data). Requests go to ShellAddress:
	/// ShellPort (default: broadcast, since a booting device's address is not known) until the
	/// device has answered "ID"; then to the address the answer came from. A request carries the
	/// device's unique ID (0 in "ID" = whichever device is booting); the reply has the same name
	/// and the device's unique ID. A device that cannot do a request answers "BD" (data: ASCII
	/// error text). Integers inside the data are little-endian. Replies to requests that carry an
	/// address start with that u32 address, so a late reply is never taken for another one.
	///
	/// name  request data                                     reply data
	/// ID    -                                                u32 application type, 4 bytes IPv4
	///                                                        address, 4 x i32 application version,
	///                                                        4 x i32 boot-loader version, then
	///                                                        u8 length + ASCII each: device name,
	///                                                        application name, hardware version
	/// FT    -                                                u16 count, per entry: u32 start,
	///                                                        u32 length, u8 storage type
	///                                                        (0 FLASH, 1 FRAM), u8 length + ASCII
	///                                                        name
	/// MR    u32 address, u32 length (at most MaxChunkLength) u32 address, the bytes (flash is
	///                                                        memory-mapped, RAM from 0xA0000000)
	/// MW    u32 RAM address, bytes (at most MaxChunkLength)  u32 RAM address
	/// FP    u32 flash address, u32 flash length, u32 RAM     u32 flash address; the flash range
	///       address, u32 data length                         is erased (0xFF) and the first
	///                                                        data length bytes are programmed
	///                                                        from RAM
	/// RF    u32 FRAM address, u32 length, u32 RAM address    u32 FRAM address; FRAM copied to RAM
	/// WF    u32 FRAM address, u32 length, u32 RAM address    u32 FRAM address; RAM copied to FRAM
	/// RS    -                                                - ; the device then leaves the boot
	///                                                        loader and starts its application
	/// </summary>
	public class EShell : IEShell
	{
		#region Declaration of Types

		public enum eState
		{
			stDisconnected = 0,
			stConnected = 1
		}

		#endregion

		#region Declaration of Settings

		private static IPAddress s_oShellAddress = IPAddress.Broadcast;
		private static int s_iShellPort = 10003;

		/// <summary>
		/// Where "ID" requests are sent. Runs and tests point it at the device stand-in.
		/// </summary>
		public static IPAddress ShellAddress
		{
			get
			{
				return s_oShellAddress;
			}
			set
			{
				s_oShellAddress = value;
			}
		}

		/// <summary>
		/// UDP port of the boot loader's shell.
		/// </summary>
		public static int ShellPort
		{
			get
			{
				return s_iShellPort;
			}
			set
			{
				s_iShellPort = value;
			}
		}

		/// <summary>
		/// Largest number of bytes read or written by one MR / MW packet.
		/// </summary>
		public const int MaxChunkLength = 8192;

		private const int c_iReplyTimeout = 1000;
		private const int c_iProgramTimeout = 10000;
		private const int c_iRetries = 3;

		#endregion

		#region Declaration of Member Variables

		private UdpClient m_oUdpClient = null;
		private IPEndPoint m_oDeviceEndPoint = null;
		private eState m_eState = eState.stDisconnected;
		private FlashTableList m_oFlashTableList = null;

		private Int64 m_lConnectedDevice_UniqueID = 0;
		private string m_strConnectedDevice_DeviceName = "";
		private string m_strConnectedDevice_ApplicationName = "";
		private Version m_oConnectedDevice_ApplicationVersion = new Version(0, 0, 0, 0);
		private string m_strConnectedDevice_HardwareVersion = "";
		private Version m_oConnectedDevice_BootloaderVersion = new Version(0, 0, 0, 0);
		private UInt32 m_uiApplicationTypeID = 0;
		private IPAddress m_oConnectedDevice_Address = IPAddress.Any;

		#endregion

		#region Events

		/// <summary>
		/// Raised for every packet received from the device.
		/// </summary>
		public event EShellPackage_ReceivedEventHandler EShellPackage_Received;

		#endregion

		#region Member Properties

		public eState State
		{
			get
			{
				return m_eState;
			}
		}

		public bool DeviceOnline
		{
			get
			{
				return (m_eState == eState.stConnected);
			}
		}

		public FlashTableList FlashTableList
		{
			get
			{
				return m_oFlashTableList;
			}
		}

		public Int64 ConnectedDevice_UniqueID
		{
			get
			{
				return m_lConnectedDevice_UniqueID;
			}
		}

		public string ConnectedDevice_DeviceName
		{
			get
			{
				return m_strConnectedDevice_DeviceName;
			}
		}

		public string ConnectedDevice_ApplicationName
		{
			get
			{
				return m_strConnectedDevice_ApplicationName;
			}
		}

		public Version ConnectedDevice_ApplicationVersion
		{
			get
			{
				return m_oConnectedDevice_ApplicationVersion;
			}
		}

		public string ConnectedDevice_HardwareVersion
		{
			get
			{
				return m_strConnectedDevice_HardwareVersion;
			}
		}

		public Version ConnectedDevice_BootloaderVersion
		{
			get
			{
				return m_oConnectedDevice_BootloaderVersion;
			}
		}

		public UInt32 ApplicationTypeID
		{
			get
			{
				return m_uiApplicationTypeID;
			}
		}

		#endregion

		#region Member Functions

		/// <summary>
		/// The MAC form of the unique ID, high byte first, e.g. "00-0E-F0-01-00-01".
		/// </summary>
		private string GetDisplayUniqueID()
		{
			string strReturn = "";
			for (int i = 5; i >= 0; i--)
			{
				strReturn += string.Format("{0:X2}", (m_lConnectedDevice_UniqueID >> (i * 8)) & 0xFF);
				if (i > 0)
				{
					strReturn += "-";
				}
			}
			return strReturn;
		}

		public string GetDisplayAddress()
		{
			return m_oConnectedDevice_Address.ToString() + " / " + GetDisplayUniqueID();
		}

		public string GetDisplayName()
		{
			return m_strConnectedDevice_DeviceName + " (" + GetDisplayAddress() + ")";
		}

		/// <summary>
		/// Sends "ID" until a device with the given unique ID (0: any device) answers or the wait
		/// ends, then reads its flash table. Afterwards all requests go to that device.
		/// </summary>
		public bool ConnectDevice(Int64 lUniqueID, Int32 iWaitConnect_Timeout, IProgressCallback itfProgressCallback)
		{
			CloseConnection();
			m_oFlashTableList = null;
			m_oUdpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
			m_oUdpClient.EnableBroadcast = true;
			m_oDeviceEndPoint = new IPEndPoint(ShellAddress, ShellPort);
			m_lConnectedDevice_UniqueID = lUniqueID;

			if (itfProgressCallback != null) itfProgressCallback.SetRange(0, iWaitConnect_Timeout);
			DateTime oStart = DateTime.Now;
			while ((DateTime.Now - oStart).TotalMilliseconds < iWaitConnect_Timeout)
			{
				IPEndPoint oFrom;
				EShell_Packet oReply = Exchange("ID", new byte[0], 500, out oFrom);
				if (oReply != null && SetIdentity(oReply))
				{
					m_oDeviceEndPoint = oFrom;
					m_eState = eState.stConnected;
					// The flash table is read at once: the callers query FlashTableList right
					// after connecting.
					if (LoadFlashTableList())
					{
						return true;
					}
					break;
				}
				if (itfProgressCallback != null) itfProgressCallback.StepTo((long)(DateTime.Now - oStart).TotalMilliseconds);
			}
			CloseConnection();
			return false;
		}

		/// <summary>
		/// Resets the device (it leaves the boot loader) and closes the connection.
		/// </summary>
		public void DisconnectDevice()
		{
			if (m_eState == eState.stConnected)
			{
				Request("RS", new byte[0], c_iReplyTimeout);
			}
			CloseConnection();
		}

		private void CloseConnection()
		{
			m_eState = eState.stDisconnected;
			if (m_oUdpClient != null)
			{
				m_oUdpClient.Close();
				m_oUdpClient = null;
			}
		}

		private bool SetIdentity(EShell_Packet oReply)
		{
			try
			{
				BinaryReader oReader = new BinaryReader(new MemoryStream(oReply.Data));
				UInt32 uiApplicationTypeID = oReader.ReadUInt32();
				IPAddress oAddress = new IPAddress(oReader.ReadBytes(4));
				Version oApplicationVersion = new Version(oReader.ReadInt32(), oReader.ReadInt32(), oReader.ReadInt32(), oReader.ReadInt32());
				Version oBootloaderVersion = new Version(oReader.ReadInt32(), oReader.ReadInt32(), oReader.ReadInt32(), oReader.ReadInt32());
				m_strConnectedDevice_DeviceName = Encoding.ASCII.GetString(oReader.ReadBytes(oReader.ReadByte()));
				m_strConnectedDevice_ApplicationName = Encoding.ASCII.GetString(oReader.ReadBytes(oReader.ReadByte()));
				m_strConnectedDevice_HardwareVersion = Encoding.ASCII.GetString(oReader.ReadBytes(oReader.ReadByte()));
				m_uiApplicationTypeID = uiApplicationTypeID;
				m_oConnectedDevice_Address = oAddress;
				m_oConnectedDevice_ApplicationVersion = oApplicationVersion;
				m_oConnectedDevice_BootloaderVersion = oBootloaderVersion;
				m_lConnectedDevice_UniqueID = oReply.UniqueID;
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("EShell identify: " + e.Message);
				return false;
			}
		}

		public bool LoadFlashTableList()
		{
			EShell_Packet oReply = Request("FT", new byte[0], c_iReplyTimeout);
			if (oReply == null)
			{
				return false;
			}
			try
			{
				FlashTableList oFlashTableList = new FlashTableList();
				BinaryReader oReader = new BinaryReader(new MemoryStream(oReply.Data));
				int iCount = oReader.ReadUInt16();
				for (int i = 0; i < iCount; i++)
				{
					UInt32 uiStartAddress = oReader.ReadUInt32();
					UInt32 uiLength = oReader.ReadUInt32();
					eFlashTableList_EntryStorageType eStorageType = (eFlashTableList_EntryStorageType)oReader.ReadByte();
					string strName = Encoding.ASCII.GetString(oReader.ReadBytes(oReader.ReadByte()));
					oFlashTableList.Add(new FlashTableList_Entry(oFlashTableList, strName, uiStartAddress, uiLength, eStorageType));
				}
				m_oFlashTableList = oFlashTableList;
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("EShell flash table: " + e.Message);
				return false;
			}
		}

		public byte[] MemoryRead(UInt32 uiAddress, UInt32 uiLength, IProgressCallback itfProgressCallback)
		{
			byte[] baData = new byte[uiLength];
			for (UInt32 uiOffset = 0; uiOffset < uiLength; uiOffset += MaxChunkLength)
			{
				UInt32 uiChunk = Math.Min((UInt32)MaxChunkLength, uiLength - uiOffset);
				EShell_Packet oReply = Request("MR", Arguments(uiAddress + uiOffset, uiChunk), c_iReplyTimeout);
				if (oReply == null || oReply.Data.Length != 4 + uiChunk)
				{
					return null;
				}
				Array.Copy(oReply.Data, 4, baData, uiOffset, uiChunk);
				if (itfProgressCallback != null) itfProgressCallback.Increment(uiChunk);
			}
			return baData;
		}

		public bool RAMWrite(UInt32 uiRAMStartAddress, byte[] byData, IProgressCallback itfProgressCallback)
		{
			for (int iOffset = 0; iOffset < byData.Length; iOffset += MaxChunkLength)
			{
				int iChunk = Math.Min(MaxChunkLength, byData.Length - iOffset);
				byte[] baRequest = new byte[4 + iChunk];
				BitConverter.GetBytes(uiRAMStartAddress + (UInt32)iOffset).CopyTo(baRequest, 0);
				Array.Copy(byData, iOffset, baRequest, 4, iChunk);
				if (Request("MW", baRequest, c_iReplyTimeout) == null)
				{
					return false;
				}
				if (itfProgressCallback != null) itfProgressCallback.Increment(iChunk);
			}
			return true;
		}

		/// <summary>
		/// Reads through the memory-mapped flash. A zero length gives an empty array without asking
		/// the device.
		/// </summary>
		public byte[] FlashRead(string strBlockName, UInt32 uiOffset, UInt32 uiRequiredLength, IProgressCallback itfProgressCallback)
		{
			if (uiRequiredLength == 0)
			{
				return new byte[0];
			}
			if (m_oFlashTableList == null || !m_oFlashTableList.IsEntryAvailableAndValid(strBlockName, uiOffset + uiRequiredLength))
			{
				return null;
			}
			return MemoryRead(m_oFlashTableList.GetEntryStartAddress(strBlockName) + uiOffset, uiRequiredLength, itfProgressCallback);
		}

		/// <summary>
		/// Stages the data in RAM, then has the device erase the flash range and program the data
		/// into it. Data longer than the range is cut to its length.
		/// </summary>
		public bool FlashWrite(UInt32 uiFlashStartAddress, UInt32 uiFlashLength, byte[] baData, UInt32 uiRAMStartAddress, IProgressCallback itfProgressCallback)
		{
			byte[] baImage = CutToLength(baData, uiFlashLength);
			if (!RAMWrite(uiRAMStartAddress, baImage, itfProgressCallback))
			{
				return false;
			}
			byte[] baRequest = new byte[16];
			Arguments(uiFlashStartAddress, uiFlashLength, uiRAMStartAddress).CopyTo(baRequest, 0);
			BitConverter.GetBytes((UInt32)baImage.Length).CopyTo(baRequest, 12);
			return (Request("FP", baRequest, c_iProgramTimeout) != null);
		}

		/// <summary>
		/// The device copies the FRAM range into RAM at uiRAMStartAddress, which is then read.
		/// </summary>
		public byte[] FRAMRead(string strBlockName, UInt32 uiOffset, UInt32 uiRequiredLength, UInt32 uiRAMStartAddress, IProgressCallback itfProgressCallback)
		{
			if (uiRequiredLength == 0)
			{
				return new byte[0];
			}
			if (m_oFlashTableList == null || !m_oFlashTableList.IsEntryAvailableAndValid(strBlockName, uiOffset + uiRequiredLength))
			{
				return null;
			}
			UInt32 uiFRAMAddress = m_oFlashTableList.GetEntryStartAddress(strBlockName) + uiOffset;
			if (Request("RF", Arguments(uiFRAMAddress, uiRequiredLength, uiRAMStartAddress), c_iProgramTimeout) == null)
			{
				return null;
			}
			return MemoryRead(uiRAMStartAddress, uiRequiredLength, itfProgressCallback);
		}

		/// <summary>
		/// Stages the data in RAM, then has the device copy it into FRAM. FRAM needs no erase, so
		/// only the data (at most uiFRAMLength bytes) is written.
		/// </summary>
		public bool FRAMWrite(UInt32 uiFRAMStartAddress, UInt32 uiFRAMLength, byte[] baData, UInt32 uiRAMStartAddress, IProgressCallback itfProgressCallback)
		{
			byte[] baImage = CutToLength(baData, uiFRAMLength);
			if (!RAMWrite(uiRAMStartAddress, baImage, itfProgressCallback))
			{
				return false;
			}
			return (Request("WF", Arguments(uiFRAMStartAddress, (UInt32)baImage.Length, uiRAMStartAddress), c_iProgramTimeout) != null);
		}

		private static byte[] CutToLength(byte[] baData, UInt32 uiLength)
		{
			if (baData.Length <= uiLength)
			{
				return baData;
			}
			byte[] baImage = new byte[uiLength];
			Array.Copy(baData, baImage, uiLength);
			return baImage;
		}

		private static byte[] Arguments(params UInt32[] auiArguments)
		{
			byte[] baData = new byte[4 * auiArguments.Length];
			for (int i = 0; i < auiArguments.Length; i++)
			{
				BitConverter.GetBytes(auiArguments[i]).CopyTo(baData, 4 * i);
			}
			return baData;
		}

		/// <summary>
		/// Sends a request to the connected device and waits for its reply, up to c_iRetries
		/// times. Returns null when the device is not connected, answers "BD" or does not answer.
		/// </summary>
		private EShell_Packet Request(string strName, byte[] baData, int iTimeout)
		{
			if (m_eState != eState.stConnected)
			{
				return null;
			}
			for (int iTry = 0; iTry < c_iRetries; iTry++)
			{
				IPEndPoint oFrom;
				bool bError;
				EShell_Packet oReply = Exchange(strName, baData, iTimeout, out oFrom, out bError);
				if (oReply != null || bError)
				{
					return oReply;
				}
			}
			return null;
		}

		private EShell_Packet Exchange(string strName, byte[] baData, int iTimeout, out IPEndPoint oFrom)
		{
			bool bError;
			return Exchange(strName, baData, iTimeout, out oFrom, out bError);
		}

		/// <summary>
		/// Sends one request and waits for the reply of the same name from the device (any device
		/// while the unique ID is 0) that starts with the request's address, if it has one.
		/// </summary>
		private EShell_Packet Exchange(string strName, byte[] baData, int iTimeout, out IPEndPoint oFrom, out bool bError)
		{
			oFrom = null;
			bError = false;
			try
			{
				// Replies left over from an earlier, timed-out request are dropped.
				while (m_oUdpClient.Available > 0)
				{
					m_oUdpClient.Receive(ref oFrom);
				}
				byte[] baPacket = new EShell_Packet(strName, m_lConnectedDevice_UniqueID, baData).GetPacketData();
				m_oUdpClient.Send(baPacket, baPacket.Length, m_oDeviceEndPoint);

				DateTime oStart = DateTime.Now;
				while (true)
				{
					int iRemaining = iTimeout - (int)(DateTime.Now - oStart).TotalMilliseconds;
					if (iRemaining <= 0)
					{
						return null;
					}
					m_oUdpClient.Client.ReceiveTimeout = iRemaining;
					byte[] baReceived = m_oUdpClient.Receive(ref oFrom);
					EShell_Packet oReply = new EShell_Packet();
					int iResult = oReply.SetPacketData(baReceived);
					if (iResult == -3)
					{
						Trace.WriteLine("EShell " + strName + ": device error " + Encoding.ASCII.GetString(baReceived, 10, baReceived.Length - 10));
						bError = true;
						return null;
					}
					if (iResult != 0)
					{
						continue;
					}
					if (EShellPackage_Received != null)
					{
						EShellPackage_Received(this, new EShellPackage_Received_EventArgs(oReply));
					}
					if (oReply.Name != strName)
					{
						continue;
					}
					if (m_lConnectedDevice_UniqueID != 0 && oReply.UniqueID != m_lConnectedDevice_UniqueID)
					{
						continue;
					}
					if (baData.Length >= 4 && !StartsWith(oReply.Data, baData, 4))
					{
						continue;
					}
					return oReply;
				}
			}
			catch (SocketException e)
			{
				if (e.SocketErrorCode != SocketError.TimedOut && e.SocketErrorCode != SocketError.WouldBlock)
				{
					Trace.WriteLine("EShell " + strName + ": " + e.Message);
				}
				return null;
			}
			catch (ObjectDisposedException)
			{
				return null;
			}
		}

		private static bool StartsWith(byte[] baData, byte[] baPrefix, int iLength)
		{
			if (baData.Length < iLength)
			{
				return false;
			}
			for (int i = 0; i < iLength; i++)
			{
				if (baData[i] != baPrefix[i])
				{
					return false;
				}
			}
			return true;
		}

		#endregion
	}

	#endregion
}
