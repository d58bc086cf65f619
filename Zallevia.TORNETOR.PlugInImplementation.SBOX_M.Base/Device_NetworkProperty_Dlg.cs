/*
 * Shows a modal form where the user enters a device's network address, message port, data port and
 * proxy flag by hand, and writes them into a caller-owned properties object. The constructor takes
 * a device manager and that object, builds the controls, registers help and translates the German
 * designer texts. Load copies the current settings into the controls, and the defaults button can
 * overwrite them. OK validates the address (as an IP literal or, failing that, as a host name to
 * resolve) and both ports. It writes to the shared object and closes only when every check passes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using System.Net;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for Device_NetworkProperty_Dlg.
	/// </summary>
	public class Device_NetworkProperty_Dlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_IPAddress;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_MessagePort;
        private System.Windows.Forms.TextBox m_oTbDeviceNetwork_DataPort;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_MessagePort;
        private System.Windows.Forms.Label m_oLblDeviceNetwork_DataPort;
        private System.Windows.Forms.Label m_oLblUseProxy;
        private System.Windows.Forms.CheckBox m_ChbUseProxy;
        private System.Windows.Forms.Button m_oBtnOKClose;
        private System.Windows.Forms.Button m_oBtnCancel;
        private System.Windows.Forms.Button m_oBtnDefaultValues;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Supplies help support, the plug-in module used for most translations, and its own
		/// Translate for the resolve-failure message.
		/// </summary>
		private DeviceManager m_oDeviceManager = null;
		/// <summary>
		/// The caller's object is edited in place, and the caller reads the accepted values from it
		/// after OK.
		/// </summary>
		public Device_NetworkProperties m_oDevice_NetworkProperties;

		/// <summary>
		/// Both arguments are checked before InitializeComponent, so a null argument throws before
		/// any control exists.
		/// </summary>
		public Device_NetworkProperty_Dlg( DeviceManager oDeviceManager, Device_NetworkProperties oDevice_NetworkProperties )
		{
			if( oDeviceManager == null ) throw new System.ArgumentNullException("DeviceManager oDeviceManager",	"Device_NetworkDiscoveryProperties_Dlg(): Contructor was called with null reference");
			m_oDeviceManager = oDeviceManager;

			if( oDevice_NetworkProperties == null ) throw new System.ArgumentNullException("Device_NetworkProperties oDevice_NetworkProperties",	"Device_NetworkProperty_Dlg(): Contructor was called with null reference");
			m_oDevice_NetworkProperties = oDevice_NetworkProperties;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Called after InitializeComponent so that the manager sees the finished control tree.
            m_oDeviceManager.AddHelpSupport(this);
			// This must run after InitializeComponent, because it overwrites the designer's German
			// texts.
			Translate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // The components container holds designer-created components; the controls themselves
            // are released by the base Form.
            if (disposing && (components != null))
            {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The text boxes start with placeholder names that Load replaces. OK has no DialogResult
		/// but Cancel does, and ControlBox is off, so the buttons (or Enter and Esc through
		/// AcceptButton and CancelButton) are the only ways to close.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkProperty_Dlg));
			this.m_oTbDeviceNetwork_IPAddress = new System.Windows.Forms.TextBox();
			this.m_oTbDeviceNetwork_MessagePort = new System.Windows.Forms.TextBox();
			this.m_oTbDeviceNetwork_DataPort = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
            this.m_oLblDeviceNetwork_MessagePort = new System.Windows.Forms.Label();
            this.m_oLblDeviceNetwork_DataPort = new System.Windows.Forms.Label();
            this.m_oBtnOKClose = new System.Windows.Forms.Button();
            this.m_oBtnCancel = new System.Windows.Forms.Button();
            this.m_ChbUseProxy = new System.Windows.Forms.CheckBox();
            this.m_oLblUseProxy = new System.Windows.Forms.Label();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oBtnDefaultValues = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_oTbDeviceNetwork_IPAddress
			// 
			this.m_oTbDeviceNetwork_IPAddress.Location = new System.Drawing.Point(184, 88);
			this.m_oTbDeviceNetwork_IPAddress.Name = "m_oTbDeviceNetwork_IPAddress";
			this.m_oTbDeviceNetwork_IPAddress.Size = new System.Drawing.Size(176, 20);
			this.m_oTbDeviceNetwork_IPAddress.TabIndex = 2;
			this.m_oTbDeviceNetwork_IPAddress.Text = "DeviceNetwork_Address";
			// 
			// m_oTbDeviceNetwork_MessagePort
			// 
			this.m_oTbDeviceNetwork_MessagePort.Location = new System.Drawing.Point(184, 120);
			this.m_oTbDeviceNetwork_MessagePort.Name = "m_oTbDeviceNetwork_MessagePort";
			this.m_oTbDeviceNetwork_MessagePort.Size = new System.Drawing.Size(72, 20);
			this.m_oTbDeviceNetwork_MessagePort.TabIndex = 4;
			this.m_oTbDeviceNetwork_MessagePort.Text = "DeviceNetwork_MessagePort";
			// 
			// m_oTbDeviceNetwork_DataPort
			// 
			this.m_oTbDeviceNetwork_DataPort.Location = new System.Drawing.Point(184, 152);
			this.m_oTbDeviceNetwork_DataPort.Name = "m_oTbDeviceNetwork_DataPort";
			this.m_oTbDeviceNetwork_DataPort.Size = new System.Drawing.Size(72, 20);
			this.m_oTbDeviceNetwork_DataPort.TabIndex = 6;
			this.m_oTbDeviceNetwork_DataPort.Text = "DeviceNetwork_DataPort";
			// 
			// m_oLblDeviceNetwork_Address
            // 
            this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(8, 88);
            this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
            this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(168, 16);
			this.m_oLblDeviceNetwork_Address.TabIndex = 1;
			this.m_oLblDeviceNetwork_Address.Text = "Netzwerkadresse";
            this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_MessagePort
			// 
            this.m_oLblDeviceNetwork_MessagePort.Location = new System.Drawing.Point(8, 120);
            this.m_oLblDeviceNetwork_MessagePort.Name = "m_oLblDeviceNetwork_MessagePort";
            this.m_oLblDeviceNetwork_MessagePort.Size = new System.Drawing.Size(168, 16);
			this.m_oLblDeviceNetwork_MessagePort.TabIndex = 3;
			this.m_oLblDeviceNetwork_MessagePort.Text = "Nachrichtenport";
            this.m_oLblDeviceNetwork_MessagePort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_DataPort
			// 
            this.m_oLblDeviceNetwork_DataPort.Location = new System.Drawing.Point(8, 152);
            this.m_oLblDeviceNetwork_DataPort.Name = "m_oLblDeviceNetwork_DataPort";
            this.m_oLblDeviceNetwork_DataPort.Size = new System.Drawing.Size(168, 16);
			this.m_oLblDeviceNetwork_DataPort.TabIndex = 5;
			this.m_oLblDeviceNetwork_DataPort.Text = "Datenport";
            this.m_oLblDeviceNetwork_DataPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oBtnOKClose
            // 
            this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnOKClose.Location = new System.Drawing.Point(8, 232);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnOKClose.TabIndex = 9;
            this.m_oBtnOKClose.Text = "OK";
            this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
            // 
            // m_oBtnCancel
            // 
            this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnCancel.Location = new System.Drawing.Point(248, 232);
            this.m_oBtnCancel.Name = "m_oBtnCancel";
            this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnCancel.TabIndex = 11;
            this.m_oBtnCancel.Text = "Abbrechen";
            this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
			// 
			// m_ChbUseProxy
			// 
			this.m_ChbUseProxy.Location = new System.Drawing.Point(184, 184);
			this.m_ChbUseProxy.Name = "m_ChbUseProxy";
			this.m_ChbUseProxy.Size = new System.Drawing.Size(176, 16);
			this.m_ChbUseProxy.TabIndex = 8;
			// 
			// m_oLblUseProxy
			// 
			this.m_oLblUseProxy.Location = new System.Drawing.Point(8, 184);
			this.m_oLblUseProxy.Name = "m_oLblUseProxy";
            this.m_oLblUseProxy.Size = new System.Drawing.Size(168, 16);
			this.m_oLblUseProxy.TabIndex = 7;
			this.m_oLblUseProxy.Text = "Proxy-Server verwenden";
            this.m_oLblUseProxy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(367, 80);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Um eine Verbindung zu einem Gerät aufzubauen, welches nicht über die Such-Funktion"+
				" gefunden wurde, müssen die folgenden Angaben korrekt, also entsprechend den ta"+
				"tsächlichen Geräteeinstellungen, eingegeben werden.";
            this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnDefaultValues
			// 
			this.m_oBtnDefaultValues.Location = new System.Drawing.Point(128, 232);
			this.m_oBtnDefaultValues.Name = "m_oBtnDefaultValues";
			this.m_oBtnDefaultValues.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnDefaultValues.TabIndex = 10;
			this.m_oBtnDefaultValues.Text = "Standardwerte";
			this.m_oBtnDefaultValues.Click += new System.EventHandler(this.m_oBtnDefaultValues_Click);
			// 
			// Device_NetworkProperty_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(367, 260);
			this.ControlBox = false;
			this.Controls.Add(this.m_oBtnDefaultValues);
			this.Controls.Add(this.m_oTbInfo);
            this.Controls.Add(this.m_oBtnOKClose);
            this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNetwork_MessagePort);
			this.Controls.Add(this.m_ChbUseProxy);
			this.Controls.Add(this.m_oTbDeviceNetwork_MessagePort);
			this.Controls.Add(this.m_oTbDeviceNetwork_IPAddress);
			this.Controls.Add(this.m_oTbDeviceNetwork_DataPort);
			this.Controls.Add(this.m_oLblUseProxy);
			this.Controls.Add(this.m_oLblDeviceNetwork_DataPort);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_NetworkProperty_Dlg";
			this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gerät manuell vorgeben";
            this.Load += new System.EventHandler(this.Device_NetworkProperty_Dlg_Load);
            this.ResumeLayout(false);
		}

		#region Properties

		/// <summary>
		/// Returns null only when there is no device manager; otherwise it passes on whatever
		/// module the manager holds.
		/// </summary>
		public IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				if (m_oDeviceManager == null)
					return null;
                return m_oDeviceManager.PlugInModule;
			}
		}
		#endregion Properties


		/// <summary>
		/// Each call passes a key and the German text that serves as the fallback.
		/// </summary>
		protected void Translate()
		{
			// Without a module the designer's German texts remain.
			if (PlugInModule!=null)
			{
				Text = PlugInModule.Translate("Device_NetworkProperty_Dlg.Title", "Gerät manuell vorgeben");
				m_oTbInfo.Text = PlugInModule.Translate("Device_NetworkProperty_Dlg.m_oTbInfo", "Um eine Verbindung zu einem Gerät aufzubauen, welches nicht über die Such-Funktion"+
                    " gefunden wurde, müssen die folgenden Angaben korrekt, also entsprechend den ta"+
                    "tsächlichen Geräteeinstellungen, eingegeben werden.");
				m_oLblDeviceNetwork_Address.Text = PlugInModule.Translate("CommonTitle.Address", "Netzwerkadresse");
				m_oLblDeviceNetwork_MessagePort.Text = PlugInModule.Translate("CommonTitle.MessagePort", "Nachrichtenport");
				m_oLblDeviceNetwork_DataPort.Text = PlugInModule.Translate("CommonTitle.DataPort", "Datenport");
				m_oLblUseProxy.Text = PlugInModule.Translate("Device_NetworkProperty_Dlg.m_oLblUseProxy", "Proxy-Server verwenden");
				m_oBtnDefaultValues.Text = PlugInModule.Translate("DialogTitle.Default", "Standardwert");
				m_oBtnOKClose.Text = PlugInModule.Translate("DialogTitle.OK", "OK");
				m_oBtnCancel.Text = PlugInModule.Translate("DialogTitle.Cancel", "Abbrechen");
			}
		}

		/// <summary>
		/// Every check runs even after an earlier one fails, and the values are written to the
		/// properties object only after every check has passed.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// These locals hold the parsed results so that nothing reaches the shared object
			// unless every check succeeds.
			bool isOk = true;
			string sAddress = null;
			string sDeviceName = null;
			int iNewMessagePort = 0;
			int iNewDataPort = 0;
			bool bUseProxy = false;

			if(m_oTbDeviceNetwork_IPAddress.Text.Length > 0) 
			{
				try 
				{
					// Spaces are stripped in the box itself so that the round-trip comparison
					// below runs against the same text that was parsed.
					m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");
					// Parse throws when the text is not an IP literal, which moves control to the
					// name-resolution path in the catch block.
					System.Net.IPAddress oIPA = System.Net.IPAddress.Parse(m_oTbDeviceNetwork_IPAddress.Text);

					if(oIPA.ToString() != m_oTbDeviceNetwork_IPAddress.Text) 
					{
						string sInfoTxt = string.Format(
							PlugInModule.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske" +
							"&#13;'{0}' wurde in '{1}' umgewandelt." +
							"&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske" +
							"&#13;oder ein anderes Zahlensystem erkannt:" +
							"&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'" +
							"&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'" +
							"&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."),
							this.m_oTbDeviceNetwork_IPAddress.Text, oIPA.ToString() );

						// The normalised form is written back so that a second press of OK passes
						// this comparison.
						m_oTbDeviceNetwork_IPAddress.Text = oIPA.ToString();
						MessageBox.Show(sInfoTxt, 
							PlugInModule.Translate("DialogTitle.Info","Hinweis"), 
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);

						// The remaining checks still run, but the dialog stays open for the user
						// to confirm the corrected address.
						isOk = false;
					}
					else
					{
						sAddress = m_oTbDeviceNetwork_IPAddress.Text;
					}
				}
				catch (Exception ex)
				{
					// If there was a failure than the text is not a standard IP Address
					// Now try if the Text corresponds to a domain and try to find the
					// equivalent IP Address
					System.Diagnostics.Trace.WriteLine(ex.ToString());

					// Reached only when the text is not an IP literal. The name is resolved, the
					// first address is taken, and the typed name is kept as the device name.
					try
					{
                        // A name that resolves keeps the resolved address as the stored address
                        // and is also passed on as the device name.
                        System.Net.IPHostEntry hostEntry = System.Net.Dns.Resolve(m_oTbDeviceNetwork_IPAddress.Text);
						System.Net.IPAddress[] addresses = hostEntry.AddressList;

						if (addresses.Length > 0) 
						{
							sAddress = addresses[0].ToString();
							sDeviceName = m_oTbDeviceNetwork_IPAddress.Text;
						}
						else
						{
							// A name that resolves to no address is rejected without any message.
							isOk = false;
						}
					}
					catch (System.Net.Sockets.SocketException ex2)
					{
						System.Diagnostics.Trace.WriteLine(ex2.ToString());

						// A lookup failure gets the full connection checklist, translated through
						// the device manager rather than the plug-in module.
						MessageBox.Show(m_oDeviceManager.Translate("Device_NetworkProperty_Dlg.ConnectErr1", 
							"Das Geräte konnte nicht mit den angegebene Netzwerkadresse bzw. -Ports verbunden werden.\n"+
							"Bitte prüfen Sie die folgenden Punkte:\n"+
							"     - Das Gerät ist betriebsbereit (siehe LED 'A' an der Geräterückseite).\n"+
							"     - Das Gerät ist mit dem Netzwerk verbunden.\n"+
							"     - Die angegebene Adresse und Ports sind korrekt.\n"+
							"     - Der PC ist mit dem Netzwerk verbunden.\n"+
							"     - Die Netzwerkeinstellungen des PC sind für diese Verbindung geeignet.\n"+
							"     - Die IP-Adresse und Netzwerkmaske des Gerätes und des PCs decken sich.\n"+
							"\n"+
							"Mehr Information dazu finden Sie in der Bedienungsanleitung."),
                            m_oDeviceManager.Translate("DialogTitle.Error", "Fehler"));
						isOk = false;				
					}
					catch (ArgumentNullException ex3)
					{
						// Other lookup failures are only traced, and the address is rejected
						// without a message.
						System.Diagnostics.Trace.WriteLine(ex3.ToString());
						isOk = false;				
					}
					catch (Exception ex4)
					{
						System.Diagnostics.Trace.WriteLine(ex4.ToString());
						isOk = false;				
					}
				}
			}
			else
			{
				// An empty address is rejected without any message.
				isOk = false;
			}

			// Ports are checked even when the address failed, so one press of OK can report both
			// problems.
			try 
			{
				// Non-numeric or overflowing text throws here, and the catch below rejects it
				// without any message.
				int iMessagePort = System.Convert.ToInt32(m_oTbDeviceNetwork_MessagePort.Text);
				int iDataPort = System.Convert.ToInt32(m_oTbDeviceNetwork_DataPort.Text);

				// Both ports must lie in 1..65535 and must differ from each other.
				if((iMessagePort == iDataPort)||(iMessagePort <= 0) || (iMessagePort > 65535)||(iDataPort <= 0) || (iDataPort > 65535)) 
				{
					// Example: 10001 and 10000 pass; 10000 and 10000 fail because they are equal;
					// 0 or 70000 fail the range test.
					MessageBox.Show(PlugInModule.Translate("Device_NetworkProperty_Dlg.ConnectErr2", "Ungültige Portnummer verwendet"), 
						PlugInModule.Translate("DialogTitle.Error", "Fehler"));
					isOk = false;
				}
				else
				{
					iNewMessagePort = iMessagePort;
					iNewDataPort = iDataPort;
					// UseProxy is stored only when the ports are accepted.
					bUseProxy = m_ChbUseProxy.Checked;
				}
			} 
			catch(Exception ex) 
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				isOk = false;
			}

			// The OK button has no DialogResult of its own, so the form closes only when every
			// check passed.
			if (isOk==true)
			{
				// The address is written first, then the device name if one came from a resolved
				// host name, then both ports and the proxy flag.
				this.m_oDevice_NetworkProperties.DeviceNetwork_Address = sAddress;
				if (sDeviceName != null)
					this.m_oDevice_NetworkProperties.SetDeviceName(sDeviceName);
				this.m_oDevice_NetworkProperties.DeviceNetwork_MessagePort = iNewMessagePort;
				this.m_oDevice_NetworkProperties.DeviceNetwork_DataPort = iNewDataPort;
				this.m_oDevice_NetworkProperties.UseProxy = bUseProxy;
				// Setting DialogResult to OK tells the caller to read the updated values from the
				// shared object.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Runs each time the form loads, so the controls always start from the object's current
		/// values, not from any earlier edits.
		/// </summary>
		private void Device_NetworkProperty_Dlg_Load(object sender, System.EventArgs e)
		{
			// This replaces the designer's placeholder texts with the current settings.
			m_oTbDeviceNetwork_IPAddress.Text = this.m_oDevice_NetworkProperties.DeviceNetwork_Address;
			// The ports are shown as decimal text, which the OK handler parses back with
			// Convert.ToInt32.
			m_oTbDeviceNetwork_MessagePort.Text = this.m_oDevice_NetworkProperties.DeviceNetwork_MessagePort.ToString();
			m_oTbDeviceNetwork_DataPort.Text = this.m_oDevice_NetworkProperties.DeviceNetwork_DataPort.ToString();
			m_ChbUseProxy.Checked = this.m_oDevice_NetworkProperties.UseProxy;
		}

		/// <summary>
		/// This only fills the controls; nothing is stored until OK passes validation.
		/// </summary>
		private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
		{
			// The defaults are a fixed address, message port 10001 and data port 10000 with no
			// proxy, which pass the port checks because the two differ.
			m_oTbDeviceNetwork_IPAddress.Text = "192.168.2.10";
			m_oTbDeviceNetwork_MessagePort.Text = 10001.ToString();
			m_oTbDeviceNetwork_DataPort.Text = 10000.ToString();
			m_ChbUseProxy.Checked=false;
		}

		/// <summary>
		/// The designer sets DialogResult.Cancel on this button, and that alone closes the dialog.
		/// </summary>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
		}
	}
}
