/*
 * Connects the devices of a MultiSequenz to a network as one unit and reports the result.
 * Initialize binds the manager to a sequence and subscribes to each device's name, status and
 * communication-error events. SetNetworkOnline first checks whether every device is already online
 * and answering. If one is not, it runs SetNetworkOnline_Worker on a progress-window thread, which
 * connects each device with its stored password and takes devices back offline as soon as one
 * fails. m_bNetworkOnline is set on both paths and read by NetworkState. Only the discovery
 * properties are serialized, so a deserialized or cloned instance needs Initialize before
 * PlugInModule is usable.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.Serialization;
using System.Threading;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Windows;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Command;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Archive;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
  #region class MultiSequenzManager
  /// <summary>
  /// DeviceManager
  /// </summary>
  [Serializable]
  public partial class DeviceManager: ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
  {
    /// <summary>
    /// create a new instance
    /// </summary>
    public DeviceManager(MultiSequenz oMultiSequenz)
    {
      // The sequence may be null, as Clone passes it; no device events are subscribed here, which
      // happens only in Initialize.
      m_oMultiSequenz = oMultiSequenz;
      m_oDevice_NetworkDiscoveryProperties = new Device_NetworkDiscoveryProperties();

      m_Delegate_DeviceCommand = new DelegateDeviceCommand(Delegate_SendDeviceCommand);
    }

    /// <summary>
    /// create a new instance used by deserialize routines
    /// </summary>
    protected DeviceManager(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      // No sequence is restored from the stream, so PlugInModule returns null until Initialize is
      // called, and SetNetworkOnline dereferences PlugInModule.
      m_oMultiSequenz = null;
      m_oDevice_NetworkDiscoveryProperties = new Device_NetworkDiscoveryProperties();
      m_Delegate_DeviceCommand = new DelegateDeviceCommand(Delegate_SendDeviceCommand);

      // The false returned when the entry is absent is ignored here; the instance then keeps
      // default discovery properties.
      Deserialize(oSerInfo, oStrmContext);
    }

    /// <summary>
    /// delete instance
    /// </summary>
    ~DeviceManager()
    {
      // Dispose is guarded by m_bIsDisposed, so after an explicit Dispose this only clears the
      // fields again.
      Dispose();
      m_oMultiSequenz = null;

      m_oDevice_NetworkDiscoveryProperties = null;

      m_Delegate_DeviceCommand = null;
    }

    protected bool m_bIsDisposed = false;
    public bool IsDisposed { get { return m_bIsDisposed; } }

    /// <summary>
    /// The flag is set before any work, so a second or re-entrant call returns at once;
    /// RecordControl_Stop runs while the sequence and delegate are still assigned, and they are
    /// cleared only after it returns.
    /// </summary>
    public void Dispose()
    {
      if (m_bIsDisposed)
        return;
      m_bIsDisposed = true;

      RecordControl_Stop();

      m_oMultiSequenz = null;

      m_oDevice_NetworkDiscoveryProperties = null;

      m_Delegate_DeviceCommand = null;

      // Releases the wait handle created at field initialization and nulls it, so later calls skip
      // the Close.
      if (m_oRecordControl_AutoEventThreadFinished != null)
      {
        m_oRecordControl_AutoEventThreadFinished.Close();
        m_oRecordControl_AutoEventThreadFinished = null;
      }
      if (m_oRecordControl_AutoEventThreadFinished != null)
      {
        m_oRecordControl_AutoEventThreadFinished.Close();
        m_oRecordControl_AutoEventThreadFinished = null;
      }
   }

    private MultiSequenz m_oMultiSequenz = null;

    private Device_NetworkDiscoveryProperties m_oDevice_NetworkDiscoveryProperties = null;

    /// <summary>
    /// Set to true by SetNetworkOnline when all devices were already connected, or by the worker on
    /// success; set to false by the worker on failure; read by NetworkState.
    /// </summary>
    private bool m_bNetworkOnline = false;
    private int m_iReconnectNetwork_AfterCommunicationError_Count = 0;
    private bool m_bProcessingReconnectNetwork = false;

    /// <summary>
    /// Starts at -1, the IEnumerator position before the first element.
    /// </summary>
    private int m_iDeviceEnumeratorPos = -1;

    protected DelegateDeviceCommand m_Delegate_DeviceCommand = null;

    private bool m_bProcessingNetworkCommunicationError = false;
    private bool m_bProcessingDeviceCommunicationError = false;

    protected DateTime m_oRecordControl_InitializationStartDateTime = DateTime.Now;
    private eDevice_RecordMode m_eRecordControl_DoRecordMode = eDevice_RecordMode.Unknown;
    private eDevice_RecordMode m_eRecordControl_DoMonitoringMode = eDevice_RecordMode.Unknown;
    private eRecordControl_RecordStatus m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Unknown;
    private Thread m_oRecordControl_WorkerThread = null;
    /// <summary>
    /// Created unsignalled; it is closed in Dispose.
    /// </summary>
    private AutoResetEvent m_oRecordControl_AutoEventThreadFinished = new AutoResetEvent(false);
    private bool m_bRecordControl_ThreadStop = false;
    private object m_oRecordControl_ThreadLock = new object();
    private bool m_bRecordControl_DoRecordMode_ChangeRequest = false;
    private eDevice_RecordMode m_eRecordControl_DoRecordMode_ChangeRequest = eDevice_RecordMode.Unknown;
    private bool m_bRecordControl_DoMonitoringMode_ChangeRequest = false;
    private eDevice_RecordMode m_eRecordControl_DoMonitoringMode_ChangeRequest = eDevice_RecordMode.Unknown;
    private bool m_bRecordControl_DoRecordStatus_ChangeRequest = false;
    private eRecordControl_RecordStatus m_eRecordControl_DoRecordStatus_ChangeRequest = eRecordControl_RecordStatus.Unknown;
    protected bool m_bRecordControl_ArchivationInProgress = false;

    #region ISerializable

    /// <summary>
    /// Delegates to Serialize so that the serialization constructor and GetObjectData share one key
    /// set.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      Serialize(oSerInfo, oStrmContext);
    }

    protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      // Only the discovery properties are written, under this key; the sequence and the online
      // state are not, so a restored manager starts offline with no devices bound.
      oSerInfo.AddValue("Device_NetworkDiscoveryProperties", m_oDevice_NetworkDiscoveryProperties);
    }

    protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      bool bRet = true;
      try
      {
        // The key must match the one written in Serialize; GetValue throws SerializationException
        // when the name is absent from the stream.
        m_oDevice_NetworkDiscoveryProperties = (Device_NetworkDiscoveryProperties)oSerInfo.GetValue("Device_NetworkDiscoveryProperties", typeof(Device_NetworkDiscoveryProperties));
      }
      catch (SerializationException e)
      {
        // On failure the instance falls back to fresh default properties instead of keeping null,
        // and reports false.
        Trace.WriteLine(e.ToString());
        m_oDevice_NetworkDiscoveryProperties = new Device_NetworkDiscoveryProperties();
        bRet = false;
      }
      return bRet;
    }
    #endregion ISerializable

    #region interface IDeviceManager

    #region public -- communication with network

    /// <summary>
    /// Handlers are removed from the old sequence's devices before being added to the new ones, so
    /// calling Initialize twice with the same sequence leaves each device with one subscription per
    /// event; removal with a new delegate instance works because delegates compare equal by target
    /// and method.
    /// </summary>
    public void Initialize(MultiSequenz oMultiSequenz)
    {
      // The check runs before any field changes, so a null argument leaves the current
      // subscriptions and sequence untouched.
      if (oMultiSequenz == null)
        throw new ArgumentNullException("MultiSequenz oMultiSequenz", "Initialize(): Initialize was called with null reference");

      if (m_oMultiSequenz != null)
      {
        foreach(SingleSequenz oSingleSequenz in m_oMultiSequenz.SingleSequenzList)
        {
          // Null entries and entries without a Device are skipped in both loops.
          if (oSingleSequenz != null)
          {
            if (oSingleSequenz.Device != null)
            {
              oSingleSequenz.Device.DeviceNameChanged -= new DeviceEventHandler(this.OnDeviceNameChanged);
              oSingleSequenz.Device.DeviceStatusChanged -= new DeviceStatusEventHandler(this.OnDeviceStatusChanged);
              oSingleSequenz.Device.DeviceCommunicationError -= new DeviceEventHandler(this.OnDeviceCommunicationError);
            }
          }
        }
      }

      m_oMultiSequenz = oMultiSequenz;

      foreach (SingleSequenz oSingleSequenz in m_oMultiSequenz.SingleSequenzList)
      {
        if (oSingleSequenz != null)
        {
          if (oSingleSequenz.Device != null)
          {
            oSingleSequenz.Device.DeviceNameChanged += new DeviceEventHandler(this.OnDeviceNameChanged);
            oSingleSequenz.Device.DeviceStatusChanged += new DeviceStatusEventHandler(this.OnDeviceStatusChanged);
            oSingleSequenz.Device.DeviceCommunicationError += new DeviceEventHandler(this.OnDeviceCommunicationError);
          }
        }
      }
    }

    /// <summary>
    /// Erstellt für diese Instanz eine Kopie und gibt diese als Referenz zurück
    /// Bestehende Referenzen in der Kopie werden soweit möglich auf die Referenz-Objekte gelegt,
    /// wenn die Referenz-Objekte in der Kopie auch vorhanden sind, ansonsten werden neue Objekte 
    /// erstellt
    /// </summary>
    public object Clone()
    {
      // The copy has no sequence and no event subscriptions; only the discovery properties are
      // duplicated through their own Clone, so the copy needs Initialize before it can reach the
      // plug-in module.
      DeviceManager oTemp = new DeviceManager(null);

      oTemp.NetworkDiscoveryProperties = (Device_NetworkDiscoveryProperties)NetworkDiscoveryProperties.Clone();

      return oTemp;
    }
    #endregion interface IDeviceManager
    #endregion public

    #region interface IDeviceManager

    #region NetworkProperties

    public MultiSequenz MultiSequenz
    {
      get
      {
        return m_oMultiSequenz;
      }
    }

    /// <summary>
    /// Returns null while no sequence is bound; SetNetworkOnline, the worker and the message paths
    /// call members on it without checking, so Initialize must come first.
    /// </summary>
    public IDevicePlugInModule_SBOX_M PlugInModule
    {
      get
      {
        if (m_oMultiSequenz == null)
          return null;


        return m_oMultiSequenz.PlugInModule;
      }
    }

    /// <summary>
    /// The setter accepts any value, including null; Clone uses it to install the copied
    /// properties.
    /// </summary>
    public Device_NetworkDiscoveryProperties NetworkDiscoveryProperties
    {
      get
      {
        return m_oDevice_NetworkDiscoveryProperties;
      }
      set
      {
        m_oDevice_NetworkDiscoveryProperties = value;
      }
    }

    /// <summary>
    /// zeigt einen Dialog zum Ändern der Netzwerkeigenschaften an
    /// </summary>
    public bool NetworkDiscovery_ChangeProperties()
    {
      // The dialog receives the manager's own properties object, not a copy; the method returns
      // true only when the dialog closes with DialogResult.OK.
      Device_NetworkDiscoveryProperties_Dlg oDeviceNetworkPropertiesDlg =
        new Device_NetworkDiscoveryProperties_Dlg(this, m_oDevice_NetworkDiscoveryProperties);

      if (DialogResult.OK == oDeviceNetworkPropertiesDlg.ShowDialog())
        return true;

      return false;
    }
    #endregion NetworkProperties

    #endregion interface IDeviceManager

    #region interface IDeviceManager

    #region attribute with notify

    public event DeviceManagerEventHandler NetworkStateChanged;

    /// <summary>
    /// The null check lets the event be raised with no subscribers; SetNetworkOnline raises it with
    /// null event arguments.
    /// </summary>
    public virtual void NetworkStateChanged_Raise(Object sender, DeviceManager_EventArgs e)
    {
      if (NetworkStateChanged != null)
        NetworkStateChanged(sender, e);
    }

    /// <summary>
    /// liefert den aktuellen Netzwerkstatus
    /// </summary>
    public eDeviceManager_NetworkState NetworkState
    {
      get
      {
        // The result is Unknown unless a case matches: with Count 0 it is NoDevices whatever the
        // flag says, and with devices present it is Online only when m_bNetworkOnline is true, so
        // two devices with the flag false give Unknown.
        eDeviceManager_NetworkState eNetworkState = eDeviceManager_NetworkState.Unknown;

        lock (this)
        {
          if (Count == 0)
            eNetworkState = eDeviceManager_NetworkState.NoDevices;
          else if (m_bNetworkOnline)
            eNetworkState = eDeviceManager_NetworkState.Online;
        }

        return eNetworkState;
      }
    }
    #endregion attribute with notify

    #region communication with network

    /// <summary>
    /// Netzwerkverbindung herstellen
    /// </summary>
    public bool SetNetworkOnline(eSynchronisationType eSyncType)
    {
      // Uses the non-silent path, so result dialogs may be shown.
      return SetNetworkOnline(eSyncType, false);
    }

    /// <summary>
    /// Netzwerkverbindung herstellen
    /// </summary>
    public bool SetNetworkOnline(eSynchronisationType eSyncType, bool bSilent)
    {
      Trace.WriteLine("SetNetworkOnline(): Begin ");

      bool bRet = false;
      
      // Starts as true, so with no devices the loop does nothing, the progress window is skipped
      // and the network is marked online at once.
      bool bConnectionToDevice_Established = true;

        //-check if all device are initialised
        for (int iIndex = 0; iIndex < Count & bConnectionToDevice_Established != false; iIndex++)
        {
          IDevice oDevice = null;
          oDevice = DeviceFromIndex(iIndex);
          // The loop stops at the first device that reports offline or fails CheckConnection;
          // CheckConnection is called only on devices that report DeviceOnline, and null entries
          // are skipped.
          if (oDevice != null)
          {
            if (!oDevice.DeviceOnline)
              bConnectionToDevice_Established = false;
            else
            {
              if (!oDevice.CheckConnection())
              bConnectionToDevice_Established = false;
            }
          }
        } //-for(iIndex)    
   
       if (!bConnectionToDevice_Established)
      {
        // Any device not connected causes the whole network to be reconnected through the worker,
        // not just that device; aborting is disabled so the worker always runs to its own end.
        ProgressWindow oProgressWindow = new ProgressWindow(this, this);
        oProgressWindow.Text = this.Translate("CommonTitle.Connecting", "Verbinde...");
        oProgressWindow.AllowAbort = false;

        // The order matters: the worker reads the sync type from index 0 and the silent flag from
        // index 1, falling back to defaults when either is missing or of another type.
        ArrayList oAppData_SetNetworkOnline = new ArrayList();
        oAppData_SetNetworkOnline.Add(eSyncType);
        oAppData_SetNetworkOnline.Add(bSilent);

        oProgressWindow.ProcessData = oAppData_SetNetworkOnline;
        oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(this.SetNetworkOnline_Worker),
                                           ThreadPriority.BelowNormal, "SetNetworkOnline_Worker");
        // Only a boxed true counts as success; the worker publishes false before doing any work,
        // so a null or false ProcessResult leaves bRet false. On this path m_bNetworkOnline is set
        // by the worker, not here.
        if (oProgressWindow.ProcessResult is bool && (bool)oProgressWindow.ProcessResult)
        {
          bRet = true;
          bConnectionToDevice_Established = true;
        }
      }
      else
      {
        bRet = true;
        // Fast path: every device was already online and answered, so no connection attempt is
        // made.
        m_bNetworkOnline = true;
      }

      Trace.WriteLine("SetNetworkOnline(): NetworkStateChanged_Raise ");
 
      // The event and the control update happen on success and on failure alike, so listeners
      // always see the attempt end.
      NetworkStateChanged_Raise(this, null);
      PlugInModule.UpdateControls();

      if (bRet)
      {
        #region Update known devices table in database

        //-Geräte in BD merken
        for (int iIndex = 0; iIndex < Count; iIndex++)
        {
          IDevice oDevice = null;
          oDevice = DeviceFromIndex(iIndex);
          if (oDevice != null)
            KnownDevices_Update(oDevice);
        } //-for(iIndex)

        #endregion Update known devices table

        #region Inform about current Recordstate and data availability

        // Any record mode other than Unknown counts as a running recording.
        bool bRecordModeDoRun = false;      //-some device was in record mode

        bool bArchiveDataIsReady = false;   //-at least one device has archive data to upload
        bool bRecordDataIsReady = false;    //-at lease one device has record data to upload

        for (int iIndex = 0; iIndex < Count; iIndex++)
        {
          IDevice oDevice = null;
          IDevice_V0101 oDevice_V0101 = null;

          oDevice = DeviceFromIndex(iIndex);

          if (oDevice != null)
          {
            if (oDevice.RecordMode != eDevice_RecordMode.Unknown)
              bRecordModeDoRun = true;

            // Devices implementing IDevice_V0101 are judged by RecordStatus_V0101 and set the
            // archive flag; all others are judged by RecordStatus and set the record-data flag;
            // both flags lead to the same second remark.
            oDevice_V0101 = oDevice as IDevice_V0101;
            if (oDevice_V0101 != null)
            {
              if (oDevice_V0101.RecordStatus_V0101 == eDevice_RecordStatus_V0101.RecordDataReady)
                bArchiveDataIsReady = true;
            }
            else if (oDevice.RecordStatus == eDevice_RecordStatus.RecordDataReady)
              bRecordDataIsReady = true;
          }
        } //-for(iIndex)

        // The two remarks are joined by a blank line: with one device still recording and another
        // holding data, the text is the first remark, "\r\n\r\n", then the second; it is shown
        // only when not empty and bSilent is false.
        string sMessage = "";

        if (bRecordModeDoRun)
          sMessage = string.Format(this.PlugInModule.Translate("DeviceManager.ConnectRemark1",
                                                               "Ein oder mehrere Geräte befinden sich noch im Aufnahmemodus.\r\n" +
                                                               "Die Aufnahmesteuerung wurde daher aktiviert."));

        if (bRecordDataIsReady || bArchiveDataIsReady)
        {
          if (sMessage.Length > 0)
            sMessage += "\r\n\r\n";
          sMessage += string.Format(this.PlugInModule.Translate("DeviceManager.ConnectRemark2",
                                                                "Auf einem oder mehreren Geräten stehen Aufnahmen zum Herunterladen bereit.\r\n" +
                                                                "Weitere Informationen finden Sie in der Aufnahmesteuerung"));
        }
        #endregion Inform about current Recordstate and data availability

        if (sMessage.Length > 0 && !bSilent)
          //-der Nutzer soll hier darüber informiert werden, dass er zu gegebener Zeit Aufnahmen auf die PLC laden soll, diese stehen dann schon sicher bereit
          System.Windows.Forms.MessageBox.Show(sMessage, PlugInModule.Translate("DialogTitle.Info", "Hinweis"));
      }

      Trace.WriteLine("SetNetworkOnline(): End");

      return bRet;
    }

    /// <summary>
    /// Netzwerkverbindung herstellen worker methode
    /// </summary>
    protected object SetNetworkOnline_Worker(IProgressCallback itfProgressCallback, object oProcessData_SetNetworkOnline)
    {
      // False is published to the callback before any work, so if setup throws, the caller still
      // reads a boolean failure.
      object oResult = false;

      if (itfProgressCallback != null)
        itfProgressCallback.ProcessResult = oResult;

      try
      {
        // The progress range grows by 1000 per device, e.g. 3 devices give 0 to 3000; each device
        // advances the bar in steps of lStepSize, and lCurrentStepTo is used at the end to jump
        // the bar to its full length.
        long lStopAt = (1000 * this.Count) + 0;
        long lCurrentStepTo = lStopAt;

        long lStepSize = 10;
        if (lStepSize < 1)
          lStepSize = 1;

        if (itfProgressCallback != null)
          itfProgressCallback.Begin(0, lStopAt);
        try
        {
          // Defaults used when the process data is not an ArrayList or its entries have other
          // types.
          eSynchronisationType eSyncType;

          eSyncType = eSynchronisationType.NormalSync;
          bool bSilent = false;

          ArrayList oAppData_SetNetworkOnline = oProcessData_SetNetworkOnline as ArrayList;
          if (oAppData_SetNetworkOnline != null)
          {
            if (oAppData_SetNetworkOnline.Count > 0 &&
                oAppData_SetNetworkOnline[0] is eSynchronisationType)
              eSyncType = (eSynchronisationType)oAppData_SetNetworkOnline[0];
            if (oAppData_SetNetworkOnline.Count > 1 &&
                oAppData_SetNetworkOnline[1] is bool)
              bSilent = (bool)oAppData_SetNetworkOnline[1];
          }

          // Error text is collected here and shown after the rollback; since the loop stops at the
          // first failing device, at most one device line is appended.
          string strMessageAll = PlugInModule.Translate("DeviceManager.ConnectErr1",
                                                        "Beim Verbinden des Netzwerkes traten folgende Fehler auf:\r\n");

          // The loop ends at the first device that cannot be connected; devices after it are never
          // tried.
          bool bCanContinue = true;
          for (int iIndex = 0; iIndex < Count && bCanContinue != false; iIndex++)
          {
            IDevice oDevice = null;
            oDevice = DeviceFromIndex(iIndex);

            if (oDevice != null)
            {
              byte[] bDevicePassword = null;

              //-connect to device
              if (bCanContinue)
              {
                // A missing or empty stored password counts as a failure without attempting the
                // connection.
                bDevicePassword = GetDevicePassword(oDevice);
                if (bDevicePassword == null || bDevicePassword.Length == 0)
                {
                  strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" +
                                                PlugInModule.Translate("DeviceManager.ConnectErr7",
                                                                       " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");                            
                  bCanContinue = false;
                } 

                if (bCanContinue)
                {
                  try
                  {
                    if (!oDevice.SetDeviceOnline(bDevicePassword, eSyncType, itfProgressCallback, lStepSize))
                    {
                      bCanContinue = false;
                      strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" +
                                                      PlugInModule.Translate("DeviceManager.ConnectErr2",
                                                                             " konnte nicht verbunden werden\r\n");
                    }
                    else
                    {
                      //-update devicemanager data set of device, when device has changed
                      //- parameter settings
                      if ((oDevice.NetworkName != PlugInModule.NetworkName) ||
                          (oDevice.NetworkID != PlugInModule.NetworkID))
                        oDevice.SetNetworkName(PlugInModule.NetworkName, PlugInModule.NetworkID);
                    }
                  }//- try(oDevice.SetDeviceOnline(bDevicePassword, eSyncType, itfProgressCallback, lStepSize))
                  catch(Exception e)
                  {
                    // SecurityException_V0101 is tested first, so its timeout, invalid-password
                    // and device-in-use cases take precedence; on an invalid password the stored
                    // password is deleted so the next attempt does not reuse it. A security
                    // exception matching none of its cases adds no message line but still stops
                    // the loop.
                    if (e is SecurityException_V0101)
                    {
                      SecurityException_V0101 ex = (SecurityException_V0101)e;
                      if (ex.IsPasswordTimeout)
                      {
                        Trace.WriteLine("SetNetworkOnline_Worker() konnte nicht ausführen" + e.Message);

                        strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" +
                                                        PlugInModule.Translate("DeviceManager.ConnectErr15",
                                                                               " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");                            
                      }
                      else if (ex.IsInvalidPassword)
                      {
                        Trace.WriteLine("SetNetworkOnline_Worker() ungültiges Passwort" + e.Message);

                        //-delete invalid once removed password from database
                        KnownDevices_DeleteDevicePassword(oDevice);

                        strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" + 
                                                        PlugInModule.Translate("DeviceManager.ConnectErr3",
                                                                               " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");                            
                      }                      
                      else if (ex.IsDeviceInUse)
                      {
                        Trace.WriteLine("SetNetworkOnline_Worker() Gerät ist momentan bereits verbunden" + e.Message);
                        strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" +
                                                        PlugInModule.Translate("DeviceManager.ConnectErr17",
                                                                               " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");    
                      }
                    }
                    else if (e is SecurityException)
                    {
                      SecurityException ex = (SecurityException)e;
                      if (ex.IsPasswordTimeout)
                      {
                        Trace.WriteLine("SetNetworkOnline_Worker() konnte nicht ausführen" + e.Message);

                        strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" +
                                                        PlugInModule.Translate("DeviceManager.ConnectErr15",
                                                                               " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");                            
                      }
                      else if (ex.IsInvalidPassword)
                      {
                        Trace.WriteLine("SetNetworkOnline_Worker() ungültiges Passwort" + e.Message);

                        //-delete invalid once removed password from database
                        KnownDevices_DeleteDevicePassword(oDevice);

                        strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" + 
                                                        PlugInModule.Translate("DeviceManager.ConnectErr3",
                                                                               " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");                            
                      }                      
                    }
                    else
                    {
                      Trace.WriteLine("SetNetworkOnline_Worker Verbindungsschwierigkeiten" + e.Message);
                      strMessageAll = strMessageAll + "  - " + oDevice.GetDisplayName() + ":" +
                                                      PlugInModule.Translate("DeviceManager.ConnectErr2",
                                                                             " konnte nicht verbunden werden\r\n");    
                    }
                    // Every exception, whatever its type, ends the connection loop.
                    bCanContinue = false;
                  }
                }
              }
            } //-if(oDevice != null)
          } //-for(iIndex)

          // Rollback keeps the network all-or-nothing: every device still reporting online is
          // taken offline, and a failing device's stored password is deleted on a security
          // exception here too.
          if (!bCanContinue)
          {
            for(int iIndex = 0; iIndex < Count; iIndex++)
            {
              IDevice oDevice = null;
              oDevice = DeviceFromIndex(iIndex);
              if (oDevice != null)
              {
                if (oDevice.DeviceOnline)
                {
                  try
                  {
                    if (!oDevice.SetDeviceOffline(itfProgressCallback, lStepSize))
                      bCanContinue = false;
                  }
                  catch (Exception e)
                  {
                    if (e is SecurityException)
                    {
                      Trace.WriteLine("SetNetworkOnline_Worker ungültiges Passwort" + e.Message);

                      //-delete invalid once removed password from database
                      KnownDevices_DeleteDevicePassword(oDevice);
                    }
                    else if (e is DeviceException)
                      Trace.WriteLine("SetNetworkOnline_Worker Verbindungsschwierigkeiten" + e.Message);
                    else
                      Trace.WriteLine("SetNetworkOnline_Worker konnte bSetDeviceOffline nicht ausführen" + e.Message);
                    bCanContinue = false;
                  } //- catch
                } //- if (itfDevice.DeviceOnline) 
              } //- oDevice
            } //- for
          } //- if (!bCanContinue)

          // True only when every non-null device was connected without error.
          oResult = bCanContinue;

          if (itfProgressCallback != null)
          {
            itfProgressCallback.ProcessResult = oResult;
            // Moves the bar to its end regardless of how many steps the devices reported.
            itfProgressCallback.StepTo(lCurrentStepTo);
          }

          Thread.Sleep(100);

          #region print error message if available

          // The online flag is written here, on the worker thread; the error box, with the
          // suggested steps appended, appears only when not silent.
          if (!bCanContinue)
          {
            m_bNetworkOnline = false;
            if (!bSilent)
            {
              strMessageAll += PlugInModule.Translate("DeviceManager.Error_ToDo_Network",
                                                      "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n" +
                                                      ";- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden");
                                                      
              MessageBox.Show(strMessageAll,
                              PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                              MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
          }
          else
            m_bNetworkOnline = true;
          #endregion print error message if available
        } //-try
        finally
        {
          // End runs even when the inner block throws, so the progress window is always told the
          // work has finished.
          if (itfProgressCallback != null)
            itfProgressCallback.End();
        }//- finally
      }
      catch (Exception e)
      {
        // Any exception from setup or from the inner block yields false as the return value; the
        // callback's ProcessResult keeps whatever value was last assigned to it.
        oResult = false;

        Trace.WriteLine("SetNetworkOnline_Worker: " + e.Message);
        Thread.Sleep(100);
      } //- try
      return oResult;
    } //- SetNetworkOnline_Worker()
    #endregion communication with network

    #endregion interface IDeviceManager
  } //- class DeviceManager
  #endregion class DeviceManager
}
