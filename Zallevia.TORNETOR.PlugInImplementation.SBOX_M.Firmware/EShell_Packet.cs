#region using

using System;
using System.Globalization;
using System.Diagnostics;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	#region EShell packet class

	/// <summary>
	/// EShell packet class
	/// </summary>
	public class EShell_Packet
	{
		#region Declaration of Member Variables

		/// <summary>
		/// Holds the eShell packet unique ID.
		/// </summary>
		private Int64 m_lUniqueID;

		/// <summary>
		/// Holds the eShell packet name.
		/// </summary>
		private string m_strName = "__";

		/// <summary>
		/// Holds the eShell packet data.
		/// </summary>
		private byte[] m_baData = new byte[] {};

		#endregion

		#region Construction / Destruction

		public EShell_Packet()
		{
		}

		public EShell_Packet(string strName, Int64 lUniqueID)
		{
			Name = strName;
			UniqueID = lUniqueID;
		}

		public EShell_Packet(string strName, Int64 lUniqueID, byte[] baData)
		{
			Name = strName;
			UniqueID = lUniqueID;
			Data = baData;
		}

		#endregion

		#region Member Properties

		/// <summary>
		/// This property holds the EShell-Packet name
		/// </summary>
		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				// Only two-character names are accepted, and they are stored upper-cased with the
				// invariant culture. Any other length is ignored, leaving the previous name,
				// initially "__".
				if(value.Length == 2)
				{
					m_strName = value;
					m_strName = m_strName.ToUpper(CultureInfo.InvariantCulture);
				}
			}
		}

		/// <summary>
		/// This property holds the EShell-Packet data.
		/// </summary>
		public byte[] Data
		{
			get
			{
				return m_baData;
			}
			set
			{
				// Stores a copy, so later changes to the caller's array do not alter the packet.
				m_baData = new byte[value.Length];
				value.CopyTo(m_baData, 0);
			}
		}

		/// <summary>
		/// This property holds the EShell-Packet UniqueID.
		/// </summary>
		public Int64 UniqueID
		{
			get
			{
				return m_lUniqueID;
			}
			set
			{
				m_lUniqueID = value;
			}
		}

		#endregion

		#region Member Functions

		/// <summary>
		/// This function returns the byte representation of the EShell-Packet.
		/// </summary>
		/// <returns>byte array EShell protocol packet</returns>
		public byte[] GetPacketData()
		{
			// Layout: 2 name bytes, 6 ID bytes with the low byte first, 2 length bytes with the
			// high byte first, then the data. For example, 300 data bytes give 0x01, 0x2C at bytes
			// 8 and 9 and a 310-byte packet.
			byte[] baPacketData = new byte[10 + m_baData.Length];

			baPacketData[0] = (byte)m_strName[0];
			baPacketData[1] = (byte)m_strName[1];

			// Only the low 48 bits of the ID are sent; the upper 16 bits are dropped.
			for (int i = 0; i < 6; i++)
			{
				baPacketData[i + 2] = (byte)((m_lUniqueID >> (i * 8)) & 0xFF);
			}

			Int32 iLength = m_baData.Length;

			// The length field holds 0 to 65535, the range of two bytes.
			baPacketData[8] = (byte)((iLength >> 8) & 0xFF);
			baPacketData[9] = (byte)((iLength >> 0) & 0xFF);

			for (int i = 0; i < m_baData.Length; i++)
			{
				baPacketData[i + 10] = m_baData[i];
			}
			return baPacketData;
		}

		/// <summary>
		/// This function interprets the rx packet data and stores it in the local member variables
		/// </summary>
		/// <param name="baPacketData">packet data</param>
		/// <returns>
		/// 0 valid
		/// -1 invalid package parameter
		/// -2 invalid data length in package parameter
		/// -3 error state package
		/// -4 service request recieved
		/// -5 invalid data length received
		/// </returns>
		public int SetPacketData(byte[] baPacketData)
		{
			if (null == baPacketData) return -1;
			if (baPacketData.Length < 10) return -2;

			// These checks run before the length check, so such packets are reported even when
			// their length field does not match.
			if ((0x42 == baPacketData[0]) &&
				(0x44 == baPacketData[1]))
			{
				// Error-State-Packet
				return -3;
			}
			if ((0x51 == baPacketData[1]) &&//hex 51 = dez 81
				(0x59 == baPacketData[2]) &&//hex 59 = dez 89
				(0x43 == baPacketData[3]) &&//hex 43 = dez 67
				(0x4F == baPacketData[4]) &&//hex 4F = dez 79
				(0x49 == baPacketData[5]))  //hex 49 = dez 73
			{
				// Service Request Packet
				return -4;
			}

			Int32 iLength = (((Int32)baPacketData[8]) << 8) +
				((Int32)baPacketData[9]);

			// Extra trailing bytes are tolerated and ignored. A packet shorter than its declared
			// length returns -5 before any member is changed.
			if (baPacketData.Length != 10 + iLength)
			{
				Trace.WriteLine("Inorrect Data Length in eShell Package");

				if (baPacketData.Length < 10 + iLength)
				{
					return -5;
				}
			}
				

			// Members are only overwritten after all checks pass, so a rejected packet leaves the
			// previous contents intact.
			m_strName = "";
			m_strName += (char)baPacketData[0];
			m_strName += (char)baPacketData[1];

			// Rebuilds the 48-bit ID from the low-byte-first order written by GetPacketData.
			m_lUniqueID = 0L;
			for (int i = 0; i < 6; i++)
			{
				m_lUniqueID += ((Int64)(baPacketData[i + 2])) << (i * 8);
			}

			if (iLength <= (baPacketData.Length - 10))
			{
				m_baData = new byte[iLength];
				for (int i = 0; i < iLength; i++)
				{
					m_baData[i] = baPacketData[i + 10];
				}
			}

			return 0;
		}

		#endregion
	}

	#endregion
}
