/*
 * Declares the backup dialog's controls and state, checks its constructor arguments and applies
 * translated texts. The constructor stores both arguments, builds the controls and event hookups
 * in InitializeComponent, registers help support and then calls Translate. Dispose removes the
 * help support again.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Management;
    using System.Windows.Forms;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

    public partial class Device_BackupFirmware_Dlg : Form
    {
        private Container components = null;
        private Label m_oTbInfo;
        private Button m_oBtnOKClose;
        private Button m_oBtnCancel;
        private Label m_oLblCurrentFirmwareTitle;
        private Label m_oLblCurrentFirmware;
        private ContextMenu m_oMnuStartMenu;
        private Label m_oLblDeviceNetwork_AddressTitle;
        private Label m_oLblDeviceNetwork_Address;
        private Label m_oLblDeviceNameTitle;
        private Label m_oLblDeviceName;
        /// <summary>
        /// Supplies the unique ID string, application type and multicast search settings used when
        /// the form loads.
        /// </summary>
        private IDevice_NetworkProperties m_itfNetProp;
        private Label m_oLblDeviceNetwork_UniqueIDTitle;
        private Label m_oLblDeviceNetwork_UniqueID;
        private Label m_oLblCurrentBootloaderVersionTitle;
        private Label m_oLblCurrentBootloaderVersion;
        /// <summary>
        /// Set during load when no reboot request succeeded. While true, UpdateData hides the
        /// network address labels.
        /// </summary>
        private bool m_bEShellMode;
        private DeviceManager m_oDeviceManager;
        /// <summary>
        /// Null until the Load handler creates it, which is why the handlers check it before use.
        /// </summary>
        private FirmwareList m_oFirmwareList;

        public Device_BackupFirmware_Dlg(IDevice_NetworkProperties itfNetProp, DeviceManager oDeviceManager)
        {
            // Both arguments are required. Either null throws before any control is created.
            if (itfNetProp == null)
            {
                throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_BackupFirmware_Dlg(): Contructor was called with null reference");
            }
            if (oDeviceManager == null)
            {
                throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_BackupFirmware_Dlg(): Contructor was called with null reference");
            }
            this.m_itfNetProp = itfNetProp;
            this.m_oDeviceManager = oDeviceManager;
            // Must run before Translate, which writes into the controls created here.
            this.InitializeComponent();
            this.DeviceManager.AddHelpSupport(this);
            this.Translate();
        }

        /// <summary>
        /// Help support is removed only when DeviceManager implements IHelp_Host_V0102. Otherwise
        /// the failure is traced, and disposal continues either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 itfHost = this.DeviceManager as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102;
            if (itfHost != null)
            {
                itfHost.RemoveHelpSupport(this);
            }
            else
            {
                Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Start and Cancel are wired to their click handlers, and Cancel doubles
        /// as the CancelButton. The control box is turned off, and the Load handler is attached
        /// last.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(Device_BackupFirmware_Dlg));
            this.m_oBtnOKClose = new Button();
            this.m_oMnuStartMenu = new ContextMenu();
            this.m_oBtnCancel = new Button();
            this.m_oTbInfo = new Label();
            this.m_oLblCurrentFirmwareTitle = new Label();
            this.m_oLblCurrentFirmware = new Label();
            this.m_oLblDeviceNetwork_AddressTitle = new Label();
            this.m_oLblDeviceNetwork_Address = new Label();
            this.m_oLblDeviceNameTitle = new Label();
            this.m_oLblDeviceName = new Label();
            this.m_oLblDeviceNetwork_UniqueIDTitle = new Label();
            this.m_oLblDeviceNetwork_UniqueID = new Label();
            this.m_oLblCurrentBootloaderVersionTitle = new Label();
            this.m_oLblCurrentBootloaderVersion = new Label();
            base.SuspendLayout();
            this.m_oBtnOKClose.ContextMenu = this.m_oMnuStartMenu;
            this.m_oBtnOKClose.ImeMode = ImeMode.NoControl;
            this.m_oBtnOKClose.Location = new Point(0x88, 0x120);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new Size(0x68, 0x18);
            this.m_oBtnOKClose.TabIndex = 14;
            this.m_oBtnOKClose.Text = "Starten";
            this.m_oBtnOKClose.Click += new EventHandler(this.m_oBtnOKClose_Click);
            this.m_oBtnCancel.DialogResult = DialogResult.Cancel;
            this.m_oBtnCancel.ImeMode = ImeMode.NoControl;
            this.m_oBtnCancel.Location = new Point(0xf8, 0x120);
            this.m_oBtnCancel.Name = "m_oBtnCancel";
            this.m_oBtnCancel.Size = new Size(0x68, 0x18);
            this.m_oBtnCancel.TabIndex = 15;
            this.m_oBtnCancel.Text = "Abbrechen";
            this.m_oBtnCancel.Click += new EventHandler(this.m_oBtnCancel_Click);
            this.m_oTbInfo.BorderStyle = BorderStyle.Fixed3D;
            this.m_oTbInfo.Dock = DockStyle.Top;
            this.m_oTbInfo.Location = new Point(0, 0);
            this.m_oTbInfo.Name = "m_oTbInfo";
            this.m_oTbInfo.Size = new Size(0x1d8, 0x40);
            this.m_oTbInfo.TabIndex = 0;
            this.m_oTbInfo.Text = "Dieser Vorgang legt eine Sicherungsdatei (Backup) des Gerätes an. Diese kann bei Bedarf wieder auf dieses Gerät überspielt werden. Verwenden Sie dazu den Vorgang 'Firmware des Geräts ändern'.";
            this.m_oTbInfo.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblCurrentFirmwareTitle.Location = new Point(8, 0xd8);
            this.m_oLblCurrentFirmwareTitle.Name = "m_oLblCurrentFirmwareTitle";
            this.m_oLblCurrentFirmwareTitle.Size = new Size(0x80, 20);
            this.m_oLblCurrentFirmwareTitle.TabIndex = 5;
            this.m_oLblCurrentFirmwareTitle.Text = "Momentane Firmware";
            this.m_oLblCurrentFirmwareTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblCurrentFirmware.BorderStyle = BorderStyle.FixedSingle;
            this.m_oLblCurrentFirmware.Location = new Point(0x88, 0xd8);
            this.m_oLblCurrentFirmware.Name = "m_oLblCurrentFirmware";
            this.m_oLblCurrentFirmware.Size = new Size(0x148, 0x38);
            this.m_oLblCurrentFirmware.TabIndex = 6;
            this.m_oLblDeviceNetwork_AddressTitle.Location = new Point(8, 0x88);
            this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
            this.m_oLblDeviceNetwork_AddressTitle.Size = new Size(0x80, 20);
            this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 3;
            this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
            this.m_oLblDeviceNetwork_AddressTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_Address.Location = new Point(0x88, 0x88);
            this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
            this.m_oLblDeviceNetwork_Address.Size = new Size(0x148, 20);
            this.m_oLblDeviceNetwork_Address.TabIndex = 4;
            this.m_oLblDeviceNetwork_Address.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNameTitle.Location = new Point(8, 0x70);
            this.m_oLblDeviceNameTitle.Name = "m_oLblDeviceNameTitle";
            this.m_oLblDeviceNameTitle.Size = new Size(0x80, 20);
            this.m_oLblDeviceNameTitle.TabIndex = 1;
            this.m_oLblDeviceNameTitle.Text = "Gerätename";
            this.m_oLblDeviceNameTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_oLblDeviceName.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new Point(0x88, 0x70);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new Size(0x148, 20);
            this.m_oLblDeviceName.TabIndex = 2;
            this.m_oLblDeviceName.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_UniqueIDTitle.Location = new Point(8, 160);
            this.m_oLblDeviceNetwork_UniqueIDTitle.Name = "m_oLblDeviceNetwork_UniqueIDTitle";
            this.m_oLblDeviceNetwork_UniqueIDTitle.Size = new Size(0x80, 20);
            this.m_oLblDeviceNetwork_UniqueIDTitle.TabIndex = 0x10;
            this.m_oLblDeviceNetwork_UniqueIDTitle.Text = "Unique ID";
            this.m_oLblDeviceNetwork_UniqueIDTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_UniqueID.Location = new Point(0x88, 160);
            this.m_oLblDeviceNetwork_UniqueID.Name = "m_oLblDeviceNetwork_UniqueID";
            this.m_oLblDeviceNetwork_UniqueID.Size = new Size(0x148, 20);
            this.m_oLblDeviceNetwork_UniqueID.TabIndex = 0x11;
            this.m_oLblDeviceNetwork_UniqueID.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblCurrentBootloaderVersionTitle.Location = new Point(8, 0xb8);
            this.m_oLblCurrentBootloaderVersionTitle.Name = "m_oLblCurrentBootloaderVersionTitle";
            this.m_oLblCurrentBootloaderVersionTitle.Size = new Size(0x80, 20);
            this.m_oLblCurrentBootloaderVersionTitle.TabIndex = 0x12;
            this.m_oLblCurrentBootloaderVersionTitle.Text = "Momentaner Bootloader";
            this.m_oLblCurrentBootloaderVersionTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.m_oLblCurrentBootloaderVersion.Location = new Point(0x88, 0xb8);
            this.m_oLblCurrentBootloaderVersion.Name = "m_oLblCurrentBootloaderVersion";
            this.m_oLblCurrentBootloaderVersion.Size = new Size(0x148, 20);
            this.m_oLblCurrentBootloaderVersion.TabIndex = 0x13;
            this.m_oLblCurrentBootloaderVersion.TextAlign = ContentAlignment.MiddleLeft;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.m_oBtnCancel;
            base.ClientSize = new Size(0x1d8, 0x13d);
            base.ContextMenu = this.m_oMnuStartMenu;
            base.ControlBox = false;
            base.Controls.Add(this.m_oLblDeviceNetwork_UniqueIDTitle);
            base.Controls.Add(this.m_oLblDeviceNetwork_UniqueID);
            base.Controls.Add(this.m_oLblCurrentBootloaderVersionTitle);
            base.Controls.Add(this.m_oLblCurrentBootloaderVersion);
            base.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
            base.Controls.Add(this.m_oLblDeviceNetwork_Address);
            base.Controls.Add(this.m_oLblDeviceNameTitle);
            base.Controls.Add(this.m_oLblDeviceName);
            base.Controls.Add(this.m_oTbInfo);
            base.Controls.Add(this.m_oBtnOKClose);
            base.Controls.Add(this.m_oBtnCancel);
            base.Controls.Add(this.m_oLblCurrentFirmwareTitle);
            base.Controls.Add(this.m_oLblCurrentFirmware);
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.Name = "Device_BackupFirmware_Dlg";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Sicherungsdatei des Gerätes anlegen.";
            base.Load += new EventHandler(this.Device_BackupFirmware_Dlg_Load);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Used by both partial class files for translations, connections and help support.
        /// </summary>
        public DeviceManager DeviceManager
        {
            get
            {
                return this.m_oDeviceManager;
            }
        }

        private FirmwareList Firmware
        {
            get
            {
                return this.m_oFirmwareList;
            }
        }

        /// <summary>
        /// Replaces the designer texts with translated ones, passing each designer text as the
        /// fallback. Some keys are shared with the firmware change dialog and the common titles.
        /// Nothing happens without a DeviceManager.
        /// </summary>
        protected void Translate()
        {
            if (this.DeviceManager != null)
            {
                this.Text = this.DeviceManager.Translate("Device_BackupFirmware_Dlg.Title", "Sicherungsdatei des Gerätes anlegen.");
                this.m_oTbInfo.Text = this.DeviceManager.Translate("Device_BackupFirmware_Dlg.m_oTbInfo", "Dieser Vorgang legt eine Sicherungsdatei (Backup) des Gerätes an. Diese kann bei Bedarf wieder auf dieses Gerät überspielt werden. Verwenden Sie dazu den Vorgang 'Firmware des Geräts ändern'.");
                this.m_oLblDeviceNetwork_AddressTitle.Text = this.DeviceManager.Translate("CommonTitle.Address", "Netzwerkadresse");
                this.m_oLblDeviceNameTitle.Text = this.DeviceManager.Translate("CommonTitle.DeviceName", "Gerätename");
                this.m_oLblDeviceNetwork_UniqueIDTitle.Text = this.DeviceManager.Translate("CommonTitle.UniqueID", "Unique ID");
                this.m_oLblCurrentBootloaderVersionTitle.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblCurrentBootloaderVersionTitle", "Momentaner Bootloader");
                this.m_oLblCurrentFirmwareTitle.Text = this.DeviceManager.Translate("Device_BackupFirmware_Dlg.m_oLblCurrentFirmwareTitle", "Momentane Firmware");
                this.m_oBtnOKClose.Text = this.DeviceManager.Translate("Device_BackupFirmware_Dlg.m_oBtnOKClose", "Starten");
                this.m_oBtnCancel.Text = this.DeviceManager.Translate("DialogTitle.Cancel", "Abbrechen");
            }
        }
    }
}
