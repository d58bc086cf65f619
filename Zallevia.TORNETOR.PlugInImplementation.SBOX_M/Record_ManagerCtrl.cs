/*
 * Drives recording for the devices of the active multi-sequence and shows its progress on a tab
 * page. Toolbar buttons and monitoring-mode menu items become RecordControl_ChangeRun calls on the
 * active device manager. Device-manager events then bring the flow back here to refresh the button
 * states, the stacked per-device record controls and the device status list. When the manager
 * raises its archive event, the active sequence is named by the current time, a notification with
 * optional JPEG attachments is sent, the sequence is archived, and in monitoring mode the archive
 * is pruned or monitoring stops. Each public entry point marshals to the UI thread with Invoke,
 * and its worker sets a busy flag under lock(this), so overlapping calls are dropped. Manager and
 * parent subscriptions are rebuilt when the active multi-sequence changes and are removed on
 * Dispose.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Web.Mail;
	using System.IO;
	using System.Net.Sockets;
	using System.Threading;
	using System.Runtime.Remoting.Messaging;
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101;	
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;


	/// <summary>
	/// The class overrides the manager event handlers and the display update methods of
	/// TabPage_BasicCtrl, so the base type decides when some of them are called as well as the
	/// subscriptions made here.
	/// </summary>
	public class Record_ManagerCtrl : TabPage_BasicCtrl
	{
		#region UserControl Designer Values

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList	 m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar	m_oToolBar;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColRecStatus;
		private System.Windows.Forms.ColumnHeader m_oColDeviceRecMode;
		private System.Windows.Forms.Panel m_oPnlStatusList;
		private System.Windows.Forms.ListView m_oLstViewDeviceStatusList;
		private System.Windows.Forms.Panel m_oPnlRecord_AllDevices;
		private System.Windows.Forms.Panel m_oPnlData;
		private System.Windows.Forms.Splitter m_oSplitter;
		private System.Windows.Forms.MenuItem m_oMnuItmMonitoringMode_Auto;
		#endregion

		/// <summary>
		/// Set on the first Dispose call, whether it comes from Dispose() or from the finalizer, so
		/// later calls return at once.
		/// </summary>
		private bool				m_bIsDisposed = false;
		
		/// <summary>
		/// The manager whose events are currently subscribed. Only RemoveEventHandlers clears it,
		/// and it is non-null exactly while the six manager handlers are attached.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.DeviceManager	m_oDeviceManager_UsedForEvents = null;

		/// <summary>
		/// Busy flags for the three workers. Each is set and cleared only inside lock(this). The
		/// public entry points read it first to skip the Invoke while a worker is running.
		/// </summary>
		protected bool				m_bDisplayUpdateControls_Active = false;
		protected bool				m_bUpdateLstbDeviceStatusList_InProgress = false;
		protected bool				m_bArchivateActiveMultiSequence_InProgress = false;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStartRecord;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStopRecord;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStartRecordImmediate;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnManualDownload;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStartLiveRecord;

		/// <summary>
		/// Session counters. Their only writers in this class are the increments in the archive and
		/// pruning workers, and they are read through RecordsDoneOverAll and RecordsDeletedOverAll
		/// under the same lock.
		/// </summary>
		private int					m_iRecordsDoneOverAll			= 0;
		private int					m_iRecordsDeletedOverAll		= 0;
		private System.Windows.Forms.ContextMenu m_oMnuAutoRecordOptions;
		private System.Windows.Forms.ContextMenu m_oMnuLiveRecordOptions;
		private System.Windows.Forms.MenuItem m_oMnuItmMonitoringMode_Live;
		private System.Windows.Forms.Label m_oLblRecordCtrlStatus;
		/// <summary>
		/// Busy flag for pruning, used in the same way as the other three flags.
		/// </summary>
		protected bool				m_bArchive_DeleteFirst_ActivateLast_InProgress = false;

		/// <summary>
		/// Without a plug-in module, LoadPreferences and SavePreferences return at once, Translate
		/// changes nothing, and no module or manager events are subscribed because AddEventHandlers
		/// is not called.
		/// </summary>
		public Record_ManagerCtrl()
		{
			InitializeComponent();
		}


		/// <summary>
		/// The module must not be null. It provides translation, preferences, the archive and the
		/// notification service used throughout this control.
		/// </summary>
		public Record_ManagerCtrl(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.PlugInModule_SBOX_M oPlugInModule)
		{
			if(oPlugInModule == null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Record_ManagerCtrl(): Contructor was called with null reference");

			m_oPlugInModule = oPlugInModule;


			InitializeComponent();

			// InitializeComponent gives each toolbar button an empty Name, so the real names are
			// assigned here, after it has run.
			m_oBtnStartRecord.Name				= "m_oBtnStartRecord";
			m_oBtnStopRecord.Name				= "m_oBtnStopRecord";
			m_oBtnStartRecordImmediate.Name		= "m_oBtnStartRecordImmediate";
			m_oBtnManualDownload.Name			= "m_oBtnManualDownload";
			m_oBtnStartLiveRecord.Name			= "m_oBtnStartLiveRecord";

			// The module hooks this control into its help support. The language handler
			// re-translates every visible text when the module's language changes.
			m_oPlugInModule.AddHelpSupport(this);
			m_oPlugInModule.LanguageChanged					+= new EventHandler(OnLanguageChanged);

			// Unsubscribed in Dispose(true). The handler moves the manager subscriptions to the
			// device manager of the new active sequence.
			m_oPlugInModule.ActiveMultiSequenzChanged		+= new EventHandler(OnActiveMultiSequenzChanged);

						
			// Parent events are attached only if Parent is already set at this point. Later calls,
			// such as the one from OnActiveMultiSequenzChanged, attach them once the control has a
			// parent.
			AddEventHandlers();
		}

		/// <summary>
		/// Der Destruktor übernimmt selbst das Freigeben des Objekts.
		/// </summary>
		~Record_ManagerCtrl()
		{
			// With disposing false, no events are detached and the designer components are left
			// alone. Only the flag is set and the base Dispose(false) runs.
			Dispose(false);
		}

		/// <summary>
		/// The flag makes Dispose run only once. Module and manager events are detached before the
		/// base dispose, so no callbacks arrive on a disposed control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(m_bIsDisposed)
				return;

			m_bIsDisposed = true;
			
			if(disposing && m_oPlugInModule != null)
			{
				// Unsubscribing with a new delegate works because delegates to the same method on
				// the same target compare equal.
				m_oPlugInModule.LanguageChanged				-= new EventHandler(OnLanguageChanged);

				m_oPlugInModule.ActiveMultiSequenzChanged	-= new EventHandler(OnActiveMultiSequenzChanged);
			}

			// Both manager and parent handlers are detached only on an explicit Dispose.
			// RemoveEventHandlers reads Parent, which should not be touched from the finalizer
			// thread.
			if( disposing )
				RemoveEventHandlers();

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

			// Cleared after the base dispose, so later LoadPreferences or SavePreferences calls on
			// this instance return at once.
			m_oPlugInModule		= null;
		}

		/// <summary>
		/// A new active sequence can bring a different device manager, so the subscriptions are
		/// rebuilt.
		/// </summary>
		public virtual void OnActiveMultiSequenzChanged(object sender, EventArgs e)
		{
			// Detaching first uses the remembered manager, so the old manager stops calling this
			// control even if ActiveDeviceManager already returns the new one.
			RemoveEventHandlers();

			AddEventHandlers();
		}


		/// <summary>
		/// Always removes first, so repeated calls never attach a handler twice. The manager is
		/// remembered so that unsubscribing reaches the same instance, even after the active one
		/// changes.
		/// </summary>
		public void AddEventHandlers()
		{
			RemoveEventHandlers();

			// With no active manager, the field stays null after the removal above and only the
			// parent events are attached.
			if(ActiveDeviceManager != null)
			{
				// The manager is snapshotted once, so all six subscriptions go to the same
				// instance even if ActiveDeviceManager changes while they are being added.
				m_oDeviceManager_UsedForEvents									= ActiveDeviceManager;

				m_oDeviceManager_UsedForEvents.NetworkStateChanged				+= new DeviceManagerEventHandler(OnNetworkStateChanged);

				m_oDeviceManager_UsedForEvents.NetworkListChanged				+= new DeviceManagerEventHandler(OnNetworkListChanged);

				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork			+= new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);

				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork				+= new DeviceManagerEventHandler(OnDeviceAddedToNetwork);

				// The display-update event drives DisplayUpdateControls. The archive event drives
				// ArchivateActiveMultiSequence.
				m_oDeviceManager_UsedForEvents.RecordControlDisplayUpdate		+= new RecordControlDisplayUpdateEventHandler(OnRecordControlDisplayUpdate);

				m_oDeviceManager_UsedForEvents.RecordControlArchivate			+= new RecordControlArchivateEventHandler(OnRecordControlArchivate);
			}


			// The parent's events are looked up by name through reflection, so any parent type
			// that exposes events with these names is supported. Events that are not found are
			// skipped.
			if(Parent != null)
			{
                // The event is looked up by name on each call. A parent without it is simply
                // skipped, with no error.
                System.Reflection.EventInfo eviSelectedIndexChanged = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eviSelectedIndexChanged != null)
                    eviSelectedIndexChanged.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));

                System.Reflection.EventInfo eviTabPageSelected = Parent.GetType().GetEvent("TabPageSelected");
                if (eviTabPageSelected != null)
                    eviTabPageSelected.AddEventHandler(Parent, new EventHandler(OnTabPageSelected));

                System.Reflection.EventInfo eviTabPageDeSelected = Parent.GetType().GetEvent("TabPageDeSelected");
                if (eviTabPageDeSelected != null)
                    eviTabPageDeSelected.AddEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
			}
		}

		public void RemoveEventHandlers()
		{
			// Only the remembered manager is unsubscribed, not the current ActiveDeviceManager,
			// because the two can differ after an active-sequence change.
			if(m_oDeviceManager_UsedForEvents != null)
			{
				m_oDeviceManager_UsedForEvents.NetworkStateChanged				-= new DeviceManagerEventHandler(OnNetworkStateChanged);

				m_oDeviceManager_UsedForEvents.NetworkListChanged				-= new DeviceManagerEventHandler(OnNetworkListChanged);

				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork			-= new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);

				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork				-= new DeviceManagerEventHandler(OnDeviceAddedToNetwork);

				m_oDeviceManager_UsedForEvents.RecordControlDisplayUpdate		-= new RecordControlDisplayUpdateEventHandler(OnRecordControlDisplayUpdate);

				m_oDeviceManager_UsedForEvents.RecordControlArchivate			-= new RecordControlArchivateEventHandler(OnRecordControlArchivate);
				
				// Clearing the field marks that no manager handlers are attached, so a second call
				// does nothing on the manager side.
				m_oDeviceManager_UsedForEvents									= null;
			}

			if(Parent != null)
			{
                // The lookup repeats the one in AddEventHandlers. RemoveEventHandler with a
                // freshly created delegate detaches the earlier one because the two compare equal.
                System.Reflection.EventInfo eviSelectedIndexChanged = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eviSelectedIndexChanged != null)
                    eviSelectedIndexChanged.RemoveEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));

                System.Reflection.EventInfo eviTabPageSelected = Parent.GetType().GetEvent("TabPageSelected");
                if (eviTabPageSelected != null)
                    eviTabPageSelected.RemoveEventHandler(Parent, new EventHandler(OnTabPageSelected));

                System.Reflection.EventInfo eviTabPageDeSelected = Parent.GetType().GetEvent("TabPageDeSelected");
                if (eviTabPageDeSelected != null)
                    eviTabPageDeSelected.RemoveEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
			}
		}


		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung -
		/// der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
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

		/// <summary>
		/// Invoked through the module's LanguageChanged event, which is subscribed in the
		/// constructor with a module.
		/// </summary>
		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}


		/// <summary>
		/// Each text is looked up by key, with the German text as default. The toolbar is laid out
		/// again and the display refreshed, so the enabled states match the new texts.
		/// </summary>
		protected void Translate()
		{
			if(PlugInModule != null)
			{
				// Both monitoring-mode menu items use the same translation key, so they always
				// show the same text.
				m_oMnuItmMonitoringMode_Auto.Text		= PlugInModule.Translate("Record_ManagerCtrl.m_oMnuItmStartRecord_AutoRepeat", "Überwachungsmodus");
				m_oMnuItmMonitoringMode_Live.Text		= PlugInModule.Translate("Record_ManagerCtrl.m_oMnuItmStartRecord_AutoRepeat", "Überwachungsmodus");
				m_oBtnStartRecord.Text					= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartRecord", "Gesteuert");
				m_oBtnStopRecord.Text					= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStopRecord", "Abbrechen");
				m_oBtnStartRecordImmediate.Text			= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartRecordImmediate", "Sofort");
				m_oBtnManualDownload.Text				= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnManualDownload", "Herunterladen");
				m_oBtnStartLiveRecord.Text				= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartLiveRecord", "Live");
				
				// Lays out the toolbar again after its button texts have changed.
				m_oToolBar.PerformLayout();

				// Column headers of a hidden list view may not redraw until the list is shown
				// again, which the VisibleChanged handler takes care of.
				m_oColDeviceName.Text		= PlugInModule.Translate("CommonTitle.DeviceName", "Gerätename");
				m_oColDeviceRecMode.Text	= PlugInModule.Translate("CommonTitle.Mode", "Modus");
				m_oColRecStatus.Text		= PlugInModule.Translate("CommonTitle.Status", "Status");

				// The refresh also rebuilds the status list, whose mode and status strings come
				// from the same translations.
				DisplayUpdateControls();
			}
		}


        /// <summary>
        /// Translation runs first so the refresh at the end shows localized texts.
        /// </summary>
        private void Record_ManagerCtrl_Load(object sender, EventArgs e)
        {
            Translate();

            // The record control is started once the control loads. With no active manager this
            // does nothing.
            RecordControl_Run();

            // Handle creation has happened by now, so this refresh passes the IsHandleCreated
            // check that dropped earlier calls.
            DisplayUpdateControls();
        }


		/// <summary>
		/// The path argument is not read. All values come from the module's Preferences object, and
		/// nothing is applied when the module or Preferences is null.
		/// </summary>
		public override void LoadPreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)
				return;

			Preferences oPreferences = m_oPlugInModule.Preferences;

			if(oPreferences != null)
			{
				// The saved splitter position and column widths are applied as they are, without
				// range checks.
				m_oSplitter.Left		= oPreferences.Record_ManagerCtrl_m_oSplitter_Left;
				// The status panel is docked left, so its width decides where the splitter sits.
				// The splitter's Left value is set first and then follows from this width.
				m_oPnlStatusList.Width	= oPreferences.Record_ManagerCtrl_PnlStatusList_Width;
				m_oColDeviceName.Width	= oPreferences.Record_ManagerCtrl_ColDeviceName_Width;
				m_oColDeviceRecMode.Width= oPreferences.Record_ManagerCtrl_ColRecMode_Width;
				m_oColRecStatus.Width	= oPreferences.Record_ManagerCtrl_ColRecStatus_Width;
			}
		}


		/// <summary>
		/// Stores the same five layout values that LoadPreferences reads. The path argument is not
		/// read here either.
		/// </summary>
		public override void SavePreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)
				return;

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




        private void Record_ManagerCtrl_VisibleChanged(object sender, EventArgs e)
        {
            // Only showing the page triggers work. Hiding it does nothing, and the worker skips
            // all updates while the control is not visible.
            if (Visible == true)
            {
                // Column texts set while hidden (language change) are drawn only after the list's header is redrawn
                m_oLstViewDeviceStatusList.BeginUpdate(); m_oLstViewDeviceStatusList.EndUpdate();
                // Catches up on any manager events that arrived while the page was hidden, because
                // the worker ignores those.
                DisplayUpdateControls();
            }
        }



		/// <summary>
		/// After a network change, the record control is resynchronised with the current monitoring
		/// mode kept, and then the display refreshes.
		/// </summary>
		public override void OnNetworkStateChanged(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
		{
			// Passing the current monitoring mode back keeps it unchanged while the manager
			// realigns its record state with the new network state.
			if(ActiveDeviceManager != null)
				ActiveDeviceManager.RecordControl_ReSyncWithNetworkState(ActiveDeviceManager.RecordControl_MonitoringMode);

			DisplayUpdateControls();
		}

		/// <summary>
		/// A change in the network list only redraws. Unlike a state change or an added device, it
		/// does not resynchronise the record control.
		/// </summary>
		public override void OnNetworkListChanged(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
		{			
			DisplayUpdateControls();
		}

		public override void OnDeviceAddedToNetwork(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
		{
			// A newly added device is brought into the running record control with the current
			// monitoring mode, the same way as a network state change.
			if(ActiveDeviceManager != null)
				ActiveDeviceManager.RecordControl_ReSyncWithNetworkState(ActiveDeviceManager.RecordControl_MonitoringMode);

			DisplayUpdateControls();
		}

		/// <summary>
		/// A removed device only causes a redraw. The status-list worker then drops its row because
		/// its sequence is gone from the list.
		/// </summary>
		public override void OnDeviceRemovedFromNetwork(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
		{			
			DisplayUpdateControls();
		}

		/// <summary>
		/// The event arguments are not read. The worker pulls all state from ActiveDeviceManager
		/// and ActiveMultiSequenz itself.
		/// </summary>
		public override void OnRecordControlDisplayUpdate(object sender, RecordControlStatusEventArgs e)
		{			
			DisplayUpdateControls();
		}

		public override void OnRecordControlArchivate(object sender, RecordControlStatusEventArgs e)
		{
			// The refresh after archiving comes from PlugInModule.UpdateControls inside the
			// worker, not from this handler.
			ArchivateActiveMultiSequence();
		}

		private void m_oMnuStartRecordOptions_Popup(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Switches monitoring on under the automatic record mode. With no active manager the click
		/// is ignored and no refresh follows.
		/// </summary>
		private void m_oMnuItmMonitoringMode_Auto_Click(object sender, System.EventArgs e)
		{
			if(ActiveDeviceManager == null)
				return;

			// Only monitoring mode is changed here; the current record mode and status are passed
			// back unchanged with their change flags false.
			RecordControl_ChangeRun(false, ActiveDeviceManager.RecordControl_RecordMode, true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Auto, false, ActiveDeviceManager.RecordControl_RecordStatus);
		}

		/// <summary>
		/// Same as the automatic item, but monitoring uses the Live record mode.
		/// </summary>
		private void m_oMnuItmMonitoringMode_Live_Click(object sender, System.EventArgs e)
		{
			if(ActiveDeviceManager == null)
				return;

			RecordControl_ChangeRun(false, ActiveDeviceManager.RecordControl_RecordMode, true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Live, false, ActiveDeviceManager.RecordControl_RecordStatus);
		}

		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Without an active multi-sequence the click does nothing at all, not even a display
			// refresh.
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = ActiveMultiSequenz;

			if(oMultiSequenz == null)
				return;

            // The three start buttons differ only in the record mode they pass.
            if (e.Button == m_oBtnStartRecord || e.Button == m_oBtnStartRecordImmediate || e.Button == m_oBtnStartLiveRecord)
            {
                // The Inactive default is always replaced, because this branch runs only for one
                // of the three start buttons.
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eRecordMode = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive;

                if (e.Button == m_oBtnStartRecord)
                    eRecordMode = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Auto;
                else
                    if (e.Button == m_oBtnStartRecordImmediate)
                        eRecordMode = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Immediate;
                    else
                        if (e.Button == m_oBtnStartLiveRecord)
                            eRecordMode = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Live;

                // Every start clears monitoring mode and begins at InitializeRecord. Monitoring is
                // switched on only from the drop-down menu items.
                RecordControl_ChangeRun(true, eRecordMode, true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive , true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.InitializeRecord);
            }
            else
                if (e.Button == m_oBtnStopRecord)
                {
                    // The stop button reads ActiveDeviceManager without a null check and depends
                    // on ActiveMultiSequenz being present.
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus eRecordStatus = ActiveDeviceManager.RecordControl_RecordStatus;
                    // The record mode is kept unchanged when the stop becomes an AbortRecord and
                    // is set to Inactive otherwise.
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eRecordMode = ActiveDeviceManager.RecordControl_RecordMode;

                    // From waiting through recording, the devices are told to end the recording
                    // (AbortRecord: AUTOOF, then on to the download). From download through
                    // archiving, and in every other status, the controller goes back to waiting
                    // with no record mode.
                    if (eRecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.InitializeRecord && eRecordStatus <= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.Wait_RecordRecorded)
                        eRecordStatus = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.AbortRecord;
                    else
                        if (eRecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.DownloadRecord && eRecordStatus <= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.ArchivateRecord)
                        {
                            eRecordStatus = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.Inactive;
                            eRecordMode = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive;
                        }
                        else
                        {
                            eRecordStatus = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.Inactive;
                            eRecordMode = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive;
                        }

                    // The stop always clears monitoring mode. Example: status Wait_RecordRecorded
                    // with mode Live becomes AbortRecord with mode Live; status ArchivateRecord
                    // becomes Inactive with mode Inactive.
                    RecordControl_ChangeRun(true,eRecordMode, true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive, true, eRecordStatus);
                }
                else
                    if (e.Button == m_oBtnManualDownload)
                    {
                        // A click outside the Inactive status is ignored without a manager call,
                        // but the display is still refreshed below.
                        Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus eRecordStatus = ActiveDeviceManager.RecordControl_RecordStatus;

                        // A manual download is allowed only from idle, and it runs under the
                        // automatic record mode.
                        if (eRecordStatus == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.Inactive)
                        {
                            eRecordStatus = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.DownloadRecord;

                            // Monitoring mode is cleared, so a manual download never continues
                            // into monitoring.
                            RecordControl_ChangeRun(true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Auto, true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive, true, eRecordStatus);
                        }
                    }

			// Refreshes straight away so the buttons reflect the new request before the manager
			// raises its own events.
			DisplayUpdateControls();
		}

		/// <summary>
		/// The public refresh entry point, called by manager events, toolbar clicks, Load,
		/// VisibleChanged and Translate from any thread.
		/// </summary>
		public override void DisplayUpdateControls()
		{
			// This lock-free pre-check avoids an Invoke while an update is running; the worker
			// checks again under the lock.
			lock(this)
			{
				if(m_bDisplayUpdateControls_Active)
					return;
			}

			// Before its handle exists, InvokeRequired is false on every thread; the update then
			// waits for Load, so no other thread builds the record controls.
			if(!IsHandleCreated)
				return;

			try
			{
				// Device manager events can arrive on other threads, so the update is marshalled
				// to the UI thread.
				if(InvokeRequired)
					Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
				else
					DisplayUpdateControls_Worker();
			}
			catch(Exception oException)
			{
				// Exceptions from the Invoke, including one raised on a control whose handle has
				// been destroyed, are only traced, so manager threads never see them.
				Trace.WriteLine("DisplayUpdateControls Exception: " + oException.ToString());
			}
		}

		/// <summary>
		/// Each worker sets its busy flag under lock(this) and clears it in finally. A call that
		/// arrives while the flag is set is dropped, not deferred, so the display can stay stale
		/// until the next event.
		/// </summary>
		protected override void DisplayUpdateControls_Worker()
		{
			// A second caller returns at once while a refresh runs, so nested or concurrent
			// refreshes are dropped, not queued.
			lock(this)
			{
				if(m_bDisplayUpdateControls_Active)
				{
					// The one-millisecond sleep happens inside the lock, so other threads waiting
					// for the lock are held up by it.
					Thread.Sleep(1);
					return;
				}

				// The flag is set before any control is touched and cleared in finally, so even an
				// exception partway through never blocks later refreshes.
				m_bDisplayUpdateControls_Active = true;
			}

			try
			{
				// ActiveMultiSequenz is read once. ActiveDeviceManager is read again for each
				// value, so both refer to whatever is active at that moment.
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = ActiveMultiSequenz;
			
				// Nothing is refreshed while the page is hidden; VisibleChanged triggers a refresh
				// when the page is shown again.
				if((oMultiSequenz != null) && (ActiveDeviceManager != null) && (Visible == true))
				{
					// Layout is suspended over the whole button, panel and label update and
					// resumed once before Update repaints.
					SuspendLayout();

					// The three record-control values are read once, so every button decision in
					// this pass uses the same snapshot.
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode			eRecordControl_RecordMode		= ActiveDeviceManager.RecordControl_RecordMode;
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode			eRecordControl_MonitoringMode	= ActiveDeviceManager.RecordControl_MonitoringMode;
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus	eRecordControl_RecordStatus		= ActiveDeviceManager.RecordControl_RecordStatus;

					// The network state comes from the sequence's own DeviceManager, while the
					// record state comes from ActiveDeviceManager. An unlisted state leaves the
					// buttons as they were.
					switch(oMultiSequenz.DeviceManager.NetworkState)
					{
						case Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDeviceManager_NetworkState.Online:
						{
							// Despite their names, the flags mean: any device has data ready, any
							// device is between Waiting and Recorded, and any device is between
							// Recording and Recorded.
							bool bDeviceOfflineOrWaitingForRecord = false;
							bool bDeviceOnlineWaitingOrRecording = false;
							bool bDevicesOnlineWaitingOrRecordingContainsReadyState = false;
							bool bArchivationInProgress = false;

							// The second comparison is implied by the first whenever
							// ArchivateRecord lies at or above DownloadRecord
							// in the enum. Both status enums are compared by range, so reordering
							// their members changes which buttons are enabled.
							if((eRecordControl_RecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.DownloadRecord) || (eRecordControl_RecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.ArchivateRecord))
								bArchivationInProgress = true;

							// Every device of the active sequence is checked, and a single match
							// is enough to set a flag.
							for(int iDevice = 0; iDevice < oMultiSequenz.SingleSequenzList.Count; iDevice++)
							{
                                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice oDevice = oMultiSequenz.SingleSequenzList[iDevice].Device;

								// Null and offline devices are skipped, so they never block a
								// start or enable a download.
								if((oDevice != null) && (oDevice.DeviceOnline == true))
								{
									// Devices that support the V0101 interface report their status
									// through the V0101 enum. All others use the base enum, with
									// the same three range checks.
									Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_V0101 oDEVICE_V0101 = oDevice as	Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_V0101;

									if(oDEVICE_V0101 != null)
									{
										Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.eDevice_RecordStatus_V0101 eDevice_RecordStatus = oDEVICE_V0101.RecordStatus_V0101;

										// These flags collect the state of all online devices: one
										// device that matches a range sets the flag for the whole
										// group.
										if((eDevice_RecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.eDevice_RecordStatus_V0101.RecordCtrl_Recording) && (eDevice_RecordStatus <= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.eDevice_RecordStatus_V0101.RecordCtrl_Recorded))
											bDevicesOnlineWaitingOrRecordingContainsReadyState = true;

										// Waiting up to Recorded includes the Recording range
										// above, so a device that sets the first flag always sets
										// this one too.
										if((eDevice_RecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.eDevice_RecordStatus_V0101.RecordCtrl_Waiting) && (eDevice_RecordStatus <= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.eDevice_RecordStatus_V0101.RecordCtrl_Recorded))
											bDeviceOnlineWaitingOrRecording = true;

										// Example: one online device in Ready_DataAvailable with
										// no active recording enables the manual download button
										// in the idle branch below.
										if(eDevice_RecordStatus == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.eDevice_RecordStatus_V0101.Ready_DataAvailable)
											bDeviceOfflineOrWaitingForRecord = true;
									}
									else
                                    {
                                        Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordStatus eDevice_RecordStatus = oDevice.RecordStatus;

                                        if ((eDevice_RecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordStatus.RecordCtrl_Recording) && (eDevice_RecordStatus <= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordStatus.RecordCtrl_Recorded))
                                            bDevicesOnlineWaitingOrRecordingContainsReadyState = true;

                                        if ((eDevice_RecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordStatus.RecordCtrl_Waiting) && (eDevice_RecordStatus <= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordStatus.RecordCtrl_Recorded))
                                            bDeviceOnlineWaitingOrRecording = true;

                                        // Same meaning as the V0101 check: data ready on at least
                                        // one device.
                                        if (eDevice_RecordStatus == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordStatus.Ready_DataAvailable)
                                            bDeviceOfflineOrWaitingForRecord = true;
									}
								}
							}

							// A start is allowed only while no record mode or monitoring mode is
							// set and no archiving is running.
							if((eRecordControl_MonitoringMode == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive) || (eRecordControl_RecordMode == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive ))
							{
                                // Reached when the monitoring mode or the record mode is Inactive.
                                // A running archive or download status then disables all five
                                // buttons.
                                if (!bArchivationInProgress )
                                    if (bDeviceOnlineWaitingOrRecording || bDevicesOnlineWaitingOrRecordingContainsReadyState)
                                    {
                                        // Devices still busy with a recording: all start and
                                        // download buttons are disabled, and only the stop may be
                                        // enabled.
                                        m_oBtnStartRecord.Enabled = false;
                                        m_oBtnStartRecordImmediate.Enabled = false;
                                        m_oBtnStartLiveRecord.Enabled = false;
                                        m_oBtnManualDownload.Enabled = false;

                                        if (bDevicesOnlineWaitingOrRecordingContainsReadyState)
                                        {
                                            // The stop stays disabled for the first 5 seconds
                                            // after the initialization.
                                            System.TimeSpan oTimeSpan = System.DateTime.Now - ActiveDeviceManager.RecordControl_InitializationDateTime;

                                            // Example: initialised 3 seconds ago with a device
                                            // recording, so the stop stays disabled; at 6 seconds
                                            // it is enabled. A device that is only waiting enables
                                            // the stop at once.
                                            if (oTimeSpan.TotalSeconds < 5)
                                                m_oBtnStopRecord.Enabled = false;
                                            else
                                                m_oBtnStopRecord.Enabled = true;
                                        }
                                        else
                                            m_oBtnStopRecord.Enabled = true;
                                    }
                                    else
                                    {
                                        // No device is waiting or recording: all three starts are
                                        // enabled, and the stop is disabled because nothing is
                                        // running.
                                        m_oBtnStartRecord.Enabled = true;
                                        m_oBtnStartRecordImmediate.Enabled = true;
                                        m_oBtnStartLiveRecord.Enabled = true;

                                        if (bDeviceOfflineOrWaitingForRecord)
                                            m_oBtnManualDownload.Enabled = true;
                                        else
                                            m_oBtnManualDownload.Enabled = false;

                                        m_oBtnStopRecord.Enabled = false;
                                    }
                                else
                                {
                                    // Archiving or downloading is in progress, so every button is
                                    // disabled until the status drops below DownloadRecord.
                                    m_oBtnStartRecord.Enabled = false;
                                    m_oBtnStartRecordImmediate.Enabled = false;
                                    m_oBtnStartLiveRecord.Enabled = false;
                                    m_oBtnStopRecord.Enabled = false;
                                    m_oBtnManualDownload.Enabled = false;
                                }
							}
							else
							{		
								// Both monitoring and record mode are set. Starts stay disabled,
								// and the stop is enabled only while some device is between
								// Waiting and Recorded.
								if(bDeviceOnlineWaitingOrRecording)
									m_oBtnStopRecord.Enabled = true;	
								else
									m_oBtnStopRecord.Enabled = false;	

								m_oBtnStartRecord.Enabled			= false;
								m_oBtnStartRecordImmediate.Enabled	= false;
								m_oBtnStartLiveRecord.Enabled		= false;
								m_oBtnManualDownload.Enabled		= false;
							}
							
							break;
						}
						
						// Without an online network, all five buttons are disabled whatever the
						// record state.
						case Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDeviceManager_NetworkState.Offline:
						case Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDeviceManager_NetworkState.Empty:
						{
							m_oBtnStartRecord.Enabled			= false;
							m_oBtnStartRecordImmediate.Enabled	= false;
							m_oBtnStartLiveRecord.Enabled		= false;
							m_oBtnStopRecord.Enabled			= false;
							m_oBtnManualDownload.Enabled		= false;

							break;
						}
					}

					// The record controls are placed inside the data panel, so its layout is
					// suspended separately while they are added and docked.
					m_oPnlData.SuspendLayout();

					// Each record control is offset by the height of the one before it, so the
					// rectangle moves down as the controls are stacked.
					Rectangle	oShowRectangle	= new Rectangle(0,0,m_oPnlRecord_AllDevices.Width,m_oPnlRecord_AllDevices.Height);

					Size		oSize			= new Size();

					// One record control per sequence entry with a device. Entries without a
					// device get no control in this pass.
					for(int iItemIndex=0;iItemIndex<oMultiSequenz.SingleSequenzList.Count;iItemIndex++)
					{
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz	oSingleSequenz		= oMultiSequenz.SingleSequenzList[iItemIndex];

						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice	oDevice				= oSingleSequenz.Device;

						if(oDevice != null)
						{
							// The sequence entry returns the control it shows in the data panel,
							// given the rectangle that starts below the previous control. A null
							// result is skipped and does not move the rectangle down.
							System.Windows.Forms.Control				oRecordCtrl_Current		= oSingleSequenz.oShowRecordCtrl(m_oPnlData, oShowRectangle);

							if(oRecordCtrl_Current != null)
							{
								oRecordCtrl_Current.SuspendLayout();

								// Dock is assigned only when it differs, which avoids an extra
								// layout pass on every refresh.
								if(oRecordCtrl_Current.Dock != DockStyle.Top)
									oRecordCtrl_Current.Dock = DockStyle.Top;

								Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl oRecrdCtrl_TabPage_BasicCtrl = oRecordCtrl_Current as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl;

								// Record controls that implement ITabPage_BasicCtrl are refreshed
								// in the same pass, so their contents match the buttons just set.
								if(oRecrdCtrl_TabPage_BasicCtrl != null)
									oRecrdCtrl_TabPage_BasicCtrl.DisplayUpdateControls();

								// BringToFront combined with Dock.Top puts the controls in list
								// order from top to bottom.
								oRecordCtrl_Current.BringToFront();

								oRecordCtrl_Current.ResumeLayout();

								// Example: controls 40 and 60 pixels high put the third rectangle
								// at top 100.
								oShowRectangle.Offset(0, oRecordCtrl_Current.Size.Height);
							}
						}
					}

					m_oPnlData.ResumeLayout();

					// Runs on the UI thread here, so the list update calls its worker directly
					// without an Invoke.
					UpdateLstbDeviceStatusList();
					
					string sText = "";

					int iRecordsDoneOverAll = RecordsDoneOverAll;

					// Example: 3 stored and 0 deleted gives only the stored-count text. With both
					// counts zero the label is cleared.
					if(iRecordsDoneOverAll > 0)
						sText += PlugInModule.Translate("Record_ManagerCtrl.NumberOfStoredRecordSinceStart", "Anzahl der gespeicherten Aufnahmen seit Start: ") + iRecordsDoneOverAll.ToString();

					int iRecordsDeletedOverAll = RecordsDeletedOverAll;

					// The default deleted-count text starts with spaces and a slash, so it reads
					// as a continuation of the stored-count text.
					if(iRecordsDeletedOverAll > 0)
						sText += PlugInModule.Translate("Record_ManagerCtrl.NumberOfDeletedRecordSinceStart", "   /  Anzahl der gelöschten Aufnahmen seit Start: ") + iRecordsDeletedOverAll.ToString();

					m_oLblRecordCtrlStatus.Text		= sText;

					ResumeLayout();

					// Repaints the invalidated regions at once instead of waiting for the next
					// paint message.
					Update();

					// The base refresh runs last, only on this visible path, after this control's
					// own buttons and lists are in place.
					base.DisplayUpdateControls();
				}
			}
			catch(Exception oException)
			{
				// Exceptions are traced and swallowed, so one failing refresh does not stop later
				// ones. The busy flag is still cleared in finally.
				Trace.WriteLine("DisplayUpdateControls_Worker UpdateRecordList Exception: " + oException.ToString());
			}
			finally
			{
				lock(this)
				{
					m_bDisplayUpdateControls_Active = false;
				}
			}
		}

		/// <summary>
		/// Same dispatch pattern as DisplayUpdateControls, with its own busy flag, so a list update
		/// can run while a display refresh is active.
		/// </summary>
		public void UpdateLstbDeviceStatusList()
		{
			lock(this)
			{
				if(m_bUpdateLstbDeviceStatusList_InProgress)
					return;
			}
			
			try
			{
				if(InvokeRequired)
					Invoke(new MethodInvoker(UpdateLstbDeviceStatusList_Worker));
				else
					UpdateLstbDeviceStatusList_Worker();
			}
			catch(Exception oException)
			{
				Trace.WriteLine("UpdateLstbDeviceStatusList Exception: " + oException.ToString());
			}
		}

		/// <summary>
		/// Synchronises the rows of the list view with the active sequence: stale rows are removed,
		/// then each entry with a device has its row updated or created. Rows are matched by their
		/// Tag reference to the sequence entry.
		/// </summary>
		protected void UpdateLstbDeviceStatusList_Worker()
		{
			lock(this)
			{
				if(m_bUpdateLstbDeviceStatusList_InProgress)
					return;

				m_bUpdateLstbDeviceStatusList_InProgress = true;
			}
			
			try
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = ActiveMultiSequenz;
			
				if((oMultiSequenz != null) && (ActiveDeviceManager != null))
				{
					// The record mode and status fill the row texts while no recording is running.
					// The monitoring mode only adds a suffix.
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eRecordControl_RecordMode		= ActiveDeviceManager.RecordControl_RecordMode;
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eRecordControl_MonitoringMode	= ActiveDeviceManager.RecordControl_MonitoringMode;
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus eRecordControl_RecordStatus = ActiveDeviceManager.RecordControl_RecordStatus;

					m_oLstViewDeviceStatusList.SuspendLayout();

					// Set whenever a row is removed, added or changes any text. Only then is
					// Update called at the end.
					bool bUpdateRequired = false;

					// The loop runs backwards because items are removed while iterating. Rows
					// whose Tag is no longer in the sequence list are removed.
					for(int iItemIndex=m_oLstViewDeviceStatusList.Items.Count-1;iItemIndex>=0;iItemIndex--)
					{
						ListViewItem oListViewItem = m_oLstViewDeviceStatusList.Items[iItemIndex];

						if(oListViewItem != null)
						{							
							bool bItemFound	= false;

							// The match is by reference, so a row whose entry was replaced by an
							// equal but different object is removed and created again.
							for(int iItemIndex2=0;iItemIndex2<oMultiSequenz.SingleSequenzList.Count;iItemIndex2++)					
								if(oListViewItem.Tag == oMultiSequenz.SingleSequenzList[iItemIndex2])
									bItemFound	= true;
							
							// The Contains check guards against the row having already left the
							// collection during this pass.
							if((bItemFound == false) && (m_oLstViewDeviceStatusList.Items.Contains(oListViewItem)))
							{
								m_oLstViewDeviceStatusList.Items.Remove(oListViewItem);

								bUpdateRequired	= true;
							}
						}
					}
				
					// Entries that are null or have no device get no row and are not removed here
					// either, unless they were already missing from the list.
					for(int iItemIndex=0;iItemIndex<oMultiSequenz.SingleSequenzList.Count;iItemIndex++)
					{						
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz oSingleSequenz	= oMultiSequenz.SingleSequenzList[iItemIndex];

						if(oSingleSequenz != null)
						{
							bool bHandle = false;

							if(oSingleSequenz.Device != null)
								bHandle = true;
							else
								bHandle = false;

							if(bHandle == true)
							{
								Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice oDevice = oSingleSequenz.Device;

								string sRecordMode		= "";
								string sRecordStatus	= "";

								// An offline device always shows the inactive mode and the
								// disconnected status, whatever the shared record state is.
								if(oDevice.DeviceOnline == true)
								{									
									// While recording, each device reports its own mode and
									// status. Otherwise the shared record-control state is
									// translated with an empty default.
									if((eRecordControl_RecordStatus >= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.InitializeRecord) && (eRecordControl_RecordStatus <= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus.WaitDataStatus))
									{
										// During recording, the device turns its own mode into
										// text, so rows can differ from one another.
										sRecordMode		= oDevice.RecordMode_GetString(oDevice.RecordMode);

										Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_V0101 oDEVICE_V0101 = oDevice as	Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_V0101;

										if(oDEVICE_V0101 != null)
										{
											Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.eDevice_RecordStatus_V0101 eDevice_RecordStatus = oDEVICE_V0101.RecordStatus_V0101;

											sRecordStatus	= oDEVICE_V0101.RecordStatus_GetString(eDevice_RecordStatus);
										}
										else
                                            if (oDevice != null)
                                            {
                                                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordStatus eDevice_RecordStatus = oDevice.RecordStatus;

                                                sRecordStatus = oDevice.RecordStatus_GetString(eDevice_RecordStatus);
                                            }
									}
									else
									{
										// The translation key is built from the enum member name,
										// for example "eRecordCtrl_RecordMode.Auto". A missing
										// translation gives an empty cell.
										sRecordMode		= PlugInModule.Translate("eRecordCtrl_RecordMode." + eRecordControl_RecordMode.ToString(),"");
										sRecordStatus	= PlugInModule.Translate("eRecordCtrl_RecordStatus." + eRecordControl_RecordStatus.ToString(),"");
									}
								}
								else
								{
									// Offline devices get fixed keys with German defaults, unlike
									// the empty default used for online devices.
									sRecordMode		= PlugInModule.Translate("eRecordCtrl_RecordMode.Inactive","Inaktiv");

									sRecordStatus	= PlugInModule.Translate("CommonTitle.Disconneced","Getrennt");
								}

								// Example: mode text "Auto" with monitoring active becomes "Auto
								// (" plus the translated monitoring text plus ")".
								if(eRecordControl_MonitoringMode != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive)
									sRecordMode = sRecordMode + " (" + PlugInModule.Translate("eRecordCtrl_MonitoredRecordMode","Überwachungsmodus") + ")";

								bool bItemFound	= false;

                                // The search stops at the first row whose Tag matches, so only one
                                // row per entry is updated.
                                for (int iItemIndex2 = 0; iItemIndex2 < m_oLstViewDeviceStatusList.Items.Count && (bItemFound == false); iItemIndex2++)
                                {
                                    System.Windows.Forms.ListViewItem oItem = m_oLstViewDeviceStatusList.Items[iItemIndex2];

                                    if (oItem.Tag == oSingleSequenz)
                                    {
                                        bItemFound = true;

                                        // Subitems are created on demand so that rows with fewer
                                        // columns can be filled in. Text is written only when it
                                        // changes, to avoid flicker.
                                        if (oItem.SubItems.Count > 0)
                                        {
                                            // SubItems[0] is the item's own text in a ListView, so
                                            // this column shows the device name.
                                            if (oItem.SubItems[0].Text != oDevice.DeviceName)
                                            {
                                                oItem.SubItems[0].Text = oDevice.DeviceName;
                                                bUpdateRequired = true;
                                            }
                                        }
                                        else
                                        {
                                            oItem.SubItems.Add(oDevice.DeviceName);
                                            bUpdateRequired = true;
                                        }

                                        // A row created with only the name and one subitem gets
                                        // its third subitem added here on the next pass.
                                        if (oItem.SubItems.Count > 1)
                                        {
                                            if (oItem.SubItems[1].Text != sRecordMode)
                                            {
                                                oItem.SubItems[1].Text = sRecordMode;
                                                bUpdateRequired = true;
                                            }
                                        }
                                        else
                                        {
                                            oItem.SubItems.Add(sRecordMode);
                                            bUpdateRequired = true;
                                        }

                                        if (oItem.SubItems.Count > 2)
                                        {
                                            if (oItem.SubItems[2].Text != sRecordStatus)
                                            {
                                                oItem.SubItems[2].Text = sRecordStatus;
                                                bUpdateRequired = true;
                                            }
                                        }
                                        else
                                        {
                                            oItem.SubItems.Add(sRecordStatus);
                                            bUpdateRequired = true;
                                        }
                                    }
                                }

                                // No existing row refers to this entry, so a new one is created
                                // with the entry as Tag for later matching.
                                if (bItemFound == false)
                                    if (oDevice != null)
                                    {
                                        // The constructor sets the device name as the first
                                        // subitem.
                                        System.Windows.Forms.ListViewItem oNewItem = new System.Windows.Forms.ListViewItem(oDevice.DeviceName);

                                        oNewItem.Tag = oSingleSequenz;

                                        // A new row gets the status in the second column, not the
                                        // mode. The next refresh then moves the status to column 3
                                        // and puts the mode in column 2.
                                        oNewItem.SubItems.Add(sRecordStatus);

                                        m_oLstViewDeviceStatusList.Items.Add(oNewItem);

                                        bUpdateRequired = true;
                                    }
							}
						}
					}

					// Layout resumes before the repaint, so Update draws the final row set.
					m_oLstViewDeviceStatusList.ResumeLayout();

					if(bUpdateRequired == true)
						m_oLstViewDeviceStatusList.Update();
				}
			}
			catch(Exception oException)
			{
				Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + oException.ToString());

				// Resumes layout on the error path so the list is not left suspended. The busy
				// flag is cleared in finally.
				m_oLstViewDeviceStatusList.ResumeLayout();
			}
			finally
			{
				lock(this)
				{
					m_bUpdateLstbDeviceStatusList_InProgress = false;
				}
			}
		}


		/// <summary>
		/// Starts the active manager's record control. Called only from Load.
		/// </summary>
		private void RecordControl_Run()
		{
			if(ActiveDeviceManager != null)
				ActiveDeviceManager.RecordControl_Run();
		}

		/// <summary>
		/// Every record-control change from this class goes through here. Each flag says whether
		/// the value after it is applied, and the callers pass the current manager values wherever
		/// their flag is false. Nothing happens when there is no active manager.
		/// </summary>
		private void RecordControl_ChangeRun(
			bool bChangeRecordMode, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eRecordMode, 
			bool bChangeMonitoringMode, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eMonitoringMode, 
			bool bChangeRecordStatus, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eRecordControl_RecordStatus eRecordStatus)
		{
			if(ActiveDeviceManager != null)
				ActiveDeviceManager.RecordControl_ChangeRun(bChangeRecordMode, eRecordMode, bChangeMonitoringMode, eMonitoringMode, bChangeRecordStatus, eRecordStatus);
		}

		/// <summary>
		/// This is the entry point for the archive event; the work is marshalled to the UI thread
		/// with a synchronous Invoke.
		/// </summary>
		public void ArchivateActiveMultiSequence()
		{
			// Pre-checks the busy flag so an archive event arriving during a running archive
			// returns without an Invoke.
			lock(this)
			{
				if(m_bArchivateActiveMultiSequence_InProgress == true)
					return;
			}

			try
			{
				// The Invoke is synchronous, so the manager thread that raised the archive event
				// waits until archiving, the notification and any pruning have finished.
				if(InvokeRequired)
					Invoke(new MethodInvoker(ArchivateActiveMultiSequence_Worker));				
				else
					ArchivateActiveMultiSequence_Worker();
			}
			catch(Exception oException)
			{
				Trace.WriteLine("ArchivateActiveMultiSequence exception:" + oException.ToString());
			}
		}	
	
		/// <summary>
		/// Runs on the UI thread only, through ArchivateActiveMultiSequence. The in-progress flag
		/// drops re-entrant calls, so a second archive event that arrives during this run is
		/// ignored rather than queued. The flag is cleared in the finally block, so an exception
		/// never leaves archiving blocked.
		/// </summary>
		protected void ArchivateActiveMultiSequence_Worker()
		{
			// Names the active sequence, sends a notification with a start image per device,
			// archives the sequence, deletes the temporary attachment files, and then applies the
			// archive limit, auto-save and auto-export in that order.
			lock(this)
			{
				if(m_bArchivateActiveMultiSequence_InProgress == true)
					return;

				m_bArchivateActiveMultiSequence_InProgress = true;
			}

			try
			{
				lock(this)
				{
					// The counter goes up before the null checks, so it counts every archive event
					// that gets this far, even one where there is no active sequence or device
					// manager.
					m_iRecordsDoneOverAll++;
				}

				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = ActiveMultiSequenz;
			
				if((oMultiSequenz != null) && (ActiveDeviceManager != null))
				{
					// The local time is taken once, and its default string becomes the archive
					// name.
					DateTime oActiveDateTime = DateTime.Now;

					// The archive name is the current local time in the current culture's default
					// format, so two archives finished within the same second get the same name.
					string sMultiSequenzName = oActiveDateTime.ToString();
          						
					// The name is set before the message is built, so the notification shows the
					// same name the archive gets.
					oMultiSequenz.MultiSequenzName = sMultiSequenzName;
					

					// Without a plug-in module the sequence is only renamed: it is not archived
					// and no notification is sent.
					if(PlugInModule != null)
					{
						string sUserInformationServiceText = PlugInModule.Translate("InformationService.NewRecordAvailabe", "Neue Aufnahme steht im Aufnahmearchiv zur Verfügung");
						string sUserInformationServiceTextSubject = PlugInModule.Translate("InformationService.NewRecordAvailabeSubject", "Neu Aufnahme abgeschlossen");

						// The message is the announcement text, a blank line, the sequence name,
						// and then the formatted start and stop times.
						string sMessage = sUserInformationServiceText + ":\r\n\r\n" + oMultiSequenz.MultiSequenzName + "\r\n";
						// Placeholder {0} takes the earliest and {1} the latest record time of the
						// sequence. Both are read before the sequence is archived.
						sMessage += string.Format(PlugInModule.Translate("InformationService.NewRecordAvailabeContent", "Start: {0}\r\nStop: {1} \r\nAnhang zeigt jeweils das Bild zum Startzeitpunkt.\r\n"), oMultiSequenz.GetRecordData_MinTime().ToString() , oMultiSequenz.GetRecordData_MaxTime().ToString());                        
                        

						// Filled only when e-mail notification is enabled. The notification
						// service is called in either case, then with an empty list.
						ArrayList oAttachmentArrayList = new ArrayList();
                              
						// Images are written only for e-mail, and only the first data entry of
						// each device is used, and only when it is an image.
						if(PlugInModule.Preferences.UserInformationService_SendNotificationEMail == true)
						{	
							for(int iDevice = 0; iDevice < oMultiSequenz.SingleSequenzList.Count; iDevice++)
							{
								if(oMultiSequenz.SingleSequenzList[iDevice].SequenzDataList != null)
								{
									if(oMultiSequenz.SingleSequenzList[iDevice].SequenzDataList.Count > 0)
									{
                                        Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData_Image oSequenzData_Image = oMultiSequenz.SingleSequenzList[iDevice].SequenzDataList[0] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData_Image;

										if(oSequenzData_Image != null)
										{
											// The attachment is named after the device. Example: a
											// device named "Cam:1" gives "Cam_1.jpg" after the
											// replacements below.
											string sAttachmentFileName = oMultiSequenz.SingleSequenzList[iDevice].Device.DeviceName+".jpg";

											// Each character in Path.InvalidPathChars is replaced
											// with an underscore, one character at a time.
											for(int iAttachmentFileNameIndex=0;iAttachmentFileNameIndex<Path.InvalidPathChars.Length;iAttachmentFileNameIndex++)
												sAttachmentFileName = sAttachmentFileName.Replace(Path.InvalidPathChars[iAttachmentFileNameIndex], '_');

											// Path.InvalidPathChars does not include these
											// file-name separators and wildcards, so they are
											// replaced as well to keep the device name a single
											// file name inside ProjectPath.
											sAttachmentFileName = sAttachmentFileName.Replace(':', '_');
											sAttachmentFileName = sAttachmentFileName.Replace('\\', '_');
											sAttachmentFileName = sAttachmentFileName.Replace('/', '_');
											sAttachmentFileName = sAttachmentFileName.Replace('*', '_');
											sAttachmentFileName = sAttachmentFileName.Replace('?', '_');

											// This is plain concatenation, so ProjectPath must
											// already end with a directory separator.
											sAttachmentFileName = PlugInModule.ProjectPath + sAttachmentFileName;

											try
											{
												// A failed save or attachment for one device is only
												// traced; the notification still goes out with
												// whatever attachments succeeded.
												oSequenzData_Image.Image.Save(sAttachmentFileName, System.Drawing.Imaging.ImageFormat.Jpeg);

												// The attachment refers to the saved file by path,
												// so the file has to stay on disk until the service
												// has read it.
												MailAttachment oNotificationMailAttachment = new MailAttachment(sAttachmentFileName);

												oAttachmentArrayList.Add(oNotificationMailAttachment);
											}
											catch(Exception e)
											{
												// Only the message is traced, not the stack, and
												// this device is left out of the attachments.
												Trace.WriteLine(e.Message);
											}
										}
									}
								}
							}
						}

						// The attachments and message text are built before
						// MultiSequence_ArchivateActive because they read data from the active
						// sequence.
						PlugInModule.MultiSequence_ArchivateActive();

						// Refreshes the module's controls so the new archive entry appears before
						// the notification and pruning steps.
						PlugInModule.UpdateControls();

						// The attachment files are deleted only after this call returns. The
						// service must therefore have finished reading them before it returns, or
						// the attachments will be missing.
						PlugInModule.UserInformationService_Write(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType.Recorded, sUserInformationServiceText, sUserInformationServiceTextSubject, sMessage,oAttachmentArrayList);

						// The loop runs backwards so that RemoveAt does not shift the entries
						// still to be visited.
						for(int iAttachmentFileNameIndex=oAttachmentArrayList.Count-1;iAttachmentFileNameIndex>=0;iAttachmentFileNameIndex--)
						{
							// Non-attachment entries are skipped and stay in the list. Only
							// MailAttachment entries are removed and their files deleted.
							MailAttachment oNotificationMailAttachment = oAttachmentArrayList[iAttachmentFileNameIndex] as MailAttachment;

							if(oNotificationMailAttachment != null)
							{
								// The file name is read before the entry is removed, because the
								// reference is cleared right after.
								string sFileName = oNotificationMailAttachment.Filename;

								oAttachmentArrayList.RemoveAt(iAttachmentFileNameIndex);

								oNotificationMailAttachment = null;

								// If File.Delete throws, the outer catch ends archiving here, and
								// the pruning, autosave and export steps below are skipped.
								File.Delete(sFileName);
							}
						}

						// The monitoring mode is read after archiving. It decides both whether the
						// limit applies and which flag auto-save gets.
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode	eRecordControl_MonitoringMode	= ActiveDeviceManager.RecordControl_MonitoringMode;

						// The archive limit is enforced only in monitoring mode; a single manual
						// recording can push the archive past the maximum.
						if(eRecordControl_MonitoringMode != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive)
						{
							// The check is strictly greater than, so with a maximum of 10 the
							// action fires when the 11th archive arrives. Only one entry is
							// removed per archive event.
							if(PlugInModule.MultiSequenzArchive.Count > PlugInModule.Preferences.RecordArchive_MaxNumArchives)
							{
								// Action 0 stops monitoring and warns the user. Any other value
								// drops the oldest archive entry instead.
								if(PlugInModule.Preferences.RecordArchive_MaxNumArchives_Action == 0)
								{
									// Only monitoring is switched off here; the record mode and
									// status are passed back unchanged with their flags false.
									RecordControl_ChangeRun(false, ActiveDeviceManager.RecordControl_RecordMode, true, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive , false, ActiveDeviceManager.RecordControl_RecordStatus);

									// The warning is modal on the UI thread, so the archive busy
									// flag stays set while it is open and any archive event
									// arriving meanwhile is dropped.
									MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Warning_MaxNumArchiveReached_Stop", "Der 'Überwachungsmodus' wurde gestoppt.\r\nDie Anzahl an Aufnahmen im Aufnahmearchiv ist erreicht oder überschritten bei der gestoppt wird.\r\n(Siehe Einstellungen in 'Eigenschaften des SBO..-M Network PlugIns')"), PlugInModule.Translate("DialogTitle.Warning", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
								}
								else
                                {
                                    // Already on the UI thread, so the pruning entry point calls
                                    // its worker directly. The deleted counter and archive
                                    // selection are updated there.
                                    Archive_DeleteFirst_ActivateLast();
                                }
                            }
						}

						// Both steps run after pruning, so a save or export sees the archive with
						// the oldest entry already removed.
						if(PlugInModule.Preferences != null)
						{
							if(PlugInModule.Preferences.AutoSave == true)
							{
								// The save flag is true only outside monitoring mode. Its meaning
								// is defined by SavePlugInFile.
								if(eRecordControl_MonitoringMode == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive)
									PlugInModule.SavePlugInFile(true);                                     
                                else
								    PlugInModule.SavePlugInFile(false);
                            }
							
							// Exports the selected multi-sequence. Pruning may have changed the
							// selection just before this.
							if(PlugInModule.Preferences.AutoExport == true)
								PlugInModule.AutoExportVideo_SelectedMultiSequenz();
						}
					}
				}
			}
			catch(Exception oException)
			{
				// Any exception ends this run. Later steps are skipped, but the busy flag is still
				// cleared in finally.
				Trace.WriteLine("ArchivateActiveMultiSequence_Worker Exception: " + oException.ToString());
			}
			finally
			{
				lock(this)
				{
					m_bArchivateActiveMultiSequence_InProgress = false;
				}
			}
		}

		/// <summary>
		/// Read by the display worker to build the status label. The lock matches the one used for
		/// the increment.
		/// </summary>
		public int RecordsDoneOverAll
		{
			get
			{
				int iReturn = 0;

				lock(this)
				{
					iReturn = m_iRecordsDoneOverAll;
				}

				return iReturn;
			}
		}

		/// <summary>
		/// Increased only by the pruning worker when a valid entry is deleted.
		/// </summary>
		public int RecordsDeletedOverAll
		{
			get
			{
				int iReturn = 0;

				lock(this)
				{
					iReturn = m_iRecordsDeletedOverAll;
				}

				return iReturn;
			}
		}

		/// <summary>
		/// Entry point used for pruning; the work is marshalled to the UI thread like the other
		/// updates.
		/// </summary>
		public void Archive_DeleteFirst_ActivateLast()
		{
			// Same pre-check and Invoke pattern as the archive entry point, using the pruning busy
			// flag.
			lock(this)
			{
				if(m_bArchive_DeleteFirst_ActivateLast_InProgress == true)
					return;
			}

			try
			{
				if(InvokeRequired)
					Invoke(new MethodInvoker(Archive_DeleteFirst_ActivateLast_Worker));				
				else
					Archive_DeleteFirst_ActivateLast_Worker();
			}
			catch(Exception oException)
			{
				Trace.WriteLine("Archive_DeleteFirst_ActivateLast exception:" + oException.ToString());
			}
		}	
	
		/// <summary>
		/// Removes archive entry 0 and keeps a valid selection. If the first entry is shown or
		/// selected, the selection moves to the last entry before the first one is deleted.
		/// </summary>
		protected void Archive_DeleteFirst_ActivateLast_Worker()
		{
			lock(this)
			{
				if(m_bArchive_DeleteFirst_ActivateLast_InProgress == true)
					return;

				m_bArchive_DeleteFirst_ActivateLast_InProgress = true;
			}

			try
			{
				// The archive is read through the field, not the property. If the module is null
				// the access throws and the exception is only traced.
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenzList oMultiSequenzArchive = m_oPlugInModule.MultiSequenzArchive;
				
				if(oMultiSequenzArchive != null)
				{
					if(oMultiSequenzArchive.Count > 0)
					{
						// Entry 0 is the oldest archive entry, as the method name and the pruning
						// of the oldest entry on overflow imply.
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz_First = oMultiSequenzArchive[0];

						// An entry that is null or already disposed is just dropped from the list,
						// with no file deletion and no increase of the deleted counter.
						if((oMultiSequenz_First != null) && (oMultiSequenz_First.IsDisposed == false))
						{
							// The wait cursor covers the tab, tree and data removal.
							System.Windows.Forms.Cursor oLastCursor = Cursor.Current;					

							Cursor.Current = Cursors.WaitCursor;

							// The selection is remembered so it can be restored afterwards, unless
							// it is the entry being deleted.
							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz	oMultiSequenz				= oMultiSequenzArchive.SelectedMultiSequenz;

							// Example: with 11 entries, index 10 is the newest entry, the one
							// selected if the oldest is visible or selected.
							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz	oMultiSequenz_Last			= oMultiSequenzArchive[(oMultiSequenzArchive.Count - 1)];
							

							if(m_oPlugInModule.TabCtrl_Manager != null)
							{
								// Asks the tab manager which sequence its archive page currently
								// shows, so that page can be moved off the entry being deleted.
								Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz_Visible = m_oPlugInModule.TabCtrl_Manager.TabPage_ArchiveRecord_GetVisibleMultiSequenz(0);

								// The visible tab and tree node switch to the newest entry before
								// the controls of the oldest one are removed, so no page is left
								// showing a deleted sequence.
								if(oMultiSequenz_Visible == oMultiSequenz_First)
								{									
									oMultiSequenz							= oMultiSequenz_Last;

									// Selecting the page and the tree node moves both views to the
									// newest entry.
									PlugInModule.TabCtrl_Manager.SelectPage(oMultiSequenz_Last);
									
									PlugInModule.TreeCtrl_Manager.SelectNode(oMultiSequenz_Last);
								}
							}

							// Even if no page showed it, a selected first entry would be left as
							// the selection after removal, so the newest entry takes its place.
							if(oMultiSequenz_First == oMultiSequenz)
								oMultiSequenz							= oMultiSequenz_Last;
							

							// Order matters here. The UI controls go first, then the stored data,
							// then the list entry, and Dispose comes last, so nothing still refers
							// to a disposed sequence.
							m_oPlugInModule.RemoveArchiveRecordControls(oMultiSequenz_First);
							
							// Deletes the stored data of the sequence. This comes before the
							// counter is increased, so a failure here leaves the count unchanged.
							oMultiSequenz_First.DeleteMultiSequenz();

							lock(this)
							{
								m_iRecordsDeletedOverAll++;
							}
							
							// The entry is removed by reference, not by index, so a list changed
							// during the earlier steps still loses the right entry.
							oMultiSequenzArchive.Remove(oMultiSequenz_First);

							// Disposed only after leaving the list, so no list reader gets a
							// disposed entry.
							oMultiSequenz_First.Dispose();

							oMultiSequenz_First		= null;
							
							// Setting the selection afterwards means it always refers to an entry
							// that is still in the archive.
							PlugInModule.MultiSequenzArchive.SelectedMultiSequenz	= oMultiSequenz;
				
							// Redraws the module's controls with the reduced archive and the new
							// selection.
							PlugInModule.UpdateControls();

							// Forces an immediate garbage collection after the deleted sequence
							// has been disposed and removed.
							GC.Collect();

							// The cursor is restored only on the success path; if an exception
							// occurs it stays a wait cursor.
							Cursor.Current = oLastCursor;
						}
						else
							oMultiSequenzArchive.RemoveAt(0);
					}
				}
			}
			catch(Exception oException)
			{
				// The trace text names the list-update worker, not this one. The flag is cleared
				// in finally either way.
				Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + oException.ToString());
			}
			finally
			{
				lock(this)
				{
					// Clearing the flag in finally means a failed prune never blocks the next one
					// that the archive worker starts.
					m_bArchive_DeleteFirst_ActivateLast_InProgress = false;
				}
			}
		}
	}
}
