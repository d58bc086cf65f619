/*
 * Shows a dialog for editing a device name. The caller puts the current name into m_strDeviceName,
 * shows the dialog and reads the field back afterwards. On load the form shows the device's
 * display name, copies the field into the text box and enables Identify only when the device is
 * online. OK copies any text that is not empty back to the field and closes with DialogResult.OK.
 * Cancel leaves the field unchanged. The dialog never sends the name to the device itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Zusammenfassung für Device_ChangeName_Dlg.
	/// </summary>
	public class Device_ChangeName_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// The caller sets this field before showing the dialog and reads the accepted name back
		/// from it afterwards.
		/// </summary>
		public string m_strDeviceName;
		private System.Windows.Forms.TextBox m_oTbDeviceName;
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnIdentify;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
		private System.Windows.Forms.Panel m_oPnlTop;
		/// <summary>
		/// Set once in the constructor and never null after it; translation, help support, identify
		/// and the display name all go through it.
		/// </summary>
		private Interfaces.IDevice m_itfDevice = null;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//
		//
		//
		//	Funktionen
		//
		//
		//

		public Device_ChangeName_Dlg(Interfaces.IDevice itfDevice)
		{
			// The check comes before InitializeComponent and AddHelpSupport, so neither runs for a
			// missing device.
			if(itfDevice == null)
				throw new ArgumentNullException("IDevice itfDevice", "Device_ChangeName_Dlg(): Contructor was called with null reference");

			m_itfDevice = itfDevice;

			//
			// Erforderlich für die Unterstützung des Windows Form-Designer
			//
			InitializeComponent();

			// Translate sets control texts, so it must run after InitializeComponent.
			this.Device.AddHelpSupport(this);
			Translate();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
				if(components != null)
					components.Dispose();
			
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_ChangeName_Dlg));
            this.m_oBtnOKClose = new System.Windows.Forms.Button();
            this.m_oBtnCancel = new System.Windows.Forms.Button();
            this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
            this.m_oTbDeviceName = new System.Windows.Forms.TextBox();
            this.m_oTbInfo = new System.Windows.Forms.Label();
            this.m_oBtnIdentify = new System.Windows.Forms.Button();
            this.m_oPnlTop = new System.Windows.Forms.Panel();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
            this.m_oPnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oBtnOKClose
            // 
            this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnOKClose.Location = new System.Drawing.Point(8, 152);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
            this.m_oBtnOKClose.TabIndex = 2;
            this.m_oBtnOKClose.Text = "OK";
            this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
            // 
            // m_oBtnCancel
            // 
            this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnCancel.Location = new System.Drawing.Point(248, 152);
            this.m_oBtnCancel.Name = "m_oBtnCancel";
            this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
            this.m_oBtnCancel.TabIndex = 4;
            this.m_oBtnCancel.Text = "Abbrechen";
            // 
            // m_oLblDeviceNameTitle
            // 
            this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 104);
            this.m_oLblDeviceNameTitle.Name = "m_oLblDeviceNameTitle";
            this.m_oLblDeviceNameTitle.Size = new System.Drawing.Size(112, 24);
            this.m_oLblDeviceNameTitle.TabIndex = 0;
            this.m_oLblDeviceNameTitle.Text = "Gerätename";
            this.m_oLblDeviceNameTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbDeviceName
            // 
            this.m_oTbDeviceName.Location = new System.Drawing.Point(128, 104);
            this.m_oTbDeviceName.MaxLength = 128;
            this.m_oTbDeviceName.Name = "m_oTbDeviceName";
            this.m_oTbDeviceName.Size = new System.Drawing.Size(224, 20);
            this.m_oTbDeviceName.TabIndex = 1;
            this.m_oTbDeviceName.Text = "Name";
            // 
            // m_oTbInfo
            // 
            this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oTbInfo.Location = new System.Drawing.Point(0, 24);
            this.m_oTbInfo.Name = "m_oTbInfo";
            this.m_oTbInfo.Size = new System.Drawing.Size(360, 72);
            this.m_oTbInfo.TabIndex = 6;
            this.m_oTbInfo.Text = "Der Gerätename dient zur Identifikation Ihres Gerätes innerhalb eines Netzwerkes." +
                " Bei Geräten vom Typ SBOI-M können Sie die eingebaute Beleuchtung mit dem Knopf" +
                " \"Identifizieren\" aufblinken lassen.";
            this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // m_oBtnIdentify
            // 
            this.m_oBtnIdentify.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnIdentify.Location = new System.Drawing.Point(128, 152);
            this.m_oBtnIdentify.Name = "m_oBtnIdentify";
            this.m_oBtnIdentify.Size = new System.Drawing.Size(104, 24);
            this.m_oBtnIdentify.TabIndex = 3;
            this.m_oBtnIdentify.Text = "Identifizieren";
            this.m_oBtnIdentify.Click += new System.EventHandler(this.m_oBtnIdentify_Click);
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
            this.m_oPnlTop.Size = new System.Drawing.Size(360, 24);
            this.m_oPnlTop.TabIndex = 5;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(336, 20);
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
            this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_oPBoxDeviceCtrl.TabIndex = 3;
            this.m_oPBoxDeviceCtrl.TabStop = false;
            // 
            // Device_ChangeName_Dlg
            // 
            this.AcceptButton = this.m_oBtnOKClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_oBtnCancel;
            this.ClientSize = new System.Drawing.Size(360, 189);
            this.Controls.Add(this.m_oTbInfo);
            this.Controls.Add(this.m_oTbDeviceName);
            this.Controls.Add(this.m_oLblDeviceNameTitle);
            this.Controls.Add(this.m_oBtnOKClose);
            this.Controls.Add(this.m_oBtnCancel);
            this.Controls.Add(this.m_oBtnIdentify);
            this.Controls.Add(this.m_oPnlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Device_ChangeName_Dlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Name des Geräts ändern";
            this.Load += new System.EventHandler(this.Device_ChangeName_Dlg_Load);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		public Interfaces.IDevice Device
		{
			get{return m_itfDevice;}
		}

		protected void Translate()
		{
			if(this.Device != null)
			{
				this.Text = this.Device.Translate("Device_ChangeName_Dlg.Title", "Name des Geräts ändern");
				this.m_oTbInfo.Text = this.Device.Translate("Device_ChangeName_Dlg.m_oTbInfo", "Der Gerätename dient zur Identifikation Ihres Gerätes innerhalb eines Netzwerkes. Bei Geräten vom Typ SBOI-M können Sie die eingebaute Beleuchtung mit dem Knopf \"Identifizieren\" aufblinken lassen.");
				this.m_oBtnIdentify.Text = this.Device.Translate("Device_ChangeName_Dlg.m_oBtnIdentify", "Identifizieren");
				this.m_oLblDeviceNameTitle.Text = this.Device.Translate("CommonTitle.DeviceName", "Gerätename");
				this.m_oBtnOKClose.Text = this.Device.Translate("DialogTitle.OK", "OK");
				this.m_oBtnCancel.Text = this.Device.Translate("DialogTitle.Cancel", "Abbrechen");
			}
		}

		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Only the empty-name branch clears this flag, so every other click ends in a close.
			bool bClose = true;

			// Only an empty name is rejected, so a name of only blanks is accepted. MaxLength
			// limits input to 128 characters.
			if(m_oTbDeviceName.Text.Length > 0)
				m_strDeviceName = m_oTbDeviceName.Text;
			else
			{
				MessageBox.Show(
					this.Device.Translate("Device_ChangeName_Dlg.NameErr1", "Der angegebenen Gerätename ist nicht gültig"),
					this.Device.Translate("DialogTitle.Error", "Fehler"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				// On rejection, m_strDeviceName keeps the value it had before the click.
				bClose = false;
				// The designer gives this button DialogResult.OK, which would close the form after
				// the click. Resetting the result to None keeps the dialog open so the user can
				// correct the name.
				this.DialogResult = DialogResult.None;
			}

			if(bClose == true)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void m_oBtnIdentify_Click(object sender, System.EventArgs e)
		{
			// Each click sends a new request and the dialog keeps no state about it. The button
			// was disabled at load if the device was offline.
			this.Device.IdentifyDevice();
		}

		private void Device_ChangeName_Dlg_Load(object sender, System.EventArgs e)
		{
			m_oLblDeviceName.Text = this.Device.GetDisplayName();
			// If the caller left m_strDeviceName null, the text box starts empty, and OK reports
			// an error until a name is typed.
			m_oTbDeviceName.Text = m_strDeviceName;
			// Online state is checked once at load. The Identify button is not updated if the
			// device goes online or offline while the dialog is open.
			if(this.Device.DeviceOnline == false)
				m_oBtnIdentify.Enabled = false;
			else
				m_oBtnIdentify.Enabled = true;
		}
	}
}
