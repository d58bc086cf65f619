/*
 * Wraps one device plug-in as a sequence inside a MultiSequenz: it loads the plug-in assembly,
 * creates the device and its sequence data list through the plug-in manager, and ties them to the
 * translation, help and display-data services of the owning MultiSequenz. A SingleSequenz is built
 * around a MultiSequenz, by deserialization or by Clone; the last two leave the owner null, so
 * Initialize must run before any member that reads PlugInModule. Record, live-data and language
 * events from the owner are relayed to this object's own subscribers. Four Windows Forms controls
 * are created lazily on request and torn down in Dispose. Only the device, its data list and the
 * plug-in manager are serialized or cloned.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Zallevia.Common.HelpSupport.Help;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation;
using V0102 = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using BaseItf = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	[Serializable]
	public class SingleSequenz : ISerializable, V0102.ISingleSequenz_V0102, ISingleSequenz, ITranslation_Host, ITranslation_Provider, ICloneable, V0102.IHelp_Host_V0102, IHelp_Host, IHelp_Provider, V0102.IHelp_Provider_V0102
	{
		//----------------------------------------------------------------
		#region Variable: Member

		protected bool m_bIsDisposed;
		/// <summary>
		/// Owner that supplies PlugInModule, DeviceManager and the record and live data events; it
		/// is null after deserialization, Clone or Dispose until Initialize sets it.
		/// </summary>
		private MultiSequenz m_oMultiSequenz;
		/// <summary>
		/// These three are the only state that Serialize and Clone carry over;
		/// InitializeDevicePlugIn sets them together, or the four-argument constructor receives
		/// them.
		/// </summary>
		private ISequenzDataList m_itfSequenzDataList;
		private IDevice m_itfDevice;
		/// <summary>
		/// Device-specific text table, built by CreateTranslationSupport; Translate returns empty
		/// strings while it is null.
		/// </summary>
		private TranslationTable m_oDevice_TranslationTable;
		private IDevice_PlugInManager m_itfDevice_PlugInManager;
		/// <summary>
		/// Static, so shared by every instance: it counts nested entries into
		/// LoadAssembly_Resolver, so a resolve request that triggers itself again ends with an
		/// exception instead of recursing.
		/// </summary>
		private static int m_iLoadAssembly_Resolver_ReentrantCounter;
		/// <summary>
		/// Built by CreateHelpSupport; while it is null, AddHelpSupport does nothing and
		/// RemoveHelpSupport only traces.
		/// </summary>
		private CHelp m_oDeviceHelpSupport;
		/// <summary>
		/// The four controls are created lazily by the Show methods below and are disposed and
		/// detached in Dispose.
		/// </summary>
		private SettingsCtrl m_oSettingsCtrl;
		private PlayCtrl m_oPlayCtrl;
		private RecordCtrl m_oRecordCtrl;
		private ExportCtrl m_oExportCtrl;
		/// <summary>
		/// Local part of ModifiedFlag; the getter also folds in the device's own flag.
		/// </summary>
		private bool m_bModifiedFlag;

		#endregion
		//----------------------------------------------------------------
		#region Construction

		public SingleSequenz (MultiSequenz oMultiSequenz)
			{
			if (oMultiSequenz == null)
				{
				throw new ArgumentNullException ("MultiSequenz oMultiSequenz", "SingleSequenz(): Contructor was called with null reference");
				} // if

			m_oMultiSequenz = oMultiSequenz;
			// Dispose and Initialize remove these same handlers with new delegate instances, which
			// works because delegates with the same target and method compare equal.
			m_oMultiSequenz.DisplayRecordData += new DisplayData (OnDisplayRecordData);
			m_oMultiSequenz.DisplayLiveData += new DisplayData (OnDisplayLiveData);
			if (m_oMultiSequenz.PlugInModule != null)
				{
				((ITranslation_Host)m_oMultiSequenz.PlugInModule).LanguageChanged += new EventHandler (OnLanguageChanged);
				// Needs PlugInModule; without one the language is not read here.
				OnLanguageChanged (null, null);
				} // if

			// A SingleSequenz built this way has no device yet; InitializeDevicePlugIn fills these
			// three fields.
			m_itfDevice_PlugInManager = null;
			m_itfDevice = null;
			m_itfSequenzDataList = null;
			} // Construction

		/// <summary>
		/// Used by Clone. It does not check for null and subscribes to nothing, so Initialize must
		/// follow to attach an owner and its events.
		/// </summary>
		public SingleSequenz (MultiSequenz oMultiSequenz, IDevice_PlugInManager itfDevice_PlugInManager, IDevice itfDevice, ISequenzDataList itfSequenzDataList)
			{
			m_oMultiSequenz = oMultiSequenz;
			m_itfDevice_PlugInManager = itfDevice_PlugInManager;
			m_itfDevice = itfDevice;
			m_itfSequenzDataList = itfSequenzDataList;
			} // Construction

		~SingleSequenz ()
			{
			// Controls and other managed objects belong to the UI thread or may already be
			// finalized, so they are only released here, not disposed.
			m_bIsDisposed = true;
			m_oRecordCtrl = null;
			m_oPlayCtrl = null;
			m_oExportCtrl = null;
			m_oSettingsCtrl = null;
			m_itfDevice = null;
			m_itfSequenzDataList = null;
			m_oMultiSequenz = null;
			m_oDevice_TranslationTable = null;
			m_oDeviceHelpSupport = null;
			m_itfDevice_PlugInManager = null;
			} // Destruction

		#endregion
		//----------------------------------------------------------------
		#region Deserialization / Serialization

		protected SingleSequenz (SerializationInfo oSerInfo, StreamingContext oStrmContext)
			{
			// The owner is not serialized. The result of Deserialize is not checked, so any field
			// whose entry failed to read is simply left null.
			m_oMultiSequenz = null;
			Deserialize (oSerInfo, oStrmContext);
			} // Deserialization

		public virtual void GetObjectData (SerializationInfo oSerInfo, StreamingContext oStrmContext)
			{
			Serialize (oSerInfo, oStrmContext);
			} // GetObjectData()

		protected void Serialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
			{
			// Key names must match the ones read in Deserialize. Controls, translation and help
			// objects, the owner and the modified flag are not stored.
			oSerInfo.AddValue ("SequenzDataList", m_itfSequenzDataList);
			oSerInfo.AddValue ("Device", m_itfDevice);
			oSerInfo.AddValue ("Device_PlugInManager", m_itfDevice_PlugInManager);
			} // Serialize()

		protected bool Deserialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
			{
			// Each value is read in its own try block, so one missing or unreadable entry does not
			// stop the others from loading; fret becomes false if any of the three fails.
			bool fret = true;

			try
				{
				m_itfSequenzDataList = (ISequenzDataList)oSerInfo.GetValue ("SequenzDataList", typeof(ISequenzDataList));
				}
			catch (SerializationException e)
				{
				System.Diagnostics.Trace.WriteLine (e.ToString());
				m_itfSequenzDataList = null;
				fret = false;
				} // try / catch

			try
				{
				m_itfDevice = (IDevice)oSerInfo.GetValue ("Device", typeof(IDevice));
				}
			catch (SerializationException e)
				{
				System.Diagnostics.Trace.WriteLine (e.ToString());
				m_itfDevice = null;
				fret = false;
				} // try / catch

			try
				{
				m_itfDevice_PlugInManager = (IDevice_PlugInManager)oSerInfo.GetValue ("Device_PlugInManager", typeof(IDevice_PlugInManager));
				}
			catch (SerializationException e)
				{
				System.Diagnostics.Trace.WriteLine (e.ToString());
				m_itfDevice_PlugInManager = null;
				fret = false;
				} // try / catch

			return fret;
			} // Deserialize()

		#endregion
		//----------------------------------------------------------------
		#region Dispose

		public bool IsDisposed
			{
			get
				{
				return m_bIsDisposed;
				}
			} // Property IsDisposed

		public void Dispose ()
			{
			// This guard makes Dispose idempotent: a second call returns at once.
			if (m_bIsDisposed)
				{
				return;
				} // if
			m_bIsDisposed = true;

			// Each control is disposed first and then removed from its parent, so the parent no
			// longer references it; the same pattern repeats for the other three controls.
			if (m_oRecordCtrl != null)
				{
				if (!m_oRecordCtrl.IsDisposed)
					{
					m_oRecordCtrl.Dispose();
					} // if
				if (m_oRecordCtrl.Parent != null)
					{
					m_oRecordCtrl.Parent.Controls.Remove (m_oRecordCtrl);
					m_oRecordCtrl.Parent = null;
					} // if
				} // if

			if (m_oPlayCtrl != null)
				{
				if (!m_oPlayCtrl.IsDisposed)
					{
					m_oPlayCtrl.Dispose();
					} // if
				if (m_oPlayCtrl.Parent != null)
					{
					m_oPlayCtrl.Parent.Controls.Remove (m_oPlayCtrl);
					m_oPlayCtrl.Parent = null;
					} // if
				} // if

			if (m_oExportCtrl != null)
				{
				if (!m_oExportCtrl.IsDisposed)
					{
					m_oExportCtrl.Dispose();
					} // if
				if (m_oExportCtrl.Parent != null)
					{
					m_oExportCtrl.Parent.Controls.Remove (m_oExportCtrl);
					m_oExportCtrl.Parent = null;
					} // if
				} // if

			if (m_oSettingsCtrl != null)
				{
				if (!m_oSettingsCtrl.IsDisposed)
					{
					m_oSettingsCtrl.Dispose();
					} // if
				if (m_oSettingsCtrl.Parent != null)
					{
					m_oSettingsCtrl.Parent.Controls.Remove (m_oSettingsCtrl);
					m_oSettingsCtrl.Parent = null;
					} // if
				} // if

			// Device and data list are cast without a check, so they must implement IDisposable or
			// the cast throws.
			if (m_itfDevice != null)
				{
				((IDisposable)m_itfDevice).Dispose();
				} // if

			if (m_itfSequenzDataList != null)
				{
				((IDisposable)m_itfSequenzDataList).Dispose();
				} // if

			// Handlers are removed from the owner so it no longer keeps this object alive or calls
			// into it after disposal.
			if (m_oMultiSequenz != null)
				{
				if (m_oMultiSequenz.PlugInModule != null)
					{
					((ITranslation_Host)m_oMultiSequenz.PlugInModule).LanguageChanged -= new EventHandler (OnLanguageChanged);
					}
				else
					{
					System.Diagnostics.Trace.WriteLine ("Could not remove event handler");
					} // if / else
				m_oMultiSequenz.DisplayRecordData -= new DisplayData (OnDisplayRecordData);
				m_oMultiSequenz.DisplayLiveData -= new DisplayData (OnDisplayLiveData);
				} // if

			if (m_oDevice_TranslationTable != null)
				{
				m_oDevice_TranslationTable.Dispose();
				} // if

			if (m_oDeviceHelpSupport != null)
				{
				m_oDeviceHelpSupport.Dispose();
				} // if

			// Removing every subscriber from this object's own events drops the references to
			// outside listeners.
			if (DisplayRecordData != null)
				{
				foreach (Delegate oDelegate in DisplayRecordData.GetInvocationList())
					{
					DisplayRecordData -= (DisplayData)oDelegate;
					} // foreach
				DisplayRecordData = null;
				} // if

			if (DisplayLiveData != null)
				{
				foreach (Delegate oDelegate in DisplayLiveData.GetInvocationList())
					{
					DisplayLiveData -= (DisplayData)oDelegate;
					} // foreach
				DisplayLiveData = null;
				} // if

			if (DataChanged != null)
				{
				foreach (Delegate oDelegate in DataChanged.GetInvocationList())
					{
					DataChanged -= (EventHandler)oDelegate;
					} // foreach
				DataChanged = null;
				} // if

			if (LanguageChanged != null)
				{
				foreach (Delegate oDelegate in LanguageChanged.GetInvocationList())
					{
					LanguageChanged -= (EventHandler)oDelegate;
					} // foreach
				LanguageChanged = null;
				} // if

			// After these references are cleared, PlugInModule and the members built on it throw,
			// because the owner is null.
			m_oRecordCtrl = null;
			m_oPlayCtrl = null;
			m_oExportCtrl = null;
			m_oSettingsCtrl = null;
			m_itfDevice = null;
			m_itfSequenzDataList = null;
			m_oMultiSequenz = null;
			m_oDevice_TranslationTable = null;
			m_oDeviceHelpSupport = null;
			m_itfDevice_PlugInManager = null;
			} // Dispose()

		#endregion
		//----------------------------------------------------------------
		#region Cloning

		public object Clone ()
			{
			// Each set component is cloned through ICloneable, so it must implement that interface
			// or the cast throws; null components stay null in the clone.
			IDevice_PlugInManager itfDevice_PlugInManager_Cloned = null;
			IDevice itfDevice_Cloned = null;
			ISequenzDataList itfSequenzDataList_Cloned = null;

			if (m_itfDevice_PlugInManager != null)
				{
				itfDevice_PlugInManager_Cloned = (IDevice_PlugInManager)((ICloneable)m_itfDevice_PlugInManager).Clone();
				} // if

			if (m_itfDevice != null)
				{
				itfDevice_Cloned = (IDevice)((ICloneable)m_itfDevice).Clone();
				} // if

			if (m_itfSequenzDataList != null)
				{
				itfSequenzDataList_Cloned = (ISequenzDataList)((ICloneable)m_itfSequenzDataList).Clone();
				} // if

			SingleSequenz oClonedInstance;
			// The clone has no owner, no controls and no translation or help support, and its
			// local modified flag starts false; it needs Initialize before use.
			oClonedInstance = new SingleSequenz (null, itfDevice_PlugInManager_Cloned, itfDevice_Cloned, itfSequenzDataList_Cloned);
			// --------
			return oClonedInstance;
			} // Clone()

		#endregion
		//----------------------------------------------------------------
		#region Initialization

		public void Initialize (SingleSequenzList oSingleSequenzList)
			{
			if (oSingleSequenzList == null)
				{
				throw new ArgumentNullException ("SingleSequenzList oSingleSequenzList", "SingleSequenz(): Initialize was called with null reference");
				} // if

			// Handlers on a previous owner are removed first, so a repeated Initialize does not
			// leave this object subscribed twice or still tied to an old owner.
			if (m_oMultiSequenz != null)
				{
				if (m_oMultiSequenz.PlugInModule != null)
					{
					((ITranslation_Host)m_oMultiSequenz.PlugInModule).LanguageChanged -= new EventHandler (OnLanguageChanged);
					} // if
				m_oMultiSequenz.DisplayRecordData -= new DisplayData (OnDisplayRecordData);
				m_oMultiSequenz.DisplayLiveData -= new DisplayData (OnDisplayLiveData);
				} // if

			m_oMultiSequenz = oSingleSequenzList.MultiSequenz;
			if (m_oMultiSequenz == null)
				{
				throw new ArgumentNullException ("MultiSequenz oMultiSequenz", "SingleSequenz(): Initialize was called with indirect null reference");
				} // if

			// The data list is initialized before the device, so InitializeDevice receives a list
			// that already knows this sequence and the device.
			if (m_itfSequenzDataList != null)
				{
				m_itfSequenzDataList.Initialize (this, m_itfDevice);
				} // if

			if (m_itfDevice != null && m_oMultiSequenz != null)
				{
				if (m_oMultiSequenz.DeviceManager != null)
					{
					// Without a DeviceManager the device is still initialized, but with a null
					// manager and a null command.
					m_itfDevice.InitializeDevice (this, m_itfSequenzDataList, (IDeviceManager)m_oMultiSequenz.DeviceManager, m_oMultiSequenz.DeviceManager.DeviceCommand, null);
					}
				else
					{
					m_itfDevice.InitializeDevice (this, m_itfSequenzDataList, null, null, null);
					} // if / else
				} // if

			if (m_oMultiSequenz != null)
				{
				if (m_oMultiSequenz.PlugInModule != null)
					{
					((ITranslation_Host)m_oMultiSequenz.PlugInModule).LanguageChanged += new EventHandler (OnLanguageChanged);
					} // if
				m_oMultiSequenz.DisplayRecordData += new DisplayData (OnDisplayRecordData);
				m_oMultiSequenz.DisplayLiveData += new DisplayData (OnDisplayLiveData);
				} // if

			// Pulls the current language from the plug-in module. This dereferences PlugInModule,
			// so the owner must have one or a NullReferenceException is thrown here.
			OnLanguageChanged (null, null);
			} // Initialize()

		#endregion
		//----------------------------------------------------------------
		#region Property: Properties

		public MultiSequenz MultiSequenz
			{
			get
				{
				return m_oMultiSequenz;
				}
			} // Property MultiSequenz

		public BaseItf.IDevicePlugInModule_SBOX_M PlugInModule
			{
			get
				{
				// No null check: this throws NullReferenceException while the owner is null,
				// unlike ProjectPath and FamilyPath, which fall back to an empty string.
				return m_oMultiSequenz.PlugInModule;
				}
			} // Property PlugInModule

		public ISequenzDataList SequenzDataList
			{
			get
				{
				return m_itfSequenzDataList;
				}
			} // Property SequenzDataList

		public bool SetRecord_SequenzDataList (ISequenzDataList itfSequenzDataList)
			{
			// The field is replaced before the device is asked, so it keeps the new list even when
			// the result is false. A null list is stored and passed on as well.
			m_itfSequenzDataList = itfSequenzDataList;
			if (itfSequenzDataList != null)
				{
				itfSequenzDataList.Initialize (this, m_itfDevice);
				} // if

			// A false result comes only from the device rejecting the list; without a device the
			// call always returns true.
			if (m_itfDevice != null && !m_itfDevice.SetRecord_SequenzDataList (this, itfSequenzDataList))
				{
				return false;
				} // if

			return true;
			} // SetRecord_SequenzDataList()

		public IDevice Device
			{
			get
				{
				return m_itfDevice;
				}
			} // Property Device

		public IDevice_PlugInManager Device_PlugInManager
			{
			get
				{
				return m_itfDevice_PlugInManager;
				}
			} // Property Device_PlugInManager

		public string ProjectPath
			{
			get
				{
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
					{
					return m_oMultiSequenz.PlugInModule.ProjectPath;
					} // if
				return "";
				}
			} // Property ProjectPath

		public string FamilyPath
			{
			get
				{
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
					{
					return m_oMultiSequenz.PlugInModule.FamilyPath;
					} // if
				return "";
				}
			} // Property FamilyPath

		public bool UseTempFileFolder
			{
			get
				{
				// This and the next two properties pass straight through PlugInModule and share
				// its need for an owner.
				return PlugInModule.UseTempFileFolder;
				}
			} // Property UseTempFileFolder

		public string TempFileFolderPath
			{
			get
				{
				return PlugInModule.TempFileFolderPath;
				}
			} // Property TempFileFolderPath

		public bool UseSequenzDataListFile
			{
			get
				{
				return PlugInModule.UseSequenzDataListFile;
				}
			} // Property UseSequenzDataListFile

		public event EventHandler DataChanged;

		public bool ModifiedFlag
			{
			get
				{
				// A true flag on the device is latched into the local flag and stays true until
				// the setter writes false. Example: local false and device true gives true and
				// stores true; if the device later clears its flag, the getter still returns true.
				bool bDeviceModified = false;
				if (m_itfDevice != null)
					{
					bDeviceModified = m_itfDevice.ModifiedFlag;
					} // if
				if (bDeviceModified)
					{
					m_bModifiedFlag = true;
					} // if
				return m_bModifiedFlag;
				}
			set
				{
				// Every assignment pushes the value to the device and raises DataChanged with null
				// args, even when the value does not change.
				m_bModifiedFlag = value;
				if (m_itfDevice != null)
					{
					m_itfDevice.ModifiedFlag = value;
					} // if
				if (DataChanged != null)
					{
					DataChanged (this, null);
					} // if
				}
			} // Property ModifiedFlag

		#endregion
		//----------------------------------------------------------------
		#region Translation

		public bool CreateTranslationSupport (string strTranslationPath)
			{
			try
				{
				// The old table is disposed and the field cleared before loading, so if the
				// TranslationTable constructor throws, the field stays null and Translate returns
				// empty strings.
				if (m_oDevice_TranslationTable != null)
					{
					m_oDevice_TranslationTable.Dispose();
					m_oDevice_TranslationTable = null;
					} // if

				m_oDevice_TranslationTable = new TranslationTable (strTranslationPath);
				// An empty current language leaves the new table at whatever language it loads
				// with.
				if (Language.Length > 0)
					{
					m_oDevice_TranslationTable.SetLanguage (Language);
					} // if
				}
			catch (Exception e)
				{
				// The error texts are translated through the plug-in module, with the built-in
				// texts as fallback, so this path also needs an owner.
				MessageBox.Show (((ITranslation_Provider)PlugInModule).Translate ("SingleSequenz.DlgText1", "Übersetzungstabelle des Gerätes konnte nicht geladen werden.") + "\r\n" + e.Message, ((ITranslation_Provider)PlugInModule).Translate ("DialogTitle.Error", "Fehler"));
				System.Diagnostics.Trace.WriteLine (e.Message);
				return false;
				} // try / catch

			return true;
			} // CreateTranslationSupport()

		public virtual void OnLanguageChanged (object sender, EventArgs e)
			{
			// Assigning through the Language setter pushes the new language to the device table
			// and help support and raises LanguageChanged once with null args. The raise below
			// then fires it again with e, so subscribers get two notifications for each change.
			Language = ((ITranslation_Host)PlugInModule).Language;
			if (LanguageChanged != null)
				{
				LanguageChanged (this, e);
				} // if
			} // OnLanguageChanged()

		public event EventHandler LanguageChanged;

		public string Language
			{
			get
				{
				return ((ITranslation_Host)PlugInModule).Language;
				}
			set
				{
				try
					{
					// Writing back only when the value differs keeps the plug-in module from being
					// set again when the change came from it, as it does through
					// OnLanguageChanged.
					if (((ITranslation_Host)PlugInModule).Language != value)
						{
						((ITranslation_Host)PlugInModule).Language = value;
						} // if
					if (m_oDevice_TranslationTable != null)
						{
						m_oDevice_TranslationTable.SetLanguage (value);
						} // if
					if (m_oDeviceHelpSupport != null)
						{
						m_oDeviceHelpSupport.SetNationalLanguage (value);
						} // if
					if (LanguageChanged != null)
						{
						LanguageChanged (this, null);
						} // if
					}
				catch (Exception e)
					{
					// Any failure, including a missing owner inside PlugInModule, is traced and
					// swallowed, so the setter never throws.
					System.Diagnostics.Trace.WriteLine ("set_Languag " + e.Message);
					} // try / catch
				}
			} // Property Language

		public ITranslation_Host Translation_Host
			{
			get
				{
				return this;
				}
			} // Property Translation_Host

		public string Translate (string strID)
			{
			// Returns an empty string, not null, when no table is loaded.
			if (m_oDevice_TranslationTable != null)
				{
				return m_oDevice_TranslationTable.Translate (strID);
				} // if
			return "";
			} // Translate()

		public string Translate (string strID, string strDefault)
			{
			if (strID == null)
				{
				return strDefault;
				} // if
			if (Translation_Host == null)
				{
				return strDefault;
				} // if

			// Only a null result falls back to strDefault. The empty string returned when no table
			// exists is passed through, so callers get "" rather than the default in that case.
			string strTranslated = Translate (strID);
			if (strTranslated == null)
				{
				System.Diagnostics.Trace.Write ("Translate: String not found " + strID + "\r\n");
				return strDefault;
				} // if

			return strTranslated;
			} // Translate()

		#endregion
		//----------------------------------------------------------------
		#region Device PlugIn

		public virtual bool InitializeDevicePlugIn (string strAssemblyName, IDeviceManager itfDeviceManager, DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfNetworkProperties)
			{
			// With no assembly name, the method reuses the existing m_itfDevice_PlugInManager,
			// such as one restored by deserialization or Clone, and only creates a new device and
			// list from it.
			if (strAssemblyName != null && strAssemblyName.Length > 0)
				{
				Assembly oAssembly = null;
				try
					{
					// Referenced assemblies are loaded eagerly, so a missing dependency shows up
					// here as FileNotFoundException and returns false. Other load exceptions are
					// not caught and reach the caller.
					oAssembly = Assembly.Load (strAssemblyName);
					foreach (AssemblyName oReferencedName in oAssembly.GetReferencedAssemblies())
						{
						Assembly.Load (oReferencedName);
						} // foreach
					}
				catch (FileNotFoundException e)
					{
					System.Diagnostics.Trace.WriteLine (e.Message);
					return false;
					}
				catch (SerializationException e)
					{
					System.Diagnostics.Trace.WriteLine (e.Message);
					return false;
					} // try / catch

				Type typePlugInManager = null;
				try
					{
					// Scans all types and takes the first one that implements
					// IDevice_PlugInManager, matching it by full interface name through
					// InterfaceFilterDelegate.
					Type[] aTypes = oAssembly.GetTypes();
					TypeFilter oInterfaceFilter = new TypeFilter (InterfaceFilterDelegate);
					string strInterfaceName = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager";
					bool bFound = false;
					for (int i = 0; i < aTypes.Length && !bFound; i++)
						{
						Type oType = aTypes[i];
						Type[] aInterfaces = oType.FindInterfaces (oInterfaceFilter, strInterfaceName);
						if (aInterfaces.Length > 0)
							{
							typePlugInManager = oType;
							bFound = true;
							} // if
						} // for
					}
				catch (ArgumentNullException e)
					{
					System.Diagnostics.Trace.WriteLine ("ArgumentNullException: " + e.Message);
					return false;
					}
				catch (TargetInvocationException e)
					{
					System.Diagnostics.Trace.WriteLine ("TargetInvocationException: " + e.Message);
					return false;
					}
				catch (Exception e)
					{
					System.Diagnostics.Trace.WriteLine ("Exception: " + e.Message);
					return false;
					} // try / catch

				if (typePlugInManager == null)
					{
					return false;
					} // if

				// The plug-in manager type needs a public parameterless constructor. The new
				// manager replaces any earlier one, even if later steps return false.
				m_itfDevice_PlugInManager = (IDevice_PlugInManager)Activator.CreateInstance (typePlugInManager);
				} // if

			if (m_itfDevice_PlugInManager == null)
				{
				System.Diagnostics.Trace.WriteLine ("Konnte keinen Device_PlugInManager erstellen !");
				return false;
				} // if

			IDevice itfDevice = m_itfDevice_PlugInManager.CreateDevice();
			if (itfDevice != null)
				{
				// itfDeviceManager is dereferenced without a check, so it must be non-null
				// whenever the plug-in manager returns a device.
				if (!itfDeviceManager.IsDeviceSupported ((IDevice_NetworkProperties)itfDevice))
					{
					return false;
					} // if
				// The device must also report ApplicationTypeID 1; any other value rejects it.
				if (((IDevice_NetworkProperties)itfDevice).ApplicationTypeID != 1u)
					{
					return false;
					} // if

				// The device is initialized with the new list before the list is initialized with
				// the device. The fields are assigned only when the list is non-null.
				ISequenzDataList itfSequenzDataList = m_itfDevice_PlugInManager.CreateSequenceDataList();
				itfDevice.InitializeDevice (this, itfSequenzDataList, itfDeviceManager, dgtDeviceCommand, itfNetworkProperties);
				if (itfSequenzDataList != null)
					{
					itfSequenzDataList.Initialize (this, itfDevice);

					m_itfSequenzDataList = itfSequenzDataList;
					m_itfDevice = itfDevice;
					// The fields already hold the new device and list when this call fails, so a
					// false result here still leaves them installed.
					if (!itfSequenzDataList.SequenzDataListFile_SetUsage (UseSequenzDataListFile, UseTempFileFolder))
						{
						return false;
						} // if
					return true;
					} // if
				} // if

			// Reached when the plug-in manager yields no device or no data list; in that case the
			// device and list fields keep their previous values.
			return false;
			} // InitializeDevicePlugIn()

		private static Assembly LoadAssembly_Resolver (object sender, ResolveEventArgs args)
			{
			// Reduces the requested full name to its simple name by dropping the text from the
			// first comma on.
			int iComma = args.Name.IndexOf (",", 0, args.Name.Length);
			string strName = args.Name;
			if (iComma > 0)
				{
				strName = args.Name.Substring (0, iComma);
				} // if
			// A request for a resources assembly is redirected to its main assembly; 10 is the
			// length of ".resources". Example: "Foo.resources, Culture=en" becomes "Foo.resources"
			// and then "Foo".
			if (strName.EndsWith (".resources"))
				{
				strName = args.Name.Substring (0, strName.Length - 10);
				} // if

			Assembly oAssembly = null;
			AssemblyName oAssemblyName = new AssemblyName();
			oAssemblyName.Name = strName;

			// If Assembly.Load below triggers this resolver again, the nested call raises the
			// counter to 2, resets it and throws FileNotFoundException instead of recursing
			// without end.
			m_iLoadAssembly_Resolver_ReentrantCounter++;
			if (m_iLoadAssembly_Resolver_ReentrantCounter < 2)
				{
				oAssembly = Assembly.Load (oAssemblyName);
				}
			else
				{
				m_iLoadAssembly_Resolver_ReentrantCounter = 0;
				string strMessage = "File " + strName + "not found";
				throw new FileNotFoundException (strMessage);
				} // if / else

			m_iLoadAssembly_Resolver_ReentrantCounter = 0;
			return oAssembly;
			} // LoadAssembly_Resolver()

		public static bool InterfaceFilterDelegate (Type typeObj, object criteriaObj)
			{
			// Type.ToString yields the namespace-qualified name for a non-generic interface, so
			// criteriaObj must carry the full name, as InitializeDevicePlugIn passes it.
			if (typeObj.ToString() == criteriaObj.ToString())
				{
				return true;
				} // if
			return false;
			} // InterfaceFilterDelegate()

		#endregion
		//----------------------------------------------------------------
		#region Help

		public object HelpDelegate
			{
			get
				{
				// Like PlugInModule, this needs an owner.
				return ((IHelp_Host)m_oMultiSequenz.PlugInModule).HelpDelegate;
				}
			} // Property HelpDelegate

		public IHelp_Host HelpHost
			{
			get
				{
				return this;
				}
			} // Property HelpHost

		public bool CreateHelpSupport (string strHelpLinkPath, string strHelpFilesPath)
			{
			// Any earlier help object is disposed and replaced. The method always returns true and
			// lets exceptions from the CHelp constructor propagate.
			if (m_oDeviceHelpSupport != null)
				m_oDeviceHelpSupport.Dispose();
			m_oDeviceHelpSupport = new CHelp (strHelpLinkPath, strHelpFilesPath);
			return true;
			} // CreateHelpSupport()

		public void AddHelpSupport (object oObject)
			{
			if (m_oDeviceHelpSupport != null)
				{
				// Controls with children go to the object overload and childless controls to the
				// Control overload; CTreeNode and any other object get their own calls.
				if (oObject is Control)
					{
					Control oControl = (Control)oObject;
					if (oControl.Controls.Count > 0)
						{
						m_oDeviceHelpSupport.AddHelpSupport (oObject);
						return;
						} // if
					m_oDeviceHelpSupport.AddHelpSupport (oControl);
					return;
					} // if

				if (oObject is CTreeNode)
					{
					m_oDeviceHelpSupport.AddHelpSupport ((CTreeNode)oObject);
					return;
					} // if

				m_oDeviceHelpSupport.AddHelpSupport (oObject);
				} // if
			} // AddHelpSupport()

		public void RemoveHelpSupport (object oObject)
			{
			if (m_oDeviceHelpSupport != null && oObject != null)
				{
				// Only controls can be unregistered; any other object, a null object or missing
				// help support is just traced.
				Control oControl = oObject as Control;
				if (oControl != null)
					{
					m_oDeviceHelpSupport.RemoveHelpSupport (oControl);
					return;
					} // if
				System.Diagnostics.Trace.WriteLine ("RemoveHelpSupport() failed in " + ToString());
				return;
				} // if
			System.Diagnostics.Trace.WriteLine ("RemoveHelpSupport() failed in ", ToString());
			} // RemoveHelpSupport()

		#endregion
		//----------------------------------------------------------------
		#region Display Data

		public event DisplayData DisplayRecordData;

		/// <summary>
		/// Relays owner events unchanged, keeping the original sender, to this object's own
		/// subscribers.
		/// </summary>
		protected void OnDisplayRecordData (object sender, DisplayDataEventArgs e)
			{
			if (DisplayRecordData != null)
				{
				DisplayRecordData (sender, e);
				} // if
			} // OnDisplayRecordData()

		public event DisplayData DisplayLiveData;

		protected void OnDisplayLiveData (object sender, DisplayDataEventArgs e)
			{
			if (DisplayLiveData != null)
				{
				DisplayLiveData (sender, e);
				} // if
			} // OnDisplayLiveData()

		#endregion
		//----------------------------------------------------------------
		#region GUI

		public virtual SettingsCtrl SettingsCtrl
			{
			get
				{
				return m_oSettingsCtrl;
				}
			} // get SettingsCtrl

		public virtual PlayCtrl PlayCtrl
			{
			get
				{
				return m_oPlayCtrl;
				}
			} // get PlayCtrl

		public virtual RecordCtrl RecordCtrl
			{
			get
				{
				return m_oRecordCtrl;
				}
			} // get RecordCtrl

		public virtual ExportCtrl ExportCtrl
			{
			get
				{
				return m_oExportCtrl;
				}
			} // get ExportCtrl

		/// <summary>
		/// The Update methods refresh an existing control and do nothing for a control that was
		/// never shown.
		/// </summary>
		public virtual void UpdateRecordCtrl ()
			{
			if (m_oRecordCtrl != null)
				{
				m_oRecordCtrl.UpdateData (false);
				} // if
			} // UpdateRecordCtrl()

		public virtual Control oShowRecordCtrl (Control oParent, Rectangle oRectShow)
			{
			if (oParent == null)
				{
				return null;
				} // if

			// The control is created once and reused. It gets the device that is current at
			// creation, so a later device change does not reach an existing control.
			if (m_oRecordCtrl == null)
				{
				m_oRecordCtrl = new RecordCtrl (this, m_itfDevice);
				} // if

			// The control is attached only when it is not already a child of oParent, so repeated
			// Show calls do not add it twice.
			if (!oParent.Controls.Contains (m_oRecordCtrl))
				{
				m_oRecordCtrl.Parent = oParent;
				oParent.Controls.Add (m_oRecordCtrl);
				} // if

			m_oRecordCtrl.oShowRecordCtrl_Selected (oParent, oRectShow);
			m_oRecordCtrl.Show();
			return m_oRecordCtrl;
			} // oShowRecordCtrl()

		public virtual void UpdatePlayCtrl ()
			{
			// Unlike the other Update methods, this one also skips a control that is already
			// disposed.
			if (m_oPlayCtrl != null && !m_oPlayCtrl.IsDisposed)
				{
				m_oPlayCtrl.UpdateData (false);
				} // if
			} // UpdatePlayCtrl()

		public virtual Control oShowPlayCtrl (Control oParent, Rectangle oRectShow)
			{
			// A disposed PlayCtrl, for example one disposed together with its former parent, is
			// replaced by a new one.
			if (m_oPlayCtrl == null)
				{
				m_oPlayCtrl = new PlayCtrl (this, m_itfDevice);
				}
			else if (m_oPlayCtrl.IsDisposed)
				{
				m_oPlayCtrl = new PlayCtrl (this, m_itfDevice);
				} // if / else

			if (m_oPlayCtrl != null)
				{
				// Moving the control to a new parent first detaches it from the old one, unless
				// that parent is already disposed.
				if (m_oPlayCtrl.Parent != null && m_oPlayCtrl.Parent != oParent && !m_oPlayCtrl.Parent.IsDisposed)
					{
					m_oPlayCtrl.Parent.Controls.Remove (m_oPlayCtrl);
					m_oPlayCtrl.Parent = null;
					} // if

				// oParent is used here without a null check, unlike the other Show methods, so
				// callers must pass a parent.
				if (!oParent.Controls.Contains (m_oPlayCtrl))
					{
					m_oPlayCtrl.Parent = null;
					oParent.Controls.Add (m_oPlayCtrl);
					m_oPlayCtrl.Parent = oParent;
					} // if

				m_oPlayCtrl.oShowPlayCtrl_Selected (oParent, oRectShow);
				m_oPlayCtrl.Show();
				} // if

			return m_oPlayCtrl;
			} // oShowPlayCtrl()

		public virtual void HidePlayCtrl ()
			{
			if (m_oPlayCtrl == null)
				{
				return;
				} // if
			// Hiding keeps the control and its parent, so oShowPlayCtrl can show it again without
			// rebuilding it.
			m_oPlayCtrl.Hide();
			} // HidePlayCtrl()

		public virtual bool DeletePlayCtrl ()
			{
			if (m_oPlayCtrl == null)
				{
				return false;
				} // if

			// The field is cleared after dispose and detach, so the next oShowPlayCtrl builds a
			// fresh control.
			m_oPlayCtrl.Hide();
			m_oPlayCtrl.Dispose();
			if (m_oPlayCtrl.Parent != null)
				{
				m_oPlayCtrl.Parent.Controls.Remove (m_oPlayCtrl);
				m_oPlayCtrl.Parent = null;
				} // if
			m_oPlayCtrl = null;
			return true;
			} // DeletePlayCtrl()

		public virtual void UpdateExportCtrl ()
			{
			if (m_oExportCtrl != null)
				{
				m_oExportCtrl.UpdateData (false);
				} // if
			} // UpdateExportCtrl()

		public virtual Control ShowExportCtrl (Control oParent, Rectangle oRectShow)
			{
			if (oParent == null)
				{
				return null;
				} // if

			// This follows the same lazy create-and-attach pattern as oShowRecordCtrl, including
			// the device captured at creation.
			if (m_oExportCtrl == null)
				{
				m_oExportCtrl = new ExportCtrl (this, m_itfDevice);
				} // if

			if (!oParent.Controls.Contains (m_oExportCtrl))
				{
				m_oExportCtrl.Parent = oParent;
				oParent.Controls.Add (m_oExportCtrl);
				} // if

			m_oExportCtrl.ShowExportCtrl_Selected (oParent, oRectShow);
			m_oExportCtrl.Show();
			return m_oExportCtrl;
			} // ShowExportCtrl()

		public virtual void UpdateSettingsCtrl ()
			{
			if (m_oSettingsCtrl != null)
				{
				m_oSettingsCtrl.UpdateData (false);
				} // if
			} // UpdateSettingsCtrl()

		public virtual Control ShowSettingsCtrl (Control oParent, Rectangle oRectShow)
			{
			if (oParent == null)
				{
				return null;
				} // if

			// The settings control follows the same lazy create-and-attach pattern and returns
			// null without a parent.
			if (m_oSettingsCtrl == null)
				{
				m_oSettingsCtrl = new SettingsCtrl (this, m_itfDevice);
				} // if

			if (!oParent.Controls.Contains (m_oSettingsCtrl))
				{
				m_oSettingsCtrl.Parent = oParent;
				oParent.Controls.Add (m_oSettingsCtrl);
				} // if

			m_oSettingsCtrl.ShowSettingsCtrl_Selected (oParent, oRectShow);
			m_oSettingsCtrl.Show();
			return m_oSettingsCtrl;
			} // ShowSettingsCtrl()

		#endregion

		} // class
} // namespace
