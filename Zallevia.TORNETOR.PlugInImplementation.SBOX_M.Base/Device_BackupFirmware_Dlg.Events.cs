/*
 * Reads a firmware backup out of a networked device and saves it as a .sbof file. On load, the
 * device's unique ID is parsed and a reboot is requested: application type 1 uses a TCP/IP service
 * reset, and other types use a multicast request. A FirmwareList is then connected through a
 * progress window, and device/firmware combinations that cannot produce a backup are rejected.
 * UpdateData fills the labels and enables Start once the list reports the device online. Start
 * asks for a file path, runs the backup worker in a progress window and saves the returned item.
 * The Start, Cancel and both load-failure paths disconnect the firmware list before closing the
 * form.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Management;
    using System.Net;
    using System.Threading;
    using System.Windows.Forms;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

    public partial class Device_BackupFirmware_Dlg : Form
    {
        /// <summary>
        /// Start is disabled until UpdateData finds the device online. Close is called on failure.
        /// </summary>
        private void Device_BackupFirmware_Dlg_Load(object sender, EventArgs e)
        {
            // Stays 0 when the ID string is not 17 characters long or fails to parse. A zero ID
            // skips the TCP/IP reset but is still handed to FirmwareList and to the connect
            // worker.
            long lUniqueID = 0L;
            this.m_oBtnOKClose.Enabled = false;
            string deviceUniqueID = this.m_itfNetProp.DeviceUniqueID;
            // A length of 0x11 (17) fits six two-digit hex groups joined by five separators, the
            // same shape UpdateData writes into the Unique ID label.
            if (deviceUniqueID.Length == 0x11)
            {
                try
                {
                    // A parse exception is swallowed on purpose, leaving lUniqueID at 0.
                    lUniqueID = Utils.FormatedHexToLong(deviceUniqueID, 6);
                }
                catch
                {
                }
            }
            this.m_oFirmwareList = new FirmwareList(lUniqueID, this.DeviceManager.Translation_Host);
            bool bDoReboot = false;
            DeviceManager_Communicator_TCPIP oCom_tcpiP = null;
            // Application type 1 is reset over a service connection, and only with a parsed ID. A
            // true result from SendReset counts as a reboot. The connection is kept open until
            // after DoConnectDevice.
            if (this.m_itfNetProp.ApplicationTypeID == 1)
            {
                if (lUniqueID != 0L)
                {
                    oCom_tcpiP = this.DeviceManager.DeviceService_CreateConnection(this.m_itfNetProp);
                    if ((oCom_tcpiP != null) && oCom_tcpiP.SendReset(1, 0xbb8))
                    {
                        bDoReboot = true;
                    }
                }
            }
            else
            {
                // IPAddress.Parse throws on a malformed search address, and nothing in this
                // handler catches it.
                IPAddress address = IPAddress.Parse(this.m_itfNetProp.DeviceNetwork_Search_Address);
                DeviceManager_Communicator_Multicast multicast = new DeviceManager_Communicator_Multicast(this.DeviceManager, address, this.m_itfNetProp.DeviceNetwork_Search_Port, this.m_itfNetProp.DeviceNetwork_Search_TTL);
                bDoReboot = multicast.RebootDevice(this.m_itfNetProp);
            }
            this.m_bEShellMode = false;
            // If no reboot request succeeded, the user is asked to power-cycle the device.
            // m_bEShellMode then hides the network address labels in UpdateData.
            if (!bDoReboot)
            {
                MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot", "Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."), this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.m_bEShellMode = true;
            }
            // The device is connected only if the firmware list is not already online. When that
            // fails, the device and the service connection are dropped and the form closes.
            if (!this.m_oFirmwareList.DeviceOnline && !this.DoConnectDevice(lUniqueID))
            {
                this.m_oFirmwareList.DisconnectDevice();
                if (oCom_tcpiP != null)
                {
                    oCom_tcpiP.DisConnect();
                }
                MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectionFailed", "Die Verbindung konnte nicht hergestellt werden.\r\nZ.B. weil die maximale Verbindungswartezeit von 20 Sekunden überschritten wurde.\r\nVersuchen Sie es gegebenenfalls erneut."), this.DeviceManager.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                base.Close();
                return;
            }
            // On success the service connection is dropped only here, after the firmware list has
            // taken over the device.
            if (oCom_tcpiP != null)
            {
                oCom_tcpiP.DisConnect();
            }
            // Start becomes enabled only if UpdateData sees the device online.
            this.UpdateData();
            // Restrictions apply only when the bootloader major version is below 1. Names with
            // "-Q" past index 0 are rejected from application version 3.4 on, so 3.3 passes. Names
            // with "-C" are rejected. Any name without "-M" past index 0 is rejected. With
            // bootloader 1.x or later every device passes.
            bool bCheckBackupFunction = true;
            if (this.m_oFirmwareList.ConnectedDevice_BootloaderVersion.Major < 1)
            {
                if (this.m_oFirmwareList.ConnectedDevice_ApplicationName.LastIndexOf("-Q") > 0)
                {
                    if ((this.m_oFirmwareList.ConnectedDevice_ApplicationVersion.Major == 3) && (this.m_oFirmwareList.ConnectedDevice_ApplicationVersion.Minor >= 4))
                    {
                        bCheckBackupFunction = false;
                    }
                }
                else if (this.m_oFirmwareList.ConnectedDevice_ApplicationName.LastIndexOf("-C") > 0)
                {
                    bCheckBackupFunction = false;
                }
                else if (this.m_oFirmwareList.ConnectedDevice_ApplicationName.LastIndexOf("-M") <= 0)
                {
                    bCheckBackupFunction = false;
                }
            }
            if (!bCheckBackupFunction)
            {
                // Start may already be enabled by UpdateData, so the device is disconnected before
                // the form closes.
                this.m_oFirmwareList.DisconnectDevice();
                MessageBox.Show(this.DeviceManager.Translate("Device_BackupFirmware_Dlg.BackupNotSupported", "Die Kombination aus Gerätetyp, Firmware Version und Bootloader Version unterstützten nicht die Erstellung einer Sicherungsdatei."), this.DeviceManager.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                base.Close();
            }
        }

        /// <summary>
        /// Labels are cleared first so an offline device shows no stale values. This is the one
        /// place where Start is enabled, and nothing here disables it again.
        /// </summary>
        private void UpdateData()
        {
            this.m_oLblDeviceName.Text = "";
            this.m_oLblDeviceNetwork_Address.Text = "";
            this.m_oLblCurrentFirmware.Text = "";
            this.m_oLblDeviceNetwork_UniqueID.Text = "";
            this.m_oLblCurrentBootloaderVersion.Text = "";
            if (!this.m_bEShellMode)
            {
                this.m_oLblDeviceNetwork_Address.Visible = true;
                this.m_oLblDeviceNetwork_AddressTitle.Visible = true;
            }
            else
            {
                this.m_oLblDeviceNetwork_Address.Visible = false;
                this.m_oLblDeviceNetwork_AddressTitle.Visible = false;
            }
            if ((this.m_oFirmwareList != null) && this.m_oFirmwareList.DeviceOnline)
            {
                this.m_oLblDeviceName.Text = this.m_oFirmwareList.ConnectedDevice_DeviceName;
                this.m_oLblDeviceNetwork_Address.Text = this.m_oFirmwareList.GetDisplayAddress();
                string text = "";
                // Takes the low six bytes of the ID, least significant first, then prints them in
                // reverse order. For example, 0x0011223344AA gives "00:11:22:33:44:AA". The upper
                // two bytes of the long are ignored.
                byte[] buffer = new byte[6];
                for (int i = 0; i < 6; i++)
                {
                    buffer[i] = (byte) ((this.m_oFirmwareList.ConnectedDevice_UniqueID >> (i * 8)) & 0xffL);
                }
                for (int j = buffer.Length - 1; j >= 0; j--)
                {
                    text = text + string.Format("{0:X2}", buffer[j]);
                    if (j >= 1)
                    {
                        text = text + ":";
                    }
                }
                this.m_oLblDeviceNetwork_UniqueID.Text = text;
                string strBLV = this.m_oFirmwareList.ConnectedDevice_BootloaderVersion.ToString();
                this.m_oLblCurrentBootloaderVersion.Text = strBLV;
                string strDeviceInfo = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo1", "Firmware ") + this.m_oFirmwareList.ConnectedDevice_ApplicationName + " V" + this.m_oFirmwareList.ConnectedDevice_ApplicationVersion.ToString() + "\r\n" + this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo2", "für Hardware Version ") + this.m_oFirmwareList.ConnectedDevice_HardwareVersion;
                this.m_oLblCurrentFirmware.Text = strDeviceInfo;
                this.m_oBtnOKClose.Enabled = true;
            }
        }

        /// <summary>
        /// Work is done only in the stConnected state. Otherwise, or if the save dialog is
        /// cancelled, bSucc stays false and the failure message appears. The device is disconnected
        /// and the form closes in every case.
        /// </summary>
        private void m_oBtnOKClose_Click(object sender, EventArgs e)
        {
            bool bSucc = false;
            if ((this.m_oFirmwareList != null) && (this.m_oFirmwareList.State == EShell.eState.stConnected))
            {
                try
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    // DateTime.Now.ToString() is culture-dependent and usually contains ':' and
                    // '/'. The replacements below turn a time such as 12:30:00 into 12_30_00.
                    string fileName = "Backup of " + this.m_oFirmwareList.GetDisplayName() + " (" + this.m_oFirmwareList.ConnectedDevice_ApplicationName + ") on " + DateTime.Now.ToString() + ".sbof";
                    // Each invalid path character and each invalid file-name character is replaced
                    // with '_'. The explicit replacements that follow repeat this for separator
                    // and wildcard characters.
                    for (int i = 0; i < Path.GetInvalidPathChars().Length; i++)
                    {
                        fileName = fileName.Replace(Path.GetInvalidPathChars()[i], '_');
                    }
                    for (int j = 0; j < Path.GetInvalidFileNameChars().Length; j++)
                    {
                        fileName = fileName.Replace(Path.GetInvalidFileNameChars()[j], '_');
                    }
                    fileName = fileName.Replace(':', '_');
                    fileName = fileName.Replace('\\', '_');
                    fileName = fileName.Replace('/', '_');
                    fileName = fileName.Replace('*', '_');
                    fileName = fileName.Replace('?', '_');
                    dialog.FileName = fileName;
                    dialog.DefaultExt = ".sbof";
                    dialog.AddExtension = true;
                    dialog.Filter = "Firmware (*.sbof)|*.sbof";
                    dialog.FilterIndex = 0;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        if (this.DoCreateDeviceBackup(dialog.FileName))
                        {
                            bSucc = true;
                        }
                        else
                        {
                            bSucc = false;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception, including one from saving the file, is traced and reported as
                    // a failed backup.
                    Trace.WriteLine(exception.ToString());
                    bSucc = false;
                }
            }
            this.m_oFirmwareList.DisconnectDevice();
            if (bSucc)
            {
                MessageBox.Show(this.DeviceManager.Translate("Device_BackupFirmware_Dlg.FirmwareBackup_Succ1", "Das Erstellen der Geräte-Sicherungsdatei war erfolgreich."), this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show(this.DeviceManager.Translate("Device_BackupFirmware_Dlg.FirmwareBackup_Err1", "Das Erstellen der Geräte-Sicherungsdatei schlug fehl."), this.DeviceManager.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            base.Close();
        }

        /// <summary>
        /// Needs a connected firmware list. The backup worker runs in an abortable progress window
        /// with no input data, and its result is read afterwards. A null or non-FirmwareItem result
        /// returns false and writes no file.
        /// </summary>
        private bool DoCreateDeviceBackup(string strBackupPathName)
        {
            if (this.m_oFirmwareList == null)
            {
                return false;
            }
            if (this.m_oFirmwareList.State != EShell.eState.stConnected)
            {
                return false;
            }
            ProgressWindow window = new ProgressWindow(null, this.DeviceManager.Translation_Host);
            window.Text = this.DeviceManager.Translate("Device_BackupFirmware_Dlg.FirmwareBackup", "Sicherungsdatei erstellen");
            window.AllowAbort = true;
            window.ProcessData = null;
            window.StartThread_DoWork(new DelegateProgressWindowThread(this.m_oFirmwareList.CreateDeviceBackup_Worker), ThreadPriority.Normal, "m_oFirmwareList.CreateDeviceBackup_Worker");
            FirmwareItem processResult = window.ProcessResult as FirmwareItem;
            if (processResult != null)
            {
                // The single item is wrapped in a fresh list with ID 0 so that SaveFirmwareFile
                // can write it. Exceptions from saving reach the caller's catch.
                FirmwareList list = new FirmwareList(0L, this.DeviceManager.Translation_Host);
                list.Add(processResult);
                list.SaveFirmwareFile(strBackupPathName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at once if already connected. Otherwise the unique ID is passed as
        /// ProcessData to the connect worker in a non-abortable progress window. Success requires
        /// the result to be a boxed true.
        /// </summary>
        private bool DoConnectDevice(long lUniqueID)
        {
            if (this.m_oFirmwareList == null)
            {
                return false;
            }
            if (this.m_oFirmwareList.State == EShell.eState.stConnected)
            {
                return true;
            }
            ProgressWindow window = new ProgressWindow(null, this.DeviceManager.Translation_Host);
            window.Text = this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectDevice", "Verbindung herstellen");
            window.AllowAbort = false;
            window.ProcessData = lUniqueID;
            window.StartThread_DoWork(new DelegateProgressWindowThread(this.m_oFirmwareList.ConnectDevice_Worker), ThreadPriority.Normal, "m_oFirmwareList.ConnectDevice_Worker");
            if ((window.ProcessResult is bool) && ((bool) window.ProcessResult))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Also reached through Esc, because this button is the form's CancelButton. The device is
        /// disconnected when a list exists, the user is told to wait for the restart, and the form
        /// closes.
        /// </summary>
        private void m_oBtnCancel_Click(object sender, EventArgs e)
        {
            if (this.m_oFirmwareList != null)
            {
                this.m_oFirmwareList.DisconnectDevice();
            }
            MessageBox.Show(this.DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort", "Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder grün leuchtet bzw. blinkt drücken Sie hier den OK Knopf."), this.DeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            base.Close();
        }
    }
}
