/*
 * A WinForms dialog that writes a backup file of a networked device's current firmware. On load it
 * turns the device's hex unique id into a number and creates the FirmwareList that holds the
 * device connection. It then asks the device to reboot, either with a TCP reset or a multicast
 * request. If that fails, it asks the user to power-cycle the device and marks emergency-shell
 * mode. Next it connects through a progress-window worker. Start asks for a .sbof path, runs the
 * backup worker and saves the result, and both buttons disconnect and close the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Threading;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Needs the network properties and DeviceManager at construction; everything device-related
	/// happens from the Load event onward.
	/// </summary>
	public class Device_BackupFirmware_Dlg : System.Windows.Forms.Form
	{
		#region "Fields"

		#region "Designer Items"
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oLblCurrentFirmwareTitle;
		private System.Windows.Forms.Label m_oLblCurrentFirmware;
		private System.Windows.Forms.ContextMenu m_oMnuStartMenu;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// Source of the unique id, application type and multicast search settings used in the Load
		/// handler to reach the device.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties	m_itfNetProp = null;
		/// <summary>
		/// True when no automatic reboot request succeeded; UpdateData then hides the network
		/// address, which is unknown in that mode.
		/// </summary>
		private bool														m_bEShellMode= false;
		private DeviceManager												m_oDeviceManager = null;
		/// <summary>
		/// Stays null until the Load handler creates it, so every handler except OK's final
		/// disconnect checks it before use.
		/// </summary>
		private FirmwareList												m_oFirmwareList = null;
		#endregion

		#region "Constructors"

		public Device_BackupFirmware_Dlg(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties itfNetProp, DeviceManager oDeviceManager)
		{
			if (itfNetProp == null)
				throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_BackupFirmware_Dlg(): Contructor was called with null reference");

			if (oDeviceManager == null)
				throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_BackupFirmware_Dlg(): Contructor was called with null reference");

			m_itfNetProp = itfNetProp;
			m_oDeviceManager = oDeviceManager;

			// Fields are set before InitializeComponent because AddHelpSupport and Translate below
			// go through the DeviceManager property, and Translate must run after the controls
			// exist to overwrite their designer texts.
			InitializeComponent();

			this.DeviceManager.AddHelpSupport(this);	// support the automatic context sensitive help
				
			Translate();
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed designer components are released here; the device connection is dropped
			// by the button handlers, not by Dispose.
			if (disposing && (components != null) )
				components.Dispose();
			
			base.Dispose(disposing);
		}


		#region "Windows Form Designer generated code"

		/// <summary>
		/// Texts set here are German defaults; Translate replaces them with the host's translated
		/// strings right after this runs.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_BackupFirmware_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oMnuStartMenu = new System.Windows.Forms.ContextMenu();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oLblCurrentFirmwareTitle = new System.Windows.Forms.Label();
			this.m_oLblCurrentFirmware = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.ContextMenu = this.m_oMnuStartMenu;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(136, 256);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 14;
			this.m_oBtnOKClose.Text = "Starten";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(248, 256);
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
			this.m_oTbInfo.Size = new System.Drawing.Size(472, 64);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Dieser Vorgang legt eine Sicherungsdatei (Backup) des Gerätes an. Diese kann bei B" +
				"edarf wieder auf dieses Gerät überspielt werden. Verwenden Sie dazu den Vorgang " +
				"\'Firmware des Geräts ändern\'.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentFirmwareTitle
			// 
			this.m_oLblCurrentFirmwareTitle.Location = new System.Drawing.Point(8, 184);
			this.m_oLblCurrentFirmwareTitle.Name = "m_oLblCurrentFirmwareTitle";
			this.m_oLblCurrentFirmwareTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblCurrentFirmwareTitle.TabIndex = 5;
			this.m_oLblCurrentFirmwareTitle.Text = "Momentane Firmware";
			this.m_oLblCurrentFirmwareTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentFirmware
			// 
			this.m_oLblCurrentFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oLblCurrentFirmware.Location = new System.Drawing.Point(136, 184);
			this.m_oLblCurrentFirmware.Name = "m_oLblCurrentFirmware";
			this.m_oLblCurrentFirmware.Size = new System.Drawing.Size(328, 56);
			this.m_oLblCurrentFirmware.TabIndex = 6;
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
			// Device_BackupFirmware_Dlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(472, 293);
			this.ContextMenu = this.m_oMnuStartMenu;
			this.ControlBox = false;
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblCurrentFirmwareTitle);
			this.Controls.Add(this.m_oLblCurrentFirmware);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_BackupFirmware_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Sicherungsdatei des Gerätes anlegen.";
			this.Load += new System.EventHandler(this.Device_BackupFirmware_Dlg_Load);
			this.ResumeLayout(false);

		}
		#endregion


		#region "Properties"
		/// <summary>
		/// Gets a reference to the DeviceManager.
		/// </summary>
		public DeviceManager DeviceManager
		{
			get{return m_oDeviceManager;}
		}

		private FirmwareList Firmware
		{
			get{return m_oFirmwareList;}
		}
		#endregion


		#region "Eventhandler"
		private void Device_BackupFirmware_Dlg_Load(object sender, System.EventArgs e)
		{
			// Start stays disabled until UpdateData finds the device online.
			m_oBtnOKClose.Enabled = false;

			// convert the hex formatted unique id to a number


			long lUniqueID = 0;
			string strHexID = m_itfNetProp.DeviceUniqueID;
			// Seventeen characters fits six two-digit hex groups with five separators, matching
			// the 6 passed below; any other length or a failed conversion leaves lUniqueID at 0.
			if (strHexID.Length == 17)
			{
				try
				{
					lUniqueID = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.Utils.FormatedHexToLong(strHexID, 6);
				}
				catch
				{
					//unable to convert hex string
				}
			}
			// create FirmwareList obj
			m_oFirmwareList = new FirmwareList(lUniqueID, DeviceManager.Translation_Host);

			// Request a reboot
			bool bSuccess = false;

			DeviceManager_Communicator_TCPIP o_tcpip = null;
			// For application type 1 a reset is sent only with a nonzero id, so an id of 0 or a
			// failed connection leaves bSuccess false.
			if (m_itfNetProp.ApplicationTypeID == 1)
			{	// FirmwareLoader-Firmware
				if (lUniqueID != 0)
				{	// we have a unique id; in Bootloader mode, there isn't any unique Id
					o_tcpip = DeviceManager.DeviceService_CreateConnection(m_itfNetProp);
					if (o_tcpip != null)
					{
						if (o_tcpip.SendReset(1, 3000) == true)
							bSuccess = true;
					}
				}
			}
			else
			{	// Application-Firmware
				// IPAddress.Parse throws a FormatException if the search address string is not a
				// valid IP address.
				IPAddress SearchAddr = IPAddress.Parse(m_itfNetProp.DeviceNetwork_Search_Address);
				DeviceManager_Communicator_Multicast tcpip_multicast_search = new DeviceManager_Communicator_Multicast(DeviceManager, SearchAddr, m_itfNetProp.DeviceNetwork_Search_Port, m_itfNetProp.DeviceNetwork_Search_TTL);
				bSuccess = tcpip_multicast_search.RebootDevice(m_itfNetProp);
			}
			m_bEShellMode = false;
			// Any failed reboot request, including the type 1 case with id 0, falls into the
			// manual power-cycle prompt and emergency-shell mode.
			if (bSuccess == false)
			{
				System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_BackupFirmware_Dlg.RequestReboot","Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."),
					DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				// =============  the device is in the Emergency Shell mode ======================
				m_bEShellMode = true;
			}

			// DoConnectDevice runs only when the list is not yet online; on failure the TCP link
			// is also closed before Close() ends the dialog.
			if (m_oFirmwareList.DeviceOnline == false)
			{	// do connect the device
				// On failure the connections are dropped, Close() is called and the handler returns.
				if (DoConnectDevice(lUniqueID) == false)
				{	// fail
					m_oFirmwareList.DisconnectDevice();
					if (o_tcpip != null) o_tcpip.DisConnect();
					System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_BackupFirmware_Dlg.ConnectionFailed","Die Verbindung konnte nicht hergestellt werden.\r\nZ.B. weil die maximale Verbindungswartezeit von 20 Sekunden überschritten wurde.\r\nVersuchen Sie es gegebenenfalls erneut."),
						DeviceManager.Translate("DialogTitle.Error","Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					this.Close();
					return;
				}
			}
			// The TCP link from the reset stays open through the connect attempt and is closed on
			// both the failure and the success path.
			if (o_tcpip != null) o_tcpip.DisConnect();
			UpdateData();	// update all just loaded connection informations
		}

		#endregion

		#region "Methods helper functions"
		/// <summary>
		/// Clears the three info labels first so stale values never remain, then fills them and
		/// enables Start only when the device reports online.
		/// </summary>
		private void UpdateData()
		{
			// clear the info field "device name"
			m_oLblDeviceName.Text = "";
			// clear the info field "device network address"
			m_oLblDeviceNetwork_Address.Text = "";
			m_oLblCurrentFirmware.Text = "";

			if (m_bEShellMode == false)
			{
				m_oLblDeviceNetwork_Address.Visible = true;
				m_oLblDeviceNetwork_AddressTitle.Visible = true;
			}
			else
			{	// in Emergency Shell mode the IP address is unknown
				m_oLblDeviceNetwork_Address.Visible = false;
				m_oLblDeviceNetwork_AddressTitle.Visible = false;
			}
			if (m_oFirmwareList != null)
			{
				if (m_oFirmwareList.DeviceOnline)
				{
					// insert the device name
					m_oLblDeviceName.Text = m_oFirmwareList.ConnectedDevice_DeviceName;
					// insert the device network address
					m_oLblDeviceNetwork_Address.Text = m_oFirmwareList.GetDisplayAddress();
					// insert the device current running firmware version
					string strCurrentFirmware = DeviceManager.Translate("Device_BackupFirmware_Dlg.CurrentFirmwareInfo1", "Firmware ")
												+ m_oFirmwareList.ConnectedDevice_ApplicationName + " V" + m_oFirmwareList.ConnectedDevice_ApplicationVersion.ToString() + "\r\n"
												+ DeviceManager.Translate("Device_BackupFirmware_Dlg.CurrentFirmwareInfo2", "für Hardware Version ")
												+ m_oFirmwareList.ConnectedDevice_HardwareVersion;
					m_oLblCurrentFirmware.Text = strCurrentFirmware;
					m_oBtnOKClose.Enabled = true;
				}
			}
		}

		/// <summary>
		/// A backup runs only when the list exists and is logged in; in every other case the device
		/// is disconnected, the failure message appears and the dialog closes.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// do backup
			bool bSucc = false;
			if (m_oFirmwareList != null)
			{
				if (m_oFirmwareList.State == EShell.eState.Logged_in)
				{
					SaveFileDialog oSFD1 = new SaveFileDialog();
					// The current date and time use the culture's format, which often contains ':'
					// and '/', so the name is sanitized below.
					string strFN1 = "Backup of " + m_oFirmwareList.GetDisplayName() + " (" + m_oFirmwareList.ConnectedDevice_ApplicationName + ") on " + System.DateTime.Now.ToString()	+ ".sbof";
					// Path.InvalidPathChars omits characters that are legal in paths but not in
					// file names, so ':', '\\', '/', '*' and '?' are replaced separately
					// afterwards.
					for (int i= 0; i < System.IO.Path.InvalidPathChars.Length; ++i)
					{
						strFN1 = strFN1.Replace(System.IO.Path.InvalidPathChars[i], '_');
					}
					strFN1 = strFN1.Replace(':', '_');
					strFN1 = strFN1.Replace('\\', '_');
					strFN1 = strFN1.Replace('/', '_');
					strFN1 = strFN1.Replace('*', '_');
					strFN1 = strFN1.Replace('?', '_');

					oSFD1.FileName = strFN1;
					// With AddExtension true, ".sbof" is appended when the user types a name
					// without an extension.
					oSFD1.DefaultExt = ".sbof";
					oSFD1.AddExtension = true;
					oSFD1.Filter = "Firmware (*.sbof)|*.sbof";
					oSFD1.FilterIndex = 0;

					DialogResult dlgResult = oSFD1.ShowDialog();
					if (dlgResult == DialogResult.OK)
					{
						string strBackupPathName = oSFD1.FileName;
						if (DoCreateDeviceBackup(strBackupPathName) == true)
							bSucc = true;
					}
				}
			}
			// The device is disconnected whether or not the backup succeeded or the user cancelled
			// the save dialog.
			m_oFirmwareList.DisconnectDevice();
			if (bSucc == true)
				System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_BackupFirmware_Dlg.FirmwareBackup_Succ1", "Das Erstellen der Geräte-Sicherungsdatei war erfolgreich."),
					DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			else
				System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_BackupFirmware_Dlg.FirmwareBackup_Err1", "Das Erstellen der Geräte-Sicherungsdatei schlug fehl."),
					DeviceManager.Translate("DialogTitle.Error","Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

			this.Close(); 
		}

		/// <summary>
		/// Returns false without showing a window unless the list exists and is logged in.
		/// </summary>
		private bool DoCreateDeviceBackup(string strBackupPathName)
		{
			if (m_oFirmwareList == null)
				return false;

			if (m_oFirmwareList.State != EShell.eState.Logged_in)
				return false;

			ProgressWindow oProgessWindow = new ProgressWindow(null, DeviceManager.Translation_Host);
			oProgessWindow.Text = DeviceManager.Translate("Device_BackupFirmware_Dlg.FirmwareBackup","Sicherungsdatei erstellen");
			// Abort is allowed here, unlike in DoConnectDevice; an aborted or failed run is
			// expected to leave no FirmwareItem result.
			oProgessWindow.AllowAbort = true;
			oProgessWindow.ProcessData = null;
			oProgessWindow.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.CreateDeviceBackup_Worker),
							ThreadPriority.Normal, "m_oFirmwareList.CreateDeviceBackup_Worker");
			// ProcessResult is read as soon as StartThread_DoWork returns; anything that is not a
			// FirmwareItem counts as failure.
			FirmwareItem oFI_Result = oProgessWindow.ProcessResult as FirmwareItem;
			if (oFI_Result != null)
			{
				// The item is written through a fresh list with id 0 that holds only this backup,
				// so the file contains exactly one entry.
				FirmwareList oBackupList = new FirmwareList(0, DeviceManager.Translation_Host);
				oBackupList.Add(oFI_Result);
				oBackupList.SaveFirmwareFile(strBackupPathName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true at once if already logged in; otherwise the unique id goes to the connect
		/// worker as ProcessData.
		/// </summary>
		private bool DoConnectDevice(long lUniqueID)
		{
			if(m_oFirmwareList == null)
				return false;

			if(m_oFirmwareList.State == EShell.eState.Logged_in)
				return true;

			ProgressWindow oProgessWindow = new ProgressWindow(null, DeviceManager.Translation_Host);
			oProgessWindow.Text = DeviceManager.Translate("Device_BackupFirmware_Dlg.ConnectDevice","Verbindung herstellen");
			oProgessWindow.AllowAbort = false;
			oProgessWindow.ProcessData = lUniqueID;
			oProgessWindow.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.ConnectDevice_Worker),
							ThreadPriority.Normal, "m_oFirmwareList.ConnectDevice_Worker");
			// Only a boxed bool true counts as success; null or any other result type returns
			// false.
			if (oProgessWindow.ProcessResult is bool)
			{
				if ((bool )(oProgessWindow.ProcessResult) == true)
					return true;
			}
			return false;
		}


		/// <summary>
		/// Also runs on Escape, since this button is the form's CancelButton; it disconnects, waits
		/// for the user to confirm the device has restarted, then closes.
		/// </summary>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			if (m_oFirmwareList != null)
				m_oFirmwareList.DisconnectDevice();

			System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_BackupFirmware_Dlg.FirmwareDownload_Abort", "Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."),
				DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

			this.Close();
		}

		#endregion

		#region "Translate"
		/// <summary>
		/// Translates all controls by using the translation component
		/// </summary>
		protected void Translate()
		{
			// Each key carries the German designer text as its fallback; without a DeviceManager
			// the designer texts stay as they are.
			if (DeviceManager != null)
			{
				this.Text = DeviceManager.Translate("Device_BackupFirmware_Dlg.Title","Sicherungsdatei des Gerätes anlegen.");

				m_oTbInfo.Text = DeviceManager.Translate("Device_BackupFirmware_Dlg.m_oTbInfo","Dieser Vorgang legt eine Sicherungsdatei (Backup) des Gerätes an. Diese kann bei Bedarf wieder auf dieses Gerät überspielt werden. Verwenden Sie dazu den Vorgang 'Firmware des Geräts ändern'.");

				m_oLblDeviceNetwork_AddressTitle.Text = DeviceManager.Translate("CommonTitle.Address","Netzwerkadresse");
				m_oLblDeviceNameTitle.Text = DeviceManager.Translate("CommonTitle.DeviceName","Gerätename");

				m_oLblCurrentFirmwareTitle.Text = DeviceManager.Translate("Device_BackupFirmware_Dlg.m_oLblCurrentFirmwareTitle","Momentane Firmware");

				m_oBtnOKClose.Text = DeviceManager.Translate("Device_BackupFirmware_Dlg.m_oBtnOKClose", "Starten");
				m_oBtnCancel.Text = DeviceManager.Translate("DialogTitle.Cancel","Abbrechen");
			}
		}
		#endregion
	}
}
