/*
 * Transfers a firmware or firmware add-in file to a networked device, optionally after saving a
 * backup of the device's current firmware to disk. The Load handler builds a FirmwareList from the
 * device's unique ID and preloads the last used file from the preferences. It then asks the device
 * to reboot, by TCP reset or multicast, or else prompts for a manual power cycle, and connects
 * through a ProgressWindow worker. UpdateData refreshes the labels and enables Start when the list
 * holds an item suited to the connected device, or when only a backup was requested. Start runs
 * the backup and then the download, with a resume loop for transfer errors. m_oFirmwareList is the
 * state that all handlers share, and it is created only in the Load handler.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Dialog zum Ändern der Gerätefirmware (neue Firmware auf Festplatte suchen)
	/// </summary>
	public class Device_ChangeFirmware_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oLblCurrentFirmwareTitle;
		private System.Windows.Forms.Label m_oLblCurrentFirmware;
		private System.Windows.Forms.Label m_oLblNewFirmwareTitle;
		private System.Windows.Forms.TextBox m_oTbNewFirmware;
		private System.Windows.Forms.Button m_oBtnBrowseFirmwareFile;
		private System.Windows.Forms.CheckBox m_oChBBackupCurrentFirmware;
		/// <summary>
		/// One context menu is attached both to the Start button and to the form itself, so
		/// right-clicking either one opens the same two entries.
		/// </summary>
		private System.Windows.Forms.ContextMenu m_oMnuStartMenu;
		private System.Windows.Forms.MenuItem m_oMnuItemStartConsole;
		private System.Windows.Forms.MenuItem m_oMnuItemStartTransfer;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.Button m_oBtnNewFirmware_Info;
		private System.Windows.Forms.Label m_oLblNewFirmware;
		private System.Windows.Forms.Label m_oLblNewFirmware_Info;
		/// <summary>
		/// Network properties of the target device. The Load handler reads the unique ID string,
		/// the application type and the multicast search address, port and TTL from here.
		/// </summary>
		private IDevice_NetworkProperties						m_itfNetProp;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_UniqueIDTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_UniqueID;
		private System.Windows.Forms.Label m_oLblCurrentBootloaderVersionTitle;
		private System.Windows.Forms.Label m_oLblCurrentBootloaderVersion;

		/// <summary>
		/// Flag für "das Gerät muss manuell neu gestartet werden". Wenn diese Flag gesetzt ist, wird die Netzwerkadresse nicht angezeigt.
		/// </summary>
		private bool													m_bEShellMode = false;

		/// <summary>
		/// Belegiger Device Manager
		/// </summary>
		private DeviceManager											m_oDeviceManager = null;

		/// <summary>
		/// Object Property for DeviceManager
		/// </summary>
		public DeviceManager DeviceManager
		{
			// Every Translate, help and preference call in this dialog goes through this manager.
			// The constructor rejects null, so the handlers dereference it without checking.
			get { return m_oDeviceManager; }
		}

		/// <summary>
		/// Object Property for <see cref="m_bAddInDownload"/>
		/// </summary>
		public bool AddInDownload
		{
			// Set once by the constructor and never changed. It decides the file extension, the
			// texts, the messages and which preference property stores the last used file.
			get{return m_bAddInDownload;}
		}
		
		/// <summary>
		/// True => Add-In Download; False => Firmware Download
		/// </summary>
		private bool m_bAddInDownload = false;

		/// <summary>
		/// Firmware List (Filename loaded)
		/// </summary>
		private FirmwareList											m_oFirmwareList = null;
		private FirmwareList											Firmware
		{
			// Returns the same list object as m_oFirmwareList. It stays null until the Load
			// handler has run.
			get{return m_oFirmwareList;}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public Device_ChangeFirmware_Dlg(IDevice_NetworkProperties itfNetProp,	DeviceManager oDeviceManager, bool bAddInDownload)
		{
			// Both null checks throw before any field is assigned, so a dialog that has been
			// constructed always holds network properties and a device manager.
			if(itfNetProp == null){throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_ChangeFirmware_Dlg(): Contructor was called with null reference");}
			if(oDeviceManager == null){throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_ChangeFirmware_Dlg(): Contructor was called with null reference");}

			//
			// Objekt-Parameter
			//
			m_itfNetProp		= itfNetProp;
			m_oDeviceManager	= oDeviceManager;
			// Must be assigned before Translate runs below, because Translate reads AddInDownload
			// to choose between the firmware texts and the add-in texts.
			m_bAddInDownload	= bAddInDownload;

			//
			// Benötigt für den Windows Form-Designer.
			//
			InitializeComponent();

			//
			// Context Sensitive Help Support
			//
			this.DeviceManager.AddHelpSupport(this);

			//
			// UAM1931: Needed for translation and help to work properly
			//
			Translate();
		}

		/// <summary>
		/// Bereinigung der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			//
			// Context Sensitive Help Support
			//
			IHelp_Host_V0102 itfHost = DeviceManager as IHelp_Host_V0102;
			// Help support is removed only when the manager implements IHelp_Host_V0102. Otherwise
			// only a trace line is written. This runs whether or not disposing is true.
			if(itfHost != null)
			{
				itfHost.RemoveHelpSupport(this);
			}
			else
			{
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}

			// Designer components are released only on the explicit dispose path, as the Windows
			// Forms pattern requires. Base disposal always follows.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_ChangeFirmware_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oMnuStartMenu = new System.Windows.Forms.ContextMenu();
			this.m_oMnuItemStartTransfer = new System.Windows.Forms.MenuItem();
			this.m_oMnuItemStartConsole = new System.Windows.Forms.MenuItem();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oLblCurrentFirmwareTitle = new System.Windows.Forms.Label();
			this.m_oLblCurrentFirmware = new System.Windows.Forms.Label();
			this.m_oLblNewFirmwareTitle = new System.Windows.Forms.Label();
			this.m_oTbNewFirmware = new System.Windows.Forms.TextBox();
			this.m_oBtnBrowseFirmwareFile = new System.Windows.Forms.Button();
			this.m_oChBBackupCurrentFirmware = new System.Windows.Forms.CheckBox();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oBtnNewFirmware_Info = new System.Windows.Forms.Button();
			this.m_oLblNewFirmware = new System.Windows.Forms.Label();
			this.m_oLblNewFirmware_Info = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_UniqueIDTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_UniqueID = new System.Windows.Forms.Label();
			this.m_oLblCurrentBootloaderVersionTitle = new System.Windows.Forms.Label();
			this.m_oLblCurrentBootloaderVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.ContextMenu = this.m_oMnuStartMenu;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(136, 456);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 14;
			this.m_oBtnOKClose.Text = "Starten";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oMnuStartMenu
			// 
			this.m_oMnuStartMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                            this.m_oMnuItemStartTransfer,
                                                                                            this.m_oMnuItemStartConsole});
			// 
			// m_oMnuItemStartTransfer
			// 
			this.m_oMnuItemStartTransfer.Index = 0;
			this.m_oMnuItemStartTransfer.Text = "Übertragung der neuen Firmware starten";
			this.m_oMnuItemStartTransfer.Click += new System.EventHandler(this.m_oMnuItemStartTransfer_Click);
			// 
			// m_oMnuItemStartConsole
			// 
			this.m_oMnuItemStartConsole.Index = 1;
			this.m_oMnuItemStartConsole.Text = "Zallevia Service-Console starten";
			this.m_oMnuItemStartConsole.Click += new System.EventHandler(this.m_oMnuItemStartConsole_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(248, 456);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 15;
			this.m_oBtnCancel.Text = "Abbrechen";
			this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(472, 96);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = @"Mit der Firmwareänderung kann das Gerät aktualisiert werden. Die Firmware definiert den Funktionsumfang des Gerätes. Das Ändern der Firmware ist ein systemkritischer Vorgang achten Sie deshalb darauf, dass die Übertragung nicht gestört wird. Wählen Sie zunächst eine zum Gerät passende Firmwaredatei aus. Mit 'Übertragen' startet dann die Änderung der Firmware des Gerätes. Neue Firmwaredateien können von 'http://ftp.vendor.example' heruntergeladen werden.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentFirmwareTitle
			// 
			this.m_oLblCurrentFirmwareTitle.Location = new System.Drawing.Point(8, 216);
			this.m_oLblCurrentFirmwareTitle.Name = "m_oLblCurrentFirmwareTitle";
			this.m_oLblCurrentFirmwareTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblCurrentFirmwareTitle.TabIndex = 5;
			this.m_oLblCurrentFirmwareTitle.Text = "Momentane Firmware";
			this.m_oLblCurrentFirmwareTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentFirmware
			// 
			this.m_oLblCurrentFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oLblCurrentFirmware.Location = new System.Drawing.Point(136, 216);
			this.m_oLblCurrentFirmware.Name = "m_oLblCurrentFirmware";
			this.m_oLblCurrentFirmware.Size = new System.Drawing.Size(328, 56);
			this.m_oLblCurrentFirmware.TabIndex = 6;
			// 
			// m_oLblNewFirmwareTitle
			// 
			this.m_oLblNewFirmwareTitle.Location = new System.Drawing.Point(8, 312);
			this.m_oLblNewFirmwareTitle.Name = "m_oLblNewFirmwareTitle";
			this.m_oLblNewFirmwareTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblNewFirmwareTitle.TabIndex = 8;
			this.m_oLblNewFirmwareTitle.Text = "Neue Firmware (Datei)";
			this.m_oLblNewFirmwareTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbNewFirmware
			// 
			this.m_oTbNewFirmware.Location = new System.Drawing.Point(136, 312);
			this.m_oTbNewFirmware.Name = "m_oTbNewFirmware";
			this.m_oTbNewFirmware.Size = new System.Drawing.Size(240, 20);
			this.m_oTbNewFirmware.TabIndex = 9;
			this.m_oTbNewFirmware.Text = "";
			this.m_oTbNewFirmware.Validated += new System.EventHandler(this.m_oTbNewFirmware_Validated);
			// 
			// m_oBtnBrowseFirmwareFile
			// 
			this.m_oBtnBrowseFirmwareFile.Location = new System.Drawing.Point(384, 312);
			this.m_oBtnBrowseFirmwareFile.Name = "m_oBtnBrowseFirmwareFile";
			this.m_oBtnBrowseFirmwareFile.Size = new System.Drawing.Size(80, 24);
			this.m_oBtnBrowseFirmwareFile.TabIndex = 10;
			this.m_oBtnBrowseFirmwareFile.Text = "öffnen...";
			this.m_oBtnBrowseFirmwareFile.Click += new System.EventHandler(this.m_oBtnBrowseFirmwareFile_Click);
			// 
			// m_oChBBackupCurrentFirmware
			// 
			this.m_oChBBackupCurrentFirmware.Location = new System.Drawing.Point(136, 272);
			this.m_oChBBackupCurrentFirmware.Name = "m_oChBBackupCurrentFirmware";
			this.m_oChBBackupCurrentFirmware.Size = new System.Drawing.Size(328, 24);
			this.m_oChBBackupCurrentFirmware.TabIndex = 7;
			this.m_oChBBackupCurrentFirmware.Text = "Sicherungsdatei des Gerätes anlegen.";
			this.m_oChBBackupCurrentFirmware.CheckedChanged += new System.EventHandler(this.m_oChBBackupCurrentFirmware_CheckedChanged);
			// 
			// m_oLblDeviceNetwork_AddressTitle
			// 
			this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(8, 136);
			this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
			this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 3;
			this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
			this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_Address
			// 
			this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(136, 136);
			this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
			this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(328, 20);
			this.m_oLblDeviceNetwork_Address.TabIndex = 4;
			this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNameTitle
			// 
			this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 112);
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
			this.m_oLblDeviceName.Location = new System.Drawing.Point(136, 112);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(328, 20);
			this.m_oLblDeviceName.TabIndex = 2;
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnNewFirmware_Info
			// 
			this.m_oBtnNewFirmware_Info.Location = new System.Drawing.Point(384, 408);
			this.m_oBtnNewFirmware_Info.Name = "m_oBtnNewFirmware_Info";
			this.m_oBtnNewFirmware_Info.Size = new System.Drawing.Size(80, 24);
			this.m_oBtnNewFirmware_Info.TabIndex = 13;
			this.m_oBtnNewFirmware_Info.Text = "anzeigen...";
			this.m_oBtnNewFirmware_Info.Click += new System.EventHandler(this.m_oBtnNewFirmware_Info_Click);
			// 
			// m_oLblNewFirmware
			// 
			this.m_oLblNewFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oLblNewFirmware.Location = new System.Drawing.Point(136, 344);
			this.m_oLblNewFirmware.Name = "m_oLblNewFirmware";
			this.m_oLblNewFirmware.Size = new System.Drawing.Size(328, 56);
			this.m_oLblNewFirmware.TabIndex = 11;
			// 
			// m_oLblNewFirmware_Info
			// 
			this.m_oLblNewFirmware_Info.Location = new System.Drawing.Point(136, 408);
			this.m_oLblNewFirmware_Info.Name = "m_oLblNewFirmware_Info";
			this.m_oLblNewFirmware_Info.Size = new System.Drawing.Size(240, 24);
			this.m_oLblNewFirmware_Info.TabIndex = 12;
			this.m_oLblNewFirmware_Info.Text = "Weitere Informationen zur neuen Firmware";
			this.m_oLblNewFirmware_Info.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_UniqueIDTitle
			// 
			this.m_oLblDeviceNetwork_UniqueIDTitle.Location = new System.Drawing.Point(8, 160);
			this.m_oLblDeviceNetwork_UniqueIDTitle.Name = "m_oLblDeviceNetwork_UniqueIDTitle";
			this.m_oLblDeviceNetwork_UniqueIDTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_UniqueIDTitle.TabIndex = 3;
			this.m_oLblDeviceNetwork_UniqueIDTitle.Text = "Unique ID";
			this.m_oLblDeviceNetwork_UniqueIDTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_UniqueID
			// 
			this.m_oLblDeviceNetwork_UniqueID.Location = new System.Drawing.Point(136, 160);
			this.m_oLblDeviceNetwork_UniqueID.Name = "m_oLblDeviceNetwork_UniqueID";
			this.m_oLblDeviceNetwork_UniqueID.Size = new System.Drawing.Size(328, 20);
			this.m_oLblDeviceNetwork_UniqueID.TabIndex = 4;
			this.m_oLblDeviceNetwork_UniqueID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentBootloaderVersionTitle
			// 
			this.m_oLblCurrentBootloaderVersionTitle.Location = new System.Drawing.Point(8, 184);
			this.m_oLblCurrentBootloaderVersionTitle.Name = "m_oLblCurrentBootloaderVersionTitle";
			this.m_oLblCurrentBootloaderVersionTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblCurrentBootloaderVersionTitle.TabIndex = 5;
			this.m_oLblCurrentBootloaderVersionTitle.Text = "Momentaner Bootloader";
			this.m_oLblCurrentBootloaderVersionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentBootloaderVersion
			// 
			this.m_oLblCurrentBootloaderVersion.Location = new System.Drawing.Point(136, 184);
			this.m_oLblCurrentBootloaderVersion.Name = "m_oLblCurrentBootloaderVersion";
			this.m_oLblCurrentBootloaderVersion.Size = new System.Drawing.Size(328, 20);
			this.m_oLblCurrentBootloaderVersion.TabIndex = 6;
			this.m_oLblCurrentBootloaderVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_ChangeFirmware_Dlg
			// 
			this.AcceptButton = this.m_oBtnBrowseFirmwareFile;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(472, 493);
			this.ContextMenu = this.m_oMnuStartMenu;
			this.ControlBox = false;
			this.Controls.Add(this.m_oLblNewFirmware_Info);
			this.Controls.Add(this.m_oLblNewFirmware);
			this.Controls.Add(this.m_oBtnNewFirmware_Info);
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
			this.Controls.Add(this.m_oChBBackupCurrentFirmware);
			this.Controls.Add(this.m_oBtnBrowseFirmwareFile);
			this.Controls.Add(this.m_oTbNewFirmware);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblCurrentFirmwareTitle);
			this.Controls.Add(this.m_oLblCurrentFirmware);
			this.Controls.Add(this.m_oLblNewFirmwareTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_UniqueIDTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_UniqueID);
			this.Controls.Add(this.m_oLblCurrentBootloaderVersionTitle);
			this.Controls.Add(this.m_oLblCurrentBootloaderVersion);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_ChangeFirmware_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Firmware des Geräts ändern";
			this.Load += new System.EventHandler(this.Device_ChangeFirmware_Dlg_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// UAM1931: New function for translation and descriptive text based on the new guidlines 'Gestaltungsrichtlinie Steuerbox-V2.5'.
		/// </summary>
		protected void Translate()
		{
			// Each Translate call passes a key and a German text. The designer texts set in
			// InitializeComponent stay in place only if the manager is null.
			if(this.DeviceManager != null)
			{
				// Title, info text, file title, info label and the transfer menu entry differ by
				// mode. Each mode uses its own translation key, with an _AddInDownload suffix in
				// add-in mode.
				if(!AddInDownload)
				{
					this.Text									= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.Title",												"Firmware des Geräts ändern");
					m_oTbInfo.Text								= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oTbInfo",											"Mit der Firmwareänderung kann das Gerät aktualisiert werden. Die Firmware definiert den Funktionsumfang des Gerätes. Das Ändern der Firmware ist ein systemkritischer Vorgang achten Sie deshalb darauf, dass die Übertragung nicht gestört wird. Wählen Sie zunächst eine zum Gerät passende Firmwaredatei aus. Mit 'Übertragen' startet dann die Änderung der Firmware des Gerätes. Neue Firmwaredateien können von 'http://ftp.vendor.example' heruntergeladen werden.");
					m_oLblNewFirmware_Info.Text					= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmware_Info", 										"Weitere Informationen zur Firmware");
					m_oLblNewFirmwareTitle.Text					= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmwareTitle",												"Firmware (Datei)");
					m_oMnuItemStartTransfer.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartTransfer",												"Übertragung der Firmware starten");
				}
				else
				{
					this.Text									= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.Title_AddInDownload", 												"Firmware Add-In übertragen");
					m_oTbInfo.Text								= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oTbInfo_AddInDownload", 											"Das Übertragen eines Firmware Add-Ins schaltet zusätzliche Funktionalität auf dem Gerät frei. Prüfen Sie, ob das Firmware Add-In für Ihr Gerät geeignet ist (i.d.R. anhand der Unique ID des Gerätes). Firmware Add-Ins erhalten Sie beim Zallevia Service");
					m_oLblNewFirmwareTitle.Text					= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmwareTitle_AddInDownload",								"Firmware Add-In (Datei)");
					m_oLblNewFirmware_Info.Text					= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmware_Info_AddInDownload",								"Weitere Informationen zum Firmware Add-In");
					m_oMnuItemStartTransfer.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartTransfer_AddInDownload",								"Übertragung des Firmware Add-Ins starten");
				}

				// These titles and button texts are the same in both modes.
				m_oLblDeviceNetwork_AddressTitle.Text		= this.DeviceManager.Translate("CommonTitle.Address",															"Netzwerkadresse");
				m_oLblDeviceNameTitle.Text					= this.DeviceManager.Translate("CommonTitle.DeviceName",														"Gerätename");
				m_oLblDeviceNetwork_UniqueIDTitle.Text		= this.DeviceManager.Translate("CommonTitle.UniqueID",															"Unique ID");
				m_oLblCurrentBootloaderVersionTitle.Text	= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblCurrentBootloaderVersionTitle",									"Momentaner Bootloader");
				m_oLblCurrentFirmwareTitle.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblCurrentFirmwareTitle",											"Momentane Firmware");
				m_oChBBackupCurrentFirmware.Text			= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oChBBackupCurrentFirmware",											"Sicherungsdatei des Gerätes anlegen.");
				m_oBtnBrowseFirmwareFile.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnBrowseFirmwareFile",											"öffnen..");
				m_oBtnNewFirmware_Info.Text					= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnNewFirmware_Info",												"anzeigen..");
				m_oMnuItemStartConsole.Text					= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartConsole",												"Zallevia Service-Console starten");
				m_oBtnOKClose.Text							= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnOKClose",														"Starten");
				m_oBtnCancel.Text							= this.DeviceManager.Translate("DialogTitle.Cancel",															"Abbrechen");
			}
		}

		/// <summary>
		/// Device_ChangeFirmware_Dlg_Load()
		/// </summary>
		private void Device_ChangeFirmware_Dlg_Load(object sender, System.EventArgs e)
		{
			// Start and Info stay disabled until UpdateData finds an item in the list that suits
			// the connected device.
			m_oBtnOKClose.Enabled							= false;
			m_oBtnNewFirmware_Info.Enabled					= false;

			string strUnqiqueIdent							= m_itfNetProp.DeviceUniqueID;
			long lUniqueID									= 0;
			// Only a 17-character ID is parsed. Six two-digit hex groups joined by five separators
			// give 12 + 5 = 17 characters, the same form UpdateData prints. Any other length, or a
			// parse exception, leaves the ID at 0.
			if(strUnqiqueIdent.Length					== 17)
			{
				try
				{
					lUniqueID								= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.Utils.FormatedHexToLong(strUnqiqueIdent, 6);
				}
				catch
				{
					//
					// Nothing to do
					//
				}
			}
			// A new list is built on every load, keyed by the parsed ID, which may be 0. Every
			// later handler works on this one instance.
			m_oFirmwareList									= new FirmwareList(lUniqueID, this.DeviceManager.Translation_Host);

			if(!AddInDownload)
			{
				// The getter falls back to "C:\" when the preference cannot be read.
				// FileInfo.Exists is false for a directory, so that fallback never loads anything.
				string strFirmwareFilePathName				= this.MostRecentFirmwareFile;
				if(strFirmwareFilePathName.Length		> 0)
				{
					FileInfo fi								= new FileInfo(strFirmwareFilePathName);
					if(fi.Exists)
					{
						// The result of LoadFirmwareFile is not checked here. The text box shows
						// the path even if loading failed, and UpdateData later reflects whatever
						// the list holds.
						m_oFirmwareList.LoadFirmwareFile(strFirmwareFilePathName, this.DeviceManager.Translation_Host);
						m_oTbNewFirmware.Text				= strFirmwareFilePathName;
					}
				}
			}
			else
			{
				string strAddInFilePathName					= this.MostRecentAddInFile;
				if(strAddInFilePathName.Length			> 0)
				{
					FileInfo fi								= new FileInfo(strAddInFilePathName);
					if(fi.Exists)
					{
						m_oFirmwareList.LoadFirmwareFile(strAddInFilePathName, this.DeviceManager.Translation_Host);
						m_oTbNewFirmware.Text				= strAddInFilePathName;
					}
				}
			}

			//
			// request a reboot of the device
			//
			bool bDoReboot									= false;
			DeviceManager_Communicator_TCPIP oCom_tcpiP		= null;
			// For application type 1, a TCP reset is tried, and only when the ID is known (not 0).
			// Every other type goes through a multicast reboot to the configured search address.
			if(m_itfNetProp.ApplicationTypeID				== 1)
			{
				if(lUniqueID								!= 0)
				{
					oCom_tcpiP							= this.DeviceManager.DeviceService_CreateConnection(m_itfNetProp);
					if(oCom_tcpiP						!= null)
					{
						// A successful reset counts as an automatic reboot. The connection object
						// is kept open until after the connect attempt below.
						if(oCom_tcpiP.SendReset(1, 3000))
						{
							bDoReboot						= true;
						}
					}
				}
			}
			else
			{
				// IPAddress.Parse throws FormatException for a string it cannot parse. Nothing in
				// this handler catches that.
				IPAddress dstAddress						= IPAddress.Parse(m_itfNetProp.DeviceNetwork_Search_Address);
				DeviceManager_Communicator_Multicast oCom_multicast	= new DeviceManager_Communicator_Multicast(this.DeviceManager, dstAddress, m_itfNetProp.DeviceNetwork_Search_Port, m_itfNetProp.DeviceNetwork_Search_TTL);
				bDoReboot										= oCom_multicast.RebootDevice(m_itfNetProp);
			}
			// Cleared before the decision below, so the flag reflects only the outcome of this
			// reboot attempt.
			m_bEShellMode									= false;

			//
			// show the reboot request dialog
			//
			if(!bDoReboot)
			{
				MessageBox.Show(
								this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot", "Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."), 
								this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"),
								System.Windows.Forms.MessageBoxButtons.OK,
								System.Windows.Forms.MessageBoxIcon.Asterisk);
				// Set only when no automatic reboot succeeded and the user was asked to
				// power-cycle the device. UpdateData then hides the network address row.
				m_bEShellMode								= true;
			}

			//
			// in case the device is not online yet, try to connect to it
			//
			if(m_oFirmwareList.DeviceOnline	== false)
			{
				// On connection failure the dialog closes right away and the handler returns.
				if(!DoConnectDevice(lUniqueID))
				{
					// On a failed connect, both the firmware list connection and any TCP
					// connection are released before the error box. The dialog then closes and
					// UpdateData is skipped.
					m_oFirmwareList.DisconnectDevice();
					if(oCom_tcpiP						!= null)
					{
						oCom_tcpiP.DisConnect();
					}
					MessageBox.Show(
									this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectionFailed", "Die Verbindung konnte nicht hergestellt werden.\r\nZ.B. weil die maximale Verbindungswartezeit von 20 Sekunden überschritten wurde.\r\nVersuchen Sie es gegebenenfalls erneut."), 
									this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
									System.Windows.Forms.MessageBoxButtons.OK,
									System.Windows.Forms.MessageBoxIcon.Hand);
					Close();
					return;
				}
			}
			// When the device was already online, or the connect succeeded, the TCP connection
			// used for the reset is closed here.
			if(oCom_tcpiP						!= null)
			{
				oCom_tcpiP.DisConnect();
			}

			UpdateData();
		}

		/// <summary>
		/// UpdateData()
		/// </summary>
		private void UpdateData()
		{
			// Every device label is blanked first. If the device is offline, the dialog shows only
			// empty fields and the "no file opened" text.
			m_oLblDeviceName.Text							= "";
			m_oLblDeviceNetwork_Address.Text				= "";
			m_oLblDeviceNetwork_UniqueID.Text				= "";
			m_oLblCurrentFirmware.Text						= "";
			m_oLblDeviceNetwork_UniqueID.Text				= "";
			m_oLblCurrentBootloaderVersion.Text				= "";
			if(!AddInDownload)
			{
				m_oLblNewFirmware.Text						= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.OpenFirmwareFile", 								   "Keine Firmware-Datei geöffnet.\r\nBitte öffnen Sie eine entsprechende Datei.");
			}
			else
			{
				m_oLblNewFirmware.Text						= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.OpenFirmwareFile_AddInDownload", 									"Kein Firmware Add-In Datei geöffnet.\r\nBitte öffnen Sie eine entsprechende Datei.");
			}

			// The address is hidden while the user is asked for a manual reboot, and shown
			// otherwise.
			if(m_bEShellMode == false)
			{
				m_oLblDeviceNetwork_Address.Visible			= true;
				m_oLblDeviceNetwork_AddressTitle.Visible	= true;
			}
			else
			{
				m_oLblDeviceNetwork_Address.Visible			= false;
				m_oLblDeviceNetwork_AddressTitle.Visible	= false;
			}

			// Labels are filled only while the list reports the device online. Otherwise the
			// button states set by the Load handler or an earlier call stay unchanged.
			if(m_oFirmwareList != null && m_oFirmwareList.DeviceOnline)
			{
				m_oLblDeviceName.Text						= m_oFirmwareList.ConnectedDevice_DeviceName;
				m_oLblDeviceNetwork_Address.Text			= m_oFirmwareList.GetDisplayAddress();
				string strREV								= "";
				byte[] buffer								= new byte[6];
				for(int i									= 0; i < 6; i++)
				{
					// Takes the low 48 bits of the ID into six bytes, least significant byte
					// first. Higher bits are dropped.
					buffer[i]								= (byte) ((m_oFirmwareList.ConnectedDevice_UniqueID >> (i*8)) & 0xFF);
				}
				// Prints the bytes from most significant to least, with a colon before each of the
				// next bytes. For example, 0x0012345678AB becomes "00:12:34:56:78:AB".
				for(int i									= buffer.Length-1; i >= 0; i--)
				{
					strREV									+= string.Format("{0:X2}", buffer[i]);
					if(i									>= 1)
					{
						strREV								+= ":";
					}
				}
				m_oLblDeviceNetwork_UniqueID.Text			= strREV;
				string strBLV								= m_oFirmwareList.ConnectedDevice_BootloaderVersion.ToString();
				m_oLblCurrentBootloaderVersion.Text			= strBLV;
				string strDeviceInfo						= 
					this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo1", "Firmware ") +
					m_oFirmwareList.ConnectedDevice_ApplicationName + 
					" V"	+ m_oFirmwareList.ConnectedDevice_ApplicationVersion.ToString()	+ "\r\n" +
					this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo2", "für Hardware Version ")	+
					m_oFirmwareList.ConnectedDevice_HardwareVersion;
				m_oLblCurrentFirmware.Text					= strDeviceInfo;

				long lUniqueID								= 0;
				lUniqueID									= m_oFirmwareList.ConnectedDevice_UniqueID;
				// Picks the list entry that matches the device's hardware version, application
				// type and unique ID. A negative or out-of-range result means nothing in the file
				// fits.
				int	iFirmwareIndex							= m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion, m_oFirmwareList.ApplicationTypeID, lUniqueID);

				if(iFirmwareIndex >= 0 && iFirmwareIndex < m_oFirmwareList.Count)
				{
					FirmwareItem oFirmware					= m_oFirmwareList[iFirmwareIndex];
					if(oFirmware != null)
					{
						//UAM1931: Need only to check if the language is german or not.
						if(this.DeviceManager != null)
						{
							// Only the language code "DE" selects the German short text. Any other
							// language gets the English one.
							if(this.DeviceManager.Translation_Host.Language == "DE")
							{
								m_oLblNewFirmware.Text			= oFirmware.ShortInfoText_DE;
							}
							else
							{
								m_oLblNewFirmware.Text			= oFirmware.ShortInfoText_EN;
							}
						}
						else
						{
							m_oLblNewFirmware.Text			= oFirmware.ShortInfoText_DE;
						}

						// With a suitable item, both Start and Info are enabled, whatever the
						// backup checkbox says.
						m_oBtnOKClose.Enabled						= true;
						m_oBtnNewFirmware_Info.Enabled				= true;
					}
				}
				else
				{
					m_oBtnNewFirmware_Info.Enabled				= false;

					// Without a suitable item, Start stays usable only when a backup is requested.
					// Start then saves the backup and closes without a download.
					if(m_oChBBackupCurrentFirmware.Checked == true)
					{
						m_oBtnOKClose.Enabled					= true;
					}
					else
					{
						m_oBtnOKClose.Enabled					= false;
					}

					// Messages appear only when a file is loaded (Count > 0). Because the checkbox
					// handler also calls UpdateData, they repeat on each toggle and after each
					// file load.
					if(m_oFirmwareList.Count	> 0 && m_oChBBackupCurrentFirmware.Checked == false)
					{
						if(!AddInDownload)
						{
							MessageBox.Show(
											this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible",		 	"Die Datei enthält keine zum Gerät kompatible Firmware, die übertragen werden kann."), 
											this.DeviceManager.Translate("DialogTitle.Error",										"Fehler"),
											System.Windows.Forms.MessageBoxButtons.OK,
											System.Windows.Forms.MessageBoxIcon.Hand);
						}
						else
						{
							MessageBox.Show(
											this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInNotCompatible",			 	"Die Datei enthält kein zum Gerät kompatibles Firmware Add-In, das übertragen werden kann."), 
											this.DeviceManager.Translate("DialogTitle.Error",										"Fehler"),
											System.Windows.Forms.MessageBoxButtons.OK,
											System.Windows.Forms.MessageBoxIcon.Hand);
						}
					}
					else if(m_oFirmwareList.Count	> 0 && m_oChBBackupCurrentFirmware.Checked == true)
					{
						if(!AddInDownload)
						{
							MessageBox.Show(
											this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible_ButBackup","Die Datei enthält keine zum Gerät kompatible Firmware, die übertragen werden kann.\r\n\r\nBei 'Starten' wird daher nur die Sicherungsdatei des Gerätes angelegt."), 
											this.DeviceManager.Translate("DialogTitle.Info",										"Hinweis"),
											System.Windows.Forms.MessageBoxButtons.OK,
											System.Windows.Forms.MessageBoxIcon.Asterisk);
						}
						else
						{
							MessageBox.Show(
											this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible_ButBackup",		"Die Datei enthält kein zum Gerät kompatibles Firmware Add-In, das übertragen werden kann.\r\n\r\nBei 'Starten' wird daher nur die Sicherungsdatei des Gerätes angelegt."), 
											this.DeviceManager.Translate("DialogTitle.Info",										"Hinweis"),
											System.Windows.Forms.MessageBoxButtons.OK,
											System.Windows.Forms.MessageBoxIcon.Asterisk);
						}
					}
				}

				// Backup is allowed by default and restricted only for bootloaders below major
				// version 1. In that case a "-Q" application from 3.4 onward, any "-C"
				// application, and any name without a known suffix lose the option. "-M" keeps it.
				bool bCheckBackupFunction					= true;
				if(!(m_oFirmwareList.ConnectedDevice_BootloaderVersion.Major >= 1))
				{
					// LastIndexOf > 0 requires the suffix after the first character. For example,
					// "ABC-Q" V3.4 on bootloader 0.9 disables backup, while V3.3 keeps it.
					if(m_oFirmwareList.ConnectedDevice_ApplicationName.LastIndexOf("-Q") > 0)
					{
						if(m_oFirmwareList.ConnectedDevice_ApplicationVersion.Major == 3
							&& m_oFirmwareList.ConnectedDevice_ApplicationVersion.Minor >= 4)
						{
							bCheckBackupFunction		= false;
						}
					}
					else if(m_oFirmwareList.ConnectedDevice_ApplicationName.LastIndexOf("-C") > 0)
					{
						bCheckBackupFunction			= false;
					}
					else if(m_oFirmwareList.ConnectedDevice_ApplicationName.LastIndexOf("-M") > 0)
					{ 
						// backup function remains available
					}
					else
					{
						bCheckBackupFunction			= false;
					}
				}
				if(!bCheckBackupFunction)
				{
					// Unchecking an already checked box raises CheckedChanged, which runs
					// UpdateData once more. That nested call assigns false again without a change,
					// so it ends there.
					m_oChBBackupCurrentFirmware.Checked	= false;
					m_oChBBackupCurrentFirmware.Enabled	= false;
				}
			}
		}

		/// <summary>
		/// m_oMnuItemStartTransfer_Click()
		/// </summary>
		private void m_oMnuItemStartTransfer_Click(object sender, System.EventArgs e)
		{
			//
			// SERVICE: Functionality removed in project
			//
		}

		/// <summary>
		/// m_oMnuItemStartConsole_Click()
		/// </summary>
		private void m_oMnuItemStartConsole_Click(object sender, System.EventArgs e)
		{
			//
			// SERVICE: Functionality removed in project
			//
		}

		/// <summary>
		/// m_oBtnBrowseFirmwareFile_Click()
		/// </summary>
		private void m_oBtnBrowseFirmwareFile_Click(object sender, System.EventArgs e)
		{
			// The list exists only after the Load handler, so a click before that does nothing.
			if(m_oFirmwareList == null){return;}

			OpenFileDialog dlg			= new OpenFileDialog();
			if(!AddInDownload)
			{
				// Firmware mode accepts only .sbof files and add-in mode only .sboa files. Backups
				// are also written as .sbof, so a backup can be reopened as firmware.
				dlg.DefaultExt			= ".sbof";
				dlg.Filter				= "Firmware (*.sbof)|*.sbof";
			}
			else
			{
				dlg.DefaultExt			= ".sboa";
				dlg.Filter				= "Firmware Add-In (*.sboa)|*.sboa";
			}
			dlg.AddExtension			= true;
			dlg.FilterIndex				= 0;
			DialogResult dr				= dlg.ShowDialog();
			if(dr						!= DialogResult.OK)
			{
				return;
			}

			// On success, the path is shown and remembered in the preference for this mode. On
			// failure, the list is emptied, so a previous good file cannot be transferred by
			// mistake.
			if(m_oFirmwareList.LoadFirmwareFile(dlg.FileName, this.DeviceManager.Translation_Host))
			{
				m_oTbNewFirmware.Text	= dlg.FileName;
				if(!AddInDownload)
				{
					MostRecentFirmwareFile = dlg.FileName;
				}
				else
				{
					MostRecentAddInFile = dlg.FileName;
				}
			}
			else
			{
				m_oFirmwareList.Clear();
				m_oTbNewFirmware.Text	= "";
			}

			// Re-evaluates compatibility and the button states against the newly loaded file, or
			// the empty list.
			UpdateData();
		}

		/// <summary>
		/// m_oTbNewFirmware_Validated()
		/// </summary>
		private void m_oTbNewFirmware_Validated(object sender, System.EventArgs e)
		{
			// Runs when focus leaves the path box. It reloads the typed path so that a manually
			// entered file counts the same as a browsed one.
			bool	bRet							= true;
			try
			{
				// An empty or malformed path makes FileInfo throw. The catch below turns that into
				// the same clear-and-reset as a missing file.
				FileInfo	fi						= new FileInfo(m_oTbNewFirmware.Text);
				if(fi.Exists)
				{
					if(m_oFirmwareList.LoadFirmwareFile(fi.FullName, this.DeviceManager.Translation_Host))
					{
						// Replaces the typed text with the full path, so relative input is stored
						// in the preferences as an absolute path.
						m_oTbNewFirmware.Text	= fi.FullName;
						if(!AddInDownload)
						{
							MostRecentFirmwareFile = fi.FullName;
						}
						else
						{
							MostRecentAddInFile = fi.FullName;
						}
					}
					else
					{
						bRet				= false;
					}
				}
				else
				{
					bRet					= false;
				}
			}
			catch
			{
				bRet						= false;
			}

			if(bRet == false)
			{
				// Any failure empties both the list and the text box. Start therefore depends on
				// what is actually loaded, not on the typed text.
				m_oFirmwareList.Clear();
				m_oTbNewFirmware.Text		= "";
			}

			UpdateData();
		}

		/// <summary>
		/// m_oBtnNewFirmware_Info_Click()
		/// </summary>
		private void m_oBtnNewFirmware_Info_Click(object sender, System.EventArgs e)
		{
			// Uses the same suitability lookup as UpdateData, so the long text shown belongs to
			// the item that Start would transfer.
			if(m_oFirmwareList == null){return;}
			if(!m_oFirmwareList.DeviceOnline){return;}
			long lUniqueID								= 0;
			lUniqueID									= m_oFirmwareList.ConnectedDevice_UniqueID;
			int	iFirmwareIndex							= m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion, m_oFirmwareList.ApplicationTypeID, lUniqueID);

			if(iFirmwareIndex >= 0 && iFirmwareIndex < m_oFirmwareList.Count)
			{
				FirmwareItem oFirmware					= m_oFirmwareList[iFirmwareIndex];
				if(oFirmware != null)
				{
					//UAM1931: Need only to check if the language is german or not.
					if(this.DeviceManager != null)
					{
						// As with the short text, only "DE" selects German and every other
						// language shows the English long text.
						if(this.DeviceManager.Translation_Host.Language == "DE")
						{
							MessageBox.Show(
											oFirmware.LongInfoText_DE, 
											this.DeviceManager.Translate("DialogTitle.Info",										"Hinweis"),
											System.Windows.Forms.MessageBoxButtons.OK,
											System.Windows.Forms.MessageBoxIcon.Exclamation);
						}
						else
						{
							MessageBox.Show(
											oFirmware.LongInfoText_EN, 
											this.DeviceManager.Translate("DialogTitle.Info",										"Hinweis"),
											System.Windows.Forms.MessageBoxButtons.OK,
											System.Windows.Forms.MessageBoxIcon.Exclamation);
						}
					}
					else
					{
						MessageBox.Show(
										oFirmware.LongInfoText_DE, 
										this.DeviceManager.Translate("DialogTitle.Info",										"Hinweis"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Exclamation);
					}
				}
			}
		}

		/// <summary>
		/// MostRecentFirmwareFile
		/// </summary>
		public	string	MostRecentFirmwareFile
		{
			get
			{
				// The fallback path is returned when any link in the preference chain throws. The
				// exception is only traced.
				string	strMostRecentFile	= @"C:\";
				try
				{
					strMostRecentFile		= this.DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentFirmwareFile;
				}
				catch(Exception oEx)
				{
					System.Diagnostics.Trace.WriteLine("MostRecentFirmwareFile: " + oEx.Message);
				}
				return strMostRecentFile;
			}
			set
			{
				try
				{
					// Write failures are traced and swallowed, so a selection that cannot be
					// stored does not interrupt the transfer.
					this.DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentFirmwareFile = value;
				}
				catch(Exception oEx)
				{
					System.Diagnostics.Trace.WriteLine("MostRecentFirmwareFile: " + oEx.Message);
				}
			}
		}

		/// <summary>
		/// MostRecentAddInFile
		/// </summary>
		public	string	MostRecentAddInFile
		{
			get
			{
				// Same fallback and tracing as the firmware preference, but it reads the separate
				// add-in entry.
				string	strMostRecentFile	= @"C:\";
				try
				{
					strMostRecentFile		= this.DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentAddInFile;
				}
				catch(Exception oEx)
				{
					System.Diagnostics.Trace.WriteLine("MostRecentAddInFile: " + oEx.Message);
				}
				return strMostRecentFile;
			}
			set
			{
				try
				{
					// Stores the add-in path separately, so firmware mode and add-in mode each
					// remember their own last file.
					this.DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentAddInFile = value;
				}
				catch(Exception oEx)
				{
					System.Diagnostics.Trace.WriteLine("MostRecentAddInFile: " + oEx.Message);
				}
			}
		}

		/// <summary>
		/// m_oBtnOKClose_Click()
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			if(m_oFirmwareList == null){return;}
			// Works only while the list reports the connected state. Otherwise the click is
			// ignored and the dialog stays open.
			if(m_oFirmwareList.State != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.eState.stConnected)
			{
				return;
			}

			//
			// Sicherungsdatei erstellen
			//
			if(m_oChBBackupCurrentFirmware.Checked == true)
			{
				// Preset to true, so an exception anywhere in the backup block falls through to
				// the error box and stops the download.
				bool bError									= true;

				try
				{
					SaveFileDialog dlgForBackup				= new SaveFileDialog();
					// The default name includes DateTime.Now.ToString(), which can contain
					// separators such as ':' that file names cannot hold.
					string strProposalForFileName			= "Backup of " + m_oFirmwareList.GetDisplayName() + " (" + m_oFirmwareList.ConnectedDevice_ApplicationName + ") on " + System.DateTime.Now.ToString() + ".sbof";
					// Invalid path and file name characters are replaced first. The explicit
					// replacements afterwards also catch ':', '\\', '/', '*' and '?', so a time of
					// 10:11:12 becomes 10_11_12.
					for(int i								= 0; i < Path.GetInvalidPathChars().Length; i++)
					{
						strProposalForFileName				= strProposalForFileName.Replace(Path.GetInvalidPathChars()[i], '_');
					}
					for(int i								= 0; i < Path.GetInvalidFileNameChars().Length; i++)
					{
						strProposalForFileName				= strProposalForFileName.Replace(Path.GetInvalidFileNameChars()[i], '_');
					}
					strProposalForFileName					= strProposalForFileName.Replace(':', '_');
					strProposalForFileName					= strProposalForFileName.Replace('\\', '_');
					strProposalForFileName					= strProposalForFileName.Replace('/', '_');
					strProposalForFileName					= strProposalForFileName.Replace('*', '_');
					strProposalForFileName					= strProposalForFileName.Replace('?', '_');
					dlgForBackup.FileName					= strProposalForFileName;
					dlgForBackup.DefaultExt					= ".sbof";
					dlgForBackup.AddExtension				= true;
					dlgForBackup.Filter						= "Firmware (*.sbof)|*.sbof";
					dlgForBackup.FilterIndex				= 0;
					// The save dialog opens in the folder of the last firmware file.
					string strFirmwareFilePathName			= MostRecentFirmwareFile;
					if(strFirmwareFilePathName.Length   > 0)
					{
						FileInfo fi							= new FileInfo(strFirmwareFilePathName);
						dlgForBackup.InitialDirectory		= fi.DirectoryName;
					}
					DialogResult dr							= dlgForBackup.ShowDialog();
					if(dr				== DialogResult.OK)
					{
						string strBackupFilePathName		= dlgForBackup.FileName;
						if(DoCreateDeviceBackup(strBackupFilePathName))
						{
							// The backup path becomes the most recent firmware file, so the next
							// load of this dialog preloads the backup.
							MostRecentFirmwareFile			= strBackupFilePathName;
							// Cancel here returns before any download, and the dialog stays open.
							// Only OK clears the error flag and goes on to the transfer.
							if(DialogResult.OK == MessageBox.Show(
								this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup_Succ1", "Das Erstellen der Geräte-Sicherungsdatei war erfolgreich.\r\nAls nächster Schritt wird die neue Firmware zum Gerät übertragen."), 
								this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"),
								System.Windows.Forms.MessageBoxButtons.OKCancel,
								System.Windows.Forms.MessageBoxIcon.Asterisk))
							{
								bError						= false;
							}
							else
							{
								return;
							}
						}
						else
						{
							bError							= true;
						}
					}
					else
					{
						// Cancelling the save dialog returns without a message or a download.
						return;
					}
				}
				catch(System.Exception)
				{
					bError								= true;
				}

				if(bError == true)
				{
					MessageBox.Show(
						this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup_Err1", "Beim Erstellen der Geräte-Sicherungsdatei trat ein Problem auf.\r\nDie Übertragung der neue Firmware wird deshalb nicht gestartet.\r\nBitte führen Sie den Vorgang erneut durch."), 
						this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Hand);
					return;
				}
			}

			//
			// Firmwaredatei übertragen
			//
			long lUniqueID									= 0;
			lUniqueID										= m_oFirmwareList.ConnectedDevice_UniqueID;
				// Looked up again here, because a backup-only run, with no suitable item, must
				// skip the download and go to the final branch.
				int	iFirmwareIndex						= m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion, m_oFirmwareList.ApplicationTypeID, lUniqueID);
			if(iFirmwareIndex >= 0 && iFirmwareIndex < m_oFirmwareList.Count)
			{
				int	iErrorCode								= 0;
				int	iErrorInfo								= 0;
				if(DoFirmwareDownload(iFirmwareIndex, out iErrorCode, out iErrorInfo))
				{
					// The device is disconnected before the success message, so the reboot the
					// message describes is not held up by an open session.
					m_oFirmwareList.DisconnectDevice();
					if(!AddInDownload)
					{
						MessageBox.Show(
										this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Succ1", "Die Übertragung der Firmware war erfolgreich.\r\nDas Gerät führt nun einen Neustart durch, um die Firmware zu übernehmen.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."), 
										this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Asterisk);
					}
					else
					{
						MessageBox.Show(
										this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInDownload_Succ1", "Die Übertragung des Firmware Add-Ins war erfolgreich.\r\nDas Gerät führt nun einen Neustart durch, um das Firmware Add-In zu übernehmen.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."), 
										this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Asterisk);
					}
				}
				else
				{
					m_oFirmwareList.DisconnectDevice();
					string strErrorInfo						= "?";
					// Codes 1 to 10 come from the item's download. Codes 1 to 9 name a preparation
					// step, and 10 names a failed block transfer. The block name is taken from the
					// step list at the index in iErrorInfo.
					if(iErrorCode >= 0x01 && iErrorCode <= 0x0A)
					{
						string strStepInfo					= "?";
						if(iFirmwareIndex >= 0 && iFirmwareIndex < m_oFirmwareList.Count)
						{
							FirmwareItem oFirmware			= m_oFirmwareList[iFirmwareIndex];
							if(oFirmware != null)
							{
								if(iErrorInfo >= 0 && iErrorInfo < oFirmware.FirmwareStepList.Count)
								{
									// Only flash-block steps have a name to show. For other step
									// types the name stays "?".
									FirmwareStep_FlashBlock	oFirmwareStep_FlashBlock	= oFirmware.FirmwareStepList[iErrorInfo] as FirmwareStep_FlashBlock;
									if(oFirmwareStep_FlashBlock != null)
									{
										strStepInfo			= oFirmwareStep_FlashBlock.Name;
									}
								}
							}
						}
						if(iErrorCode != 0x0A)
						{
							strErrorInfo					= string.Format(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_ErrorCode_1_9", "Fehler im Schritt {0} bei der Vorbereitung zur Übertragung des Blocks: '{1}'"), iErrorCode, strStepInfo);	
						}
						else
						{
							strErrorInfo					= string.Format(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_ErrorCode_10", "Fehler während der Übertragung des Blocks: '{0}'"), strStepInfo);	
						}
					}
					else
					{
						// Codes outside 1 to 10, such as 101 to 103 from DoFirmwareDownload, are
						// shown raw, for example "Code=103 Info=0".
						strErrorInfo						= "Code=" + iErrorCode.ToString() + " Info=" + iErrorInfo.ToString();
					}

					if(!AddInDownload)
					{
						string strInfo						= string.Format(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Err1", 
																    "Bei der Übertragung der Firmware trat folgender Fehler auf:\r\n{0}\r\n\r\nPrüfen Sie die Verbindung zum Gerät und versuchen Sie es gegebenenfalls noch einmal.\r\n\r\nFalls die Übertragung auch weiterhin nicht erfolgreich ist bzw.\r\ndas Gerät nicht funktionsfähig ist,\r\nso setzen Sie sich mit dem Zallevia Service in Verbindung."), strErrorInfo);
						MessageBox.Show(
										strInfo, 
										this.DeviceManager.Translate("DialogTitle.Error", "Fehler") + " (" + iErrorCode.ToString() + ")",
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Hand);
					}
					else
					{
						string strInfo						= string.Format(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInDownload_Err1", 
							"Bei der Übertragung des Firmware Add-Ins trat folgender Fehler auf:\r\n{0}\r\n\r\nPrüfen Sie die Verbindung zum Gerät und versuchen Sie es gegebenenfalls noch einmal.\r\n\r\nFalls die Übertragung auch weiterhin nicht erfolgreich ist bzw.\r\ndas Gerät nicht funktionsfähig ist,\r\nso setzen Sie sich mit dem Zallevia Service in Verbindung."), strErrorInfo);
						MessageBox.Show(
										strInfo, 
										this.DeviceManager.Translate("DialogTitle.Error", "Fehler") + " (" + iErrorCode.ToString() + ")",
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Hand);
					}
				}
			}
			else
			{
				// No suitable item means the backup was the only action. The device is released
				// and the dialog closes.
				m_oFirmwareList.DisconnectDevice();
			}

			// Reached after every download attempt or backup-only run, so Start always closes the
			// dialog unless an earlier step returned.
			Close();
		}

		/// <summary>
		/// DoFirmwareDownload()
		/// </summary>
		private bool DoFirmwareDownload(int iSelectedFirmwareIndex, out int out_iErrorCode, out int out_iErrorInfo)
		{
			// Both outputs start at 0 so the caller sees defined values on every return.
			out_iErrorCode									= 0;
			out_iErrorInfo									= 0;

			if(m_oFirmwareList == null)
			{
				// Codes 101 to 103 belong to this method: 101 means no list, 102 means not
				// connected, 103 means an invalid index or item or a non-boolean worker result.
				out_iErrorCode								= 101;
				out_iErrorInfo								= 0;
				return false;
			}
			if(m_oFirmwareList.State						!= Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.eState.stConnected)
			{
				out_iErrorCode								= 102;
				out_iErrorInfo								= 0;
				return false;
			}

			if(iSelectedFirmwareIndex >= 0 && iSelectedFirmwareIndex < m_oFirmwareList.Count)
			{
				FirmwareItem oSelectedFirmwareItem			= m_oFirmwareList[iSelectedFirmwareIndex];
				if(oSelectedFirmwareItem != null)
				{
					// The worker runs through the progress window. Its result is read right after
					// StartThread_DoWork, so the code relies on that call returning only when the
					// worker has finished.
					ProgressWindow oProgressWindow			= new ProgressWindow(null, this.DeviceManager.Translation_Host);
					if(!AddInDownload)
					{
						oProgressWindow.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload", "Übertragen der Firmware");
					}
					else
					{
						oProgressWindow.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInDownload", "Übertragen des Firmware Add-Ins");
					}
					oProgressWindow.AllowAbort				= true;
					// Null data starts the download from the beginning. The resume path below
					// passes a step index instead.
					oProgressWindow.ProcessData				= null;
					oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(oSelectedFirmwareItem.Download), ThreadPriority.Normal, "oFirmware.Download");
					// The device is disconnected after every run, successful or not, before the
					// result is evaluated.
					m_oFirmwareList.DisconnectDevice();
					if(oProgressWindow.ProcessResult		is bool)
					{
						bool bRet							= (bool) oProgressWindow.ProcessResult;
						if(bRet)
						{
							out_iErrorCode					= 0;
							out_iErrorInfo					= 0;
							return true;
						}
						else
						{
							out_iErrorCode					= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorCode;
							out_iErrorInfo					= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorInfo;
							// Only error 0x0A, a failed block transfer, offers a resume. Any other
							// code ends the method with the item's error code and info.
							if(out_iErrorCode				!= 0x0A)
							{
								m_oFirmwareList.DisconnectDevice();
								return false;
							}
							else
							{
								int iStepIndex				= out_iErrorInfo;
								// The loop runs while the failing step index lies inside the step
								// list. An index outside it drops to the generic code 103.
								while(iStepIndex >= 0 && iStepIndex < oSelectedFirmwareItem.FirmwareStepList.Count)
								{
									m_oFirmwareList.DisconnectDevice();
									string	strOfferRetry	= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Retry", "Bei der Übertragung der Daten trat ein Fehler auf.\r\nSoll versucht werden die Übertragung fortzusetzen ?");
									DialogResult dr			= MessageBox.Show(
																strOfferRetry, 
																this.DeviceManager.Translate("DialogTitle.Error", "Fehler"),
																System.Windows.Forms.MessageBoxButtons.YesNo,
																System.Windows.Forms.MessageBoxIcon.Hand);
									if(dr					== DialogResult.Yes)
									{
										DialogResult drInfo	= MessageBox.Show(
											this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot", "Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."), 
											this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"),
											System.Windows.Forms.MessageBoxButtons.OKCancel,
											System.Windows.Forms.MessageBoxIcon.Asterisk);
										// Declining the reboot prompt ends the attempt with the
										// last error code and info from the item.
										if(drInfo			!= DialogResult.OK)
										{
											out_iErrorCode	= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorCode;
											out_iErrorInfo	= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorInfo;
											m_oFirmwareList.DisconnectDevice();
											return false;
										}
										// If reconnecting fails, nothing changes and the loop asks
										// again for the same step.
										if(DoConnectDevice(m_oFirmwareList.ConnectedDevice_UniqueID))
										{
											oProgressWindow.Text		= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ContinueDownload", "Übertragung wird fortgesetzt");
											// A resumed transfer cannot be aborted, and it starts
											// at the failing step. For example, error info 5
											// resumes at step 5.
											oProgressWindow.AllowAbort	= false;
											oProgressWindow.ProcessData	= iStepIndex;
											oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(oSelectedFirmwareItem.Download), ThreadPriority.Normal, "oFirmware.Download");
											m_oFirmwareList.DisconnectDevice();
											if(oProgressWindow.ProcessResult		is bool)
											{
												bRet							= (bool) oProgressWindow.ProcessResult;
												if(bRet)
												{
													out_iErrorCode					= 0;
													out_iErrorInfo					= 0;
													return true;
												}
												else
												{
													out_iErrorCode					= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorCode;
													out_iErrorInfo					= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorInfo;
													if(out_iErrorCode				!= 0x0A)
													{
														m_oFirmwareList.DisconnectDevice();
														return false;
													}
													else
													{
														// Another block failure resumes from the new failing
														// step. For example, a failure at step 7 leads to a
														// new retry offer for step 7.
														iStepIndex						= out_iErrorInfo;
													}
												}
											}
										}
									}
									else
									{
										out_iErrorCode	= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorCode;
										out_iErrorInfo	= oSelectedFirmwareItem.ErrorDownloadFirmwareErrorInfo;
										m_oFirmwareList.DisconnectDevice();
										return false;
									}
								}
							}
						}
					}
				}
			}

			// Reached for an invalid index, a null item, or a worker result that is not a bool.
			// All of these report 103.
			m_oFirmwareList.DisconnectDevice();
			out_iErrorCode									= 103;
			out_iErrorInfo									= 0;
			return false;
		}

		/// <summary>
		/// DoCreateDeviceBackup()
		/// </summary>
		private bool DoCreateDeviceBackup(string strBackupPathName)
		{
			if(m_oFirmwareList == null){return false;}
			// A backup needs a live connection. The caller treats false the same as a failed
			// backup.
			if(m_oFirmwareList.State != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.eState.stConnected)
			{
				return false;
			}

			ProgressWindow	oProgressWindow = new ProgressWindow(null, this.DeviceManager.Translation_Host);
			oProgressWindow.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup", "Sicherungsdatei erstellen");
			oProgressWindow.AllowAbort			= true;
			oProgressWindow.ProcessData			= null;
			// The worker returns the device's current content as a FirmwareItem. Any other result
			// means the backup failed.
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.CreateDeviceBackup_Worker), ThreadPriority.Normal, "m_oFirmwareList.CreateDeviceBackup_Worker");
			FirmwareItem	oFirmwareBackup	= oProgressWindow.ProcessResult as FirmwareItem;
			if(oFirmwareBackup				== null)
			{
				return false;
			}

			// A separate list with ID 0 holds only the backup item, so the file saved contains
			// just that item and nothing from the loaded file.
			FirmwareList	oFirmwareListBackup		= new FirmwareList(0, this.DeviceManager.Translation_Host);
			oFirmwareListBackup.Add(oFirmwareBackup);
			return oFirmwareListBackup.SaveFirmwareFile(strBackupPathName);			
		}

		/// <summary>
		/// DoConnectDevice()
		/// </summary>
		private bool DoConnectDevice(long lUniqueID)
		{
			if(m_oFirmwareList == null){return false;}
			// An existing connection counts as success, and no progress window is opened.
			if(m_oFirmwareList.State == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.eState.stConnected)
			{
				return true;
			}
			ProgressWindow oProgressWindow		= new ProgressWindow(null, this.DeviceManager.Translation_Host);
			oProgressWindow.Text				= this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectDevice", "Verbindung herstellen");
			oProgressWindow.AllowAbort			= false;
			// The ID goes to the worker as its data. It is 0 when the ID string could not be
			// parsed in the Load handler.
			oProgressWindow.ProcessData			= lUniqueID;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.ConnectDevice_Worker), ThreadPriority.Normal, "m_oFirmwareList.ConnectDevice_Worker");
			// Only a boolean true counts as connected. False, null or any other result type
			// returns false.
			if(oProgressWindow.ProcessResult	is bool)
			{
				if((bool) oProgressWindow.ProcessResult)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// m_oBtnCancel_Click()
		/// </summary>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			// The list is null if the Load handler has not run. Otherwise the device is released
			// before the reboot notice.
			if(m_oFirmwareList				!= null)
			{
				m_oFirmwareList.DisconnectDevice();
			}

			// This message always appears, even if no transfer happened. With the control box
			// hidden, this button or Escape is the usual way to leave without Start.
			MessageBox.Show(
							this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort", "Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."), 
							this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"),
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Asterisk);

			Close();
		}

		/// <summary>
		/// m_oChBBackupCurrentFirmware_CheckedChanged()
		/// </summary>
		private void m_oChBBackupCurrentFirmware_CheckedChanged(object sender, System.EventArgs e)
		{
			// Toggling backup can switch Start on or off when no suitable item exists, so the
			// whole view is re-evaluated.
			UpdateData();
		}
	}
}
