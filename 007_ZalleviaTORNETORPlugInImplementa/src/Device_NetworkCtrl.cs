/*
 * A tab-page control that lists the devices of the active MultiSequenz in a five-column ListView.
 * Its toolbar can take the network online or offline, add, rename, open, delete or delete all
 * devices, and open the device manager dialog. The constructor stores the plug-in module and
 * subscribes to its help, language and active-sequence events. Load translates the texts,
 * subscribes to the active DeviceManager, MultiSequenz and parent events, and runs a first
 * refresh. Nearly every event and toolbar action ends in DisplayUpdateControls, whose worker sets
 * button states, rebuilds the known-device menu and syncs the list rows; each refresh path skips
 * overlapping runs through a flag guarded by lock(this).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    /// <summary>
    /// The members ActiveDeviceManager, ActiveMultiSequenz, PlugInModule, m_oPlugInModule and
    /// DisplayUpdate_Raise are used here but not declared in this class, so they come from
    /// TabPage_BasicCtrl; ActiveDeviceManager and ActiveMultiSequenz are read fresh at each use
    /// rather than cached.
    /// </summary>
    public class Device_NetworkCtrl : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TabPage_BasicCtrl
    {
        #region ControlsDeclarations

		// Variablendeklaration
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Toolbar images are sized 40x25; buttons refer to them by index, and the online/offline
		/// button switches between indexes 7 and 8 depending on the network state.
		/// </summary>
		private System.Windows.Forms.ImageList m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar m_oToolBar;
        private System.Windows.Forms.ColumnHeader m_oColDeviceName;
        private System.Windows.Forms.ColumnHeader m_oColIP_Address;
		private System.Windows.Forms.ColumnHeader m_oColStatus;
		private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
		private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
		/// <summary>
		/// Row state images are sized 48x16; a row gets StateImageIndex 0 when its device is online
		/// and 1 when it is offline.
		/// </summary>
		private System.Windows.Forms.ImageList m_oImgLstItemState;
        /// <summary>
        /// Drop-down menu of the add button; UpdateKnownDeviceMenu_Worker clears and refills it on
        /// every refresh with known devices that are not yet in the network.
        /// </summary>
        private System.Windows.Forms.ContextMenu m_oMnuKnownDeviceList;
        #endregion ControlsDeclarations
		
		#region Variablendeklaration

        /// <summary>
        /// Each row's Tag holds the SingleSequenz it shows, and rows are matched to sequences by
        /// reference through that Tag; sub items 0 to 4 hold name, address, status, type name and
        /// firmware, in the same order as the columns.
        /// </summary>
        private System.Windows.Forms.ListView m_oLstVDeviceList;
        /// <summary>
        /// Toggle button whose Pushed state mirrors the network state: pushed when online, released
        /// when offline.
        /// </summary>
        private ToolBarButton_Named m_oBtnOnlineOfflineDevice;
        private ToolBarButton_Named m_oBtnAddDevice;
        private ToolBarButton_Named m_oBtnRenameDevice;
        private ToolBarButton_Named m_oBtnEditDevice;
        private ToolBarButton_Named m_oBtnDeleteDevice;
        private ToolBarButton_Named m_oBtnDeleteAllDevices;
		/// <summary>
		/// Docked at the bottom; it stays empty until the device manager reports at least one
		/// reconnect after a communication error, then shows that count.
		/// </summary>
		private System.Windows.Forms.Label m_oLblNetworkCtrlStatus;
        private ToolBarButton_Named m_oBtnDeviceManager;

		#endregion Variablendeklaration

        /// <summary>
        /// Needs a non-null module, because the module is stored and used for help and event
        /// subscriptions before the constructor returns.
        /// </summary>
        public Device_NetworkCtrl(PlugInModule_SBOX_M oPlugInModule)
        {
            // Checked first so that no designer controls are created and no subscriptions are made
            // for an invalid module.
            if (oPlugInModule == null)
            {
                throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Device_NetworkCtrl(): Contructor was called with null reference");
            }

            // The module has to be stored before InitializeComponent, because the Load and
            // VisibleChanged handlers wired there read it.
            m_oPlugInModule = oPlugInModule;

            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();

            // These names must be set after InitializeComponent, which creates the buttons and
            // assigns each of them an empty Name.
            m_oBtnOnlineOfflineDevice.Name = "m_oBtnOnlineOfflineDevice";
            m_oBtnAddDevice.Name = "m_oBtnAddDevice";
            m_oBtnRenameDevice.Name = "m_oBtnRenameDevice";
            m_oBtnEditDevice.Name = "m_oBtnEditDevice";
            m_oBtnDeleteDevice.Name = "m_oBtnDeleteDevice";
            m_oBtnDeleteAllDevices.Name = "m_oBtnDeleteAllDevices";
            m_oBtnDeviceManager.Name = "m_oBtnDeviceManager";

			// EventHandler für Hilfe-Unterstützung anmelden
			m_oPlugInModule.AddHelpSupport(this);
			// EventHandler für Änderung der Sprache anmelden
			m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);
            // EventHandler für Kamera-Wechsel
            m_oPlugInModule.ActiveMultiSequenzChanged += new EventHandler(OnActiveMultiSequenzChanged);
		}

        /// <summary>
        /// The finalizer leaves the release to the base finalizer, which calls Dispose(false).
        /// </summary>
        ~Device_NetworkCtrl()
        {
			// nicht mehr benötigte Ressourcen werden vom Basis-Finalizer freigegeben
        }
        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing, the device manager, recording and parent subscriptions are removed
            // first, then the module subscriptions made in the constructor.
            if (disposing)
                RemoveEventHandlers();

            // The module handlers are removed with new delegate instances; C# delegate equality
            // compares target and method, so these match the instances added in the constructor.
            if (disposing && m_oPlugInModule != null)
            {
                m_oPlugInModule.RemoveHelpSupport(this);
                // EventHandler für Änderung der Sprache abmelden
                m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);
                // EventHandler für Kamera-Wechsel
                m_oPlugInModule.ActiveMultiSequenzChanged -= new EventHandler(OnActiveMultiSequenzChanged);
            }
            else if (disposing)
            {
                // This is reached when disposing after the module reference is already null, for
                // example on a second Dispose call, since the last line clears the reference.
                Trace.WriteLine("RemoveHelpSupport() failed in " + ToString());
            }
            // The designer container owns the two image lists, so disposing it releases them as
            // well.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The module reference is cleared after base.Dispose on both the disposing and
            // finalizer paths, so later calls see a null module.
            base.Dispose( disposing );
            m_oPlugInModule = null;
        }

        /// <summary>
        /// When the module switches its active sequence, the control resubscribes so that events
        /// come from the new sequence and its DeviceManager instead of the old ones.
        /// </summary>
        public virtual void OnActiveMultiSequenzChanged(object sender, EventArgs e)
        {
            RemoveEventHandlers();
            AddEventHandlers();
        }

        #region EventHandled

        /// <summary>
        /// These fields hold the exact objects that received handlers, so RemoveEventHandlers
        /// detaches from those objects even after ActiveDeviceManager or ActiveMultiSequenz point
        /// elsewhere.
        /// </summary>
        private DeviceManager m_oDeviceManager_UsedForEvents = null;
        private MultiSequenz m_oMultiSequenz_UsedForEvents = null;

        public void AddEventHandlers()
        {
            // Detaching first means repeated calls from Load and from sequence changes never leave
            // a handler attached twice.
            RemoveEventHandlers();

            // Without an active device manager no device events are subscribed and the stored
            // field stays null.
            if (ActiveDeviceManager != null)
            {
                m_oDeviceManager_UsedForEvents = ActiveDeviceManager;
                m_oDeviceManager_UsedForEvents.NetworkStateChanged += new DeviceManagerEventHandler(OnNetworkStateChanged);
                m_oDeviceManager_UsedForEvents.NetworkCommunicationError += new DeviceManagerEventHandler(OnNetworkCommunicationError);
                m_oDeviceManager_UsedForEvents.NetworkListChanged += new DeviceManagerEventHandler(OnNetworkListChanged);
                m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork += new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
                m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork += new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
                m_oDeviceManager_UsedForEvents.DeviceStatusChanged += new DeviceManagerEventHandler(OnDeviceStatusChanged);
            }
            // The recording-state subscription is independent of the device manager; either one
            // can be subscribed without the other.
            if (ActiveMultiSequenz != null)
            {
                m_oMultiSequenz_UsedForEvents = ActiveMultiSequenz;
                m_oMultiSequenz_UsedForEvents.RecordingStateChanged += new EventHandler(OnMultiSequenzRecordingState_Changed);
            }

            // The parent's type is not fixed here, so its events are looked up by name through
            // reflection; GetEvent returns null when the parent type declares no such event, and
            // that event is then skipped.
            if (Parent != null)
            {
                System.Reflection.EventInfo oEventInfo;

                oEventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (oEventInfo != null)
                {
                    oEventInfo.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
                }
                oEventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (oEventInfo != null)
                {
                    oEventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageSelected));
                }
                oEventInfo = Parent.GetType().GetEvent("TabPageDeSelected");
                if (oEventInfo != null)
                {
                    oEventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
                }
            }
        }

        /// <summary>
        /// Detaches from the objects stored by AddEventHandlers and clears the fields, so a second
        /// call does nothing for them.
        /// </summary>
        public void RemoveEventHandlers()
        {
            if (m_oDeviceManager_UsedForEvents != null)
            {
                m_oDeviceManager_UsedForEvents.NetworkStateChanged -= new DeviceManagerEventHandler(OnNetworkStateChanged);
                m_oDeviceManager_UsedForEvents.NetworkCommunicationError -= new DeviceManagerEventHandler(OnNetworkCommunicationError);
                m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork -= new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
                m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork -= new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
                m_oDeviceManager_UsedForEvents.NetworkListChanged -= new DeviceManagerEventHandler(OnNetworkListChanged);
                m_oDeviceManager_UsedForEvents.DeviceStatusChanged -= new DeviceManagerEventHandler(OnDeviceStatusChanged);
                m_oDeviceManager_UsedForEvents = null;
            }
            if(m_oMultiSequenz_UsedForEvents != null)
            {
                m_oMultiSequenz_UsedForEvents.RecordingStateChanged -= new EventHandler(OnMultiSequenzRecordingState_Changed);
                m_oMultiSequenz_UsedForEvents = null;
            }

            // Parent events are detached through the same name lookup used in AddEventHandlers,
            // against the current Parent.
            if (Parent != null)
            {
                System.Reflection.EventInfo oEventInfo;

                oEventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (oEventInfo != null)
                {
                    oEventInfo.RemoveEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
                }
                oEventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (oEventInfo != null)
                {
                    oEventInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageSelected));
                }
                oEventInfo = Parent.GetType().GetEvent("TabPageDeSelected");
                if (oEventInfo != null)
                {
                    oEventInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
                }
            }
        }

        #endregion EventHandled

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkCtrl));
            this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
            this.m_oToolBar = new System.Windows.Forms.ToolBar();
            this.m_oBtnOnlineOfflineDevice = new ToolBarButton_Named();
            this.m_oBtnAddDevice = new ToolBarButton_Named();
            this.m_oMnuKnownDeviceList = new System.Windows.Forms.ContextMenu();
            this.m_oBtnRenameDevice = new ToolBarButton_Named();
            this.m_oBtnEditDevice = new ToolBarButton_Named();
            this.m_oBtnDeleteDevice = new ToolBarButton_Named();
            this.m_oBtnDeleteAllDevices = new ToolBarButton_Named();
            this.m_oBtnDeviceManager = new ToolBarButton_Named();
            this.m_oLstVDeviceList = new System.Windows.Forms.ListView();
            this.m_oColDeviceName = new System.Windows.Forms.ColumnHeader();
            this.m_oColIP_Address = new System.Windows.Forms.ColumnHeader();
            this.m_oColStatus = new System.Windows.Forms.ColumnHeader();
            this.m_oColApplicationTypeName = new System.Windows.Forms.ColumnHeader();
            this.m_oColApplicationVersion = new System.Windows.Forms.ColumnHeader();
            this.m_oImgLstItemState = new System.Windows.Forms.ImageList(this.components);
            this.m_oLblNetworkCtrlStatus = new System.Windows.Forms.Label();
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
            this.m_oBtnOnlineOfflineDevice,
            this.m_oBtnAddDevice,
            this.m_oBtnRenameDevice,
            this.m_oBtnEditDevice,
            this.m_oBtnDeleteDevice,
            this.m_oBtnDeleteAllDevices,
            this.m_oBtnDeviceManager});
            this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
            this.m_oToolBar.Divider = false;
            this.m_oToolBar.DropDownArrows = true;
            this.m_oToolBar.ImageList = this.m_oImgLstToolbar;
            this.m_oToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_oToolBar.Name = "m_oToolBar";
            this.m_oToolBar.ShowToolTips = true;
            this.m_oToolBar.Size = new System.Drawing.Size(992, 49);
            this.m_oToolBar.TabIndex = 0;
            this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
            // 
            // m_oBtnOnlineOfflineDevice
            // 
            this.m_oBtnOnlineOfflineDevice.ImageIndex = 7;
            this.m_oBtnOnlineOfflineDevice.Name = "";
            this.m_oBtnOnlineOfflineDevice.Pushed = true;
            this.m_oBtnOnlineOfflineDevice.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.m_oBtnOnlineOfflineDevice.Text = "Netzwerk verbinden";
            // 
            // m_oBtnAddDevice
            // 
            this.m_oBtnAddDevice.DropDownMenu = this.m_oMnuKnownDeviceList;
            this.m_oBtnAddDevice.ImageIndex = 0;
            this.m_oBtnAddDevice.Name = "";
            this.m_oBtnAddDevice.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.m_oBtnAddDevice.Text = "Hinzufügen";
            // 
            // m_oBtnRenameDevice
            // 
            this.m_oBtnRenameDevice.ImageIndex = 4;
            this.m_oBtnRenameDevice.Name = "";
            this.m_oBtnRenameDevice.Text = "Umbenennen";
            // 
            // m_oBtnEditDevice
            // 
            this.m_oBtnEditDevice.ImageIndex = 1;
            this.m_oBtnEditDevice.Name = "";
            this.m_oBtnEditDevice.Text = "Einstellen";
            // 
            // m_oBtnDeleteDevice
            // 
            this.m_oBtnDeleteDevice.ImageIndex = 2;
            this.m_oBtnDeleteDevice.Name = "";
            this.m_oBtnDeleteDevice.Text = "Löschen";
            // 
            // m_oBtnDeleteAllDevices
            // 
            this.m_oBtnDeleteAllDevices.ImageIndex = 3;
            this.m_oBtnDeleteAllDevices.Name = "";
            this.m_oBtnDeleteAllDevices.Text = "Alle löschen";
            // 
            // m_oBtnDeviceManager
            // 
            this.m_oBtnDeviceManager.ImageIndex = 6;
            this.m_oBtnDeviceManager.Name = "";
            this.m_oBtnDeviceManager.Text = "Gerätemanager";
            // 
            // m_oLstVDeviceList
            // 
            this.m_oLstVDeviceList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_oColDeviceName,
            this.m_oColIP_Address,
            this.m_oColStatus,
            this.m_oColApplicationTypeName,
            this.m_oColApplicationVersion});
            this.m_oLstVDeviceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLstVDeviceList.FullRowSelect = true;
            this.m_oLstVDeviceList.GridLines = true;
            this.m_oLstVDeviceList.HideSelection = false;
            this.m_oLstVDeviceList.Location = new System.Drawing.Point(0, 49);
            this.m_oLstVDeviceList.Name = "m_oLstVDeviceList";
            this.m_oLstVDeviceList.Size = new System.Drawing.Size(992, 391);
            this.m_oLstVDeviceList.StateImageList = this.m_oImgLstItemState;
            this.m_oLstVDeviceList.TabIndex = 1;
            this.m_oLstVDeviceList.View = System.Windows.Forms.View.Details;
            this.m_oLstVDeviceList.DoubleClick += new System.EventHandler(this.m_oLstVDeviceList_DoubleClick);
            this.m_oLstVDeviceList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_oLstVDeviceList_KeyUp);
            this.m_oLstVDeviceList.SelectedIndexChanged += new System.EventHandler(this.m_oLstVDeviceList_SelectedIndexChanged);
            // 
            // m_oColDeviceName
            // 
            this.m_oColDeviceName.Text = "Gerätename";
            this.m_oColDeviceName.Width = 180;
            // 
            // m_oColIP_Address
            // 
            this.m_oColIP_Address.Text = "Netzwerkadresse";
            this.m_oColIP_Address.Width = 160;
            // 
            // m_oColStatus
            // 
            this.m_oColStatus.Text = "Status";
            this.m_oColStatus.Width = 160;
            // 
            // m_oColApplicationTypeName
            // 
            this.m_oColApplicationTypeName.Text = "Bezeichnung";
            this.m_oColApplicationTypeName.Width = 160;
            // 
            // m_oColApplicationVersion
            // 
            this.m_oColApplicationVersion.Text = "Firmware";
            this.m_oColApplicationVersion.Width = 160;
            // 
            // m_oImgLstItemState
            // 
            this.m_oImgLstItemState.ImageSize = new System.Drawing.Size(48, 16);
            this.m_oImgLstItemState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstItemState.ImageStream")));
            this.m_oImgLstItemState.TransparentColor = System.Drawing.Color.White;
            // 
            // m_oLblNetworkCtrlStatus
            // 
            this.m_oLblNetworkCtrlStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oLblNetworkCtrlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_oLblNetworkCtrlStatus.Location = new System.Drawing.Point(0, 417);
            this.m_oLblNetworkCtrlStatus.Name = "m_oLblNetworkCtrlStatus";
            this.m_oLblNetworkCtrlStatus.Size = new System.Drawing.Size(992, 23);
            this.m_oLblNetworkCtrlStatus.TabIndex = 2;
            this.m_oLblNetworkCtrlStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Device_NetworkCtrl
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.m_oLblNetworkCtrlStatus);
            this.Controls.Add(this.m_oLstVDeviceList);
            this.Controls.Add(this.m_oToolBar);
            this.Name = "Device_NetworkCtrl";
            this.Size = new System.Drawing.Size(992, 440);
            this.Load += new System.EventHandler(this.Device_NetworkCtrl_Load);
            this.VisibleChanged += new System.EventHandler(this.Device_NetworkCtrl_VisibleChanged);
            this.ResumeLayout(false);

        }
        #endregion

        #region PlugIn-Control EventHandler

        /// <summary>
        /// Handles every toolbar button; each branch performs its action and then, in most
        /// branches, refreshes the whole module and this control.
        /// </summary>
        private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The active manager is read once; when there is none, every button click is ignored.
            DeviceManager oDeviceManager = ActiveDeviceManager;
            if (oDeviceManager == null)
                return;

            if (e.Button == m_oBtnOnlineOfflineDevice)
            {
                // The current cursor is saved and restored around the network switch, which can
                // take a while.
                Cursor oOldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                // Online goes offline, and offline goes online with Newest synchronisation; in any
                // other state, such as disconnect, no switch happens and only the refresh runs.
                if (oDeviceManager.NetworkState == eDeviceManager_NetworkState.online)
                {
                    oDeviceManager.SetNetworkOffline(false);
                }
                else
                {
                    if (oDeviceManager.NetworkState == eDeviceManager_NetworkState.offline)
                    {
                        eSynchronisationType oSynchronisationType = eSynchronisationType.Newest;
					    oDeviceManager.SetNetworkOnline(oSynchronisationType);
                    }
                }
                // The module-wide refresh runs before this control's own refresh, so the button
                // states are computed from the new network state.
                m_oPlugInModule.UpdateControls();
                DisplayUpdateControls();

                Cursor.Current = oOldCursor;
            }
            else if (e.Button == m_oBtnAddDevice)
            {
                // The add dialog is modal from this handler's point of view; the refreshes run
                // only after it returns.
                oDeviceManager.ShowNetworkAdd_Dialog(true);
                m_oPlugInModule.UpdateControls();
                DisplayUpdateControls();
            }
            else if (e.Button == m_oBtnEditDevice)
            {
                // Only the first selected row is used; its SingleSequenz is handed to the tab
                // manager to open that device's page.
                if (m_oLstVDeviceList.SelectedItems.Count > 0)
                {
                    ListViewItem oListItem = m_oLstVDeviceList.SelectedItems[0];
                    if (oListItem != null && oListItem.Tag != null && oListItem.Tag is SingleSequenz)
                    {
                        m_oPlugInModule.TabCtrl_Manager.SelectPage((SingleSequenz)oListItem.Tag);
                    }
                }
            }
            else if (e.Button == m_oBtnRenameDevice)
            {
                // Renames every selected row in turn; for example, with three rows selected the
                // name dialog runs three times.
                foreach (ListViewItem oListItem in m_oLstVDeviceList.SelectedItems)
                {
                    if (oListItem != null && oListItem.Tag != null && oListItem.Tag is SingleSequenz)
                    {
                        SingleSequenz oSingleSequenz = (SingleSequenz)oListItem.Tag;
                        try
                        {
                            // The new name is pushed to the module and to the known-device list
                            // only when ChangeDeviceName returns true.
                            if(oSingleSequenz.Device.ChangeDeviceName() == true)
                            {
                                PlugInModule.SetDeviceName(oSingleSequenz, oSingleSequenz.Device.DeviceName);
                                // Liste wird auch upgedatet
                                oDeviceManager.KnownDevices_Update(oSingleSequenz.Device);
                            }
                        }
                        catch (Exception e1)
                        {
                            // An exception is shown to the user and the loop moves on to the next
                            // selected row.
                            MessageBox.Show(e1.Message);
                        }
                    }
                }

                m_oPlugInModule.UpdateControls();
                DisplayUpdateControls();
            }
            else if (e.Button == m_oBtnDeleteDevice)
            {
                // Deletion runs only when the user answers Yes; any other answer leaves the
                // devices untouched.
                if(DialogResult.Yes == MessageBox.Show(this, PlugInModule.Translate("Device_NetworkCtrl.DlgText1", "Gerät(e) und die damit verbundenen Daten wirklich löschen ?"), PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1", "Gerät aus Kamera-Netzwerk entfernen"), MessageBoxButtons.YesNo))
                {
                    Cursor oOldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    // Each selected device is deleted separately; a failure shows that device's
                    // display name in the {0} placeholder and the loop continues with the next
                    // device.
                    foreach (ListViewItem oListItem in m_oLstVDeviceList.SelectedItems)
                    {
                        SingleSequenz oMultiVisionController = oListItem.Tag as SingleSequenz;
                        if (oMultiVisionController != null)
                        {
                            try
                            {
                                oDeviceManager.DeleteDevice(oMultiVisionController.Device);
                            }
                            catch
                            {
                                string strMsg = string.Format(PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1", "Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."), oMultiVisionController.Device.GetDisplayName());
                                MessageBox.Show(this, strMsg, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    m_oPlugInModule.UpdateControls();
                    DisplayUpdateControls();
                    // After deleting, the network manager tab is selected.
                    m_oPlugInModule.TabCtrl_Manager.SelectTabPage_NetworkManager();

                    Cursor.Current = oOldCursor;
                }
            }
            else if (e.Button == m_oBtnDeleteAllDevices)
            {
                // Uses the same confirmation as the single delete, but the loop below walks every
                // row in the list, not only the selected ones.
                if (DialogResult.Yes == MessageBox.Show(this, PlugInModule.Translate("Device_NetworkCtrl.DlgText1", "Gerät(e) und die damit verbundenen Daten wirklich löschen ?"), PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1", "Gerät aus Kamera-Netzwerk entfernen"), MessageBoxButtons.YesNo))
                {
                    Cursor oOldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    // Alle zu löschen
                    foreach (ListViewItem oListItem in m_oLstVDeviceList.Items)
                    {
                        SingleSequenz oMultiVisionController = oListItem.Tag as SingleSequenz;
                        if (oMultiVisionController != null)
                        {
                            try
                            {
                                oDeviceManager.DeleteDevice(oMultiVisionController.Device);
                            }
                            catch(Exception e1)
                            {
                                // Unlike the selected-delete branch, this branch also writes the
                                // full exception to the trace before showing the message.
                                Trace.WriteLine(e1.ToString());
                                string strMsg = string.Format(PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1", "Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."), oMultiVisionController.Device.GetDisplayName());
                                MessageBox.Show(this, strMsg, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    m_oPlugInModule.UpdateControls();
                    DisplayUpdateControls();
                    Cursor.Current = oOldCursor;
                }
            }
            else if (e.Button == m_oBtnDeviceManager)
            {
                // The device manager dialog is opened, then the module and this control are
                // refreshed.
                oDeviceManager.ShowDeviceManager_Dialog();
                m_oPlugInModule.UpdateControls();
                DisplayUpdateControls();
            }
		}

        /// <summary>
        /// The Delete key removes the selected devices after confirmation, but only when there is
        /// no active sequence or it is not recording; this path ends with the module refresh only.
        /// </summary>
        private void m_oLstVDeviceList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            DeviceManager oDeviceManager = ActiveDeviceManager;
            if (oDeviceManager == null)
                return;

            // The key must be unhandled and be Delete; otherwise the event is ignored, and a
            // recording in progress blocks the deletion entirely.
            if (e != null && e.Handled == false && e.KeyCode == Keys.Delete && (ActiveMultiSequenz == null || ActiveMultiSequenz.IsMultiSequenzRecording == false))
            {
                if (DialogResult.Yes == MessageBox.Show(this, PlugInModule.Translate("Device_NetworkCtrl.DlgText1", "Gerät(e) und die damit verbundenen Daten wirklich löschen ?"), PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1", "Gerät aus Kamera-Netzwerk entfernen"), MessageBoxButtons.YesNo))
                {
                    Cursor oOldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    foreach (ListViewItem oListItem in m_oLstVDeviceList.SelectedItems)
                    {
                        SingleSequenz oMultiVisionController = oListItem.Tag as SingleSequenz;
                        if (oMultiVisionController != null)
                        {
                            try
                            {
                                oDeviceManager.DeleteDevice(oMultiVisionController.Device);
                            }
                            catch
                            {
                                string strMsg = string.Format(PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1", "Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."), oMultiVisionController.Device.GetDisplayName());
                                MessageBox.Show(this, strMsg, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    m_oPlugInModule.UpdateControls();

                    Cursor.Current = oOldCursor;
                }
            }
        }

        /// <summary>
        /// Restores the five column widths from the module's Preferences, and does nothing when
        /// either the module or its Preferences is null.
        /// </summary>
        public override void LoadPreferences(string strFamilyPath)
        {
            if (m_oPlugInModule == null)
                return;

            Preferences oPreferences = m_oPlugInModule.Preferences;
            if (oPreferences != null)
            {
                m_oColDeviceName.Width = oPreferences.Device_NetworkCtrl_ColDeviceName_Width;
                m_oColIP_Address.Width = oPreferences.Device_NetworkCtrl_ColIP_Address_Width;
                m_oColStatus.Width = oPreferences.Device_NetworkCtrl_ColStatus_Width;
                m_oColApplicationVersion.Width = oPreferences.Device_NetworkCtrl_ColApplicationVersion_Width;
                m_oColApplicationTypeName.Width = oPreferences.Device_NetworkCtrl_ColApplicationTypeName_Width;
            }
        }

        /// <summary>
        /// Writes the current column widths back to the same five Preferences fields that
        /// LoadPreferences reads.
        /// </summary>
        public override void SavePreferences(string strFamilyPath)
        {
            if (m_oPlugInModule == null)
                return;

            Preferences oPreferences = m_oPlugInModule.Preferences;
            if (oPreferences != null)
            {
                oPreferences.Device_NetworkCtrl_ColDeviceName_Width = m_oColDeviceName.Width;
                oPreferences.Device_NetworkCtrl_ColIP_Address_Width = m_oColIP_Address.Width;
                oPreferences.Device_NetworkCtrl_ColStatus_Width = m_oColStatus.Width;
                oPreferences.Device_NetworkCtrl_ColApplicationVersion_Width = m_oColApplicationVersion.Width;
                oPreferences.Device_NetworkCtrl_ColApplicationTypeName_Width = m_oColApplicationTypeName.Width;
            }
        }

        /// <summary>
        /// Button enablement depends on whether recording is running, so any change of recording
        /// state triggers a refresh.
        /// </summary>
        protected void OnMultiSequenzRecordingState_Changed(object sender, EventArgs e)
        {
            DisplayUpdateControls();
        }

        #region DisplayUpdateControls

        /// <summary>
        /// Can be called from any thread; it runs the worker on the UI thread, and Invoke blocks
        /// the caller until the worker has finished.
        /// </summary>
        public override void DisplayUpdateControls()
        {
            // nur wenn der letzte Durchlauf beendet ist
            lock (this)
            {
                // This read is only a fast exit while a pass is running; the worker checks the
                // flag again and sets it inside the same lock.
                if (m_bDisplayUpdateControls_Active == true)
                    return;
            }

            try
            {
                if (InvokeRequired)
                    Invoke(new MethodInvoker(this.DisplayUpdateControls_Worker));
                else
                    DisplayUpdateControls_Worker();
            }
            catch (Exception e)
            {
                // Exceptions, including those from Invoke, are traced and not rethrown, so event
                // sources are never interrupted by a failed refresh.
                Trace.WriteLine("DisplayUpdateControls Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Sets toolbar and tab state from the network state, the recording state and the
        /// selection, then refreshes the known-device menu and the list rows.
        /// </summary>
        protected override void DisplayUpdateControls_Worker()
        {
            // nur wenn der letzte Durchlauf beendet ist
            lock (this)
            {
                // A call that overlaps a running pass sleeps 1 ms and returns, leaving all work to
                // the pass already in progress.
                if (m_bDisplayUpdateControls_Active == true)
                {
                    Thread.Sleep(1);
                    return;
                }
                m_bDisplayUpdateControls_Active = true;
            }

            try
            {
                DeviceManager oDeviceManager = ActiveDeviceManager;
                MultiSequenz oMultiVisionController = ActiveMultiSequenz;
                // Nothing is updated unless both the manager and the sequence exist; the flag is
                // still cleared in finally.
                if (oDeviceManager != null && oMultiVisionController != null)
                {
                    SuspendLayout();

                    // The selected count is read once, before the list is synced, and all
                    // selection-based rules below use this value.
                    int iDevice_SelectedCount = m_oLstVDeviceList.SelectedItems.Count;

                    // Online and disconnect both give the parent tab image 1, while offline gives
                    // image 2; in the disconnect state the toggle button is disabled.
                    switch (oDeviceManager.NetworkState)
                    {
                        case eDeviceManager_NetworkState.online:
                            // The tab image is set only when the parent is a TabPage; with any
                            // other parent this step is skipped.
                            if (Parent is TabPage)
                            {
                                ((TabPage)Parent).ImageIndex = 1;
                            }
                            m_oBtnOnlineOfflineDevice.Enabled = true;
                            m_oBtnOnlineOfflineDevice.Pushed = true;
                            m_oBtnOnlineOfflineDevice.Text = PlugInModule.Translate("CommonTitle.Disconnect", "Netzwerk trennen");
                            m_oBtnOnlineOfflineDevice.ImageIndex = 7;

                            // While recording, both Add and Rename are disabled; otherwise Rename
                            // needs at least one selected row.
                            if(oMultiVisionController.IsMultiSequenzRecording == false)
                            {
                                m_oBtnAddDevice.Enabled = true;
                                if(iDevice_SelectedCount >= 1)
                                {
                                    m_oBtnRenameDevice.Enabled = true;
                                }
                                else
                                {
                                    m_oBtnRenameDevice.Enabled = false;
                                }
                            }
                            else
                            {
                                m_oBtnAddDevice.Enabled = false;
                                m_oBtnRenameDevice.Enabled = false;
                            }
                            break;

                        // In the offline state Rename is disabled, but the Add button keeps
                        // whatever enabled state the previous pass gave it.
                        case eDeviceManager_NetworkState.offline:
                            if (Parent is TabPage)
                            {
                                ((TabPage)Parent).ImageIndex = 2;
                            }
                            m_oBtnOnlineOfflineDevice.Enabled = true;
                            m_oBtnOnlineOfflineDevice.Pushed = false;
                            m_oBtnOnlineOfflineDevice.Text = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");
                            m_oBtnOnlineOfflineDevice.ImageIndex = 8;
                            
                            m_oBtnRenameDevice.Enabled = false;
                            break;

                        case eDeviceManager_NetworkState.disconnect:
                            if (Parent is TabPage)
                            {
                                ((TabPage)Parent).ImageIndex = 1;
                            }
                            m_oBtnOnlineOfflineDevice.Enabled = false;
                            m_oBtnAddDevice.Enabled = true;
                            m_oBtnRenameDevice.Enabled = false;
                    		break;
            	    }

                    // Edit needs exactly one selected row; for example, two selected rows disable
                    // Edit while Delete stays enabled.
                    if (iDevice_SelectedCount == 1 && oMultiVisionController.IsMultiSequenzRecording == false)
                    {
                        m_oBtnEditDevice.Enabled = true;
                    }
                    else
                    {
                        m_oBtnEditDevice.Enabled = false;
                    }

                    // Delete needs at least one selected row, and every editing button is disabled
                    // while recording.
                    if (iDevice_SelectedCount >= 1 && oMultiVisionController.IsMultiSequenzRecording == false)
                    {
                        m_oBtnDeleteDevice.Enabled = true;
                    }
                    else
                    {
                        m_oBtnDeleteDevice.Enabled = false;
                    }

                    // Delete-all depends on the number of rows in the list, not on the selection.
                    if (m_oLstVDeviceList.Items.Count > 0 && oMultiVisionController.IsMultiSequenzRecording == false)
                        m_oBtnDeleteAllDevices.Enabled = true;
                    else
                        m_oBtnDeleteAllDevices.Enabled = false;

                    // With a reconnect count of 0 the label is empty; a count of 3 shows the
                    // translated prefix followed by "3".
                    if (ActiveDeviceManager.ReconnectNetwork_AfterCommunicationError_Count == 0)
                        m_oLblNetworkCtrlStatus.Text = "";
                    else
                        m_oLblNetworkCtrlStatus.Text = PlugInModule.Translate("Device_NetworkCtrl.NumberOfReconnectsSinceStart", "Anzahl der Wiederverbindungen aufgrund von Kommunikationsproblemen seit Start: ") + ActiveDeviceManager.ReconnectNetwork_AfterCommunicationError_Count.ToString();

                    // The menu and the list are synced inside the suspended layout; the list sync
                    // runs after the button states, so the selection count above reflects the rows
                    // before the sync.
                    UpdateKnownDeviceMenu();
                    UpdateLstbDeviceList();

                    // Update forces a synchronous repaint before DisplayUpdate_Raise is called as
                    // the last step.
                    ResumeLayout();
                    Update();

                    DisplayUpdate_Raise();
                }
            }
            catch (Exception e)
            {
                // Failures are traced only; finally clears the flag, so the next refresh can run
                // even after an exception.
                Trace.WriteLine("DisplayUpdateControls_Worker UpdateRecordList Exception: " + e.ToString());
            }
            finally
            {
                lock (this)
                {
                    // Clearing the flag under the same lock that set it ends the busy state for
                    // every caller.
                    m_bDisplayUpdateControls_Active = false;
                }
            }
        }

        /// <summary>
        /// Each of these flags marks a pass as running and is read and written only inside
        /// lock(this).
        /// </summary>
        protected bool m_bDisplayUpdateControls_Active = false;
		
        protected bool m_bUpdateKnownDeviceMenu_InProgress = false;
        protected bool m_bUpdateLstb_InProgress = false;
        /// <summary>
        /// Set while a communication error is being handled, so errors that arrive in the meantime
        /// are dropped.
        /// </summary>
        private bool m_bProcessingNetworkCommunicationError = false;


        /// <summary>
        /// Follows the same pattern as DisplayUpdateControls: a fast exit when busy, then the
        /// worker is invoked on the UI thread.
        /// </summary>
        protected void UpdateKnownDeviceMenu()
        {
            // nur wenn der letzte Durchlauf beendet ist
            lock (this)
            {
                if (m_bUpdateKnownDeviceMenu_InProgress == true)
                    return;
            }

            try
            {
                if (InvokeRequired)
                    Invoke(new MethodInvoker(this.UpdateKnownDeviceMenu_Worker));
                else
                    UpdateKnownDeviceMenu_Worker();
            }
            catch (Exception e)
            {
                Trace.WriteLine("UpdateKnownDeviceMenu Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// The known-device menu is rebuilt from the module's KnownDeviceList, using display names
        /// as menu texts.
        /// </summary>
        protected void UpdateKnownDeviceMenu_Worker()
        {
            // nur wenn der letzte Durchlauf beendet ist
            lock (this)
            {
                if (m_bUpdateKnownDeviceMenu_InProgress == true)
                    return;

                m_bUpdateKnownDeviceMenu_InProgress = true;
            }

            try
            {
                if (m_oMnuKnownDeviceList != null)
                {
                    string strDeviceName = "";
                    bool bDeviceNameFound = false;
                    MenuItem oMenuToFound = null;
                    // The menu is cleared first, so every pass rebuilds the entries from scratch.
                    m_oMnuKnownDeviceList.MenuItems.Clear();

                    // Network membership is asked of the active sequence's DeviceManager; with no
                    // active sequence, every known device counts as not in the network.
                    foreach (IDevice_NetworkProperties oMultiVisionController in m_oPlugInModule.Preferences.KnownDeviceList)
                    {
                        bool bInDevice = false;
                        MultiSequenz oMS = ActiveMultiSequenz;
                        if (oMS != null)
                        {
                            bInDevice = oMS.DeviceManager.IsDeviceInNetwork(oMultiVisionController);
                        }

                        strDeviceName = oMultiVisionController.GetDisplayName();
                        bDeviceNameFound = false;
                        // Linear search by display text; oMenuToFound keeps the last item with a
                        // matching name.
                        foreach (MenuItem oMenuItem in m_oMnuKnownDeviceList.MenuItems)
                        {
                            if (oMenuItem != null)
                            {
                                if (oMenuItem.Text == strDeviceName)
                                {
                                    bDeviceNameFound = true;
                                    oMenuToFound = oMenuItem;
                                }
                            }
                        }

                        // An entry is added only for a device not in the network whose name is not
                        // yet listed, so known devices sharing a display name collapse into one
                        // entry.
                        if (!bInDevice && bDeviceNameFound == false)
                        {
                            MenuItem oMnuItemAdd = new MenuItem(strDeviceName, new EventHandler(OnAddKnownDevice));
                            m_oMnuKnownDeviceList.MenuItems.Add(oMnuItemAdd);
                        }

                        // Because the menu was cleared, a removal here only happens when an
                        // earlier known device with the same display name added an entry in this
                        // pass. For example, A not in the network adds "A"; a later A' with the
                        // same name that is in the network removes it again.
                        if(bInDevice && bDeviceNameFound != false && oMenuToFound != null)
                        {
                            m_oMnuKnownDeviceList.MenuItems.Remove(oMenuToFound);
                        }
                    }

                    // With no entries left the add button becomes a plain push button; for
                    // example, once every known device is in the network, the drop-down arrow
                    // disappears.
                    if (m_oMnuKnownDeviceList.MenuItems.Count > 0)
                        m_oBtnAddDevice.Style = ToolBarButtonStyle.DropDownButton;
                    else
                        m_oBtnAddDevice.Style = ToolBarButtonStyle.PushButton;
                }
            }
            catch (Exception e)
            {
                // Failures are traced, and the add-button style keeps its previous value in that
                // case.
                Trace.WriteLine("UpdateKnownDeviceMenu_Worker Exception: " + e.ToString());
            }
            finally
            {
                lock (this)
                {
                    m_bUpdateKnownDeviceMenu_InProgress = false;
                }
            }
        }

        /// <summary>
        /// A click on a known-device menu item lands here; the item text is mapped back to a known
        /// device by display name, and that device is added to the active sequence's network.
        /// </summary>
        private void OnAddKnownDevice(object sender, EventArgs e)
        {
            MultiSequenz oMultiVisionController = ActiveMultiSequenz;

            // With no active sequence the click is ignored.
            if (oMultiVisionController == null)
                return;

            if (sender is MenuItem)
            {
                Cursor oOldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                MenuItem oMnuItemAdd = (MenuItem)sender;
                bool bFound = false;
                // The loop stops at the first known device whose display name equals the item
                // text; later devices with the same name are not added.
                for (int i = 0; !bFound && i < m_oPlugInModule.Preferences.KnownDeviceList.Count; i++)
                {
                    IDevice_NetworkProperties oKnownDevice =
                        (IDevice_NetworkProperties)(m_oPlugInModule.Preferences.KnownDeviceList[i]);

                    string strDeviceName = oKnownDevice.GetDisplayName();

                    if (strDeviceName == oMnuItemAdd.Text)
                    {
                        bFound = true;
                        oMultiVisionController.DeviceManager.AddDevice(oKnownDevice);
                        // Only the module-wide refresh runs here; the control's own refresh
                        // follows through the device manager events it raises, if any.
                        m_oPlugInModule.UpdateControls();
                    }
                }
                Cursor.Current = oOldCursor;
            }
        }

        /// <summary>
        /// Same guard pattern as the other refreshes; the device-added and device-removed events
        /// call it directly, without the button-state pass.
        /// </summary>
        private void UpdateLstbDeviceList()
        {
            // nur wenn der letzte Durchlauf beendet ist
            lock (this)
            {
                if (m_bUpdateLstb_InProgress == true)
                    return;
            }

            try
            {
                if (InvokeRequired)
                    Invoke(new MethodInvoker(this.UpdateLstbDeviceList_Worker));
                else
                    UpdateLstbDeviceList_Worker();
            }
            catch (Exception e)
            {
                Trace.WriteLine("UpdateLstbDeviceList Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Syncs the rows with SingleSequenzList in two phases: first it removes rows whose
        /// sequence is gone, then it updates or appends a row for each sequence that has a device.
        /// </summary>
        protected void UpdateLstbDeviceList_Worker()
        {
            // nur wenn der letzte Durchlauf beendet ist
            lock (this)
            {
                if (m_bUpdateLstb_InProgress == true)
                    return;

                m_bUpdateLstb_InProgress = true;
            }

            try
            {
                MultiSequenz oMultiVisionController = ActiveMultiSequenz;
                if (oMultiVisionController != null)
                {
                    m_oLstVDeviceList.SuspendLayout();
                    // bItemChanged records whether any row changed; the removal phase walks the
                    // rows from last to first, so removing a row never shifts rows that are still
                    // to be checked.
                    bool bItemChanged = false;

                    // Zuerst alle entfernen, die nicht mehr da sind
                    for (int i = m_oLstVDeviceList.Items.Count - 1; i >= 0; i--)
                    {
                        ListViewItem oListItem = m_oLstVDeviceList.Items[i];
                        if (oListItem != null)
                        {
                            bool bFound = false;
                            int iCount = oMultiVisionController.SingleSequenzList.Count;
                            for (int j = 0; j < iCount && !bFound; j++)
                            {
                                // Rows are matched by reference between the row's Tag and the list
                                // entry, not by name.
                                if (oListItem.Tag == oMultiVisionController.SingleSequenzList[j])
                                {
                                    bFound = true;
                                }
                            }
                            if (!bFound)
                            {
                                if (m_oLstVDeviceList.Items.Contains(oListItem))
                                {
                                    m_oLstVDeviceList.Items.Remove(oListItem);
                                    bItemChanged = true;
                                }
                            }
                        }
                    }

                    // The second phase handles each SingleSequenz in list order; new rows are
                    // appended at the end.
                    int iDeviceControllerCount = oMultiVisionController.SingleSequenzList.Count;
                    for (int i = 0; i < iDeviceControllerCount; i++)
                    {
                        SingleSequenz oMultiVisionControllerItem = oMultiVisionController.SingleSequenzList[i];
                        if (oMultiVisionControllerItem != null)
                        {
                            // A sequence without a device gets no new row and is not updated, but
                            // an existing row for it survives the removal phase because that phase
                            // checks only list membership.
                            bool bDevice_Valid = false;
                            if (oMultiVisionControllerItem.Device != null)
                                bDevice_Valid = true;
                            else
                                bDevice_Valid = false;

                            if (bDevice_Valid)
                            {
                                IDevice oMultiVisionDevice = oMultiVisionControllerItem.Device;
                                string strStatus = "";
                                // An offline device shows the translated disconnected text; an
                                // online device shows its status string, with the error text in
                                // parentheses when the status is not ok and the text is non-empty.
                                // For example, status S with error text E gives "S (E)".
                                if (!oMultiVisionDevice.DeviceOnline)
                                {
                                    if (PlugInModule != null)
                                        strStatus = PlugInModule.Translate("Status.Disconneced", "Getrennet");
                                }
                                else
                                {
                                    strStatus = oMultiVisionDevice.DeviceStatus_GetString(oMultiVisionDevice.DeviceStatus);
                                    if (oMultiVisionDevice.DeviceStatus != eDevice_DeviceStatus.ok)
                                    {
                                        string strErrorInfo = oMultiVisionDevice.DeviceStatus_ErrorCode_GetString(oMultiVisionDevice.DeviceStatus_ErrorCode);
                                        if (strErrorInfo.Length > 0)
                                            strStatus = strStatus + " (" + strErrorInfo + ")";
                                    }
                                }


                                bool bFound = false;
                                int iCount = m_oLstVDeviceList.Items.Count;
                                // All rows are scanned without stopping early, so every row tagged
                                // with this sequence is updated.
                                for (int j = 0; j < iCount; j++)
                                {
                                    ListViewItem oListItem = m_oLstVDeviceList.Items[j];
                                    if (oListItem.Tag == oMultiVisionControllerItem)
                                    {
                                        bFound = true;

                                        if (oMultiVisionDevice.DeviceOnline)
                                            oListItem.StateImageIndex = 0;
                                        else
                                            oListItem.StateImageIndex = 1;

                                        // Each sub item is written only when its text differs, and
                                        // a missing sub item is appended in column order; either
                                        // case sets bItemChanged.
                                        if (oListItem.SubItems.Count > 0)
                                        {
                                            if (oListItem.SubItems[0].Text != oMultiVisionDevice.DeviceName)
                                            {
                                                oListItem.SubItems[0].Text = oMultiVisionDevice.DeviceName;
                                                bItemChanged = true;
                                            }
                                        }
                                        else
                                        {
                                            oListItem.SubItems.Add(oMultiVisionDevice.DeviceName);
                                            bItemChanged = true;
                                        }
                                        if (oListItem.SubItems.Count > 1)
                                        {
                                            if (oListItem.SubItems[1].Text != oMultiVisionDevice.GetDisplayAddress())
                                            {
                                                oListItem.SubItems[1].Text = oMultiVisionDevice.GetDisplayAddress();
                                                bItemChanged = true;
                                            }
                                        }
                                        else
                                        {
                                            oListItem.SubItems.Add(oMultiVisionDevice.GetDisplayAddress());
                                            bItemChanged = true;
                                        }
                                        if (oListItem.SubItems.Count > 2)
                                        {
                                            if (oListItem.SubItems[2].Text != strStatus)
                                            {
                                                oListItem.SubItems[2].Text = strStatus;
                                                bItemChanged = true;
                                            }
                                        }
                                        else
                                        {
                                            oListItem.SubItems.Add(strStatus);
                                            bItemChanged = true;
                                        }
                                        if (oListItem.SubItems.Count > 3)
                                        {
                                            if (oListItem.SubItems[3].Text != oMultiVisionDevice.ApplicationTypeName)
                                            {
                                                oListItem.SubItems[3].Text = oMultiVisionDevice.ApplicationTypeName;
                                                bItemChanged = true;
                                            }
                                        }
                                        else
                                        {
                                            oListItem.SubItems.Add(oMultiVisionDevice.ApplicationTypeName);
                                            bItemChanged = true;
                                        }
                                        if (oListItem.SubItems.Count > 4)
                                        {
                                            if (oListItem.SubItems[4].Text != oMultiVisionDevice.GetApplicationVersion())
                                            {
                                                oListItem.SubItems[4].Text = oMultiVisionDevice.GetApplicationVersion();
                                                bItemChanged = true;
                                            }
                                        }
                                        else
                                        {
                                            oListItem.SubItems.Add(oMultiVisionDevice.GetApplicationVersion());
                                            bItemChanged = true;
                                        }
                                    }
                                }

                                // A sequence with no matching row gets a new row: the name as the
                                // item text, then address, status, type name and firmware as sub
                                // items.
                                if (!bFound)
                                {
                                    ListViewItem oListItem = new ListViewItem(oMultiVisionDevice.DeviceName);
                                    oListItem.Tag = oMultiVisionControllerItem;
                                    if (oMultiVisionControllerItem.Device.DeviceOnline)
                                        oListItem.StateImageIndex = 0;
                                    else
                                        oListItem.StateImageIndex = 1;

                                    oListItem.SubItems.Add(oMultiVisionDevice.GetDisplayAddress());
                                    oListItem.SubItems.Add(strStatus);
                                    oListItem.SubItems.Add(oMultiVisionDevice.ApplicationTypeName);
                                    oListItem.SubItems.Add(oMultiVisionDevice.GetApplicationVersion());

                                    m_oLstVDeviceList.Items.Add(oListItem);
                                    bItemChanged = true;
                                }
                            }
                        }
                    }

                    // The list is repainted only when some row was added, removed or changed.
                    m_oLstVDeviceList.ResumeLayout();
                    if (bItemChanged)
                        m_oLstVDeviceList.Update();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + e.ToString());
                // An exception can skip the normal ResumeLayout, so the catch block resumes the
                // list's layout itself.
                m_oLstVDeviceList.ResumeLayout();
            }
            finally
            {
                lock (this)
                {
                    m_bUpdateLstb_InProgress = false;
                }
            }
        }

        #endregion DisplayUpdateControls

        /// <summary>
        /// Refreshes when the control becomes visible, so a page that missed updates while hidden
        /// is current when it is shown.
        /// </summary>
        private void Device_NetworkCtrl_VisibleChanged(object sender, System.EventArgs e)
        {
            if (Visible)
            {
                DisplayUpdateControls();
            }
        }


        #endregion PlugIn-Control EventHandler
        
		#region Form-Control EventHandler

        /// <summary>
        /// The order is translate, subscribe, refresh; Translate already requests a refresh before
        /// the device and parent events are subscribed.
        /// </summary>
        private void Device_NetworkCtrl_Load(object sender, System.EventArgs e)
        {
			Translate();
            AddEventHandlers();
            DisplayUpdateControls();
        }

        #region DeviceManager EventHandler

        /// <summary>
        /// Device manager errors can arrive on another thread, so the handling is marshalled to the
        /// UI thread with a typed delegate that carries the event arguments.
        /// </summary>
        protected virtual void OnNetworkCommunicationError(object sender, DeviceManager_EventArgs e)
        {
            // Wird in einem anderen Thread aufgerufen, also bitte mit Invoke
            try
            {
                if (InvokeRequired)
                    Invoke(new NetworkCommunicationErrorInvoker(this.NetworkCommunicationError), new object[] { e });
                else
                    NetworkCommunicationError(e);
            }
            catch (Exception e1)
            {
                // Only the message is traced here, not the full exception.
                Trace.WriteLine("OnNetworkCommunicationError: " + e1.Message);
            }
        }

        private delegate void NetworkCommunicationErrorInvoker(DeviceManager_EventArgs e);

        /// <summary>
        /// Runs on the UI thread; while one error is being handled, any further error returns at
        /// once.
        /// </summary>
        private void NetworkCommunicationError(DeviceManager_EventArgs oCommunicationErrorArgs)
        {
            lock (this)
            {
                if (m_bProcessingNetworkCommunicationError)
                    return;

                m_bProcessingNetworkCommunicationError = true;
            }

            try
            {
                // The network manager tab is shown first, then the reconnect runs and waits until
                // it finishes, and finally the module and this control are refreshed.
                PlugInModule.TabCtrl_Manager.SelectTabPage_NetworkManager();

                // bis zum erfolgreicher Reconnect warten
                ActiveDeviceManager.ReconnectNetwork_AfterCommunicationError(oCommunicationErrorArgs);
                PlugInModule.UpdateControls();
                DisplayUpdateControls();
            }
            catch (Exception e1)
            {
                Trace.WriteLine("NetworkCommunicationError: " + e1.Message);
            }
            finally
            {
                lock (this)
                {
                    // The flag is cleared in finally, so a failed reconnect does not block
                    // handling of later errors.
                    m_bProcessingNetworkCommunicationError = false;
                }
            }
        }

        /// <summary>
        /// Network state changes affect the toggle button, the tab image and the enablement, so a
        /// full refresh runs.
        /// </summary>
        public override void OnNetworkStateChanged(object sender, DeviceManager_EventArgs e)
        {
            DisplayUpdateControls();
        }

        /// <summary>
        /// An added device only needs its row, so only the list sync runs, not the button-state
        /// pass.
        /// </summary>
        public override void OnDeviceAddedToNetwork(object sender, DeviceManager_EventArgs e)
        {
            UpdateLstbDeviceList();
        }

        /// <summary>
        /// A changed network list triggers a full refresh, which also rebuilds the known-device
        /// menu.
        /// </summary>
        public override void OnNetworkListChanged(object sender, DeviceManager_EventArgs e)
        {
            DisplayUpdateControls();
        }

        /// <summary>
        /// The status column and the state image depend on device status, so a full refresh runs.
        /// </summary>
        public void OnDeviceStatusChanged(object sender, DeviceManager_EventArgs e)
        {
            DisplayUpdateControls();
        }

        /// <summary>
        /// A removed device only needs its row removed, so only the list sync runs.
        /// </summary>
        public override void OnDeviceRemovedFromNetwork(object sender, DeviceManager_EventArgs e)
        {
            UpdateLstbDeviceList();
        }
        #endregion DeviceManager EventHandler
        
        /// <summary>
        /// Edit, Rename, Delete and Delete-all depend on the selection, so every selection change
        /// triggers a refresh.
        /// </summary>
        private void m_oLstVDeviceList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DisplayUpdateControls();
        }

        /// <summary>
        /// Every selected row whose Tag is a SingleSequenz is passed to the tab manager in turn,
        /// the same call used by the Edit button.
        /// </summary>
        private void m_oLstVDeviceList_DoubleClick(object sender, System.EventArgs e)
        {
            foreach (ListViewItem oListItem in m_oLstVDeviceList.SelectedItems)
            {
                if (oListItem != null && oListItem.Tag != null && oListItem.Tag is SingleSequenz)
                {
                    m_oPlugInModule.TabCtrl_Manager.SelectPage((SingleSequenz)oListItem.Tag);
                }
            }
        }

        /// <summary>
        /// Language changes from the module only retranslate; Translate itself ends with a refresh.
        /// </summary>
        public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}

		/// <summary>
		/// Does nothing when PlugInModule is null. The toggle button always gets the connect text
		/// here; the following DisplayUpdateControls changes it to the disconnect text when the
		/// network is online.
		/// </summary>
		protected void Translate()
		{
			if (PlugInModule != null)    
			{
                m_oBtnOnlineOfflineDevice.Text = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");
                m_oBtnAddDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnAddDevice", "Hinzufügen");
                m_oBtnRenameDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnRenameDevice", "Umbenennen");
                m_oBtnEditDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnEditDevice", "Einstellen");
                m_oBtnDeleteDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeleteDevice", "Löschen");
                m_oBtnDeleteAllDevices.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeleteAllDevices", "Alle löschen");
                m_oBtnDeviceManager.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeviceManager", "Gerätemanager");
                
                // The toolbar is laid out again after its button texts change.
                m_oToolBar.PerformLayout();

                m_oColDeviceName.Text = PlugInModule.Translate("CommonTitle.DeviceName", "Gerätename");
                m_oColIP_Address.Text = PlugInModule.Translate("CommonTitle.Address", "Netzwerkadresse");
                m_oColStatus.Text = PlugInModule.Translate("CommonTitle.Status", "Status");
                m_oColApplicationTypeName.Text = PlugInModule.Translate("CommonTitle.ApplicationTypeName", "Bezeichnung");
                m_oColApplicationVersion.Text = PlugInModule.Translate("CommonTitle.ApplicationVersion", "Firmware");

                // The refresh runs last, so the state-dependent text of the toggle button
                // overrides the default set above.
                DisplayUpdateControls();
			}
		}
				
		#endregion Form-Control EventHandler
		
	}
}
