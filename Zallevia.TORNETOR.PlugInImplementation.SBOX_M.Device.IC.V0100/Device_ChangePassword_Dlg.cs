/*
 * Dialog that collects a device's current password, a new password typed twice, and a "remember
 * password" flag from the user, for a device passed in as an IDevice. The constructor builds the
 * controls, registers help with the device and replaces the German designer captions with
 * translations from the device. When the form loads, the device's name and address are shown and
 * the checkbox is preset from m_bStorePassword, so a caller can set that field between
 * construction and showing. The OK handler checks the new password and, only when every check
 * passes, copies the entries into the public fields and closes with DialogResult.OK. The caller
 * then reads those fields, while Cancel or Esc closes without writing them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100 {
    /// <summary>
    /// Dialog for changing the device password.
    /// </summary>
    public class Device_ChangePassword_Dlg : System.Windows.Forms.Form {
        /// <summary>
        /// Copied from the old-password box only after a successful OK, and null before that. It is
        /// not checked here, so it can be an empty string.
        /// </summary>
        public string m_strCurrentPassword;
        /// <summary>
        /// Set only after a successful OK, so it then holds 5 to 64 characters, matches the
        /// repeated entry and contains no comma, semicolon, space, tab or period.
        /// </summary>
        public string m_strNewPassword;
        /// <summary>
        /// Works in both directions: Load reads it to preset the checkbox, so set it before showing
        /// the dialog, and a successful OK writes the checkbox state back.
        /// </summary>
        public bool m_bStorePassword;

        private TextBox m_oTbOldPassword;
        private TextBox m_oTbNewPassword;
        private TextBox m_oTbNewPassword2;
        private Panel m_oPnlTop;
        private PictureBox m_oPBoxDeviceCtrl;
        private Label m_oTbInfo;
        private Label m_oLblOldPassword;
        private Label m_oLblNewPassword;
        private Label m_oLblNewPassword2;
        private Label m_oLblDeviceName;
        private Button m_oBtnOKClose;
        private Button m_oBtnCancel;
        private CheckBox m_oChBStorePassword;
        private Label m_oLblDeviceNetwork_AddressTitle;
        private Label m_oLblDeviceNetwork_Address;
        private Label m_oLblDeviceNameTitle;
        private Label label1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Source of translations, help support, display name and display address. It is assigned
        /// once in the constructor and is never null afterwards, because a null argument throws
        /// first.
        /// </summary>
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice m_itfDevice = null;
        /// <summary>
        /// The order matters. InitializeComponent has to create the controls before Translate
        /// writes their Text properties, otherwise Translate would hit null fields.
        /// </summary>
        public Device_ChangePassword_Dlg (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice itfDevice) {
            if (itfDevice == null)
                throw new ArgumentNullException ("IDevice itfDevice", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");

            m_itfDevice = itfDevice;
            InitializeComponent();
            m_itfDevice.AddHelpSupport (this);
            Translate();
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Standard dispose pattern: the component container is released only on an explicit
            // Dispose (disposing true), not from the finalizer path.
            if (disposing)
                if (components != null) components.Dispose();

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The German captions set here stay visible only where the device returns
        /// no translation, because Translate passes each of them as the fallback text. The resource
        /// manager loads the header image and the form icon from this type's resources.
        /// </summary>
        private void InitializeComponent () {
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
            // The OK button has no DialogResult of its own, so clicking it does not close the
            // form. The handler decides whether the dialog closes.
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
            // MaxLength stops typing at 255 characters. The tighter limit of 64 is enforced
            // separately in the OK handler.
            this.m_oTbOldPassword.MaxLength = 255;
            this.m_oTbOldPassword.Name = "m_oTbOldPassword";
            // Masks the typed characters. The same setting is used on both new-password boxes.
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
            // Docked to the top, below the header panel, which takes the first 24 pixels. That is
            // why this label's location is (0, 24).
            this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oTbInfo.Location = new System.Drawing.Point(0, 24);
            this.m_oTbInfo.Name = "m_oTbInfo";
            this.m_oTbInfo.Size = new System.Drawing.Size(384, 80);
            this.m_oTbInfo.TabIndex = 1;
            this.m_oTbInfo.Text = @"Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Wählen Sie das Passwort entsprechend den Sicherheitsrichtlinien Ihrer Organisation. Achtung: Bei Verlust des Passwortes gibt es keine Möglichkeit mehr sich mit dem Gerät zu verbinden. Kontaktieren Sie in diesem Fall den Zallevia Service.";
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
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
            // The small device picture comes from the embedded resources under this key and fills
            // the left edge of the header panel.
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
            // The header panel is added last, so docking places it first at the very top and the
            // info label is stacked beneath it.
            this.Controls.Add(this.m_oPnlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Device_ChangePassword_Dlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Passwort des Geräts ändern";
            // Load runs when the dialog is shown, after the constructor. This lets the caller set
            // m_bStorePassword before the checkbox is preset.
            this.Load += new System.EventHandler(this.Device_ChangePassword_Dlg_Load);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Property handling

        /// <summary>
        /// Read-only access to the device given to the constructor. Translate and the OK handler
        /// use it for every lookup.
        /// </summary>
        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice Device {
            get {
                return this.m_itfDevice;
            }
        }

        #endregion

        #region Translations handling

        /// <summary>
        /// Each call passes a translation key plus the control's current designer text as the
        /// default. If the device has no entry for a key, that control keeps its German caption.
        /// Only static captions change here; the device name and address are filled in later in
        /// Load.
        /// </summary>
        protected void Translate()
        {
            if(this.m_itfDevice != null) {
                this.Text = this.Device.Translate("Device_ChangePassword_Dlg.Title", this.Text);
                this.m_oTbInfo.Text = this.Device.Translate("Device_ChangePassword_Dlg.m_oTbInfo", this.m_oTbInfo.Text);
                this.m_oLblDeviceNetwork_AddressTitle.Text = this.Device.Translate("CommonTitle.Address", this.m_oLblDeviceNetwork_AddressTitle.Text);
                this.m_oLblDeviceNameTitle.Text = this.Device.Translate("CommonTitle.DeviceName", this.m_oLblDeviceNameTitle.Text);
                this.m_oLblOldPassword.Text = this.Device.Translate("Device_ChangePassword_Dlg.m_oLblOldPassword", this.m_oLblOldPassword.Text);
                this.m_oLblNewPassword.Text = this.Device.Translate("Device_ChangePassword_Dlg.m_oLblNewPassword", this.m_oLblNewPassword.Text);
                this.m_oLblNewPassword2.Text = this.Device.Translate("Device_ChangePassword_Dlg.m_oLblNewPassword2", this.m_oLblNewPassword2.Text);
                this.m_oChBStorePassword.Text = this.Device.Translate("Device_ChangePassword_Dlg.m_oChBStorePassword", this.m_oChBStorePassword.Text);
                this.m_oBtnOKClose.Text = this.Device.Translate("DialogTitle.OK", this.m_oBtnOKClose.Text);
                this.m_oBtnCancel.Text = this.Device.Translate("DialogTitle.Cancel", this.m_oBtnCancel.Text);
            }
        }
        #endregion

        /// <summary>
        /// The checks run in a fixed order: repetition match, then length, then forbidden
        /// characters. Only the first failing check shows its message; the later ones are skipped
        /// and the dialog stays open. For example, "abc" typed twice passes the match check, fails
        /// on length 3 &lt; 5 and gets the second message.
        /// </summary>
        private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
        {
            bool bAllFieldsOk = true;
            
            // Plain string comparison of the two new entries. Any difference, including letter
            // case, counts as a mismatch.
            if(this.m_oTbNewPassword.Text != this.m_oTbNewPassword2.Text) {
                MessageBox.Show(
                    this.Device.Translate("Device_ChangePassword_Dlg.PwdErr1", "Passwort Wiederholung stimmt nicht überein, bitte Passwörter erneut eingeben"),
                    this.Device.Translate("DialogTitle.Error", "Fehler"),
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                // Only on a mismatch are both new-password boxes cleared, so the user must retype
                // both. After the other errors the typed text is kept.
                this.m_oTbNewPassword.Text = "";
                this.m_oTbNewPassword2.Text = "";
                bAllFieldsOk = false;
            } else if (this.m_oTbNewPassword.Text.Length < 5 || this.m_oTbNewPassword.Text.Length > 64) {
                // Reached only when both entries match. The allowed length is 5 to 64 inclusive: 4
                // characters fail, 5 pass, 64 pass and 65 fail.
                MessageBox.Show(
                    this.Device.Translate("Device_ChangePassword_Dlg.PwdErr2", "Es wurde ein zu kurzes neues Passwort eingegeben, bitte Passwort mit mindestens 5 Zeichen eingeben."),
                    this.Device.Translate("DialogTitle.Error", "Fehler"),
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                bAllFieldsOk = false;
            } else if(this.m_oTbNewPassword.Text.IndexOfAny(",; \t.".ToCharArray()) >= 0) {
                // Reached only when the entries match and the length is valid. IndexOfAny looks
                // for a comma, semicolon, space, tab or period; for example, "pass word" finds the
                // space at index 4 and shows this message.
                MessageBox.Show(
                    this.Device.Translate("Device_ChangePassword_Dlg.PwdErr3", "Es wurden ungültige Zeichen für das neues Passwort eingegeben, bitte im Passwort keine Trennzeichen wie Komma, Leerzeichen, Tab etc. verwenden"),
                    this.Device.Translate("DialogTitle.Error", "Fehler"),
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                bAllFieldsOk = false;
            } 

            // This is the only place where the public result fields are written, so they never
            // hold input that failed a check.
            if(bAllFieldsOk) {
                this.m_strCurrentPassword = this.m_oTbOldPassword.Text;
                this.m_strNewPassword = this.m_oTbNewPassword.Text;
                this.m_bStorePassword = this.m_oChBStorePassword.Checked;

                // Case-sensitive equality with a fixed literal that the warning text calls the
                // delivery password. It only warns and does not stop the dialog from closing with
                // OK.
                if ("Zallevia" == m_strNewPassword)
                    MessageBox.Show(
                        this.Device.Translate("Device_ChangePassword_Dlg.PwdErr4", "Achtung: Sie wollen das Auslieferungspasswort als neues Passwort verwenden, dies stellt ein Sicherheitsrisiko dar. Bitte ändern Sie das Passwort des Gerätes umgehend !"),
                        this.Device.Translate("DialogTitle.Warning", "Warnung"),
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Warning);


                // ShowDialog then returns OK, and the caller can read m_strCurrentPassword,
                // m_strNewPassword and m_bStorePassword.
                this.DialogResult = DialogResult.OK;
                this.Close();
            } 
            
        }

        /// <summary>
        /// Fills the header and address labels from the device's display methods each time the form
        /// loads, then presets the checkbox from the public flag.
        /// </summary>
        private void Device_ChangePassword_Dlg_Load(object sender, System.EventArgs e)
        {
            this.m_oLblDeviceName.Text = this.m_itfDevice.GetDisplayName();
            this.m_oLblDeviceNetwork_Address.Text = this.m_itfDevice.GetDisplayAddress();
            this.m_oChBStorePassword.Checked = this.m_bStorePassword;
        }
    }
}
