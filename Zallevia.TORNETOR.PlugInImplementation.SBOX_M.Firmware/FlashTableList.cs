#region using

using System;
using System.Collections;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	#region Flash Table List

	/// <summary>
	/// The flash table of the connected device, as read by EShell.LoadFlashTableList. Entries are
	/// looked up by their exact name.
	/// </summary>
	public class FlashTableList : IEnumerable
	{
		#region Declaration of Member Variables

		/// <summary>
		/// Holds the FlashTableList_Entry objects in the order the device reported them.
		/// </summary>
		private ArrayList m_oaEntries = new ArrayList();

		#endregion

		#region Member Properties

		public int Count
		{
			get
			{
				return m_oaEntries.Count;
			}
		}

		#endregion

		#region Member Functions

		public void Add(FlashTableList_Entry oEntry)
		{
			m_oaEntries.Add(oEntry);
		}

		public IEnumerator GetEnumerator()
		{
			return m_oaEntries.GetEnumerator();
		}

		/// <summary>
		/// Returns the entry named strName when it is at least uiMinLength bytes long, else null.
		/// </summary>
		public FlashTableList_Entry GetEntry(string strName, UInt32 uiMinLength)
		{
			foreach (FlashTableList_Entry oEntry in m_oaEntries)
			{
				if (oEntry.Name == strName)
				{
					if (oEntry.Length >= uiMinLength)
					{
						return oEntry;
					}
					return null;
				}
			}
			return null;
		}

		public bool IsEntryAvailableAndValid(string strName, UInt32 uiMinLength)
		{
			return (GetEntry(strName, uiMinLength) != null);
		}

		/// <summary>
		/// 0xFFFFFFFF (the entry's "unknown" address) when there is no such entry.
		/// </summary>
		public UInt32 GetEntryStartAddress(string strName)
		{
			FlashTableList_Entry oEntry = GetEntry(strName, 0);
			return (oEntry != null) ? oEntry.StartAddress : 0xFFFFFFFF;
		}

		public UInt32 GetEntryLength(string strName)
		{
			FlashTableList_Entry oEntry = GetEntry(strName, 0);
			return (oEntry != null) ? oEntry.Length : 0;
		}

		public eFlashTableList_EntryStorageType GetEntryStorageType(string strName)
		{
			FlashTableList_Entry oEntry = GetEntry(strName, 0);
			return (oEntry != null) ? oEntry.StorageType : eFlashTableList_EntryStorageType.FLASH;
		}

		#endregion
	}

	#endregion
}
