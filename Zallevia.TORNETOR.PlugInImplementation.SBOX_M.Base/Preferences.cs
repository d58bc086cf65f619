/*
 * Holds a set of saved settings (known devices, protected and deletable file extensions,
 * notification options, list column widths, a splitter position, and export, archive and import
 * options) and stores them through ISerializable as named entries. Saving runs GetObjectData into
 * Serialize, which writes every stored field under a fixed string key. Loading runs the
 * deserialization constructor into Deserialize, which reads each key in its own try block, so a
 * stream that lacks some keys still loads and falls back to defaults for those keys. Most setters
 * change a value only when it differs, then set the shared modified flag and raise DataChanged.
 * The export, archive, record-path and import setters and one panel-width setter assign without
 * doing either. Nothing in the class clears the flag; callers do that through ModifiedFlag.
 */
using System;
using System.Diagnostics;
using System.Text;

using System.Runtime.Serialization;
using System.Collections.Specialized;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Both halves of custom serialization are present. The formatter calls GetObjectData when
    /// saving and the (SerializationInfo, StreamingContext) constructor when loading, so neither
    /// may be removed or have its signature changed.
    /// </summary>
    [Serializable]
    public class Preferences : ISerializable
    {
        /// <summary>
        /// Set to true by each change-detecting setter and by ResetKnownDeviceList, and cleared
        /// only through the ModifiedFlag setter. It is not written by Serialize, so an object built
        /// from a stream starts with false.
        /// </summary>
        private bool m_bModifiedFlag;

        /// <summary>
        /// Builds the two extension collections and the device list. Every scalar default comes
        /// from the field initializers further down, which run before this body.
        /// </summary>
        public Preferences()
        {
            // Creates an empty device list here, so KnownDeviceList never returns null on a new
            // instance.
            m_oaKnownDeviceList = new Device_NetworkPropertyList();

            // These ten entries are repeated as the fallback in Deserialize. A change to one list
            // has to be copied to the other, or a new instance and a stream missing this key will
            // disagree.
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

            // The single entry here is repeated as the Deserialize fallback for a missing
            // DeleteableFileExtensions key.
            m_oDeleteableFileExtensions = new StringCollection();
            m_oDeleteableFileExtensions.Add(".sbov");
        }

        /// <summary>
        /// Field initializers run before this body, just as they do for the default constructor.
        /// Any key that Deserialize cannot find, and whose catch block assigns nothing, therefore
        /// keeps its initializer value.
        /// </summary>
        public Preferences(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Gives both references a non-null object before Deserialize runs. On every path where
            // Deserialize returns, it replaces both, either with the stored value or with the
            // default list it builds.
            m_oaKnownDeviceList = new Device_NetworkPropertyList();
            m_oProtectedFileExtensions = new StringCollection();


            // The boolean from Deserialize is discarded, so a stream with missing keys still
            // produces a usable object and the caller gets no signal of it. The modified flag
            // stays false because Deserialize writes fields directly instead of going through the
            // setters.
            Deserialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Virtual so that a derived class can add its own entries. An override that calls this or
        /// Serialize must not reuse any key written there, because SerializationInfo.AddValue
        /// throws SerializationException on a duplicate name.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Delegates all writing to Serialize, so the key list exists in exactly one place on
            // the save side.
            Serialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Each key string here must match the one read in Deserialize character for character.
        /// Renaming a key on one side only makes every existing stream fall back to that key's
        /// default on load. The order of the AddValue calls does not matter, since entries are
        /// looked up by name.
        /// </summary>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Stored as an object graph, so the formatter must be able to serialize the list type
            // and everything it holds.
            oSerInfo.AddValue("KnownDeviceList", m_oaKnownDeviceList);
            // Written even when it still holds its initializer value, so every saved stream
            // carries this key.
            oSerInfo.AddValue("MostRecentFirmwareFile", m_strMostRecentFirmwareFile);

            // The whole collection is stored, including any entries callers added through the
            // ProtectedFileExtensions getter, which never sets the modified flag.
            oSerInfo.AddValue("ProtectedFileExtensions", m_oProtectedFileExtensions);
            oSerInfo.AddValue("DeleteableFileExtensions", m_oDeleteableFileExtensions);


            // "PlugInOptions." is only part of a flat key string, with no nesting. Deserialize
            // must use the same prefix.
            oSerInfo.AddValue("PlugInOptions.AutoSave", m_bAutoSave);

            oSerInfo.AddValue("PlugInOptions.AutoExport", m_bAutoExport);

            // Stored as its enum type and read back with GetValue plus a cast, not with GetInt32.
            oSerInfo.AddValue("PlugInOptions.UserInformationServiceType", m_eUserInformationServiceType);
            oSerInfo.AddValue("PlugInOptions.UserInformationService_WriteLogFile", m_bUserInformationService_WriteLogFile);
            oSerInfo.AddValue("PlugInOptions.UserInformationService_SendNotificationEMail", m_bUserInformationService_SendNotificationEMail);
            oSerInfo.AddValue("PlugInOptions.UserInformationService_NotificationEMailAddress", m_strUserInformationService_NotificationEMailAddress);
            oSerInfo.AddValue("PlugInOptions.UserInformationService_NotificationEMailServer", m_strUserInformationService_NotificationEMailServer);


            // The column-width keys are plain Int32 entries. Deserialize reads each with GetInt32,
            // so changing one of these fields to another type breaks loading for that key.
            oSerInfo.AddValue("Device_NetworkCtrl_ColDeviceName_Width", m_iDevice_NetworkCtrl_ColDeviceName_Width);
            oSerInfo.AddValue("Device_NetworkCtrl_ColIP_Address_Width", m_iDevice_NetworkCtrl_ColIP_Address_Width);
            oSerInfo.AddValue("Device_NetworkCtrl_ColStatus_Width", m_iDevice_NetworkCtrl_ColStatus_Width);
            oSerInfo.AddValue("Device_NetworkCtrl_ColApplicationVersion_Width", m_iDevice_NetworkCtrl_ColApplicationVersion_Width);
            oSerInfo.AddValue("Device_NetworkCtrl_ColApplicationTypeName_Width", m_iDevice_NetworkCtrl_ColApplicationTypeName_Width);

            // The key keeps the literal "m_o" fragment from the field name. It must stay exactly
            // as it is, because Deserialize looks up this same string.
            oSerInfo.AddValue("Record_ManagerCtrl_m_oSplitter_Left", m_iRecord_ManagerCtrl_m_oSplitter_Left);
            oSerInfo.AddValue("Record_ManagerCtrl_PnlStatusList_Width", m_iRecord_ManagerCtrl_PnlStatusList_Width);

            oSerInfo.AddValue("Record_ManagerCtrl_ColDeviceName_Width", m_iRecord_ManagerCtrl_ColDeviceName_Width);
            oSerInfo.AddValue("Record_ManagerCtrl_ColRecMode_Width", m_iRecord_ManagerCtrl_ColRecMode_Width);
            oSerInfo.AddValue("Record_ManagerCtrl_ColRecStatus_Width", m_iRecord_ManagerCtrl_ColRecStatus_Width);

            oSerInfo.AddValue("Record_ArchiveCtrl_ColRecordName_Width", m_iRecord_ArchiveCtrl_ColRecordName_Width);
            oSerInfo.AddValue("Record_ArchiveCtrl_ColStart_Width", m_iRecord_ArchiveCtrl_ColStart_Width);
            oSerInfo.AddValue("Record_ArchiveCtrl_ColStop_Width", m_iRecord_ArchiveCtrl_ColStop_Width);
            oSerInfo.AddValue("Record_ArchiveCtrl_ColRemarks_Width", m_iRecord_ArchiveCtrl_ColRemarks_Width);

            // ExportImages
            oSerInfo.AddValue("ExportImagesPath", m_strExportImagesPath);
            // The name pattern is stored as it is, without interpretation.
            oSerInfo.AddValue("ExportImagesName", m_strExportImagesName);
            oSerInfo.AddValue("ExportImagesAll", m_bExportImagesAll);
            // An unexplained integer code, saved and restored unchanged.
            oSerInfo.AddValue("ExportImages_Format", m_iExportImages_Format);

            // ExportVideo
            oSerInfo.AddValue("ExportVideoPath", m_strExportVideoPath);
            oSerInfo.AddValue("ExportVideoName", m_strExportVideoName);
            oSerInfo.AddValue("ExportVideo_Format", m_iExportVideo_Format);
            oSerInfo.AddValue("ExportVideo_Quality", m_iExportVideo_Quality);
            oSerInfo.AddValue("ExportVideo_ImageSize", m_iExportVideo_ImageSize);
            oSerInfo.AddValue("UseExportVideo_Speed_FromPlayer", m_bUseExportVideo_Speed_FromPlayer);
            // The only double in the set. It is read back with GetDouble, so writing it as another
            // numeric type would change how the read behaves.
            oSerInfo.AddValue("ExportVideo_Speed", m_dExportVideo_Speed);
            oSerInfo.AddValue("ExportVideo_Speed_Backwards", m_bExportVideo_Speed_Backwards);
            oSerInfo.AddValue("ExportVideoTitle_Style", m_iExportVideoTitle_Style);
            oSerInfo.AddValue("ExportVideoData_Style", m_iExportVideoData_Style);

            oSerInfo.AddValue("MostRecentAddInFile", m_strMostRecentAddInFile);

            // General
            oSerInfo.AddValue("RecordArchive_MaxNumArchives", m_iRecordArchive_MaxNumArchives);
            // An integer code with no meaning assigned here; the class only carries it.
            oSerInfo.AddValue("RecordArchive_MaxNumArchives_Action", m_iRecordArchive_MaxNumArchives_Action);
            // Values set through RecordToFile_Path have already had their backslashes collapsed,
            // so what is stored here is the normalized form.
            oSerInfo.AddValue("RecordToFile_Path", m_strRecordToFile_Path);

            // Also normalized by its setter before being stored.
            oSerInfo.AddValue("ImportProject_Path", m_strImportProject_Path);
            oSerInfo.AddValue("ImportProject_FileExtension", m_strImportProject_FileExtension);

        }

        /// <summary>
        /// Reads each key in a separate try block, so one missing key cannot stop the rest from
        /// loading. Only SerializationException, the exception SerializationInfo throws for an
        /// absent name, is caught. Any other failure, such as a stored value that cannot be
        /// converted to the requested type, escapes and aborts construction. Fields are assigned
        /// directly, bypassing setters, so no DataChanged is raised and no path normalization runs.
        /// </summary>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Starts true, and any catch block below sets it to false. The result is therefore
            // true only when every key was found.
            bool bResult = true;

            try
            {
                // When this key is missing, the field becomes the empty string instead of keeping
                // its initializer value.
                m_strMostRecentFirmwareFile = oSerInfo.GetString("MostRecentFirmwareFile");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_strMostRecentFirmwareFile = "";
                bResult = false;
            }


            try
            {
                // When the key is found, the stored collection replaces the empty one created by
                // the constructor, so any entries added at run time and saved come back.
                m_oProtectedFileExtensions = (StringCollection)oSerInfo.GetValue("ProtectedFileExtensions", typeof(StringCollection));
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());

                // Rebuilds the same ten defaults as the default constructor, so an old stream
                // without this key still protects the usual extensions.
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

                bResult = false;
            }

            try
            {
                // A stream without this key gets the one-entry default list, matching a new
                // instance.
                m_oDeleteableFileExtensions = (StringCollection)oSerInfo.GetValue("DeleteableFileExtensions", typeof(StringCollection));
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());

                m_oDeleteableFileExtensions = new StringCollection();
                m_oDeleteableFileExtensions.Add(".sbov");

                bResult = false;
            }


            try
            {
                // When the key is missing, the list is left empty instead of null, so
                // KnownDeviceList and ResetKnownDeviceList still work.
                m_oaKnownDeviceList = (Device_NetworkPropertyList)oSerInfo.GetValue("KnownDeviceList", typeof(Device_NetworkPropertyList));
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_oaKnownDeviceList = new Device_NetworkPropertyList();
                bResult = false;
            }


            try
            {
                // The fallback of true matches the initializer, so a missing key and a new
                // instance agree.
                m_bAutoSave = oSerInfo.GetBoolean("PlugInOptions.AutoSave");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_bAutoSave = true;
                bResult = false;
            }

            try
            {
                // The fallback of false matches the initializer.
                m_bAutoExport = oSerInfo.GetBoolean("PlugInOptions.AutoExport");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_bAutoExport = false;
                bResult = false;
            }

            try
            {
                // The field has no initializer, so a new instance starts with the enum's zero
                // value. A missing key instead assigns Off explicitly.
                m_eUserInformationServiceType = (eUserInformationServiceType)oSerInfo.GetValue("PlugInOptions.UserInformationServiceType", typeof(eUserInformationServiceType));
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_eUserInformationServiceType = eUserInformationServiceType.Off;

                bResult = false;
            }


            try
            {
                // Falls back to false, which is also a new bool field's default.
                m_bUserInformationService_WriteLogFile = oSerInfo.GetBoolean("PlugInOptions.UserInformationService_WriteLogFile");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_bUserInformationService_WriteLogFile = false;
                bResult = false;
            }

            try
            {
                // Falls back to false, like WriteLogFile.
                m_bUserInformationService_SendNotificationEMail = oSerInfo.GetBoolean("PlugInOptions.UserInformationService_SendNotificationEMail");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_bUserInformationService_SendNotificationEMail = false;
                bResult = false;
            }

            try
            {
                // The fallback matches the empty-string initializer.
                m_strUserInformationService_NotificationEMailAddress = oSerInfo.GetString("PlugInOptions.UserInformationService_NotificationEMailAddress");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_strUserInformationService_NotificationEMailAddress = "";
                bResult = false;
            }

            try
            {
                // A missing key assigns a fixed server value here. A new instance instead starts
                // with the empty string from the initializer, so the two starting points differ.
                m_strUserInformationService_NotificationEMailServer = oSerInfo.GetString("PlugInOptions.UserInformationService_NotificationEMailServer");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_strUserInformationService_NotificationEMailServer = "127.0.0.1";
                bResult = false;
            }

            try
            {
                // The catch assigns nothing, so the initializer value survives. For example, a
                // stream without this key leaves the width at 200.
                m_iDevice_NetworkCtrl_ColDeviceName_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColDeviceName_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // The explicit 120 in the catch equals the initializer, so a missing key and a new
                // instance agree.
                m_iDevice_NetworkCtrl_ColIP_Address_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColIP_Address_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_iDevice_NetworkCtrl_ColIP_Address_Width = 120;
                bResult = false;
            }

            try
            {
                // The fallback of 50 matches the initializer.
                m_iDevice_NetworkCtrl_ColStatus_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColStatus_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_iDevice_NetworkCtrl_ColStatus_Width = 50;
                bResult = false;
            }

            try
            {
                // The fallback of 100 matches the initializer.
                m_iDevice_NetworkCtrl_ColApplicationVersion_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColApplicationVersion_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_iDevice_NetworkCtrl_ColApplicationVersion_Width = 100;
                bResult = false;
            }

            try
            {
                // The fallback of 100 matches the initializer.
                m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = oSerInfo.GetInt32("Device_NetworkCtrl_ColApplicationTypeName_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = 100;
                bResult = false;
            }

            try
            {
                // The fallback of 500 matches the initializer.
                m_iRecord_ManagerCtrl_m_oSplitter_Left = oSerInfo.GetInt32("Record_ManagerCtrl_m_oSplitter_Left");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_iRecord_ManagerCtrl_m_oSplitter_Left = 500;
                bResult = false;
            }

            try
            {
                // The fallback of 510 matches the initializer. The setter for this value never
                // marks the object modified.
                m_iRecord_ManagerCtrl_PnlStatusList_Width = oSerInfo.GetInt32("Record_ManagerCtrl_PnlStatusList_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_iRecord_ManagerCtrl_PnlStatusList_Width = 510;
                bResult = false;
            }

            try
            {
                // No assignment in the catch, so the initializer value of 200 stays.
                m_iRecord_ManagerCtrl_ColDeviceName_Width = oSerInfo.GetInt32("Record_ManagerCtrl_ColDeviceName_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // No assignment in the catch, so the initializer value of 100 stays.
                m_iRecord_ManagerCtrl_ColRecMode_Width = oSerInfo.GetInt32("Record_ManagerCtrl_ColRecMode_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // No assignment in the catch, so the initializer value of 200 stays.
                m_iRecord_ManagerCtrl_ColRecStatus_Width = oSerInfo.GetInt32("Record_ManagerCtrl_ColRecStatus_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }


            try
            {
                // No assignment in the catch, so the initializer value of 160 stays.
                m_iRecord_ArchiveCtrl_ColRecordName_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColRecordName_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // No assignment in the catch, so the initializer value of 120 stays. The same
                // holds for the Stop and Remarks widths below.
                m_iRecord_ArchiveCtrl_ColStart_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColStart_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_iRecord_ArchiveCtrl_ColStop_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColStop_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_iRecord_ArchiveCtrl_ColRemarks_Width = oSerInfo.GetInt32("Record_ArchiveCtrl_ColRemarks_Width");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }


            try
            {
                // The export and archive reads from here on mostly leave their initializer values
                // when a key is missing. For example, ExportVideo_Quality stays at 10000.
                m_strExportImagesPath = oSerInfo.GetString("ExportImagesPath");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_strExportImagesName = oSerInfo.GetString("ExportImagesName");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_bExportImagesAll = oSerInfo.GetBoolean("ExportImagesAll");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // An unexplained integer code that keeps its initializer value of 0 when the key
                // is missing.
                m_iExportImages_Format = oSerInfo.GetInt32("ExportImages_Format");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }


            try
            {
                m_strExportVideoPath = oSerInfo.GetString("ExportVideoPath");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_strExportVideoName = oSerInfo.GetString("ExportVideoName");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_iExportVideo_Format = oSerInfo.GetInt32("ExportVideo_Format");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // No assignment in the catch, so the initializer value of 10000 stays.
                m_iExportVideo_Quality = oSerInfo.GetInt32("ExportVideo_Quality");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_iExportVideo_ImageSize = oSerInfo.GetInt32("ExportVideo_ImageSize");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_bUseExportVideo_Speed_FromPlayer = oSerInfo.GetBoolean("UseExportVideo_Speed_FromPlayer");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // No assignment in the catch, so the initializer value of 100 stays.
                m_dExportVideo_Speed = oSerInfo.GetDouble("ExportVideo_Speed");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // No assignment in the catch, so the initializer value of true stays.
                m_bExportVideo_Speed_Backwards = oSerInfo.GetBoolean("ExportVideo_Speed_Backwards");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_iExportVideoTitle_Style = oSerInfo.GetInt32("ExportVideoTitle_Style");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                m_iExportVideoData_Style = oSerInfo.GetInt32("ExportVideoData_Style");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // When this key is missing, the field becomes the empty string instead of keeping
                // its initializer value.
                m_strMostRecentAddInFile = oSerInfo.GetString("MostRecentAddInFile");
            }
            catch (SerializationException oEx)
            {
                Trace.WriteLine(oEx.ToString());
                m_strMostRecentAddInFile = "";
                bResult = false;
            }



            try
            {
                // The fallback of 1000 equals the initializer.
                m_iRecordArchive_MaxNumArchives = oSerInfo.GetInt32("RecordArchive_MaxNumArchives");
            }
            catch (SerializationException oEx)
            {
                m_iRecordArchive_MaxNumArchives = 1000;

                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // The fallback of 0 equals the initializer.
                m_iRecordArchive_MaxNumArchives_Action = oSerInfo.GetInt32("RecordArchive_MaxNumArchives_Action");
            }
            catch (SerializationException oEx)
            {
                m_iRecordArchive_MaxNumArchives_Action = 0;

                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // Written straight to the field, so the backslash collapsing in the
                // RecordToFile_Path setter does not run on loaded values. A value saved from the
                // setter is already normalized. The fallback differs from the initializer only in
                // the case of the drive letter.
                m_strRecordToFile_Path = oSerInfo.GetString("RecordToFile_Path");
            }
            catch (SerializationException oEx)
            {
                m_strRecordToFile_Path = @"C:\temp\";
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // Also bypasses the ImportProject_Path setter's normalization. The fallback is the
                // empty string, matching the initializer.
                m_strImportProject_Path = oSerInfo.GetString("ImportProject_Path");
            }
            catch (SerializationException oEx)
            {
                m_strImportProject_Path = "";
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }

            try
            {
                // The fallback matches the initializer.
                m_strImportProject_FileExtension = oSerInfo.GetString("ImportProject_FileExtension");
            }
            catch (SerializationException oEx)
            {
                m_strImportProject_FileExtension = ".sbop";
                Trace.WriteLine(oEx.ToString());
                bResult = false;
            }


            // False means at least one key fell back to a default. For example, a stream that
            // lacks both ImportProject keys loads everything else, takes the two defaults, and
            // returns false.
            return bResult;
        }

        /// <summary>
        /// The setter accepts any value without raising DataChanged. It is the only way the flag
        /// returns to false, for example after the caller has stored the object.
        /// </summary>
        public bool ModifiedFlag
        {
            set
            {
                m_bModifiedFlag = value;
            }
            get
            {
                return m_bModifiedFlag;
            }
        }

        /// <summary>
        /// Raised with a null EventArgs, so handlers must not dereference their second argument.
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// The null check covers the case of no subscribers. Handlers run synchronously, before the
        /// calling setter returns.
        /// </summary>
        protected void DataChanged_Raise()
        {
            if (DataChanged != null)
                DataChanged(this, null);

        }

        /// <summary>
        /// Sets the flag and raises DataChanged every time, even when the list was already empty,
        /// unlike the value setters, which act only on a change.
        /// </summary>
        public void ResetKnownDeviceList()
        {
            m_oaKnownDeviceList.Clear();

            m_bModifiedFlag = true;

            DataChanged_Raise();
        }


        /// <summary>
        /// Assigned in both constructors and in Deserialize. The getter hands out this reference,
        /// so changes made through it do not set the modified flag or raise DataChanged.
        /// </summary>
        private Device_NetworkPropertyList m_oaKnownDeviceList;
        public Device_NetworkPropertyList KnownDeviceList
        {
            get
            {
                return m_oaKnownDeviceList;
            }
        }

        /// <summary>
        /// Deserialize does not keep this initializer when the key is missing; it assigns the empty
        /// string instead.
        /// </summary>
        private string m_strMostRecentFirmwareFile = "C:\\";
        public string MostRecentFirmwareFile
        {
            get
            {
                return m_strMostRecentFirmwareFile;
            }
            set
            {
                // String inequality compares values, not references, so assigning an equal string
                // raises nothing. A null value is compared without error.
                if (m_strMostRecentFirmwareFile != value)
                {
                    m_bModifiedFlag = true;

                    m_strMostRecentFirmwareFile = value;

                    DataChanged_Raise();
                }
            }
        }

        /// <summary>
        /// Behaves like MostRecentFirmwareFile, including the empty-string fallback when loading.
        /// </summary>
        private string m_strMostRecentAddInFile = "C:\\";
        public string MostRecentAddInFile
        {
            get
            {
                return m_strMostRecentAddInFile;
            }
            set
            {
                if (m_strMostRecentAddInFile != value)
                {
                    m_bModifiedFlag = true;

                    m_strMostRecentAddInFile = value;

                    DataChanged_Raise();
                }
            }
        }

        /// <summary>
        /// Both constructors replace this initializer object, so it is never the one a caller
        /// actually sees.
        /// </summary>
        private StringCollection m_oProtectedFileExtensions = new StringCollection();
        /// <summary>
        /// The getter exposes the live collection. Adding or removing extensions through it is
        /// saved by Serialize but sets no flag and raises no event.
        /// </summary>
        public StringCollection ProtectedFileExtensions
        {
            get
            {
                return m_oProtectedFileExtensions;
            }
        }

        private StringCollection m_oDeleteableFileExtensions = new StringCollection();
        /// <summary>
        /// Exposed the same way as ProtectedFileExtensions, with the same lack of change tracking.
        /// </summary>
        public StringCollection DeleteableFileExtensions
        {
            get
            {
                return m_oDeleteableFileExtensions;
            }
        }


        private bool m_bAutoSave = true;
        public bool AutoSave
        {
            get
            {
                return m_bAutoSave;
            }
            set
            {
                // An equal value is ignored, so toggling back and forth still flags each real
                // change, while a repeated value flags nothing.
                if (m_bAutoSave != value)
                {
                    m_bModifiedFlag = true;

                    m_bAutoSave = value;

                    DataChanged_Raise();
                }
            }
        }

        private bool m_bAutoExport = false;
        public bool AutoExport
        {
            get
            {
                return m_bAutoExport;
            }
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

        /// <summary>
        /// No initializer, so a new instance starts with the enum's zero value.
        /// </summary>
        private eUserInformationServiceType m_eUserInformationServiceType;
        public eUserInformationServiceType UserInformationServiceType
        {
            get
            {
                return m_eUserInformationServiceType;
            }
            set
            {
                // Enum values are compared by their underlying number.
                if (m_eUserInformationServiceType != value)
                {
                    m_bModifiedFlag = true;

                    m_eUserInformationServiceType = value;

                    DataChanged_Raise();
                }
            }
        }
        /// <summary>
        /// Starts false through the bool default; Deserialize also falls back to false.
        /// </summary>
        private bool m_bUserInformationService_WriteLogFile;
        public bool UserInformationService_WriteLogFile
        {
            get
            {
                return m_bUserInformationService_WriteLogFile;
            }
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

        private bool m_bUserInformationService_SendNotificationEMail;
        public bool UserInformationService_SendNotificationEMail
        {
            get
            {
                return m_bUserInformationService_SendNotificationEMail;
            }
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


        /// <summary>
        /// Only stored and change-tracked here. No format check is applied to the value.
        /// </summary>
        private string m_strUserInformationService_NotificationEMailAddress = "";
        public string UserInformationService_NotificationEMailAddress
        {
            get
            {
                return m_strUserInformationService_NotificationEMailAddress;
            }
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

        /// <summary>
        /// The server value is stored as given, without validation.
        /// </summary>
        private string m_strUserInformationService_NotificationEMailServer = "";
        public string UserInformationService_NotificationEMailServer
        {
            get
            {
                return m_strUserInformationService_NotificationEMailServer;
            }
            set
            {
                if (m_strUserInformationService_NotificationEMailServer != value)
                {
                    m_bModifiedFlag = true;

                    m_strUserInformationService_NotificationEMailServer = value;

                    DataChanged_Raise();
                }
            }
        }


        /// <summary>
        /// Each column width below has the same pattern: an initializer default, a change check,
        /// then the flag and DataChanged. No range check is applied, so zero or negative widths are
        /// accepted.
        /// </summary>
        private int m_iDevice_NetworkCtrl_ColDeviceName_Width = 200;
        public int Device_NetworkCtrl_ColDeviceName_Width
        {
            get
            {
                return m_iDevice_NetworkCtrl_ColDeviceName_Width;
            }
            set
            {
                if (m_iDevice_NetworkCtrl_ColDeviceName_Width != value)
                {
                    m_bModifiedFlag = true;

                    m_iDevice_NetworkCtrl_ColDeviceName_Width = value;

                    DataChanged_Raise();
                }
            }
        }

        private int m_iDevice_NetworkCtrl_ColIP_Address_Width = 120;
        public int Device_NetworkCtrl_ColIP_Address_Width
        {
            get
            {
                return m_iDevice_NetworkCtrl_ColIP_Address_Width;
            }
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

        private int m_iDevice_NetworkCtrl_ColStatus_Width = 50;
        public int Device_NetworkCtrl_ColStatus_Width
        {
            get
            {
                return m_iDevice_NetworkCtrl_ColStatus_Width;
            }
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

        private int m_iDevice_NetworkCtrl_ColApplicationVersion_Width = 100;
        public int Device_NetworkCtrl_ColApplicationVersion_Width
        {
            get
            {
                return m_iDevice_NetworkCtrl_ColApplicationVersion_Width;
            }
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

        private int m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = 100;
        public int Device_NetworkCtrl_ColApplicationTypeName_Width
        {
            get
            {
                return m_iDevice_NetworkCtrl_ColApplicationTypeName_Width;
            }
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


        /// <summary>
        /// Stored as given, with no relation enforced to the panel width below.
        /// </summary>
        private int m_iRecord_ManagerCtrl_m_oSplitter_Left = 500;
        public int Record_ManagerCtrl_m_oSplitter_Left
        {
            get
            {
                return m_iRecord_ManagerCtrl_m_oSplitter_Left;
            }
            set
            {
                if (m_iRecord_ManagerCtrl_m_oSplitter_Left != value)
                {
                    m_bModifiedFlag = true;

                    m_iRecord_ManagerCtrl_m_oSplitter_Left = value;

                    DataChanged_Raise();
                }
            }
        }

        /// <summary>
        /// Same initializer default as the Deserialize fallback.
        /// </summary>
        private int m_iRecord_ManagerCtrl_PnlStatusList_Width = 510;
        public int Record_ManagerCtrl_PnlStatusList_Width
        {
            get
            {
                return m_iRecord_ManagerCtrl_PnlStatusList_Width;
            }
            set
            {
                // Unlike the neighbouring widths, this setter assigns without comparing, never
                // sets the modified flag and never raises DataChanged.
                m_iRecord_ManagerCtrl_PnlStatusList_Width = value;
            }
        }

        /// <summary>
        /// Falls back to its initializer of 200 when its key is missing on load.
        /// </summary>
        private int m_iRecord_ManagerCtrl_ColDeviceName_Width = 200;
        public int Record_ManagerCtrl_ColDeviceName_Width
        {
            get
            {
                return m_iRecord_ManagerCtrl_ColDeviceName_Width;
            }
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

        private int m_iRecord_ManagerCtrl_ColRecMode_Width = 100;
        public int Record_ManagerCtrl_ColRecMode_Width
        {
            get
            {
                return m_iRecord_ManagerCtrl_ColRecMode_Width;
            }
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

        private int m_iRecord_ManagerCtrl_ColRecStatus_Width = 200;
        public int Record_ManagerCtrl_ColRecStatus_Width
        {
            get
            {
                return m_iRecord_ManagerCtrl_ColRecStatus_Width;
            }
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

        /// <summary>
        /// Falls back to its initializer of 160 when its key is missing on load.
        /// </summary>
        private int m_iRecord_ArchiveCtrl_ColRecordName_Width = 160;
        public int Record_ArchiveCtrl_ColRecordName_Width
        {
            get
            {
                return m_iRecord_ArchiveCtrl_ColRecordName_Width;
            }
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

        private int m_iRecord_ArchiveCtrl_ColStart_Width = 120;
        public int Record_ArchiveCtrl_ColStart_Width
        {
            get
            {
                return m_iRecord_ArchiveCtrl_ColStart_Width;
            }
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

        private int m_iRecord_ArchiveCtrl_ColStop_Width = 120;
        public int Record_ArchiveCtrl_ColStop_Width
        {
            get
            {
                return m_iRecord_ArchiveCtrl_ColStop_Width;
            }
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

        private int m_iRecord_ArchiveCtrl_ColRemarks_Width = 120;
        public int Record_ArchiveCtrl_ColRemarks_Width
        {
            get
            {
                return m_iRecord_ArchiveCtrl_ColRemarks_Width;
            }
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
        /// From here on, the export, archive and import setters assign directly. They never set the
        /// modified flag or raise DataChanged, so DataChanged listeners see none of these changes,
        /// though Serialize still writes them.
        /// </summary>
        protected string m_strExportImagesPath = "";
        public string ExportImagesPath
        {
            get
            {
                return m_strExportImagesPath;
            }
            set
            {
                m_strExportImagesPath = value;
            }
        }

        /// <summary>
        /// The pattern string is stored and returned unchanged; nothing in this class expands it.
        /// </summary>
        protected string m_strExportImagesName = "%I %N %D %T %C";
        public string ExportImagesName
        {
            get
            {
                return m_strExportImagesName;
            }
            set
            {
                m_strExportImagesName = value;
            }
        }

        protected bool m_bExportImagesAll = true;
        public bool ExportImagesAll
        {
            get
            {
                return m_bExportImagesAll;
            }
            set
            {
                m_bExportImagesAll = value;
            }
        }

        /// <summary>
        /// An integer selector with no meaning assigned in this class.
        /// </summary>
        protected int m_iExportImages_Format = 0;
        public int ExportImages_Format
        {
            get
            {
                return m_iExportImages_Format;
            }
            set
            {
                m_iExportImages_Format = value;
            }
        }

        protected string m_strExportVideoPath = @"C:\";
        public string ExportVideoPath
        {
            get
            {
                return m_strExportVideoPath;
            }
            set
            {
                m_strExportVideoPath = value;
            }
        }

        protected string m_strExportVideoName = "%R";
        public string ExportVideoName
        {
            get
            {
                return m_strExportVideoName;
            }
            set
            {
                m_strExportVideoName = value;
            }
        }

        protected int m_iExportVideo_Format = 0;
        public int ExportVideo_Format
        {
            get
            {
                return m_iExportVideo_Format;
            }
            set
            {
                m_iExportVideo_Format = value;
            }
        }

        /// <summary>
        /// Carried as an integer with no range check.
        /// </summary>
        protected int m_iExportVideo_Quality = 10000;
        public int ExportVideo_Quality
        {
            get
            {
                return m_iExportVideo_Quality;
            }
            set
            {
                m_iExportVideo_Quality = value;
            }
        }

        protected int m_iExportVideo_ImageSize = 0;
        public int ExportVideo_ImageSize
        {
            get
            {
                return m_iExportVideo_ImageSize;
            }
            set
            {
                m_iExportVideo_ImageSize = value;
            }
        }

        /// <summary>
        /// Accepts any double, including zero or negative values, without checks.
        /// </summary>
        protected double m_dExportVideo_Speed = 100;
        public double ExportVideo_Speed
        {
            get
            {
                return m_dExportVideo_Speed;
            }
            set
            {
                m_dExportVideo_Speed = value;
            }
        }

        protected bool m_bUseExportVideo_Speed_FromPlayer = true;
        public bool UseExportVideo_Speed_FromPlayer
        {
            get
            {
                return m_bUseExportVideo_Speed_FromPlayer;
            }
            set
            {
                m_bUseExportVideo_Speed_FromPlayer = value;
            }
        }

        protected bool m_bExportVideo_Speed_Backwards = true;
        public bool ExportVideo_Speed_Backwards
        {
            get
            {
                return m_bExportVideo_Speed_Backwards;
            }
            set
            {
                m_bExportVideo_Speed_Backwards = value;
            }
        }

        protected int m_iExportVideoTitle_Style = 1;
        public int ExportVideoTitle_Style
        {
            get
            {
                return m_iExportVideoTitle_Style;
            }
            set
            {
                m_iExportVideoTitle_Style = value;
            }
        }

        protected int m_iExportVideoData_Style = 1;
        public int ExportVideoData_Style
        {
            get
            {
                return m_iExportVideoData_Style;
            }
            set
            {
                m_iExportVideoData_Style = value;
            }
        }

        /// <summary>
        /// Only stored here; no limit is enforced by this class.
        /// </summary>
        protected int m_iRecordArchive_MaxNumArchives = 1000;
        public int RecordArchive_MaxNumArchives
        {
            get
            {
                return m_iRecordArchive_MaxNumArchives;
            }
            set
            {
                m_iRecordArchive_MaxNumArchives = value;
            }
        }


        protected int m_iRecordArchive_MaxNumArchives_Action = 0;
        public int RecordArchive_MaxNumArchives_Action
        {
            get
            {
                return m_iRecordArchive_MaxNumArchives_Action;
            }
            set
            {
                m_iRecordArchive_MaxNumArchives_Action = value;
            }
        }

        /// <summary>
        /// The initializer bypasses the setter, so this default is never collapsed. Deserialize
        /// also assigns the field directly.
        /// </summary>
        protected string m_strRecordToFile_Path = @"c:\temp\";
        public string RecordToFile_Path
        {
            get
            {
                return m_strRecordToFile_Path;
            }
            set
            {
                m_strRecordToFile_Path = value;
                // Records whether the raw value began with two backslashes, because the Replace
                // below turns that leading pair into one backslash.
                bool bShareRoot = m_strRecordToFile_Path.StartsWith("\\\\", StringComparison.Ordinal);
                // Collapses each pair of backslashes into one in a single left-to-right pass. For
                // example, "C:\temp\\rec" becomes "C:\temp\rec", and a run of four backslashes
                // becomes two. A leading "\\host" keeps both of its backslashes. The value must
                // not be null, because Replace is called on it.
                m_strRecordToFile_Path = m_strRecordToFile_Path.Replace("\\\\", "\\");
                // Puts back one backslash only when the collapsed text lost its double-backslash
                // start. For example, "\\srv\share" collapses to "\srv\share" and then becomes
                // "\\srv\share" again. Three leading backslashes collapse to two, so nothing is
                // added.
                if (bShareRoot && !m_strRecordToFile_Path.StartsWith("\\\\", StringComparison.Ordinal))
                    m_strRecordToFile_Path = "\\" + m_strRecordToFile_Path;
            }
        }

        protected string m_strImportProject_Path = "";
        public string ImportProject_Path
        {
            get
            {
                return m_strImportProject_Path;
            }
            set
            {
                m_strImportProject_Path = value;
                // Same check as in RecordToFile_Path. It must be taken before Replace, or the
                // share prefix cannot be detected.
                bool bShareRoot = m_strImportProject_Path.StartsWith("\\\\", StringComparison.Ordinal);
                // Same collapsing as RecordToFile_Path: each backslash pair becomes one, in one
                // pass, and a leading "\\host" keeps both. The value must not be null.
                m_strImportProject_Path = m_strImportProject_Path.Replace("\\\\", "\\");
                // Restores the lost backslash in the same way, so a share path keeps its
                // two-backslash start.
                if (bShareRoot && !m_strImportProject_Path.StartsWith("\\\\", StringComparison.Ordinal))
                    m_strImportProject_Path = "\\" + m_strImportProject_Path;
            }
        }

        /// <summary>
        /// The initializer matches the Deserialize fallback, so a missing key and a new instance
        /// agree.
        /// </summary>
        protected string m_strImportProject_FileExtension = ".sbop";
        public string ImportProject_FileExtension
        {
            get
            {
                return m_strImportProject_FileExtension;
            }
            set
            {
                m_strImportProject_FileExtension = value;
            }
        }

    } // Preferences


} // Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
