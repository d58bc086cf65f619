/*
 * Implements a device plugin module that the host drives in a fixed order: InitializePlugIn stores
 * paths and translations and creates the UI managers, OpenPlugIn builds the tree, tabs and output
 * page and loads the saved project, and ClosePlugIn saves, tears down the UI and deletes temporary
 * and unlisted files. The module owns one active multi-sequence, whose device manager stands for
 * the live network, and an archive list of recorded multi-sequences. Both are saved by
 * binary-serializing the module itself into the project folder, while an XML info file lists the
 * project and device plugin files. Import methods add archive entries from another project file, a
 * raw recording or a file of concatenated JPEG images. Once m_bOpenPlugIn_ErrorFlag is set by a
 * failed open, save or file check, the lifecycle, save and UI methods return early, so a failed
 * project stays inert until it is closed.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Web.Mail;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using Zallevia.Common;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

using Zallevia.Common.HelpSupport;

using Zallevia.TORNETOR.Interfaces.Gui;
using Zallevia.TORNETOR.Interfaces.PlugInInterface;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	////######################################################################
	//// class PlugInModule_SBOX_M Definition
	////######################################################################
	[Serializable()]
	public partial class PlugInModule_SBOX_M : IDevicePlugInModule, IDevicePlugInModule_SBOX_M, IHelp_Host, IHelp_Provider, ITranslation_Host, ITranslation_Provider, ISerializable, IDisposable
	{
		////######################################################################
		//// member variables
		////######################################################################
		private MenuToolbarCtrl_Manager	m_oMenuToolbarCtrl_Manager	= null;
		/// <summary>
		/// The three UI managers are created together in InitializePlugIn and stay null until then;
		/// OpenPlugIn returns early and GenerateBasicControls and GenerateOutputPage throw while
		/// any of them is null.
		/// </summary>
		private TreeCtrl_Manager m_oTreeCtrl_Manager	= null;
		private TabCtrl_Manager m_oTabCtrl_Manager		= null;

		/// <summary>
		/// Set in InitializePlugIn from the assembly that contains this class and exposed read-only
		/// through ExecutingAssembly and ExecutingAssemblyVersion.
		/// </summary>
		private Assembly m_oExecutingAssembly			= null;
		private Version m_ExecutingAssemblyVersion		= null;

		/// <summary>
		/// Family and project paths are joined to file names by plain concatenation throughout,
		/// e.g. ProjectPath + "clip_0.sbov", so both must end with a directory separator; both are
		/// set by InitializePlugIn, and the project path also by OnRepositoryChanged.
		/// </summary>
		private string m_strFamilyPath					= "";
		private string m_strProjectPath					= "";
		/// <summary>
		/// Set from the host's instance name and later by SetNetworkName; it also names the
		/// per-network temp folder and appears in every notification text.
		/// </summary>
		private string m_strNetworkName					= "";

		/// <summary>
		/// Derived as the name's hash plus the current time's hash, both cast to ulong, so
		/// re-initializing with the same name still yields a different ID; it is serialized and
		/// restored with the project.
		/// </summary>
		private ulong m_ulNetworkID						= 0;
		/// <summary>
		/// The Language property replaces a null or empty value with "DE" both when read and when
		/// set.
		/// </summary>
		private string m_strLanguage						= "DE";

		/// <summary>
		/// Replaced by CreateTranslationSupport; while it is null, the one-argument Translate
		/// returns an empty string.
		/// </summary>
		private TranslationTable m_oTranslationTable		= null;

		/// <summary>
		/// Supplied by OpenPlugIn; while it is null, the host rename request in SetNetworkName and
		/// the output-window message in UserInformationService_Write are skipped.
		/// </summary>
		private DelegateSendFrameWorkCommand m_dgtSendFrameWorkCommand = null;
		private Object m_dgtDynamicHelpDelegate			= null;
		/// <summary>
		/// Recreated by CreateHelpSupport; AddHelpSupport and RemoveHelpSupport do nothing while it
		/// is null.
		/// </summary>
		private Zallevia.Common.HelpSupport.Help.CHelp m_oHelpSupport	= null;
		/// <summary>
		/// File version of the entry executable, read in the constructor; InitializePlugIn and
		/// OpenPlugInFile compare its original file name and its major, minor and build parts to
		/// choose temp-folder mode and the progress-window path.
		/// </summary>
		protected FileVersionInfo m_oFrameworkVersion		= null;

		/// <summary>
		/// The active multi-sequence holds the devices of the live network, reached through
		/// ActiveDeviceManager; the archive holds recorded sequences. Both are serialized with the
		/// module and replaced wholesale when a project is opened.
		/// </summary>
		private MultiSequenz m_oActiveMultiSequenz		= null;
		private MultiSequenzList m_oMultiSequenzArchive	= null;
		/// <summary>
		/// Null until InitializePlugIn or LoadPreferences assigns it; SavePreferences and
		/// UserInformationService_Write test for null before using it.
		/// </summary>
		private Preferences m_oPreferences				= null;

		/// <summary>
		/// Lists project files and device plugin files; UpdateSavedProjectFiles rebuilds it on each
		/// save and successful open, OpenPlugInFile_Worker replaces it from the .sboi file, and
		/// both delete routines keep files whose names it contains.
		/// </summary>
		private XMLProjectInfo m_oProjectInfo			= new XMLProjectInfo();

		/// <summary>
		/// Public delegate fields rather than events; they are raised through
		/// ActiveMultiSequenzChanged_Raise and MultiSequenzArchiveChanged_Raise, which test for
		/// null first.
		/// </summary>
		public EventHandler ActiveMultiSequenzChanged		= null;
		public EventHandler MultiSequenzArchiveChanged	= null;

		/// <summary>
		/// Kept so ClosePlugIn can unhook the two selection handlers that OpenPlugIn attached to
		/// the host's tab control.
		/// </summary>
		private ITabControl m_oFrameTabCtrl				= null;

		/// <summary>
		/// Decided once in InitializePlugIn from the host executable and its version;
		/// TempFileFolderPath creates its folder only while this is true, and the raw import passes
		/// it on to the new data list.
		/// </summary>
		private bool m_bUseTempFileFolder				= false;
		
		
		////======================================================================
		//// Constructor
		////======================================================================
		public PlugInModule_SBOX_M()
		:base()
		{
			// Reads the file version of the process entry executable, i.e. the host, not of this
			// assembly, so the later version checks test the host program.
			Trace.WriteLine("Constructor was called PlugInModule_SBOX_M()");
			Assembly oAssembly = Assembly.GetEntryAssembly();
			m_oFrameworkVersion = FileVersionInfo.GetVersionInfo(oAssembly.Location);
		}
		////======================================================================
		//// Destructor
		////======================================================================
		~PlugInModule_SBOX_M()
		{
			// The finalizer only writes a trace line and releases nothing.
			Trace.WriteLine("Destructor was called ~PlugInModule_SBOX_M()");
		}
		////======================================================================
		//// Static Constructor
		////======================================================================
		static PlugInModule_SBOX_M()
		{
			// Runs once before the class is first used: the directory of this assembly is appended
			// to the application domain's private probing path, so assemblies lying next to the
			// plugin can be resolved by name.
			FileInfo fiExecutablePath = new FileInfo(Assembly.GetExecutingAssembly().Location);
			// Skipped when the assembly was loaded from the global assembly cache or its location
			// yields an empty directory name.
			if (fiExecutablePath.DirectoryName.Length > 0 && !Assembly.GetExecutingAssembly().GlobalAssemblyCache)
			{
				AppDomain.CurrentDomain.AppendPrivatePath(fiExecutablePath.DirectoryName);
			}
			return;
		}
		/// <summary>
		/// Recursion guard for LoadAssembly_Resolver: it counts nested resolve calls and is reset
		/// after a successful load and before the error is thrown.
		/// </summary>
		private static int m_iLoadAssembly_Resolver_ReentrantCounter = 0;

		//######################################################################
		// IDisposable Interface
		//######################################################################
		public void Dispose()
		{
			// Dispose only traces and, in the error state, waits 200 ms; sequences, controls and
			// temp files are released by ClosePlugIn.
			Trace.WriteLine("PlugInModule_SBOX_M is Disposing() ");
			if (OpenPlugIn_ErrorFlag) System.Threading.Thread.Sleep(200);
		}

		//######################################################################
		// ISerializable Interface
		//######################################################################
		protected PlugInModule_SBOX_M(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// Deserialization constructor used by BinaryFormatter; field initializers still run,
			// so m_oProjectInfo is a fresh object and both sequence fields start as null before
			// Deserialize fills them. Paths, managers and the framework version are not set on an
			// instance built this way.
			Deserialize(oSerInfo, oStrmContext);
		}
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// ISerializable entry point; everything written comes from Serialize, so each value
			// added there also needs a matching read in Deserialize.
			Serialize(oSerInfo, oStrmContext);
		}
        
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// Only four values are persisted: name, ID and the two sequence graphs. Paths,
			// preferences, managers and the project file list are not in the stream and are
			// rebuilt by InitializePlugIn and OpenPlugIn.
			oSerInfo.AddValue("NetworkName", m_strNetworkName);
			oSerInfo.AddValue("NetworkID", m_ulNetworkID);
			oSerInfo.AddValue("ActiveMultiSequenz", m_oActiveMultiSequenz);
			oSerInfo.AddValue("MultiSequenzArchive", m_oMultiSequenzArchive);
		}
        
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bRetVal = true;
			try
			{
				// Each value is read in its own try block, so one missing entry falls back to a
				// default without losing the others; the method returns false when any entry was
				// missing, which the constructor above does not check.
				m_strNetworkName = oSerInfo.GetString("NetworkName");
			}
			catch (SerializationException e)
			{
				Trace.WriteLine(e.ToString());
				m_strNetworkName = "unbenannt";
				bRetVal = false;
			}
			try
			{
				m_ulNetworkID = oSerInfo.GetUInt64("NetworkID");
			}
			catch (SerializationException e)
			{
				Trace.WriteLine(e.ToString());
				m_ulNetworkID = 0;
				bRetVal = false;
			}
			try
			{
				// Closes and disposes a sequence already held before replacing it; on a freshly
				// deserialized instance the field is still null, so this only matters when
				// Deserialize runs on a live object.
				if (m_oActiveMultiSequenz != null)
				{
					m_oActiveMultiSequenz.CloseMultiSequenz();
					m_oActiveMultiSequenz.Dispose();
					m_oActiveMultiSequenz = null;
				}
				m_oActiveMultiSequenz = (MultiSequenz)oSerInfo.GetValue("ActiveMultiSequenz", typeof(MultiSequenz));
			}
			catch (SerializationException e)
			{
				Trace.WriteLine(e.ToString());
				// A missing entry leaves an empty MultiSequenz bound to this module instead of
				// null, so callers can always walk its lists.
				m_oActiveMultiSequenz = new MultiSequenz(this);
				bRetVal = false;
			}
			try
			{
				if (m_oMultiSequenzArchive != null)
				{
					m_oMultiSequenzArchive.ClosePlugIn();
					m_oMultiSequenzArchive.Dispose();
					m_oMultiSequenzArchive = null;
				}
				m_oMultiSequenzArchive = (MultiSequenzList)oSerInfo.GetValue("MultiSequenzArchive", typeof(MultiSequenzList));
			}
			catch (SerializationException e)
			{
				Trace.WriteLine(e.ToString());
				// Same fallback for the archive: an empty list owned by this module.
				m_oMultiSequenzArchive = new MultiSequenzList(this);
				bRetVal = false;
			}
			return bRetVal;
		}

		//######################################################################
		// IDevicePlugInModule Methods
		//######################################################################
		public void Initialize(IDevicePlugInModule_SBOX_M itfPlugInModule, IProgressCallback itfProgressCallback)
		{
			// Rebinds the sequences to the given module after deserializing or importing: the
			// active sequence is initialized with true, then the archive list, each step advancing
			// the progress callback by one. Callers in this class pass this.
			if (itfPlugInModule == null)
				throw new ArgumentNullException("IDevicePlugInModule_SBOX_M itfPlugInModule"
					, "PlugInModule_SBOX_M(): Initialize was called with null reference"
					);


			if (m_oActiveMultiSequenz != null) m_oActiveMultiSequenz.Initialize(itfPlugInModule, true);
			if (itfProgressCallback != null) itfProgressCallback.Increment(1);

			if (m_oMultiSequenzArchive != null) m_oMultiSequenzArchive.Initialize(itfPlugInModule);
			if (itfProgressCallback != null) itfProgressCallback.Increment(1);

			// Raised so listeners re-read ActiveMultiSequenz and its device manager after
			// rebinding; the archive event is not raised here.
			ActiveMultiSequenzChanged_Raise(new EventArgs());
			return;
		}

		public void UpdateSavedProjectFiles()
		{
			// Rebuilds the file list from scratch: the two fixed project files, then every file
			// each sequence data list reports, made relative by deleting the ProjectPath text from
			// it. Example: ProjectPath "C:\Proj\" and "C:\Proj\clip_0.sbov" give "clip_0.sbov"; a
			// path outside the project folder keeps its full text.
			ProjectInfo.ProjectFiles_Clear();
			ProjectInfo.DevicePlugInFiles_Clear();

			ProjectInfo.ProjectFiles_Add("SBOx-M Network.sbop");
			ProjectInfo.ProjectFiles_Add("SBOx-M Network.sboi");
			
			// The active sequence and every archive entry are walked the same way; null archive
			// entries and single sequences without a data list are skipped.
			foreach (SingleSequenz oSingleSequenz in ActiveMultiSequenz.SingleSequenzList)
			{	
				ISequenzDataList oSequenzDataList = oSingleSequenz.SequenzDataList;
				if (oSequenzDataList != null)
				{
					
					System.Collections.Specialized.StringCollection oProjectFiles = oSequenzDataList.GetProjectFiles();
					foreach(string strProjectFile in oProjectFiles)
					{
						string strRelatvePath = strProjectFile.Replace(ProjectPath, "");
						ProjectInfo.ProjectFiles_Add(strRelatvePath);
					}
					
					// Version 0101 data lists report their own device plugin files; any other list
					// whose type comes from an assembly with the V0100 marker in its full name
					// maps to that assembly's DLL and translation table names, and all remaining
					// lists add no device files.
					ISequenzDataList_V0101 oSequenzDataList_V0101 = oSequenzDataList as ISequenzDataList_V0101;
					if (oSequenzDataList_V0101 != null)
					{
						ProjectInfo.DevicePlugInFiles_Add(oSequenzDataList_V0101.GetDevicePlugInFiles());
					}
					else
					{
						Type oType = oSequenzDataList.GetType();
						if (oType.Assembly.FullName.IndexOf("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100") >= 0)
						{
							ProjectInfo.DevicePlugInFiles_Add("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.dll");
							ProjectInfo.DevicePlugInFiles_Add("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.TranslationTable.xml");
						}
					}				
				}
			}
			foreach (MultiSequenz oMultiSequenz in MultiSequenzArchive)
			{	
				if (oMultiSequenz != null)
				{
					foreach (SingleSequenz oSingleSequenz in oMultiSequenz.SingleSequenzList)
					{	
						ISequenzDataList oSequenzDataList = oSingleSequenz.SequenzDataList;
						if (oSequenzDataList != null)
						{
							System.Collections.Specialized.StringCollection oProjectFiles = oSequenzDataList.GetProjectFiles();
							foreach(string strProjectFile in oProjectFiles)
							{
								string strRelatvePath = strProjectFile.Replace(ProjectPath, "");
								ProjectInfo.ProjectFiles_Add(strRelatvePath);
							}

							ISequenzDataList_V0101 oSequenzDataList_V0101 = oSequenzDataList as ISequenzDataList_V0101;
							if( oSequenzDataList_V0101 != null)
							{
								ProjectInfo.DevicePlugInFiles_Add(oSequenzDataList_V0101.GetDevicePlugInFiles());
							}
							else
							{
								Type oType = oSequenzDataList.GetType();
								if (oType.Assembly.FullName.IndexOf("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100") >= 0)
								{
									ProjectInfo.DevicePlugInFiles_Add("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.dll");
									ProjectInfo.DevicePlugInFiles_Add("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.TranslationTable.xml");
								}
							}				
						}

					}
				}
			}
		}
		
		public int SavePlugInFile(bool bUseProgressDlg)
		{
			// Returns 0 without saving in the error state. Playback on the visible archive record
			// is stopped before serializing and restarted only after a successful save. Any
			// nonzero worker result becomes 1 and sets the error flag, which blocks later saves,
			// opens and UI calls.
			if (OpenPlugIn_ErrorFlag) return 0;

			int iRetVal = (int)0;
			Cursor crsrSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			bool bPlayerOn = false;
			// Index 0 asks the tab manager for the archive record currently shown; with no archive
			// tab open the result is null and no player is stopped.
			MultiSequenz oVisibleMultiSequenz = TabCtrl_Manager.TabPage_ArchiveRecord_GetVisibleMultiSequenz(0);
			if( oVisibleMultiSequenz != null )
			{
				Play_ManagerCtrl oPlay_ManagerCtrl = oVisibleMultiSequenz.Play_ManagerCtrl as Play_ManagerCtrl;
				if( oPlay_ManagerCtrl != null )
				{
					bPlayerOn = oPlay_ManagerCtrl.IsPlayerOn;
					oPlay_ManagerCtrl.StopPlayer();
				}
			}

			// With bUseProgressDlg the worker is started through a ProgressWindow and the result
			// is read back from its ProcessResult; otherwise the worker runs inline and returns
			// the code directly.
			if (bUseProgressDlg)
			{
				ProgressWindow oProgressWindow = null;
				oProgressWindow = new ProgressWindow(this, this);
				oProgressWindow.Text = Translate("DialogTitle.Save","Speichern");
				oProgressWindow.AllowAbort = false;
				oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(SavePlugInFile_Worker)
					, ThreadPriority.Normal
					, "SavePlugInFile_Worker"
					);
				iRetVal = (int)oProgressWindow.ProcessResult;
			}
			else
			{
				// The worker returns a boxed int; the is-check keeps iRetVal at 0 if anything else
				// came back.
				object oRetVal = (int)SavePlugInFile_Worker(null, null);
				if (oRetVal is int) iRetVal = (int)oRetVal;
			}
			// The cursor is restored before the error return, so a failed save does not leave the
			// wait cursor showing.
			Cursor.Current = crsrSavedCursor;

			if (iRetVal != (int)0)
			{
				m_bOpenPlugIn_ErrorFlag = true;
				return 1;
			}

			if (bPlayerOn)
			{
				oVisibleMultiSequenz = TabCtrl_Manager.TabPage_ArchiveRecord_GetVisibleMultiSequenz(0);
				if( oVisibleMultiSequenz != null )
				{
					Play_ManagerCtrl oPlay_ManagerCtrl = oVisibleMultiSequenz.Play_ManagerCtrl as Play_ManagerCtrl;
					if( oPlay_ManagerCtrl != null )
					{
						oPlay_ManagerCtrl.StartPlayer();
					}
				}
			}
			return (0);
		}

		public object SavePlugInFile_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			// Serializes the whole module with BinaryFormatter to the fixed .sbop file in
			// ProjectPath, then rebuilds the project file list, deletes .sbov files no longer
			// listed, writes the .sboi info file and copies missing device plugin files from the
			// family folder into the project folder. Returns 1 when the list update or delete
			// throws or a FileNotFoundException escapes, otherwise 0.
			object oRetVal = (int)0;
			if (itfProgressCallback != null) 
				itfProgressCallback.ProcessResult = oRetVal;

			Cursor crsrSavedCursor = Cursor.Current;
			
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				string strFilePath = ProjectPath + "SBOx-M Network.sbop";
				BinaryFormatter oTmpSerializationEngine = new BinaryFormatter();
				// The module serializes itself; GetObjectData decides which fields go into the
				// stream.
				PlugInModule_SBOX_M oPlugInModule = this;

				// Full assembly names, including version, culture and key, are recorded for every
				// serialized type.
				oTmpSerializationEngine.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;

                
				bool bUseProgressMonitor = true; //use progress dlg
				if (itfProgressCallback == null) bUseProgressMonitor = false;
                
				if (bUseProgressMonitor)
				{
					//Estimate the size of the serialized data and setup Progress
					long lEstimatedFileSize = 100000;
					// The progress range is estimated before writing: the previous file's length
					// plus 10,000 bytes, or 100,000 bytes when no file exists yet. Example: a
					// previous file of 2,000,000 bytes gives 2,010,000 and a wrapper block size of
					// 2,010,000 / 50 = 40,200 bytes, about one fiftieth of the range.
					FileInfo oTmpStreamInfo = new FileInfo(strFilePath);
					if (oTmpStreamInfo.Exists) 
						lEstimatedFileSize = oTmpStreamInfo.Length+10000;

					// File.Create truncates the old project file, so the size estimate above has
					// to be taken first.
					FileStream oTmpFileStream = File.Create(strFilePath);
					Stream_ProgressWrapper oTmpStreamWrapper = new Stream_ProgressWrapper(oTmpFileStream, lEstimatedFileSize/50);
			
					itfProgressCallback.Begin(0, lEstimatedFileSize);
					itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.SaveProject","Speichere Projekt: {0} ..."),this.NetworkName));
					itfProgressCallback.AllowAbort = false;

					// The progress handler is attached only for the duration of the serialization;
					// removing it with a new delegate works because delegates compare equal by
					// target and method.
					oTmpStreamWrapper.IOBlockFinished += new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);
                    
					//Serialize to the Stream_ProgressWrapper
					try
					{
						oTmpSerializationEngine.Serialize(oTmpStreamWrapper, oPlugInModule);
						oTmpFileStream.Flush();
						oTmpFileStream.Close();
					}
					catch (SerializationException e)
					{
						Trace.WriteLine(e.ToString());
						oRetVal = (int)2;
					}
					oTmpFileStream = null;

					oTmpStreamWrapper.IOBlockFinished -= new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);

				}
				else
				{
					//Serialize to the Stream directly
					try
					{
						// Without a progress callback the module is written straight to the file,
						// and here any exception, not only SerializationException, is caught and
						// traced.
						FileStream oTmpFileStream = File.Create(strFilePath);
						oTmpSerializationEngine.Serialize(oTmpFileStream, oPlugInModule);
						oTmpFileStream.Flush();
						oTmpFileStream.Close();
						oTmpFileStream = null;
					}
					catch (Exception e)
					{
						Trace.WriteLine(e.ToString());
						oRetVal = (int)2;
					}
				}
                
				// A full garbage collection is forced after serializing the sequence graphs.
				GC.Collect();

				try
				{
					// The list must be rebuilt before DeleteUnusedRecordArchiveFiles, which
					// deletes every .sbov file not in it; a failure sets the error flag and
					// returns 1 without writing the .sboi file.
					UpdateSavedProjectFiles();
					DeleteUnusedRecordArchiveFiles();
				}
				catch (Exception e)
				{
					Trace.WriteLine("SavePlugInFile(): UpdateSavedProjectFiles threw exception: " + e.Message);
					m_bOpenPlugIn_ErrorFlag = true;
					return (int)1;
				}
				
				try
				{
					//Store info on project file and plugin file names (not really required)
					FileInfo oXMLProjectFile = new FileInfo(ProjectPath + "SBOx-M Network.sboi");
					// Each listed device plugin file is copied from FamilyPath to ProjectPath only
					// if it exists in the family folder and not yet in the project folder; errors
					// in this block are traced and leave the result at 0.
					XMLProjectInfo.WriteProjectInfo(oXMLProjectFile, ProjectInfo);

					//Copy the required device plugin files to the project folder
					foreach (string strDevicePlugInFile in ProjectInfo.DevicePlugInFiles)
					{
						FileInfo fiPluginInProjectFolder = new FileInfo(ProjectPath + strDevicePlugInFile);
						FileInfo fiPluginInFamilyFolder = new FileInfo(FamilyPath + strDevicePlugInFile);
						if (fiPluginInFamilyFolder.Exists && !fiPluginInProjectFolder.Exists)
						{
							fiPluginInFamilyFolder.CopyTo(fiPluginInProjectFolder.FullName);
						}
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine("XMLProjectInfo(): XMLProjectInfo threw exception: " + e.Message);
				}
			}
			catch (FileNotFoundException e)
			{
				Trace.WriteLine(e.ToString());

				m_bOpenPlugIn_ErrorFlag = true;
				return (int)1;
			}
			finally
			{
				// Runs on every exit from the try, including the early return of 1, so the
				// progress callback is always ended.
				if (itfProgressCallback != null) itfProgressCallback.End();
			}
			Cursor.Current = crsrSavedCursor;
			return (int)0; 
		}
		
		public int OpenPlugInFile()
		{
			// Returns 5 at once in the error state. Otherwise it loads the project through
			// OpenPlugInFile_Worker, verifies every device, builds device and archive controls and
			// refreshes the UI; any nonzero result sets the error flag and is mapped to a message
			// by OpenPlugIn.
			if (OpenPlugIn_ErrorFlag) return (int)5; // ERROR_INVALID_ACCESS

			int iRetVal = (int)0;
			Cursor crsrSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			ProgressWindow oProgressWindow = null;

			// The progress window is used only when InitializePlugIn recognized the host
			// executable and its version is 1.0 with build below 10, e.g. 1.0.9; for 1.0.10, 1.1
			// or another host the worker runs inline without a progress callback.
			if (IsFrameworkTORNETOR
				&& 
				m_oFrameworkVersion.FileMajorPart==1
				&&
				m_oFrameworkVersion.FileMinorPart==0
				&&
				m_oFrameworkVersion.FileBuildPart<10
				)
			{
				oProgressWindow = new ProgressWindow(this, this);
				oProgressWindow.Text = Translate("DialogTitle.Open", "Öffnen");
				oProgressWindow.AllowAbort = false;
				oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(OpenPlugInFile_Worker)
					, ThreadPriority.Normal
					, "OpenPlugInFile_Worker"
					);
				iRetVal = (int)oProgressWindow.ProcessResult;
			}
			else
			{
				object oRetVal = (int)OpenPlugInFile_Worker(null, null);
				if (oRetVal is int) iRetVal = (int)oRetVal;
			}
			
			if (iRetVal == (int)0)
			{
				bool bIsOpenPlugInFileVerified = true;

				// Each device in the loaded network must be supported by the device manager and
				// have application type ID 0x01; any failure gives 3, and then no device or
				// archive controls are built.
				foreach (IDevice oDevice in ActiveDeviceManager)
				{
					if (!ActiveDeviceManager.IsDeviceSupported((IDevice_NetworkProperties)oDevice))
					{
						bIsOpenPlugInFileVerified = false;
						iRetVal = (int)3;
					}
					if (((IDevice_NetworkProperties)oDevice).ApplicationTypeID != 0x01)
					{
						bIsOpenPlugInFileVerified = false;
						iRetVal = (int)3;
					}
				}
				if (bIsOpenPlugInFileVerified)
				{
					// Settings tabs are built for every device of the active sequence; archive
					// entries all get tree nodes, but only the first (i == 0) also gets a tab
					// page, so a large archive opens with a single archive tab.
					int iCount = m_oActiveMultiSequenz.SingleSequenzList.Count;
					for (int i = 0; i < iCount; i++)
					{
						AddDeviceSettingsControls(m_oActiveMultiSequenz.SingleSequenzList[i]);
					}
					iCount = m_oMultiSequenzArchive.Count;
					for (int i = 0; i < iCount; i++)
					{
						AddArchiveRecordControls(m_oMultiSequenzArchive[i], i == 0);
					}
				}

				// The progress window is ended before the UI refresh and the change events that
				// follow.
				if (oProgressWindow != null) oProgressWindow.End();
				UpdateControls();
				ActiveMultiSequenzChanged_Raise(new EventArgs());
				MultiSequenzArchiveChanged_Raise(new EventArgs());
				// The saved file list is rebuilt only on full success; after a failed device check
				// the list read from the .sboi file is kept.
				if (iRetVal == (int)0)
					UpdateSavedProjectFiles();
			}
			else
			{
				if (oProgressWindow != null) oProgressWindow.End();
			}
			if(iRetVal != (int)0)
				m_bOpenPlugIn_ErrorFlag = true;
			
			Cursor.Current = crsrSavedCursor;
			return iRetVal;
		}

		public object OpenPlugInFile_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			// Loads the project in two steps: the .sboi info file, whose failures are only traced,
			// then the binary .sbop module file. Codes: 0 success, 1 .sbop missing or
			// FileNotFoundException, 2 SerializationException escaping to the outer catch, 4 other
			// IOException, 5 any other exception, 6 no usable module deserialized, 7 user
			// cancelled the size prompt.
			object oRetVal = (int)0;
			if (itfProgressCallback != null) 
				itfProgressCallback.ProcessResult = oRetVal;

			Cursor crsrSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				FileInfo oTmpFileInfo;

				try
				{
					// A null result is replaced by an empty XMLProjectInfo; if reading throws, the
					// previous object is kept and the error is only traced.
					oTmpFileInfo = new FileInfo(ProjectPath + "SBOx-M Network.sboi");
					m_oProjectInfo = XMLProjectInfo.ReadProjectInfo(oTmpFileInfo);
					if (m_oProjectInfo == null)
					{
						m_oProjectInfo = new XMLProjectInfo();
					}
					else
					{
						//Copy device plugin files that are missing in the family folder from the project folder
						foreach(string strDevicePlugInFile in ProjectInfo.DevicePlugInFiles)
						{
							// On open, files flow opposite to saving: each listed device plugin
							// file missing from the family folder is copied there from the project
							// folder, so device files stored with the project become available in
							// the family folder.
							FileInfo fiPluginInProjectFolder = new FileInfo(ProjectPath + strDevicePlugInFile);
							FileInfo fiPluginInFamilyFolder = new FileInfo(FamilyPath + strDevicePlugInFile);
							if( ! fiPluginInFamilyFolder.Exists && fiPluginInProjectFolder.Exists )
							{
								fiPluginInProjectFolder.CopyTo( fiPluginInFamilyFolder.FullName );
							}
						}
					}
				}
				catch(Exception e)
				{
					Trace.WriteLine("OpenPlugInFile_Worker: XMLProjectInfo() " + e.ToString());
				}

                string strFilePath = ProjectPath + "SBOx-M Network.sbop";
				FileInfo oTmpStreamInfo = new FileInfo(strFilePath);

				if (!oTmpStreamInfo.Exists)
				{
					oRetVal = (int)1;
				}

				if ((int)oRetVal == 0)
				{
					PlugInModule_SBOX_M oPlugInModule = null;
					object oSerRetVal = null;

					BinaryFormatter oTmpSerializationEngine = new BinaryFormatter();
					// The binder is asked for every type name in the stream and returns the type
					// to instantiate.
					oTmpSerializationEngine.Binder = new ProjectSerializationBinder();

					bool bUseProgressMonitor = true; //use progress dlg
					if (itfProgressCallback == null) bUseProgressMonitor = false;

					FileStream oTmpFileStream = oTmpStreamInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);

					long lStreamSize = oTmpFileStream.Length;
					// Files over 10,000,000 bytes prompt the user first; Cancel gives 7 and skips
					// deserialization, and the && short-circuit means smaller files never show the
					// prompt.
					if(lStreamSize > 10000000 
						&& 
						System.Windows.Forms.MessageBox.Show(
						Translate("PlugInModule_SBOX_M.OpenPlugIn_Request1",
						"Das zu öffende Projekt ist sehr groß,\r\ndas Öffnen kann daher mehrere Minuten dauern."),
						Translate("DialogTitle.Info","Hinweis"),
						System.Windows.Forms.MessageBoxButtons.OKCancel,
						System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.Cancel
						) 
					{
						oRetVal = (int)7;
					}
					else
					{
						if (bUseProgressMonitor)
						{
							// Progress spans the stream length with a block size of one fiftieth
							// of it; e.g. a 5,000,000-byte file gives 100,000-byte blocks and a
							// range of 0 to 4,999,999.
							Stream_ProgressWrapper oTmpStreamWrapper = new Stream_ProgressWrapper(oTmpFileStream, oTmpFileStream.Length / 50);
						
							itfProgressCallback.Begin(0, oTmpStreamWrapper.Length-1);
							itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.OpeningProject","Öffne Projekt: {0} ..."), this.NetworkName));
							itfProgressCallback.AllowAbort = false;

							oTmpStreamWrapper.IOBlockFinished += new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);
							try
							{
								oSerRetVal = oTmpSerializationEngine.Deserialize(oTmpStreamWrapper);
								if (oSerRetVal == null)
								{
									oRetVal = (int)2;
								}
							}
							catch (SerializationException e)
							{
								Trace.WriteLine(e.ToString());
								oRetVal = (int)2;
							}
							oTmpStreamWrapper.IOBlockFinished -= new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);
						}
						else
						{
							try
							{
								oSerRetVal = oTmpSerializationEngine.Deserialize(oTmpFileStream);
								if (oSerRetVal == null)
								{
									oRetVal = (int)2;
								}
							}
							catch (SerializationException e)
							{
								Trace.WriteLine(e.ToString());
								oRetVal = (int)2;
							}
						}
					}
					// The stream is closed on every path through the if/else above, including the
					// cancel case.
					oTmpFileStream.Flush();
					oTmpFileStream.Close();
					oTmpFileStream = null;
					// Code 2 is let through here, but a failed or null deserialization leaves
					// oSerRetVal null, so the cast below yields null and the result becomes 6.
					if ((int)oRetVal == 0 || (int)oRetVal == 2)
					{
						try
						{
							oPlugInModule = oSerRetVal as PlugInModule_SBOX_M;
							if (oPlugInModule == null) oRetVal = (int)6;
						}
						catch (Exception e)
						{
							Trace.WriteLine(e.ToString());
							oRetVal = (int)6;
						}
					}
					if ((int)oRetVal == 0 || (int)oRetVal == 2)
					{
						if (oPlugInModule != null)
						{
							if (itfProgressCallback != null)
							{
								itfProgressCallback.Begin(0, 3);
								itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ProcessingProject", "Verarbeite Projekt: {0} ..."), this.NetworkName));
							}
							// Only the two sequence graphs are taken from the deserialized module;
							// its name and ID are not copied, and Initialize then rebinds the
							// sequences to this module.
							m_oActiveMultiSequenz = oPlugInModule.m_oActiveMultiSequenz;
							m_oMultiSequenzArchive = oPlugInModule.m_oMultiSequenzArchive;

                            if (itfProgressCallback != null) itfProgressCallback.Increment(1);
							Initialize(this, itfProgressCallback);
							if (itfProgressCallback != null) itfProgressCallback.Increment(1);
						}
					}
				}
				// Forced collection after the temporary module and stream are dropped.
				GC.Collect();
			}
			catch (FileNotFoundException e)
			{
				Trace.WriteLine("OpenPlugInFile_Worker" + e.Message);
				// The catch blocks also copy their code into ProcessResult, which OpenPlugInFile
				// reads on the progress-window path.
				oRetVal = (int)1;
				if (itfProgressCallback != null) itfProgressCallback.ProcessResult = oRetVal;
			}
			catch (SerializationException e)
			{
				Trace.WriteLine("OpenPlugInFile_Worker" + e.Message);
				oRetVal = (int)2;
				if (itfProgressCallback != null) itfProgressCallback.ProcessResult = oRetVal;
			}

			catch (IOException e)
			{
				Trace.WriteLine("OpenPlugInFile_Worker" + e.Message);
				oRetVal = (int)4;
				if (itfProgressCallback != null) itfProgressCallback.ProcessResult = oRetVal;
			}
			catch (Exception e)
			{
				Trace.WriteLine("OpenPlugInFile_Worker" + e.Message);
				oRetVal = (int)5;
				if (itfProgressCallback != null) itfProgressCallback.ProcessResult = oRetVal;
			}
			finally
			{
				if (itfProgressCallback != null) itfProgressCallback.End();
			}
			Cursor.Current = crsrSavedCursor;
			return oRetVal;
		}
        
		public void LoadPreferences(string strFamilyPath)
		{
			// Reads the module's preferences from a fixed .sbos file in the given family folder,
			// then lets each UI manager load its own. A missing or zero-length file keeps the
			// current preferences; a corrupt one, or a failure opening it, replaces them with
			// defaults.
			if (OpenPlugIn_ErrorFlag) return;

			try
			{
				FileInfo oTmpFileInfo = new FileInfo(strFamilyPath + @"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Preferences.sbos");

				if (oTmpFileInfo.Exists)
				{					
					FileStream oTmpFileStream = oTmpFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);

					BinaryFormatter oTmpSerializationEngine = new BinaryFormatter();

					Preferences oTmpPreferences = null;
					if (oTmpFileStream.Length > 0)
					{
						try
						{
							oTmpPreferences = (Preferences)oTmpSerializationEngine.Deserialize(oTmpFileStream);
						}
						catch (SerializationException ex)
						{
							Trace.WriteLine(ex.ToString());
							Trace.Write("Preferences Deserialisierung fehlgeschlagen");
							oTmpPreferences = new Preferences();
						}
					}
			
					oTmpFileStream.Flush();
					oTmpFileStream.Close();
					oTmpFileStream = null;

					if (oTmpPreferences != null) m_oPreferences = oTmpPreferences;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				m_oPreferences = new Preferences();
				Trace.Write("Preferences Fileöffnen oder Deserialisierung fehlgeschlagen");
			}

			// Manager preferences load even when the module's own file failed; the managers must
			// exist, which holds when this is called from GenerateBasicControls.
			m_oTabCtrl_Manager.LoadPreferences(strFamilyPath);
			m_oTreeCtrl_Manager.LoadPreferences(strFamilyPath);
			m_oMenuToolbarCtrl_Manager.LoadPreferences(strFamilyPath);

			GC.Collect();
		}

		public void SavePreferences(string strFamilyPath)
		{
			// Counterpart of LoadPreferences: the managers save first, then the module's
			// preferences are binary-serialized to the same .sbos file; errors are only traced.
			// Skipped in the error state or when preferences were never created.
			if (OpenPlugIn_ErrorFlag) return;
			if (m_oPreferences == null) return; //something went wrong during init, m_oPreferences has not been aloocated

			m_oTabCtrl_Manager.SavePreferences(strFamilyPath);
			m_oTreeCtrl_Manager.SavePreferences(strFamilyPath);
			m_oMenuToolbarCtrl_Manager.SavePreferences(strFamilyPath);

			try
			{
				FileStream oTmpFileStream = null;

				FileInfo oTmpFileInfo = new FileInfo(strFamilyPath + @"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Preferences.sbos");
				// Creates the file when missing, otherwise opens the existing file for writing
				// from position 0 without truncating it.
				if (oTmpFileInfo.Exists == false)
					oTmpFileStream = oTmpFileInfo.Create();
				else
					oTmpFileStream = oTmpFileInfo.OpenWrite();

				BinaryFormatter oTmpSerializationEngine = new BinaryFormatter();
				oTmpSerializationEngine.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;

				oTmpSerializationEngine.Serialize(oTmpFileStream, m_oPreferences);
				oTmpFileStream.Flush();
				oTmpFileStream.Close();
				oTmpFileStream = null;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			GC.Collect();
		}

		public bool InitializePlugIn(string sProjectPlugInDevicePath
			, string sApplicationDeviceFamilyPath
			, string sDeviceInstanceName
			, ref System.Drawing.Image[] imgPlugInImages
			, int iPlugInImageStartIndex
			)
		{
			// First lifecycle call: stores paths and instance name, derives the network ID, loads
			// translations, checks that project files are writable, then picks temp-folder mode
			// and creates preferences, empty sequences and the three UI managers. Returns false
			// when translation or the file check failed; only the file check also sets the error
			// flag and shows a message. In the error state it waits 200 ms and returns false.
			if (OpenPlugIn_ErrorFlag)
			{
				System.Threading.Thread.Sleep(200);
				return false;
			}

			bool bReturnValue = true;

			m_strProjectPath = sProjectPlugInDevicePath;
			m_strFamilyPath = sApplicationDeviceFamilyPath;
			m_strNetworkName = sDeviceInstanceName;

			// The name's hash and the current time's hash are added as ulong values; because the
			// time part changes between calls, the same name gives a different ID each time.
			m_ulNetworkID = (ulong)m_strNetworkName.GetHashCode() + (ulong)System.DateTime.Now.GetHashCode();

			m_oExecutingAssembly = Assembly.GetExecutingAssembly();
			m_ExecutingAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;

			string strTranslationTableFile = m_strFamilyPath + @"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TranslationTable.xml";
			// Translation is set up before CheckPlugInFiles so that its error message below is
			// already translated; a failed table load shows its own message box and only makes the
			// method return false.
			if (!CreateTranslationSupport(strTranslationTableFile))
			{
				bReturnValue = false;
			}

			// CheckPlugInFiles needs ProjectPath to be an existing folder and fails if any .sbop
			// or .sbov file in it cannot be opened for reading and writing.
			if (!CheckPlugInFiles())
			{
				bReturnValue = false;
				m_bOpenPlugIn_ErrorFlag = true;
				string strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error4"
					, "Konnte Projekt nicht erfolgreich öffnen. Einige der Dateien sind schreibgeschützt oder werden momentan von einem anderen Programm verwendet."
					);
				strErrorMsg = strErrorMsg + "\r\n" + Translate("PlugInModule_SBOX_M.OpenPlugIn_Error_UserClose", "Bitte schliessen Sie das Projekt wieder.");

				MessageBox.Show(strErrorMsg, Translate("DialogTitle.Error", "Fehler").ToString());
			}
			//###################################################################
			if (bReturnValue)
			{
				// Temp-folder mode by host: the recognized host executable with version below 1,
				// or 1.0 with build below 10 (e.g. 0.9 or 1.0.9), uses the temp folder; that host
				// from 1.0.10 on (e.g. 1.0.10 or 1.2.0) accesses project files directly; any other
				// host always uses the temp folder.
				if (m_oFrameworkVersion.OriginalFilename == "ZalleviaConfigurationTool.exe")
				{
                    m_bIsFrameworkTORNETOR = true;

                    bool bUseDirectProjectFileAccess = true;
                    if(m_oFrameworkVersion.FileMajorPart<1)
                    {
                        bUseDirectProjectFileAccess = false;
                    }
                    if(m_oFrameworkVersion.FileMajorPart==1 
                        && m_oFrameworkVersion.FileMinorPart==0
                        && m_oFrameworkVersion.FileBuildPart<10
                        )
                    {
                        bUseDirectProjectFileAccess = false;
                    }

                    if (bUseDirectProjectFileAccess == false)
                    {
                        m_bUseTempFileFolder = true;
                    }
                    else
                    {
                        m_bUseTempFileFolder = false;
                    }
				}
				else
				{
					m_bIsFrameworkTORNETOR = false;
					m_bUseTempFileFolder = true;
				}

				// Created only when every step above succeeded; otherwise the managers stay null
				// and OpenPlugIn returns without building anything.
				m_oPreferences = new Preferences();
				m_oActiveMultiSequenz = new MultiSequenz(this);
				m_oMultiSequenzArchive = new MultiSequenzList(this);

				m_oMenuToolbarCtrl_Manager = new MenuToolbarCtrl_Manager(this);
				m_oTreeCtrl_Manager = new TreeCtrl_Manager(this);
				m_oTabCtrl_Manager  = new TabCtrl_Manager(this);

				m_oTreeCtrl_Manager.LoadImages(ref imgPlugInImages, iPlugInImageStartIndex);

				// Raised once so listeners see the new empty active sequence and archive.
				ActiveMultiSequenzChanged_Raise(new EventArgs());
				MultiSequenzArchiveChanged_Raise(new EventArgs());
			}

			return bReturnValue;
		}

		public void OpenPlugIn(ITabControl tbcFrameWorkTab
			, string sTabCaption
			, ITabControl tbcOutputTab
			, System.Windows.Forms.TreeNode trnHardwareDeviceTreeNode
			, IMenuCommand mnuOnline
			, IToolControl tblToolBar
			, DelegateSendFrameWorkCommand dgtSendFrameWorkCommand
			, Object dgtDynamicHelpDelegate
			)
		{
			// Second lifecycle call: stores host delegates and help, hooks the host tab control,
			// builds the plugin's tree, tabs and output page, then opens the saved project if its
			// .sbop file exists. On any failure the error flag is set and the exception is
			// rethrown to the host; a failed project load first resets to empty sequences and
			// shows a translated message.
			if (OpenPlugIn_ErrorFlag)
			{
				System.Threading.Thread.Sleep(200);
			}
			else
			{
				try
				{
					if (m_oTreeCtrl_Manager == null || m_oTabCtrl_Manager == null || m_oMenuToolbarCtrl_Manager == null) return;

					m_dgtSendFrameWorkCommand = dgtSendFrameWorkCommand;
					m_dgtDynamicHelpDelegate = dgtDynamicHelpDelegate;
					// Help content is read from a Help subfolder of the family folder;
					// CreateHelpSupport disposes any earlier help object.
					CreateHelpSupport(m_strFamilyPath + @"Help\Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Help.xml", m_strFamilyPath + @"Help");

					m_oFrameTabCtrl = tbcFrameWorkTab;
					// These handlers switch the activation state of all three managers when the
					// plugin's own host tab is entered or left; ClosePlugIn removes them.
					m_oFrameTabCtrl.SelectionChanged += new SelectTabHandler(this.OnChangedSelectedPluginTab);
					m_oFrameTabCtrl.SelectionChanging += new SelectTabHandler(this.OnChangingSelectedPluginTab);

					GenerateBasicControls(tbcFrameWorkTab, sTabCaption, trnHardwareDeviceTreeNode, mnuOnline, tblToolBar);

					GenerateOutputPage(tbcOutputTab);
					// Display updates stay off while the project loads, so UpdateControls and
					// DisplayUpdate_Raise do nothing until they are re-enabled below.
					SetEnableDisplayUpdate(false);

					string strProjectFile = ProjectPath + "SBOx-M Network.sbop";
					FileInfo oTmpFileInfo = new FileInfo(strProjectFile);
					if (oTmpFileInfo.Exists)
					{
						int iRetVal = OpenPlugInFile();
						if (iRetVal != ((int)0))
						{
							m_bOpenPlugIn_ErrorFlag = true;
							// After a failed load the half-loaded sequences are closed and
							// disposed and replaced by empty ones, and listeners are notified
							// before the message appears.
							if (m_oMultiSequenzArchive != null)
							{
								m_oMultiSequenzArchive.ClosePlugIn();
								m_oMultiSequenzArchive.Dispose();
								m_oMultiSequenzArchive = null;
							}
							if (m_oActiveMultiSequenz != null)
							{
								m_oActiveMultiSequenz.CloseMultiSequenz();
								m_oActiveMultiSequenz.Dispose();
								m_oActiveMultiSequenz = null;
							}
							m_oMultiSequenzArchive = new MultiSequenzList(this);
							m_oActiveMultiSequenz = new MultiSequenz(this);
							ActiveMultiSequenzChanged_Raise(new EventArgs());
							MultiSequenzArchiveChanged_Raise(new EventArgs());
	                    

							string strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error", "Konnte Projekt nicht öffnen.");
							// Codes come from OpenPlugInFile: 1 project file missing, 2
							// serialization error, 3 unsupported device, 4 I/O error, 5 error
							// state or other exception, 6 no usable project content, 7 user
							// cancelled the size prompt.
							switch (iRetVal)
							{
								case (int) 1: //1	ERROR_FILE_NOT_FOUND
									strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error1", "Konnte Projekt nicht erfolgreich öffnen. Projektdateien fehlen");
									break;
								case (int) 2: // ERROR_FILE_CORRUPT
									strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error2", "Konnte Projekt nicht erfolgreich öffnen. Inkompatible oder fehlende Plugin- bzw. Gerätedateien");
									break;
								case (int) 3: // ERROR_REVISION_MISMATCH
									strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error3", "Konnte Projekt nicht erfolgreich öffnen. Enthaltene Geräte erforden eine neuere Version des TORNETOR PlugIns");
									break;
								case (int) 4: // ERROR_NO_SYSTEM_RESOURCES
									strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error4", "Konnte Projekt nicht erfolgreich öffnen. Einige der Dateien sind schreibgeschützt oder werden momentan von einem anderen Programm verwendet.");
									break;

								case (int) 6:
									strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error6"
										, "Konnte Projekt nicht erfolgreich öffnen. Projekt wurde mit einer anderen Version erstellt.\r\nErstellen Sie ein neues, leeres Projekt und importieren das gewählte Projekt\r\nDie Aufnahmen aus dem gewählten Projekt werden dabei konvertiert.");
									break;
                                
								case (int) 7: // ERROR_CANCELLED
									// For a cancel the specific text is empty, but the close
									// request below is still appended, so the box shows only that
									// line.
									strErrorMsg = "";
									break;
                                
								default:
									strErrorMsg = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error", "Konnte Projekt nicht erfolgreich öffnen.");
									break;
							}
							strErrorMsg = strErrorMsg + "\r\n" + Translate("PlugInModule_SBOX_M.OpenPlugIn_Error_UserClose", "Bitte schliessen Sie das Projekt wieder.");
							SetEnableDisplayUpdate(true);
							MessageBox.Show(strErrorMsg, Translate("DialogTitle.Error", "Fehler").ToString());

							// Thrown after the message so the host sees the failure; the outer
							// catch sets the error flag again and rethrows it.
							throw new Exception(strErrorMsg);
                        
						}
					}
					SetEnableDisplayUpdate(true);
					UpdateControls();
					// Cleared after loading so the freshly opened project does not count as
					// modified.
					ModifiedFlag = false;

					string strInformationOutputPage = Translate("InformationService.PlugInOpen","PlugIn wurde geöffnet");
					string strInformationSubject = strInformationOutputPage;
					string strInformationBody = strInformationOutputPage;

					// Announces the start through the user information service, which writes to
					// the host output window and, depending on preferences, sends mail and appends
					// to the log.
					UserInformationService_Write(eUserInformationServiceType.ProgramStartStop, strInformationOutputPage, strInformationSubject, strInformationBody, null);
				}
				catch (Exception e)
				{
					m_bOpenPlugIn_ErrorFlag = true;
					throw e;
				}

			}
		}

		protected bool CheckPlugInFiles()
		{
			// Returns true for a folder without .sbop or .sbov files. Each such file is opened
			// with read and write access while sharing only reading, which fails for read-only
			// files and for files another process holds open for writing; the loop condition stops
			// at the first failure.
			bool bRetVal = true;
			DirectoryInfo oTmpDirInfo = new DirectoryInfo(ProjectPath);
			FileInfo[] oFileInfoArray = oTmpDirInfo.GetFiles();
			for (int i = 0; (i < oFileInfoArray.Length) && (bRetVal != false); i++)
			{
				if (oFileInfoArray[i] != null && oFileInfoArray[i].Exists)
				{
					if (oFileInfoArray[i].Extension == ".sbop" 
						|| oFileInfoArray[i].Extension == ".sbov"
						)
					{
						try
						{
							FileStream oFileStream = oFileInfoArray[i].Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
							if (!oFileStream.CanRead || !oFileStream.CanWrite) bRetVal = false;
							oFileStream.Flush();
							oFileStream.Close();
							oFileStream = null;
						}
						catch
						{
							bRetVal = false;
						}
					}
				}
			}
			return bRetVal;
		}
        
		/// <summary>
		/// Once true, the lifecycle, save and UI methods of this class return early, several of
		/// them after a 200 ms pause; the property has no setter, so only code inside the class
		/// sets it.
		/// </summary>
		protected bool m_bOpenPlugIn_ErrorFlag = false;
		public bool OpenPlugIn_ErrorFlag 
		{ 
			get { return m_bOpenPlugIn_ErrorFlag; } 
		} // no set here!
		
		/// <summary>
		/// Set in InitializePlugIn from the host executable's original file name; it starts as
		/// true.
		/// </summary>
		protected bool m_bIsFrameworkTORNETOR = true;
		public bool IsFrameworkTORNETOR
		{
			get { return m_bIsFrameworkTORNETOR; } 
		}

		public FileVersionInfo FrameworkVersion
		{
			get { return m_oFrameworkVersion; } 
		}
        
		public void GenerateBasicControls(ITabControl tbcFrameWorkTab
			, string sTabCaption
			, System.Windows.Forms.TreeNode trnHardwareDeviceTreeNode
			, IMenuCommand mnuOnline
			, IToolControl tblToolBar
			)
		{
			// Requires InitializePlugIn to have created all three managers and throws otherwise.
			// Builds three fixed pages, each a tree node plus a tab page linked through the node's
			// tag, hosting a docked content control with help attached.
			if (OpenPlugIn_ErrorFlag) return;
			if (m_oMenuToolbarCtrl_Manager == null) throw new System.ArgumentNullException("MenuToolbarCtrl_Manager m_oMenuToolbarCtrl_Manager", "PlugInModule_SBOX_M:GenerateBasicControls(): Method was called without InitializePlugIn called before");
			if (m_oTreeCtrl_Manager == null) throw new System.ArgumentNullException("TreeCtrl_Manager m_oTreeCtrl_Manager", "PlugInModule_SBOX_M:GenerateBasicControls(): Method was called without InitializePlugIn called before");
			if (m_oTabCtrl_Manager == null) throw new System.ArgumentNullException("TabCtrl_Manager m_oTabCtrl_Manager", "PlugInModule_SBOX_M:GenerateBasicControls(): Method was called without InitializePlugIn called before");

			System.Diagnostics.Trace.Write("Initialisiere Haupt-Controls in GenerateBasicControls()\r\n");
			m_oMenuToolbarCtrl_Manager.InitializeMenuToolbarCtrl_Manager(mnuOnline, tblToolBar);
			m_oTreeCtrl_Manager.InitializeTreeCtrl_Manager(trnHardwareDeviceTreeNode);
			m_oTabCtrl_Manager.InitializeTabCtrl_Manager(tbcFrameWorkTab);

			m_oTabCtrl_Manager.GenerateFramePlugInTab_SBOX_M(sTabCaption);

			string strCaption;
			string strImageKey;

			Zallevia.Common.HelpSupport.Help.CTreeNode newTreeNodeHelp = null;
			System.Windows.Forms.TabPage newTabPage = null;
			
			System.Diagnostics.Trace.Write("Erstelle Network Tab & Tree\r\n");
			strCaption = Translate("CommonTitle.Network", "Kamera-Netzwerk");
			strImageKey = "TreeNode_DeviceNetworkCtrl";
			// AddTreeNode returns the help-aware node that AddTabPage then links to its page; the
			// network page is also registered as the main page.
			newTreeNodeHelp = m_oTreeCtrl_Manager.AddTreeNode(strCaption, strImageKey, eTreeCtrlImageIndex.Network_Online, null);
			newTabPage = m_oTabCtrl_Manager.AddTabPage(strCaption, eTabCtrlImageIndex.Network_Online, newTreeNodeHelp);
			newTabPage.Name = "OTab_DeviceNetworkCtrl";
			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(newTreeNodeHelp, new TreeNodeTag(newTabPage));
			m_oTreeCtrl_Manager.SetTreeNode_NetworkManager(newTreeNodeHelp);
			m_oTabCtrl_Manager.SetTabPage_Main(newTabPage);
			m_oTabCtrl_Manager.SetTabPage_NetworkManager(newTabPage);
			//Create Content
			{
				// Each content control is added to its page, docked to fill it, and gets help
				// support together with the page.
				Device_NetworkCtrl oNetworkCtrl = new Device_NetworkCtrl(this);
				newTabPage.Controls.Add(oNetworkCtrl);
				oNetworkCtrl.Parent = newTabPage;
				oNetworkCtrl.Dock = DockStyle.Fill;
				oNetworkCtrl.Show();

				AddHelpSupport(newTabPage);
				AddHelpSupport(oNetworkCtrl);
			}
    


			System.Diagnostics.Trace.Write("Erstelle Record Tab & Tree\r\n");
			strCaption = Translate("CommonTitle.RecordControl","Aufnahmesteuerung");
			strImageKey = "TreeNode_RecordManagerCtrl";
			newTreeNodeHelp = m_oTreeCtrl_Manager.AddTreeNode(strCaption, strImageKey, eTreeCtrlImageIndex.Record_Manager, null);
			newTabPage = m_oTabCtrl_Manager.AddTabPage(strCaption, eTabCtrlImageIndex.Record_Manager, newTreeNodeHelp);
			newTabPage.Name = "OTab_RecordManagerCtrl";
			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(newTreeNodeHelp, new TreeNodeTag(newTabPage));
			m_oTreeCtrl_Manager.SetTreeNode_RecordManager(newTreeNodeHelp);
			m_oTabCtrl_Manager.SetTabPage_RecordManager(newTabPage);
			//Create Content
			{
				Record_ManagerCtrl oRecordManagerCtrl = new Record_ManagerCtrl(this);
				newTabPage.Controls.Add(oRecordManagerCtrl);
				oRecordManagerCtrl.Parent = newTabPage;
				oRecordManagerCtrl.Dock = DockStyle.Fill;
				oRecordManagerCtrl.Show();

				AddHelpSupport(newTabPage);
				AddHelpSupport(oRecordManagerCtrl);
			}
    
    
			System.Diagnostics.Trace.Write("Erstelle Aufnahmearchiv Tab & Tree\r\n");
			strCaption = Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
			strImageKey = "TreeNode_RecordArchiveCtrl";
			newTreeNodeHelp = m_oTreeCtrl_Manager.AddTreeNode(strCaption, strImageKey, eTreeCtrlImageIndex.Record_Archive, null);
			newTabPage = m_oTabCtrl_Manager.AddTabPage(strCaption, eTabCtrlImageIndex.Record_Archive, newTreeNodeHelp);
			newTabPage.Name = "OTab_RecordArchiveCtrl";
			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(newTreeNodeHelp, new TreeNodeTag(newTabPage));
			m_oTreeCtrl_Manager.SetTreeNode_ArchiveManager(newTreeNodeHelp);
			m_oTabCtrl_Manager.SetTabPage_ArchiveManager(newTabPage);
			//Create Content
			{
				Record_ArchiveCtrl oRecordArchiveCtrl = new Record_ArchiveCtrl(this);
				newTabPage.Controls.Add(oRecordArchiveCtrl);
				oRecordArchiveCtrl.Parent = newTabPage;
				oRecordArchiveCtrl.Dock = DockStyle.Fill;
				oRecordArchiveCtrl.Show();

				AddHelpSupport(newTabPage);
				AddHelpSupport(oRecordArchiveCtrl);
			}

			// Tab event handlers are attached only after all three pages exist, and the network
			// page is selected first.
			m_oTabCtrl_Manager.AddEventHandlers();
			m_oTabCtrl_Manager.SelectTabPage_NetworkManager();

			// Preferences load last so each manager applies them to controls that already exist.
			LoadPreferences(m_strFamilyPath);
		}

		public void ClosePlugIn(bool bSaveChanges)
		{
			// Tears down in a fixed order: network offline, optional save, gather temp file names,
			// unhook host tab events, close sequences, remove the UI, dispose the archive, delete
			// files, then announce and save preferences. Each step has its own try block so one
			// failure does not stop the rest. In the error state it only waits 200 ms and returns,
			// so nothing is saved or deleted.
			if (OpenPlugIn_ErrorFlag) 
			{
				System.Threading.Thread.Sleep(200);
				return;
			}

			Cursor crsrSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				bool bProjectDeleteAllowed = true;

				try
				{
					// Going offline comes first, while the device manager still exists; a failure
					// is traced and the close continues.
					if (ActiveDeviceManager != null 
						&& ActiveDeviceManager.NetworkState == eDeviceManager_NetworkState.Online
						)
						ActiveDeviceManager.SetNetworkOffline(false);
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): SetNetworkOffline threw exception: " + e.Message);
				}

				// A failed or throwing save forbids DeleteUnusedProjectFiles below, so files the
				// project may still reference are kept.
				if (bSaveChanges)
				{
					try
					{
						if (SavePlugInFile(false) != 0)
							bProjectDeleteAllowed = false;
					}
					catch (Exception e)
					{
						Trace.WriteLine("ClosePlugIn(): SavePlugInFile threw exception: " + e.Message);
						bProjectDeleteAllowed = false;
					}
				}
				// Temp file names are collected while the sequences are still open, since they are
				// closed and the archive disposed before the deletes run; a failure here also
				// forbids deleting project files.
				StringCollection oTempFileNameCollection = new StringCollection();
				try
				{
					foreach (SingleSequenz oSingleSequenz in ActiveMultiSequenz.SingleSequenzList)
					{	
						StringCollection oTempFiles = oSingleSequenz.SequenzDataList.GetTempFiles();
						foreach(string strTempFile in oTempFiles)
						{
							oTempFileNameCollection.Add(strTempFile);
						}
					}
					foreach (MultiSequenz oMultiSequenz in MultiSequenzArchive)
					{	
						if (oMultiSequenz != null)
						{
							foreach (SingleSequenz oSingleSequenz in oMultiSequenz.SingleSequenzList)
							{	
								StringCollection oTempFiles = oSingleSequenz.SequenzDataList.GetTempFiles();
								foreach(string strTempFile in oTempFiles)
								{
									oTempFileNameCollection.Add(strTempFile);
								}							
							}
						}
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): Geathering of project files threw exception: " + e.Message);
					bProjectDeleteAllowed = false;
				}
				
				try
				{
					// Removal with new delegate instances works because delegates compare equal by
					// target and method.
					m_oFrameTabCtrl.SelectionChanged -= new SelectTabHandler(this.OnChangedSelectedPluginTab);
					m_oFrameTabCtrl.SelectionChanging -= new SelectTabHandler(this.OnChangingSelectedPluginTab);
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): Remove m_oFrameTabCtrl Eventhandlers threw exception: " + e.Message);
				}
	            
				// From here on UpdateControls and DisplayUpdate_Raise return at once.
				SetEnableDisplayUpdate(false);

				try
				{
					if (m_oActiveMultiSequenz != null) m_oActiveMultiSequenz.CloseMultiSequenz();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): m_oActiveMultiSequenz.CloseMultiSequenz() threw exception: " + e.Message);
				}

				try
				{
					if (m_oMultiSequenzArchive != null) m_oMultiSequenzArchive.ClosePlugIn();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): m_oMultiSequenzArchive.ClosePlugIn() threw exception: " + e.Message);
				}

                
				try
				{
					// UI teardown order: tab event handlers, tab pages, output pages, tree, the
					// plugin's host tab, then menus and toolbar.
					m_oTabCtrl_Manager.RemoveEventHandlers();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): m_oTabCtrl_Manager.RemoveEventHandlers() threw exception: " + e.Message);
				}

				try
				{
					m_oTabCtrl_Manager.DeleteTabControls();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): m_oTabCtrl_Manager.DeleteTabControls() threw exception: " + e.Message);
				}
				
				try
				{
					m_oTabCtrl_Manager.DeleteOutputPages();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): m_oTabCtrl_Manager.DeleteOutputPages() threw exception: " + e.Message);
				}

				try
				{
					m_oTreeCtrl_Manager.DeleteTreeView();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): m_oTreeCtrl_Manager.DeleteTreeView() threw exception: " + e.Message);
				}

				try
				{
                    m_oTabCtrl_Manager.RemoveFramePlugInTab_SBOX_M();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn():m_oTabCtrl_Manager.RemoveFramePlugInTab_SBOX_M() threw exception: " + e.Message);
				}
                
				try
				{
					m_oMenuToolbarCtrl_Manager.DeleteMenuToolbarControls();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn():m_oMenuToolbarCtrl_Manager.DeleteMenuToolbarControls threw exception: " + e.Message);
				}

				try
				{
					// Only the archive is disposed here; the active sequence was closed above but
					// is not disposed.
					if (m_oMultiSequenzArchive != null) m_oMultiSequenzArchive.Dispose();
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): m_oMultiSequenzArchive.Dispose() threw exception: " + e.Message);
				}

				try
				{
					//Delete temp files
					if (bProjectDeleteAllowed)
					{
						// DeleteUnusedProjectFiles may ask about unknown file extensions and
						// records the answers in Preferences, which the SavePreferences call at
						// the end persists.
						DeleteUnusedProjectFiles();
					}
	                
					// Temp file names are resolved against TempFileFolderPath, whose getter
					// recreates the folder in temp mode; the folder is then deleted recursively
					// with anything left in it.
					foreach(string strTmpFileName in oTempFileNameCollection)
					{
						FileInfo oTmpFileInfo = new FileInfo(TempFileFolderPath + strTmpFileName);
						if (oTmpFileInfo.Exists )
						{
							try
							{
								oTmpFileInfo.Delete();
							}
							catch (System.Exception ex)
							{
								Trace.WriteLine("Delete file failed with exception " + ex.ToString());
							}
						}
					}

					if (TempFileFolderPath.Length>0)
					{
						DirectoryInfo oTmpDirInfo = new DirectoryInfo(TempFileFolderPath);
						if (oTmpDirInfo.Exists)
						{
							try
							{
								oTmpDirInfo.Delete(true);
							}
							catch (System.Exception ex)
							{
								Trace.WriteLine("Delete file failed with exception " + ex.ToString());
							}
						}
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine("ClosePlugIn(): Delete temp files threw exception: " + e.Message);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("ClosePlugIn threw exception: " + e.Message);
			}
			finally
			{
				Cursor.Current = crsrSavedCursor;
			}

			// The announcement and the preference save run after the finally, even when an earlier
			// step threw.
			string strInformationOutputPage = Translate("InformationService.PlugInClose","PlugIn wurde geschlossen");
			string strInformationSubject = strInformationOutputPage;
			string strInformationBody = strInformationOutputPage;

			UserInformationService_Write(eUserInformationServiceType.ProgramStartStop, strInformationOutputPage, strInformationSubject, strInformationBody, null);
			
			SavePreferences(m_strFamilyPath);
		}


		protected void DeleteUnusedProjectFiles()
		{
			// Walks the top level of ProjectPath and sorts each file whose name ProjectInfo does
			// not contain by extension: protected extensions are kept, deletable ones are removed,
			// and an unknown extension is put to the user, the answer being added to one of the
			// two Preferences lists. Example: two unlisted .tmp files raise one question, and
			// answering Yes deletes both.
			DirectoryInfo oTmpDirInfo = new DirectoryInfo(ProjectPath);
			FileInfo[] oFileInfoArray = oTmpDirInfo.GetFiles();
			for (int i = 0; i < oFileInfoArray.Length; i++)
			{
				if( ! ProjectInfo.Contains(oFileInfoArray[i].Name) )
				{
					Trace.WriteLine("File " + oFileInfoArray[i].FullName + " is not in Project, checking if delete is required");
					
					string strTmpFileExtension = oFileInfoArray[i].Extension;
					if( Preferences.ProtectedFileExtensions.Contains(strTmpFileExtension) )
					{
						//File is explicitly protected, it may not be deleted
					}
					else
					{
						if( ! Preferences.DeleteableFileExtensions.Contains(strTmpFileExtension) )
						{
							//ask for deletion of file that is unknown to the plugin
							string strMsg = string.Format(
								Translate("PlugInModule_SBOX_M.ClosePlugIn_Request1"
								, "Beim Schliessen des Projekts wurden im Projektverzeichnis Dateien vom Typ '{0}' gefunden.\r\nDiese sind nicht direkt dem Projekt zugeordnet\r\n\r\nSollen Dateien vom Typ '{1}' aus dem Projektverzeichnis gelöscht werden ?")
								,strTmpFileExtension
								,strTmpFileExtension);
							DialogResult oResult = MessageBox.Show(strMsg
								, Translate("DialogTitle.Info", "Hinweis")
								, MessageBoxButtons.YesNo
								, MessageBoxIcon.Question
								);
							if( oResult == DialogResult.Yes )
							{
								Preferences.DeleteableFileExtensions.Add(strTmpFileExtension);
							}
							else 
							{
								Preferences.ProtectedFileExtensions.Add(strTmpFileExtension);
							}
						}
						
						if( Preferences.DeleteableFileExtensions.Contains(strTmpFileExtension) )
						{
							try
							{
								oFileInfoArray[i].Delete();
							}
							catch (System.Exception ex)
							{
								Trace.WriteLine("Delete file failed with exception " + ex.ToString());
							}
							Trace.WriteLine("File " + oFileInfoArray[i].FullName + " deleted from project folder");
						}
					}
				}
			}

		}

		protected void DeleteUnusedRecordArchiveFiles()
		{
			// Deletes, without asking, every top-level .sbov file in ProjectPath that ProjectInfo
			// does not contain; the comparison is exact and case-sensitive, so ".SBOV" files are
			// kept. Failures are traced and the loop continues.
			DirectoryInfo oTmpDirInfo = new DirectoryInfo(ProjectPath);
			FileInfo[] oFileInfoArray = oTmpDirInfo.GetFiles();
			for (int i = 0; i < oFileInfoArray.Length; i++)
			{
				if( ! ProjectInfo.Contains(oFileInfoArray[i].Name) )
				{
					string strTmpFileExtension = oFileInfoArray[i].Extension;
					try
					{
						if ( strTmpFileExtension == ".sbov" )
							oFileInfoArray[i].Delete();
					}
					catch 
					{
						Trace.WriteLine("DeleteUnusedRecordArchiveFiles failed to delete files");
					}
				}
			}

		}

		public void GenerateOutputPage(ITabControl tbcOutputTab)
		{
			if (OpenPlugIn_ErrorFlag) return;
			// Throws when InitializePlugIn has not created the tab manager.
			if (m_oTabCtrl_Manager == null) throw new System.ArgumentNullException("TabCtrl_Manager m_oTabCtrl_Manager", "PlugInModule_SBOX_M:GenerateOutputPage(): Method was called without InitializePlugIn called before");

			m_oTabCtrl_Manager.GenerateOutputPage(tbcOutputTab);
		}


		public ITabPage_DeviceSettings AddDeviceSettingsControls(SingleSequenz oSingleSequenz)
		{	
			// Builds a tree node and a device-settings tab for one device sequence and places the
			// sequence's settings control in it. Returns null in the error state, for null input,
			// or when the sequence already has a settings control, so repeated calls create no
			// duplicates.
			if (OpenPlugIn_ErrorFlag) return null;
			if (oSingleSequenz == null) return null;
			if (oSingleSequenz.SettingsCtrl != null)
			{
				//Controls already available
				return null;
			}

			System.Windows.Forms.TreeNode oTreeNode = null;
			TabPage_DeviceSettings oTabPage_DeviceSettings = null;
			string strCaption = Translate("CommonTitle.Device", "Gerät");
			// The caption is the device's network name when a device exists, otherwise a
			// translated generic title.
			if (oSingleSequenz.Device != null) strCaption = ((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName;
			
			oTreeNode = m_oTreeCtrl_Manager.AddTreeNode_DeviceSettings(strCaption
				, eTreeCtrlImageIndex.DeviceSettings_Online
				, null
				);
			oTabPage_DeviceSettings = m_oTabCtrl_Manager.AddTabPage_DeviceSettings(strCaption
				, oTreeNode
				, oSingleSequenz
				);
			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(oTreeNode, new TreeNodeTag_DeviceSettings(oSingleSequenz, oTabPage_DeviceSettings));
			m_oTreeCtrl_Manager.ExpandTree_Network();
			if (oTabPage_DeviceSettings != null)
			{
				if (oSingleSequenz.SettingsCtrl == null)
				{
					// The settings control is created once, sized to the tab's bounds and then
					// docked to fill it.
					Control oTmpCtrl = oSingleSequenz.ShowSettingsCtrl(oTabPage_DeviceSettings, new Rectangle(oTabPage_DeviceSettings.Location, oTabPage_DeviceSettings.Size));
					if (oTmpCtrl != null)
						oTmpCtrl.Dock = DockStyle.Fill;
				}
				oTabPage_DeviceSettings.Controls.Add(oSingleSequenz.SettingsCtrl);
				oSingleSequenz.SettingsCtrl.Parent = oTabPage_DeviceSettings;
				AddHelpSupport(oTabPage_DeviceSettings);
			}
			return oTabPage_DeviceSettings;
		}
		public void RemoveDeviceSettingsControls(SingleSequenz oSingleSequenz)
		{			
			if (OpenPlugIn_ErrorFlag) return;
			if (oSingleSequenz == null) return;
			
			m_oTabCtrl_Manager.RemoveTabPage_DeviceSettings(oSingleSequenz);
			m_oTreeCtrl_Manager.RemoveTreeNode_DeviceSettings(oSingleSequenz);
		}

        
		public bool ReactivateMultiSequenz(MultiSequenz oMultiSequenz)
		{			
			// Replaces the active sequence with a clone of an archive entry after the user
			// confirms. The network must go offline first; if that fails nothing changes and false
			// is returned. The old active sequence is deleted and disposed, and a network that was
			// online is brought back online with synchronisation type OverrideInDevice.
			if (OpenPlugIn_ErrorFlag) return false;
			if (oMultiSequenz == null) return false;

			if (DialogResult.OK != MessageBox.Show( Translate("PlugInModule_SBOX_M.ReactivateWarning",
				"Beim Reaktivieren einer Aufnahme wird deren Netzwerkkonfiguration\r\nund die Parametereinstellungen der darin enthaltenen Geräte wieder hergestellt.\r\nDabei geht die aktuelle Netzwerkkonfiguration bzw. Parametereinstellungen verloren.\r\n\r\nAufnahme reaktivieren")
				, String.Format( Translate("DialogTitle.ReactivateOf", "Reaktivieren von Aufnahme: {0}"), oMultiSequenz.MultiSequenzName)
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Question
				))
				return false;

			// The online state is read before going offline so it can be restored at the end.
			bool bDeviceManagerNetworkIsOnline = ActiveDeviceManager.NetworkState == eDeviceManager_NetworkState.Online;
			if( ! ActiveDeviceManager.SetNetworkOffline(false) )
				return false; //Setting device offline failed

			MultiSequenz oTmpMultiSequenz = (MultiSequenz)oMultiSequenz.Clone();

			m_oActiveMultiSequenz.DeleteMultiSequenz();
			m_oActiveMultiSequenz.Dispose();
			m_oActiveMultiSequenz = null;
			m_oActiveMultiSequenz = oTmpMultiSequenz;

			// AddDeviceSettingsControls skips sequences that already have a settings control.
			int iDevCount = m_oActiveMultiSequenz.SingleSequenzList.Count;
			for (int i=0; i<iDevCount; i++)
				AddDeviceSettingsControls(m_oActiveMultiSequenz.SingleSequenzList[i]);
			
			ActiveMultiSequenzChanged_Raise(new EventArgs());
			eSynchronisationType oSynchronisationType = eSynchronisationType.OverrideInDevice;
			if (bDeviceManagerNetworkIsOnline) ActiveDeviceManager.SetNetworkOnline(oSynchronisationType);
			return true;
		}
        
		public void MultiSequence_ArchivateActive()
		{			
			if (OpenPlugIn_ErrorFlag) return;
			
			// Copies the active sequence into the archive: the clone is initialized as non-active,
			// its playback window spans the recorded data, and the active sequence's data lists
			// are then cleared. Only a tree node is added, no tab page, and the new entry becomes
			// the archive selection.
			if (m_oActiveMultiSequenz != null && m_oMultiSequenzArchive != null)
			{
                //kopieren
                MultiSequenz oMultiSequenz = null;
                oMultiSequenz = (MultiSequenz)m_oActiveMultiSequenz.Clone();
				if( oMultiSequenz != null )
				{
					oMultiSequenz.Initialize(this, false);

					oMultiSequenz.Play_StartTime = oMultiSequenz.GetRecordData_MinTime();
					oMultiSequenz.Play_StopTime = oMultiSequenz.GetRecordData_MaxTime();
					oMultiSequenz.Play_MarkerTime = oMultiSequenz.Play_StartTime;
					// Play_SpeedShift_TimeSpan is one fiftieth of the playback span: data from
					// 10:00:00 to 10:00:10 gives 10 s / 50 = 0.2 s.
					oMultiSequenz.Play_SpeedShift_TimeSpan = new TimeSpan( (oMultiSequenz.Play_StopTime - oMultiSequenz.Play_StartTime).Ticks / 50);

					// The active lists are cleared only after the clone was made and initialized.
					for (int i=0; i < m_oActiveMultiSequenz.SingleSequenzList.Count; i++)
					{
						SingleSequenz oSingleSequenz = m_oActiveMultiSequenz.SingleSequenzList[i];
						((IList)oSingleSequenz.SequenzDataList).Clear();
					}
					if (oMultiSequenz != null)
					{
						m_oMultiSequenzArchive.Add(oMultiSequenz);
						AddArchiveRecordControls(oMultiSequenz, false);
						m_oMultiSequenzArchive.SelectedMultiSequenz = oMultiSequenz;
					}
				}
			}
		}
        
		public void MultiSequence_ArchivateCopy(MultiSequenz oMultiSequenz)
		{			
			if (OpenPlugIn_ErrorFlag) return;
			
			// Adds a clone of the given sequence to the archive with a tree node but no tab page;
			// unlike MultiSequence_ArchivateActive it leaves the source's data, the playback
			// settings and the archive selection unchanged.
			if (oMultiSequenz != null && m_oMultiSequenzArchive != null)
			{
				MultiSequenz oNewMultiSequence = null;
				oNewMultiSequence = (MultiSequenz)oMultiSequenz.Clone();
				if (oNewMultiSequence != null)
				{
					oNewMultiSequence.Initialize(this, false);
					if (oNewMultiSequence != null)
					{
						m_oMultiSequenzArchive.Add(oNewMultiSequence);
						AddArchiveRecordControls(oNewMultiSequence, false);
					}
				}
			}
		}


		public ITabPage_ArchiveRecord AddArchiveRecordControls(MultiSequenz oMultiSequenz)
		{
			// Shows the given sequence in the archive tab currently visible instead of opening
			// another, by passing that tab's sequence as the one to replace.
			MultiSequenz oVisibleMultiSequenz = m_oTabCtrl_Manager.TabPage_ArchiveRecord_GetVisibleMultiSequenz(0);
			return ReUseArchiveRecordControls(oVisibleMultiSequenz, oMultiSequenz);
		}


		public ITabPage_ArchiveRecord AddArchiveRecordControls(MultiSequenz oMultiSequenz, bool bAddTabPage)
		{
			// Returns null in the error state, for null input, or when a tree node for the
			// sequence exists already. A tree node is then created, and a tab page only when
			// bAddTabPage is true; failures are traced and null is passed on, so the tag may link
			// a node to no page.
			if (OpenPlugIn_ErrorFlag) return null;
			if (oMultiSequenz == null) return null;
			if (m_oTreeCtrl_Manager.GetTreeNode_RecordArchive(oMultiSequenz) != null)
			{
				//Controls already available
				Trace.WriteLine("AddArchiveRecordControls not needed for {0}, since controly exist already" + oMultiSequenz.MultiSequenzName);
				return null;
			}

			Trace.WriteLine("AddArchiveRecordControls for {0}" + oMultiSequenz.MultiSequenzName);
			TreeNode oTreeNode = null;
			try
			{
				oTreeNode = m_oTreeCtrl_Manager.AddTreeNode_RecordArchive(oMultiSequenz.MultiSequenzName
					, eTreeCtrlImageIndex.RecordedArchive_Player
					, null
					);
			}
			catch(System.Exception e)
			{
				oTreeNode = null;
				Trace.WriteLine("AddArchiveRecordControls - AddTreeNode " + e.Message);
			}

			TabPage_ArchiveRecord oTabPage_ArchiveRecord = null;
			if (bAddTabPage)
			{
				try
				{
					oTabPage_ArchiveRecord = m_oTabCtrl_Manager.AddTabPage_ArchiveRecord(oMultiSequenz.MultiSequenzName
						, oTreeNode
						, oMultiSequenz
						);
				}
				catch (System.Exception e)
				{
					oTabPage_ArchiveRecord = null;
					Trace.WriteLine("AddArchiveRecordControls - AddTabPage_ArchiveRecord " + e.Message);
				}
				AddHelpSupport(oTabPage_ArchiveRecord);
			}
			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(oTreeNode, new TreeNodeTag_ArchiveRecord(oMultiSequenz, oTabPage_ArchiveRecord));
			m_oTreeCtrl_Manager.ExpandTree_Archive();
			return oTabPage_ArchiveRecord;	
		}
		public ITabPage_ArchiveRecord ReUseArchiveRecordControls(MultiSequenz oMultiSequenz_Old, MultiSequenz oMultiSequenz_New)
		{
			if (OpenPlugIn_ErrorFlag) return null;
			// Moves the archive display from one sequence to another; returns null in the error
			// state, for a null new sequence or when both are the same. It reuses or creates the
			// new sequence's tree node, asks the tab manager to reuse the old sequence's tab page
			// and adds a page only when that yields nothing, then fixes the node tags and selects
			// the new sequence.
			if (oMultiSequenz_New == null || oMultiSequenz_Old == oMultiSequenz_New) return null;

			Trace.WriteLine("ReUseTabPage_ArchiveRecord for " + oMultiSequenz_New.MultiSequenzName);

			TreeNode oTreeNode = null;
			bool bIsNewTreeNode = false;
			try
			{
				oTreeNode = m_oTreeCtrl_Manager.GetTreeNode_RecordArchive(oMultiSequenz_New);
			}
			catch(System.Exception e)
			{
				oTreeNode = null;
				Trace.WriteLine("ReUseArchiveRecordControls - TabPage_ArchiveRecord_GetTreeNode " + e.Message);
			}
			if (oTreeNode == null)
			{
				try
				{
					oTreeNode = m_oTreeCtrl_Manager.AddTreeNode_RecordArchive(oMultiSequenz_New.MultiSequenzName
						, eTreeCtrlImageIndex.RecordedArchive_Player
						, null
						);
					bIsNewTreeNode = true;
				}
				catch(System.Exception e)
				{
					oTreeNode = null;
					Trace.WriteLine("ReUseArchiveRecordControls - AddTreeNode_RecordArchive " + e.Message);
				}
			}

			TabPage_ArchiveRecord oTabPage_ArchiveRecord = null;
			bool bIsNewTabPage = false;
			try
			{
				oTabPage_ArchiveRecord = m_oTabCtrl_Manager.ReUseTabPage_ArchiveRecord(oMultiSequenz_Old, oMultiSequenz_New.MultiSequenzName, oTreeNode, oMultiSequenz_New);
			}
			catch(System.Exception e)
			{
				oTabPage_ArchiveRecord = null;
				Trace.WriteLine("ReUseArchiveRecordControls - ReUseTabPage_ArchiveRecord " + e.Message);
			}
			if (oTabPage_ArchiveRecord == null)
			{
				try
				{
					oTabPage_ArchiveRecord = m_oTabCtrl_Manager.AddTabPage_ArchiveRecord(oMultiSequenz_New.MultiSequenzName, oTreeNode, oMultiSequenz_New);
					bIsNewTabPage = true;
				}
				catch (System.Exception e)
				{
					oTabPage_ArchiveRecord = null;
					Trace.WriteLine("ReUseArchiveRecordControls - AddTabPage_ArchiveRecord " + e.Message);
				}
			}

			if (bIsNewTreeNode)
			{
				m_oTreeCtrl_Manager.SetTreeNodeInformationTag(oTreeNode, new TreeNodeTag_ArchiveRecord(oMultiSequenz_New, oTabPage_ArchiveRecord));
				m_oTreeCtrl_Manager.ExpandTree_Archive();
			}
			else 
			{
				// With an existing node, the old sequence's node loses its page link so only the
				// new node points at the reused page.
				TreeNode oTmpTreeNode = m_oTreeCtrl_Manager.GetTreeNode_RecordArchive(oMultiSequenz_Old);
				if (oTmpTreeNode != null) m_oTreeCtrl_Manager.SetTreeNodeInformationTag(oTmpTreeNode, new TreeNodeTag_ArchiveRecord(oMultiSequenz_Old, null));
				m_oTreeCtrl_Manager.SetTreeNodeInformationTag(oTreeNode, new TreeNodeTag_ArchiveRecord(oMultiSequenz_New, oTabPage_ArchiveRecord));
			}

			if (bIsNewTabPage) 
			{
				if (oTabPage_ArchiveRecord != null) AddHelpSupport(oTabPage_ArchiveRecord);
			}

			m_oMultiSequenzArchive.SelectedMultiSequenz = oMultiSequenz_New;

			return oTabPage_ArchiveRecord;	
		}

		public void RemoveArchiveRecordControls(MultiSequenz oMultiSequenz)
		{
			if (OpenPlugIn_ErrorFlag) return;
			if (oMultiSequenz == null) return;

			m_oTabCtrl_Manager.RemoveTabPage_RecordArchive(oMultiSequenz);
			m_oTreeCtrl_Manager.RemoveTreeNode_RecordArchive(oMultiSequenz);
		}

		private static Assembly LoadAssembly_Resolver(object sender, ResolveEventArgs args)
		{
			// Turns a requested display name into a simple name and loads it with Assembly.Load:
			// text before the first comma is kept and a trailing ".resources" (10 characters) is
			// dropped. Example: "Foo.resources, Culture=de" and "Foo, Culture=neutral" both give
			// "Foo".
			int iCommaPos = args.Name.IndexOf(",", 0, args.Name.Length);
			string strKnownAssemblyPart = args.Name;
			if(iCommaPos>0) strKnownAssemblyPart = args.Name.Substring(0,iCommaPos);

			if (strKnownAssemblyPart.EndsWith(".resources")) 
				strKnownAssemblyPart = args.Name.Substring(0, strKnownAssemblyPart.Length - 10); 
			Assembly oRetVal = null;
			AssemblyName oNewAssemblyName = new AssemblyName();
			oNewAssemblyName.Name = strKnownAssemblyPart;
			// If Assembly.Load raises the resolve event again while this call is active, the
			// nested call sees a count of 2, resets it and throws FileNotFoundException instead of
			// recursing.
			m_iLoadAssembly_Resolver_ReentrantCounter++;
			if (m_iLoadAssembly_Resolver_ReentrantCounter < 2)
			{
				oRetVal = Assembly.Load(oNewAssemblyName);
			}
			else
			{
				m_iLoadAssembly_Resolver_ReentrantCounter = 0;
				string strError = "File " + strKnownAssemblyPart + "not found";
				throw new System.IO.FileNotFoundException(strError);
			}
			m_iLoadAssembly_Resolver_ReentrantCounter = 0;
            
			return oRetVal;
		}

		public int SendPlugInCommand(ePlugInCommando PlugInCommando, ref Object InOutObject)
		{
			// Dispatches host commands. In the error state it waits 200 ms and returns 0. IsDirty
			// returns 1 when modified, CanClose always 1, and the save command passes on
			// SavePlugInFile's 0 or 1; every other command returns 0, several without any action.
			if (OpenPlugIn_ErrorFlag) 
			{
				System.Threading.Thread.Sleep(200);
				return 0;
			}

			int iRetVal = (int)0;
			string strTmp;
			switch (PlugInCommando) 
			{
				case ePlugInCommando.PimDevice_BeforeNameChanged:
					strTmp = (string)InOutObject;
					// Before a rename, every data list is told the new network name.
					OnBeforeDeviceInstanceNameChanged(strTmp);
					break;
		
				case ePlugInCommando.PimDevice_AfterNameChanged:
					strTmp = (string)InOutObject;
					// After a rename the name is applied locally through SetNetworkName without a
					// host request.
					if (!OnDeviceInstanceNameChanged(strTmp))
						//Event not handled make sure that name is rejected
						InOutObject = strTmp;
					break;
		
				case ePlugInCommando.PimDevice_BeforeRepositoryChanged:
					OnBeforeRepositoryChanged();
					break;
		
				case ePlugInCommando.PimDevice_AfterRepositoryChanged:
					strTmp = (string)InOutObject;
					OnRepositoryChanged(strTmp);
					break;
				
				case ePlugInCommando.FrameworkState_IsDirty:
					iRetVal = (int)0;
					if (ModifiedFlag == true) iRetVal = 1;
					break;
                
				case ePlugInCommando.FrameworkState_CanClose:
					iRetVal = 1;
					break;
            
				case ePlugInCommando.Language_Set:
					this.Language = (string)InOutObject;
					break;
            
				case ePlugInCommando.Language_Update:
					break;
                
				case ePlugInCommando.OpenPlugInFile:
					break;
                
				case ePlugInCommando.SavePlugInFile:
					// Preferences are saved before the project, and the modified flag is cleared
					// whatever the save returned.
					SavePreferences(m_strFamilyPath);
					iRetVal = SavePlugInFile(false);
					ModifiedFlag = false;
					break;
                
				case ePlugInCommando.ImportPlugInFile:
					break;
                
				case ePlugInCommando.ExportPlugInFile:
					break;
                
				case ePlugInCommando.PerformSafetyCheck:
					break;
			}
			return iRetVal;
		}

		/// <summary>
		/// Sticky backing field for ModifiedFlag: set when a component reports a change and cleared
		/// only through the setter.
		/// </summary>
		private bool m_bModifiedFlag = false;
		public bool ModifiedFlag 
		{
			get
			{
				// A change reported by the archive, the active sequence or the preferences makes
				// the flag true and keeps it true, even after that component resets its own flag,
				// until ModifiedFlag is set to false. Example: the archive reports a change, the
				// getter returns true; the archive later resets alone, and the getter still
				// returns true.
				bool bRetVal = false;

				if (m_oMultiSequenzArchive != null && m_oMultiSequenzArchive.ModifiedFlag == true) bRetVal=true;
				if (m_oActiveMultiSequenz != null && m_oActiveMultiSequenz.ModifiedFlag == true) bRetVal=true;
				if (m_oPreferences != null && m_oPreferences.ModifiedFlag == true) bRetVal=true;
				if (bRetVal == true)
					m_bModifiedFlag = true;

				return m_bModifiedFlag;
			}
			set 
			{
				// Setting pushes the value to all three components, so setting false clears every
				// source at once.
				m_bModifiedFlag = value;
				if (m_oMultiSequenzArchive != null) m_oMultiSequenzArchive.ModifiedFlag = value;
				if (m_oActiveMultiSequenz != null) m_oActiveMultiSequenz.ModifiedFlag = value;
				if (m_oPreferences != null) m_oPreferences.ModifiedFlag = value;
			} 
		}

		public Assembly ExecutingAssembly
		{
			get { return m_oExecutingAssembly; } // no set here!
		}

		public Version ExecutingAssemblyVersion
		{
			get { return m_ExecutingAssemblyVersion; } // no set here!
		}

		public string ProjectPath
		{
			get { return m_strProjectPath; } // no set here!
		}

		public string FamilyPath
		{
			get { return m_strFamilyPath; } // no set here!
		}


		public TreeCtrl_Manager TreeCtrl_Manager
		{
			get 
			{ 
				return m_oTreeCtrl_Manager;
			}
		}

		public TabCtrl_Manager TabCtrl_Manager
		{
			get 
			{ 
				return m_oTabCtrl_Manager;
			}
		}

		private void ActiveMultiSequenzChanged_Raise(EventArgs e)
		{
			//Notify to the delegate creator the change of the m_ActiveDevice
			if( ActiveMultiSequenzChanged != null)  ActiveMultiSequenzChanged(this, e);
		}
		public MultiSequenz ActiveMultiSequenz
		{
			get { return m_oActiveMultiSequenz; } // no set here!
		}
		public DeviceManager ActiveDeviceManager
		{
			get 
			{
				// Null before InitializePlugIn or while there is no active sequence; NetworkState
				// maps that case to Empty.
				if (m_oActiveMultiSequenz == null) return null;
				return m_oActiveMultiSequenz.DeviceManager; 
			}
		}
        

		private void MultiSequenzArchiveChanged_Raise(EventArgs e)
		{
			//Notify to the delegate creator the change of the m_ActiveDevice
			if( MultiSequenzArchiveChanged != null) MultiSequenzArchiveChanged(this, e);
		}
		public MultiSequenzList MultiSequenzArchive
		{
			get { return m_oMultiSequenzArchive; } // no set here!
		}

		public Preferences Preferences
		{
			get { return m_oPreferences; } // no set here!
		}

		public XMLProjectInfo ProjectInfo
		{
			get { return m_oProjectInfo; } // no set here!
		}
        
		public Object HelpDelegate
		{
			get	{ return m_dgtDynamicHelpDelegate; }
		}

		public IHelp_Host HelpHost
		{ 
			get	{ return(IHelp_Host)this; }
		}

		public bool CreateHelpSupport(string strHelpLinkPath, string strHelpFilesPath)
		{
			if (m_oHelpSupport != null) m_oHelpSupport.Dispose();
			m_oHelpSupport = new Zallevia.Common.HelpSupport.Help.CHelp(strHelpLinkPath, strHelpFilesPath);
			// The new help object gets the current language; later changes reach it through the
			// Language setter.
			m_oHelpSupport.SetNationalLanguage(Language);
			return true;
		}

		public void AddHelpSupport(Object oObject)
		{
			if (m_oHelpSupport != null && oObject != null)
			{
				// With child controls the call binds to the object overload (the argument's static
				// type is object), without children to the Control overload, so containers and
				// leaf controls reach different help overloads.
				if (oObject is Control)
				{
					Control oCtrl = (Control)oObject;
					if (oCtrl.Controls.Count > 0)
						m_oHelpSupport.AddHelpSupport(oObject);
					else
						m_oHelpSupport.AddHelpSupport(oCtrl);
				}
				else if (oObject is Zallevia.Common.HelpSupport.Help.CTreeNode)
				{
					m_oHelpSupport.AddHelpSupport ((Zallevia.Common.HelpSupport.Help.CTreeNode) oObject);
				}
				else m_oHelpSupport.AddHelpSupport (oObject);
			}
		}
        
		public void RemoveHelpSupport(Object oObject)
		{
			if (m_oHelpSupport != null && oObject != null)
			{
				// Only controls are removed from help; other objects are ignored.
				Control oCtrl = oObject as Control;
				if (oCtrl != null)
				{
					m_oHelpSupport.RemoveHelpSupport (oCtrl);
				}
			}
		}

    
		public string Language
		{
			get 
			{ 
				if (m_strLanguage == null || m_strLanguage == "")
					m_strLanguage = "DE"; //Standardsprache
				return m_strLanguage; 
			}
			// Exceptions from the translation table, the help object or LanguageChanged handlers
			// are traced and swallowed, so m_strLanguage may already hold the new value when a
			// later step failed.
			set 
			{ 
				try
				{
					// Falls Sprache nicht initialisiert wurde, 
					// dann ist sie ""  oder null => Standardsprache verwenden
					if (value == null || value == "")
						value = "DE"; //Standardsprache

					// Sprache im Dokument speichern
					m_strLanguage = value;
					// Sprache im Übersetzungsmechanismus setzen
					if (m_oTranslationTable != null)
						m_oTranslationTable.SetLanguage(value);
					// Sprache im Hilfe-System setzen
					if (m_oHelpSupport != null)
						m_oHelpSupport.SetNationalLanguage(value);
					// Bescheid geben, daß Sprache verändert wurde
					OnLanguageChanged(null);
				}
				catch (Exception ex)
				{
					Trace.WriteLine("set_Languag " + ex.Message);
				}
			} 
		}

		public event EventHandler LanguageChanged;

		protected virtual void OnLanguageChanged(EventArgs e)
		{
			if (LanguageChanged != null)
				LanguageChanged(this, e);
		}
		
		public bool CreateTranslationSupport(string strTranslationPath)
		{
			try
			{
				// Disposes any previous table, loads the given XML file and applies the current
				// language; any failure shows a message box and returns false, and the field stays
				// null when the load itself threw.
				if (m_oTranslationTable != null)
				{
					m_oTranslationTable.Dispose();
					m_oTranslationTable = null;
				}
				m_oTranslationTable = new TranslationTable(strTranslationPath);
				if (Language.Length > 0)
					m_oTranslationTable.SetLanguage (Language);
			}
			catch
			{
				MessageBox.Show("Couldn't load Translation Table.", "Error");
				return false;
			}
			return true;
		}

		public ITranslation_Host Translation_Host
		{ 
			get	{ return (ITranslation_Host) this; }
		}
        
		public string Translate(string strID) 
		{ 
			// Returns an empty string, not null, when no table is loaded.
			if (m_oTranslationTable != null)
				return m_oTranslationTable.Translate(strID);
			else
				return "";
		}
        
		public string Translate(string strID, string strDefault) 
		{
			// strDefault comes back for a null ID or a null lookup; Translation_Host is this
			// instance and so never null, and with no table loaded the result is the empty string
			// from the overload above rather than strDefault.
			if (strID == null)
				return strDefault;

			if (Translation_Host == null)
				return strDefault;

			string strTmp = Translate(strID);
			if (strTmp == null)
			{
				Trace.Write("Translate: String not found " + strID + "\r\n");
				return strDefault;
			}
			return strTmp;
		}

		public event EventHandler EnvironmentChanged;
		protected void EnvironmentChanged_Raise()
		{
			//Notify to the delegate creator the change of the m_ActiveDevice
			if (EnvironmentChanged != null)
				EnvironmentChanged(this, null);
		}

		public string NetworkName
		{
			get { return m_strNetworkName; }
		}
        
		public ulong NetworkID
		{
			get { return m_ulNetworkID; }
		}

		private bool SetNetworkName(string strNetworkName, bool bSendFrameWorkCommand)
		{
			// Returns false for an unchanged name. With bSendFrameWorkCommand and a host delegate
			// it only forwards an InstanceChangeName request: a nonzero host result sends a
			// failure notice with old and new name joined by a dot and returns true, a zero result
			// returns false. Otherwise it renames locally through the device manager.
			if(strNetworkName != m_strNetworkName)
			{
				if( bSendFrameWorkCommand
					&&
					m_dgtSendFrameWorkCommand != null) 
				{
					int iTmpResult = m_dgtSendFrameWorkCommand(this, eFrameWorkCommand.InstanceChangeName, strNetworkName);
					if (iTmpResult != (int)0)
					{
						string strMessage = m_strNetworkName + "." + strNetworkName;
						m_dgtSendFrameWorkCommand(this, eFrameWorkCommand.InstanceChangeDeviceNameFailed, strMessage);
						return true;
					}
					else
					{
						return false;
					}
				}
				else if (ActiveDeviceManager != null)
				{
					try 
					{
						ulong ulNetworkID = NetworkID;
						if(m_strNetworkName != strNetworkName)
						{
							// A fresh ID is derived as in InitializePlugIn; the device manager is
							// updated first, then tab and tree captions, then the stored name and
							// ID, after which the module counts as modified and EnvironmentChanged
							// is raised. Without a device manager, or when a step throws, false is
							// returned.
							ulNetworkID = (ulong)strNetworkName.GetHashCode() + (ulong)System.DateTime.Now.GetHashCode();
							ActiveDeviceManager.SetNetworkName(strNetworkName, ulNetworkID);

							//start plugin name update on tab and tree controle
							m_oTabCtrl_Manager.SetNetworkName(strNetworkName); 
							m_oTreeCtrl_Manager.SetNetworkName(strNetworkName);
							//end plugin name update on tab and tree controle

							//store local variable
							m_strNetworkName = strNetworkName;
							m_ulNetworkID = ulNetworkID;
							m_bModifiedFlag = true;
							
							//raise env changed
							EnvironmentChanged_Raise();
							return true;
						}
					} 
					catch (Exception ex) 
					{
						Trace.WriteLine(ex.ToString());
						return false;
					}
				}
			}
			return false;
		}

		public bool SetDeviceName(SingleSequenz oSingleSequenz, string strDeviceName)
		{
			if (oSingleSequenz == null) return false;
			if (oSingleSequenz.Device == null) return false;

			bool bHasChanged = false;
			if (m_oActiveMultiSequenz != null)
			{
				try 
				{
					// The device may adjust the name, so it is read back from the device before
					// the tab and tree captions are refreshed; exceptions are wrapped. Returns
					// false without a device or without an active sequence.
					if( ((IDevice_NetworkProperties)oSingleSequenz.Device).SetDeviceName(strDeviceName) ) bHasChanged = true;
					strDeviceName =((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName;
				} 
				catch (Exception ex) 
				{
					throw new Exception("Could not Set Device Name", ex);
				}
				UpdateControls_DeviceName(oSingleSequenz);
				return bHasChanged;
			}
			return false;
		}

		public void UpdateControls_DeviceName(SingleSequenz oSingleSequenz)
		{
			if (oSingleSequenz == null) return;
			if (oSingleSequenz.Device == null) return;

			string strDeviceName = ((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName;
			m_oTabCtrl_Manager.TabPage_DeviceSettings_SetTabName(oSingleSequenz, strDeviceName);
			m_oTreeCtrl_Manager.TreeNode_DeviceSettings_SetNodeName(oSingleSequenz, strDeviceName);
		}

		public bool SetArchiveName(MultiSequenz oMultiSequenz, string strArchiveName)
		{
			if (oMultiSequenz != null)
			{
				// Renames an archive entry together with its tab and tree captions; returns false
				// only for null.
				oMultiSequenz.MultiSequenzName = strArchiveName;
				m_oTabCtrl_Manager.TabPage_ArchiveRecord_SetTabName(oMultiSequenz, strArchiveName);
                m_oTreeCtrl_Manager.TreeNode_ArchiveRecord_SetNodeName(oMultiSequenz, strArchiveName);
				return true;
			}
			return false;
		}

		public bool OnBeforeRepositoryChanged()
		{
			// Tells every data list of the active sequence and of all archive entries that the
			// project path is about to change; the host triggers it and OnRepositoryChanged
			// through SendPlugInCommand.
			foreach (SingleSequenz oSingleSequenz in ActiveMultiSequenz.SingleSequenzList)
			{	
				oSingleSequenz.SequenzDataList.BeforeProjectPathChanged();
			}
			foreach (MultiSequenz oMultiSequenz in MultiSequenzArchive)
			{	
				if (oMultiSequenz != null)
				{
					foreach (SingleSequenz oSingleSequenz in oMultiSequenz.SingleSequenzList)
					{	
						oSingleSequenz.SequenzDataList.BeforeProjectPathChanged();
					}
				}
			}
			return true;
		}

		public bool OnRepositoryChanged(string _sNewName)
		{
			// Only a differing path updates ProjectPath, notifies every data list of the new path
			// and raises EnvironmentChanged; an equal path changes nothing and still returns true.
			if (m_strProjectPath != _sNewName)
			{
				m_strProjectPath = _sNewName;
				foreach (SingleSequenz oSingleSequenz in ActiveMultiSequenz.SingleSequenzList)
				{	
					oSingleSequenz.SequenzDataList.ProjectPathChanged(_sNewName);
				}
				foreach (MultiSequenz oMultiSequenz in MultiSequenzArchive)
				{	
					if (oMultiSequenz != null)
					{
						foreach (SingleSequenz oSingleSequenz in oMultiSequenz.SingleSequenzList)
						{	
							oSingleSequenz.SequenzDataList.ProjectPathChanged(_sNewName);
						}
					}
				}
				EnvironmentChanged_Raise(); 
			}
			return true;
		}
		public bool OnBeforeDeviceInstanceNameChanged(string _sNewName)
		{
			// Every data list learns the upcoming network name before OnDeviceInstanceNameChanged
			// applies it.
			foreach (SingleSequenz oSingleSequenz in ActiveMultiSequenz.SingleSequenzList)
			{	
				oSingleSequenz.SequenzDataList.BeforeNetworkNameChanged(_sNewName);
			}
			foreach (MultiSequenz oMultiSequenz in MultiSequenzArchive)
			{	
				if (oMultiSequenz != null)
				{
					foreach (SingleSequenz oSingleSequenz in oMultiSequenz.SingleSequenzList)
					{	
						oSingleSequenz.SequenzDataList.BeforeNetworkNameChanged(_sNewName);
					}
				}
			}
			return true;
		}
        
		public bool OnDeviceInstanceNameChanged(string _sNewName)
		{
			//###################################
			if (!SetNetworkName(_sNewName, false))
				return false;

			// Data lists receive the new name only after SetNetworkName succeeded; on failure none
			// of them is told and false is returned.
			foreach (SingleSequenz oSingleSequenz in ActiveMultiSequenz.SingleSequenzList)
			{	
				oSingleSequenz.SequenzDataList.NetworkNameChanged(_sNewName);
			}
			foreach (MultiSequenz oMultiSequenz in MultiSequenzArchive)
			{	
				if (oMultiSequenz != null)
				{
					foreach (SingleSequenz oSingleSequenz in oMultiSequenz.SingleSequenzList)
					{	
						oSingleSequenz.SequenzDataList.NetworkNameChanged(_sNewName);
					}
				}
			}
			return true;
		}

		protected bool m_bEnableDisplayUpdate = true;
		public bool EnableDisplayUpdate
		{
			get { return m_bEnableDisplayUpdate; } 
		}
		public void SetEnableDisplayUpdate(bool bEnable)
		{
			// Stored here and forwarded to each manager that exists; while false, UpdateControls
			// and DisplayUpdate_Raise return at once.
			m_bEnableDisplayUpdate = bEnable;
			if( m_oMenuToolbarCtrl_Manager != null ) m_oMenuToolbarCtrl_Manager.SetEnableDisplayUpdate(bEnable);
			if( m_oTreeCtrl_Manager != null ) m_oTreeCtrl_Manager.SetEnableDisplayUpdate(bEnable);
			if( m_oTabCtrl_Manager != null ) m_oTabCtrl_Manager.SetEnableDisplayUpdate(bEnable);
		}


		public event EventHandler DisplayUpdate = null;
		public void DisplayUpdate_Raise()
		{
			if (m_bEnableDisplayUpdate == false) return;
			
            if (DisplayUpdate != null) DisplayUpdate(this, null);
		}
        
		public void UpdateControls()
		{
			if (m_bEnableDisplayUpdate == false) return;

			if( m_oMenuToolbarCtrl_Manager != null ) m_oMenuToolbarCtrl_Manager.UpdateControls();
			if( m_oTreeCtrl_Manager != null ) m_oTreeCtrl_Manager.UpdateControls();
			if( m_oTabCtrl_Manager != null ) m_oTabCtrl_Manager.UpdateControls();
			// Needs an active sequence; device captions are refreshed for every device after the
			// managers, and DisplayUpdate is raised last.
			foreach(SingleSequenz oSingleSequenz in ActiveMultiSequenz.SingleSequenzList)
				UpdateControls_DeviceName(oSingleSequenz);

			DisplayUpdate_Raise();
			return;
		}

		private void OnChangedSelectedPluginTab(ITabControl sender,ITabPage oldPage,ITabPage newPage)
		{
			if (newPage == null) return;
			if (m_oTabCtrl_Manager == null) return;
			// Activation is switched on when the plugin's own frame tab becomes selected; the
			// Changing handler below switches it off when that tab is left, and other tab changes
			// are ignored.
			if (newPage == m_oTabCtrl_Manager.FramePlugInTab_SBOX_M)
			{
				m_oTabCtrl_Manager.SetPluginActivationState(true);
				m_oTreeCtrl_Manager.SetPluginActivationState(true);
				m_oMenuToolbarCtrl_Manager.SetPluginActivationState(true);
			}
		}
		private void OnChangingSelectedPluginTab(ITabControl sender,ITabPage oldPage,ITabPage newPage)
		{
			if (oldPage == null) return;
			if (m_oTabCtrl_Manager == null) return;
            if (oldPage == m_oTabCtrl_Manager.FramePlugInTab_SBOX_M)
			{
				m_oTabCtrl_Manager.SetPluginActivationState(false);
				m_oTreeCtrl_Manager.SetPluginActivationState(false);
				m_oMenuToolbarCtrl_Manager.SetPluginActivationState(false);
			}
		}

		public eDeviceManager_NetworkState NetworkState
		{
			get 
			{ 
				if (ActiveDeviceManager == null)
					return eDeviceManager_NetworkState.Empty;
				else
					return ActiveDeviceManager.NetworkState; 
			}
		}

        
		public bool UserInformationService_Write(eUserInformationServiceType eType, string strInformationOutputPage, string strInformationSubject, string strInformationBody, ArrayList oAttachments)
		{
			// Sends a one-line message to the host output window when the host delegate exists and
			// the text is not empty, then decides from preferences whether to mail and log too.
			// Returns false without preferences or when a selected channel failed, otherwise true.
			if(m_dgtSendFrameWorkCommand != null && strInformationOutputPage.Length>0)
			{
				COutputWindowMessage oMessage = new COutputWindowMessage();
				// Only ProgramDiagnosis maps to a warning; every other type, ProgramStartStop
				// included, is sent as an error message.
				switch(eType)
				{
					case eUserInformationServiceType.ProgramDiagnosis: 
						oMessage.MessageType = COutputWindowMessage.eMessageType.Warning;break;
					case eUserInformationServiceType.Error: 
						oMessage.MessageType = COutputWindowMessage.eMessageType.Error;break;
					case eUserInformationServiceType.ProgramStartStop: 
						oMessage.MessageType = COutputWindowMessage.eMessageType.Error;break;
					default: 
						oMessage.MessageType = COutputWindowMessage.eMessageType.Error;break;
				}
				oMessage.sMessage = "  " + Translate("CommonTitle.Component", "Komponente");
				oMessage.sMessage += " SBO..-M Network " + this.NetworkName + ":  " + strInformationOutputPage + " ";
				// The message ends with the current local date and time in the default format.
				oMessage.sMessage += System.DateTime.Now.ToString();

				m_dgtSendFrameWorkCommand(this, eFrameWorkCommand.OutputWindowSend, oMessage);
			}


			if (Preferences == null) return false;
			// Off disables mail and log but counts as success; a type whose enum value is above
			// the configured level is skipped the same way, so only types up to that level are
			// forwarded.
			if (Preferences.UserInformationServiceType == eUserInformationServiceType.Off) return true;
			if (Preferences.UserInformationServiceType < eType) return true;

			string strEMail_NotificationSubject = "SBO..-M Network " + NetworkName + ":  " + strInformationSubject + " " + System.DateTime.Now.ToString();
			string strEMail_NotificationBody    = "SBO..-M Network " + NetworkName + ":  " + strInformationBody    + " " + System.DateTime.Now.ToString();

			bool bRetVal = true;
			// Mail and log are independent; a failed mail does not stop the log entry, but either
			// failure makes the result false.
			if (Preferences.UserInformationService_SendNotificationEMail && !UserInformationService_SendNotificationEMail(strEMail_NotificationSubject, strEMail_NotificationBody, oAttachments)) bRetVal = false;
			if (Preferences.UserInformationService_WriteLogFile && !UserInformationService_WriteLogFile(strEMail_NotificationSubject, strEMail_NotificationBody)) bRetVal = false;
			return bRetVal;
		}

		protected bool UserInformationService_SendNotificationEMail(string strEMail_NotificationSubject, string strEMail_NotificationBody, ArrayList oAttachments)
		{
			// Needs both a target address and a server; otherwise false without an attempt.
			if (Preferences.UserInformationService_NotificationEMailAddress.Length > 0 && Preferences.UserInformationService_NotificationEMailServer.Length > 0)
			{
				try
				{
					// initalize SMTP with target host-address.
					SMTP.SmtpDirect.SmtpServer = Preferences.UserInformationService_NotificationEMailServer;

					// initialize mail- message
					System.Web.Mail.MailMessage oMsg = new System.Web.Mail.MailMessage();
					string strFrom = "SBOXM";
					try
					{
						// Sender and reply-to are this machine's host name, or a fixed name when
						// the DNS lookup throws.
						strFrom = System.Net.Dns.GetHostName();
					}
					catch
					{
						strFrom = "SBOxM";
					}
					oMsg.From = strFrom;
					oMsg.To = Preferences.UserInformationService_NotificationEMailAddress;


					oMsg.Subject = strEMail_NotificationSubject;
					oMsg.Body = strEMail_NotificationBody;
					oMsg.Headers.Add("Reply-to", strFrom);   

					//Add Attachments
					if (oAttachments != null)
					{
						for(int i=0; i < oAttachments.Count; i++)
						{
							oMsg.Attachments.Add(oAttachments[i]);
						}
					}

					// True only when SmtpDirect.Send reports success; exceptions are traced and
					// give false.
					if (SMTP.SmtpDirect.Send(oMsg)) return true;
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine("SendNotificationEMail failed: " + e.GetBaseException().Message);
				}
			}
			return false;
		}

		protected bool UserInformationService_WriteLogFile(string strEMail_NotificationSubject, string strEMail_NotificationBody)
		{
			try
			{
				// Appends to a fixed log file in the project folder, creating it when missing.
				StreamWriter oStreamWriter = new StreamWriter(ProjectPath + "Information Service log.txt", true);
                
				if(strEMail_NotificationSubject.Length>0) oStreamWriter.WriteLine(strEMail_NotificationSubject);
				// The body is written only when it differs from the subject and is not empty; two
				// blank lines then separate entries.
				if(strEMail_NotificationSubject != strEMail_NotificationBody && strEMail_NotificationBody.Length>0) oStreamWriter.WriteLine(strEMail_NotificationBody);
				oStreamWriter.WriteLine();
				oStreamWriter.WriteLine();
				oStreamWriter.Flush();
				oStreamWriter.Close();
				oStreamWriter = null;

				return true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("WriteNotificationLog: " + e.Message);
			}
			return false;
		}

		public bool UseTempFileFolder
		{
			get 
			{ 
				return m_bUseTempFileFolder;
			}
		}

		public string TempFileFolderPath
		{
			get 
			{ 
				// The system temp folder plus a fixed subpath and the network name, ending with a
				// separator; in temp mode the getter creates the folder on every read, including
				// in ClosePlugIn right before deleting it.
				string strTempFileFolderPath = System.IO.Path.GetTempPath() + @"Zallevia\TORNETOR\ProjectTemp\"+this.m_strNetworkName+@"\";
				if (m_bUseTempFileFolder) Directory.CreateDirectory(strTempFileFolderPath);
				return strTempFileFolderPath;
			}
		}

		public bool UseSequenzDataListFile
		{
			get 
			{ 
                return true;
			}
		}

		public void AutoExportVideo_SelectedMultiSequenz()
		{
			// On the calling UI thread: under Mono a second thread's dialog and progress window miss their wake-ups.
			AutoExportVideo_SelectedMultiSequenz_Worker();
		}


		private void AutoExportVideo_SelectedMultiSequenz_Worker()
		{
			// Works on the archive's selected entry; without one it returns, and any export
			// exception is swallowed.
			MultiSequenz oMultiSequenz = m_oMultiSequenzArchive.SelectedMultiSequenz;
			if (oMultiSequenz == null)
			{
				return;
			}
			try
			{
				ExportProperties_Dlg dlg = new ExportProperties_Dlg(this, oMultiSequenz, true, false, 0);
                dlg.Export_Video();
			}
			catch 
			{
			}

        }

        public void ImportProject()
        {
			OpenFileDialog dlg = new OpenFileDialog();

			// Lets the user pick files and imports them one by one through the worker matching the
			// extension: .sbop project, .sbov video or .sbor raw recording. The loop stops at the
			// first failure; after each success the archive entries get tree nodes. Only codes
			// above 1 show a message, so a missing file (1) or an extension without a worker (-1)
			// stays silent.
			string strImportProject_Path = Preferences.ImportProject_Path;
			if (strImportProject_Path.Length <= 2)
			{
				DirectoryInfo oTmpDir = new DirectoryInfo(ProjectPath);
				// Without a stored path the dialog starts up to five folder levels above the
				// project folder, or at the top when fewer exist; e.g. from ...\A\B\C\D\E\F it
				// starts at ...\A.
				for (int i = 0; i < 5 && oTmpDir.Parent != null; i++)
					oTmpDir = oTmpDir.Parent;
				strImportProject_Path = oTmpDir.FullName;
			}
            string strImportProject_FileExtension = Preferences.ImportProject_FileExtension;
			// Stored values of two characters or fewer count as unset, so the default extension is
			// .sbop.
			if (strImportProject_FileExtension.Length <= 2) 
				strImportProject_FileExtension = ".sbop";

			dlg.InitialDirectory = strImportProject_Path;
			dlg.DefaultExt = strImportProject_FileExtension;
			dlg.AddExtension = true;
			dlg.Multiselect = true;
			String strFilter = Translate("PlugInModule_SBOX_M.ImportProject_Filter", "Aufnahmen aus Projekt(*.sbop)|*.sbop|Aufnahme von SBO..-M Recorder(*.sbor)|*.sbor|Videodaten ohne Zeitinformation(*.sbov)|*.sbov");
			dlg.Filter = strFilter;
			dlg.FilterIndex = 0;
			// Filter indexes are 1-based; the stored extension preselects the matching entry of
			// the three-entry filter.
			if (strImportProject_FileExtension.IndexOf(".sbop")>=0)
				dlg.FilterIndex = 1;
			else if (strImportProject_FileExtension.IndexOf(".sbor")>=0)
				dlg.FilterIndex = 2;
			else if (strImportProject_FileExtension.IndexOf(".sbov")>=0)
				dlg.FilterIndex = 3;

			if (dlg.ShowDialog() != DialogResult.OK) return;
 
			string[] strFileNameList = dlg.FileNames;
			int iRetVal = 0;
			bool bIsValidFile = true;
			for (int i = 0; (i < strFileNameList.Length) && (bIsValidFile != false); i++)
			{
				string strFullFilePath = strFileNameList[i];
				Trace.WriteLine("Importing project from " + strFullFilePath);

				FileInfo fiImportFile = new FileInfo(strFullFilePath);
				string strTmpProjectPath = ProjectPath;
				// A trailing separator is removed before comparing with FileInfo.DirectoryName,
				// which has none, except for short roots such as "C:\" of length 3. A file from
				// the current project folder gives 5.
				if (strTmpProjectPath.LastIndexOf(Path.DirectorySeparatorChar) == strTmpProjectPath.Length - 1 && strTmpProjectPath.Length > 3) 
					strTmpProjectPath = strTmpProjectPath.Remove(strTmpProjectPath.Length - 1,1);
				if(fiImportFile.DirectoryName == strTmpProjectPath)
				{
					iRetVal = (int)5;
					bIsValidFile = false;
				}
				if (iRetVal == (int)0)
				{
					if (fiImportFile.Exists)
					{
						Preferences.ImportProject_Path = fiImportFile.DirectoryName; 
						Preferences.ImportProject_FileExtension = fiImportFile.Extension; 

						ProgressWindow oProgressWindow = null;
						oProgressWindow = new ProgressWindow(this, this);
						oProgressWindow.Text = Translate("DialogTitle.Import", "Import");
						oProgressWindow.AllowAbort = false;
						oProgressWindow.ProcessData = fiImportFile;
						// ProcessResult starts at -1, so an extension without a worker leaves -1,
						// which ends the loop without a message.
						oProgressWindow.ProcessResult = -1;
						if (fiImportFile.Extension == ".sbop")
						{
							oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(ImportProject_Worker)
								, ThreadPriority.Normal
								, "ImportProject_Worker"
								);
						}
						else if (fiImportFile.Extension == ".sbov")
						{   // import video files
							oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(ImportVideo_Worker)
								, ThreadPriority.Normal
								, "ImportVideo_Worker"
								);
						}
						else if (fiImportFile.Extension == ".sbor")
						{   // import raw recordings
							oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(ImportRaw_Worker)
								, ThreadPriority.Normal
								, "ImportRaw_Worker"
								);
						}
						iRetVal = (int)oProgressWindow.ProcessResult;

						if (iRetVal == (int)0)
						{
							// Every archive entry is passed in, but AddArchiveRecordControls skips
							// those that already have a tree node, so only new entries get nodes.
							foreach(MultiSequenz oMultiSequenz in m_oMultiSequenzArchive)
							{	
								AddArchiveRecordControls(oMultiSequenz, false);
							}
						}
						else
						{
							bIsValidFile = false;
						}
					}
					else
					{
						iRetVal = (int)1;
						bIsValidFile = false;
					}
				}
			}
			if (iRetVal > (int)1)
			{
				string strErrorMsg = Translate("PlugInModule_SBOX_M.ImportProject_Error", "Beim Importieren trat ein Fehler auf") + ":\r\n";
				switch (iRetVal)
				{
					case (int) 1: //1	ERROR_FILE_NOT_FOUND
						strErrorMsg += Translate("PlugInModule_SBOX_M.ImportProject_Error_File", "Die benötigten Dateien wurden nicht gefunden");
						break;
					case (int) 2: // ERROR_FILE_CORRUPT
						strErrorMsg += Translate("PlugInModule_SBOX_M.ImportProject_Error_Assembly", "Die benötigten PlugIn-Dateien wurden nicht gefunden");
						break;
					case (int) 3:
						strErrorMsg += Translate("PlugInModule_SBOX_M.ImportProject_Error_Opening", "Die Dateien konnten nicht geöffnet werden.");
						break;
					case (int) 4:
						strErrorMsg += Translate("PlugInModule_SBOX_M.ImportProject_Error_Processing", "Die Dateien konnten nicht verarbeitet werden.");
						break;
					case (int) 5:
						strErrorMsg += Translate("PlugInModule_SBOX_M.ImportProject_Error_CurrentProject", "Importieren des aktuellen Projektes ist nicht möglich. Verwenden Sie dafür die 'Kopieren' Schaltfläche");
						break;
					case (int) 7: // ERROR_CANCELLED
						strErrorMsg = "";
						break;
				}
				if (strErrorMsg.Length > 0)
					MessageBox.Show(strErrorMsg, Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return;
        }

		public object ImportProject_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object oRetVal = (int)0;
			if (itfProgressCallback != null) 
				itfProgressCallback.ProcessResult = oRetVal;

			Cursor crsrSavedCursor = Cursor.Current;
			
			Cursor.Current = Cursors.WaitCursor;
            // Deserializes another project file and copies its archive entries into this archive
            // through reflection. Each recording's .sbov file is copied into the project folder
            // under a fresh name, and data lists, devices and device managers are cloned. Returns
            // 0, 1 for a missing file, 4 for any exception, 6 when nothing usable was deserialized
            // and 7 for a cancelled size prompt.
            FileInfo oTmpInputFileInfo = new FileInfo((oProcessData as FileInfo).FullName);
			if (oTmpInputFileInfo == null || !oTmpInputFileInfo.Exists)
			{
				oRetVal = (int)1;
			}

			object oSerRetVal = null;
            try
			{
				if ((int)oRetVal == 0)
				{
					string strTmpFileFolder = oTmpInputFileInfo.DirectoryName;
					// The imported file's folder and every subfolder of the parent of this
					// assembly's folder are added to the probing path, so assemblies named in the
					// imported stream can be found there.
					AppDomain.CurrentDomain.AppendPrivatePath(oTmpInputFileInfo.DirectoryName);

					FileInfo oThisFileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
					DirectoryInfo oParentDirInfo = oThisFileInfo.Directory;
					oParentDirInfo = oParentDirInfo.Parent;
					DirectoryInfo[] oSubDirInfoList = oParentDirInfo.GetDirectories();
					for (int i=0; i<oSubDirInfoList.Length; i++)
					{
						AppDomain.CurrentDomain.AppendPrivatePath(oSubDirInfoList[i].FullName);
					}
					

					BinaryFormatter oTmpSerializationEngine = new BinaryFormatter();
					oTmpSerializationEngine.Binder = new ProjectSerializationBinder();
					bool bUseProgressMonitor = true; //use progress dlg
					if (itfProgressCallback == null) bUseProgressMonitor = false;

					FileStream oTmpFileStream = oTmpInputFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);

					long lStreamSize = oTmpFileStream.Length;
					// Same large-file prompt as when opening: above 10,000,000 bytes Cancel gives
					// 7.
					if(lStreamSize > 10000000 
						&& 
						System.Windows.Forms.MessageBox.Show(
						Translate("PlugInModule_SBOX_M.OpenPlugIn_Request1",
						"Das zu öffende Projekt ist sehr groß,\r\ndas Öffnen kann daher mehrere Minuten dauern."),
						Translate("DialogTitle.Info","Hinweis"),
						System.Windows.Forms.MessageBoxButtons.OKCancel,
						System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.Cancel
						) 
					{
						oRetVal = (int)7;
					}
					else
					{
						if (bUseProgressMonitor)
						{
							Stream_ProgressWrapper oTmpStreamWrapper = new Stream_ProgressWrapper(oTmpFileStream, oTmpFileStream.Length / 50);
						
							itfProgressCallback.Begin(0, oTmpStreamWrapper.Length-1);
							itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ImportingProject", "Importiere  Projekt: {0} ..."), strTmpFileFolder));
							itfProgressCallback.AllowAbort = false;

							oTmpStreamWrapper.IOBlockFinished += new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);
							try
							{
								oSerRetVal = oTmpSerializationEngine.Deserialize(oTmpStreamWrapper);
								if (oSerRetVal == null)
								{
									oRetVal = (int)2;
								}
							}
							catch (SerializationException e)
							{
								Trace.WriteLine(e.ToString());
								oRetVal = (int)2;
							}
							oTmpStreamWrapper.IOBlockFinished -= new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);

						}
						else
						{
							try
							{
								oSerRetVal = oTmpSerializationEngine.Deserialize(oTmpFileStream);
								if (oSerRetVal == null)
								{
									oRetVal = (int)2;
								}
							}
							catch (SerializationException e)
							{
								Trace.WriteLine(e.ToString());
								oRetVal = (int)2;
							}
						}
					}
					oTmpFileStream.Flush();
					oTmpFileStream.Close();
					oTmpFileStream = null;
					// As when opening, a failed deserialization arrives here with a null object
					// and becomes 6.
					if ((int)oRetVal == 0 || (int)oRetVal == 2)
					{
						try
						{
							if (oSerRetVal == null) 
								oRetVal = (int)6;
						}
						catch (Exception e)
						{
							Trace.WriteLine(e.ToString());
							oRetVal = (int)6;
						}
					}
					if ((int)oRetVal == 0 || (int)oRetVal == 2)
					{
						if (oSerRetVal != null)
						{
							if (itfProgressCallback != null)
							{
								itfProgressCallback.Begin(0, 3);
								itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ProcessingProject", "Verarbeite Projekt: {0} ..."), strTmpFileFolder));
							}

							Type oType = null;
							MethodInfo mthInfo = null;

							oType = oSerRetVal.GetType();
							Trace.WriteLine("Imported PlugInModule: " + oType.Assembly.FullName);
							// Members are read by name through reflection, which works for any
							// type exposing them, whatever assembly it came from; a missing
							// property makes GetProperty return null, the next call throws, and
							// the result is 4.
							PropertyInfo propInfo = oType.GetProperty("MultiSequenzArchive");
							mthInfo = propInfo.GetGetMethod();
							object oImportedMultiSequenzArchive = mthInfo.Invoke(oSerRetVal, null);
							oType = oImportedMultiSequenzArchive.GetType();
							mthInfo = oType.GetMethod("GetEnumerator");

							System.Collections.IEnumerator oImportedMultiSequenzArchive_Enumerator = mthInfo.Invoke(oImportedMultiSequenzArchive, null) as System.Collections.IEnumerator;
							oImportedMultiSequenzArchive_Enumerator.Reset();
							while (oImportedMultiSequenzArchive_Enumerator.MoveNext())
							{
								object oImportedMultiSequenzArchive_Element = oImportedMultiSequenzArchive_Enumerator.Current;
								if (oImportedMultiSequenzArchive_Element != null)
								{
									Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = null;
									// Each non-null archive element becomes a new MultiSequenz
									// owned by this module; only name, remark and single sequences
									// are taken over.
									oMultiSequenz = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz(this);

									object oImportedMultiSequenz = null;
									oType = oImportedMultiSequenzArchive_Element.GetType();
									Trace.WriteLine("Imported MultiSequenz: " + oType.Assembly.FullName);
									propInfo = oType.GetProperty("MultiSequenzName");
									mthInfo = propInfo.GetGetMethod();
									oMultiSequenz.MultiSequenzName = mthInfo.Invoke(oImportedMultiSequenzArchive_Element, null) as string;
                        
									propInfo = oType.GetProperty("MultiSequenzRemark");
									mthInfo = propInfo.GetGetMethod();
									oMultiSequenz.MultiSequenzRemark = mthInfo.Invoke(oImportedMultiSequenzArchive_Element, null) as string;

									propInfo = oType.GetProperty("SingleSequenzList");
									mthInfo = propInfo.GetGetMethod();
									oImportedMultiSequenz = mthInfo.Invoke(oImportedMultiSequenzArchive_Element, null);

									oType = oImportedMultiSequenz.GetType();
									mthInfo = oType.GetMethod("GetEnumerator");
									System.Collections.IEnumerator oImportedMultiSequenz_Enumerator = mthInfo.Invoke(oImportedMultiSequenz, null) as System.Collections.IEnumerator;
									oImportedMultiSequenz_Enumerator.Reset();
									while (oImportedMultiSequenz_Enumerator.MoveNext())
									{
										// Single sequences are used through the ISingleSequenz
										// interface; elements not implementing it are skipped.
										ISingleSequenz oImportedSingleSequenz = oImportedMultiSequenz_Enumerator.Current as ISingleSequenz;
										if (oImportedSingleSequenz != null)
										{
											Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList oImportedSequenzList = oImportedSingleSequenz.SequenzDataList;
											Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ISequenzDataList_V0101 oImportedSequenzList_V0101 = oImportedSequenzList as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ISequenzDataList_V0101;

											// The recording's data file is looked for next to the
											// imported project file under the name its data list
											// reports.
											string strImortedSourceFilePath = strTmpFileFolder + @"\" + oImportedSequenzList.SequenzDataListFile_Name;
											FileInfo oImportedSourceFileInfo = new FileInfo(strImortedSourceFilePath);
											FileInfo oNewTargetFileInfo = null;
											if(oImportedSourceFileInfo.Exists)
											{
												// Target name: the source name without extension,
												// cut at its first underscore, plus _n.sbov with the
												// lowest n not yet in ProjectPath. Example:
												// clip_3.sbov with clip_0.sbov present becomes
												// clip_1.sbov. A missing source leaves no target and
												// the sequence is skipped.
												int iTmpCounter = 0;
												do
												{
													string strTmpName = oImportedSourceFileInfo.Name;
													strTmpName = strTmpName.Replace(oImportedSourceFileInfo.Extension, "");
													int iTmpPos = strTmpName.IndexOf("_");
													if(iTmpPos>0) strTmpName = strTmpName.Remove(iTmpPos, strTmpName.Length-iTmpPos);

													string strNewFileName = strTmpName + "_" + iTmpCounter + ".sbov";
													oNewTargetFileInfo = new FileInfo(ProjectPath + strNewFileName);
													iTmpCounter ++;
												}while(oNewTargetFileInfo.Exists);
												oImportedSourceFileInfo.CopyTo(oNewTargetFileInfo.FullName);
											}
											

											// Version 0101 lists are cloned and pointed at the new
											// file name; device plugin files missing from the
											// family folder are copied there from the imported
											// project's folder.
											if (oImportedSequenzList_V0101 != null && oNewTargetFileInfo !=null)
											{
												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ISequenzDataList_V0101 oTmpSequenzList_V0101 = ((ICloneable)oImportedSequenzList_V0101).Clone() as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ISequenzDataList_V0101;
												oTmpSequenzList_V0101.SequenzDataListFile_SetName(oNewTargetFileInfo.Name, false);
												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager oTmpDevice_PlugInManager = null;
												if (oImportedSingleSequenz.Device_PlugInManager != null)
													oTmpDevice_PlugInManager = ((ICloneable)oImportedSingleSequenz.Device_PlugInManager).Clone() as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager;
												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice oTmpDevice = null;
												if (oImportedSingleSequenz.Device != null)
													oTmpDevice = ((ICloneable)oImportedSingleSequenz.Device).Clone() as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice;
												StringCollection oDevicePlugInFiles = oTmpSequenzList_V0101.GetDevicePlugInFiles();
												//copy device plugin files missing in the family folder from the imported project folder
												foreach(string strDevicePlugInFile in oDevicePlugInFiles)
												{
													FileInfo oTmpDevicePlugInFileInfo_Project = new FileInfo(FamilyPath + strDevicePlugInFile);
													FileInfo oTmpDevicePlugInFileInfo_Family = new FileInfo(strTmpFileFolder + @"\" + strDevicePlugInFile);
													if (!oTmpDevicePlugInFileInfo_Project.Exists && oTmpDevicePlugInFileInfo_Family.Exists)
													{
														oTmpDevicePlugInFileInfo_Family.CopyTo(oTmpDevicePlugInFileInfo_Project.FullName);
													}
												}
												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz oSingleSequenz = null;
												oSingleSequenz = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz(oMultiSequenz, oTmpDevice_PlugInManager, oTmpDevice, (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList)oTmpSequenzList_V0101);
												oMultiSequenz.SingleSequenzList.Add(oSingleSequenz);
											}
											else if (oImportedSequenzList != null && oNewTargetFileInfo !=null)
											{
												// Other lists are rebuilt: a new instance of the
												// same type is created with the new file name as its
												// only constructor argument, each element is cloned
												// into it, and synchronisation, display and export
												// settings are copied over.
												string strNewRepositoryFilePath = "";
												strNewRepositoryFilePath = oNewTargetFileInfo.Name;

												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList oTmpSequenzList = Activator.CreateInstance(oImportedSequenzList.GetType(),new object[]{strNewRepositoryFilePath}) as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList;
												for (int i=0; i<((ICollection)oImportedSequenzList).Count; i++)
													((IList)oTmpSequenzList).Add(((ICloneable)(ISequenzData)((IList)oImportedSequenzList)[i]).Clone());
												oTmpSequenzList.SyncronisationTime = oImportedSequenzList.SyncronisationTime;
												oTmpSequenzList.DisplayImage_Process = oImportedSequenzList.DisplayImage_Process;
												oTmpSequenzList.ExportData_Pos = oImportedSequenzList.ExportData_Pos;
												oTmpSequenzList.ExportData_Style = oImportedSequenzList.ExportData_Style;
												oTmpSequenzList.ExportImage_Pos = oImportedSequenzList.ExportImage_Pos;
												oTmpSequenzList.ExportImage_Size = oImportedSequenzList.ExportImage_Size;
												oTmpSequenzList.ExportImage_Style = oImportedSequenzList.ExportImage_Style;

												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager oTmpDevice_PlugInManager = null;
												if (oImportedSingleSequenz.Device_PlugInManager != null)
													oTmpDevice_PlugInManager = ((ICloneable)oImportedSingleSequenz.Device_PlugInManager).Clone() as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager;

												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice oTmpDevice = null;
												if (oImportedSingleSequenz.Device != null)
													oTmpDevice = ((ICloneable)oImportedSingleSequenz.Device).Clone() as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice;

												Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz oSingleSequenz = null;
												oSingleSequenz = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz(oMultiSequenz, oTmpDevice_PlugInManager, oTmpDevice, oTmpSequenzList);
												oMultiSequenz.SingleSequenzList.Add(oSingleSequenz);

												// For lists from an assembly with the V0100 marker,
												// that assembly's DLL and translation table are
												// copied from its load folder into the family folder
												// when missing there.
												oType = oImportedSequenzList.GetType();
												if (oType.Assembly.FullName.IndexOf("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100") >= 0)
												{
													string strDevicePlugInFile = oType.Assembly.Location;
													FileInfo oTmpDevicePlugInFileInfo_Familiy = new FileInfo(strDevicePlugInFile);
													oTmpDevicePlugInFileInfo_Familiy = new FileInfo(oTmpDevicePlugInFileInfo_Familiy.DirectoryName + @"\Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.dll");
													if (oTmpDevicePlugInFileInfo_Familiy.Exists)
													{
														FileInfo oTmpDevicePlugInFileInfo_Project = new FileInfo(FamilyPath + oTmpDevicePlugInFileInfo_Familiy.Name);
														if (!oTmpDevicePlugInFileInfo_Project.Exists)
															oTmpDevicePlugInFileInfo_Familiy.CopyTo(oTmpDevicePlugInFileInfo_Project.FullName);
														FileInfo oTmpTranslationTable_Familiy = new FileInfo(oTmpDevicePlugInFileInfo_Familiy.DirectoryName + @"\Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.TranslationTable.xml");
														if (oTmpTranslationTable_Familiy.Exists)
														{
															FileInfo oTmpTranslationTable_Project = new FileInfo(FamilyPath + @"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.TranslationTable.xml");
															if (!oTmpTranslationTable_Project.Exists)
																oTmpTranslationTable_Familiy.CopyTo(oTmpTranslationTable_Project.FullName);
														}
													}
												}
											}
										}
									}
									// The new sequence is initialized as non-active and appended;
									// Initialize below then rebinds the whole archive to this
									// module.
									oMultiSequenz.Initialize(this, false);
									m_oMultiSequenzArchive.Add(oMultiSequenz);
								}
							}
							if (itfProgressCallback != null) itfProgressCallback.Increment(1);
							Initialize(this, itfProgressCallback);
							if (itfProgressCallback != null) itfProgressCallback.Increment(1);
						}
						else
						{
							oRetVal = (int)4;
						}
					}
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Import exception: " + e.ToString());
				oRetVal = (int)4;
			}
			if (itfProgressCallback != null) 
				itfProgressCallback.ProcessResult = oRetVal;
			return oRetVal;
		}

		public object ImportVideo_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object oRetVal = 0;
			if (itfProgressCallback != null) 
				itfProgressCallback.ProcessResult = oRetVal;

			Cursor crsrSavedCursor = Cursor.Current;
			
			Cursor.Current = Cursors.WaitCursor;
			// Imports a file of back-to-back JPEG images as a new archive recording with one V0101
			// device sequence. The file is copied into the project folder under a fresh _n.sbov
			// name and scanned byte by byte; each image becomes one data entry with its byte
			// offset, length and synthetic timing. A file not starting with a JPEG start marker
			// produces no entry yet returns 0; any exception gives 3.
			FileInfo oTmpInputFileInfo = new FileInfo((oProcessData as FileInfo).FullName);
			if (oTmpInputFileInfo == null || !oTmpInputFileInfo.Exists)
			{
				oRetVal = 1;
			}

			try
			{
				if ((int)oRetVal == 0) 
				{
					FileStream oTmpFileStream = oTmpInputFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);

					if (itfProgressCallback != null)
					{
						itfProgressCallback.Begin(0, 5);
						itfProgressCallback.AllowAbort = false;
						itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ImportingVideo1", "Importiere Video (prüfe Datei): {0} ..."), oTmpFileStream.Name));
					}

					int iPrevDataIdx = 0;
					MultiSequenz oNewMultiSequenze = null;
					// Only the first two bytes are tested, for FF D8, the JPEG start-of-image
					// marker; with && the second byte is read only when the first matched, and the
					// scan below continues after them.
					bool  iIsJPEG = false;


					// check if it is a jpeg from the video codec
					oTmpFileStream.Position = 0L;
					
					// read start of image and assume that it is video data
					if(oTmpFileStream.ReadByte() == 0xff &&
						oTmpFileStream.ReadByte() == 0xd8)
						iIsJPEG = true;

					if (itfProgressCallback != null) 
					{
						  itfProgressCallback.Increment(1);
						  itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ImportingVideo2", "Importiere Video (kopiere Datei): {0} ..."), oTmpFileStream.Name));
					}

					if(iIsJPEG)
					{
						string strImortedSourceFilePath = oTmpInputFileInfo.FullName;
						FileInfo oImportedSourceFileInfo = new FileInfo(strImortedSourceFilePath);
						FileInfo oNewTargetFileInfo = null;
						if(oImportedSourceFileInfo.Exists)
						{
							// Same target naming as the project import: name cut at the first
							// underscore plus the lowest free _n.sbov.
							int iTmpCounter = 0;
							do
							{
								string strTmpName = oImportedSourceFileInfo.Name;
								strTmpName = strTmpName.Replace(oImportedSourceFileInfo.Extension, "");
								int iTmpPos = strTmpName.IndexOf("_");
								if(iTmpPos>0) strTmpName = strTmpName.Remove(iTmpPos, strTmpName.Length-iTmpPos);

								string strNewFileName = strTmpName + "_" + iTmpCounter + ".sbov";
								oNewTargetFileInfo = new FileInfo(ProjectPath + strNewFileName);
								iTmpCounter ++;
							}while(oNewTargetFileInfo.Exists);
							oImportedSourceFileInfo.CopyTo(oNewTargetFileInfo.FullName);
						}
                    
						if (itfProgressCallback != null) 
						{
							itfProgressCallback.Increment(1);
							itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ImportingVideo3", "Importiere Video (erstelle Aufnahme): {0} ..."), oNewTargetFileInfo.Name));
						}

						oNewMultiSequenze = new MultiSequenz(this);
						oNewMultiSequenze.MultiSequenzName = "Import: " + oNewTargetFileInfo.Name;

						long iSyncTimeInWMVFile = 0;
						// create the device manager
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_PlugInManager oTmpDevice_PlugInManager = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_PlugInManager();
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_Device oTmpDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_Device();

						// Entries refer to byte ranges of the copied file; offsets are taken from
						// the source, which holds the same bytes.
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzDataList oTmpSequenzList = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzDataList(oNewTargetFileInfo.Name);

						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz oSingleSequenz = null;
						oSingleSequenz = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz(oNewMultiSequenze, oTmpDevice_PlugInManager, oTmpDevice, oTmpSequenzList);
						oNewMultiSequenze.SingleSequenzList.Add(oSingleSequenz);

						// read all jpegs from the file
						int iPhase = 0;
						int iCurrentByte = 0;
						// State machine over the bytes: phase 1 after FF, 2 after FF D9 (end of
						// image), 3 after a following FF; a D8 then marks the next image's start,
						// and any other byte resets to phase 0.
						iCurrentByte = oTmpFileStream.ReadByte();
                    
						while(iCurrentByte > -1)
						{
							switch(iPhase)
							{
								case 0:
									if(iCurrentByte == 0xff)
										iPhase = 1;
									else
										iPhase = 0;
									break;
								case 1:
									if(iCurrentByte == 0xd9)
										iPhase = 2;
									else
										iPhase = 0;
									break;
								case 2:
									if(iCurrentByte == 0xff)
										iPhase = 3;
									else
										iPhase = 0;
									break;
								case 3:
									if(iCurrentByte == 0xd8)
									{
										// Position is already past the D8, so minus 2 points at
										// the FF of the new image. Example: the first image ends
										// with D9 at byte 999 and the next FF D8 sits at bytes
										// 1000 and 1001; Position is 1002, the new start 1000, and
										// the previous image spans 0 to 999 with length 1000.
										int iNewDataIdx = (int)oTmpFileStream.Position - 2;
										int iLength = 0;

										iLength = iNewDataIdx - iPrevDataIdx;

										Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzData oTmpSequenzData;
										oTmpSequenzData = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzData(oTmpSequenzList);

										oTmpSequenzData.ImageInDataFile_StartPos = (long)iPrevDataIdx;
										oTmpSequenzData.ImageInDataFile_Length = (long)iLength;
										oTmpSequenzData.ImageFormat = 0x03;

										// create dummy timing information
										oTmpSequenzData.Counter = iSyncTimeInWMVFile;
										// Synthetic timing: entry n gets counter n and a time of n
										// × 1000 ticks, i.e. 0.1 ms per step, so entry 3 sits at
										// 3000 ticks = 0.3 ms; the duration is 100 ticks = 10 µs.
										oTmpSequenzData.Time =  new System.DateTime(iSyncTimeInWMVFile * 1000);
										oTmpSequenzData.TimeSpan_TimeToTrigger = new System.TimeSpan(iSyncTimeInWMVFile * 1000);
										oTmpSequenzData.TimeSpan_Duration = new System.TimeSpan(100);
										iSyncTimeInWMVFile ++;

										oTmpSequenzList.Add(oTmpSequenzData);

										iPrevDataIdx = iNewDataIdx;
									}
									iPhase = 0;
									break;
							}
							iCurrentByte = oTmpFileStream.ReadByte();
						}  
						// Phase 2 after the loop means the file ended right after FF D9, so the
						// last image runs from its start to the file length; a file ending any
						// other way gets no entry for its last image.
						if (iPhase == 2)
						{
							int iNewDataIdx = (int)oTmpFileStream.Length;
							int iLength = 0;
							iLength = iNewDataIdx - iPrevDataIdx;

							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzData oTmpSequenzData;
							oTmpSequenzData = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzData(oTmpSequenzList);

							oTmpSequenzData.ImageInDataFile_StartPos = (long)iPrevDataIdx;
							oTmpSequenzData.ImageInDataFile_Length = (long)iLength;
							oTmpSequenzData.ImageFormat = 0x03;

							// create dummy timing information
							oTmpSequenzData.Counter = iSyncTimeInWMVFile;
							oTmpSequenzData.Time =  new System.DateTime(iSyncTimeInWMVFile * 1000);
							oTmpSequenzData.TimeSpan_TimeToTrigger = new System.TimeSpan(iSyncTimeInWMVFile * 1000);
							oTmpSequenzData.TimeSpan_Duration = new System.TimeSpan(100);
							iSyncTimeInWMVFile ++;

							oTmpSequenzList.Add(oTmpSequenzData);
						}
					}
					oTmpFileStream.Flush();
					oTmpFileStream.Close();
					oTmpFileStream = null;

					if (oNewMultiSequenze != null) 
					{
						if (itfProgressCallback != null) itfProgressCallback.Increment(1);
						// The new recording is initialized as non-active and appended, and
						// Initialize rebinds the whole archive, advancing progress one step each.
						oNewMultiSequenze.Initialize(this, false);
						m_oMultiSequenzArchive.Add(oNewMultiSequenze);
						if (itfProgressCallback != null) itfProgressCallback.Increment(1);
						Initialize(this, itfProgressCallback);
						if (itfProgressCallback != null) itfProgressCallback.Increment(1);
					}
				}
			}
			catch (Exception e)
			{
				oRetVal = 3;
				Trace.WriteLine("Import exception: " + e.ToString());
			}
			GC.Collect(); //to restore memory configuration -> shrink limited list back to target size
			return oRetVal;
		}


		public object ImportRaw_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object oRetVal = 0;
			if (itfProgressCallback != null) 
				itfProgressCallback.ProcessResult = oRetVal;

			Cursor crsrSavedCursor = Cursor.Current;
			
			Cursor.Current = Cursors.WaitCursor;
			// Imports a raw recording as a new archive entry with one V0101 device sequence whose
			// data list is filled from the file's bytes through AppendData. A missing or empty
			// file gives 1, any exception 3.
			FileInfo oTmpInputFileInfo = new FileInfo((oProcessData as FileInfo).FullName);
			if (oTmpInputFileInfo == null || !oTmpInputFileInfo.Exists || oTmpInputFileInfo.Length == 0)
			{
				oRetVal = 1;
			}

			try
			{
				if ((int)oRetVal == 0) 
				{
					FileStream oTmpFileStream = oTmpInputFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);

					if (itfProgressCallback != null)
					{
						itfProgressCallback.Begin(0, 4);
						itfProgressCallback.AllowAbort = false;
					}

					MultiSequenz oNewMultiSequenze = null;

					//init the sequenz data
					string strSourceFileFormatFilePath = oTmpInputFileInfo.FullName;
					FileInfo oSourceFileFormatFileInfo = new FileInfo(strSourceFileFormatFilePath);

					if (itfProgressCallback != null) 
					{
						itfProgressCallback.Increment(1);
						itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ImportingRaw1", "Importiere Aufnahme: {0} ..."), oSourceFileFormatFileInfo.Name));
					}

					oNewMultiSequenze = new MultiSequenz(this);
					oNewMultiSequenze.MultiSequenzName = "Import: " + oSourceFileFormatFileInfo.Name;
				
					// create the device manager
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_PlugInManager oTmpDevice_PlugInManager = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_PlugInManager();
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_Device oTmpDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_Device();

					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzDataList oTmpSequenzList = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Device_SequenzDataList();
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz oSingleSequenz = null;
					oSingleSequenz = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz(oNewMultiSequenze, oTmpDevice_PlugInManager, oTmpDevice, oTmpSequenzList);

					// The data list is bound to its single sequence and device, and
					// SequenzDataListFile_SetUsage receives true and this module's temp-folder
					// setting, both before any data is appended.
					oTmpSequenzList.Initialize(oSingleSequenz, oTmpDevice);
					oTmpSequenzList.SequenzDataListFile_SetUsage(true, this.UseTempFileFolder);

					oNewMultiSequenze.SingleSequenzList.Add(oSingleSequenz);

					if (oNewMultiSequenze != null) 
					{
						if (itfProgressCallback != null) itfProgressCallback.Increment(1);
						oNewMultiSequenze.Initialize(this, false);

						// The whole file is read into one buffer, and its length is cast to int
						// for Read, so this path handles files below 2^31 bytes.
						byte[] oBuffer = new byte[oTmpFileStream.Length];
						oTmpFileStream.Read(oBuffer, 0, (int)oTmpFileStream.Length);
						oTmpSequenzList.AppendData(oBuffer);

						oTmpFileStream.Flush();
						oTmpFileStream.Close();
						oTmpFileStream = null;

						// The stream is closed before the entry joins the archive and Initialize
						// rebinds it.
						m_oMultiSequenzArchive.Add(oNewMultiSequenze);
						if (itfProgressCallback != null) itfProgressCallback.Increment(1);
						Initialize(this, itfProgressCallback);
						if (itfProgressCallback != null) itfProgressCallback.Increment(1);
					}
					if (oTmpFileStream != null) 
					{
						oTmpFileStream.Flush();
						oTmpFileStream.Close();
						oTmpFileStream = null;
					}
				}
			}
			catch (Exception e)
			{
				oRetVal = 3;
				Trace.WriteLine("Import exception: " + e.ToString());
			}
			GC.Collect();
			return oRetVal;
		}
	}
}
