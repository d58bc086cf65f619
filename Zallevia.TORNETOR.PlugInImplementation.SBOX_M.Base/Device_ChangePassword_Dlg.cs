/*
 * A modal Windows Forms dialog that collects a device's old password, a new password typed twice
 * and a "remember password" flag, and hands them back through public fields. The constructor needs
 * network properties and a device manager, registers help support, and then overwrites the
 * designer texts with translations. Load shows the device name and address and presets the
 * checkbox from m_bStorePassword, so a caller can set that field before showing the dialog. OK
 * validates the new password, and only on success copies the inputs to the public fields and ends
 * with DialogResult.OK. Dispose unregisters help support when the manager supports it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class Device_ChangePassword_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Filled from the old-password box only after OK passes validation; otherwise it keeps
		/// whatever value it had.
		/// </summary>
		public string m_strCurrentPassword;
		public string m_strNewPassword;
		/// <summary>
		/// Read by the Load handler to preset the checkbox, then overwritten with the checkbox
		/// state on a successful OK.
		/// </summary>
		public bool   m_bStorePassword;
		
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox m_oTbOldPassword;
		private System.Windows.Forms.TextBox m_oTbNewPassword;
		private System.Windows.Forms.TextBox m_oTbNewPassword2;
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Label m_oLblOldPassword;
		private System.Windows.Forms.Label m_oLblNewPassword;
		private System.Windows.Forms.Label m_oLblNewPassword2;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.CheckBox m_oChBStorePassword;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties m_itfNetworkProp;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;

		/// <summary>
		/// Used for every translation and for help registration; the constructor guarantees it is
		/// not null.
		/// </summary>
		private IDeviceManager m_itfDeviceManager;
 

		/// <summary>
		/// Konstruktor
		/// </summary>
		public Device_ChangePassword_Dlg(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties itfNetworkProp, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDeviceManager itfDeviceManager)
		{
			// Both arguments are checked before InitializeComponent, so a null argument throws
			// before any control is created.
			if(itfNetworkProp == null)
			{
				throw new ArgumentNullException("IDevice_NetworkProperties itfNetworkProp", "Device_ChangePassword_Dlg(): Contructor was called with null reference");
			}
			if(itfDeviceManager == null)
			{
				throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_ChangePassword_Dlg(): Contructor was called with null reference");
			}
			m_itfNetworkProp    = itfNetworkProp;
			m_itfDeviceManager  = itfDeviceManager;

			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			// Help support is registered here and removed in Dispose. Translate must follow
			// InitializeComponent because it writes into the controls that method creates.
			DeviceManager.AddHelpSupport(this);
			Translate();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Help removal happens only when the manager implements the V0102 help host interface;
			// otherwise only a trace line is written. This runs whether or not disposing is true,
			// before the components are released.
			if (DeviceManager is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102)
			{
				((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102)DeviceManager).RemoveHelpSupport(this);
			}
			else
			{
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}
			
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_ChangePassword_Dlg));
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
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(64, 312);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 12;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(216, 312);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 13;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oLblOldPassword
			// 
			this.m_oLblOldPassword.Location = new System.Drawing.Point(8, 160);
			this.m_oLblOldPassword.Name = "m_oLblOldPassword";
			this.m_oLblOldPassword.Size = new System.Drawing.Size(128, 20);
			this.m_oLblOldPassword.TabIndex = 5;
			this.m_oLblOldPassword.Text = "Altes Passwort";
			this.m_oLblOldPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblNewPassword
			// 
			this.m_oLblNewPassword.Location = new System.Drawing.Point(8, 200);
			this.m_oLblNewPassword.Name = "m_oLblNewPassword";
			this.m_oLblNewPassword.Size = new System.Drawing.Size(128, 20);
			this.m_oLblNewPassword.TabIndex = 7;
			this.m_oLblNewPassword.Text = "Neues Passwort";
			this.m_oLblNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblNewPassword2
			// 
			this.m_oLblNewPassword2.Location = new System.Drawing.Point(8, 232);
			this.m_oLblNewPassword2.Name = "m_oLblNewPassword2";
			this.m_oLblNewPassword2.Size = new System.Drawing.Size(128, 24);
			this.m_oLblNewPassword2.TabIndex = 9;
			this.m_oLblNewPassword2.Text = "Neues Passwort (wiederholen)";
			this.m_oLblNewPassword2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbOldPassword
			// 
			this.m_oTbOldPassword.Location = new System.Drawing.Point(168, 160);
			this.m_oTbOldPassword.MaxLength = 255;
			this.m_oTbOldPassword.Name = "m_oTbOldPassword";
			this.m_oTbOldPassword.PasswordChar = '*';
			this.m_oTbOldPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbOldPassword.TabIndex = 6;
			this.m_oTbOldPassword.Text = "";
			// 
			// m_oTbNewPassword
			// 
			this.m_oTbNewPassword.Location = new System.Drawing.Point(168, 200);
			this.m_oTbNewPassword.MaxLength = 255;
			this.m_oTbNewPassword.Name = "m_oTbNewPassword";
			this.m_oTbNewPassword.PasswordChar = '*';
			this.m_oTbNewPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbNewPassword.TabIndex = 8;
			this.m_oTbNewPassword.Text = "";
			// 
			// m_oTbNewPassword2
			// 
			this.m_oTbNewPassword2.Location = new System.Drawing.Point(168, 232);
			this.m_oTbNewPassword2.MaxLength = 255;
			this.m_oTbNewPassword2.Name = "m_oTbNewPassword2";
			this.m_oTbNewPassword2.PasswordChar = '*';
			this.m_oTbNewPassword2.Size = new System.Drawing.Size(208, 20);
			this.m_oTbNewPassword2.TabIndex = 10;
			this.m_oTbNewPassword2.Text = "";
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(384, 80);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Wählen Sie das P" +
				"asswort entsprechend den Sicherheitsrichtlinien Ihrer Organisation. Achtung: Bei" +
				" Verlust des Passwortes gibt es keine Möglichkeit mehr sich mit dem Gerät zu ver" +
				"binden. Kontaktieren Sie in diesem Fall den Zallevia Service.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oChBStorePassword
			// 
			this.m_oChBStorePassword.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_oChBStorePassword.Location = new System.Drawing.Point(8, 264);
			this.m_oChBStorePassword.Name = "m_oChBStorePassword";
			this.m_oChBStorePassword.Size = new System.Drawing.Size(176, 32);
			this.m_oChBStorePassword.TabIndex = 11;
			this.m_oChBStorePassword.Text = "Passwort für nächsten Verbindungsaufbau merken";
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
			// Device_ChangePassword_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(384, 341);
			this.ControlBox = false;
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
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
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_ChangePassword_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Passwort des Geräts ändern";
			this.Load += new System.EventHandler(this.Device_ChangePassword_Dlg_Load);
			this.ResumeLayout(false);
		}
		#endregion
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties NetworkProperties
		{
			get
			{
				return m_itfNetworkProp;
			}
		}
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDeviceManager DeviceManager
		{
			get
			{
				return m_itfDeviceManager;
			}
		}
		/// <summary>
		/// Each call passes a lookup key and the German default text, which matches the designer
		/// text, so the dialog reads the same if no translation exists.
		/// </summary>
		protected void Translate()
		{
			if(DeviceManager != null)
			{
				this.Text								= DeviceManager.Translate("Device_ChangePassword_Dlg.Title", "Passwort des Geräts ändern");
				m_oTbInfo.Text							= DeviceManager.Translate("Device_ChangePassword_Dlg.m_oTbInfo", "Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Wählen Sie das Passwort entsprechend den Sicherheitsrichtlinien Ihrer Organisation. Achtung: Bei Verlust des Passwortes gibt es keine Möglichkeit mehr sich mit dem Gerät zu verbinden. Kontaktieren Sie in diesem Fall den Zallevia Service.");
				m_oLblDeviceNetwork_AddressTitle.Text	= DeviceManager.Translate("CommonTitle.Address", "Netzwerkadresse");
				m_oLblDeviceNameTitle.Text				= DeviceManager.Translate("CommonTitle.DeviceName", "Gerätename");
				m_oLblOldPassword.Text					= DeviceManager.Translate("Device_ChangePassword_Dlg.m_oLblOldPassword", "Altes Passwort");
				m_oLblNewPassword.Text					= DeviceManager.Translate("Device_ChangePassword_Dlg.m_oLblNewPassword", "Neues Passwort");
				m_oLblNewPassword2.Text					= DeviceManager.Translate("Device_ChangePassword_Dlg.m_oLblNewPassword2", "Neues Passwort (wiederholen)");
				m_oChBStorePassword.Text				= DeviceManager.Translate("Device_ChangePassword_Dlg.m_oChBStorePassword", "Passwort für nächsten Verbindungsaufbau merken");
				m_oBtnOKClose.Text						= DeviceManager.Translate("DialogTitle.OK", "OK");
				m_oBtnCancel.Text						= DeviceManager.Translate("DialogTitle.Cancel", "Abbrechen");
			}
		}

		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			bool bAllChecksAreOK = true;
			// The rules are checked in order and only the first failure is reported. On a mismatch
			// both new-password boxes are cleared and the old one is kept, and the dialog stays
			// open for another try.
			if(m_oTbNewPassword.Text != m_oTbNewPassword2.Text)
			{
				MessageBox.Show(DeviceManager.Translate("Device_ChangePassword_Dlg.PwdErr1", "Passwort Wiederholung stimmt nicht überein, bitte Passwörter erneut eingeben"),
					DeviceManager.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				
				m_oTbNewPassword.Text  = "";
				m_oTbNewPassword2.Text = "";
				bAllChecksAreOK = false;
			}
			else if(m_oTbNewPassword.Text.Length < 5 || m_oTbNewPassword.Text.Length > 64)
			{
				// Length is counted in characters: "abcd" (4) fails, "abcde" (5) passes, and 65
				// characters fail even though the text boxes accept up to 255.
				MessageBox.Show(DeviceManager.Translate("Device_ChangePassword_Dlg.PwdErr2", "Es wurde ein zu kurzes oder zu langes neues Passwort eingegeben, bitte Passwort mit mindestens 5, maximal 64 Zeichen eingeben."),
					DeviceManager.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				bAllChecksAreOK = false;
			}
			else if(m_oTbNewPassword.Text.IndexOfAny(new char[] {' ', '.', ';', ',', '\t'}) >= 0)
			{
				// no blanks, TABs or any other delimiters like ; , .
				MessageBox.Show(DeviceManager.Translate("Device_ChangePassword_Dlg.PwdErr3", "Es wurden ungültige Zeichen für das neues Passwort eingegeben, bitte im Passwort keine Trennzeichen wie Komma, Leerzeichen, Tab etc. verwenden"),
					DeviceManager.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				bAllChecksAreOK = false;
			}
			// The old password is not validated here; it is passed back exactly as typed, even if
			// it is empty.
			if(bAllChecksAreOK)
			{
				m_strCurrentPassword                    = m_oTbOldPassword.Text;
				m_strNewPassword						= m_oTbNewPassword.Text;
				m_bStorePassword						= m_oChBStorePassword.Checked;

				// The comparison is exact and case-sensitive. A match only shows a warning, and
				// the dialog still closes with OK.
				if(m_strNewPassword == "Zallevia")
				{
					// warn user, that this is the factory password !!!!!!!!!!!!!!
					MessageBox.Show(DeviceManager.Translate("Device_ChangePassword_Dlg.PwdErr4", "Achtung: Sie wollen das Auslieferungspasswort als neues Passwort verwenden, dies stellt ein Sicherheitsrisiko dar. Bitte ändern Sie das Passwort des Gerätes umgehend !"),
						DeviceManager.Translate("DialogTitle.Warning", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// This is the only path that sets OK, and it runs after the three public fields
				// have been filled.
				DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void Device_ChangePassword_Dlg_Load(object sender, System.EventArgs e)
		{
			// These values are read when the form loads rather than in the constructor, so they
			// reflect NetworkProperties at display time.
			m_oLblDeviceName.Text				= NetworkProperties.DeviceName;
			m_oLblDeviceNetwork_Address.Text	= NetworkProperties.GetDisplayAddress();
            m_oChBStorePassword.Checked			= m_bStorePassword;
        }
	}
}
