#region using

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	#region Firmware List

	/// <summary>
	/// The firmware items of a firmware (.sbof) or add-in (.sboa) file, and the shell connection
	/// to the device they are downloaded to. A file holds the items as an ArrayList written with
	/// the BinaryFormatter.
	/// </summary>
	public class FirmwareList : EShell
	{
		#region Declaration of Member Variables

		private ArrayList m_oaFirmwareItems = new ArrayList();

		/// <summary>
		/// The device to connect to when the connect worker is given no unique ID (0: any).
		/// </summary>
		private Int64 m_lUniqueID;

		private ITranslation_Host m_itfTranslation_Host;

		#endregion

		#region Construction / Destruction

		public FirmwareList(Int64 lUniqueID, ITranslation_Host itfTranslation_Host)
		{
			m_lUniqueID = lUniqueID;
			m_itfTranslation_Host = itfTranslation_Host;
		}

		#endregion

		#region Member Properties

		public int Count
		{
			get
			{
				return m_oaFirmwareItems.Count;
			}
		}

		public FirmwareItem this[int iIndex]
		{
			get
			{
				return (FirmwareItem)m_oaFirmwareItems[iIndex];
			}
		}

		#endregion

		#region Member Functions

		public void Add(FirmwareItem oFirmwareItem)
		{
			m_oaFirmwareItems.Add(oFirmwareItem);
		}

		public void Clear()
		{
			m_oaFirmwareItems.Clear();
		}

		private string Translate(string strID, string strDefault)
		{
			if (m_itfTranslation_Host == null)
			{
				return strDefault;
			}
			return m_itfTranslation_Host.Translate(strID, strDefault);
		}

		/// <summary>
		/// Replaces the items by those of the file and attaches them to this list. On failure the
		/// list is left as it was and false is returned.
		/// </summary>
		public bool LoadFirmwareFile(string strFilePathName, ITranslation_Host itfTranslation_Host)
		{
			if (itfTranslation_Host != null)
			{
				m_itfTranslation_Host = itfTranslation_Host;
			}
			try
			{
				ArrayList oaFirmwareItems;
				using (FileStream oFileStream = new FileStream(strFilePathName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					oaFirmwareItems = (ArrayList)new BinaryFormatter().Deserialize(oFileStream);
				}
				foreach (FirmwareItem oFirmwareItem in oaFirmwareItems)
				{
					oFirmwareItem.Initialize(this);
				}
				m_oaFirmwareItems = oaFirmwareItems;
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("LoadFirmwareFile: " + e.Message);
				return false;
			}
		}

		public bool SaveFirmwareFile(string strFilePathName)
		{
			try
			{
				using (FileStream oFileStream = new FileStream(strFilePathName, FileMode.Create, FileAccess.Write))
				{
					new BinaryFormatter().Serialize(oFileStream, m_oaFirmwareItems);
				}
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("SaveFirmwareFile: " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// The index of the item with the highest release version among those made for this
		/// hardware version and application type and for this unique ID (an item with no unique
		/// IDs is made for every device); -1 when none is.
		/// </summary>
		public int GetMostSuitableFirmwareIndex(string strHardwareVersion, UInt32 uiApplicationTypeID, Int64 lUniqueID)
		{
			int iIndex = -1;
			for (int i = 0; i < m_oaFirmwareItems.Count; i++)
			{
				FirmwareItem oFirmwareItem = this[i];
				if (!oFirmwareItem.SupportedHardwareVersions.Contains(strHardwareVersion))
				{
					continue;
				}
				if (Array.IndexOf(oFirmwareItem.SupportedSoftwareIDs, (int)uiApplicationTypeID) < 0)
				{
					continue;
				}
				if (oFirmwareItem.SupportedUniqueIDs.Length > 0 && Array.IndexOf(oFirmwareItem.SupportedUniqueIDs, lUniqueID) < 0)
				{
					continue;
				}
				if (iIndex < 0 || oFirmwareItem.ReleaseVersion > this[iIndex].ReleaseVersion)
				{
					iIndex = i;
				}
			}
			return iIndex;
		}

		/// <summary>
		/// Progress window worker: waits up to 20 s for the device (oProcessData: its unique ID,
		/// else the list's) and connects to it. Returns a boxed bool.
		/// </summary>
		public object ConnectDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			Int64 lUniqueID = (oProcessData is long) ? (long)oProcessData : m_lUniqueID;
			if (itfProgressCallback != null) itfProgressCallback.SetInfoText(Translate("FirmwareList.ConnectDevice", "Warte auf das Gerät ..."));
			return ConnectDevice(lUniqueID, 20000, itfProgressCallback);
		}

		/// <summary>
		/// Progress window worker: reads the connected device's blocks into a new firmware item
		/// made for this device only. Returns the item, or null when the backup failed.
		/// </summary>
		public object CreateDeviceBackup_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			FirmwareItem oFirmwareItem = new FirmwareItem(this);
			oFirmwareItem.ReleaseVersion = ConnectedDevice_ApplicationVersion;
			oFirmwareItem.ReleaseInfo = ConnectedDevice_ApplicationName + " V" + ConnectedDevice_ApplicationVersion.ToString();
			oFirmwareItem.ShortInfoText_EN = "Backup of " + GetDisplayName();
			oFirmwareItem.ShortInfoText_DE = "Sicherung von " + GetDisplayName();
			oFirmwareItem.SupportedHardwareVersions.Add(ConnectedDevice_HardwareVersion);
			oFirmwareItem.SupportedSoftwareIDs = new int[] { (int)ApplicationTypeID };
			oFirmwareItem.SupportedUniqueIDs = new long[] { ConnectedDevice_UniqueID };
			if (!oFirmwareItem.Backup(itfProgressCallback))
			{
				return null;
			}
			return oFirmwareItem;
		}

		#endregion
	}

	#endregion
}
