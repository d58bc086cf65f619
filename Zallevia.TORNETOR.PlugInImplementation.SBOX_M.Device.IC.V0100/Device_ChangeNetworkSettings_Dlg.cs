/*
 * Shows a device's network settings for editing and writes them back to it through IDevice:
 * whether the address is fixed or automatic, the IP address, mask and gateway, the message and
 * data ports, and a search TTL picked from five levels. The constructor keeps the device, builds
 * the controls, adds F1 help and then swaps the designer texts for translated ones, including the
 * TTL list. The Load handler then copies the device's values into the controls and selects the TTL
 * entry. The two radio handlers enable the static address fields and their buttons only in static
 * mode. OK checks and writes the values and closes only if no check failed, while Propose looks up
 * the local host addresses and sends an ARP request for an address built from the first one.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
    using System.Runtime.InteropServices;
    using System.Net;

    /// <summary>
    /// Contains the device control
    /// </summary>
    public class Device_ChangeNetworkSettings_Dlg : System.Windows.Forms.Form
    {
        #region Dll-Import

        /// <summary>
        /// Ermittelt die Mac-Adresse zur IP-Adresse
        /// </summary>
        [DllImport("iphlpapi.dll", ExactSpelling=true)]
        public static extern int SendARP(int DestIP, int SrcIP, [Out] byte[] pMacAddr, ref int PhyAddrLen);

        #endregion

        /// <summary>
        /// Contains all declared GUI Controls
        /// </summary>
        private System.ComponentModel.Container components = null;
        // Start of GUI Controls    
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_MessagePort;
        /// <summary>
        /// The three address boxes are switched together: Load and both radio handlers enable them
        /// only when the static radio button is checked.
        /// </summary>
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_IPAddress;
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_DataPort;
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_SubnetMask;
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_Gateway;
        /// <summary>
        /// The index order of this list is shared by Translate, Load and OK; indexes 0 to 4 stand
        /// for TTL values 1, 2, 32, 64 and 255.
        /// </summary>
        private System.Windows.Forms.ComboBox m_oCoBDeviceNetwork_MulticastTTL;
        /// <summary>
        /// OK reads only the Dynamic button to pick the address mode, so its Checked state alone
        /// decides between writing 1 and writing 0.
        /// </summary>
        private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Dynamic;
        private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Static;
        /// <summary>
        /// A label docked under the top panel; Translate puts the explanatory text in it.
        /// </summary>
        private System.Windows.Forms.Label m_oTbInfo;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_MessagePort;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_DataPort;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_Search_TTL;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_Gateway;
        /// <summary>
        /// Propose and Validate follow the radio pair and are enabled only in static mode.
        /// </summary>
        private System.Windows.Forms.Button m_oBtnPropose;
        private System.Windows.Forms.Button m_oBtnValidate;
        private System.Windows.Forms.Button m_oBtnDefaultValues;
        private System.Windows.Forms.Button m_oBtnOKClose;
        private System.Windows.Forms.Button m_oBtnCancel;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
	    private System.Windows.Forms.Label m_oLblDeviceNetwork_SubnetMaskTitle;
        private System.Windows.Forms.Label m_oLblDeviceName;
        /// <summary>
        /// The top panel holds the device icon docked left, with the device name filling the rest;
        /// Load writes the name.
        /// </summary>
        private System.Windows.Forms.Panel m_oPnlTop;
        private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
        // End of GUI Controls    

        /// <summary>
        /// Contains the interface of the device
        /// </summary>
        private IDevice m_itfDevice = null;

        /// <summary>
        /// Provides the interface of the device this dialog is opened for
        /// </summary>
        public IDevice Device { get { return m_itfDevice; } }

        /// <summary>
        /// Initializes a new instance of the Device_ChangeNetworkSettings_Dlg class
        /// </summary>
        public Device_ChangeNetworkSettings_Dlg(IDevice itfDevice)
        {
            // This check comes before any other use, because the help setup, Translate and every
            // handler dereference the device.
            if (itfDevice == null)
                throw new ArgumentNullException("IDevice itfDevice", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");
            // The device must also implement IHelp_Provider, because the explicit cast below
            // throws InvalidCastException otherwise. Translate must run after InitializeComponent,
            // since it overwrites the designer texts.
            m_itfDevice = itfDevice;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Add "F1" support
            ((IHelp_Provider)m_itfDevice).AddHelpSupport(this); 
            // Display all translated strings
            Translate();
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                // InitializeComponent here never assigns components, so this check keeps Dispose
                // from dereferencing null.
                if (components != null)
                    components.Dispose();
            }
            // The base Form call also disposes the child controls added in InitializeComponent.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_ChangeNetworkSettings_Dlg));
            this.m_oBtnDefaultValues = new System.Windows.Forms.Button();
            this.m_oTbInfo = new System.Windows.Forms.Label();
            this.m_oBtnOKClose = new System.Windows.Forms.Button();
            this.m_oBtnCancel = new System.Windows.Forms.Button();
            this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
            this.m_oLblDeviceNetwork_MessagePort = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_MessagePort = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_DataPort = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_IPAddress = new System.Windows.Forms.TextBox();
            this.m_oTbDeviceNetwork_DataPort = new System.Windows.Forms.TextBox();
            this.m_oRaBNetworkAddress_Dynamic = new System.Windows.Forms.RadioButton();
            this.m_oRaBNetworkAddress_Static = new System.Windows.Forms.RadioButton();
            this.m_oCoBDeviceNetwork_MulticastTTL = new System.Windows.Forms.ComboBox();
            this.m_oLblDeviceNetwork_Search_TTL = new System.Windows.Forms.Label();
            this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_SubnetMask = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_SubnetMaskTitle = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_Gateway = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_Gateway = new System.Windows.Forms.Label();
            this.m_oPnlTop = new System.Windows.Forms.Panel();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
            this.m_oBtnPropose = new System.Windows.Forms.Button();
            this.m_oBtnValidate = new System.Windows.Forms.Button();
            this.m_oPnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oBtnDefaultValues
            // 
            this.m_oBtnDefaultValues.Location = new System.Drawing.Point(164, 448);
            this.m_oBtnDefaultValues.Name = "m_oBtnDefaultValues";
            this.m_oBtnDefaultValues.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnDefaultValues.TabIndex = 20;
            this.m_oBtnDefaultValues.Text = "Standardwerte";
            this.m_oBtnDefaultValues.Click += new System.EventHandler(this.m_oBtnDefaultValues_Click);
            // 
            // m_oTbInfo
            // 
            this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oTbInfo.Location = new System.Drawing.Point(0, 24);
            this.m_oTbInfo.Name = "m_oTbInfo";
            this.m_oTbInfo.Size = new System.Drawing.Size(440, 120);
            this.m_oTbInfo.TabIndex = 1;
            this.m_oTbInfo.Text = "Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter Um" +
    "ständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen" +
    " können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstü" +
    "tzt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten" +
    " IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet da" +
    "rüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beacht" +
    "en Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktier" +
    "en Sie gegebenenfalls Ihren Netzwerkadministrator. ";
            this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oBtnOKClose
            // 
            this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnOKClose.Location = new System.Drawing.Point(36, 448);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnOKClose.TabIndex = 19;
            this.m_oBtnOKClose.Text = "OK";
            this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
            // 
            // m_oBtnCancel
            // 
            this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnCancel.Location = new System.Drawing.Point(292, 448);
            this.m_oBtnCancel.Name = "m_oBtnCancel";
            this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnCancel.TabIndex = 21;
            this.m_oBtnCancel.Text = "Abbrechen";
            // 
            // m_oLblDeviceNetwork_Address
            // 
            this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(8, 160);
            this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
            this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(168, 20);
            this.m_oLblDeviceNetwork_Address.TabIndex = 2;
            this.m_oLblDeviceNetwork_Address.Text = "Netzwerkadresse";
            // 
            // m_oLblDeviceNetwork_MessagePort
            // 
            this.m_oLblDeviceNetwork_MessagePort.Location = new System.Drawing.Point(8, 328);
            this.m_oLblDeviceNetwork_MessagePort.Name = "m_oLblDeviceNetwork_MessagePort";
            this.m_oLblDeviceNetwork_MessagePort.Size = new System.Drawing.Size(168, 20);
            this.m_oLblDeviceNetwork_MessagePort.TabIndex = 13;
            this.m_oLblDeviceNetwork_MessagePort.Text = "Nachrichtenport";
            this.m_oLblDeviceNetwork_MessagePort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbDeviceNetwork_MessagePort
            // 
            this.m_oTbDeviceNetwork_MessagePort.Location = new System.Drawing.Point(184, 328);
            this.m_oTbDeviceNetwork_MessagePort.Name = "m_oTbDeviceNetwork_MessagePort";
            this.m_oTbDeviceNetwork_MessagePort.Size = new System.Drawing.Size(128, 20);
            this.m_oTbDeviceNetwork_MessagePort.TabIndex = 14;
            this.m_oTbDeviceNetwork_MessagePort.Text = "DeviceNetwork_MessagePort";
            // 
            // m_oLblDeviceNetwork_DataPort
            // 
            this.m_oLblDeviceNetwork_DataPort.Location = new System.Drawing.Point(8, 360);
            this.m_oLblDeviceNetwork_DataPort.Name = "m_oLblDeviceNetwork_DataPort";
            this.m_oLblDeviceNetwork_DataPort.Size = new System.Drawing.Size(168, 20);
            this.m_oLblDeviceNetwork_DataPort.TabIndex = 15;
            this.m_oLblDeviceNetwork_DataPort.Text = "Datenport";
            this.m_oLblDeviceNetwork_DataPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbDeviceNetwork_IPAddress
            // 
            this.m_oTbDeviceNetwork_IPAddress.Location = new System.Drawing.Point(320, 240);
            this.m_oTbDeviceNetwork_IPAddress.Name = "m_oTbDeviceNetwork_IPAddress";
            this.m_oTbDeviceNetwork_IPAddress.Size = new System.Drawing.Size(112, 20);
            this.m_oTbDeviceNetwork_IPAddress.TabIndex = 8;
            this.m_oTbDeviceNetwork_IPAddress.Text = "DeviceNetwork_Address";
            // 
            // m_oTbDeviceNetwork_DataPort
            // 
            this.m_oTbDeviceNetwork_DataPort.Location = new System.Drawing.Point(184, 360);
            this.m_oTbDeviceNetwork_DataPort.Name = "m_oTbDeviceNetwork_DataPort";
            this.m_oTbDeviceNetwork_DataPort.Size = new System.Drawing.Size(128, 20);
            this.m_oTbDeviceNetwork_DataPort.TabIndex = 16;
            this.m_oTbDeviceNetwork_DataPort.Text = "DeviceNetwork_DataPort";
            // 
            // m_oRaBNetworkAddress_Dynamic
            // 
            this.m_oRaBNetworkAddress_Dynamic.Location = new System.Drawing.Point(184, 152);
            this.m_oRaBNetworkAddress_Dynamic.Name = "m_oRaBNetworkAddress_Dynamic";
            this.m_oRaBNetworkAddress_Dynamic.Size = new System.Drawing.Size(256, 32);
            this.m_oRaBNetworkAddress_Dynamic.TabIndex = 3;
            this.m_oRaBNetworkAddress_Dynamic.Text = "IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)";
            this.m_oRaBNetworkAddress_Dynamic.CheckedChanged += new System.EventHandler(this.m_oRaBNetworkAddress_Dynamic_CheckedChanged);
            // 
            // m_oRaBNetworkAddress_Static
            // 
            this.m_oRaBNetworkAddress_Static.Location = new System.Drawing.Point(184, 184);
            this.m_oRaBNetworkAddress_Static.Name = "m_oRaBNetworkAddress_Static";
            this.m_oRaBNetworkAddress_Static.Size = new System.Drawing.Size(256, 24);
            this.m_oRaBNetworkAddress_Static.TabIndex = 4;
            this.m_oRaBNetworkAddress_Static.Text = "Folgende feste IP-Adresse verwenden";
            this.m_oRaBNetworkAddress_Static.CheckedChanged += new System.EventHandler(this.m_oRaBNetworkAddress_Static_CheckedChanged);
            // 
            // m_oCoBDeviceNetwork_MulticastTTL
            // 
            this.m_oCoBDeviceNetwork_MulticastTTL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCoBDeviceNetwork_MulticastTTL.Items.AddRange(new object[] {
            "Lokal (1 Router)",
            "Nahbereich (2 Router)",
            "Firmenweit",
            "Landesweit",
            "Weltweit"});
            this.m_oCoBDeviceNetwork_MulticastTTL.Location = new System.Drawing.Point(184, 400);
            this.m_oCoBDeviceNetwork_MulticastTTL.Name = "m_oCoBDeviceNetwork_MulticastTTL";
            this.m_oCoBDeviceNetwork_MulticastTTL.Size = new System.Drawing.Size(128, 21);
            this.m_oCoBDeviceNetwork_MulticastTTL.TabIndex = 18;
            // 
            // m_oLblDeviceNetwork_Search_TTL
            // 
            this.m_oLblDeviceNetwork_Search_TTL.Location = new System.Drawing.Point(8, 400);
            this.m_oLblDeviceNetwork_Search_TTL.Name = "m_oLblDeviceNetwork_Search_TTL";
            this.m_oLblDeviceNetwork_Search_TTL.Size = new System.Drawing.Size(168, 20);
            this.m_oLblDeviceNetwork_Search_TTL.TabIndex = 17;
            this.m_oLblDeviceNetwork_Search_TTL.Text = "Sichtbarkeit bei Suchanfragen";
            this.m_oLblDeviceNetwork_Search_TTL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDeviceNetwork_AddressTitle
            // 
            this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(200, 240);
            this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
            this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(112, 20);
            this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 7;
            this.m_oLblDeviceNetwork_AddressTitle.Text = "IP-Adresse";
            this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_AddressTitle.Click += new System.EventHandler(this.m_oLblDeviceNetwork_AddressTitle_Click);
            // 
            // m_oTbDeviceNetwork_SubnetMask
            // 
            this.m_oTbDeviceNetwork_SubnetMask.Location = new System.Drawing.Point(320, 264);
            this.m_oTbDeviceNetwork_SubnetMask.Name = "m_oTbDeviceNetwork_SubnetMask";
            this.m_oTbDeviceNetwork_SubnetMask.Size = new System.Drawing.Size(112, 20);
            this.m_oTbDeviceNetwork_SubnetMask.TabIndex = 10;
            this.m_oTbDeviceNetwork_SubnetMask.Text = "128.0.0.0";
            // 
            // m_oLblDeviceNetwork_SubnetMaskTitle
            // 
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Location = new System.Drawing.Point(200, 264);
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Name = "m_oLblDeviceNetwork_SubnetMaskTitle";
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Size = new System.Drawing.Size(112, 20);
            this.m_oLblDeviceNetwork_SubnetMaskTitle.TabIndex = 9;
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Text = "Netzmaske";
            this.m_oLblDeviceNetwork_SubnetMaskTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Click += new System.EventHandler(this.m_oLblDeviceNetwork_SubnetMaskTitle_Click);
            // 
            // m_oTbDeviceNetwork_Gateway
            // 
            this.m_oTbDeviceNetwork_Gateway.Location = new System.Drawing.Point(320, 288);
            this.m_oTbDeviceNetwork_Gateway.Name = "m_oTbDeviceNetwork_Gateway";
            this.m_oTbDeviceNetwork_Gateway.Size = new System.Drawing.Size(112, 20);
            this.m_oTbDeviceNetwork_Gateway.TabIndex = 12;
            this.m_oTbDeviceNetwork_Gateway.Text = "";
            // 
            // m_oLblDeviceNetwork_Gateway
            // 
            this.m_oLblDeviceNetwork_Gateway.Location = new System.Drawing.Point(200, 288);
            this.m_oLblDeviceNetwork_Gateway.Name = "m_oLblDeviceNetwork_Gateway";
            this.m_oLblDeviceNetwork_Gateway.Size = new System.Drawing.Size(112, 20);
            this.m_oLblDeviceNetwork_Gateway.TabIndex = 11;
            this.m_oLblDeviceNetwork_Gateway.Text = "Gateway";
            this.m_oLblDeviceNetwork_Gateway.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_Gateway.Click += new System.EventHandler(this.m_oLblDeviceNetwork_Gateway_Click);
            // 
            // m_oPnlTop
            // 
            this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
            this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
            this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlTop.Location = new System.Drawing.Point(0, 0);
            this.m_oPnlTop.Name = "m_oPnlTop";
            this.m_oPnlTop.Size = new System.Drawing.Size(440, 24);
            this.m_oPnlTop.TabIndex = 0;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(416, 20);
            this.m_oLblDeviceName.TabIndex = 0;
            this.m_oLblDeviceName.Text = "Name";
            this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPBoxDeviceCtrl
            // 
            this.m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxDeviceCtrl.Image")));
            this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
            this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
            this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
            this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_oPBoxDeviceCtrl.TabIndex = 3;
            this.m_oPBoxDeviceCtrl.TabStop = false;
            // 
            // m_oBtnPropose
            // 
            this.m_oBtnPropose.Location = new System.Drawing.Point(200, 208);
            this.m_oBtnPropose.Name = "m_oBtnPropose";
            this.m_oBtnPropose.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnPropose.TabIndex = 5;
            this.m_oBtnPropose.Text = "Vorschlagen";
            this.m_oBtnPropose.Click += new System.EventHandler(this.m_oBtnPropose_Click);
            // 
            // m_oBtnValidate
            // 
            this.m_oBtnValidate.Location = new System.Drawing.Point(320, 208);
            this.m_oBtnValidate.Name = "m_oBtnValidate";
            this.m_oBtnValidate.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnValidate.TabIndex = 6;
            this.m_oBtnValidate.Text = "Prüfen";
            // 
            // Device_ChangeNetworkSettings_Dlg
            // 
            this.AcceptButton = this.m_oBtnOKClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_oBtnCancel;
            this.ClientSize = new System.Drawing.Size(440, 485);
            this.Controls.Add(this.m_oBtnPropose);
            this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
            this.Controls.Add(this.m_oTbDeviceNetwork_MessagePort);
            this.Controls.Add(this.m_oTbDeviceNetwork_IPAddress);
            this.Controls.Add(this.m_oTbDeviceNetwork_DataPort);
            this.Controls.Add(this.m_oTbDeviceNetwork_SubnetMask);
            this.Controls.Add(this.m_oTbDeviceNetwork_Gateway);
            this.Controls.Add(this.m_oCoBDeviceNetwork_MulticastTTL);
            this.Controls.Add(this.m_oLblDeviceNetwork_Search_TTL);
            this.Controls.Add(this.m_oRaBNetworkAddress_Dynamic);
            this.Controls.Add(this.m_oBtnDefaultValues);
            this.Controls.Add(this.m_oTbInfo);
            this.Controls.Add(this.m_oBtnOKClose);
            this.Controls.Add(this.m_oBtnCancel);
            this.Controls.Add(this.m_oLblDeviceNetwork_Address);
            this.Controls.Add(this.m_oLblDeviceNetwork_MessagePort);
            this.Controls.Add(this.m_oLblDeviceNetwork_DataPort);
            this.Controls.Add(this.m_oRaBNetworkAddress_Static);
            this.Controls.Add(this.m_oLblDeviceNetwork_SubnetMaskTitle);
            this.Controls.Add(this.m_oLblDeviceNetwork_Gateway);
            this.Controls.Add(this.m_oPnlTop);
            this.Controls.Add(this.m_oBtnValidate);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Device_ChangeNetworkSettings_Dlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Netzwerkeinstellungen des Gerätes ändern";
            this.Load += new System.EventHandler(this.Device_ChangeNetworkSettings_Dlg_Load);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Translates the content of GUI controls
        /// </summary>
        protected void Translate()
        {
            // The constructor already rejects null, so this branch always runs when called from
            // there.
            if (this.Device != null)
            {
                // Each call passes a key and a German text, and the returned string replaces the
                // text the designer set.
                this.Text = Device.Translate("Device_ChangeNetworkSettings_Dlg.Title", "Netzwerkeinstellungen des Gerätes ändern");
                m_oTbInfo.Text = Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oTbInfo", "Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter Umständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstützt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet darüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beachten Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktieren Sie gegebenenfalls Ihren Netzwerkadministrator. ");
                // Labels shared with other dialogs use CommonTitle keys, while texts that belong
                // only to this dialog use keys that start with the class name.
                m_oLblDeviceNetwork_MessagePort.Text = Device.Translate("CommonTitle.MessagePort", "Nachrichtenport");
                m_oLblDeviceNetwork_DataPort.Text = Device.Translate("CommonTitle.DataPort", "Datenport");
                m_oLblDeviceNetwork_Search_TTL.Text = Device.Translate("CommonTitle.MulticastReplyTTL", "Sichtbarkeit bei Suchanfragen");
                m_oLblDeviceNetwork_Gateway.Text = Device.Translate("CommonTitle.Gateway", "Gateway");
                m_oLblDeviceNetwork_AddressTitle.Text = Device.Translate("CommonTitle.IPAddress", "IP-Adresse");
                m_oLblDeviceNetwork_SubnetMaskTitle.Text = Device.Translate("CommonTitle.SubnetMask", "Netzmaske");
                
                m_oRaBNetworkAddress_Dynamic.Text = Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Dynamic", "IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)");
                m_oRaBNetworkAddress_Static.Text = Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Static", "Folgende feste IP-Adresse verwenden");

                m_oBtnPropose.Text = Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnPropose", "Vorschlagen");
                m_oBtnValidate.Text = Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnValidate", "Prüfen");
                // Clearing drops any selection. The Load handler selects an index only afterwards,
                // because the constructor calls Translate before the form loads.
                m_oCoBDeviceNetwork_MulticastTTL.Items.Clear();
                // Items are added in the order that Load and OK index them: Item1 is index 0 (TTL
                // 1) and Item5 is index 4 (TTL 255).
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item1", "Lokal (1 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item2", "Nahbereich (2 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item3", "Firmenweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item4", "Landesweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(Device.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item5", "Weltweit"));
                m_oLblDeviceNetwork_Address.Text = Device.Translate("CommonTitle.Address", "Netzwerkadresse");

                // Button captions come from the shared DialogTitle keys.
                m_oBtnDefaultValues.Text = Device.Translate("DialogTitle.Default", "Standardwert");
                m_oBtnOKClose.Text = Device.Translate("DialogTitle.OK", "OK");
                m_oBtnCancel.Text = Device.Translate("DialogTitle.Cancel", "Abbrechen");
                
            }
        }

        /// <summary>
        /// Loads interface settings to dialog
        /// </summary>
        private void Device_ChangeNetworkSettings_Dlg_Load(object sender, System.EventArgs e)
        {
            // Fill device name
            m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();

            // Fill dialog with values
            m_oTbDeviceNetwork_IPAddress.Text = m_itfDevice.DeviceNetwork_Address;
            // The device gives address, mask and gateway as strings, so they go into the boxes
            // unchanged.
            m_oTbDeviceNetwork_SubnetMask.Text = m_itfDevice.DeviceNetwork_Mask;
            m_oTbDeviceNetwork_Gateway.Text = m_itfDevice.DeviceNetwork_Gateway;
            // The ports are integers on the device and are shown as decimal text; OK parses them
            // back with Convert.ToInt32.
            m_oTbDeviceNetwork_MessagePort.Text = m_itfDevice.DeviceNetwork_MessagePort.ToString();
            m_oTbDeviceNetwork_DataPort.Text = m_itfDevice.DeviceNetwork_DataPort.ToString();

            // 0 means fixed; any other value is treated as automatic. Setting Checked raises both
            // CheckedChanged handlers, which also enable or disable Propose and Validate.
            if (m_itfDevice.DeviceNetwork_AddressSettings == 0/*fix*/)
            {
                // The Enabled lines below repeat what the CheckedChanged handlers set, so the
                // boxes are in the right state even if an assignment raises no event.
                m_oRaBNetworkAddress_Dynamic.Checked = false;
                m_oRaBNetworkAddress_Static.Checked = true;
                m_oTbDeviceNetwork_IPAddress.Enabled = true;
                m_oTbDeviceNetwork_SubnetMask.Enabled = true;
                m_oTbDeviceNetwork_Gateway.Enabled = true;

            }
            else
            {
                // Example: a device with AddressSettings 1, or any other nonzero value, ends up
                // here and shows its stored address greyed out.
                m_oRaBNetworkAddress_Dynamic.Checked = true;
                m_oRaBNetworkAddress_Static.Checked = false;
                m_oTbDeviceNetwork_IPAddress.Enabled = false;
                m_oTbDeviceNetwork_SubnetMask.Enabled = false;
                m_oTbDeviceNetwork_Gateway.Enabled = false;

            }
            // An unknown TTL falls back to index 0, so pressing OK rewrites it as 1.
            int iMulticastTTLIndex = 0;
            // Example: a stored TTL of 32 selects index 2, the third item; a TTL of 16 is not
            // listed and selects index 0.
            switch (m_itfDevice.DeviceNetwork_Search_TTL)
            {
                case 1:    iMulticastTTLIndex = 0; break;
                case 2:    iMulticastTTLIndex = 1; break;
                case 32:   iMulticastTTLIndex = 2; break;
                case 64:   iMulticastTTLIndex = 3; break;
                case 255:  iMulticastTTLIndex = 4; break;
                default:   iMulticastTTLIndex = 0; break;
            }
            // This needs the items Translate added. An index past the list's end throws
            // ArgumentOutOfRangeException.
            m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = iMulticastTTLIndex;
        }

        /// <summary>
        /// This event is called when the radio button for the dynamic IP assignment is clicked
        /// </summary>
        private void m_oRaBNetworkAddress_Dynamic_CheckedChanged(object sender, System.EventArgs e)
        {
            // Switching the radio pair raises this handler and the Static one. Both set the same
            // state, so their order does not matter.
            if (m_oRaBNetworkAddress_Dynamic.Checked == true)
            {
                //dynamic
                m_oTbDeviceNetwork_IPAddress.Enabled = false;
                m_oTbDeviceNetwork_SubnetMask.Enabled = false;
                m_oTbDeviceNetwork_Gateway.Enabled = false;
                // The buttons are switched with the boxes, so in dynamic mode neither can be
                // pressed.
                m_oBtnPropose.Enabled = false;
                m_oBtnValidate.Enabled = false;
            }
            else
            {
                //static
                m_oTbDeviceNetwork_IPAddress.Enabled = true;
                m_oTbDeviceNetwork_SubnetMask.Enabled = true;
                m_oTbDeviceNetwork_Gateway.Enabled = true;
                m_oBtnPropose.Enabled = true;
                m_oBtnValidate.Enabled = true;
            }
        }

        /// <summary>
        /// This event is called when the radio button for the static IP assignment is clicked
        /// </summary>
        private void m_oRaBNetworkAddress_Static_CheckedChanged(object sender, System.EventArgs e)
        {
            // This mirrors the Dynamic handler, so the result is the same whichever of the two
            // runs last.
            if (m_oRaBNetworkAddress_Static.Checked == true)
            {
                //static
                m_oTbDeviceNetwork_IPAddress.Enabled = true;
                m_oTbDeviceNetwork_SubnetMask.Enabled = true;
                m_oTbDeviceNetwork_Gateway.Enabled = true;
                // Unlike the lines in Load, the handlers also switch the two buttons, so Load
                // relies on them being raised.
                m_oBtnPropose.Enabled = true;
                m_oBtnValidate.Enabled = true;
            }
            else
            {
                //dynamic
                m_oTbDeviceNetwork_IPAddress.Enabled = false;
                m_oTbDeviceNetwork_SubnetMask.Enabled = false;
                m_oTbDeviceNetwork_Gateway.Enabled = false;
                m_oBtnPropose.Enabled = false;
                m_oBtnValidate.Enabled = false;

            }
        }

        /// <summary>
        /// This event is called when the "OK_Close" button is clicked
        /// </summary>
        private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
        {
            // Each setting except the ports is written to the device as soon as it is read. The
            // ports are written only once both are valid and different. Success only decides
            // whether the dialog closes; it does not undo earlier writes.
            bool Success = true;
            // These keep 0 only when conversion fails, and in that case Success is false, so they
            // are never compared or written.
            int iMessagePort = 0;
            int iDataPort = 0;

            // Save settings to variable
            try
            {
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text. Nothing is
                // written to the device here.
                iMessagePort = Convert.ToInt32(m_oTbDeviceNetwork_MessagePort.Text);
                // If the message port converts but this line throws, iMessagePort holds a value
                // but is still not written, because Success becomes false.
                iDataPort = Convert.ToInt32(m_oTbDeviceNetwork_DataPort.Text);
            }
            catch (Exception)
            {
                // Example: an empty box or text such as "80a" ends up here, while "8080" converts
                // to 8080.
                MessageBox.Show(this.Device.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr1", "Die angegebene Port-Nummer hat keine gültigen Werte"),
                                this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Success = false;
            }
            // This compares the values read from the text boxes. After a parse failure above, it
            // is skipped.
            if (Success && iDataPort == iMessagePort)
            {
                // Example: 5000 in both boxes shows this message; 5000 and 5001 pass.
                MessageBox.Show(Device.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr2", "Die angegebene Port-Nummer müssen unterschiedlich sein"),
                                this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Success = false;
            }
            if (Success)
            {
                // Both ports are written together, so this dialog never gives the device one new
                // port alongside one old one.
                m_itfDevice.DeviceNetwork_MessagePort = iMessagePort;
                m_itfDevice.DeviceNetwork_DataPort = iDataPort;
            }
           
            // The address mode is written whether or not the port checks passed.
            if (m_oRaBNetworkAddress_Dynamic.Checked)
            {
                try
                {
                    // 1 and 0 match the meaning read in the Load handler. An exception from the
                    // setter is ignored, so the rest of the checks still run.
                    m_itfDevice.DeviceNetwork_AddressSettings = 1;
                }
                catch { }
            }
            else
            {
                try
                {
                    // Static mode is stored as 0, the value Load treats as fixed.
                    m_itfDevice.DeviceNetwork_AddressSettings = 0;
                }
                catch { }

                try
                {
                    // Spaces are removed in the box itself, not only in a local copy, so the
                    // comparison with ip.ToString() and the stored value use the same text.
                    m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");                   
                    // A parse failure jumps to the catch below, so the device keeps its earlier
                    // address.
                    System.Net.IPAddress ip = System.Net.IPAddress.Parse(m_oTbDeviceNetwork_IPAddress.Text);
                    if (ip.ToString() != m_oTbDeviceNetwork_IPAddress.Text)
                    {
                        //3.10.2 IP-Adress-Textbox mit Popup "IP Adresse" wenn eine andere Zahlenbasis verwendet wird v3.7.4  <A382-5BF40F52>
                        string sMsg = string.Format(Device.Translate(
                            "Device_ChangeNetworkSettings_Dlg.IPAddressConverted", "Die angegebene IP Adresse / Netzwerk Maske" +
                            "&#13;\'{0}\' wurde in \'{1}\' umgewandelt." +
                            "&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske" +
                            "&#13;oder ein anderes Zahlensystem erkannt:" +
                            "&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende \'0\'" +
                            "&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes \'0x\'" +
                            "&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), 
                            m_oTbDeviceNetwork_IPAddress.Text, ip.ToString());
                        // This is replaced only after the message is formatted, so {0} still shows
                        // what the user typed. A second OK then finds the text already in
                        // canonical form and passes.
                        m_oTbDeviceNetwork_IPAddress.Text = ip.ToString();
                        // The box already shows the converted address when this message appears.
                        System.Windows.Forms.MessageBox.Show(sMsg, Device.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        // The converted address is still stored below, but the dialog stays open
                        // so the user can check it first.
                        Success = false; //Abbruch wegen Fehler; Eingabe soll noch überprüft werden
                    }
                    // Only text that IPAddress.Parse accepted gets here.
                    m_itfDevice.DeviceNetwork_Address = m_oTbDeviceNetwork_IPAddress.Text;
                }
                catch (Exception)
                {
                    MessageBox.Show(this.Device.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3", "Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"),
                                    this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Success = false;
                }
                // Mask and gateway only lose their spaces and are not parsed. They are set outside
                // any try block, so an exception from these setters ends the handler before the
                // TTL is written.
                m_itfDevice.DeviceNetwork_Mask = m_oTbDeviceNetwork_SubnetMask.Text.Replace(" ", "");
                m_itfDevice.DeviceNetwork_Gateway = m_oTbDeviceNetwork_Gateway.Text.Replace(" ", "");

            }

           
            // 1 is also the value used when SelectedIndex is -1 and no item is selected.
            int iMulticastTTL = 1;
            // This is the inverse of the table in the Load handler. The index order must match the
            // item order added in Translate: 1, 2, 32, 64, 255.
            switch (m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex)
            {
                case 0:
                    iMulticastTTL = 1;
                    break;
                case 1:
                    iMulticastTTL = 2;
                    break;
                case 2:
                    iMulticastTTL = 32;
                    break;
                case 3:
                    iMulticastTTL = 64;
                    break;
                case 4:
                    iMulticastTTL = 255;
                    break;
                default:
                    iMulticastTTL = 1;
                    break;
            }
            // The TTL is written every time, even after a failed check, and is read back from the
            // device for the warning below.
            m_itfDevice.DeviceNetwork_Search_TTL = iMulticastTTL;

            // This warns for 64 and 255 (Landesweit, Weltweit). It is shown even when Success is
            // false, and it never blocks closing.
            if (m_itfDevice.DeviceNetwork_Search_TTL > 32)
                    MessageBox.Show(Device.Translate("Device_ChangeNetworkSettings_Dlg.SettingsWarn1", "Achtung:" +
                        "\nSicherheitshinweis:\nMit dieser Einstellung kann das Gerät auch von ausserhalb ihrer Firma/Organisation gefunden werden."),
                                                    this.Device.Translate("DialogTitle.Warning", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // Close dialog if everything is fine
            if (Success)
            {
                // The OK button has no DialogResult of its own, unlike Cancel, so the result is
                // set here before closing.
                DialogResult = DialogResult.OK;
                // When Success is false, the dialog stays open with the values already written to
                // the device, so the user can correct them and press OK again.
                Close();
            }
        }

        /// <summary>
        /// This event is called when the "Default" button is clicked    
        /// </summary>
        private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
        {
        }       

        /// <summary>
        /// This handler and the two below are attached to label Click events in InitializeComponent
        /// and have empty bodies; removing one also means removing its += line there.
        /// </summary>
        private void m_oLblDeviceNetwork_SubnetMaskTitle_Click(object sender, System.EventArgs e)
        {
        }

        private void m_oLblDeviceNetwork_Gateway_Click(object sender, System.EventArgs e)
        {

        }

        private void m_oLblDeviceNetwork_AddressTitle_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Runs only while Propose is enabled, which is in static mode. It works on the local
        /// host's addresses rather than on the dialog's boxes.
        /// </summary>
        private void m_oBtnPropose_Click(object sender, System.EventArgs e)
        {
            //Propose other ip
            try
            {
                System.Net.IPHostEntry oHost;
                System.Net.IPAddress[] oAddrList;

                // GetHostByName resolves the local machine's own name, so AddressList holds this
                // computer's addresses in the order the resolver gives them.
                oHost = Dns.GetHostByName(Dns.GetHostName());
                oAddrList = oHost.AddressList;
                // A host with no addresses leaves the dialog unchanged. Any exception in the
                // lookup is swallowed in the same way.
                if (oAddrList.Length > 0)
                {
                    // This starts from the first address the local host reports. The IPAddress
                    // object is changed in place.
                    System.Net.IPAddress StartIP = oAddrList[0];
                    // If the first address is IPv6, reading Address throws and the empty catch at
                    // the end ends the handler.
                    StartIP.Address += 1; 
                    int iAddrLen = 6; // length of mac-address
                    byte[] byteAddr = new byte[6]; // = 6 Bytes
                    // SendARP returns 0 on success. iAddrLen goes in as the buffer size and comes
                    // back as the length written. The cast keeps the low 32 bits, which hold the
                    // IPv4 address.
                    if (SendARP((int)StartIP.Address, 0, byteAddr, ref iAddrLen) == 0)
                    {
                        // Convert MAC address to readable format
                        string sStrAddr = BitConverter.ToString(byteAddr,0,6);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
