/*
 * Holds the entries of one image sequence, builds them by decoding frame records from device data,
 * and manages one image data file (.sbov) in either the sequence's project folder or its temporary
 * folder. Initialize links the list to its sequence and device, re-links every entry to this list
 * and opens the data file. It must run before the file can open, because the file path is built
 * from that sequence's folders. DecodeData joins bytes left over from the previous call with the
 * new payload and cuts the result into records. DecodeFrame turns each record into an entry, and
 * ListContentChanged is raised once the lock is released. Every list change and most scans lock
 * the ArrayList's SyncRoot, and list changes set the modified flag.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Data;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Liste der Sequenzdaten (Bilder) eines Gerätes: dekodiert Live- und Aufnahmedaten und besitzt
	/// die Bilddatei (.sbov, die aneinandergereihten JPEG-Bilder der Sequenz; die Einträge verweisen
	/// über ImageInDataFile_StartPos / _Length darauf).
	/// Frame layout of -MLIVEDT / AUTODT / -MAUTODT payloads and .sbor files: the same layout as
	/// Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Device_SequenzDataList (the
	/// table at its top), little-endian, one record per frame:
	///   0 u32 R (record length, this field included) | 4 i64 counter | 12 i64 time (local ticks)
	///   | 20 i64 duration (ticks) | 28 i64 time to trigger (ticks) | 36 u32 image type (0 = JPEG)
	///   | 40 u32 image format (width low 16 bits, height high 16 bits) | 44 i32 quality
	///   | 48 u32 N | 52 N x {u16 ID, u8 sub-index, u8 used type, i64 value} | 52+12N u32 J
	///   | 56+12N J image bytes;  R = 56 + 12N + J.
	/// A whole telegram (26-byte header, payload, 4-byte checksum) is stripped to its payload; a
	/// record running past the end is kept for the next AppendData call.
	/// </summary>
	[Serializable]
	public class Device_SequenzDataList : ISequenzDataList, ISerializable, ICloneable, IList, IDisposable
	{
		/// <summary>
		/// Set by the first Dispose call; the finalizer and any later Dispose calls then return at
		/// once.
		/// </summary>
		protected bool m_bIsDisposed = false;
		/// <summary>
		/// The entries; its SyncRoot is the lock taken by list changes and scans in this class, and
		/// the same object is handed out through SyncRoot.
		/// </summary>
		protected ArrayList m_oaArrayList = new ArrayList();
		/// <summary>
		/// Null until Initialize; while it is null no data file path can be built, so opening the
		/// file is deferred.
		/// </summary>
		private ISingleSequenz m_itfSingleSequenz = null;
		private IDevice m_itfDevice = null;
		private bool m_bModifiedFlag = false;

		// Bilddatei (.sbov)
		private string m_strDataFileName = "";
		/// <summary>
		/// Whether the list has an image data file; it can be true while no stream is open (after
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
		// noch nicht vollständiger Frame (für den nächsten AppendData-Aufruf)
		[NonSerialized] private byte[] m_baPendingData = new byte[0];

		private DateTime m_oSyncronisationTime = new DateTime(0);
		/// <summary>
		/// Rotation or flip applied to displayed images; a change raises DisplayStyleChanged.
		/// </summary>
		private eImageProcess m_eDisplayImage_Process = eImageProcess.RotateNoneFlipNone;
		private Point m_oExportData_Pos = new Point(0, 0);
		private int m_iExportData_Style = 0;
		private Point m_oExportImage_Pos = new Point(0, 0);
		private Size m_oExportImage_Size = new Size(0, 0);
		private int m_iExportImage_Style = 0;

		/// <summary>
		/// Bytes in front of the payload of a whole telegram; its 4-byte length field sits at
		/// offset 22 and ends at 26.
		/// </summary>
		private const int m_iTelegramHeaderLength = 26;
		/// <summary>
		/// The smallest record the decoder accepts is this plus the 4-byte image length J, so 56
		/// bytes for N = 0 and J = 0.
		/// </summary>
		private const int m_iFrameFixedLength = 52;		// R bis N, ohne IO-Einträge und Bild

		#region Konstruktoren
		/// <summary>
		/// Empty list with no data file; Clone starts from it and copies fields one by one.
		/// </summary>
		public Device_SequenzDataList()
		{
		}

		/// <summary>
		/// Liste über eine Bilddatei dieses Namens im Projekt- bzw. Temp-Verzeichnis; die Datei wird
		/// geöffnet, sobald die Liste mit ihrer Sequenz initialisiert ist.
		/// </summary>
		public Device_SequenzDataList(string strDataFileName)
		{
			m_strDataFileName = strDataFileName;
			m_bDataFileUsed = true;
		}

		/// <summary>
		/// Each key is read in its own try, so data lacking a key keeps that field's default and
		/// the remaining keys still load.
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
		/// Closes the data file, disposes every entry that is IDisposable, empties the list and
		/// drops the sequence and device links; the flag makes a second call do nothing.
		/// </summary>
		public void Dispose()
		{
			if (m_bIsDisposed) return;
			m_bIsDisposed = true;
			SequenzDataListFile_Close();
			lock (m_oaArrayList.SyncRoot)
			{
				foreach (object oEntry in m_oaArrayList)
					if (oEntry is IDisposable) ((IDisposable)oEntry).Dispose();
				m_oaArrayList.Clear();
			}
			m_itfSingleSequenz = null;
			m_itfDevice = null;
		}
		#endregion

		#region ISerializable / ICloneable
		/// <summary>
		/// Uses the same keys that the serialization constructor reads; the entries are written as
		/// the ArrayList itself while its lock is held, and the open stream and pending bytes are
		/// left out.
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
		/// The copy refers to the same data file (opened once the copy is initialized) and holds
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
					// An entry whose clone is not ISequenzData is left out of the copy; each kept
					// clone is pointed at the copy, not at this list.
					ISequenzData itfCopy = ((ICloneable)oEntry).Clone() as ISequenzData;
					if (itfCopy == null) continue;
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
		/// the data file when it is used but not yet open. Returns the result of that open, or true
		/// when nothing had to be opened.
		/// </summary>
		public bool Initialize(ISingleSequenz itfSingleSequenz, IDevice itfDevice)
		{
			m_itfSingleSequenz = itfSingleSequenz;
			m_itfDevice = itfDevice;
			lock (m_oaArrayList.SyncRoot)
			{
				foreach (object oEntry in m_oaArrayList)
					if (oEntry is ISequenzData) ((ISequenzData)oEntry).Initialize(this);
			}
			// The file can only open once the sequence is known, since DataFile_GetPath needs its
			// folders.
			if (m_bDataFileUsed && !SequenzDataListFile_IsOpened && m_itfSingleSequenz != null)
				return SequenzDataListFile_Open(m_bUseTempFileFolder);
			return true;
		}

		public IDevice Device { get { return m_itfDevice; } }
		public ISingleSequenz SingleSequenz { get { return m_itfSingleSequenz; } }
		#endregion

		#region Netzwerkname / Projektpfad / Dateien
		// Der Name der Bilddatei hängt nicht vom Netzwerknamen ab.
		public bool BeforeNetworkNameChanged(string strName) { return true; }
		public bool NetworkNameChanged(string strName) { return true; }

		/// <summary>
		/// Closes a file in the project folder so the project can be moved; a file in the temporary
		/// folder stays open.
		/// </summary>
		public bool BeforeProjectPathChanged()
		{
			if (!m_bUseTempFileFolder) SequenzDataListFile_Close();
			return true;
		}

		/// <summary>
		/// Reopens the project-folder file under the new project path strName; an unused file, a
		/// temp-folder file or an already open one is left as it is and gives true.
		/// </summary>
		public bool ProjectPathChanged(string strName)
		{
			if (!m_bDataFileUsed || m_bUseTempFileFolder || SequenzDataListFile_IsOpened) return true;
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
			if (m_bDataFileUsed && !m_bUseTempFileFolder && strPath != null) oFiles.Add(strPath);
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
			if (m_bDataFileUsed && m_bUseTempFileFolder && strPath != null) oFiles.Add(strPath);
			return oFiles;
		}
		#endregion

		#region Bilddatei (.sbov)
		/// <summary>
		/// Null when there is no sequence, no file name, or no folder of the requested kind;
		/// otherwise folder plus file name.
		/// </summary>
		private string DataFile_GetPath(bool bUseTempFileFolder)
		{
			if (m_itfSingleSequenz == null || m_strDataFileName == null || m_strDataFileName.Length == 0) return null;
			string strFolder = bUseTempFileFolder ? m_itfSingleSequenz.TempFileFolderPath : m_itfSingleSequenz.ProjectPath;
			if (strFolder == null) return null;
			return Path.Combine(strFolder, m_strDataFileName);
		}

		/// <summary>
		/// Closes any open stream first, so the list holds at most one. Opens for reading and
		/// writing and creates a missing file. When write access is refused, it opens an existing
		/// file read-only instead. Any other failure, or a read-only fallback on a missing file, is
		/// traced and returns false with no stream.
		/// </summary>
		private bool DataFile_Open(string strPath)
		{
			SequenzDataListFile_Close();
			if (strPath == null) return false;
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
				return true;
			}
			catch (Exception oException)
			{
				Trace.WriteLine("Device_SequenzDataList: could not open " + strPath + ": " + oException.Message);
				m_oDataFileStream = null;
				return false;
			}
		}

		/// <summary>
		/// With false the file is closed and marked unused. With true it returns at once when the
		/// file is already used, open and in the requested folder. Otherwise it records the folder,
		/// makes up a name when there is none, and opens the file. If the list is not initialized
		/// yet, opening is left to Initialize and true is returned.
		/// </summary>
		public bool SequenzDataListFile_SetUsage(bool UseitOrUnuseit, bool bUseTempFileFolder)
		{
			if (!UseitOrUnuseit)
			{
				SequenzDataListFile_Close();
				m_bDataFileUsed = false;
				return true;
			}
			if (m_bDataFileUsed && SequenzDataListFile_IsOpened && m_bUseTempFileFolder == bUseTempFileFolder) return true;
			m_bDataFileUsed = true;
			m_bUseTempFileFolder = bUseTempFileFolder;
			// The "N" format gives 32 hex digits without hyphens, so a new name is those digits
			// followed by ".sbov".
			if (m_strDataFileName == null || m_strDataFileName.Length == 0)
				m_strDataFileName = Guid.NewGuid().ToString("N") + ".sbov";
			if (m_itfSingleSequenz == null) return true;
			return SequenzDataListFile_Open(bUseTempFileFolder);
		}

		public bool SequenzDataListFile_IsUsed { get { return m_bDataFileUsed; } }
		public string SequenzDataListFile_Name { get { return m_strDataFileName; } }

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
		/// The field is cleared before the stream is closed, so SequenzDataListFile_IsOpened is
		/// false even if Flush or Close throws; such errors are only traced. Returns true in every
		/// case.
		/// </summary>
		public bool SequenzDataListFile_Close()
		{
			FileStream oStream = m_oDataFileStream;
			m_oDataFileStream = null;
			if (oStream != null)
			{
				try
				{
					// A stream opened read-only by the fallback in DataFile_Open is closed without
					// flushing.
					if (oStream.CanWrite) oStream.Flush();
					oStream.Close();
				}
				catch (Exception oException)
				{
					Trace.WriteLine("Device_SequenzDataList: close: " + oException.Message);
				}
			}
			return true;
		}

		public bool SequenzDataListFile_IsOpened { get { return m_oDataFileStream != null; } }
		public FileStream SequenzDataListFile_Stream { get { return m_oDataFileStream; } }
		#endregion

		#region ModifiedFlag, Zeiten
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
							if (oEntry is ISequenzData) ((ISequenzData)oEntry).ModifiedFlag = false;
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

		/// <summary>Time of the earliest entry; DateTime.MinValue for an empty list.</summary>
		public DateTime GetMinTime()
		{
			// Entries that are not ISequenzData are skipped; bFound separates an empty list from
			// one whose earliest time is MaxValue.
			DateTime oMin = DateTime.MaxValue;
			bool bFound = false;
			lock (m_oaArrayList.SyncRoot)
			{
				foreach (object oEntry in m_oaArrayList)
				{
					ISequenzData itfData = oEntry as ISequenzData;
					if (itfData != null && itfData.Time < oMin) { oMin = itfData.Time; bFound = true; }
				}
			}
			return bFound ? oMin : DateTime.MinValue;
		}

		/// <summary>End (time + duration) of the latest entry; DateTime.MaxValue for an empty list.</summary>
		public DateTime GetMaxTime()
		{
			DateTime oMax = DateTime.MinValue;
			bool bFound = false;
			lock (m_oaArrayList.SyncRoot)
			{
				foreach (object oEntry in m_oaArrayList)
				{
					ISequenzData itfData = oEntry as ISequenzData;
					// Compares ends, not starts: an entry at 10 s lasting 5 s (end 15 s) beats one
					// at 12 s lasting 1 s (end 13 s).
					if (itfData != null && itfData.Time + itfData.TimeSpan_Duration > oMax)
					{
						oMax = itfData.Time + itfData.TimeSpan_Duration;
						bFound = true;
					}
				}
			}
			return bFound ? oMax : DateTime.MaxValue;
		}

		/// <summary>DateTime of each trigger (entry time minus its time to trigger), once per trigger.</summary>
		public ArrayList GetSequenzData_TriggerTimes()
		{
			ArrayList oaTimes = new ArrayList();
			lock (m_oaArrayList.SyncRoot)
			{
				foreach (object oEntry in m_oaArrayList)
				{
					ISequenzData itfData = oEntry as ISequenzData;
					if (itfData == null) continue;
					// Contains compares DateTime values to the tick, so frames share one trigger
					// time only when time minus time to trigger gives the same tick. Example: 10.0
					// s with 2.0 s and 10.5 s with 2.5 s both give 8.0 s, listed once.
					DateTime oTrigger = itfData.Time - itfData.TimeSpan_TimeToTrigger;
					if (!oaTimes.Contains(oTrigger)) oaTimes.Add(oTrigger);
				}
			}
			return oaTimes;
		}

		/// <summary>Start and stop time (time, time + duration) of each entry, as pairs in list order.</summary>
		public ArrayList GetSequenzData_StartTimes_StopTimes()
		{
			ArrayList oaTimes = new ArrayList();
			lock (m_oaArrayList.SyncRoot)
			{
				foreach (object oEntry in m_oaArrayList)
				{
					ISequenzData itfData = oEntry as ISequenzData;
					if (itfData == null) continue;
					oaTimes.Add(itfData.Time);
					oaTimes.Add(itfData.Time + itfData.TimeSpan_Duration);
				}
			}
			return oaTimes;
		}
		#endregion

		#region Events
		private EventHandler eh_ListContentChanged;
		public event EventHandler ListContentChanged
		{
			// Handlers are added and removed under this object's own lock
			// (MethodImplOptions.Synchronized).
			[MethodImpl(MethodImplOptions.Synchronized)] add { eh_ListContentChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { eh_ListContentChanged -= value; }
		}
		/// <summary>
		/// The delegate is copied to a local first, so a handler removed on another thread between
		/// the check and the call cannot make it null; handlers receive null as the event
		/// arguments.
		/// </summary>
		protected void ListContentChanged_Raise() { EventHandler eh = eh_ListContentChanged; if (eh != null) eh(this, null); }

		private EventHandler eh_DisplayStyleChanged;
		public event EventHandler DisplayStyleChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add { eh_DisplayStyleChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { eh_DisplayStyleChanged -= value; }
		}
		protected void DisplayStyleChanged_Raise()
		{
			// A change of the display style counts as a modification of the list.
			m_bModifiedFlag = true;
			EventHandler eh = eh_DisplayStyleChanged;
			if (eh != null) eh(this, null);
		}
		#endregion

		#region Dekodierung
		/// <summary>Appends the frames of a record data payload or of a whole AUTODT / -MAUTODT telegram.</summary>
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
		/// Decodes the frames in baData (payload or whole telegram, layout at the top) and adds
		/// them; with bRemoveOldData (live data) the list afterwards holds only the new frames.
		/// Returns false when nothing could be decoded.
		/// </summary>
		public bool DecodeData(byte[] baData, bool bRemoveOldData)
		{
			if (baData == null) return false;

			int iStart = 0;
			int iEnd = baData.Length;
			// ganzes Telegramm: Name "-M…"/"-U…", Länge (Daten + 4 Byte Prüfsumme) an Offset 22
			if (baData.Length >= m_iTelegramHeaderLength + 4 && baData[0] == (byte)'-' && (baData[1] == (byte)'M' || baData[1] == (byte)'U'))
			{
				// The length field counts the data plus the 4 checksum bytes. Example: a field of
				// 1004 on a 1030-byte telegram gives iStart 26 and iEnd 1026, dropping the
				// checksum. A field below 4 makes the length negative, and Math.Max then sets iEnd
				// to iStart, so the payload is empty. A length past the array end is cut at the
				// end.
				long lDataLength = (long)BitConverter.ToUInt32(baData, 22) - 4;
				iStart = m_iTelegramHeaderLength;
				iEnd = (int)Math.Max(iStart, Math.Min((long)baData.Length, iStart + lDataLength));
			}

			ArrayList oaNewData = new ArrayList();
			bool bResult = true;
			lock (m_oaArrayList.SyncRoot)
			{
				// Pending bytes from the last call come first, so a record split across two calls
				// is read as one.
				byte[] baBuffer = new byte[m_baPendingData.Length + (iEnd - iStart)];
				Array.Copy(m_baPendingData, 0, baBuffer, 0, m_baPendingData.Length);
				Array.Copy(baData, iStart, baBuffer, m_baPendingData.Length, iEnd - iStart);

				int iPos = 0;
				try
				{
					// Fewer than 4 remaining bytes cannot hold R; they are kept as pending below.
					while (baBuffer.Length - iPos >= 4)
					{
						uint uiRecordLength = BitConverter.ToUInt32(baBuffer, iPos);
						if (uiRecordLength > (uint)(baBuffer.Length - iPos)) break;		// Rest kommt mit dem nächsten Aufruf
						Device_SequenzData oData = null;
						// A record shorter than 56 bytes cannot hold its fields; oData stays null
						// and decoding stops as a failure, the same as for a record DecodeFrame
						// rejects.
						if (uiRecordLength >= m_iFrameFixedLength + 4) oData = DecodeFrame(baBuffer, iPos, (int)uiRecordLength);
						if (oData == null) { bResult = false; break; }
						oaNewData.Add(oData);
						iPos += (int)uiRecordLength;
					}
				}
				catch (Exception oException)
				{
					// An exception while decoding ends the loop as a failure; frames decoded
					// before it are still added below.
					Trace.WriteLine("Device_SequenzDataList.DecodeData: " + oException.Message);
					bResult = false;
				}

				// After success the undecoded tail becomes the pending data; after a failure it is
				// dropped, so the next call does not resume at a bad position.
				if (bResult)
				{
					m_baPendingData = new byte[baBuffer.Length - iPos];
					Array.Copy(baBuffer, iPos, m_baPendingData, 0, m_baPendingData.Length);
				}
				else m_baPendingData = new byte[0];

				// Live data replaces the old entries only when new frames arrived, so a call that
				// brings only part of a frame keeps the entries shown so far; the replaced entries
				// are disposed first.
				if (bRemoveOldData && oaNewData.Count > 0)
				{
					foreach (object oEntry in m_oaArrayList)
						if (oEntry is IDisposable) ((IDisposable)oEntry).Dispose();
					m_oaArrayList.Clear();
				}
				m_oaArrayList.AddRange(oaNewData);
				if (oaNewData.Count > 0) m_bModifiedFlag = true;
			}
			// Raised after the lock is released, so handlers may lock SyncRoot or read the list.
			if (oaNewData.Count > 0) ListContentChanged_Raise();

			// True when frames were added or a partial record waits; false for null, failed or
			// empty data. Example: 30 bytes whose R is larger than 30 add nothing, stay pending
			// and return true.
			return bResult && (oaNewData.Count > 0 || m_baPendingData.Length > 0);
		}

		/// <summary>Builds one entry from the frame record at iPos (iLength = R); null if it is malformed.</summary>
		private Device_SequenzData DecodeFrame(byte[] baBuffer, int iPos, int iLength)
		{
			int iEnd = iPos + iLength;
			// N, the count of IO entries, at offset 48.
			uint uiIOCount = BitConverter.ToUInt32(baBuffer, iPos + 48);
			// Computed in long so a huge N cannot overflow. Example: iPos 0 and N = 2 give lIOEnd
			// 76; J is read at 76 and the image starts at 80.
			long lIOEnd = (long)iPos + m_iFrameFixedLength + 12L * uiIOCount;
			// Rejects a record too short for its IO entries plus the 4-byte J.
			if (lIOEnd + 4 > iEnd) return null;
			int iImageLength = BitConverter.ToInt32(baBuffer, (int)lIOEnd);
			// Rejects a negative J or an image running past R; in the example above R must be at
			// least 80 + J. Bytes between the image end and R are not read.
			if (iImageLength < 0 || lIOEnd + 4 + iImageLength > iEnd) return null;

			Device_SequenzData oData = new Device_SequenzData();
			// The entry is linked to this list before its fields are set.
			oData.Initialize(this);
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
			// not read, the value at +4 is stored as double. The name is hex: ID 0x1A2B with
			// sub-index 3 gives "IO 1a2b.03".
			for (int iIO = 0; iIO < uiIOCount; iIO++)
			{
				int iIOPos = iPos + m_iFrameFixedLength + 12 * iIO;
				ushort usiID = BitConverter.ToUInt16(baBuffer, iIOPos);
				byte bSubIndex = baBuffer[iIOPos + 2];
				long lValue = BitConverter.ToInt64(baBuffer, iIOPos + 4);
				oData.IOList.Add(new Device_SequenzData_IOData(usiID, bSubIndex, (double)lValue, String.Format("IO {0:x4}.{1:x2}", usiID, bSubIndex)));
			}

			// The image bytes are copied out, so the entry does not keep a reference to the shared
			// decode buffer.
			byte[] baImage = new byte[iImageLength];
			Array.Copy(baBuffer, (int)lIOEnd + 4, baImage, 0, iImageLength);
			oData.SetImage(baImage);
			return oData;
		}
		#endregion

		#region Zugriff über die Zeit, Bildbearbeitung, Darstellung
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
					ISequenzData itfData = oEntry as ISequenzData;
					if (itfData == null) continue;
					// "First" means the earliest by time, not the first in list order.
					if (itfFirst == null || itfData.Time < itfFirst.Time) itfFirst = itfData;
					// With >= an entry later in the list wins over an earlier one with the same
					// time. Example: times 10, 20 and 30 s with oTime 25 s give the 20 s entry;
					// oTime 5 s gives the 10 s entry.
					if (itfData.Time <= oTime && (itfFound == null || itfData.Time >= itfFound.Time)) itfFound = itfData;
				}
				return itfFound != null ? itfFound : itfFirst;
			}
		}

		public void ImageProcess(ref Bitmap oImage, eImageProcess eProcess)
		{
			if (oImage == null || eProcess == eImageProcess.RotateNoneFlipNone) return;
			// gleiche Namen wie RotateFlipType (dessen Werte abweichen); gedreht wird eine Kopie (libgdiplus lässt die Kopie new Bitmap(Image) sonst ungedreht)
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
			// DisplayStyleChanged, and so the modified flag, follows only a real change.
			set { if (m_eDisplayImage_Process != value) { m_eDisplayImage_Process = value; DisplayStyleChanged_Raise(); } }
		}

		/// <summary>
		/// The export settings are plain stores: no event is raised and the modified flag is not
		/// set.
		/// </summary>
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
		/// <summary>
		/// The entry is pointed at this list before it is stored; the event is raised after the
		/// lock is released.
		/// </summary>
		public int Add(object value)
		{
			int iIndex;
			if (value is ISequenzData) ((ISequenzData)value).Initialize(this);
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
			if (value is ISequenzData) ((ISequenzData)value).Initialize(this);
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
		/// These members, the getter, Count, CopyTo and GetEnumerator read the list without taking
		/// SyncRoot.
		/// </summary>
		public bool Contains(object value) { return m_oaArrayList.Contains(value); }
		public int IndexOf(object value) { return m_oaArrayList.IndexOf(value); }

		public object this[int index]
		{
			get { return m_oaArrayList[index]; }
			// The new entry is initialized to this list; the replaced entry is not disposed.
			set
			{
				if (value is ISequenzData) ((ISequenzData)value).Initialize(this);
				lock (m_oaArrayList.SyncRoot)
				{
					m_oaArrayList[index] = value;
					m_bModifiedFlag = true;
				}
				ListContentChanged_Raise();
			}
		}

		public bool IsReadOnly { get { return false; } }
		public bool IsFixedSize { get { return false; } }
		public int Count { get { return m_oaArrayList.Count; } }
		public object SyncRoot { get { return m_oaArrayList.SyncRoot; } }
		public bool IsSynchronized { get { return m_oaArrayList.IsSynchronized; } }
		public void CopyTo(Array array, int index) { m_oaArrayList.CopyTo(array, index); }
		public IEnumerator GetEnumerator() { return m_oaArrayList.GetEnumerator(); }
		#endregion
	}
}
