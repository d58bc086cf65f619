/*
 * Edits a device's network settings in a modal Windows Forms dialog. The constructor stores the
 * device, builds the controls, registers the form for help support and replaces the designer texts
 * with translated ones. Load copies the address, mask, gateway, ports, address mode and search TTL
 * from the device into the controls. The radio buttons turn the static address fields on or off.
 * The OK handler checks and writes each value back to the device and closes only if every check
 * passed. All device access goes through the one stored device reference, cast to the network,
 * translation and help interfaces as each step needs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Dialog to change the network settings of a device.
	/// </summary>
	public class Device_ChangeNetworkSettings_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// These boxes are filled by the Load handler from the device. The OK handler parses the
		/// two port boxes and strips spaces from the address, mask and gateway boxes before writing
		/// them back.
		/// </summary>
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_MessagePort;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_IPAddress;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_DataPort;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_SubnetMask;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_Gateway;

		/// <summary>
		/// This docked label sits below the top panel and shows the explanatory text; Translate
		/// replaces the designer's copy of it.
		/// </summary>
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_MessagePort;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_DataPort;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Search_TTL;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Gateway;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_SubnetMaskTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;

		/// <summary>
		/// This box is a drop-down list, so the user can only pick one of the five items. Their
		/// positions 0 to 4 stand for the search TTLs 1, 2, 32, 64 and 255 in both the Load and OK
		/// handlers.
		/// </summary>
		private System.Windows.Forms.ComboBox m_oCoBDeviceNetwork_MulticastTTL;

		/// <summary>
		/// The checked button decides the address mode written on OK, 1 for dynamic and 0 for
		/// static. Their CheckedChanged handlers enable or disable the static address boxes
		/// together with the Propose and Validate buttons.
		/// </summary>
		private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Dynamic;
		private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Static;

		private System.Windows.Forms.Button m_oBtnPropose;
		private System.Windows.Forms.Button m_oBtnValidate;
		private System.Windows.Forms.Button m_oBtnDefaultValues;
		/// <summary>
		/// OK is the form's AcceptButton, so Enter runs the full check and write sequence. Cancel
		/// is the CancelButton with DialogResult.Cancel, so Escape closes the dialog without the OK
		/// handler running.
		/// </summary>
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Panel m_oPnlTop;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// This reference is assigned once in the constructor and has no setter, so it is never
		/// null afterwards. Each use casts it to the interface it needs, and a device lacking that
		/// interface fails the cast with InvalidCastException.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice m_itfDevice = null;



		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="itfDevice"></param>
		public Device_ChangeNetworkSettings_Dlg(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice itfDevice )
		{
			// The device is needed for help support, translation and all settings, so the dialog
			// cannot be built without it.
			if (itfDevice == null) throw new System.ArgumentNullException("IDevice itfDevice","Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");
			// The field must be assigned before the help and translation calls below, because both
			// reach the device through the Device property.
			m_itfDevice = itfDevice;
		

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			//Tell the device about this help window
			((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider)this.Device).AddHelpSupport(this);
			// Runs after InitializeComponent so the translated texts replace the designer
			// defaults.
			Translate();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

			// Help support is removed only if the device also implements the V0102 help host;
			// otherwise the failure is just traced and disposal goes on.
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 IHelp_Host = this.Device as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102;
			// The as cast yields null instead of throwing when the device is not a V0102 help
			// host, which selects the trace branch below.
			if (IHelp_Host != null)
			{
				((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Provider_V0102)IHelp_Host).RemoveHelpSupport(this);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in "+this.ToString());
			}

		
			if( disposing )
			{
				// InitializeComponent never assigns this container, so the null check is what lets
				// disposing run without an exception.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Runs on both the dispose and finalizer paths; only managed components are released
			// when disposing is true.
			base.Dispose( disposing );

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
				"ständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen " +
				"können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstüt" +
				"zt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten " +
				"IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet da" +
				"rüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beacht" +
				"en Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktie" +
				"ren Sie gegebenenfalls Ihren Netzwerkadministrator. ";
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
			this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
		/// Property for IDevice reference
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice Device
		{
			// This getter is read-only, and the field behind it is set only in the constructor.
			get{return(m_itfDevice);}
		}
		/// <summary>
		/// Method to translate strings
		/// </summary>
		protected void Translate()
		{
			// Device is never null after the constructor, which rejects null, so this guard only
			// matters if Translate is called from elsewhere.
			if (this.Device != null) 
			{
				//User defined resources
				this.Text																								= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.Title", "Netzwerkeinstellungen des Gerätes ändern");
				// Every Translate call passes a lookup key and the designer's German text as its
				// second argument. The same pattern repeats for each control below, some with
				// dialog-specific keys and some with keys prefixed CommonTitle or DialogTitle.
				this.m_oTbInfo.Text																						= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oTbInfo","Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter Umständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstützt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet darüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beachten Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktieren Sie gegebenenfalls Ihren Netzwerkadministrator. " );
				this.m_oLblDeviceNetwork_MessagePort.Text																= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("CommonTitle.MessagePort","Nachrichtenport" );
				this.m_oLblDeviceNetwork_DataPort.Text																	= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("CommonTitle.DataPort","Datenport" );
				this.m_oLblDeviceNetwork_Search_TTL.Text																= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("CommonTitle.MulticastReplyTTL","Sichtbarkeit bei Suchanfragen" );
				this.m_oLblDeviceNetwork_Gateway.Text																	= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("CommonTitle.Gateway","Gateway");
				this.m_oLblDeviceNetwork_AddressTitle.Text																= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("CommonTitle.IPAddress","IP-Adresse");
				this.m_oLblDeviceNetwork_SubnetMaskTitle.Text															= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("CommonTitle.SubnetMask","Netzmaske");
				this.m_oRaBNetworkAddress_Dynamic.Text																	= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Dynamic", "IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)");
				this.m_oRaBNetworkAddress_Static.Text																	= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Static", "Folgende feste IP-Adresse verwenden");
				this.m_oBtnPropose.Text																					= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnPropose", "Vorschlagen");
				this.m_oBtnValidate.Text																				= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnValidate", "Prüfen");
				// The designer items are replaced by translated ones; the order must match the
				// index and TTL tables in the Load and OK handlers.
				this.m_oCoBDeviceNetwork_MulticastTTL.Items.Clear();
				// Item1 ends up at index 0, which maps to TTL 1, and Item5 at index 4, which maps
				// to TTL 255. Adding them in any other order would change which TTL a shown label
				// stores.
				this.m_oCoBDeviceNetwork_MulticastTTL.Items.Add(														  ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item1", "Lokal (1 Router)"));
				this.m_oCoBDeviceNetwork_MulticastTTL.Items.Add(														  ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item2", "Nahbereich (2 Router)"));
				this.m_oCoBDeviceNetwork_MulticastTTL.Items.Add(														  ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item3", "Firmenweit"));
				this.m_oCoBDeviceNetwork_MulticastTTL.Items.Add(														  ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item4", "Landesweit"));
				this.m_oCoBDeviceNetwork_MulticastTTL.Items.Add(														  ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item5", "Weltweit"));
				this.m_oLblDeviceNetwork_Address.Text																	= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("CommonTitle.Address", "Netzwerkadresse");
				this.m_oBtnDefaultValues.Text																			= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.Default","Standardwert" ); 
				this.m_oBtnOKClose.Text																					= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.OK","OK" );
				this.m_oBtnCancel.Text																					= ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.Cancel","Abbrechen" ); 
			}
		}

		/// <summary>
		/// This handler runs when the form is first shown, after the constructor has called
		/// Translate. By then the combo box already holds the five translated items that
		/// SelectedIndex relies on at the end of this method.
		/// </summary>
		private void Device_ChangeNetworkSettings_Dlg_Load(object sender, System.EventArgs e)
		{
			// The display name fills the bold label in the top panel, next to the device picture.
			this.m_oLblDeviceName.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).GetDisplayName();

			this.m_oTbDeviceNetwork_IPAddress.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Address;
			this.m_oTbDeviceNetwork_SubnetMask.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Mask;
			this.m_oTbDeviceNetwork_Gateway.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Gateway;
			// The ports are integers on the device and are shown as decimal text. The OK handler
			// turns them back into numbers with Convert.ToInt32.
			this.m_oTbDeviceNetwork_MessagePort.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_MessagePort.ToString();
			this.m_oTbDeviceNetwork_DataPort.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_DataPort.ToString();

			// 0 = static address, otherwise dynamic
			if (((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_AddressSettings == 0)
			{
				// Setting Checked raises the CheckedChanged handlers whenever the state actually
				// changes, so Propose and Validate follow the same enabled state even though only
				// the text boxes are set here.
				this.m_oRaBNetworkAddress_Dynamic.Checked = false;
				this.m_oRaBNetworkAddress_Static.Checked = true;
				this.m_oTbDeviceNetwork_IPAddress.Enabled = true;
				this.m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				this.m_oTbDeviceNetwork_Gateway.Enabled = true;
			}
			else
			{
				this.m_oRaBNetworkAddress_Dynamic.Checked = true;
				this.m_oRaBNetworkAddress_Static.Checked = false;
				this.m_oTbDeviceNetwork_IPAddress.Enabled = false;
				this.m_oTbDeviceNetwork_SubnetMask.Enabled = false;
				this.m_oTbDeviceNetwork_Gateway.Enabled = false;
			}

			int _iIndex =0;
			// Maps the stored TTL onto the combo box position: 1, 2, 32, 64 and 255 give indexes 0
			// to 4. Any other TTL is shown as index 0, so pressing OK then stores 1 rather than
			// the original value.
			switch (((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Search_TTL)
			{
				case 1:
					_iIndex = 0; break;
				case 2:
					_iIndex = 1; break;
				case 32:
					_iIndex = 2; break;
				case 64:
					_iIndex = 3; break;
				case 255:
					_iIndex = 4; break;
				default:
					_iIndex = 0; break;
			}
			// SelectedIndex 4 needs all five items. Because the constructor always runs Translate
			// on a non-null device, the list has exactly five items at this point.
			this.m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = _iIndex;
		}


		/// <summary>
		/// Mirrors the static button's handler; both fire on a switch, so the two must keep setting
		/// the same controls to opposite states.
		/// </summary>
		private void m_oRaBNetworkAddress_Dynamic_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.m_oRaBNetworkAddress_Dynamic.Checked)
			{
				// Dynamic mode only disables the boxes; their text stays in place and is not read
				// by the OK handler while Dynamic is checked.
				this.m_oTbDeviceNetwork_IPAddress.Enabled = false;
				this.m_oTbDeviceNetwork_SubnetMask.Enabled = false;
				this.m_oTbDeviceNetwork_Gateway.Enabled = false;
				this.m_oBtnPropose.Enabled = false;
				this.m_oBtnValidate.Enabled = false;
			}
			else
			{
				this.m_oTbDeviceNetwork_IPAddress.Enabled = true;
				this.m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				this.m_oTbDeviceNetwork_Gateway.Enabled = true;
				this.m_oBtnPropose.Enabled = true;
				this.m_oBtnValidate.Enabled = true;
			}
		}

		/// <summary>
		/// Switching modes changes both buttons, so both handlers run, one seeing Checked true and
		/// the other false. For example, clicking Static enables the three boxes and both buttons
		/// once from each handler, and the two calls end in the same state.
		/// </summary>
		private void m_oRaBNetworkAddress_Static_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.m_oRaBNetworkAddress_Static.Checked)
			{
				this.m_oTbDeviceNetwork_IPAddress.Enabled = true;
				this.m_oTbDeviceNetwork_SubnetMask.Enabled = true;
				this.m_oTbDeviceNetwork_Gateway.Enabled = true;
				this.m_oBtnPropose.Enabled = true;
				this.m_oBtnValidate.Enabled = true;
			}
			else
			{
				this.m_oTbDeviceNetwork_IPAddress.Enabled = false;
				this.m_oTbDeviceNetwork_SubnetMask.Enabled = false;
				this.m_oTbDeviceNetwork_Gateway.Enabled = false;
				this.m_oBtnPropose.Enabled = false;
				this.m_oBtnValidate.Enabled = false;

			}
		}

		/// <summary>
		/// The checks run in a fixed order: ports, address mode, then (for static mode) the IP
		/// address, mask and gateway, and finally the TTL. A single flag records any failure, and
		/// each value is written to the device as soon as it passes its own check.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Collects the result of all checks so every problem is reported in one pass instead
			// of stopping at the first.
			bool _bValuesWereOK = true;
			// Convert.ToInt32 throws FormatException on empty or non-numeric text and
			// OverflowException on numbers outside the int range. Either exception lands in the
			// catch below.
			try
			{
				// If the message port fails to parse, the data port is never read, and one error
				// message covers both boxes.
				int _iMessagePort = System.Convert.ToInt32(this.m_oTbDeviceNetwork_MessagePort.Text);
				int _iDataPort = System.Convert.ToInt32(this.m_oTbDeviceNetwork_DataPort.Text);
				// The ports are compared as typed and written to the device only when both parsed
				// and differ.
				if(_iDataPort==_iMessagePort)
				{
					MessageBox.Show(((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr2", "Die angegebene Port-Nummer müssen unterschiedlich sein"), ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK,MessageBoxIcon.Hand);
					_bValuesWereOK = false;
				}
				else
				{
					((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_MessagePort=_iMessagePort;
					((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_DataPort=_iDataPort;
				}
			}
			catch(System.Exception _e)
			{
				// This catch also receives any exception thrown by the two device setters above,
				// which the user then sees as the invalid port message.
				System.Diagnostics.Trace.WriteLine(_e.ToString());
				MessageBox.Show(((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr1", "Die angegebene Port-Nummer hat keine gültigen Werte"), ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.Error", "Fehler" ), MessageBoxButtons.OK,MessageBoxIcon.Hand);
				_bValuesWereOK = false;
			}
			// The values written here match the Load handler's test, where 0 selects static.
			// Exceptions from the mode setters are swallowed, so a failure there neither shows a
			// message nor keeps the dialog open.
			if (this.m_oRaBNetworkAddress_Dynamic.Checked)
			{
				// user wants dynamic adresses
				try
				{
					((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_AddressSettings=1;
				}
				catch
				{
				}

			}
			else
			{
				// user wants static adresses
				try
				{
					((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_AddressSettings=0;
				}
				catch
				{
				}
				// The address setter comes after Parse, so an address that fails to parse leaves
				// the device's stored address unchanged.
				try
				{
					// Spaces are removed first so that an address typed with spaces is not
					// reported as converted only because of whitespace.
					this.m_oTbDeviceNetwork_IPAddress.Text = this.m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");
					// Parse throws FormatException for text it cannot read, including an empty box
					// after spaces are removed, which sends control to the invalid address
					// message.
					System.Net.IPAddress _ip_test_IPAddress = System.Net.IPAddress.Parse(this.m_oTbDeviceNetwork_IPAddress.Text);
					// IPAddress.Parse accepts short and octal or hex forms, so its canonical text
					// can differ from what was typed; "10.1" parses to 10.0.0.1. When that happens
					// the box is rewritten to the canonical form and the dialog stays open, so the
					// user sees the result before pressing OK again.
					if (_ip_test_IPAddress.ToString() != this.m_oTbDeviceNetwork_IPAddress.Text)
					{
						// Notify user wether we have changed his address string!
						string _str_Info = string.Format(((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), this.m_oTbDeviceNetwork_IPAddress.Text, _ip_test_IPAddress.ToString());
						// The canonical text replaces the typed text in the box and is then
						// written to the device, even though the cleared flag keeps the dialog
						// open.
						this.m_oTbDeviceNetwork_IPAddress.Text = _ip_test_IPAddress.ToString();
						MessageBox.Show(_str_Info, ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.Info","Hinweis" ) , MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						_bValuesWereOK = false;
					}
					((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Address = this.m_oTbDeviceNetwork_IPAddress.Text;
				}
				catch(System.Exception _e)
				{
					// This catch also covers an exception from the address setter. The mask and
					// gateway below are still written afterwards, with spaces removed but without
					// being parsed.
					System.Diagnostics.Trace.WriteLine(_e.ToString());
					MessageBox.Show(((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3", "Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"), ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.Error", "Fehler" ), MessageBoxButtons.OK,MessageBoxIcon.Hand);
					_bValuesWereOK = false;
				}
				((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Mask = this.m_oTbDeviceNetwork_SubnetMask.Text.Replace(" ", "");
				((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Gateway = this.m_oTbDeviceNetwork_Gateway.Text.Replace(" ", "");
			}

			// This part runs in both address modes and whatever the earlier checks reported, so
			// the TTL is always written.
			int _iIndex =this.m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex;
			int _iTTL = 1;
			// This is the inverse of the table in the Load handler; index and TTL must stay paired
			// in both places, and in the order of the five combo box items. An unselected box (-1)
			// falls back to TTL 1.
			switch (_iIndex)
			{
				// For example, the third item, Firmenweit, has index 2 and becomes TTL 32, and
				// Load maps 32 back to index 2.
				case 0:
					_iTTL = 1; break;
				case 1:
					_iTTL = 2; break;
				case 2:
					_iTTL = 32; break;
				case 3:
					_iTTL = 64; break;
				case 4:
					_iTTL = 255; break;
				default:
					_iTTL = 1; break;
			}
			((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Search_TTL = _iTTL;
			// The check reads back the value just stored, so only the two widest choices (64 and
			// 255) warn; 32 and below stay silent. The warning is shown even when other values
			// failed and the dialog stays open.
			if (((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.m_itfDevice).DeviceNetwork_Search_TTL > 32) // we have something essential
				MessageBox.Show(((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("Device_ChangeNetworkSettings_Dlg.SettingsWarn1",  "Achtung:\nSicherheitshinweis:\nMit dieser Einstellung kann das Gerät auch von ausserhalb ihrer Firma/Organisation gefunden werden."), ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.Device).Translate("DialogTitle.Warning", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			
			// The dialog closes only when every check passed, but values that passed their own
			// check have already been written to the device whether or not it closes.
			if (_bValuesWereOK)
			{
				// For a form shown with ShowDialog, setting DialogResult already ends the modal
				// loop, and the caller reads OK from the result. Close also ends the form if it
				// was shown some other way.
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
		{
		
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

		/// <summary>
		/// Win32 call that resolves an IPv4 address to a hardware address by ARP; a return of 0
		/// means success.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("iphlpapi.dll", ExactSpelling=true)]
		public static extern int SendARP(int DestIP, int SrcIP,[System.Runtime.InteropServices.Out]byte[] pMacAddr, ref int PhyAddrLen);					

		/// <summary>
		/// The handler asks DNS for the local host's entry and takes the first address in its list.
		/// It then builds a new address from the value IPV4AddressToLong returns plus one and sends
		/// an ARP request for that address.
		/// </summary>
		private void m_oBtnPropose_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Any failure here, including a host with no resolvable address, is only traced,
				// so pressing Propose never raises an error to the user.
				System.Net.IPHostEntry _ipHEComp = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName()); 
				System.Net.IPAddress[] _adressList = _ipHEComp.AddressList;
				if(_adressList.Length>0)
				{
					//try the first IP
					System.Net.IPAddress _ip;
					_ip = _adressList[0];
					// The address is built from the long value, and the same helper converts it
					// again for SendARP, where the cast keeps only the low 32 bits.
					_ip = new System.Net.IPAddress(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.Utils_V0101.IPV4AddressToLong(_ip)+1);
					byte[] _byte = new byte[6];
					// PhyAddrLen goes in as the buffer size of six bytes, and SendARP sets it to
					// the number of bytes it wrote.
					int len = _byte.Length;
					// SendARP returns 0 when a host answered for that address; the six bytes then
					// hold its hardware address.
					if(0==SendARP((int)(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.Utils_V0101.IPV4AddressToLong(_ip)),0 , _byte, ref len))
					{
						// BitConverter.ToString formats the six bytes as hyphen-separated hex
						// pairs, such as 00-1A-2B-3C-4D-5E.
						string strReturn = BitConverter.ToString(_byte,0,6);
					}
				}
			}
			catch(System.Exception _e)
			{
				System.Diagnostics.Trace.WriteLine(_e.ToString());
			}
		}
	}
}
