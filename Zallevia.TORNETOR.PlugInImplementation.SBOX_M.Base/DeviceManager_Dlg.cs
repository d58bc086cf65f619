/*
 * Modal dialog that lists devices found on the network and runs password, network and firmware
 * services on the selected one. The constructor stores the DeviceManager, builds the controls,
 * registers help support, translates texts and sets button states; Load then runs a search whose
 * results fill m_oNetworkPropertyList, and UpdateLstbDeviceList rebuilds the ListView from that
 * list, tagging each row with its IDevice_NetworkProperties. Toolbar clicks read the selected
 * row's tag, hand it to DeviceManager service methods and search again afterwards. With no row
 * selected, the network and firmware buttons can instead pick a device by its boot. For network
 * settings, DoChangeNetworkSettings then connects through a FirmwareList, reads two flash
 * configuration blocks, lets the user edit the decoded values, patches them back into the blocks
 * and downloads them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Button states and list rows follow m_oNetworkPropertyList and the current selection; the
	/// only device connection the form opens itself is the FirmwareList inside
	/// DoChangeNetworkSettings.
	/// </summary>
	public class DeviceManager_Dlg : Form
	{
		#region private members
		// brief: normal private vars
		// <attribute test="member" name="description" value="normal private vars" />
		private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>
		/// All toolbar buttons go through the single ButtonClick handler, which tells them apart by
		/// comparing references with these fields.
		/// </summary>
		private System.Windows.Forms.ToolBar m_oToolBar;
		private ToolBarButton_Named m_oBtnChangePassword;
		private ToolBarButton_Named m_oBtnChangeNetwork;
		private ToolBarButton_Named m_oBtnChangeFirmware;
		/// <summary>
		/// Drop-down menu of the firmware button; each of its three items calls
		/// m_oMnuItemFirmware_Click, which picks the service by storing the clicked item in
		/// m_oMnuItemFirmwareService.
		/// </summary>
		private System.Windows.Forms.ContextMenu m_oMnuFirmware;
		private System.Windows.Forms.MenuItem m_oMnuItemChangeFirmware;
		private System.Windows.Forms.MenuItem m_oMnuItemBackupFirmware;
		private System.Windows.Forms.MenuItem m_oMnuItemDownloadAddIn;
		private System.Windows.Forms.MenuItem m_oMnuItemFirmwareService = null;	// item of the firmware button's menu being run (null: the button)
		private ToolBarButton_Named m_oBtnFindAddDevice;
		private ToolBarButton_Named m_oBtnAddDeviceManually;
		private ToolBarButton_Named m_oBtnFindAddDeviceProperties;
		/// <summary>
		/// Separators carry no action; no branch of ButtonClick matches them, so clicks on them do
		/// nothing.
		/// </summary>
		private ToolBarButton_Named m_oBtnSeparator1;
		private ToolBarButton_Named m_oBtnSeparator2;

		private System.Windows.Forms.Label m_oLblInfo;
		/// <summary>
		/// When checked, UpdateLstbDeviceList also shows devices that report they are not
		/// connectable; toggling it rebuilds the rows.
		/// </summary>
		private System.Windows.Forms.CheckBox m_oCBDisplayAll;

		// <attribute test="member" name="description" value="Listbox for Device-Items" />
		private System.Windows.Forms.ColumnHeader m_oColStatus;
		private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
		private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
		private System.Windows.Forms.ColumnHeader m_oColNetworkName;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColIP_Address;
		/// <summary>
		/// Its DialogResult of OK closes the dialog; with ControlBox off the title bar has no close
		/// button, so this is how the form is left.
		/// </summary>
		private System.Windows.Forms.Button m_oBtnOKClose;
		/// <summary>
		/// Each row's Tag holds the IDevice_NetworkProperties it shows; button handlers read the
		/// selection through that Tag and ignore rows whose Tag is of another type.
		/// </summary>
		private System.Windows.Forms.ListView m_oLstVNetworkList;

		// <attribute test="member" name="description" value="Controls needed for form design" />
		private System.Windows.Forms.ImageList m_oImgListToolbar;
		private System.Windows.Forms.Panel m_oPnlNetworkList;
		private System.Windows.Forms.Panel m_oPnlButtons;

		/// <summary>
		/// Filled only by FindAdd and by the manual-add branch, both of which use Contains to keep
		/// an entry from appearing twice.
		/// </summary>
		private Device_NetworkPropertyList m_oNetworkPropertyList;	// List of devices found by Ethernet-Interface

		/// <summary>
		/// Never null after construction, since the constructor throws on a null argument.
		/// </summary>
		private DeviceManager m_oDeviceManager;

		/// <summary>
		/// Guard flag: a call to UpdateLstbDeviceList made while a rebuild is running returns at
		/// once instead of clearing the list mid-loop.
		/// </summary>
		protected bool m_bUpdateLstb_InProgress = false;

		// <attribute test="function" name="description" value="Contructor of Class" />
		// <attribute test="function" name="param" value="DeviceManager" />
		public DeviceManager_Dlg(DeviceManager oDeviceManager)
		{
			// <attribute test="argument" name="oDeviceManager" value="value of DeviceManager" />
			if (oDeviceManager == null)
			{
				// Rejecting null here lets the rest of the dialog call DeviceManager members
				// without checks.
				throw new ArgumentNullException("DeviceManager oDeviceManager","DeviceManager_Dlg(): Contructor was called with null reference");
			}

			// <attribute test="member" name="m_oDeviceManager" value="argument DeviceManager is stored in member element" />
			m_oDeviceManager = oDeviceManager;

			//
			// Required for Windows Form Designer support
			//
			m_oNetworkPropertyList = new Device_NetworkPropertyList();
			// The list must exist before InitializeComponent and the UpdateControls call below,
			// which iterates it; it is still empty here, so the first rebuild shows no rows until
			// Load runs a search.
			InitializeComponent();

			// -----------------------------------------
			// Set names for inbuild controls
			// -----------------------------------------
			// <attribute test="call" name="call" value="(in order of appearance in the source code)" />
			m_oBtnChangePassword.Name = "m_oBtnChangePassword";
			// The designer code sets every ToolBarButton_Named Name to an empty string, so the
			// real names are assigned here, after InitializeComponent.
			m_oBtnChangeNetwork.Name = "m_oBtnChangeNetwork";
			m_oBtnChangeFirmware.Name = "m_oBtnChangeFirmware";
			m_oBtnFindAddDevice.Name = "m_oBtnFindAddDevice";
			m_oBtnAddDeviceManually.Name = "m_oBtnAddDeviceManually";
			m_oBtnFindAddDeviceProperties.Name = "m_oBtnFindAddDeviceProperties";
			m_oBtnSeparator1.Name = "m_oBtnSeparator1";
			m_oBtnSeparator2.Name = "m_oBtnSeparator2";
			
			// ----------------------------------------------------------
			// Add me to the help host as help provider
			// ----------------------------------------------------------
			m_oDeviceManager.AddHelpSupport(this);

			// ------------------------------------
			// set user interface language
			// ------------------------------------
			// <attribute test="call" name="call" value="(in order of appearance in the source code)" />
			Translate();

			// ------------------------------------
			// Init Controls
			// ------------------------------------
			// <attribute test="call" name="call" value="(in order of appearance in the source code)" />
			UpdateControls(true);
		}

		/// <summary>
		/// Help support is removed before the base dispose; the host is found by casting
		/// DeviceManager to IHelp_Host_V0102, and when that cast fails only a trace line is
		/// written.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// ----------------------------------------------------------
			// Remove me from the help host
			// ----------------------------------------------------------
			IHelp_Host_V0102 iHelp_Host_V0102 = this.DeviceManager as IHelp_Host_V0102;
			if (iHelp_Host_V0102 != null)
			{
				iHelp_Host_V0102.RemoveHelpSupport(this);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}

			// Designer components are released only on explicit disposal, while the help removal
			// above runs in either case.
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		// <attribute test="function" name="description" value="Intialise controls" />
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceManager_Dlg));
			this.m_oLblInfo = new System.Windows.Forms.Label();
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnFindAddDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnFindAddDeviceProperties = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnSeparator1 = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnAddDeviceManually = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnSeparator2 = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnChangePassword = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnChangeNetwork = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnChangeFirmware = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oImgListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oPnlButtons = new System.Windows.Forms.Panel();
			this.m_oLstVNetworkList = new System.Windows.Forms.ListView();
			this.m_oColDeviceName = new System.Windows.Forms.ColumnHeader();
			this.m_oColIP_Address = new System.Windows.Forms.ColumnHeader();
			this.m_oColStatus = new System.Windows.Forms.ColumnHeader();
			this.m_oColNetworkName = new System.Windows.Forms.ColumnHeader();
			this.m_oColApplicationTypeName = new System.Windows.Forms.ColumnHeader();
			this.m_oColApplicationVersion = new System.Windows.Forms.ColumnHeader();
			this.m_oPnlNetworkList = new System.Windows.Forms.Panel();
			this.m_oCBDisplayAll = new System.Windows.Forms.CheckBox();
			this.m_oPnlButtons.SuspendLayout();
			this.m_oPnlNetworkList.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oLblInfo
			// 
			this.m_oLblInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oLblInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oLblInfo.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_oLblInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oLblInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oLblInfo.Name = "m_oLblInfo";
			this.m_oLblInfo.Size = new System.Drawing.Size(808, 51);
			this.m_oLblInfo.TabIndex = 0;
			this.m_oLblInfo.Text = "Im Gerätemanager können Sie Netzwerk- und Firmware nahe Eigenschaften des ausgewä" +
				"hlten Gerätes ändern. Beachten Sie, dass Ihre Änderungen unter Umständen weitr" +
				"eichende Auswirkungen haben.";
			this.m_oLblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oToolBar
			// 
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                          this.m_oBtnFindAddDevice,
                                                                                          this.m_oBtnFindAddDeviceProperties,
                                                                                          this.m_oBtnSeparator1,
                                                                                          this.m_oBtnAddDeviceManually,
                                                                                          this.m_oBtnSeparator2,
                                                                                          this.m_oBtnChangePassword,
                                                                                          this.m_oBtnChangeNetwork,
                                                                                          this.m_oBtnChangeFirmware});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgListToolbar;
			this.m_oToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 51);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(808, 49);
			this.m_oToolBar.TabIndex = 1;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// m_oBtnFindAddDevice
			// 
			this.m_oBtnFindAddDevice.ImageIndex = 0;
			this.m_oBtnFindAddDevice.Name = "";
			this.m_oBtnFindAddDevice.Text = "Suchen";
			// 
			// m_oBtnFindAddDeviceProperties
			// 
			this.m_oBtnFindAddDeviceProperties.ImageIndex = 0;
			this.m_oBtnFindAddDeviceProperties.Name = "";
			this.m_oBtnFindAddDeviceProperties.Text = "Einstellungen";
			// 
			// m_oBtnSeparator1
			// 
			this.m_oBtnSeparator1.Name = "";
			this.m_oBtnSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_oBtnAddDeviceManually
			// 
			this.m_oBtnAddDeviceManually.ImageIndex = 1;
			this.m_oBtnAddDeviceManually.Name = "";
			this.m_oBtnAddDeviceManually.Text = "Manuell";
			// 
			// m_oBtnSeparator2
			// 
			this.m_oBtnSeparator2.Name = "";
			this.m_oBtnSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_oBtnChangePassword
			// 
			this.m_oBtnChangePassword.ImageIndex = 3;
			this.m_oBtnChangePassword.Name = "";
			this.m_oBtnChangePassword.Text = "Passwort";
			// 
			// m_oBtnChangeNetwork
			// 
			this.m_oBtnChangeNetwork.ImageIndex = 4;
			this.m_oBtnChangeNetwork.Name = "";
			this.m_oBtnChangeNetwork.Text = "Netzwerk";
			// 
			// m_oBtnChangeFirmware
			// 
			this.m_oBtnChangeFirmware.ImageIndex = 5;
			this.m_oBtnChangeFirmware.Name = "";
			this.m_oBtnChangeFirmware.Text = "Firmware";
			this.m_oBtnChangeFirmware.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_oMnuItemChangeFirmware = new System.Windows.Forms.MenuItem("Firmware des Geräts ändern", new System.EventHandler(this.m_oMnuItemFirmware_Click));
			this.m_oMnuItemBackupFirmware = new System.Windows.Forms.MenuItem("Sicherungsdatei des Gerätes anlegen.", new System.EventHandler(this.m_oMnuItemFirmware_Click));
			this.m_oMnuItemDownloadAddIn = new System.Windows.Forms.MenuItem("Firmware Add-In übertragen", new System.EventHandler(this.m_oMnuItemFirmware_Click));
			this.m_oMnuFirmware = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[] { this.m_oMnuItemChangeFirmware, this.m_oMnuItemBackupFirmware, this.m_oMnuItemDownloadAddIn });
			this.m_oBtnChangeFirmware.DropDownMenu = this.m_oMnuFirmware;
			// 
			// m_oImgListToolbar
			// 
			this.m_oImgListToolbar.ImageSize = new System.Drawing.Size(40, 25);
			this.m_oImgListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgListToolbar.ImageStream")));
			this.m_oImgListToolbar.TransparentColor = System.Drawing.Color.White;
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(688, 8);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 0;
			this.m_oBtnOKClose.Text = "OK";
			// 
			// m_oPnlButtons
			// 
			this.m_oPnlButtons.Controls.Add(this.m_oBtnOKClose);
			this.m_oPnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oPnlButtons.Location = new System.Drawing.Point(0, 421);
			this.m_oPnlButtons.Name = "m_oPnlButtons";
			this.m_oPnlButtons.Size = new System.Drawing.Size(808, 40);
			this.m_oPnlButtons.TabIndex = 3;
			// 
			// m_oLstVNetworkList
			// 
			this.m_oLstVNetworkList.AllowColumnReorder = true;
			this.m_oLstVNetworkList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                                 this.m_oColDeviceName,
                                                                                                 this.m_oColIP_Address,
                                                                                                 this.m_oColStatus,
                                                                                                 this.m_oColNetworkName,
                                                                                                 this.m_oColApplicationTypeName,
                                                                                                 this.m_oColApplicationVersion});
			this.m_oLstVNetworkList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLstVNetworkList.FullRowSelect = true;
			this.m_oLstVNetworkList.GridLines = true;
			this.m_oLstVNetworkList.Location = new System.Drawing.Point(0, 32);
			this.m_oLstVNetworkList.MultiSelect = false;
			this.m_oLstVNetworkList.Name = "m_oLstVNetworkList";
			this.m_oLstVNetworkList.Size = new System.Drawing.Size(808, 289);
			this.m_oLstVNetworkList.TabIndex = 1;
			this.m_oLstVNetworkList.View = System.Windows.Forms.View.Details;
			this.m_oLstVNetworkList.SelectedIndexChanged += new System.EventHandler(this.m_oLstVNetworkList_SelectedIndexChanged);
			// 
			// m_oColDeviceName
			// 
			this.m_oColDeviceName.Text = "Gerätename";
			this.m_oColDeviceName.Width = 160;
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
			// m_oColNetworkName
			// 
			this.m_oColNetworkName.Text = "Zugehörig zu Kamera-Netzwerk";
			this.m_oColNetworkName.Width = 160;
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
			// m_oPnlNetworkList
			// 
			this.m_oPnlNetworkList.Controls.Add(this.m_oLstVNetworkList);
			this.m_oPnlNetworkList.Controls.Add(this.m_oCBDisplayAll);
			this.m_oPnlNetworkList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlNetworkList.Location = new System.Drawing.Point(0, 100);
			this.m_oPnlNetworkList.Name = "m_oPnlNetworkList";
			this.m_oPnlNetworkList.Size = new System.Drawing.Size(808, 321);
			this.m_oPnlNetworkList.TabIndex = 2;
			// 
			// m_oCBDisplayAll
			// 
			this.m_oCBDisplayAll.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oCBDisplayAll.Location = new System.Drawing.Point(0, 0);
			this.m_oCBDisplayAll.Name = "m_oCBDisplayAll";
			this.m_oCBDisplayAll.Size = new System.Drawing.Size(808, 32);
			this.m_oCBDisplayAll.TabIndex = 0;
			this.m_oCBDisplayAll.Text = "Alle Geräte anzeigen (auch solche zu denen eine Verbindung besteht)";
			this.m_oCBDisplayAll.CheckedChanged += new System.EventHandler(this.m_oCBDisplayAll_CheckedChanged);
			// 
			// DeviceManager_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(808, 461);
			this.ControlBox = false;
			this.Controls.Add(this.m_oPnlNetworkList);
			this.Controls.Add(this.m_oToolBar);
			this.Controls.Add(this.m_oLblInfo);
			this.Controls.Add(this.m_oPnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DeviceManager_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Gerätemanager";
			this.Load += new System.EventHandler(this.DeviceManager_Dlg_Load);
			this.m_oPnlButtons.ResumeLayout(false);
			this.m_oPnlNetworkList.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region public propertys

		/// <summary>
		/// Read-only access to the manager passed to the constructor; every service and most
		/// translation calls go through it.
		/// </summary>
		private DeviceManager DeviceManager
		{
			get
			{
				return m_oDeviceManager;
			}
		}

		/// <summary>
		/// Get PlugIn-Module
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
			// Returns null when no manager is set, which makes Translate skip relabeling and keep
			// the designer texts.
			get
			{
				if (this.DeviceManager == null)
				{
					return null;
				}
				return this.DeviceManager.PlugInModule;
			}
		}

		#endregion

		#region general functions
		// <attribute test="function" name="description" value="Load texts from resource table" />
		// <attribute test="function" name="return" value="void" />
		// <attribute test="function" name="param" value="- " />
		protected void Translate()
		{
			// Without a plug-in module every control keeps the text set in InitializeComponent;
			// each Translate call passes a resource key together with a German default text.
			if (this.PlugInModule != null)
			{
				// -----------------------------------------
				// Controls
				// -----------------------------------------
				// <attribute test="call" name="Window" value="(default)" />
				this.Text = PlugInModule.Translate("DeviceManager_Dlg.Title", "Gerätemanager");

				// <attribute test="call" name="Toolbar" value="(in order of appearance in the source code)" />
				m_oBtnFindAddDevice.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnFindAddDevice", "Suchen");				
				m_oBtnAddDeviceManually.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnAddDeviceManually", "Manuell");
				m_oBtnFindAddDeviceProperties.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnFindAddDeviceProperties", "Einstellungen");
				
				m_oLblInfo.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oLblInfo", "Im Gerätemanager können Sie Netzwerk- und Firmware nahe Eigenschaften des ausgewählten Gerätes ändern. Beachten Sie, dass Ihre Änderungen unter Umständen weitreichende Auswirkungen haben.");
				
				m_oBtnChangePassword.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnChangePassword", "Passwort");				
				m_oBtnChangeNetwork.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnChangeNetwork", "Netzwerk");				
				m_oBtnChangeFirmware.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnChangeFirmware", "Firmware");
				m_oMnuItemChangeFirmware.Text = PlugInModule.Translate("Device_ChangeFirmware_Dlg.Title", "Firmware des Geräts ändern");
				m_oMnuItemBackupFirmware.Text = PlugInModule.Translate("Device_BackupFirmware_Dlg.Title", "Sicherungsdatei des Gerätes anlegen.");
				m_oMnuItemDownloadAddIn.Text = PlugInModule.Translate("Device_ChangeFirmware_Dlg.Title_AddInDownload", "Firmware Add-In übertragen");

				m_oCBDisplayAll.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oCBDisplayAll", "Alle Geräte anzeigen (auch die, die bereits im Kamera-Netzwerk sind oder zu denen eine Verbindung besteht)");

				m_oColStatus.Text = PlugInModule.Translate("CommonTitle.Status", "Status");
				m_oColApplicationTypeName.Text = PlugInModule.Translate("CommonTitle.ApplicationTypeName", "Bezeichnung");
				m_oColApplicationVersion.Text = PlugInModule.Translate("CommonTitle.ApplicationVersion", "Firmware");
				m_oColNetworkName.Text = PlugInModule.Translate("CommonTitle.NetworkName", "Zugehörig zu Kamera-Netzwerk");
				m_oColDeviceName.Text = PlugInModule.Translate("CommonTitle.DeviceName", "Gerätename");
				m_oColIP_Address.Text = PlugInModule.Translate("CommonTitle.Address", "Netzwerkadresse");
				m_oBtnOKClose.Text = PlugInModule.Translate("DialogTitle.OK", "OK");
			}
		}
		#endregion

		/// <summary>
		/// The first search runs when the form loads; until then the list built in the constructor
		/// has no rows.
		/// </summary>
		private void DeviceManager_Dlg_Load(object sender, EventArgs e)
		{
			FindAdd();
		}

		/// <summary>
		/// Runs a device search into a fresh list, then replaces m_oNetworkPropertyList with its
		/// distinct entries and rebuilds rows and buttons. The wait cursor is restored in finally,
		/// so it is reset even when the search throws; in that case the error is shown and the
		/// previous entries stay, because Clear has not run yet.
		/// </summary>
		private void FindAdd()
		{
			Cursor oActualCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try 
			{
				// Find any devices but do not show GUI
				Device_NetworkPropertyList oDeviceList = new Device_NetworkPropertyList();
				// A count of zero only shows a hint; the code still clears the list below, so the
				// dialog then shows no devices.
				if ( 0 ==  this.DeviceManager.DeviceFind(oDeviceList) )
				{
					MessageBox.Show(PlugInModule.Translate("DeviceManager.ConnectErr5", "Es wurde kein Gerät über Ethernet gefunden.\nPrüfen Sie die Geräte und gegebenenfalls die Such-Einstellungen.")); 
				}

				m_oNetworkPropertyList.Clear();
				foreach (IDevice_NetworkProperties oDeviceNetworkProperties in oDeviceList)
				{
					// Contains keeps an entry from being added twice when the search returns it
					// more than once.
					if (! m_oNetworkPropertyList.Contains(oDeviceNetworkProperties))
					{
						m_oNetworkPropertyList.Add(oDeviceNetworkProperties);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.FindAddErr1","Fehler bei Gerätesuche") + ex.Message, PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			finally
			{
				Cursor.Current = oActualCursor;
			}

			// Runs after the finally block, so rows and buttons are refreshed after success and
			// failure alike.
			UpdateControls(true);
		}

		#region GUI Event Handler

		/// <summary>
		/// Each branch compares the clicked button with one field and returns; separators and any
		/// other button fall through with no effect.
		/// </summary>
		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button == m_oBtnFindAddDevice)
			{
				FindAdd();
				// FindAdd has already rebuilt the rows through UpdateControls(true); this call
				// rebuilds them again from the same entries.
				UpdateLstbDeviceList();
				return;
			}

			if (e.Button == m_oBtnFindAddDeviceProperties)
			{
				// A new search runs only when the properties dialog returns true.
				if (this.DeviceManager.NetworkDiscovery_ChangeProperties())
				{
					FindAdd();
					UpdateLstbDeviceList();
				}
				return;
			}

			if (e.Button == m_oBtnAddDeviceManually)
			{
				Device_NetworkProperties oIpDevice = new Device_NetworkProperties();
				// The proposed name counts devices already known: with DeviceManager.Count 2 and 3
				// listed rows it ends in 6.
				oIpDevice.SetDeviceName("SBO..-M " + (this.DeviceManager.Count + m_oLstVNetworkList.Items.Count + 1).ToString() );
				Device_NetworkProperty_Dlg oDeviceProperty = new Device_NetworkProperty_Dlg(this.DeviceManager, oIpDevice);
				if (DialogResult.OK == oDeviceProperty.ShowDialog())
				{
					// A new entry is pinged before it is added, so an unreachable address is
					// dropped without a message; an entry already in the list shows the in-use
					// message instead.
					if (!m_oNetworkPropertyList.Contains((IDevice_NetworkProperties)oDeviceProperty.m_oDevice_NetworkProperties))
					{
						// check if available on network
						if (this.DeviceManager.DeviceService_PingForDevice(oDeviceProperty.m_oDevice_NetworkProperties))
						{
							// Add to list
							m_oNetworkPropertyList.Add(oDeviceProperty.m_oDevice_NetworkProperties);
						}
					}
					else
					{
						MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1","Gerät ist bereits in der Liste enthalten\noder ist belegt"), PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
				// Runs even when the dialog was cancelled, so the rows are rebuilt on every path
				// of this branch.
				UpdateLstbDeviceList();
				return;
			}
			
			if (e.Button == m_oBtnChangePassword)
			{
				IDevice_NetworkProperties oDevInfo = null;
				// Password change needs a selected row; with nothing selected this branch does
				// nothing, unlike the network and firmware buttons.
				if ( (m_oLstVNetworkList.SelectedItems != null) && (m_oLstVNetworkList.SelectedItems.Count > 0) )
				{
					ListViewItem oListItem = m_oLstVNetworkList.SelectedItems[0];
					if (oListItem != null && oListItem.Tag != null && (oListItem.Tag is IDevice_NetworkProperties) )
					{
						// not connectable
						oDevInfo = ((IDevice_NetworkProperties)oListItem.Tag);
						// Devices that report themselves not connectable are refused before any
						// service call.
						if (! oDevInfo.IsDeviceConnectable())
						{
							MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1","Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind"), PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
							return;
						}
					}

					try
					{
						// True and false results get their own messages; exceptions are reported
						// below with the device's display name.
						if ( this.DeviceManager.DeviceService_ChangePassword(oDevInfo))
						{
							MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.PasswdOK","Das Passwort wurde erfolgreich geändert."), PlugInModule.Translate("DialogTitle.Info","Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						else
						{
							MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.PasswdErr1","Das Passwort wurde nicht geändert."), PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
						}
					}
					catch (Exception ex)
					{
						string sMsg = PlugInModule.Translate("DeviceManager_Dlg.PasswdErr1","Das Passwort wurde nicht geändert.");
						sMsg += "\r\n";
						// A SecurityException is reported as the old password being refused; any
						// other exception is reported as a failed connection.
						if (ex is SecurityException)
						{
							System.Diagnostics.Trace.Write("DeviceService_ChangePassword ungültiges Passwort" + ex.Message);
							sMsg += "  - " + oDevInfo.GetDisplayName() + ": " + PlugInModule.Translate("Device_ChangePassword_Dlg.PwdErr5","Das alte Passwort wurde nicht akzeptiert.");
						}
						else
						{
							sMsg += "  - " + oDevInfo.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr2"," konnte nicht verbunden werden");
						}
						MessageBox.Show(sMsg, PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
				return;
			}

			if (e.Button == m_oBtnChangeNetwork)
			{
				IDevice_NetworkProperties oDevInfo = null;
				// With a selected row the manager changes the settings directly; without one the
				// user may choose the boot-detection path through DoChangeNetworkSettings.
				if ( (m_oLstVNetworkList.SelectedItems != null) && (m_oLstVNetworkList.SelectedItems.Count > 0) )
				{
					ListViewItem oListItem = m_oLstVNetworkList.SelectedItems[0];
					if (oListItem != null && oListItem.Tag != null && (oListItem.Tag is IDevice_NetworkProperties) )
					{
						// not connectable
						oDevInfo = ((IDevice_NetworkProperties)oListItem.Tag);
						if (! oDevInfo.IsDeviceConnectable())
						{
							MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1","Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind"), PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
							return;
						}
					}

					try 
					{
						// Failures are traced in full and shown to the user as one generic
						// message.
						this.DeviceManager.DeviceService_ChangeNetworkSettings(oDevInfo);
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.WriteLine(ex.ToString());
						MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.ChangeNetworkErr1","Die Netzwerkeinstellungen konnten nicht geändert werden"), PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
				else
				{
					// Cancel leaves without the search that ends this branch; OK goes on to
					// connect to a device during its restart.
					if ( DialogResult.Cancel ==  MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceBootDetectStr1","Es wurde kein Gerät aus der Liste ausgewählt.\r\nWollen Sie ein Gerät durch dessen Boot-Vorgang auswählen ?\r\nInfo:\r\nBeim Geräte-Neugestart (Boot-Vorgang) sendet ein Gerät Daten ins Netzwerk und kann damit identifiziert werden."), PlugInModule.Translate("DialogTitle.Confirm","Bestätigen"),MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
					{
						return;
					}

					// Success and failure both append the same restart notice, taken from the
					// manager's translations.
					if (DoChangeNetworkSettings())
					{
						// show result dialog
						string sMsg = PlugInModule.Translate("DeviceManager_Dlg.ChangeNetworkOK","Die Netzwerkeinstellungen wurde erfolgreich geändert");
						sMsg += "\r\n\r\n" + 
							this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort",
							"Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf.");

						MessageBox.Show(sMsg, 
							PlugInModule.Translate("DialogTitle.Info","Hinweis"), 
							MessageBoxButtons.OK, MessageBoxIcon.Information);

					}
					else
					{
						string sMsg = PlugInModule.Translate("DeviceManager_Dlg.ChangeNetworkErr1","Die Netzwerkeinstellungen konnten nicht geändert werden");	// Error
						sMsg += "\r\n" + this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort","Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf.");
						
						MessageBox.Show(sMsg, 
							PlugInModule.Translate("DialogTitle.Error","Fehler"), 
							MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}

				// Every path past the cancel check ends with a fresh search and row rebuild.
				FindAdd();
				UpdateLstbDeviceList();
				return;
			}

			// This branch serves the button and its three menu items; m_oMnuItemFirmwareService
			// tells which service to run, null meaning the button itself.
			if (e.Button == m_oBtnChangeFirmware)
			{
				IDevice_NetworkProperties oDevInfo = null;
				if ( (m_oLstVNetworkList.SelectedItems != null) && (m_oLstVNetworkList.SelectedItems.Count > 0) )
				{
					ListViewItem oListItem = m_oLstVNetworkList.SelectedItems[0];
					if (oListItem != null && oListItem.Tag != null && (oListItem.Tag is IDevice_NetworkProperties) )
					{
						// check for connectablility
						oDevInfo = ((IDevice_NetworkProperties)oListItem.Tag);
						if (! oDevInfo.IsDeviceConnectable())
						{
							MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1","Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind"), PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
							return;
						}
					}
				}
				else
				{
					if ( DialogResult.Cancel ==  MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceBootDetectStr1","Es wurde kein Gerät aus der Liste ausgewählt.&#13;Wollen Sie ein Gerät durch dessen Boot-Vorgang auswählen ?&#13;Info:&#13;Beim Geräte-Neugestart (Boot-Vorgang) sendet ein Gerät Daten ins Netzwerk und kann damit identifiziert werden."), PlugInModule.Translate("DialogTitle.Confirm","Bestätigen"),MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
					{
						return;
					}

					oDevInfo = new Device_NetworkProperties();	// unknown device; will be detect on Boot Event
				}

				try 
				{
					// Backup and add-in download run only when their menu items were clicked; the
					// plain button and the change item both lead to DeviceService_ChangeFirmware.
					if (m_oMnuItemFirmwareService == m_oMnuItemBackupFirmware)
						this.DeviceManager.DeviceService_BackupFirmware(oDevInfo);
					else if (m_oMnuItemFirmwareService == m_oMnuItemDownloadAddIn)
						this.DeviceManager.DeviceService_DownloadAddIn(oDevInfo);
					else
						this.DeviceManager.DeviceService_ChangeFirmware(oDevInfo);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.ToString());
					MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.ChangeFirmwareErr1","Die Firmware konnten nicht geändert werden"), PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}

				// The devices are searched again whether or not the service threw.
				FindAdd();
				UpdateLstbDeviceList();
				return;
			}
		} // toolbar_ButtonClick

		/// <summary>
		/// The firmware button's drop-down menu: change firmware, back up the device, download an
		/// add-in, each for the selected device or one found by its boot, as the button does.
		/// </summary>
		private void m_oMnuItemFirmware_Click(object sender, EventArgs e)
		{
			// The clicked item is stored, the button's branch runs with it, and the field is reset
			// to null so a later plain button click changes firmware again.
			m_oMnuItemFirmwareService = sender as System.Windows.Forms.MenuItem;
			m_oToolBar_ButtonClick(m_oToolBar, new ToolBarButtonClickEventArgs(m_oBtnChangeFirmware));
			m_oMnuItemFirmwareService = null;
		}

		#endregion // GUI Event Handler

		// -----------------
		// Control Handler
		// -----------------
		#region Control Functions

		public void UpdateControls(bool bUpdateList)
		{	
			// Selection changes pass false, since only the button states need recalculating then.
			if (bUpdateList)
			{
				UpdateLstbDeviceList();
			}

			bool bConnectable = false;
			bool bNetwork_Connectable = false;		// no UniqueID
			bool bFirmware_Connectable = false;		// with UniqueID

			// pre-set values
			bFirmware_Connectable = true;
			// Network and firmware start enabled so that, with no row or several rows selected,
			// they stay usable for the boot-detection path; password starts disabled.
			bNetwork_Connectable = true;
			// Only an exact single selection is evaluated; with MultiSelect off this means one
			// selected row.
			if ( (m_oLstVNetworkList.SelectedItems != null) && (m_oLstVNetworkList.SelectedItems.Count == 1)  )
			{
				ListViewItem oListItem = m_oLstVNetworkList.SelectedItems[0];
				if (oListItem != null && oListItem.Tag != null && (oListItem.Tag is IDevice_NetworkProperties) )
				{
					IDevice_NetworkProperties oDevInfo = ((IDevice_NetworkProperties)oListItem.Tag);
					// Example: a connectable device with an empty DeviceUniqueID ends with network
					// and firmware disabled, and a device that is not connectable disables both as
					// well.
					if (! oDevInfo.IsDeviceConnectable())
					{
						bConnectable = false;	
                        bNetwork_Connectable = false;
						bFirmware_Connectable = false;
					}
					else
					{
						// network change possible?
						bConnectable = true;
						if (oDevInfo.DeviceUniqueID.Length > 0)
						{
							bNetwork_Connectable = true;
							bFirmware_Connectable = true;
						}
						else
						{
							// no valid Unique ID
							bNetwork_Connectable = false;
							bFirmware_Connectable = false;
						}
					}
					// This assignment runs for every tagged row, so the password button is enabled
					// whenever one tagged row is selected, whatever the branch above chose.
					bConnectable = true;
				}
			}

			// set Values
			if (bConnectable)
			{
				m_oBtnChangePassword.Enabled = true;
			}
			else
			{
				m_oBtnChangePassword.Enabled = false;
			}
			if (bNetwork_Connectable)
			{
				m_oBtnChangeNetwork.Enabled = true;
			}
			else
			{
				m_oBtnChangeNetwork.Enabled = false;
			}
			if (bFirmware_Connectable)
			{
				m_oBtnChangeFirmware.Enabled = true;
			}
			else
			{
				  m_oBtnChangeFirmware.Enabled = false;
			}
		}

		/// <summary>
		/// Rebuilds the ListView from m_oNetworkPropertyList: all rows are cleared, then each entry
		/// gets a status text and colour from its connectability and unique ID. Entries that are
		/// not connectable are left out unless the display-all box is checked.
		/// </summary>
		public void UpdateLstbDeviceList()
		{
			if (m_bUpdateLstb_InProgress)
			{
				return;
			}
			m_bUpdateLstb_InProgress = true;

			// Clear all list
			m_oLstVNetworkList.Items.Clear();
			m_oLstVNetworkList.SelectedItems.Clear();

			// Fill with all found items
			foreach (IDevice_NetworkProperties oDeviceNetworkProperties in m_oNetworkPropertyList)
			{
				// detect status of device
				bool bConnectable = true;		// device is connectable
				bool bKnown = true;				// device has valid unique ids
				// Starts true and becomes false only when both checks below complete; an exception
				// leaves it true and keeps the flag values reached so far.
				bool bUnknown = true;			// device data could not be read

				// check if connectable
				try 
				{
					if (! oDeviceNetworkProperties.IsDeviceConnectable())
					{
						bConnectable = false;
					}

					// check for device unique id
					if (oDeviceNetworkProperties.DeviceUniqueID.Length == 0)
					{
						bKnown = false;
					}
					bUnknown = false;
				}
				catch
				{
					// Any exception from the device queries is caught here, so one unreadable
					// entry does not stop the rebuild.
					bUnknown = true;
				}

				// hide unvisible or not connectable devices
				if (bConnectable || m_oCBDisplayAll.Checked)
				{
					// create new entry

					// check for doubles
					bool bAdd = true;
					ListViewItem oListViewItemWork = null;
					// Since the rows were cleared above, a match can only come from the same
					// object appearing earlier in this pass; that row is then rewritten instead of
					// duplicated.
					foreach (ListViewItem oListViewItem in m_oLstVNetworkList.Items)
					{
						if (oListViewItem.Tag == oDeviceNetworkProperties)
						{
							bAdd = false;
							oListViewItemWork = oListViewItem;
						}
					}

					if (bAdd)
					{
						ListViewItem oListViewItem = new ListViewItem(oDeviceNetworkProperties.DeviceName);
						oListViewItem.Tag = oDeviceNetworkProperties;

						oListViewItem.SubItems.Add(oDeviceNetworkProperties.GetDisplayAddress());

						// Col 3 Status=StatusColumn
						if (bConnectable)
						{
							// For connectable devices: a unique ID with both checks done reads as
							// fully connectable, a unique ID with a thrown check limits it to
							// everything but password change, and an empty unique ID limits it to
							// password change; these three are green, anything else red.
							if( (bKnown) && (bUnknown == false) )
							{
								oListViewItem.SubItems.Add(PlugInModule.Translate("Status.Connectable","Verbindbar"));
								oListViewItem.ForeColor = Color.FromKnownColor(KnownColor.Green);
							}
							else if( (bKnown) && (bUnknown) )
							{
                                oListViewItem.SubItems.Add(PlugInModule.Translate("DeviceManager_Dlg.Connectable_NoPassword","Eingeschränkt verbindbar (nicht für Passwortänderung)"));
								oListViewItem.ForeColor = Color.FromKnownColor(KnownColor.Green);
							}
							else if( (! bUnknown) && (! bKnown) )
							{
								oListViewItem.SubItems.Add(PlugInModule.Translate("DeviceManager_Dlg.Connectable_OnlyPassword","Eingeschränkt verbindbar (nur für Passwortänderung)"));
								oListViewItem.ForeColor = Color.FromKnownColor(KnownColor.Green);
							}
							else
							{
								oListViewItem.SubItems.Add(PlugInModule.Translate("DeviceManager_Dlg.NotConnectable_NetworkSettings","Nicht verbindbar (keine passende oder gültige Netzwerkeinstellungen)"));
								oListViewItem.ForeColor = Color.FromKnownColor(KnownColor.Red);
							}
						}
						else
						{
							oListViewItem.SubItems.Add(PlugInModule.Translate("Status.NotConnectable_DeviceInUse","Nicht verbindbar (Verbunden mit anderem Benutzer)"));
							oListViewItem.ForeColor = Color.FromKnownColor(KnownColor.Red);
						}

						// Col 4 Network name
						oListViewItem.SubItems.Add(oDeviceNetworkProperties.NetworkName);

						// Col 5 and 6 application type and version
						oListViewItem.SubItems.Add(oDeviceNetworkProperties.ApplicationTypeName);
						oListViewItem.SubItems.Add(oDeviceNetworkProperties.GetApplicationVersion());

						m_oLstVNetworkList.Items.Add(oListViewItem);
					}
					else
					{
						// update entry
						if ( (! bAdd) && (oListViewItemWork != null) )
						{
							// set signs
							oListViewItemWork.SubItems.Clear();

							// The rewritten row uses a shorter status choice, only connectable or
							// in use, without the unique-ID variants.
							oListViewItemWork.Text = oDeviceNetworkProperties.DeviceName;
							oListViewItemWork.SubItems.Add(oDeviceNetworkProperties.GetDisplayAddress());

							// Col 3 Status=StatusColumn
							if (bConnectable)
							{
								oListViewItemWork.SubItems.Add(PlugInModule.Translate("Status.Connectable","Verbindbar"));
								oListViewItemWork.ForeColor = Color.FromKnownColor(KnownColor.Green);
							}
							else
							{
								oListViewItemWork.SubItems.Add(PlugInModule.Translate("Status.NotConnectable_DeviceInUse","Nicht verbindbar (Verbunden mit anderem Benutzer)"));
								oListViewItemWork.ForeColor = Color.FromKnownColor(KnownColor.Red);
							}

							// Col 4 Network name
							oListViewItemWork.SubItems.Add(oDeviceNetworkProperties.NetworkName);

							// Col 5 and 6 application type and version
							oListViewItemWork.SubItems.Add(oDeviceNetworkProperties.ApplicationTypeName);
							oListViewItemWork.SubItems.Add(oDeviceNetworkProperties.GetApplicationVersion());
						}
					}
				}
				else
				{
					// remove entry
					ListViewItem oFoundItem = null;
					// The row to remove is found by Tag reference, and the loop stops at the first
					// match.
					int iMax = m_oLstVNetworkList.Items.Count;
					for (int i = 0; i < iMax && oFoundItem == null; i++)
					{
						ListViewItem oListItem = m_oLstVNetworkList.Items[i];
						if (oListItem != null && oListItem.Tag == (object)oDeviceNetworkProperties)
						{
							oFoundItem = oListItem;
						}
					}
					if ( (oFoundItem != null) && m_oLstVNetworkList.Items.Contains(oFoundItem) )
					{
						m_oLstVNetworkList.Items.Remove(oFoundItem);
					}
				}
			} // foreach (IDevice_NetworkProperties oDeviceNetworkProperties in m_oNetworkPropertyList)

			// Cleared only at the end, so nested calls made during the loop are ignored.
			m_bUpdateLstb_InProgress = false;
		}

		private void m_oCBDisplayAll_CheckedChanged(object sender, EventArgs e)
		{
			// Rebuilds the rows so the filter change shows at once.
			UpdateControls(true);
		}

		private void m_oLstVNetworkList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selection changes only recompute the buttons; the rows stay as they are.
			UpdateControls(false);
		}

		#endregion // Control Functions

		// -----------------
		// Change Network Settings
		// -----------------
		#region Change Network Settings

		private bool DoChangeNetworkSettings()
		{
			// After the user confirms a restart, the method connects, reads two flash blocks and
			// decodes address, mask, gateway, address mode, host name, domain, bootloader version,
			// ports and TTL. It shows them for editing, writes the edited values back into the
			// same byte arrays and downloads them. Every failure after the connect attempt
			// disconnects before returning false; true means the download left a boxed true as its
			// result.
			long lDeviceUniqueID = 0;

			// The list is built with unique ID 0, which also goes to DoConnectDevice; there 0
			// never matches an existing connection, so a new connect always runs.
			FirmwareList oFirmwareList = new FirmwareList(lDeviceUniqueID, (ITranslation_Host)this.PlugInModule);
			// Any result but OK ends here before a connection is attempted.
			if (DialogResult.OK != MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot","Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."), 
				this.DeviceManager.Translate("DialogTitle.Info","Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information) )
			{
				return false;
			}

			// A failed connect is followed by DisconnectDevice before the message, as on every
			// later failure path.
			if (! DoConnectDevice(oFirmwareList, lDeviceUniqueID))
			{
				oFirmwareList.DisconnectDevice();
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectionFailed","Die Verbindung konnte nicht hergestellt werden.\r\nZ.B. weil die maximale Verbindungswartezeit von 20 Sekunden überschritten wurde.\r\nVersuchen Sie es gegebenenfalls erneut."), 
					this.DeviceManager.Translate("DialogTitle.Error","Fehler"), 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}
			
			// One firmware item with two flash-block steps is built here; the same item's Download
			// sends the patched blocks at the end.
			FirmwareItem oFirmwareItem = new FirmwareItem(oFirmwareList);
			oFirmwareList.Add(oFirmwareItem);

			FirmwareStep_FlashBlock oFlashBlock1 = new FirmwareStep_FlashBlock();
			FirmwareStep_FlashBlock oFlashBlock2 = new FirmwareStep_FlashBlock();
			oFirmwareItem.FirmwareStepList.Add(oFlashBlock1);
			oFirmwareItem.FirmwareStepList.Add(oFlashBlock2);

			oFlashBlock1.Name = "Zallevia Config 0";
			oFlashBlock2.Name = "Zallevia Config 1";

			// Extensions for sboxplugin
			oFlashBlock1.UseCurrentDevice_Data_ForCopy = true;
			// Each step copies the device block named by its own Name; both steps use the same RAM
			// start address, taken as given.
			oFlashBlock1.CurrentDevice_Name			= oFlashBlock1.Name;
			oFlashBlock1.RAMStartAddress			= 0xA2000000;

			oFlashBlock2.UseCurrentDevice_Data_ForCopy = true;
			oFlashBlock2.CurrentDevice_Name			= oFlashBlock2.Name;
			oFlashBlock2.RAMStartAddress			= 0xA2000000;

			// Both blocks must import before any decoding; the first that fails disconnects and
			// ends with a communication error.
			if (! oFlashBlock1.ImportData_FromDevice((IEShell)oFirmwareList, null))
			{
				oFirmwareList.DisconnectDevice();
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CommunicationError","Daten konnten nicht korrekt vom Gerät empfangen werden.\r\nVerwenden Sie eine möglichst direkte Verbindung zum Gerät (z.B. nur über einen Switch).\r\n\r\nVersuchen Sie es gegebenenfalls erneut."), 
					this.DeviceManager.Translate("DialogTitle.Error","Fehler"), 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}
			if (! oFlashBlock2.ImportData_FromDevice((IEShell)oFirmwareList, null))
			{
				oFirmwareList.DisconnectDevice();
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CommunicationError","Daten konnten nicht korrekt vom Gerät empfangen werden.\r\nVerwenden Sie eine möglichst direkte Verbindung zum Gerät (z.B. nur über einen Switch).\r\n\r\nVersuchen Sie es gegebenenfalls erneut."), 
					this.DeviceManager.Translate("DialogTitle.Error","Fehler"), 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}

			// Fields not found in the blocks keep this object's defaults, because each decode step
			// below is skipped when its block is too short.
			Device_NetworkProperties oDeviceNetworkProperties = new Device_NetworkProperties();

			// read 1st
			if (oFlashBlock1 != null && oFlashBlock1.Data != null && oFlashBlock1.Data.Length >= 64)
			{
				System.IO.MemoryStream oStream = null;
				System.IO.BinaryReader oReader = null;
				// Block 1 needs at least 64 bytes, where the address-mode int32 at offset 60 ends.
				oStream = new System.IO.MemoryStream(oFlashBlock1.Data, 0, oFlashBlock1.Data.Length);
				oReader = new System.IO.BinaryReader(oStream);
				oReader.BaseStream.Position = 4;

				# region Extract Config_ID
				// The 16 bytes at offsets 4 to 19 are read as ASCII, nulls removed, 0x7F turned
				// into spaces and trimmed; the result must start with the checked text or the
				// block is rejected.
				int iStart = 4;	// 16 bytes at 4
				int iLen = 16;
				byte[] oNameBytes = new byte[iLen];
				if (oFlashBlock1.Data.Length >= (iStart+iLen) )
				{
					for (int i = 0; i < iLen; i++)
					{
						oNameBytes[i] = oFlashBlock1.Data[i+iStart];
					}
				}
				else
				{
					// not available
					for (int i = 0; i < iLen; i++)
					{
						oNameBytes[i] = 0;
					}
				}
				string sConfigID= "";
				sConfigID = System.Text.Encoding.ASCII.GetString(oNameBytes);
				sConfigID = sConfigID.Replace("\0", "");
				sConfigID = sConfigID.Replace((char)0x7F, (char)0x20);
				sConfigID = sConfigID.Trim();
				// IndexOf not equal to 0 rejects both a missing text and one found later in the
				// string.
				if (sConfigID.IndexOf("RedBoot Config") != 0)
				{
					//kein RedBoot Config Block
					oFirmwareList.DisconnectDevice();
					MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConfigBlockError","Empfangene Daten sind nicht nicht korrekt\r\noder nicht kompatibel mit SBO-DeviceMananger\r\n\r\nVersuchen Sie es gegebenenfalls erneut."), 
						this.DeviceManager.Translate("DialogTitle.Error","Fehler"), 
						MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}
				#endregion

				#region Extract IP-Settings (base)
				// IP-Address
				oReader.BaseStream.Position = 20;
				// ReadUInt32 is little-endian and IPAddress(long) takes the lowest byte as the
				// first octet, so bytes C0 A8 00 01 at offset 20 give 0x0100A8C0 and then
				// 192.168.0.1.
				long lAddress = oReader.ReadUInt32();
				System.Net.IPAddress oAdress = new System.Net.IPAddress(lAddress);
				oDeviceNetworkProperties.DeviceNetwork_Address = oAdress.ToString();

				// IP-Mask
				oReader.BaseStream.Position = 24;
				long lMask = oReader.ReadUInt32();
				System.Net.IPAddress oMask = new System.Net.IPAddress(lMask);
				oDeviceNetworkProperties.DeviceNetwork_Mask = oMask.ToString();

				// Gateway
				oReader.BaseStream.Position = 52;
				// Offsets 28 to 51 are skipped; the gateway is the 32-bit value at 52.
				long lGateway = oReader.ReadUInt32();
				System.Net.IPAddress oGateway = new System.Net.IPAddress(lGateway);
				oDeviceNetworkProperties.DeviceNetwork_Gateway = oGateway.ToString();

				// DHCP
				oReader.BaseStream.Position = 60;
				// The int32 at offset 60 is passed through as the address-settings number without
				// interpretation.
				int iAddressSettings = oReader.ReadInt32();
				oDeviceNetworkProperties.DeviceNetwork_AddressSettings = iAddressSettings;
				#endregion

				#region Extract HostName
				// Hostname
				if (oFlashBlock1.Data.Length >= 582)
				{
					// The host name is length-prefixed, int16 at 580 and text from 582. Example:
					// length 7 reads bytes 582 to 588; a length outside 0 to 255 leaves the host
					// name unset, and a block too short for the text yields zeros, which become an
					// empty string.
					oReader.BaseStream.Position = 580;	// HostNameLen as int16
					int iHostnameLen = oReader.ReadInt16();
					if ( (iHostnameLen >= 0) && (iHostnameLen <= 255) )
					{
						iStart = 582;	// Hostname as String with len in int16 at 580
						iLen = iHostnameLen;
						byte[] oNameBytes2 = new byte[iLen];
						if (oFlashBlock1.Data.Length >= (iStart+iLen))
						{
							for (int i = 0; i < iLen; i++)
							{
								oNameBytes2[i] = oFlashBlock1.Data[i+iStart];
							}
						}
						else
						{
							// not available
							for (int i = 0; i < iLen; i++)
							{
								oNameBytes2[i] = 0;
							}
						}

						string sHostname = "";
						sHostname = System.Text.Encoding.ASCII.GetString(oNameBytes2);
						sHostname = sHostname.Replace("\0", "");
						sHostname = sHostname.Replace((char)0x7F, (char)0x20);
						sHostname = sHostname.Trim();

						oDeviceNetworkProperties.DeviceNetwork_HostName = sHostname;
					}
				}
				#endregion

				#region Extract Domain
				// Domain
				if (oFlashBlock1.Data.Length >= 840)
				{
					// The domain uses the host name's layout, with its length at 838 and text from
					// 840.
					oReader.BaseStream.Position = 838;	// DomainLen as int16
					int iDomainLen = oReader.ReadInt16();
					if ( (iDomainLen >= 0) && (iDomainLen <= 255) )
					{
						iStart = 840;	// Domain as String with len in int16 at 838
						iLen = iDomainLen;
						byte[] oDomainNameArray = new byte[iLen];
						if (oFlashBlock1.Data.Length >= (iStart+iLen) )
						{
							for (int i = 0; i < iLen; i++)
							{
								oDomainNameArray[i] = oFlashBlock1.Data[i+iStart];
							}
						}
						else
						{
							// not available
							for (int i = 0; i < iLen; i++)
							{
								oDomainNameArray[i] = 0;
							}
						}

						string sDomain = "";
						sDomain = System.Text.Encoding.ASCII.GetString(oDomainNameArray);
						sDomain = sDomain.Replace("\0", "");
						sDomain = sDomain.Replace((char)0x7F, (char)0x20);
						sDomain = sDomain.Trim();

						oDeviceNetworkProperties.DeviceNetwork_DomainName = sDomain;
					}
				}
				#endregion

				#region Extract Bootloader Version
				// Bootloader Version
				// wird als 4 int32s ab byte 1612 gespeichert
				if (oFlashBlock1.Data.Length >= 1628)
				{
					oReader.BaseStream.Position = 1612;	// BootLoaderVersion as 4 int32s
					int iVersMajor = oReader.ReadInt32();
					int iVersMinor = oReader.ReadInt32();
					int iVersBuild = oReader.ReadInt32();
					int iVersRevision = oReader.ReadInt32();
					if ( (iVersMajor == -1) && (iVersMinor == -1) && (iVersBuild == -1) && (iVersRevision == -1) )
					{
						iVersMajor = 0;
						iVersMinor = 0;
						iVersBuild = 0;
						iVersRevision = 0;
					}
					oDeviceNetworkProperties.BootloaderVersion = new System.Version(iVersMajor, iVersMinor, iVersBuild, iVersRevision);
				}
				#endregion

				oReader.Close();
				oStream.Close();

			} // if (oFlashBlock1 != null && oFlashBlock1.Data != null && oFlashBlock1.Data.Length >= 64)

			// read 2nd
			if (oFlashBlock2 != null && oFlashBlock2.Data != null && oFlashBlock2.Data.Length >= 296)
			{
				System.IO.MemoryStream oStream = null;
				System.IO.BinaryReader oReader = null;
				// Block 2 needs 296 bytes so the TTL int32 at 292 fits; the data port is at offset
				// 0 and the message port at 4.
				oStream = new System.IO.MemoryStream(oFlashBlock2.Data, 0, oFlashBlock2.Data.Length);
				oReader = new System.IO.BinaryReader(oStream);

				#region Extract DataPort
				oReader.BaseStream.Position = 0;
				int iDataPort = oReader.ReadInt32();
				oDeviceNetworkProperties.DeviceNetwork_DataPort = iDataPort;
				#endregion

				#region Extract MessagePort
				oReader.BaseStream.Position = 4;
				int iMessagePort = oReader.ReadInt32();
				oDeviceNetworkProperties.DeviceNetwork_MessagePort = iMessagePort;
				#endregion

				#region Extract TTL
				oReader.BaseStream.Position = 292;
				int iTTL = oReader.ReadInt32();
				oDeviceNetworkProperties.DeviceNetwork_Search_TTL = iTTL;
				#endregion

				oReader.Close();
				oStream.Close();

			} // if (oFlashBlock2 != null && oFlashBlock2.Data != null && oFlashBlock2.Data.Length >= 296)

			// The values written below are read back from oDeviceNetworkProperties after this
			// dialog; any result but OK disconnects and returns without writing.
			Device_ChangeNetworkSettings_Dlg oChangeDevNetWorkDlg = new Device_ChangeNetworkSettings_Dlg(oDeviceNetworkProperties, this.PlugInModule.ActiveDeviceManager, true);
			if (oChangeDevNetWorkDlg.ShowDialog() != DialogResult.OK)
			{
				oFirmwareList.DisconnectDevice();
				return false;
			}

			// write 1st
			if (oFlashBlock1 != null && oFlashBlock1.Data != null && oFlashBlock1.Data.Length >= 64)
			{
				System.IO.MemoryStream oStream = null;
				System.IO.BinaryWriter oWriter = null;
				// The MemoryStream wraps the existing byte array, so writes change
				// oFlashBlock1.Data directly; only the fields decoded above are overwritten and
				// all other bytes stay as read.
				oStream = new System.IO.MemoryStream(oFlashBlock1.Data, 0, oFlashBlock1.Data.Length);
				oWriter = new System.IO.BinaryWriter(oStream);

				// write IP-Adress
				oWriter.BaseStream.Position = 20;
				// IPAddress.Parse throws FormatException on text that is not an address, and the
				// exception leaves this method.
				long lIPAdress = Utils_V0101.IPV4AddressToLong(System.Net.IPAddress.Parse(oDeviceNetworkProperties.DeviceNetwork_Address));
				oWriter.Write((UInt32)lIPAdress);

				// write IP-Mask
				oWriter.BaseStream.Position = 24;
				long lIPMask = Utils_V0101.IPV4AddressToLong(System.Net.IPAddress.Parse(oDeviceNetworkProperties.DeviceNetwork_Mask));
				oWriter.Write((UInt32)lIPMask);

				// write Gatway-Adress
				oWriter.BaseStream.Position = 52;
				long lIPGateway = Utils_V0101.IPV4AddressToLong(System.Net.IPAddress.Parse(oDeviceNetworkProperties.DeviceNetwork_Gateway));
				oWriter.Write((UInt32)lIPGateway);
                    
				// write DHCP
				oWriter.BaseStream.Position = 60;
				// Written back at offset 60, where it was read.
				oWriter.Write(oDeviceNetworkProperties.DeviceNetwork_AddressSettings);

				// write Hostname
				if (oFlashBlock1.Data.Length >= 838)
				{
                    // Only names of 1 to 254 characters are written; after the int16 length the
                    // writer stands at 582, so the text follows directly, and the longest name
                    // ends at byte 835, inside the 838-byte guard.
                    if(oDeviceNetworkProperties.DeviceNetwork_HostName.Length > 0 && oDeviceNetworkProperties.DeviceNetwork_HostName.Length <255)
					{
						// write len (58#0)
						oWriter.BaseStream.Position = 580;	// HostNameLen as int16
						oWriter.Write((short)oDeviceNetworkProperties.DeviceNetwork_HostName.Length);

						oWriter.Write(System.Text.Encoding.ASCII.GetBytes(oDeviceNetworkProperties.DeviceNetwork_HostName));
					}
				}

				// write Domain
				if (oFlashBlock1.Data.Length >= 1096)
				{
					// Same rule for the domain: length at 838, text from 840; 840 plus 254 stays
					// inside the 1096-byte guard.
					if(oDeviceNetworkProperties.DeviceNetwork_DomainName.Length > 0 && oDeviceNetworkProperties.DeviceNetwork_DomainName.Length <255)
					{
						oWriter.BaseStream.Position = 838;	// DomainLen as int16
						oWriter.Write((short)oDeviceNetworkProperties.DeviceNetwork_DomainName.Length);
	
						oWriter.Write(System.Text.Encoding.ASCII.GetBytes(oDeviceNetworkProperties.DeviceNetwork_DomainName));
					}
				}

				// write Bootloader Version
				if (oFlashBlock1.Data.Length >= 1628)
				{
					// Version parts go back as four int32 values at 1612, with the all -1 case
					// again mapped to zeros.
					int iVersMajor = oDeviceNetworkProperties.BootloaderVersion.Major;
					int iVersMinor = oDeviceNetworkProperties.BootloaderVersion.Minor;
					int iVersBuild = oDeviceNetworkProperties.BootloaderVersion.Build;
					int iVersRevision = oDeviceNetworkProperties.BootloaderVersion.Revision;
					if ( (iVersMajor == -1) && (iVersMinor == -1) && (iVersBuild == -1) && (iVersRevision == -1) )
					{
						iVersMajor = 0;
						iVersMinor = 0;
						iVersBuild = 0;
						iVersRevision = 0;
					}
					oWriter.BaseStream.Position = 1612;	// BootLoaderVersion as 4 int32s
					oWriter.Write(iVersMajor);
					oWriter.Write(iVersMinor);
					oWriter.Write(iVersBuild);
					oWriter.Write(iVersRevision);
				}

				oWriter.Close();
				oStream.Close();

			} // if (oFlashBlock1 != null && oFlashBlock1.Data != null && oFlashBlock1.Data.Length >= 64)


			// write 2nd
			if (oFlashBlock2 != null && oFlashBlock2.Data != null && oFlashBlock2.Data.Length >= 296)
			{
				System.IO.MemoryStream oStream = null;
				System.IO.BinaryWriter oWriter = null;
				// Block 2 gets the edited ports and TTL at the offsets they were read from.
				oStream = new System.IO.MemoryStream(oFlashBlock2.Data, 0, oFlashBlock2.Data.Length);
				oWriter = new System.IO.BinaryWriter(oStream);
			
				// DataPort
				oWriter.BaseStream.Position = 0;
				oWriter.Write(oDeviceNetworkProperties.DeviceNetwork_DataPort);

				// MessagePort
				oWriter.BaseStream.Position = 4;
				oWriter.Write(oDeviceNetworkProperties.DeviceNetwork_MessagePort);

				// TTL
				oWriter.BaseStream.Position = 292;
				oWriter.Write(oDeviceNetworkProperties.DeviceNetwork_Search_TTL);

				oWriter.Close();
				oStream.Close();

			} // if (oFlashBlock2 != null && oFlashBlock2.Data != null && oFlashBlock2.Data.Length >= 296)

			// The download runs through a progress window with abort disabled; only a boxed true
			// in ProcessResult counts as success, and the device is disconnected on both outcomes.
			ProgressWindow oProgressWindow = new ProgressWindow(null, null);
			oProgressWindow.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.Title","Netzwerkeinstellungen des Gerätes ändern");
			oProgressWindow.AllowAbort = false;
			oProgressWindow.ProcessData = null;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(oFirmwareItem.Download), System.Threading.ThreadPriority.Normal, "oFirmwareItem.Download");
			if (oProgressWindow.ProcessResult is bool && (bool)oProgressWindow.ProcessResult)
			{	// Done
				oFirmwareList.DisconnectDevice();
				return true;
			}
			oFirmwareList.DisconnectDevice();
			return false;
		} // end DoChangeNetworkSettings()

		/// <summary>
		/// Connects the FirmwareList to the device with the given unique ID through a progress
		/// window. An existing connection is kept only when it already belongs to the same non-zero
		/// ID; otherwise it is dropped first. A null list returns false at once, and true comes
		/// only when the worker leaves a boxed true in ProcessResult.
		/// </summary>
		private bool DoConnectDevice(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareList oFirmwareList, long lUniqueID)
		{
			if (oFirmwareList == null)
			{
				return false;
			}

			if (oFirmwareList.State == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.eState.stConnected)
			{
				if (lUniqueID == oFirmwareList.ConnectedDevice_UniqueID && (lUniqueID != 0))
				{
					return true;
				}
				else
				{
					oFirmwareList.DisconnectDevice();
				}
			}

			ProgressWindow oProgressWindow = new ProgressWindow(null, null);
			oProgressWindow.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectDevice","Verbindung herstellen");
			oProgressWindow.AllowAbort = false;
			// The unique ID reaches ConnectDevice_Worker as ProcessData.
			oProgressWindow.ProcessData = lUniqueID;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(oFirmwareList.ConnectDevice_Worker), System.Threading.ThreadPriority.Normal, "oFirmwareList.ConnectDevice_Worker");
			if (oProgressWindow.ProcessResult is bool && (bool)oProgressWindow.ProcessResult)
			{	// Done
				return true;
			}

			return false;
		}

		#endregion

		} // class DeviceManager_Dlg
		}
