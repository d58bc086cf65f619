/*
 * Describes one named region of device memory: its name, start address, length and whether it
 * lives in flash or FRAM. It also keeps a link to the owning FlashTableList. Custom serialization
 * writes the four values under fixed keys, and the serialization constructor reads them back. The
 * owner link is not serialized, so Initialize has to be called after deserializing to restore it.
 */
#region using

using System;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	#region Flash Table List Entry

	#region Class Declaration

	#region Class Declaration - Attributes

	[SerializableAttribute]

	#endregion

	#region Class Declaration - Definition

	public class FlashTableList_Entry : ISerializable
	{

		#region General Section

		#region Declaration of Member Variables

		/// <summary>
		/// Holds the Flash table entry name. It identifies the entry
		/// </summary>
		private string m_strName = "";

		/// <summary>
		/// Holds the flash table entry start address.
		/// </summary>
		private UInt32 m_uiStartAddress = 0xFFFFFFFF;

		/// <summary>
		/// Holds the length of the flash table entry.
		/// </summary>
		private UInt32 m_uiLength;

		/// <summary>
		/// Storage Type, this type defines if the storage is a FRAM or a normal flash block
		/// </summary>
		private eFlashTableList_EntryStorageType m_eStorageType = eFlashTableList_EntryStorageType.FLASH;

		/// <summary>
		/// Not serialized, so it stays null after deserializing until Initialize sets it.
		/// </summary>
		protected FlashTableList m_oaFlashTableList = null;

		#endregion

		#region Construction / Destruction

		/// <summary>
		/// Assigns the fields directly, which bypasses the Name setter's length check, so an empty
		/// or null name can be stored here.
		/// </summary>
		public FlashTableList_Entry(FlashTableList oaFlashTableList, string strName, UInt32 uiStartAddress, UInt32 uiLength, eFlashTableList_EntryStorageType eStorageType)
		{
			m_oaFlashTableList = oaFlashTableList;
			m_strName = strName;
			m_uiStartAddress = uiStartAddress;
			m_uiLength = uiLength;
			m_eStorageType = eStorageType;
		}

		public void Initialize(FlashTableList oaFlashTableList)
		{
			m_oaFlashTableList = oaFlashTableList;
		}

		#endregion

		#endregion


		#region Serialization Support Section

		#region Serialization Constructor

		/// <summary>
		/// The result of Deserialize is ignored. If a value is missing, the object is still built
		/// and uses the fallback defaults, and the owner link stays null.
		/// </summary>
		protected FlashTableList_Entry(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Deserialize(oSerInfo, oStrmContext);
		}

		#endregion

		#region Object Destructor

		/// <summary>
		/// Dispose has an empty body, so this finalizer does no work.
		/// </summary>
		~FlashTableList_Entry()
		{
			Dispose();
		}

		#endregion


		/// <summary>
		/// Each key is read in its own try block, so one missing value does not stop the others
		/// from loading. A failed value gets its default, and the method returns false if any read
		/// failed. For example, a stream without "StorageType" still loads the name, address and
		/// length, sets FLASH, and returns false.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool blIssueFree = true;
			try
			{
				m_strName = oSerInfo.GetString("Name");
			}
			catch (SerializationException oSerExc)
			{
				System.Diagnostics.Trace.WriteLine(oSerExc.ToString());
				m_strName = "";
				blIssueFree = false;
			}
			try
			{
				m_uiStartAddress = oSerInfo.GetUInt32("StartAddress");
			}
			catch (SerializationException oSerExc)
			{
				System.Diagnostics.Trace.WriteLine(oSerExc.ToString());
				// This fallback matches the field initializer, so a failed read leaves the same
				// value as a new, unset entry.
				m_uiStartAddress = 0xFFFFFFFF;
				blIssueFree = false;
			}
			try
			{
				m_uiLength = oSerInfo.GetUInt32("Length");
			}
			catch (SerializationException oSerExc)
			{
				System.Diagnostics.Trace.WriteLine(oSerExc.ToString());
				m_uiLength = 0;
				blIssueFree = false;
			}
			try
			{
				m_eStorageType = (eFlashTableList_EntryStorageType)oSerInfo.GetValue("StorageType", typeof(eFlashTableList_EntryStorageType));
			}
			catch (SerializationException oSerExc)
			{
				System.Diagnostics.Trace.WriteLine(oSerExc.ToString());
				m_eStorageType = eFlashTableList_EntryStorageType.FLASH;
				blIssueFree = false;
			}			
			return blIssueFree;
		}

		#region Custom Serialization Functions

		/// <summary>
		/// These key strings must match the ones Deserialize reads, or the values fall back to
		/// their defaults when loaded.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("Name", m_strName);
			oSerInfo.AddValue("StartAddress", m_uiStartAddress);
			oSerInfo.AddValue("Length", m_uiLength);
			oSerInfo.AddValue("StorageType", m_eStorageType);
		}

		#endregion

		#region Serialization - ISerializable Implementation

		/// <summary>
		/// Virtual, so a derived class can add its own values. It then calls this version to keep
		/// the four base keys.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}

		#endregion


		#endregion


		#region Dispose Method

		public void Dispose()
		{
		}

		#endregion

		#region Member Properties

		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				// Null, empty, and names of 255 or more characters are ignored with no error, so
				// only lengths from 1 to 254 are kept.
				if ((value != null) &&
					(value.Length > 0) &&
					(value.Length < 255))
					m_strName = value;
			}
		}

		public UInt32 StartAddress
		{
			get
			{
				return m_uiStartAddress;
			}
			set
			{
				m_uiStartAddress = value;
			}
		}

		public UInt32 Length
		{
			get
			{
				return m_uiLength;
			}
			set
			{
				m_uiLength = value;
			}
		}

		public eFlashTableList_EntryStorageType StorageType
		{
			get
			{
				return m_eStorageType;
			}
			set
			{
				m_eStorageType = value;
			}
		}

		#endregion

	}

	#endregion

	#endregion

	#endregion

}
