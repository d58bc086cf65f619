/*
 * Shows a modal Windows Forms dialog that collects a device's current password, a new password
 * entered twice, and a flag for remembering the password. The caller builds it with a device
 * object, may preset m_bStorePassword, shows it, and reads the three public fields after an OK
 * result. The device object is cast to several interfaces: help provider at construction and
 * disposal, translation provider for every visible text and message, and network-properties source
 * for the name and address shown on load. The OK handler validates the new password, and only when
 * it passes does it copy the entries into the public fields and close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Zusammenfassung für Device_ChangePassword_Dlg.
	/// </summary>
	public class Device_ChangePassword_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Filled only when OK passes validation; the Load handler does not copy it into the
		/// old-password box.
		/// </summary>
		public string m_strCurrentPassword; // Input/Output-Parameter
		public string m_strNewPassword; // Input/Output-Parameter
		/// <summary>
		/// Read by the Load handler to preset the checkbox, so set it before showing the dialog; a
		/// valid OK overwrites it with the checkbox state.
		/// </summary>
		public bool m_bStorePassword; // Input/Output-Parameter

		// Form-Controls
		private System.Windows.Forms.TextBox m_oTbOldPassword;
		private System.Windows.Forms.TextBox m_oTbNewPassword;
		private System.Windows.Forms.TextBox m_oTbNewPassword2;
		private System.Windows.Forms.Panel m_oPnlTop;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Label m_oLblOldPassword;
		private System.Windows.Forms.Label m_oLblNewPassword;
		private System.Windows.Forms.Label m_oLblNewPassword2;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.CheckBox m_oChBStorePassword;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Never null after construction; the help, translation and network-property casts below
		/// are all applied to this object, and a cast throws if the device lacks that interface.
		/// </summary>
		private IDevice m_itfDevice = null;

		/// <summary>
		/// InitializeComponent must run before Translate, because Translate writes to the controls
		/// it creates; help registration sits between the two.
		/// </summary>
		public Device_ChangePassword_Dlg(IDevice itfDevice)
		{
			// Input
			if(itfDevice == null)
				throw new ArgumentNullException("IDevice itfDevice", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");
			m_itfDevice = itfDevice;

			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			// Add form to help engine
			((IHelp_Provider)this.Device).AddHelpSupport(this); 

			Translate();
		}

		/// <summary>
		/// Der gesamte verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Removes the help support registered in the constructor before the designer
			// components are released; if the device does not implement the V0102 host interface,
			// removal is skipped and only a trace line is written.
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 itfHost = this.Device as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102;
			if(itfHost != null)
			{
				((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Provider_V0102)itfHost).RemoveHelpSupport(this); 
			}
			else
			{
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}

			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			System.Resources.ResourceManager resources = 
				new System.Resources.ResourceManager(typeof(Device_ChangePassword_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oLblOldPassword = new System.Windows.Forms.Label();
			this.m_oLblNewPassword = new System.Windows.Forms.Label();
			this.m_oLblNewPassword2 = new System.Windows.Forms.Label();
			this.m_oTbOldPassword = new System.Windows.Forms.TextBox();
			this.m_oTbNewPassword = new System.Windows.Forms.TextBox();
			this.m_oTbNewPassword2 = new System.Windows.Forms.TextBox();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oChBStorePassword = new System.Windows.Forms.CheckBox();
			this.m_oPnlTop = new System.Windows.Forms.Panel();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_oPnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(80, 312);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 13;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(200, 312);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 14;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oLblOldPassword
			// 
			this.m_oLblOldPassword.Location = new System.Drawing.Point(8, 168);
			this.m_oLblOldPassword.Name = "m_oLblOldPassword";
			this.m_oLblOldPassword.Size = new System.Drawing.Size(128, 24);
			this.m_oLblOldPassword.TabIndex = 6;
			this.m_oLblOldPassword.Text = "Altes Passwort";
			this.m_oLblOldPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblNewPassword
			// 
			this.m_oLblNewPassword.Location = new System.Drawing.Point(8, 208);
			this.m_oLblNewPassword.Name = "m_oLblNewPassword";
			this.m_oLblNewPassword.Size = new System.Drawing.Size(128, 24);
			this.m_oLblNewPassword.TabIndex = 8;
			this.m_oLblNewPassword.Text = "Neues Passwort";
			this.m_oLblNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblNewPassword2
			// 
			this.m_oLblNewPassword2.Location = new System.Drawing.Point(8, 240);
			this.m_oLblNewPassword2.Name = "m_oLblNewPassword2";
			this.m_oLblNewPassword2.Size = new System.Drawing.Size(128, 24);
			this.m_oLblNewPassword2.TabIndex = 10;
			this.m_oLblNewPassword2.Text = "Neues Passwort (wiederholen)";
			this.m_oLblNewPassword2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbOldPassword
			// 
			this.m_oTbOldPassword.Location = new System.Drawing.Point(168, 168);
			this.m_oTbOldPassword.MaxLength = 255;
			this.m_oTbOldPassword.Name = "m_oTbOldPassword";
			this.m_oTbOldPassword.PasswordChar = '*';
			this.m_oTbOldPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbOldPassword.TabIndex = 7;
			this.m_oTbOldPassword.Text = "";
			// 
			// m_oTbNewPassword
			// 
			this.m_oTbNewPassword.Location = new System.Drawing.Point(168, 208);
			this.m_oTbNewPassword.MaxLength = 255;
			this.m_oTbNewPassword.Name = "m_oTbNewPassword";
			this.m_oTbNewPassword.PasswordChar = '*';
			this.m_oTbNewPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbNewPassword.TabIndex = 9;
			this.m_oTbNewPassword.Text = "";
			// 
			// m_oTbNewPassword2
			// 
			this.m_oTbNewPassword2.Location = new System.Drawing.Point(168, 240);
			this.m_oTbNewPassword2.MaxLength = 255;
			this.m_oTbNewPassword2.Name = "m_oTbNewPassword2";
			this.m_oTbNewPassword2.PasswordChar = '*';
			this.m_oTbNewPassword2.Size = new System.Drawing.Size(208, 20);
			this.m_oTbNewPassword2.TabIndex = 11;
			this.m_oTbNewPassword2.Text = "";
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 24);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(384, 80);
			this.m_oTbInfo.TabIndex = 1;
			this.m_oTbInfo.Text = "Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Wählen Sie das P" +
				"asswort entsprechend den Sicherheitsrichtlinien Ihrer Organisation. Achtung: Bei" +
				" Verlust des Passwortes gibt es keine Möglichkeit mehr sich mit dem Gerät zu ve" +
				"rbinden. Kontaktieren Sie in diesem Fall den Zallevia Service.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oChBStorePassword
			// 
			this.m_oChBStorePassword.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_oChBStorePassword.Location = new System.Drawing.Point(8, 272);
			this.m_oChBStorePassword.Name = "m_oChBStorePassword";
			this.m_oChBStorePassword.Size = new System.Drawing.Size(176, 32);
			this.m_oChBStorePassword.TabIndex = 12;
			this.m_oChBStorePassword.Text = "Passwort für nächsten Verbindungsaufbau merken";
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
			this.m_oPnlTop.Size = new System.Drawing.Size(384, 24);
			this.m_oPnlTop.TabIndex = 0;
			// 
			// m_oLblDeviceName
			// 
			this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(360, 20);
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
			// m_oLblDeviceNetwork_AddressTitle
			// 
			this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(8, 136);
			this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
			this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 4;
			this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
			this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_Address
			// 
			this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(168, 136);
			this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
			this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(208, 20);
			this.m_oLblDeviceNetwork_Address.TabIndex = 5;
			this.m_oLblDeviceNetwork_Address.Text = "Adresse";
			this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNameTitle
			// 
			this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 112);
			this.m_oLblDeviceNameTitle.Name = "m_oLblDeviceNameTitle";
			this.m_oLblDeviceNameTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNameTitle.TabIndex = 2;
			this.m_oLblDeviceNameTitle.Text = "Gerätename";
			this.m_oLblDeviceNameTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.Location = new System.Drawing.Point(168, 112);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(208, 20);
			this.label1.TabIndex = 3;
			this.label1.Text = "Name";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_ChangePassword_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(384, 341);
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_oChBStorePassword);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oTbOldPassword);
			this.Controls.Add(this.m_oTbNewPassword);
			this.Controls.Add(this.m_oTbNewPassword2);
			this.Controls.Add(this.m_oLblOldPassword);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblNewPassword);
			this.Controls.Add(this.m_oLblNewPassword2);
			this.Controls.Add(this.m_oPnlTop);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_ChangePassword_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Passwort des Geräts ändern";
			this.Load += new System.EventHandler(this.Device_ChangePassword_Dlg_Load);
			this.m_oPnlTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public IDevice Device
		{
			get { return m_itfDevice; }
		}

		/// <summary>
		/// Replaces the designer texts with translations looked up by key, passing the German
		/// designer text as the fallback.
		/// </summary>
		protected void Translate()
		{
			if(m_itfDevice != null)
			{
				// Translate title of this form
				this.Text = ((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.Title", "Passwort des Geräts ändern"); 

				// Translate info text of this form
				m_oTbInfo.Text = ((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.m_oTbInfo" , "Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Wählen Sie das Passwort entsprechend den Sicherheitsrichtlinien Ihrer Organisation. Achtung: Bei Verlust des Passwortes gibt es keine Möglichkeit mehr sich mit dem Gerät zu verbinden. Kontaktieren Sie in diesem Fall den Zallevia Service."); 

				// Translate common texts
				m_oLblDeviceNetwork_AddressTitle.Text = ((ITranslation_Provider)this.Device).Translate("CommonTitle.Address" , "Netzwerkadresse"); 
				m_oLblDeviceNameTitle.Text = ((ITranslation_Provider)this.Device).Translate("CommonTitle.DeviceName" , "Gerätename"); 

				// Translate all other controls
				m_oLblOldPassword.Text = ((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.m_oLblOldPassword" , "Altes Passwort"); 
				m_oLblNewPassword.Text = ((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.m_oLblNewPassword" , "Neues Passwort"); 
				m_oLblNewPassword2.Text = ((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.m_oLblNewPassword2" , "Neues Passwort (wiederholen)"); 
				m_oChBStorePassword.Text = ((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.m_oChBStorePassword" , "Passwort für nächsten Verbindungsaufbau merken"); 
			
				m_oBtnOKClose.Text = ((ITranslation_Provider)this.Device).Translate("DialogTitle.OK" , "OK"); 
				m_oBtnCancel.Text = ((ITranslation_Provider)this.Device).Translate("DialogTitle.Cancel" , "Abbrechen"); 
			}
		}

		/// <summary>
		/// Three checks run in order and only the first failing one is reported; on any failure the
		/// dialog stays open because DialogResult is not set.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// validate form content
			bool bValid = true;
			// On a mismatch both new-password boxes are cleared, so the user retypes both.
			if(m_oTbNewPassword.Text != m_oTbNewPassword2.Text)
			{
				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.PwdErr1" , "Passwort Wiederholung stimmt nicht überein, bitte Passwörter erneut eingeben"),
					((ITranslation_Provider)this.Device).Translate("DialogTitle.Error", "Fehler"),
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				m_oTbNewPassword.Text = "";
				m_oTbNewPassword2.Text = "";
				bValid = false;
			}
			else if(m_oTbNewPassword.Text.Length < 5 || m_oTbNewPassword.Text.Length > 64)
			{
				// The length must be 5 to 64 inclusive; the text boxes accept up to 255
				// characters, so a 4-character or 70-character entry ends up here.
				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.PwdErr2" , "Es wurde ein zu kurzes oder zu langes neues Passwort eingegeben, bitte Passwort mit mindestens 5, maximal 64 Zeichen eingeben."),
					((ITranslation_Provider)this.Device).Translate("DialogTitle.Error", "Fehler"),
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				bValid = false;
			}
			else if(m_oTbNewPassword.Text.IndexOfAny(new char[] {' ', '.', ';', ',', '\t'}) >= 0)
			{
				// Rejects a space, period, semicolon, comma or tab anywhere in the new password,
				// e.g. "ab cd1".
				System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.PwdErr3" , "Es wurden ungültige Zeichen für das neues Passwort eingegeben, bitte im Passwort keine Trennzeichen wie Komma, Leerzeichen, Tab etc. verwenden"),
					((ITranslation_Provider)this.Device).Translate("DialogTitle.Error", "Fehler"),

					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				bValid = false;
			}
			if(bValid)
			{
				// Copy form values into IO-parameter
				m_strCurrentPassword = m_oTbOldPassword.Text;
				m_strNewPassword = m_oTbNewPassword.Text;
				m_bStorePassword = m_oChBStorePassword.Checked;

				// Matching this fixed literal only triggers a warning; the password is still
				// accepted and the dialog closes with OK.
				if("Zallevia" == m_strNewPassword)
				{
					System.Windows.Forms.MessageBox.Show(((ITranslation_Provider)this.Device).Translate("Device_ChangePassword_Dlg.PwdErr4" , "Achtung: Sie wollen das Auslieferungspasswort als neues Passwort verwenden, dies stellt ein Sicherheitsrisiko dar. Bitte ändern Sie das Passwort des Gerätes umgehend !"),
						((ITranslation_Provider)this.Device).Translate("DialogTitle.Warning", "Warnung"),
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
  				}

				// An OK result is what tells the caller to read the public fields; Cancel closes
				// through the button's own DialogResult without touching them.
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Runs after construction, so the caller's preset m_bStorePassword reaches the checkbox
		/// here; the name and address come from the device's network-properties interface.
		/// </summary>
		private void Device_ChangePassword_Dlg_Load(object sender, System.EventArgs e)
		{
			this.m_oLblDeviceName.Text = ((IDevice_NetworkProperties)this.m_itfDevice).GetDisplayName();
			this.m_oLblDeviceNetwork_Address.Text = ((IDevice_NetworkProperties)this.m_itfDevice).GetDisplayAddress();

			this.m_oChBStorePassword.Checked = this.m_bStorePassword;
		}
	}
}
