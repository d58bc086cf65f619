/*
 * Connects a network device to the managed device network, and later closes or deletes it again.
 * Adding runs as a progress-window worker. It reads the device password, opens a TCP/IP link, logs
 * in and runs the login script to learn the device's plugin name. It then drops that link, loads
 * the matching DLL from FamilyPath into a new SingleSequenz and opens the plugin with the same
 * password. Each failure adds a translated line to one error text that is shown once at the end,
 * and a half-built sequence is taken out of m_oMultiSequenz again. Removal searches
 * SingleSequenzList from the end, detaches the event handlers, closes the plugin (in a worker
 * thread when online), removes the sequence, raises the removal events and disposes it.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization;
using System.Diagnostics;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    public partial class DeviceManager : ISerializable, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDeviceManager, IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
    {

        #region Add

        /// <summary>
        /// wird im Thread ausgeführt
        /// </summary>
        /// <param name="itfProgressCallback"></param>
        /// <param name="oProcessData">Objekt muss vom Typ Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties sein</param>
        /// <returns></returns>
        private object AddDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
        {

            // Holds the SingleSequenz on success and stays null on every failure path after the
            // argument check; the same value is mirrored into the callback's ProcessResult.
            object objRetVal = null;

            // The worker only accepts network properties; any other process data ends the call at
            // once, before the progress callback is begun.
            IDevice_NetworkProperties oDevNetProp = oProcessData as IDevice_NetworkProperties;
            if (oDevNetProp == null)
                return false;


            objRetVal = null;
            // ProcessResult is cleared first, so a caller reading it after a failed run never sees
            // a value left from an earlier run.
            if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = null;

            // bError gates every later stage: once it is set, each following block is skipped, and
            // the finally block cleans up and reports.
            bool bError = false;
            // The error text starts with a header naming the device. Each failing stage appends
            // one line, with "  - " for connection and login and "  > " for opening the plugin.
            // The whole text is shown only if bError is set.
            string sMsgBox = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr4", "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"), oDevNetProp.GetDisplayName());

            // oCommon is the temporary connection used only to log in and run the login script. It
            // is set back to null after a login failure and after the script, so no later block
            // reuses it.
            DeviceManager_Communicator_TCPIP oCommon = null;
            // oSingleSequenz is non-null only from the plugin stage on; the finally block uses it
            // to decide whether there is a sequence to discard.
            SingleSequenz oSingleSequenz = null;
            // Filled by the login script; stays empty if the script never ran.
            string strPlugInName = "";

            try
            {

                // ProgressBar einrichten
                long iMaxCount = 2000;
                // Progress budget: Begin(0, 2000), then 100 for the password, 100 for the
                // connection, 100 plus 500 for the login script, 100 for plugin processing, 1000
                // handed to OpenDevicePlugIn and 100 for joining the network. These sum to 2000,
                // and StepTo(iCounter) at the end forces the bar to full whatever the callees
                // used.
                long iCounter = iMaxCount;   // 100 % anzeigen
                long iIncr = 100;

                // Keeps the step at least 1, so the bar still advances if the step constant is set
                // to zero or less.
                if (iIncr < 1) iIncr = 1;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.Begin(0, iMaxCount);
                    itfProgressCallback.Increment(iIncr);
                    itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText1", "Passwort ermitteln"));
                }

                // Passwort lesen bzw bei Bedarf abfragen
                byte[] bytPass = GetDevicePassword(oDevNetProp);

                // A null or empty password counts as failure, and the device is then not contacted
                // at all.
                if ((bytPass == null) || (bytPass.Length == 0))
                {
                    bError = true;
                    sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
                }


                /////////////////// TCPIP
                if (!bError)
                {
                    // Only TCP_IP creates a communicator. For any other NetworkType, oCommon stays
                    // null and the connect, login and script blocks are skipped. strPlugInName
                    // then stays empty, so the run ends in the "PlugIn Daten ... nicht erstellt"
                    // error further down.
                    switch (oDevNetProp.NetworkType)
                    {
                        case (int)NetworkType.TCP_IP:

                            try
                            {
                                // TCP/IP
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.Increment(iIncr);
                                    itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText2", "Verbindung zu Gerät erstellen"));
                                }

                                // The communicator takes its address and data port from the
                                // network properties; a throw here is reported as an invalid IP
                                // address or port.
                                oCommon = new DeviceManager_Communicator_TCPIP(this, oDevNetProp);

                            }
                            catch (Exception ec)
                            {
                                // Only traced and reported; oCommon stays null, so the connect and
                                // login blocks below do not run.
                                Trace.WriteLine("AddDevice_Worker() konnte Konstruktor DeviceManager_Communicator_TCPIP nicht ausführen" + ec.Message);
                                bError = true;
                                sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                            }
                            break;
                    }
                }



                // TCP/IP
                if ((!bError) && (oCommon != null))
                {
                    try
                    {
                        // A false return and an exception are reported the same way, and in both
                        // cases DisConnect is called to release whatever was opened.
                        if (!oCommon.Connect())
                        {
                            bError = true;
                            sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                            oCommon.DisConnect();
                        }
                    }
                    catch (Exception ed)
                    {
                        oCommon.DisConnect();
                        Trace.WriteLine("AddDevice_Worker() konnte kein Connect ausführen" + ed.Message);
                        bError = true;
                        sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                    }
                }




                if ((!bError) && (oCommon != null))
                {

                    try
                    {
                        // Logs in with the raw password bytes. A refusal arrives as an exception,
                        // and its flags decide which line is added.
                        oCommon.Send_Login(bytPass);
                    }
                    catch (Exception ee)
                    {
                        bError = true;
                        // The V0101 exception is tested first and is the only type whose
                        // IsDeviceInUse flag is checked. If none of its flags is set, no device
                        // line is added, but bError is still set.
                        if (ee is SecurityException_V0101)
                        {
                            SecurityException_V0101 oV0101 = (SecurityException_V0101)ee;
                            if (oV0101.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker()() konnte nicht ausführen" + ee.Message);
                                sMsgBox += "  - " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }

                            else if (oV0101.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker()() ungültiges Passwort" + ee.Message);
                                // A refused password is deleted from the known-device store, so
                                // the stored wrong value is not used again on the next attempt.
                                KnownDevices_DeleteDevicePassword(oDevNetProp);
                                sMsgBox += "  - " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }

                            else if (oV0101.IsDeviceInUse)
                            {
                                Trace.WriteLine("AddDevice_Worker()() Gerät ist momentan bereits verbunden" + ee.Message);
                                sMsgBox += "  - " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                            }

                            // Versuche Verbindung zu trennen
                            try
                            {
                                // After a security refusal the dedicated disconnect variant is
                                // used; a failure there is only traced, because the add has
                                // already failed.
                                oCommon.DisConnect_AfterSecurityException();
                            }
                            catch (Exception eexp)
                            {
                                Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + eexp.Message);
                            }
                        }


                        else if (ee is SecurityException)
                        {
                            // Only the timeout and invalid-password flags are checked for this
                            // type.
                            SecurityException oV0100 = (SecurityException)ee;
                            if (oV0100.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker()() konnte nicht ausführen" + ee.Message);
                                sMsgBox += "  - " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }

                            else if (oV0100.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker()() ungültiges Passwort" + ee.Message);
                                KnownDevices_DeleteDevicePassword(oDevNetProp);
                                sMsgBox += "  - " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }

                            // Versuche Verbindung zu trennen
                            try
                            {
                                oCommon.DisConnect_AfterSecurityException();
                            }
                            catch (Exception eexp)
                            {
                                Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + eexp.Message);
                            }
                        }

                        // Fehler beim versenden des Passworts
                        else
                        {
                            // Any other exception is treated as a communication problem and closed
                            // with a plain DisConnect.
                            sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
                            Trace.WriteLine("AddDevice_Worker() Verbindungsschwierigkeiten" + ee.Message);

                            // Versuche Verbindung zu trennen
                            try
                            {
                                oCommon.DisConnect();
                            }
                            catch (Exception eexp)
                            {
                                Trace.WriteLine("AddDevice_Worker() DisConnect throw: " + eexp.Message);
                            }
                        }

                        // Dropping the reference also keeps the watchdog and login-script block
                        // below from running.
                        oCommon = null;
                    }
                }





                // Wenn alles OK, dann starte den "Verbindung testenden Thread"
                if ((!bError) && (oCommon != null))
                {
                    // The watchdog starts only after a successful login and runs while the login
                    // script uses this connection.
                    oCommon.StartCommunicationWatchDog();


                    // PlugIn als String zurückliefern
                    try
                    {
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.Increment(iIncr);
                            itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText3", "PlugIn Daten von Gerät Laden"));
                        }

                        // Returns the plugin name and gets 500 progress units of its own. An
                        // exception still falls through to the disconnect below.
                        strPlugInName = ExecuteLoginScript(oCommon, itfProgressCallback, iIncr * 5);
                    }
                    catch (Exception ef)
                    {
                        bError = true;
                        sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr10", " PlugIn Daten konnten nicht vom Gerät geladen oder verarbeitet werden\r\n");
                        Trace.WriteLine("AddDevice_Worker() konnte ExecuteLoginScript nicht ausführen" + ef.Message);
                    }

                    // Gerät wieder trennen
                    try
                    {
                        // The login connection is closed here whether or not the script worked,
                        // and DisConnect errors are ignored. The 200 ms pause separates this
                        // connection from the one the plugin opens in OpenDevicePlugIn.
                        oCommon.DisConnect();
                        System.Threading.Thread.Sleep(200);
                    }
                    catch
                    {
                    }
                    oCommon = null;
                }




                if (!bError)
                {
                    // The name comes from the device, so it must be a bare file name before it is
                    // joined to FamilyPath. Example: "Pump" becomes FamilyPath + "Pump.dll", while
                    // "" or "..\x" is rejected.
                    bool bPlugInNameValid = IsPlugInFileName(strPlugInName);
                    // oFI is only built for a valid name, and the && below short-circuits, so it
                    // is never used while null.
                    FileInfo oFI = bPlugInNameValid ? new FileInfo(FamilyPath + strPlugInName + ".dll") : null;
                    if (bPlugInNameValid && (oFI.Exists))
                    {
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.Increment(iIncr);
                            itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText4", "PlugIn Daten verarbeiten"));
                        }

                        // The new sequence is bound to the shared m_oMultiSequenz. On any later
                        // error, the finally block takes it out of SingleSequenzList again and
                        // detaches this manager's handlers.
                        oSingleSequenz = new SingleSequenz(m_oMultiSequenz);

                        // Hands the plugin name, this manager, m_Delegate_DeviceCommand and the
                        // network properties to the sequence; a false return fails the whole add.
                        if (!oSingleSequenz.InitializeDevicePlugIn(strPlugInName, this, m_Delegate_DeviceCommand, oDevNetProp))
                        {
                            bError = true;
                            sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr12", " PlugIn Daten des Gerätes konnten nicht initialisiert werden\r\n");
                            Trace.WriteLine("AddDevice_Worker() konnte bInitializeDevicePlugIn nicht ausführen");
                        }
                    }

                    // Das Gerät hat keinen ExecutingAssemblyVersionString oder AssemblyName angegeben oder der Download hat nicht geklappt
                    else
                    {
                        // Reached when the name is empty or not a plain file name, or when no such
                        // DLL exists in FamilyPath.
                        bError = true;
                        sMsgBox += PlugInModule.Translate("DeviceManager.ConnectErr11", " PlugIn Daten des Gerätes konnten nicht erstellt werden:\r\n\r\n - Daten konnten nicht empfangen werden\r\n - Daten konnten nicht geschrieben werden\r\n - Daten sind ungültig\r\n");
                        objRetVal = null;
                        if (itfProgressCallback != null) itfProgressCallback.ProcessResult = null;
                        Trace.WriteLine("AddDevice_Worker() ExecuteLoginScript enthält keine AssemblyName oder konnte nicht ausgeführt werden");
                    }
                }



                // Only reached with an initialized plugin; opening it is the last device step
                // before the device joins the network.
                if ((!bError) && (oSingleSequenz != null))
                {
                    try
                    {
                        // The plugin opens its own connection with the same password bytes used
                        // for the login above, and gets 1000 progress units.
                        if (oSingleSequenz.Device.OpenDevicePlugIn(bytPass, itfProgressCallback, iIncr * 10))
                        {
                            // Das Geraet in das Netwerk als ganz normale SingleSequenz aufnehmen
                            if (itfProgressCallback != null)
                            {
                                itfProgressCallback.Increment(iIncr);
                                itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText5", "Gerät in Netzwerk aufnehmen"));
                            }

                            // Gerät dem Netzwerk hinzufügen
                            oSingleSequenz.Device.SetNetworkName(m_oMultiSequenz.PlugInModule.NetworkName, PlugInModule.NetworkID);


                            // On success the sequence is both the return value and the callback's
                            // result, and the bar jumps to full.
                            objRetVal = oSingleSequenz;
                            if (itfProgressCallback != null)
                            {
                                itfProgressCallback.ProcessResult = oSingleSequenz;
                                itfProgressCallback.StepTo(iCounter);
                            }

                            System.Threading.Thread.Sleep(100);
                        }


                        else
                        {
                            // A false return fails without an exception, so only the finally block
                            // discards the sequence on this path.
                            bError = true;
                            sMsgBox += "  > " + PlugInModule.Translate("DeviceManager.ConnectErr13", " PlugIn Verbindung zu Gerät schlug fehl\r\n");
                        }
                    }
                    // Fehler beim Opening des PlugIns im Gerät
                    catch (Exception ex)
                    {
                        bError = true;
                        // Same classification as in the login step, with "  > " lines and again
                        // deleting a refused password. oCommon was already closed before this
                        // stage, so there is no link of its own to drop here.
                        if (ex is SecurityException_V0101)
                        {
                            SecurityException_V0101 oV0101 = (SecurityException_V0101)ex;
                            if (oV0101.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker() konnte nicht ausführen" + ex.Message);
                                sMsgBox += "  > " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }

                            else if (oV0101.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker() ungültiges Passwort" + ex.Message);
                                KnownDevices_DeleteDevicePassword(oDevNetProp);
                                sMsgBox += "  > " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }

                            else if (oV0101.IsDeviceInUse)
                            {
                                Trace.WriteLine("AddDevice_Worker() Gerät ist momentan bereits verbunden" + ex.Message);
                                sMsgBox += "  > " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                            }
                        }

                        else if (ex is SecurityException)
                        {
                            SecurityException oV0100 = (SecurityException)ex;
                            if (oV0100.IsPasswordTimeout)
                            {
                                Trace.WriteLine("AddDevice_Worker() konnte nicht ausführen" + ex.Message);
                                sMsgBox += "  > " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                            }

                            else if (oV0100.IsInvalidPassword)
                            {
                                Trace.WriteLine("AddDevice_Worker() ungültiges Passwort" + ex.Message);
                                KnownDevices_DeleteDevicePassword(oDevNetProp);
                                sMsgBox += "  > " + oDevNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                            }
                        }

                        else
                        {
                            sMsgBox += "  > " + PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
                            Trace.WriteLine("AddDevice_Worker Verbindungsschwierigkeiten" + ex.Message);
                        }

                        // If the plugin got online before failing, it is disconnected; any
                        // exception is swallowed so the cleanup can go on.
                        try
                        {
                            // Von Gerät trennen falls bereits verbunden
                            if ((oSingleSequenz.Device != null) && (oSingleSequenz.Device.DeviceOnline))
                                oSingleSequenz.Device.DisConnect(itfProgressCallback, iCounter);
                        }
                        catch
                        {
                        }

                        // Erzeugtes PlugIn wieder rauswerfen
                        if (oSingleSequenz != null)
                        {
                            // This removal and the detaching of handlers are done once more by the
                            // finally block, since bError is set on this path.
                            m_oMultiSequenz.SingleSequenzList.Remove(oSingleSequenz);
                            if (oSingleSequenz.Device != null)
                            {
                                oSingleSequenz.Device.DeviceNameChanged -= new DeviceEventHandler(OnDeviceNameChanged);
                                oSingleSequenz.Device.DeviceStatusChanged -= new DeviceStatusEventHandler(OnDeviceStatusChanged);
                                oSingleSequenz.Device.DeviceCommunicationError -= new DeviceEventHandler(OnDeviceCommunicationError);
                            }
                        }
                        Trace.WriteLine("AddDevice_Worker() konnte OpenDevicePlugIn nicht ausführen" + ex.Message);
                        objRetVal = null;
                        if (itfProgressCallback != null) itfProgressCallback.ProcessResult = null;
                    }
                }
            }


            catch (Exception eec)
            {
                // Any exception not caught by a stage handler fails the add, and its message is
                // put into the report.
                bError = true;
                sMsgBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr14", " ein interner Fehler ist aufgetreten: " + eec.Message);
                Trace.WriteLine("AddDevice_Worker: " + eec.Message);
                objRetVal = null;
                if (itfProgressCallback != null) itfProgressCallback.ProcessResult = null;
            }



            finally
            {




                // Erzeugtes PlugIn bei Fehler wieder rauswerfen
                if (bError && (oSingleSequenz != null))
                {
                    // Runs on every failure, including a failed InitializeDevicePlugIn, which has
                    // no cleanup of its own. Detaching the three handlers keeps a discarded device
                    // from calling back into this manager.
                    m_oMultiSequenz.SingleSequenzList.Remove(oSingleSequenz);
                    if (oSingleSequenz.Device != null)
                    {
                        oSingleSequenz.Device.DeviceNameChanged -= new DeviceEventHandler(OnDeviceNameChanged);
                        oSingleSequenz.Device.DeviceStatusChanged -= new DeviceStatusEventHandler(OnDeviceStatusChanged);
                        oSingleSequenz.Device.DeviceCommunicationError -= new DeviceEventHandler(OnDeviceCommunicationError);
                    }
                }

                // Fehlerausgabe
                if (bError)
                    MessageBox.Show(sMsgBox, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                // End is called on every path once the argument check has passed, and only after
                // any error box has been closed.
                if (itfProgressCallback != null)
                    itfProgressCallback.End();
            }

            // The SingleSequenz on success, otherwise null.
            return objRetVal;

        }

        /// <summary>
        /// Prüft, ob der vom Gerät gelieferte PlugIn-Name ein reiner Dateiname ohne Verzeichnisanteil ist
        /// </summary>
        /// <param name="sPlugInName"></param>
        /// <returns></returns>
        private static bool IsPlugInFileName(string sPlugInName)
        {
            // Null or empty means the device gave no plugin name.
            if (string.IsNullOrEmpty(sPlugInName))
                return false;

            // Rejects any character the platform does not allow in file names.
            if (sPlugInName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return false;

            // Directory and volume separators are also rejected by name, so the result cannot
            // leave FamilyPath or point to another drive.
            if (sPlugInName.IndexOf(Path.DirectorySeparatorChar) >= 0 || sPlugInName.IndexOf(Path.AltDirectorySeparatorChar) >= 0 || sPlugInName.IndexOf(Path.VolumeSeparatorChar) >= 0)
                return false;

            // A name made only of dots, such as "." or "..", trims to empty and is rejected; "a.b"
            // stays "a.b" and passes.
            return sPlugInName.Trim('.').Length > 0;
        }
        #endregion

        #region Remove
        /// <summary>
        /// Prüft, ob ein Gerät mit den übergebenen Netzwerkeigenschaften bereits im Netzwerk ist.
        /// </summary>
        /// <param name="itfNetProp"></param>
        /// <returns>false, falls Gerät nicht im Netzwerk gefunden wurde</returns>
        public bool IsDeviceInNetwork(IDevice_NetworkProperties itfNetProp)
        {
            // The lookup is done by DeviceFromNetworkProperties, and any non-null match counts as
            // present.
            if (DeviceFromNetworkProperties(itfNetProp) == null)
                return false;

            return true;
        }

        /// <summary>
        /// Bestimmt, ob die DLL des Geräts mit der unterstützten Version dieser erweiterten Applikation kompatibel ist.
        /// Interface-Version Kompatibilität ist aber in jedem Fall erforderlich
        /// </summary>
        /// <param name="itfNetProp"></param>
        /// <returns></returns>
        public bool IsDeviceSupported(IDevice_NetworkProperties itfNetProp)
        {
            // Null properties count as unsupported.
            if (itfNetProp == null)
                return false;


            // Falls das Gerät keine Versionsprüfung verlangt, sind Interface-Version Kompatibilität damit bestätigt
            if (itfNetProp.RequiredExecutingAssemblyVersion == 0)
                return true;


            // Without a known application version, no non-zero requirement can be met.
            Version V = this.ExecutingAssemblyVersion;
            if (V == null)
                return false;

            // Die Interface-Version Kompatibilität soll über major und minor gewährleistet sein
            // und nicht über den Buildstand. Für unterschiedliche Buildnummern ist Kompatibilität gegeben
            uint nCompareVersion = (uint)((V.Major << 24) + (V.Minor << 16));



            // Die vom Gerät verlangte Version darf die Version der Applikation nicht überschreiten
            if (itfNetProp.RequiredExecutingAssemblyVersion <= nCompareVersion)
                return true;


            // Reached when the required value is above major<<24 plus minor<<16. Example:
            // application 2.3.x gives 0x02030000. A device needing 0x02020000 or 0x02030000 passed
            // above, while 0x02030001 or 0x02040000 ends here.
            return false;
        }

        /// <summary>
        /// Sucht das erste Objekt, das dem übergebenen itfDevice entspricht.
        /// Löscht wird also die erste Einheit in der SingleSequenzList dessen Device.DevicePlugIn das
        /// itfDevice ist.
        /// </summary>
        /// <param name="itfDevice"></param>
        /// <returns>false, falls Gerät nicht im Netzwerk gefunden wurde oder eine zu löschende SingleSequenz noch ein Device zugewiesen hat</returns>
        public bool DeleteDevice(IDevice itfDevice)
        {
            // Without a multi-sequence there is nothing to search, and nothing is raised.
            if (m_oMultiSequenz == null)
                return false;


            // The search runs from the last entry to the first and stops after the first
            // successful removal, so only one sequence is removed even if the same device appears
            // twice.
            bool bErfolgreichGeloescht = false;

            // Rückwärts löschen wegen MasterController
            for (int ii = m_oMultiSequenz.SingleSequenzList.Count - 1; (ii >= 0) && (bErfolgreichGeloescht == false); ii--)
            {
                SingleSequenz oSingleSequenz = m_oMultiSequenz.SingleSequenzList[ii];

                if (oSingleSequenz == null)
                    continue;

                if (oSingleSequenz.Device == null)
                    continue;

                // Reference comparison: only the very same device object matches.
                if (itfDevice == oSingleSequenz.Device)
                {
                    try
                    {
                        // true means delete. RemoveDevice returns true or throws, so a match ends
                        // the loop unless an exception reaches the caller.
                        bErfolgreichGeloescht = RemoveDevice(oSingleSequenz, true);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }


            // When no device is left, a network state change is raised with null event data; this
            // also fires when the list was already empty and nothing was removed.
            if (Count == 0)
                NetworkStateChanged_Raise(this, null);

            return bErfolgreichGeloescht;
        }

        /// <summary>
        /// Sucht das erste Objekt, das dem übergebenen itfDevice entspricht.
        /// Löscht wird also die erste Einheit in der SingleSequenzList dessen Device.DevicePlugIn das
        /// itfDevice ist.
        /// </summary>
        /// <param name="itfDevice"></param>
        /// <returns>false, falls Gerät nicht im Netzwerk gefunden wurde oder eine zu löschende SingleSequenz noch ein Device zugewiesen hat</returns>
        public bool CloseDevice(IDevice itfDevice)
        {
            // Same search as DeleteDevice, but the device is only closed.
            if (m_oMultiSequenz == null)
                return false;


            bool bErfolgreichGeloescht = false;

            // Rückwärts löschen wegen MasterController
            for (int ii = m_oMultiSequenz.SingleSequenzList.Count - 1; (ii >= 0) && (bErfolgreichGeloescht == false); ii--)
            {
                SingleSequenz oSingleSequenz = m_oMultiSequenz.SingleSequenzList[ii];

                if (oSingleSequenz == null)
                    continue;

                if (oSingleSequenz.Device == null)
                    continue;

                if (itfDevice == oSingleSequenz.Device)
                {
                    try
                    {
                        // Passes false. The bDelete branch of RemoveDevice is empty, so closing
                        // and deleting run the same steps here.
                        bErfolgreichGeloescht = RemoveDevice(oSingleSequenz, false);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }

            // As in DeleteDevice, an empty network raises the state change even if nothing
            // matched.
            if (Count == 0)
                NetworkStateChanged_Raise(this, null);

            return bErfolgreichGeloescht;
        }

        /// <summary>
        /// Löscht / schließt die angegebene SingleSequenz
        /// </summary>
        /// <param name="oSingleSequenz"></param>
        /// <param name="bDelete"></param>
        /// <returns></returns>
        private bool RemoveDevice(SingleSequenz oSingleSequenz, bool bDelete)
        {

            // A null sequence is accepted and still reported as success.
            if (oSingleSequenz != null)
            {

                // Events vom Device abmelden
                if (oSingleSequenz.Device != null)
                {
                    // Handlers are detached before closing, so status changes during the
                    // disconnect no longer reach this manager.
                    oSingleSequenz.Device.DeviceNameChanged -= new DeviceEventHandler(OnDeviceNameChanged);
                    oSingleSequenz.Device.DeviceStatusChanged -= new DeviceStatusEventHandler(OnDeviceStatusChanged);
                    oSingleSequenz.Device.DeviceCommunicationError -= new DeviceEventHandler(OnDeviceCommunicationError);


                    // An online device is closed through CloseDevice_Worker in a progress window.
                    // An offline one only gets CloseDevicePlugIn with no callback and a zero
                    // progress budget.
                    if (oSingleSequenz.Device.DeviceOnline)
                    {
                        using (ProgressWindow oProgressWindow = new ProgressWindow(this, this))
                        {
                            oProgressWindow.Text = Translate("CommonTitle.Disonnecting", "Trenne...");
                            // Abort is disabled, so the close cannot be cut off halfway.
                            oProgressWindow.AllowAbort = false;
                            oProgressWindow.ProcessData = oSingleSequenz;
                            oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(CloseDevice_Worker), System.Threading.ThreadPriority.Normal, "CloseDevice_Worker");

                            // CloseDevice_Worker sets ProcessResult to false first and to true
                            // only after the logout script and CloseDevicePlugIn succeed. On
                            // false, the throw skips the removal below, so the sequence stays in
                            // the list.
                            if ((bool)oProgressWindow.ProcessResult == false)
                                throw new DeviceManagerException(oSingleSequenz, "Konnte CloseDevicePlugIn nicht ausführen");
                        }

                    }
                    else
                        // Geraet ist nicht verbunden, kein Disconnect im Thread ausfuehren
                        oSingleSequenz.Device.CloseDevicePlugIn(null, 0);



                    // PlugIn Pages entfernen, nachdem alles geschlossen ist
                    if (this.m_oMultiSequenz != null)
                        m_oMultiSequenz.PlugInModule.RemoveDeviceSettingsControls(oSingleSequenz);
                }

                // Von MultiSequenz entfernen
                SingleSequenzList oSingleSequenzList;
                if (this.m_oMultiSequenz != null)
                {
                    oSingleSequenzList = m_oMultiSequenz.SingleSequenzList;
                    // The Contains check leaves the list alone if the sequence is not in it; a
                    // failing Remove is wrapped in DeviceManagerException.
                    if ((oSingleSequenzList != null) && (oSingleSequenzList.Contains(oSingleSequenz)))
                    {
                        try
                        {
                            if (bDelete)
                            {
                                // Settings Löschen (z.b. KnownDevices_DeleteDevicePassword()) wird bereits bei Click im UI ausgeführt
                            }
                            oSingleSequenzList.Remove(oSingleSequenz);
                        }
                        catch (Exception ex)
                        {
                            throw new DeviceManagerException(oSingleSequenz, "Konnte Remove nicht ausführen", ex);
                        }
                    }
                }

                // The event data captures device and sequence before Dispose, so both events'
                // handlers run while the sequence is still intact.
                DeviceManager_EventArgs e = new DeviceManager_EventArgs(oSingleSequenz.Device, oSingleSequenz);
                DeviceRemovedFromNetwork_Raise(this, e);
                NetworkListChanged_Raise(this, e);


                // The sequence is disposed only after the list removal and both events.
                oSingleSequenz.Dispose();
                oSingleSequenz = null;
            }

            // True whenever no exception was thrown, including for a null sequence.
            return true;
        }

        /// <summary>
        /// Runs in the ProgressWindow thread started by RemoveDevice and reports success only
        /// through ProcessResult and the return value.
        /// </summary>
        private object CloseDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
        {

            // Set to false first, so the cast in RemoveDevice finds a bool even after the early
            // return below.
            if (itfProgressCallback != null) itfProgressCallback.ProcessResult = false;

            object objRetVal = false; ;
            try
            {

                SingleSequenz oSingleSequenz = oProcessData as SingleSequenz;
                if (oSingleSequenz == null)
                {
                    objRetVal = false;
                    if (itfProgressCallback != null) itfProgressCallback.ProcessResult = false;

                    return objRetVal;
                }

                // 2000 units in all; the logout script and CloseDevicePlugIn get 1000 each, and
                // StepTo fills the bar to full on success.
                long iMaxCount = 2000;
                long iCounter = iMaxCount;   // 100 % anzeigen
                long iIncr = 1000;
                if (iIncr < 1) iIncr = 1;
                if (itfProgressCallback != null) itfProgressCallback.Begin(0, iMaxCount);

                // The logout script runs before the plugin is closed, while the device is still
                // open.
                ExecuteLogoutScript(oSingleSequenz, itfProgressCallback, iIncr);
                // Verbindung trennen
                oSingleSequenz.Device.CloseDevicePlugIn(itfProgressCallback, iIncr);


                // True only when both steps returned without an exception.
                objRetVal = true;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.ProcessResult = true;
                    itfProgressCallback.StepTo(iCounter);
                }

                System.Threading.Thread.Sleep(100);

            }
            catch (Exception ex)
            {
                // Any failure becomes false, which RemoveDevice turns into a
                // DeviceManagerException.
                Trace.WriteLine("AddDevice_Worker: " + ex.Message);
                objRetVal = false;
                if (itfProgressCallback != null) itfProgressCallback.ProcessResult = false;
            }

            finally
            {
                // End runs on every path, including the early return where Begin was never called.
                if (itfProgressCallback != null) itfProgressCallback.End();
            }


            return objRetVal;

        }
        #endregion


    }
}
