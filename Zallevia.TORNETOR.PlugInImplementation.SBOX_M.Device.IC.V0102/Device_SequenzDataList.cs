// Frame layout (one frame record; all integers little-endian). It is the payload of a -MLIVEDT
// message (one frame), of an AUTODT reply and of a -MAUTODT message (zero or more frames,
// concatenated), and the content of a .sbor file (raw AUTODT payloads, concatenated):
//
// | offset | size | field                                                                       |
// |--------|------|-----------------------------------------------------------------------------|
// | 0      | 4    | u32 R: length of this frame record in bytes, this field included            |
// | 4      | 8    | i64 frame counter                                                           |
// | 12     | 8    | i64 time: DateTime ticks (DateTimeKind.Local) when the image was taken     |
// | 20     | 8    | i64 duration: TimeSpan ticks (exposure / frame interval)                    |
// | 28     | 8    | i64 time to trigger: TimeSpan ticks (negative = before the trigger)         |
// | 36     | 4    | u32 image type (0 = JPEG)                                                   |
// | 40     | 4    | u32 image format (width in the low 16 bits, height in the high 16 bits)     |
// | 44     | 4    | i32 quality                                                                 |
// | 48     | 4    | u32 N: number of IO entries                                                 |
// | 52     | 12*N | N x { u16 parameter ID, u8 sub-index, u8 used type (0 digital, 1 analog),   |
// |        |      |       i64 value }                                                           |
// | 52+12N | 4    | u32 J: image length                                                         |
// | 56+12N | J    | image bytes (a JPEG that System.Drawing.Bitmap opens)                       |
//
// R = 56 + 12*N + J. A payload shorter than 4 bytes, or a record whose R runs past the end, ends
// decoding; the partial trailing data is kept for the next AppendData call. A caller may hand the
// whole telegram (26-byte header + payload + 4-byte checksum) instead of the payload: the header
// and checksum are stripped (several telegrams in a row, as in a saved .sbor, each one).
// The .sbov data file holds the concatenated images of a sequence; each frame refers to its image
// by ImageInDataFile_StartPos / ImageInDataFile_Length.

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Data;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Liste der Sequenzdaten (Bilder) eines Gerätes: dekodiert Live- und Aufnahmedaten (Layout
	/// oben) und besitzt die Bilddatei (.sbov) der Aufnahme.
	/// </summary>
	[Serializable()]
	public class Device_SequenzDataList : ISequenzDataList_V0101, ISequenzDataList, IList, ICollection, IEnumerable, ICloneable, ISerializable, IDisposable
	{
		protected	bool									m_bIsDisposed = false;
		protected	ArrayList								m_oaArrayList = new ArrayList();
		private		ISingleSequenz							m_itfSingleSequenz = null;
		private		IDevice									m_itfDevice = null;
		private		bool									m_bModifiedFlag = false;

		// Bilddatei (.sbov)
		private		string									m_strDataFileName = "";
		private		bool									m_bDataFileUsed = false;
		private		bool									m_bUseTempFileFolder = false;
		[NonSerialized]
		private		FileStream								m_oDataFileStream = null;

		// Rest eines noch unvollständigen Frames (für den nächsten AppendData-Aufruf)
		[NonSerialized]
		private		byte[]									m_baPendingData = new byte[0];

		private		DateTime								m_oSyncronisationTime = new DateTime(0);
		private		eImageProcess							m_eDisplayImage_Process = eImageProcess.RotateNoneFlipNone;
		private		Point									m_oExportData_Pos = new Point(0, 0);
		private		int										m_iExportData_Style = 15;
		private		Point									m_oExportImage_Pos = new Point(0, 0);
		private		Size									m_oExportImage_Size = new Size(0, 0);
		private		int										m_iExportImage_Style = 0;

		private const int									TELEGRAM_HEADER_LENGTH = 26;
		private const int									FRAME_MIN_LENGTH = 56;

		#region Constructors and Destructor

		public Device_SequenzDataList()
		{
		}

		/// <summary>
		/// List over an existing data file in the project folder (import): the file is opened when
		/// the list is initialized with its sequence.
		/// </summary>
		public Device_SequenzDataList( string strDataFileName )
		{
			m_strDataFileName = strDataFileName;
			m_bDataFileUsed = true;
			m_bUseTempFileFolder = false;
		}

		protected Device_SequenzDataList( SerializationInfo oSerInfo, StreamingContext oStrmContext )
		{
			try { m_oaArrayList = (ArrayList)oSerInfo.GetValue( "SequenzDataList", typeof( ArrayList ) ); }
			catch( SerializationException e ) { Trace.WriteLine( e.ToString() ); m_oaArrayList = new ArrayList(); }
			if ( m_oaArrayList == null ) m_oaArrayList = new ArrayList();
			try { m_strDataFileName = oSerInfo.GetString( "DataFileName" ); }
			catch( SerializationException ) { m_strDataFileName = ""; }
			try { m_bDataFileUsed = oSerInfo.GetBoolean( "DataFileUsed" ); }
			catch( SerializationException ) { m_bDataFileUsed = false; }
			try { m_bUseTempFileFolder = oSerInfo.GetBoolean( "UseTempFileFolder" ); }
			catch( SerializationException ) { m_bUseTempFileFolder = false; }
			try { m_oSyncronisationTime = oSerInfo.GetDateTime( "SyncronisationTime" ); }
			catch( SerializationException ) { m_oSyncronisationTime = new DateTime(0); }
			try { m_eDisplayImage_Process = (eImageProcess)oSerInfo.GetInt32( "DisplayImage_Process" ); }
			catch( SerializationException ) { m_eDisplayImage_Process = eImageProcess.RotateNoneFlipNone; }
			try { m_oExportData_Pos = (Point)oSerInfo.GetValue( "ExportData_Pos", typeof( Point ) ); }
			catch( SerializationException ) { m_oExportData_Pos = new Point(0, 0); }
			try { m_iExportData_Style = oSerInfo.GetInt32( "ExportData_Style" ); }
			catch( SerializationException ) { m_iExportData_Style = 15; }
			try { m_oExportImage_Pos = (Point)oSerInfo.GetValue( "ExportImage_Pos", typeof( Point ) ); }
			catch( SerializationException ) { m_oExportImage_Pos = new Point(0, 0); }
			try { m_oExportImage_Size = (Size)oSerInfo.GetValue( "ExportImage_Size", typeof( Size ) ); }
			catch( SerializationException ) { m_oExportImage_Size = new Size(0, 0); }
			try { m_iExportImage_Style = oSerInfo.GetInt32( "ExportImage_Style" ); }
			catch( SerializationException ) { m_iExportImage_Style = 0; }
			m_baPendingData = new byte[0];
		}

		~Device_SequenzDataList()
		{
			Dispose();
		}

		public bool IsDisposed()
		{
			return m_bIsDisposed;
		}

		public void Dispose()
		{
			if ( m_bIsDisposed )
				return;
			m_bIsDisposed = true;

			SequenzDataListFile_Close();
			if ( m_oaArrayList != null )
			{
				lock ( m_oaArrayList.SyncRoot )
				{
					DisposeEntries( m_oaArrayList );
					m_oaArrayList.Clear();
				}
			}
			m_itfSingleSequenz = null;
			m_itfDevice = null;
		}

		private static void DisposeEntries( ICollection oaEntries )
		{
			foreach ( object oEntry in oaEntries )
			{
				IDisposable itfDisposable = oEntry as IDisposable;
				if ( itfDisposable != null )
					itfDisposable.Dispose();
			}
		}
		#endregion

		#region Serialization / Clone

		public void GetObjectData( SerializationInfo oSerInfo, StreamingContext oStrmContext )
		{
			lock ( m_oaArrayList.SyncRoot )
			{
				oSerInfo.AddValue( "SequenzDataList", m_oaArrayList );
			}
			oSerInfo.AddValue( "DataFileName", m_strDataFileName );
			oSerInfo.AddValue( "DataFileUsed", m_bDataFileUsed );
			oSerInfo.AddValue( "UseTempFileFolder", m_bUseTempFileFolder );
			oSerInfo.AddValue( "SyncronisationTime", m_oSyncronisationTime );
			oSerInfo.AddValue( "DisplayImage_Process", (int)m_eDisplayImage_Process );
			oSerInfo.AddValue( "ExportData_Pos", m_oExportData_Pos );
			oSerInfo.AddValue( "ExportData_Style", m_iExportData_Style );
			oSerInfo.AddValue( "ExportImage_Pos", m_oExportImage_Pos );
			oSerInfo.AddValue( "ExportImage_Size", m_oExportImage_Size );
			oSerInfo.AddValue( "ExportImage_Style", m_iExportImage_Style );
		}

		/// <summary>
		/// The copy holds copies of all frames and refers to the same data file, which it opens
		/// once it is initialized with a sequence.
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
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData itfSequenzData = oEntry as ISequenzData;
					if ( itfSequenzData == null )
						continue;
					ISequenzData itfCopy = (ISequenzData)itfSequenzData.Clone();
					itfCopy.Initialize( oCopy );
					oCopy.m_oaArrayList.Add( itfCopy );
				}
			}
			oCopy.m_bModifiedFlag = m_bModifiedFlag;
			return oCopy;
		}
		#endregion

		#region Initialize

		/// <summary>
		/// Binds the list and its frames to sequence and device, and opens the data file when the
		/// list uses one and a sequence is known.
		/// </summary>
		public bool Initialize( ISingleSequenz itfSingleSequenz, IDevice itfDevice )
		{
			m_itfSingleSequenz = itfSingleSequenz;
			m_itfDevice = itfDevice;

			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData itfSequenzData = oEntry as ISequenzData;
					if ( itfSequenzData != null )
						itfSequenzData.Initialize( this );
				}
			}

			if ( m_bDataFileUsed && !SequenzDataListFile_IsOpened && m_itfSingleSequenz != null )
				return SequenzDataListFile_Open( m_bUseTempFileFolder );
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

		#region Network name, project path, files

		// Der Dateiname hängt nicht vom Netzwerknamen ab.
		public bool BeforeNetworkNameChanged( string strName )
		{
			return true;
		}

		public bool NetworkNameChanged( string strName )
		{
			return true;
		}

		/// <summary>
		/// A data file in the project folder is closed so the folder can be moved or renamed.
		/// </summary>
		public bool BeforeProjectPathChanged()
		{
			if ( m_bDataFileUsed && !m_bUseTempFileFolder )
				SequenzDataListFile_Close();
			return true;
		}

		/// <summary>
		/// Reopens a data file of the project folder at the (new) project path strName.
		/// </summary>
		public bool ProjectPathChanged( string strName )
		{
			if ( !m_bDataFileUsed || m_bUseTempFileFolder || SequenzDataListFile_IsOpened )
				return true;
			if ( strName == null || m_strDataFileName.Length == 0 )
				return false;
			return DataFile_Open( Path.Combine( strName, m_strDataFileName ) );
		}

		/// <summary>
		/// Full path of the data file in the project folder (empty when the list uses none).
		/// </summary>
		public StringCollection GetProjectFiles()
		{
			StringCollection oFiles = new StringCollection();
			if ( m_bDataFileUsed && m_strDataFileName.Length > 0 && m_itfSingleSequenz != null )
				oFiles.Add( m_itfSingleSequenz.ProjectPath + m_strDataFileName );
			return oFiles;
		}

		public StringCollection GetDeleteableFileExtensions()
		{
			StringCollection oExtensions = new StringCollection();
			oExtensions.Add( ".sbov" );
			return oExtensions;
		}

		/// <summary>
		/// Name of the data file in the temp file folder (the caller prefixes the folder).
		/// </summary>
		public StringCollection GetTempFiles()
		{
			StringCollection oFiles = new StringCollection();
			if ( m_bDataFileUsed && m_bUseTempFileFolder && m_strDataFileName.Length > 0 )
				oFiles.Add( m_strDataFileName );
			return oFiles;
		}

		public StringCollection GetDevicePlugInFiles()
		{
			StringCollection oFiles = new StringCollection();
			oFiles.Add( "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.dll" );
			oFiles.Add( "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.TranslationTable.xml" );
			return oFiles;
		}
		#endregion

		#region Data file (.sbov)

		private string DataFile_GetFolder( bool bUseTempFileFolder )
		{
			if ( m_itfSingleSequenz == null )
				return null;
			return bUseTempFileFolder ? m_itfSingleSequenz.TempFileFolderPath : m_itfSingleSequenz.ProjectPath;
		}

		private string DataFile_GetPath( bool bUseTempFileFolder )
		{
			string strFolder = DataFile_GetFolder( bUseTempFileFolder );
			if ( strFolder == null || m_strDataFileName == null || m_strDataFileName.Length == 0 )
				return null;
			return Path.Combine( strFolder, m_strDataFileName );
		}

		/// <summary>
		/// New file name: the device's MAC address (letters and digits only) and the first counter
		/// whose file does not exist yet, e.g. "000EF0010001_0.sbov".
		/// </summary>
		private string DataFile_NewName( bool bUseTempFileFolder )
		{
			string strBase = "";
			IDevice_NetworkProperties itfNetProp = m_itfDevice as IDevice_NetworkProperties;
			if ( itfNetProp != null && itfNetProp.DeviceNetwork_MAC_Address != null )
			{
				foreach ( char c in itfNetProp.DeviceNetwork_MAC_Address )
					if ( Char.IsLetterOrDigit( c ) ) strBase += c;
			}
			if ( strBase.Length == 0 )
				strBase = "SBOX-M";
			string strFolder = DataFile_GetFolder( bUseTempFileFolder );
			int iCounter = 0;
			string strName;
			do
			{
				strName = strBase + "_" + iCounter.ToString() + ".sbov";
				iCounter++;
			}
			while ( strFolder != null && File.Exists( Path.Combine( strFolder, strName ) ) );
			return strName;
		}

		private bool DataFile_Open( string strPath )
		{
			SequenzDataListFile_Close();
			if ( strPath == null )
				return false;
			try
			{
				try
				{
					m_oDataFileStream = new FileStream( strPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite );
				}
				catch ( UnauthorizedAccessException )
				{
					// schreibgeschützte Datei: nur lesen (SetImage meldet dann den Schreibschutz)
					m_oDataFileStream = new FileStream( strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
				}
				return true;
			}
			catch ( Exception e )
			{
				Trace.WriteLine( "Device_SequenzDataList: could not open " + strPath + ": " + e.Message );
				m_oDataFileStream = null;
				return false;
			}
		}

		/// <summary>
		/// Switches the data file on (opened in the temp file folder or the project folder; a new
		/// file gets a new name) or off (closed; images of later frames stay in memory).
		/// </summary>
		public bool SequenzDataListFile_SetUsage( bool UseitOrUnuseit, bool bUseTempFileFolder )
		{
			if ( !UseitOrUnuseit )
			{
				SequenzDataListFile_Close();
				m_bDataFileUsed = false;
				return true;
			}
			if ( m_bDataFileUsed && SequenzDataListFile_IsOpened && m_bUseTempFileFolder == bUseTempFileFolder )
				return true;
			m_bDataFileUsed = true;
			m_bUseTempFileFolder = bUseTempFileFolder;
			if ( m_strDataFileName == null || m_strDataFileName.Length == 0 )
			{
				m_strDataFileName = DataFile_NewName( bUseTempFileFolder );
				m_bModifiedFlag = true;
			}
			if ( m_itfSingleSequenz == null )
				return true;
			return SequenzDataListFile_Open( bUseTempFileFolder );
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
		/// Gives the data file a new name; with bChangeFileName the file on disk is renamed as well,
		/// otherwise the list refers to the file of that name from now on.
		/// </summary>
		public bool SequenzDataListFile_SetName( string strNewName, bool bChangeFileName )
		{
			if ( strNewName == null || strNewName.Length == 0 )
				return false;
			bool bWasOpened = SequenzDataListFile_IsOpened;
			string strOldPath = DataFile_GetPath( m_bUseTempFileFolder );
			SequenzDataListFile_Close();
			m_strDataFileName = strNewName;
			if ( bChangeFileName )
			{
				string strNewPath = DataFile_GetPath( m_bUseTempFileFolder );
				try
				{
					if ( strOldPath != null && strNewPath != null && File.Exists( strOldPath ) )
						File.Move( strOldPath, strNewPath );
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Device_SequenzDataList: could not rename data file: " + e.Message );
					return false;
				}
			}
			m_bModifiedFlag = true;
			if ( bWasOpened )
				return SequenzDataListFile_Open( m_bUseTempFileFolder );
			return true;
		}

		public bool SequenzDataListFile_Open( bool bUseTempFileFolder )
		{
			m_bUseTempFileFolder = bUseTempFileFolder;
			return DataFile_Open( DataFile_GetPath( bUseTempFileFolder ) );
		}

		public bool SequenzDataListFile_Close()
		{
			FileStream oStream = m_oDataFileStream;
			m_oDataFileStream = null;
			if ( oStream != null )
			{
				try
				{
					if ( oStream.CanWrite )
						oStream.Flush();
					oStream.Close();
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Device_SequenzDataList: close: " + e.Message );
					return false;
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
		/// True when the list or one of its frames changed; clearing it clears the frames' flags.
		/// </summary>
		public bool ModifiedFlag
		{
			get
			{
				if ( m_bModifiedFlag )
					return true;
				lock ( m_oaArrayList.SyncRoot )
				{
					foreach ( object oEntry in m_oaArrayList )
					{
						ISequenzData itfSequenzData = oEntry as ISequenzData;
						if ( itfSequenzData != null && itfSequenzData.ModifiedFlag )
							return true;
					}
				}
				return false;
			}
			set
			{
				m_bModifiedFlag = value;
				if ( !value )
				{
					lock ( m_oaArrayList.SyncRoot )
					{
						foreach ( object oEntry in m_oaArrayList )
						{
							ISequenzData itfSequenzData = oEntry as ISequenzData;
							if ( itfSequenzData != null )
								itfSequenzData.ModifiedFlag = false;
						}
					}
				}
			}
		}

		public DateTime SyncronisationTime
		{
			get { return m_oSyncronisationTime; }
			set
			{
				if ( m_oSyncronisationTime != value )
				{
					m_oSyncronisationTime = value;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Earliest frame time; DateTime.MinValue ("invalid") for an empty list.
		/// </summary>
		public DateTime GetMinTime()
		{
			DateTime oMin = DateTime.MaxValue;
			bool bFound = false;
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData itfSequenzData = oEntry as ISequenzData;
					if ( itfSequenzData != null && itfSequenzData.Time <= oMin )
					{
						oMin = itfSequenzData.Time;
						bFound = true;
					}
				}
			}
			return bFound ? oMin : DateTime.MinValue;
		}

		/// <summary>
		/// Latest frame time; DateTime.MaxValue ("invalid") for an empty list.
		/// </summary>
		public DateTime GetMaxTime()
		{
			DateTime oMax = DateTime.MinValue;
			bool bFound = false;
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData itfSequenzData = oEntry as ISequenzData;
					if ( itfSequenzData != null && itfSequenzData.Time >= oMax )
					{
						oMax = itfSequenzData.Time;
						bFound = true;
					}
				}
			}
			return bFound ? oMax : DateTime.MaxValue;
		}

		/// <summary>
		/// Trigger time of each frame (frame time minus its time to trigger), each time once.
		/// </summary>
		public ArrayList GetSequenzData_TriggerTimes()
		{
			ArrayList oaTimes = new ArrayList();
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData itfSequenzData = oEntry as ISequenzData;
					if ( itfSequenzData == null )
						continue;
					DateTime oTrigger = itfSequenzData.Time - itfSequenzData.TimeSpan_TimeToTrigger;
					if ( !oaTimes.Contains( oTrigger ) )
						oaTimes.Add( oTrigger );
				}
			}
			return oaTimes;
		}

		/// <summary>
		/// Start and stop time (time, time + duration) of each frame, in list order, as pairs.
		/// </summary>
		public ArrayList GetSequenzData_StartTimes_StopTimes()
		{
			ArrayList oaTimes = new ArrayList();
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData itfSequenzData = oEntry as ISequenzData;
					if ( itfSequenzData == null )
						continue;
					oaTimes.Add( itfSequenzData.Time );
					oaTimes.Add( itfSequenzData.Time + itfSequenzData.TimeSpan_Duration );
				}
			}
			return oaTimes;
		}

		/// <summary>
		/// The frame shown at oTime: the latest frame whose time is not after oTime, or the first
		/// frame when oTime lies before all of them; null for an empty list.
		/// </summary>
		public Object GetSequenzData( DateTime oTime )
		{
			ISequenzData itfFound = null;
			ISequenzData itfFirst = null;
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData itfSequenzData = oEntry as ISequenzData;
					if ( itfSequenzData == null )
						continue;
					if ( itfFirst == null || itfSequenzData.Time < itfFirst.Time )
						itfFirst = itfSequenzData;
					if ( itfSequenzData.Time <= oTime && ( itfFound == null || itfSequenzData.Time > itfFound.Time ) )
						itfFound = itfSequenzData;
				}
			}
			return ( itfFound != null ) ? itfFound : itfFirst;
		}
		#endregion

		#region IO list over all frames (V0101)

		public int GetSequenzData_IOList_MaxCount()
		{
			int iMax = 0;
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData_IO itfSequenzData_IO = oEntry as ISequenzData_IO;
					if ( itfSequenzData_IO != null && itfSequenzData_IO.IOList != null && itfSequenzData_IO.IOList.Count > iMax )
						iMax = itfSequenzData_IO.IOList.Count;
				}
			}
			return iMax;
		}

		/// <summary>
		/// Value of IO entry iIONumber of each frame, in list order (0 where a frame has none).
		/// </summary>
		public ArrayList GetSequenzData_IOList_IntValues( int iIONumber )
		{
			ArrayList oaValues = new ArrayList();
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData_IOData itfIOData = GetIOData( oEntry, iIONumber );
					oaValues.Add( ( itfIOData != null && itfIOData.Value != null ) ? Convert.ToInt32( itfIOData.Value ) : 0 );
				}
			}
			return oaValues;
		}

		public string GetSequenzData_IOList_Name( int iIONumber )
		{
			lock ( m_oaArrayList.SyncRoot )
			{
				foreach ( object oEntry in m_oaArrayList )
				{
					ISequenzData_IOData itfIOData = GetIOData( oEntry, iIONumber );
					if ( itfIOData != null )
						return itfIOData.Name;
				}
			}
			return "";
		}

		private static ISequenzData_IOData GetIOData( object oEntry, int iIONumber )
		{
			ISequenzData_IO itfSequenzData_IO = oEntry as ISequenzData_IO;
			if ( itfSequenzData_IO == null || itfSequenzData_IO.IOList == null || iIONumber < 0 || iIONumber >= itfSequenzData_IO.IOList.Count )
				return null;
			return itfSequenzData_IO.IOList[iIONumber] as ISequenzData_IOData;
		}
		#endregion

		#region Events

		public event EventHandler ListContentChanged;
		protected void ListContentChanged_Raise()
		{
			EventHandler oHandler = ListContentChanged;
			if ( oHandler != null )
				oHandler( this, null );
		}

		public event EventHandler DisplayStyleChanged;
		protected void DisplayStyleChanged_Raise()
		{
			EventHandler oHandler = DisplayStyleChanged;
			if ( oHandler != null )
				oHandler( this, null );
		}
		#endregion

		#region Decoding

		/// <summary>
		/// Adds the frames in baData (payload or whole telegram, layout at the top of this file).
		/// False when a frame record is malformed or its image unusable.
		/// </summary>
		public bool AppendData( byte[] baData )
		{
			return DecodeData( baData, false );
		}

		/// <summary>
		/// The frames in baData become the whole content of the list.
		/// </summary>
		public bool SetData( byte[] baData )
		{
			lock ( m_oaArrayList.SyncRoot )
			{
				DisposeEntries( m_oaArrayList );
				m_oaArrayList.Clear();
				m_baPendingData = new byte[0];
			}
			return DecodeData( baData, false );
		}

		/// <summary>
		/// Decodes the frames in baData and adds them. With bReplaceContent the frames decoded now
		/// replace the former content (live data: the list holds the newest frame(s) only).
		/// </summary>
		public bool DecodeData( byte[] baData, bool bReplaceContent )
		{
			if ( baData == null )
				return false;

			byte[] baPayload = StripTelegrams( baData );
			ArrayList oaNewData = new ArrayList();
			bool bResult = true;
			lock ( m_oaArrayList.SyncRoot )
			{
				byte[] baBuffer = baPayload;
				if ( m_baPendingData != null && m_baPendingData.Length > 0 )
				{
					baBuffer = new byte[m_baPendingData.Length + baPayload.Length];
					Array.Copy( m_baPendingData, 0, baBuffer, 0, m_baPendingData.Length );
					Array.Copy( baPayload, 0, baBuffer, m_baPendingData.Length, baPayload.Length );
				}

				int iPos = 0;
				try
				{
					while ( baBuffer.Length - iPos >= 4 )
					{
						uint uiRecordLength = BitConverter.ToUInt32( baBuffer, iPos );
						if ( uiRecordLength > (uint)( baBuffer.Length - iPos ) )
							break;		// Rest folgt mit dem nächsten Aufruf
						oaNewData.Add( DecodeFrame( baBuffer, iPos, (int)uiRecordLength ) );
						iPos += (int)uiRecordLength;
					}
					m_baPendingData = new byte[baBuffer.Length - iPos];
					Array.Copy( baBuffer, iPos, m_baPendingData, 0, m_baPendingData.Length );
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Device_SequenzDataList.DecodeData: " + e.Message );
					m_baPendingData = new byte[0];
					bResult = false;
				}

				if ( bReplaceContent && oaNewData.Count > 0 )
				{
					DisposeEntries( m_oaArrayList );
					m_oaArrayList.Clear();
				}
				m_oaArrayList.AddRange( oaNewData );
				if ( oaNewData.Count > 0 )
					m_bModifiedFlag = true;
			}
			if ( oaNewData.Count > 0 )
				ListContentChanged_Raise();
			return bResult;
		}

		/// <summary>
		/// One frame record at iPos of length iLength into a new Device_SequenzData; its image goes
		/// to the data file when one is open, else into memory.
		/// </summary>
		private Device_SequenzData DecodeFrame( byte[] baBuffer, int iPos, int iLength )
		{
			if ( iLength < FRAME_MIN_LENGTH )
				throw new InvalidDataException( "frame record shorter than " + FRAME_MIN_LENGTH + " bytes" );
			BinaryReader oReader = new BinaryReader( new MemoryStream( baBuffer, iPos, iLength, false ) );
			oReader.ReadUInt32();
			long lCounter = oReader.ReadInt64();
			long lTime = oReader.ReadInt64();
			long lDuration = oReader.ReadInt64();
			long lTimeToTrigger = oReader.ReadInt64();
			uint uiImageType = oReader.ReadUInt32();
			uint uiImageFormat = oReader.ReadUInt32();
			int iQuality = oReader.ReadInt32();
			uint uiIOCount = oReader.ReadUInt32();
			if ( (long)FRAME_MIN_LENGTH + 12L * uiIOCount > iLength )
				throw new InvalidDataException( "IO entries run past the frame record" );

			Device_SequenzData oData = new Device_SequenzData( this );
			oData.Counter = lCounter;
			oData.Time = new DateTime( lTime, DateTimeKind.Local );
			oData.TimeSpan_Duration = new TimeSpan( lDuration );
			oData.TimeSpan_TimeToTrigger = new TimeSpan( lTimeToTrigger );
			oData.ImageType = uiImageType;
			oData.ImageFormat = uiImageFormat;
			oData.ImageQuality = iQuality;
			for ( uint i = 0; i < uiIOCount; i++ )
			{
				ushort usiID = oReader.ReadUInt16();
				byte bySubIndex = oReader.ReadByte();
				oReader.ReadByte();		// used type (digital / analog): the value is held as int either way
				long lValue = oReader.ReadInt64();
				oData.IOList.Add( new Device_SequenzData_IOData( usiID, bySubIndex, (int)lValue, String.Format( "{0:x4}.{1:x2}", usiID, bySubIndex ) ) );
			}
			uint uiImageLength = oReader.ReadUInt32();
			if ( (long)FRAME_MIN_LENGTH + 12L * uiIOCount + uiImageLength != iLength )
				throw new InvalidDataException( "frame record length does not match its contents" );
			oData.SetImage( oReader.ReadBytes( (int)uiImageLength ) );
			return oData;
		}

		/// <summary>
		/// Returns the payload(s) when baData is one or more whole telegrams (8-character name
		/// "-X......", length at offset 22 = data length + 4), else baData itself.
		/// </summary>
		private static byte[] StripTelegrams( byte[] baData )
		{
			if ( !IsTelegramAt( baData, 0 ) )
				return baData;
			MemoryStream oPayload = new MemoryStream();
			int iPos = 0;
			while ( iPos < baData.Length && IsTelegramAt( baData, iPos ) )
			{
				int iL = (int)BitConverter.ToUInt32( baData, iPos + 22 );
				oPayload.Write( baData, iPos + TELEGRAM_HEADER_LENGTH, iL - 4 );
				iPos += TELEGRAM_HEADER_LENGTH + iL;
			}
			oPayload.Write( baData, iPos, baData.Length - iPos );
			return oPayload.ToArray();
		}

		private static bool IsTelegramAt( byte[] baData, int iPos )
		{
			if ( baData.Length - iPos < TELEGRAM_HEADER_LENGTH + 4 || baData[iPos] != (byte)'-' )
				return false;
			for ( int i = 1; i < 8; i++ )
			{
				char c = (char)baData[iPos + i];
				if ( !( ( c >= 'A' && c <= 'Z' ) || ( c >= '0' && c <= '9' ) || c == '_' ) )
					return false;
			}
			uint uiL = BitConverter.ToUInt32( baData, iPos + 22 );
			return uiL >= 4 && (long)uiL <= (long)( baData.Length - iPos - TELEGRAM_HEADER_LENGTH );
		}
		#endregion

		#region Image process and display / export settings

		/// <summary>
		/// Rotates / flips the image as eProcess names it (names as in RotateFlipType). The result is
		/// a processed clone that replaces oImage (libgdiplus leaves a flip undone on a bitmap made
		/// with new Bitmap(Image), as the frames hand it over).
		/// </summary>
		public void ImageProcess( ref Bitmap oImage, eImageProcess eProcess )
		{
			if ( oImage == null || eProcess == eImageProcess.RotateNoneFlipNone )
				return;
			Bitmap oProcessed = (Bitmap)oImage.Clone();
			oProcessed.RotateFlip( (RotateFlipType)Enum.Parse( typeof( RotateFlipType ), eProcess.ToString() ) );
			oImage.Dispose();
			oImage = oProcessed;
		}

		public eImageProcess DisplayImage_Process
		{
			get { return m_eDisplayImage_Process; }
			set
			{
				if ( m_eDisplayImage_Process != value )
				{
					m_eDisplayImage_Process = value;
					m_bModifiedFlag = true;
					DisplayStyleChanged_Raise();
				}
			}
		}

		public Point ExportData_Pos
		{
			get { return m_oExportData_Pos; }
			set { m_oExportData_Pos = value; }
		}

		/// <summary>
		/// Bits of the exported text block: 1 device name, 2 image number and times, 4 IO values,
		/// 8 camera settings (see Device_SequenzData.ExportData_Draw).
		/// </summary>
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

		/// <summary>
		/// 0 draws the image in the export (see Device_SequenzData.ExportImage_Draw).
		/// </summary>
		public int ExportImage_Style
		{
			get { return m_iExportImage_Style; }
			set { m_iExportImage_Style = value; }
		}
		#endregion

		#region IList

		public object this[int index]
		{
			get { lock ( m_oaArrayList.SyncRoot ) return m_oaArrayList[index]; }
			set
			{
				ISequenzData itfSequenzData = value as ISequenzData;
				if ( itfSequenzData != null )
					itfSequenzData.Initialize( this );
				lock ( m_oaArrayList.SyncRoot ) m_oaArrayList[index] = value;
				m_bModifiedFlag = true;
				ListContentChanged_Raise();
			}
		}

		public int Add( object value )
		{
			ISequenzData itfSequenzData = value as ISequenzData;
			if ( itfSequenzData != null )
				itfSequenzData.Initialize( this );
			int iIndex;
			lock ( m_oaArrayList.SyncRoot ) iIndex = m_oaArrayList.Add( value );
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
			return iIndex;
		}

		public void Insert( int index, object value )
		{
			ISequenzData itfSequenzData = value as ISequenzData;
			if ( itfSequenzData != null )
				itfSequenzData.Initialize( this );
			lock ( m_oaArrayList.SyncRoot ) m_oaArrayList.Insert( index, value );
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}

		public void Remove( object value )
		{
			lock ( m_oaArrayList.SyncRoot ) m_oaArrayList.Remove( value );
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}

		public void RemoveAt( int index )
		{
			lock ( m_oaArrayList.SyncRoot ) m_oaArrayList.RemoveAt( index );
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}

		public void RemoveRange( int index, int count )
		{
			lock ( m_oaArrayList.SyncRoot ) m_oaArrayList.RemoveRange( index, count );
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}

		/// <summary>
		/// Removes and disposes all frames; the data file keeps its content.
		/// </summary>
		public void Clear()
		{
			lock ( m_oaArrayList.SyncRoot )
			{
				DisposeEntries( m_oaArrayList );
				m_oaArrayList.Clear();
				m_baPendingData = new byte[0];
			}
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}

		public bool Contains( object value )
		{
			lock ( m_oaArrayList.SyncRoot ) return m_oaArrayList.Contains( value );
		}

		public int IndexOf( object value )
		{
			lock ( m_oaArrayList.SyncRoot ) return m_oaArrayList.IndexOf( value );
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
			get { return false; }
		}

		public void CopyTo( Array array, int index )
		{
			lock ( m_oaArrayList.SyncRoot ) m_oaArrayList.CopyTo( array, index );
		}

		public IEnumerator GetEnumerator()
		{
			return m_oaArrayList.GetEnumerator();
		}
		#endregion
	}
}
