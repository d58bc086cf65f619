/*
 * Drives and displays recording for every device of the active multi-sequence from one tab page.
 * Toolbar buttons and the two monitoring menu items turn into RecordControl_ChangeRun calls on the
 * active device manager. Events from the device manager either resync it and refresh the display,
 * or archive the finished recording. DisplayUpdateControls works out which buttons are enabled,
 * stacks the per-device record controls, syncs the status list and writes the footer counters.
 * Archiving renames the active sequence, may mail first images as attachments, can trim the oldest
 * archive entry and may save or export. Every public refresh or archive call marshals to the UI
 * thread and skips re-entry using a flag guarded by a lock on this.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Web.Mail;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Summary description for Record_ManagerCtrl.
	/// </summary>
	public class Record_ManagerCtrl : TabPage_BasicCtrl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar m_oToolBar;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColRecStatus;
		private System.Windows.Forms.ColumnHeader m_oColDeviceRecMode;
		private System.Windows.Forms.Panel m_oPnlStatusList;
		private System.Windows.Forms.ListView m_oLstViewDeviceStatusList;
		private System.Windows.Forms.Panel m_oPnlRecord_AllDevices;
		private System.Windows.Forms.Panel m_oPnlData;
		private System.Windows.Forms.Splitter m_oSplitter;
		private System.Windows.Forms.MenuItem m_oMnuItmMonitoringMode_Auto;
		private ToolBarButton_Named m_oBtnStartRecord;
		private ToolBarButton_Named m_oBtnStopRecord;
		private ToolBarButton_Named m_oBtnStartRecordImmediate;
		private ToolBarButton_Named m_oBtnManualDownload;
		private ToolBarButton_Named m_oBtnStartLiveRecord;
		private System.Windows.Forms.ContextMenu m_oMnuAutoRecordOptions;
		private System.Windows.Forms.ContextMenu m_oMnuLiveRecordOptions;
		private System.Windows.Forms.MenuItem m_oMnuItmMonitoringMode_Live;
		private System.Windows.Forms.Label m_oLblRecordCtrlStatus;

		/// <summary>
		/// Designer-only constructor: the module reference is never set here, so no help support,
		/// language hook or device-manager wiring is attached.
		/// </summary>
		public Record_ManagerCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// The module must be stored before InitializeComponent, because the rest of the
		/// constructor and the event handlers reach the module through it.
		/// </summary>
		public Record_ManagerCtrl(PlugInModule_SBOX_M oPlugInModule)
		{
			// if null throw an exception
			if(oPlugInModule == null) 
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Record_ManagerCtrl(): Contructor was called with null reference");

			m_oPlugInModule = oPlugInModule;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// InitializeComponent assigns an empty Name to every ToolBarButton_Named, so the real
			// names can only be set after it has run.
			m_oBtnStartRecord.Name				= "m_oBtnStartRecord";
			m_oBtnStopRecord.Name				= "m_oBtnStopRecord";
			m_oBtnStartRecordImmediate.Name		= "m_oBtnStartRecordImmediate";
			m_oBtnManualDownload.Name			= "m_oBtnManualDownload";
			m_oBtnStartLiveRecord.Name			= "m_oBtnStartLiveRecord";

			// Dispose(bool) undoes this registration, along with the two subscriptions below.
			m_oPlugInModule.AddHelpSupport(this);

			// Dispose unsubscribes with new delegates of the same target and method, which compare
			// equal, so the -= calls there remove these handlers.
			m_oPlugInModule.LanguageChanged				+= new System.EventHandler(OnLanguageChanged);
			m_oPlugInModule.ActiveMultiSequenzChanged	+= new System.EventHandler(OnActiveMultiSequenzChanged);

			// Chained events
			AddEventHandlers();
		}
		/// <summary>
		/// Calls the public Dispose, which runs Dispose(true) through the override below;
		/// m_bIsDisposed turns any second call into a no-op.
		/// </summary>
		~Record_ManagerCtrl()
		{
			base.Dispose();
		}

		/// <summary>
		/// Set on the first Dispose call so the teardown steps below run at most once.
		/// </summary>
		bool m_bIsDisposed = false;
		/// <summary>
		/// Order matters: module hooks first, then the device-manager and parent hooks, then the
		/// designer components and the base. The module reference is cleared last so the base
		/// disposal can still reach it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(m_bIsDisposed)
				return;

			m_bIsDisposed = true;

			if(m_oPlugInModule != null)
			{
				m_oPlugInModule.RemoveHelpSupport(this);
				m_oPlugInModule.LanguageChanged				-= new System.EventHandler(OnLanguageChanged);
				m_oPlugInModule.ActiveMultiSequenzChanged	-= new System.EventHandler(OnActiveMultiSequenzChanged);
			}
			else
			{
				// Reached when the designer constructor was used or the control was already
				// cleared, so there are no module hooks to remove.
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}
			// Chained events
			RemoveEventHandlers();

			// Designer components are released only on an explicit Dispose(true); a false argument
			// skips them.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

			// With the module gone, LoadPreferences and SavePreferences return at once, and
			// handlers that check PlugInModule do nothing.
			m_oPlugInModule = null;
		}
		/// <summary>
		/// A new active multi-sequence can bring a different device manager, so the handlers are
		/// moved from the stored old manager to the current one.
		/// </summary>
		public virtual void OnActiveMultiSequenzChanged(object sender, System.EventArgs e)
		{
			// Chained events
			RemoveEventHandlers();
			AddEventHandlers();
		}
		// local copies of event handler senders
		DeviceManager m_oDeviceManager_UsedForEvents = null;

		/// <summary>
		/// Detaches first, so repeated calls never subscribe twice. The manager actually subscribed
		/// to is kept in m_oDeviceManager_UsedForEvents, so removal targets that instance even
		/// after ActiveDeviceManager has changed.
		/// </summary>
		public void AddEventHandlers()
		{
			// Chained events
			RemoveEventHandlers();

			// Add monitor attach handlers ( multisequence )
			System.Reflection.EventInfo oEventInfo;

			// With no active manager the stored reference stays null, because RemoveEventHandlers
			// above has already cleared it.
			if(ActiveDeviceManager != null)
			{
				// Keep reference to detach handler
				m_oDeviceManager_UsedForEvents = ActiveDeviceManager;

				m_oDeviceManager_UsedForEvents.NetworkStateChanged			+= new DeviceManagerEventHandler(OnNetworkStateChanged);
				m_oDeviceManager_UsedForEvents.NetworkListChanged			+= new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork		+= new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork			+= new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.RecordControlDisplayUpdate	+= new RecordControlDisplayUpdateEventHandler(OnRecordControlDisplayUpdate);
				m_oDeviceManager_UsedForEvents.RecordControlArchivate		+= new RecordControlArchivateEventHandler(OnRecordControlArchivate);
			}

			// Parent events are found by name through reflection, so any parent type exposing them
			// works and missing events are skipped. A newly constructed control has no parent, so
			// these hooks attach only on later calls.
			if(this.Parent != null)
			{
				// Activation (used for RecordControl_ReSyncWithNetworkState)
				oEventInfo = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if(oEventInfo != null)
				{
					// The handler passed must match the event's delegate type; these three events
					// are hooked with plain EventHandler delegates.
					oEventInfo.AddEventHandler(this.Parent, new System.EventHandler(this.OnSelectedIndexChanged));
				}
				oEventInfo = this.Parent.GetType().GetEvent("TabPageSelected");
				if(oEventInfo != null)
				{
					oEventInfo.AddEventHandler(this.Parent, new System.EventHandler(this.OnTabPageSelected));
				}
				oEventInfo = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if(oEventInfo != null)
				{
					oEventInfo.AddEventHandler(this.Parent, new System.EventHandler(this.OnTabPageDeSelected));
				}
			}
		}
		/// <summary>
		/// Mirror of AddEventHandlers: detaches from the stored manager rather than the current
		/// one, then removes the parent hooks by name.
		/// </summary>
		public void RemoveEventHandlers()
		{
			System.Reflection.EventInfo oEventInfo;

			if(m_oDeviceManager_UsedForEvents != null)
			{
				m_oDeviceManager_UsedForEvents.NetworkStateChanged				-= new DeviceManagerEventHandler(OnNetworkStateChanged);
				m_oDeviceManager_UsedForEvents.NetworkListChanged				-= new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork			-= new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork				-= new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.RecordControlDisplayUpdate		-= new RecordControlDisplayUpdateEventHandler(OnRecordControlDisplayUpdate);
				m_oDeviceManager_UsedForEvents.RecordControlArchivate			-= new RecordControlArchivateEventHandler(OnRecordControlArchivate);

				// Clearing the reference makes a second call a no-op for the manager part.
				m_oDeviceManager_UsedForEvents = null;
			}

			// Removal looks at the current Parent, with new delegates that equal the ones added
			// earlier.
			if(this.Parent != null)
			{
				// Derefence
				oEventInfo = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if(oEventInfo != null)
				{
					oEventInfo.RemoveEventHandler(this.Parent, new System.EventHandler(this.OnSelectedIndexChanged));
				}
				oEventInfo = this.Parent.GetType().GetEvent("TabPageSelected");
				if(oEventInfo != null)
				{
					oEventInfo.RemoveEventHandler(this.Parent, new System.EventHandler(this.OnTabPageSelected));
				}
				oEventInfo = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if(oEventInfo != null)
				{
					oEventInfo.RemoveEventHandler(this.Parent, new System.EventHandler(this.OnTabPageDeSelected));
				}
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Record_ManagerCtrl));
			this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnStartRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oMnuAutoRecordOptions = new System.Windows.Forms.ContextMenu();
			this.m_oMnuItmMonitoringMode_Auto = new System.Windows.Forms.MenuItem();
			this.m_oBtnStartRecordImmediate = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnStartLiveRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oMnuLiveRecordOptions = new System.Windows.Forms.ContextMenu();
			this.m_oMnuItmMonitoringMode_Live = new System.Windows.Forms.MenuItem();
			this.m_oBtnStopRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnManualDownload = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oSplitter = new System.Windows.Forms.Splitter();
			this.m_oPnlStatusList = new System.Windows.Forms.Panel();
			this.m_oLstViewDeviceStatusList = new System.Windows.Forms.ListView();
			this.m_oColDeviceName = new System.Windows.Forms.ColumnHeader();
			this.m_oColDeviceRecMode = new System.Windows.Forms.ColumnHeader();
			this.m_oColRecStatus = new System.Windows.Forms.ColumnHeader();
			this.m_oLblRecordCtrlStatus = new System.Windows.Forms.Label();
			this.m_oPnlRecord_AllDevices = new System.Windows.Forms.Panel();
			this.m_oPnlData = new System.Windows.Forms.Panel();
			this.m_oPnlStatusList.SuspendLayout();
			this.m_oPnlRecord_AllDevices.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oImgLstToolbar
			// 
			this.m_oImgLstToolbar.ImageSize = new System.Drawing.Size(40, 25);
			this.m_oImgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstToolbar.ImageStream")));
			this.m_oImgLstToolbar.TransparentColor = System.Drawing.Color.White;
			// 
			// m_oToolBar
			// 
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.m_oBtnStartRecord,
																						  this.m_oBtnStartRecordImmediate,
																						  this.m_oBtnStartLiveRecord,
																						  this.m_oBtnStopRecord,
																						  this.m_oBtnManualDownload});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
			this.m_oToolBar.CausesValidation = false;
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgLstToolbar;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 0);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(632, 49);
			this.m_oToolBar.TabIndex = 0;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// m_oBtnStartRecord
			// 
			this.m_oBtnStartRecord.DropDownMenu = this.m_oMnuAutoRecordOptions;
			this.m_oBtnStartRecord.ImageIndex = 0;
			this.m_oBtnStartRecord.Name = "";
			this.m_oBtnStartRecord.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_oBtnStartRecord.Text = "Gesteuert";
			// 
			// m_oMnuAutoRecordOptions
			// 
			this.m_oMnuAutoRecordOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.m_oMnuItmMonitoringMode_Auto});
			this.m_oMnuAutoRecordOptions.Popup += new System.EventHandler(this.m_oMnuStartRecordOptions_Popup);
			// 
			// m_oMnuItmMonitoringMode_Auto
			// 
			this.m_oMnuItmMonitoringMode_Auto.Index = 0;
			this.m_oMnuItmMonitoringMode_Auto.Text = "Überwachungsmodus";
			this.m_oMnuItmMonitoringMode_Auto.Click += new System.EventHandler(this.m_oMnuItmMonitoringMode_Auto_Click);
			// 
			// m_oBtnStartRecordImmediate
			// 
			this.m_oBtnStartRecordImmediate.ImageIndex = 1;
			this.m_oBtnStartRecordImmediate.Name = "";
			this.m_oBtnStartRecordImmediate.Text = "Sofort";
			// 
			// m_oBtnStartLiveRecord
			// 
			this.m_oBtnStartLiveRecord.DropDownMenu = this.m_oMnuLiveRecordOptions;
			this.m_oBtnStartLiveRecord.ImageIndex = 0;
			this.m_oBtnStartLiveRecord.Name = "";
			this.m_oBtnStartLiveRecord.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_oBtnStartLiveRecord.Text = "Live";
			// 
			// m_oMnuLiveRecordOptions
			// 
			this.m_oMnuLiveRecordOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									this.m_oMnuItmMonitoringMode_Live});
			// 
			// m_oMnuItmMonitoringMode_Live
			// 
			this.m_oMnuItmMonitoringMode_Live.Index = 0;
			this.m_oMnuItmMonitoringMode_Live.Text = "Überwachungsmodus";
			this.m_oMnuItmMonitoringMode_Live.Click += new System.EventHandler(this.m_oMnuItmMonitoringMode_Live_Click);
			// 
			// m_oBtnStopRecord
			// 
			this.m_oBtnStopRecord.ImageIndex = 2;
			this.m_oBtnStopRecord.Name = "";
			this.m_oBtnStopRecord.Text = "Abbrechen";
			// 
			// m_oBtnManualDownload
			// 
			this.m_oBtnManualDownload.ImageIndex = 3;
			this.m_oBtnManualDownload.Name = "";
			this.m_oBtnManualDownload.Text = "Herunterladen";
			// 
			// m_oSplitter
			// 
			this.m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oSplitter.Location = new System.Drawing.Point(496, 0);
			this.m_oSplitter.Name = "m_oSplitter";
			this.m_oSplitter.Size = new System.Drawing.Size(8, 399);
			this.m_oSplitter.TabIndex = 2;
			this.m_oSplitter.TabStop = false;
			// 
			// m_oPnlStatusList
			// 
			this.m_oPnlStatusList.Controls.Add(this.m_oLstViewDeviceStatusList);
			this.m_oPnlStatusList.Controls.Add(this.m_oLblRecordCtrlStatus);
			this.m_oPnlStatusList.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oPnlStatusList.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlStatusList.Name = "m_oPnlStatusList";
			this.m_oPnlStatusList.Size = new System.Drawing.Size(496, 399);
			this.m_oPnlStatusList.TabIndex = 1;
			// 
			// m_oLstViewDeviceStatusList
			// 
			this.m_oLstViewDeviceStatusList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																										  this.m_oColDeviceName,
																										  this.m_oColDeviceRecMode,
																										  this.m_oColRecStatus});
			this.m_oLstViewDeviceStatusList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLstViewDeviceStatusList.GridLines = true;
			this.m_oLstViewDeviceStatusList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_oLstViewDeviceStatusList.Location = new System.Drawing.Point(0, 0);
			this.m_oLstViewDeviceStatusList.MultiSelect = false;
			this.m_oLstViewDeviceStatusList.Name = "m_oLstViewDeviceStatusList";
			this.m_oLstViewDeviceStatusList.Size = new System.Drawing.Size(496, 376);
			this.m_oLstViewDeviceStatusList.TabIndex = 0;
			this.m_oLstViewDeviceStatusList.View = System.Windows.Forms.View.Details;
			// 
			// m_oColDeviceName
			// 
			this.m_oColDeviceName.Text = "Gerätename";
			this.m_oColDeviceName.Width = 180;
			// 
			// m_oColDeviceRecMode
			// 
			this.m_oColDeviceRecMode.Text = "Modus";
			this.m_oColDeviceRecMode.Width = 158;
			// 
			// m_oColRecStatus
			// 
			this.m_oColRecStatus.Text = "Status";
			this.m_oColRecStatus.Width = 153;
			// 
			// m_oLblRecordCtrlStatus
			// 
			this.m_oLblRecordCtrlStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oLblRecordCtrlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oLblRecordCtrlStatus.Location = new System.Drawing.Point(0, 376);
			this.m_oLblRecordCtrlStatus.Name = "m_oLblRecordCtrlStatus";
			this.m_oLblRecordCtrlStatus.Size = new System.Drawing.Size(496, 23);
			this.m_oLblRecordCtrlStatus.TabIndex = 1;
			this.m_oLblRecordCtrlStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oPnlRecord_AllDevices
			// 
			this.m_oPnlRecord_AllDevices.Controls.Add(this.m_oPnlData);
			this.m_oPnlRecord_AllDevices.Controls.Add(this.m_oSplitter);
			this.m_oPnlRecord_AllDevices.Controls.Add(this.m_oPnlStatusList);
			this.m_oPnlRecord_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlRecord_AllDevices.Location = new System.Drawing.Point(0, 49);
			this.m_oPnlRecord_AllDevices.Name = "m_oPnlRecord_AllDevices";
			this.m_oPnlRecord_AllDevices.Size = new System.Drawing.Size(632, 399);
			this.m_oPnlRecord_AllDevices.TabIndex = 1;
			// 
			// m_oPnlData
			// 
			this.m_oPnlData.AutoScroll = true;
			this.m_oPnlData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlData.Location = new System.Drawing.Point(504, 0);
			this.m_oPnlData.Name = "m_oPnlData";
			this.m_oPnlData.Size = new System.Drawing.Size(128, 399);
			this.m_oPnlData.TabIndex = 3;
			// 
			// Record_ManagerCtrl
			// 
			this.Controls.Add(this.m_oPnlRecord_AllDevices);
			this.Controls.Add(this.m_oToolBar);
			this.Name = "Record_ManagerCtrl";
			this.Size = new System.Drawing.Size(632, 448);
			this.Load += new System.EventHandler(this.Record_ManagerCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.Record_ManagerCtrl_VisibleChanged);
			this.m_oPnlStatusList.ResumeLayout(false);
			this.m_oPnlRecord_AllDevices.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Language and layout

		/// <summary>
		/// The module raises this when the UI language changes; every caption is reapplied.
		/// </summary>
		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}

		/// <summary>
		/// Each caption is looked up by key, with the designer's text passed as the fallback. The
		/// status list is then refreshed through DisplayUpdateControls, because its mode and status
		/// texts are translated as well. Nothing happens without a module.
		/// </summary>
		protected void Translate()
		{
			if(PlugInModule != null)
			{
				// Top
				m_oMnuItmMonitoringMode_Auto.Text	 					= PlugInModule.Translate("Record_ManagerCtrl.m_oMnuItmStartRecord_AutoRepeat", "Überwachungsmodus");
				// Both monitoring menu items use the same key, so they always show the same
				// caption.
				m_oMnuItmMonitoringMode_Live.Text	 					= PlugInModule.Translate("Record_ManagerCtrl.m_oMnuItmStartRecord_AutoRepeat", "Überwachungsmodus");

				m_oBtnStartRecord.Text							= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartRecord", "Gesteuert");
				m_oBtnStopRecord.Text							= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStopRecord", "Abbrechen");
				m_oBtnStartRecordImmediate.Text					= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartRecordImmediate", "Sofort");
				m_oBtnManualDownload.Text						= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnManualDownload", "Herunterladen");
				m_oBtnStartLiveRecord.Text						= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartLiveRecord", "Live");

				// Re-lays out the toolbar after its button texts have changed length.
				m_oToolBar.PerformLayout();

				// List window
				m_oColDeviceName.Text						= PlugInModule.Translate("CommonTitle.DeviceName",		"Gerätename");
				m_oColDeviceRecMode.Text					= PlugInModule.Translate("CommonTitle.Mode",			"Modus");
				m_oColRecStatus.Text						= PlugInModule.Translate("CommonTitle.Status",			"Status");

				DisplayUpdateControls();
			}
		}

		#endregion Language and layout

		#region Control handlers

		/// <summary>
		/// Translates first, so the first refresh already builds its status texts in the current
		/// language. The manager's record control is started before the buttons are evaluated.
		/// </summary>
		void Record_ManagerCtrl_Load(object sender, System.EventArgs e)
		{
			Translate();
			RecordControl_Run();
			DisplayUpdateControls();
		}

		/// <summary>
		/// Restores the splitter position, status panel width and the three column widths. The
		/// family path is ignored, and nothing happens without a module or preferences.
		/// </summary>
		public override void LoadPreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)	return;

			Preferences oPreferences = m_oPlugInModule.Preferences;
			if(oPreferences != null)
			{
				m_oSplitter.Left				= oPreferences.Record_ManagerCtrl_m_oSplitter_Left;
				m_oPnlStatusList.Width			= oPreferences.Record_ManagerCtrl_PnlStatusList_Width;
				m_oColDeviceName.Width			= oPreferences.Record_ManagerCtrl_ColDeviceName_Width;
				m_oColDeviceRecMode.Width		= oPreferences.Record_ManagerCtrl_ColRecMode_Width;
				m_oColRecStatus.Width			= oPreferences.Record_ManagerCtrl_ColRecStatus_Width;
			}
		}
		/// <summary>
		/// Writes back the same five values that LoadPreferences reads; the two methods must stay
		/// in step.
		/// </summary>
		public override void SavePreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)	return;

			Preferences oPreferences = m_oPlugInModule.Preferences;
			if(oPreferences != null)
			{
				oPreferences.Record_ManagerCtrl_m_oSplitter_Left			= m_oSplitter.Left;
				oPreferences.Record_ManagerCtrl_PnlStatusList_Width			= m_oPnlStatusList.Width;
				oPreferences.Record_ManagerCtrl_ColDeviceName_Width			= m_oColDeviceName.Width;
				oPreferences.Record_ManagerCtrl_ColRecMode_Width			= m_oColDeviceRecMode.Width;
				oPreferences.Record_ManagerCtrl_ColRecStatus_Width			= m_oColRecStatus.Width;
			}
		}

		/// <summary>
		/// DisplayUpdateControls_Worker skips all work while the control is hidden, so a page that
		/// becomes visible catches up here.
		/// </summary>
		private void Record_ManagerCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			// Update not visible pages
			if(Visible)
			{
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Resyncs the manager while keeping its current monitoring mode, then refreshes the
		/// buttons and lists.
		/// </summary>
		public override void OnNetworkStateChanged(object sender, DeviceManager_EventArgs e)
		{
			// Update controls
			if(ActiveDeviceManager != null)
				ActiveDeviceManager.RecordControl_ReSyncWithNetworkState(ActiveDeviceManager.RecordControl_MonitoringMode);
			DisplayUpdateControls();
		}
		/// <summary>
		/// A list change needs no resync, only a redraw of the buttons and status list.
		/// </summary>
		public override void OnNetworkListChanged(object sender, DeviceManager_EventArgs e)
		{
			// Update controls
			DisplayUpdateControls();
		}
		/// <summary>
		/// A new device is resynced the same way as a network state change, so it picks up the
		/// running monitoring mode.
		/// </summary>
		public override void OnDeviceAddedToNetwork(object sender, DeviceManager_EventArgs e)
		{
			// Update controls
			if(ActiveDeviceManager != null)
				ActiveDeviceManager.RecordControl_ReSyncWithNetworkState(ActiveDeviceManager.RecordControl_MonitoringMode);
			DisplayUpdateControls();
		}
		public override void OnDeviceRemovedFromNetwork(object sender, DeviceManager_EventArgs e)
		{
			// Update controls
			DisplayUpdateControls();
		}
		/// <summary>
		/// The manager asks for a redraw after its record status changes.
		/// </summary>
		public override void OnRecordControlDisplayUpdate(object sender, RecordControlStatusEventArgs e)
		{
			DisplayUpdateControls();
		}
		/// <summary>
		/// Raised when a recording is finished; archiving runs through the guarded, marshalled path
		/// below.
		/// </summary>
		public override void OnRecordControlArchivate(object sender, RecordControlStatusEventArgs e)
		{
            ArchivateActiveMultiSequence();
		}
		private void m_oMnuStartRecordOptions_Popup(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Changes only the monitoring mode, to RecordAuto. Record mode and status keep their
		/// current values because their change flags are false.
		/// </summary>
		private void m_oMnuItmMonitoringMode_Auto_Click(object sender, System.EventArgs e)
		{
			if(ActiveDeviceManager == null) return;

			RecordControl_ChangeRun(false, ActiveDeviceManager.RecordControl_RecordMode, true, eDevice_RecordMode.RecordAuto, false, ActiveDeviceManager.RecordControl_RecordStatus);
		}
		/// <summary>
		/// Same as the auto item, but selects RecordLive as the monitoring mode.
		/// </summary>
		private void m_oMnuItmMonitoringMode_Live_Click(object sender, System.EventArgs e)
		{
			if(ActiveDeviceManager == null) return;

			RecordControl_ChangeRun(false, ActiveDeviceManager.RecordControl_RecordMode, true, eDevice_RecordMode.RecordLive, false, ActiveDeviceManager.RecordControl_RecordStatus);
		}
		/// <summary>
		/// Clicks are ignored while there is no active multi-sequence. The buttons end up enabled
		/// or disabled by DisplayUpdateControls, which runs at the end of every click.
		/// </summary>
		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			MultiSequenz oMultiSequenz = ActiveMultiSequenz;
			if(oMultiSequenz == null)
				return;

			// Every start button clears the monitoring mode and arms the record control. Only the
			// record mode differs: Gesteuert gives RecordAuto, Sofort gives RecordImmediate and
			// Live gives RecordLive.
			if(e.Button == m_oBtnStartRecord || e.Button == m_oBtnStartRecordImmediate || e.Button == m_oBtnStartLiveRecord)
			{
				eDevice_RecordMode eRecord_RecordMode = eDevice_RecordMode.Undefined;

				if(e.Button == m_oBtnStartRecord)				eRecord_RecordMode = eDevice_RecordMode.RecordAuto;
				else if(e.Button == m_oBtnStartRecordImmediate)	eRecord_RecordMode = eDevice_RecordMode.RecordImmediate;
				else if(e.Button == m_oBtnStartLiveRecord)		eRecord_RecordMode = eDevice_RecordMode.RecordLive;

				RecordControl_ChangeRun(true, eRecord_RecordMode, true, eDevice_RecordMode.Undefined, true, eRecordControl_RecordStatus.Arm);
			}
			else  if(e.Button == m_oBtnStopRecord)
			{
				// Stop maps the current status onto a target status. Armed through WaitForDownload
				// goes to Confirm and keeps the record mode. Everything else, including waiting
				// for the external edge, goes to Idle with the mode Undefined. For example,
				// WaitForCompletion becomes Idle and Undefined. The monitoring mode is always
				// cleared.
				eRecordControl_RecordStatus eRecord_RecordStatus = ActiveDeviceManager.RecordControl_RecordStatus;

				eDevice_RecordMode eRecord_RecordMode = ActiveDeviceManager.RecordControl_RecordMode;
				if(eRecord_RecordStatus >= eRecordControl_RecordStatus.Arm && eRecord_RecordStatus <= eRecordControl_RecordStatus.WaitForDownload) // 1 .. 6
					eRecord_RecordStatus = eRecordControl_RecordStatus.Confirm;
				else if(eRecord_RecordStatus >= eRecordControl_RecordStatus.WaitForFPTrigger && eRecord_RecordStatus <= eRecordControl_RecordStatus.WaitForCompletion) // 10 .. 11
				{
					// = abbort waiting for external fp edge
					eRecord_RecordStatus = eRecordControl_RecordStatus.Idle;
					eRecord_RecordMode = eDevice_RecordMode.Undefined;
				}
				else
				{
					eRecord_RecordStatus = eRecordControl_RecordStatus.Idle;
					eRecord_RecordMode = eDevice_RecordMode.Undefined;
				}

				RecordControl_ChangeRun(true, eRecord_RecordMode, true, eDevice_RecordMode.Undefined, true, eRecord_RecordStatus);
			}
			else  if(e.Button == m_oBtnManualDownload)
			{
				// A manual download starts only from Idle, as RecordAuto with status
				// ManualDownload. From any other status the click only triggers a refresh.
				eRecordControl_RecordStatus eRecord_RecordStatus = ActiveDeviceManager.RecordControl_RecordStatus;
				if(eRecord_RecordStatus == eRecordControl_RecordStatus.Idle)
				{
					eRecord_RecordStatus = eRecordControl_RecordStatus.ManualDownload;
					RecordControl_ChangeRun(true, eDevice_RecordMode.RecordAuto, true, eDevice_RecordMode.Undefined, true, eRecord_RecordStatus);
				}
			}
			DisplayUpdateControls();
		}


		#endregion Control handlers

		#region Display update

		/// <summary>
		/// Shared by DisplayUpdateControls and its worker; it is read and written only while
		/// holding the lock on this.
		/// </summary>
		protected bool m_bDisplayUpdateControls_Active = false;

		/// <summary>
		/// Quick check under the lock, so a refresh that is already running is not queued again.
		/// Off the UI thread the worker is run synchronously through Invoke. Exceptions are traced,
		/// not rethrown. The worker checks the flag again and claims it, so this first check can be
		/// skipped without harm.
		/// </summary>
		public override void DisplayUpdateControls()
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try

			{
				if(m_bDisplayUpdateControls_Active)
					return;
			}
			finally
			{
				Monitor.Exit(this);
			}

			try
			{
				if(this.InvokeRequired) 
					this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
				else 
					DisplayUpdateControls_Worker();
			}
			catch(Exception e)
			{
				Trace.WriteLine("DisplayUpdateControls Exception: " + e.ToString());
			}
		}

		/// <summary>
		/// Claims the flag under the lock, or returns after a 1 ms sleep if another pass holds it.
		/// Work happens only with an active multi-sequence, a device manager and a visible control.
		/// The flag is released in the final block only by the pass that set it.
		/// </summary>
		protected override void DisplayUpdateControls_Worker()
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try
			{
				if(m_bDisplayUpdateControls_Active) 
				{
					System.Threading.Thread.Sleep(1);
					return;
				}
				m_bDisplayUpdateControls_Active = true;
			}
			finally
			{
				Monitor.Exit(this);
			}

			try
			{
				// Initialization, because of this error not able to proceed
				MultiSequenz oMultiSequenz = ActiveMultiSequenz;
				// Hidden pages skip the update; Record_ManagerCtrl_VisibleChanged refreshes them
				// once they are shown.
				if(oMultiSequenz != null && ActiveDeviceManager != null && this.Visible)
				{
					this.SuspendLayout();

					eDevice_RecordMode eRecord_RecordMode		= ActiveDeviceManager.RecordControl_RecordMode;
					eDevice_RecordMode eRecord_MonitoringMode	= ActiveDeviceManager.RecordControl_MonitoringMode;
					eRecordControl_RecordStatus eRecord_RecordStatus = ActiveDeviceManager.RecordControl_RecordStatus;

					// Buttons are set only for Online, Offline and UndefinedError. Any other
					// network state leaves them as they were.
					switch(oMultiSequenz.DeviceManager.NetworkState) 
					{
						case eDeviceManager_NetworkState.Online:
						{
							bool bi_AnyDevice_RecordStatus_Error			= false;
							bool bi_AnyDevice_RecordStatus_Active			= false;
							bool bi_AnyDevice_RecordStatus_Uploadable		= false;
							bool bi_RecordControl_Active					= false;
							// From ManualDownload upward the record control counts as busy, which
							// disables every button while no monitoring mode is set.
							if(eRecord_RecordStatus >= eRecordControl_RecordStatus.ManualDownload) // 8 ..
								bi_RecordControl_Active = true;

							// Builds three independent flags from the online devices. Devices with
							// the V0101 interface report the extended status enum; the others
							// report the base enum, and both are checked with the same ranges. One
							// device at UploadCompleted and another initializing sets both the
							// uploadable flag and the active flag.
							for(int iDevice = 0; iDevice < oMultiSequenz.SingleSequenzList.Count; iDevice++)
							{
								IDevice oRemote = oMultiSequenz.SingleSequenzList[iDevice].Device;
								if(oRemote != null)
								{
									if(oRemote.DeviceOnline)
									{
										IDevice_V0101 oRemote_0101 = oRemote as IDevice_V0101;
										if(oRemote_0101 != null)
										{
											eDevice_RecordStatus_V0101 eDeviceStatus = oRemote_0101.RecordStatus_V0101;

											if(eDeviceStatus >= eDevice_RecordStatus_V0101.InitializingError && eDeviceStatus <= eDevice_RecordStatus_V0101.TriggerTimeoutError) // 3 .. 4
												bi_AnyDevice_RecordStatus_Error = true;

											if(eDeviceStatus >= eDevice_RecordStatus_V0101.InitializationOngoing && eDeviceStatus <= eDevice_RecordStatus_V0101.UploadImageOngoing) // 5 .. 10
												bi_AnyDevice_RecordStatus_Active = true;

											if(eDeviceStatus == eDevice_RecordStatus_V0101.UploadCompleted) // 2
												bi_AnyDevice_RecordStatus_Uploadable = true;
										}
										else
										{
											eDevice_RecordStatus eDeviceStatus = oRemote.RecordStatus;

											if(eDeviceStatus >= eDevice_RecordStatus.InitializingError && eDeviceStatus <= eDevice_RecordStatus.TriggerTimeoutError) // 3 .. 4
												bi_AnyDevice_RecordStatus_Error = true;

											if(eDeviceStatus >= eDevice_RecordStatus.InitializationOngoing && eDeviceStatus <= eDevice_RecordStatus.UploadImageOngoing) // 5 .. 10
												bi_AnyDevice_RecordStatus_Active = true;

											if(eDeviceStatus == eDevice_RecordStatus.UploadCompleted) // 2
												bi_AnyDevice_RecordStatus_Uploadable = true;
										}
									}
								}
							}
							// No monitoring mode counts as active when either mode is Undefined.
							// Busy or failing devices then leave at most Stop enabled. Idle
							// devices enable the three start buttons, and Download only if some
							// device has completed an upload.
							if(eRecord_MonitoringMode == eDevice_RecordMode.Undefined || eRecord_RecordMode == eDevice_RecordMode.Undefined)
							{
								// No monitoring mode active
								if(bi_RecordControl_Active == false)
								{
									if(bi_AnyDevice_RecordStatus_Active || bi_AnyDevice_RecordStatus_Error)
									{
										m_oBtnStartRecord.Enabled			= false;
										m_oBtnStartRecordImmediate.Enabled	= false;
										m_oBtnStartLiveRecord.Enabled		= false;
										m_oBtnManualDownload.Enabled		= false;

										if(bi_AnyDevice_RecordStatus_Error)
										{
											// After an error, Stop stays disabled for 5 seconds
											// after the manager's initialization time. At 3 s
											// elapsed it is disabled; at 7 s it is enabled.
											TimeSpan verstrichen = DateTime.Now - ActiveDeviceManager.RecordControl_InitializationDateTime;
											if(verstrichen.TotalSeconds < 5)
												m_oBtnStopRecord.Enabled = false;
											else
												m_oBtnStopRecord.Enabled = true;
										}
										else
											m_oBtnStopRecord.Enabled			= true;
									}
									else
									{
										m_oBtnStartRecord.Enabled			= true;
										m_oBtnStartRecordImmediate.Enabled	= true;
										m_oBtnStartLiveRecord.Enabled		= true;

										if(bi_AnyDevice_RecordStatus_Uploadable)	m_oBtnManualDownload.Enabled = true;	
										else										m_oBtnManualDownload.Enabled			= false;

										m_oBtnStopRecord.Enabled            = false;
									}
								}
								else
								{
									m_oBtnStartRecord.Enabled			= false;
									m_oBtnStartRecordImmediate.Enabled	= false;
									m_oBtnStartLiveRecord.Enabled		= false;
									m_oBtnStopRecord.Enabled			= false;
									m_oBtnManualDownload.Enabled		= false;
								}
							}
							else
							{
								// Monitoring mode active, only abort is possible while recording
								if(bi_AnyDevice_RecordStatus_Active)	m_oBtnStopRecord.Enabled = true;
								else									m_oBtnStopRecord.Enabled = false;

								// In monitoring mode all start buttons and Download are disabled.
								// Stop was set just above and is enabled only while some device is
								// active.
								m_oBtnStartRecord.Enabled			= false;
								m_oBtnStartRecordImmediate.Enabled	= false;
								m_oBtnStartLiveRecord.Enabled		= false;
								m_oBtnManualDownload.Enabled		= false;
							}
							break;
						}
						// Without a usable network every button is disabled.
						case eDeviceManager_NetworkState.Offline:
						case eDeviceManager_NetworkState.UndefinedError:
						{
							m_oBtnStartRecord.Enabled			= false;
							m_oBtnStartRecordImmediate.Enabled	= false;
							m_oBtnStartLiveRecord.Enabled		= false;
							m_oBtnStopRecord.Enabled			= false;
							m_oBtnManualDownload.Enabled		= false;
							break;
						}
					}

					// Each sequence's record control is placed in the data panel and docked to the
					// top. Bringing each one to the front in list order makes top docking stack
					// them with the first sequence at the top.
					m_oPnlData.SuspendLayout();

					// Layout properties
					Rectangle	oLayout		= new Rectangle(0, 0, m_oPnlRecord_AllDevices.Width, m_oPnlRecord_AllDevices.Height);
					Size		oSize		= new Size();

					// Update record panel control
					int iIndex = 0;
					for(iIndex = 0; iIndex < oMultiSequenz.SingleSequenzList.Count; iIndex++)
					{
						SingleSequenz oSingleSequenz = oMultiSequenz.SingleSequenzList[iIndex];
						IDevice oRemote = oSingleSequenz.Device;

						if(oRemote != null)
						{
							// The layout rectangle starts at the top-left with the size of the
							// whole record panel. It is moved down by each control's height, so
							// controls 40 and 60 high get offsets 0 and 40.
							Control oControl = oSingleSequenz.oShowRecordCtrl(m_oPnlData, oLayout);

							if(oControl != null)
							{
								oControl.SuspendLayout();

								if(oControl.Dock != DockStyle.Top) 
									oControl.Dock = DockStyle.Top;

								// Nested controls that share the tab page interface are refreshed
								// in the same pass.
								if(oControl is ITabPage_BasicCtrl) ((ITabPage_BasicCtrl)oControl).DisplayUpdateControls();

								oControl.BringToFront();
								oControl.ResumeLayout();

								// Find next room
								oLayout.Offset(0, oControl.Size.Height);							
							}
						}
					}
					m_oPnlData.ResumeLayout();

					// Update Status List
					UpdateLstbDeviceStatusList();

					// Each counter is shown only when it is above zero. With 3 stored and 0
					// deleted, only the stored part appears. The deleted text carries its own
					// leading separator.
					String RecordStatus = "";
					int iRecordsDoneOverAll = RecordsDoneOverAll;
					if(iRecordsDoneOverAll > 0)
						RecordStatus = RecordStatus + PlugInModule.Translate("Record_ManagerCtrl.NumberOfStoredRecordSinceStart", "Anzahl der gespeicherten Aufnahmen seit Start: ") + iRecordsDoneOverAll.ToString();
					int iRecordsDeletedOverAll = RecordsDeletedOverAll;
					if(iRecordsDeletedOverAll > 0)
						RecordStatus = RecordStatus + PlugInModule.Translate("Record_ManagerCtrl.NumberOfDeletedRecordSinceStart", "   /  Anzahl der gelöschten Aufnahmen seit Start: ") + iRecordsDeletedOverAll.ToString();

					m_oLblRecordCtrlStatus.Text = RecordStatus;

					this.ResumeLayout();
					// Forces an immediate repaint instead of waiting for the message loop.
					this.Update();

					// The base refresh runs last and only inside the guarded branch, so hidden or
					// unconfigured pages skip it.
					base.DisplayUpdateControls();
				}
			}
			catch(Exception e)
			{
				// Errors are only traced; the final block still releases the flag.
				Trace.WriteLine("DisplayUpdateControls_Worker UpdateRecordList Exception: " + e.ToString());
			}
			finally 
			{
				// Free flag (if set by this instance)
				Monitor.Enter(this);
				try { m_bDisplayUpdateControls_Active = false;}
				finally {Monitor.Exit(this);}
			}
		}

		#endregion

		#region Task methods

		// Update device status list
		protected bool m_bUpdateLstbDeviceStatusList_InProgress = false;
		/// <summary>
		/// Same guard and marshalling pattern as DisplayUpdateControls, for the status list alone.
		/// </summary>
		public void UpdateLstbDeviceStatusList() 
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try {if(m_bUpdateLstbDeviceStatusList_InProgress) return;}
			finally {Monitor.Exit(this);}

			try 
			{
				if(this.InvokeRequired) 
					this.Invoke(new MethodInvoker(UpdateLstbDeviceStatusList_Worker));
				else 
					UpdateLstbDeviceStatusList_Worker();
			}
			catch(Exception e) 
			{
				Trace.WriteLine("UpdateLstbDeviceStatusList Exception: " + e.ToString());
			}
		}

		/// <summary>
		/// Syncs the list view with SingleSequenzList, using each item's Tag (the sequence object)
		/// as its identity. Items whose sequence is gone are removed, existing ones are updated in
		/// place and missing ones are appended. The list is redrawn only when something changed.
		/// </summary>
		protected void UpdateLstbDeviceStatusList_Worker() 
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try 
			{
				if(m_bUpdateLstbDeviceStatusList_InProgress) return;
				m_bUpdateLstbDeviceStatusList_InProgress = true;
			}
			finally {Monitor.Exit(this);}

			try 
			{
				MultiSequenz oMultiSequenz = ActiveMultiSequenz;
				if(oMultiSequenz != null && ActiveDeviceManager != null) 
				{
					// Layout information
					eDevice_RecordMode			eRecord_RecordMode			= ActiveDeviceManager.RecordControl_RecordMode;
					eDevice_RecordMode			eRecord_MonitoringMode		= ActiveDeviceManager.RecordControl_MonitoringMode;
					eRecordControl_RecordStatus	eRecord_RecordStatus		= ActiveDeviceManager.RecordControl_RecordStatus;

					m_oLstViewDeviceStatusList.SuspendLayout();

					// Something modified
					bool bModified = false;

					// Remove all non-existend records
					for(int ii = m_oLstViewDeviceStatusList.Items.Count - 1; ii >= 0; ii--)
					{
						// Walks the items backwards, so removing one never shifts the items that
						// are still to be checked.
						ListViewItem oListViewItem = m_oLstViewDeviceStatusList.Items[ii];
						if(oListViewItem != null)
						{
							bool bFound = false;
							for(int iii = 0; iii < oMultiSequenz.SingleSequenzList.Count; iii++)
							{
								// Reference comparison: only the same sequence object keeps an
								// item, whatever the device name is.
								if(oListViewItem.Tag == oMultiSequenz.SingleSequenzList[iii])
								{
									bFound = true;
								}
							}
							if(bFound == false)
							{
								if(m_oLstViewDeviceStatusList.Items.Contains(oListViewItem))
								{
									m_oLstViewDeviceStatusList.Items.Remove(oListViewItem);
									bModified = true;
								}
							}
						}
					}

					// Add items
					int iCount = oMultiSequenz.SingleSequenzList.Count;
					for(int iIndex = 0; iIndex < iCount; iIndex++)
					{
						SingleSequenz oSingleSequenz = oMultiSequenz.SingleSequenzList[iIndex];
						if(oSingleSequenz != null)
						{
							bool bRemote_IsSet = false;
							if(oSingleSequenz.Device != null)
								bRemote_IsSet = true;
							else
								bRemote_IsSet = false;

							if(bRemote_IsSet == true)
							{
								IDevice				oRemote				= oSingleSequenz.Device;
								string				sRecordMode_Text	= "";
								string				sRecordStatus_Text	= "";

								if(oRemote.DeviceOnline == true)
								{
									// While the control status is Idle through WaitForTrigger, the
									// texts come from the device itself. Otherwise they show the
									// control's own mode and status, for example the key
									// eRecordCtrl_RecordStatus.ManualDownload, with an empty
									// fallback.
									if(eRecord_RecordStatus >= eRecordControl_RecordStatus.Idle && eRecord_RecordStatus <= eRecordControl_RecordStatus.WaitForTrigger) // 0 .. 7
									{
										sRecordMode_Text	= oRemote.RecordMode_GetString(oRemote.RecordMode);
										IDevice_V0101 oRemote_0101 = oRemote as IDevice_V0101;
										if(oRemote_0101 != null)
										{
											eDevice_RecordStatus_V0101 eDeviceStatus = oRemote_0101.RecordStatus_V0101;
											sRecordStatus_Text	= oRemote_0101.RecordStatus_GetString(eDeviceStatus);
										}
										else
										{
											if(oRemote != null)
											{
												eDevice_RecordStatus eDeviceStatus = oRemote.RecordStatus;
												sRecordStatus_Text	= oRemote.RecordStatus_GetString(eDeviceStatus);
											}
										}
									}
									else
									{
										sRecordMode_Text	= PlugInModule.Translate("eRecordCtrl_RecordMode." + eRecord_RecordMode.ToString(), "");
										sRecordStatus_Text	= PlugInModule.Translate("eRecordCtrl_RecordStatus." + eRecord_RecordStatus.ToString(), "");
									}
								}
								else
								{
									// Offline
									sRecordMode_Text	= PlugInModule.Translate("eRecordCtrl_RecordMode.Inactive", "Inaktiv");
									// Offline devices always show the inactive and disconnected
									// texts, whatever the control status is.
									sRecordStatus_Text	= PlugInModule.Translate("CommonTitle.Disconneced", "Getrennt");
								}


								// The monitoring suffix is added in every case, offline devices
								// included, whenever a monitoring mode is set.
								if(eRecord_MonitoringMode != eDevice_RecordMode.Undefined)
								{
									sRecordMode_Text += " (" + PlugInModule.Translate("eRecordCtrl_MonitoredRecordMode", "Überwachungsmodus") + ")";
								}

								bool bUpdated = false;
								int iCountUpdate = m_oLstViewDeviceStatusList.Items.Count;
								// Linear search that stops at the first item tagged with this
								// sequence.
								for(int iUpdate = 0; iUpdate < iCountUpdate && bUpdated == false; iUpdate++)
								{
									ListViewItem oListViewItem = m_oLstViewDeviceStatusList.Items[iUpdate];
									if(oListViewItem.Tag == oSingleSequenz)
									{
										// Display equal record is avilable
										bUpdated = true;
								
										// Do a re display update
										if(oListViewItem.SubItems.Count > 0)
										{
											// Subitem 0 is the item's main text, so columns 0, 1
											// and 2 hold device name, mode and status. Missing
											// subitems are appended in that order.
											if(oListViewItem.SubItems[0].Text != oRemote.DeviceName)
											{
												oListViewItem.SubItems[0].Text = oRemote.DeviceName;
												bModified = true;
											}
										}
										else
										{
											oListViewItem.SubItems.Add(oRemote.DeviceName);
											bModified = true;
										}

										if(oListViewItem.SubItems.Count > 1)
										{
											if(oListViewItem.SubItems[1].Text != sRecordMode_Text)
											{
												oListViewItem.SubItems[1].Text = sRecordMode_Text;
												bModified = true;
											}
										}
										else
										{
											oListViewItem.SubItems.Add(sRecordMode_Text);
											bModified = true;
										}

										if(oListViewItem.SubItems.Count > 2)
										{
											if(oListViewItem.SubItems[2].Text != sRecordStatus_Text)
											{
												oListViewItem.SubItems[2].Text = sRecordStatus_Text;
											
												bModified = true;
											}
										}
										else
										{
											oListViewItem.SubItems.Add(sRecordStatus_Text);
											bModified = true;
										}
									}
								}

								if(bUpdated == false)
								{
									// A new item gets the device name as its text and the sequence
									// as its Tag, so the next pass finds it again.
									ListViewItem oListViewItem = new ListViewItem(oRemote.DeviceName);
									oListViewItem.Tag = oSingleSequenz;

									oListViewItem.SubItems.Add(sRecordMode_Text);
									oListViewItem.SubItems.Add(sRecordStatus_Text);

									m_oLstViewDeviceStatusList.Items.Add(oListViewItem);
									bModified = true;
								}
							}
						}
					}

					m_oLstViewDeviceStatusList.ResumeLayout();

					// Update
					if(bModified)
						m_oLstViewDeviceStatusList.Update();
				}
			}
			catch(Exception e) 
			{
				Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + e.ToString());
				// Keeps SuspendLayout balanced when the exception came partway through the update.
				m_oLstViewDeviceStatusList.ResumeLayout();
			}
			finally 
			{
				// Free flag (if set by this instance)
				Monitor.Enter(this);
				try {m_bUpdateLstbDeviceStatusList_InProgress = false;}
				finally {Monitor.Exit(this);}
			}
		}
		#endregion

		#region RecordControl

		/// <summary>
		/// Starts the manager's record control; nothing happens without an active manager.
		/// </summary>
		private void RecordControl_Run() 
		{
			if(ActiveDeviceManager != null) 
			{
				ActiveDeviceManager.RecordControl_Run();
			}
		}

		/// <summary>
		/// Each bool says whether the paired value is to be applied. Callers pass the manager's
		/// current value next to a false flag.
		/// </summary>
		private void RecordControl_ChangeRun(bool bChangeRecordMode, eDevice_RecordMode eRecordMode, bool bChangeMonitoringMode, eDevice_RecordMode eMonitoringMode, bool bChangeRecordStatus, eRecordControl_RecordStatus eRecordStatus) 
		{
			if(ActiveDeviceManager != null) 
				ActiveDeviceManager.RecordControl_ChangeRun(bChangeRecordMode, eRecordMode, bChangeMonitoringMode, eMonitoringMode, bChangeRecordStatus, eRecordStatus);
		}

		// Archivation in progress
		protected bool m_bArchivateActiveMultiSequence_InProgress = false;

		// Number of records
		int m_iRecordsDoneOverAll = 0;

		/// <summary>
		/// Same guard and marshalling pattern as the display refresh, for archiving the finished
		/// active recording.
		/// </summary>
		public void ArchivateActiveMultiSequence() 
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try	{if(m_bArchivateActiveMultiSequence_InProgress) return;}
			finally {Monitor.Exit(this);}

			try 
			{
				if(this.InvokeRequired) 
					this.Invoke(new MethodInvoker(ArchivateActiveMultiSequence_Worker));
				else 
					ArchivateActiveMultiSequence_Worker();
			}
			catch(Exception e) 
			{
				Trace.WriteLine("ArchivateActiveMultiSequence exception:" + e.ToString());
			}
		}
		/// <summary>
		/// Counts the record first, even when no active sequence is left. The sequence is then
		/// named after the current local time and an optional notification is built. Next the
		/// sequence is archived, the controls updated and the notice sent with its temporary JPEG
		/// attachments, which are deleted afterwards. In monitoring mode the archive limit is
		/// checked, then auto-save and auto-export run.
		/// </summary>
		protected void ArchivateActiveMultiSequence_Worker() 
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try 
			{
				if(m_bArchivateActiveMultiSequence_InProgress) return;
				m_bArchivateActiveMultiSequence_InProgress = true;
			}
			finally {Monitor.Exit(this);}

			try 
			{
				// Increment counter -> for having an update
				Monitor.Enter(this);
				try {m_iRecordsDoneOverAll ++;}
				finally {Monitor.Exit(this);}

				// Get ActiveMultiSequenz
				MultiSequenz oMultiSequenz = ActiveMultiSequenz;
				if(oMultiSequenz != null && ActiveDeviceManager != null) 
				{
					DateTime CurrentDate = System.DateTime.Now;
					string CurrentDateAsString = CurrentDate.ToString();
					oMultiSequenz.MultiSequenzName = CurrentDateAsString;
					if(PlugInModule != null )
					{
						string Information			= PlugInModule.Translate("InformationService.NewRecordAvailabe"   , "Neue Aufnahme steht im Aufnahmearchiv zur Verfügung");
						string Information_Subject	= PlugInModule.Translate("InformationService.NewRecordAvailabeSubject", "Neu Aufnahme abgeschlossen");
						string Information_Content	= Information + ":\r\n\r\n" + oMultiSequenz.MultiSequenzName + "\r\n";
						// {0} and {1} receive the earliest and latest record times of the
						// sequence.
						Information_Content			+= string.Format(PlugInModule.Translate("InformationService.NewRecordAvailabeContent", "Start: {0}\r\nStop: {1} \r\nAnhang zeigt jeweils das Bild zum Startzeitpunkt.\r\n"), oMultiSequenz.GetRecordData_MinTime().ToString(), oMultiSequenz.GetRecordData_MaxTime().ToString());

						ArrayList Anhaenge = new ArrayList();

						if(PlugInModule.Preferences.UserInformationService_SendNotificationEMail == true)
						{
							for(int iii = 0; iii < oMultiSequenz.SingleSequenzList.Count; iii++)
							{
								// Only sequences with at least one data entry are considered, and
								// only the first entry is used, if it is an image.
								if(oMultiSequenz.SingleSequenzList[iii].SequenzDataList != null && ((IList)oMultiSequenz.SingleSequenzList[iii].SequenzDataList).Count > 0)
								{
							
									ISequenzData_Image Image = ((IList)oMultiSequenz.SingleSequenzList[iii].SequenzDataList)[0] as ISequenzData_Image;
									if(Image != null)
									{
										// The file name is the device name plus .jpg, with invalid
										// path and file name characters replaced by underscores.
										// The extra replacements cover : \ / * ? explicitly. For
										// example, Cam:1/A becomes Cam_1_A.jpg.
										String Anhang = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)oMultiSequenz.SingleSequenzList[iii].Device).DeviceName + ".jpg";
									
										for(int j = 0; j < System.IO.Path.GetInvalidPathChars().Length; j ++)
											Anhang = Anhang.Replace(System.IO.Path.GetInvalidPathChars()[j], '_');

										for(int j = 0; j < System.IO.Path.GetInvalidFileNameChars().Length; j ++)
											Anhang = Anhang.Replace(System.IO.Path.GetInvalidFileNameChars()[j], '_');
										Anhang = Anhang.Replace(':', '_');
										Anhang = Anhang.Replace('\\', '_');
										Anhang = Anhang.Replace('/', '_');
										Anhang = Anhang.Replace('*', '_');
										Anhang = Anhang.Replace('?', '_');
										// The project path is prefixed directly, so it must end
										// with a directory separator.
										String AnhangPath = PlugInModule.ProjectPath + Anhang;
										// A failed save or attachment is traced and skipped; the
										// remaining devices are still processed.
										try
										{

											Image.Image.Save(AnhangPath, System.Drawing.Imaging.ImageFormat.Jpeg);

											MailAttachment MailAnhang = new MailAttachment(AnhangPath);
											Anhaenge.Add(MailAnhang);
										}
										catch(Exception exc)
										{
											Trace.WriteLine(exc.Message);
										}
									}
								}
							}
						}

						// Archivate it ( add to archive, remove from active )
						PlugInModule.MultiSequence_ArchivateActive();

						// Update controls
						PlugInModule.UpdateControls();

						// Send notify alert
						PlugInModule.UserInformationService_Write(eUserInformationServiceType.OnlineInformation, Information, Information_Subject, Information_Content, Anhaenge);

						// Runs after the notification call has returned. Walking backwards keeps
						// RemoveAt from shifting the entries not yet visited, and each temporary
						// image file is deleted by its attachment's file name.
						for(int j = Anhaenge.Count -1; j >= 0; j--)
						{
							MailAttachment Anhang = Anhaenge[j] as MailAttachment;

							if(Anhang != null)
							{
								String AnhangPath = Anhang.Filename;
								Anhaenge.RemoveAt(j);
								Anhang = null;
								System.IO.File.Delete(AnhangPath);
							}
						}

						// Read after archiving; it decides both the archive-limit check and the
						// argument passed to the auto-save.
						eDevice_RecordMode eRecord_MonitoringMode	= ActiveDeviceManager.RecordControl_MonitoringMode;
						if(eRecord_MonitoringMode != eDevice_RecordMode.Undefined)
						{
							// Check record archive warning event -> abort monitoring mode loop
							bool bArchiveFull = PlugInModule.MultiSequenzArchive.Count > PlugInModule.Preferences.RecordArchive_MaxNumArchives;
							// Full only when the count is strictly above the limit: with a limit
							// of 10, 11 entries are full and 10 are not.
							if(bArchiveFull == true)
							{
								// Action 0 clears only the monitoring mode and shows a modal
								// warning. Any other value deletes the single oldest archive entry
								// on each archive pass.
								if(PlugInModule.Preferences.RecordArchive_MaxNumArchives_Action == 0)	// Stop
								{
									// = RecordMode, eMonitoringMode == RecordNone && eRecord_RecordStatus == RecordStatus_Off
									RecordControl_ChangeRun(false, ActiveDeviceManager.RecordControl_RecordMode, true, eDevice_RecordMode.Undefined, false, ActiveDeviceManager.RecordControl_RecordStatus);

									System.Windows.Forms.MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Warning_MaxNumArchiveReached_Stop", "Der 'Überwachungsmodus' wurde gestoppt.\r\nDie Anzahl an Aufnahmen im Aufnahmearchiv ist erreicht oder überschritten bei der gestoppt wird.\r\n(Siehe Einstellungen in 'Eigenschaften des SBO..-M Network PlugIns')"),
										PlugInModule.Translate("DialogTitle.Warning", "Warnung"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Warning);
								}
								else
								{
									// Do it in the backround
									Archive_DeleteFirst_ActivateLast();
								}
							}
						}

						// Reveive data set storage state
						if(PlugInModule != null)
						{
							if(PlugInModule.Preferences != null)
							{
								// The save is told true while a monitoring mode is set and false
								// otherwise.
								if(PlugInModule.Preferences.AutoSave != false)
								{
									if(eRecord_MonitoringMode != eDevice_RecordMode.Undefined)
										PlugInModule.SavePlugInFile(true);
									else
										PlugInModule.SavePlugInFile(false);
								}
								
								// Export image sequence
								if(PlugInModule.Preferences.AutoExport != false)
								{

									// Exports the last archive entry; an empty archive skips the
									// export.
									int iLatestIndex = PlugInModule.MultiSequenzArchive.Count - 1;
									if(iLatestIndex >= 0)
									{
										MultiSequenz LatestMultiSequenz = PlugInModule.MultiSequenzArchive[iLatestIndex];
										PlugInModule.AutoExportVideo_MultiSequenz(LatestMultiSequenz);
									}
								}
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				// The final block releases the archive flag even after a failure.
				Trace.WriteLine("ArchivateActiveMultiSequence_Worker Exception: " + e.ToString());
			}
			finally 
			{
				// Free flag (if set by this instance)
				Monitor.Enter(this);
				try {m_bArchivateActiveMultiSequence_InProgress = false;}
				finally {Monitor.Exit(this);}
			}
		}

		/// <summary>
		/// Returns a snapshot of the stored-record counter, taken under the same lock that
		/// ArchivateActiveMultiSequence_Worker uses to increment it.
		/// </summary>
		public int RecordsDoneOverAll
		{
			get
			{
				int iRecordsDoneOverAll = 0;
				Monitor.Enter(this);
				try 
				{
					iRecordsDoneOverAll = m_iRecordsDoneOverAll;
				}
				finally {Monitor.Exit(this);}
				return iRecordsDoneOverAll;
			}
		}

		/// <summary>
		/// Returns a snapshot of the deleted-record counter, which
		/// Archive_DeleteFirst_ActivateLast_Worker increments under the same lock.
		/// </summary>
		public int RecordsDeletedOverAll
		{
			get
			{
				int iRecordsDeletedOverAll = 0;
				Monitor.Enter(this);
				try 
				{
					iRecordsDeletedOverAll = m_iRecordsDeletedOverAll;
				}
				finally {Monitor.Exit(this);}
				return iRecordsDeletedOverAll;
			}
		}

		// Number of records deleted
		int m_iRecordsDeletedOverAll = 0;

		// Archive cleanup in progress
		protected bool m_bArchive_DeleteFirst_ActivateLast_InProgress = false;
		/// <summary>
		/// Same guard and marshalling pattern, for removing the oldest archive entry.
		/// </summary>
		public void Archive_DeleteFirst_ActivateLast() 
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try	{if(m_bArchive_DeleteFirst_ActivateLast_InProgress) return;}
			finally {Monitor.Exit(this);}

			try 
			{
				if(this.InvokeRequired) 
					this.Invoke(new MethodInvoker(Archive_DeleteFirst_ActivateLast_Worker));
				else 
					Archive_DeleteFirst_ActivateLast_Worker();
			}
			catch(Exception e) 
			{
				Trace.WriteLine("Archive_DeleteFirst_ActivateLast exception:" + e.ToString());
			}
		}
		/// <summary>
		/// Works only on entry 0. A null or already disposed entry is simply removed from the list.
		/// A live entry has its controls removed and its data deleted, is counted, removed and
		/// disposed, and the previous selection is restored, moved away from the deleted entry.
		/// </summary>
		protected void Archive_DeleteFirst_ActivateLast_Worker() 
		{
			// No ms should be lost if this is not available
			Monitor.Enter(this);
			try 
			{
				if(m_bArchive_DeleteFirst_ActivateLast_InProgress) return;
				m_bArchive_DeleteFirst_ActivateLast_InProgress = true;
			}
			finally {Monitor.Exit(this);}

			try 
			{
				// Get archive
				MultiSequenzList		oMultiSequenzList		= m_oPlugInModule.MultiSequenzArchive;
				if(oMultiSequenzList != null)
				{
					// Check
					if(oMultiSequenzList.Count > 0)
					{
						MultiSequenz oMultiSequenz = oMultiSequenzList[0];
						if(oMultiSequenz != null && oMultiSequenz.IsDisposed == false)
						{
							// Set hour glass cursor
							System.Windows.Forms.Cursor oCursor_UsedBeforeWorker = System.Windows.Forms.Cursor.Current;
							// The previous cursor is restored only at the end of the successful
							// path.
							System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

							// protect visible
							MultiSequenz oVisibleMultiSequenz					= oMultiSequenzList.SelectedMultiSequenz;
							// The fallback is the newest entry. With an archive of A, B and C,
							// deleting A moves the selection to C.
							MultiSequenz oMultiSequenzToSelect_OtherThanDeleted	= oMultiSequenzList[oMultiSequenzList.Count -1];

							// Look if deleted page is the active selected
							if(m_oPlugInModule.TabCtrl_Manager != null)
							{
								// If the archive tab is showing the entry being deleted, the tab
								// and the tree switch to the fallback before anything is removed.
								MultiSequenz oMultiSequenz_VisibleInArchive			= m_oPlugInModule.TabCtrl_Manager.TabPage_ArchiveRecord_GetVisibleMultiSequenz(0);
								if(oMultiSequenz_VisibleInArchive == oMultiSequenz) 
								{
									//replace visible page by the last activated record
									oVisibleMultiSequenz = oMultiSequenzToSelect_OtherThanDeleted;
									
									// Display new
									PlugInModule.TabCtrl_Manager.SelectPage(oMultiSequenzToSelect_OtherThanDeleted);
									PlugInModule.TreeCtrl_Manager.SelectNode(oMultiSequenzToSelect_OtherThanDeleted);
								}
							}
							// The selection to restore later must not point at the entry that is
							// about to be deleted.
							if(oMultiSequenz == oVisibleMultiSequenz)
								oVisibleMultiSequenz = oMultiSequenzToSelect_OtherThanDeleted;

							// Remove controls
							m_oPlugInModule.RemoveArchiveRecordControls(oMultiSequenz);

							// Remove from archiv and delete record data
							oMultiSequenz.DeleteMultiSequenz();

							// Increment counter -> for having an update
							Monitor.Enter(this);
							// Feeds the deleted count shown in the footer of
							// DisplayUpdateControls.
							try {m_iRecordsDeletedOverAll ++;}
							finally {Monitor.Exit(this);}

							// Remove from list as well
							oMultiSequenzList.Remove(oMultiSequenz);

							// Try to really delete
							oMultiSequenz.Dispose();
							// The entry is disposed only after it has been removed from the list,
							// so the list never holds a disposed entry from this path.
							oMultiSequenz = null;

							// return, to control panel old state
							PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = oVisibleMultiSequenz;

							// (Re-)update controls
							PlugInModule.UpdateControls();

							// Free memory
							System.GC.Collect();

							// Restore cursor
							System.Windows.Forms.Cursor.Current = oCursor_UsedBeforeWorker;
						}
						else
						{
							// Removednext entry
							oMultiSequenzList.RemoveAt(0);
						}
					}
				}
			}
			catch(Exception e) 
			{
				// Errors are only traced; the final block still releases the cleanup flag.
				Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + e.ToString());
			}
			finally 
			{
				// Free flag (if set by this instance)
				Monitor.Enter(this);
				try {m_bArchive_DeleteFirst_ActivateLast_InProgress = false;}
				finally {Monitor.Exit(this);}
			}
		}
		#endregion
	}
}
