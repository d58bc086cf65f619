/*
 * Holds a plug-in's persistent settings and writes them through ISerializable. GetObjectData
 * passes to Serialize, which stores each setting under a fixed string key. The deserialization
 * constructor passes to Deserialize, which reads each key in its own try block and falls back to a
 * default when the key is missing, so a stream that lacks some keys still loads. Most property
 * setters change the field only when the value differs, set the shared m_bModifiedFlag and raise
 * DataChanged. Some setters just assign the field. The two path setters also collapse doubled
 * backslashes.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;

using FCI = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Because the class implements ISerializable, a formatter calls GetObjectData to write it and
	/// the two-argument constructor to read it; fields are not copied automatically. A new field
	/// therefore needs both an AddValue in Serialize and a read in Deserialize, or it returns to
	/// its initializer after a round trip.
	/// </summary>
	[Serializable]
	public class Preferences : ISerializable
	{
		/// <summary>
		/// Field initializers have already run before this body, so the collections built here
		/// replace the ones the initializers created.
		/// </summary>
		public Preferences()
		{
			m_oaKnownDeviceList = new Device_NetworkPropertyList();

			// Seeds the protected list with ten fixed extensions. Deserialize rebuilds the same
			// ten when its key is missing, so any change here has to be repeated there.
			m_oProtectedFileExtensions = new StringCollection();
			m_oProtectedFileExtensions.Add(".sbop");
			m_oProtectedFileExtensions.Add(".sboi");
			m_oProtectedFileExtensions.Add(".sbor");
			m_oProtectedFileExtensions.Add(".dll");
			m_oProtectedFileExtensions.Add(".xml");
			m_oProtectedFileExtensions.Add(".doc");
			m_oProtectedFileExtensions.Add(".txt");
			m_oProtectedFileExtensions.Add(".xls");
			m_oProtectedFileExtensions.Add(".avi");
			m_oProtectedFileExtensions.Add(".mpg");

            // The deletable list starts with the single ".sbov" entry, which is also the one entry
            // Deserialize's fallback adds.
            m_oDeleteableFileExtensions = new StringCollection();
            m_oDeleteableFileExtensions.Add(".sbov");
		}

		/// <summary>
		/// The formatter calls this constructor. Field initializers run first, so every field
		/// already holds its declared default; for keys whose catch block assigns nothing, that
		/// default is what survives. The bool returned by Deserialize is discarded, so an object
		/// loaded from an incomplete stream still comes out usable, with ModifiedFlag false.
		/// </summary>
		public Preferences(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// Both fresh collections are replaced by Deserialize, either with the stored value or
			// with its fallback. m_oDeleteableFileExtensions is not created here, but its field
			// initializer has already given it an empty collection.
			m_oaKnownDeviceList = new Device_NetworkPropertyList();
			m_oProtectedFileExtensions = new StringCollection();

			Deserialize(oSerInfo, oStrmContext);
		}

		#region ISerialization Member

		/// <summary>
		/// Because the method is virtual, a derived class can override it; the keys written by
		/// Serialize reach the stream only if the override still calls Serialize or this method.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}

		#endregion

		/// <summary>
		/// The key strings are the contract with Deserialize. SerializationInfo looks values up by
		/// name, so the order of these calls does not matter. Renaming a key on only one side makes
		/// every existing stream fall back to the default for that setting. m_bModifiedFlag is not
		/// written, so it never persists.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// The device list and the two StringCollections are stored as object graphs, so the
			// formatter must be able to serialize Device_NetworkPropertyList for this call to
			// succeed.
			oSerInfo.AddValue("KnownDeviceList", m_oaKnownDeviceList);
			oSerInfo.AddValue("MostRecentFirmwareFile", m_strMostRecentFirmwareFile);
			oSerInfo.AddValue("ProtectedFileExtensions", m_oProtectedFileExtensions);
            oSerInfo.AddValue("DeleteableFileExtensions", m_oDeleteableFileExtensions);
			oSerInfo.AddValue("PlugInOptions.AutoSave", m_bAutoSave);
			oSerInfo.AddValue("PlugInOptions.AutoExport", m_bAutoExport);
			// The enum is stored boxed under its own type, and Deserialize reads it back with
			// GetValue and that type rather than with GetInt32.
			oSerInfo.AddValue("PlugInOptions.UserInformationServiceType", m_eUserInformationServiceType);
			oSerInfo.AddValue("PlugInOptions.UserInformationService_WriteLogFile", m_bUserInformationService_WriteLogFile);
			oSerInfo.AddValue("PlugInOptions.UserInformationService_SendNotificationEMail", m_bUserInformationService_SendNotificationEMail);
			oSerInfo.AddValue("PlugInOptions.UserInformationService_NotificationEMailAddress", m_strUserInformationService_NotificationEMailAddress);
			oSerInfo.AddValue("PlugInOptions.UserInformationService_NotificationEMailServer", m_strUserInformationService_NotificationEMailServer);
			oSerInfo.AddValue("Device_NetworkCtrl_ColDeviceName_Width", m_iDevice_NetworkCtrl_ColDeviceName_Width);
			oSerInfo.AddValue("Device_NetworkCtrl_ColIP_Address_Width", m_iDevice_NetworkCtrl_ColIP_Address_Width);
			oSerInfo.AddValue("Device_NetworkCtrl_ColStatus_Width", m_iDevice_NetworkCtrl_ColStatus_Width);
			oSerInfo.AddValue("Device_NetworkCtrl_ColApplicationVersion_Width", m_iDevice_NetworkCtrl_ColApplicationVersion_Width);
			oSerInfo.AddValue("Device_NetworkCtrl_ColApplicationTypeName_Width", m_iDevice_NetworkCtrl_ColApplicationTypeName_Width);
			oSerInfo.AddValue("Record_ManagerCtrl_m_oSplitter_Left", m_iRecord_ManagerCtrl_m_oSplitter_Left);
			oSerInfo.AddValue("Record_ManagerCtrl_PnlStatusList_Width", m_iRecord_ManagerCtrl_PnlStatusList_Width);
			oSerInfo.AddValue("Record_ManagerCtrl_ColDeviceName_Width", m_iRecord_ManagerCtrl_ColDeviceName_Width);
			oSerInfo.AddValue("Record_ManagerCtrl_ColRecMode_Width", m_iRecord_ManagerCtrl_ColRecMode_Width);
			oSerInfo.AddValue("Record_ManagerCtrl_ColRecStatus_Width", m_iRecord_ManagerCtrl_ColRecStatus_Width);
			oSerInfo.AddValue("Record_ArchiveCtrl_ColRecordName_Width", m_iRecord_ArchiveCtrl_ColRecordName_Width);
			oSerInfo.AddValue("Record_ArchiveCtrl_ColStart_Width", m_iRecord_ArchiveCtrl_ColStart_Width);
			oSerInfo.AddValue("Record_ArchiveCtrl_ColStop_Width", m_iRecord_ArchiveCtrl_ColStop_Width);
			oSerInfo.AddValue("Record_ArchiveCtrl_ColRemarks_Width", m_iRecord_ArchiveCtrl_ColRemarks_Width);
			oSerInfo.AddValue("ExportImagesPath", m_strExportImagesPath);
			oSerInfo.AddValue("ExportImagesName", m_strExportImagesName);
			oSerInfo.AddValue("ExportImagesAll", m_bExportImagesAll);
			oSerInfo.AddValue("ExportImages_Format", m_iExportImages_Format);
			oSerInfo.AddValue("ExportVideoPath", m_strExportVideoPath);
			oSerInfo.AddValue("ExportVideoName", m_strExportVideoName);
			oSerInfo.AddValue("ExportVideo_Format", m_iExportVideo_Format);
			oSerInfo.AddValue("ExportVideo_Quality", m_iExportVideo_Quality);
			oSerInfo.AddValue("ExportVideo_ImageSize", m_iExportVideo_ImageSize);
			oSerInfo.AddValue("UseExportVideo_Speed_FromPlayer", m_bUseExportVideo_Speed_FromPlayer);
			// Stored as a double, and Deserialize reads it with GetDouble, so the two must stay
			// the same type.
			oSerInfo.AddValue("ExportVideo_Speed", m_dExportVideo_Speed);
			oSerInfo.AddValue("ExportVideo_Speed_Backwards", m_bExportVideo_Speed_Backwards);
			oSerInfo.AddValue("ExportVideoTitle_Style", m_iExportVideoTitle_Style);
			oSerInfo.AddValue("ExportVideoData_Style", m_iExportVideoData_Style);
			oSerInfo.AddValue("MostRecentAddInFile", m_strMostRecentAddInFile);
			oSerInfo.AddValue("RecordArchive_MaxNumArchives", m_iRecordArchive_MaxNumArchives);
			oSerInfo.AddValue("RecordArchive_MaxNumArchives_Action", m_iRecordArchive_MaxNumArchives_Action);
			oSerInfo.AddValue("RecordToFile_Path", m_strRecordToFile_Path);
			oSerInfo.AddValue("ImportProject_Path", m_strImportProject_Path);
			oSerInfo.AddValue("ImportProject_FileExtension", m_strImportProject_FileExtension);
		}

		/// <summary>
		/// Each key is read in its own try/catch, so one missing key cannot stop the others from
		/// loading. Every catch traces the exception and clears bRetValue, so the method returns
		/// true only when all keys were found. Only SerializationException is caught. A catch
		/// either assigns a fallback or leaves the field at its initializer value. Example: a
		/// stream without "DeleteableFileExtensions" loads every other setting, ends with the list
		/// [".sbov"], and returns false.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bRetValue = true;
			try
			{
				// When the key is missing the fallback is an empty string, not the "C:\" that the
				// field initializer gives a new instance.
				m_strMostRecentFirmwareFile= oSerInfo.GetString("MostRecentFirmwareFile");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_strMostRecentFirmwareFile = "";
				bRetValue = false;
			}

			try
			{
				// The cast is needed because GetValue returns object. When the key is missing, the
				// catch rebuilds the full default list of ten extensions.
				m_oProtectedFileExtensions = (StringCollection)oSerInfo.GetValue("ProtectedFileExtensions", typeof(StringCollection));
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_oProtectedFileExtensions = new StringCollection();
				m_oProtectedFileExtensions.Add(".sbop");
				m_oProtectedFileExtensions.Add(".sboi");
				m_oProtectedFileExtensions.Add(".sbor");
				m_oProtectedFileExtensions.Add(".dll");
				m_oProtectedFileExtensions.Add(".xml");
				m_oProtectedFileExtensions.Add(".doc");
				m_oProtectedFileExtensions.Add(".txt");
				m_oProtectedFileExtensions.Add(".xls");
				m_oProtectedFileExtensions.Add(".avi");
				m_oProtectedFileExtensions.Add(".mpg");
				bRetValue = false;
			}

            try
            {
                m_oDeleteableFileExtensions = (StringCollection)oSerInfo.GetValue("DeleteableFileExtensions", typeof(StringCollection));
            }
            catch (SerializationException oEx)
            {
                System.Diagnostics.Trace.WriteLine(oEx.ToString());
                m_oDeleteableFileExtensions = new StringCollection();
                m_oDeleteableFileExtensions.Add(".sbov");
                bRetValue = false;
            }

			try
			{
				// Reading the device list after the extension lists is harmless, because values
				// are found by key, not by position.
				m_oaKnownDeviceList = (Device_NetworkPropertyList)oSerInfo.GetValue("KnownDeviceList", typeof(Device_NetworkPropertyList));
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_oaKnownDeviceList = new Device_NetworkPropertyList();
				bRetValue = false;
			}

			try
			{
				m_bAutoSave = oSerInfo.GetBoolean("PlugInOptions.AutoSave");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				// A missing AutoSave key gives true, the same as the field initializer.
				m_bAutoSave = true;
				bRetValue = false;
			}

			try
			{
				m_bAutoExport = oSerInfo.GetBoolean("PlugInOptions.AutoExport");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_bAutoExport = false;
				bRetValue = false;
			}

			try
			{
				// The type passed to GetValue must match the enum type the value was stored with;
				// a missing key falls back to Off.
				m_eUserInformationServiceType = (FCI.eUserInformationServiceType)oSerInfo.GetValue("PlugInOptions.UserInformationServiceType",
					typeof(FCI.eUserInformationServiceType));
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_eUserInformationServiceType = FCI.eUserInformationServiceType.Off;
				bRetValue = false;
			}

			try
			{
				m_bUserInformationService_WriteLogFile = oSerInfo.GetBoolean("PlugInOptions.UserInformationService_WriteLogFile");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_bUserInformationService_WriteLogFile = false;
				bRetValue = false;
			}

			try
			{
				m_bUserInformationService_SendNotificationEMail = oSerInfo.GetBoolean("PlugInOptions.UserInformationService_SendNotificationEMail");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_bUserInformationService_SendNotificationEMail = false;
				bRetValue = false;
			}

			try
			{
				m_strUserInformationService_NotificationEMailAddress = oSerInfo.GetString("PlugInOptions.UserInformationService_NotificationEMailAddress");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_strUserInformationService_NotificationEMailAddress = "";
				bRetValue = false;
			}

			try
			{
				m_strUserInformationService_NotificationEMailServer = oSerInfo.GetString("PlugInOptions.UserInformationService_NotificationEMailServer");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_strUserInformationService_NotificationEMailServer = "127.0.0.1";
				bRetValue = false;
			}

			try
			{
				// This catch assigns nothing, so a missing key leaves the width at its initializer
				// value of 200.
				m_iDevice_NetworkCtrl_ColDeviceName_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColDeviceName_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iDevice_NetworkCtrl_ColIP_Address_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColIP_Address_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				// The fallback of 120 equals the field initializer, so this assignment only
				// restates the default.
				m_iDevice_NetworkCtrl_ColIP_Address_Width = 120;
				bRetValue = false;
			}

			try
			{
				m_iDevice_NetworkCtrl_ColStatus_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColStatus_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				// The fallbacks for the status (50), version (100) and type-name (100) columns all
				// match their initializers.
				m_iDevice_NetworkCtrl_ColStatus_Width = 50;
				bRetValue = false;
			}

			try
			{
				m_iDevice_NetworkCtrl_ColApplicationVersion_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColApplicationVersion_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_iDevice_NetworkCtrl_ColApplicationVersion_Width = 100;
				bRetValue = false;
			}

			try
			{
				m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColApplicationTypeName_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = 100;
				bRetValue = false;
			}

			try
			{
				m_iRecord_ManagerCtrl_m_oSplitter_Left = oSerInfo.GetInt32("Record_ManagerCtrl_m_oSplitter_Left");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				// The fallbacks of 500 for the splitter and 510 for the panel match their
				// initializers.
				m_iRecord_ManagerCtrl_m_oSplitter_Left = 500;
				bRetValue = false;
			}

			try
			{
				m_iRecord_ManagerCtrl_PnlStatusList_Width = oSerInfo.GetInt32("Record_ManagerCtrl_PnlStatusList_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_iRecord_ManagerCtrl_PnlStatusList_Width = 510;
				bRetValue = false;
			}

			try
			{
				// From here through the archive column widths the catch blocks assign nothing, so
				// a missing key keeps the initializer: 200, 100 and 200 for the manager columns,
				// and 160, 120, 120 and 120 for the archive columns.
				m_iRecord_ManagerCtrl_ColDeviceName_Width = oSerInfo.GetInt32("Record_ManagerCtrl_ColDeviceName_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iRecord_ManagerCtrl_ColRecMode_Width = oSerInfo.GetInt32("Record_ManagerCtrl_ColRecMode_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iRecord_ManagerCtrl_ColRecStatus_Width = oSerInfo.GetInt32("Record_ManagerCtrl_ColRecStatus_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iRecord_ArchiveCtrl_ColRecordName_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColRecordName_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iRecord_ArchiveCtrl_ColStart_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColStart_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iRecord_ArchiveCtrl_ColStop_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColStop_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iRecord_ArchiveCtrl_ColRemarks_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColRemarks_Width");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				// No export setting from here through ExportVideoData_Style has a fallback
				// assignment; each missing key keeps its field initializer, such as the name
				// patterns, format 0 or quality 10000.
				m_strExportImagesPath = oSerInfo.GetString("ExportImagesPath");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_strExportImagesName = oSerInfo.GetString("ExportImagesName");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_bExportImagesAll = oSerInfo.GetBoolean("ExportImagesAll");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iExportImages_Format = oSerInfo.GetInt32("ExportImages_Format");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_strExportVideoPath = oSerInfo.GetString("ExportVideoPath");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_strExportVideoName = oSerInfo.GetString("ExportVideoName");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iExportVideo_Format = oSerInfo.GetInt32("ExportVideo_Format");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iExportVideo_Quality = oSerInfo.GetInt32("ExportVideo_Quality");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iExportVideo_ImageSize = oSerInfo.GetInt32("ExportVideo_ImageSize");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_bUseExportVideo_Speed_FromPlayer = oSerInfo.GetBoolean("UseExportVideo_Speed_FromPlayer");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				// A missing speed key keeps the initializer value of 100.
				m_dExportVideo_Speed = oSerInfo.GetDouble("ExportVideo_Speed");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_bExportVideo_Speed_Backwards = oSerInfo.GetBoolean("ExportVideo_Speed_Backwards");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iExportVideoTitle_Style = oSerInfo.GetInt32("ExportVideoTitle_Style");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iExportVideoData_Style = oSerInfo.GetInt32("ExportVideoData_Style");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				// As with the firmware file, the fallback is "" rather than the initializer's
				// "C:\".
				m_strMostRecentAddInFile= oSerInfo.GetString("MostRecentAddInFile");
			}
			catch (SerializationException oEx)
			{
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				m_strMostRecentAddInFile = "";
				bRetValue = false;
			}

			try
			{
				m_iRecordArchive_MaxNumArchives = oSerInfo.GetInt32("RecordArchive_MaxNumArchives");
			}
			catch (SerializationException oEx)
			{
				// The fallback of 1000 matches the initializer. Assigning before tracing has no
				// effect on the outcome.
				m_iRecordArchive_MaxNumArchives = 1000;
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_iRecordArchive_MaxNumArchives_Action = oSerInfo.GetInt32("RecordArchive_MaxNumArchives_Action");
			}
			catch (SerializationException oEx)
			{
				m_iRecordArchive_MaxNumArchives_Action = 0;
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				// Both the loaded string and the fallback go straight into the field, so the
				// RecordToFile_Path setter's backslash handling is not applied on load.
				m_strRecordToFile_Path = oSerInfo.GetString("RecordToFile_Path");
			}
			catch (SerializationException oEx)
			{
				// This fallback uses uppercase "C:\temp\", while the field initializer uses
				// lowercase "c:\temp\".
				m_strRecordToFile_Path = @"C:\temp\";
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				// Like the record path, this bypasses the ImportProject_Path setter's backslash
				// handling.
				m_strImportProject_Path = oSerInfo.GetString("ImportProject_Path");
			}
			catch (SerializationException oEx)
			{
				m_strImportProject_Path = "";
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			try
			{
				m_strImportProject_FileExtension = oSerInfo.GetString("ImportProject_FileExtension");
			}
			catch (SerializationException oEx)
			{
				// A missing key falls back to ".sbop", which matches the initializer and is also
				// the first entry of the protected list.
				m_strImportProject_FileExtension = ".sbop";
				System.Diagnostics.Trace.WriteLine(oEx.ToString());
				bRetValue = false;
			}

			// False means that at least one key was missing or unreadable. The constructor in this
			// class ignores it.
			return bRetValue;
		}

		#region Properties

		/// <summary>
		/// The change-tracking setters and ResetKnownDeviceList set this flag to true. Nothing in
		/// this class sets it back to false, so any reset has to come through this setter. The flag
		/// is not serialized.
		/// </summary>
		public bool ModifiedFlag
		{
			get { return m_bModifiedFlag; }
			set { m_bModifiedFlag = value; }
		}

		/// <summary>
		/// Raised with null event arguments, so handlers must not read e.
		/// </summary>
		public event EventHandler DataChanged;

		/// <summary>
		/// The null check avoids a NullReferenceException when no handler is subscribed.
		/// </summary>
		protected void DataChanged_Raise()
		{
			if (DataChanged != null)
			{
				DataChanged(this, null);
			}
		}

		/// <summary>
		/// Empties the existing list in place. That is the same instance KnownDeviceList returns,
		/// so every holder of that reference sees it empty. The flag is set and DataChanged is
		/// raised on every call, even when the list was already empty.
		/// </summary>
		public void ResetKnownDeviceList()
		{
			m_oaKnownDeviceList.Clear();
			m_bModifiedFlag = true;
			DataChanged_Raise();
		}

		/// <summary>
		/// There is no setter, and the getter returns the live list. Adding or removing entries
		/// through it neither sets ModifiedFlag nor raises DataChanged.
		/// </summary>
		public Device_NetworkPropertyList KnownDeviceList
		{
			get { return m_oaKnownDeviceList; }
		}

		public string MostRecentFirmwareFile
		{
			get { return m_strMostRecentFirmwareFile; }
			set
			{
				// String != compares content, so assigning an equal string changes nothing and
				// raises no event. The flag and the field are updated before the event is raised,
				// so handlers read the new value.
				if (m_strMostRecentFirmwareFile != value)
				{
					m_bModifiedFlag = true;
					m_strMostRecentFirmwareFile = value;
					DataChanged_Raise();
				}
			}
		}

		public string MostRecentAddInFile
		{
			get { return m_strMostRecentAddInFile; }
			set
			{
				// This uses the same change-only pattern as MostRecentFirmwareFile.
				if (m_strMostRecentAddInFile != value)
				{
					m_bModifiedFlag = true;
					m_strMostRecentAddInFile = value;
					DataChanged_Raise();
				}
			}
		}

		/// <summary>
		/// Returns the live collection, so edits through it bypass change tracking.
		/// DeleteableFileExtensions behaves the same way.
		/// </summary>
		public StringCollection ProtectedFileExtensions
		{
			get { return m_oProtectedFileExtensions; }
		}

        public StringCollection DeleteableFileExtensions
        {
            get { return m_oDeleteableFileExtensions; }
        }

		public bool AutoSave
		{
			get { return m_bAutoSave; }
			set
			{
				// Setting the current value again leaves ModifiedFlag alone and raises no
				// DataChanged. This holds for every guarded setter down through the archive column
				// widths.
				if (m_bAutoSave != value)
				{
					m_bModifiedFlag = true;
					m_bAutoSave = value;
					DataChanged_Raise();
				}
			}
		}

		public bool AutoExport
		{
			get { return m_bAutoExport; }
			set
			{
				if (m_bAutoExport != value)
				{
					m_bModifiedFlag = true;
					m_bAutoExport = value;
					DataChanged_Raise();
				}
			}
		}

		public FCI.eUserInformationServiceType UserInformationServiceType
		{
			get { return m_eUserInformationServiceType; }
			set
			{
				// Enum values compare by their underlying value, so only a different member counts
				// as a change.
				if (m_eUserInformationServiceType != value)
				{
					m_bModifiedFlag = true;
					m_eUserInformationServiceType = value;
					DataChanged_Raise();
				}
			}
		}

		public bool UserInformationService_WriteLogFile
		{
			get { return m_bUserInformationService_WriteLogFile; }
			set
			{
				if (m_bUserInformationService_WriteLogFile != value)
				{
					m_bModifiedFlag = true;
					m_bUserInformationService_WriteLogFile = value;
					DataChanged_Raise();
				}
			}
		}

		public bool UserInformationService_SendNotificationEMail
		{
			get { return m_bUserInformationService_SendNotificationEMail; }
			set
			{
				if (m_bUserInformationService_SendNotificationEMail != value)
				{
					m_bModifiedFlag = true;
					m_bUserInformationService_SendNotificationEMail = value;
					DataChanged_Raise();
				}
			}
		}

		public string UserInformationService_NotificationEMailAddress
		{
			get { return m_strUserInformationService_NotificationEMailAddress; }
			set
			{
				if (m_strUserInformationService_NotificationEMailAddress != value)
				{
					m_bModifiedFlag = true;
					m_strUserInformationService_NotificationEMailAddress = value;
					DataChanged_Raise();
				}
			}
		}

		public string UserInformationService_NotificationEMailServer
		{
			get { return m_strUserInformationService_NotificationEMailServer; }
			set
			{
				// The server string is stored as given; this class neither checks its format nor
				// checks for null.
				if (m_strUserInformationService_NotificationEMailServer != value)
				{
					m_bModifiedFlag = true;
					m_strUserInformationService_NotificationEMailServer = value;
					DataChanged_Raise();
				}
			}
		}

		public int Device_NetworkCtrl_ColDeviceName_Width
		{
			get { return m_iDevice_NetworkCtrl_ColDeviceName_Width; }
			set
			{
				// The column-width setters accept any int, including zero or negative values; only
				// a change from the current value is tracked.
				if (m_iDevice_NetworkCtrl_ColDeviceName_Width != value)
				{
					m_bModifiedFlag = true;
					m_iDevice_NetworkCtrl_ColDeviceName_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Device_NetworkCtrl_ColIP_Address_Width
		{
			get { return m_iDevice_NetworkCtrl_ColIP_Address_Width; }
			set
			{
				if (m_iDevice_NetworkCtrl_ColIP_Address_Width != value)
				{
					m_bModifiedFlag = true;
					m_iDevice_NetworkCtrl_ColIP_Address_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Device_NetworkCtrl_ColStatus_Width
		{
			get { return m_iDevice_NetworkCtrl_ColStatus_Width; }
			set
			{
				if (m_iDevice_NetworkCtrl_ColStatus_Width != value)
				{
					m_bModifiedFlag = true;
					m_iDevice_NetworkCtrl_ColStatus_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Device_NetworkCtrl_ColApplicationVersion_Width
		{
			get { return m_iDevice_NetworkCtrl_ColApplicationVersion_Width; }
			set
			{
				if (m_iDevice_NetworkCtrl_ColApplicationVersion_Width != value)
				{
					m_bModifiedFlag = true;
					m_iDevice_NetworkCtrl_ColApplicationVersion_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Device_NetworkCtrl_ColApplicationTypeName_Width
		{
			get { return m_iDevice_NetworkCtrl_ColApplicationTypeName_Width; }
			set
			{
				if (m_iDevice_NetworkCtrl_ColApplicationTypeName_Width != value)
				{
					m_bModifiedFlag = true;
					m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Record_ManagerCtrl_m_oSplitter_Left
		{
			get { return m_iRecord_ManagerCtrl_m_oSplitter_Left; }
			set
			{
				// This is tracked like the column widths, although the splitter setting is an
				// offset rather than a width.
				if (m_iRecord_ManagerCtrl_m_oSplitter_Left != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ManagerCtrl_m_oSplitter_Left = value;
					DataChanged_Raise();
				}
			}
		}

		/// <summary>
		/// Unlike its neighbours, this setter assigns directly, so even a real change sets no flag
		/// and raises no DataChanged. The value is still written by Serialize.
		/// </summary>
		public int Record_ManagerCtrl_PnlStatusList_Width
		{
			get { return m_iRecord_ManagerCtrl_PnlStatusList_Width; }
			set { m_iRecord_ManagerCtrl_PnlStatusList_Width = value; }
		}

		public int Record_ManagerCtrl_ColDeviceName_Width
		{
			get { return m_iRecord_ManagerCtrl_ColDeviceName_Width; }
			set
			{
				if (m_iRecord_ManagerCtrl_ColDeviceName_Width != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ManagerCtrl_ColDeviceName_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Record_ManagerCtrl_ColRecMode_Width
		{
			get { return m_iRecord_ManagerCtrl_ColRecMode_Width; }
			set
			{
				if (m_iRecord_ManagerCtrl_ColRecMode_Width != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ManagerCtrl_ColRecMode_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Record_ManagerCtrl_ColRecStatus_Width
		{
			get { return m_iRecord_ManagerCtrl_ColRecStatus_Width; }
			set
			{
				if (m_iRecord_ManagerCtrl_ColRecStatus_Width != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ManagerCtrl_ColRecStatus_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Record_ArchiveCtrl_ColRecordName_Width
		{
			get { return m_iRecord_ArchiveCtrl_ColRecordName_Width; }
			set
			{
				if (m_iRecord_ArchiveCtrl_ColRecordName_Width != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ArchiveCtrl_ColRecordName_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Record_ArchiveCtrl_ColStart_Width
		{
			get { return m_iRecord_ArchiveCtrl_ColStart_Width; }
			set
			{
				if (m_iRecord_ArchiveCtrl_ColStart_Width != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ArchiveCtrl_ColStart_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Record_ArchiveCtrl_ColStop_Width
		{
			get { return m_iRecord_ArchiveCtrl_ColStop_Width; }
			set
			{
				if (m_iRecord_ArchiveCtrl_ColStop_Width != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ArchiveCtrl_ColStop_Width = value;
					DataChanged_Raise();
				}
			}
		}

		public int Record_ArchiveCtrl_ColRemarks_Width
		{
			get { return m_iRecord_ArchiveCtrl_ColRemarks_Width; }
			set
			{
				if (m_iRecord_ArchiveCtrl_ColRemarks_Width != value)
				{
					m_bModifiedFlag = true;
					m_iRecord_ArchiveCtrl_ColRemarks_Width = value;
					DataChanged_Raise();
				}
			}
		}

		/// <summary>
		/// The export properties from here through RecordArchive_MaxNumArchives_Action are plain:
		/// they store the value without comparing it, setting ModifiedFlag or raising DataChanged.
		/// A change made only through them therefore leaves ModifiedFlag false, though Serialize
		/// still writes them.
		/// </summary>
		public string ExportImagesPath
		{
			get { return m_strExportImagesPath; }
			set { m_strExportImagesPath = value; }
		}

		public string ExportImagesName
		{
			get { return m_strExportImagesName; }
			set { m_strExportImagesName = value; }
		}

		public bool ExportImagesAll
		{
			get { return m_bExportImagesAll; }
			set { m_bExportImagesAll = value; }
		}

		public int ExportImages_Format
		{
			get { return m_iExportImages_Format; }
			set { m_iExportImages_Format = value; }
		}

		public string ExportVideoPath
		{
			get { return m_strExportVideoPath; }
			set { m_strExportVideoPath = value; }
		}

		public string ExportVideoName
		{
			get { return m_strExportVideoName; }
			set { m_strExportVideoName = value; }
		}

		public int ExportVideo_Format
		{
			get { return m_iExportVideo_Format; }
			set { m_iExportVideo_Format = value; }
		}

		public int ExportVideo_Quality
		{
			get { return m_iExportVideo_Quality; }
			set { m_iExportVideo_Quality = value; }
		}

		public int ExportVideo_ImageSize
		{
			get { return m_iExportVideo_ImageSize; }
			set { m_iExportVideo_ImageSize = value; }
		}

		public double ExportVideo_Speed
		{
			get { return m_dExportVideo_Speed; }
			// Stored as given, with no range check; zero or negative speeds are accepted here.
			set { m_dExportVideo_Speed = value; }
		}

		public bool UseExportVideo_Speed_FromPlayer
		{
			get { return m_bUseExportVideo_Speed_FromPlayer; }
			set { m_bUseExportVideo_Speed_FromPlayer = value; }
		}

		public bool ExportVideo_Speed_Backwards
		{
			get { return m_bExportVideo_Speed_Backwards; }
			set { m_bExportVideo_Speed_Backwards = value; }
		}

		public int ExportVideoTitle_Style
		{
			get { return m_iExportVideoTitle_Style; }
			set { m_iExportVideoTitle_Style = value; }
		}

		public int ExportVideoData_Style
		{
			get { return m_iExportVideoData_Style; }
			set { m_iExportVideoData_Style = value; }
		}

		public int RecordArchive_MaxNumArchives
		{
			get { return m_iRecordArchive_MaxNumArchives; }
			// Any int is accepted, including zero or negative values; nothing in this class
			// enforces a limit.
			set { m_iRecordArchive_MaxNumArchives = value; }
		}

		public int RecordArchive_MaxNumArchives_Action
		{
			get { return m_iRecordArchive_MaxNumArchives_Action; }
			set { m_iRecordArchive_MaxNumArchives_Action = value; }
		}

		/// <summary>
		/// Collapses each doubled backslash to one, e.g. "C:\\temp\\" becomes "C:\temp\". A leading
		/// "\\server" prefix is kept as two backslashes.
		/// </summary>
		public string RecordToFile_Path
		{
			get { return m_strRecordToFile_Path; }
			set
			{
				// The value must not be null, because StartsWith on a null reference throws
				// NullReferenceException. This setter also bypasses change tracking.
				m_strRecordToFile_Path = value;
				// The share prefix is checked before Replace, because Replace turns the leading
				// pair into a single backslash.
				bool bShare = m_strRecordToFile_Path.StartsWith(@"\\");
				// Replace works on pairs that do not overlap, left to right. For example, @"a\\\b"
				// becomes @"a\\b", so a run of three backslashes leaves two behind.
				m_strRecordToFile_Path = m_strRecordToFile_Path.Replace(@"\\", @"\");
				// For a value that starts with four backslashes, Replace already leaves two at the
				// front, so no third one is added.
				if (bShare && !m_strRecordToFile_Path.StartsWith(@"\\"))
				{
					// Puts back the second backslash that Replace removed from a leading pair.
					m_strRecordToFile_Path = @"\" + m_strRecordToFile_Path;
				}
			}
		}

		public string ImportProject_Path
		{
			get { return m_strImportProject_Path; }
			set
			{
				// This uses the same normalization as RecordToFile_Path, with the same rule that
				// the value must not be null, and also skips change tracking.
				m_strImportProject_Path = value;
				bool bShare = m_strImportProject_Path.StartsWith(@"\\");
				m_strImportProject_Path = m_strImportProject_Path.Replace(@"\\", @"\");
				if (bShare && !m_strImportProject_Path.StartsWith(@"\\"))
				{
					m_strImportProject_Path = @"\" + m_strImportProject_Path;
				}
			}
		}

		public string ImportProject_FileExtension
		{
			get { return m_strImportProject_FileExtension; }
			// Stored as given; no leading dot is added or checked.
			set { m_strImportProject_FileExtension = value; }
		}

		#endregion
		#region Data Members

		/// <summary>
		/// Starts false under both constructors, because Deserialize never sets it.
		/// </summary>
		private Boolean m_bModifiedFlag = false;

		private Device_NetworkPropertyList m_oaKnownDeviceList;
		/// <summary>
		/// New instances start with "C:\", but a stream missing this key gives "" instead.
		/// </summary>
		private String m_strMostRecentFirmwareFile = @"C:\";
		private String m_strMostRecentAddInFile = @"C:\";
		/// <summary>
		/// These initializers run before either constructor body, which then replaces the
		/// collections.
		/// </summary>
		private StringCollection m_oProtectedFileExtensions = new StringCollection();
        private StringCollection m_oDeleteableFileExtensions = new StringCollection();

		private bool m_bAutoSave = true;
		private bool m_bAutoExport = false;
		private FCI.eUserInformationServiceType m_eUserInformationServiceType = FCI.eUserInformationServiceType.Off;
		private bool m_bUserInformationService_WriteLogFile = false;
		private bool m_bUserInformationService_SendNotificationEMail = false;
		private String m_strUserInformationService_NotificationEMailAddress = "";
		private String m_strUserInformationService_NotificationEMailServer = "";

		/// <summary>
		/// These values match the Deserialize fallbacks where a fallback exists. Where the catch
		/// assigns nothing, they are the only defaults.
		/// </summary>
		private int m_iDevice_NetworkCtrl_ColDeviceName_Width = 200;
		private int m_iDevice_NetworkCtrl_ColIP_Address_Width = 120;
		private int m_iDevice_NetworkCtrl_ColStatus_Width = 50;
		private int m_iDevice_NetworkCtrl_ColApplicationVersion_Width = 100;
		private int m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = 100;

		private int m_iRecord_ManagerCtrl_m_oSplitter_Left = 500;
		private int m_iRecord_ManagerCtrl_PnlStatusList_Width = 510;
		private int m_iRecord_ManagerCtrl_ColDeviceName_Width = 200;
		private int m_iRecord_ManagerCtrl_ColRecMode_Width = 100;
		private int m_iRecord_ManagerCtrl_ColRecStatus_Width = 200;

		private int m_iRecord_ArchiveCtrl_ColRecordName_Width = 160;
		private int m_iRecord_ArchiveCtrl_ColStart_Width = 120;
		private int m_iRecord_ArchiveCtrl_ColStop_Width = 120;
		private int m_iRecord_ArchiveCtrl_ColRemarks_Width = 120;

		/// <summary>
		/// The fields from here on are protected, so a derived class can write them directly and
		/// skip the setters' backslash handling.
		/// </summary>
		protected string m_strExportImagesPath = "";
		protected string m_strExportImagesName = @"%I %N %D %T %C";
		protected bool m_bExportImagesAll = true;
		protected int m_iExportImages_Format = 0;
		protected string m_strExportVideoPath = @"C:\";
		protected string m_strExportVideoName = @"%R";
		protected int m_iExportVideo_Format = 0;
		protected int m_iExportVideo_Quality = 10000;
		protected int m_iExportVideo_ImageSize = 0;
		protected double m_dExportVideo_Speed = 100;
		protected bool m_bUseExportVideo_Speed_FromPlayer = true;
		protected bool m_bExportVideo_Speed_Backwards = true;
		protected int m_iExportVideoTitle_Style = 1;
		protected int m_iExportVideoData_Style = 1;

		protected int m_iRecordArchive_MaxNumArchives = 1000;
		protected int m_iRecordArchive_MaxNumArchives_Action = 0;
		
		/// <summary>
		/// The lowercase default here differs from the uppercase "C:\temp\" that Deserialize uses
		/// for a missing key.
		/// </summary>
		protected String m_strRecordToFile_Path = @"c:\temp\";
		
		protected String m_strImportProject_Path = @"";
		protected String m_strImportProject_FileExtension = ".sbop";
		#endregion
	}
}
