/*
 * Shows one control per device on a tab page. On most tabs these are live controls for every
 * device of the active device manager; when an archive tab is selected they are player controls
 * for the devices of the selected multi-sequence. Device, tab and sequence events all lead to
 * DisplayUpdateControls. It picks the mode, creates or disposes the per-device controls, shows one
 * panel and hides the other, then lays the visible panel out as a grid. The *_UsedForEvents fields
 * remember which objects the handlers were attached to, so RemoveEventHandlers and Dispose can
 * detach from those same instances.
 */
using System;
using System.Drawing;  
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.UI;

using Zallevia.Common.HelpSupport;

using Zallevia.TORNETOR.Interfaces.PlugInInterface;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Two fill-docked panels share the page area; after a successful DisplayUpdateControls call
	/// only one of them is shown.
	/// </summary>
	public class OutputPage :
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TabPage_BasicCtrl
	{
		#region Member
		/// <summary>
		/// Holds IDevice_LiveCtrl children, at most one per device of the active device manager
		/// once HandleLiveControls has run.
		/// </summary>
		private System.Windows.Forms.Panel	m_oPnlLiveCtrls_AllDevices;
		/// <summary>
		/// Holds the player controls created for the devices of m_oMultiSequenz_UsedForEvents.
		/// </summary>
		private System.Windows.Forms.Panel	m_oPnlRecordCtrls_AllDevices;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set at the very start of Dispose so that a refresh raised during teardown returns early
		/// in DisplayUpdateControls.
		/// </summary>
		protected bool						m_bIsDisposed = false;
		// Used for "using" events
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.DeviceManager	m_oDeviceManager_UsedForEvents = null;
		/// <summary>
		/// Saved so RemoveEventHandlers detaches from the same tab manager instance it attached to,
		/// even if the property now returns another one.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TabCtrl_Manager		m_oTabCtrl_Manager_UsedForEvents = null;
		/// <summary>
		/// Saved archive whose SelectedMultiSequenzChanged event is hooked; null when none is
		/// hooked.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenzList m_oMultiSequenzArchive_UsedForEvents = null;
		/// <summary>
		/// Reentrancy flag for DisplayUpdateControls; it is read and written only inside
		/// lock(this).
		/// </summary>
		protected bool						m_bUpdateControls_InProgress  = false;
		/// <summary>
		/// The sequence whose DisplayRecordData event the current player controls are subscribed
		/// to. HandleRecordControls compares it with the newly selected sequence to decide whether
		/// to rebuild, and null means no subscriptions.
		/// </summary>
		protected Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz m_oMultiSequenz_UsedForEvents = null;
		#endregion

		#region Constructor / Destructor 
		/// <summary>
		/// The module is assigned before InitializeComponent and the registrations because help
		/// support, Translate and AddEventHandlers all read it; a null module throws
		/// ArgumentNullException.
		/// </summary>
		public OutputPage(
			PlugInModule_SBOX_M oPlugInModule
			) : base()													// need to call default tabpage ctor
		{
			// Validate Parameters
			if(oPlugInModule == null) throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "OutputPage(): Contructor was called with null reference");

			//Assign
			m_oPlugInModule = oPlugInModule;

			// Required for Windows Form Designer support
			InitializeComponent();
				
			// Correct Dock because of designer
			// Doesn't do it somehow automatically in InitializeComponents() (dosn't call AdjustDockstate())
			this.Dock = System.Windows.Forms.DockStyle.Fill;
    
			// Register with help support
			m_oPlugInModule.AddHelpSupport(this);
			
			// Localize
			// Register for language change
			m_oPlugInModule.LanguageChanged += new System.EventHandler(this.OnLanguageChanged);
			Translate();

			// Add Handlers
			AddEventHandlers();
		}

		/// <summary>
		/// The finalizer touches no managed objects; the UI cleanup runs only on an explicit Dispose.
		/// </summary>
		~OutputPage() 
		{
			Dispose(false);
		}
    
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Set before anything else so that any refresh triggered by the teardown below is
			// ignored.
			m_bIsDisposed = true;	//Important! 

			if(!disposing)
			{
				base.Dispose( disposing );
				return;
			}

			// Detaching first means no device, tab or sequence event can rebuild controls while
			// they are being disposed.
			RemoveEventHandlers();

			if (m_oPlugInModule != null)
				m_oPlugInModule.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged);
			
			// Dispose all created MyDeviceControls
			if(m_oPnlLiveCtrls_AllDevices != null)
			{
				// Counts down because disposing a child removes it from Controls, which would
				// shift later indices in an upward loop; the Contains check covers the case where
				// Dispose already removed it.
				for(int i=m_oPnlLiveCtrls_AllDevices.Controls.Count - 1; i >= 0; i--)
				{
					System.Windows.Forms.Control oCtrl = m_oPnlLiveCtrls_AllDevices.Controls[i];
					if(oCtrl != null)
					{
						if( oCtrl is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl )
						{
							// NEEDED: is done by dispose when hiding is done before
							oCtrl.Hide();
							oCtrl.Dispose();
							// Remove
							if( m_oPnlLiveCtrls_AllDevices.Controls.Contains(oCtrl) )
								m_oPnlLiveCtrls_AllDevices.Controls.Remove( oCtrl );
							oCtrl.Parent = null;
						}
					}
				}
			}
			if(m_oPnlRecordCtrls_AllDevices != null)
			{
				for(int i=m_oPnlRecordCtrls_AllDevices.Controls.Count - 1; i >= 0; i--)
				{
					System.Windows.Forms.Control oCtrl = m_oPnlRecordCtrls_AllDevices.Controls[i];
					if(oCtrl != null)
					{
						if( oCtrl is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl )
						{
							// The player control is unhooked from the sequence before disposal so
							// that DisplayRecordData no longer calls into a disposed control.
							if(m_oMultiSequenz_UsedForEvents != null)
								m_oMultiSequenz_UsedForEvents.DisplayRecordData -= new DisplayData(((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl)oCtrl).OnDisplayRecordData);
							// NEEDED: is done by dispose when hiding is done before
							oCtrl.Hide();
							oCtrl.Dispose();
							// Remove
							if( m_oPnlRecordCtrls_AllDevices.Controls.Contains(oCtrl) )
								m_oPnlRecordCtrls_AllDevices.Controls.Remove( oCtrl );
							oCtrl.Parent = null;
						}
					}
				}
			}
			
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );

			// Cleared after base.Dispose so the page keeps no references to the module, the
			// managers or the sequences.
			m_oDeviceManager_UsedForEvents		= null;
			m_oMultiSequenz_UsedForEvents		= null;
			m_oMultiSequenzArchive_UsedForEvents = null;
			m_oTabCtrl_Manager_UsedForEvents	= null;
			m_oPlugInModule = null;				// just to make sure :$
		}

		/// <summary> 
		/// Required method for Designer support 
		/// </summary>
		private void InitializeComponent()
		{
			this.m_oPnlLiveCtrls_AllDevices = new System.Windows.Forms.Panel();
			this.m_oPnlRecordCtrls_AllDevices = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// m_oPnlLiveCtrls_AllDevices
			// 
			this.m_oPnlLiveCtrls_AllDevices.AutoScroll = true;
			this.m_oPnlLiveCtrls_AllDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlLiveCtrls_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlLiveCtrls_AllDevices.DockPadding.All = 5;
			this.m_oPnlLiveCtrls_AllDevices.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlLiveCtrls_AllDevices.Name = "m_oPnlLiveCtrls_AllDevices";
			this.m_oPnlLiveCtrls_AllDevices.Size = new System.Drawing.Size(744, 336);
			this.m_oPnlLiveCtrls_AllDevices.TabIndex = 0;
			this.m_oPnlLiveCtrls_AllDevices.Paint += new System.Windows.Forms.PaintEventHandler(this.m_oPnlLiveCtrls_AllDevices_Paint);
			// 
			// m_oPnlRecordCtrls_AllDevices
			// 
			this.m_oPnlRecordCtrls_AllDevices.AutoScroll = true;
			this.m_oPnlRecordCtrls_AllDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlRecordCtrls_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlRecordCtrls_AllDevices.DockPadding.All = 5;
			this.m_oPnlRecordCtrls_AllDevices.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlRecordCtrls_AllDevices.Name = "m_oPnlRecordCtrls_AllDevices";
			this.m_oPnlRecordCtrls_AllDevices.Size = new System.Drawing.Size(744, 336);
			this.m_oPnlRecordCtrls_AllDevices.TabIndex = 1;
			// 
			// OutputPage
			// 
			this.Controls.Add(this.m_oPnlRecordCtrls_AllDevices);
			this.Controls.Add(this.m_oPnlLiveCtrls_AllDevices);
			this.Name = "OutputPage";
			this.Size = new System.Drawing.Size(744, 336);
			this.Resize += new System.EventHandler(this.OutputPageResize);
			this.Load += new System.EventHandler(this.OutputPageLoad);
			this.SizeChanged += new System.EventHandler(this.OutputPageSizeChanged);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		/// <summary>
		/// RemoveEventHandlers runs first so a repeated call never attaches a handler twice. Any
		/// source that is null is skipped, so a later call completes the wiring once it exists, as
		/// OnMultiSequenzArchiveChanged relies on.
		/// </summary>
		public void AddEventHandlers()
		{
			RemoveEventHandlers();	// be safe
			
			// DeviceManager CtorParameter can be null for now
			if ( ActiveDeviceManager != null )
			{
				m_oDeviceManager_UsedForEvents = ActiveDeviceManager;

				ActiveDeviceManager.DeviceRemovedFromNetwork	+= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				ActiveDeviceManager.DeviceAddedToNetwork		+= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				ActiveDeviceManager.NetworkListChanged			+= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManagerEventHandler(OnNetworkListChanged);
			}
			
			if ( TabCtrl_Manager != null )
			{
				m_oTabCtrl_Manager_UsedForEvents = TabCtrl_Manager;

				TabCtrl_Manager.SelectedIndexChanged					+= new System.EventHandler(this.OnSelectedIndexChanged);
				// Both SelectedIndexChanged and SelectedOutputTabChanged lead to the same refresh.
				TabCtrl_Manager.SelectedOutputTabChanged				+= new System.EventHandler(this.OnSelectedIndexChanged);
				TabCtrl_Manager.OutputTabPageSelected					+= new System.EventHandler(this.OnTabPageSelected);
				TabCtrl_Manager.OutputTabPageDeSelected					+= new System.EventHandler(this.OnTabPageDeSelected);
			}
			
			if ( PlugInModule != null )
			{
				PlugInModule.MultiSequenzArchiveChanged					+= new System.EventHandler(this.OnMultiSequenzArchiveChanged);
				PlugInModule.ActiveMultiSequenzChanged					+= new System.EventHandler(this.OnActiveMultiSequenzChanged);

				// Hooks the archive present now; a replacement archive is picked up through
				// MultiSequenzArchiveChanged.
				if(PlugInModule.MultiSequenzArchive != null)
				{
					m_oMultiSequenzArchive_UsedForEvents				= PlugInModule.MultiSequenzArchive;
					PlugInModule.MultiSequenzArchive.SelectedMultiSequenzChanged	+= new System.EventHandler(this.OnSelectedMultiSequenzChanged);
				}
			}
		}
		/// <summary>
		/// Detaches through the saved references, not the current properties, and clears each field
		/// afterwards, so a second call finds nothing left to remove.
		/// </summary>
		public void RemoveEventHandlers()
		{
			if(m_oDeviceManager_UsedForEvents != null)
			{
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork			-= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork				-= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged				-= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents	= null;
			}

			if(m_oTabCtrl_Manager_UsedForEvents != null)
			{
				m_oTabCtrl_Manager_UsedForEvents.SelectedIndexChanged			-= new System.EventHandler(this.OnSelectedIndexChanged);
				m_oTabCtrl_Manager_UsedForEvents.SelectedOutputTabChanged		-= new System.EventHandler(this.OnSelectedIndexChanged);
				m_oTabCtrl_Manager_UsedForEvents.OutputTabPageSelected			-= new System.EventHandler(this.OnTabPageSelected);
				m_oTabCtrl_Manager_UsedForEvents.OutputTabPageDeSelected		-= new System.EventHandler(this.OnTabPageDeSelected);
				m_oTabCtrl_Manager_UsedForEvents = null;
			}

			// Module events are removed from the current module; removing a handler that is not
			// attached leaves a standard delegate event unchanged.
			if(PlugInModule != null)
			{
				PlugInModule.MultiSequenzArchiveChanged							-= new System.EventHandler(this.OnMultiSequenzArchiveChanged);
				PlugInModule.ActiveMultiSequenzChanged							-= new System.EventHandler(this.OnActiveMultiSequenzChanged);
			}

			if(m_oMultiSequenzArchive_UsedForEvents != null)
			{
				m_oMultiSequenzArchive_UsedForEvents.SelectedMultiSequenzChanged -= new System.EventHandler(this.OnSelectedMultiSequenzChanged);
				m_oMultiSequenzArchive_UsedForEvents = null;
			}
		}
		public virtual void OnLanguageChanged(object sender, System.EventArgs e) 
		{Translate();}

		#region Event Management for Ctrls where Data was changed inside
		/// <summary>
		/// A new archive object means the SelectedMultiSequenzChanged subscription must move: the
		/// old archive is detached through its saved reference and the new one attached.
		/// </summary>
		protected virtual void OnMultiSequenzArchiveChanged(object sender, System.EventArgs e)
		{
			RemoveEventHandlers();
			AddEventHandlers();
		}
		
		public virtual void OnActiveMultiSequenzChanged(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
		}
		#endregion
		#endregion

		#region Methods
		// Load strings from Ressources
		protected void Translate()
		{
			if(PlugInModule == null) return;
		}
		#region Poperties
		/// <summary>
		/// Yields null when no module is set; DisplayUpdateControls and AddEventHandlers check for
		/// that.
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TabCtrl_Manager TabCtrl_Manager
		{
			get
			{
				if(PlugInModule != null)
					return PlugInModule.TabCtrl_Manager;
				else
					return null;
			}
		}
		#endregion
		#endregion
		#region Interface ITabPage_BasicCtrl
		/// <summary>
		/// Additions, removals and list changes all trigger a full refresh, which adds or drops
		/// live controls through HandleLiveControls.
		/// </summary>
		public override void OnDeviceAddedToNetwork(
			object				sender, 
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs			e
			)
		{
			DisplayUpdateControls();
		}
		public override void OnNetworkListChanged(
			object				sender, 
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs			e
			)
		{
			DisplayUpdateControls();
		}
		public override void OnDeviceRemovedFromNetwork(
			object				sender, 
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs			e
			)
		{
			DisplayUpdateControls();
		}

		/// <summary>
		/// No preferences are stored for this page; both methods accept the path and do nothing
		/// with it.
		/// </summary>
		public override void LoadPreferences(
			string				strFamilyPath
			)
		{
		}
		public override void SavePreferences(
			string				strFamilyPath
			)
		{
		}
		#endregion
		#region Virtual functions of Parent Interface
		/// <summary>
		/// Refreshes the controls before the base handler runs.
		/// </summary>
		protected override void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
			base.OnSelectedIndexChanged(sender, e);
		}
		protected override void OnTabPageSelected(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
			base.OnTabPageSelected(sender, e);
		}
		/// <summary>
		/// Deselection does not refresh; the controls stay as they are until the next selection or
		/// event.
		/// </summary>
		protected override void OnTabPageDeSelected(object sender, System.EventArgs e)
		{
			base.OnTabPageDeSelected(sender, e);
		}
		#endregion	// virtual functions of Parent Interface
		#region Members only used by tabPage_Output
		protected virtual void OnSelectedMultiSequenzChanged(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
		}
		#endregion
		#region Display
		// Updates Buttons/Controls on this Page
		public override void DisplayUpdateControls()
		{
			// Skips the refresh when display updates are disabled, the page is disposed or hidden,
			// or the module or tab manager is missing.
			if(!m_bEnableDisplayUpdate) return;	// it won't work at this stage
			if(m_bIsDisposed) return;
			if(this.Visible == false) return;
            if (PlugInModule == null) return;
            if (TabCtrl_Manager == null) return;
			TabPage oSelectedTab = null;

            // If an update is already running, this call sleeps about 1 ms and returns without
            // updating, so the request is dropped rather than queued; the flag is cleared again in
            // finally.
            lock (this)
            {
                if (m_bUpdateControls_InProgress)
                {
                    System.Threading.Thread.Sleep(1);
                    return;
                }

                m_bUpdateControls_InProgress = true;
            }

			try	{
				this.SuspendLayout();
				bool bPlayListSelected = false;
				
				// Try to find real Tab
				oSelectedTab = null;
				// Record mode applies when the selected tab is a TabPage_ArchiveRecord or the
				// archive manager page; any other tab, or no selection, gives live mode.
				oSelectedTab = TabCtrl_Manager.SelectedTab;
				if(oSelectedTab != null)
				{
					if(
						oSelectedTab is TabPage_ArchiveRecord
						|| oSelectedTab == TabCtrl_Manager.TabPage_ArchiveManager
						)
						bPlayListSelected = true;
				}

				if(bPlayListSelected)
				{
					MultiSequenz oSelectedMultiSequenz = null;

					// A null selection is traced and still passed on, and HandleRecordControls
					// then disposes every player control.
					oSelectedMultiSequenz = PlugInModule.MultiSequenzArchive.SelectedMultiSequenz;
					if(oSelectedMultiSequenz == null)
						System.Diagnostics.Trace.WriteLine("Outputpage: DisplayUpdateControls() oSelectedMultiSequenz == null !");

					HandleRecordControls(oSelectedMultiSequenz);

					if(m_oPnlLiveCtrls_AllDevices != null)
					{
						// The live children are hidden along with their panel; live mode sets them
						// visible again.
						foreach(System.Windows.Forms.Control oCtrl in m_oPnlLiveCtrls_AllDevices.Controls)
						{
							oCtrl.Visible = false;
						}
						m_oPnlLiveCtrls_AllDevices.Hide();
					}

					// Update Record Panels in Output
					if(m_oPnlRecordCtrls_AllDevices != null)
					{
						// UpdateRecordControls does nothing while the panel is hidden, which is
						// why Show comes first.
						m_oPnlRecordCtrls_AllDevices.Show();
						// Update Record controls after creation of the Controls to set Entries
						UpdateRecordControls();
					}
				}
				else
				{
					HandleLiveControls();
					// Update Live Panels in Output
					if(m_oPnlLiveCtrls_AllDevices != null)
					{
						m_oPnlLiveCtrls_AllDevices.Show();
						foreach(System.Windows.Forms.Control oCtrl in m_oPnlLiveCtrls_AllDevices.Controls)
						{
							oCtrl.Visible = true;
						}
						// Update Live controls after creation of the Controls to set Entries
						UpdateLiveControls();
					}
					if(m_oPnlRecordCtrls_AllDevices != null)
						m_oPnlRecordCtrls_AllDevices.Hide();
				}
				// Lays out whichever panel is now visible.
				SizeControls();
				base.DisplayUpdateControls();	// only to keep colors up to date
			}
			catch(System.Exception ex)
			{
				// Any exception is written to the trace and swallowed; finally still resumes
				// layout and clears the reentrancy flag so later refreshes can run.
				System.Diagnostics.Trace.WriteLine("UpdateKnownDeviceMenu_Worker Exception: " + ex.ToString());
			}
			finally
			{
				this.ResumeLayout();
				lock (this)
				{
					m_bUpdateControls_InProgress = false;
				}
			}
		}
		/// <summary>
		/// Asks each live control to refresh itself and skips children that are not
		/// IDevice_LiveCtrl; it returns early when updates are disabled or the panel is hidden.
		/// </summary>
		protected void UpdateLiveControls()
		{
			if(!m_bEnableDisplayUpdate) return;	// it won't work at this stage
			if( !m_oPnlLiveCtrls_AllDevices.Visible ) return;

			int iNrOfControls = m_oPnlLiveCtrls_AllDevices.Controls.Count;
			for(int i=0; i < iNrOfControls; i++)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl oLiveCtrl = m_oPnlLiveCtrls_AllDevices.Controls[i] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl;
				if(oLiveCtrl != null)
					oLiveCtrl.DisplayUpdateControls();
			}
		}
		/// <summary>
		/// Refreshes only the children that implement IDevice_RecordCtrl, under the same
		/// early-return rules as UpdateLiveControls.
		/// </summary>
		protected void UpdateRecordControls()
		{
			if(!m_bEnableDisplayUpdate) return;	// it won't work at this stage
			if( !m_oPnlRecordCtrls_AllDevices.Visible ) return;

			int iNrOfControls = m_oPnlRecordCtrls_AllDevices.Controls.Count;
			for(int i=0; i < iNrOfControls; i++)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_RecordCtrl oRecordCtrl = m_oPnlRecordCtrls_AllDevices.Controls[i] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_RecordCtrl;
				if(oRecordCtrl != null)
					oRecordCtrl.DisplayUpdateControls();
			}
		}
		/// <summary>
		/// Syncs the live controls with ActiveDeviceManager in two passes. The first adds a control
		/// from GetNewLiveCtrl for each device without one, matching by reference on Device. The
		/// second disposes each live control whose device IndexFromDevice reports as -1. Example:
		/// with devices A and B and controls for B and C, the first pass adds A and the second
		/// disposes C.
		/// </summary>
		protected void HandleLiveControls()
		{
			// Create missing controls
			
			// first yielded as bad because controls que not completely created on TabPageSelected() call, but Display call works well!
			
            if (PlugInModule == null) return;
            if (PlugInModule.ActiveDeviceManager == null) return;

			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice oDevice = null;
			int iDeviceCount = PlugInModule.ActiveDeviceManager.Count;
			for(int i=0; i < iDeviceCount; i++)
			{
				oDevice = PlugInModule.ActiveDeviceManager.DeviceFromIndex(i);
				if(oDevice != null)
				{
					// First find matching control. If there isn't any, put a new one and add
					bool bFound = false;
					int iNrOfControls = m_oPnlLiveCtrls_AllDevices.Controls.Count;
					// The linear search stops at the first control whose Device is this device.
					for(int j=0; j < iNrOfControls && !bFound; j++)
					{
						System.Windows.Forms.Control oCtrl = m_oPnlLiveCtrls_AllDevices.Controls[j];
						if( oCtrl != null )
						{
							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl oLiveCtrl = oCtrl as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl;
							if(oLiveCtrl != null)
							{
								// Already there ?
								if(oDevice == oLiveCtrl.Device)
									bFound = true;
							}
						}
					}
					if(bFound == false)
					{
						// Add Control
						System.Windows.Forms.Control oNewCtrl = oDevice.GetNewLiveCtrl();
						if(oNewCtrl != null)
						{
							// Check controls since asynch destructor/constructor-startup is sometimes too fast
							if( !m_oPnlLiveCtrls_AllDevices.Controls.Contains(oNewCtrl) )
							{
								Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl oLiveCtrl = oNewCtrl as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl;
								// Set mode to Panel-Mode
								if(oLiveCtrl != null)
									oLiveCtrl.DisplayStyle = (int)enumDisplayStyle.Panel;

								oNewCtrl.Parent = m_oPnlLiveCtrls_AllDevices;
								m_oPnlLiveCtrls_AllDevices.Controls.Add( oNewCtrl );

								oNewCtrl.Show();
							}
						}
					}
				}
			}
			// Delete Orphaned controls
			for(int i=m_oPnlLiveCtrls_AllDevices.Controls.Count - 1; i >= 0; i--)
			{
				System.Windows.Forms.Control oCtrl = m_oPnlLiveCtrls_AllDevices.Controls[i];
				if(oCtrl != null)
				{
					if( oCtrl is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl )
					{
						// A result of -1 means the device left the manager; counting down keeps
						// the unvisited indices valid while controls are removed.
						if( -1 == PlugInModule.ActiveDeviceManager.IndexFromDevice( ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl)oCtrl).Device ) )
						{
							// NEEDED: is done by dispose when hiding is done before
							oCtrl.Hide();
							oCtrl.Dispose();
							// Remove
							if( m_oPnlLiveCtrls_AllDevices.Controls.Contains(oCtrl) )
								m_oPnlLiveCtrls_AllDevices.Controls.Remove( oCtrl );
							oCtrl.Parent = null;
						}
					}
				}
			}
		}
		/// <summary>
		/// A null sequence disposes every player control and clears the subscription reference. The
		/// same sequence as before changes nothing. A different sequence disposes all old controls,
		/// unhooks them from the old sequence, then creates one player control per distinct
		/// non-null device in SingleSequenzList.
		/// </summary>
		protected void HandleRecordControls(MultiSequenz oSelectedMultiSequenz)
		{
			// Create or remove necessary controls
			
			// First, check if MultiSequenz does not exist anymore
			// Delete From Panel
			if(oSelectedMultiSequenz == null)
			{
				// Remove event handler
				// Dispose all created MyDeviceControls
				for(int i=m_oPnlRecordCtrls_AllDevices.Controls.Count - 1; i >= 0; i--)
				{
					System.Windows.Forms.Control oCtrl = m_oPnlRecordCtrls_AllDevices.Controls[i];
					if(oCtrl != null)
					{
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl oPlayerCtrl = oCtrl as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl;
						if(oPlayerCtrl != null)
						{
							if(m_oMultiSequenz_UsedForEvents != null)
								m_oMultiSequenz_UsedForEvents.DisplayRecordData -= new DisplayData(oPlayerCtrl.OnDisplayRecordData);
							// NEEDED: is done by dispose when hiding is done before
							oCtrl.Hide();
							oCtrl.Dispose();
							// Remove
							if( m_oPnlRecordCtrls_AllDevices.Controls.Contains(oCtrl) )
								m_oPnlRecordCtrls_AllDevices.Controls.Remove( oCtrl );
							oCtrl.Parent = null;
						}
					}
				}
				// Clearing it makes any later non-null selection count as a change, so its
				// controls are rebuilt.
				m_oMultiSequenz_UsedForEvents = null;
			}
			else
			{
				// First Delete, because of differences between 
				// DisplayPlayerData and cleanup-removemessages must be processed in oldest registered controls first
				if(m_oMultiSequenz_UsedForEvents != oSelectedMultiSequenz)
				{
					for(int i=m_oPnlRecordCtrls_AllDevices.Controls.Count - 1; i >= 0; i--)
					{
						System.Windows.Forms.Control oCtrl = m_oPnlRecordCtrls_AllDevices.Controls[i];
						if(oCtrl != null)
						{
							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl oPlayerCtrl = oCtrl as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl;
							if(oPlayerCtrl != null)
							{
								// Remove event handler
								if(m_oMultiSequenz_UsedForEvents != null)
								{
									if(m_oMultiSequenz_UsedForEvents != oSelectedMultiSequenz)
										m_oMultiSequenz_UsedForEvents.DisplayRecordData -= new DisplayData(oPlayerCtrl.OnDisplayRecordData);
								}
								// NEEDED: is done by dispose when hiding is done before
								oCtrl.Hide();
								oCtrl.Dispose();
								// Remove
								if( m_oPnlRecordCtrls_AllDevices.Controls.Contains(oCtrl) )
									m_oPnlRecordCtrls_AllDevices.Controls.Remove( oCtrl );
								oCtrl.Parent = null;
							}
						}
					}
				
					// Create new Controls
					m_oMultiSequenz_UsedForEvents = oSelectedMultiSequenz;
					// The new sequence has just been recorded, so the next call with the same
					// sequence skips the rebuild.
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice oDevice = null;
					int iDeviceCount = oSelectedMultiSequenz.SingleSequenzList.Count;
					for(int i=0; i < iDeviceCount; i++)
					{
						oDevice = oSelectedMultiSequenz.SingleSequenzList[i].Device;
						if(oDevice != null)
						{
							// First find matching control. If there isn't any, put a new one and add
							bool bFound = false;
							// A device that appears in several entries gets only one control,
							// because this search finds the control added for its first entry.
							int iNrOfControls = m_oPnlRecordCtrls_AllDevices.Controls.Count;
							for(int j=0; j < iNrOfControls && !bFound; j++)
							{
								System.Windows.Forms.Control oCtrl = m_oPnlRecordCtrls_AllDevices.Controls[j];
								if(oCtrl != null)
								{
									Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl oPlayerCtrl
										= oCtrl as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl;
									if(oPlayerCtrl != null)
									{
										// Already there ?
										if(oDevice == oPlayerCtrl.Device)
											bFound = true;
									}
								}
							}
							if(bFound == false)
							{
								// Add Control
                                System.Windows.Forms.Control oCtrl = oDevice.GetNewPlayCtrl();
								if(oCtrl != null)
								{
									Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl oPlayCtrl = oCtrl as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl;
									if(oPlayCtrl != null)
									{
										// The subscription keeps the control's time display
										// following playback; the direct call right after shows
										// Play_CurrentTime at once, passed for both values,
										// without waiting for the first event.
										oSelectedMultiSequenz.DisplayRecordData += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DisplayData(oPlayCtrl.OnDisplayRecordData);

										// display record time on initialisation
										oPlayCtrl.OnDisplayRecordData(this, new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DisplayDataEventArgs(
											oSelectedMultiSequenz.Play_CurrentTime, oSelectedMultiSequenz.Play_CurrentTime));

										oPlayCtrl.DisplayStyle = (int)enumDisplayStyle.Panel;
									}
									// A control that does not implement IDevice_PlayerCtrl is
									// still added, but it gets no event subscription or panel
									// style.
									oCtrl.Parent = m_oPnlRecordCtrls_AllDevices;
									m_oPnlRecordCtrls_AllDevices.Controls.Add( oCtrl );
							
									oCtrl.Show();
								}
							}
						}
					}
				}
			}
		}


		#region Size/Align Controls
		// Aligns and sizes the controls in TopWindow
		public void SizeControls()
		{
            // Only a visible panel is laid out; a hidden one is laid out once it is shown and
            // refreshed.
            if (m_oPnlLiveCtrls_AllDevices != null)
            {
                if (m_oPnlLiveCtrls_AllDevices.Visible)
                    PlaceControlsInPanel(m_oPnlLiveCtrls_AllDevices);
            }

            if (m_oPnlRecordCtrls_AllDevices != null)
            {
                if (m_oPnlRecordCtrls_AllDevices.Visible)
                    PlaceControlsInPanel(m_oPnlRecordCtrls_AllDevices);
            }
		}
		/// <summary>
		/// Lays out IDevice_BasicCtrl children as equal cells in a grid. It averages their
		/// preferred aspect ratios. For every columns-by-rows pair up to the control count that has
		/// room for all of them, it tries a cell sized from the height and one sized from the
		/// width, and keeps the fitting size that leaves the least unused area. Cells smaller than
		/// 128 by 96 are raised to that size and scrolling is enabled.
		/// </summary>
		protected void PlaceControlsInPanel(
			System.Windows.Forms.Panel				oPanel
			)
		{
			if( oPanel == null ) return;
			if( !oPanel.Visible ) return;

			// get "aspect-ratio-info"
			//---------------
			int					iUnscrolledControlsCount = 0;
			double				dUnscrolledControlsAspectRatioMin = Int32.MaxValue;
			double				dUnscrolledControlsAspectRatioMax = Int32.MinValue;
			double				dPreferredAspectRatioAverage = 0;
			int iNrOfControls = oPanel.Controls.Count;
			for(int i=0; i < iNrOfControls; i++)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_BasicCtrl oCtrl 
					= oPanel.Controls[i] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_BasicCtrl;

				if(oCtrl != null)
				{
					double dPreferredAspectRatio = oCtrl.DisplayPreferredAspectRatio;
					dPreferredAspectRatioAverage += dPreferredAspectRatio;

					// Collect minimum and maximum of the preferred aspect-ratios
					if(dUnscrolledControlsAspectRatioMin > dPreferredAspectRatio)
						dUnscrolledControlsAspectRatioMin = dPreferredAspectRatio;
					if(dUnscrolledControlsAspectRatioMax < dPreferredAspectRatio)
						dUnscrolledControlsAspectRatioMax = dPreferredAspectRatio;

					++iUnscrolledControlsCount;
				}
			}

			if(iUnscrolledControlsCount <= 0)
				return;	// no one to align
			// The cell shape uses the mean ratio: controls preferring 1.0 and 2.0 are all laid out
			// at 1.5.
			dPreferredAspectRatioAverage /= iUnscrolledControlsCount;
			System.Drawing.Rectangle oCtrlsClientRect = oPanel.ClientRectangle;
			// Substract space needed to separate controls later

			// However , must be taking the border and channel/beveled look into acccount
			oCtrlsClientRect.Width -= 6;
			// Six pixels come off each dimension to reserve room for the border and the gaps
			// between cells.
			oCtrlsClientRect.Height -= 6;

			// Check for sanity
			if(oCtrlsClientRect.Width <= 0 || oCtrlsClientRect.Height <= 0)
				return;

			bool bScrollControl = false;
			// A single control takes the whole reduced client area and ignores its aspect ratio.
			System.Drawing.Size oChildSize = new System.Drawing.Size(0, 0);	// calculated bestmatch in here
			// Trial and Error try to fit every control on Host
			if(iUnscrolledControlsCount == 1)
				oChildSize = oCtrlsClientRect.Size;
			else
			{
				// test corresponds to:
				double				dControlWindowArea = (double)oCtrlsClientRect.Width * (double)oCtrlsClientRect.Height;
				double				dNewChildWidth = 0;
				double				dNewChildHeight = 0;
				double				dBestRemainingArea = double.MaxValue;	// how much control area is not used
				double				dTestChildWidth = 0;
				double				dTestChildHeight = 0;

				// Example: a 600 by 300 area, two controls, average ratio 4/3. One column by two
				// rows, sized from the height, gives 200 by 150 and leaves 120000 of 180000. Two
				// columns by one row, sized from the width, gives 300 by 225 and leaves 45000, so
				// it wins; the other candidates overflow.
				for(int iTestWidthCount=1; iTestWidthCount<=iUnscrolledControlsCount; iTestWidthCount++)
				{
					for(int iTestHeightCount=1; iTestHeightCount<=iUnscrolledControlsCount; iTestHeightCount++)
					{
						// Grids with fewer cells than controls are skipped.
						if(iTestWidthCount * iTestHeightCount >= iUnscrolledControlsCount)
						{
							// Calculate size with Height first limit
							dTestChildHeight = (double)oCtrlsClientRect.Height / iTestHeightCount;
							dTestChildWidth =  dTestChildHeight * dPreferredAspectRatioAverage;
							if(dTestChildWidth * iTestWidthCount <= oCtrlsClientRect.Width)
							{
				                double dRemainingArea = dControlWindowArea - iUnscrolledControlsCount *
					                (dTestChildHeight * dTestChildWidth);
								// The >= 0 test rejects candidates that would cover more than the
								// area. If no candidate fits, the size stays 0 by 0 and is raised
								// to the minimum below.
								if(dRemainingArea < dBestRemainingArea && dRemainingArea >= 0)
								{
									dBestRemainingArea = dRemainingArea;
									dNewChildWidth = dTestChildWidth;
									dNewChildHeight = dTestChildHeight;
								}
							}
							// second configuration, relying on the width of host
							dTestChildWidth = (double)oCtrlsClientRect.Width  / iTestWidthCount;
							dTestChildHeight = dTestChildWidth / dPreferredAspectRatioAverage;
							if(dTestChildHeight * iTestHeightCount <= oCtrlsClientRect.Height)
							{
				                double dRemainingArea = dControlWindowArea - iUnscrolledControlsCount *
					                (dTestChildHeight * dTestChildWidth);
								if(dRemainingArea < dBestRemainingArea && dRemainingArea >= 0)
								{
									dBestRemainingArea = dRemainingArea;
									dNewChildWidth = dTestChildWidth;
									dNewChildHeight = dTestChildHeight;
								}
							}
						}
					}
				}
				// Truncated to whole pixels.
				oChildSize.Width = (int)dNewChildWidth;
				oChildSize.Height = (int)dNewChildHeight;
			}

			// Scroll Controls, because of fit-in was not possible
			if(oChildSize.Width < 128)
			{
				oChildSize.Width = 128;
				bScrollControl = true;
			}
			if(oChildSize.Height < 96)
			{
				oChildSize.Height = 96;
				bScrollControl = true;
			}
			// AutoScroll is on only when a minimum size had to be applied, and off otherwise.
			if(bScrollControl == true)
				oPanel.AutoScroll = true;
			else
				oPanel.AutoScroll = false;

			System.Drawing.Size oChildSizeToUse = oChildSize;
			// Add space for beveled border to control
			oChildSizeToUse.Height -= 3;
			oChildSizeToUse.Width -= 3;

			// Position the Controls on Panel line after line in a grid
			int iPlacePosChildX = 0;
			int iPlacePosChildY = 0;
			iNrOfControls = oPanel.Controls.Count;
			for(int i=0; i < iNrOfControls; i++)
			{
				System.Windows.Forms.Control oCtrl = oPanel.Controls[i];
				if(oCtrl is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_BasicCtrl)
				{
					{

						// Actually set control properties
						oCtrl.Size = oChildSizeToUse;
						// Cells fill left to right from a 3-pixel offset. With 300-wide cells in a
						// 600-wide area, the first control goes to (3,3), the second to (303,3),
						// and then a new row starts because 300 times 3 exceeds 600.
						oCtrl.Left = oChildSize.Width * iPlacePosChildX + 3;
						oCtrl.Top =  oChildSize.Height * iPlacePosChildY + 3;
						
						// Set Next X-Placeholder
						// Step forward and go up if needed
						if( (oChildSize.Width * (iPlacePosChildX + 2)) <= oCtrlsClientRect.Width )
							iPlacePosChildX++;
						else
						{
							iPlacePosChildX = 0;
							iPlacePosChildY++;
						}

						// Show New
						oCtrl.Visible = true;
						// Invalidate followed by Update repaints each control at once instead of
						// waiting for the message loop.
						oCtrl.Invalidate();
						oCtrl.Update();
					}
				}
			}
		}
		#endregion
		#endregion
		#region Special handling for TopWindow
		/// <summary>
		/// Resize and SizeChanged both re-run the layout of the visible panel.
		/// </summary>
		private void OutputPageResize(object sender, System.EventArgs e)
		{
            SizeControls();
		}

		private void OutputPageSizeChanged(object sender, System.EventArgs e)
		{
			SizeControls();
		}

		/// <summary>
		/// Refreshes on load. If the output tab is already selected, the selection handler is
		/// called directly with null event args, which refreshes again and notifies the base class.
		/// </summary>
		private void OutputPageLoad(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
			if(TabCtrl_Manager != null)
			{
				if(TabCtrl_Manager.IsOutputTabSelected())
					OnTabPageSelected(this, null);
			}
		}
		#endregion

        /// <summary>
        /// Each paint of the live panel forces every live control to repaint immediately.
        /// </summary>
        private void m_oPnlLiveCtrls_AllDevices_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            int iNrOfControls = m_oPnlLiveCtrls_AllDevices.Controls.Count;
            for (int i = 0; i < iNrOfControls; i++)
            {
                System.Windows.Forms.Control oCtrl = m_oPnlLiveCtrls_AllDevices.Controls[i];
                if (oCtrl is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl)
                {
                    oCtrl.Invalidate();
                    oCtrl.Update();
                }
            }
        }

    }

	/// <summary>
	/// Values of IDevice_BasicCtrl.DisplayStyle: 0 shows the device control in full (toolbar, image and
	/// data panel), any other value only the image with its title, as a panel of the output page.
	/// </summary>
	public enum enumDisplayStyle { Full = 0, Panel = 1 }
}
