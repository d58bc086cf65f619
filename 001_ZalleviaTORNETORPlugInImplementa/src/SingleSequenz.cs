/*
 * SingleSequenz ties one device plug-in to its owning MultiSequenz. It loads a plug-in assembly by
 * reflection, uses the plug-in manager found there to create the device and its sequence data
 * list, and initializes both against itself. It passes the owner's record and live display events
 * on to its own subscribers and follows the plug-in module's language for translation and help. It
 * creates the record, play, export and settings controls when they are first shown. Only the
 * device, data list and plug-in manager are serialized or cloned, so a copy has no owner until
 * Initialize attaches one, re-subscribes the events and re-initializes device and list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using System.Reflection;
using System.IO;

using Zallevia.Common.HelpSupport.Help;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	#region class SingleSequenz
	/// <summary>
	/// Serialization goes through ISerializable: GetObjectData writes the three plug-in parts, and
	/// the protected constructor reads them back with the owner left null.
	/// </summary>
	[Serializable]
	public class SingleSequenz : ISerializable, ISingleSequenz, IHelp_Host, IHelp_Provider,
                                 ITranslation_Provider, ITranslation_Host, ICloneable
	{
		#region constructor /destructor
		// --------------------------------------------------------------------------
		// constructor
		// --------------------------------------------------------------------------
		public SingleSequenz(MultiSequenz oMultiSequenz)
		{
			// The owner is required here because the event subscriptions and language sync below
			// dereference it immediately.
			if (oMultiSequenz == null)
			{
				throw new System.ArgumentNullException ( "MultiSequenz oMultiSequenz" , "SingleSequenz(): Contructor was called with null reference" ) ;
			}

			m_oMultiSequenz = oMultiSequenz ;

            // These subscriptions keep this object reachable from the owner, so they are removed
            // again in Dispose and before Initialize switches to another owner.
            m_oMultiSequenz.DisplayRecordData += new DisplayData(OnDisplayRecordData);
            m_oMultiSequenz.DisplayLiveData += new DisplayData(OnDisplayLiveData);

            // set the language importend
            if (m_oMultiSequenz.PlugInModule != null)
            {
                m_oMultiSequenz.PlugInModule.LanguageChanged += new System.EventHandler(this.OnLanguageChanged);
            }
            // OnLanguageChanged reads the module's language, so it runs only when a module exists.
            // At this point no table, help object or subscriber exists yet, so in effect it only
            // aligns the language.
            if (m_oMultiSequenz.PlugInModule != null) { OnLanguageChanged(null, null); }

            // The device parts stay null until InitializeDevicePlugIn or SetRecord_SequenzDataList
            // supplies them.
            m_itfDevice_PlugInManager = null;
			m_itfDevice               = null ;
			m_itfSequenzDataList      = null ;
		}

		/// <summary>
		/// Clone uses this constructor with a null owner. It does no null check and subscribes to
		/// no events, so nothing is relayed until Initialize runs.
		/// </summary>
		public SingleSequenz(MultiSequenz oMultiSequenz, IDevice_PlugInManager itfDevice_PlugInManager, IDevice itfDevice, ISequenzDataList itfSequenzDataList)
		{
			m_oMultiSequenz = oMultiSequenz ;
			m_itfDevice_PlugInManager = itfDevice_PlugInManager ;
			m_itfDevice               = itfDevice ;
			m_itfSequenzDataList      = itfSequenzDataList ;
		}

		/// <summary>
		/// The finalizer only drops references. Unsubscribing from the owner's events happens
		/// solely in Dispose or Initialize.
		/// </summary>
		~SingleSequenz()
		{
			// managed members are released only through an explicit Dispose call,
			// never on the finalizer thread

			// clear ctrl
			m_oRecordCtrl = null;
			m_oPlayCtrl   = null;
			m_oExportCtrl = null;
			m_oSettingsCtrl = null;

			m_itfDevice               = null ;
			m_itfSequenzDataList      = null ;

			m_oMultiSequenz           = null ;
			m_oDevice_TranslationTable = null ;

			m_oDeviceHelpSupport      = null ;


			m_itfDevice_PlugInManager = null ;
		}

        // --------------------------------------------------------------------------
        // constructor
        // --------------------------------------------------------------------------
        protected SingleSequenz(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// Until Initialize supplies an owner, PlugInModule, Language and HelpDelegate would
			// throw because they dereference the owner without a check.
			m_oMultiSequenz = null ;
			Deserialize ( oSerInfo, oStrmContext );
		}
		#endregion


        #region dispose

        /// <summary>
        /// Set by the first Dispose call and never reset.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_bIsDisposed;
            }
        }


        public void Dispose()
        {
            // The flag is set before any teardown, so a second or re-entrant call returns at once.
            if (this.m_bIsDisposed){ return;}
            this.m_bIsDisposed = true;
            // do our job...

            if (m_oRecordCtrl != null)
            {
                // Each control is disposed first and then detached from any parent that still
                // holds it, so the parent's Controls collection keeps no reference.
                if (!m_oRecordCtrl.IsDisposed) { m_oRecordCtrl.Dispose(); }
                if (m_oRecordCtrl.Parent != null)
                {
                    m_oRecordCtrl.Parent.Controls.Remove(m_oRecordCtrl);
                    m_oRecordCtrl.Parent = null;
                }
            }


            if (m_oPlayCtrl != null)
            {
                if (!m_oPlayCtrl.IsDisposed) { m_oPlayCtrl.Dispose(); }
                if (m_oPlayCtrl.Parent != null)
                {
                    m_oPlayCtrl.Parent.Controls.Remove(m_oPlayCtrl);
                    m_oPlayCtrl.Parent = null;
                }
            }

            if (m_oExportCtrl != null)
            {
                if (!m_oExportCtrl.IsDisposed) { m_oExportCtrl.Dispose(); }
                if (m_oExportCtrl.Parent != null)
                {
                    m_oExportCtrl.Parent.Controls.Remove(m_oExportCtrl);
                    m_oExportCtrl.Parent = null;
                }
            }

            if (m_oSettingsCtrl != null)
            {
                if (!m_oSettingsCtrl.IsDisposed) { m_oSettingsCtrl.Dispose(); }
                if (m_oSettingsCtrl.Parent != null)
                {
                    m_oSettingsCtrl.Parent.Controls.Remove(m_oSettingsCtrl);
                    m_oSettingsCtrl.Parent = null;
                }
            }


            // delete device
            if (m_itfDevice != null) { ((System.IDisposable)m_itfDevice).Dispose(); }
            // delete sequence data  list
            if (m_itfSequenzDataList != null) { ((System.IDisposable)m_itfSequenzDataList).Dispose(); }

            // remove event handlers 
            if (m_oMultiSequenz != null)
            {
                // A new delegate for the same target and method compares equal, so this removes
                // the handler added in the constructor or in Initialize.
                if (m_oMultiSequenz.PlugInModule != null) { m_oMultiSequenz.PlugInModule.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged); }
                else { System.Diagnostics.Trace.WriteLine("Could not remove event handler"); }
                m_oMultiSequenz.DisplayRecordData -= new DisplayData(OnDisplayRecordData);
                m_oMultiSequenz.DisplayLiveData -= new DisplayData(OnDisplayLiveData);
            }

            // The translation table and help object belong to this instance and are released with
            // it.
            if (m_oDevice_TranslationTable != null) { m_oDevice_TranslationTable.Dispose(); }

            if (m_oDeviceHelpSupport != null) { m_oDeviceHelpSupport.Dispose(); }


            // remove events
            if (this.DisplayRecordData != null)
            {
                // Each subscriber of the relayed events is removed one by one before the field is
                // cleared, so no outside handler stays attached.
                Delegate[] d = this.DisplayRecordData.GetInvocationList();
                foreach (Delegate d_onesub in d)
                {
                    DisplayData EH = (DisplayData)d_onesub;
                    DisplayRecordData -= EH;
                }
                DisplayRecordData = null;
            }
            if (this.DisplayLiveData != null)
            {
                Delegate[] d = this.DisplayLiveData.GetInvocationList();
                foreach (Delegate d_onesub in d)
                {
                    DisplayData EH = (DisplayData)d_onesub;
                    DisplayLiveData -= EH;
                }
                DisplayLiveData = null;
            }
            if (this.DisplayRecordData != null)
            {
                Delegate[] d = this.DisplayRecordData.GetInvocationList();
                foreach (Delegate d_onesub in d)
                {
                    DisplayData EH = (DisplayData)d_onesub;
                    DisplayRecordData -= EH;
                }
                DisplayRecordData = null;
            }

            // m_LanguageChanged and m_DataChanged are the backing fields of the explicit events
            // and are cleared the same way.
            if (m_LanguageChanged != null)
            {
                Delegate[] d = m_LanguageChanged.GetInvocationList();
                foreach (Delegate d_onesub in d)
                {
                    EventHandler EH = (EventHandler)d_onesub;
                    m_LanguageChanged -= EH;
                }
                m_LanguageChanged = null;
            }
            if (m_DataChanged != null)
            {
                Delegate[] d = m_DataChanged.GetInvocationList();
                foreach (Delegate d_onesub in d)
                {
                    EventHandler EH = (EventHandler)d_onesub;
                    m_DataChanged -= EH;
                }
                m_DataChanged = null;
            }


            // finalization
            m_oRecordCtrl = null;
            // The references are dropped after disposal, so later calls see null instead of
            // disposed objects.
            m_oPlayCtrl = null;
            m_oExportCtrl = null;
            m_oSettingsCtrl = null;

            m_itfDevice = null;
            m_itfSequenzDataList = null;

            m_oMultiSequenz = null;
            m_oDevice_TranslationTable = null;

            m_oDeviceHelpSupport = null;


            m_itfDevice_PlugInManager = null;
        }


        #endregion

        #region serialize / deserialize
        /// <summary>
        /// Virtual so derived types can add their own values; the base data is written by
        /// Serialize.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize ( oSerInfo, oStrmContext ) ;
		}

		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// The keys must match those read in Deserialize. The owner is not stored and has to be
			// restored through Initialize.
			oSerInfo.AddValue ( "SequenzDataList", m_itfSequenzDataList );
			oSerInfo.AddValue ( "Device"         , m_itfDevice );

			oSerInfo.AddValue ( "Device_PlugInManager", m_itfDevice_PlugInManager );
		}

		/// <summary>
		/// Each value is read on its own. A SerializationException on one of them is traced, that
		/// field is set to null, reading continues, and the result becomes false. Any other
		/// exception propagates.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bOK = true;

			try
			{
				m_itfSequenzDataList = ( ISequenzDataList)oSerInfo.GetValue ( "SequenzDataList", typeof( ISequenzDataList ));
			}
			catch ( SerializationException e )
			{
				System.Diagnostics.Trace.WriteLine ( e.ToString ( ) );
				m_itfSequenzDataList = null;
				bOK = false;
			}

			try
			{
				m_itfDevice = (IDevice)oSerInfo.GetValue ( "Device", typeof( IDevice ));
			}
			catch ( SerializationException e )
			{
				System.Diagnostics.Trace.WriteLine ( e.ToString ( ) );
				m_itfDevice = null ;
				bOK = false;
			}

			try
			{
				m_itfDevice_PlugInManager = (IDevice_PlugInManager)oSerInfo.GetValue ( "Device_PlugInManager", typeof(IDevice_PlugInManager));
			}
			catch ( SerializationException e )
			{
				System.Diagnostics.Trace.WriteLine ( e.ToString ( ) );
				m_itfDevice_PlugInManager = null;
				bOK = false;
			}

			return bOK;
		}


		#endregion

		/// <summary>
		/// Each non-null part is deep-copied through its ICloneable; a part that does not implement
		/// ICloneable raises InvalidCastException at the cast. The copy has no owner and no event
		/// subscriptions, so it needs Initialize before use.
		/// </summary>
		public Object Clone()
		{
			IDevice_PlugInManager itfDevice_PlugInManager = null ;
			IDevice itfDevice               = null ;
			ISequenzDataList itfSequenzDataList      = null ;


			if ( m_itfDevice_PlugInManager != null )
				itfDevice_PlugInManager = (IDevice_PlugInManager)((ICloneable)m_itfDevice_PlugInManager).Clone();

			if ( m_itfDevice != null )
				itfDevice = (IDevice)((ICloneable)m_itfDevice).Clone();

			if ( m_itfSequenzDataList != null )
				itfSequenzDataList = (ISequenzDataList)((ICloneable)m_itfSequenzDataList).Clone();


			SingleSequenz oClone = new SingleSequenz ( null, itfDevice_PlugInManager, itfDevice, itfSequenzDataList );

			return oClone;
		}

		/// <summary>
		/// The order matters. Old subscriptions are removed before the owner is replaced, then the
		/// list and device are initialized against the new owner, then events are re-subscribed and
		/// the language is synced. If the list's owner is null, the old subscriptions are already
		/// gone and the field is left null when the exception is thrown.
		/// </summary>
		public void Initialize ( SingleSequenzList oSingleSequenzList )
		{
			if ( oSingleSequenzList == null )
			{
				throw new System.ArgumentNullException ( "SingleSequenzList oSingleSequenzList" , "SingleSequenz(): Initialize was called with null reference" ) ;
			}

            // remove event handlers 
            if (m_oMultiSequenz != null)
            {
                if (m_oMultiSequenz.PlugInModule != null) { m_oMultiSequenz.PlugInModule.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged); }
                m_oMultiSequenz.DisplayRecordData -= new DisplayData(OnDisplayRecordData);
                m_oMultiSequenz.DisplayLiveData -= new DisplayData(OnDisplayLiveData);
            }
            m_oMultiSequenz = oSingleSequenzList.MultiSequenz;
			if ( m_oMultiSequenz == null )
			{
				throw new System.ArgumentNullException ( "MultiSequenz oMultiSequenz" , "SingleSequenz(): Initialize was called with indirect null reference" ) ;
			}

			// The list is initialized before the device so that the device receives a list that is
			// already bound to this sequence and device.
			if ( m_itfSequenzDataList != null )
				m_itfSequenzDataList.Initialize ( this, m_itfDevice );


			if ( m_itfDevice != null && m_oMultiSequenz != null )
			{
				// Without a DeviceManager the device is still initialized, but with null manager,
				// command and network arguments.
				if ( m_oMultiSequenz.DeviceManager != null )
					m_itfDevice.InitializeDevice ( this, m_itfSequenzDataList, m_oMultiSequenz.DeviceManager, m_oMultiSequenz.DeviceManager.DeviceCommand, null );
				else
					m_itfDevice.InitializeDevice ( this, m_itfSequenzDataList, null, null, null );

			}

            // set event handlers
            if (m_oMultiSequenz != null)
            {
                if (m_oMultiSequenz.PlugInModule != null) { m_oMultiSequenz.PlugInModule.LanguageChanged += new System.EventHandler(this.OnLanguageChanged); }
                m_oMultiSequenz.DisplayRecordData += new DisplayData(OnDisplayRecordData);
                m_oMultiSequenz.DisplayLiveData += new DisplayData(OnDisplayLiveData);
            }
            // Pulls the module's current language into this object, its translation table and help
            // object, and notifies LanguageChanged subscribers.
            OnLanguageChanged(null, null);
        }

		public MultiSequenz MultiSequenz
		{
            get
            {
                return m_oMultiSequenz;
            }
		}

		/// <summary>
		/// Reads through the owner without a check, so it throws NullReferenceException while the
		/// owner is null (after Clone, deserialization or Dispose).
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
            get
            {
                return m_oMultiSequenz.PlugInModule;
            }
        }


		public ISequenzDataList SequenzDataList
		{
			get
			{
				return m_itfSequenzDataList;
			}
		}

		/// <summary>
		/// The new list is stored and bound even if the device later rejects it. A null list is
		/// also stored and passed on to the device. The result is false only when the device
		/// refuses the list.
		/// </summary>
		public bool SetRecord_SequenzDataList ( ISequenzDataList itfSequenzDataList )
		{
			m_itfSequenzDataList = itfSequenzDataList ;
			if ( itfSequenzDataList != null )
			{
				itfSequenzDataList.Initialize ( this, m_itfDevice );
			}

			if ( m_itfDevice != null )
			{
				if ( m_itfDevice.SetRecord_SequenzDataList ( this, itfSequenzDataList ) == false )
				{
					return false;
				}
			}

			return true;
		}

		public IDevice Device
		{
			get
			{
				return m_itfDevice;
			}
		}
		#region Translation
		/// <summary>
		/// Any previous table is disposed and replaced by one loaded from strTranslationPath, then
		/// the current language is applied if it is not empty.
		/// </summary>
		public bool CreateTranslationSupport ( string strTranslationPath )
		{
			try
			{
				if ( m_oDevice_TranslationTable != null )
				{
					m_oDevice_TranslationTable.Dispose ( );
					m_oDevice_TranslationTable = null;
				}

				m_oDevice_TranslationTable = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation.TranslationTable ( strTranslationPath ) ;

				if (Language.Length > 0 )
				{
					m_oDevice_TranslationTable.SetLanguage ( this.Language ) ;
				}
			}

			catch ( System.Exception e )
			{
				// The error text comes from the module's translation, with the built-in default
				// text as fallback, followed by the exception message.
				MessageBox.Show ( this.PlugInModule.Translate ( "SingleSequenz.DlgText1", "Übersetzungstabelle des Gerätes konnte nicht geladen werden.") +"\r\n"+  e.Message ,this.PlugInModule.Translate( "DialogTitle.Error", "Fehler") );
				System.Diagnostics.Trace.WriteLine ( e.Message ) ;
				return false ;
			}
			return true ;
		}

		/// <summary>
		/// virtual method <br></br>
		/// 	called from the Host ( ITranslation_Host ) interface when the language of the host has changed so that the provider can load a new translation table.
		/// </summary>
		/// <param name="sender">Reference to the object that Rised the event</param>
		/// <param name="e">Event arguments passed on to the subscribers</param>
		public virtual void OnLanguageChanged ( object sender , System.EventArgs e  )
		{
			// The assignment goes through the Language setter, which already raises
			// LanguageChanged, and the event is raised again below with e. Because the value comes
			// from the module, the setter does not write it back to the module.
			this.Language = this.PlugInModule.Language;

            if (m_LanguageChanged != null)
                m_LanguageChanged(this, e);
        }

        /// <summary>
        /// Backing field of LanguageChanged. It is raised by the Language setter and by
        /// OnLanguageChanged, and cleared in Dispose.
        /// </summary>
        private System.EventHandler m_LanguageChanged;
        public event System.EventHandler LanguageChanged
        {
            add
            {
                m_LanguageChanged += value;
            }
            remove
            {
                m_LanguageChanged -= value;
            }
        }

        /// <summary>
        /// The getter always reads the module's language. The setter pushes the value to the module
        /// only when it differs, then to the table and help object, then raises LanguageChanged.
        /// Any exception is traced and swallowed, and the steps after the failing one are skipped.
        /// </summary>
        public string Language
		{
			get
			{
				return PlugInModule.Language;
			}
			set
			{
				try
				{
					if ( PlugInModule.Language != value )
						PlugInModule.Language = value ;

                    if (m_oDevice_TranslationTable != null)
                        m_oDevice_TranslationTable.SetLanguage(value);

                    if (m_oDeviceHelpSupport != null)
                        m_oDeviceHelpSupport.SetNationalLanguage(value);

                    if(  m_LanguageChanged != null )
                        m_LanguageChanged ( this , null ) ;
                }
				catch ( System.Exception e )
				{
					System.Diagnostics.Trace.WriteLine ( "set_Languag " +e.Message  );
				}
			}
		}

		#endregion

		/// <summary>
		/// Translation Host Interface
		/// </summary>
		public ITranslation_Host Translation_Host
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Searches in the dll for the string of the ID and returns it.
		/// ( Selects translation table in the current language )
		/// </summary>
		/// <param name="strID">Id of the button</param>
		/// <returns></returns>
		public string Translate ( string strID )
		{
			// Returns an empty string, not null, when no translation table has been created.
			if (m_oDevice_TranslationTable != null)
				return m_oDevice_TranslationTable.Translate ( strID ) ;
			else
				return  "";
		}

		/// <summary>
		/// The fallback is used only for a null ID or a null result from the table. For example,
		/// with no table loaded, Translate(id) returns an empty string, so this overload returns
		/// that empty string rather than strDefault. Translation_Host returns this, so the second
		/// check never triggers.
		/// </summary>
		public string Translate ( string strID, string strDefault )
		{
			if ( strID == null )
				return strDefault ;

			if (this.Translation_Host == null )
                return strDefault;

            string strReturn = Translate ( strID );
			if ( strReturn == null )
			{
				System.Diagnostics.Trace.Write ( "Translate: String not found "+ strID +"\r\n");
				return strDefault ;
			}

			return strReturn;
		}
		#region Device PlugIn


		public IDevice_PlugInManager Device_PlugInManager
		{
			get
			{
				return m_itfDevice_PlugInManager;
			}
		}

        /// <summary>
        /// Static, so every instance shares it. It counts nested calls of LoadAssembly_Resolver.
        /// </summary>
        static int m_iLoadAssembly_Resolver_ReentrantCounter = 0 ;

		/// <summary>
		/// With a name, the assembly is loaded and the first type implementing
		/// IDevice_PlugInManager is instantiated, replacing the current manager. With a null or
		/// empty name the existing manager is reused. The manager then creates the device and data
		/// list, which are initialized and kept only if every check passes. itfDeviceManager is
		/// dereferenced without a check, so it must not be null when a device is created.
		/// </summary>
		public virtual bool InitializeDevicePlugIn ( string strAssemblyName, IDeviceManager itfDeviceManager, DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfNetworkProperties )
		{
			if ( strAssemblyName != null && strAssemblyName.Length > 0 )
			{
				Assembly oAssembly = null;

				try
				{
					// After the named assembly loads, each referenced assembly is loaded eagerly.
					// Only FileNotFoundException and SerializationException are turned into false;
					// any other load failure propagates.
					oAssembly = System.Reflection.Assembly.Load ( strAssemblyName );

					// load all referenced assemblies  
					// (see AppDomain.AssemblyResolve Event for alternate way)
					AssemblyName[] oReferenced = oAssembly.GetReferencedAssemblies();
					foreach (AssemblyName assRef in oReferenced)
					{
						System.Reflection.Assembly.Load ( assRef );
					}

				}
				catch ( System.IO.FileNotFoundException e1 )
				{
					System.Diagnostics.Trace.WriteLine ( e1.Message );
					return false;
				}
				catch ( System.Runtime.Serialization.SerializationException e2 )
				{
					System.Diagnostics.Trace.WriteLine ( e2.Message );
					return false;
				}

				Type oType_Device_PlugInManager = null;

				try
				{
					// Types are scanned in declaration order and the loop stops at the first one
					// whose interfaces match the full interface name, so only that first match is
					// used.
					Type[] myTypes = oAssembly.GetTypes();
					TypeFilter myFilter = new TypeFilter(InterfaceFilterDelegate);

					string myInterfaceName = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager";
					bool comparison = false;
					for (int i = 0;( i < myTypes.Length) && ( comparison == false); i++)
					{
						Type myType = myTypes[i];
						Type[] myInterfaces = myType.FindInterfaces ( myFilter, myInterfaceName );
						if ( myInterfaces.Length > 0 )
						{
							oType_Device_PlugInManager = myType;
							comparison = true ;
						}
					}
				}
				catch ( System.ArgumentNullException  e1 )
				{
					System.Diagnostics.Trace.WriteLine ( "ArgumentNullException: " + e1.Message ) ;
					return false;
				}
				catch ( System.Reflection.TargetInvocationException e1 )
				{
					System.Diagnostics.Trace.WriteLine ( "TargetInvocationException: " + e1.Message ) ;
					return false;
				}
                catch (System.Exception e1)
				{
					System.Diagnostics.Trace.WriteLine ( "Exception: " + e1.Message ) ;
					return false;
				}

				if ( oType_Device_PlugInManager == null ) 
					return false;

				// Activator.CreateInstance needs a public parameterless constructor on the found
				// type.
				m_itfDevice_PlugInManager = (IDevice_PlugInManager)System.Activator.CreateInstance(oType_Device_PlugInManager);
			}


			if ( m_itfDevice_PlugInManager == null )
			{
				System.Diagnostics.Trace.WriteLine ( "Konnte keinen Device_PlugInManager erstellen !");
				return false ;
			}


			// The device is rejected if the device manager does not support it or if its
			// ApplicationTypeID is anything but 1. In either case the fields keep their previous
			// device and list, but the manager created above remains stored.
			IDevice itfDevice = m_itfDevice_PlugInManager.CreateDevice();
			if ( itfDevice != null )
			{
				// check itf device is supported
				if ( itfDeviceManager.IsDeviceSupported ( itfDevice ) == false )
				{
					return false ;
				}

				if ( itfDevice.ApplicationTypeID != 1u )
				{
					return false;
				}


				// create sequence data list
				ISequenzDataList itfSequenzDataList = m_itfDevice_PlugInManager.CreateSequenceDataList();

				if ( itfDevice != null )
					itfDevice.InitializeDevice ( this, itfSequenzDataList, itfDeviceManager, dgtDeviceCommand, itfNetworkProperties );

				if ( itfSequenzDataList != null )
					itfSequenzDataList.Initialize ( this, itfDevice );

				// Device and list are stored only when both exist. If SequenzDataListFile_SetUsage
				// then fails, they stay stored even though false is returned.
				if ( itfSequenzDataList != null && itfDevice != null )
				{
					m_itfSequenzDataList = itfSequenzDataList ;
					m_itfDevice = itfDevice ;

					if ( itfSequenzDataList.SequenzDataListFile_SetUsage ( this.UseSequenzDataListFile, this.UseTempFileFolder ) == false )
					{
						return false;
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The name is cut at its first comma, and a trailing ".resources" is removed. For example,
		/// "Foo.resources, Version=…" becomes "Foo.resources" and then the first 13 − 10 = 3
		/// characters, "Foo". The counter allows one load at a time: a nested call raises it to 2,
		/// resets it, and throws FileNotFoundException instead of recursing.
		/// </summary>
		private static Assembly LoadAssembly_Resolver(object sender, ResolveEventArgs args)
		{
			int n = args.Name.IndexOf(",", 0, args.Name.Length);
			string filename = args.Name;
			if (n > 0) filename = args.Name.Substring(0, n);
			if (filename.EndsWith(".resources")) filename = args.Name.Substring(0, filename.Length - 10);

			Assembly asm = null;
			AssemblyName asmname = new AssemblyName();
			asmname.Name = filename;
			m_iLoadAssembly_Resolver_ReentrantCounter ++ ;

			if ( m_iLoadAssembly_Resolver_ReentrantCounter < 2 )
				asm = Assembly.Load(asmname);
			else
			{
				m_iLoadAssembly_Resolver_ReentrantCounter = 0 ;

				string strMessage = "File " + filename + "not found" ;
				throw new System.IO.FileNotFoundException ( strMessage );
			}

			// Reset after a successful load so the next independent resolve starts at zero.
			m_iLoadAssembly_Resolver_ReentrantCounter = 0;

			return asm;
		}

		/// <summary>
		/// ProjectPath and FamilyPath return an empty string instead of throwing when there is no
		/// owner or module.
		/// </summary>
		public string ProjectPath
		{
			get
			{
				if ( m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null )
					return m_oMultiSequenz.PlugInModule.ProjectPath ;
				else
					return "";
			}
		}

		public string FamilyPath
		{
			get
			{
				if ( m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null )
					return m_oMultiSequenz.PlugInModule.FamilyPath ;
				else
					return "";
			}
		}

		#endregion

		#region HelpPath

		/// <summary>
		/// Needs both an owner and a module, neither of which is checked.
		/// </summary>
		public object HelpDelegate
		{
			get
			{
				return m_oMultiSequenz.PlugInModule.HelpDelegate;
			}
		}


		public IHelp_Host HelpHost
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Does nothing until a help object exists. A control with children is passed on as object,
		/// a control without children as Control, and a CTreeNode as CTreeNode, so each reaches a
		/// different overload of the help object.
		/// </summary>
		public void AddHelpSupport( object oObject )
		{
			if ( m_oDeviceHelpSupport != null )
			{
				if ( oObject is Control )
				{
					Control ctrl = (Control)oObject;

					if ( ctrl.Controls.Count > 0 )
						m_oDeviceHelpSupport.AddHelpSupport ( oObject );
					else
						m_oDeviceHelpSupport.AddHelpSupport ( ctrl );
				}
				else if ( oObject is CTreeNode )
					m_oDeviceHelpSupport.AddHelpSupport ( (CTreeNode)oObject );
				else
					m_oDeviceHelpSupport.AddHelpSupport ( oObject );
			}
		}

		/// <summary>
		/// removes the help link of controls
		/// </summary>
		/// <param name="oObject"></param>
		public void RemoveHelpSupport(object oObject )
		{
			// Only controls are handled; any other object, or null, is ignored.
			if ( m_oDeviceHelpSupport != null && oObject != null )
			{
				Control CTRLObject = oObject as Control;

				if ( CTRLObject != null )
				{
					m_oDeviceHelpSupport.RemoveHelpSupport ( CTRLObject );
				}
			}
		}
		#endregion


		/// <summary>
		/// Used as the TypeFilter in InitializeDevicePlugIn. It matches when the interface's
		/// ToString, which is its full name, equals the criteria string.
		/// </summary>
		public static bool InterfaceFilterDelegate ( Type typeObj , Object criteriaObj )
		{
			if( typeObj.ToString() == criteriaObj.ToString())
				return true;

			return false;
		}

		/// <summary>
		/// DisplayRecordData and DisplayLiveData relay the owner's events of the same names to this
		/// sequence's subscribers.
		/// </summary>
		public event DisplayData DisplayRecordData;
        /// <summary>
        /// Forwards the original sender and arguments unchanged, so subscribers see the owner's
        /// sender and not this object.
        /// </summary>
        protected void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
        {
            if (DisplayRecordData != null)
                DisplayRecordData(sender, e);
        }

        public event DisplayData DisplayLiveData;
        protected void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
        {
            if (DisplayLiveData != null)
                DisplayLiveData(sender, e);
        }

        /// <summary>
        /// These getters return null until the matching Show method has created the control.
        /// Dispose and DeletePlayCtrl dispose and clear them.
        /// </summary>
        public virtual SettingsCtrl SettingsCtrl
        {
            get
            {
                return m_oSettingsCtrl;
            }
        }

        public virtual PlayCtrl PlayCtrl
        {
            get
            {
                return m_oPlayCtrl;
            }
        }

        public virtual RecordCtrl RecordCtrl
        {
            get
            {
                return m_oRecordCtrl;
            }
        }

        public virtual ExportCtrl ExportCtrl
        {
            get
            {
                return m_oExportCtrl;
            }
        }

		/// <summary>
		/// Refreshes the record control if it exists, passing false to UpdateData.
		/// </summary>
		public virtual void UpdateRecordCtrl() 
		{
			if ( m_oRecordCtrl != null )
				m_oRecordCtrl.UpdateData ( false );
		}

		/// <summary>
		/// Returns null for a null parent. The control is created once and reused: unlike the play
		/// control, a disposed record control is not recreated here. Placement and size inside
		/// oRectShow are handled by the control's own method.
		/// </summary>
		public virtual System.Windows.Forms.Control oShowRecordCtrl(Control oParent, Rectangle oRectShow)
		{
			if ( oParent == null )
				return null;

			if ( m_oRecordCtrl == null )
                m_oRecordCtrl = new RecordCtrl(this, m_itfDevice);

			if ( !oParent.Controls.Contains ( m_oRecordCtrl ) )
			{
				m_oRecordCtrl.Parent = oParent;
				oParent.Controls.Add ( m_oRecordCtrl );
			}

			Size  oRect = new Size();
			oRect = m_oRecordCtrl.oShowRecordCtrl_Selected( oParent, oRectShow );;

			m_oRecordCtrl.Show();
			return m_oRecordCtrl;
		}


		/// <summary>
		/// Also skips a control that DeletePlayCtrl or Dispose has already disposed.
		/// </summary>
		public virtual void UpdatePlayCtrl() 
		{
			if ( m_oPlayCtrl != null && !m_oPlayCtrl.IsDisposed )
				m_oPlayCtrl.UpdateData ( false );
		}

		/// <summary>
		/// A missing or disposed play control is replaced by a new one. If the control sits in a
		/// different parent that is still alive, it is removed from there first, so it is shown in
		/// only one parent at a time.
		/// </summary>
		public virtual System.Windows.Forms.Control oShowPlayCtrl(Control oParent, Rectangle oRectShow)
		{
			if ( m_oPlayCtrl == null )
                m_oPlayCtrl = new PlayCtrl(this, m_itfDevice);
			else if ( m_oPlayCtrl.IsDisposed )
                m_oPlayCtrl = new PlayCtrl(this, m_itfDevice);


			if ( m_oPlayCtrl != null )
			{
				// remove can be set only if the control exists --> new new procedure
				if ( m_oPlayCtrl.Parent != null )
				{
					if ( m_oPlayCtrl.Parent != oParent && !m_oPlayCtrl.Parent.IsDisposed )
					{
						m_oPlayCtrl.Parent.Controls.Remove ( m_oPlayCtrl );
						m_oPlayCtrl.Parent = null;
					}
				}

				// and add if necessarry to the control
				if ( !oParent.Controls.Contains ( m_oPlayCtrl ) )
				{
					//new play ctrl
					//each play ctrl has his own parent
					m_oPlayCtrl.Parent = null ;
					oParent.Controls.Add ( m_oPlayCtrl );
					m_oPlayCtrl.Parent = oParent;
				}

				Size oRect = m_oPlayCtrl.oShowPlayCtrl_Selected ( oParent, oRectShow );

				m_oPlayCtrl.Show();

			}
			return m_oPlayCtrl;
		}


		/// <summary>
		/// Hides the control but keeps it, so the next show reuses it.
		/// </summary>
		public virtual void HidePlayCtrl() 
		{
			if ( m_oPlayCtrl == null )
				return;

			m_oPlayCtrl.Hide();
		}


		/// <summary>
		/// Returns false when no control exists. After disposing and detaching it, the field is
		/// cleared, so the next oShowPlayCtrl builds a fresh control.
		/// </summary>
		public virtual bool DeletePlayCtrl() 
		{
			if ( m_oPlayCtrl == null )
				return false; 

			m_oPlayCtrl.Hide();
			m_oPlayCtrl.Dispose();

			if ( m_oPlayCtrl.Parent != null )
			{
				m_oPlayCtrl.Parent.Controls.Remove ( m_oPlayCtrl );
				m_oPlayCtrl.Parent = null;
			}

			m_oPlayCtrl = null;
			return true ;
		}


		public virtual void UpdateExportCtrl() 
		{
			if ( m_oExportCtrl != null )
				m_oExportCtrl.UpdateData ( false );
		}

		/// <summary>
		/// Same pattern as the record control: null parent gives null, the control is created once,
		/// and it is added only when the parent does not already contain it.
		/// </summary>
		public virtual System.Windows.Forms.Control ShowExportCtrl(Control oParent, Rectangle oRectShow)
		{
			if ( oParent == null )
				return null;

			if ( m_oExportCtrl == null )
                m_oExportCtrl = new ExportCtrl(this, m_itfDevice);

			if ( !oParent.Controls.Contains ( m_oExportCtrl ) )
			{
				m_oExportCtrl.Parent = oParent;
				oParent.Controls.Add ( m_oExportCtrl );
			}

			Size  oRect = new Size();
			oRect = m_oExportCtrl.ShowExportCtrl_Selected( oParent, oRectShow );;

			m_oExportCtrl.Show();
			return m_oExportCtrl;
		}

		public virtual void UpdateSettingsCtrl() 
		{
			if ( m_oSettingsCtrl != null )
				m_oSettingsCtrl.UpdateData ( false );
		}

		/// <summary>
		/// Same lazy create, attach and show sequence as the export control.
		/// </summary>
		public virtual System.Windows.Forms.Control ShowSettingsCtrl(Control oParent, Rectangle oRectShow)
		{
			if ( oParent == null )
				return null;

			if ( m_oSettingsCtrl == null )
                m_oSettingsCtrl = new SettingsCtrl(this, m_itfDevice);

			if ( !oParent.Controls.Contains ( m_oSettingsCtrl ) )
			{
				m_oSettingsCtrl.Parent = oParent;
				oParent.Controls.Add ( m_oSettingsCtrl );
			}

			Size  oRect = new Size();
			oRect = m_oSettingsCtrl.ShowSettingsCtrl_Selected( oParent, oRectShow );;

			m_oSettingsCtrl.Show();
			return m_oSettingsCtrl;
		}



		/// <summary>
		/// UseTempFileFolder, TempFileFolderPath and UseSequenzDataListFile forward to the module,
		/// which must exist. InitializeDevicePlugIn passes two of them to the new data list.
		/// </summary>
		public bool UseTempFileFolder
		{
			get
			{
				return PlugInModule.UseTempFileFolder ;
			}
		}

		public string TempFileFolderPath
		{
			get
			{
				return PlugInModule.TempFileFolderPath ;
			}
		}
		public bool UseSequenzDataListFile
		{
			get
			{
				return PlugInModule.UseSequenzDataListFile ;
			}
		}

        /// <summary>
        /// Backing field of DataChanged. It is raised with null arguments by the ModifiedFlag
        /// setter and cleared in Dispose.
        /// </summary>
        private System.EventHandler  m_DataChanged;
		/// <summary>
		/// Rised if data in the itf changed
		/// </summary>
		public event System.EventHandler DataChanged
        {
            add
            {
                m_DataChanged += value;
            }
            remove
            {
                m_DataChanged -= value;
            }
        }

        /// <summary>
        /// The getter latches the device's flag. For example, once the device reports true, this
        /// flag becomes true and stays true even if the device later reports false, until the
        /// setter writes false. The setter writes both flags and then raises DataChanged.
        /// </summary>
        public bool ModifiedFlag
        {
            get
            {
                bool bModifiedFlagDevice = false;
                if (m_itfDevice != null)
                    bModifiedFlagDevice = m_itfDevice.ModifiedFlag;

                if (bModifiedFlagDevice)
                    m_bModifiedFlag = true;

                return m_bModifiedFlag;
            }
            set
            {
                m_bModifiedFlag = value;

                if (m_itfDevice != null)
                    m_itfDevice.ModifiedFlag = value;

                if (m_DataChanged != null)
                    m_DataChanged(this, null);
            }
        }
        #region variables
        // Track whether Dispose has been called.
        protected bool m_bIsDisposed = false;

        /// <summary>
        /// The owner. It is null after Clone, deserialization or Dispose until Initialize sets it.
        /// </summary>
        private MultiSequenz m_oMultiSequenz = null;

		private ISequenzDataList m_itfSequenzDataList = null;
		private IDevice m_itfDevice = null;

		/// <summary>
		/// Created or replaced by CreateTranslationSupport and disposed in Dispose.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation.TranslationTable m_oDevice_TranslationTable = null ;

		private IDevice_PlugInManager m_itfDevice_PlugInManager = null;
		private CHelp m_oDeviceHelpSupport = null ;

		/// <summary>
		/// UI controls created on first show, owned by this instance and disposed in Dispose.
		/// </summary>
		private SettingsCtrl m_oSettingsCtrl = null ;
		private PlayCtrl m_oPlayCtrl = null;
		private RecordCtrl m_oRecordCtrl = null;
		private ExportCtrl m_oExportCtrl = null;

		private bool m_bModifiedFlag = false;

		#endregion
	}
	#endregion
}
