/*
 * A modal Windows Forms dialog that shows a device's network settings from an
 * IDevice_NetworkProperties object and writes the user's changes back to it. The constructor
 * stores the properties and the device manager, registers help support and translates the texts.
 * The Load handler then fills the fields, and the two radio-button handlers switch the address
 * fields between DHCP and fixed-address mode. OK validates the values in a fixed order and writes
 * most of them to the properties as soon as they pass, closing only when every check succeeded.
 * Validate tests the typed address, mask and gateway, and Propose searches a local network card's
 * network for an unused address using WMI and ARP.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Net.NetworkInformation;
using System.Management;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for Device_ChangeNetworkSettings_Dlg.
	/// </summary>
	public class Device_ChangeNetworkSettings_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Disposed in Dispose only on the disposing path and only when it is non-null.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Parsed with Convert.ToInt32 when OK is pressed. Its value must differ from the data
		/// port, or neither port is written.
		/// </summary>
		private System.Windows.Forms.TextBox                m_oTbDeviceNetwork_MessagePort;

		/// <summary>
		/// Enabled only while the fixed-address radio button is checked. It is filled from the
		/// NetInf static address when that is non-zero, otherwise from DeviceNetwork_Address.
		/// </summary>
		private System.Windows.Forms.TextBox                m_oTbDeviceNetwork_IPAddress;
		/// <summary>
		/// Paired with the message port field. The two are converted and written together in
		/// m_oBtnOKClose_Click.
		/// </summary>
		private System.Windows.Forms.TextBox                m_oTbDeviceNetwork_DataPort;
		/// <summary>
		/// The designer text is only a placeholder. Load and the radio handlers replace it with the
		/// stored mask or with an empty string.
		/// </summary>
		private System.Windows.Forms.TextBox                m_oTbDeviceNetwork_SubnetMask;
		private System.Windows.Forms.TextBox                m_oTbDeviceNetwork_Gateway;

		/// <summary>
		/// A label despite the Tb prefix, docked at the top of the form to hold the translated
		/// explanation text.
		/// </summary>
		private System.Windows.Forms.Label                  m_oTbInfo;
		private System.Windows.Forms.Label                  m_oLblDeviceNetwork_MessagePort;
		private System.Windows.Forms.Label                  m_oLblDeviceNetwork_DataPort;
		private System.Windows.Forms.Label                  m_oLblDeviceNetwork_Search_TTL;
		private System.Windows.Forms.Label                  m_oLblDeviceNetwork_Gateway;
		private System.Windows.Forms.Label                  m_oLblDeviceNetwork_IPAddressTitle;
		private System.Windows.Forms.Label                  m_oLblDeviceNetwork_SubnetMaskTitle;

		/// <summary>
		/// A drop-down list with exactly five entries whose positions stand for search TTLs 1, 2,
		/// 32, 64 and 255. Load and OK convert between index and TTL with matching switches.
		/// </summary>
		private System.Windows.Forms.ComboBox               m_oCoBDeviceNetwork_MulticastTTL;

		/// <summary>
		/// Checking this one makes OK store DeviceNetwork_AddressSettings as 1. Checking the static
		/// button makes it store 0.
		/// </summary>
		private System.Windows.Forms.RadioButton            m_oRaBNetworkAddress_Dynamic;
		private System.Windows.Forms.RadioButton            m_oRaBNetworkAddress_Static;

		/// <summary>
		/// Enabled and disabled only by the radio handlers, so it is usable only in fixed-address
		/// mode.
		/// </summary>
		private System.Windows.Forms.Button                 m_oBtnPropose;
		/// <summary>
		/// Enabled together with the propose button. It runs m_oBtnValidate_Click, which reports
		/// results without closing the dialog.
		/// </summary>
		private System.Windows.Forms.Button                 m_oBtnValidate;
		private System.Windows.Forms.Button                 m_oBtnDefaultValues;
		/// <summary>
		/// Set as AcceptButton, so Enter also runs m_oBtnOKClose_Click. The dialog closes only when
		/// that handler sets DialogResult.OK.
		/// </summary>
		private System.Windows.Forms.Button                 m_oBtnOKClose;
		/// <summary>
		/// Has DialogResult.Cancel and is the form's CancelButton, so it and Esc close the dialog
		/// without any handler. Values that an earlier, failed OK click wrote to the properties
		/// stay written.
		/// </summary>
		private System.Windows.Forms.Button                 m_oBtnCancel;

		/// <summary>
		/// Read by Load and the radio handlers and written by the OK handler. It is set once in the
		/// constructor and exposed through NetworkProperties.
		/// </summary>
		private IDevice_NetworkProperties                   m_itfNetworkProp;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		/// <summary>
		/// Read-only and borderless unless Load finds that renaming is allowed, in which case it
		/// becomes an editable, bordered box.
		/// </summary>
		private System.Windows.Forms.TextBox m_oTbDeviceName;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressSettings;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
        /// <summary>
        /// Shown and saved only when the properties object implements
        /// IDevice_NetworkProperties_V0101. The domain name field below follows the same rule.
        /// </summary>
        private TextBox m_oTbDeviceNetwork_HostName;
        private Label m_oLblDeviceNetwork_HostName;
        private TextBox m_oTbDeviceNetwork_DomainName;
        private Label m_oLblDeviceNetwork_DomainName;
        /// <summary>
        /// Besides IDeviceManager, it is cast to ITranslation_Provider for every text and message,
        /// and to IHelp_Provider in the constructor, so it must implement both.
        /// </summary>
        private IDeviceManager                              m_itfDeviceManager;

        /// <summary>
        /// Device running in expert shell mode
        /// </summary>
        private bool m_bEShellMode;

		/// <summary>
		/// true, if device name aas change is allowed in the dialog
		/// </summary>
		private bool m_bAllowChangeDeviceName;

		#region Unmanaged
		/// <summary>
		/// Win32 ARP request from the IP Helper library. It returns 0 when a host answered, and
		/// then writes the hardware address into pMacAddr and its length into PhyAddrLen. Propose
		/// uses only the return value.
		/// </summary>
		[DllImport("iphlpapi.dll", ExactSpelling=true)]
        public static extern int SendARP(   int    DestIP,
                                             int    SrcIP,
                                             [Out] byte[] pMacAddr,
                                             ref    int PhyAddrLen);
        #endregion

		#region Constructors and Destructors

		/// <summary>
		/// Constructor
		/// </summary>
		public Device_ChangeNetworkSettings_Dlg( IDevice_NetworkProperties itfNetworkProp, IDeviceManager itfDeviceManager , bool bEShellMode)
		{
			if( null == itfNetworkProp )
			{
				// Both interfaces are required. Translate, help support and every message box use
				// the device manager without further null checks.
				throw new ArgumentNullException( "IDevice_NetworkProperties itfNetworkProp", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference" );
			}

            if (null == itfDeviceManager)
            {
                throw new ArgumentNullException("IDeviceManager itfDeviceManager", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");
            }

			// The three constructor arguments are stored here once and never reassigned in this
			// class. Every handler reads them through these fields or through the
			// NetworkProperties and DeviceManager properties.
			m_itfNetworkProp = itfNetworkProp;
			m_itfDeviceManager = itfDeviceManager;
			m_bEShellMode = bEShellMode;

			// Starts as false, so both EShell mode and the eFlowBox application type leave
			// renaming off. The Load handler makes the final decision and reads this field
			// afterwards.
			m_bAllowChangeDeviceName = false;
			if(false == m_bEShellMode)
			{
				// Renaming is offered only outside EShell mode and for application types other
				// than eFlowBox. The Load handler can still turn it off.
				if(itfNetworkProp.ApplicationTypeID != (uint) Base.DeviceManager.Firmware_ApplicationType.eFlowBox)
				{
					m_bAllowChangeDeviceName = true;
				}
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The device manager must also implement IHelp_Provider. The cast throws during
            // construction if it does not.
            if (null != m_itfDeviceManager)
            {
                ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider)m_itfDeviceManager).AddHelpSupport(this);
            }

			//
			// Translate
			//
			Translate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Help support is removed on every Dispose call, including the finaliser path with
			// disposing false. Hosts without the V0102 interface only get a trace line.
			IHelp_Host_V0102 itfHelp_Host_V0102 = m_itfDeviceManager as IHelp_Host_V0102;
			if (null != itfHelp_Host_V0102)
			{
				((IHelp_Provider_V0102)itfHelp_Host_V0102).RemoveHelpSupport(this);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine( "RemoveHelpSupport() failed in " + this.ToString() );
			}

			// Child components are released only when disposing is true, following the standard
			// Dispose pattern for finalisation.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base Form call runs last and on both paths, after help support and components
			// have been handled.
			base.Dispose( disposing );
		}

		#endregion

		/// <summary>
		/// Designer-generated layout with German default texts. Translate, called right after it in
		/// the constructor, replaces the visible captions. Load replaces the field contents, so
		/// placeholder texts such as the port names are overwritten before the form is shown.
		/// ControlBox is false, so the buttons, Enter and Esc are the only ways to close the
		/// dialog.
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
			this.m_oTbDeviceName = new System.Windows.Forms.TextBox();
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
				"können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstü" +
				"tzt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeignete" +
				"n IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet d" +
				"arüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beach" +
				"ten Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktie" +
				"ren Sie gegebenenfalls Ihren Netzwerkadministrator. ";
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
			// m_oTbDeviceName
			// 
			this.m_oTbDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_oTbDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oTbDeviceName.Location = new System.Drawing.Point(176, 121);
			this.m_oTbDeviceName.MaxLength = 128;
			this.m_oTbDeviceName.Name = "m_oTbDeviceName";
			this.m_oTbDeviceName.ReadOnly = true;
			this.m_oTbDeviceName.Size = new System.Drawing.Size(288, 13);
			this.m_oTbDeviceName.TabIndex = 2;
			this.m_oTbDeviceName.Text = "Name";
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
            this.Controls.Add(this.m_oTbDeviceName);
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

		#region Properties

		/// <summary>
		/// Read-only access to the properties object given to the constructor. After a successful
		/// OK, it holds the values the user accepted.
		/// </summary>
		public IDevice_NetworkProperties NetworkProperties { get { return m_itfNetworkProp; } }

        /// <summary>
        /// Never null after construction, because the constructor rejects a null device manager.
        /// </summary>
        public IDeviceManager DeviceManager { get { return m_itfDeviceManager; } }

        #endregion

		#region Protected Methods

		/// <summary>
		/// Replaces the designer's German texts with translations. The combo items are rebuilt
		/// here, so their order must stay 1, 2, 32, 64, 255 to match both TTL switches. The
		/// selection is set later in Load.
		/// </summary>
		protected void Translate()
		{
            // The constructor has already rejected a null device manager, so this branch always
            // runs when Translate is called from there.
            if (null != this.DeviceManager)
            {
                // Each call passes a lookup key and the German designer text. Shared captions use
                // CommonTitle or DialogTitle keys, and captions specific to this dialog use the
                // class name as the prefix.
                this.Text = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.Title", "Netzwerkeinstellungen des Gerätes ändern");
                m_oTbInfo.Text = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oTbInfo", "Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter Umständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstützt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet darüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beachten Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktieren Sie gegebenenfalls Ihren Netzwerkadministrator. ");
                m_oLblDeviceNetwork_AddressTitle.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.Address", "Netzwerkadresse");
                m_oLblDeviceNameTitle.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.DeviceName", "Gerätename");
                m_oLblDeviceNetwork_AddressSettings.Text = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oLblDeviceNetwork_AddressSettings", "Netzwerkadresseinstellungen");
                m_oLblDeviceNetwork_MessagePort.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.MessagePort", "Nachrichtenport");
                m_oLblDeviceNetwork_DataPort.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.DataPort", "Datenport");
                m_oLblDeviceNetwork_Search_TTL.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.MulticastReplyTTL", "Sichtbarkeit bei Suchanfragen");
                m_oLblDeviceNetwork_Gateway.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.Gateway", "Gateway");
                m_oLblDeviceNetwork_IPAddressTitle.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.IPAddress", "IP-Adresse");
                m_oLblDeviceNetwork_SubnetMaskTitle.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.SubnetMask", "Netzmaske");

                m_oRaBNetworkAddress_Dynamic.Text = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Dynamic", "IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)");
                m_oRaBNetworkAddress_Static.Text = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Static", "Folgende feste IP-Adresse verwenden");
                m_oBtnPropose.Text = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnPropose", "Vorschlagen");
                m_oBtnValidate.Text = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnValidate", "Prüfen");

                // Clearing removes the five designer items. Adding them again in the same order
                // keeps indices 0 to 4 aligned with the TTL switches in Load and OK.
                m_oCoBDeviceNetwork_MulticastTTL.Items.Clear();
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item1", "Lokal (1 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item2", "Nahbereich (2 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item3", "Firmenweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item4", "Landesweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item5", "Weltweit"));

                // This label reuses the address title key, but outside EShell mode Load overwrites
                // it with the device's display address. In EShell mode it is hidden.
                m_oLblDeviceNetwork_Address.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.Address", "Netzwerkadresse");

                m_oLblDeviceNetwork_HostName.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.HostName", "Host Name");
                m_oLblDeviceNetwork_DomainName.Text = ((ITranslation_Provider)this.DeviceManager).Translate("CommonTitle.DomainName", "Domain Name");

                m_oBtnDefaultValues.Text = ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Default", "Standardwert");
                m_oBtnOKClose.Text = ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.OK", "OK");
                m_oBtnCancel.Text = ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Cancel", "Abbrechen");
            }
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Runs once before the form is first shown, after the constructor has translated the
		/// texts. It decides name visibility and editability, loads the ports, address mode, TTL
		/// and the optional host and domain names.
		/// </summary>
		private void Device_ChangeNetworkSettings_Dlg_Load(object sender, System.EventArgs e)
		{
			if(false == m_bEShellMode)
			{
				m_oLblDeviceNameTitle.Visible = true;
				m_oTbDeviceName.Visible = true;
				// Name and display address come from the properties object and appear only outside
				// EShell mode.
				m_oTbDeviceName.Text = NetworkProperties.DeviceName;
				m_oLblDeviceNetwork_AddressTitle.Visible = true;
				m_oLblDeviceNetwork_Address.Visible = true;
				m_oLblDeviceNetwork_Address.Text = NetworkProperties.GetDisplayAddress();
			}
			else
			{
				// EShell mode always forbids renaming, whatever the constructor decided, and hides
				// the name and address rows.
				m_bAllowChangeDeviceName = false;
				m_oLblDeviceNameTitle.Visible = false;
				m_oTbDeviceName.Visible = false;
				m_oLblDeviceNetwork_AddressTitle.Visible = false;
				m_oLblDeviceNetwork_Address.Visible = false;
			}

			// m_bAllowChangeDeviceName is final at this point. The OK handler compares the name
			// only when it is true.
			if(true == m_bAllowChangeDeviceName)
			{
				m_oTbDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
				m_oTbDeviceName.ReadOnly = false;
			}
			else
			{
				m_oTbDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.None;
				m_oTbDeviceName.ReadOnly = true;
				// Clearing the selection stops the read-only name from showing as highlighted
				// text.
				m_oTbDeviceName.SelectionLength = 0;
			}

			// Ports are shown as plain decimal numbers, the format Convert.ToInt32 reads back on
			// OK.
			m_oTbDeviceNetwork_MessagePort.Text = m_itfNetworkProp.DeviceNetwork_MessagePort.ToString();
			m_oTbDeviceNetwork_DataPort.Text = m_itfNetworkProp.DeviceNetwork_DataPort.ToString();

			// AddressSettings 0 means a fixed address and anything else means DHCP.
			// m_oBtnOKClose_Click writes 0 or 1 accordingly.
			if( 0 == m_itfNetworkProp.DeviceNetwork_AddressSettings )
			{
				// Both radio buttons start unchecked, so setting Static to true raises the Static
				// handler, which enables Propose and Validate. Load sets no button state itself,
				// so it depends on this event. The same applies to the Dynamic branch below.
				m_oRaBNetworkAddress_Dynamic.Checked = false;
				m_oRaBNetworkAddress_Static.Checked = true;

				m_oTbDeviceNetwork_IPAddress.Enabled = true;
				m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				m_oTbDeviceNetwork_Gateway.Enabled = true;

				// Only the NetInf package carries a separate static address. Other implementations
				// fall back to DeviceNetwork_Address.
				DeviceManager_DataPackage_NetInf oNetInf = m_itfNetworkProp as DeviceManager_DataPackage_NetInf;
				if (null == oNetInf)
				{
					m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
				}
				else
				{
					// The stored static address is preferred when it is non-zero. Otherwise the
					// current address is shown, which lets the field start from the live DHCP
					// address.
					if (0 != Utils_V0101.IPV4AddressToLong(oNetInf.IPv4_StaticAddress))
					{
						m_oTbDeviceNetwork_IPAddress.Text = oNetInf.IPv4_StaticAddress.ToString();
					}
					else
					{
						m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
					}
				}

				// Mask and gateway always come from the stored values. Only the address has the
				// NetInf static-address preference.
				m_oTbDeviceNetwork_SubnetMask.Text = m_itfNetworkProp.DeviceNetwork_Mask;
				m_oTbDeviceNetwork_Gateway.Text	= m_itfNetworkProp.DeviceNetwork_Gateway;
			}
			else
			{
				m_oRaBNetworkAddress_Dynamic.Checked = true;
				m_oRaBNetworkAddress_Static.Checked = false;

				m_oTbDeviceNetwork_IPAddress.Enabled = false;
				m_oTbDeviceNetwork_SubnetMask.Enabled = false;
				m_oTbDeviceNetwork_Gateway.Enabled = false;

				// In DHCP mode the fields are blanked rather than showing the current values, and
				// OK writes no address, mask or gateway in that mode.
				m_oTbDeviceNetwork_IPAddress.Text = "";
				m_oTbDeviceNetwork_SubnetMask.Text = "";
				m_oTbDeviceNetwork_Gateway.Text = "";
			}

            // Index 0, the local setting, is the fallback for any TTL the switch does not list.
            int intListIndex = 0;
            int intTTL = m_itfNetworkProp.DeviceNetwork_Search_TTL;
            // Maps the stored search TTL to the combo index: 1→0, 2→1, 32→2, 64→3, 255→4. This
            // must mirror the switch in m_oBtnOKClose_Click and the item order in Translate. Any
            // other TTL shows index 0 and is saved back as 1 when OK is pressed.
            switch (intTTL)
            {
                case 1:
                    {
                        intListIndex = 0;
                    }
                    break;
                case 2:
                    {
                        intListIndex = 1;
                    }
                    break;
                case 32:
                    {
                        intListIndex = 2;
                    }
                    break;
                case 64:
                    {
                        intListIndex = 3;
                    }
                    break;
                case 255:
                    {
                        intListIndex = 4;
                    }
                    break;
                default:
                    {
                        intListIndex = 0;
                    }
                    break;
            }
            // The list holds five items at this point, from the designer and again from Translate,
            // so every index from the switch is valid.
            m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = intListIndex;

            // Host and domain name exist only on the V0101 interface. Without it, both rows are
            // hidden, and m_oBtnOKClose_Click does not write them.
            IDevice_NetworkProperties_V0101 v0101 = m_itfNetworkProp as IDevice_NetworkProperties_V0101;
            if (null != v0101)
            {
                m_oLblDeviceNetwork_HostName.Visible = true;
                m_oTbDeviceNetwork_HostName.Visible = true;
                // Host and domain names are copied as they are, with no formatting.
                m_oTbDeviceNetwork_HostName.Text = v0101.DeviceNetwork_HostName;

                m_oLblDeviceNetwork_DomainName.Visible = true;
                m_oTbDeviceNetwork_DomainName.Visible = true;
                m_oTbDeviceNetwork_DomainName.Text = v0101.DeviceNetwork_DomainName;
            }
            else
            {
                m_oLblDeviceNetwork_HostName.Visible = false;
                m_oTbDeviceNetwork_HostName.Visible = false;

                m_oLblDeviceNetwork_DomainName.Visible = false;
                m_oTbDeviceNetwork_DomainName.Visible = false;
            }
		}

		/// <summary>
		/// Toggling the radio pair raises CheckedChanged on both buttons, so this handler and the
		/// Static one run together and must stay mirror images. Switching to dynamic clears the
		/// fields. Switching back reloads the stored values, so edits typed before the switch are
		/// lost.
		/// </summary>
		private void m_oRaBNetworkAddress_Dynamic_CheckedChanged(object sender, System.EventArgs e)
		{
			// Runs whenever the Dynamic button changes state, including from Load and from the
			// defaults button, not only from user clicks.
			if (true == m_oRaBNetworkAddress_Dynamic.Checked)
			{
				m_oTbDeviceNetwork_IPAddress.Enabled = false;
                m_oTbDeviceNetwork_SubnetMask.Enabled = false;
                m_oTbDeviceNetwork_Gateway.Enabled = false;

                m_oTbDeviceNetwork_IPAddress.Text = "";
                m_oTbDeviceNetwork_SubnetMask.Text = "";
                m_oTbDeviceNetwork_Gateway.Text = "";

                // Propose and Validate work only on fixed-address fields, so they are disabled
                // here and enabled again in the other branch.
                m_oBtnPropose.Enabled = false;
                m_oBtnValidate.Enabled = false;
			}
			else
			{
				m_oTbDeviceNetwork_IPAddress.Enabled = true;
				m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				m_oTbDeviceNetwork_Gateway.Enabled = true;

				//
				// Restore values
				//
				DeviceManager_DataPackage_NetInf oNetInf = m_itfNetworkProp as DeviceManager_DataPackage_NetInf;
				// Same address choice as in Load: NetInf static address when non-zero, else the
				// current DeviceNetwork_Address.
				if (null == oNetInf)
				{
					m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
				}
				else
				{
					if (0 != Utils_V0101.IPV4AddressToLong(oNetInf.IPv4_StaticAddress))
					{
						m_oTbDeviceNetwork_IPAddress.Text = oNetInf.IPv4_StaticAddress.ToString();
					}
					else
					{
						m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
					}
				}

				m_oTbDeviceNetwork_SubnetMask.Text = m_itfNetworkProp.DeviceNetwork_Mask;
				m_oTbDeviceNetwork_Gateway.Text	= m_itfNetworkProp.DeviceNetwork_Gateway;

                m_oBtnPropose.Enabled = true;
                m_oBtnValidate.Enabled = true;
			}
		}

		/// <summary>
		/// Mirror of the Dynamic handler. Keep the two in step, or the enabled state and the field
		/// text will depend on which event fires last.
		/// </summary>
		private void m_oRaBNetworkAddress_Static_CheckedChanged(object sender, System.EventArgs e)
		{
			// The Static handler runs for the same state changes as the Dynamic one, so the fields
			// end up with the same content whichever handler runs last.
			if(true == m_oRaBNetworkAddress_Static.Checked)
			{
				m_oTbDeviceNetwork_IPAddress.Enabled = true;
				m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				m_oTbDeviceNetwork_Gateway.Enabled = true;

				DeviceManager_DataPackage_NetInf oNetInf = m_itfNetworkProp as DeviceManager_DataPackage_NetInf;
				if (null == oNetInf)
				{
					m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
				}
				else
				{
					if (0 != Utils_V0101.IPV4AddressToLong(oNetInf.IPv4_StaticAddress))
					{
						m_oTbDeviceNetwork_IPAddress.Text = oNetInf.IPv4_StaticAddress.ToString();
					}
					else
					{
						m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
					}
				}

				m_oTbDeviceNetwork_SubnetMask.Text = m_itfNetworkProp.DeviceNetwork_Mask;
				m_oTbDeviceNetwork_Gateway.Text = m_itfNetworkProp.DeviceNetwork_Gateway;

                m_oBtnPropose.Enabled = true;
                m_oBtnValidate.Enabled = true;
			}
			else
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
		}

		/// <summary>
		/// Processes the fields in a fixed order: device name, ports, address mode with address,
		/// mask and gateway, search TTL, then host and domain names. Each value is written to the
		/// properties as soon as it passes its own check. bAllOK collects every failure, and a last
		/// address-against-mask test decides whether the dialog closes.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			bool bAllOK = true;

			/////////////////////////////////////////////////////////////////////////////////
			//
			// Check if the device name was changed
			//
			if((true == m_bAllowChangeDeviceName) &&
			   (0 != String.Compare(m_oTbDeviceName.Text, NetworkProperties.DeviceName))
			  )
			{
				// A false return keeps the dialog open, but this handler shows no message for it.
				// A successful rename stays applied even if later steps fail.
				if(false == NetworkProperties.SetDeviceName(m_oTbDeviceName.Text))
				{
					bAllOK = false;
				}
			}
			/////////////////////////////////////////////////////////////////////////////////

			int iMessagePort = m_itfNetworkProp.DeviceNetwork_MessagePort;
			// Both variables start as the stored values, so the equality check below always
			// compares defined numbers, even after a conversion exception.
			int iDataPort = m_itfNetworkProp.DeviceNetwork_DataPort;
			try
			{
				// If the message port fails to convert, the data port line is not reached either,
				// and both keep their earlier stored values. Ports are written to the properties
				// only when both convert and differ, but then at once, even when a later check
				// sets bAllOK to false, so Cancel does not undo them.
				iMessagePort = Convert.ToInt32( m_oTbDeviceNetwork_MessagePort.Text );
				// Convert.ToInt32 throws for empty text, non-digits and values outside the int
				// range. Each case lands in the catch below.
				iDataPort = Convert.ToInt32( m_oTbDeviceNetwork_DataPort.Text );
				// Example: message port 10001 and data port 10000 are written together. Both set
				// to 10000 writes neither, and the check after the catch reports the clash.
				if( iDataPort != iMessagePort )
				{
					m_itfNetworkProp.DeviceNetwork_MessagePort = iMessagePort;
					m_itfNetworkProp.DeviceNetwork_DataPort = iDataPort;
				}
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());

				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr1", "Die angegebene Port-Nummer hat keine gültigen Werte"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The port error does not stop the remaining checks. The user can see several
				// messages from one click.
				bAllOK = false;
			}

			// This compares the converted values, so after a conversion failure it checks the
			// previous stored port in place of the one that failed.
			if( iDataPort == iMessagePort )
			{
				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr2", "Die angegebene Port-Nummer müssen unterschiedlich sein"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				bAllOK = false;
			}

			// The Dynamic button alone decides the mode. Address, mask and gateway are handled
			// only in the fixed-address branch.
			if( true == m_oRaBNetworkAddress_Dynamic.Checked )
			{
				try
				{
					// The address mode is written before the address fields are validated, so it
					// is stored even when the dialog stays open.
					m_itfNetworkProp.DeviceNetwork_AddressSettings = 1;
				}
				catch
				{
				}
			}
			else
			{
				try
				{
					m_itfNetworkProp.DeviceNetwork_AddressSettings = 0;
				}
				catch
				{
				}

				try
				{
					// Spaces are removed first so that "192. 168.2.10" parses.
					m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace( " ", "" );
					IPAddress oIP = IPAddress.Parse( m_oTbDeviceNetwork_IPAddress.Text );
                    // If the round trip changes the text, the normalised form is put back into the
                    // box and later stored, but bAllOK turns false. The user sees the converted
                    // value, and a second OK click can then succeed.
                    if (oIP.ToString() != m_oTbDeviceNetwork_IPAddress.Text)
                    {
                        string strMsg = String.Format(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted", "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_IPAddress.Text, oIP.ToString());
                        m_oTbDeviceNetwork_IPAddress.Text = oIP.ToString();
                        System.Windows.Forms.MessageBox.Show(strMsg, ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        bAllOK = false;
                    }

                    // Only IPv4 yields four bytes. An IPv6 address skips both byte checks.
                    byte[] ipBytes = oIP.GetAddressBytes();
                    if (4 == ipBytes.Length)
                    {
                        // Only the final byte is examined. A failure throws into the catch below,
                        // which shows the invalid-address message.
                        if ((0 == ipBytes[3]) || (255 == ipBytes[3]))
                        {
                            throw new System.Exception("IP Address ends with 0 or 255");
                        }
                        if ((127 == ipBytes[0]) && (0 == ipBytes[1]) && (0 == ipBytes[2]) && (1 == ipBytes[3]))
                        {
                            throw new System.Exception("IP Address is 127.0.0.1");
                        }
                    }
                    
					// The address is stored only after all checks pass. On failure the previous
					// stored address remains.
					m_itfNetworkProp.DeviceNetwork_Address = m_oTbDeviceNetwork_IPAddress.Text;
				}
				catch (System.Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.ToString());

					System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3", "Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					bAllOK = false;
				}

				try
				{
					// The mask goes through the same space removal and round-trip normalisation as
					// the address.
					m_oTbDeviceNetwork_SubnetMask.Text = m_oTbDeviceNetwork_SubnetMask.Text.Replace( " ", "" );
					IPAddress oIP = IPAddress.Parse( m_oTbDeviceNetwork_SubnetMask.Text );
                    if (oIP.ToString() != m_oTbDeviceNetwork_SubnetMask.Text)
                    {
                        string strMsg = String.Format(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted", "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_SubnetMask.Text, oIP.ToString());
                        m_oTbDeviceNetwork_SubnetMask.Text = oIP.ToString();
                        System.Windows.Forms.MessageBox.Show(strMsg, ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        bAllOK = false;
                    }

					// The mask is not checked for contiguous bits here. Only the parse and the
					// later ValidateNetworkAddress call apply.
					m_itfNetworkProp.DeviceNetwork_Mask = m_oTbDeviceNetwork_SubnetMask.Text;
				}
				catch (System.Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.ToString());

					System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr4", "Die angegebene Netzwerk Maske ist keine gültige Maske"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					bAllOK = false;

				}

				// An empty gateway field is accepted and means no gateway. Only non-empty text is
				// parsed.
				if (0 < m_oTbDeviceNetwork_Gateway.Text.Length)
				{
					try
					{
						m_oTbDeviceNetwork_Gateway.Text = m_oTbDeviceNetwork_Gateway.Text.Replace( " ", "" );
						IPAddress oIP = IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);
                        if (oIP.ToString() != m_oTbDeviceNetwork_Gateway.Text)
                        {
                            string strMsg = String.Format(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted", "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_Gateway.Text, oIP.ToString());
                            m_oTbDeviceNetwork_Gateway.Text = oIP.ToString();
                            System.Windows.Forms.MessageBox.Show(strMsg, ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            bAllOK = false;
                        }

                        // A converted gateway is stored in its normalised form even though bAllOK
                        // has turned false.
                        m_itfNetworkProp.DeviceNetwork_Gateway = m_oTbDeviceNetwork_Gateway.Text;
					}
					catch (System.Exception ex)
					{
						System.Diagnostics.Trace.WriteLine(ex.ToString());

						System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr5", "Die angegebene Gateway Adresse ist keine gültige IP Adresse"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						bAllOK = false;
					}
				}
				else
				{
					m_itfNetworkProp.DeviceNetwork_Gateway = "0.0.0.0";
				}
			}

			int TTL = m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex;
			// replyTimeout receives the TTL value for the selected index. The switch below always
			// assigns it.
			int replyTimeout = 1;

			// Inverse of the mapping in the Load handler. Index -1 (nothing selected) falls to
			// default and stores TTL 1.
			switch(TTL)
			{
				default:
				case 0:
					replyTimeout = 1;
					break;
				case 1:
					replyTimeout = 2;
					break;
				case 2:
					replyTimeout = 32;
					break;
				case 3:
					replyTimeout = 64;
					break;
				case 4:
					replyTimeout = 255;
					break;
			}

			// Stored unconditionally, even when earlier checks have already failed.
			m_itfNetworkProp.DeviceNetwork_Search_TTL = replyTimeout;

			/////////////////////////////////////////////////////////////////////////////////
			//
			// Popup, Attention !!
			//
			if( 32 < m_itfNetworkProp.DeviceNetwork_Search_TTL )
			{
				// Shown for TTL 64 and 255, the last two list entries. It is only a warning, does
				// not change bAllOK, and the TTL is already stored.
				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsWarn1", "Achtung:\nSicherheitshinweis:\nMit dieser Einstellung kann das Gerät auch von ausserhalb ihrer Firma/Organisation gefunden werden."), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Warning", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			/////////////////////////////////////////////////////////////////////////////////

            IDevice_NetworkProperties_V0101 v0101 = m_itfNetworkProp as IDevice_NetworkProperties_V0101;
            // Written only when the V0101 interface is present, matching the rows Load made
            // visible.
            if (null != v0101)
            {
                // Host and domain names are stored without any validation, and they are stored
                // even when other checks failed.
                v0101.DeviceNetwork_HostName = m_oTbDeviceNetwork_HostName.Text;
                v0101.DeviceNetwork_DomainName = m_oTbDeviceNetwork_DomainName.Text;
            }

			// The final address-against-mask check runs only when nothing has failed so far.
			if (true == bAllOK)
			{

				// This parses the stored properties, not the text boxes. With a fixed address it is
				// reached only when every earlier step succeeded, so both hold parsed values. DHCP
				// has no address to check.
				IPAddress targetAddress = (true == m_oRaBNetworkAddress_Dynamic.Checked) ? null : IPAddress.Parse( m_itfNetworkProp.DeviceNetwork_Address	);
				IPAddress sourceMask	= (true == m_oRaBNetworkAddress_Dynamic.Checked) ? null : IPAddress.Parse( m_itfNetworkProp.DeviceNetwork_Mask		);

				// NetworkUtils.ValidateNetworkAddress gets the parsed stored address and mask. On
				// false the dialog stays open, with all values already written.
				if ((false == m_oRaBNetworkAddress_Dynamic.Checked) && (false == NetworkUtils.ValidateNetworkAddress(targetAddress, sourceMask)))
				{
					System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err2", "Die angegebene IP-Adresse passt nicht zur angegebenen Netzmaske oder die IP-Adresse ist ungültig."), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"));
					bAllOK = false;
				}

				// The dialog closes with OK only when every check passed. Otherwise it stays open
				// with the values already written to the properties.
				if( true == bAllOK )
				{
					// ShowDialog returns DialogResult.OK to the caller, who can then read the
					// accepted values through NetworkProperties.
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
			}
		}

		/// <summary>
		/// Checks the typed fixed-address settings without closing the dialog. It parses address,
		/// mask and gateway with the same rules as OK and then shows exactly one result message.
		/// Apart from clearing the stored gateway when the field is empty, it changes only the text
		/// boxes and never the properties.
		/// </summary>
		private void m_oBtnValidate_Click(object sender, System.EventArgs e)
		{
			// A DHCP configuration has nothing to test, because its fields are empty.
			if( true == m_oRaBNetworkAddress_Dynamic.Checked )
			{
				return;
			}

			IPAddress targetAddress = null;
			IPAddress sourceMask	= null;
			// A zero gateway stands for none. It stays this value when the field is empty, and the
			// first network check below runs only for a non-zero gateway.
			IPAddress gateway		= new IPAddress(0);
            byte[] ipBytes;

			try
			{
				m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace( " ", "" );
				IPAddress oIP = IPAddress.Parse( m_oTbDeviceNetwork_IPAddress.Text );
                // Same normalisation as on OK, but bAllOK is not involved here. The check
                // continues with the converted value after the notice.
                if (oIP.ToString() != m_oTbDeviceNetwork_IPAddress.Text)
                {
                    string strMsg = String.Format(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted", "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_IPAddress.Text, oIP.ToString());
                    m_oTbDeviceNetwork_IPAddress.Text = oIP.ToString();
                    System.Windows.Forms.MessageBox.Show(strMsg, ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // The same last-byte and loopback rules as in the OK handler apply here.
                ipBytes = oIP.GetAddressBytes();
                if (4 == ipBytes.Length)
                {
                    if ((0 == ipBytes[3]) || (255 == ipBytes[3]))
                    {
                        throw new System.Exception("IP Address ends with 0 or 255");
                    }
                    if ((127 == ipBytes[0]) && (0 == ipBytes[1]) && (0 == ipBytes[2]) && (1 == ipBytes[3]))
                    {
                        throw new System.Exception("IP Address is 127.0.0.1");
                    }
                }
                // Each step returns after its own error message, so at most one error is shown per
                // click.
                targetAddress = oIP;
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());

				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3", "Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The mask and gateway are not checked after an address error.
				return;
			}

			try
			{
				m_oTbDeviceNetwork_SubnetMask.Text = m_oTbDeviceNetwork_SubnetMask.Text.Replace( " ", "" );
				IPAddress oIP = IPAddress.Parse( m_oTbDeviceNetwork_SubnetMask.Text );
                if (oIP.ToString() != m_oTbDeviceNetwork_SubnetMask.Text)
                {
                    string strMsg = String.Format(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted", "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_SubnetMask.Text, oIP.ToString());
                    m_oTbDeviceNetwork_SubnetMask.Text = oIP.ToString();
                    System.Windows.Forms.MessageBox.Show(strMsg, ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

				// After a normalisation notice, the converted mask is used for the tests below.
				sourceMask = oIP;
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());

				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr4", "Die angegebene Netzwerk Maske ist keine gültige Maske"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// An empty field skips parsing and leaves the gateway at zero.
			if (0 < m_oTbDeviceNetwork_Gateway.Text.Length)
			{
				try
				{
					m_oTbDeviceNetwork_Gateway.Text = m_oTbDeviceNetwork_Gateway.Text.Replace( " ", "" );
					IPAddress oIP = IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);
                    if (oIP.ToString() != m_oTbDeviceNetwork_Gateway.Text)
                    {
                        string strMsg = String.Format(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted", "Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_Gateway.Text, oIP.ToString());
                        m_oTbDeviceNetwork_Gateway.Text = oIP.ToString();
                        System.Windows.Forms.MessageBox.Show(strMsg, ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

					gateway = oIP;
				}
				catch (System.Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.ToString());

					System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr5", "Die angegebene Gateway Adresse ist keine gültige IP Adresse"), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else
			{
				// This writes to the properties even though the method is only a check. An empty
				// gateway clears the stored gateway without OK being pressed.
				m_itfNetworkProp.DeviceNetwork_Gateway = "";
			}

            try
            {
                // The text has already been parsed above, so parsing again yields the same
                // gateway.
                if (0 < m_oTbDeviceNetwork_Gateway.Text.Length)
                {
                    gateway = IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);
                }

                // Checks run in order: gateway against mask, then address against mask, then
                // reachability from this PC. Only the first failure is reported.
                if ((0 != Utils_V0101.IPV4AddressToLong(gateway)) &&
                    (false == NetworkUtils.ValidateNetworkAddress(gateway, sourceMask))
                    )
                {

                    // Reported when a non-zero gateway does not fit the mask. The address test is
                    // then skipped.
                    System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err3", "Das angegebene Gateway passt nicht zur angegebenen Netzmaske."), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"));

                }
                else if (false == NetworkUtils.ValidateNetworkAddress(targetAddress, sourceMask))
                {

                    System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err2", "Die angegebene IP-Adresse passt nicht zur angegebenen Netzmaske oder die IP-Adresse ist ungültig."), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"));
                }
                else if (true == NetworkUtils.IsHostReachable(targetAddress, sourceMask, gateway))
                {
                    // Shown when NetworkUtils.IsHostReachable returns true for the typed address,
                    // mask and gateway.
                    System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_OK", "Die gegebenen Netzwerkeinstellungen erlauben eine Verbindung zwischen Gerät und diesem PC."), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Info", "Hinweis"));
                }
                else
                {
                    // Any other outcome of the reachability test ends here. An exception thrown by
                    // any of the tests is swallowed by the empty catch below without a message.
                    System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err1", "Mit den gegebenen Netzwerkeinstellungen kann keine Verbindung zu diesem PC aufgebaut werden."), ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Error", "Fehler"));

                }
            }
            catch
            {
            }
		}

		/// <summary>
		/// Fills in factory defaults for the fields only. Nothing is stored until OK is pressed.
		/// Checking Static raises the radio handlers, which reload the stored values, so the fixed
		/// values are assigned after that.
		/// </summary>
		private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
		{
			// Setting Dynamic false before Static true raises the Static handler only if Static
			// was not already checked. Either way the fixed values below overwrite whatever the
			// handler loaded.
			m_oRaBNetworkAddress_Dynamic.Checked	= false;
			m_oRaBNetworkAddress_Static.Checked		= true;
			m_oTbDeviceNetwork_IPAddress.Text		= "192.168.2.10";
			m_oTbDeviceNetwork_SubnetMask.Text		= "255.255.0.0";
			m_oTbDeviceNetwork_Gateway.Text			= "0.0.0.0";

            // The default host name is "SBO-" followed by the MAC address exactly as the property
            // returns it.
            m_oTbDeviceNetwork_HostName.Text = "SBO-" + m_itfNetworkProp.DeviceNetwork_MAC_Address;
            // The domain name is cleared rather than set to a default.
            m_oTbDeviceNetwork_DomainName.Text = "";

			// The default ports differ by one, so they pass OK's port-equality check.
			m_oTbDeviceNetwork_MessagePort.Text		= 10001.ToString();
			m_oTbDeviceNetwork_DataPort.Text		= 10000.ToString();
			// Index 2 corresponds to TTL 32, the widest setting that does not trigger the
			// visibility warning.
			m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = 2;
		}

		private void m_oLblDeviceNetwork_SubnetMaskTitle_Click(object sender, System.EventArgs e)
		{

		}

		private void m_oLblDeviceNetwork_Gateway_Click(object sender, System.EventArgs e)
		{

		}

		private void m_oLblDeviceNetwork_AddressTitle_Click(object sender, System.EventArgs e)
		{

		}

		private void m_oBtnPropose_Click(object sender, System.EventArgs e)
		{
			// Proposes a free IPv4 address on a NIC the user confirms, starting at the tenth host
			// of that NIC's network. It fills the address, mask and gateway fields but does not
			// store them in the properties.
			Cursor currentCursor = Cursor.Current;
			// The previous cursor is saved first and restored in the finally block.
			Cursor.Current = Cursors.WaitCursor;

			try
			{
                bool bAddressFree = false;
                // bSearchIPs turns true when a candidate leaves the card's network. It is reset
                // before each address and each search.
                bool bSearchIPs = false;
                
                /////////////////////////////////////////////////////////////////////////////////

                // Get a list of all network cards
                // Precondition for this to run: "Client for Microsoft Networks" must be installed in the network cards
                string strQuery = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'";
                // WMI returns only IP-enabled adapters. A machine with none leaves the loop empty,
                // and the fields stay unchanged.
                ManagementObjectSearcher strSearch = new ManagementObjectSearcher(strQuery);
                // Get runs the WMI query. The collection's Count is used below to decide whether
                // the user must pick a card.
                ManagementObjectCollection strData = strSearch.Get();

                bool bDeviceConnected = false;
                // Once a NIC has been accepted, bDeviceConnected stays true and later NICs are
                // skipped even if its search found nothing.
                foreach (ManagementObject strCurrent in strData)
                {
                    // If there are more
                    if (false == bDeviceConnected)
                    {
                        bool bCurrentNICFits = true;

                        // With more than one IP-enabled NIC, the user is asked about each in WMI
                        // order until the first Yes. Every NIC after that one is ignored. With a
                        // single NIC no question is asked.
                        if (1 < strData.Count)
                        {
                            // The WMI Description value is appended so the user can tell the cards
                            // apart.
                            string strMsg = ((ITranslation_Provider)this.DeviceManager).Translate("Device_ChangeNetworkSettings_Dlg.SelectNIC", "Es wurden mehrere Netzwerkkarten gefunden.\r\nIst das Gerät mit der folgenden Netzwerkkarte verbunden ?\r\n") + strCurrent["Description"];
                            if (DialogResult.Yes == MessageBox.Show(strMsg, ((ITranslation_Provider)this.DeviceManager).Translate("DialogTitle.Select", "Auswahl"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            {
                                bCurrentNICFits = true;
                            }
                            else
                            {
                                // Answering No moves on to the next card. If every card is
                                // refused, the loop ends and no field changes.
                                bCurrentNICFits = false;
                            }
                        }
                        else
                        {
                            bCurrentNICFits = true;
                        }

                        if (true == bCurrentNICFits)
                        {
                            // We take the first and use it.
                            bDeviceConnected = true;

                            // Get IP Adresses
                            string[] IPAddress_Array = (string[])strCurrent["IPAddress"];
                            // A NIC without addresses yields null here. The empty array skips it
                            // without an error.
                            if (null == IPAddress_Array)
                            {
                                // With an empty array, the accepted card runs no search, and
                                // bDeviceConnected still stops later cards from being tried.
                                IPAddress_Array = new String[0];
                            }
                            for (int i = 0; i < IPAddress_Array.Length; i++)
                            {
                                bSearchIPs = false;
                                // Empty or null entries are skipped. Any other entry must parse,
                                // otherwise the exception ends the whole search through the outer
                                // catch.
                                if ((null != IPAddress_Array[i]) && (0 < IPAddress_Array[i].Length))
                                {
                                    // Parse throws for malformed text, which ends the whole
                                    // proposal through the outer catch.
                                    IPAddress sourceAddress = IPAddress.Parse(IPAddress_Array[i]);
                                    IPAddress targetAddress = sourceAddress;

                                    // Get IP Subnet
                                    string[] IPSubnet_Array = (string[])strCurrent["IPSubnet"];
                                    if (null == IPSubnet_Array)
                                    {
                                        IPSubnet_Array = new String[1];
                                        IPSubnet_Array[0] = "0.0.0.0";
                                    }
                                    for (int ii = 0; ii < IPSubnet_Array.Length; ii++)
                                    {
                                        IPAddress sourceMask = IPAddress.Parse(IPSubnet_Array[ii]);
                                        IPAddress targetMask = sourceMask;

                                        // Get Gateway
                                        string[] strGateway_Array = (string[])strCurrent["DefaultIPGateway"];
                                        if (null == strGateway_Array)
                                        {
                                            strGateway_Array = new String[1];
                                            strGateway_Array[0] = "0.0.0.0";
                                        }
                                        // Every combination of NIC address, mask and gateway is
                                        // tried in turn, so a NIC with several entries can run
                                        // several searches.
                                        for (int iii = 0; iii < strGateway_Array.Length; iii++)
                                        {
                                            // Each gateway entry starts its own search from the
                                            // tenth host, so the same addresses can be probed
                                            // again.
                                            IPAddress sourceGateway = IPAddress.Parse(strGateway_Array[iii]);
                                            IPAddress targetGateway = sourceGateway;
                                            /////////////////////////////////////////////////////////////////////////////////

                                            // Network address of source IP address AND source network subnet
                                            targetAddress = new IPAddress(Utils_V0101.IPV4AddressToLong(sourceAddress) & Utils_V0101.IPV4AddressToLong(sourceMask));

                                            // Align Subnet to 10 IPs
                                            int i32ProposedIPLong = (int)Utils_V0101.IPV4AddressToLong(targetAddress);
                                            i32ProposedIPLong = System.Net.IPAddress.HostToNetworkOrder(i32ProposedIPLong);
                                            i32ProposedIPLong += 10;
                                            i32ProposedIPLong = System.Net.IPAddress.NetworkToHostOrder(i32ProposedIPLong);
                                            // The result is turned back into an IPAddress for the
                                            // ARP probe and the reachability test.
                                            targetAddress = new IPAddress((long)i32ProposedIPLong);

                                            // Search for free IP address
                                            bSearchIPs = false;
                                            // The loop runs until a free address is found or the
                                            // search range is used up. Each pass sends one
                                            // blocking ARP request, so a long run of occupied
                                            // addresses keeps the UI busy under the wait cursor.
                                            do
                                            {
                                                // A fresh buffer and length are created on each pass
                                                // because SendARP treats the length as in and out.
                                                byte[] macAddr = new byte[6];
                                                int macLen = macAddr.Length;

                                                // SendARP returns 0 when a host answered the ARP
                                                // request. In that case the address is taken and
                                                // bAddressFree becomes false, so the loop moves
                                                // on. Any non-zero result means nobody answered, and
                                                // the address becomes a candidate.
                                                if (SendARP((int)Utils_V0101.IPV4AddressToLong(targetAddress), 0, macAddr, ref macLen) == 0)
                                                {
                                                    // An answering host means the address is taken, so
                                                    // the loop moves on.
                                                    bAddressFree = false;
                                                }
                                                else
                                                {
                                                    bAddressFree = true;
                                                }

                                                // A candidate that got no ARP reply is kept only if
                                                // NetworkUtils.IsHostReachable says this PC can
                                                // reach it with the NIC's address, mask and gateway.
                                                // Otherwise it is treated like an occupied address
                                                // and skipped.
                                                if (true == bAddressFree)
                                                {
                                                    // Could not establish communication
                                                    if (false == NetworkUtils.IsHostReachable(sourceAddress, sourceMask, sourceGateway, targetAddress, targetMask, targetGateway))
                                                    {
                                                        // Treated like a taken address, so the same
                                                        // increment and stop test apply.
                                                        bAddressFree = false;
                                                    }
                                                }

                                                if (false == bAddressFree)
                                                {
                                                    // Address is in use or not reachable: try the next one

                                                    // Increment IP address adress
                                                    i32ProposedIPLong = (int)Utils_V0101.IPV4AddressToLong(targetAddress);
                                                    // Same byte-swap trick as the +10 above, now
                                                    // stepping one host at a time.
                                                    i32ProposedIPLong = System.Net.IPAddress.HostToNetworkOrder(i32ProposedIPLong);
                                                    i32ProposedIPLong += 1;
                                                    i32ProposedIPLong = System.Net.IPAddress.NetworkToHostOrder(i32ProposedIPLong);
                                                    targetAddress = new IPAddress((long)i32ProposedIPLong);

                                                    // Break loop if IP was incremented too high
                                                    bSearchIPs = ((((Utils_V0101.IPV4AddressToLong(targetMask) & Utils_V0101.IPV4AddressToLong(targetAddress)) == 0) || ((Utils_V0101.IPV4AddressToLong(targetMask) & Utils_V0101.IPV4AddressToLong(targetAddress)) != (Utils_V0101.IPV4AddressToLong(sourceMask) & Utils_V0101.IPV4AddressToLong(sourceAddress)))) ? true : false);
                                                }
                                                else
                                                {
                                                    // The first free, reachable address wins. The NIC's
                                                    // mask and this gateway are proposed with it, and
                                                    // the method returns at once, so no further NIC,
                                                    // mask or gateway is tried.
                                                    m_oTbDeviceNetwork_IPAddress.Text = targetAddress.ToString();
                                                    // The proposed mask and gateway are the card's own,
                                                    // so the device lands on the same network as this
                                                    // PC.
                                                    m_oTbDeviceNetwork_SubnetMask.Text = targetMask.ToString();
                                                    m_oTbDeviceNetwork_Gateway.Text = targetGateway.ToString();
                                                    // Returning here still runs the finally block that
                                                    // restores the cursor.
                                                    return;
                                                }
                                                /////////////////////////////////////////////////////////////////////////////////
                                            } while ((false == bAddressFree) && (false == bSearchIPs));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in WMI, parsing or ARP only writes a trace line. The user sees no
                // message and the fields keep their previous text.
                System.Diagnostics.Trace.WriteLine(" Propose Network Address: " + ex.Message);
            }
            finally
            {
                // The cursor is restored in finally so an early return or exception cannot leave
                // the wait cursor showing.
                Cursor.Current = currentCursor;
            }
		}
        /////////////////////////////////////////////////////////////////////////////////

        #endregion

    }
}
