/*
 * Manages the network connection of the device collection in four ways. It briefly connects each
 * offline device to log in and run its login script. It takes all devices offline, asking for
 * confirmation first when a recording is active. It keeps reconnecting the whole network after a
 * communication error until this succeeds or the user cancels. The offline and online workers run
 * inside a ProgressWindow through StartThread_DoWork, with ProcessData carrying the input and
 * ProcessResult carrying the bool outcome back to the caller. State shared between these paths
 * includes m_bNetworkOnline, the re-entrancy flag m_bProcessingReconnectNetwork and the
 * successful-reconnect counter.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using System.Net.Sockets;
using System.Management;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Reflection.Emit;
using Zallevia.Common.HelpSupport;
using Zallevia.Common.ArchivateSupport;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
  public partial class DeviceManager : ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, System.Collections.IEnumerator, System.Collections.IEnumerable, ICloneable
  {

    #region Network

    /// <summary>
    /// Visits every device that is not online and, for TCP/IP devices, opens a short-lived
    /// connection, logs in with the stored password, runs the login script and disconnects again.
    /// Each step is guarded by bConnectError and cp, so a failed step skips the remaining steps for
    /// that device only. The loop then moves on to the next device, and the method returns true in
    /// every path.
    /// </summary>
    private bool SetNetworkOnline_CheckAssemblyVersion()
    {
      Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice net_props = null;
      string sConnectErrorMessage = string.Empty;

      for ( int iDev = 0; iDev < this.Count; iDev++ )
      {
        net_props = DeviceFromIndex( iDev );

        if ( net_props != null )
        {
          if ( net_props.DeviceOnline == false )
          {
            bool bConnectError = false;
            // The message is rebuilt for each device, starting from a translated header that
            // contains the device's display name; every later failure line is appended with a
            // leading "  - ".
            sConnectErrorMessage = string.Format( ((ITranslation_Provider)this.PlugInModule).Translate( "DeviceManager.ConnectErr4", "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n" ), ((IDevice_NetworkProperties)net_props).GetDisplayName() );

            DeviceManager_Communicator_TCPIP cp = null;

            // A missing or empty stored password blocks the attempt before any connection is made,
            // because a login without a password could not be verified.
            byte[] baPassword = this.GetDevicePassword(net_props);
            if ( (baPassword == null) || (baPassword.Length == 0) )
            {
              bConnectError = true;
              sConnectErrorMessage += "  - " + ((ITranslation_Provider)this.PlugInModule).Translate( "DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n" );
            }

            if ( !bConnectError )
            {
              // Only NetworkType 1 creates a TCP/IP communicator. Any other type leaves cp null,
              // so every following block is skipped for that device and no error text is added.
              switch ( net_props.NetworkType )
              {
                case 1:
                  try
                  {
                    // A throwing constructor is reported to the user as an invalid IP address or
                    // data port for the device.
                    cp = new DeviceManager_Communicator_TCPIP( this, net_props);
                  }
                  catch ( Exception e )
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion konnte DeviceManager_Communicator_TCPIP nicht erzeugen" + e.Message );
                    bConnectError = true;
                    sConnectErrorMessage = sConnectErrorMessage + "  - " + ((ITranslation_Provider)this.PlugInModule).Translate( "DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n" );
                  }
                  break;
              }
            }

            if ( (!bConnectError ) && ( cp != null ) )
            {
              try
              {
                // When Connect returns false, DisConnect is still called so the communicator is
                // closed before the next device is handled.
                if ( !cp.Connect() )
                {
                  bConnectError = true;
                  sConnectErrorMessage = sConnectErrorMessage + "  - " + ((ITranslation_Provider)this.PlugInModule).Translate( "DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n" );


                  cp.DisConnect();
                }
              }
              catch ( Exception e )
              {
                // The disconnect is wrapped in its own empty try so that a second exception cannot
                // escape and hide the recorded connect failure.
                try{cp.DisConnect();}catch{}
                System.Diagnostics.Trace.WriteLine( "AddDevice_Worker konnte kein Connect ausführen" + e.Message );
                bConnectError = true;
                sConnectErrorMessage = sConnectErrorMessage + "  - " + ((ITranslation_Provider)this.PlugInModule).Translate( "DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n" );
              }
            }

            if ( (!bConnectError ) && ( cp != null ) )
            {
              try
              {
                // Login exceptions are sorted by type: the SecurityException_V0101 branch also
                // checks IsDeviceInUse, the SecurityException branch handles only timeout and
                // invalid password, and any other exception counts as a communication problem.
                cp.Send_Login(baPassword);
              }
              catch ( Exception e )
              {
                bConnectError = true;

                if ( e is SecurityException_V0101 )
                {
                  SecurityException_V0101 oSecurityException = ((SecurityException_V0101)e);

                  if (oSecurityException.IsPasswordTimeout)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion() konnte nicht ausführen" + e.Message );
                    sConnectErrorMessage = sConnectErrorMessage + "  - " + net_props.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                  }
                  else if (oSecurityException.IsInvalidPassword)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion() ungültiges Passwort" + e.Message );
                    // Deleting the stored password on rejection means the next attempt for this
                    // device finds no password and stops at the password check above, instead of
                    // retrying the rejected one.
                    this.KnownDevices_DeleteDevicePassword(net_props);
                    sConnectErrorMessage = sConnectErrorMessage + "  - " + net_props.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                  }
                  else if ( oSecurityException.IsDeviceInUse )
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion() Gerät ist momentan bereits verbunden" + e.Message );
                    sConnectErrorMessage = sConnectErrorMessage + "  - " + net_props.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                  }

                  try
                  {
                    // After a security failure the connection is closed with
                    // DisConnect_AfterSecurityException rather than the plain DisConnect used for
                    // other errors; its own exception is only traced.
                    cp.DisConnect_AfterSecurityException();
                  }
                  catch( Exception eDisConnect )
                  {
                    System.Diagnostics.Trace.WriteLine( "AddDevice_Worker() DisConnect_AfterSecurityException throw: " + eDisConnect.Message );
                  }
                }
                else if ( e is SecurityException )
                {
                  SecurityException oSecurityException = ((SecurityException)e);

                  if (oSecurityException.IsPasswordTimeout)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion() konnte nicht ausführen" + e.Message );
                    sConnectErrorMessage = sConnectErrorMessage + "  - " + net_props.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                  }
                  else if (oSecurityException.IsInvalidPassword)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion() ungültiges Passwort" + e.Message );
                    this.KnownDevices_DeleteDevicePassword(net_props);
                    sConnectErrorMessage = sConnectErrorMessage + "  - " + net_props.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                  }

                  try
                  {
                    cp.DisConnect_AfterSecurityException();
                  }
                  catch( Exception eDisConnect )
                  {
                    System.Diagnostics.Trace.WriteLine( "AddDevice_Worker() DisConnect_AfterSecurityException throw: " + eDisConnect.Message );
                  }
                }
                else
                {
                  bConnectError = true;
                  sConnectErrorMessage = sConnectErrorMessage + "  - "
                                       + ((ITranslation_Provider)this.PlugInModule).Translate(
                                         "DeviceManager.ConnectErr9",
                                         " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen"
                                         );
                  System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion Verbindungsschwierigkeiten" + e.Message );

                  try
                  {
                    cp.DisConnect();
                  }
                  catch( Exception eDisConnect )
                  {
                    System.Diagnostics.Trace.WriteLine( "AddDevice_Worker() DisConnect throw: " + eDisConnect.Message );
                  }
                }

                // Clearing cp makes the watchdog and login-script block below skip this device, in
                // addition to bConnectError being set.
                cp = null;

              }

            }

            if ( !bConnectError && (cp!=null) )
            {
              // The communication watchdog is started only once connect and login have both
              // succeeded, and before the login script runs.
              cp.StartCommunicationWatchDog();

              string sError = string.Empty;
              try
              {
                // ExecuteLoginScript is called with null and 0L; afterwards the connection is
                // closed and the thread pauses 200 ms before the next device, with any disconnect
                // error ignored.
                sError = ExecuteLoginScript( cp, null, 0L );
                try
                {
                  cp.DisConnect();
                  System.Threading.Thread.Sleep(200);
                }catch{}
                cp = null;
              }
              catch( Exception e )
              {
                bConnectError = true;
                sConnectErrorMessage = sConnectErrorMessage + "  - " + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr10", " PlugIn Daten konnten nicht vom Gerät geladen oder verarbeitet werden\r\n");
                // cp can still be set when the script throws, so it is disconnected here inside an
                // empty try before being dropped.
                try{cp.DisConnect();}catch{}
                cp = null;
                System.Diagnostics.Trace.WriteLine( "SetNetworkOnline_CheckAssemblyVersion konnte ExecuteLoginScript nicht ausführen" + e.Message );
              }
            }

          }

        }

      }

      return true;
    }


    /// <summary>
    /// Returns true when no device was online, or when the offline worker reports that every device
    /// disconnected. Returns false when the user declines the warning or the worker reports a
    /// failure. bSilent suppresses both the warning dialogs here and the worker's error box.
    /// </summary>
    public bool SetNetworkOffline( bool bSilent)
    {
      // The recording flag is cleared before any check, so it stays cleared even if the user
      // answers No below.
      this.MultiSequenz.SetRecordingFlag(false);
      bool bAllDisconnected = true;
      bool bAnyDeviceRecodingMode = false;
      bool bAnyDeviceLivePreview = false;
      // Example: with two devices where only the second is online with RecordMode Live,
      // bAllDisconnected ends false and both recording flags end true, so the live-preview warning
      // is shown.
      for (int iDev = 0 ; iDev < this.Count ; iDev++) {
        Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice ioDevice = null;
        ioDevice = this.DeviceFromIndex(iDev);
        if (ioDevice != null) {
          if (ioDevice.DeviceOnline) bAllDisconnected = false;
          if (ioDevice.RecordMode != eDevice_RecordMode.Undefined) {
            bAnyDeviceRecodingMode = true;
            if (ioDevice.RecordMode == eDevice_RecordMode.Live) bAnyDeviceLivePreview = true;
          }
        }
      }
      // When nothing is online, the method returns at once without a progress window or a
      // NetworkStateChanged event.
      if (bAllDisconnected) return true;
      if (bAnyDeviceRecodingMode && (! bSilent)) {
        // The two warnings differ: a non-live recording says the camera network keeps recording on
        // its own and can be downloaded later, while a live recording says the data already
        // recorded is lost.
        if (! bAnyDeviceLivePreview) {
          string sMsg = this.PlugInModule.Translate("DeviceManager.DisconnectWarning1",
                                                     "Die Aufnahmesteuerung befindet sich noch im Aufnahmemodus.\r\n" +
                                                     "Wird das Netzwerk nun getrennt ohne die Aufnahme zu beenden,\r\n" +
                                                     "so führt das Kameranetzwerk eine autonome Aufnahme durch,\r\n" +
                                                     "die nach Wiederverbindung mit Hilfe der Aufnahmesteuerung heruntergeladen werden kann.\r\n" +
                                                     "\r\n" +
                                                     "Netzwerk trotzdem trennen ?" );
          if (System.Windows.Forms.DialogResult.No == System.Windows.Forms.MessageBox.Show(sMsg, this.PlugInModule.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.YesNo, MessageBoxIcon.Information)) return false;
        } else {
          string sMsg = this.PlugInModule.Translate("DeviceManager.DisconnectWarning2",
                                                     "Die Aufnahmesteuerung befindet sich noch im Live-Aufnahmemodus.\r\n" +
                                                     "Wird das Netzwerk nun getrennt ohne die Aufnahme zu beenden," +
                                                     " so gehen die bereits aufgenommenen Daten verloren.\r\n" +
                                                     "\r\n" +
                                                     "Netzwerk trotzdem trennen ?" );
          if (System.Windows.Forms.DialogResult.No == System.Windows.Forms.MessageBox.Show(sMsg, this.PlugInModule.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.YesNo, MessageBoxIcon.Information)) return false;
        }
      }
      ProgressWindow progwnd = new ProgressWindow(this, this);
      progwnd.Text = Translate("CommonTitle.Disonnecting", "Trenne...");
      progwnd.AllowAbort = false;
      // bSilent travels to SetNetworkOffline_Worker as oProcessData_SetNetworkOffline.
      progwnd.ProcessData = bSilent;
      progwnd.StartThread_DoWork( new DelegateProgressWindowThread(SetNetworkOffline_Worker), ThreadPriority.Normal, "SetNetworkOffline_Worker" );
      // The event is raised after the worker call whether or not the devices went offline cleanly.
      NetworkStateChanged_Raise(this, null);
      // Any ProcessResult that is not a bool is treated as failure.
      if (progwnd.ProcessResult is bool) return (bool)progwnd.ProcessResult;
      return false;
    }

    /// <summary>
    /// Worker delegate for ProgressWindow, used both by SetNetworkOffline and by the reconnect
    /// loop. It asks each device to go offline, collects translated error lines, and stores its
    /// bool outcome in both the callback's ProcessResult and its return value.
    /// </summary>
    private object SetNetworkOffline_Worker( IProgressCallback itfProgressCallback, object oProcessData_SetNetworkOffline )
    {
      // ProcessResult is preset to false so that a caller reading it sees failure if the worker
      // ends before reaching the result assignment.
      object oProcessResult = (object)false;
      if(itfProgressCallback != null) itfProgressCallback.ProcessResult = oProcessResult;

      // The progress range is 1000 per device, matching the 1000 ms given to each
      // SetDeviceOffline. For example, 3 devices give a range of 0..3000, which jumps to its end
      // once the loop finishes.
      long lTimeout = 1000L * (long)this.Count;
      long lProgressEnd = lTimeout;

      long lTimeoutStep = 10;
      if ( lTimeoutStep < 1 ) lTimeoutStep = 1;

      try
      {
        try
        {
          System.Diagnostics.Trace.WriteLine("SetNetworkOffline_Worker() starte Netzwerk offline gehen");

          bool bSilent = true;
          // If the process data is not a bool, the worker stays silent.
          if(oProcessData_SetNetworkOffline is bool)
          {
            bSilent = (bool)oProcessData_SetNetworkOffline;
          }

          if(itfProgressCallback != null) itfProgressCallback.Begin(0L, lTimeout);

          string sError = this.PlugInModule.Translate("DeviceManager.DisConnectErr1", "Beim Trennen des Netzwerkes traten folgende Fehler auf:\r\n\r\n");
          // bError works as a success flag: it starts true and is set false on any failure, so it
          // ends true only when every non-null device went offline without a false return or an
          // exception.
          bool bError = true;

          for ( int iDev = 0; iDev < this.Count; iDev++ )
          {
            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice device = null;
            device = DeviceFromIndex( iDev );

            if ( device != null )
            {
              try
              {
                System.Diagnostics.Trace.WriteLine("SetNetworkOffline_Worker() gehe offline mit Gerät : " + device.DeviceName);
                // A false return marks this device as not cleanly disconnected, but the loop
                // continues with the remaining devices.
                if ( ! device.SetDeviceOffline( itfProgressCallback, 1000L ) )
                {
                  bError = false;
                  sError = sError + "  - " + device.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.DisConnectErr2", " konnte nicht ordnungsgemäß getrennt werden\r\n");
                }
              }
              catch( Exception e )
              {
                System.Diagnostics.Trace.WriteLine("SetNetworkOffline_Worker() Exception bei offline gehen mit Gerät : " + device.DeviceName);
                if ( e is SecurityException_V0101 )
                {
                  SecurityException_V0101 oSecurityException = ((SecurityException_V0101)e);
                  if (oSecurityException.IsPasswordTimeout)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker() konnte nicht ausführen" + e.Message );
                    sError = sError + "  - " + device.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                  }
                  else if (oSecurityException.IsInvalidPassword)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker() ungültiges Passwort" + e.Message );
                    // As in the connect path, a rejected password is removed from the known
                    // devices so it is not sent again.
                    this.KnownDevices_DeleteDevicePassword(device);
                    sError = sError + "  - " + device.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                  }
                  else if ( oSecurityException.IsDeviceInUse )
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker() Gerät ist momentan bereits verbunden" + e.Message );
                    sError = sError + "  - " + device.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                  }
                }
                else if ( e is SecurityException )
                {
                  SecurityException oSecurityException = ((SecurityException)e);
                  if (oSecurityException.IsPasswordTimeout)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker() konnte nicht ausführen" + e.Message );
                    sError = sError + "  - " + device.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                  }
                  else if (oSecurityException.IsInvalidPassword)
                  {
                    System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker() ungültiges Passwort" + e.Message );
                    this.KnownDevices_DeleteDevicePassword(device);
                    sError = sError + "  - " + device.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                  }
                }
                else
                {
                  System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker() konnte bSetDeviceOffline nicht ausführen" + e.Message );
                  sError = sError + "  - " + device.GetDisplayName() + ":" + ((ITranslation_Provider)this.PlugInModule).Translate("DeviceManager.DisConnectErr2", " konnte nicht ordnungsgemäß getrennt werden\r\n");
                }
                // Every exception counts as a failure, including security exceptions whose flags
                // match none of the branches above and so add no text.
                bError = false;
              }
            }
          }
          oProcessResult = bError;
          if(itfProgressCallback != null)
          {
            itfProgressCallback.StepTo( lProgressEnd );
            itfProgressCallback.ProcessResult = oProcessResult;
          }
          Thread.Sleep(100);

          // The error box, with its extra advice text, is shown only when something failed and the
          // call is not silent; the reconnect loop passes true, so it never sees this dialog.
          if ( ! bError && ! bSilent )
          {
            sError += this.PlugInModule.Translate("DeviceManager.Error_ToDo_Network", "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden");
            MessageBox.Show( sError, this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error );
          }
        }
        catch
        {
          System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker(): Overall Exception !");
          Thread.Sleep(100);
        }
      }
      finally
      {
        // The network is marked offline even when devices failed or an exception escaped the inner
        // block. The progress is also moved to its end and finished in every case.
        m_bNetworkOnline = false;

        System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker(): Beende Progres Bar und damit den modalen dialog");
        if(itfProgressCallback != null)
        {
          itfProgressCallback.StepTo(lProgressEnd);
          itfProgressCallback.ProcessResult = oProcessResult;
          itfProgressCallback.End();
          Thread.Sleep(100);
        }
      }

      System.Diagnostics.Trace.WriteLine( "SetNetworkOffline_Worker(): return");
      return oProcessResult;
    }


    /// <summary>
    /// Number of successful reconnects performed by ReconnectNetwork_AfterCommunicationError, read
    /// under lock(this).
    /// </summary>
    public int ReconnectNetwork_AfterCommunicationError_Count
    {
      get
      {
        int iCount = 0;
        lock (this)
        {
          iCount = m_iReconnectNetwork_AfterCommunicationError_Count;
        }
        return iCount;
      }
    }

    /// <summary>
    /// Recovers from a communication error by repeatedly taking the network offline and bringing it
    /// online again until a reconnect succeeds. Returns true when it reconnected, when a reconnect
    /// is already in progress, when the network is skipped as still online, or after a swallowed
    /// exception. Returns false only when a wait dialog ends with a result other than OK.
    /// </summary>
    public bool ReconnectNetwork_AfterCommunicationError(DeviceManager_EventArgs oDeviceManager_EventArgs)
    {
      // Re-entrancy guard: a second call while a reconnect is running returns true immediately and
      // does nothing.
      if (this.m_bProcessingReconnectNetwork) return true;
      this.m_bProcessingReconnectNetwork = true;
      try
      {
        // When the state is Online and CheckNetworkCommunicationError returns true, no reconnect
        // is made. The finally block still clears the guard, but UpdateControls at the end is not
        // reached on this return.
        if (this.NetworkState == eDeviceManager_NetworkState.Online && this.CheckNetworkCommunicationError()) return true;
        string sMsgInfoEvent = "";
        // Builds the detail shown in the message. For example, device "Cam1" with a
        // DeviceEventArgs tag of "DataConnection" gives "(Cam1 [D])", a "MessageConnection" tag
        // gives "[M]", and null arguments leave an empty string.
        if (oDeviceManager_EventArgs != null) 
        {
          sMsgInfoEvent += "(";
          if (oDeviceManager_EventArgs.Device != null) sMsgInfoEvent += oDeviceManager_EventArgs.Device.DeviceName;
          DeviceEventArgs oDeviceEventArg = (oDeviceManager_EventArgs.Tag as DeviceEventArgs);
          if (oDeviceEventArg != null) 
          {
            string sTag = (oDeviceEventArg.Tag as string);
            if (sTag != null) 
            {
              if (sTag == "MessageConnection") sMsgInfoEvent += " [M]";
              if (sTag == "DataConnection") sMsgInfoEvent += " [D]";
            }
          }
          sMsgInfoEvent += ")";
        }
        string sMsg_PresentationConnectionError = string.Format(this.PlugInModule.Translate("DeviceManager.Error_Communication_ReconnectMessage",
                                                                                                    "Die Kommunikation dem Kamera-Netzwerk ist gestört ({0})," +
                                                                                                    "&#13;Alle 10 Sekunden wird versucht das Kamera-Netzwerk wieder zu verbinden." +
                                                                                                    "&#13;Drücken Sie Abbrechen, um den Vorgang zu stoppen.")
                                                                ,sMsgInfoEvent);
        // The modes are captured before RecordControl_Stop changes them, and eMonitoringMode is
        // later passed to RecordControl_ReSyncWithNetworkState after a successful reconnect.
        eDevice_RecordMode eRecordMode = RecordControl_RecordMode;
        eDevice_RecordMode eMonitoringMode = RecordControl_MonitoringMode;
        eRecordControl_RecordStatus eRecordStatus = RecordControl_RecordStatus;
        RecordControl_Stop();
        this.MultiSequenz.SetRecordingFlag(false);

        bool repeat_status = true;
        // Each pass waits 2 s, takes all devices offline silently, waits 10 s (the only step the
        // user can abort), and then tries to go online. A pass that fails starts over, so
        // successive attempts are at least 12 s plus worker time apart.
        while(repeat_status == true)
        {
          ProgressWindow progwnd = null;

          /// 2 Sekunden warten bis dem Kamera-Netzwerk die Chance gegeben wird, eventuelle noch laufende Selftests/Connectionchecks/...
          /// an den Ziel-Endpunkten zu beenden.
          progwnd = new ProgressWindow( this, this );
          progwnd.Text            = this.PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
          progwnd.InfoText        = sMsg_PresentationConnectionError;
          // DialogResult is preset to OK so that only a change during the wait ends the method;
          // the check after this wait mirrors the one after the abortable 10 s wait.
          progwnd.DialogResult    = DialogResult.OK;
          progwnd.AllowAbort      = false;
          
          progwnd.StartThread_DoSleep( 2000L );

          if (progwnd.DialogResult != DialogResult.OK)
          {
            return false;
          }

          /// Zuerst die entstandene Verbindung abbauen
          progwnd                 = new ProgressWindow( this, this);
          progwnd.Text            = this.PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
          progwnd.InfoText        = sMsg_PresentationConnectionError;
          progwnd.AllowAbort      = false;
          progwnd.ProcessData     = true;
          // ProcessData true makes the offline worker silent, so no error box interrupts the loop.
          progwnd.StartThread_DoWork( new DelegateProgressWindowThread(SetNetworkOffline_Worker), ThreadPriority.Normal, "SetNetworkOffline_Worker" );

          // The network is marked offline and the controls and device status are refreshed no
          // matter what the offline worker reported.
          this.m_bNetworkOnline = false;
          PlugInModule.UpdateControls();
          this.DeviceStatusChanged_Raise(this, null);

          /// Alle 10 Sekunden versuchen denselben Vorgang zu wiederholen.
          progwnd                 = new ProgressWindow( this, this );
          progwnd.Text            = this.PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
          progwnd.InfoText        = sMsg_PresentationConnectionError;
          progwnd.DialogResult    = DialogResult.OK;
          // Aborting here makes the method return false; the finally block clears the guard, but
          // NetworkStateChanged is not raised and UpdateControls at the end is not reached.
          progwnd.AllowAbort      = true;

          progwnd.StartThread_DoSleep( 10000L );

          if (progwnd.DialogResult != DialogResult.OK)
          {
            return false;
          }

          /// Neue Verbindung aufbauen
          progwnd              = new ProgressWindow( this, this );
          progwnd.Text         = this.PlugInModule.Translate("DeviceManager.Error_Communication_Reconnect", "Wiederaufbau der Verbindung...");
          progwnd.InfoText     = sMsg_PresentationConnectionError;
          progwnd.AllowAbort   = false;

          // SetNetworkOnline_Worker receives its settings as an ArrayList in this order:
          // synchronisation type Content first, then the date-time synchronisation flag true.
          eSynchronisationType eNetworkReconnect_SynchronisationType = eSynchronisationType.Content;
          bool                 bNetworkReconnect_SynDateTime         = true;

          System.Collections.ArrayList cal = new System.Collections.ArrayList();
          cal.Add( eNetworkReconnect_SynchronisationType );
          cal.Add( bNetworkReconnect_SynDateTime );
          progwnd.ProcessData = cal;

          progwnd.StartThread_DoWork( new DelegateProgressWindowThread( SetNetworkOnline_Worker ), ThreadPriority.Normal, "SetNetworkOnline_Worker" );

          // ProcessResult is unboxed directly as a bool to decide whether the pass succeeded.
          if( (bool)progwnd.ProcessResult )
          {
            m_iReconnectNetwork_AfterCommunicationError_Count++;
            System.Diagnostics.Trace.WriteLine("ReconnectNetwork_AfterCommunicationError is calling RecordControl_ReSyncWithNetworkState");
            this.m_bNetworkOnline = true;

            // The network is marked online before the record control is re-synchronised with the
            // monitoring mode saved before the stop.
            this.RecordControl_ReSyncWithNetworkState( eMonitoringMode );
            repeat_status = false;
          }
          else
          {
            this.m_bNetworkOnline = false;
          }
        }

        System.Diagnostics.Trace.WriteLine("ReconnectNetwork_AfterCommunicationError is calling NetworkStateChanged_Raise");

        // Raised only after the loop ends with a successful reconnect; the cancel returns above
        // skip it.
        NetworkStateChanged_Raise(this, null);
      }
      catch
      {
      }
      finally
      {
        // Runs on every exit, including the early returns, so a later communication error can
        // start a new reconnect.
        this.m_bProcessingReconnectNetwork = false;
      }
      // Reached after a successful reconnect and after an exception swallowed by the empty catch;
      // both cases return true.
      PlugInModule.UpdateControls();
      return true;
    }

    #endregion

    #region Device Enumerator ( IEnumerator, IEnumerable )

    /// <summary>
    /// IEnumerator interface function to set the index to its beginning
    /// </summary>
    public void Reset() { m_iDeviceEnumeratorPos = -1; }

    #endregion

  }
}
