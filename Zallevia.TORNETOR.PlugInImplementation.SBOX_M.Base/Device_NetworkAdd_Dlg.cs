/*
 * Runs a modal dialog that lists network devices the user can tick to add to the device manager's
 * network. On load, and from the toolbar, it runs a device search through the shared DeviceManager
 * and stores the results in m_oNetworkPropertyList. UpdateLstbDeviceList then rebuilds the list
 * view from that list, and each item's Tag holds its properties object. Each row gets a status
 * text, a colour and a default tick. The ItemCheck handler repeats the connectability tests so
 * that devices that cannot be added stay unticked, and in single-select mode it keeps at most one
 * tick.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Help support is registered in the constructor and removed in Dispose, both through the same
    /// DeviceManager.
    /// </summary>
    public class Device_NetworkAdd_Dlg : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolBar m_oToolBar;
        private ToolBarButton_Named m_oBtnFindAddDevice;
        private ToolBarButton_Named m_oBtnAddDeviceManually;
        private ToolBarButton_Named m_oBtnFindAddDeviceProperties;
        private ToolBarButton_Named m_oSeperator1;
        private System.Windows.Forms.Label m_oLblInfo;
        private System.Windows.Forms.Button m_oBtnOKClose;
        private System.Windows.Forms.Button m_oBtnCancel;
        private System.Windows.Forms.CheckBox m_oCBDisplayAll;
        private System.Windows.Forms.ColumnHeader m_oColStatus;
        private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
        private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
        private System.Windows.Forms.ColumnHeader m_oColNetworkName;
        private System.Windows.Forms.ColumnHeader m_oColDeviceName;
        private System.Windows.Forms.ColumnHeader m_oColIP_Address;
        /// <summary>
        /// Public so the caller can read the ticked items after the dialog closes; each item's Tag
        /// holds the IDevice_NetworkProperties it shows.
        /// </summary>
        public System.Windows.Forms.ListView m_oLstVNetworkList;
        private System.Windows.Forms.ImageList m_oImgListToolbar;
        private System.Windows.Forms.Panel m_oPnlButtons;
        private System.Windows.Forms.Panel m_oPnlNetworkList;
        /// <summary>
        /// Source list for the rows in the list view. The constructor fills it from the manager's
        /// devices, and FindAdd replaces its contents after each search.
        /// </summary>
        private Device_NetworkPropertyList m_oNetworkPropertyList;
        private DeviceManager m_oDeviceManager;
        /// <summary>
        /// Guards UpdateLstbDeviceList against starting a second rebuild while one is running.
        /// </summary>
        protected bool m_bUpdateLstb_InProgress;
        /// <summary>
        /// The initial true is always overwritten by the constructor argument.
        /// </summary>
        private bool m_bMultiSelect = true;
        /// <summary>
        /// bMultiSelect decides whether several rows may be ticked at once. A null manager is
        /// rejected before any control is created.
        /// </summary>
        public Device_NetworkAdd_Dlg(DeviceManager oDeviceManagerRef, bool bMultiSelect)
        {
            if (oDeviceManagerRef == null)
            {
                throw new System.ArgumentNullException("DeviceManager oDeviceManagerRef", "Device_NetworkAdd_Dlg(): Contructor was called with null reference");
            }
            m_oDeviceManager = oDeviceManagerRef;
            MultiSelect = bMultiSelect;
            
            // Created before InitializeComponent so that the list exists before any handler wired
            // there can run.
            m_oNetworkPropertyList = new Device_NetworkPropertyList();
            
            InitializeComponent();
            
            // InitializeComponent sets these Name properties to empty strings, so the real names
            // must be set after it.
            this.m_oBtnFindAddDevice.Name = "m_oBtnFindAddDevice";
            this.m_oBtnAddDeviceManually.Name = "m_oBtnAddDeviceManually";
            this.m_oBtnFindAddDeviceProperties.Name = "m_oBtnFindAddDeviceProperties";
            this.m_oSeperator1.Name = "m_oSeperator1";
            
            // Add Help Support
            m_oDeviceManager.AddHelpSupport(this);
            
            // Needs the controls from InitializeComponent; it does nothing when the manager has no
            // plug-in module.
            Translate();
            
            // Fill the m_oNetworkPropertyList with already found devices.
            int count = m_oDeviceManager.Count;
            // Null devices are skipped. The Load handler calls FindAdd, which clears this list, so
            // this prefill only remains if the search throws before reaching Clear.
            for (int i = 0; i < count; i++)
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice oDevice = m_oDeviceManager.DeviceFromIndex(i);
                if (oDevice != null)
                {
                    if (oDevice != null)
                    {
                        this.m_oNetworkPropertyList.Add(oDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Help support is removed on both the disposing and the finalizer path, before the
        /// components are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Remove Help Support
            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 oHost = this.DeviceManager as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102;
            // A manager that does not implement IHelp_Host_V0102 gets a trace line instead of an
            // exception.
            if (oHost != null)
            {
                oHost.RemoveHelpSupport(this);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }
            
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkAdd_Dlg));
            this.m_oLblInfo = new System.Windows.Forms.Label();
            this.m_oToolBar = new System.Windows.Forms.ToolBar();
            this.m_oBtnFindAddDevice = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oBtnFindAddDeviceProperties = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oSeperator1 = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oBtnAddDeviceManually = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oImgListToolbar = new System.Windows.Forms.ImageList(this.components);
            this.m_oBtnOKClose = new System.Windows.Forms.Button();
            this.m_oBtnCancel = new System.Windows.Forms.Button();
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
            this.m_oLblInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oLblInfo.Location = new System.Drawing.Point(0, 0);
            this.m_oLblInfo.Name = "m_oLblInfo";
            this.m_oLblInfo.Size = new System.Drawing.Size(768, 64);
            this.m_oLblInfo.TabIndex = 0;
            this.m_oLblInfo.Text = "Hier können Sie Geräte festlegen, die dem Kamera-Netzwerk hinzugefügt werden sol" +
                "len. Markieren Sie dazu die gewünschten Geräte mit einem Häkchen. Ist Ihr gesuch" +
                "tes Gerät nicht in der Auswahlliste enthalten, so starten Sie eine neue Suche bz" +
                "w. geben Sie die Eigenschaften des Gerätes manuell vor.";
            this.m_oLblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oToolBar
            // 
            this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_oBtnFindAddDevice,
            this.m_oBtnFindAddDeviceProperties,
            this.m_oSeperator1,
            this.m_oBtnAddDeviceManually});
            this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
            this.m_oToolBar.Divider = false;
            this.m_oToolBar.DropDownArrows = true;
            this.m_oToolBar.ImageList = this.m_oImgListToolbar;
            this.m_oToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oToolBar.Location = new System.Drawing.Point(0, 64);
            this.m_oToolBar.Name = "m_oToolBar";
            this.m_oToolBar.ShowToolTips = true;
            this.m_oToolBar.Size = new System.Drawing.Size(768, 49);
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
            // m_oSeperator1
            // 
            this.m_oSeperator1.Name = "";
            this.m_oSeperator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_oBtnAddDeviceManually
            // 
            this.m_oBtnAddDeviceManually.ImageIndex = 1;
            this.m_oBtnAddDeviceManually.Name = "";
            this.m_oBtnAddDeviceManually.Text = "Manuell";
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
            this.m_oBtnOKClose.Location = new System.Drawing.Point(528, 8);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnOKClose.TabIndex = 0;
            this.m_oBtnOKClose.Text = "OK";
            this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
            // 
            // m_oBtnCancel
            // 
            this.m_oBtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnCancel.Location = new System.Drawing.Point(648, 8);
            this.m_oBtnCancel.Name = "m_oBtnCancel";
            this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnCancel.TabIndex = 1;
            this.m_oBtnCancel.Text = "Abbrechen";
            // 
            // m_oPnlButtons
            // 
            this.m_oPnlButtons.Controls.Add(this.m_oBtnOKClose);
            this.m_oPnlButtons.Controls.Add(this.m_oBtnCancel);
            this.m_oPnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_oPnlButtons.Location = new System.Drawing.Point(0, 389);
            this.m_oPnlButtons.Name = "m_oPnlButtons";
            this.m_oPnlButtons.Size = new System.Drawing.Size(768, 40);
            this.m_oPnlButtons.TabIndex = 3;
            // 
            // m_oLstVNetworkList
            // 
            this.m_oLstVNetworkList.AllowColumnReorder = true;
            this.m_oLstVNetworkList.CheckBoxes = true;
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
            this.m_oLstVNetworkList.Name = "m_oLstVNetworkList";
            this.m_oLstVNetworkList.Size = new System.Drawing.Size(768, 244);
            this.m_oLstVNetworkList.TabIndex = 1;
            this.m_oLstVNetworkList.View = System.Windows.Forms.View.Details;
            this.m_oLstVNetworkList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_oLstVNetworkList_ItemCheck);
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
            this.m_oPnlNetworkList.Location = new System.Drawing.Point(0, 113);
            this.m_oPnlNetworkList.Name = "m_oPnlNetworkList";
            this.m_oPnlNetworkList.Size = new System.Drawing.Size(768, 276);
            this.m_oPnlNetworkList.TabIndex = 2;
            // 
            // m_oCBDisplayAll
            // 
            this.m_oCBDisplayAll.Checked = true;
            this.m_oCBDisplayAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_oCBDisplayAll.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oCBDisplayAll.Location = new System.Drawing.Point(0, 0);
            this.m_oCBDisplayAll.Name = "m_oCBDisplayAll";
            this.m_oCBDisplayAll.Size = new System.Drawing.Size(768, 32);
            this.m_oCBDisplayAll.TabIndex = 0;
            this.m_oCBDisplayAll.Text = "Alle Geräte anzeigen (auch die, die bereits im Kamera-Netzwerk sind oder zu denen" +
                " eine Verbindung besteht)";
            this.m_oCBDisplayAll.CheckedChanged += new System.EventHandler(this.m_oCBDisplayAll_CheckedChanged);
            // 
            // Device_NetworkAdd_Dlg
            // 
            this.AcceptButton = this.m_oBtnOKClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_oBtnCancel;
            this.ClientSize = new System.Drawing.Size(768, 429);
            this.ControlBox = false;
            this.Controls.Add(this.m_oPnlNetworkList);
            this.Controls.Add(this.m_oToolBar);
            this.Controls.Add(this.m_oLblInfo);
            this.Controls.Add(this.m_oPnlButtons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Device_NetworkAdd_Dlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Geräte hinzufügen";
            this.Load += new System.EventHandler(this.Device_NetworkAdd_Dlg_Load);
            this.m_oPnlButtons.ResumeLayout(false);
            this.m_oPnlNetworkList.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Returns null when the manager has no module; Translate checks for that.
        /// </summary>
        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
        {
            get
            {
                return DeviceManager?.PlugInModule;
            }
        }
        
        private DeviceManager DeviceManager
        {
            get
            {
                return m_oDeviceManager;
            }
        }

        public bool MultiSelect
        {
            get
            {
                return m_bMultiSelect;
            }
            set
            {
                m_bMultiSelect = value;
            }
        }

        /// <summary>
        /// Each text is looked up by key, and the German literal is passed as the default, matching
        /// the designer text.
        /// </summary>
        protected void Translate()
        {
            if (PlugInModule != null)
            {
                this.Text                            = PlugInModule.Translate("Device_NetworkAdd_Dlg.Title"                     , "Geräte hinzufügen");
                m_oBtnFindAddDevice.Text              = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oBtnFindAddDevice"              , "Suchen");
                m_oBtnAddDeviceManually.Text          = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oBtnAddDeviceManually"          , "Manuell");
                m_oBtnFindAddDeviceProperties.Text    = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oBtnFindAddDeviceProperties"    , "Einstellungen");
                m_oLblInfo.Text                       = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oLblInfo"                       , "Hier können Sie Geräte festlegen, die dem Kamera-Netzwerk hinzugefügt werden sollen. Markieren Sie dazu die gewünschten Geräte mit einem Häkchen. Ist Ihr gesuchtes Gerät nicht in der Auswahlliste enthalten, so starten Sie eine neue Suche bzw. geben Sie die Eigenschaften des Gerätes manuell vor.");
                m_oCBDisplayAll.Text                  = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oCBDisplayAll"                  , "Alle Geräte anzeigen (auch die, die bereits im Kamera-Netzwerk sind oder zu denen eine Verbindung besteht)");
                
                m_oColStatus.Text                     = PlugInModule.Translate("CommonTitle.Status"                                     , "Status");
                m_oColApplicationTypeName.Text        = PlugInModule.Translate("CommonTitle.ApplicationTypeName"                        , "Bezeichnung");
                m_oColApplicationVersion.Text         = PlugInModule.Translate("CommonTitle.ApplicationVersion"                         , "Firmware");
                m_oColNetworkName.Text                = PlugInModule.Translate("CommonTitle.NetworkName"                                , "Zugehörig zu Kamera-Netzwerk");
                m_oColDeviceName.Text                 = PlugInModule.Translate("CommonTitle.DeviceName"                                 , "Gerätename");
                m_oColIP_Address.Text                 = PlugInModule.Translate("CommonTitle.Address"                                    , "Netzwerkadresse");
                
                m_oBtnOKClose.Text                    = PlugInModule.Translate("DialogTitle.OK"                                         , "OK");
                m_oBtnCancel.Text                     = PlugInModule.Translate("DialogTitle.Cancel"                                     , "Abbrechen");
            }
        }
        
        /// <summary>
        /// The form shows results from a new search, not the list filled in the constructor.
        /// </summary>
        private void Device_NetworkAdd_Dlg_Load(object sender, System.EventArgs e)
        {
            FindAdd();
            UpdateLstbDeviceList();
        }
        
        /// <summary>
        /// Rebuilds every row from m_oNetworkPropertyList. Each entry becomes one row unless it is
        /// hidden, and the status text is chosen from the flags computed for that entry.
        /// </summary>
        private void UpdateLstbDeviceList()
        {
            // A nested call returns at once and changes nothing.
            if (m_bUpdateLstb_InProgress)
            {
                return;
            }
            m_bUpdateLstb_InProgress = true;
            
            // Because the list is cleared first, the update and remove branches below only find an
            // item when the same object appears earlier in this pass.
            m_oLstVNetworkList.Items.Clear();
    
            // Devices form Network Property List
            foreach (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties devicenetworkcommunication in m_oNetworkPropertyList)
            {
                // Device is shown in the list
                bool bShow = true;
                
                // Device is checked
                bool bCheck = true;
                
                // Device is supported and of the expected application type
                bool bSupported = true;
                
                // Device is already in Network
                bool bInNetworkAlready = false;
                
                // Set to false only when one of the tests in the outer try throws.
                bool bCanConnect = true;
                
                try
                {
                    // Each failed test clears bCheck, so a row is ticked only if every test
                    // passes. The ItemCheck handler runs the same four tests.
                    if (!devicenetworkcommunication.IsDeviceConnectable())
                    {
                        bCheck = false;
                    }
                    if (!this.DeviceManager.IsDeviceSupported(devicenetworkcommunication))
                    {
                        bSupported = false;
                        bCheck = false;
                    }
                    // Any ApplicationTypeID other than 0x01 counts as unsupported, just as a
                    // failed IsDeviceSupported does.
                    if (devicenetworkcommunication.ApplicationTypeID != 0x01)
                    {
                        bSupported = false;
                        bCheck = false;
                    }
                    
                    if (this.DeviceManager.IsDeviceInNetwork(devicenetworkcommunication))
                    {
                        bCheck = false;
                        bInNetworkAlready = true;
                    }
                    
                    // Nothing in the inner try can throw, so this always ends as true; per the
                    // comment below, the ping test is not used here.
                    bCanConnect = false;
                    try
                    {
                        bCanConnect = true;
                        // Ignore Ping-Test, because the device in manual mode may deliver wrong IP addresses.
                    }
                    catch
                    {
                        bCanConnect = false;
                    }
                }
                catch
                {
                    // If a test throws, the flags keep whatever values they had. For example, if
                    // IsDeviceInNetwork throws for a supported device, bSupported stays true and
                    // the status becomes the network-settings message.
                    bCanConnect = false;
                }
 
                if (bCanConnect == false)
                {
                    bCheck = false;
                }
                
                // The first matching branch wins. For example, a supported device that is already
                // in the network gets the in-network text. A supported device that is not in the
                // network, did not throw, but reports not connectable gets the device-in-use text.
                bool bConnectable = bCheck;
                
                string status = "";
                
                // Information to decide if device is connecteble or not
                if (bConnectable == true)
                {
                    status = this.PlugInModule.Translate("Status.Connectable", "Verbindbar");
                }
                else if (bSupported == false)
                {
                    status = this.PlugInModule.Translate("Status.NotSupported", "Gerät wird nicht unterstützt");
                }
                else if (bInNetworkAlready == true)
                {
                    status = this.PlugInModule.Translate("Status.InNetwork", "Bereits im Kamera-Netzwerk");
                }
                else if (bCanConnect == false)
                {
                    status = this.PlugInModule.Translate("Status.NotConnectable_NetworkSettings", "Nicht verbindbar (keine passende oder gültige Netzwerkeinstellungen)");
                }
                else
                {
                    status = this.PlugInModule.Translate("Status.NotConnectable_DeviceInUse", "Nicht verbindbar (Verbunden mit anderem Benutzer)");
                }


                // Hide device if it is not connectable
                if ((!m_oCBDisplayAll.Checked) && (bConnectable == false))
                {
                    // With "display all" off, only rows that would be ticked are shown.
                    bShow = false;
                }

                // Show device
                if (bShow)
                {
                    
                    // bAdd is true when no list item carries this device yet. Items are matched by
                    // reference on Tag, not by name or address.
                    bool bAdd = true;
                    // Only the last match is kept if the same object occurs more than once.
                    System.Windows.Forms.ListViewItem listviewitemFind = null;

                    foreach (System.Windows.Forms.ListViewItem listviewitem in m_oLstVNetworkList.Items)
                    {
                        if (listviewitem.Tag == devicenetworkcommunication)
                        {
                            bAdd = false;
                            listviewitemFind = listviewitem;
                        }
                    }

                    if (bAdd)
                    {
                        // create new item
                        System.Windows.Forms.ListViewItem listviewitemTemp = new System.Windows.Forms.ListViewItem(devicenetworkcommunication.DeviceName);
                        // keep the network properties in the item
                        listviewitemTemp.Tag = devicenetworkcommunication;
                        // Sub-items are added in column order after the device name: address,
                        // status, network name, type name, firmware.
                        listviewitemTemp.SubItems.Add(devicenetworkcommunication.GetDisplayAddress());
                        listviewitemTemp.SubItems.Add(status);
                        listviewitemTemp.SubItems.Add(devicenetworkcommunication.NetworkName);
                        listviewitemTemp.SubItems.Add(devicenetworkcommunication.ApplicationTypeName);
                        listviewitemTemp.SubItems.Add(devicenetworkcommunication.GetApplicationVersion());

                        // Information for selecting device
                        if (bConnectable == true)
                        {
                            listviewitemTemp.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
                            // Set before the item joins the list view, so this does not raise
                            // ItemCheck.
                            listviewitemTemp.Checked   = true;
                            
                        }
                        else
                        {
                            listviewitemTemp.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
                            listviewitemTemp.Checked = false;
                        }

                        // Information in text
                        if (bSupported != true)
                        {
                            // The marker is appended to the displayed name only; the Tag is
                            // unchanged.
                            listviewitemTemp.Text = listviewitemTemp.Text + " (" + this.PlugInModule.Translate("Device_NetworkAdd_Dlg.NotSupported", "Gerät wird nicht vom Plugin unterstützt") + ")";
                        }
                        
                        // Add to List
                        m_oLstVNetworkList.Items.Add(listviewitemTemp);                            
       
                    }
                    else if (!bAdd && listviewitemFind != null)
                    {
                        // Rebuilds the cells in the same column order as a new row. Setting
                        // Checked on an item already in the list raises ItemCheck.
                        listviewitemFind.SubItems.Clear();
                        listviewitemFind.Text = devicenetworkcommunication.DeviceName;
                        
                        listviewitemFind.SubItems.Add(devicenetworkcommunication.GetDisplayAddress());
                        listviewitemFind.SubItems.Add(status);
                        listviewitemFind.SubItems.Add(devicenetworkcommunication.NetworkName);
                        listviewitemFind.SubItems.Add(devicenetworkcommunication.ApplicationTypeName);
                        listviewitemFind.SubItems.Add(devicenetworkcommunication.GetApplicationVersion());

                        // Information for selecting device
                        if (bConnectable == true)
                        {
                            listviewitemFind.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
                            listviewitemFind.Checked   = true;
                        }
                        else
                        {
                            listviewitemFind.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
                            listviewitemFind.Checked   = false;
                        }

                        // Information in text
                        if (bSupported != true)
                        {
                            listviewitemFind.Text = listviewitemFind.Text + " (" + this.PlugInModule.Translate("Device_NetworkAdd_Dlg.NotSupported", "Gerät wird nicht vom Plugin unterstützt") + ")";
                        }

                    }
                    
                }
                // Do not show it
                else
                {
                    System.Windows.Forms.ListViewItem listviewitemTemp = null;

                    // The loop stops at the first item whose Tag is this object.
                    for (int idx = 0, count = m_oLstVNetworkList.Items.Count; ((idx < count) && (listviewitemTemp == null)); idx++)
                    {
                        System.Windows.Forms.ListViewItem listviewitem = m_oLstVNetworkList.Items[idx];
                        if (listviewitem != null)
                        {
                            if (listviewitem.Tag == devicenetworkcommunication)
                            {
                                listviewitemTemp = listviewitem;
                            }
                        }
                    }

                    // Remove from List
                    if ((listviewitemTemp != null) && (m_oLstVNetworkList.Items.Contains(listviewitemTemp)))
                    {
                        m_oLstVNetworkList.Items.Remove(listviewitemTemp);
                    }
                }
            }
            // Only reached when no exception escapes the loop.
            m_bUpdateLstb_InProgress = false;
        }

        /// <summary>
        /// Runs DeviceFind into a fresh list, then replaces m_oNetworkPropertyList with its
        /// distinct non-null entries.
        /// </summary>
        private void FindAdd()
        {
            System.Windows.Forms.Cursor _oCursorTemp = System.Windows.Forms.Cursor.Current;
            // Shows the wait cursor during the search; the finally block restores the previous
            // cursor.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                // Find new devices
                Device_NetworkPropertyList oDeviceNetworkPropertyList = new Device_NetworkPropertyList();
                // The return value is taken as the number found. A zero shows a notice, but the
                // code goes on and still clears the list, leaving it empty.
                if (this.DeviceManager.DeviceFind(oDeviceNetworkPropertyList) == 0)
                {
                    System.Windows.Forms.MessageBox.Show(
                        this.PlugInModule.Translate("DeviceManager.ConnectErr5", "Es wurde kein Gerät über Ethernet gefunden.\nPrüfen Sie die Geräte und gegebenenfalls die Such-Einstellungen.")
                                    );
                 }


                int iCount = oDeviceNetworkPropertyList.Count;
                // An exception thrown by DeviceFind skips this Clear, so the earlier entries
                // remain.
                m_oNetworkPropertyList.Clear();

                // Build up the m_oNetworkPropertyList
                for (int i = 0; i < iCount; i++)
                {
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDevice_NetworkProperties = oDeviceNetworkPropertyList[i];
                    if (oDevice_NetworkProperties != null)
                    {
                        // Uses the list's own Contains to drop entries that appear more than once
                        // in the search result.
                        if (!m_oNetworkPropertyList.Contains(oDevice_NetworkProperties))
                        {
                            m_oNetworkPropertyList.Add(oDevice_NetworkProperties);
                        }
                    }
                }

            }
            catch (System.Exception exp)
            {
                // Search errors are reported in a message box, not rethrown, so the Load handler
                // and toolbar callers go on to redraw the list.
                System.Windows.Forms.MessageBox.Show(this.PlugInModule.Translate("Device_NetworkAdd_Dlg.FindAddErr1", "Fehler bei Gerätesuche: ") + exp.Message, this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = _oCursorTemp;
            }
        }

        /// <summary>
        /// The button's DialogResult of OK closes the form on its own, so this handler has nothing
        /// to do.
        /// </summary>
        private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Separator clicks match none of the three buttons and are ignored.
        /// </summary>
        private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Find-Button
            if (e.Button == m_oBtnFindAddDevice)
            {
                FindAdd();
                UpdateLstbDeviceList();
               return;
            }
        
            // Properties-Button
            if (e.Button == m_oBtnFindAddDeviceProperties)
            {
                // A new search only runs when the settings change returns true.
                if (this.DeviceManager.NetworkDiscovery_ChangeProperties() == true)
                {
                    FindAdd();
                    UpdateLstbDeviceList();
                }
                return;
            }
        
            // Add-Manually-Button
            if (e.Button == m_oBtnAddDeviceManually)
            {
                Device_NetworkProperties oDeviceNetworkPropertiesTemp = new Device_NetworkProperties();
                // Suggested name with the number manager count plus row count plus one. For
                // example, 2 managed devices and 3 rows give "SBO..-M 6".
                oDeviceNetworkPropertiesTemp.SetDeviceName("SBO..-M " + (this.DeviceManager.Count + (m_oLstVNetworkList.Items.Count) + 1).ToString());

                Device_NetworkProperty_Dlg oDeviceNetworkProperty_Dlg = new Device_NetworkProperty_Dlg(this.DeviceManager, oDeviceNetworkPropertiesTemp);
                if (System.Windows.Forms.DialogResult.OK == oDeviceNetworkProperty_Dlg.ShowDialog())
                {
                    // The dialog's m_oDevice_NetworkProperties is what gets stored, so edits made
                    // in that dialog carry over.
                    if (!m_oNetworkPropertyList.Contains(oDeviceNetworkProperty_Dlg.m_oDevice_NetworkProperties))
                    {

                        // Added only if the ping succeeds; a failed ping adds nothing and shows no
                        // message.
                        bool canConnect =  this.DeviceManager.DeviceService_PingForDevice(oDeviceNetworkProperty_Dlg.m_oDevice_NetworkProperties);
                         
                         if (canConnect == true)
                        {
                            m_oNetworkPropertyList.Add(oDeviceNetworkProperty_Dlg.m_oDevice_NetworkProperties);
                        }
                    }
                    else
                    {
                        // Shown only when the entry is already in the list.
                        System.Windows.Forms.MessageBox.Show(this.PlugInModule.Translate("Device_NetworkAdd_Dlg.AddManuallyErr1", "Gerät ist bereits in der Liste enthalten\noder ist belegt"), this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
                // Runs whatever the sub-dialog returns. A manual entry stays only until the next
                // FindAdd replaces the list.
                UpdateLstbDeviceList();
            }
        }

        /// <summary>
        /// Runs before the new check state is applied, so changing NewValue decides the outcome.
        /// NewValue is not read, so the tests run for unticking as well as ticking.
        /// </summary>
        private void m_oLstVNetworkList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs eItemCheckEventArgs)
        {
            if (eItemCheckEventArgs != null)
            {
                if (eItemCheckEventArgs.Index >= 0)
                {
                    System.Windows.Forms.ListViewItem listviewitemTemp = m_oLstVNetworkList.Items[eItemCheckEventArgs.Index];
                    if (listviewitemTemp.Tag != null)
                    {
                        if (listviewitemTemp.Tag is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)
                        {
                            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties devicenetworkpropertiesTemp = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)listviewitemTemp.Tag;
                            
                            // Device can be added
                            bool bConnectable = true;

                            // Same four tests as in UpdateLstbDeviceList. If any test fails, the
                            // tick is refused.
                            if (!devicenetworkpropertiesTemp.IsDeviceConnectable())
                            {
                                bConnectable = false;
                            }
                            if (!this.DeviceManager.IsDeviceSupported(devicenetworkpropertiesTemp))
                            {
                                bConnectable = false;
                            }
                            if (devicenetworkpropertiesTemp.ApplicationTypeID != 0x01)
                            {
                                bConnectable = false;
                            }
                            if (this.DeviceManager.IsDeviceInNetwork(devicenetworkpropertiesTemp))
                            {
                                bConnectable = false;
                            }

                            if (!bConnectable)
                            {
                                System.Windows.Forms.MessageBox.Show(this.PlugInModule.Translate("Device_NetworkAdd_Dlg.AddErr1", "Dieses Gerät kann nicht hinzugefügt werden."), this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                // Forces the refused row to stay unticked, whatever state was
                                // requested.
                                eItemCheckEventArgs.NewValue = System.Windows.Forms.CheckState.Unchecked; 
                                return;
                            }
                            
                            if (!MultiSelect)
                            {
                                // Single-select mode clears every other row's tick. Each change
                                // raises this handler again for that row.
                                for (int idx = 0; idx < m_oLstVNetworkList.Items.Count; idx++)
                                {
                                    System.Windows.Forms.ListViewItem listviewitem = m_oLstVNetworkList.Items[idx];
                                    if (listviewitem != null)
                                    {
                                        if (listviewitem != listviewitemTemp)
                                        {
                                            listviewitem.Checked = false;
                                        }
                                    }
                                }
                            }
                        }    
                    }
                }
            }
        }

        /// <summary>
        /// The checkbox starts ticked, so every row is shown until the user clears it. Each toggle
        /// rebuilds the list from the current property list without a new search.
        /// </summary>
        private void m_oCBDisplayAll_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateLstbDeviceList();
        }
    }   // End of class Device_NetworkAdd_Dlg
}   // End of namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
