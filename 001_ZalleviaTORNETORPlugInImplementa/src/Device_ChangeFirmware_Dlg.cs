/*
 * Runs a dialog that writes new firmware to a network device or, when built with bAddInDownload
 * set, transfers a firmware add-in to it, optionally saving a backup of the device first. On Load
 * it parses the device unique ID, builds a FirmwareList, preloads the last used file, and forces
 * the device into a reachable state: a TCP reset when the device reports the eSystemBoot
 * application type, a multicast reboot otherwise, or a manual power cycle that switches on
 * m_bEShellMode. It then connects the list through a progress window. UpdateData rebuilds every
 * label and the enabled state of the start and info buttons from m_oFirmwareList after each file
 * change or backup toggle. The start button runs the optional backup, then DoFirmwareDownload with
 * its retry-and-resume loop, and closes. The start and cancel buttons and a failed connection on
 * Load each call DisconnectDevice before closing the dialog.
 */
using System;
using System.Net;
using System.Web;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Security.Cryptography;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.Common.HelpSupport;
/* * * * * * * * * * * * * * * * * * * * */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class Device_ChangeFirmware_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Read-only explanatory text docked at the top; its text is replaced by Translate
		/// depending on the mode.
		/// </summary>
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oLblCurrentFirmwareTitle;
		private System.Windows.Forms.Label m_oLblCurrentFirmware;
		private System.Windows.Forms.Label m_oLblNewFirmwareTitle;
		/// <summary>
		/// Path of the chosen firmware or add-in file; editing it and leaving the box triggers
		/// m_oTbNewFirmware_Validated, which reloads the list.
		/// </summary>
		private System.Windows.Forms.TextBox m_oTbNewFirmware;
		private System.Windows.Forms.Button m_oBtnBrowseFirmwareFile;
		/// <summary>
		/// When checked, the start button first saves a backup of the device and may be enabled
		/// even if the chosen file holds nothing compatible, so a backup-only run is possible.
		/// </summary>
		private System.Windows.Forms.CheckBox m_oChBBackupCurrentFirmware;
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
		private System.Windows.Forms.Label m_oLblDeviceNetwork_UniqueIDTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_UniqueID;
		/// <summary>
		/// Chooses between the firmware mode (false) and the add-in mode (true); it drives texts,
		/// file filters, the remembered file and whether the device unique ID takes part in
		/// firmware selection.
		/// </summary>
		private bool m_bAddInDownload;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Exposes the manager given to the constructor; Translate, the preference properties and
		/// every progress window reach translations and settings through it.
		/// </summary>
		public DeviceManager DeviceManager
		{
			get
			{
				return m_oDeviceManager;
			}
		}
		/// <summary>
		/// Fixed at construction; the dialog has no way to switch modes afterwards.
		/// </summary>
		public bool AddInDownload
		{
			get
			{
				return m_bAddInDownload;
			}
		}
		
		private IDevice_NetworkProperties m_itfNetProp = null;
		/// <summary>
		/// Set on Load when neither the reset nor the reboot reached the device and the user was
		/// asked to power-cycle it; UpdateData then hides the network address row.
		/// </summary>
		private bool m_bEShellMode = false;
		private DeviceManager m_oDeviceManager = null;
		/// <summary>
		/// Created on Load and shared by every handler; it holds the loaded firmware items and the
		/// device connection. Handlers that can run before Load return early while it is null.
		/// </summary>
		private FirmwareList m_oFirmwareList = null;
		private FirmwareList Firmware
		{
			get
			{
				return m_oFirmwareList;
			}
		}
		
		//Konstruktion
		public Device_ChangeFirmware_Dlg(IDevice_NetworkProperties itfNetProp, DeviceManager oDeviceManager, bool bAddInDownload)
		{
			// Both arguments are dereferenced right away (DeviceManager in AddHelpSupport and
			// Translate, itfNetProp on Load), so null is rejected here.
			if(itfNetProp == null) throw new System.ArgumentNullException("DeviceManager oDeviceManager","Device_ChangeFirmware_Dlg(): Contructor was called with null reference");
			if(oDeviceManager == null) throw new System.ArgumentNullException("DeviceManager oDeviceManager","Device_ChangeFirmware_Dlg(): Contructor was called with null reference");
			
			m_itfNetProp = itfNetProp;
			m_oDeviceManager = oDeviceManager;
			m_bAddInDownload = bAddInDownload;
			// InitializeComponent must run before AddHelpSupport and Translate, because both work
			// on the controls it creates and Translate overwrites the designer's default texts.
			InitializeComponent();
			this.DeviceManager.AddHelpSupport( this );

			
			Translate();
		}
		/// <summary>
		/// Disposes the designer container when called from Dispose(), then lets the Form release
		/// its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) ) components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds and lays out the controls. The browse button is the AcceptButton, so Enter opens
		/// the file dialog rather than starting a transfer. The cancel button is the CancelButton,
		/// so Escape runs its click handler. With ControlBox off there is no title-bar close
		/// button, so the dialog is normally left through its own buttons or the failure path on
		/// Load.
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
		    this.SuspendLayout();
		    // 
		    // m_oBtnOKClose
		    // 
		    this.m_oBtnOKClose.ContextMenu = this.m_oMnuStartMenu;
		    this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		    this.m_oBtnOKClose.Location = new System.Drawing.Point(136, 440);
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
		    this.m_oBtnCancel.Location = new System.Drawing.Point(248, 440);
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
		    this.m_oTbInfo.Text = "Mit der Firmwareänderung kann das Gerät aktualisiert werden. Die Firmware definie" +
		        "rt den Funktionsumfang des Gerätes. Das Ändern der Firmware ist ein systemkritis" +
		        "cher Vorgang achten Sie deshalb darauf, dass die Übertragung nicht gestört wird" +
		        ". Wählen Sie zunächst eine zum Gerät passende Firmwaredatei aus. Mit \'Übertragen" +
		        "\' startet dann die Änderung der Firmware des Gerätes. Neue Firmwaredateien könne" +
		        "n von \'http://ftp.firmware.example\' heruntergeladen werden.";
		    this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // m_oLblCurrentFirmwareTitle
		    // 
		    this.m_oLblCurrentFirmwareTitle.Location = new System.Drawing.Point(8, 200);
		    this.m_oLblCurrentFirmwareTitle.Name = "m_oLblCurrentFirmwareTitle";
		    this.m_oLblCurrentFirmwareTitle.Size = new System.Drawing.Size(128, 20);
		    this.m_oLblCurrentFirmwareTitle.TabIndex = 5;
		    this.m_oLblCurrentFirmwareTitle.Text = "Momentane Firmware";
		    this.m_oLblCurrentFirmwareTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // m_oLblCurrentFirmware
		    // 
		    this.m_oLblCurrentFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		    this.m_oLblCurrentFirmware.Location = new System.Drawing.Point(136, 200);
		    this.m_oLblCurrentFirmware.Name = "m_oLblCurrentFirmware";
		    this.m_oLblCurrentFirmware.Size = new System.Drawing.Size(328, 56);
		    this.m_oLblCurrentFirmware.TabIndex = 6;
		    // 
		    // m_oLblNewFirmwareTitle
		    // 
		    this.m_oLblNewFirmwareTitle.Location = new System.Drawing.Point(8, 296);
		    this.m_oLblNewFirmwareTitle.Name = "m_oLblNewFirmwareTitle";
		    this.m_oLblNewFirmwareTitle.Size = new System.Drawing.Size(128, 20);
		    this.m_oLblNewFirmwareTitle.TabIndex = 8;
		    this.m_oLblNewFirmwareTitle.Text = "Neue Firmware (Datei)";
		    this.m_oLblNewFirmwareTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // m_oTbNewFirmware
		    // 
		    this.m_oTbNewFirmware.Location = new System.Drawing.Point(136, 296);
		    this.m_oTbNewFirmware.Name = "m_oTbNewFirmware";
		    this.m_oTbNewFirmware.Size = new System.Drawing.Size(240, 20);
		    this.m_oTbNewFirmware.TabIndex = 9;
		    this.m_oTbNewFirmware.Text = "";
		    this.m_oTbNewFirmware.Validated += new System.EventHandler(this.m_oTbNewFirmware_Validated);
		    // 
		    // m_oBtnBrowseFirmwareFile
		    // 
		    this.m_oBtnBrowseFirmwareFile.Location = new System.Drawing.Point(384, 296);
		    this.m_oBtnBrowseFirmwareFile.Name = "m_oBtnBrowseFirmwareFile";
		    this.m_oBtnBrowseFirmwareFile.Size = new System.Drawing.Size(80, 24);
		    this.m_oBtnBrowseFirmwareFile.TabIndex = 10;
		    this.m_oBtnBrowseFirmwareFile.Text = "öffnen...";
		    this.m_oBtnBrowseFirmwareFile.Click += new System.EventHandler(this.m_oBtnBrowseFirmwareFile_Click);
		    // 
		    // m_oChBBackupCurrentFirmware
		    // 
		    this.m_oChBBackupCurrentFirmware.Location = new System.Drawing.Point(136, 256);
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
		    this.m_oLblDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		    this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    this.m_oLblDeviceName.Location = new System.Drawing.Point(136, 112);
		    this.m_oLblDeviceName.Name = "m_oLblDeviceName";
		    this.m_oLblDeviceName.Size = new System.Drawing.Size(328, 20);
		    this.m_oLblDeviceName.TabIndex = 2;
		    this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // m_oBtnNewFirmware_Info
		    // 
		    this.m_oBtnNewFirmware_Info.Location = new System.Drawing.Point(384, 392);
		    this.m_oBtnNewFirmware_Info.Name = "m_oBtnNewFirmware_Info";
		    this.m_oBtnNewFirmware_Info.Size = new System.Drawing.Size(80, 24);
		    this.m_oBtnNewFirmware_Info.TabIndex = 13;
		    this.m_oBtnNewFirmware_Info.Text = "anzeigen...";
		    this.m_oBtnNewFirmware_Info.Click += new System.EventHandler(this.m_oBtnNewFirmware_Info_Click);
		    // 
		    // m_oLblNewFirmware
		    // 
		    this.m_oLblNewFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		    this.m_oLblNewFirmware.Location = new System.Drawing.Point(136, 328);
		    this.m_oLblNewFirmware.Name = "m_oLblNewFirmware";
		    this.m_oLblNewFirmware.Size = new System.Drawing.Size(328, 56);
		    this.m_oLblNewFirmware.TabIndex = 11;
		    // 
		    // m_oLblNewFirmware_Info
		    // 
		    this.m_oLblNewFirmware_Info.Location = new System.Drawing.Point(136, 392);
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
		    // Device_ChangeFirmware_Dlg
		    // 
		    this.AcceptButton = this.m_oBtnBrowseFirmwareFile;
		    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		    this.CancelButton = this.m_oBtnCancel;
		    this.ClientSize = new System.Drawing.Size(472, 469);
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
		/// Replaces the designer texts with translated ones, keyed by the string id with the German
		/// default as fallback.
		/// </summary>
		protected void Translate()
		{
			//Bei NULL Referenz Translate nicht ausführen
			//Das ist z.b. im Designer der Fall
			if(this.DeviceManager != null)
			{
				// Only the title, the info text, the file label and the transfer menu item differ
				// between the firmware and add-in modes; the rest are shared and set below.
				if(!AddInDownload)
				{
					this.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.Title","Firmware des Geräts ändern");
					
					m_oTbInfo.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oTbInfo","Mit der Firmwareänderung kann das Gerät aktualisiert werden. Die Firmware definiert den Funktionsumfang des Gerätes. Das Ändern der Firmware ist ein systemkritischer Vorgang achten Sie deshalb darauf, dass die Übertragung nicht gestört wird. Wählen Sie zunächst eine zum Gerät passende Firmwaredatei aus. Mit 'Übertragen' startet dann die Änderung der Firmware des Gerätes. Neue Firmwaredateien können von 'http://ftp.firmware.example' heruntergeladen werden.");
					m_oLblNewFirmware_Info.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmware_Info","Weitere Informationen zur Firmware");
					m_oLblNewFirmwareTitle.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmwareTitle","Firmware (Datei)");
					m_oMnuItemStartTransfer.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartTransfer","Übertragung der Firmware starten");
				}
				else
				{
					this.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.Title_AddInDownload","Firmware Add-In übertragen");

					m_oTbInfo.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oTbInfo_AddInDownload","Das Übertragen eines Firmware Add-Ins schaltet zusätzliche Funktionalität auf dem Gerät frei. Prüfen Sie, ob das Firmware Add-In für Ihr Gerät geeignet ist (i.d.R. anhand der Unique ID des Gerätes). Firmware Add-Ins erhalten Sie beim Zallevia Service");
					m_oLblNewFirmwareTitle.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmwareTitle_AddInDownload","Firmware Add-In (Datei)");
					m_oLblNewFirmware_Info.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmware_Info_AddInDownload","Weitere Informationen zum Firmware Add-In");
					m_oMnuItemStartTransfer.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartTransfer_AddInDownload","Übertragung des Firmware Add-Ins starten");
				}
				m_oLblDeviceNetwork_AddressTitle.Text = this.DeviceManager.Translate("CommonTitle.Address","Netzwerkadresse");
				m_oLblDeviceNameTitle.Text = this.DeviceManager.Translate("CommonTitle.DeviceName","Gerätename");
				m_oLblDeviceNetwork_UniqueIDTitle.Text = this.DeviceManager.Translate("CommonTitle.UniqueID","Unique ID");
				m_oLblCurrentFirmwareTitle.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblCurrentFirmwareTitle","Momentane Firmware");
				m_oChBBackupCurrentFirmware.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oChBBackupCurrentFirmware","Sicherungsdatei des Gerätes anlegen.");
				m_oBtnBrowseFirmwareFile.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnBrowseFirmwareFile","öffnen..");
				m_oBtnNewFirmware_Info.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnNewFirmware_Info","anzeigen..");
				m_oMnuItemStartConsole.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartConsole","Zallevia Service-Console starten");
				m_oBtnOKClose.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnOKClose","Starten");
				m_oBtnCancel.Text = this.DeviceManager.Translate("DialogTitle.Cancel","Abbrechen");
			}
		}
		
		/// <summary>
		/// Both buttons stay disabled until UpdateData finds a compatible item or the backup box is
		/// checked, so nothing can be started before the connection on this handler has finished.
		/// </summary>
		private void Device_ChangeFirmware_Dlg_Load(object sender, System.EventArgs e)
		{
			//Zunächst Ändern Button abschalten
			m_oBtnOKClose.Enabled = false;
			//Und wie auch bei der Firmwareauswahl
			m_oBtnNewFirmware_Info.Enabled = false;
			
			//Unique ID umwandeln
			long lUniqueID = 0;
			// A well-formed ID has 17 characters, six two-digit hex groups with five separators,
			// the same shape UpdateData prints; any other length or a parse error leaves the ID at
			// 0.
			string strUniqueID = m_itfNetProp.DeviceUniqueID;
			if(strUniqueID.Length == 17)
			{
				try
				{
					lUniqueID = Utils.FormatedHexToLong(strUniqueID,6);
				}
				catch
				{}
			}
			//Firmwareliste erstellen
			m_oFirmwareList = new FirmwareList(lUniqueID,this.DeviceManager.Translation_Host);
			
			//Interessantes suchen
			if(!AddInDownload)
			{
				//Firmware
				string strFileName = MostRecentFirmwareFile;
				// When the preference cannot be read, the getter returns the root path;
				// FileInfo.Exists is false for a directory, so nothing gets preloaded in that
				// case.
				if(strFileName.Length > 0)
				{
					System.IO.FileInfo oFileInfo = new System.IO.FileInfo(strFileName);
					if(oFileInfo.Exists)
					{
						m_oFirmwareList.LoadFirmwareFile(strFileName,this.DeviceManager.Translation_Host);
						m_oTbNewFirmware.Text = strFileName;
					}
				}
			}
			else
			{
				//Firmware AddIn
				string strFileName = MostRecentAddInFile;
				if(strFileName.Length > 0)
				{
					System.IO.FileInfo oFileInfo = new System.IO.FileInfo(strFileName);
					if(oFileInfo.Exists)
					{
						m_oFirmwareList.LoadFirmwareFile(strFileName,this.DeviceManager.Translation_Host);
						m_oTbNewFirmware.Text = strFileName;
					}
				}
			}
			
			//Verbindung herstellen
			
			bool bConnected = false;
			DeviceManager_Communicator_TCPIP oCommTCPIP = null;
			// A device already in the boot application is reset over TCP, which needs a nonzero
			// unique ID; a zero ID skips this and falls through to the manual power-cycle request
			// below.
			if(m_itfNetProp.ApplicationTypeID == (uint)IDevice.EApplicationType.eSystemBoot) //Bootloader
			{
				if(lUniqueID != 0)
				{
					//TCP/IP-Verbindung herstellen
					oCommTCPIP = this.DeviceManager.DeviceService_CreateConnection(m_itfNetProp);
					//Und den Bootloader resetten
					if(oCommTCPIP != null) {if(oCommTCPIP.SendReset(1,3000)) bConnected = true;}
				}
			}
			else //Applikation
			{
				//Gerät neu starten
				IPAddress itAddress = IPAddress.Parse(m_itfNetProp.DeviceNetwork_Search_Address);
				// For a running application, a multicast reboot at the device's search address,
				// port and TTL is used instead, and its result decides whether manual help is
				// needed.
				DeviceManager_Communicator_Multicast oCommMulticast = new DeviceManager_Communicator_Multicast(this.DeviceManager,itAddress,m_itfNetProp.DeviceNetwork_Search_Port, m_itfNetProp.DeviceNetwork_Search_TTL);
				bConnected = oCommMulticast.RebootDevice(m_itfNetProp);
			}
			m_bEShellMode = false;
			// Without a confirmed reset or reboot the user must power-cycle the device; the
			// message shown here asks for that within 20 seconds, and the following connect
			// attempt waits for it.
			if(!bConnected)
			{
				MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot","Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Information);
				m_bEShellMode = true;
			}			
			//Hier nun die effektive Verbindung
			if(!m_oFirmwareList.DeviceOnline)
			{
				// DoConnectDevice passes the parsed unique ID to the list's connect worker; on
				// failure the list and any TCP communicator are released before the dialog closes,
				// so UpdateData never runs.
				if(!DoConnectDevice(lUniqueID))
				{
					m_oFirmwareList.DisconnectDevice();
					if(oCommTCPIP != null) oCommTCPIP.DisConnect();
					MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectionFailed","Die Verbindung konnte nicht hergestellt werden.\r\nZ.B. weil die maximale Verbindungswartezeit von 20 Sekunden überschritten wurde.\r\nVersuchen Sie es gegebenenfalls erneut."),DeviceManager.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
					this.Close();
					return;
				}
			}
			//Bootloader-Kommunikator wieder töten
			if(oCommTCPIP != null) oCommTCPIP.DisConnect();
			
			
			//Anzeige aktualisieren
			UpdateData();
		}
		
		/// <summary>
		/// Reads and writes the last firmware file through the plug-in preferences; any exception
		/// on either side is only traced. A failed read returns the root path, and a failed write
		/// is lost.
		/// </summary>
		public string MostRecentFirmwareFile
		{
			get
			{
				string strMostRecentFirmwareFile = "C:\\";
				try
				{
					strMostRecentFirmwareFile = DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentFirmwareFile;
				} 
				catch(Exception ex) 
				{
					System.Diagnostics.Trace.WriteLine("MostRecentFirmwareFile: " + ex.Message);
				}
				return strMostRecentFirmwareFile;
			}
			set
			{
				try
				{
					DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentFirmwareFile = value;
				} 
				catch(Exception ex) 
				{
					System.Diagnostics.Trace.WriteLine("MostRecentFirmwareFile: " + ex.Message);
				} 
			}
		}
		/// <summary>
		/// Same pattern as MostRecentFirmwareFile, but for the add-in file, so the two modes
		/// remember separate paths.
		/// </summary>
		public string MostRecentAddInFile
		{
			get
			{
				string strMostRecentAddInFile = "C:\\";
				try
				{
					strMostRecentAddInFile = DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentAddInFile;
				} 
				catch(Exception ex) 
				{
					System.Diagnostics.Trace.WriteLine("MostRecentAddInFile: " + ex.Message);
				}
				return strMostRecentAddInFile;
			}
			set
			{
				try
				{
					DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentAddInFile = value;
				} 
				catch(Exception ex) 
				{
					System.Diagnostics.Trace.WriteLine("MostRecentAddInFile: " + ex.Message);
				} 
			}
		}

		/// <summary>
		/// Recomputes the whole display from m_oFirmwareList. It is called after Load, after each
		/// file change and after each backup toggle, so it must be safe to repeat.
		/// </summary>
		private void UpdateData()
		{
			//Ausgangszustand
			m_oLblDeviceName.Text = "";
			m_oLblDeviceNetwork_Address.Text = "";
			m_oLblDeviceNetwork_UniqueID.Text = "";
			m_oLblCurrentFirmware.Text = "";
			if(!AddInDownload)
				m_oLblNewFirmware.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.OpenFirmwareFile","Keine Firmware-Datei geöffnet.\r\nBitte öffnen Sie eine entsprechende Datei.");
			else
				m_oLblNewFirmware.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.OpenFirmwareFile_AddInDownload","Kein Firmware Add-In Datei geöffnet.\r\nBitte öffnen Sie eine entsprechende Datei.");

			//Netzwerkangaben da nicht für EShell-Mode sichtbar.
			if(!m_bEShellMode)
			{
				// The address row is shown only when the device was reached by reset or reboot,
				// not after a manual power cycle.
				m_oLblDeviceNetwork_Address.Visible = true;
				m_oLblDeviceNetwork_AddressTitle.Visible = true;
			}
			else
			{
				m_oLblDeviceNetwork_Address.Visible = false;
				m_oLblDeviceNetwork_AddressTitle.Visible = false;
			}
			
			// While the device is offline the labels keep the empty values and the no-file text
			// set above, and the buttons keep their previous state.
			if((m_oFirmwareList != null) && (m_oFirmwareList.DeviceOnline))
			{
				//Gerätedaten anzeigen
				m_oLblDeviceName.Text = m_oFirmwareList.ConnectedDevice_DeviceName;
				m_oLblDeviceNetwork_Address.Text = m_oFirmwareList.GetDisplayAddress();
				string strUniqueID = "";
				byte[] ptArray = new byte[6];
				// Splits the low six bytes of the 64-bit ID into ptArray, lowest byte first; the
				// upper two bytes are ignored.
				for(int iPos=0; iPos < 6; iPos++) ptArray[iPos] = (byte)((m_oFirmwareList.ConnectedDevice_UniqueID >> ((iPos)<<3)) & 0xFF);
				// Prints the bytes from highest to lowest with colons between them: the value
				// 0x0011223344AA gives ptArray {AA,44,33,22,11,00} and the text 00:11:22:33:44:AA.
				for(int iPos=ptArray.Length-1; iPos >= 0; iPos--)
				{
					strUniqueID += String.Format("{0:X2}", ptArray[iPos]);
					if(iPos >= 1) strUniqueID += ":";
				}
				m_oLblDeviceNetwork_UniqueID.Text = strUniqueID;
				
				
				//Momentane Firmware
				string strCurFirmware = DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo1","Firmware ")
										+m_oFirmwareList.ConnectedDevice_ApplicationName+" V"+m_oFirmwareList.ConnectedDevice_ApplicationVersion.ToString()+"\r\n"
										+DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo2","für Hardware Version ")
										+m_oFirmwareList.ConnectedDevice_HardwareVersion;
				m_oLblCurrentFirmware.Text = strCurFirmware;
				
				
				//Neue Firmware
				//Wenn Sonderbehandlung UniqueID im Vergleich einbezogen werden soll, hier dann erst die UniqueID des Geräts hereinreichen
				//Hier die unterliegende Geräte Unique ID, wird nur im Addin Fall ausgelesen
				long lDeviceUniqueID = 0;
				// Only in add-in mode does the device's own unique ID take part in choosing an
				// item; for firmware 0 is passed.
				if (AddInDownload)
					lDeviceUniqueID = m_oFirmwareList.ConnectedDevice_UniqueID;
				
				// The index is checked against Count below, so a negative or out-of-range result
				// counts as no compatible item.
				int iSelected = m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion,m_oFirmwareList.ApplicationTypeID, lDeviceUniqueID);
				if((iSelected >= 0) && (iSelected < m_oFirmwareList.Count))
				{
					FirmwareItem firmware = m_oFirmwareList[iSelected];
					if(firmware != null)
					{
						if(DeviceManager != null)
						{
		    				// The language code DE selects the German short text; any other
		    				// language gets the English one.
		    				if(DeviceManager.Translation_Host.Language == "DE") 
		    					m_oLblNewFirmware.Text = firmware.ShortInfoText_DE;
		    				else
		    					m_oLblNewFirmware.Text = firmware.ShortInfoText_EN;
						}
						else
							m_oLblNewFirmware.Text = firmware.ShortInfoText_DE;
						
						// A compatible item enables both start and details, regardless of the
						// backup box.
						m_oBtnOKClose.Enabled = true;
						m_oBtnNewFirmware_Info.Enabled = true;
					}
				}
				else
				{
					// With no compatible item, start is enabled only while the backup box is
					// checked, so a start then saves the backup and closes without a transfer.
					m_oBtnNewFirmware_Info.Enabled = false;
					//Bei wechselndem Backup Schalter muss der Ändern-Knopf so oder so bedienbar sein
					if(m_oChBBackupCurrentFirmware.Checked)
						m_oBtnOKClose.Enabled = true;
					else
						m_oBtnOKClose.Enabled = false;
					
					// An empty list (no file loaded) shows no message. With a loaded but
					// incompatible file, each call shows an error or a backup-only notice, so
					// toggling the backup box repeats the message.
					if((m_oFirmwareList.Count > 0) && (!m_oChBBackupCurrentFirmware.Checked))
					{
						if(!AddInDownload)
							MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible","Die Datei enthält keine zum Gerät kompatible Firmware, die übertragen werden kann."),DeviceManager.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
						else
							MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInNotCompatible","Die Datei enthält kein zum Gerät kompatibles Firmware Add-In, das übertragen werden kann."),DeviceManager.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					else if((m_oFirmwareList.Count > 0) && (m_oChBBackupCurrentFirmware.Checked))
					{
						if(!AddInDownload)
							MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible_ButBackup","Die Datei enthält keine zum Gerät kompatible Firmware, die übertragen werden kann.\r\n\r\nBei 'Starten' wird daher nur die Sicherungsdatei des Gerätes angelegt."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Information);
						else
							MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible_ButBackup","Die Datei enthält kein zum Gerät kompatibles Firmware Add-In, das übertragen werden kann.\r\n\r\nBei 'Starten' wird daher nur die Sicherungsdatei des Gerätes angelegt."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
			}
		}
		
		private void m_oMnuItemStartTransfer_Click(object sender, System.EventArgs e)
		{
		}
		private void m_oMnuItemStartConsole_Click(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Opens a file chooser filtered to .sbof for firmware or .sboa for add-ins. A file that
		/// loads is shown and remembered for its mode; a file that fails empties the list and the
		/// path box. UpdateData then refreshes the display either way.
		/// </summary>
		private void m_oBtnBrowseFirmwareFile_Click(object sender, System.EventArgs e)
		{
			if(m_oFirmwareList == null) return;
			
			OpenFileDialog dlgOpenFile = new OpenFileDialog();
			if(!AddInDownload)
			{
				dlgOpenFile.DefaultExt = ".sbof";
				dlgOpenFile.Filter = "Firmware (*.sbof)|*.sbof";
			}
			else
			{
				dlgOpenFile.DefaultExt = ".sboa";
				dlgOpenFile.Filter = "Firmware Add-In (*.sboa)|*.sboa";
			}
			dlgOpenFile.AddExtension = true;
			dlgOpenFile.FilterIndex = 0;
			// Closing the chooser without OK keeps the previous file and display unchanged.
			if(dlgOpenFile.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
			
			if(m_oFirmwareList.LoadFirmwareFile(dlgOpenFile.FileName,this.DeviceManager.Translation_Host))
			{
				m_oTbNewFirmware.Text = dlgOpenFile.FileName;
				if(!AddInDownload)
					MostRecentFirmwareFile = dlgOpenFile.FileName;
				else
					MostRecentAddInFile = dlgOpenFile.FileName;
			}
			else
			{
				m_oFirmwareList.Clear();
				m_oTbNewFirmware.Text = "";
			}
			
			UpdateData();
		}
		
		/// <summary>
		/// Accepts a path typed into the box. The path counts only if the file exists and loads; a
		/// missing file, a load failure or an exception from FileInfo (for example an empty or
		/// malformed path) clears the list and the box before the display is refreshed.
		/// </summary>
		private void m_oTbNewFirmware_Validated(object sender, System.EventArgs e)
		{
			bool bOk = true;
			try
			{
				System.IO.FileInfo oFileInfo = new System.IO.FileInfo(m_oTbNewFirmware.Text);
				if(oFileInfo.Exists)
				{
					if(m_oFirmwareList.LoadFirmwareFile(oFileInfo.FullName,this.DeviceManager.Translation_Host))
					{
						// The box is rewritten with the full path, so a relative entry is shown
						// and remembered in resolved form.
						m_oTbNewFirmware.Text = oFileInfo.FullName;
						if(!AddInDownload)
							MostRecentFirmwareFile = oFileInfo.FullName;
						else
							MostRecentAddInFile = oFileInfo.FullName;
					}
					else bOk = false;
				}
				else bOk = false;
			}
			catch
			{
				bOk = false;
			}
			if(!bOk)
			{
				m_oFirmwareList.Clear();
				m_oTbNewFirmware.Text = "";
			}
			
			UpdateData();
		}

		/// <summary>
		/// Shows the long description of the item UpdateData would select, using the same index
		/// rules, in German for DE and English otherwise. Nothing happens while offline or when no
		/// item qualifies.
		/// </summary>
		private void m_oBtnNewFirmware_Info_Click(object sender, System.EventArgs e)
		{
			if ((m_oFirmwareList == null) || (!m_oFirmwareList.DeviceOnline))
				return;
			
			//Neue Firmware
			//Wenn Sonderbehandlung UniqueID im Vergleich einbezogen werden soll, hier dann erst die UniqueID des Geräts hereinreichen
			//Hier die unterliegende Geräte Unique ID, wird nur im Addin Fall ausgelesen
			long lDeviceUniqueID = 0;
			if (AddInDownload)
				lDeviceUniqueID = m_oFirmwareList.ConnectedDevice_UniqueID;
				
			int iSelected = m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion,m_oFirmwareList.ApplicationTypeID, lDeviceUniqueID);
			if((iSelected >= 0) && (iSelected < m_oFirmwareList.Count))
			{
				FirmwareItem firmware = m_oFirmwareList[iSelected];
				if(firmware != null)
				{
		    		if(DeviceManager != null)
		    			if(DeviceManager.Translation_Host.Language == "DE") 
		    				MessageBox.Show(firmware.LongInfoText_DE,DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
						else
							MessageBox.Show(firmware.LongInfoText_EN,DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
					else
						MessageBox.Show(firmware.LongInfoText_DE,DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
			}
		}
		
		/// <summary>
		/// Starts the work when the device is online: first the optional backup, then the transfer
		/// of the most suitable item. It closes the dialog afterwards, whether the transfer
		/// succeeded, failed or no item qualified. Returns without closing only while offline or
		/// when the backup step is declined or fails.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			if(m_oFirmwareList == null) return;
			//Verbindung vorhanden ?
			if(m_oFirmwareList.State != EShell.eState.eOnline) return;

			//Muss zunächst die Backupdatei angelegt werden
			if(m_oChBBackupCurrentFirmware.Checked)
			{
				SaveFileDialog dlgSaveFile = new SaveFileDialog();
				// The name includes the current time, whose text depends on the culture; the
				// replacements below turn invalid path characters and separators such as ':' and
				// '/' from the time into '_'.
				string strBackupFileName = "Backup of "+m_oFirmwareList.GetDisplayName()+" ("+m_oFirmwareList.ConnectedDevice_ApplicationName+") on "+System.DateTime.Now.ToString()+".sbof";
				for(int iPos = 0; iPos < System.IO.Path.InvalidPathChars.Length; iPos++) strBackupFileName = strBackupFileName.Replace(System.IO.Path.InvalidPathChars[iPos],'_');
                strBackupFileName = strBackupFileName.Replace(':', '_');
                strBackupFileName = strBackupFileName.Replace('\\', '_');
                strBackupFileName = strBackupFileName.Replace('/', '_');
                strBackupFileName = strBackupFileName.Replace('*', '_');
                strBackupFileName = strBackupFileName.Replace('?', '_');
				dlgSaveFile.FileName = strBackupFileName;
				dlgSaveFile.DefaultExt = ".sbof";
				dlgSaveFile.AddExtension = true;
				dlgSaveFile.Filter = "Firmware (*.sbof)|*.sbof";
				dlgSaveFile.FilterIndex = 0;
				// The save dialog starts in the folder of the last firmware file; after the backup
				// that folder holds the backup, because its path becomes the new remembered
				// firmware file.
				string strFileName = MostRecentFirmwareFile;
				if(strFileName.Length > 0)
				{
					System.IO.FileInfo oFileInfo = new System.IO.FileInfo(strFileName);
					dlgSaveFile.InitialDirectory = oFileInfo.DirectoryName;
				}
				if(dlgSaveFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					string strBackupPathName = dlgSaveFile.FileName;
					if(DoCreateDeviceBackup(strBackupPathName))
					{
						MostRecentFirmwareFile = strBackupPathName;
						// Cancelling after a successful backup returns before the transfer and
						// leaves the dialog open. A failed backup shows a message and returns
						// before the transfer.
						if(System.Windows.Forms.DialogResult.OK != MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup_Succ1","Das Erstellen der Geräte-Sicherungsdatei war erfolgreich.\r\nAls nächster Schritt wird die neue Firmware zum Gerät übertragen."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OKCancel,MessageBoxIcon.Information)) return;
					}
					else
					{
						MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup_Err1","Beim Erstellen der Geräte-Sicherungsdatei trat ein Problem auf.\r\nDie Übertragung der neue Firmware wird deshalb nicht gestartet.\r\nBitte führen Sie den Vorgang erneut durch."),DeviceManager.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;
					}
				}
				else return;
			}
			
			//Hier die unterliegende Geräte Unique ID, wird nur im Addin Fall ausgelesen
			long lDeviceUniqueID = 0;
			if (AddInDownload)
				lDeviceUniqueID = m_oFirmwareList.ConnectedDevice_UniqueID;
			
			//Firmwareoption suchen und übertragen
			int iSelected = m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion,m_oFirmwareList.ApplicationTypeID, lDeviceUniqueID);
			if((iSelected >= 0) && (iSelected < m_oFirmwareList.Count))
			{
				// 0 means success; any other value is shown in the error title for support.
				int iDwError = DoFirmwareDownload(iSelected);
				if(iDwError == 0)
				{
					m_oFirmwareList.DisconnectDevice();
					if(!AddInDownload)
						MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Succ1","Die Übertragung der Firmware war erfolgreich.\r\nDas Gerät führt nun einen Neustart durch, um die Firmware zu übernehmen.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Information);
					else
						MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInDownload_Succ1","Die Übertragung des Firmware Add-Ins war erfolgreich.\r\nDas Gerät führt nun einen Neustart durch, um das Firmware Add-In zu übernehmen.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
				else
				{
					m_oFirmwareList.DisconnectDevice();
					if(!AddInDownload)
						MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Err1","Bei der Übertragung der Firmware trat ein Fehler auf.\r\nPrüfen Sie die Verbindung zum Gerät und versuchen Sie es gegebenenfalls noch einmal.\r\n\r\nFalls die Übertragung auch weiterhin nicht erfolgreich ist bzw.\r\ndas Gerät nicht funktionsfähig ist,\r\nso setzen Sie sich mit dem Zallevia Service in Verbindung.")+"",DeviceManager.Translate("DialogTitle.Error","Fehler")+" ("+iDwError.ToString()+")",MessageBoxButtons.OK,MessageBoxIcon.Error);
					else
						MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInDownload_Err1","Bei der Übertragung des Firmware Add-Ins trat ein Fehler auf.\r\nPrüfen Sie die Verbindung zum Gerät und versuchen Sie es gegebenenfalls noch einmal.\r\n\r\nFalls die Übertragung auch weiterhin nicht erfolgreich ist bzw.\r\ndas Gerät nicht funktionsfähig ist,\r\nso setzen Sie sich mit dem Zallevia Service in Verbindung.")+"",DeviceManager.Translate("DialogTitle.Error","Fehler")+" ("+iDwError.ToString()+")",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
			else
				m_oFirmwareList.DisconnectDevice();
			
			//Von Dlg Abgang machen
			this.Close();
		}
		
		/// <summary>
		/// Runs the transfer of item iSelected in a progress window and returns 0 on success. It
		/// returns 101 when there is no list, 102 when offline, 103 when no item qualifies or the
		/// loop ends without success, a negative value passed through from the item's error step,
		/// and the failed step plus one when the user stops a retry. The device is disconnected on
		/// every return path.
		/// </summary>
		private int DoFirmwareDownload(int iSelected)
		{
			if(m_oFirmwareList == null) return 101;
			//Verbindung vorhanden ?
			if(m_oFirmwareList.State != EShell.eState.eOnline) return 102;
			
			//Firmwareauswahl
			if((iSelected >= 0) && (iSelected < m_oFirmwareList.Count))
			{
				FirmwareItem firmware = m_oFirmwareList[iSelected];
				if(firmware != null)
				{
					ProgressWindow oProgressWindow = new ProgressWindow(null,this.DeviceManager.Translation_Host);
					if(!AddInDownload)
						oProgressWindow.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload","Übertragen der Firmware");
					else
						oProgressWindow.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.AddInDownload","Übertragen des Firmware Add-Ins");
					oProgressWindow.AllowAbort = true;
					oProgressWindow.ProcessData = null;
					// The code reads ProcessResult right after this call, treating the worker as
					// finished; any result that is not a bool leads to 103.
					oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(firmware.Download),ThreadPriority.Normal,"oFirmware.Download");
					// The connection is dropped even on success; after a failure a resume must
					// reconnect first.
					m_oFirmwareList.DisconnectDevice();
					if((oProgressWindow.ProcessResult != null) && (oProgressWindow.ProcessResult is bool))
					{
						if((bool)oProgressWindow.ProcessResult) return 0;
						else
						{
							//Fortsetzen an der letzten Fehlerstelle
							int iStep = firmware.ErrorDownloadFirmwareStep;
							if(iStep < 0)
							{
								m_oFirmwareList.DisconnectDevice();
								return iStep;
							}
							// Each round asks whether to continue, asks for a power cycle,
							// reconnects to the same device and resumes from the failed step.
							// Declining either prompt returns step plus one, so stopping at step 0
							// gives 1. A failed reconnect or a non-bool result keeps the step and
							// asks again.
							while((iStep >= 0)&&(iStep < firmware.FirmwareStepList.Count))
							{
								string strMessage = DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Retry","Bei der Übertragung der Daten trat ein Fehler auf.\r\nSoll versucht werden die Übertragung fortzusetzen ?");
								if(System.Windows.Forms.DialogResult.Yes == MessageBox.Show(strMessage,DeviceManager.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.YesNo,MessageBoxIcon.Error))
								{
									//Neustart
									if(System.Windows.Forms.DialogResult.OK != MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot","Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OKCancel,MessageBoxIcon.Information)) return (iStep+1);
									
									//Verbindung hier an der gewünschten UniqueID ...
									if(DoConnectDevice(m_oFirmwareList.ConnectedDevice_UniqueID))
									{
										oProgressWindow.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.ContinueDownload","Übertragung wird fortgesetzt");
										oProgressWindow.AllowAbort = false;
										// The failed step is passed as ProcessData so the download
										// restarts from there; aborting is switched off for the
										// resumed run.
										oProgressWindow.ProcessData = iStep;
										oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(firmware.Download),ThreadPriority.Normal,"oFirmware.Download");
										m_oFirmwareList.DisconnectDevice();
										if((oProgressWindow.ProcessResult != null) && (oProgressWindow.ProcessResult is bool))
										{
											if((bool)oProgressWindow.ProcessResult) return 0;
											
											// A new failure updates the step, and the loop offers
											// to resume from that point.
											iStep = firmware.ErrorDownloadFirmwareStep;
										}
									}
								}
								else
								{
									m_oFirmwareList.DisconnectDevice();
									return (iStep+1);
								}
							}
						}
					}
				}
				
			}
			m_oFirmwareList.DisconnectDevice();
			return 103;
		}
		
		/// <summary>
		/// Reads the device contents through the list's backup worker. When that worker returns a
		/// FirmwareItem, it is wrapped in a new single-item list with unique ID 0 and passed to
		/// SaveFirmwareFile, and the method returns true. Any other result returns false, as does
		/// being offline.
		/// </summary>
		private bool DoCreateDeviceBackup(string strBackupPathName)
		{
			if(m_oFirmwareList == null) return false;
			//Verbindung vorhanden ?
			if(m_oFirmwareList.State != EShell.eState.eOnline) return false;
			
			ProgressWindow oProgressWindow = new ProgressWindow(null,this.DeviceManager.Translation_Host);
			oProgressWindow.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup","Sicherungsdatei erstellen");
			oProgressWindow.AllowAbort = true;
			oProgressWindow.ProcessData = null;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.CreateDeviceBackup_Worker),ThreadPriority.Normal,"m_oFirmwareList.CreateDeviceBackup_Worker");
			if((oProgressWindow.ProcessResult != null) && (oProgressWindow.ProcessResult is FirmwareItem))
			{
				FirmwareItem firmware = oProgressWindow.ProcessResult as FirmwareItem;
				FirmwareList backup1 = new FirmwareList(0,this.DeviceManager.Translation_Host);
				backup1.Add(firmware);
				backup1.SaveFirmwareFile(strBackupPathName);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns true at once if already online; otherwise it passes the unique ID to the connect
		/// worker in a progress window that cannot be aborted. Only a boolean true result counts as
		/// connected.
		/// </summary>
		private bool DoConnectDevice(long lUniqueID)
		{
			if(m_oFirmwareList == null) return false;
			//Verbindung vorhanden ?
			if(m_oFirmwareList.State == EShell.eState.eOnline) return true;

			ProgressWindow oProgressWindow = new ProgressWindow(null,this.DeviceManager.Translation_Host);
			oProgressWindow.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectDevice","Verbindung herstellen");
			oProgressWindow.AllowAbort = false;
			oProgressWindow.ProcessData = lUniqueID;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.ConnectDevice_Worker),ThreadPriority.Normal,"m_oFirmwareList.ConnectDevice_Worker");
			if((oProgressWindow.ProcessResult != null) && (oProgressWindow.ProcessResult is bool))
			{
				if((bool)oProgressWindow.ProcessResult) return true;
			}
			return false;
		}
		
		/// <summary>
		/// Also runs on Escape through CancelButton. It releases the device, tells the user the
		/// device restarts and closes the dialog without transferring anything.
		/// </summary>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			if(m_oFirmwareList != null) m_oFirmwareList.DisconnectDevice();
			//Hinweis
			MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort","Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."),DeviceManager.Translate("DialogTitle.Info","Hinweis"),MessageBoxButtons.OK,MessageBoxIcon.Information);
			//Gerätedesktopneustart und Abgang
			this.Close();
		}
		/// <summary>
		/// The start button and the incompatibility messages depend on the box, so the display is
		/// recomputed on each toggle.
		/// </summary>
		private void m_oChBBackupCurrentFirmware_CheckedChanged(object sender, System.EventArgs e)
		{
			//Bei wechselndem Backup Schalter muss Anzeige normiert werden
			UpdateData();
		}
	}
}
/* * * * *
 * File END
 * * */
