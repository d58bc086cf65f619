/*
 * Shows the devices of the active MultiSequenz as rows in a list and drives them from a toolbar:
 * connect or disconnect the network, add a device from a menu of known devices, rename, edit,
 * delete one or all, and open the device manager dialog. Events from the active DeviceManager, the
 * MultiSequenz recording state, the list selection and the parent container all lead into
 * DisplayUpdateControls. DisplayUpdateControls marshals onto the UI thread, sets button states
 * from the network state, the selection and recording, and then syncs the known-device menu and
 * the list rows. Each update worker uses an in-progress flag guarded by lock(this), so a call that
 * arrives while the same update is running is dropped. The constructor attaches the module events.
 * Load attaches the device, sequence and parent events. Dispose(true) detaches them all.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Reflection;
using Zallevia.Common.HelpSupport;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Tab-page control for the camera network. It gets the plug-in module, the active
	/// DeviceManager and the active MultiSequenz through its base class.
	/// </summary>
	public class Device_NetworkCtrl : TabPage_BasicCtrl
	{
		private System.Windows.Forms.ImageList	m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar	m_oToolBar;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColIP_Address;
		private System.Windows.Forms.ColumnHeader m_oColStatus;
		private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
		private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
		private System.Windows.Forms.ImageList m_oImgLstItemState;
		private System.Windows.Forms.ContextMenu m_oMnuKnownDeviceList;
		private System.Windows.Forms.ListView		m_oLstVDeviceList;
		/// <summary>
		/// The toolbar buttons are told apart in the click handler by reference. Their Name values
		/// are set in the constructor.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnOnlineOfflineDevice;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnAddDevice;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnRenameDevice;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnEditDevice;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnDeleteDevice;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnDeleteAllDevices;
		private System.Windows.Forms.Label m_oLblNetworkCtrlStatus;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnDeviceManager;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Holds the DeviceManager the handlers were attached to. RemoveEventHandlers detaches from
		/// this same instance even after ActiveDeviceManager has moved on to another one.
		/// </summary>
		private DeviceManager m_oDeviceManager_UsedForEvents = null;
		/// <summary>
		/// Holds the MultiSequenz whose RecordingStateChanged is attached, for the same reason as
		/// the DeviceManager field above.
		/// </summary>
		private MultiSequenz m_oMultiSequenz_UsedForEvents = null;
		
		/// <summary>
		/// A null module throws before any control is built. Device, sequence and parent events are
		/// not attached here, because Parent is still null during construction; Load attaches them.
		/// </summary>
		public Device_NetworkCtrl(PlugInModule_SBOX_M oPlugInModule)
		{	
			if (oPlugInModule == null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Device_NetworkCtrl(): Contructor was called with null reference");

			m_oPlugInModule = oPlugInModule;
			InitializeComponent();

			// These assignments must come after InitializeComponent, because the designer code
			// sets each button's Name to an empty string.
			m_oBtnOnlineOfflineDevice.Name = "m_oBtnOnlineOfflineDevice";
			m_oBtnAddDevice.Name = "m_oBtnAddDevice";
			m_oBtnRenameDevice.Name = "m_oBtnRenameDevice";
			m_oBtnEditDevice.Name = "m_oBtnEditDevice";
			m_oBtnDeleteDevice.Name = "m_oBtnDeleteDevice";
			m_oBtnDeleteAllDevices.Name = "m_oBtnDeleteAllDevices";
			m_oBtnDeviceManager.Name = "m_oBtnDeviceManager";
			
			// Register help context support for this control.
			m_oPlugInModule.AddHelpSupport(this);

			// Only the module events are attached in the constructor. Dispose(true) detaches them
			// again.
			m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);
			m_oPlugInModule.ActiveMultiSequenzChanged += new EventHandler(OnActiveMultiSequenzChanged);
		}

		/// <summary>
		/// The finalizer calls Dispose(false), which leaves the handlers and the module alone; they
		/// are detached only on an explicit Dispose. Each step in Dispose(bool) tolerates being
		/// repeated and null fields.
		/// </summary>
		~Device_NetworkCtrl() 
		{
			Dispose(false);
		}

		#region IDisposable override

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{	
			// Detaching first means the DeviceManager and MultiSequenz no longer hold delegates
			// pointing at a disposed control.
			if (disposing)
				RemoveEventHandlers();

			// The cast to object makes this a reference test that bypasses any overloaded ==
			// operator.
			if (disposing && (object)m_oPlugInModule != null)
			{
				// Removing a freshly created delegate works because delegate equality compares the
				// target and the method, not the delegate instance.
				m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);
				m_oPlugInModule.ActiveMultiSequenzChanged -= new EventHandler(OnActiveMultiSequenzChanged);
			}

			if( disposing && components != null)
				components.Dispose();

			base.Dispose( disposing );

			// Cleared on both the disposing and the finalizer path. After this, LoadPreferences
			// and SavePreferences return at their null check.
			m_oPlugInModule = null;
		}
		#endregion

		/// <summary>
		/// Moves every subscription from the previous active sequence and device manager to the new
		/// ones, which are read again through ActiveMultiSequenz and ActiveDeviceManager.
		/// </summary>
		public virtual void OnActiveMultiSequenzChanged(Object sender, EventArgs e)
		{
			RemoveEventHandlers();
			AddEventHandlers();
		}

		/// <summary>
		/// Starts by detaching, so calling it twice never attaches the same handler twice. Each
		/// subscription is made only when its source is non-null at the time of the call.
		/// </summary>
		public void AddEventHandlers()
		{
			RemoveEventHandlers();

			// Registrierung von Events
			if (ActiveDeviceManager != null)
			{
				// Remembered so that removal later uses this instance and not whatever
				// ActiveDeviceManager returns by then.
				m_oDeviceManager_UsedForEvents = ActiveDeviceManager;
				m_oDeviceManager_UsedForEvents.NetworkStateChanged += new DeviceManagerEventHandler(OnNetworkStateChanged);
				m_oDeviceManager_UsedForEvents.NetworkCommunicationError += new DeviceManagerEventHandler(OnNetworkCommunicationError);
				m_oDeviceManager_UsedForEvents.NetworkListChanged += new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork += new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork += new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.DeviceStatusChanged += new DeviceManagerEventHandler(OnDeviceStatusChanged);
			}

			if (ActiveMultiSequenz != null)
			{
				m_oMultiSequenz_UsedForEvents = ActiveMultiSequenz;
				m_oMultiSequenz_UsedForEvents.RecordingStateChanged += new EventHandler(OnMultiSequenzRecordingState_Changed);
			}
			
			// The parent's type is not fixed, so its events are looked up by name through
			// reflection. A parent that lacks an event simply gets no handler for it.
			if (Parent != null)
			{
				EventInfo oEvent;
				oEvent = Parent.GetType().GetEvent("SelectedIndexChanged");
				if (oEvent != null)
					oEvent.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
				oEvent = Parent.GetType().GetEvent("TabPageSelected");
				if (oEvent != null)
					oEvent.AddEventHandler(Parent, new EventHandler(OnTabPageSelected));
				oEvent = Parent.GetType().GetEvent("TabPageDeSelected");
				if (oEvent != null)
					oEvent.AddEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
			}
		}

		/// <summary>
		/// After the first call both remembered fields are null, so repeated calls skip those
		/// blocks. Parent events are removed from the Parent of that moment.
		/// </summary>
		public void RemoveEventHandlers()
		{
			// De-Registrierung von Events
			if (m_oDeviceManager_UsedForEvents != null)
			{
				m_oDeviceManager_UsedForEvents.NetworkStateChanged -= new DeviceManagerEventHandler(OnNetworkStateChanged);
				m_oDeviceManager_UsedForEvents.NetworkCommunicationError -= new DeviceManagerEventHandler(OnNetworkCommunicationError);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork -= new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork -= new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged -= new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents.DeviceStatusChanged -= new DeviceManagerEventHandler(OnDeviceStatusChanged);

				// Cleared so that a later AddEventHandlers or Dispose does not detach again from a
				// stale manager.
				m_oDeviceManager_UsedForEvents = null;
			}

			if (m_oMultiSequenz_UsedForEvents != null)
			{
				m_oMultiSequenz_UsedForEvents.RecordingStateChanged -= new EventHandler(OnMultiSequenzRecordingState_Changed);
				m_oMultiSequenz_UsedForEvents = null;
			}
			
			if (Parent != null)
			{
				EventInfo oEvent;
				oEvent = Parent.GetType().GetEvent("SelectedIndexChanged");
				if (oEvent != null)
					oEvent.RemoveEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
				oEvent = Parent.GetType().GetEvent("TabPageSelected");
				if (oEvent != null)
					oEvent.RemoveEventHandler(Parent, new EventHandler(OnTabPageSelected));
				oEvent = Parent.GetType().GetEvent("TabPageDeSelected");
				if (oEvent != null)
					oEvent.RemoveEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
			}
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode kann nicht
		/// mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager oResMgr = new System.Resources.ResourceManager(typeof(Device_NetworkCtrl));
			this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnOnlineOfflineDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnAddDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oMnuKnownDeviceList = new System.Windows.Forms.ContextMenu();
			this.m_oBtnRenameDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnEditDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeleteDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeleteAllDevices = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeviceManager = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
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
			this.m_oImgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(oResMgr.GetObject("m_oImgLstToolbar.ImageStream")));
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
			this.m_oImgLstItemState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(oResMgr.GetObject("m_oImgLstItemState.ImageStream")));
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
		#endregion vom Komponentendesigner generierter code

		/// <summary>
		/// Does nothing when there is no active device manager. Each branch compares e.Button by
		/// reference with one of the button fields. Most branches end by refreshing the whole
		/// module and then this control.
		/// </summary>
		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			DeviceManager	oDeviceManager = ActiveDeviceManager;
			if ( oDeviceManager == null )
				return;

			// The wait cursor is restored only after both refreshes, because the refreshes run
			// synchronously on this thread.
			if (e.Button == m_oBtnOnlineOfflineDevice)
			{
				Cursor oDefaultCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
					
				// The network is toggled only from Online or Offline. In the Empty state the
				// click only refreshes the controls.
				if ( oDeviceManager.NetworkState == eDeviceManager_NetworkState.Online )
				{
					// Only Online goes Offline and only Offline goes Online. In any other state
					// the click falls through to the refresh.
					oDeviceManager.SetNetworkOffline(false);
				}
				else if ( oDeviceManager.NetworkState == eDeviceManager_NetworkState.Offline )
				{
					// Going online always uses OverrideInPlugIn synchronisation.
					eSynchronisationType eSynchronisationSetting = eSynchronisationType.OverrideInPlugIn;
					oDeviceManager.SetNetworkOnline(eSynchronisationSetting);
				}
				// The module-wide refresh runs first, and this control's own refresh runs after
				// it.
				m_oPlugInModule.UpdateControls();
				DisplayUpdateControls();
				Cursor.Current = oDefaultCursor;
			}
			else if ( e.Button == m_oBtnAddDevice )
			{
				oDeviceManager.ShowNetworkAdd_Dialog(true);
				m_oPlugInModule.UpdateControls();
				DisplayUpdateControls();
			}
			else if ( e.Button == m_oBtnEditDevice )
			{
				// Achtung: zur Bearbeitung von Einzel-Abläufen
				if ( m_oLstVDeviceList.SelectedItems.Count > 0 )
				{
					// Only the first selected row is used. The button is enabled only when exactly
					// one row is selected and no recording is running.
					ListViewItem oItem = m_oLstVDeviceList.SelectedItems[0];
					if (oItem != null && oItem.Tag != null && oItem.Tag is SingleSequenz)
						m_oPlugInModule.TabCtrl_Manager.SelectPage((SingleSequenz)oItem.Tag);
				}
			}
			else if ( e.Button == m_oBtnRenameDevice )
			{
				// Every selected row is renamed in turn. An exception from one device is shown in
				// a message box, and the loop goes on with the next one.
				foreach (ListViewItem oItem in m_oLstVDeviceList.SelectedItems)
				{
					if (oItem != null && oItem.Tag != null && oItem.Tag is SingleSequenz)
					{
						SingleSequenz	oSingleSequenz = (SingleSequenz)oItem.Tag;
						try
						{
							// A new name is stored in the module and in the known-device list only
							// when ChangeDeviceName returns true.
							if(oSingleSequenz.Device.ChangeDeviceName() == true)
							{
								PlugInModule.SetDeviceName(oSingleSequenz, oSingleSequenz.Device.DeviceName);
								oDeviceManager.KnownDevices_Update(oSingleSequenz.Device);
							}
						}
						catch (Exception oE)
						{
							MessageBox.Show(oE.Message);
						}
					}
				}
				
				m_oPlugInModule.UpdateControls();
				DisplayUpdateControls();
			}
			else if ( e.Button == m_oBtnDeleteDevice )
			{
				// Translate takes a resource key and a German fallback text. Deletion starts only
				// when the user answers Yes.
				if (DialogResult.Yes == MessageBox.Show((IWin32Window)this,
									PlugInModule.Translate("Device_NetworkCtrl.DlgText1", "Gerät(e) und die damit verbundenen Daten wirklich löschen ?"),
									PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1", "Gerät aus Kamera-Netzwerk entfernen"),
									MessageBoxButtons.YesNo))
				{
					Cursor oDefaultCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;
						
					// The selection is copied into an ArrayList first. DeleteDevice can raise
					// events that remove rows, and enumerating the live collection would then
					// fail.
					foreach (ListViewItem oItem in new System.Collections.ArrayList(m_oLstVDeviceList.SelectedItems))
					{
						SingleSequenz	oSingleSequenz = oItem.Tag as SingleSequenz;
						if (oSingleSequenz != null)
						{
							try
							{
								// A failure is reported per device with its display name, and the
								// remaining devices are still processed.
								oDeviceManager.DeleteDevice(oSingleSequenz.Device);
							}
							catch
							{
								string strMsg = string.Format(
										PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1", "Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."),
										oSingleSequenz.Device.GetDisplayName());
								MessageBox.Show((IWin32Window)this, strMsg,
												PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
												MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
					m_oPlugInModule.UpdateControls();
					DisplayUpdateControls();
					
					// After the deletions the tab control is switched to the network manager page.
					m_oPlugInModule.TabCtrl_Manager.SelectTabPage_NetworkManager();

					Cursor.Current = oDefaultCursor;
				}
			}
			else if ( e.Button == m_oBtnDeleteAllDevices )
			{
				if (DialogResult.Yes == MessageBox.Show((IWin32Window)this,
									PlugInModule.Translate("Device_NetworkCtrl.DlgText1", "Gerät(e) und die damit verbundenen Daten wirklich löschen ?"),
									PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1", "Gerät aus Kamera-Netzwerk entfernen"),
									MessageBoxButtons.YesNo))
				{
					Cursor oDefaultCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;

					// Iterates over a copy of all rows, not only the selected ones, so that rows
					// removed by events during DeleteDevice do not break the loop.
					foreach (ListViewItem oItem in new System.Collections.ArrayList(m_oLstVDeviceList.Items))
					{
						SingleSequenz	oSingleSequenz = oItem.Tag as SingleSequenz;
						if (oSingleSequenz != null)
						{
							try
							{
								oDeviceManager.DeleteDevice(oSingleSequenz.Device);
							}
							catch (Exception oE)
							{
								// Unlike the single-delete branch, this branch also writes the
								// full exception to Trace before showing the message.
								Trace.WriteLine(oE.ToString());
								string strMsg = string.Format(
									PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1", "Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."),
									oSingleSequenz.Device.GetDisplayName());
								MessageBox.Show((IWin32Window)this, strMsg,
												PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
												MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
					m_oPlugInModule.UpdateControls();
					DisplayUpdateControls();
					
					Cursor.Current = oDefaultCursor;
				}
			}

			else if ( e.Button == m_oBtnDeviceManager )
			{
				// Opens the device manager dialog, then refreshes the module and this control.
				oDeviceManager.ShowDeviceManager_Dialog();
				m_oPlugInModule.UpdateControls();
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Gives the Delete key the same confirm-and-delete flow as the Delete button. Afterwards
		/// it refreshes only through the module's UpdateControls and does not switch tabs.
		/// </summary>
		private void m_oLstVDeviceList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			DeviceManager	oDeviceManager = ActiveDeviceManager;
			if( oDeviceManager == null )
				return;

			// e.Handled is checked so that a key already handled elsewhere does not start a second
			// delete prompt. While recording the key deletes nothing, as the Delete button is
			// disabled then.
			if (e != null && !e.Handled && e.KeyCode == Keys.Delete && (ActiveMultiSequenz == null || !ActiveMultiSequenz.IsMultiSequenzRecording))
			{
				if (DialogResult.Yes == MessageBox.Show((IWin32Window)this,
					PlugInModule.Translate("Device_NetworkCtrl.DlgText1", "Gerät(e) und die damit verbundenen Daten wirklich löschen ?"),
					PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1", "Gerät aus Kamera-Netzwerk entfernen"),
					MessageBoxButtons.YesNo))
				{
					Cursor oDefaultCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;

					// A copy of the selection, for the same reason as in the toolbar delete
					// branch.
					foreach (ListViewItem oItem in new System.Collections.ArrayList(m_oLstVDeviceList.SelectedItems))
					{
						SingleSequenz	oSingleSequenz = oItem.Tag as SingleSequenz;
						if (oSingleSequenz != null)
						{
							try
							{
								oDeviceManager.DeleteDevice(oSingleSequenz.Device);
							}
							catch
							{
								string strMsg = string.Format(
									PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1", "Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."),
									oSingleSequenz.Device.GetDisplayName());
								MessageBox.Show((IWin32Window)this, strMsg,
												PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
												MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
					m_oPlugInModule.UpdateControls();

					Cursor.Current = oDefaultCursor;
				}
			}
		}

		/// <summary>
		/// strFamilyPath is not used here. The five column widths come from the module's
		/// Preferences object, and nothing changes when the module or its Preferences is null.
		/// </summary>
		public override void LoadPreferences(string strFamilyPath)
		{
			if (m_oPlugInModule == null) return;

			Preferences oPreferences = m_oPlugInModule.Preferences;
			if (oPreferences != null)
			{
				m_oColDeviceName.Width			= oPreferences.Device_NetworkCtrl_ColDeviceName_Width;
				m_oColIP_Address.Width			= oPreferences.Device_NetworkCtrl_ColIP_Address_Width;
				m_oColStatus.Width				= oPreferences.Device_NetworkCtrl_ColStatus_Width;
				m_oColApplicationVersion.Width	= oPreferences.Device_NetworkCtrl_ColApplicationVersion_Width;
				m_oColApplicationTypeName.Width = oPreferences.Device_NetworkCtrl_ColApplicationTypeName_Width;
			}
		}

		/// <summary>
		/// The counterpart of LoadPreferences: it writes the current width of each of the five
		/// columns back to the same Preferences properties.
		/// </summary>
		public override void SavePreferences(string strFamilyPath)
		{
			if (m_oPlugInModule == null) return;

			Preferences oPreferences = m_oPlugInModule.Preferences;
			if (oPreferences != null)
			{
				oPreferences.Device_NetworkCtrl_ColDeviceName_Width		  = m_oColDeviceName.Width;
				oPreferences.Device_NetworkCtrl_ColIP_Address_Width		  = m_oColIP_Address.Width;
				oPreferences.Device_NetworkCtrl_ColStatus_Width			  = m_oColStatus.Width;
				oPreferences.Device_NetworkCtrl_ColApplicationVersion_Width = m_oColApplicationVersion.Width;
				oPreferences.Device_NetworkCtrl_ColApplicationTypeName_Width = m_oColApplicationTypeName.Width;
			}
		}

		/// <summary>
		/// True while DisplayUpdateControls_Worker is running. It is read and written only under
		/// lock(this).
		/// </summary>
		protected bool m_bDisplayUpdateControls_Active = false;

		/// <summary>
		/// Recording enables or disables most buttons, so a recording change triggers a full
		/// refresh.
		/// </summary>
		protected void OnMultiSequenzRecordingState_Changed(object sender, EventArgs e)
		{
			DisplayUpdateControls();
		}

		/// <summary>
		/// Entry point for every refresh, and it may be called from any thread. It skips early when
		/// a worker is already running. Otherwise it runs the worker synchronously on the UI thread
		/// through Invoke. Exceptions, such as Invoke failing on a control without a handle, are
		/// only traced.
		/// </summary>
		public override void DisplayUpdateControls()
		{
			lock(this)
			{
				if (m_bDisplayUpdateControls_Active)
					return;
			}
			try	
			{
				if (InvokeRequired)
					Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
				else
					DisplayUpdateControls_Worker();
			}
			catch (Exception e)
			{
				Trace.WriteLine("DisplayUpdateControls Exception: " + e.ToString());
			}
		}

		/// <summary>
		/// Checks the flag again under the lock, because the check in DisplayUpdateControls and
		/// this call are not atomic. The finally block clears the flag even when an exception is
		/// thrown. Nothing is updated unless both a device manager and an active sequence exist.
		/// </summary>
		protected override void DisplayUpdateControls_Worker()
		{
			lock(this)
			{
				if (m_bDisplayUpdateControls_Active)
				{
					Thread.Sleep(1);
					return;
				}
				m_bDisplayUpdateControls_Active = true;
			}
			try
			{
				DeviceManager	oDeviceManager = ActiveDeviceManager;
				MultiSequenz	oActiveMultiSequenz = ActiveMultiSequenz;
				
				if( oDeviceManager != null && oActiveMultiSequenz != null )
				{
					SuspendLayout();
					
					// The selection count is read once, so every button below is judged against
					// the same number.
					int	iSelectedItemCount	= m_oLstVDeviceList.SelectedItems.Count;
					
					switch (oDeviceManager.NetworkState)
					{
						case eDeviceManager_NetworkState.Online:
							// The parent tab icon follows the network state. Online and Empty
							// both use image 1, and Offline uses image 2.
							if (Parent is TabPage)
								((TabPage)Parent).ImageIndex = (int) eTabCtrlImageIndex.Network_Online;

							// Online: the toggle is shown pushed, with the disconnect text and
							// image 7. Offline uses image 8 and an unpushed toggle.
							m_oBtnOnlineOfflineDevice.Enabled	= true;
							m_oBtnOnlineOfflineDevice.Pushed	= true;
							m_oBtnOnlineOfflineDevice.Text		= PlugInModule.Translate("CommonTitle.Disconnect", "Netzwerk trennen");
							m_oBtnOnlineOfflineDevice.ImageIndex = 7;
							// Add and Rename are enabled only when no recording is running, and
							// Rename also needs at least one selected row.
							if (!oActiveMultiSequenz.IsMultiSequenzRecording)
							{
								m_oBtnAddDevice.Enabled				= true;
								if (iSelectedItemCount >= 1)
									m_oBtnRenameDevice.Enabled = true;
								else
									m_oBtnRenameDevice.Enabled = false;
							}
							else
							{
								m_oBtnAddDevice.Enabled				= false;
								m_oBtnRenameDevice.Enabled			= false;
							}
							break;

						case eDeviceManager_NetworkState.Offline:
							if (Parent is TabPage)
								((TabPage)Parent).ImageIndex = (int) eTabCtrlImageIndex.Network_Offline;
							m_oBtnOnlineOfflineDevice.Enabled	= true;
							m_oBtnOnlineOfflineDevice.Pushed	= false;
							m_oBtnOnlineOfflineDevice.Text		= PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");
							m_oBtnOnlineOfflineDevice.ImageIndex = 8;
							// The Offline case leaves Add's Enabled state as the previous refresh
							// set it.
							m_oBtnRenameDevice.Enabled			= false;
							break;

						case eDeviceManager_NetworkState.Empty:
							if (Parent is TabPage)
								((TabPage)Parent).ImageIndex = (int) eTabCtrlImageIndex.Network_Online;

							// The state is Empty, so the connect toggle is disabled and the user
							// cannot switch the network state.
							m_oBtnOnlineOfflineDevice.Enabled	= false;
							m_oBtnAddDevice.Enabled				= true;
							m_oBtnRenameDevice.Enabled			= false;
							break;


					}

					// Alle Tool-Buttons, die eine Geräteselektion (Listbox) benötigen.
					if ( iSelectedItemCount == 1 && !oActiveMultiSequenz.IsMultiSequenzRecording )
						m_oBtnEditDevice.Enabled = true;
					else
						m_oBtnEditDevice.Enabled = false;
						
					if ( iSelectedItemCount >= 1 && !oActiveMultiSequenz.IsMultiSequenzRecording )
						m_oBtnDeleteDevice.Enabled = true; 
					else
						m_oBtnDeleteDevice.Enabled = false;
						
					// This count is taken before UpdateLstbDeviceList runs further down, so it
					// reflects the rows as they were before this refresh.
					if ( m_oLstVDeviceList.Items.Count > 0 && !oActiveMultiSequenz.IsMultiSequenzRecording )
						m_oBtnDeleteAllDevices.Enabled = true;
					else
						m_oBtnDeleteAllDevices.Enabled = false;

					// Networkstatus-Anzeige
					if (ActiveDeviceManager.ReconnectNetwork_AfterCommunicationError_Count == 0)
						m_oLblNetworkCtrlStatus.Text = "";
					else
						m_oLblNetworkCtrlStatus.Text = PlugInModule.Translate("Device_NetworkCtrl.NumberOfReconnectsSinceStart", "Anzahl der Wiederverbindungen aufgrund von Kommunikationsproblemen seit Start: ") + ActiveDeviceManager.ReconnectNetwork_AfterCommunicationError_Count.ToString();

					
					// The menu and the list are synced after the button states are set, and still
					// inside SuspendLayout.
					UpdateKnownDeviceMenu();
					UpdateLstbDeviceList();
					
					ResumeLayout();
					Update();

					// Called last, after layout has resumed and the control has been repainted.
					DisplayUpdate_Raise();
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("DisplayUpdateControls_Worker UpdateRecordList Exception: " + e.ToString());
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
		/// Re-entrancy flag for the known-device menu, used in the same way as
		/// m_bDisplayUpdateControls_Active.
		/// </summary>
		protected bool m_bUpdateKnownDeviceMenu_InProgress = false;
		/// <summary>
		/// Skips when a menu update is already running. Otherwise it runs the worker on the UI
		/// thread through Invoke and traces any exception.
		/// </summary>
		protected void UpdateKnownDeviceMenu()
		{
			lock(this)
			{
				if (m_bUpdateKnownDeviceMenu_InProgress)
					return;
			}
			try	
			{
				if (InvokeRequired)
					Invoke(new MethodInvoker(UpdateKnownDeviceMenu_Worker));
				else
					UpdateKnownDeviceMenu_Worker();
			}
			catch (Exception e)
			{
				Trace.WriteLine("UpdateKnownDeviceMenu Exception: " + e.ToString());
			}
		}

		/// <summary>
		/// Rebuilds the Add button's drop-down from scratch with the known devices that are not yet
		/// in the network. There is one entry per display name.
		/// </summary>
		protected void UpdateKnownDeviceMenu_Worker()
		{
			lock(this)
			{
				if (m_bUpdateKnownDeviceMenu_InProgress)
					return;
				m_bUpdateKnownDeviceMenu_InProgress = true;
			}
			try
			{
				if (m_oMnuKnownDeviceList != null)
				{
					string		strDeviceName		= "";
					bool		bIsAlreadyInMenu	= false;
					MenuItem	oExistingMenu		= null;

					// Because the menu is cleared first, the duplicate check below can only match
					// entries added earlier in this same pass.
					m_oMnuKnownDeviceList.MenuItems.Clear();
					
					foreach (IDevice_NetworkProperties	oKnownDevice in m_oPlugInModule.Preferences.KnownDeviceList)
					{
						bool bIsInNetwork = false;

						// With no active sequence, bIsInNetwork stays false and every known device
						// is offered.
						MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;	
						if (oActiveMultiSequenz != null )
							bIsInNetwork = oActiveMultiSequenz.DeviceManager.IsDeviceInNetwork(oKnownDevice);

						strDeviceName = oKnownDevice.GetDisplayName();
						bIsAlreadyInMenu = false;
						foreach(MenuItem oItem in m_oMnuKnownDeviceList.MenuItems)
						{
							if (oItem != null && oItem.Text == strDeviceName)
							{
								bIsAlreadyInMenu = true;
								oExistingMenu = oItem;
							}
						}

						// Example: known devices A (not in the network) followed by a device with
						// the same display name that is in the network. The first adds an entry
						// "A", the second finds it and removes it, so "A" is not offered.
						if (bIsInNetwork == false && bIsAlreadyInMenu == false)
						{
							MenuItem oMenu = new MenuItem(strDeviceName, new EventHandler(OnAddKnownDevice));
							m_oMnuKnownDeviceList.MenuItems.Add(oMenu);
						}
						else if (bIsInNetwork == true && bIsAlreadyInMenu == true)
						{
							if ((bIsAlreadyInMenu == true) && (oExistingMenu != null))
							{
								m_oMnuKnownDeviceList.MenuItems.Remove(oExistingMenu);
							}
						}
					}

					// With no entries the button becomes a plain push button. A click on it then
					// goes only to the add dialog.
					if (m_oMnuKnownDeviceList.MenuItems.Count > 0)
						m_oBtnAddDevice.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
					else
						m_oBtnAddDevice.Style = System.Windows.Forms.ToolBarButtonStyle.PushButton;
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("UpdateKnownDeviceMenu_Worker Exception: " + e.ToString());
			}
			finally
			{
				lock(this)
				{
					m_bUpdateKnownDeviceMenu_InProgress = false;
				}
			}
		}


		/// <summary>
		/// Resolves the clicked entry by comparing its text with each known device's display name.
		/// The loop stops at the first match, so among devices with the same name the earliest one
		/// is added. Nothing happens without an active sequence.
		/// </summary>
		private void OnAddKnownDevice(Object sender, EventArgs e)
		{
			if (sender is MenuItem)
			{
				MultiSequenz	oActiveMultiSequenz = ActiveMultiSequenz;

				if( oActiveMultiSequenz != null )
				{
					Cursor oDefaultCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;
						
					MenuItem oMenu = (MenuItem)sender;

					// Zum Hinzufuegen per Name Liste ueber Known Devices durchsuchen
					bool bDeviceFound = false;
					for (int i = 0; (bDeviceFound == false) && (i < m_oPlugInModule.Preferences.KnownDeviceList.Count);i++)
					{
						IDevice_NetworkProperties oKnownDevice = m_oPlugInModule.Preferences.KnownDeviceList[i];
						string strDeviceName = oKnownDevice.GetDisplayName();
						
						if (strDeviceName == oMenu.Text)
						{
							bDeviceFound = true;
							
							// Added to the device manager of the active sequence, followed by a
							// module-wide refresh.
							oActiveMultiSequenz.DeviceManager.AddDevice(oKnownDevice);
							m_oPlugInModule.UpdateControls();
						}
					}

					Cursor.Current = oDefaultCursor;
				}
			}
		}
		
		/// <summary>
		/// Same pattern as UpdateKnownDeviceMenu: an early skip under the lock, then the worker on
		/// the UI thread, with exceptions traced.
		/// </summary>
		private void UpdateLstbDeviceList()
		{
			lock(this)
			{
				if (m_bUpdateLstb_InProgress)
					return;
			}
			try	
			{
				if (InvokeRequired)
					Invoke(new MethodInvoker(UpdateLstbDeviceList_Worker));
				else
					UpdateLstbDeviceList_Worker();
			}
			catch (Exception e)
			{
				Trace.WriteLine("UpdateLstbDeviceList Exception: " + e.ToString());
			}
		}

		protected bool m_bUpdateLstb_InProgress = false;
		/// <summary>
		/// Syncs the list rows with the active sequence's SingleSequenzList, matching rows to
		/// sequences by reference through each row's Tag. Pass one removes rows whose sequence is
		/// gone. Pass two updates or adds a row for each sequence that has a device. The control is
		/// repainted only if something actually changed.
		/// </summary>
		protected void UpdateLstbDeviceList_Worker()
		{
			lock(this)
			{
				if (m_bUpdateLstb_InProgress)
					return;
				m_bUpdateLstb_InProgress = true;
			}
			try
			{
				MultiSequenz	oActiveMultiSequenz = ActiveMultiSequenz;

				if( oActiveMultiSequenz != null )
				{
					m_oLstVDeviceList.SuspendLayout();
					
					bool		bChanged	= false;
					int			iMultiSequenzIndex;
					int			iSingleSequenzIndex;

					// Erster Pass: veraltete Eintraege entfernen.
					for( int iIndex = m_oLstVDeviceList.Items.Count-1; iIndex >= 0; iIndex-- )
					{
						ListViewItem	oListViewItem = m_oLstVDeviceList.Items[iIndex];
						
						if( oListViewItem != null )
						{
							bool			bFoundIndex		= false;

							for( iMultiSequenzIndex = 0; (iMultiSequenzIndex < oActiveMultiSequenz.SingleSequenzList.Count)
								&& (bFoundIndex == false); iMultiSequenzIndex++ )
							{
								if (oListViewItem.Tag == oActiveMultiSequenz.SingleSequenzList[iMultiSequenzIndex])
									bFoundIndex = true;
							}

							if( bFoundIndex == false )
							{
								if( m_oLstVDeviceList.Items.Contains( oListViewItem ) == true )
								{
									m_oLstVDeviceList.Items.Remove(oListViewItem);
									bChanged = true;
								}
							}
							
						}
					}
					
					// Zweiter Pass: neue Eintraege anlegen.
					for( iSingleSequenzIndex = 0; iSingleSequenzIndex < oActiveMultiSequenz.SingleSequenzList.Count;
						iSingleSequenzIndex++ )
					{
						SingleSequenz	oSingleSequenz = oActiveMultiSequenz.SingleSequenzList[iSingleSequenzIndex];
						
						if( oSingleSequenz != null )
						{
							bool bHasDevice = false;
							if (oSingleSequenz.Device != null)
								bHasDevice = true;
							else
								bHasDevice = false;

							if (bHasDevice == true)
 							{
								IDevice oDevice = oSingleSequenz.Device;

								// Offline devices show the translated "disconnected" text, or an
								// empty string when the module is null. Online devices show their
								// status text, with the error detail appended when the status is
								// not OK_Online and the detail is non-empty: status S with detail
								// D gives "S (D)".
								string strDeviceStatus = "";
								if (oDevice.DeviceOnline == false)
								{
									if (PlugInModule != null)
										strDeviceStatus = PlugInModule.Translate("Status.Disconneced", "Getrennet");
								}
								else
								{
									strDeviceStatus = oDevice.DeviceStatus_GetString(oDevice.DeviceStatus);
									if (oDevice.DeviceStatus != eDevice_DeviceStatus.OK_Online)
									{
										string strDeviceStatus_ErrorDetail;
										strDeviceStatus_ErrorDetail = oDevice.DeviceStatus_ErrorCode_GetString(oDevice.DeviceStatus_ErrorCode);
										if (strDeviceStatus_ErrorDetail.Length > 0)
											strDeviceStatus = strDeviceStatus + " (" + strDeviceStatus_ErrorDetail + ")";
									}
								}

								bool bItemAlreadyInList = false;
								
								for (int iListIndex = 0; iListIndex < m_oLstVDeviceList.Items.Count; iListIndex++)
								{
									ListViewItem oItem = m_oLstVDeviceList.Items[iListIndex];
									if (oItem.Tag == oSingleSequenz)
									{
										bItemAlreadyInList = true;

										// StateImageIndex picks image 0 for online and image 1 for
										// offline from the item-state image list.
										if (oDevice.DeviceOnline == true)
											oItem.StateImageIndex = 0;
										else
											oItem.StateImageIndex = 1;

										// SubItems[0] is the row's own text. Indexes 0 to 4 follow
										// the column order: name, address, status, type name,
										// firmware. A missing column is appended, and an existing
										// one is written only when its text differs.
										if (oItem.SubItems.Count > 0)
										{
											if (oItem.SubItems[0].Text != oDevice.DeviceName)
											{
												oItem.SubItems[0].Text = oDevice.DeviceName;
												bChanged = true;
											}
										}
										else
										{
											oItem.SubItems.Add(oDevice.DeviceName);
											bChanged = true;
										}


										if (oItem.SubItems.Count > 1)
										{
											if (oItem.SubItems[1].Text != oDevice.GetDisplayAddress())
											{
												oItem.SubItems[1].Text = oDevice.GetDisplayAddress();
												bChanged = true;
											}
										}
										else
										{
											oItem.SubItems.Add(oDevice.GetDisplayAddress());
											bChanged = true;
										}

										if (oItem.SubItems.Count > 2)
										{
											if (oItem.SubItems[2].Text != strDeviceStatus)
											{
												oItem.SubItems[2].Text = strDeviceStatus;
												bChanged = true;
											}
										}
										else
										{
											oItem.SubItems.Add(strDeviceStatus);
											bChanged = true;
										}

										if (oItem.SubItems.Count > 3)
										{
											if (oItem.SubItems[3].Text != oDevice.ApplicationTypeName)
											{
												oItem.SubItems[3].Text = oDevice.ApplicationTypeName;
												bChanged = true;
											}
										}
										else
										{
											oItem.SubItems.Add(oDevice.ApplicationTypeName);
											bChanged = true;
										}

										if (oItem.SubItems.Count > 4)
										{
											if (oItem.SubItems[4].Text != oDevice.GetApplicationVersion())
											{
												oItem.SubItems[4].Text = oDevice.GetApplicationVersion();
												bChanged = true;
											}
										}
										else
										{
											oItem.SubItems.Add(oDevice.GetApplicationVersion());
											bChanged = true;
										}
									}
								}

								if (bItemAlreadyInList == false)
								{
									// New rows are appended at the end, so a newly added device
									// shows up last whatever its position in SingleSequenzList.
									ListViewItem oListViewItem = new ListViewItem(oDevice.DeviceName);
									oListViewItem.Tag = oSingleSequenz;
									
									if (oSingleSequenz.Device.DeviceOnline == true)
										oListViewItem.StateImageIndex = 0;
									else
										oListViewItem.StateImageIndex = 1;
									
									oListViewItem.SubItems.Add(oDevice.GetDisplayAddress());
									oListViewItem.SubItems.Add(strDeviceStatus);
									oListViewItem.SubItems.Add(oDevice.ApplicationTypeName);
									oListViewItem.SubItems.Add(oDevice.GetApplicationVersion());
									
									m_oLstVDeviceList.Items.Add(oListViewItem);
									bChanged = true;
								}
							}
						}
					}
					m_oLstVDeviceList.ResumeLayout();
					if (bChanged == true)
						m_oLstVDeviceList.Update();
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + e.ToString());
				// The ResumeLayout inside the try may have been skipped by the exception, so it is
				// repeated here to balance the SuspendLayout.
				m_oLstVDeviceList.ResumeLayout();
			}
			finally
			{
				lock(this)
				{
					m_bUpdateLstb_InProgress = false;
				}
			}
		}

		/// <summary>
		/// True while a communication error is being handled. Guarded by lock(this).
		/// </summary>
		bool m_bProcessingNetworkCommunicationError = false;
		private void Device_NetworkCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible == true)
			{
				// Column texts set while hidden (language change) are drawn only after the list's header is redrawn
				m_oLstVDeviceList.BeginUpdate(); m_oLstVDeviceList.EndUpdate();
				// Brings button states and rows up to date with changes that happened while the
				// control was hidden.
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Order matters: texts are translated first, then the handlers are attached now that
		/// Parent is available, then the first refresh runs.
		/// </summary>
		private void Device_NetworkCtrl_Load(object sender, System.EventArgs e)
		{
			Translate();
			AddEventHandlers();
			DisplayUpdateControls();
		}

		/// <summary>
		/// Lets Invoke pass the event arguments to NetworkCommunicationError on the UI thread.
		/// </summary>
		private delegate void NetworkCommunicationErrorInvoker(DeviceManager_EventArgs e);
		/// <summary>
		/// The event may come from another thread, so it is forwarded synchronously to the UI
		/// thread. Only the exception message is traced.
		/// </summary>
		protected virtual void OnNetworkCommunicationError(Object sender, DeviceManager_EventArgs e)
		{
			try
			{
				if( InvokeRequired )
				{
					object[] oParams = { e };
					Invoke(new NetworkCommunicationErrorInvoker(NetworkCommunicationError), oParams);
				}
				else
				{
					NetworkCommunicationError(e);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("OnNetworkCommunicationError: " + ex.Message);
			}
		}

		/// <summary>
		/// An error reported while another one is being handled, including one raised from inside
		/// the reconnect call, is dropped and not queued. The network page is shown first, then the
		/// reconnect runs, then both refreshes.
		/// </summary>
		private void NetworkCommunicationError(DeviceManager_EventArgs oCommunicationErrorArgs)
		{
			lock(this)
			{
				if (m_bProcessingNetworkCommunicationError == true)
					return;
				m_bProcessingNetworkCommunicationError = true;
			}
			try
			{
				PlugInModule.TabCtrl_Manager.SelectTabPage_NetworkManager();
				ActiveDeviceManager.ReconnectNetwork_AfterCommunicationError(oCommunicationErrorArgs);
				
				PlugInModule.UpdateControls();
				DisplayUpdateControls();
			}
			catch (Exception e)
			{
				Trace.WriteLine("NetworkCommunicationError: " + e.Message);
			}
			finally
			{
				lock(this)
				{
					m_bProcessingNetworkCommunicationError = false;
				}
			}
		}

		/// <summary>
		/// A change in network state affects the tab icon and every button, so it triggers a full
		/// refresh.
		/// </summary>
		public override void OnNetworkStateChanged(Object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}



		/// <summary>
		/// Only the rows are synced here. The button states are left until the next full refresh.
		/// </summary>
		public override void OnDeviceAddedToNetwork(Object sender, DeviceManager_EventArgs e)
		{
			UpdateLstbDeviceList();
		}


		/// <summary>
		/// A change to the network list triggers a full refresh, including the known-device menu
		/// and the rows.
		/// </summary>
		public override void OnNetworkListChanged(Object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}


		/// <summary>
		/// A status change triggers a full refresh, so the row's status column and the image are
		/// rewritten.
		/// </summary>
		public void OnDeviceStatusChanged(Object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}

		/// <summary>
		/// Only the rows are synced here. The stale row is dropped in the worker's first pass.
		/// </summary>
		public override void OnDeviceRemovedFromNetwork(Object sender, DeviceManager_EventArgs e)
		{
			UpdateLstbDeviceList();
		}

		/// <summary>
		/// Edit, Rename, Delete and Delete All depend on the selection count, so a selection change
		/// triggers a refresh.
		/// </summary>
		private void m_oLstVDeviceList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
		}

		private void m_oLstVDeviceList_DoubleClick(object sender, System.EventArgs e)
		{
			#region gewählten Ablauf bearbeiten
			// SelectPage is called for every selected row, one after another.
			foreach (ListViewItem oItem in m_oLstVDeviceList.SelectedItems)
			{
				if (oItem != null && oItem.Tag != null && oItem.Tag is SingleSequenz)
					m_oPlugInModule.TabCtrl_Manager.SelectPage((SingleSequenz)oItem.Tag);
			}
			#endregion
		}
		#region LanguageChangeHandling
		public virtual void OnLanguageChanged(Object sender, EventArgs e )
		{
			// The deferred refresh needs a window handle, because BeginInvoke requires one.
			Translate();
			// the devices' tables change language after this handler: their status texts follow then
			if (IsHandleCreated) BeginInvoke(new MethodInvoker(DisplayUpdateControls));
		}

		/// <summary>
		/// Re-reads every toolbar and column text from the module's translations, and does nothing
		/// when the module is null.
		/// </summary>
		protected void Translate()
		{
			if (PlugInModule != null)
			{
				// The toggle always gets the connect text here. The DisplayUpdateControls call at
				// the end sets it back to the text that matches the current network state.
				m_oBtnOnlineOfflineDevice.Text = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");

				m_oBtnAddDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnAddDevice", "Hinzufügen");
				m_oBtnRenameDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnRenameDevice", "Umbenennen");
				m_oBtnEditDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnEditDevice", "Einstellen");
				m_oBtnDeleteDevice.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeleteDevice", "Löschen");
				m_oBtnDeleteAllDevices.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeleteAllDevices", "Alle löschen");
				m_oBtnDeviceManager.Text = PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeviceManager", "Gerätemanager");
				// Lays the toolbar out again after its button texts have changed.
				m_oToolBar.PerformLayout();
				
				m_oColDeviceName.Text				= PlugInModule.Translate("CommonTitle.DeviceName", "Gerätename");
				m_oColIP_Address.Text				= PlugInModule.Translate("CommonTitle.Address", "Netzwerkadresse");
				m_oColStatus.Text					= PlugInModule.Translate("CommonTitle.Status", "Status");
				m_oColApplicationTypeName.Text		= PlugInModule.Translate("CommonTitle.ApplicationTypeName", "Bezeichnung");
				m_oColApplicationVersion.Text		= PlugInModule.Translate("CommonTitle.ApplicationVersion", "Firmware");

				// Rewrites the state-dependent texts, such as the toggle label and the reconnect
				// count, in the new language.
				DisplayUpdateControls();
			}
		}
		#endregion
	}
}
