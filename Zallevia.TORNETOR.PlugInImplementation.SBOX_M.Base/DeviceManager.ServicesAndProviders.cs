/*
 * Implements the device side of the plug-in's DeviceManager: opening a logged-in TCP/IP connection
 * to a device, checking that a device can be reached, changing its password or network settings,
 * and opening the firmware, backup and add-in dialogs. It also implements the help and translation
 * provider members and a few properties, all of which forward to a plug-in module, and computes a
 * combined record-control state from all devices. DeviceService_CreateConnection runs four stages
 * in order: read the password, create the communicator, connect, and log in. Each failed stage
 * adds a line to one error text, which is shown in a message box at the end.
 * DeviceService_ChangePassword builds on that connection and closes it on every path. The ping
 * check runs its worker through a ProgressWindow and then reads the boxed result back. The
 * record-control values are read and written under m_oRecordControl_ThreadLock.
 */
using System;
using System.Net;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    #region Device Service

    /// <summary>
    /// Device Service
    /// </summary>
    public partial class DeviceManager : System.Runtime.Serialization.ISerializable, IDeviceManager
    {
        #region Create Connection
 
        /// <summary>
        /// Create Connection to Device 
        /// Automatic Login to Device
        /// </summary>
        /// <param name="itfNetProp">
        /// Network properties to Device 
        /// </param>
        /// <returns>
        /// Communication to Device
        /// </returns>
        public DeviceManager_Communicator_TCPIP DeviceService_CreateConnection(IDevice_NetworkProperties itfNetProp)
        {
            // A null argument returns null straight away. No message box is shown and nothing is
            // traced.
            if (itfNetProp == null)
            {
                return null;
            }

            // Stays null unless the network type is TCP/IP. For any other type, every later stage
            // is skipped, bError stays false, and the method returns null without a message box.
            DeviceManager_Communicator_TCPIP oCommDevice = null;

            bool bError = false;
            // Each failed stage appends an indented line to this header text. The text is shown
            // only when bError is set.
            string strInfoText = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr4", "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"), itfNetProp.GetDisplayName());

            try
            {
                // A null or empty password stops the attempt before any communicator or socket is
                // created.
                byte[] ucDevicePW = GetDevicePassword(itfNetProp);

                if (ucDevicePW == null || ucDevicePW.Length == 0)
                {
                    bError = true;

                    strInfoText =
                        strInfoText +
                        "  - " +
                        PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
                }

                if (!bError)
                {
                    // Only TCP/IP network types get a communicator. NetworkType is compared as an
                    // Int32 against the enum value.
                    if (itfNetProp.NetworkType == ((Int32)eDevice_NetworkType.eTCPIP))
                    {
                        try
                        {
                            oCommDevice = new DeviceManager_Communicator_TCPIP(this, itfNetProp);
                        }
                        catch (Exception ex)
                        {
                            // The error text is recorded before the throw. The outer catch traces
                            // the DeviceManagerException, and since bError is already true the
                            // message box still appears and null is returned.
                            bError = true;
                            strInfoText =
                                strInfoText +
                                "  - " +
                                PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");

                            throw new DeviceManagerException(null, "oDeviceService_CreateConnection: fehlgeschlagen", ex);
                        }
                    }
                }

                if (!bError && oCommDevice != null)
                {
                    try
                    {
                        // A false result from Connect is treated like an exception. The half-open
                        // communicator is disconnected and the same error line is added.
                        if (!oCommDevice.Connect())
                        {
                            bError = true;
                            strInfoText =
                                strInfoText +
                                "  - " +
                                PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                            // Abbau der Verbindung
                            oCommDevice.DisConnect();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception during Connect also disconnects first, then records the
                        // error, so the login stage below is skipped.
                        oCommDevice.DisConnect();
                        System.Diagnostics.Trace.WriteLine("DeviceService_CreateConnection konnte kein Connect ausführen" + ex.Message);

                        bError = true;
                        strInfoText =
                            strInfoText +
                            "  - " +
                            PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                    }
                }

                if (!bError && oCommDevice != null)
                {
                    try
                    {
                        // Login sends the raw password bytes from GetDevicePassword. It is reached
                        // only when the communicator exists and has connected.
                        oCommDevice.Send_Login(ucDevicePW);
                    }
                    catch (Exception ex)
                    {
                        bError = true;

                        // The versioned security exception is tested first. It is the only one
                        // whose IsDeviceInUse flag is read. Both security branches end with
                        // DisConnect_AfterSecurityException instead of the plain DisConnect.
                        if (ex is SecurityException_V0101)
                        {
                            SecurityException_V0101 oSecurityException = (SecurityException_V0101)ex;

                            // Security lines use the "  > name:" prefix with the display name.
                            // Stage errors use "  - ".
                            if (oSecurityException.IsPasswordTimeout)
                            {
                                System.Diagnostics.Trace.WriteLine("DeviceService_CreateConnection() konnte nicht ausführen" + ex.Message);
                                strInfoText =
                                    strInfoText +
                                    "  > " +
                                    itfNetProp.GetDisplayName() +
                                    ":" +
                                    PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }
                            else if (oSecurityException.IsInvalidPassword)
                            {
                                System.Diagnostics.Trace.WriteLine("DeviceService_CreateConnection() ungültiges Passwort" + ex.Message);
                                // Only a rejected password removes the stored device password. A
                                // password timeout or a device in use leaves it in place.
                                KnownDevices_DeleteDevicePassword(itfNetProp);

                                strInfoText =
                                    strInfoText +
                                    "  > " +
                                    itfNetProp.GetDisplayName() +
                                    ":" +
                                    PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }
                            else if (oSecurityException.IsDeviceInUse)
                            {
                                System.Diagnostics.Trace.WriteLine("DeviceService_CreateConnection() Gerät ist momentan bereits verbunden" + ex.Message);

                                strInfoText =
                                    strInfoText +
                                    "  > " +
                                    itfNetProp.GetDisplayName() +
                                    ":" +
                                    PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                            }

                            try
                            {
                                // Failures while disconnecting are only traced, so the original
                                // login error stays the one reported.
                                oCommDevice.DisConnect_AfterSecurityException();
                            }
                            catch (Exception exDis)
                            {
                                System.Diagnostics.Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + exDis.Message);
                            }
                        }
                        else if (ex is SecurityException)
                        {
                            SecurityException oSecurityException = (SecurityException)ex;

                            // This branch has no device-in-use case. Any other flag combination
                            // adds no line, although bError is already set.
                            if (oSecurityException.IsPasswordTimeout)
                            {
                                System.Diagnostics.Trace.WriteLine("DeviceService_CreateConnection() konnte nicht ausführen" + ex.Message);
                                strInfoText =
                                    strInfoText +
                                    "  > " +
                                    itfNetProp.GetDisplayName() +
                                    ":" +
                                    PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }
                            else if (oSecurityException.IsInvalidPassword)
                            {
                                System.Diagnostics.Trace.WriteLine("DeviceService_CreateConnection() ungültiges Passwort" + ex.Message);
                                KnownDevices_DeleteDevicePassword(itfNetProp);

                                strInfoText =
                                    strInfoText +
                                    "  > " +
                                    itfNetProp.GetDisplayName() +
                                    ":" +
                                    PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }

                            try
                            {
                                oCommDevice.DisConnect_AfterSecurityException();
                            }
                            catch (Exception exDis)
                            {
                                System.Diagnostics.Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + exDis.Message);
                            }
                        }
                        else
                        {
                            // Any non-security exception counts as a communication failure and
                            // closes the socket with the plain DisConnect.
                            bError = true;
                            strInfoText =
                                strInfoText +
                                "  - " +
                                // Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen
                                PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");

                            System.Diagnostics.Trace.WriteLine("DeviceService_CreateConnection konnte Send_Login nicht ausführen" + ex.Message);

                            try
                            {
                                oCommDevice.DisConnect();
                            }
                            catch (Exception exDis)
                            {
                                System.Diagnostics.Trace.WriteLine("AddDevice_Worker() DisConnect throw: " + exDis.Message);
                            }
                        }
                        // Cleared after every login failure. This keeps the cleanup below from
                        // disconnecting a second time and makes the success check fail.
                        oCommDevice = null;
                    }
                }

                // This is the only success path. The watchdog is started and the open, logged-in
                // communicator is returned. The caller then owns it and must disconnect it, as
                // DeviceService_ChangePassword does.
                if (!bError && oCommDevice != null)
                {
                    oCommDevice.StartCommunicationWatchDog();

                    return oCommDevice;
                }
            }
            catch (Exception ex)
            {
                // Catches the DeviceManagerException from the creation stage and anything else
                // thrown in the stages. It only traces, and falls through to cleanup.
                System.Diagnostics.Trace.WriteLine("DeviceService_ChangePassword: " + ex.Message);
            }
            // Closes any communicator still set when the success return was not reached. Errors on
            // this disconnect are ignored.
            if (oCommDevice != null)
            {
                try
                {
                    oCommDevice.DisConnect();
                }
                catch {}
                oCommDevice = null;
            }

            if (bError)
            {
                // The message box is modal, so the caller blocks until the user closes it.
                System.Windows.Forms.MessageBox.Show(
                    strInfoText,
                    PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }

            // Every failure ends here with null, whether or not a message was shown.
            return null;
        }

        #endregion

        #region Ping For Device

        /// <summary>
        /// Ping for Device 
        /// </summary>
        /// <param name="itfNetProp">
        /// Network properties to Device 
        /// </param>
        /// <returns>
        /// Ping Ok
        /// </returns>
        public bool DeviceService_PingForDevice(IDevice_NetworkProperties itfNetProp)
        {
            // A null argument returns false without showing the progress window.
            if (itfNetProp == null)
            {
                return false;
            }

            // Benutzer muss warten
            ProgressWindow oProgressWindow = new ProgressWindow(this, this);
            // The worker, not this method, shows the errors. This window only gives the user
            // progress while the check runs.
            oProgressWindow.Text = PlugInModule.Translate("DeviceManager.PingForDevice1", "Prüfung der Verbindung");
            // The check cannot be aborted, so the worker always runs to its End call.
            oProgressWindow.AllowAbort = false;
            // ProcessData is handed to the worker as oProcessData.
            oProgressWindow.ProcessData = itfNetProp;
            // ProcessResult is read right after this call returns. The result comes from what the
            // worker stores through itfProgressCallback.ProcessResult.
            oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(DeviceService_PingForDevice_Worker), System.Threading.ThreadPriority.Normal, "DeviceService_PingForDevice_Worker");

            bool bGood = false;

            // Only a boxed true counts as success. A null or non-bool ProcessResult gives false.
            if (oProgressWindow.ProcessResult is bool && ((bool)oProgressWindow.ProcessResult) == true)
            {
                bGood = true;
            }

            return bGood;
        }

        /// <summary>
        /// Thread von DeviceService_PingForDevice
        /// </summary>
        /// <param name="itfProgressCallback">
        /// Callback für Progress
        /// </param>
        /// <param name="oProcessData">
        /// Paramter 
        /// </param>
        /// <returns>
        /// OK flag
        /// </returns>
        protected object DeviceService_PingForDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
        {
            // Boxed false is the default, so any early exit reports failure.
            object oResult = false;

            try
            {
                // Typecast to DeviceNetworkProperties
                IDevice_NetworkProperties itfNetProp = oProcessData as IDevice_NetworkProperties;

                // Data that is not network properties ends the check at once. The finally block
                // still calls End.
                if (itfNetProp == null)
                {
                    // Fehler
                    oResult = false;
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.ProcessResult = oResult;
                    }
                    return oResult;
                }

                if (itfProgressCallback != null)
                {
                    // The range 0 to 5 matches the increments on a full run: 1 before and 1 after
                    // creating the communicator, 1 before Connect, and 2 after it, which adds up
                    // to 5.
                    itfProgressCallback.Begin(0, 5);
                    itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.PingForDevice2", "Prüfe..."));
                }

                bool bError = false;
                // Unlike DeviceService_CreateConnection, this header names the device by its
                // network address, not its display name.
                string strInfoText = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr16", "Bei der Prüfung der Verbindung zu Gerät {0} traten folgende Fehler auf:\r\n"), itfNetProp.DeviceNetwork_Address);
                DeviceManager_Communicator_TCPIP oCommDevice = null;

                if (!bError)
                {
                    if (itfNetProp.NetworkType == ((Int32)eDevice_NetworkType.eTCPIP))
                    {
                        try
                        {
                            if (itfProgressCallback != null)
                            {
                                itfProgressCallback.Increment(1);
                            }

                            // Only the socket connect is tested. No password is read and no login
                            // is sent, so a device can pass this check even with a wrong password.
                            oCommDevice = new DeviceManager_Communicator_TCPIP(this, itfNetProp);

                            if (itfProgressCallback != null)
                            {
                                itfProgressCallback.Increment(1);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception here leaves oCommDevice null, so the connect stage is
                            // skipped and only this error line is reported.
                            System.Diagnostics.Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion konnte DeviceManager_Communicator_TCPIP nicht erzeugen" + ex.Message);
                            bError = true;
                            strInfoText =
                                strInfoText +
                                "  - " +
                                PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                        }
                    }
                }

                if (!bError && oCommDevice != null)
                {
                    try
                    {
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.Increment(1);
                        }

                        // A successful Connect is closed again right away, since the socket is
                        // only needed for the check.
                        if (!oCommDevice.Connect())
                        {
                            // A refused connect counts as an error but ends no differently from
                            // the success path. The remaining progress is still added below.
                            bError = true;
                            strInfoText =
                                strInfoText +
                                "  - " +
                                PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                            // Abbau der Verbindung
                            oCommDevice.DisConnect();
                        }
                        else
                        {
                            try
                            {
                                // Errors while closing after a successful connect are only traced
                                // and do not turn the result into failure.
                                oCommDevice.DisConnect();
                            }
                            catch (Exception exDis)
                            {
                                System.Diagnostics.Trace.WriteLine("DeviceService_PingForDevice_Worker() DisConnect throw: " + exDis.Message);
                            }
                        }

                        if (itfProgressCallback != null)
                        {
                            // Reached after both a successful and a refused connect, so the bar
                            // reaches 5 of 5 either way.
                            itfProgressCallback.Increment(2);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from Connect or from the progress calls disconnects and
                        // marks the check as failed.
                        oCommDevice.DisConnect();
                        System.Diagnostics.Trace.WriteLine("AddDevice_Worker konnte kein Connect ausführen" + ex.Message);

                        bError = true;
                        strInfoText =
                            strInfoText +
                            "  - " +
                            PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                    }
                }

                if (bError)
                {
                    // Advice on what to check is appended once, after all the stage lines.
                    strInfoText
                        += PlugInModule.Translate("DeviceManager.Error_ToDo_Device", "\r\nVerbindung prüfen, und gegebenenfalls folgende Schritte ausführen:\r\n- Netzwerkverbindungen prüfen,\r\n- Gerät(e) neu starten");

                    // The error box is shown from the worker thread that ProgressWindow started.
                    System.Windows.Forms.MessageBox.Show(
                        strInfoText,
                        PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
                }

                // The result is the inverse of bError. For a network type other than TCP/IP, no
                // communicator is made and no error is set, so this gives true.
                oResult = !bError;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.ProcessResult = oResult;
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions give false and are only traced. No message box is shown
                // for them.
                System.Diagnostics.Trace.WriteLine("DeviceService_PingForDevice_Worker: " + ex.Message);
                oResult = false;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.ProcessResult = oResult;
                }
            }
            finally
            {
                if (itfProgressCallback != null)
                {
                    // Runs on every path, including the early return for bad process data, so the
                    // progress window is always closed.
                    itfProgressCallback.End();
                }
            }
            return oResult;
        }

        #endregion

        #region Change Password

        /// <summary>
        /// Change Password
        /// </summary>
        /// <param name="itfNetProp">
        /// Network properties to Device
        /// </param>
        /// <returns>
        /// new Password set
        /// </returns>
        public bool DeviceService_ChangePassword(IDevice_NetworkProperties itfNetProp)
        {
            // Holds the logged-in connection for the whole method. Every return path below
            // disconnects it.
            DeviceManager_Communicator_TCPIP oCommWithDeviceService = null;
            try
            {
                // A null argument or any failed stage gives null here. The user has already seen
                // the message box from DeviceService_CreateConnection, so false is returned
                // without another one.
                oCommWithDeviceService = DeviceService_CreateConnection(itfNetProp);

                if (oCommWithDeviceService == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                oCommWithDeviceService.DisConnect();
                throw ex;
            }

            // Starting with empty strings makes the loop show the dialog at least once.
            string strCurrentPW = "";
            string strNewPW = "";

            Device_ChangePassword_Dlg oDevice_ChangePassword_Dlg = new Device_ChangePassword_Dlg(itfNetProp, this);

            // The dialog is shown again until both the current and the new password are non-empty.
            // Cancelling at any point closes the connection and returns false.
            while (
                strCurrentPW == null ||
                strNewPW == null ||
                strCurrentPW.Length <= 0 ||
                strNewPW.Length <= 0)
            {
                // The store flag is reset to true before each showing, so it keeps only the user's
                // choice from the last confirmed dialog.
                oDevice_ChangePassword_Dlg.m_bStorePassword = true;

                if (oDevice_ChangePassword_Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    oCommWithDeviceService.DisConnect();
                    return false;
                }
                strCurrentPW = oDevice_ChangePassword_Dlg.m_strCurrentPassword;
                strNewPW = oDevice_ChangePassword_Dlg.m_strNewPassword;
            }

            // Verschlüsseln Passwort passend zum Zielgerät
            byte[] ucCurrentPW = EnterEncodeDevicePassword(strCurrentPW, itfNetProp, false);
            // The current password is encoded with storing off. Only the new password follows the
            // dialog's store choice.
            byte[] ucNewPW = EnterEncodeDevicePassword(strNewPW, itfNetProp, oDevice_ChangePassword_Dlg.m_bStorePassword);

            try
            {
                // Password senden
                if (!oCommWithDeviceService.SendPassword(ucCurrentPW, ucNewPW))
                {
                    oCommWithDeviceService.DisConnect();
                    return false;
                }
            }
            catch (Exception ex)
            {
                oCommWithDeviceService.DisConnect();
                // A security exception removes the stored device password before it is rethrown.
                // Other exceptions are rethrown unchanged, after the disconnect.
                if (ex is SecurityException)
                {
                    KnownDevices_DeleteDevicePassword(itfNetProp);
                }
                throw ex;
            }

            // Success also closes the connection. The communicator from
            // DeviceService_CreateConnection is never kept.
            oCommWithDeviceService.DisConnect();
            return true;
        }

        #endregion

        #region Change Setup

        /// <summary>
        /// Change Device Network Settings Setup
        /// </summary>
        /// <param name="itfNetProp">
        /// Network properties to Device Id
        /// </param>
        /// <returns>
        /// Setup OK
        /// </returns>
        public bool DeviceService_ChangeNetworkSettings(IDevice_NetworkProperties itfNetProp)
        {
            // A device without a unique ID is rejected before the dialog is opened.
            if (itfNetProp == null || itfNetProp.DeviceUniqueID.Length == 0)
            {
                return false;
            }

            // Angeforderten Daten am Benutzer übergeben
            Device_ChangeNetworkSettings_Dlg oChangeNetworkAddresses_Dlg = new Device_ChangeNetworkSettings_Dlg(itfNetProp, this, false);

            // The dialog collects the new settings. Cancelling returns false without any network
            // traffic.
            if (oChangeNetworkAddresses_Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            // Update DeviceList
            try
            {
                // The search address comes from NetworkDiscoveryProperties. If it does not parse,
                // IPAddress.Parse throws, and the catch below wraps that too.
                IPAddress oIPAddr = System.Net.IPAddress.Parse(NetworkDiscoveryProperties.DeviceNetwork_Search_Address);
                // The settings are sent over the multicast search channel, using the discovery
                // port and TTL, not over a TCP connection to the device.
                DeviceManager_Communicator_Multicast oCommSearchNetwork = new DeviceManager_Communicator_Multicast(this, oIPAddr, NetworkDiscoveryProperties.DeviceNetwork_Search_Port, NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);

                // Kommunikation Geräte
                if (!oCommSearchNetwork.ChangeDeviceNetworkSettings(itfNetProp))
                {
                    // When the device does not accept the change, it is removed from the known
                    // devices instead of being updated, and false is returned.
                    KnownDevices_DeleteDevice(itfNetProp);
                    return false;
                }

                // The known-devices entry is updated only after the device has accepted the new
                // settings.
                KnownDevices_Update(itfNetProp);
            }
            catch (Exception ex)
            {
                // Every failure in this block, parse errors included, reaches the caller as a
                // DeviceException with the original as inner exception.
                throw new DeviceException(null, "Could not Change Network Settings at Device Service", ex);
            }

            return true;
        }

        #endregion

        #region Download new Firmware

        /// <summary>
        /// Change Firmware
        /// </summary>
        /// <param name="itfNetProp">
        /// Network properties to Device 
        /// </param>
        /// <returns>
        /// Setup OK
        /// </returns>
        public bool DeviceService_ChangeFirmware(IDevice_NetworkProperties itfNetProp)
        {
            if (itfNetProp == null)
            {
                return false;
            }

            // The same dialog class serves both firmware and add-in download. Here the third
            // argument is false; DeviceService_DownloadAddIn passes true. The result only reflects
            // whether the dialog closed with OK.
            Device_ChangeFirmware_Dlg oChangeFirmware_Dlg = new Device_ChangeFirmware_Dlg(itfNetProp, this, false);
            if (oChangeFirmware_Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Backup Firmware

        /// <summary>
        /// Backup Firmware
        /// </summary>
        /// <param name="itfNetProp">
        /// Network properties to Device 
        /// </param>
        /// <returns>
        /// Setup OK
        /// </returns>
        public bool DeviceService_BackupFirmware(IDevice_NetworkProperties itfNetProp)
        {
            if (itfNetProp == null)
            {
                return false;
            }

            // The result only reflects whether the backup dialog closed with OK.
            Device_BackupFirmware_Dlg oBackupFirmware_Dlg = new Device_BackupFirmware_Dlg(itfNetProp, this);
            if (oBackupFirmware_Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Download Addin

        /// <summary>
        /// Download Addin
        /// </summary>
        /// <param name="itfNetProp">
        /// Network properties to Device 
        /// </param>
        /// <returns>
        /// Setup OK
        /// </returns>
        public bool DeviceService_DownloadAddIn(IDevice_NetworkProperties itfNetProp)
        {
            if (itfNetProp == null)
            {
                return false;
            }

            // This is the add-in variant of the firmware dialog, selected by passing true.
            Device_ChangeFirmware_Dlg oChangeFirmware_Dlg = new Device_ChangeFirmware_Dlg(itfNetProp, this, true);
            if (oChangeFirmware_Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            return true;
        }

        #endregion
    }

    #endregion

    #region Help Provider

    /// <summary>
    /// Help Provider Implementation
    /// </summary>
    public partial class DeviceManager : System.Runtime.Serialization.ISerializable, IDeviceManager, IHelp_Provider
    {
        #region IHelp_Provider Members

        /// <summary>
        /// Returns the Help Host
        /// </summary>
        public IHelp_Host HelpHost
        {
            get
            {
                // The help host is taken from the multi-sequence's plug-in module, so it is null
                // as long as no multi-sequence is set.
                if (m_oMultiSequenz == null) { return null; }
                return m_oMultiSequenz.PlugInModule;
            }
        }

        /// <summary>
        /// adds an Object to the help support
        /// </summary>
        /// <param name="oObject">
        /// Object
        /// </param>
        public void AddHelpSupport(Object oObject)
        {
            // Registration goes through this class's own PlugInModule, not through HelpHost. Null
            // objects are ignored.
            if (PlugInModule != null && oObject != null)
            {
                PlugInModule.AddHelpSupport(oObject);
            }
        }

        /// <summary>
        /// removes an Object from the help support
        /// </summary>
        /// <param name="oObject">
        /// Object
        /// </param>
        public void RemoveHelpSupport(Object oObject)
        {
            // Removal needs the V0102 help host interface. A module without it only produces a
            // trace line, and the object stays registered.
            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 itfHelpHost = (this.PlugInModule as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102);
            if (itfHelpHost != null)
            {
                itfHelpHost.RemoveHelpSupport(oObject);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }
        }

        #endregion
    }

    #endregion

    #region Translation Provider

    /// <summary>
    /// Translation Provider Implementation
    /// </summary>
    public partial class DeviceManager : System.Runtime.Serialization.ISerializable, IDeviceManager, ITranslation_Provider
    {
        #region ITranslation_Provider Members

        /// <summary>
        /// returns the Translation_Host Interface
        /// </summary>
        public ITranslation_Host Translation_Host
        {
            // Returns the plug-in module itself, so Translation_Host is null exactly when
            // PlugInModule is.
            get { return PlugInModule; }
        }

        /// <summary>
        /// Translation to client language
        /// </summary>
        /// <param name="strID">
        /// Key
        /// </param>
        /// <returns>
        /// Translated string
        /// </returns>
        public string Translate(string strID)
        {
            // Without a plug-in module, the one-argument overload returns an empty string, not
            // null.
            if (PlugInModule != null)
            {
                return PlugInModule.Translate(strID);
            }

            return "";
        }

        /// <summary>
        /// Translation to client language
        /// </summary>
        /// <param name="strID">
        /// Key
        /// </param>
        /// <param name="strDefault">
        /// Default text
        /// </param>
        /// <returns>
        /// Translated string
        /// </returns>
        public string Translate(string strID, string strDefault)
        {
            // Falls back to strDefault when the key is null or there is no host. In the other
            // cases the one-argument overload is reached with a host present.
            if (strID == null) { return strDefault; }
            if (Translation_Host == null) { return strDefault; }

            string strTranslated = Translate(strID);
            // Only null from the host counts as missing and is traced. An empty string from the
            // host is returned as it is.
            if (strTranslated == null)
            {
                System.Diagnostics.Trace.WriteLine("Translate: String not found " + strID);
                return strDefault;
            }

            return strTranslated;
        }

        #endregion
    }

    #endregion

    #region MultixSequenz redirected Properties
    
    /// <summary>
    /// MultixSequenz redirected Properties
    /// </summary>
    public partial class DeviceManager : System.Runtime.Serialization.ISerializable, IDeviceManager
    {
        #region IDeviceManager
        
        /// <summary>
        /// Returns the Executing Assembly Version
        /// </summary>
        public System.Version ExecutingAssemblyVersion
        {
            get
            {
                // Null is returned when either the multi-sequence or its plug-in module is
                // missing.
                if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
                {
                    return m_oMultiSequenz.PlugInModule.ExecutingAssemblyVersion;
                }

                return null;
            }
        }

        #endregion

        #region IPlugInModule_Base

        /// <summary>
        /// Returns the Project Path
        /// </summary>
        public string ProjectPath
        {
            get
            {
                if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
                {
                    return m_oMultiSequenz.PlugInModule.ProjectPath;
                }

                // The path properties return an empty string instead of null when the module chain
                // is missing.
                return "";
            }
        }

        /// <summary>
        /// Returns the Plugin root path
        /// </summary>
        public string FamilyPath
        {
            get
            {
                if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
                {
                    return m_oMultiSequenz.PlugInModule.FamilyPath;
                }

                return "";
            }
        }

        #endregion

    }

    #endregion

    #region RecordControl
    
    /// <summary>
    /// RecordControl
    /// </summary>
    partial class DeviceManager : System.Runtime.Serialization.ISerializable, IDeviceManager
    {
        #region Methods (common)

        /// <summary>
        /// Eine Resync von RecordControl mit NetworkState und den Status in den einzelnen
        /// Geräten wird veranlaßt.
        /// </summary>
        /// <param name="eMonitoringMode">
        /// Monitoring Mode
        /// </param>
        public void RecordControl_ReSyncWithNetworkState(eDevice_RecordMode eMonitoringMode)
        {
            // The matching End trace is written only for Online and for network states not handled
            // here. The other paths return earlier.
            System.Diagnostics.Trace.WriteLine("$$$ RecordControl_ReSyncWithNetworkState() Begin");

            // Offline and Empty always reset to record mode and status Inactive and keep the
            // monitoring mode passed in. A network state not listed here changes nothing.
            switch (NetworkState)
            {
                case eDeviceManager_NetworkState.Offline:
                case eDeviceManager_NetworkState.Empty:
                    // All three values are passed with true flags, so mode, monitoring mode and
                    // status are all applied together.
                    RecordControl_ChangeRun(
                        true, eDevice_RecordMode.Inactive,
                        true, eMonitoringMode,
                        true, eRecordControl_RecordStatus.Inactive);
                    // Returns before the End trace line.
                    return;

                case eDeviceManager_NetworkState.Online:
                    MultiSequenz oMultiSeq = MultiSequenz;
                    // Without a multi-sequence, nothing is applied and the current record-control
                    // state is left as it is.
                    if (oMultiSeq == null)
                    {
                        return;
                    }

                    // The sequence count is read once. All three loops below use this count.
                    int iMaxSeqList = oMultiSeq.SingleSequenzList.Count;

                    // Defaults
                    eDevice_RecordMode eRecordMode = RecordControl_RecordMode;
                    // The current values are the defaults. If all devices are online but their
                    // modes or statuses differ, or a status is negative, these same values are
                    // applied again unchanged.
                    eRecordControl_RecordStatus eRecordStatus = RecordControl_RecordStatus;

                    // Check
                    int i;
                    SingleSequenz oSingleSeq;
                    IDevice oDevice;
                    // Sequences without a device are skipped in every loop and never make the
                    // devices count as offline.
                    bool bAllDevicesAreOnline = true;
                    for (i = 0; i < iMaxSeqList; i++)
                    {
                        oSingleSeq = oMultiSeq.SingleSequenzList[i];
                        oDevice = oSingleSeq.Device;
                        if (oDevice != null)
                        {
                            // A device counts as online only if it reports DeviceOnline and its
                            // status is OK_Online.
                            if (!oDevice.DeviceOnline ||
                                oDevice.DeviceStatus != eDevice_DeviceStatus.OK_Online)
                            {
                                bAllDevicesAreOnline = false;
                            }
                        }
                    }

                    bool bAllRecordModesAreEqual = true;
                    // -1 marks "no mode read yet". The reference mode is taken from the first
                    // sequence that has a device; every later device is compared with it.
                    eDevice_RecordMode eRun = (eDevice_RecordMode)(-1);
                    bool bRefModeSet = false;
                    // Modes are compared only when every device is online. Otherwise the result is
                    // Inactive/Inactive regardless.
                    if (bAllDevicesAreOnline)
                    {
                        for (i = 0; i < iMaxSeqList; i++)
                        {
                            oSingleSeq = oMultiSeq.SingleSequenzList[i];
                            oDevice = oSingleSeq.Device;
                            if (oDevice != null)
                            {
                                if (!bRefModeSet)
                                {
                                    eRun = oDevice.RecordMode;
                                    bRefModeSet = true;
                                }
                                else
                                {
                                    if (eRun != oDevice.RecordMode)
                                    {
                                        bAllRecordModesAreEqual = false;
                                    }
                                }
                            }
                        }
                    }

                    bool bAllDeviceStatusAreEqual = true;
                    // Starts at NotAvailable and is replaced by the status of the first device
                    // found. Example: statuses Recording, Recording, Recorded clear
                    // bAllDeviceStatusAreEqual, so the current state is kept.
                    eDevice_RecordStatus_V0101 eRunStatus = eDevice_RecordStatus_V0101.NotAvailable;
                    bool bRefStatusSet = false;
                    // Set when any device reports a negative record status. This blocks the
                    // mapping below even when all statuses are equal.
                    bool bSomeDevicesAreOutOfRunRange = false;

                    if (bAllDevicesAreOnline)
                    {
                        if (bAllRecordModesAreEqual)
                        {
                            for (i = 0; i < iMaxSeqList; i++)
                            {
                                oSingleSeq = oMultiSeq.SingleSequenzList[i];
                                oDevice = oSingleSeq.Device;
                                // Devices implementing IDevice_V0101 are compared by
                                // RecordStatus_V0101. Other devices have their RecordStatus cast
                                // into the same V0101 enum, so both kinds can be compared with
                                // each other.
                                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_V0101 itfDevice = oDevice as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_V0101;
                                if (itfDevice != null)
                                {
                                    if (!bRefStatusSet)
                                    {
                                        eRunStatus = itfDevice.RecordStatus_V0101;
                                        bRefStatusSet = true;
                                    }
                                    else
                                    {
                                        if (eRunStatus != itfDevice.RecordStatus_V0101)
                                        {
                                            bAllDeviceStatusAreEqual = false;
                                        }
                                    }
                                    if (itfDevice.RecordStatus_V0101 < 0)
                                    {
                                        bSomeDevicesAreOutOfRunRange = true;
                                    }
                                }
                                else if (oDevice != null)
                                {
                                    if (!bRefStatusSet)
                                    {
                                        eRunStatus = (eDevice_RecordStatus_V0101)oDevice.RecordStatus;
                                        bRefStatusSet = true;
                                    }
                                    else
                                    {
                                        if (eRunStatus != (eDevice_RecordStatus_V0101)oDevice.RecordStatus)
                                        {
                                            bAllDeviceStatusAreEqual = false;
                                        }
                                    }
                                    if (oDevice.RecordStatus < 0)
                                    {
                                        bSomeDevicesAreOutOfRunRange = true;
                                    }
                                }
                            }
                        }
                    }

                    // The outcome is decided as follows. A device offline gives Inactive/Inactive.
                    // Differing modes or statuses, or a negative status, keep the defaults. Only
                    // equal, non-negative statuses are mapped through the switch below.
                    if (bAllDevicesAreOnline)
                    {
                        if (bAllRecordModesAreEqual)
                        {
                            if (bAllDeviceStatusAreEqual && !bSomeDevicesAreOutOfRunRange) // OK State
                            {
                                // All devices share this mode, so it becomes the overall record
                                // mode.
                                eRecordMode = eRun;

                                switch (eRunStatus)
                                {
                                    case eDevice_RecordStatus_V0101.Ready_NoDataAvailable:
                                    case eDevice_RecordStatus_V0101.Error:

                                        // Ready-without-data and Error both map to Inactive and
                                        // restart the initialization time that
                                        // RecordControl_InitializationDateTime returns.
                                        eRecordStatus = eRecordControl_RecordStatus.Inactive;

                                        lock (m_oRecordControl_ThreadLock)
                                        {
                                            // Written under the same lock that the property getter
                                            // uses, so a reader never sees a half-written value.
                                            m_oRecordControl_InitializationStartDateTime = System.DateTime.Now;
                                        }

                                        break;

                                    case eDevice_RecordStatus_V0101.Initializing:
                                    case eDevice_RecordStatus_V0101.RecordCtrl_Waiting:
                                    case eDevice_RecordStatus_V0101.RecordCtrl_Recording:
                                    case eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued:
                                    case eDevice_RecordStatus_V0101.Downloading:

                                        // Every state from initializing through downloading means
                                        // that control is waiting for a record to finish.
                                        eRecordStatus = eRecordControl_RecordStatus.Wait_RecordRecorded;
                                        break;

                                    case eDevice_RecordStatus_V0101.RecordCtrl_Recorded:

                                        // Once the devices report that a record is finished,
                                        // control waits for it to be stopped.
                                        eRecordStatus = eRecordControl_RecordStatus.Wait_RecordStopped;
                                        break;

                                    default:
                                        // Any status not listed, for example NotAvailable, is
                                        // treated as Inactive.
                                        eRecordStatus = eRecordControl_RecordStatus.Inactive;
                                        break;
                                }
                            }
                        }
                    }
                    else 
                    {
                        // default
                        eRecordMode = eDevice_RecordMode.Inactive;
                        // Reached when at least one device is not online.
                        eRecordStatus = eRecordControl_RecordStatus.Inactive;
                    }

                    // Apply
                    RecordControl_ChangeRun
                        (true, eRecordMode,
                        true, eMonitoringMode,
                        true, eRecordStatus);
                    // The mode and status chosen above are applied together with the monitoring
                    // mode passed in.
                    break;
            }

            System.Diagnostics.Trace.WriteLine("$$$ RecordControl_ReSyncWithNetworkState() End");
        }

        /// <summary>
        /// Zeitpunkt der letzten Initialisierung
        /// </summary>
        public System.DateTime RecordControl_InitializationDateTime
        {
            get
            {
                System.DateTime dtResult;

                lock (m_oRecordControl_ThreadLock)
                {
                    // The value is copied inside the lock and returned after it, so the caller
                    // gets the value as the resync last wrote it.
                    dtResult = m_oRecordControl_InitializationStartDateTime;
                }
                return dtResult;
            }
        }

        #endregion

        #region Properties (client)

        /// <summary>
        /// Current Record Mode
        /// </summary>
        public eDevice_RecordMode RecordControl_RecordMode
        {
            get
            {
                eDevice_RecordMode eResult;

                lock (m_oRecordControl_ThreadLock)
                {
                    // Each record-control getter copies its field under
                    // m_oRecordControl_ThreadLock and returns the copy after the lock is released.
                    eResult = m_eRecordControl_DoRecordMode;
                }
                return eResult;
            }
        }

        /// <summary>
        /// Current Monitoring Mode
        /// </summary>
        public eDevice_RecordMode RecordControl_MonitoringMode
        {
            get
            {
                eDevice_RecordMode eResult;

                lock (m_oRecordControl_ThreadLock)
                {
                    // The monitoring mode is whatever the last RecordControl_ChangeRun applied,
                    // for example the value a resync passed through unchanged.
                    eResult = m_eRecordControl_DoMonitoringMode;
                }
                return eResult;
            }
        }

        /// <summary>
        /// Current Record Status
        /// </summary>
        public eRecordControl_RecordStatus RecordControl_RecordStatus
        {
            get
            {
                eRecordControl_RecordStatus eResult;

                lock (m_oRecordControl_ThreadLock)
                {
                    // The status is read under the same lock as the mode, but in a separate lock.
                    // Reading the two properties one after the other can therefore give values
                    // from different updates.
                    eResult = m_eRecordControl_DoRecordStatus;
                }
                return eResult;
            }
        }

        #endregion

    }

    #endregion
}
