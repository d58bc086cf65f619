/*
 * Connects a device over the network and turns it into a registered device sequence, and closes or
 * removes such sequences again. AddDevice_Worker runs as a progress-window worker through fixed
 * stages: get the password, build a TCP/IP communicator, connect, log in, run the login script to
 * learn the device's plug-in assembly name, then drop that connection and initialize and open a
 * SingleSequenz for the assembly found under FamilyPath. Each stage runs only while the shared
 * bError flag is still false, and failures add lines to one message that is shown at the end.
 * DeleteDevice and CloseDevice find the matching sequence in m_oMultiSequenz.SingleSequenzList and
 * hand it to RemoveDevice. RemoveDevice runs CloseDevice_Worker in a ProgressWindow when the
 * device is online, then unregisters the sequence, raises the removal events and disposes it.
 */
using System;
using System.Diagnostics;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    partial class DeviceManager
    {
        #region ------------------------ DeviceManager Add/Delete Device ---------------------
        /// <summary>
        /// Worker with the same signature as CloseDevice_Worker; oProcessData must be an
        /// IDevice_NetworkProperties. It returns the opened SingleSequenz, or null when any stage
        /// fails, and mirrors that value into itfProgressCallback.ProcessResult.
        /// </summary>
        private object AddDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
        {
            // Stays null until the open stage succeeds, so every failure path that does not assign
            // it still ends with a null result.
            object oReturn = null;
            // prüfe Syntax und laufe Script und lade dabei die PlugIn Daten vom Gerät
            // initialisiere PlugIn für das Gerät
            // gib dem Gerät die Netzwerkzulassung im Kommunikationsgeflecht

            // lies Aarten
            IDevice_NetworkProperties itfDevice_NetworkProperties = oProcessData as IDevice_NetworkProperties;
            if (itfDevice_NetworkProperties == null) 
            {
                // A wrong input type returns a boxed false instead of null, and it returns before
                // the try block, so Begin/End are never called on the callback and no message box
                // appears.
                return false;
            }
            oReturn = null;

            // teste itfProgressCallback
            if (itfProgressCallback != null)
            {
                // Cleared up front so the caller cannot read a result left over from an earlier
                // run if this one fails.
                itfProgressCallback.ProcessResult = null;
            }

            // max Progress Schritte
            const long lMaxStepps = 2000;
            // Progress gestartet

            bool bError = false;
            // Header line naming the device; each failing stage appends an indented item, and the
            // whole text is shown only if bError ends up true.
            string strErrorMessage = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr4", "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"),
                                                   itfDevice_NetworkProperties.GetDisplayName());
            // DeviceManager_Communicator_TCPIP bauen
            DeviceManager_Communicator_TCPIP oCommunicator = null;
            // Zeiger für gebaute Sequenz (für Rollback)
            SingleSequenz itfLocSingleSequenz = null;
            // Aktuelles Login Server
            string loc_strAsseblyName = "";
            try
            {
                // progress
                long lMaxNetworkProgressStepps = lMaxStepps;
                // The budgets handed out below add up to the maximum: five increments of 100 plus
                // 500 for the login script and 1000 for OpenDevicePlugIn give 2000, and
                // StepTo(2000) on success fills the bar anyway.
                long lProgressStart = lMaxNetworkProgressStepps;
                long lProgressIncrement = 100;
                if (lProgressIncrement < 1)
                {
                    lProgressIncrement = 1;
                }
                if (itfProgressCallback != null)
                {
                    // Begin must come before any Increment or SetInfoText, and the finally block
                    // pairs it with End on every path from here on.
                    itfProgressCallback.Begin(0, lMaxNetworkProgressStepps);
                    itfProgressCallback.Increment(lProgressIncrement);
                    itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText1", "Passwort ermitteln"));
                }

                // load device password (evtl. sweigend vom Anwender holen, wenn noch kein Passwort im DeviceManager stehen)
                Byte[] aPasswort = GetDevicePassword(itfDevice_NetworkProperties);
                // A null or empty password is an error at once; because every later stage checks
                // !bError, nothing is connected or loaded in that case.
                if (aPasswort == null || aPasswort.Length == 0)
                {
                    bError = true;
                    strErrorMessage += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
                }

                // init Transport
                if (!bError)
                {
                    // Only eTCPIP builds a communicator. Any other network type leaves
                    // oCommunicator null without setting bError, which skips connect, login and
                    // script, leaves the assembly name empty and so ends in the ConnectErr11
                    // branch further down.
                    eDevice_NetworkType eType = (eDevice_NetworkType)itfDevice_NetworkProperties.NetworkType;
                    switch (eType)
                    {
                        case eDevice_NetworkType.eTCPIP:
                            try
                            {
                                // progress
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.Increment(lProgressIncrement);
                                    itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText2", "Verbindung zu Gerät erstellen"));
                                }
                                // The constructor already takes the network properties, so a throw
                                // here is reported as invalid IP address or data port values
                                // rather than as a connection problem.
                                oCommunicator = new DeviceManager_Communicator_TCPIP(this, itfDevice_NetworkProperties);
                            }
                            catch (Exception err)
                            {
                                Trace.WriteLine("AddDevice_Worker() konnte Konstruktor DeviceManager_Communicator_TCPIP nicht ausführen" + err.Message);
                                bError = true;
                                strErrorMessage += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                            }
                            break;
                    }
                }

                // connect
                if (!bError && oCommunicator != null)
                {
                    try
                    {
                        // Connect reports failure either by returning false or by throwing; both
                        // paths call DisConnect and add the same ConnectErr8 text.
                        if (!oCommunicator.Connect())
                        {
                            bError = true;
                            strErrorMessage += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                            oCommunicator.DisConnect();
                        }
                    }
                    catch (Exception err)
                    {
                        // Wenn eine Exception geschmissen wurde, gilt der Device Manager als ungültig.
                        // Signalisiere dies dem Gerät
                        oCommunicator.DisConnect();
                        Trace.WriteLine("AddDevice_Worker() konnte kein Connect ausführen" + err.Message);
                        bError = true;
                        strErrorMessage += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                    }
                }

                // do Login
                if (!bError && oCommunicator != null)
                {
                    try
                    {
                        // The password bytes are sent once; there is no retry here, so every login
                        // failure ends this run.
                        oCommunicator.Send_Login(aPasswort);
                    }
                    catch (Exception err)
                    {
                        // Any login exception sets the error; the exception type and its flags
                        // only choose which text is appended and how the connection is torn down.
                        bError = true;
                        // passwortfehler auswerten
                        // ist das Password_TimeOut aktiv
                        if (err is SecurityException_V0101)
                        {
                            SecurityException_V0101 oSecErr = (SecurityException_V0101)err;
                            // The password-timeout text is checked before the invalid-password
                            // one, so an exception with both flags set produces only the timeout
                            // message and keeps the stored password.
                            if (oSecErr.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker()() konnte nicht ausführen" + err.Message);
                                strErrorMessage = strErrorMessage +
                                                  "  - " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }
                            else if (oSecErr.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker()() ungültiges Passwort" + err.Message);
                                // Only a rejected password drops the stored password for this
                                // device; timeout and device-in-use keep it because the password
                                // itself was not refused.
                                KnownDevices_DeleteDevicePassword(itfDevice_NetworkProperties);
                                strErrorMessage = strErrorMessage +
                                                  "  - " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }
                            else if (oSecErr.IsDeviceInUse)
                            {
                                // IsDeviceInUse is read only for SecurityException_V0101; the
                                // SecurityException branch below has no such case and adds no text
                                // for it.
                                Trace.WriteLine("AddDevice_Worker()() Gerät ist momentan bereits verbunden" + err.Message);
                                strErrorMessage = strErrorMessage +
                                                  "  - " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                            }
                            try
                            {
                                // Security failures close through
                                // DisConnect_AfterSecurityException instead of DisConnect; a throw
                                // from it is only traced so the message built above is not lost.
                                oCommunicator.DisConnect_AfterSecurityException();
                            }
                            catch (Exception err2)
                            {
                                Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + err2.Message);
                            }
                        }
                        else if (err is SecurityException)
                        {
                            // Same classification as the branch above, for the other security
                            // exception type.
                            SecurityException oSecErr = (SecurityException)err;
                            // ist das Password_TimeOut aktiv
                            if (oSecErr.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker()() konnte nicht ausführen" + err.Message);
                                strErrorMessage = strErrorMessage +
                                                  "  - " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }
                            else if (oSecErr.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker()() ungültiges Passwort" + err.Message);
                                KnownDevices_DeleteDevicePassword(itfDevice_NetworkProperties);
                                strErrorMessage = strErrorMessage +
                                                  "  - " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }
                            try
                            {
                                oCommunicator.DisConnect_AfterSecurityException();
                            }
                            catch (Exception err2)
                            {
                                Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + err2.Message);
                            }
                        }
                        else
                        {
                            // Any other exception counts as a communication failure and closes
                            // with a plain DisConnect.
                            strErrorMessage = strErrorMessage +
                                              "  - " +
                                              PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
                            // kein TimeOut Fehler wie erwartet
                            Trace.WriteLine("AddDevice_Worker() Verbindungsschwierigkeiten" + err.Message);
                            try
                            {
                                oCommunicator.DisConnect();
                            }
                            catch (Exception err2)
                            {
                                Trace.WriteLine("AddDevice_Worker() DisConnect throw: " + err2.Message);
                            }
                        }
                        // Clearing the communicator here also makes every later stage's
                        // oCommunicator != null test fail, on top of bError.
                        oCommunicator = null;
                    }
                }

                // start cw
                if (!bError && oCommunicator != null)
                {
                    // The watchdog starts only after a successful login, on a connection that the
                    // script stage below then closes.
                    oCommunicator.StartCommunicationWatchDog();
                }


                // Login - Ausführen vom Skript für das Hauptmenu: 
                //  -0. B-Tree auslesen -> Schlaufenzahl1, Speicher
                //  -1. DeviceFamilyIdentification auslesen -> assemblyName
                //  -2. für i= 0..Schlaufenzahl1
                //      Device_InfoBTree Key auslesen je index -> davon jeweils der DeviceAssemblyName auslesen
                //      String merken
                //  -3. für i= 0..Schlaufenzahl1
                //      wenn i== DeviceFamilyIdentification
                //         -> ExecuteScript aufrufen -> DeviceAssemblyName wird in assemblyName abgelegt
                //      wenn kleiner Device_InfoBTree[Index=i]->DeviceAssemblyName  -> ExecuteScript aufrufen
                if (!bError && oCommunicator != null)
                {
                    // ExecuteLoginScript gets a budget of 5 × 100 = 500 steps and returns the
                    // plug-in assembly name read from the device; an exception marks the plug-in
                    // data as not loadable.
                    try
                    {
                        // progress
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.Increment(lProgressIncrement);
                            itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText3", "PlugIn Daten von Gerät Laden"));
                        }

                        // starte Runtime des PlugInImplementationt-Scripts
                        loc_strAsseblyName = ExecuteLoginScript(oCommunicator,
                                                                itfProgressCallback,
                                                                lProgressIncrement * 5);
                    }
                    catch (Exception err)
                    {
                        // Wenn ein TimeOut ausgelöst wurde, gilt der Device Manager als ungültig.
                        // Signalisiere dies dem Gerät
                        bError = true;
                        strErrorMessage = strErrorMessage +
                                          "  - " +
                                          PlugInModule.Translate("DeviceManager.ConnectErr10", " PlugIn Daten konnten nicht vom Gerät geladen oder verarbeitet werden\r\n");
                        Trace.WriteLine("AddDevice_Worker() konnte ExecuteLoginScript nicht ausführen" + err.Message);
                    }
                    // schließe alle Daten
                    try
                    {
                        // The communicator is closed whether the script worked or not, since it
                        // was only used to read the plug-in data; close errors are ignored and the
                        // 200 ms pause runs before the later stages start.
                        oCommunicator.DisConnect();
                        System.Threading.Thread.Sleep(200);
                    }
                    catch { }
                    oCommunicator = null;
                }

                // do assembly load and create sequenz
                if (!bError)
                {
                    // teste ob AssemblyName gefunden wurde
                    System.IO.FileInfo fileInfoDevicePlugIn = new System.IO.FileInfo(FamilyPath + loc_strAsseblyName + ".dll");
                    // The file path is built before this check; with a null name, C# string
                    // concatenation treats it as empty, so FamilyPath + ".dll" is tested but
                    // rejected by the length check. The name must be non-empty and the DLL must
                    // exist.
                    if (loc_strAsseblyName != null && loc_strAsseblyName.Length > 0 && fileInfoDevicePlugIn.Exists)
                    {
                        // progress
                        if (itfProgressCallback != null)
                        {
                            // A new SingleSequenz is built on m_oMultiSequenz and
                            // InitializeDevicePlugIn receives this manager, the device command
                            // delegate and the network properties; if it returns false the new
                            // sequence is disposed at once.
                            itfProgressCallback.Increment(lProgressIncrement);
                            itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText4", "PlugIn Daten verarbeiten"));
                        }
                        // starte Task der das PlugInImplementation-Script starten soll
                        itfLocSingleSequenz = new SingleSequenz(m_oMultiSequenz);
                        // benutze den DeviceManager als ProgressCallback
                        if (!itfLocSingleSequenz.InitializeDevicePlugIn(loc_strAsseblyName, this, m_Delegate_DeviceCommand, itfDevice_NetworkProperties))
                        {
                            bError = true;
                            strErrorMessage = strErrorMessage +
                                              "  - " +
                                              PlugInModule.Translate("DeviceManager.ConnectErr12", " PlugIn Daten des Gerätes konnten nicht initialisiert werden\r\n");
                            Trace.WriteLine("AddDevice_Worker() konnte bInitializeDevicePlugIn nicht ausführen");
                            itfLocSingleSequenz.Dispose();
                        }
                    }
                    else
                    {
                        // Script fehlgeschlagen, d.h. es konnte kein Gerät ermittelt werden
                        bError = true;
                        // Also reached when no script ran at all, for example for a network type
                        // other than TCP/IP, since the assembly name is then still empty.
                        strErrorMessage = strErrorMessage + PlugInModule.Translate("DeviceManager.ConnectErr11", " PlugIn Daten des Gerätes konnten nicht erstellt werden:\r\n\r\n - Daten konnten nicht empfangen werden\r\n - Daten konnten nicht geschrieben werden\r\n - Daten sind ungültig\r\n");
                        Trace.WriteLine("AddDevice_Worker() ExecuteLoginScript enthält keine AssemblyName oder konnte nicht ausgeführt werden");
                        oReturn = null;
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.ProcessResult = null;
                        }
                    }
                }


                // Open
                if (!bError && itfLocSingleSequenz != null)
                {
                    try
                    {
                        // OpenDevicePlugIn reuses the same password bytes and gets a budget of 10
                        // × 100 = 1000 steps; only a true return makes the sequence the result.
                        if (itfLocSingleSequenz.Device.OpenDevicePlugIn(aPasswort, itfProgressCallback, lProgressIncrement * 10))
                        {
                            // progress
                            if (itfProgressCallback != null)
                            {
                                itfProgressCallback.Increment(lProgressIncrement);
                                itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText5", "Gerät in Netzwerk aufnehmen"));
                            }
                            // The device takes the network name from the module of m_oMultiSequenz
                            // and the NetworkID from PlugInModule.
                            itfLocSingleSequenz.Device.SetNetworkName(m_oMultiSequenz.PlugInModule.NetworkName, PlugInModule.NetworkID);
                            oReturn = itfLocSingleSequenz;
                            // setze Progress
                            if (itfProgressCallback != null)
                            {
                                // The result is set on the callback as well as in oReturn, so a
                                // caller reading ProcessResult sees the sequence.
                                itfProgressCallback.ProcessResult = itfLocSingleSequenz; 
                                itfProgressCallback.StepTo(lMaxNetworkProgressStepps);
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                        else
                        {
                            // A false return is a plain failure; the "  > " prefix marks
                            // open-stage items apart from the "  - " items of the connect stages.
                            bError = true;
                            strErrorMessage = strErrorMessage + "  > " +
                                              PlugInModule.Translate("DeviceManager.ConnectErr13", " PlugIn Verbindung zu Gerät schlug fehl\r\n");
                            // Rollback: Sequenz freigeben
                            itfLocSingleSequenz.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        // Same error classification as at login, but without
                        // DisConnect_AfterSecurityException; the cleanup below works on the
                        // sequence instead of the communicator.
                        bError = true;
                        // passwortfehler auswerten
                        if (err is SecurityException_V0101)
                        {
                            SecurityException_V0101 oSecErr = (SecurityException_V0101)err;
                            // ist das Password_TimeOut aktiv
                            if (oSecErr.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker() konnte nicht ausführen" + err.Message);
                                strErrorMessage = strErrorMessage +
                                                  "  > " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }
                            else if (oSecErr.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker() ungültiges Passwort" + err.Message);
                                KnownDevices_DeleteDevicePassword(itfDevice_NetworkProperties);
                                strErrorMessage = strErrorMessage +
                                                  "  > " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }
                            else if (oSecErr.IsDeviceInUse)
                            {
                                Trace.WriteLine("AddDevice_Worker() Gerät ist momentan bereits verbunden" + err.Message);
                                strErrorMessage = strErrorMessage +
                                                  "  > " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                            }
                        }
                        else if (err is SecurityException)
                        {
                            SecurityException oSecErr = (SecurityException)err;
                            // ist das Password_TimeOut aktiv
                            if (oSecErr.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker() konnte nicht ausführen" + err.Message);
                                strErrorMessage = strErrorMessage +
                                                  "  > " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }
                            else if (oSecErr.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker() ungültiges Passwort" + err.Message);
                                KnownDevices_DeleteDevicePassword(itfDevice_NetworkProperties);
                                strErrorMessage = strErrorMessage +
                                                  "  > " +
                                                  itfDevice_NetworkProperties.GetDisplayName() +
                                                  ":" +
                                                  PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }
                        }
                        else
                        {
                            strErrorMessage = strErrorMessage +
                                              "  > " +
                                              PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");

                            // kein TimeOut Fehler wie erwartet
                            Trace.WriteLine("AddDevice_Worker Verbindungsschwierigkeiten" + err.Message);
                        }

                        // Rollback des zuletzt hinzugefügten

                        //close device
                        try
                        {
                            // The device is disconnected only if it exists and reports itself
                            // online; any throw is swallowed so the list removal and handler
                            // detaching still happen.
                            if (itfLocSingleSequenz.Device != null && itfLocSingleSequenz.Device.DeviceOnline)
                            {
                                itfLocSingleSequenz.Device.DisConnect(itfProgressCallback, lMaxNetworkProgressStepps);
                            }
                        }
                        catch
                        {
                        }

                        // entferne Gerät aus dem Netzwerk
                        if (itfLocSingleSequenz != null)
                        {
                            // aus der Liste vom DeviceManager entfernen
                            m_oMultiSequenz.SingleSequenzList.Remove(itfLocSingleSequenz);

                            // event handler abmelden
                            if (itfLocSingleSequenz.Device != null)
                            {
                                // Detaches the same three handlers that RemoveDevice detaches, so
                                // a device whose open failed no longer reports to this manager.
                                itfLocSingleSequenz.Device.DeviceNameChanged -= new DeviceEventHandler(OnDeviceNameChanged);
                                itfLocSingleSequenz.Device.DeviceStatusChanged -= new DeviceStatusEventHandler(OnDeviceStatusChanged);
                                itfLocSingleSequenz.Device.DeviceCommunicationError -= new DeviceEventHandler(OnDeviceCommunicationError);
                            }
                        }

                        Trace.WriteLine("AddDevice_Worker() konnte OpenDevicePlugIn nicht ausführen" + err.Message);
                        oReturn = null;
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.ProcessResult = null;
                        }                     
                    }
                }
            }
            catch (Exception err)
            {
                // Catches anything the stages above did not handle, including throws from
                // InitializeDevicePlugIn or the FileInfo constructor, and clears the result.
                bError = true;
                strErrorMessage = strErrorMessage +
                                  "  - " +
                                  PlugInModule.Translate("DeviceManager.ConnectErr14", " ein interner Fehler ist aufgetreten: " + err.Message);
                Trace.WriteLine("AddDevice_Worker: " + err.Message);
                oReturn = null;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.ProcessResult = null;
                }
            }
            finally
            {
                // zeige Fehler
                if (bError)
                {
                    // All collected failure lines appear in one error dialog at the end instead of
                    // one dialog per stage.
                    System.Windows.Forms.MessageBox.Show(strErrorMessage,
                                    PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Error);
                }
                if (itfProgressCallback != null)
                {
                    // End runs on every path that passed the Begin point, including exceptions,
                    // matching the Begin call at the start.
                    itfProgressCallback.End();
                }
            }
            return oReturn;
        }

        // prüfe ob Neztwerk oder Default Werte passen
        public bool IsDeviceInNetwork(IDevice_NetworkProperties itfNetProp)
        {
            // True exactly when DeviceFromNetworkProperties finds a device for these properties.
            if (DeviceFromNetworkProperties(itfNetProp) == null)
            {
                // Device nicht im Netzwerk
                return (false);
            }
            // im Netzwerk
            return (true);
        }

        // prüfe ob AssemblyName oder Default Werte passen
        public bool IsDeviceSupported(IDevice_NetworkProperties itfNetProp)
        {
            // Null properties count as unsupported.
            if (itfNetProp == null)
            {
                return (false);
            }
            // prüfe ob die Datei mit dem SBOX Script überhaupt unterstützt wird
            if (itfNetProp.RequiredExecutingAssemblyVersion == 0)
            {
                // A required version of zero means no version requirement.
                return (true);
            }
            System.Version version = ExecutingAssemblyVersion;
            if (version == null)
            {
                return (false);
            }
            // Prüfe Plugin
            uint _version = (uint)((version.Major << 24) + (version.Minor << 16));
            // The version is packed as Major << 24 plus Minor << 16; version 2.5 gives 0x02050000,
            // so a required 0x02030000 passes while 0x02050001 fails because build and revision
            // are never packed in.
            if (itfNetProp.RequiredExecutingAssemblyVersion <= _version)
            {
                return (true);
            }
            return (false);
        }
        
        public bool DeleteDevice(IDevice itfDevice)
        {
            // Without a sequence container nothing can be found, so false is returned and no
            // network event is raised.
            if (m_oMultiSequenz == null)
            {
                return (false);
            }
            bool bReturn = false;
            // Für alle SingleSequenzen, die diesem Gerät gehören, Devices rauswerfen
            int iMax = m_oMultiSequenz.SingleSequenzList.Count - 1;
            // Searches from the end so indices stay valid if a removal shrinks the list, and stops
            // after the first sequence whose Device is this same instance is removed.
            for (int i = iMax; (i >= 0) && (bReturn == false); i--)
            {
                SingleSequenz oSequenz = m_oMultiSequenz.SingleSequenzList[i];
                if ((oSequenz != null) && (oSequenz.Device != null))
                {
                    if (itfDevice == oSequenz.Device)
                    {
                        try
                        {
                            // DeleteDevice and CloseDevice differ only in the flag they pass to
                            // RemoveDevice.
                            bReturn = RemoveDevice(oSequenz, true);
                        }
                        catch (Exception err)
                        {
                            // Exceptions from RemoveDevice, such as its DeviceManagerException,
                            // reach the caller.
                            throw (err);
                        }
                    }
                }
            }
            // Raised whenever the manager is empty afterwards, even if nothing matched; an already
            // empty list returns false and still raises it.
            if (Count == 0)
            {
                // Im DeviceManager der PlugInModule melden
                NetworkStateChanged_Raise(this, null);
            }
            return (bReturn);
        }

        public bool CloseDevice(IDevice itfDevice)
        {
            if (m_oMultiSequenz == null)
            {
                return (false);
            }
            bool bReturn = false;
            // Für alle SingleSequenzen, die diesem Gerät gehören, Devices rauswerfen
            int iMax = m_oMultiSequenz.SingleSequenzList.Count - 1;
            // Same backward search as DeleteDevice, stopping after the first removal.
            for (int i = iMax; (i >= 0) && (bReturn == false); i--)
            {
                SingleSequenz oSequenz = m_oMultiSequenz.SingleSequenzList[i];
                if ((oSequenz != null) && (oSequenz.Device != null))
                {
                    if (itfDevice == oSequenz.Device)
                    {
                        try
                        {
                            bReturn = RemoveDevice(oSequenz, false);
                        }
                        catch (Exception err)
                        {
                            throw (err);
                        }
                    }
                }
            }
            // Same empty-network notification as in DeleteDevice.
            if (Count == 0)
            {
                // Im DeviceManager der PlugInModule melden
                NetworkStateChanged_Raise(this, null);
            }
            return (bReturn);
        }

        /// <summary>
        /// Returns true whenever it finishes, including for a null sequence; failures are reported
        /// only by exceptions, and a throw leaves the sequence in the list and skips the events and
        /// Dispose.
        /// </summary>
        private bool RemoveDevice(SingleSequenz oSingleSequenz, bool bDelete)
        {
            // Handlers are detached first, so events raised while the device is being closed no
            // longer reach this manager.
            if (oSingleSequenz != null)
            {
                if (oSingleSequenz.Device != null)
                {
                    // event handler abmelden
                    oSingleSequenz.Device.DeviceNameChanged -= new DeviceEventHandler(OnDeviceNameChanged);
                    oSingleSequenz.Device.DeviceStatusChanged -= new DeviceStatusEventHandler(OnDeviceStatusChanged);
                    oSingleSequenz.Device.DeviceCommunicationError -= new DeviceEventHandler(OnDeviceCommunicationError);
                    // weitere Abarbeitung nur nötoig, falls Gerät  noch online ist
                    if (oSingleSequenz.Device.DeviceOnline == true)
                    {
                        // erstelle Progress
                        ProgressWindow oProgressWindow = new ProgressWindow(this, this);
                        // setze AppCaption
                        oProgressWindow.Text = Translate("CommonTitle.Disonnecting", "Trenne...");
                        // Closing cannot be aborted; ProcessData carries the sequence to
                        // CloseDevice_Worker, whose bool result is read back from ProcessResult.
                        oProgressWindow.AllowAbort = false;
                        // Das SingleSequenz, für das die Sequenzen gestartet werden sollen
                        // wird als ProcessData Parameter an die Sequenz Funktionen
                        // übergeben.
                        //
                        // Das Resultat für das CloseDevice_Worker ist bool
                        oProgressWindow.ProcessData = oSingleSequenz;
                        // StartThread_DoWork is followed directly by reading ProcessResult, so the
                        // worker result has to be in place when it returns; a result other than
                        // true throws DeviceManagerException for this sequence.
                        oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(CloseDevice_Worker), System.Threading.ThreadPriority.Normal, "CloseDevice_Worker");
                        // teste result von erstem Thread
                        if ((bool)oProgressWindow.ProcessResult != true)
                        {
                            // Fehler CloseDevicePlugIn als Error derDevice Sequenz
                            throw (new DeviceManagerException(oSingleSequenz, "Konnte CloseDevicePlugIn nicht ausführen", null));
                        }
                    }
                    else
                    {
                        // An offline device is closed without logout script or progress window,
                        // using a null callback and zero steps.
                        oSingleSequenz.Device.CloseDevicePlugIn(null, 0);
                    }
                    if (this.m_oMultiSequenz != null)
                    {
                        // The device's settings controls are removed only for a sequence that has
                        // a Device.
                        this.m_oMultiSequenz.PlugInModule.RemoveDeviceSettingsControls(oSingleSequenz);
                    }
                }
                if (m_oMultiSequenz != null)
                {
                    // von m_oMultiSequenz.AssemblyClass abmelden
                    SingleSequenzList oSingleSequenzList = m_oMultiSequenz.SingleSequenzList;
                    if (oSingleSequenzList != null)
                    {
                        // Removing only when contained keeps a sequence that the open-failure
                        // cleanup already removed from being handled twice; a throw here is
                        // wrapped with the sequence.
                        if (oSingleSequenzList.Contains(oSingleSequenz))
                        {
                            // aus der Liste vom DeviceManager entfernen
                            try
                            {
                                oSingleSequenzList.Remove(oSingleSequenz);
                            }
                            catch (Exception err)
                            {
                                throw (new DeviceManagerException(oSingleSequenz, "Konnte Remove nicht ausführen", err));
                            }
                        }
                    }
                }


                // The event arguments are built before Dispose so handlers still get the device
                // and the sequence.
                DeviceManager_EventArgs localDeviceManager_EventArgs = new DeviceManager_EventArgs(oSingleSequenz.Device, oSingleSequenz);

                // DeviceRemovedFromNetwork is raised before NetworkListChanged, both with the same
                // arguments.
                DeviceRemovedFromNetwork_Raise(this, localDeviceManager_EventArgs);

                NetworkListChanged_Raise(this, localDeviceManager_EventArgs);

                // Ressourcen Freigeben
                oSingleSequenz.Dispose();
                oSingleSequenz = null;
            }
            return true;
        }

        /// <summary>
        /// Worker for RemoveDevice: runs the logout script and closes the device plug-in, reporting
        /// success as a boxed bool in both the return value and ProcessResult.
        /// </summary>
        private object CloseDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
        {
            object oReturn = false;

            // teste itfProgressCallback
            if (itfProgressCallback != null)
            {
                // ProcessResult is false from the start, so any exit that skips the success step
                // leaves false for RemoveDevice's cast.
                itfProgressCallback.ProcessResult = false;
            }
            try
            {
                // Anything that is not a SingleSequenz ends at once with false; this return inside
                // try still runs the finally block, so End is called without Begin.
                SingleSequenz oSingleSequenz = oProcessData as SingleSequenz;
                // wird nicht als SingleSequenz geliefert -> ciao
                if (oSingleSequenz == null)
                {
                    oReturn = false;
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.ProcessResult = false;
                    }
                    return (oReturn);
                }

                // max Progress Schritte
                const long lMaxStepps = 2000;

                // progress
                long lMaxLogOutProgressStepps = lMaxStepps;
                long lProgressStart = lMaxLogOutProgressStepps;
                // Two stages of 1000 steps each fill the 2000-step bar: the logout script first,
                // then CloseDevicePlugIn.
                long lProgressIncrement = 1000;
                if (lProgressIncrement < 1)
                {
                    lProgressIncrement = 1;
                }
                if (itfProgressCallback != null)
                {
                    // Begin must come before the stages use the callback for progress.
                    itfProgressCallback.Begin(0, lMaxLogOutProgressStepps);
                }

                // starte Logout
                ExecuteLogoutScript(oSingleSequenz, itfProgressCallback, lProgressIncrement);

                // schließe Kommunikation
                oSingleSequenz.Device.CloseDevicePlugIn(itfProgressCallback, lProgressIncrement);

                // set Return true
                oReturn = true;

                // setze Progress
                if (itfProgressCallback != null)
                {
                    // Success is set only after both logout and close returned without throwing;
                    // StepTo uses lProgressStart, which equals the 2000-step maximum.
                    itfProgressCallback.ProcessResult = true;
                    itfProgressCallback.StepTo(lProgressStart);
                }
                System.Threading.Thread.Sleep(100);
            }
            catch(Exception err)
            {
                // Any exception from logout or close turns the result into false, which makes
                // RemoveDevice throw for an online device.
                Trace.WriteLine("AddDevice_Worker: " + err.Message);
                oReturn = false;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.ProcessResult = false;
                }
            }
            finally
            {
                if (itfProgressCallback != null)
                {
                    // End runs on every path, including the early return for wrong input.
                    itfProgressCallback.End();
                }
            }
            return (oReturn);
        }
        #endregion
    }
}
