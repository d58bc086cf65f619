/*
 * Shows one device control per device on a tab page, using two docked panels that are shown
 * alternately. The live panel holds a control for every device of the active device manager. The
 * record panel holds a player control for every device in the archive's selected multi-sequence,
 * and is used when the tab control manager's selected tab is an archive record page or the archive
 * manager page. Most subscribed events, plus Load, end in DisplayUpdateControls, which rebuilds
 * the visible panel's controls, refreshes them and arranges them in a grid through SizeControls.
 * The sources that handlers were attached to are kept in the *_UsedForEvents fields so the same
 * instances can be unsubscribed later, and Dispose detaches those handlers and disposes the device
 * controls before dropping its references.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Tab page hosting the per-device controls; the module reference m_oPlugInModule,
	/// PlugInModule, ActiveDeviceManager and the display-update switch m_bEnableDisplayUpdate come
	/// from the base class hierarchy.
	/// </summary>
	public class OutputPage : TabPage_BasicCtrl
	{
		/// <summary>
		/// Holds one IDevice_LiveCtrl per device of the active device manager; visible only in live
		/// mode.
		/// </summary>
		private System.Windows.Forms.Panel m_oPnlLiveCtrls_AllDevices;
		/// <summary>
		/// Holds one IDevice_PlayerCtrl per device of the currently bound multi-sequence; visible
		/// only while an archive record or archive manager tab is selected.
		/// </summary>
		private System.Windows.Forms.Panel m_oPnlRecordCtrls_AllDevices;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set at the start of Dispose so a DisplayUpdateControls triggered during or after
		/// teardown returns immediately.
		/// </summary>
		protected bool m_bIsDisposed = false;

		/// <summary>
		/// The exact instances that handlers were attached to; RemoveEventHandlers detaches from
		/// these rather than from whatever the module currently exposes, which may already be a
		/// different object.
		/// </summary>
		private DeviceManager m_oDeviceManager_UsedForEvents = null;
		private TabCtrl_Manager m_oTabCtrl_Manager_UsedForEvents = null;
		private MultiSequenzList m_oMultiSequenzArchive_UsedForEvents = null;
		/// <summary>
		/// Re-entrancy flag for DisplayUpdateControls, read and written only under lock(this).
		/// </summary>
		protected bool m_bUpdateControls_InProgress = false;
		/// <summary>
		/// The multi-sequence whose DisplayRecordData event the player controls are subscribed to;
		/// HandleRecordControls compares against it to decide whether to rebuild the record panel,
		/// and unsubscribes from it before disposing the controls.
		/// </summary>
		protected MultiSequenz m_oMultiSequenz_UsedForEvents = null;

		/// <summary>
		/// The module is stored before the later calls because help support, translation and
		/// AddEventHandlers all read it; AddEventHandlers runs last so no event reaches the page
		/// before its panels exist.
		/// </summary>
		public OutputPage(PlugInModule_SBOX_M oPlugInModule)
		{
			if(oPlugInModule == null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "OutputPage(): Contructor was called with null reference");

			m_oPlugInModule = oPlugInModule;

			InitializeComponent();

			this.Dock = DockStyle.Fill;

			m_oPlugInModule.AddHelpSupport(this);
			m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);

			Translate();

			AddEventHandlers();
		}
		
		/// <summary>
		/// The finalizer touches no managed objects; the teardown runs only on an explicit Dispose.
		/// </summary>
		~OutputPage() 
		{
			Dispose(false);
		}

		protected override void Dispose(bool disposing)
		{
			m_bIsDisposed = true;
			// Finalizer path: only the base class is disposed, and handlers, module and child
			// controls are left untouched.
			if(!disposing)
			{
				base.Dispose(disposing);
				return;
			}
			// Handlers are detached first so no device, tab or archive event can start a rebuild
			// while the controls below are being disposed.
			RemoveEventHandlers();

			if(m_oPlugInModule != null)
			{
				m_oPlugInModule.RemoveHelpSupport(this);
				// Removing with a new delegate works because delegates compare equal when their
				// target and method match.
				m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);
			}
			else
			{
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}

			if(null != m_oPnlLiveCtrls_AllDevices)
			{
				// Iterates backwards because disposing or removing a child shrinks the Controls
				// collection; a forward index would skip the element that slides into the freed
				// slot.
				for(int i = m_oPnlLiveCtrls_AllDevices.Controls.Count - 1; i >= 0  ; i--)
				{
					Control oControl = m_oPnlLiveCtrls_AllDevices.Controls[i];
					if(null != oControl)
					{
						if(oControl is IDevice_LiveCtrl)
						{
							oControl.Hide();
							oControl.Dispose();
							// Disposing a WinForms child normally detaches it from its parent
							// already, so Remove is only attempted if it is still listed.
							if(m_oPnlLiveCtrls_AllDevices.Controls.Contains(oControl))
								m_oPnlLiveCtrls_AllDevices.Controls.Remove(oControl);
							oControl.Parent = null;
						}
					}
				}
			}
			
			if(null != m_oPnlRecordCtrls_AllDevices)
			{
				for(int i = m_oPnlRecordCtrls_AllDevices.Controls.Count - 1; i >= 0  ; i--)
				{
					Control oControl = m_oPnlRecordCtrls_AllDevices.Controls[i];
					if(null != oControl)
					{
						if(oControl is IDevice_PlayerCtrl)
						{
							// Each player control was subscribed to the bound sequence's
							// DisplayRecordData in HandleRecordControls; it is detached before
							// disposal so the sequence keeps no reference to a disposed control.
							if(null != m_oMultiSequenz_UsedForEvents)
								m_oMultiSequenz_UsedForEvents.DisplayRecordData -= new DisplayData(((IDevice_PlayerCtrl)oControl).OnDisplayRecordData);
							oControl.Hide();
							oControl.Dispose();
							if(m_oPnlRecordCtrls_AllDevices.Controls.Contains(oControl))
								m_oPnlRecordCtrls_AllDevices.Controls.Remove(oControl);
							oControl.Parent = null;
						}
					}
				}
			}

			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

			// Cleared after base.Dispose so the disposed page no longer keeps the manager,
			// archive, sequence or module objects reachable.
			m_oDeviceManager_UsedForEvents = null;
			m_oMultiSequenz_UsedForEvents = null;
			m_oMultiSequenzArchive_UsedForEvents = null;
			m_oTabCtrl_Manager_UsedForEvents = null;

			m_oPlugInModule = null;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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

		/// <summary>
		/// Rebinds all handlers to the current sources. It starts with RemoveEventHandlers so
		/// repeated calls do not stack duplicate subscriptions, and it records each source in its
		/// *_UsedForEvents field for later removal.
		/// </summary>
		public void AddEventHandlers() 
		{
			RemoveEventHandlers();
			if(ActiveDeviceManager != null) 
			{
				m_oDeviceManager_UsedForEvents = ActiveDeviceManager;
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork		+= new DeviceManagerEventHandler(this.OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork			+= new DeviceManagerEventHandler(this.OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged			+= new DeviceManagerEventHandler(this.OnNetworkListChanged);
			}

			if(TabCtrl_Manager != null) 
			{
				m_oTabCtrl_Manager_UsedForEvents = TabCtrl_Manager;
				// A changed index and a changed output tab lead to the same handler, which
				// refreshes the page.
				m_oTabCtrl_Manager_UsedForEvents.SelectedIndexChanged		+= new EventHandler(OnSelectedIndexChanged);
				m_oTabCtrl_Manager_UsedForEvents.SelectedOutputTabChanged	+= new EventHandler(OnSelectedIndexChanged);
				m_oTabCtrl_Manager_UsedForEvents.OutputTabPageSelected		+= new EventHandler(OnTabPageSelected);
				m_oTabCtrl_Manager_UsedForEvents.OutputTabPageDeSelected	+= new EventHandler(OnTabPageDeSelected);
			}

			if(PlugInModule != null)
			{
				// The module's own events are not stored in a field; RemoveEventHandlers
				// unsubscribes them from whatever PlugInModule returns at that time.
				PlugInModule.MultiSequenzArchiveChanged += new System.EventHandler(this.OnMultiSequenzArchiveChanged);
				PlugInModule.ActiveMultiSequenzChanged += new System.EventHandler(this.OnActiveMultiSequenzChanged);

				// Only subscribed when an archive exists; a later MultiSequenzArchiveChanged
				// re-runs this method to pick up the new archive.
				if(PlugInModule.MultiSequenzArchive != null)
				{
					m_oMultiSequenzArchive_UsedForEvents = PlugInModule.MultiSequenzArchive;
					m_oMultiSequenzArchive_UsedForEvents.SelectedMultiSequenzChanged		+= new System.EventHandler(this.OnSelectedMultiSequenzChanged);
				}
			}
		}

		/// <summary>
		/// Each stored source is set to null after detaching, so a second call does nothing for it;
		/// removing a handler that is not subscribed is a no-op in C#.
		/// </summary>
		public void RemoveEventHandlers() 
		{
			if(m_oDeviceManager_UsedForEvents  != null) 
			{
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork		-= new DeviceManagerEventHandler(this.OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork			-= new DeviceManagerEventHandler(this.OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged			-= new DeviceManagerEventHandler(this.OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents = null;
			}

			if(m_oTabCtrl_Manager_UsedForEvents  != null) 
			{
				m_oTabCtrl_Manager_UsedForEvents.SelectedIndexChanged		-= new EventHandler(OnSelectedIndexChanged);
				m_oTabCtrl_Manager_UsedForEvents.SelectedOutputTabChanged	-= new EventHandler(OnSelectedIndexChanged);
				m_oTabCtrl_Manager_UsedForEvents.OutputTabPageSelected		-= new EventHandler(OnTabPageSelected);
				m_oTabCtrl_Manager_UsedForEvents.OutputTabPageDeSelected	-= new EventHandler(OnTabPageDeSelected);
				m_oTabCtrl_Manager_UsedForEvents = null;
			}

			if(PlugInModule != null)
			{
				PlugInModule.MultiSequenzArchiveChanged -= new System.EventHandler(this.OnMultiSequenzArchiveChanged);
				PlugInModule.ActiveMultiSequenzChanged -= new System.EventHandler(this.OnActiveMultiSequenzChanged);
			}
		
			if(m_oMultiSequenzArchive_UsedForEvents != null) 
			{
				m_oMultiSequenzArchive_UsedForEvents.SelectedMultiSequenzChanged		-= new System.EventHandler(this.OnSelectedMultiSequenzChanged);
				m_oMultiSequenzArchive_UsedForEvents = null;
			}
		}

		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}

		/// <summary>
		/// A replaced archive must be rebound, otherwise SelectedMultiSequenzChanged would still
		/// come from the previous archive object.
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

		protected void Translate()
		{
			if(PlugInModule != null)
			{
			}
		}

		/// <summary>
		/// Null without a module; DisplayUpdateControls and OutputPageLoad then skip their work.
		/// </summary>
		public TabCtrl_Manager TabCtrl_Manager
		{
			get
			{
				if(PlugInModule != null)
					return PlugInModule.TabCtrl_Manager;
				else
					return null;
			}
		}
		
		/// <summary>
		/// Adding, removing or changing network devices all rebuild the page through
		/// DisplayUpdateControls.
		/// </summary>
		public override void OnDeviceAddedToNetwork(object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}

		public override void OnNetworkListChanged(object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}

		public override void OnDeviceRemovedFromNetwork(object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}

		public override void LoadPreferences(string strFamilyPath)
		{
		}

		public override void SavePreferences(string strFamilyPath)
		{
		}

		/// <summary>
		/// The page's controls are rebuilt before the base handler runs.
		/// </summary>
		protected override void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			DisplayUpdateControls();
			base.OnSelectedIndexChanged(sender, e);
		}

		protected override void OnTabPageSelected(object sender, EventArgs e)
		{
			DisplayUpdateControls();
			base.OnTabPageSelected(sender, e);
		}

		/// <summary>
		/// Deselection does not refresh the panels; only the base handling runs.
		/// </summary>
		protected override void OnTabPageDeSelected(object sender, EventArgs e)
		{		
			base.OnTabPageDeSelected(sender, e);
		}

		protected virtual void OnSelectedMultiSequenzChanged(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
		}
		
		// Handles the logic behind: Displaying the correct controls on the tabpage
		public override void DisplayUpdateControls()
		{
			// Each guard returns silently, so a refresh requested while the page is hidden is not
			// kept; it happens on the next call after the page becomes visible, such as from
			// OnTabPageSelected or Load.
			if(m_bEnableDisplayUpdate == false)
				return; // not allowed to update
			if(m_bIsDisposed)
				return; // disposed
			if(this.Visible == false)
				return; // not visible - do not update
			if(PlugInModule == null)
				return; // not runtime
			if(this.TabCtrl_Manager == null)
				return; // construction - no tab ctrl manager yet

			// A call that finds another update in progress returns after a 1 ms sleep instead of
			// waiting, so concurrent or nested requests are dropped, not queued.
			lock(this)
			{
				if(m_bUpdateControls_InProgress)
				{
					Thread.Sleep(1);
					return;
				}
				m_bUpdateControls_InProgress = true;
			}

			try
			{
				// Layout is suspended across the rebuild so adding, hiding and resizing children
				// does not relayout the page at every step; the finally block resumes it.
				this.SuspendLayout();

				bool bShowRecordTab = false;
				TabPage oSelectedTab = this.TabCtrl_Manager.SelectedTab;

				if(oSelectedTab != null)
				{
					// Record mode applies to any TabPage_ArchiveRecord or to the archive manager
					// page itself; every other selection, including no selection, shows live
					// controls.
					if((oSelectedTab is TabPage_ArchiveRecord) || (oSelectedTab == this.TabCtrl_Manager.TabPage_ArchiveManager))
					{
						// show playback controls
						bShowRecordTab = true;
					}
				}

				if(bShowRecordTab)
				{
					// Archive Record Tabpage is shown

					// Get active multisequenz
					MultiSequenz oSelectedMultiSequenz = null;
					oSelectedMultiSequenz = PlugInModule.MultiSequenzArchive.SelectedMultiSequenz;
					
					if(null == oSelectedMultiSequenz)
					{
						Trace.WriteLine("Outputpage: DisplayUpdateControls() oSelectedMultiSequenz == null !");
					}

					// Called even with a null selection, in which case HandleRecordControls
					// disposes all player controls and forgets the bound sequence.
					HandleRecordControls(oSelectedMultiSequenz);

					if(m_oPnlLiveCtrls_AllDevices != null)
					{
						// Children are hidden as well as the panel; the live branch below sets
						// them visible again.
						foreach(Control oControl in m_oPnlLiveCtrls_AllDevices.Controls)
						{
							oControl.Visible = false;
						}
						m_oPnlLiveCtrls_AllDevices.Hide();
					}

					if(m_oPnlRecordCtrls_AllDevices != null)
					{
						m_oPnlRecordCtrls_AllDevices.Show();
						// Called after Show because UpdateRecordControls returns early on a hidden
						// panel.
						UpdateRecordControls();
					}
				}
				else
				{
					// Live controls are synchronised with the device manager before the panel is
					// shown and each child is refreshed.
					HandleLiveControls();

					if(m_oPnlLiveCtrls_AllDevices != null)
					{
						m_oPnlLiveCtrls_AllDevices.Show();
						foreach(Control oControl in m_oPnlLiveCtrls_AllDevices.Controls)
						{
							oControl.Visible = true;
						}
						UpdateLiveControls();
					}

					if(m_oPnlRecordCtrls_AllDevices != null)
						m_oPnlRecordCtrls_AllDevices.Hide();
				}

				// Runs after the panel visibility switch because SizeControls only lays out a
				// visible panel.
				SizeControls();

				// Handles the logic behind: Tabcontrol Title and Labels
				base.DisplayUpdateControls();
			}
			catch(Exception ex)
			{
				// Any failure during the rebuild is only traced; the finally block still resumes
				// layout and clears the in-progress flag, so the next call is not blocked.
				Trace.WriteLine("UpdateKnownDeviceMenu_Worker Exception: " + ex.ToString());
			}
			finally
			{
				this.ResumeLayout();
				lock(this)
				{
					m_bUpdateControls_InProgress = false;
				}
			}
		}

		/// <summary>
		/// Asks each live control to refresh itself; children that are not device controls are
		/// skipped by the as-cast.
		/// </summary>
		protected void UpdateLiveControls()
		{
			if(m_bEnableDisplayUpdate == false)
				return; // not allowed to update
			if(m_oPnlLiveCtrls_AllDevices.Visible == false)
				return;

			// Update Controls in all panels between playercontrols
			int nCount = m_oPnlLiveCtrls_AllDevices.Controls.Count;
			for(int i = 0; i < nCount; i++)
			{
				IDevice_LiveCtrl oIDevice_LiveCtrl = m_oPnlLiveCtrls_AllDevices.Controls[i] as IDevice_LiveCtrl;
				if(null != oIDevice_LiveCtrl)
				{
					oIDevice_LiveCtrl.DisplayUpdateControls();
				}
			}
		}

		/// <summary>
		/// Refreshes children through IDevice_RecordCtrl, a different interface from the
		/// IDevice_PlayerCtrl used when the record panel is built; children not implementing it are
		/// skipped.
		/// </summary>
		protected void UpdateRecordControls()
		{
			if(m_bEnableDisplayUpdate == false)
				return; // not allowed to update
			if(m_oPnlRecordCtrls_AllDevices.Visible == false)
				return;

			// Update Controls in all panels between playercontrols
			int nCount = m_oPnlRecordCtrls_AllDevices.Controls.Count;
			for(int i = 0; i < nCount; i++)
			{
				IDevice_RecordCtrl oIDevice_RecordCtrl = m_oPnlRecordCtrls_AllDevices.Controls[i] as IDevice_RecordCtrl;
				if(null != oIDevice_RecordCtrl)
				{
					oIDevice_RecordCtrl.DisplayUpdateControls();
				}
			}
		}

		// Handles the logic behind: Live Mode
		// Adds new controls, removes used controls
		protected void HandleLiveControls()
		{
			// Two passes: first each device of the active manager gets a live control if none
			// refers to it, matched by reference on Device; then each live control whose device
			// the manager no longer indexes is disposed. Without a module or device manager
			// nothing changes and existing controls remain.
			if(PlugInModule == null)
				return;
			if(PlugInModule.ActiveDeviceManager == null)
				return;
			
			IDevice oIDevice = null;

			// Add
			for(int i = 0; i < PlugInModule.ActiveDeviceManager.Count; ++i)
			{
				oIDevice = PlugInModule.ActiveDeviceManager.DeviceFromIndex(i);
				if(null != oIDevice)
				{
					
					// Does a control for this device exist
					bool bControlExist = false;

					int nControlCount = m_oPnlLiveCtrls_AllDevices.Controls.Count;
					// Stops scanning at the first control bound to this device, so a device gets
					// at most one live control.
					for(int j = 0; j < nControlCount && false == bControlExist ; j++)
					{
						Control oExistingControl = m_oPnlLiveCtrls_AllDevices.Controls[j];
						
						if(null != oExistingControl)
						{
							if(oExistingControl is IDevice_LiveCtrl)
							{
								if(oIDevice == ((IDevice_LiveCtrl)oExistingControl).Device)
									bControlExist = true;
							}
						}
					}

					if(false == bControlExist)
					{
						// Required control does not exist - create it
						Control oControlNew = oIDevice.GetNewLiveCtrl();
						// A device may return null here, in which case it simply gets no control.
						if(null != oControlNew)
						{
							if(false == m_oPnlLiveCtrls_AllDevices.Controls.Contains(oControlNew))
							{
								IDevice_LiveCtrl oIDevice_LiveCtrl = oControlNew as IDevice_LiveCtrl;
								if(null != oIDevice_LiveCtrl)
								{
									// New live controls use the dialog display style.
									oIDevice_LiveCtrl.DisplayStyle = IDevice_LiveCtrl.DisplayStyle_Enum.Dialog;
								}

								oControlNew.Parent = m_oPnlLiveCtrls_AllDevices;
								m_oPnlLiveCtrls_AllDevices.Controls.Add(oControlNew);
								oControlNew.Show();
							}
						}
					}
				}
			}

			// Remove
			for(int i = m_oPnlLiveCtrls_AllDevices.Controls.Count - 1; i >= 0  ; i--)
			{
				// Walked backwards because matches are removed during the loop; IndexFromDevice
				// returning -1 marks a device that has left the manager.
				Control oControl = m_oPnlLiveCtrls_AllDevices.Controls[i];
				
				if(null != oControl)
				{
					if(oControl is IDevice_LiveCtrl)
					{
						if(-1 == PlugInModule.ActiveDeviceManager.IndexFromDevice(((IDevice_LiveCtrl)oControl).Device))
						{
							// this device does not exist - remove this control

							oControl.Hide();
							oControl.Dispose();
							if(m_oPnlLiveCtrls_AllDevices.Controls.Contains(oControl))
								m_oPnlLiveCtrls_AllDevices.Controls.Remove(oControl);
							oControl.Parent = null;
						}
					}
				}
			}
		}
		
		// Handles the logic behind: Records Mode
		// Adds new controls, removes used controls
		protected void HandleRecordControls(MultiSequenz oSelectedMultiSequenz)
		{
			// A null selection clears the record panel: every player control is unsubscribed from
			// the previously bound sequence and disposed, and the binding is forgotten so the next
			// non-null selection rebuilds from scratch.
			if(null == oSelectedMultiSequenz)
			{
				// First remove changed style controls
				for(int i = m_oPnlRecordCtrls_AllDevices.Controls.Count - 1; i >= 0  ; i--)
				{
					Control oControl = m_oPnlRecordCtrls_AllDevices.Controls[i];
					
					if(null != oControl)
					{
						IDevice_PlayerCtrl oIDevice_PlayerCtrl = oControl as IDevice_PlayerCtrl;
						if(null != oIDevice_PlayerCtrl)
						{
							if(null != m_oMultiSequenz_UsedForEvents)
							{
								m_oMultiSequenz_UsedForEvents.DisplayRecordData -= new DisplayData(((IDevice_PlayerCtrl)oIDevice_PlayerCtrl).OnDisplayRecordData);
							}

							// this device does not exist - remove this control
							oControl.Hide();
							oControl.Dispose();
							if(m_oPnlRecordCtrls_AllDevices.Controls.Contains(oControl))
								m_oPnlRecordCtrls_AllDevices.Controls.Remove(oControl);
							oControl.Parent = null;
						}
					}
				}
				m_oMultiSequenz_UsedForEvents = null;
				return;
			}

			// The panel is rebuilt only when a different sequence is selected; while the same one
			// stays selected, its existing player controls are kept as they are. A rebuild first
			// disposes all old player controls, then creates new ones.
			if(m_oMultiSequenz_UsedForEvents != oSelectedMultiSequenz)
			{
				// First remove changed style controls
				for(int i = m_oPnlRecordCtrls_AllDevices.Controls.Count - 1; i >= 0  ; i--)
				{
					Control oControl = m_oPnlRecordCtrls_AllDevices.Controls[i];
					
					if(null != oControl)
					{
						IDevice_PlayerCtrl oIDevice_PlayerCtrl = oControl as IDevice_PlayerCtrl;
						if(null != oIDevice_PlayerCtrl)
						{
							if(null != m_oMultiSequenz_UsedForEvents && m_oMultiSequenz_UsedForEvents != oSelectedMultiSequenz)
							{
								m_oMultiSequenz_UsedForEvents.DisplayRecordData -= new DisplayData(((IDevice_PlayerCtrl)oIDevice_PlayerCtrl).OnDisplayRecordData);
							}
							
							// this device does not exist - remove this control
							oControl.Hide();
							oControl.Dispose();
							if(m_oPnlRecordCtrls_AllDevices.Controls.Contains(oControl))
								m_oPnlRecordCtrls_AllDevices.Controls.Remove(oControl);
							oControl.Parent = null;
						}
					}
				}

				// Bound before the add loop so Dispose and the next rebuild unsubscribe the new
				// controls from this sequence.
				m_oMultiSequenz_UsedForEvents = oSelectedMultiSequenz;

				IDevice oIDevice = null;

				// Add
				int nCount = oSelectedMultiSequenz.SingleSequenzList.Count;
				for(int i = 0; i < nCount; ++i)
				{
					oIDevice = oSelectedMultiSequenz.SingleSequenzList[i].Device;
					if(null != oIDevice)
					{
						// Does a control for this device exist
						bool bControlExist = false;
						int nControlCount = m_oPnlRecordCtrls_AllDevices.Controls.Count;
						// Stops at the first player control for this device, so a device that
						// appears in several single sequences of the selection gets one control.
						for(int j = 0; j < nControlCount && false == bControlExist ; j++)
						{
							Control oExistingControl = m_oPnlRecordCtrls_AllDevices.Controls[j];
							
							if(null != oExistingControl)
							{
								if(oExistingControl is IDevice_PlayerCtrl)
								{
									if(oIDevice == ((IDevice_PlayerCtrl)oExistingControl).Device)
										bControlExist = true;
								}
							}
						}

						if(false == bControlExist)
						{
							// Required control does not exist - create it
							Control oControlNew = oIDevice.GetNewPlayCtrl();
							if(null != oControlNew)
							{
								IDevice_PlayerCtrl oIDevice_PlayerCtrl = oControlNew as IDevice_PlayerCtrl;
								if(null != oIDevice_PlayerCtrl)
								{
									// The control is subscribed to the sequence's
									// DisplayRecordData and then called once directly with the
									// sequence's current play time for both arguments, so it shows
									// the current position before the next event arrives.
									oSelectedMultiSequenz.DisplayRecordData += new DisplayData(oIDevice_PlayerCtrl.OnDisplayRecordData);
									((IDevice_BasicCtrl)oIDevice_PlayerCtrl).OnDisplayRecordData(this, new DisplayDataEventArgs(oSelectedMultiSequenz.Play_CurrentTime, oSelectedMultiSequenz.Play_CurrentTime));
									((IDevice_BasicCtrl)oIDevice_PlayerCtrl).DisplayStyle = IDevice_LiveCtrl.DisplayStyle_Enum.Dialog;
								}

								oControlNew.Parent = m_oPnlRecordCtrls_AllDevices;
								m_oPnlRecordCtrls_AllDevices.Controls.Add(oControlNew);
								oControlNew.Show();
							}
						}
					}
				}
			}
		}

		// Handles the logic behind: Tablayout and Tabsizes
		public void SizeControls()
		{
			// Only visible panels are laid out; the hidden one is arranged when
			// DisplayUpdateControls shows it.
			if(null != m_oPnlLiveCtrls_AllDevices)
			{
				if(m_oPnlLiveCtrls_AllDevices.Visible)
				{
					PlaceControlsInPanel(m_oPnlLiveCtrls_AllDevices);
				}
			}

			if(null != m_oPnlRecordCtrls_AllDevices)
			{
				if(m_oPnlRecordCtrls_AllDevices.Visible)
				{
					PlaceControlsInPanel(m_oPnlRecordCtrls_AllDevices);
				}
			}
		}

		protected void PlaceControlsInPanel(Panel oPanel)
		{
			// Sizes and positions every IDevice_BasicCtrl child in a grid of equal cells; other
			// children are left untouched and are not counted.
			if(null == oPanel || false == oPanel.Visible)
				return;

			int nControlCount = 0;
			double nMinAspectRatio = int.MaxValue;
			double nMaxAspectRatio = int.MinValue;
			double nSumAspectRatio = 0.0;
			// calc average aspectratio
			int nCount = oPanel.Controls.Count;
			for(int i = 0; i < nCount; i++)
			{
				IDevice_BasicCtrl oIDevice_BasicCtrl = oPanel.Controls[i] as IDevice_BasicCtrl;
				if(null != oIDevice_BasicCtrl)
				{
					double nAspectRatio = oIDevice_BasicCtrl.DisplayPreferredAspectRatio;
					nSumAspectRatio += nAspectRatio;
					if(nMinAspectRatio > nAspectRatio)
						nMinAspectRatio = nAspectRatio;
					if(nMaxAspectRatio < nAspectRatio)
						nMaxAspectRatio = nAspectRatio;
					nControlCount++;
				}
			}
			
			if(0 == nControlCount)
			{
				return;
			}

			// The mean preferred aspect ratio (width over height) sizes every cell; for example
			// ratios 1.0 and 2.0 give 1.5.
			nSumAspectRatio /= nControlCount;
			
			Rectangle rcClient = oPanel.ClientRectangle;
			
			// Keeps a 3-pixel margin on each side, matching the +3 offset used when placing
			// controls below.
			rcClient.Width  -= 6;
			rcClient.Height -= 6;
			if(false == (rcClient.Width > 0 && rcClient.Height > 0))
			{
				// Panel too small to render anything
				return;
			}

			bool bScrolling = false;
			
			// determine optimal display rectangle
			Size newSize   = new Size(0, 0);

			// A single control gets the whole reduced client area, ignoring its aspect ratio.
			if(nControlCount == 1)
			{
				newSize = rcClient.Size;
			}
			else
			{
				double nPanelArea 	   = (double)rcClient.Width * rcClient.Height;
				double newWidth   	   = 0;
				double newHeight       = 0;
				double lastAreaSum 	   = double.MaxValue;
				
				// try out some arrangements how to place the equipment
				for(int j = 1; j <= nControlCount; j++)
				{
					// Tries every grid of j columns by k rows with room for all controls, once
					// with the cell height set by the rows and once with the width set by the
					// columns, and keeps the fitting size leaving the least area uncovered.
					// Example: 4 controls, ratio 4/3, in 600x300: 2x2 by height gives 200x150, 400
					// wide, leaving 60000; 4x1 by width gives 150x112.5, leaving 112500; 3x2 also
					// yields 200x150 but only ties, so the first 200x150 is kept.
					for(int k = 1; k <= nControlCount; k++)
					{
						// does this arrangement fit
						if(j * k >= nControlCount)
						{
							// try out setting up devices above and beside each other
							double theHeight = (double)rcClient.Height / k;
							double theWidth  = theHeight * nSumAspectRatio;

							if(theWidth * j <= rcClient.Width)
							{
								// look at remaining space outside of active area
								double newAreaSum = nPanelArea - (nControlCount * theHeight * theWidth);
								if(newAreaSum < lastAreaSum && newAreaSum >= 0)
								{
									lastAreaSum = newAreaSum;
									newWidth  = theWidth;
									newHeight = theHeight;
								}
							}
							
							// try out setting up devices above and beside each other
							theWidth  = (double)rcClient.Width / j;
							theHeight = theWidth / nSumAspectRatio;
							
							if(theHeight * k <= rcClient.Height)
							{
								// look at remaining space outside of active area
								double newAreaSum = nPanelArea - (nControlCount * theHeight * theWidth);
								if(newAreaSum < lastAreaSum && newAreaSum >= 0)
								{
									lastAreaSum = newAreaSum;
									newWidth  = theWidth;
									newHeight = theHeight;
								}
							}
						}
					}
				}

				// Truncated to whole pixels; if no arrangement fitted, both stay 0 and are raised
				// by the minimums below.
				newSize.Width  = (int)newWidth;
				newSize.Height = (int)newHeight;
			}

			// check if the devices fit into the display rectangle - enable scrolling else
			if(newSize.Width < 128)
			{
				// Cells never go below 128x96; when either minimum applies, AutoScroll is turned
				// on so controls beyond the panel stay reachable, otherwise it is turned off.
				newSize.Width = 128;
				bScrolling = true;
			}

			if(newSize.Height < 96)
			{
				newSize.Height = 96;
				bScrolling = true;
			}
			
			if(bScrolling)
				oPanel.AutoScroll = true;
			else
				oPanel.AutoScroll = false;

			// Display Controls
			Size taskViewControlSize = newSize;
			// Each control is 3 pixels smaller than its cell, leaving a gap between neighbours.
			taskViewControlSize.Height -= 3;
			taskViewControlSize.Width  -= 3;
			
			int currX           = 0;
			int currY           = 0;

			nCount = oPanel.Controls.Count;
			for(int i = 0; i < nCount; i++)
			{
				Control oControl = oPanel.Controls[i];
				if(oControl is IDevice_BasicCtrl)
				{
					// tell the controls their new size and set it at the right location
					oControl.Size = taskViewControlSize;

					oControl.Left = newSize.Width  * currX + 3; 
					oControl.Top  = newSize.Height * currY + 3;

					// Moves to the next column only while one more full cell still fits in the
					// client width, so rows are filled by available width rather than by the grid
					// picked above; in the 600-wide example three 200-pixel cells fit per row and
					// the fourth control wraps to the second row.
					if(newSize.Width * (currX + 2) <= rcClient.Width)
						currX++;
					else
					{
						currX = 0;
						currY++;
					}

					// Invalidate followed by Update repaints each control immediately rather than
					// on a later message loop pass.
					oControl.Visible = true;
					oControl.Invalidate();
					oControl.Update();
				}
			}
		}

		/// <summary>
		/// Both resize notifications re-run the layout without rebuilding the controls.
		/// </summary>
		private void OutputPageResize(object sender, System.EventArgs e)
		{
			SizeControls();
		}

		private void OutputPageSizeChanged(object sender, System.EventArgs e)
		{
			SizeControls();
		}

		private void OutputPageLoad(object sender, System.EventArgs e)
		{
			// Builds the controls once the page is loaded, then, if the output tab is already
			// selected, runs OnTabPageSelected with null event args so the base selection handling
			// also happens.
			DisplayUpdateControls();

			if(this.TabCtrl_Manager != null)
			{
				if(this.TabCtrl_Manager.IsOutputTabSelected())
					OnTabPageSelected(this, null);
			}
			
		}

		private void m_oPnlLiveCtrls_AllDevices_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Each repaint of the live panel forces every live control to repaint synchronously as
			// well.
			int nCount = m_oPnlLiveCtrls_AllDevices.Controls.Count;
			for(int i = 0; i < nCount; i++)
			{
				Control oControl = m_oPnlLiveCtrls_AllDevices.Controls[i];
				if(oControl is IDevice_LiveCtrl)
				{
					oControl.Invalidate();
					oControl.Update();
				}
			}
		}
	}
}
