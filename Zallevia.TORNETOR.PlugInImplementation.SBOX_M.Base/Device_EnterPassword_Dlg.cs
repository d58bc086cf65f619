/*
 * A password prompt for a device connection: the form shows the device name and network address,
 * and returns the entered password and a "remember password" choice through public fields. The
 * caller constructs it with a DeviceManager, sets the display fields and m_bStorePassword, and
 * then shows it. The Load handler copies those fields into the controls. The OK handler checks
 * that the password is not empty, writes the results back and closes the form with OK. The Cancel
 * button closes it through its DialogResult. At construction, control texts are translated through
 * the manager's plug-in module and help support is registered; Dispose removes that help support.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Design;
using System.Resources;


using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces; 
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces; 


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class Device_EnterPassword_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Both strings are shown as label text on Load. Null leaves the label empty.
		/// </summary>
		public String m_strDisplayNetwork_Address;
		public String m_strDeviceName;

		//*************************************************
		// Chosen Password
		public String m_strPassword;

		//*************************************************
		// Store Password for Connection 
		public bool m_bStorePassword = true;

		//*****************************
		private System.ComponentModel.Container components;
		/// <summary>
		/// Although it is declared as a Label, this control is docked to the top of the form and
		/// carries the explanatory text.
		/// </summary>
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.CheckBox m_oChBStorePassword;
		private System.Windows.Forms.Label m_oLblPassword;
		/// <summary>
		/// Input is masked with '*' and limited to 255 characters, so m_strPassword is never longer
		/// than that.
		/// </summary>
		private System.Windows.Forms.TextBox m_oTbPassword;

		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;

		//*****************************
		private DeviceManager m_oDeviceManager;







		//*****************************
		public Device_EnterPassword_Dlg(DeviceManager oDeviceManagerRef)
		{
			// The manager is required because the constructor, Translate and Dispose all
			// dereference it.
			if (oDeviceManagerRef==null)
			{
				throw new System.ArgumentNullException("DeviceManager oDeviceManagerRef"
					, "Device_EnterPassword_Dlg(): Contructor was called with null reference");
			}
			m_oDeviceManager = oDeviceManagerRef;

			// InitializeComponent must run before Translate, which overwrites the texts of the
			// controls it creates.
			InitializeComponent();

			m_oDeviceManager.AddHelpSupport(this);
			Translate();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Help support is removed regardless of disposing. If the manager is not an
			// IHelp_Host_V0102, only a trace line is written.
			IHelp_Host_V0102 oHelp_Host = m_oDeviceManager as IHelp_Host_V0102;
			if (oHelp_Host != null)
			{
				((IHelp_Provider_V0102)oHelp_Host).RemoveHelpSupport(this);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in "+ this.ToString());
			}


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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_EnterPassword_Dlg));
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oTbPassword = new System.Windows.Forms.TextBox();
			this.m_oLblPassword = new System.Windows.Forms.Label();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oChBStorePassword = new System.Windows.Forms.CheckBox();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(384, 80);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Für den Verbindungsaufbau wird ein Passwort benötigt. Das Gerätepasswort dient zu" +
				"m Schutz vor unberechtigten Zugriffen. Geben Sie das Passwort des Gerätes ein. D" +
				"as Passwort kann gepeichert werden; damit entfällt die Passworteingabe bei der n" +
				"ächsten Verbindung. ";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbPassword
			// 
			this.m_oTbPassword.Location = new System.Drawing.Point(168, 160);
			this.m_oTbPassword.MaxLength = 255;
			this.m_oTbPassword.Name = "m_oTbPassword";
			this.m_oTbPassword.PasswordChar = '*';
			this.m_oTbPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbPassword.TabIndex = 6;
			this.m_oTbPassword.Text = "";
			// 
			// m_oLblPassword
			// 
			this.m_oLblPassword.Location = new System.Drawing.Point(8, 160);
			this.m_oLblPassword.Name = "m_oLblPassword";
			this.m_oLblPassword.Size = new System.Drawing.Size(128, 16);
			this.m_oLblPassword.TabIndex = 5;
			this.m_oLblPassword.Text = "Passwort";
			this.m_oLblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(56, 240);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 8;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(208, 240);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 9;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oChBStorePassword
			// 
			this.m_oChBStorePassword.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_oChBStorePassword.Location = new System.Drawing.Point(8, 192);
			this.m_oChBStorePassword.Name = "m_oChBStorePassword";
			this.m_oChBStorePassword.Size = new System.Drawing.Size(176, 32);
			this.m_oChBStorePassword.TabIndex = 7;
			this.m_oChBStorePassword.Text = "Passwort für nächsten Verbindungsaubau merken";
			// 
			// m_oLblDeviceNetwork_AddressTitle
			// 
			this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(8, 112);
			this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
			this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 3;
			this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
			this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_Address
			// 
			this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(168, 112);
			this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
			this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(208, 20);
			this.m_oLblDeviceNetwork_Address.TabIndex = 4;
			this.m_oLblDeviceNetwork_Address.Text = "Adresse";
			this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNameTitle
			// 
			this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 88);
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
			this.m_oLblDeviceName.Location = new System.Drawing.Point(168, 88);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(208, 20);
			this.m_oLblDeviceName.TabIndex = 2;
			this.m_oLblDeviceName.Text = "Name";
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_EnterPassword_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(384, 269);
			this.ControlBox = false;
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
			this.Controls.Add(this.m_oChBStorePassword);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oTbPassword);
			this.Controls.Add(this.m_oLblPassword);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_EnterPassword_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Passwort des Geräts eingeben";
			this.Load += new System.EventHandler(this.Device_EnterPassword_Dlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Passes the manager's module through. Translate reads it for every text and must handle a
		/// null result.
		/// </summary>
		public IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				if (m_oDeviceManager==null) return null;
				return m_oDeviceManager.PlugInModule;
			}
		}
		protected void Translate()
		{
			// Without a plug-in module the designer's German texts stay. The module must implement
			// ITranslation_Provider, otherwise the casts throw InvalidCastException.
			if (m_oDeviceManager.PlugInModule!=null)
			{
				// Each call passes a lookup key and the designer's German text as the default. The
				// CommonTitle and DialogTitle keys are shared names rather than ones prefixed with
				// this dialog's name.
				this.Text = 
					((ITranslation_Provider)PlugInModule).Translate(
					"Device_EnterPassword_Dlg.Title", "Passwort des Geräts eingeben");

				m_oTbInfo.Text = ((ITranslation_Provider)PlugInModule).Translate(
					"Device_EnterPassword_Dlg.m_oTbInfo", "Für den Verbindungsaufbau wird ein Passwort benötigt. Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Geben Sie das Passwort des Gerätes ein. Das Passwort kann gepeichert werden; damit entfällt die Passworteingabe bei der nächsten Verbindung.");
					
				m_oChBStorePassword.Text = ((ITranslation_Provider)PlugInModule).Translate(
					"Device_EnterPassword_Dlg.m_oChBStorePassword", "Passwort für nächsten Verbindungsaubau merken");
					
				m_oLblPassword.Text = ((ITranslation_Provider)PlugInModule).Translate(
					"Device_EnterPassword_Dlg.m_oLblPassword", "Passwort");

				m_oLblDeviceNetwork_AddressTitle.Text = ((ITranslation_Provider)PlugInModule).Translate(
					"CommonTitle.Address", "Netzwerkadresse");
					
				m_oLblDeviceNameTitle.Text = ((ITranslation_Provider)PlugInModule).Translate(
					"CommonTitle.DeviceName", "Gerätename");

				m_oBtnOKClose.Text = ((ITranslation_Provider)PlugInModule).Translate(
					"DialogTitle.OK", "OK");
					
				m_oBtnCancel.Text = ((ITranslation_Provider)PlugInModule).Translate(
					"DialogTitle.Cancel", "Abbrechen");
			}
		}
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			bool bSelfCheck = true;
			// An empty box is rejected here. Whitespace-only input passes because only the length
			// is checked.
			if (m_oTbPassword.Text.Length<=0)
			{
				// Unlike the control texts, this message is not passed through the translation
				// provider.
				MessageBox.Show("Bitte Passwort eingeben");
				bSelfCheck = false;
				// The OK button has DialogResult.OK, so the form would close after this handler
				// returns. Resetting the result to None keeps the dialog open for another try.
				this.DialogResult = DialogResult.None;
			}
			if (bSelfCheck)
			{
				// The password and store flag are written back only on OK. After Cancel,
				// m_strPassword keeps whatever value it had.
				m_strPassword = m_oTbPassword.Text;
				m_bStorePassword = m_oChBStorePassword.Checked;
				this.DialogResult = DialogResult.OK;
				// Close is called after DialogResult is set, so the caller reads OK as the result.
				this.Close();
			}
		}

		private void Device_EnterPassword_Dlg_Load(object sender, System.EventArgs e)
		{
			// Fields are copied into the controls only here, so the caller sets device name,
			// address and m_bStorePassword before showing the dialog. Later changes are not
			// displayed.
			m_oLblDeviceName.Text = m_strDeviceName;
			m_oLblDeviceNetwork_Address.Text = m_strDisplayNetwork_Address;
			// m_bStorePassword starts as true, so the checkbox is checked unless the caller clears
			// the field before the form loads.
			m_oChBStorePassword.Checked = m_bStorePassword;
		}
	}
}
