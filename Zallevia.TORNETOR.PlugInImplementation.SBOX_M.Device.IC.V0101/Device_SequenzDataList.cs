/*
 * Holds the entries of one image sequence, builds them by decoding frame records from device data,
 * and manages one image data file (.sbov) in either the sequence's project folder or its temporary
 * folder. Initialize links the list to its sequence and device and re-links the entries. It then
 * opens the file, which can only happen after it because the file path is built from that
 * sequence's folders. DecodeData first collects the data parts of any whole telegrams. It then
 * joins them to bytes left from the previous call, cuts the result into records and lets
 * DecodeFrame build one entry per record. The file can be renamed, and the IO values of all
 * entries can be read by IO index. Every list change and most scans lock the ArrayList's SyncRoot.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Data;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
    /// <summary>
    /// Liste der Sequenzdaten (Bilder) eines Gerätes: dekodiert Live- und Aufnahmedaten und besitzt
    /// die Bilddatei (.sbov, die aneinandergereihten JPEG-Bilder der Sequenz).
    /// Frame layout of -MLIVEDT / AUTODT / -MAUTODT payloads and .sbor files: the same layout as
    /// Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Device_SequenzDataList
    /// (see the table at its top).
    /// </summary>
    [Serializable]
    public class Device_SequenzDataList : ISequenzDataList_V0101, ISequenzDataList, ISerializable, ICloneable, IList, IDisposable
    {
        #region Members
        /// <summary>
        /// Set by the first Dispose call; IsDisposed reports it, and later Dispose calls return at
        /// once.
        /// </summary>
        protected bool m_bIsDisposed = false;
        /// <summary>
        /// The entries; its SyncRoot is the lock taken by list changes and scans in this class and
        /// is exposed through SyncRoot.
        /// </summary>
        protected ArrayList m_oaArrayList = new ArrayList();
        /// <summary>
        /// Null until Initialize; while it is null DataFile_GetPath returns null and no file can be
        /// opened.
        /// </summary>
        private ISingleSequenz m_itfSingleSequenz = null;
        private IDevice m_itfDevice = null;
        private bool m_bModifiedFlag = false;

        // Bilddatei (.sbov)
        private string m_strDataFileName = "";
        /// <summary>
        /// Whether the list has an image data file; it can be true with no open stream (after
        /// loading, or before Initialize), and Initialize then opens the file.
        /// </summary>
        private bool m_bDataFileUsed = false;
        /// <summary>
        /// Selects the folder for the data file: the sequence's temporary folder when true, its
        /// project path when false.
        /// </summary>
        private bool m_bUseTempFileFolder = false;
        /// <summary>
        /// Not serialized; a loaded or cloned list gets its stream back through Initialize.
        /// </summary>
        [NonSerialized] private FileStream m_oDataFileStream = null;
        /// <summary>
        /// Full path of the open file; set only after a successful open and cleared by every close
        /// or failed open, so it is null whenever no stream is open.
        /// </summary>
        [NonSerialized] private string m_strDataFilePath = null;

        // noch nicht vollständige Daten eines Frames (für den nächsten AppendData-Aufruf)
        [NonSerialized] private byte[] m_baPendingData = new byte[0];

        private DateTime m_oSyncronisationTime = new DateTime(0);
        /// <summary>
        /// Rotation or flip applied to displayed images; a change raises DisplayStyleChanged.
        /// </summary>
        private eImageProcess m_eDisplayImage_Process = eImageProcess.RotateNoneFlipNone;
        private Point m_oExportData_Pos = new Point(0, 0);
        private int m_iExportData_Style = 15;
        private Point m_oExportImage_Pos = new Point(0, 0);
        private Size m_oExportImage_Size = new Size(0, 0);
        private int m_iExportImage_Style = 0;

        /// <summary>Länge des Telegramm-Kopfes (Name, Format, Version, Header, Leerfeld, Länge).</summary>
        private const int TELEGRAM_HEADER_LENGTH = 26;
        /// <summary>Frame record without IO entries and image: R, counter, time, duration, time to trigger, type, format, quality, N.</summary>
        private const int FRAME_FIXED_LENGTH = 52;
        #endregion

        #region Ctor / Dtor
        /// <summary>
        /// Empty list with no data file; Clone starts from it and copies fields one by one.
        /// </summary>
        public Device_SequenzDataList()
        {
        }

        /// <summary>
        /// Liste über eine vorhandene Bilddatei im Projektverzeichnis (Import einer .sbov-Datei):
        /// the file is opened once the list is initialized with its single sequence.
        /// </summary>
        public Device_SequenzDataList(string strDataFileName)
        {
            m_strDataFileName = strDataFileName;
            m_bDataFileUsed = true;
            m_bUseTempFileFolder = false;
        }

        /// <summary>
        /// Each key is read in its own try, so data lacking a key keeps that field's default or
        /// catch value and the other keys still load.
        /// </summary>
        protected Device_SequenzDataList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            try { m_oaArrayList = (ArrayList)oSerInfo.GetValue("SequenzDataList", typeof(ArrayList)); }
            catch (SerializationException) { m_oaArrayList = new ArrayList(); }
            try { m_strDataFileName = oSerInfo.GetString("DataFileName"); } catch (SerializationException) { m_strDataFileName = ""; }
            try { m_bDataFileUsed = oSerInfo.GetBoolean("DataFileUsed"); } catch (SerializationException) { m_bDataFileUsed = false; }
            try { m_bUseTempFileFolder = oSerInfo.GetBoolean("UseTempFileFolder"); } catch (SerializationException) { m_bUseTempFileFolder = false; }
            try { m_oSyncronisationTime = oSerInfo.GetDateTime("SyncronisationTime"); } catch (SerializationException) { }
            try { m_eDisplayImage_Process = (eImageProcess)oSerInfo.GetInt32("DisplayImage_Process"); } catch (SerializationException) { }
            try { m_oExportData_Pos = (Point)oSerInfo.GetValue("ExportData_Pos", typeof(Point)); } catch (SerializationException) { }
            try { m_iExportData_Style = oSerInfo.GetInt32("ExportData_Style"); } catch (SerializationException) { }
            try { m_oExportImage_Pos = (Point)oSerInfo.GetValue("ExportImage_Pos", typeof(Point)); } catch (SerializationException) { }
            try { m_oExportImage_Size = (Size)oSerInfo.GetValue("ExportImage_Size", typeof(Size)); } catch (SerializationException) { }
            try { m_iExportImage_Style = oSerInfo.GetInt32("ExportImage_Style"); } catch (SerializationException) { }
            // Partial record bytes are never serialized, so decoding starts fresh after loading.
            m_baPendingData = new byte[0];
        }

        /// <summary>
        /// Runs Dispose so the data file stream is closed even when the owner never disposed the
        /// list.
        /// </summary>
        ~Device_SequenzDataList()
        {
            Dispose();
        }

        /// <summary>
        /// True from the first Dispose call on.
        /// </summary>
        public bool IsDisposed()
        {
            return m_bIsDisposed;
        }

        /// <summary>
        /// Closes the data file, disposes every entry that is IDisposable, empties the list and
        /// drops the sequence and device links; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_bIsDisposed)
                return;
            m_bIsDisposed = true;

            SequenzDataListFile_Close();
            if (m_oaArrayList != null)
            {
                lock (m_oaArrayList.SyncRoot)
                {
                    foreach (object oEntry in m_oaArrayList)
                    {
                        IDisposable itfDisposable = oEntry as IDisposable;
                        if (itfDisposable != null)
                            itfDisposable.Dispose();
                    }
                    m_oaArrayList.Clear();
                }
            }
            m_itfSingleSequenz = null;
            m_itfDevice = null;
        }
        #endregion

        #region ISerializable / ICloneable
        /// <summary>
        /// Uses the same keys that the serialization constructor reads; the entries are written as
        /// the ArrayList itself while its lock is held, and the stream, its path and pending bytes
        /// are left out.
        /// </summary>
        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            lock (m_oaArrayList.SyncRoot)
            {
                oSerInfo.AddValue("SequenzDataList", m_oaArrayList);
            }
            oSerInfo.AddValue("DataFileName", m_strDataFileName);
            oSerInfo.AddValue("DataFileUsed", m_bDataFileUsed);
            oSerInfo.AddValue("UseTempFileFolder", m_bUseTempFileFolder);
            oSerInfo.AddValue("SyncronisationTime", m_oSyncronisationTime);
            oSerInfo.AddValue("DisplayImage_Process", (int)m_eDisplayImage_Process);
            oSerInfo.AddValue("ExportData_Pos", m_oExportData_Pos);
            oSerInfo.AddValue("ExportData_Style", m_iExportData_Style);
            oSerInfo.AddValue("ExportImage_Pos", m_oExportImage_Pos);
            oSerInfo.AddValue("ExportImage_Size", m_oExportImage_Size);
            oSerInfo.AddValue("ExportImage_Style", m_iExportImage_Style);
        }

        /// <summary>
        /// The copy refers to the same data file (not opened until it is initialized) and holds
        /// copies of all entries.
        /// </summary>
        public object Clone()
        {
            Device_SequenzDataList oCopy = new Device_SequenzDataList();
            oCopy.m_strDataFileName = m_strDataFileName;
            oCopy.m_bDataFileUsed = m_bDataFileUsed;
            oCopy.m_bUseTempFileFolder = m_bUseTempFileFolder;
            oCopy.m_oSyncronisationTime = m_oSyncronisationTime;
            oCopy.m_eDisplayImage_Process = m_eDisplayImage_Process;
            oCopy.m_oExportData_Pos = m_oExportData_Pos;
            oCopy.m_iExportData_Style = m_iExportData_Style;
            oCopy.m_oExportImage_Pos = m_oExportImage_Pos;
            oCopy.m_oExportImage_Size = m_oExportImage_Size;
            oCopy.m_iExportImage_Style = m_iExportImage_Style;
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    // Entries that are not ISequenzData are left out of the copy; each clone is
                    // pointed at the copy, not at this list, before it is added.
                    ISequenzData itfSequenzData = oEntry as ISequenzData;
                    if (itfSequenzData == null)
                        continue;
                    ISequenzData itfCopy = (ISequenzData)itfSequenzData.Clone();
                    itfCopy.Initialize(oCopy);
                    oCopy.m_oaArrayList.Add(itfCopy);
                }
            }
            return oCopy;
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Points every entry at this list again, which loaded or cloned entries need, then opens
        /// the data file when it is used but not open. Returns the open result, or true when
        /// nothing had to be opened.
        /// </summary>
        public bool Initialize(ISingleSequenz itfSingleSequenz, IDevice itfDevice)
        {
            m_itfSingleSequenz = itfSingleSequenz;
            m_itfDevice = itfDevice;

            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData itfSequenzData = oEntry as ISequenzData;
                    if (itfSequenzData != null)
                        itfSequenzData.Initialize(this);
                }
            }

            // Opening waits for the sequence, since the path is built from its folders.
            if (m_bDataFileUsed && !SequenzDataListFile_IsOpened && m_itfSingleSequenz != null)
                return SequenzDataListFile_Open(m_bUseTempFileFolder);
            return true;
        }

        public IDevice Device
        {
            get { return m_itfDevice; }
        }

        public ISingleSequenz SingleSequenz
        {
            get { return m_itfSingleSequenz; }
        }
        #endregion

        #region Network name / project path
        public bool BeforeNetworkNameChanged(string strName)
        {
            // The data file name does not depend on the network name.
            return true;
        }

        public bool NetworkNameChanged(string strName)
        {
            return true;
        }

        /// <summary>
        /// Closes a project-folder file so the project can be moved; a temp-folder file stays open.
        /// </summary>
        public bool BeforeProjectPathChanged()
        {
            if (!m_bUseTempFileFolder)
                SequenzDataListFile_Close();
            return true;
        }

        /// <summary>
        /// Reopens the project-folder file under the new project path strName; an unused file, a
        /// temp-folder file or an already open one is left alone and gives true.
        /// </summary>
        public bool ProjectPathChanged(string strName)
        {
            if (!m_bDataFileUsed || m_bUseTempFileFolder || SequenzDataListFile_IsOpened)
                return true;
            return DataFile_Open(Path.Combine(strName, m_strDataFileName));
        }

        /// <summary>
        /// Names the data file only when it is used, lives in the project folder and its path can
        /// be built (sequence set, name not empty).
        /// </summary>
        public StringCollection GetProjectFiles()
        {
            StringCollection oFiles = new StringCollection();
            string strPath = DataFile_GetPath(false);
            if (m_bDataFileUsed && !m_bUseTempFileFolder && strPath != null)
                oFiles.Add(strPath);
            return oFiles;
        }

        public StringCollection GetDeleteableFileExtensions()
        {
            StringCollection oExtensions = new StringCollection();
            oExtensions.Add(".sbov");
            return oExtensions;
        }

        /// <summary>
        /// The same test as GetProjectFiles, for a file kept in the temporary folder.
        /// </summary>
        public StringCollection GetTempFiles()
        {
            StringCollection oFiles = new StringCollection();
            string strPath = DataFile_GetPath(true);
            if (m_bDataFileUsed && m_bUseTempFileFolder && strPath != null)
                oFiles.Add(strPath);
            return oFiles;
        }

        /// <summary>
        /// A fixed pair of file names, returned whatever the list's state.
        /// </summary>
        public StringCollection GetDevicePlugInFiles()
        {
            StringCollection oFiles = new StringCollection();
            oFiles.Add("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.dll");
            oFiles.Add("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.TranslationTable.xml");
            return oFiles;
        }
        #endregion

        #region Data file (.sbov)
        /// <summary>
        /// Null when there is no sequence, no file name or no folder of the requested kind;
        /// otherwise folder plus file name.
        /// </summary>
        private string DataFile_GetPath(bool bUseTempFileFolder)
        {
            if (m_itfSingleSequenz == null || m_strDataFileName == null || m_strDataFileName.Length == 0)
                return null;
            string strFolder = bUseTempFileFolder ? m_itfSingleSequenz.TempFileFolderPath : m_itfSingleSequenz.ProjectPath;
            if (strFolder == null)
                return null;
            return Path.Combine(strFolder, m_strDataFileName);
        }

        /// <summary>
        /// Closes any open stream first, so the list holds at most one. Opens for reading and
        /// writing and creates a missing file. When write access is refused, it opens an existing
        /// file read-only. Any other failure, or a fallback on a missing file, is traced and
        /// returns false with stream and path cleared.
        /// </summary>
        private bool DataFile_Open(string strPath)
        {
            SequenzDataListFile_Close();
            if (strPath == null)
                return false;
            try
            {
                try
                {
                    m_oDataFileStream = new FileStream(strPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                }
                catch (UnauthorizedAccessException)
                {
                    // schreibgeschützte Datei: nur lesen
                    m_oDataFileStream = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                // The path is recorded only once a stream exists.
                m_strDataFilePath = strPath;
                return true;
            }
            catch (Exception oException)
            {
                System.Diagnostics.Trace.WriteLine("Device_SequenzDataList: could not open " + strPath + ": " + oException.Message);
                m_oDataFileStream = null;
                m_strDataFilePath = null;
                return false;
            }
        }

        /// <summary>
        /// With false the file is closed and marked unused. With true it returns at once when the
        /// file is already used, open and in the requested folder. Otherwise it records the folder,
        /// makes up a name when there is none, and opens the file. If the list is not initialized,
        /// opening is left to Initialize and true is returned.
        /// </summary>
        public bool SequenzDataListFile_SetUsage(bool UseitOrUnuseit, bool bUseTempFileFolder)
        {
            if (!UseitOrUnuseit)
            {
                SequenzDataListFile_Close();
                m_bDataFileUsed = false;
                return true;
            }
            if (m_bDataFileUsed && SequenzDataListFile_IsOpened && m_bUseTempFileFolder == bUseTempFileFolder)
                return true;
            m_bDataFileUsed = true;
            m_bUseTempFileFolder = bUseTempFileFolder;
            // The "N" format gives 32 hex digits without hyphens, so a new name is those digits
            // followed by ".sbov".
            if (m_strDataFileName == null || m_strDataFileName.Length == 0)
                m_strDataFileName = Guid.NewGuid().ToString("N") + ".sbov";
            if (m_itfSingleSequenz == null)
                return true;
            return SequenzDataListFile_Open(bUseTempFileFolder);
        }

        public bool SequenzDataListFile_IsUsed
        {
            get { return m_bDataFileUsed; }
        }

        public string SequenzDataListFile_Name
        {
            get { return m_strDataFileName; }
        }

        /// <summary>
        /// Gives the data file a new name. With bChangeFileName the file on disk is renamed too,
        /// otherwise the list only refers to the (already existing) file of that name.
        /// </summary>
        public bool SequenzDataListFile_SetName(string strNewName, bool bChangeFileName)
        {
            // A null or empty name changes nothing and gives false.
            if (strNewName == null || strNewName.Length == 0)
                return false;
            // Remembered so the file is reopened under the new name only when it was open before.
            bool bWasOpened = SequenzDataListFile_IsOpened;
            if (bChangeFileName)
            {
                // The old path is built before the name changes, and the file is closed before the
                // move because the open stream holds it.
                string strOldPath = DataFile_GetPath(m_bUseTempFileFolder);
                SequenzDataListFile_Close();
                m_strDataFileName = strNewName;
                string strNewPath = DataFile_GetPath(m_bUseTempFileFolder);
                try
                {
                    // The move happens only when the old file exists and both paths can be built;
                    // with no sequence yet, only the name changes. Example: renaming a.sbov to
                    // b.sbov moves the project folder's a.sbov to b.sbov in the same folder.
                    if (strOldPath != null && strNewPath != null && File.Exists(strOldPath))
                        File.Move(strOldPath, strNewPath);
                }
                catch (Exception oException)
                {
                    // After a failed move the new name stays set, the file stays closed, and false
                    // is returned before the modified flag is set.
                    System.Diagnostics.Trace.WriteLine("Device_SequenzDataList: could not rename data file: " + oException.Message);
                    return false;
                }
            }
            else
            {
                // Without renaming, the list only refers to the file of the new name; a reopen
                // below creates it if missing, as DataFile_Open does.
                SequenzDataListFile_Close();
                m_strDataFileName = strNewName;
            }
            // The file name is serialized, so a name change counts as a modification.
            m_bModifiedFlag = true;
            if (bWasOpened)
                return SequenzDataListFile_Open(m_bUseTempFileFolder);
            return true;
        }

        /// <summary>
        /// Also records the folder choice, so later project-path events treat the file by the
        /// folder it was opened in.
        /// </summary>
        public bool SequenzDataListFile_Open(bool bUseTempFileFolder)
        {
            m_bUseTempFileFolder = bUseTempFileFolder;
            return DataFile_Open(DataFile_GetPath(bUseTempFileFolder));
        }

        /// <summary>
        /// Stream and path are cleared before closing, so SequenzDataListFile_IsOpened is false
        /// even when Flush or Close throws; such errors are only traced. Returns true in every
        /// case.
        /// </summary>
        public bool SequenzDataListFile_Close()
        {
            FileStream oStream = m_oDataFileStream;
            m_oDataFileStream = null;
            m_strDataFilePath = null;
            if (oStream != null)
            {
                try
                {
                    // A stream opened read-only by the fallback in DataFile_Open is closed without
                    // flushing.
                    if (oStream.CanWrite)
                        oStream.Flush();
                    oStream.Close();
                }
                catch (Exception oException)
                {
                    System.Diagnostics.Trace.WriteLine("Device_SequenzDataList: close: " + oException.Message);
                }
            }
            return true;
        }

        public bool SequenzDataListFile_IsOpened
        {
            get { return m_oDataFileStream != null; }
        }

        public FileStream SequenzDataListFile_Stream
        {
            get { return m_oDataFileStream; }
        }
        #endregion

        #region Modified flag, times
        /// <summary>
        /// Setting false also clears the flag of every entry; setting true leaves the entries'
        /// flags as they are.
        /// </summary>
        public bool ModifiedFlag
        {
            get { return m_bModifiedFlag; }
            set
            {
                m_bModifiedFlag = value;
                if (!value)
                {
                    lock (m_oaArrayList.SyncRoot)
                    {
                        foreach (object oEntry in m_oaArrayList)
                        {
                            ISequenzData itfSequenzData = oEntry as ISequenzData;
                            if (itfSequenzData != null)
                                itfSequenzData.ModifiedFlag = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The list is marked modified only when the value really changes.
        /// </summary>
        public DateTime SyncronisationTime
        {
            get { return m_oSyncronisationTime; }
            set
            {
                if (m_oSyncronisationTime != value)
                {
                    m_oSyncronisationTime = value;
                    m_bModifiedFlag = true;
                }
            }
        }

        /// <summary>Time of the earliest entry; DateTime(0) for an empty list.</summary>
        public DateTime GetMinTime()
        {
            DateTime oMin = DateTime.MaxValue;
            // Entries that are not ISequenzData are skipped; bFound separates an empty list from
            // one whose earliest time is MaxValue.
            bool bFound = false;
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData itfSequenzData = oEntry as ISequenzData;
                    if (itfSequenzData != null && itfSequenzData.Time < oMin)
                    {
                        oMin = itfSequenzData.Time;
                        bFound = true;
                    }
                }
            }
            return bFound ? oMin : new DateTime(0);
        }

        /// <summary>End (time + duration) of the latest entry; DateTime(0) for an empty list.</summary>
        public DateTime GetMaxTime()
        {
            DateTime oMax = DateTime.MinValue;
            bool bFound = false;
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData itfSequenzData = oEntry as ISequenzData;
                    // Compares ends, not starts: an entry at 10 s lasting 5 s (end 15 s) beats one
                    // at 12 s lasting 1 s (end 13 s).
                    if (itfSequenzData != null && itfSequenzData.Time + itfSequenzData.TimeSpan_Duration > oMax)
                    {
                        oMax = itfSequenzData.Time + itfSequenzData.TimeSpan_Duration;
                        bFound = true;
                    }
                }
            }
            return bFound ? oMax : new DateTime(0);
        }

        /// <summary>DateTime of each trigger (entry time minus its time to trigger), once per trigger.</summary>
        public ArrayList GetSequenzData_TriggerTimes()
        {
            ArrayList oaTimes = new ArrayList();
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData itfSequenzData = oEntry as ISequenzData;
                    if (itfSequenzData == null)
                        continue;
                    // Contains compares DateTime values to the tick, so frames share one trigger
                    // time only when time minus time to trigger gives the same tick. Example: 10.0
                    // s with 2.0 s and 10.5 s with 2.5 s both give 8.0 s, listed once.
                    DateTime oTrigger = itfSequenzData.Time - itfSequenzData.TimeSpan_TimeToTrigger;
                    if (!oaTimes.Contains(oTrigger))
                        oaTimes.Add(oTrigger);
                }
            }
            return oaTimes;
        }

        /// <summary>Start and stop time (time, time + duration) of each entry, in list order.</summary>
        public ArrayList GetSequenzData_StartTimes_StopTimes()
        {
            ArrayList oaTimes = new ArrayList();
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData itfSequenzData = oEntry as ISequenzData;
                    if (itfSequenzData == null)
                        continue;
                    oaTimes.Add(itfSequenzData.Time);
                    oaTimes.Add(itfSequenzData.Time + itfSequenzData.TimeSpan_Duration);
                }
            }
            return oaTimes;
        }

        /// <summary>
        /// Largest IO list length over the entries that implement ISequenzData_IO; 0 for an empty
        /// list or when no entry has IO entries. It bounds the iIONumber values that the next two
        /// methods can find.
        /// </summary>
        public int GetSequenzData_IOList_MaxCount()
        {
            int iMax = 0;
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData_IO itfSequenzData_IO = oEntry as ISequenzData_IO;
                    if (itfSequenzData_IO != null && itfSequenzData_IO.IOList != null && itfSequenzData_IO.IOList.Count > iMax)
                        iMax = itfSequenzData_IO.IOList.Count;
                }
            }
            return iMax;
        }

        /// <summary>Value of IO entry iIONumber of each entry, in list order (0 where an entry has none).</summary>
        public ArrayList GetSequenzData_IOList_IntValues(int iIONumber)
        {
            ArrayList oaValues = new ArrayList();
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData_IO itfSequenzData_IO = oEntry as ISequenzData_IO;
                    // One value per list entry, so the result lines up with the list by index; an
                    // entry without that IO entry, or with a null value, gives 0.
                    int iValue = 0;
                    if (itfSequenzData_IO != null && itfSequenzData_IO.IOList != null && iIONumber >= 0 && iIONumber < itfSequenzData_IO.IOList.Count)
                    {
                        ISequenzData_IOData itfIOData = itfSequenzData_IO.IOList[iIONumber] as ISequenzData_IOData;
                        // Convert.ToInt32 throws for a value that cannot be converted or does not
                        // fit an int.
                        if (itfIOData != null && itfIOData.Value != null)
                            iValue = Convert.ToInt32(itfIOData.Value);
                    }
                    oaValues.Add(iValue);
                }
            }
            return oaValues;
        }

        /// <summary>
        /// The name of IO entry iIONumber, taken from the first entry in list order that has one
        /// there; "" when none has it or the index is out of range.
        /// </summary>
        public string GetSequenzData_IOList_Name(int iIONumber)
        {
            lock (m_oaArrayList.SyncRoot)
            {
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData_IO itfSequenzData_IO = oEntry as ISequenzData_IO;
                    if (itfSequenzData_IO != null && itfSequenzData_IO.IOList != null && iIONumber >= 0 && iIONumber < itfSequenzData_IO.IOList.Count)
                    {
                        ISequenzData_IOData itfIOData = itfSequenzData_IO.IOList[iIONumber] as ISequenzData_IOData;
                        if (itfIOData != null)
                            return itfIOData.Name;
                    }
                }
            }
            return "";
        }
        #endregion

        #region Events
        private EventHandler m_evListContentChanged;
        public event EventHandler ListContentChanged
        {
            // Handlers are added and removed under this object's own lock
            // (MethodImplOptions.Synchronized).
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_evListContentChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_evListContentChanged -= value; }
        }
        /// <summary>
        /// The delegate is copied to a local first, so a handler removed on another thread between
        /// the check and the call cannot make it null; handlers receive null as the event
        /// arguments.
        /// </summary>
        protected void ListContentChanged_Raise()
        {
            EventHandler oHandler = m_evListContentChanged;
            if (oHandler != null)
                oHandler(this, null);
        }

        private EventHandler m_evDisplayStyleChanged;
        public event EventHandler DisplayStyleChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_evDisplayStyleChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_evDisplayStyleChanged -= value; }
        }
        protected void DisplayStyleChanged_Raise()
        {
            // A change of the display style counts as a modification of the list.
            m_bModifiedFlag = true;
            EventHandler oHandler = m_evDisplayStyleChanged;
            if (oHandler != null)
                oHandler(this, null);
        }
        #endregion

        #region Decoding
        /// <summary>
        /// Appends the frames in baData (a record data payload or a whole -MAUTODT / AUTODT
        /// telegram). Returns false when the data held no frame (end of the recording) or could
        /// not be decoded.
        /// </summary>
        public bool AppendData(byte[] baData)
        {
            return DecodeData(baData, false);
        }

        /// <summary>The frames in baData become the whole content of the list.</summary>
        public bool SetData(byte[] baData)
        {
            // Clear also drops pending bytes, so a partial record from earlier calls is not joined
            // to this data.
            Clear();
            return DecodeData(baData, false);
        }

        /// <summary>
        /// Decodes the frames in baData (payload or whole telegram; see the layout named at the
        /// top) and adds them. With bRemoveOldData the list afterwards holds only the new frames
        /// (live data). A partial frame at the end is kept for the next call.
        /// </summary>
        public bool DecodeData(byte[] baData, bool bRemoveOldData)
        {
            if (baData == null)
                return false;

            // whole telegrams ("-M"/"-U" name, the length of data + 4 checksum bytes at offset 22):
            // only their data parts count
            MemoryStream oPayload = new MemoryStream();
            int iTelegramPos = 0;
            // Each pass takes one telegram. The loop stops at the first position that does not
            // start with "-M" or "-U" or has fewer than 30 bytes left, and bytes from there on are
            // not used once a telegram was found.
            while (baData.Length - iTelegramPos >= TELEGRAM_HEADER_LENGTH + 4 && baData[iTelegramPos] == (byte)'-' && (baData[iTelegramPos + 1] == (byte)'M' || baData[iTelegramPos + 1] == (byte)'U'))
            {
                // Example: a length field of 104 gives 100 data bytes, so a telegram at 0 has its
                // data at 26 to 125 and the next one is looked for at 130. A field below 4 counts
                // as no data, and a length past the array end is cut to what is there.
                long lDataLength = Math.Max(0L, (long)BitConverter.ToUInt32(baData, iTelegramPos + 22) - 4);
                int iDataPos = iTelegramPos + TELEGRAM_HEADER_LENGTH;
                int iDataLength = (int)Math.Min((long)(baData.Length - iDataPos), lDataLength);
                oPayload.Write(baData, iDataPos, iDataLength);
                // The next telegram starts after the 4 checksum bytes; after a cut telegram this
                // lies past the end and ends the loop.
                iTelegramPos = iDataPos + iDataLength + 4;
            }
            // No telegram was found, so the whole array is payload.
            if (iTelegramPos == 0)
                oPayload.Write(baData, 0, baData.Length);
            byte[] baPayload = oPayload.ToArray();

            ArrayList oaNewData = new ArrayList();
            bool bResult = true;
            lock (m_oaArrayList.SyncRoot)
            {
                // Pending bytes from the last call come first, so a record split across calls or
                // telegrams is read as one.
                byte[] baBuffer = new byte[m_baPendingData.Length + baPayload.Length];
                Array.Copy(m_baPendingData, 0, baBuffer, 0, m_baPendingData.Length);
                Array.Copy(baPayload, 0, baBuffer, m_baPendingData.Length, baPayload.Length);

                int iPos = 0;
                try
                {
                    // Fewer than 4 remaining bytes cannot hold R; they are kept as pending below.
                    while (baBuffer.Length - iPos >= 4)
                    {
                        uint uiRecordLength = BitConverter.ToUInt32(baBuffer, iPos);
                        // R below 56 or beyond the buffer ends the loop without a failure, and the
                        // bytes from iPos on are kept as pending for the next call.
                        if (uiRecordLength < FRAME_FIXED_LENGTH + 4 || uiRecordLength > (uint)(baBuffer.Length - iPos))
                            break;
                        Device_SequenzData oData = DecodeFrame(baBuffer, iPos, (int)uiRecordLength);
                        // A record DecodeFrame rejects ends decoding as a failure.
                        if (oData == null)
                        {
                            bResult = false;
                            break;
                        }
                        oaNewData.Add(oData);
                        iPos += (int)uiRecordLength;
                    }
                }
                catch (Exception oException)
                {
                    // An exception while decoding ends the loop as a failure; frames decoded
                    // before it are still added below.
                    System.Diagnostics.Trace.WriteLine("Device_SequenzDataList.DecodeData: " + oException.Message);
                    bResult = false;
                }

                // After success the undecoded tail becomes the pending data; after a failure it is
                // dropped, so the next call does not resume at a bad position.
                if (bResult)
                {
                    m_baPendingData = new byte[baBuffer.Length - iPos];
                    Array.Copy(baBuffer, iPos, m_baPendingData, 0, m_baPendingData.Length);
                }
                else
                    m_baPendingData = new byte[0];

                // Live data replaces the old entries only when new frames arrived, so a call that
                // brings only part of a frame keeps the entries shown so far; the replaced entries
                // are disposed first.
                if (bRemoveOldData && oaNewData.Count > 0)
                {
                    foreach (object oEntry in m_oaArrayList)
                    {
                        IDisposable itfDisposable = oEntry as IDisposable;
                        if (itfDisposable != null)
                            itfDisposable.Dispose();
                    }
                    m_oaArrayList.Clear();
                }
                m_oaArrayList.AddRange(oaNewData);
                if (oaNewData.Count > 0)
                    m_bModifiedFlag = true;
            }
            // Raised after the lock is released, so handlers may lock SyncRoot or read the list.
            if (oaNewData.Count > 0)
                ListContentChanged_Raise();

            // True when frames were added or a partial record waits; false for null, failed or
            // empty data. Example: data holding only the first 40 bytes of a 200-byte record adds
            // nothing, keeps 40 pending and gives true.
            return bResult && (oaNewData.Count > 0 || m_baPendingData.Length > 0);
        }

        /// <summary>Builds one entry from the frame record at iPos (iLength = R).</summary>
        private Device_SequenzData DecodeFrame(byte[] baBuffer, int iPos, int iLength)
        {
            int iEnd = iPos + iLength;
            // N, the count of IO entries, at offset 48.
            uint uiIOCount = BitConverter.ToUInt32(baBuffer, iPos + 48);
            // Computed in long so a huge N cannot overflow. Example: iPos 0 and N = 2 give lIOEnd
            // 76; J is read at 76 and the image starts at 80.
            long lIOEnd = (long)iPos + FRAME_FIXED_LENGTH + 12L * uiIOCount;
            // Rejects a record too short for its IO entries plus the 4-byte J.
            if (lIOEnd + 4 > iEnd)
                return null;
            int iImageLength = BitConverter.ToInt32(baBuffer, (int)lIOEnd);
            // Rejects a negative J or an image running past R; in the example above R must be at
            // least 80 + J. Bytes between the image end and R are not read.
            if (iImageLength < 0 || lIOEnd + 4 + iImageLength > iEnd)
                return null;

            // The constructor links the entry to this list, so Add and the indexer do not
            // initialize it again.
            Device_SequenzData oData = new Device_SequenzData(this);
            oData.Counter = BitConverter.ToInt64(baBuffer, iPos + 4);
            // The tick count is taken as local time.
            oData.Time = new DateTime(BitConverter.ToInt64(baBuffer, iPos + 12), DateTimeKind.Local);
            oData.TimeSpan_Duration = new TimeSpan(BitConverter.ToInt64(baBuffer, iPos + 20));
            oData.TimeSpan_TimeToTrigger = new TimeSpan(BitConverter.ToInt64(baBuffer, iPos + 28));
            oData.ImageType = BitConverter.ToUInt32(baBuffer, iPos + 36);
            oData.ImageFormat = BitConverter.ToUInt32(baBuffer, iPos + 40);
            oData.ImageQuality = BitConverter.ToInt32(baBuffer, iPos + 44);
            // Width is the low 16 bits and height the high 16 bits: 0x01E00280 gives a 640 x 480
            // rectangle at 0,0.
            oData.ImageRectangle = new Rectangle(0, 0, (int)(oData.ImageFormat & 0xFFFF), (int)(oData.ImageFormat >> 16));

            // Each IO entry takes 12 bytes: ID at +0, sub-index at +2, the used-type byte at +3 is
            // not read, value at +4. The name is hex: ID 0x1A2B with sub-index 3 gives "IO
            // 1a2b.03".
            for (int iIO = 0; iIO < uiIOCount; iIO++)
            {
                int iIOPos = iPos + FRAME_FIXED_LENGTH + 12 * iIO;
                ushort usiID = BitConverter.ToUInt16(baBuffer, iIOPos);
                byte bSubIndex = baBuffer[iIOPos + 2];
                long lValue = BitConverter.ToInt64(baBuffer, iIOPos + 4);
                // The 64-bit value is narrowed to int before it is stored.
                oData.IOList.Add(new Device_SequenzData_IOData(usiID, bSubIndex, (int)lValue, String.Format("IO {0:x4}.{1:x2}", usiID, bSubIndex)));
            }

            // The image bytes are copied out, so the entry does not keep a reference to the shared
            // decode buffer.
            byte[] baImage = new byte[iImageLength];
            Array.Copy(baBuffer, (int)lIOEnd + 4, baImage, 0, iImageLength);
            oData.SetImage(baImage);
            return oData;
        }
        #endregion

        #region Access by time, image processing, display settings
        /// <summary>
        /// The entry shown at oTime: the latest entry whose time is not after oTime, or the first
        /// entry when oTime lies before all of them; null for an empty list.
        /// </summary>
        public object GetSequenzData(DateTime oTime)
        {
            lock (m_oaArrayList.SyncRoot)
            {
                ISequenzData itfFound = null;
                ISequenzData itfFirst = null;
                foreach (object oEntry in m_oaArrayList)
                {
                    ISequenzData itfSequenzData = oEntry as ISequenzData;
                    if (itfSequenzData == null)
                        continue;
                    // "First" means the earliest by time, not the first in list order.
                    if (itfFirst == null || itfSequenzData.Time < itfFirst.Time)
                        itfFirst = itfSequenzData;
                    // With >= an entry later in the list wins over an earlier one with the same
                    // time. Example: times 10, 20 and 30 s with oTime 25 s give the 20 s entry;
                    // oTime 5 s gives the 10 s entry.
                    if (itfSequenzData.Time <= oTime && (itfFound == null || itfSequenzData.Time >= itfFound.Time))
                        itfFound = itfSequenzData;
                }
                return itfFound != null ? itfFound : itfFirst;
            }
        }

        public void ImageProcess(ref Bitmap oImage, eImageProcess eProcess)
        {
            if (oImage == null || eProcess == eImageProcess.RotateNoneFlipNone)
                return;
            // same names as RotateFlipType (whose values differ); a clone is turned (libgdiplus leaves a new Bitmap(Image) copy unturned)
            Bitmap oProcessed = (Bitmap)oImage.Clone();
            // The value is mapped by name, so each eImageProcess name must also exist in
            // RotateFlipType or Enum.Parse throws.
            oProcessed.RotateFlip((RotateFlipType)Enum.Parse(typeof(RotateFlipType), eProcess.ToString()));
            // The caller's bitmap is disposed and replaced through the ref parameter by the turned
            // clone.
            oImage.Dispose();
            oImage = oProcessed;
        }

        public eImageProcess DisplayImage_Process
        {
            get { return m_eDisplayImage_Process; }
            set
            {
                // DisplayStyleChanged, and so the modified flag, follows only a real change.
                if (m_eDisplayImage_Process != value)
                {
                    m_eDisplayImage_Process = value;
                    DisplayStyleChanged_Raise();
                }
            }
        }

        // export settings (set by the export while it holds SyncRoot): not the display style, so no DisplayStyleChanged
        public Point ExportData_Pos
        {
            get { return m_oExportData_Pos; }
            set { m_oExportData_Pos = value; }
        }

        public int ExportData_Style
        {
            get { return m_iExportData_Style; }
            set { m_iExportData_Style = value; }
        }

        public Point ExportImage_Pos
        {
            get { return m_oExportImage_Pos; }
            set { m_oExportImage_Pos = value; }
        }

        public Size ExportImage_Size
        {
            get { return m_oExportImage_Size; }
            set { m_oExportImage_Size = value; }
        }

        public int ExportImage_Style
        {
            get { return m_iExportImage_Style; }
            set { m_iExportImage_Style = value; }
        }
        #endregion

        #region IList
        public int Add(object value)
        {
            int iIndex;
            ISequenzData itfSequenzData = value as ISequenzData;
            // The entry is initialized only when it is linked to another list or to none, so
            // entries built here by DecodeFrame are not initialized twice; the event is raised
            // after the lock is released.
            if (itfSequenzData != null && itfSequenzData.SequenzDataList != this)
                itfSequenzData.Initialize(this);
            lock (m_oaArrayList.SyncRoot)
            {
                iIndex = m_oaArrayList.Add(value);
                m_bModifiedFlag = true;
            }
            ListContentChanged_Raise();
            return iIndex;
        }

        public void Insert(int index, object value)
        {
            ISequenzData itfSequenzData = value as ISequenzData;
            if (itfSequenzData != null && itfSequenzData.SequenzDataList != this)
                itfSequenzData.Initialize(this);
            lock (m_oaArrayList.SyncRoot)
            {
                m_oaArrayList.Insert(index, value);
                m_bModifiedFlag = true;
            }
            ListContentChanged_Raise();
        }

        /// <summary>
        /// Nothing is disposed, and the list is marked modified and the event raised even when
        /// value was not in the list.
        /// </summary>
        public void Remove(object value)
        {
            lock (m_oaArrayList.SyncRoot)
            {
                m_oaArrayList.Remove(value);
                m_bModifiedFlag = true;
            }
            ListContentChanged_Raise();
        }

        public void RemoveAt(int index)
        {
            lock (m_oaArrayList.SyncRoot)
            {
                m_oaArrayList.RemoveAt(index);
                m_bModifiedFlag = true;
            }
            ListContentChanged_Raise();
        }

        public void RemoveRange(int index, int count)
        {
            lock (m_oaArrayList.SyncRoot)
            {
                m_oaArrayList.RemoveRange(index, count);
                m_bModifiedFlag = true;
            }
            ListContentChanged_Raise();
        }

        /// <summary>
        /// The entries are not disposed here, unlike in Dispose and in the live-data replacement of
        /// DecodeData.
        /// </summary>
        public void Clear()
        {
            lock (m_oaArrayList.SyncRoot)
            {
                m_oaArrayList.Clear();
                m_baPendingData = new byte[0];
                m_bModifiedFlag = true;
            }
            ListContentChanged_Raise();
        }

        /// <summary>
        /// Contains, IndexOf, the indexer getter, Count, CopyTo and GetEnumerator read the list
        /// without taking SyncRoot.
        /// </summary>
        public bool Contains(object value)
        {
            return m_oaArrayList.Contains(value);
        }

        public int IndexOf(object value)
        {
            return m_oaArrayList.IndexOf(value);
        }

        public object this[int index]
        {
            get { return m_oaArrayList[index]; }
            // A new entry linked elsewhere is initialized to this list; the replaced entry is not
            // disposed.
            set
            {
                ISequenzData itfSequenzData = value as ISequenzData;
                if (itfSequenzData != null && itfSequenzData.SequenzDataList != this)
                    itfSequenzData.Initialize(this);
                lock (m_oaArrayList.SyncRoot)
                {
                    m_oaArrayList[index] = value;
                    m_bModifiedFlag = true;
                }
                ListContentChanged_Raise();
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public int Count
        {
            get { return m_oaArrayList.Count; }
        }

        public object SyncRoot
        {
            get { return m_oaArrayList.SyncRoot; }
        }

        public bool IsSynchronized
        {
            get { return m_oaArrayList.IsSynchronized; }
        }

        public void CopyTo(Array array, int index)
        {
            m_oaArrayList.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return m_oaArrayList.GetEnumerator();
        }
        #endregion
    }
}
