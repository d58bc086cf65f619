/*
 * Connects to, checks and disconnects the camera devices that DeviceManager holds. A checking pass
 * logs each offline device in over a temporary TCP/IP communicator with its stored password, runs
 * the login script and disconnects again. Taking the network offline first warns the user if
 * recording is active, then runs SetNetworkOffline_Worker inside a ProgressWindow, which passes
 * ProcessData in and hands ProcessResult back. After a communication error,
 * ReconnectNetwork_AfterCommunicationError loops through the offline worker and
 * SetNetworkOnline_Worker until reconnecting succeeds or the user cancels. These paths share
 * m_bNetworkOnline, and Reset and Current share m_iDeviceEnumeratorPos.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    public partial class DeviceManager
    {
        /// <summary>
        /// Visits every device that is not online and opens a short TCP/IP session: password check,
        /// connect, login, login script, disconnect. Each step runs only if no earlier step set
        /// bErrorOccured, so the first failure skips the rest of that device's steps. The method
        /// returns true in every case, so callers cannot learn per-device outcomes from the return
        /// value.
        /// </summary>
        private bool SetNetworkOnline_CheckAssemblyVersion()
        {
            // Count and DeviceFromIndex walk the managed devices by index; null entries are
            // skipped.
            for (int iDevice = 0; iDevice < Count; iDevice++)
            {
                IDevice oDevice = null;
                oDevice = DeviceFromIndex(iDevice);
                if (oDevice != null)
                {
                    // Devices that are already online are left alone; only offline ones get the
                    // check session.
                    if (!oDevice.DeviceOnline)
                    {
                        bool bErrorOccured = false;
                        // The header names the device, and each failure below appends one "  - "
                        // line to it.
                        string strErrorText = String.Format(PlugInModule.Translate("DeviceManager.ConnectErr4", "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"), oDevice.GetDisplayName());
                        DeviceManager_Communicator_TCPIP oDevice_TCPIP_Communicator = null;
                        // A null or empty password stops the check for this device before any
                        // connection is tried, because Send_Login needs these bytes.
                        byte[] abyData = GetDevicePassword(oDevice);
                        if (abyData == null || abyData.Length == 0)
                        {
                            bErrorOccured = true;
                            strErrorText += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
                        }
                        if (!bErrorOccured)
                        {
                            // Only network type 1 creates a TCP/IP communicator. For any other
                            // type the communicator stays null, every later step is skipped, and
                            // no error is recorded.
                            int iNetworkType = oDevice.NetworkType;
                            switch (iNetworkType)
                            {
                                case 1:
                                    try
                                    {
                                        // The constructor can throw when the device's IP address
                                        // or data port is invalid; that case is reported with the
                                        // ConnectErr8 text.
                                        oDevice_TCPIP_Communicator = new DeviceManager_Communicator_TCPIP(this, oDevice);
                                    }
                                    catch (System.Exception ExceptionFromTCPIP)
                                    {
                                        Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion konnte DeviceManager_Communicator_TCPIP nicht erzeugen" + ExceptionFromTCPIP.Message);
                                        bErrorOccured = true;
                                        strErrorText += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                                    }
                                    break;
                            }
                        }
                        // Connect can fail by returning false or by throwing; both paths call
                        // DisConnect so no half-open connection is left behind.
                        if (!bErrorOccured && oDevice_TCPIP_Communicator != null)
                        {
                            try
                            {
                                if (!oDevice_TCPIP_Communicator.Connect())
                                {
                                    bErrorOccured = true;
                                    strErrorText += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                                    oDevice_TCPIP_Communicator.DisConnect();
                                }
                            }
                            catch (System.Exception ExceptionFromTCPIP)
                            {
                                // The DisConnect in the catch has its own empty catch, so a second
                                // failure cannot escape the loop and stop the remaining devices.
                                try
                                {
                                    oDevice_TCPIP_Communicator.DisConnect();
                                }
                                catch
                                {
                                }
                                Trace.WriteLine("AddDevice_Worker konnte kein Connect ausführen" + ExceptionFromTCPIP.Message);
                                bErrorOccured = true;
                                strErrorText += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                            }
                        }
                        
                        // Login sends the stored password bytes; the catch below sorts rejections
                        // by exception type and flag.
                        if (!bErrorOccured && oDevice_TCPIP_Communicator != null)
                        {
                            try
                            {
                                oDevice_TCPIP_Communicator.Send_Login(abyData);
                            }
                            catch (System.Exception ExceptionFromTCPIP)
                            {
                                bErrorOccured = true;
                                // SecurityException_V0101 is tested before SecurityException, and
                                // only this branch handles IsDeviceInUse. A security exception
                                // with none of the flags set adds no text but still marks the
                                // device as failed.
                                if (ExceptionFromTCPIP is SecurityException_V0101)
                                {
                                    SecurityException_V0101 expSecurity_V0101 = (SecurityException_V0101)ExceptionFromTCPIP;
                                    if (expSecurity_V0101.IsPasswordTimeout)
                                    {
                                        Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion() konnte nicht ausführen" + ExceptionFromTCPIP.Message);
                                        strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                                    }
                                    else if (expSecurity_V0101.IsInvalidPassword)
                                    {
                                        Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion() ungültiges Passwort" + ExceptionFromTCPIP.Message);
                                        // A rejected password is removed from the known-devices
                                        // store, so a later attempt does not resend the same wrong
                                        // password.
                                        KnownDevices_DeleteDevicePassword(oDevice);
                                        strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                                    }
                                    else if (expSecurity_V0101.IsDeviceInUse)
                                    {
                                        Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion() Gerät ist momentan bereits verbunden" + ExceptionFromTCPIP.Message);
                                        strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                                    }
                                    try
                                    {
                                        // After a security rejection the special
                                        // DisConnect_AfterSecurityException is used instead of
                                        // DisConnect. Its own failure is only traced.
                                        oDevice_TCPIP_Communicator.DisConnect_AfterSecurityException();
                                    }
                                    catch (System.Exception ExceptionFromTCPIP_inner)
                                    {
                                        Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + ExceptionFromTCPIP_inner.Message);
                                    }
                                    // Clearing the communicator also blocks the login-script step
                                    // below, alongside bErrorOccured.
                                    oDevice_TCPIP_Communicator = null;
                                }
                                else if (ExceptionFromTCPIP is SecurityException)
                                {
                                    SecurityException exp = (SecurityException)ExceptionFromTCPIP;
                                    if (exp.IsPasswordTimeout)
                                    {
                                        Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion() konnte nicht ausführen" + ExceptionFromTCPIP.Message);
                                        strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                                    }
                                    else if (exp.IsInvalidPassword)
                                    {
                                        Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion() ungültiges Passwort" + ExceptionFromTCPIP.Message);
                                        KnownDevices_DeleteDevicePassword(oDevice);
                                        strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                                    }
                                    try
                                    {
                                        oDevice_TCPIP_Communicator.DisConnect_AfterSecurityException();
                                    }
                                    catch (System.Exception ExceptionFromTCPIP_inner)
                                    {
                                        Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + ExceptionFromTCPIP_inner.Message);
                                    }
                                    oDevice_TCPIP_Communicator = null;
                                }
                                else
                                {
                                    // Any other exception counts as a communication problem; the
                                    // plain DisConnect is used because the device did not refuse
                                    // the login.
                                    strErrorText += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
                                    Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion Verbindungsschwierigkeiten" + ExceptionFromTCPIP.Message);
                                    try
                                    {
                                        oDevice_TCPIP_Communicator.DisConnect();
                                    }
                                    catch (System.Exception ExceptionFromTCPIP_inner)
                                    {
                                        Trace.WriteLine("AddDevice_Worker() DisConnect throw: " + ExceptionFromTCPIP_inner.Message);
                                    }
                                    oDevice_TCPIP_Communicator = null;
                                }
                            }
                        }
                        
                        if (!bErrorOccured && oDevice_TCPIP_Communicator != null)
                        {
                            // The watchdog is started only after a successful login and before the
                            // login script runs.
                            oDevice_TCPIP_Communicator.StartCommunicationWatchDog();
                            try
                            {
                                // ExecuteLoginScript gets no progress callback and 0L as its last
                                // argument; its string result is not used further here.
                                string strResult = ExecuteLoginScript(oDevice_TCPIP_Communicator, null, 0L);
                                try
                                {
                                    // The session exists only for this check, so it is closed
                                    // right after the script. The 200 ms pause follows the
                                    // disconnect, and a disconnect failure is ignored.
                                    oDevice_TCPIP_Communicator.DisConnect();
                                    Thread.Sleep(200);
                                }
                                catch
                                {
                                }
                                oDevice_TCPIP_Communicator = null;
                            }
                            catch (System.Exception ExceptionFromProgress)
                            {
                                // A failing login script still leads to a disconnect attempt, and
                                // the communicator reference is dropped.
                                bErrorOccured = true;
                                strErrorText += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr10", " PlugIn Daten konnten nicht vom Gerät geladen oder verarbeitet werden\r\n");
                                try
                                {
                                    oDevice_TCPIP_Communicator.DisConnect();
                                }
                                catch
                                {
                                }
                                oDevice_TCPIP_Communicator = null;
                                Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion konnte ExecuteLoginScript nicht ausführen" + ExceptionFromProgress.Message);
                            }
                        }

                    }

                }
            }
            // Reached after all devices are processed, whatever failed.
            return true;
        }

        /// <summary>
        /// Returns true when nothing was online or the worker reported that every device went
        /// offline. Returns false when the user declines a warning or the worker reports a failure.
        /// With bSilent true, no warning dialog is shown here and the worker shows no error box.
        /// </summary>
        public bool SetNetworkOffline(bool bSilent)
        {
            // The recording flag is cleared before any check, so it is also cleared when no device
            // is online or the user later answers No.
            MultiSequenz.SetRecordingFlag(false);
            bool bNoDeviceOnline = true;
            bool bRecordOrMonitorMode = false;
            bool bLiveRecordMode = false;
            // One scan collects three facts: is any device online, is any device recording or
            // monitoring (RecordMode not Inactive), and is any device in Live mode.
            for (int iDevice = 0; iDevice < Count; iDevice++)
            {
                IDevice oDevice = null;
                oDevice = DeviceFromIndex(iDevice);
                if (oDevice != null)
                {
                    if (oDevice.DeviceOnline)
                    {
                        bNoDeviceOnline = false;
                    }
                    if (oDevice.RecordMode != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Inactive)
                    {
                        bRecordOrMonitorMode = true;
                        if (oDevice.RecordMode == Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode.Live)
                        {
                            bLiveRecordMode = true;
                        }
                    }
                }
            }
            // With no device online there is nothing to disconnect. The worker is not started and
            // NetworkStateChanged is not raised.
            if (bNoDeviceOnline)
            {
                return true;
            }
            // Warnings appear only when a record mode is active and the call is not silent.
            // Answering No returns false before any device is touched.
            if (bRecordOrMonitorMode && !bSilent)
            {
                // In a non-live mode the network keeps recording on its own and the data can be
                // downloaded after reconnecting, so the warning only asks for confirmation.
                if (!bLiveRecordMode)
                {
                    string strMessage = PlugInModule.Translate("DeviceManager.DisconnectWarning1", "Die Aufnahmesteuerung befindet sich noch im Aufnahmemodus.\r\nWird das Netzwerk nun getrennt ohne die Aufnahme zu beenden,\r\nso führt das Kameranetzwerk eine autonome Aufnahme durch,\r\ndie nach Wiederverbindung mit Hilfe der Aufnahmesteuerung heruntergeladen werden kann.\r\n\r\nNetzwerk trotzdem trennen ?");
                    if (DialogResult.No == MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        return false;
                    }
                }
                else
                {
                    // If any device is in Live mode, this stronger warning is chosen: already
                    // recorded data is lost when the network is disconnected.
                    string strMessage = PlugInModule.Translate("DeviceManager.DisconnectWarning2", "Die Aufnahmesteuerung befindet sich noch im Live-Aufnahmemodus.\r\nWird das Netzwerk nun getrennt ohne die Aufnahme zu beenden, so gehen die bereits aufgenommenen Daten verloren.\r\n\r\nNetzwerk trotzdem trennen ?");
                    if (DialogResult.No == MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        return false;
                    }
                }
            }
            ProgressWindow oPW = new ProgressWindow(this, this);
            oPW.Text = Translate("CommonTitle.Disonnecting", "Trenne...");
            oPW.AllowAbort = false;
            // bSilent travels to SetNetworkOffline_Worker through ProcessData, where it controls
            // whether the error box is shown.
            oPW.ProcessData = bSilent;
            // The worker runs on its own thread under the progress window with abort disabled.
            // ProcessResult is read right after this call, so the result is whatever the worker
            // last stored through the callback.
            oPW.StartThread_DoWork(new DelegateProgressWindowThread(SetNetworkOffline_Worker), System.Threading.ThreadPriority.Normal, "SetNetworkOffline_Worker");
            // NetworkStateChanged is raised once the worker call returns, whether or not every
            // device went offline.
            NetworkStateChanged_Raise(this, null);
            // A ProcessResult that is not a bool, for example null, is reported as false.
            if (oPW.ProcessResult is bool)
            {
                return (bool)oPW.ProcessResult;
            }
            return false;
        }
        /// <summary>
        /// Worker run by ProgressWindow, either from SetNetworkOffline or from the reconnect loop.
        /// It returns and stores in ProcessResult a bool that is true only if every device went
        /// offline without error. The finally block marks the network offline and ends the progress
        /// window, whatever happened before.
        /// </summary>
        private object SetNetworkOffline_Worker(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IProgressCallback itfProgressCallback, object oProcessData_SetNetworkOffline)
        {
            // false is stored in ProcessResult first, so a worker that stops early reports
            // failure.
            object oRetVal = false;
            if (itfProgressCallback != null)
            {
                itfProgressCallback.ProcessResult = oRetVal;
            }
            // The progress range gives 1000 units per device, matching the 1000L passed to
            // SetDeviceOffline. With 3 devices the bar runs from 0 to 3000, and lStep jumps
            // straight to that end.
            long lMaxPos = 1000 * Count;
            long lStep = lMaxPos;
            long lUpdate = 10L;
            if (lUpdate < 1L)
            {
                lUpdate = 1L;
            }
            try
            {
                Trace.WriteLine("SetNetworkOffline_Worker() starte Netzwerk offline gehen");
                // If ProcessData is not a bool, the worker behaves as silent and shows no error
                // box.
                bool bSilent = true;
                if (oProcessData_SetNetworkOffline is bool)
                {
                    bSilent = (bool)oProcessData_SetNetworkOffline;
                }
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.Begin(0L, lMaxPos);
                }
                string strErrorText = PlugInModule.Translate("DeviceManager.DisConnectErr1", "Beim Trennen des Netzwerkes traten folgende Fehler auf:\r\n\r\n");
                bool bAllDevicesOffline = true;
                // Each device is handled separately; a failure or exception on one device is
                // recorded and the loop goes on to the next.
                for (int iDevice = 0; iDevice < Count; iDevice++)
                {
                    IDevice oDevice = null;
                    oDevice = DeviceFromIndex(iDevice);
                    if (oDevice != null)
                    {
                        try
                        {
                            Trace.WriteLine("SetNetworkOffline_Worker() gehe offline mit Gerät : " + oDevice.DeviceName);
                            // A false return counts as an unclean disconnect with the
                            // DisConnectErr2 text.
                            if (!oDevice.SetDeviceOffline(itfProgressCallback, 1000L))
                            {
                                bAllDevicesOffline = false;
                                strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.DisConnectErr2", " konnte nicht ordnungsgemäß getrennt werden\r\n");
                            }
                        }
                        catch (System.Exception Exception)
                        {
                            Trace.WriteLine("SetNetworkOffline_Worker() Exception bei offline gehen mit Gerät : " + oDevice.DeviceName);
                            // Security exceptions are sorted as in the checking pass: a rejected
                            // password is deleted from the known devices, and only
                            // SecurityException_V0101 has a device-in-use case.
                            if (Exception is SecurityException_V0101)
                            {
                                SecurityException_V0101 expSecurity_V0101 = (SecurityException_V0101)Exception;
                                if (expSecurity_V0101.IsPasswordTimeout)
                                {
                                    Trace.WriteLine("SetNetworkOffline_Worker() konnte nicht ausführen" + Exception.Message);
                                    strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                                }
                                else if (expSecurity_V0101.IsInvalidPassword)
                                {
                                    Trace.WriteLine("SetNetworkOffline_Worker() ungültiges Passwort" + Exception.Message);
                                    KnownDevices_DeleteDevicePassword(oDevice);
                                    strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                                }
                                else if (expSecurity_V0101.IsDeviceInUse)
                                {
                                    Trace.WriteLine("SetNetworkOffline_Worker() Gerät ist momentan bereits verbunden" + Exception.Message);
                                    strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                                }
                            }
                            else if (Exception is SecurityException)
                            {
                                SecurityException exp = (SecurityException)Exception;
                                if (exp.IsPasswordTimeout)
                                {
                                    Trace.WriteLine("SetNetworkOffline_Worker() konnte nicht ausführen" + Exception.Message);
                                    strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                                }
                                else if (exp.IsInvalidPassword)
                                {
                                    Trace.WriteLine("SetNetworkOffline_Worker() ungültiges Passwort" + Exception.Message);
                                    KnownDevices_DeleteDevicePassword(oDevice);
                                    strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                                }
                            }
                            else
                            {
                                Trace.WriteLine("SetNetworkOffline_Worker() konnte bSetDeviceOffline nicht ausführen" + Exception.Message);
                                strErrorText += "  - " + oDevice.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.DisConnectErr2", " konnte nicht ordnungsgemäß getrennt werden\r\n");
                            }
                            // Every exception, including a security exception with no flag set,
                            // marks the overall result as failed.
                            bAllDevicesOffline = false;
                        }
                    }
                }
                // The result is stored through the callback before the error box is shown, so a
                // caller reading ProcessResult sees it even while the box is open.
                oRetVal = bAllDevicesOffline;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.StepTo(lStep);
                    itfProgressCallback.ProcessResult = oRetVal;
                }
                // The short pause lets the progress window show the final position before the
                // error box appears.
                System.Threading.Thread.Sleep(100);
                // The error box lists every failed device and appends advice to disconnect,
                // restart the devices and reconnect. Silent calls, such as the reconnect loop,
                // suppress it.
                if (!bAllDevicesOffline && !bSilent)
                {
                    strErrorText += PlugInModule.Translate("DeviceManager.Error_ToDo_Network", "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden");
                    MessageBox.Show(strErrorText, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch
            {
                Trace.WriteLine("SetNetworkOffline_Worker(): Overall Exception !");
                System.Threading.Thread.Sleep(100);
            }
            finally
            {
                // The network is marked offline even when some devices failed or an unexpected
                // exception occurred.
                m_bNetworkOnline = false;
                Trace.WriteLine("SetNetworkOffline_Worker(): Beende Progres Bar und damit den modalen dialog");
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.StepTo(lStep);
                    itfProgressCallback.ProcessResult = oRetVal;
                    // End must be called on every path; the ProgressWindow waits for it to close
                    // its dialog.
                    itfProgressCallback.End();
                    System.Threading.Thread.Sleep(100);
                }
            }
            Trace.WriteLine("SetNetworkOffline_Worker(): return");
            return oRetVal;
        }
        /// <summary>
        /// Number of successful reconnects after communication errors. It is incremented only when
        /// the reconnect loop gets a true result from SetNetworkOnline_Worker.
        /// </summary>
        public int ReconnectNetwork_AfterCommunicationError_Count
        {
            get
            {
                int iRetVal = 0;
                // The counter is read under a lock on this DeviceManager instance.
                lock (this)
                {
                    iRetVal = m_iReconnectNetwork_AfterCommunicationError_Count;
                }
                return iRetVal;
            }
        }
        /// <summary>
        /// Rebuilds the network after a communication error: it stops recording, then repeatedly
        /// disconnects, waits and reconnects until a reconnect succeeds. Returns false only when
        /// the user cancels one of the waits; every other path returns true, including a nested
        /// call or an exception inside the try.
        /// </summary>
        public bool ReconnectNetwork_AfterCommunicationError(DeviceManager_EventArgs oDeviceManager_EventArgs)
        {
            // A call that arrives while another reconnect is running returns true at once, so
            // repeated error events do not start parallel reconnect loops.
            if (m_bProcessingReconnectNetwork)
            {
                return true;
            }
            // Set before the try so that the finally block resets it on every exit, including the
            // early returns.
            m_bProcessingReconnectNetwork = true;
            try
            {
                // Decides whether to skip the reconnect when the network counts as online and
                // CheckNetworkCommunicationError returns true. This exit returns before the
                // control update at the end.
                if (NetworkState == eDeviceManager_NetworkState.Online && CheckNetworkCommunicationError())
                {
                    return true;
                }
                //Auslöser bestimmen
                string strReconnectMessage = "";
                // Builds a short trigger tag for the message. For example, device "Cam1" failing
                // on the "MessageConnection" socket gives "(Cam1 [M])". Null event args give an
                // empty tag.
                if (oDeviceManager_EventArgs != null)
                {
                    strReconnectMessage += "(";
                    if (oDeviceManager_EventArgs.Device != null)
                    {
                        strReconnectMessage += oDeviceManager_EventArgs.Device.DeviceName;
                    }
                    // The socket name is taken from the Tag of the nested DeviceEventArgs; names
                    // other than the two known ones add no marker.
                    DeviceEventArgs oDeviceMessageEventArgs = oDeviceManager_EventArgs.Tag as DeviceEventArgs;
                    if (oDeviceMessageEventArgs != null)
                    {
                        string strSocketName = oDeviceMessageEventArgs.Tag as string;
                        if (strSocketName != null)
                        {
                            if (strSocketName == "MessageConnection")
                            {
                                strReconnectMessage += " [M]";
                            }
                            if (strSocketName == "DataConnection")
                            {
                                strReconnectMessage += " [D]";
                            }
                        }
                    }
                    strReconnectMessage += ")";
                }
                string strMessage = String.Format(PlugInModule.Translate("DeviceManager.Error_Communication_ReconnectMessage", "Die Kommunikation dem Kamera-Netzwerk ist gestört ({0}),&#13;Alle 10 Sekunden wird versucht das Kamera-Netzwerk wieder zu verbinden.&#13;Drücken Sie Abbrechen, um den Vorgang zu stoppen."), strReconnectMessage);

                // The modes are captured before recording is stopped. Of these, only the
                // monitoring mode is passed on after a successful reconnect.
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eRecordMode_before = RecordControl_RecordMode;
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_RecordMode eMonitorMode_before = RecordControl_MonitoringMode;
                eRecordControl_RecordStatus eRecordstatus_before = RecordControl_RecordStatus;
                // Recording is stopped and the recording flag cleared before the first disconnect,
                // so no recording runs during the reconnect rounds.
                RecordControl_Stop();
                this.MultiSequenz.SetRecordingFlag(false);

                // Each round is a 2-second notice, a silent disconnect, a 10-second wait that the
                // user can cancel, and a reconnect attempt. Rounds repeat until the reconnect
                // succeeds.
                bool bKeepTrying = true;
                while (bKeepTrying)
                {
                    //Info Darstellung
                    ProgressWindow oPW_Reconnect_info = new ProgressWindow(this, this);
                    oPW_Reconnect_info.Text = PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
                    oPW_Reconnect_info.InfoText = strMessage;
                    oPW_Reconnect_info.DialogResult = DialogResult.OK;
                    oPW_Reconnect_info.AllowAbort = false;
                    // The first 2-second notice has abort disabled; the DialogResult check below
                    // still returns false if the window reports anything other than OK.
                    oPW_Reconnect_info.StartThread_DoSleep(2000L);
                    // Returning here skips NetworkStateChanged and the control update; the finally
                    // block still clears the reentrancy flag.
                    if (oPW_Reconnect_info.DialogResult != System.Windows.Forms.DialogResult.OK)
                    {
                        //Abbrechen gedrückt
                        return false;
                    }

                    //Netzwerk trennen
                    ProgressWindow oProgressWindow_SetNetworkOffline = new ProgressWindow(this, this);
                    oProgressWindow_SetNetworkOffline.Text = PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
                    oProgressWindow_SetNetworkOffline.InfoText = strMessage;
                    oProgressWindow_SetNetworkOffline.AllowAbort = false;
                    oProgressWindow_SetNetworkOffline.ProcessData = (object)true;    //bSilent von SetNetworkOffline_Worker() auf true setzen, damit die Verbindung immer getrennt wird
                    oProgressWindow_SetNetworkOffline.StartThread_DoWork(new DelegateProgressWindowThread(SetNetworkOffline_Worker), System.Threading.ThreadPriority.Normal, "SetNetworkOffline_Worker");
                    // The state is set offline even if the offline worker reported failures, so
                    // the reconnect that follows starts from a known offline state.
                    m_bNetworkOnline = false;

                    // Controls and device status listeners are refreshed so the UI shows the
                    // network as offline while waiting.
                    PlugInModule.UpdateControls();
                    DeviceStatusChanged_Raise(this, null);

                    //Info Darstellung
                    ProgressWindow oPW_Reconnect_info_2 = new ProgressWindow(this, this);
                    oPW_Reconnect_info_2.Text = PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
                    oPW_Reconnect_info_2.InfoText = strMessage;
                    oPW_Reconnect_info_2.DialogResult = DialogResult.OK;
                    oPW_Reconnect_info_2.AllowAbort = true;
                    // Only this 10-second wait allows abort, so it is the point where the user can
                    // cancel the reconnect loop.
                    oPW_Reconnect_info_2.StartThread_DoSleep(10000L);
                    if (oPW_Reconnect_info_2.DialogResult != System.Windows.Forms.DialogResult.OK)
                    {
                        //Abbrechen gedrückt
                        return false;
                    }
                    //Netzwerk verbinden
                    ProgressWindow oProgressWindow_SetNetworkOnline = new ProgressWindow(this, this);
                    oProgressWindow_SetNetworkOnline.Text = PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
                    oProgressWindow_SetNetworkOnline.InfoText = strMessage;
                    oProgressWindow_SetNetworkOnline.AllowAbort = false;
                    // SetNetworkOnline_Worker receives its settings as a two-item ArrayList in
                    // this order: the synchronisation type CompareAndRequestUser, then the flag
                    // that asks about successive time sync.
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eSynchronisationType eSynchronisationType_SetNetworkOnline = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eSynchronisationType.CompareAndRequestUser;
                    bool bAskSuccessiveTimeSync_SetNetworkOnline = true;
                    System.Collections.ArrayList oArrayList = new System.Collections.ArrayList();
                    oArrayList.Add(eSynchronisationType_SetNetworkOnline);
                    oArrayList.Add(bAskSuccessiveTimeSync_SetNetworkOnline);
                    oProgressWindow_SetNetworkOnline.ProcessData = oArrayList;
                    oProgressWindow_SetNetworkOnline.StartThread_DoWork(new DelegateProgressWindowThread(SetNetworkOnline_Worker), System.Threading.ThreadPriority.Normal, "SetNetworkOnline_Worker");
                    // The cast assumes the online worker stores a bool. An exception from it is
                    // swallowed by the outer catch, and the method then returns true.
                    if ((bool)oProgressWindow_SetNetworkOnline.ProcessResult)
                    {
                        // The counter is raised only after a successful reconnect.
                        m_iReconnectNetwork_AfterCommunicationError_Count++;
                        Trace.WriteLine("ReconnectNetwork_AfterCommunicationError is calling RecordControl_ReSyncWithNetworkState");
                        m_bNetworkOnline = true;
                        // The network is marked online before the resync, so
                        // RecordControl_ReSyncWithNetworkState runs against the restored network
                        // with the monitoring mode saved before the error.
                        RecordControl_ReSyncWithNetworkState(eMonitorMode_before);
                        bKeepTrying = false;
                    }
                    else
                    {
                        // After a failed reconnect the state stays offline and the loop starts the
                        // next round with a new 2-second notice.
                        m_bNetworkOnline = false;
                        //nochmal versuchen
                    }
                }
                Trace.WriteLine("ReconnectNetwork_AfterCommunicationError is calling NetworkStateChanged_Raise");
                // Raised only after a successful reconnect; the cancel paths return before
                // reaching it.
                NetworkStateChanged_Raise(this, null);
            }
            catch 
            { 
            
            }
            finally
            {
                // Clearing the flag in finally lets the next communication error start a new
                // reconnect, whatever way this call ends.
                m_bProcessingReconnectNetwork = false;  
            }

            // Reached after a successful reconnect or after an exception swallowed by the catch;
            // both paths return true.
            PlugInModule.UpdateControls();
            return true;
        }

        /// <summary>
        /// Moves the device enumerator before the first item, so Current throws until the position
        /// is advanced to a valid index.
        /// </summary>
        public void Reset()
        {
            m_iDeviceEnumeratorPos = -1;
        }
        /// <summary>
        /// Returns the device at the enumerator position. The upper bound comes from
        /// m_oMultiSequenz.SingleSequenzList.Count, and DeviceFromIndex maps that position to a
        /// device.
        /// </summary>
        public object Current
        {
            get
            {
                // A position of -1, as after Reset, or one past the end throws
                // InvalidOperationException instead of returning null.
                if (m_iDeviceEnumeratorPos < 0 ||
                    m_iDeviceEnumeratorPos >= m_oMultiSequenz.SingleSequenzList.Count)
                {
                    throw new InvalidOperationException("Out of Bounds");
                }
                return DeviceFromIndex(m_iDeviceEnumeratorPos);
            }
        }
    }
}
