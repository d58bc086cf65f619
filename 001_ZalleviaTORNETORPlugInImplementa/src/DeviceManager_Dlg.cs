/*
 * Shows the devices found by a network search and lets the user change a device's password,
 * network settings or firmware through the DeviceManager. The constructor requires a
 * DeviceManager, names the toolbar buttons, translates the texts and fills the list. The Load
 * event then runs FindAdd, which replaces m_oNetworkPropertyList with the search result and
 * rebuilds the ListView through UpdateControls and UpdateLstbDeviceList. Each row carries its
 * IDevice_NetworkProperties in Tag, and the toolbar handler reads it back for the selected row.
 * With no row selected, the network button uses DoChangeNetworkSettings instead: it connects
 * through DoConnectDevice after the user restarts the device, reads two configuration blocks, lets
 * the user edit them, patches the raw bytes at fixed offsets and downloads them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Holds one DeviceManager for its whole life; every device operation and most text lookups go
	/// through it or its PlugInModule.
	/// </summary>
	public class DeviceManager_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;


		// Field and Properties

		private DeviceManager m_oDeviceManager = null;

		/// <summary>
		/// Read-only access to the manager passed to the constructor, which rejects null, so after
		/// construction this is never null.
		/// </summary>
		private DeviceManager DeviceManager { get { return m_oDeviceManager; } }



		/// <summary>
		/// PlugInModule-Property
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
			// Forwards to the manager's module, or gives null when there is no manager; Translate
			// skips every text when this is null.
			get
			{
				if (this.DeviceManager == null)
					return null;
				else
					return this.DeviceManager.PlugInModule;
			}
		}


		// UserInterface 

		private System.Windows.Forms.ToolBar m_oToolBar;
		/// <summary>
		/// These toolbar buttons are told apart by reference in the click handler, and each gets
		/// its Name only after InitializeComponent.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnChangePassword;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnChangeNetwork;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnChangeFirmware;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnFindAddDevice;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnAddDeviceManually;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnFindAddDeviceProperties;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnSeparator1;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnSeparator2;
		private System.Windows.Forms.Label m_oLblInfo;
		/// <summary>
		/// When checked, UpdateLstbDeviceList also shows devices that report they are not
		/// connectable.
		/// </summary>
		private System.Windows.Forms.CheckBox m_oCBDisplayAll;
		private System.Windows.Forms.ColumnHeader m_oColStatus;
		private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
		private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
		private System.Windows.Forms.ColumnHeader m_oColNetworkName;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColIP_Address;
		private System.Windows.Forms.Button m_oBtnOKClose;
		/// <summary>
		/// A Details view with one column per device field; each row's Tag holds the
		/// IDevice_NetworkProperties it shows, and MultiSelect is off, so at most one row is
		/// selected.
		/// </summary>
		private System.Windows.Forms.ListView m_oLstVNetworkList;
		private System.Windows.Forms.ImageList m_oImgListToolbar;
		private System.Windows.Forms.Panel m_oPnlNetworkList;
		private System.Windows.Forms.Panel m_oPnlButtons;

		/// <summary>
		/// The devices the dialog knows of: FindAdd replaces its content with each search result, a
		/// manual add appends to it, and UpdateLstbDeviceList turns it into ListView rows.
		/// </summary>
		private Device_NetworkPropertyList m_oNetworkPropertyList; // ganze Geräteliste

		/// <summary>
		/// Set while UpdateLstbDeviceList runs, so a nested call made while the items change
		/// returns at once.
		/// </summary>
		protected bool m_bUpdateLstb_InProgress = false;

		public DeviceManager_Dlg(DeviceManager oDeviceManager)
		{
			// A null manager is rejected up front, since PlugInModule, the help support and every
			// toolbar action go through it.
			if (oDeviceManager == null)
				throw new System.ArgumentNullException(
					"DeviceManager oDeviceManager",
					"DeviceManager_Dlg(): Contructor was called with null reference");

			m_oDeviceManager = oDeviceManager;

			// Created before InitializeComponent so the list already exists when
			// UpdateControls(true) below builds rows from it.
			m_oNetworkPropertyList = new Device_NetworkPropertyList();

			InitializeComponent();

			// Give name to ToolBarButton instances (used for storing ToolBar-Layout)
			m_oBtnChangePassword.Name = "m_oBtnChangePassword";
			// InitializeComponent sets each of these Names to an empty string, so the names must
			// be assigned after that call to stay non-empty.
			m_oBtnChangeNetwork.Name = "m_oBtnChangeNetwork";
			m_oBtnChangeFirmware.Name = "m_oBtnChangeFirmware";
			m_oBtnFindAddDevice.Name = "m_oBtnFindAddDevice";
			m_oBtnAddDeviceManually.Name = "m_oBtnAddDeviceManually";
			m_oBtnFindAddDeviceProperties.Name = "m_oBtnFindAddDeviceProperties";
			m_oBtnSeparator1.Name = "m_oBtnSeparator1";
			m_oBtnSeparator2.Name = "m_oBtnSeparator2";

			// add help source
			m_oDeviceManager.AddHelpSupport(this);

			// Runs after InitializeComponent so the translated texts replace the German designer
			// defaults; if PlugInModule is null, the defaults stay.
			Translate();

			// Builds the list from the still empty device list and sets the button states; the
			// first search happens only in the Load handler.
			UpdateControls(true);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the components container, which owns the toolbar
			// image list; the base class then disposes the form and its controls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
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
				"hlten Gerätes ändern. Beachten Sie, dass Ihre Änderungen unter Umständen weitreic" +
				"hende Auswirkungen haben.";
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


		/// <summary>
		/// Launch form translation
		/// </summary>
		protected void Translate()
		{
			// Each control gets the text Translate returns for its key; the second argument
			// repeats the designer's German text.
			if (this.PlugInModule != null)
			{
				// This Dialog
				this.Text = PlugInModule.Translate("DeviceManager_Dlg.Title", "Gerätemanager");

				m_oBtnFindAddDevice.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnFindAddDevice", "Suchen");
				m_oBtnAddDeviceManually.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnAddDeviceManually", "Manuell"); 
				m_oBtnFindAddDeviceProperties.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnFindAddDeviceProperties", "Einstellungen");

				m_oLblInfo.Text		 = PlugInModule.Translate("DeviceManager_Dlg.m_oLblInfo",	"Im Gerätemanager können Sie Netzwerk- und Firmware nahe Eigenschaften des ausgewählten Gerätes ändern. Beachten Sie, dass Ihre Änderungen unter Umständen weitreichende Auswirkungen haben.");
				m_oBtnChangePassword.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnChangePassword", "Passwort");
				m_oBtnChangeNetwork.Text  = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnChangeNetwork", "Netzwerk");
				m_oBtnChangeFirmware.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oBtnChangeFirmware", "Firmware");

				m_oCBDisplayAll.Text = PlugInModule.Translate("DeviceManager_Dlg.m_oCBDisplayAll", "Alle Geräte anzeigen (auch die, die bereits im Kamera-Netzwerk sind oder zu denen eine Verbindung besteht)");

				// Column headers use shared CommonTitle keys rather than keys specific to this
				// dialog.
				m_oColStatus.Text = PlugInModule.Translate("CommonTitle.Status", "Status");
				m_oColApplicationTypeName.Text = PlugInModule.Translate("CommonTitle.ApplicationTypeName", "Bezeichnung");
				m_oColApplicationVersion.Text = PlugInModule.Translate("CommonTitle.ApplicationVersion", "Firmware");
				m_oColNetworkName.Text = PlugInModule.Translate("CommonTitle.NetworkName", "Zugehörig zu Kamera-Netzwerk");
				m_oColDeviceName.Text = PlugInModule.Translate("CommonTitle.DeviceName", "Gerätename");
				m_oColIP_Address.Text = PlugInModule.Translate("CommonTitle.Address", "Netzwerkadresse"); 

				// Buttons
				this.m_oBtnOKClose.Text = PlugInModule.Translate("DialogTitle.OK", "OK");

			}
		}


		// ------------------ EventHandler Form ------------------

		private void DeviceManager_Dlg_Load(object sender, System.EventArgs e)
		{
			// Suchen / Hinzufügen
			FindAdd();
		}


		/// <summary>
		/// Suchen / Hinzufügen
		/// </summary>
		private void FindAdd()
		{
			// Show hourglas cursor
			System.Windows.Forms.Cursor cu = System.Windows.Forms.Cursor.Current;
			// The previous cursor is saved first and restored in the finally block, so it comes
			// back even if the search or the error box throws.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				try
				{
					// Results go into a fresh list, and the stored list is touched only after
					// DeviceFind returns, so a search that throws leaves the previous devices in
					// place.
					Device_NetworkPropertyList oDeviceList = new Device_NetworkPropertyList(); // Liste mit neuen Geräten,

					// Netzwerkweite Suche über Datagram-Service einleiten und neue Geräte hinzufügen
					this.DeviceManager.DeviceFind(oDeviceList);

					// ist ein bisher unbekanntes Geräte, wird es der bisherigen Liste hinzugefügt
					m_oNetworkPropertyList.Clear();
					// m_oNetworkPropertyList was just cleared, so it ends up holding only this
					// search's devices, each once by Contains; devices added manually earlier are
					// not kept.
					foreach(IDevice_NetworkProperties oProperties in oDeviceList)
					{
						if (!m_oNetworkPropertyList.Contains(oProperties))
							m_oNetworkPropertyList.Add(oProperties);
					}
				}
				catch(Exception exp)
				{
					// The error text is the translated prefix with the exception message appended
					// directly.
					MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.FindAddErr1", "Fehler bei Gerätesuche") + exp.Message
						,PlugInModule.Translate("DialogTitle.Error", "Fehler")
						,MessageBoxButtons.OK
						,MessageBoxIcon.Error);
				}
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = cu;
			}
			// Runs after the cursor is restored, whether or not the search failed, and rebuilds
			// the ListView from the stored list.
			UpdateControls(true);
		}
		


		// Handles the button-click events of a toolbar control
		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are matched by reference; clicks on the separators match no branch and do
			// nothing.
			if (e.Button == this.m_oBtnFindAddDevice)
			{
				// Suchen / Hinzufügen
				FindAdd();

				// Liste löschen
				this.UpdateLstbDeviceList();
			}
			else if (e.Button == this.m_oBtnFindAddDeviceProperties)
			{
				// Einstellungen für Suchen und hinzufügen ändern
				if(this.DeviceManager.NetworkDiscovery_ChangeProperties())
				{
					// Suchen / Hinzufügen
					FindAdd();

					// Liste löschen							
					this.UpdateLstbDeviceList();
				}
				
			}
			else if (e.Button == this.m_oBtnAddDeviceManually)
			{
				// Manuell Geräte hinzufügen (testen und wenn OK hinzufügen)
				
				Device_NetworkProperties oDevice_NetworkPropertiesNew = new Device_NetworkProperties();
				
				// The default name's numeric suffix is DeviceManager.Count plus the rows shown
				// plus one; for example, Count 2 with 3 rows gives 6.
				oDevice_NetworkPropertiesNew.SetDeviceName("SBO..-M " + (this.DeviceManager.Count + this.m_oLstVNetworkList.Items.Count + 1).ToString());

				// Dialog aufrufen
				Device_NetworkProperty_Dlg oDlg = new Device_NetworkProperty_Dlg(this.DeviceManager, oDevice_NetworkPropertiesNew);
				// Only a confirmed dialog leads to the duplicate check; a device already in the
				// list gets an error box instead of a ping.
				if (oDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// Daten wurden bestätigt
					 
					// Prüfung ob Device bereits enthalten sind
					if( !this.m_oNetworkPropertyList.Contains(oDlg.m_oDevice_NetworkProperties ) )
					{
						// A device that does not answer this ping is not added, and no message is
						// shown.
						if( this.DeviceManager.DeviceService_PingForDevice( oDlg.m_oDevice_NetworkProperties ))
						{
							// Gerät kann hinzugefügt werden 
							this.m_oNetworkPropertyList.Add(oDlg.m_oDevice_NetworkProperties);
						}
					}
					else
					{
						// Gerät ist bereits in Liste enthalten
						MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Gerät ist bereits in der Liste enthalten\noder ist belegt") 
							,PlugInModule.Translate("DialogTitle.Error", "Fehler")
							,MessageBoxButtons.OK
							,MessageBoxIcon.Error);
					}
				
				}
				
				// Liste löschen
				this.UpdateLstbDeviceList();
			}
			else if (e.Button == this.m_oBtnChangePassword)
			{
				// Passwort ändern

				IDevice_NetworkProperties oDevice_NetworkProperties = null;
				
				// ListView content überprüfen
				if (this.m_oLstVNetworkList.SelectedItems != null && this.m_oLstVNetworkList.SelectedItems.Count > 0)
				{
					// Only the first selected row is used; since MultiSelect is off, there is at
					// most one.
					ListViewItem li = this.m_oLstVNetworkList.SelectedItems[0];
					if (li != null && li.Tag != null && li.Tag is IDevice_NetworkProperties)
					{
						oDevice_NetworkProperties = (IDevice_NetworkProperties)li.Tag;

						// Zustand prüfen
						if (!oDevice_NetworkProperties.IsDeviceConnectable())
						{
							// Verbindung nicht möglich
							MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind") 
								,PlugInModule.Translate("DialogTitle.Error", "Fehler")
								,MessageBoxButtons.OK
								,MessageBoxIcon.Error);
							// Leaves the handler before any call to the device and without
							// refreshing the list.
							return; // Abbruch
						}
					}

					// action
					try
					{
						// Passwort ändern
						bool bResult = this.DeviceManager.DeviceService_ChangePassword(oDevice_NetworkProperties);
						// Only a true result shows the success box; false and an exception both
						// end in an error box.
						if(bResult)
							MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.PasswdOK", "Das Passwort wurde erfolgreich geändert.") 
								,PlugInModule.Translate("DialogTitle.Info", "Hinweis")
								,MessageBoxButtons.OK
								,MessageBoxIcon.Information);
						else
							MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.PasswdErr1", "Das Passwort wurde nicht geändert.") 
								,PlugInModule.Translate("DialogTitle.Error", "Fehler")
								,MessageBoxButtons.OK
								,MessageBoxIcon.Error);
					}
					catch (System.Exception exp)
					{
						// The message starts with the common failure line, and one line naming the
						// device and the cause is added below it.
						string sOutput = PlugInModule.Translate("DeviceManager_Dlg.PasswdErr1", "Das Passwort wurde nicht geändert.");
						sOutput += "\r\n";

						// Matches the plug-in's own SecurityException type, not
						// System.Security.SecurityException; that case gets the old-password text,
						// and any other exception gets the connection-failure text.
						if (exp is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException)
						{
							System.Diagnostics.Trace.Write("DeviceService_ChangePassword ungültiges Passwort" + exp.Message);
							sOutput += "  - " + oDevice_NetworkProperties.GetDisplayName() + ": " + PlugInModule.Translate("Device_ChangePassword_Dlg.PwdErr5", "Das alte Passwort wurde nicht akzeptiert.");
						}
						else
							sOutput += "  - " + oDevice_NetworkProperties.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden");

						MessageBox.Show(sOutput
							,PlugInModule.Translate("DialogTitle.Error", "Fehler")
							,MessageBoxButtons.OK
							,MessageBoxIcon.Error);
					}
				
				}
				else
				{
					// no device in list
				}
			}
			else if (e.Button == this.m_oBtnChangeNetwork)
			{
				// Netzwerk ändern
				
				IDevice_NetworkProperties oDevice_NetworkProperties = null;
				
				// ListView content überprüfen
				if (this.m_oLstVNetworkList.SelectedItems != null && this.m_oLstVNetworkList.SelectedItems.Count > 0)
				{
					ListViewItem li = this.m_oLstVNetworkList.SelectedItems[0];
					if (li != null && li.Tag != null && li.Tag is IDevice_NetworkProperties)
					{
						oDevice_NetworkProperties = (IDevice_NetworkProperties)li.Tag;

						// Zustand prüfen
						if (!oDevice_NetworkProperties.IsDeviceConnectable())
						{
							// Verbindung nicht möglich
                            MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind")
								,PlugInModule.Translate("DialogTitle.Error", "Fehler")
								,MessageBoxButtons.OK
								,MessageBoxIcon.Error);
							// Leaves before the settings change and before the devices are
							// searched again.
							return; // Abbruch
						}
					}

					// action
					try
					{
						// Ändern des Netzwerkes
						if (this.DeviceManager.DeviceService_ChangeNetworkSettings(oDevice_NetworkProperties))
						{
							// dont show messagebox - from this call in SBO-filedialog
						}
					}
					catch(System.Exception exp)
					{
						// The full exception goes to Trace, while the user sees only the
						// translated message.
						System.Diagnostics.Trace.WriteLine(exp.ToString());
						MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.ChangeNetworkErr1", "Die Netzwerkeinstellungen konnten nicht geändert werden") 
							,PlugInModule.Translate("DialogTitle.Error", "Fehler")
							,MessageBoxButtons.OK
							,MessageBoxIcon.Error);
					}
				
				}
				else
				{
					// no device in list
					if (MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.DeviceBootDetectStr1", "Es wurde kein Gerät aus der Liste ausgewählt.\r\nWollen Sie ein Gerät durch dessen Boot-Vorgang auswählen ?\r\nInfo:\r\nBeim Geräte-Neugestart (Boot-Vorgang) sendet ein Gerät Daten ins Netzwerk und kann damit identifiziert werden.") 
										,PlugInModule.Translate("DialogTitle.Confirm", "Bestätigen")
										,MessageBoxButtons.OKCancel
										,MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
						return;

					// With no row selected, the device is identified through its restart instead:
					// DoChangeNetworkSettings asks the user to restart it, connects, and edits its
					// configuration blocks directly.
					if (this.DoChangeNetworkSettings())
					{
						// Both outcomes append the same translated restart notice, which asks the
						// user to wait for the device before pressing OK.
						string sOutput = PlugInModule.Translate("DeviceManager_Dlg.ChangeNetworkOK", "Die Netzwerkeinstellungen wurde erfolgreich geändert");
						sOutput += "\r\n\r\n" + this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort", "Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf.");
	
						MessageBox.Show(sOutput
							,PlugInModule.Translate("DialogTitle.Info", "Hinweis")
							,MessageBoxButtons.OK
							,MessageBoxIcon.Information);

					}
					else
					{
						string sOutput = PlugInModule.Translate("DeviceManager_Dlg.ChangeNetworkErr1", "Die Netzwerkeinstellungen konnten nicht geändert werden");
						sOutput += "\r\n" + this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort", "Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf.");

						MessageBox.Show(sOutput
							,PlugInModule.Translate("DialogTitle.Error", "Fehler")
							,MessageBoxButtons.OK
							,MessageBoxIcon.Error);
					}
				}
				

				// update the devicelist
				this.FindAdd();
				// After both the selected-row path and the restart path, the devices are searched
				// again and the rows rebuilt, so changed addresses and names appear in the list.
				this.UpdateLstbDeviceList();

			}
			else if (e.Button == this.m_oBtnChangeFirmware)
			{
				// Firmware ändern
				
				IDevice_NetworkProperties oDevice_NetworkProperties = null;
				
				// ListView content überprüfen
				if (this.m_oLstVNetworkList.SelectedItems != null && this.m_oLstVNetworkList.SelectedItems.Count > 0)
				{
					ListViewItem li = this.m_oLstVNetworkList.SelectedItems[0];
					if (li != null && li.Tag != null && li.Tag is IDevice_NetworkProperties)
					{
						oDevice_NetworkProperties = (IDevice_NetworkProperties)li.Tag;

						// Zustand prüfen
						if (!oDevice_NetworkProperties.IsDeviceConnectable())
						{
							// Verbindung nicht möglich
                            MessageBox.Show(PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind")
								,PlugInModule.Translate("DialogTitle.Error", "Fehler")
								,MessageBoxButtons.OK
								,MessageBoxIcon.Error);
							// Leaves without calling DeviceService_ChangeFirmware and without
							// refreshing the list.
							return; // Abbruch
						}
					}
				}
				else
				{
					// no device in list
					if (MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.DeviceBootDetectStr1", "Es wurde kein Gerät aus der Liste ausgewählt.&#13;Wollen Sie ein Gerät durch dessen Boot-Vorgang auswählen ?&#13;Info:&#13;Beim Geräte-Neugestart (Boot-Vorgang) sendet ein Gerät Daten ins Netzwerk und kann damit identifiziert werden.") 
						,PlugInModule.Translate("DialogTitle.Confirm", "Bestätigen")
						,MessageBoxButtons.OKCancel
						,MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
						return;

					// force an empty dialog box 
					oDevice_NetworkProperties = new Device_NetworkProperties();
				}
				
				// action
				try
				{
					// Ändern der Firmware
					if (this.DeviceManager.DeviceService_ChangeFirmware(oDevice_NetworkProperties))
					{
						// dont show messagebox - from this call in SBO-filedialog
					}
				}
				catch(System.Exception exp)
				{
					// Failures are traced in full and shown as one translated line; the search and
					// list refresh below run either way.
					System.Diagnostics.Trace.WriteLine(exp.ToString());
					MessageBox.Show( PlugInModule.Translate("DeviceManager_Dlg.ChangeFirmwareErr1", "Die Firmware konnten nicht geändert werden") 
						,PlugInModule.Translate("DialogTitle.Error", "Fehler")
						,MessageBoxButtons.OK
						,MessageBoxIcon.Error);
				}

				// update the devicelist
				this.FindAdd();
				this.UpdateLstbDeviceList();
			}
		}


		/// <summary>
		/// Steuerelemente an aktuellen Zustand anpassen
		/// </summary>
		/// <param name="bUpdateList">true, wenn Liste neu aufgebaut werden soll</param>
		public void UpdateControls(bool bUpdateList)
		{
			// bUpdateList is false for selection changes, because rebuilding the rows would also
			// clear the selection that raised the event.
			if (bUpdateList)
				// Liste updaten
				UpdateLstbDeviceList();

			bool bChangePassword = false;
			bool bChangeNetwork = false;
			bool bChangeFirmware = false;

			// Network and firmware stay enabled with no selection, since both handlers then offer
			// to pick the device through its restart.
			bChangeFirmware = true;		// auch möglich, wenn noch nicht in Liste
			bChangeNetwork = true;		// auch möglich, wenn noch nicht in Liste
			
			// ListView content überprüfen
			if (m_oLstVNetworkList.SelectedItems != null && m_oLstVNetworkList.SelectedItems.Count == 1)
			{
				// The per-device rules below apply only when exactly one row is selected and its
				// Tag is device properties.
				ListViewItem li = m_oLstVNetworkList.SelectedItems[0];
				if (li != null && li.Tag != null && li.Tag is IDevice_NetworkProperties)
				{
					// Device kann ausgewählt werden
					IDevice_NetworkProperties oDevice_NetworkProperties = (IDevice_NetworkProperties)li.Tag;

					// A connectable device with a non-empty DeviceUniqueID enables network and
					// firmware; an empty ID or a device that is not connectable disables both.
					if( oDevice_NetworkProperties.IsDeviceConnectable() )
					{
						bChangePassword = true;
						if (oDevice_NetworkProperties.DeviceUniqueID.Length > 0)
						{
							bChangeNetwork = true;
							bChangeFirmware = true;
						}
						else
						{
							bChangeNetwork = false;
							bChangeFirmware = false;
						}
					}
					else
					{
						bChangePassword = false;
						bChangeNetwork = false;
						bChangeFirmware = false;
					}
					bChangePassword = true;
				}
			}
			
			// Passwort ändern
			if (bChangePassword)
				m_oBtnChangePassword.Enabled = true;
			else
				m_oBtnChangePassword.Enabled = false;

			// Netzwerk ändern
			if (bChangeNetwork)
				m_oBtnChangeNetwork.Enabled = true;
			else
				m_oBtnChangeNetwork.Enabled = false;
			
			// Firmware ändern
			if (bChangeFirmware)
				m_oBtnChangeFirmware.Enabled = true;
			else
				m_oBtnChangeFirmware.Enabled = false;

		}
		

		/// <summary>
		/// Liste ausgeben
		/// </summary>
		public void UpdateLstbDeviceList()
		{
			// prevent reentrance
			if (m_bUpdateLstb_InProgress)
				return;
			// Set before the items change and cleared at the end, so a call made during the
			// rebuild returns at once.
			m_bUpdateLstb_InProgress = true;

			// Rows are rebuilt from scratch on every call, and the selection goes with them, which
			// is why selection changes call UpdateControls(false).
			this.m_oLstVNetworkList.Items.Clear();
			this.m_oLstVNetworkList.SelectedItems.Clear(); // Selektion aufheben

			// Add devices to listview
			foreach(IDevice_NetworkProperties oDevice in m_oNetworkPropertyList)
			{
				bool bConnectable = true;
				bool bStatus = true;
				bool bUniqueID = true;

				// If IsDeviceConnectable or DeviceUniqueID throws, only bStatus becomes false; the
				// other flags keep the values they had before the throw, so bConnectable and
				// bUniqueID may still be true.
				try
				{
					if( !oDevice.IsDeviceConnectable() )
						bConnectable = false;

					if(oDevice.DeviceUniqueID.Length == 0)
						bUniqueID = false;

					bStatus = false;
					bStatus = true;

				}
				catch
				{
					bStatus = false;
				}

				// Devices that are not connectable are shown only when the display-all box is
				// checked; otherwise the else branch removes any row for them.
				if( bConnectable || this.m_oCBDisplayAll.Checked == true ) 
				{
					// bFound stays true when no row has this device as its Tag, which leads to a
					// new row; false means oItem holds an existing row to update.
					bool bFound = true;
					ListViewItem oItem = null;

					// Ist es bereits drin ?
					foreach(ListViewItem li in m_oLstVNetworkList.Items)
					{
						// Rows are matched by reference to the device object in Tag, not by
						// Equals.
						if( li.Tag == oDevice)
						{
							bFound = false;
							oItem = li;
						}
					}

					if( bFound == true) 
					{
						// add
						// Device konvertieren
						ListViewItem oLvItem = new ListViewItem(oDevice.DeviceName);
		
						// The toolbar handler and UpdateControls read this Tag back for the
						// selected row.
						oLvItem.Tag = oDevice;

						// Adresse
						oLvItem.SubItems.Add(oDevice.GetDisplayAddress());

						// Status
						if( bConnectable ) 
						{
							// Device ist als verbindbar markiert.
							if ( bStatus && (bUniqueID != false) ) 
							{
								// eindeutiger Status liegt vor.
								oLvItem.SubItems.Add(this.PlugInModule.Translate("Status.Connectable", "Verbindbar"));
								// Example: a connectable device with no exception and a non-empty
								// ID gets the plain connectable text in green; if DeviceUniqueID
								// throws, bStatus is false with bUniqueID still true, which gives
								// the restricted not-for-password text; an empty ID gives the
								// password-only text.
								oLvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
							}
							else if ( !bStatus && (bUniqueID != false) ) 
							{
								// Gerät ist ansprechbar, aber ist wahrscheinlich eine alte Firmware
								oLvItem.SubItems.Add(this.PlugInModule.Translate("DeviceManager_Dlg.Connectable_NoPassword", "Eingeschränkt verbindbar (nicht für Passwortänderung)"));
								oLvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
							}
							else if ( bStatus && (bUniqueID == false)) 
							{
								// Gerät ist Ansprechbar, aber Netzwerkeigenschaften sind ungültig
								oLvItem.SubItems.Add(this.PlugInModule.Translate("DeviceManager_Dlg.Connectable_OnlyPassword", "Eingeschränkt verbindbar (nur für Passwortänderung)"));
								oLvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
							}
							else
							{
								// Gerät ist nicht verbindbar
								oLvItem.SubItems.Add(this.PlugInModule.Translate("DeviceManager_Dlg.NotConnectable_NetworkSettings", "Nicht verbindbar (keine passende oder gültige Netzwerkeinstellungen)"));
								oLvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
							}
						}
						else
						{
							// Device ist nicht verbindbar
							// Gerät ist nicht verbindbar wegen bestehender Verbindung
							oLvItem.SubItems.Add(this.PlugInModule.Translate("Status.NotConnectable_DeviceInUse", "Nicht verbindbar (Verbunden mit anderem Benutzer)"));
							// A device that is not connectable reaches this branch only when the
							// display-all box is checked.
							oLvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
						}
						
						// Netzwerkname
						oLvItem.SubItems.Add(oDevice.NetworkName);

						// Bezeichnung
						oLvItem.SubItems.Add(oDevice.ApplicationTypeName);
						
						// The columns follow the header order: name, address, status, network
						// name, type name, firmware version.
						oLvItem.SubItems.Add(oDevice.GetApplicationVersion());

						this.m_oLstVNetworkList.Items.Add(oLvItem);
					}
					else
					{
						// update an existing item
						if (bFound == false && oItem != null)
						{
							// The existing row is emptied and its Text set again before the other
							// columns are appended; its status only tells connectable from not,
							// without the ID and exception cases used for new rows.
							oItem.SubItems.Clear();
							oItem.Text = oDevice.DeviceName;

							// Adresse
							oItem.SubItems.Add(oDevice.GetDisplayAddress());

							// Status
							if( bConnectable ) 
							{
								// Device ist als verbindbar markiert.
								oItem.SubItems.Add(this.PlugInModule.Translate("Status.Connectable", "Verbindbar"));
								oItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
							}
							else
							{
								// not connectable, because device is connected with other user
								oItem.SubItems.Add(this.PlugInModule.Translate("Status.NotConnectable_DeviceInUse", "Nicht verbindbar (Verbunden mit anderem Benutzer)"));
								oItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
							}

							// Netzwerkname
							oItem.SubItems.Add(oDevice.NetworkName);

							// Bezeichnung
							oItem.SubItems.Add(oDevice.ApplicationTypeName);
						
							oItem.SubItems.Add(oDevice.GetApplicationVersion());
						}
					} // if( bFound ) 
				}
				else
				{
					// delete the item
					ListViewItem oItem = null;

					// The count is read once, and the loop stops at the first row whose Tag is
					// this device.
					int nItems = m_oLstVNetworkList.Items.Count;

					for (int i = 0; i < nItems && oItem == null; i++)
					{
						ListViewItem li = m_oLstVNetworkList.Items[i];
						if (li != null && li.Tag == oDevice)
							oItem = li;
					}

					// Removes the row of a device that is now hidden, if such a row exists.
					if (oItem != null && m_oLstVNetworkList.Items.Contains(oItem))
						m_oLstVNetworkList.Items.Remove(oItem);
				}
			} // foreach(...)

			// unlock
			m_bUpdateLstb_InProgress = false;
		} // UpdateLstbDeviceList()


		/// <summary>
		/// Toggling display-all changes which devices pass the filter, so the rows are rebuilt.
		/// </summary>
		private void m_oCBDisplayAll_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControls(true);
		}

		/// <summary>
		/// A selection change only affects the button states; rebuilding here would clear the
		/// selection that raised the event.
		/// </summary>
		private void m_oLstVNetworkList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateControls(false);
		}

		/// <summary>
		/// DoChangeNetworkSettings()
		/// Change the network settings of a running device.
		/// </summary>
		/// <returns> true: Network settings have changed.</returns>
		private bool DoChangeNetworkSettings()
		{
			// Zero is passed to both the FirmwareList and DoConnectDevice, so DoConnectDevice
			// never keeps an existing connection here and always connects anew.
			long lUniqueID = 0;

			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareList oFirmwareList = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareList(lUniqueID, this.PlugInModule);

			// ==========================================================================
			// MessageBox: Interaction with user: User can avoid the network settings change
			// ==========================================================================
			if (MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot", "Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden).")
				, this.DeviceManager.Translate("DialogTitle.Info", "Hinweis")
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Information) != DialogResult.OK)
			{
				// user want avoid
				return false;
			}
			//
			// ==========================================================================


			// now connect to any device which is in reboot phase
			if (!this.DoConnectDevice(oFirmwareList, lUniqueID))
			{
				// From here on, every return first calls DisconnectDevice, so no return after the
				// connect attempt leaves the connection open.
				oFirmwareList.DisconnectDevice();
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectionFailed", "Die Verbindung konnte nicht hergestellt werden.\r\nZ.B. weil die maximale Verbindungswartezeit von 20 Sekunden überschritten wurde.\r\nVersuchen Sie es gegebenenfalls erneut.")
					, this.DeviceManager.Translate("DialogTitle.Error", "Fehler")
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				return false;
			}
	
			// 1. Add one or more items
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareItem oFirmwareItem = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareItem(oFirmwareList);
			// One item holds two flash-block steps, one per configuration block; this same item's
			// Download runs at the end.
			oFirmwareList.Add(oFirmwareItem);

			// 2. Add Steps to item
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareStep_FlashBlock oFirmwareStep_CfgBlock1 = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareStep_FlashBlock();
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareStep_FlashBlock oFirmwareStep_CfgBlock2 = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareStep_FlashBlock();
			oFirmwareItem.FirmwareStepList.Add(oFirmwareStep_CfgBlock1);
			oFirmwareItem.FirmwareStepList.Add(oFirmwareStep_CfgBlock2);

			// 3. Configure Steps

			oFirmwareStep_CfgBlock1.Name = "Zallevia Config 0";
			oFirmwareStep_CfgBlock2.Name = "Zallevia Config 1";

			oFirmwareStep_CfgBlock1.UseCurrentDevice_Data_ForCopy = true;
			// Name is set before it is copied here, so each step carries its own name in
			// CurrentDevice_Name.
			oFirmwareStep_CfgBlock1.CurrentDevice_Name = oFirmwareStep_CfgBlock1.Name;
			oFirmwareStep_CfgBlock1.RAMStartAddress = 0xA2000000;		// 2.717.908.992 
			
			oFirmwareStep_CfgBlock2.UseCurrentDevice_Data_ForCopy = true;
			oFirmwareStep_CfgBlock2.CurrentDevice_Name = oFirmwareStep_CfgBlock2.Name;
			oFirmwareStep_CfgBlock2.RAMStartAddress = 0xA2000000;		// 2.717.908.992 

			// ==========================================================================
			// Step 3.1   Read data
			// ==========================================================================

			if (!((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.IFirmwareStep)oFirmwareStep_CfgBlock1).ImportData_FromDevice(oFirmwareList, null /* no progress callback*/))
			{
				// The blocks are read from the connected device one after the other; if either
				// read fails, the device is disconnected and nothing is offered for editing.
				oFirmwareList.DisconnectDevice();
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CommunicationError", "Daten konnten nicht korrekt vom Gerät empfangen werden.\r\nVerwenden Sie eine möglichst direkte Verbindung zum Gerät (z.B. nur über einen Switch).\r\n\r\nVersuchen Sie es gegebenenfalls erneut.")
					, this.DeviceManager.Translate("DialogTitle.Error", "Fehler")
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				return false;
			}
			if (!((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.IFirmwareStep)oFirmwareStep_CfgBlock2).ImportData_FromDevice(oFirmwareList, null /* no progress callback*/))
			{
				oFirmwareList.DisconnectDevice();
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CommunicationError", "Daten konnten nicht korrekt vom Gerät empfangen werden.\r\nVerwenden Sie eine möglichst direkte Verbindung zum Gerät (z.B. nur über einen Switch).\r\n\r\nVersuchen Sie es gegebenenfalls erneut.")
					, this.DeviceManager.Translate("DialogTitle.Error", "Fehler")
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				return false;
			}
			

			// ==========================================================================

			// Step 3.2   Check, if data is config data and Setup Dlg

			Device_NetworkProperties oNetworkProperties = new Device_NetworkProperties();

			// Block 1 needs at least 64 bytes, because the last fixed field read, the 4-byte
			// IPConfig at offset 60, ends at byte 64; a shorter block leaves the default fields in
			// oNetworkProperties.
			if (oFirmwareStep_CfgBlock1 != null && oFirmwareStep_CfgBlock1.Data != null && oFirmwareStep_CfgBlock1.Data.Length >= 64)
			{
				System.IO.MemoryStream oStream1 = null;
				System.IO.BinaryReader oReader1 = null;
				// The stream wraps the step's Data array, so this reading and the later writing
				// work on the same bytes.
				oStream1 = new System.IO.MemoryStream(oFirmwareStep_CfgBlock1.Data, 0, oFirmwareStep_CfgBlock1.Data.Length);
				oReader1 = new System.IO.BinaryReader(oStream1);
			
				oReader1.BaseStream.Position = 4;
			
				// Name
				int nOffsetName = 4;
				// The block name is the 16 bytes at offsets 4 to 19; the zero fill for a block
				// shorter than 20 bytes cannot occur after the 64-byte check above.
				int nLengthName = 16;
				byte[] btTmp = new byte[nLengthName];
				if (oFirmwareStep_CfgBlock1.Data.Length >= (nOffsetName + nLengthName))
				{
					for(int i=0;i<nLengthName;i++)
						btTmp[i] = oFirmwareStep_CfgBlock1.Data[i+nOffsetName];
				}
				else
				{
					for(int i=0;i<nLengthName;i++)
						btTmp[i] = 0;
				}
				// Zero bytes are dropped, DEL characters become spaces, and the ends are trimmed
				// before the name is compared.
				string sName = System.Text.Encoding.ASCII.GetString(btTmp);

				// remove /0
				sName = sName.Replace("\0","");
				// remove del character
				sName = sName.Replace((char)0x007f,' ');
				sName = sName.Trim();

				// IndexOf must return 0, so the expected text has to start the cleaned name; any
				// other block is treated as foreign data, the device is disconnected and the
				// process stops.
				if (sName.IndexOf("RedBoot Config")!= 0)
				{
					// Other data received
					oFirmwareList.DisconnectDevice();
					MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConfigBlockError", "Empfangene Daten sind nicht nicht korrekt\r\noder nicht kompatibel mit SBO-DeviceMananger\r\n\r\nVersuchen Sie es gegebenenfalls erneut.")
						, this.DeviceManager.Translate("DialogTitle.Error", "Fehler")
						, MessageBoxButtons.OK
						, MessageBoxIcon.Error);
					return false;
				}

				// IPAddress  
				oReader1.BaseStream.Position = 20;
				// ReadUInt32 is little-endian and IPAddress(long) takes the low byte as the first
				// octet, so bytes C0 A8 01 0A at offset 20 give 0x0A01A8C0, shown as 192.168.1.10.
				long lIPAddress = oReader1.ReadUInt32();
				oNetworkProperties.DeviceNetwork_Address = new System.Net.IPAddress(lIPAddress).ToString();

				// IPMask
				oReader1.BaseStream.Position = 24;
				long lIPMask = oReader1.ReadUInt32();
				oNetworkProperties.DeviceNetwork_Mask = new System.Net.IPAddress(lIPMask).ToString();

				// IPGateway
				oReader1.BaseStream.Position = 52;
				long lIPGateway = oReader1.ReadUInt32();
				oNetworkProperties.DeviceNetwork_Gateway = new System.Net.IPAddress(lIPGateway).ToString();

				// IPConfig
				oReader1.BaseStream.Position = 60;
				// The IPConfig word is kept as a plain int; its values are not interpreted here.
				int nIPConfig = oReader1.ReadInt32();
				oNetworkProperties.DeviceNetwork_AddressSettings = nIPConfig;

				// Hostname new in V0101
				if (oFirmwareStep_CfgBlock1.Data.Length >= 582)
				{
					// The hostname is a 2-byte length at offset 580, so at least 582 bytes are
					// needed, followed by that many ASCII bytes from 582.
					oReader1.BaseStream.Position = 580;
					Int16 nHostLength = oReader1.ReadInt16();
					// Lengths outside 0 to 255 leave the hostname unset; a length running past the
					// end of the block gives zero bytes, which clean up to an empty hostname.
					if (nHostLength >= 0 && nHostLength <= 255)
					{
						nOffsetName = 582;
						nLengthName = nHostLength;
						btTmp = new byte[nLengthName];
						if (oFirmwareStep_CfgBlock1.Data.Length >= (nOffsetName + nLengthName))
						{
							for(int i=0;i<nLengthName;i++)
								btTmp[i] = oFirmwareStep_CfgBlock1.Data[i+nOffsetName];
						}
						else
						{
							for(int i=0;i<nLengthName;i++)
								btTmp[i] = 0;
						}
						string sHostname = System.Text.Encoding.ASCII.GetString(btTmp);

						// remove /0
						sHostname = sHostname.Replace("\0","");
						// remove del character
						sHostname = sHostname.Replace((char)0x007f,' ');
						sHostname = sHostname.Trim();
						oNetworkProperties.DeviceNetwork_HostName = sHostname;
					}

				}

				// DNS Domain Name new in V0101
				if (oFirmwareStep_CfgBlock1.Data.Length >= 840)
				{
					// Same layout as the hostname, shifted: the length is at 838 and the text
					// starts at 840.
					oReader1.BaseStream.Position = 838;
					Int16 nDomainLength = oReader1.ReadInt16();
					if (nDomainLength >= 0 && nDomainLength <= 255)
					{
						nOffsetName = 840;
						nLengthName = nDomainLength;
						btTmp = new byte[nLengthName];
						if (oFirmwareStep_CfgBlock1.Data.Length >= (nOffsetName + nLengthName))
						{
							for(int i=0;i<nLengthName;i++)
								btTmp[i] = oFirmwareStep_CfgBlock1.Data[i+nOffsetName];
						}
						else
						{
							for(int i=0;i<nLengthName;i++)
								btTmp[i] = 0;
						}
						string sDomainname = System.Text.Encoding.ASCII.GetString(btTmp);

						// remove /0
						sDomainname = sDomainname.Replace("\0","");
						// remove del character
						sDomainname = sDomainname.Replace((char)0x007f,' ');
						sDomainname = sDomainname.Trim();
						oNetworkProperties.DeviceNetwork_DomainName = sDomainname;
					}
				}

				// Closing the reader also closes the MemoryStream; the Data array stays with the
				// step for the write-back below.
				oReader1.Close();
				oStream1.Close();
			}

			// Block 2 needs 296 bytes, because its last field, the 4-byte TTL at offset 292, ends
			// at 296.
			if (oFirmwareStep_CfgBlock2 != null && oFirmwareStep_CfgBlock2.Data != null && oFirmwareStep_CfgBlock2.Data.Length >= 296)
			{
				System.IO.MemoryStream oStream2 = null;
				System.IO.BinaryReader oReader2 = null;
				oStream2 = new System.IO.MemoryStream(oFirmwareStep_CfgBlock2.Data, 0, oFirmwareStep_CfgBlock2.Data.Length);
				oReader2 = new System.IO.BinaryReader(oStream2);

				// DataPort
				oReader2.BaseStream.Position = 0;
				// The data and message ports are the first two little-endian ints of block 2.
				int nDataPort = oReader2.ReadInt32();
				oNetworkProperties.DeviceNetwork_DataPort = nDataPort;

				// MessagePort
				oReader2.BaseStream.Position = 4;
				int nMessagePort = oReader2.ReadInt32();
				oNetworkProperties.DeviceNetwork_MessagePort = nMessagePort;

				// TTL
				oReader2.BaseStream.Position = 292;
				int nTTL = oReader2.ReadInt32();
				oNetworkProperties.DeviceNetwork_Search_TTL = nTTL;

				oReader2.Close();
				oStream2.Close(); 
			}
			// ==========================================================================


			// ==========================================================================
			// Step 3.3  Call Device_SetNetworkConfiguration_Dlg

			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Device_ChangeNetworkSettings_Dlg oDevice_ChangeNetworkSettings_Dlg = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Device_ChangeNetworkSettings_Dlg(oNetworkProperties, this.PlugInModule.ActiveDeviceManager, true);
			// The values written below are read back from oNetworkProperties after this dialog;
			// any result other than OK disconnects without writing.
			if (oDevice_ChangeNetworkSettings_Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				// User canceled settings change
				oFirmwareList.DisconnectDevice();
				return false;
			}

			// User saved changes 
			// ==========================================================================


			// ==========================================================================
			// Step 3.4  Setup Step 3.1 and 3.2, call Download, but only if Step 3.3 was "OK"");

			if (oFirmwareStep_CfgBlock1 != null && oFirmwareStep_CfgBlock1.Data != null && oFirmwareStep_CfgBlock1.Data.Length >= 64)
			{
				System.IO.MemoryStream oStream1 = null;
				System.IO.BinaryWriter oWriter1 = null;
				// This writer wraps the same Data array, so each Write changes the bytes the step
				// holds; a MemoryStream over a given array cannot grow, so every write must stay
				// inside the block.
				oStream1 = new System.IO.MemoryStream(oFirmwareStep_CfgBlock1.Data, 0, oFirmwareStep_CfgBlock1.Data.Length);
				oWriter1 = new System.IO.BinaryWriter(oStream1);
				
				//
				oWriter1.BaseStream.Position = 20;

				// Edited addresses are parsed back from their text form, and the uint cast writes
				// 4 little-endian bytes at the offset they were read from.
				long lSubnetIPAddress = Utils_V0101.IPV4AddressToLong(System.Net.IPAddress.Parse(oNetworkProperties.DeviceNetwork_Address));
				oWriter1.Write((uint)lSubnetIPAddress);

				//
				oWriter1.BaseStream.Position = 24;

				long lSubnetMask = Utils_V0101.IPV4AddressToLong(System.Net.IPAddress.Parse(oNetworkProperties.DeviceNetwork_Mask));
				oWriter1.Write((uint)lSubnetMask);

				//
				oWriter1.BaseStream.Position = 52;

				long lSubnetGateway = Utils_V0101.IPV4AddressToLong(System.Net.IPAddress.Parse(oNetworkProperties.DeviceNetwork_Gateway));
				oWriter1.Write((uint)lSubnetGateway);
			
				// IPConfig
				oWriter1.BaseStream.Position = 60;
				// AddressSettings goes back as the same 4-byte int that was read at offset 60.
				oWriter1.Write(oNetworkProperties.DeviceNetwork_AddressSettings);

				// Hostname new in V0101
				if (oFirmwareStep_CfgBlock1.Data.Length >= 838 && oNetworkProperties.DeviceNetwork_HostName.Length > 0 && oNetworkProperties.DeviceNetwork_HostName.Length < 255)
				{
					// replace Hostname
					oWriter1.BaseStream.Position = 580;
					// The prefix and the name must fit: at most 254 characters, so the write ends
					// by byte 836, within the 838-byte minimum checked above; an empty hostname
					// leaves the stored one untouched.
					oWriter1.Write((Int16)oNetworkProperties.DeviceNetwork_HostName.Length);
					oWriter1.Write(System.Text.Encoding.ASCII.GetBytes(oNetworkProperties.DeviceNetwork_HostName));
				}

				// DNS Domain Name new in V0101
				if (oFirmwareStep_CfgBlock1.Data.Length >= 1096 && oNetworkProperties.DeviceNetwork_DomainName.Length > 0 && oNetworkProperties.DeviceNetwork_DomainName.Length < 255)
				{
					// replace Domain name 
					oWriter1.BaseStream.Position = 838;
					// The domain check works the same way: 838 + 2 + 254 = 1094 bytes, within the
					// 1096-byte minimum.
					oWriter1.Write((Int16)oNetworkProperties.DeviceNetwork_DomainName.Length);
					oWriter1.Write(System.Text.Encoding.ASCII.GetBytes(oNetworkProperties.DeviceNetwork_DomainName));
				}

				oWriter1.Close();
				oStream1.Close();
			}

			if (oFirmwareStep_CfgBlock2 != null && oFirmwareStep_CfgBlock2.Data != null && oFirmwareStep_CfgBlock2.Data.Length >= 296)
			{
				System.IO.MemoryStream oStream2 = null;
				System.IO.BinaryWriter oWriter2 = null;
				oStream2 = new System.IO.MemoryStream(oFirmwareStep_CfgBlock2.Data, 0, oFirmwareStep_CfgBlock2.Data.Length);
				oWriter2 = new System.IO.BinaryWriter(oStream2);

				// DataPort
				oWriter2.BaseStream.Position = 0;
				// Ports and TTL go back to the same offsets they were read from.
				oWriter2.Write(oNetworkProperties.DeviceNetwork_DataPort);

				// MessagePort
				oWriter2.BaseStream.Position = 4;
				oWriter2.Write(oNetworkProperties.DeviceNetwork_MessagePort);

				// TTL
				oWriter2.BaseStream.Position = 292;
				oWriter2.Write(oNetworkProperties.DeviceNetwork_Search_TTL);

				oWriter2.Close();
				oStream2.Close(); 

			}

			// Download
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ProgressWindow oProgressWindow = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ProgressWindow(null, null);
			oProgressWindow.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.Title", "Netzwerkeinstellungen des Gerätes ändern");
			// Download runs on the progress window's worker with abort disabled and no process
			// data; only a boxed true in ProcessResult counts as success.
			oProgressWindow.AllowAbort = false;
			oProgressWindow.ProcessData = null;
			oProgressWindow.StartThread_DoWork(new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.DelegateProgressWindowThread(oFirmwareItem.Download), System.Threading.ThreadPriority.Normal, "oFirmwareItem.Download");
			if (oProgressWindow.ProcessResult is bool && (bool)oProgressWindow.ProcessResult == true)
			{
				// Erfolgreich
				oFirmwareList.DisconnectDevice();
				return true;
			}
			else
			{
				// Fehlschlag
				oFirmwareList.DisconnectDevice();
				return false;
			}

			// ==========================================================================
		}


		/// <summary>
		/// Verbindung zum Gerät herstellen, soll Verbindung bestehen wird das Gerät geöffnet, wenn es nicht auf
		/// dem Netzwerk popup wird es so lange versucht zu verbinden bis es gefunden wurde oder der Anwender
		/// dem Device mit GUI ein veränderter Status liefert
		/// </summary>
		/// <param name="oFirmwareList">Liste mit FirmwareList</param>
		/// <param name="lUniqueID">UID</param>
		/// <returns>true, wenn verbunden ist</returns>
		private bool DoConnectDevice(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.FirmwareList oFirmwareList, long lUniqueID)
		{
			// A missing list cannot connect; an open connection is kept only for the same nonzero
			// unique ID, and any other is closed first, so with lUniqueID 0 it is always dropped.
			if (oFirmwareList == null)
				return false;

			// Prüfen, ob Gerät bereits verbunden ist
			if (oFirmwareList.State == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.eState.CONNECTED)
			{
				// existierende Verbindung prüfen
				if (lUniqueID == oFirmwareList.ConnectedDevice_UniqueID && lUniqueID != 0)
					return true;

				// Verbindung trennen
				oFirmwareList.DisconnectDevice();
			}

			// ==========================================================================
			// Verbinden (wenn unique ID ungleich Null, muss das Gerät in Reboot-Phase sein.)
			// ==========================================================================
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ProgressWindow oProgressWindow = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ProgressWindow(null, null);
			oProgressWindow.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectDevice", "Verbindung herstellen");
			oProgressWindow.AllowAbort = false;
			// The unique ID reaches ConnectDevice_Worker through ProcessData.
			oProgressWindow.ProcessData = lUniqueID;
			oProgressWindow.StartThread_DoWork(new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.DelegateProgressWindowThread(oFirmwareList.ConnectDevice_Worker), System.Threading.ThreadPriority.Normal, "oFirmwareList.ConnectDevice_Worker");
			// Only a boxed true counts as connected; null or any other value counts as failure.
			if (oProgressWindow.ProcessResult is bool && (bool)oProgressWindow.ProcessResult == true)
			{
				// Verbindung erfolgreich
				return true;
			}
			else
			{
				// Verbindung erfolglos
				return false;
			}
			// ==========================================================================

		} // DoConnectDevice

	}
}
