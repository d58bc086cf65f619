/*
 * Shows a modal form that edits a device's network settings held in an IDevice_NetworkProperties
 * object, and writes them back when OK is pressed. The constructor stores the properties object
 * and the device manager, builds the controls and translates every caption through the manager.
 * The Load handler then copies the current values into the controls, and the two radio-button
 * handlers enable and fill, or disable and clear, the fixed-address fields. OK parses and checks
 * each field and writes every field that passes straight into the properties object, but closes
 * the form only when every check passed. Validate runs the address checks without storing the
 * address or mask; Propose searches the PC's own adapter over WMI and ARP for an unused address;
 * Default fills the controls with fixed values, which reach the properties object only through OK.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Management;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// The form needs both constructor arguments to be non-null. It reads from and writes to the
    /// same properties object, so a caller sees OK's partial writes even when the form ends with
    /// Cancel.
    /// </summary>
    public class Device_ChangeNetworkSettings_Dlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_MessagePort;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_IPAddress;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_DataPort;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_SubnetMask;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_Gateway;
		/// <summary>
		/// Despite its prefix, this is a Label docked at the top. It shows the explanatory text
		/// that Translate replaces.
		/// </summary>
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_MessagePort;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_DataPort;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Search_TTL;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Gateway;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_IPAddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_SubnetMaskTitle;
		/// <summary>
		/// The order of its items matters: Load and OK both map item indexes 0 to 4 to the TTL
		/// values 1, 2, 32, 64 and 255.
		/// </summary>
		private System.Windows.Forms.ComboBox m_oCoBDeviceNetwork_MulticastTTL;
		private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Dynamic;
		private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Static;
		private System.Windows.Forms.Button m_oBtnPropose;
		private System.Windows.Forms.Button m_oBtnValidate;
		private System.Windows.Forms.Button m_oBtnDefaultValues;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressSettings;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_HostName;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_HostName;
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_DomainName;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_DomainName;

		/// <summary>
		/// Win32 ARP request used by Propose. It returns 0 when a host answered for DestIP, and
		/// fills pMacAddr with up to PhyAddrLen bytes; Propose treats any non-zero result as a
		/// candidate free address.
		/// </summary>
		[DllImport("iphlpapi.dll", ExactSpelling=true)]
		public static extern int SendARP (int DestIP, int SrcIP, [Out] byte[] pMacAddr, ref int PhyAddrLen);

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// This object is the source for Load and the radio handlers, and the target of OK's
        /// writes. Validate also writes to it, but only an empty gateway.
        /// </summary>
        private IDevice_NetworkProperties m_itfNetworkProp = null;
        /// <summary>
        /// Supplies the Translate calls for every caption and message box. It must also implement
        /// IHelp_Provider for the cast in the constructor.
        /// </summary>
        private IDeviceManager m_itfDeviceManager = null;
        /// <summary>
        /// When true, Load hides the device name and network address rows.
        /// </summary>
        private Boolean m_bEShellMode = false;

        /// <summary>
        /// Provides dialog for changing network properties of the device
        /// </summary>
        /// <param name="itfNetworkProp">Interface of network properties</param>
        /// <param name="itfDeviceManager">Interface of device manager</param>
        /// <param name="bEShellMode">is e-shell mode</param>
        public Device_ChangeNetworkSettings_Dlg(IDevice_NetworkProperties itfNetworkProp, IDeviceManager itfDeviceManager, Boolean bEShellMode)
        {
            // Both arguments are required, because the rest of the class dereferences them without
            // further checks.
            if (itfNetworkProp == null)
                throw new ArgumentNullException("IDevice_NetworkProperties itfNetworkProp", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");
            if (itfDeviceManager == null)
                throw new ArgumentNullException("IDeviceManager itfDeviceManager", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");

            m_itfNetworkProp = itfNetworkProp;
            m_itfDeviceManager = itfDeviceManager;
            m_bEShellMode = bEShellMode;

			//
			// Erforderlich für die Windows Form-Designerunterstützung.
			//
			InitializeComponent();

            // The cast needs the device manager to also implement IHelp_Provider; otherwise it
            // throws InvalidCastException and the form is never created.
            if (m_itfDeviceManager != null)
                ((IHelp_Provider)m_itfDeviceManager).AddHelpSupport(this);

            // Runs after InitializeComponent because it overwrites the designer's captions and
            // rebuilds the TTL combo items.
            Translate();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on an explicit Dispose call, not on the finalizer
			// path where disposing is false.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_ChangeNetworkSettings_Dlg));
			this.m_oBtnDefaultValues = new System.Windows.Forms.Button();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oLblDeviceNetwork_AddressSettings = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_MessagePort = new System.Windows.Forms.Label();
			this.m_oTbDeviceNetwork_MessagePort = new System.Windows.Forms.TextBox();
			this.m_oLblDeviceNetwork_DataPort = new System.Windows.Forms.Label();
			this.m_oTbDeviceNetwork_IPAddress = new System.Windows.Forms.TextBox();
			this.m_oTbDeviceNetwork_DataPort = new System.Windows.Forms.TextBox();
			this.m_oRaBNetworkAddress_Dynamic = new System.Windows.Forms.RadioButton();
			this.m_oRaBNetworkAddress_Static = new System.Windows.Forms.RadioButton();
			this.m_oCoBDeviceNetwork_MulticastTTL = new System.Windows.Forms.ComboBox();
			this.m_oLblDeviceNetwork_Search_TTL = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_IPAddressTitle = new System.Windows.Forms.Label();
			this.m_oTbDeviceNetwork_SubnetMask = new System.Windows.Forms.TextBox();
			this.m_oLblDeviceNetwork_SubnetMaskTitle = new System.Windows.Forms.Label();
			this.m_oTbDeviceNetwork_Gateway = new System.Windows.Forms.TextBox();
			this.m_oLblDeviceNetwork_Gateway = new System.Windows.Forms.Label();
			this.m_oBtnPropose = new System.Windows.Forms.Button();
			this.m_oBtnValidate = new System.Windows.Forms.Button();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_HostName = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_HostName = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_DomainName = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_DomainName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oBtnDefaultValues
			// 
			this.m_oBtnDefaultValues.Location = new System.Drawing.Point(188, 528);
			this.m_oBtnDefaultValues.Name = "m_oBtnDefaultValues";
			this.m_oBtnDefaultValues.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnDefaultValues.TabIndex = 23;
			this.m_oBtnDefaultValues.Text = "Standardwerte";
			this.m_oBtnDefaultValues.Click += new System.EventHandler(this.m_oBtnDefaultValues_Click);
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(472, 112);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter Um" +
				"ständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen " +
				"können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstüt" +
				"zt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten " +
				"IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet dar" +
				"über, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beachte" +
				"n Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktiere" +
				"n Sie gegebenenfalls Ihren Netzwerkadministrator. ";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(60, 528);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnOKClose.TabIndex = 22;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(316, 528);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnCancel.TabIndex = 24;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oLblDeviceNetwork_AddressSettings
			// 
			this.m_oLblDeviceNetwork_AddressSettings.Location = new System.Drawing.Point(8, 200);
			this.m_oLblDeviceNetwork_AddressSettings.Name = "m_oLblDeviceNetwork_AddressSettings";
			this.m_oLblDeviceNetwork_AddressSettings.Size = new System.Drawing.Size(168, 20);
			this.m_oLblDeviceNetwork_AddressSettings.TabIndex = 5;
			this.m_oLblDeviceNetwork_AddressSettings.Text = "Netzwerkadresseinstellungen";
			this.m_oLblDeviceNetwork_AddressSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_MessagePort
			// 
			this.m_oLblDeviceNetwork_MessagePort.Location = new System.Drawing.Point(8, 416);
			this.m_oLblDeviceNetwork_MessagePort.Name = "m_oLblDeviceNetwork_MessagePort";
			this.m_oLblDeviceNetwork_MessagePort.Size = new System.Drawing.Size(168, 20);
			this.m_oLblDeviceNetwork_MessagePort.TabIndex = 16;
			this.m_oLblDeviceNetwork_MessagePort.Text = "Nachrichtenport";
			this.m_oLblDeviceNetwork_MessagePort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbDeviceNetwork_MessagePort
			// 
			this.m_oTbDeviceNetwork_MessagePort.Location = new System.Drawing.Point(176, 416);
			this.m_oTbDeviceNetwork_MessagePort.Name = "m_oTbDeviceNetwork_MessagePort";
			this.m_oTbDeviceNetwork_MessagePort.Size = new System.Drawing.Size(144, 20);
			this.m_oTbDeviceNetwork_MessagePort.TabIndex = 17;
			this.m_oTbDeviceNetwork_MessagePort.Text = "DeviceNetwork_MessagePort";
			// 
			// m_oLblDeviceNetwork_DataPort
			// 
			this.m_oLblDeviceNetwork_DataPort.Location = new System.Drawing.Point(8, 448);
			this.m_oLblDeviceNetwork_DataPort.Name = "m_oLblDeviceNetwork_DataPort";
			this.m_oLblDeviceNetwork_DataPort.Size = new System.Drawing.Size(168, 20);
			this.m_oLblDeviceNetwork_DataPort.TabIndex = 18;
			this.m_oLblDeviceNetwork_DataPort.Text = "Datenport";
			this.m_oLblDeviceNetwork_DataPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbDeviceNetwork_IPAddress
			// 
			this.m_oTbDeviceNetwork_IPAddress.Location = new System.Drawing.Point(336, 280);
			this.m_oTbDeviceNetwork_IPAddress.Name = "m_oTbDeviceNetwork_IPAddress";
			this.m_oTbDeviceNetwork_IPAddress.Size = new System.Drawing.Size(128, 20);
			this.m_oTbDeviceNetwork_IPAddress.TabIndex = 11;
			this.m_oTbDeviceNetwork_IPAddress.Text = "DeviceNetwork_Address";
			// 
			// m_oTbDeviceNetwork_DataPort
			// 
			this.m_oTbDeviceNetwork_DataPort.Location = new System.Drawing.Point(176, 448);
			this.m_oTbDeviceNetwork_DataPort.Name = "m_oTbDeviceNetwork_DataPort";
			this.m_oTbDeviceNetwork_DataPort.Size = new System.Drawing.Size(144, 20);
			this.m_oTbDeviceNetwork_DataPort.TabIndex = 19;
			this.m_oTbDeviceNetwork_DataPort.Text = "DeviceNetwork_DataPort";
			// 
			// m_oRaBNetworkAddress_Dynamic
			// 
			this.m_oRaBNetworkAddress_Dynamic.Location = new System.Drawing.Point(176, 192);
			this.m_oRaBNetworkAddress_Dynamic.Name = "m_oRaBNetworkAddress_Dynamic";
			this.m_oRaBNetworkAddress_Dynamic.Size = new System.Drawing.Size(288, 32);
			this.m_oRaBNetworkAddress_Dynamic.TabIndex = 6;
			this.m_oRaBNetworkAddress_Dynamic.Text = "IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)";
			this.m_oRaBNetworkAddress_Dynamic.CheckedChanged += new System.EventHandler(this.m_oRaBNetworkAddress_Dynamic_CheckedChanged);
			// 
			// m_oRaBNetworkAddress_Static
			// 
			this.m_oRaBNetworkAddress_Static.Location = new System.Drawing.Point(176, 224);
			this.m_oRaBNetworkAddress_Static.Name = "m_oRaBNetworkAddress_Static";
			this.m_oRaBNetworkAddress_Static.Size = new System.Drawing.Size(288, 24);
			this.m_oRaBNetworkAddress_Static.TabIndex = 7;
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
			this.m_oCoBDeviceNetwork_MulticastTTL.Location = new System.Drawing.Point(176, 488);
			this.m_oCoBDeviceNetwork_MulticastTTL.Name = "m_oCoBDeviceNetwork_MulticastTTL";
			this.m_oCoBDeviceNetwork_MulticastTTL.Size = new System.Drawing.Size(144, 21);
			this.m_oCoBDeviceNetwork_MulticastTTL.TabIndex = 21;
			// 
			// m_oLblDeviceNetwork_Search_TTL
			// 
			this.m_oLblDeviceNetwork_Search_TTL.Location = new System.Drawing.Point(8, 488);
			this.m_oLblDeviceNetwork_Search_TTL.Name = "m_oLblDeviceNetwork_Search_TTL";
			this.m_oLblDeviceNetwork_Search_TTL.Size = new System.Drawing.Size(168, 21);
			this.m_oLblDeviceNetwork_Search_TTL.TabIndex = 20;
			this.m_oLblDeviceNetwork_Search_TTL.Text = "Sichtbarkeit bei Suchanfragen";
			this.m_oLblDeviceNetwork_Search_TTL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_IPAddressTitle
			// 
			this.m_oLblDeviceNetwork_IPAddressTitle.Location = new System.Drawing.Point(192, 280);
			this.m_oLblDeviceNetwork_IPAddressTitle.Name = "m_oLblDeviceNetwork_IPAddressTitle";
			this.m_oLblDeviceNetwork_IPAddressTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_IPAddressTitle.TabIndex = 10;
			this.m_oLblDeviceNetwork_IPAddressTitle.Text = "IP-Adresse";
			this.m_oLblDeviceNetwork_IPAddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceNetwork_IPAddressTitle.Click += new System.EventHandler(this.m_oLblDeviceNetwork_AddressTitle_Click);
			// 
			// m_oTbDeviceNetwork_SubnetMask
			// 
			this.m_oTbDeviceNetwork_SubnetMask.Location = new System.Drawing.Point(336, 304);
			this.m_oTbDeviceNetwork_SubnetMask.Name = "m_oTbDeviceNetwork_SubnetMask";
			this.m_oTbDeviceNetwork_SubnetMask.Size = new System.Drawing.Size(128, 20);
			this.m_oTbDeviceNetwork_SubnetMask.TabIndex = 13;
			this.m_oTbDeviceNetwork_SubnetMask.Text = "128.0.0.0";
			// 
			// m_oLblDeviceNetwork_SubnetMaskTitle
			// 
			this.m_oLblDeviceNetwork_SubnetMaskTitle.Location = new System.Drawing.Point(192, 304);
			this.m_oLblDeviceNetwork_SubnetMaskTitle.Name = "m_oLblDeviceNetwork_SubnetMaskTitle";
			this.m_oLblDeviceNetwork_SubnetMaskTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_SubnetMaskTitle.TabIndex = 12;
			this.m_oLblDeviceNetwork_SubnetMaskTitle.Text = "Netzmaske";
			this.m_oLblDeviceNetwork_SubnetMaskTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceNetwork_SubnetMaskTitle.Click += new System.EventHandler(this.m_oLblDeviceNetwork_SubnetMaskTitle_Click);
			// 
			// m_oTbDeviceNetwork_Gateway
			// 
			this.m_oTbDeviceNetwork_Gateway.Location = new System.Drawing.Point(336, 328);
			this.m_oTbDeviceNetwork_Gateway.Name = "m_oTbDeviceNetwork_Gateway";
			this.m_oTbDeviceNetwork_Gateway.Size = new System.Drawing.Size(128, 20);
			this.m_oTbDeviceNetwork_Gateway.TabIndex = 15;
			this.m_oTbDeviceNetwork_Gateway.Text = "";
			// 
			// m_oLblDeviceNetwork_Gateway
			// 
			this.m_oLblDeviceNetwork_Gateway.Location = new System.Drawing.Point(192, 328);
			this.m_oLblDeviceNetwork_Gateway.Name = "m_oLblDeviceNetwork_Gateway";
			this.m_oLblDeviceNetwork_Gateway.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_Gateway.TabIndex = 14;
			this.m_oLblDeviceNetwork_Gateway.Text = "Gateway";
			this.m_oLblDeviceNetwork_Gateway.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceNetwork_Gateway.Click += new System.EventHandler(this.m_oLblDeviceNetwork_Gateway_Click);
			// 
			// m_oBtnPropose
			// 
			this.m_oBtnPropose.Location = new System.Drawing.Point(192, 248);
			this.m_oBtnPropose.Name = "m_oBtnPropose";
			this.m_oBtnPropose.Size = new System.Drawing.Size(128, 24);
			this.m_oBtnPropose.TabIndex = 8;
			this.m_oBtnPropose.Text = "Vorschlagen";
			this.m_oBtnPropose.Click += new System.EventHandler(this.m_oBtnPropose_Click);
			// 
			// m_oBtnValidate
			// 
			this.m_oBtnValidate.Location = new System.Drawing.Point(336, 248);
			this.m_oBtnValidate.Name = "m_oBtnValidate";
			this.m_oBtnValidate.Size = new System.Drawing.Size(128, 24);
			this.m_oBtnValidate.TabIndex = 9;
			this.m_oBtnValidate.Text = "Prüfen";
			this.m_oBtnValidate.Click += new System.EventHandler(this.m_oBtnValidate_Click);
			// 
			// m_oLblDeviceNetwork_AddressTitle
			// 
			this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(8, 144);
			this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
			this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 3;
			this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
			this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_Address
			// 
			this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(176, 144);
			this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
			this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(288, 20);
			this.m_oLblDeviceNetwork_Address.TabIndex = 4;
			this.m_oLblDeviceNetwork_Address.Text = "Adresse";
			this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNameTitle
			// 
			this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 120);
			this.m_oLblDeviceNameTitle.Name = "m_oLblDeviceNameTitle";
			this.m_oLblDeviceNameTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNameTitle.TabIndex = 1;
			this.m_oLblDeviceNameTitle.Text = "Gerätename";
			this.m_oLblDeviceNameTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceName
			// 
			this.m_oLblDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point(176, 120);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(288, 20);
			this.m_oLblDeviceName.TabIndex = 2;
			this.m_oLblDeviceName.Text = "Name";
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbDeviceNetwork_HostName
			// 
			this.m_oTbDeviceNetwork_HostName.Location = new System.Drawing.Point(176, 360);
			this.m_oTbDeviceNetwork_HostName.Name = "m_oTbDeviceNetwork_HostName";
			this.m_oTbDeviceNetwork_HostName.Size = new System.Drawing.Size(288, 20);
			this.m_oTbDeviceNetwork_HostName.TabIndex = 15;
			this.m_oTbDeviceNetwork_HostName.Text = "";
			// 
			// m_oLblDeviceNetwork_HostName
			// 
			this.m_oLblDeviceNetwork_HostName.Location = new System.Drawing.Point(8, 360);
			this.m_oLblDeviceNetwork_HostName.Name = "m_oLblDeviceNetwork_HostName";
			this.m_oLblDeviceNetwork_HostName.Size = new System.Drawing.Size(168, 20);
			this.m_oLblDeviceNetwork_HostName.TabIndex = 14;
			this.m_oLblDeviceNetwork_HostName.Text = "Host Name";
			this.m_oLblDeviceNetwork_HostName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbDeviceNetwork_DomainName
			// 
			this.m_oTbDeviceNetwork_DomainName.Location = new System.Drawing.Point(176, 384);
			this.m_oTbDeviceNetwork_DomainName.Name = "m_oTbDeviceNetwork_DomainName";
			this.m_oTbDeviceNetwork_DomainName.Size = new System.Drawing.Size(288, 20);
			this.m_oTbDeviceNetwork_DomainName.TabIndex = 15;
			this.m_oTbDeviceNetwork_DomainName.Text = "";
			// 
			// m_oLblDeviceNetwork_DomainName
			// 
			this.m_oLblDeviceNetwork_DomainName.Location = new System.Drawing.Point(8, 384);
			this.m_oLblDeviceNetwork_DomainName.Name = "m_oLblDeviceNetwork_DomainName";
			this.m_oLblDeviceNetwork_DomainName.Size = new System.Drawing.Size(168, 20);
			this.m_oLblDeviceNetwork_DomainName.TabIndex = 14;
			this.m_oLblDeviceNetwork_DomainName.Text = "Domain Name";
			this.m_oLblDeviceNetwork_DomainName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_ChangeNetworkSettings_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(472, 557);
			this.ControlBox = false;
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
			this.Controls.Add(this.m_oBtnPropose);	
			this.Controls.Add(this.m_oLblDeviceNetwork_IPAddressTitle);
			this.Controls.Add(this.m_oTbDeviceNetwork_MessagePort);
			this.Controls.Add(this.m_oTbDeviceNetwork_IPAddress);
			this.Controls.Add(this.m_oTbDeviceNetwork_DataPort);
			this.Controls.Add(this.m_oTbDeviceNetwork_SubnetMask);
			this.Controls.Add(this.m_oTbDeviceNetwork_Gateway);		
            this.Controls.Add(this.m_oTbDeviceNetwork_HostName);
            this.Controls.Add(this.m_oTbDeviceNetwork_DomainName);		
			this.Controls.Add(this.m_oCoBDeviceNetwork_MulticastTTL);
			this.Controls.Add(this.m_oLblDeviceNetwork_Search_TTL);		
			this.Controls.Add(this.m_oRaBNetworkAddress_Dynamic);
			this.Controls.Add(this.m_oBtnDefaultValues);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressSettings);
			this.Controls.Add(this.m_oLblDeviceNetwork_MessagePort);
			this.Controls.Add(this.m_oLblDeviceNetwork_DataPort);
			this.Controls.Add(this.m_oRaBNetworkAddress_Static);
			this.Controls.Add(this.m_oLblDeviceNetwork_SubnetMaskTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Gateway);		
			this.Controls.Add(this.m_oBtnValidate);
			this.Controls.Add(this.m_oTbInfo);
            this.Controls.Add(this.m_oLblDeviceNetwork_HostName);
            this.Controls.Add(this.m_oLblDeviceNetwork_DomainName);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_ChangeNetworkSettings_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Netzwerkeinstellungen des Gerätes ändern";
			this.Load += new System.EventHandler(this.Device_ChangeNetworkSettings_Dlg_Load);
			this.ResumeLayout(false);

		}
		#endregion
        /// <summary>
        /// Get interface of network properties
        /// </summary>
        public IDevice_NetworkProperties NetworkProperties
        {
            // Returns the same instance passed to the constructor; Load and the handlers read the
            // displayed values from it.
            get { return m_itfNetworkProp; }
        }
        /// <summary>
        /// Get interface of device manager
        /// </summary>
        public IDeviceManager DeviceManager
        {
            get { return m_itfDeviceManager; }
        }
        /// <summary>
        /// translates context of the dialog
        /// </summary>
        protected void Translate()
        {
            // Each call passes a resource key plus the German text used as the fallback, mirroring
            // the designer captions.
            if (this.DeviceManager != null) {
                this.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.Title", "Netzwerkeinstellungen des Gerätes ändern");
                m_oTbInfo.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oTbInfo", "Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter Umständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstützt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet darüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beachten Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktieren Sie gegebenenfalls Ihren Netzwerkadministrator. ");
                m_oLblDeviceNetwork_AddressTitle.Text = this.DeviceManager.Translate("CommonTitle.Address", "Netzwerkadresse");
                m_oLblDeviceNameTitle.Text = this.DeviceManager.Translate("CommonTitle.DeviceName", "Gerätename");
                m_oLblDeviceNetwork_AddressSettings.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oLblDeviceNetwork_AddressSettings", "Netzwerkadresseinstellungen");
                m_oLblDeviceNetwork_MessagePort.Text = this.DeviceManager.Translate("CommonTitle.MessagePort", "Nachrichtenport");
                m_oLblDeviceNetwork_DataPort.Text = this.DeviceManager.Translate("CommonTitle.DataPort", "Datenport");
                m_oLblDeviceNetwork_Search_TTL.Text = this.DeviceManager.Translate("CommonTitle.MulticastReplyTTL", "Sichtbarkeit bei Suchanfragen");
                m_oLblDeviceNetwork_Gateway.Text = this.DeviceManager.Translate("CommonTitle.Gateway", "Gateway");
                m_oLblDeviceNetwork_IPAddressTitle.Text = this.DeviceManager.Translate("CommonTitle.IPAddress", "IP-Adresse");
                m_oLblDeviceNetwork_SubnetMaskTitle.Text = this.DeviceManager.Translate("CommonTitle.SubnetMask", "Netzmaske");
                m_oRaBNetworkAddress_Dynamic.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Dynamic", "IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)");
                m_oRaBNetworkAddress_Static.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Static", "Folgende feste IP-Adresse verwenden");
                m_oBtnPropose.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnPropose", "Vorschlagen");
                m_oBtnValidate.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnValidate", "Prüfen");
                // The items are cleared and added again in the designer's order, so indexes 0 to 4
                // still stand for TTL 1, 2, 32, 64 and 255 in Load and OK.
                m_oCoBDeviceNetwork_MulticastTTL.Items.Clear();
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item1", "Lokal (1 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item2", "Nahbereich (2 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item3", "Firmenweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item4", "Landesweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item5", "Weltweit"));
                // This reuses the address title key as placeholder text; Load replaces it with the
                // device's display address unless e-shell mode is on.
                m_oLblDeviceNetwork_Address.Text = this.DeviceManager.Translate("CommonTitle.Address", "Netzwerkadresse"); 
                m_oLblDeviceNetwork_HostName.Text = this.DeviceManager.Translate("CommonTitle.HostName", "Host Name");
                m_oLblDeviceNetwork_DomainName.Text = this.DeviceManager.Translate("CommonTitle.DomainName", "Domain Name");
                m_oBtnDefaultValues.Text = this.DeviceManager.Translate("DialogTitle.Default", "Standardwert");
                m_oBtnOKClose.Text = this.DeviceManager.Translate("DialogTitle.OK", "OK");
                m_oBtnCancel.Text = this.DeviceManager.Translate("DialogTitle.Cancel", "Abbrechen");
            }
        }
        /// <summary>
        /// checks and initializes dialog
        /// </summary>
        private void Device_ChangeNetworkSettings_Dlg_Load(object sender, System.EventArgs e)
        {
            //Formular angleichen je nach Modus
            if (!m_bEShellMode) {
                //Geräteinformationen anzeigen, da im Konfigurations-Tree vorhanden
                m_oLblDeviceNameTitle.Visible = true;
                m_oLblDeviceName.Visible = true;
                // The device name and display address are read only in this branch; in e-shell
                // mode these labels stay hidden and keep their translated placeholder text.
                m_oLblDeviceName.Text = NetworkProperties.DeviceName;
                m_oLblDeviceNetwork_AddressTitle.Visible = true;
                m_oLblDeviceNetwork_Address.Visible = true;
                m_oLblDeviceNetwork_Address.Text = NetworkProperties.GetDisplayAddress();
            } else {
                //Geräteinformationen nicht visualisieren, da nicht im Konfigurations-Tree vorhanden
                //  Eigenschaften ausblenden
                m_oLblDeviceNameTitle.Visible = false;
                m_oLblDeviceName.Visible = false;
                m_oLblDeviceNetwork_AddressTitle.Visible = false;
                m_oLblDeviceNetwork_Address.Visible = false;		
            }

			// Ports are shown as plain integers; OK parses them back with Convert.ToInt32.
			m_oTbDeviceNetwork_MessagePort.Text = m_itfNetworkProp.DeviceNetwork_MessagePort.ToString();
			m_oTbDeviceNetwork_DataPort.Text = m_itfNetworkProp.DeviceNetwork_DataPort.ToString();

			// 0 means a fixed address and any other value means dynamic, which matches OK writing
			// 0 for static and 1 for dynamic.
			if (m_itfNetworkProp.DeviceNetwork_AddressSettings == 0)
			{
				// Assigning Checked raises CheckedChanged when the value actually changes, so the
				// radio handlers also run here. In the dynamic branch, that handler is what
				// disables Propose and Validate, since this method never sets those buttons
				// itself.
				m_oRaBNetworkAddress_Dynamic.Checked = false;
				m_oRaBNetworkAddress_Static.Checked = true;

				m_oTbDeviceNetwork_IPAddress.Enabled = true;
				m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				m_oTbDeviceNetwork_Gateway.Enabled = true;

                // if available take static values from DeviceManager_DataPackage_NetInf
                // these values might have been edited in Device_Configuration_Dlg
                DeviceManager_DataPackage_NetInf netInf = m_itfNetworkProp as DeviceManager_DataPackage_NetInf;
                if (netInf == null)
                    m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
                else if (Utils_V0101.IPV4AddressToLong(netInf.IPv4_StaticAddress) != 0)
                    m_oTbDeviceNetwork_IPAddress.Text = netInf.IPv4_StaticAddress.ToString();
                else
                    m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;

                m_oTbDeviceNetwork_SubnetMask.Text = m_itfNetworkProp.DeviceNetwork_Mask;
                m_oTbDeviceNetwork_Gateway.Text = m_itfNetworkProp.DeviceNetwork_Gateway;
            } else {
                m_oRaBNetworkAddress_Dynamic.Checked = true;
				m_oRaBNetworkAddress_Static.Checked = false;

				m_oTbDeviceNetwork_IPAddress.Enabled = false;
				m_oTbDeviceNetwork_SubnetMask.Enabled = false;
				m_oTbDeviceNetwork_Gateway.Enabled = false;
				// Dynamic mode shows empty, disabled fields, and OK then skips all fixed-address
				// checks.
				m_oTbDeviceNetwork_IPAddress.Text = "";
				m_oTbDeviceNetwork_SubnetMask.Text = "";
                m_oTbDeviceNetwork_Gateway.Text = "";
            }

			// Maps the stored TTL to a combo index. A value outside the five known ones, e.g. 128,
			// selects index 0, so pressing OK afterwards stores 1.
			int i_TTLIndex = 0;
			switch (m_itfNetworkProp.DeviceNetwork_Search_TTL)
			{
				case 1 : i_TTLIndex = 0;
					break;
				case 2 : i_TTLIndex = 1;
					break;
				case 32 : i_TTLIndex = 2;
					break;
				case 64 : i_TTLIndex = 3;
					break;
				case 255 : i_TTLIndex = 4;
					break;
				default : i_TTLIndex = 0;
					break;
			}
            m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = i_TTLIndex;

            // HostName and DomainName
            IDevice_NetworkProperties_V0101 v01Iface = m_itfNetworkProp as IDevice_NetworkProperties_V0101;
            // The host and domain name rows exist only for properties objects that implement the
            // V0101 interface. Otherwise they stay hidden and OK does not write them.
            if (v01Iface != null)
            {
                m_oLblDeviceNetwork_HostName.Visible = true;
                m_oTbDeviceNetwork_HostName.Visible = true;
                m_oTbDeviceNetwork_HostName.Text = v01Iface.DeviceNetwork_HostName;
                m_oLblDeviceNetwork_DomainName.Visible = true;
                m_oTbDeviceNetwork_DomainName.Visible = true;
                m_oTbDeviceNetwork_DomainName.Text = v01Iface.DeviceNetwork_DomainName;
            } else {
                m_oLblDeviceNetwork_HostName.Visible = false;
                m_oTbDeviceNetwork_HostName.Visible = false;
                m_oLblDeviceNetwork_DomainName.Visible = false;
                m_oTbDeviceNetwork_DomainName.Visible = false;
            }

		}

		/// <summary>
		/// Clicking either radio button changes both checked states, so this handler and the static
		/// one both run and leave the same state.
		/// </summary>
		private void m_oRaBNetworkAddress_Dynamic_CheckedChanged(object sender, System.EventArgs e)
		{
			// Dynamic: the fixed-address fields are disabled and emptied, and Propose and Validate
			// are disabled, because both only make sense for a fixed address.
			if (m_oRaBNetworkAddress_Dynamic.Checked == true)
			{
				m_oTbDeviceNetwork_IPAddress.Enabled = false;
				m_oTbDeviceNetwork_SubnetMask.Enabled = false;
				m_oTbDeviceNetwork_Gateway.Enabled = false;
				m_oTbDeviceNetwork_IPAddress.Text = "";
				m_oTbDeviceNetwork_SubnetMask.Text = "";
				m_oTbDeviceNetwork_Gateway.Text = "";
                m_oBtnPropose.Enabled = false;
				m_oBtnValidate.Enabled = false;

			}
			else
			{
				// Leaving dynamic refills the fields from the properties object, so text typed
				// before switching is not restored.
				m_oTbDeviceNetwork_IPAddress.Enabled = true;
				m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				m_oTbDeviceNetwork_Gateway.Enabled = true;

                // if available take static values from DeviceManager_DataPackage_NetInf
                // these values might have been edited in Device_Configuration_Dlg
                DeviceManager_DataPackage_NetInf netInf = m_itfNetworkProp as DeviceManager_DataPackage_NetInf;
                if (netInf == null)
                    m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
                else if (Utils_V0101.IPV4AddressToLong(netInf.IPv4_StaticAddress) != 0)
                    m_oTbDeviceNetwork_IPAddress.Text = netInf.IPv4_StaticAddress.ToString();
                else
                    m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;

                m_oTbDeviceNetwork_SubnetMask.Text = m_itfNetworkProp.DeviceNetwork_Mask;
                m_oTbDeviceNetwork_Gateway.Text = m_itfNetworkProp.DeviceNetwork_Gateway;

                m_oBtnPropose.Enabled = true;
				m_oBtnValidate.Enabled = true;
			}
		}

		/// <summary>
		/// Mirror of the dynamic handler. Switching away and back shows the stored values again,
		/// not the ones edited in the form.
		/// </summary>
		private void m_oRaBNetworkAddress_Static_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_oRaBNetworkAddress_Static.Checked == true)
			{
				m_oTbDeviceNetwork_IPAddress.Enabled = true;
				m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				m_oTbDeviceNetwork_Gateway.Enabled = true;

                // if available take static values from DeviceManager_DataPackage_NetInf
                // these values might have been edited in Device_Configuration_Dlg
                DeviceManager_DataPackage_NetInf netInf = m_itfNetworkProp as DeviceManager_DataPackage_NetInf;
                if (netInf == null)
                    m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
                else if (Utils_V0101.IPV4AddressToLong(netInf.IPv4_StaticAddress) != 0)
                    m_oTbDeviceNetwork_IPAddress.Text = netInf.IPv4_StaticAddress.ToString();
                else
                    m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;

                m_oTbDeviceNetwork_SubnetMask.Text = m_itfNetworkProp.DeviceNetwork_Mask;
				m_oTbDeviceNetwork_Gateway.Text = m_itfNetworkProp.DeviceNetwork_Gateway;
                m_oBtnPropose.Enabled = true;
                m_oBtnValidate.Enabled = true;
			} else {
                m_oTbDeviceNetwork_IPAddress.Enabled = false;
				m_oTbDeviceNetwork_SubnetMask.Enabled = false;
				m_oTbDeviceNetwork_Gateway.Enabled = false;
				m_oTbDeviceNetwork_IPAddress.Text = "";
				m_oTbDeviceNetwork_SubnetMask.Text = "";
				m_oTbDeviceNetwork_Gateway.Text = ""; 
                m_oBtnPropose.Enabled = false;
                m_oBtnValidate.Enabled = false;
            }
		}

		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Each check below shows its own message and clears this flag instead of returning, so
			// all problems appear in one pass. Values that pass are written to the properties at
			// once, so the object can hold a partial update while the dialog stays open, and
			// Cancel does not undo it. The ports are written only once both are valid and differ.
			bool b_OK = true;
			int iMessagePort = 0;
			int iDataPort = 0;

			try
			{
				// Convert.ToInt32 throws on empty, non-numeric or out-of-range text, and every
				// such case lands in the catch. If the message port fails, the data port is not
				// read at all.
				iMessagePort = Convert.ToInt32(m_oTbDeviceNetwork_MessagePort.Text);
				iDataPort = Convert.ToInt32(m_oTbDeviceNetwork_DataPort.Text);
			} catch (Exception ex) {
				Trace.WriteLine(ex.ToString());
                // One message covers both ports, so it does not say which one failed to parse.
                MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr1", "Die angegebene Port-Nummer hat keine gültigen Werte"),
                                this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
				b_OK = false;
			}

			// This compares the values read from the text boxes; after a failed parse it is skipped.
			if (b_OK && iDataPort == iMessagePort)
			{
                MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr2", "Die angegebene Port-Nummer müssen unterschiedlich sein"),
                                this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				b_OK = false;
			}
			if (b_OK)
			{
				// Example: 10001 and 10000 are stored together, while entering 10000 in both boxes
				// stores neither port.
				m_itfNetworkProp.DeviceNetwork_MessagePort = iMessagePort;
				m_itfNetworkProp.DeviceNetwork_DataPort = iDataPort;
			}

			// The address mode is written before the fixed fields are checked, so it changes even
			// when a later check fails. Exceptions from these setters are swallowed without a
			// message.
			if (m_oRaBNetworkAddress_Dynamic.Checked == true)
			{
				try
				{
					// Load treats any non-zero mode as dynamic; this branch writes 1.
					m_itfNetworkProp.DeviceNetwork_AddressSettings = 1;
				} catch {}
			}
			else
			{
				try
				{
					m_itfNetworkProp.DeviceNetwork_AddressSettings = 0;
				} catch {}

				try
				{
					// Spaces are removed and written back to the box, so the user sees exactly the
					// text that is parsed.
					m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");

					IPAddress oIpAddress = IPAddress.Parse(m_oTbDeviceNetwork_IPAddress.Text);

					if (oIpAddress.ToString() != m_oTbDeviceNetwork_IPAddress.Text)
					{
                        string s_Msg = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted",
                            "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske.");
                        s_Msg = String.Format(s_Msg, m_oTbDeviceNetwork_IPAddress.Text, oIpAddress.ToString());
						// The box gets the canonical form and the flag is cleared, so the form
						// stays open for the user to check it. A second OK then passes this test,
						// because the two texts now match.
						m_oTbDeviceNetwork_IPAddress.Text = oIpAddress.ToString();
                        MessageBox.Show(s_Msg, this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
						b_OK = false;
					}

					// Only four-byte (IPv4) results go through these rules; an IPv6 address skips
					// them. The thrown exceptions land in the catch below, which shows the
					// invalid-address message.
					byte[] ip = oIpAddress.GetAddressBytes();
					if (ip.Length == 4)
					{
						if (ip[3] == 0 || ip[3] == 255)
							throw new Exception("IP Address ends with 0 or 255");
						if (ip[0] == 127 && ip[1] == 0 && ip[2] == 0 && ip[3] == 1)
							throw new Exception("IP Address is 127.0.0.1");
					}

					// Also reached after the canonical-form notice, so the normalized address is
					// stored even though the form stays open.
					m_itfNetworkProp.DeviceNetwork_Address = m_oTbDeviceNetwork_IPAddress.Text;
				} catch (Exception ex) {
					Trace.WriteLine(ex.ToString());
					MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3", "Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"),
                                    this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					b_OK = false;
				}

				try
				{
					m_oTbDeviceNetwork_SubnetMask.Text = m_oTbDeviceNetwork_SubnetMask.Text.Replace(" ", "");

					// The mask is checked here only for parsing and canonical form, not for its
					// bit pattern; it is stored once it parses.
					IPAddress oIpAddress = IPAddress.Parse(m_oTbDeviceNetwork_SubnetMask.Text);

					if (oIpAddress.ToString() != m_oTbDeviceNetwork_SubnetMask.Text)
					{
                        string s_Msg = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted",
                            "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske.");
                        s_Msg = String.Format(s_Msg, m_oTbDeviceNetwork_SubnetMask.Text, oIpAddress.ToString());
						m_oTbDeviceNetwork_SubnetMask.Text = oIpAddress.ToString();
                        MessageBox.Show(s_Msg, this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
						b_OK = false;
					}


					m_itfNetworkProp.DeviceNetwork_Mask = m_oTbDeviceNetwork_SubnetMask.Text;
				} catch (Exception ex) {
					Trace.WriteLine(ex.ToString());
					MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr4", "Die angegebene Netzwerk Maske ist keine gültige Maske"),
                                    this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					b_OK = false;
				}

				// An empty gateway is allowed and stored as an empty string. A non-empty one gets
				// the same parse and canonical-form handling as the address, without the
				// last-octet rules.
				if (m_oTbDeviceNetwork_Gateway.Text.Length > 0)
				{
					try
					{
						m_oTbDeviceNetwork_Gateway.Text = m_oTbDeviceNetwork_Gateway.Text.Replace(" ", "");

						IPAddress oIpAddress = IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);

                        if (oIpAddress.ToString() != m_oTbDeviceNetwork_Gateway.Text)
                        {
                            string s_Msg = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted",
                                "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske.");
                            s_Msg = String.Format(s_Msg, m_oTbDeviceNetwork_Gateway.Text, oIpAddress.ToString());
                            m_oTbDeviceNetwork_Gateway.Text = oIpAddress.ToString();
                            MessageBox.Show(s_Msg, this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            b_OK = false;
                        }

						m_itfNetworkProp.DeviceNetwork_Gateway = m_oTbDeviceNetwork_Gateway.Text;
					} catch (Exception ex) {
						Trace.WriteLine(ex.ToString());
						MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr5", "Die angegebene Gateway Adresse ist keine gültige IP Adresse"),
                                        this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						b_OK = false;
					}
				}
				else
					m_itfNetworkProp.DeviceNetwork_Gateway = "";
			}

			// The inverse of Load's mapping. An index of -1 (nothing selected) falls to the
			// default TTL 1, and the TTL is stored whatever the earlier checks found.
			int i_TTLIndex = m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex;
			int i_TTL = 1;
			switch (i_TTLIndex)
			{
				case 0: i_TTL = 1;
					break;
				case 1: i_TTL = 2;
					break;
				case 2: i_TTL = 32;
					break;
				case 3: i_TTL = 64;
					break;
				case 4: i_TTL = 255;
					break;
				default: i_TTL = 1;
					break;
			}
			m_itfNetworkProp.DeviceNetwork_Search_TTL = i_TTL;

            // Uses the value just stored, so the warning appears for items 3 and 4 (TTL 64 and
            // 255) on every OK press, including presses that do not close the form.
            if (m_itfNetworkProp.DeviceNetwork_Search_TTL > 32) {
                MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsWarn1", "Achtung:\nSicherheitshinweis:\nMit dieser Einstellung kann das Gerät auch von ausserhalb ihrer Firma/Organisation gefunden werden."),
                                this.DeviceManager.Translate("DialogTitle.Warning", "Warnung"),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning); 
            }

            // set host name and domain name.
            IDevice_NetworkProperties_V0101 v01Iface = m_itfNetworkProp as IDevice_NetworkProperties_V0101;
            if (v01Iface != null)
            {
                // Host and domain names are stored as typed, without validation, and may be empty.
                v01Iface.DeviceNetwork_HostName = m_oTbDeviceNetwork_HostName.Text;
                v01Iface.DeviceNetwork_DomainName = m_oTbDeviceNetwork_DomainName.Text;
            }

			//Prüfung den IP-Adressen ohne Fehler möglich
			if (b_OK && !m_oRaBNetworkAddress_Dynamic.Checked)
			{
				// This final check uses the stored address and mask, so it runs only for a fixed
				// address and when no earlier check cleared the flag.
				IPAddress oIPAddress = IPAddress.Parse(m_itfNetworkProp.DeviceNetwork_Address); 
				// Both strings were written in canonical form earlier in this same pass, because
				// the flag is still set, so they parse again without error.
				IPAddress oIPSubnetMask = IPAddress.Parse(m_itfNetworkProp.DeviceNetwork_Mask);
				if (!(NetworkUtils.ValidateNetworkAddress(oIPAddress, oIPSubnetMask)))
				{
                    MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err2", "Die angegebene IP-Adresse passt nicht zur angegebenen Netzmaske oder die IP-Adresse ist ungültig."),
                                    this.DeviceManager.Translate("DialogTitle.Error", "Fehler"));
					// The address and mask stay stored even when they do not fit together; only
					// the closing is refused.
					b_OK = false;
				}
			}

			// Only a fully successful pass closes with OK. Otherwise the form stays open, keeping
			// whatever was already written.
			if (b_OK)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Checks the fixed-address fields like OK does, but stops at the first error and stores
		/// nothing except an empty gateway. It ends by asking NetworkUtils whether this PC can
		/// reach the entered address.
		/// </summary>
		private void m_oBtnValidate_Click(object sender, System.EventArgs e)
		{

			// Nothing to check in dynamic mode; the button is also disabled in that state.
			if (m_oRaBNetworkAddress_Dynamic.Checked == true)
			{
				return;
			}

			IPAddress oIPAddress;
			IPAddress oIPSubnetMask;
			IPAddress oIPGateway = new IPAddress(0);

			try
			{
				m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");

				IPAddress oIpAddress = IPAddress.Parse(m_oTbDeviceNetwork_IPAddress.Text);

				if (oIpAddress.ToString() != m_oTbDeviceNetwork_IPAddress.Text)
				{
                    string s_Msg = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted",
                        "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske.");
                    s_Msg = String.Format(s_Msg, m_oTbDeviceNetwork_IPAddress.Text, oIpAddress.ToString());
                    m_oTbDeviceNetwork_IPAddress.Text = oIpAddress.ToString();
                    // Unlike OK, the canonical-form notice does not stop the check; the normalized
                    // value is used from here on.
                    MessageBox.Show(s_Msg, this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				byte[] ip = oIpAddress.GetAddressBytes();
				if (ip.Length == 4)
				{
					if (ip[3] == 0 || ip[3] == 255)
						throw new Exception("IP Address ends with 0 or 255");
					if (ip[0] == 127 && ip[1] == 0 && ip[2] == 0 && ip[3] == 1)
						throw new Exception("IP Address is 127.0.0.1");
				}

				oIPAddress = oIpAddress;
			} catch (Exception ex) {
				Trace.WriteLine(ex.ToString());
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3", "Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"),
                                this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Each failed field ends the check, so later fields are not checked until this one
				// is corrected.
				return;
			}

			try
			{

				m_oTbDeviceNetwork_SubnetMask.Text = m_oTbDeviceNetwork_SubnetMask.Text.Replace(" ", "");

				IPAddress oIpAddress = IPAddress.Parse(m_oTbDeviceNetwork_SubnetMask.Text);

                if (oIpAddress.ToString() != m_oTbDeviceNetwork_SubnetMask.Text)
                {
                    string s_Msg = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted",
                        "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske.");
                    s_Msg = String.Format(s_Msg, m_oTbDeviceNetwork_SubnetMask.Text, oIpAddress.ToString());
                    m_oTbDeviceNetwork_SubnetMask.Text = oIpAddress.ToString();
                    MessageBox.Show(s_Msg, this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

				// A mask is accepted here as soon as it parses; whether it fits the address is
				// left to ValidateNetworkAddress below.
				oIPSubnetMask = oIpAddress;

			} catch (Exception ex) {
				Trace.WriteLine(ex.ToString());
				MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr4", "Die angegebene Netzwerk Maske ist keine gültige Maske"),
                                this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (m_oTbDeviceNetwork_Gateway.Text.Length > 0)
			{
				try
				{
					m_oTbDeviceNetwork_Gateway.Text = m_oTbDeviceNetwork_Gateway.Text.Replace(" ", "");

					IPAddress oIpAddress = IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);

                    if (oIpAddress.ToString() != m_oTbDeviceNetwork_Gateway.Text)
                    {
                        string s_Msg = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted",
                            "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske.");
                        s_Msg = String.Format(s_Msg, m_oTbDeviceNetwork_Gateway.Text, oIpAddress.ToString());
                        m_oTbDeviceNetwork_Gateway.Text = oIpAddress.ToString();
                        MessageBox.Show(s_Msg, this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

					oIPGateway = oIpAddress;
				} catch (Exception ex) {
					Trace.WriteLine(ex.ToString());
					MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr5", "Die angegebene Gateway Adresse ist keine gültige IP Adresse"),
                                    this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else
				m_itfNetworkProp.DeviceNetwork_Gateway = "";

			//Prüfung den IP-Adressen ohne Fehler möglich

			try
			{
				// The gateway text was normalized above, so this parse gives the same address
				// again.
				if (m_oTbDeviceNetwork_Gateway.Text.Length > 0)
					oIPGateway = IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);

				// A non-zero gateway must pass ValidateNetworkAddress with the mask. A zero one,
				// e.g. from an empty box, skips this test.
				if (!(Utils_V0101.IPV4AddressToLong(oIPGateway) == 0) && !(NetworkUtils.ValidateNetworkAddress(oIPGateway, oIPSubnetMask)))
				{
                    MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err3", "Das angegebene Gateway passt nicht zur angegebenen Netzmaske."),
                                    this.DeviceManager.Translate("DialogTitle.Error", "Fehler"));
					return;
				}

				if (!(NetworkUtils.ValidateNetworkAddress(oIPAddress, oIPSubnetMask)))
				{
                    MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err2", "Die angegebene IP-Adresse passt nicht zur angegebenen Netzmaske oder die IP-Adresse ist ungültig."),
                                    this.DeviceManager.Translate("DialogTitle.Error", "Fehler"));
					return;
				}

				//Prüfen der Erreichbarkeit der angegebenen Adresse
				if (NetworkUtils.IsHostReachable(oIPAddress, oIPSubnetMask, oIPGateway))
				{
                    MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_OK", "Die gegebenen Netzwerkeinstellungen erlauben eine Verbindung zwischen Gerät und diesem PC."),
                                    this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"));
				}
				else
				{
                    MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err1", "Mit den gegebenen Netzwerkeinstellungen kann keine Verbindung zu diesem PC aufgebaut werden."),
                                    this.DeviceManager.Translate("DialogTitle.Error", "Fehler"));
				}
			}
			catch {}
		}

		/// <summary>
		/// Checking the static button first lets the radio handlers refill the fields from the
		/// properties object before the fixed defaults overwrite them. In the reverse order, the
		/// handler would replace the defaults with the stored values.
		/// </summary>
		private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
		{
			m_oRaBNetworkAddress_Dynamic.Checked = false;
			m_oRaBNetworkAddress_Static.Checked = true;
			m_oTbDeviceNetwork_IPAddress.Text = "192.168.2.10";
			m_oTbDeviceNetwork_SubnetMask.Text = "255.255.0.0";
			m_oTbDeviceNetwork_Gateway.Text = "";
            // The host name combines a fixed prefix with the device's MAC address string, as read
            // from the properties object.
            m_oTbDeviceNetwork_HostName.Text = "SBO-" + m_itfNetworkProp.DeviceNetwork_MAC_Address;
            m_oTbDeviceNetwork_DomainName.Text = "";
			// Message port 10001 and data port 10000 differ, so they pass OK's port check.
			m_oTbDeviceNetwork_MessagePort.Text = 10001.ToString();
			m_oTbDeviceNetwork_DataPort.Text = 10000.ToString();
			// Index 2 maps to TTL 32 in OK, the highest choice that does not raise OK's warning.
			m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = 2;
		}

		/// <summary>
		/// Wired to the Click event of the mask title label and does nothing, like the two handlers
		/// that follow.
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
		/// Proposes a fixed address from one IP-enabled adapter of this PC. Starting at the
		/// adapter's network address plus 10, it takes the first address that gets no ARP reply and
		/// passes NetworkUtils.IsHostReachable, then writes it together with the adapter's mask and
		/// gateway into the boxes. If nothing qualifies, the boxes stay unchanged.
		/// </summary>
		private void m_oBtnPropose_Click(object sender, System.EventArgs e)
		{
			Cursor oOldCursor = Cursor.Current;
			// The previous cursor is restored in the finally block, also when WMI or parsing
			// throws.
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				bool b_AdapterOK = false;
				bool b_FoundFreeAddr = false;
				// Lists only adapters with IP enabled; its Count decides below whether the user is
				// asked to choose.
				string s_SelectAdapterQuery = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'";
				ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(s_SelectAdapterQuery);
				ManagementObjectCollection oMoCollection = oSearcher.Get();
                // Cleared once an adapter is chosen, so later adapters are skipped without asking.
                bool b_NICFilter = true;

                foreach (ManagementObject oNetworkAdapter in oMoCollection) {
                    if (!b_NICFilter)
                        continue;   // ignore other adapters

                    //Netzwerk-Adapter ausgewählt -> diesen prüfen
                    bool b_NetworkAdapterSelected;

                    // With more than one IP-enabled adapter, the user confirms each in turn by its
                    // description. Answering No to all of them proposes nothing.
                    if (oMoCollection.Count > 1)
                    {
                        //Fragen, ob Gerät an diesem Netzwerk hängt

                        String s_BombBox = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SelectNIC", "Es wurden mehrere Netzwerkkarten gefunden.\r\nIst das Gerät mit der folgenden Netzwerkkarte verbunden ?\r\n");
                        s_BombBox += (String)oNetworkAdapter["Description"];
                        System.Windows.Forms.DialogResult Result = MessageBox.Show(s_BombBox, 
                            this.DeviceManager.Translate("DialogTitle.Select", "Auswahl"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        if (Result == System.Windows.Forms.DialogResult.Yes)
                        {
                            b_NetworkAdapterSelected = true;
                        }
                        else
                        {
                            b_NetworkAdapterSelected = false;
                        }
                    }
                    else
                    {
                        //hängt nur am PC ein Netzwerk-Adapter, so wird dieser benutzt
                        b_NetworkAdapterSelected = true;
                    }

                    if (!b_NetworkAdapterSelected)
                        continue;   // Netwerk-Adapter wurde nicht ausgewählt
                    
                    // eine NIC gefunden
                    b_NICFilter = false;

                    //benötigte Parameter ermitteln
                    string[] asIPAddresses = (string[])oNetworkAdapter["IPAddress"];
                    string[] asIPSubnets = (string[])oNetworkAdapter["IPSubnet"];
                    string[] asIPGateways = (string[])oNetworkAdapter["DefaultIPGateway"];
                    
                    // WMI gives null for a missing array; an empty array makes the loop below do
                    // nothing.
                    if (asIPAddresses == null)
                    {
                        asIPAddresses = new string[0];
                    }

                    for (int iPIndex = 0; iPIndex < asIPAddresses.Length; iPIndex++)
                    {
                        // Reset for each adapter address, so the exit condition of the previous
                        // search does not carry over.
                        b_FoundFreeAddr = false;

                        if (asIPAddresses[iPIndex] == null)
                            continue;

                        if (asIPAddresses[iPIndex].Length == 0)
                            continue;

                        IPAddress oAdapterIPAddress = IPAddress.Parse(asIPAddresses[iPIndex]);
                        // Only IPv4 adapter addresses are used; IPv6 entries in the same array are
                        // skipped.
                        if (oAdapterIPAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) continue;

                        IPAddress oProposedIPAddress = oAdapterIPAddress;
                    
                        if (asIPSubnets == null)
                        {
                            asIPSubnets = new string[1];
                            asIPSubnets[0] = "0.0.0.0";
                        }

                        //finde eine freie IP Adresse im Netzwerk:
                        // -> Subnetzmaske anwenden
                        // -> zur Netzwerkadresse 10 hinzuaddieren
                        // -> Erreichbarkeit prüfen
                        // -> falls nich erreichbar, die nächste freie Adresse versuchen

                        for (int iPSIndex = 0; iPSIndex < asIPSubnets.Length; iPSIndex++)
                        {
                            // Entries without a dot, such as a plain prefix length, are skipped.
                            if (asIPSubnets[iPSIndex] == null || asIPSubnets[iPSIndex].IndexOf('.') < 0) continue;
                            IPAddress oAdapterSubnet = IPAddress.Parse(asIPSubnets[iPSIndex]);
                            IPAddress oProposedSubnet = oAdapterSubnet;

                            if (asIPGateways == null)
                            {
                                asIPGateways = new string[1];
                                asIPGateways[0] = "0.0.0.0";
                            }
                            for (int iPGIndex = 0; iPGIndex < asIPGateways.Length; iPGIndex++)
                            { 
                                IPAddress oAdapterGateway = IPAddress.Parse(asIPGateways[iPGIndex]);
                                // A gateway of another address family counts as no gateway, like a missing one.
                                if (oAdapterGateway.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) oAdapterGateway = new IPAddress(0);
                                IPAddress oProposedGateway = oAdapterGateway;

                                //Vorschlag berechnen
                                oProposedIPAddress = new IPAddress(Utils_V0101.IPV4AddressToLong(oAdapterIPAddress) & Utils_V0101.IPV4AddressToLong(oAdapterSubnet));

                                int i32ProposedIPLong = (int)Utils_V0101.IPV4AddressToLong(oProposedIPAddress);
                                i32ProposedIPLong = IPAddress.HostToNetworkOrder(i32ProposedIPLong);
                                i32ProposedIPLong += 10;
                                i32ProposedIPLong = IPAddress.NetworkToHostOrder(i32ProposedIPLong);
                                oProposedIPAddress = new IPAddress(i32ProposedIPLong);

                                // Reset for each gateway, so each search starts as "not yet
                                // found".
                                b_AdapterOK = false;

                                //freie Adresse finden
                                do
                                {
                                    // A fresh six-byte buffer for each attempt; only SendARP's
                                    // return value is used, not the MAC bytes.
                                    byte[] straMacAddr = new byte[6];
                                    int strLen = straMacAddr.Length;
                                    // A result of 0 means a host answered ARP, so the address
                                    // counts as taken. Any other result, e.g. no reply, makes the
                                    // address a candidate.
                                    if (SendARP((int)Utils_V0101.IPV4AddressToLong(oProposedIPAddress), 0, straMacAddr, ref strLen) == 0)
                                    {
                                        b_AdapterOK = false;
                                    }
                                    else
                                    {
                                        b_AdapterOK = true;
                                    }

                                    if (b_AdapterOK)
                                    {
                                        // A candidate must also pass the six-argument
                                        // IsHostReachable check with the adapter's settings and
                                        // the proposed ones; otherwise the search goes on.
                                        if (!NetworkUtils.IsHostReachable(oAdapterIPAddress, oAdapterSubnet, oAdapterGateway,
                                            oProposedIPAddress, oProposedSubnet, oProposedGateway))
                                        {
                                            b_AdapterOK = false;
                                        }
                                    }

                                    if (!b_AdapterOK)
                                    {
                                        i32ProposedIPLong = (int)Utils_V0101.IPV4AddressToLong(oProposedIPAddress);
                                        i32ProposedIPLong = IPAddress.HostToNetworkOrder(i32ProposedIPLong);
                                        i32ProposedIPLong += 1;
                                        i32ProposedIPLong = IPAddress.NetworkToHostOrder(i32ProposedIPLong);
                                        oProposedIPAddress = new IPAddress(i32ProposedIPLong);
                                        b_FoundFreeAddr = ((Utils_V0101.IPV4AddressToLong(oAdapterSubnet) & Utils_V0101.IPV4AddressToLong(oProposedIPAddress)) != (Utils_V0101.IPV4AddressToLong(oAdapterSubnet) & Utils_V0101.IPV4AddressToLong(oAdapterIPAddress)))
                                            || (Utils_V0101.IPV4AddressToLong(oAdapterSubnet) == 0);
                                    } else {
                                        m_oTbDeviceNetwork_IPAddress.Text = oProposedIPAddress.ToString();
                                        m_oTbDeviceNetwork_SubnetMask.Text = oProposedSubnet.ToString();
                                        m_oTbDeviceNetwork_Gateway.Text = oProposedGateway.ToString();
                                        return;
                                    }

                                } while ((!b_AdapterOK) && !b_FoundFreeAddr);

                            }   // end for asIPGateways
                        }   // end for asIPSubnets
                    }   // end for asIPAddreses
                }  // end foreach NetworkAdapter
			}
			catch (Exception ex)
			{
				// Any failure, such as a WMI error or an unparsable gateway string, ends the
				// search with only a trace line and no message to the user.
				Trace.WriteLine(" Propose Network Address: " + ex.Message);
			}
			finally
			{
				// Runs on every exit path, including the early return after a successful proposal.
				Cursor.Current = oOldCursor;
			}

		}
	}
}
