/*
 * Manages the network connection of the devices reached through a MultiSequenz. It reports an
 * Empty, Offline or Online state, connects every device with its stored password, takes devices
 * offline again when any connection fails, and informs listeners and the user of the outcome. The
 * constructor only stores the MultiSequenz; Initialize also wires each device's name, status and
 * communication-error events to this manager, and deserialized or cloned instances have no
 * MultiSequenz until Initialize is called. SetNetworkOnline checks the devices on the calling
 * thread and, when any is not connected, runs SetNetworkOnline_Worker through a ProgressWindow,
 * reading the bool result back from ProcessResult. Only the network discovery properties are
 * serialized.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;

using System.Diagnostics;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;



namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    [Serializable]
    public partial class DeviceManager : ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
    {
        #region class specific members

        /// <summary>
        /// Set at the start of Dispose, so any later call, including the one from the finalizer,
        /// returns at once.
        /// </summary>
        protected Boolean                                                m_bIsDisposed = false;


        /// <summary>
        /// Tracker for IEnumerable
        /// </summary>
        private int                                                      m_iDeviceEnumeratorPos = -1;

        /// <summary>
        /// Source of PlugInModule; null after the deserialization constructor, after Clone and
        /// after Dispose, until Initialize supplies one.
        /// </summary>
        private MultiSequenz                                             m_oMultiSequenz;

        #endregion

        #region Construction / Destruction


        /// <summary>
        /// Stores the MultiSequenz without subscribing to its devices' events; only Initialize
        /// attaches those handlers.
        /// </summary>
        public DeviceManager(MultiSequenz oMultiSequenz)
        {
           
            m_oMultiSequenz                                             = oMultiSequenz;
            m_oDevice_NetworkDiscoveryProperties                 = new Device_NetworkDiscoveryProperties();

            // Bound once per instance; Dispose and the finalizer clear it again.
            m_Delegate_DeviceCommand                                    = new DelegateDeviceCommand(Delegate_SendDeviceCommand);
        }

        /// <summary>
        /// Used by the serializer; the MultiSequenz is not part of the stream, so the instance
        /// stays without one until Initialize is called.
        /// </summary>
        protected DeviceManager(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
           
            m_oMultiSequenz                                             = null;
            // Defaults exist before Deserialize runs, so the object is complete even when reading
            // the stream fails.
            m_oDevice_NetworkDiscoveryProperties                 = new Device_NetworkDiscoveryProperties();

            m_Delegate_DeviceCommand                                    = new DelegateDeviceCommand(Delegate_SendDeviceCommand);

            // The bool result is not checked: a SerializationException leaves default properties
            // in place, while other exception types escape from the constructor.
            Deserialize(oSerInfo, oStrmContext);
        }



        /// <summary>
        /// Destructor
        /// if Dispose() is not explicitly called, Dispose will be called by the destructor.
        /// </summary>
        ~DeviceManager()
        {
            // Dispose returns at once when it already ran, so an explicit Dispose followed by
            // finalization performs the cleanup only once.
            Dispose();

            m_oMultiSequenz                                             = null;
            m_oDevice_NetworkDiscoveryProperties                     = null;

            m_Delegate_DeviceCommand                                    = null;
        }

        /// <summary>
        /// IsDisposed
        /// </summary>
        public Boolean IsDisposed
        {
            get { return m_bIsDisposed; }
        }


        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            if (m_bIsDisposed == true)
            {
                return;
            }

            // The flag is set before any cleanup, so a call that re-enters Dispose during
            // RecordControl_Stop returns at once.
            m_bIsDisposed = true;
                     
            // Runs while the MultiSequenz, delegate and thread-finished event are still set; they
            // are cleared and closed only afterwards.
            RecordControl_Stop();


           

            m_oMultiSequenz = null;

            m_oDevice_NetworkDiscoveryProperties = null;

            m_Delegate_DeviceCommand = null;

            // Closing releases the wait handle, and nulling the field lets later code see null
            // rather than a closed handle.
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

        #endregion

        #region Serialization

        //---------------------------------------------------------------
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }

        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Only the discovery properties are written; the MultiSequenz, the online flag and all
            // record-control state are not saved. The key must match the one Deserialize reads.
            oSerInfo.AddValue("Device_NetworkDiscoveryProperties",   m_oDevice_NetworkDiscoveryProperties);
        }
        /// <summary>
        /// Returns true when the properties were read. On a SerializationException, such as a
        /// missing key, it traces the exception, installs default properties and returns false;
        /// other exception types propagate.
        /// </summary>
        protected Boolean Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Boolean bReturn = true;
            try
            {
                m_oDevice_NetworkDiscoveryProperties = (Device_NetworkDiscoveryProperties)oSerInfo.GetValue("Device_NetworkDiscoveryProperties", typeof(Device_NetworkDiscoveryProperties));
            }
            catch (SerializationException oException)
            {
                Trace.WriteLine(oException.ToString());
                m_oDevice_NetworkDiscoveryProperties = new Device_NetworkDiscoveryProperties();

                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Throws ArgumentNullException on null and then keeps the current MultiSequenz and its
        /// subscriptions. Otherwise it removes the handlers from every device of the previous
        /// MultiSequenz before adding them to every device of the new one. Removing with a newly
        /// created delegate works because delegates compare equal by target and method, so calling
        /// Initialize twice with the same MultiSequenz still leaves one subscription per event.
        /// </summary>
        public void Initialize(MultiSequenz oMultiSequenz)
        {
            if (oMultiSequenz == null)
            {
                throw new ArgumentNullException("MultiSequenz oMultiSequenz", "Initialize(): Initialize was called with null reference");
            }


            if (m_oMultiSequenz != null)
            {
                foreach (SingleSequenz oSingleSequenz in m_oMultiSequenz.SingleSequenzList)
                {
                    // Null sequences and sequences without a device are skipped, in this loop and
                    // in the one below.
                    if (oSingleSequenz != null && oSingleSequenz.Device != null)
                    {
                        oSingleSequenz.Device.DeviceNameChanged          -= new DeviceEventHandler(OnDeviceNameChanged);
                        oSingleSequenz.Device.DeviceStatusChanged        -= new DeviceStatusEventHandler(OnDeviceStatusChanged);
                        oSingleSequenz.Device.DeviceCommunicationError   -= new DeviceEventHandler(OnDeviceCommunicationError);
                    }
                }
            }

            // Assigned between the two loops: the old list must still be reachable for
            // unsubscribing before the new one is subscribed.
            m_oMultiSequenz                                             = oMultiSequenz;
            
            foreach (SingleSequenz oSingleSequenz in m_oMultiSequenz.SingleSequenzList)
            {
                if (oSingleSequenz != null && oSingleSequenz.Device != null)
                {
                    oSingleSequenz.Device.DeviceNameChanged          += new DeviceEventHandler(OnDeviceNameChanged);
                    oSingleSequenz.Device.DeviceStatusChanged        += new DeviceStatusEventHandler(OnDeviceStatusChanged);
                    oSingleSequenz.Device.DeviceCommunicationError   += new DeviceEventHandler(OnDeviceCommunicationError);
                }
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// The clone has a copy of the discovery properties made by their own Clone, but no
        /// MultiSequenz and no event subscriptions. It throws NullReferenceException when the
        /// properties are null, as they are after Dispose.
        /// </summary>
        public object Clone()
        {
            DeviceManager oClone        = new DeviceManager(null);

            oClone.NetworkDiscoveryProperties = (Device_NetworkDiscoveryProperties)this.NetworkDiscoveryProperties.Clone();

            return oClone;
        }


        #endregion

        #region propterties / methods
        public MultiSequenz MultiSequenz
        {
            get { return m_oMultiSequenz; }
        }


        public IDevicePlugInModule_SBOX_M PlugInModule
        {
            get
            {
                // Null when no MultiSequenz is set; SetNetworkOnline and its worker dereference
                // the result without a check.
                if (m_oMultiSequenz == null)
                {
                    return null;
                }
                return m_oMultiSequenz.PlugInModule;
            }
        }

        #endregion

        #region propterties / methods / Network(-Discovery)-Properties
        private Device_NetworkDiscoveryProperties                        m_oDevice_NetworkDiscoveryProperties;

        public Device_NetworkDiscoveryProperties  NetworkDiscoveryProperties
        {
            get { return m_oDevice_NetworkDiscoveryProperties;  }
            set { m_oDevice_NetworkDiscoveryProperties = value; }
        }

        /// <summary>
        /// Shows a modal dialog given this manager and the current properties object, and returns
        /// true only when the dialog ends with OK.
        /// </summary>
        public bool NetworkDiscovery_ChangeProperties()
        {
            Device_NetworkDiscoveryProperties_Dlg oDlg = new Device_NetworkDiscoveryProperties_Dlg(this,m_oDevice_NetworkDiscoveryProperties);
            if (DialogResult.OK == oDlg.ShowDialog())
            {
                return true;
            }

            return false;
        }
        #endregion

        #region propterties / methods / Netzwerkstatus
        public event DeviceManagerEventHandler NetworkStateChanged;

        /// <summary>
        /// Raises only when subscribers exist; SetNetworkOnline passes null as e, so handlers must
        /// accept null event args.
        /// </summary>
        public virtual void NetworkStateChanged_Raise(object sender,DeviceManager_EventArgs e)
        {
            if (NetworkStateChanged != null)
            {
                NetworkStateChanged(sender, e);
            }
        }

        // Application types a device announces (IDevice_NetworkProperties.ApplicationTypeID); the
        // SBOX-M camera is 1, the type the device plug-ins accept. The number of the other device
        // family (eFlowBox) is not given anywhere; 2 only keeps it apart from the camera.
        public enum Firmware_ApplicationType : uint
        {
            SBOX_M_CAM_V10 = 1,
            eFlowBox = 2
        }

        /// <summary>
        /// Written by SetNetworkOnline and SetNetworkOnline_Worker, and read under lock by
        /// NetworkState.
        /// </summary>
        private  bool  m_bNetworkOnline = false;
        private int m_iReconnectNetwork_AfterCommunicationError_Count = 0;
        private bool m_bProcessingReconnectNetwork = false;
        protected DelegateDeviceCommand m_Delegate_DeviceCommand = null;
        private bool m_bProcessingNetworkCommunicationError = false;
        private bool m_bProcessingDeviceCommunicationError = false;
        /// <summary>
        /// Holds the time the instance was created until other code resets it.
        /// </summary>
        protected DateTime m_oRecordControl_InitializationStartDateTime = DateTime.Now;
        private eDevice_RecordMode m_eRecordControl_DoRecordMode = eDevice_RecordMode.Inactive;
        private eDevice_RecordMode m_eRecordControl_DoMonitoringMode = eDevice_RecordMode.Inactive;
        private eRecordControl_RecordStatus m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
        private Thread m_oRecordControl_WorkerThread = null;
        /// <summary>
        /// Created unsignalled; Dispose closes it and sets the field to null.
        /// </summary>
        private AutoResetEvent m_oRecordControl_AutoEventThreadFinished = new AutoResetEvent(false);
        private bool m_bRecordControl_ThreadStop = false;
        private object m_oRecordControl_ThreadLock = new object();
        private bool m_bRecordControl_DoRecordMode_ChangeRequest = false;
        private eDevice_RecordMode m_eRecordControl_DoRecordMode_ChangeRequest = eDevice_RecordMode.Inactive;
        private bool m_bRecordControl_DoMonitoringMode_ChangeRequest = false;
        private eDevice_RecordMode m_eRecordControl_DoMonitoringMode_ChangeRequest = eDevice_RecordMode.Inactive;
        private bool m_bRecordControl_DoRecordStatus_ChangeRequest = false;
        private eRecordControl_RecordStatus m_eRecordControl_DoRecordStatus_ChangeRequest = eRecordControl_RecordStatus.Inactive;
        protected bool m_bRecordControl_ArchivationInProgress = false;

        public eDeviceManager_NetworkState NetworkState
        {
            get 
            {
                eDeviceManager_NetworkState eNetworkState = eDeviceManager_NetworkState.Offline;

                // Count and the online flag are read together under the lock on this instance.
                lock (this)
                {
                    // Empty takes precedence over the flag: with no devices the state is Empty
                    // even after SetNetworkOnline has set the flag to true.
                    if (this.Count == 0)
                    {
                        eNetworkState = eDeviceManager_NetworkState.Empty;
                    }
                    else if (m_bNetworkOnline == true)
                    {
                        eNetworkState = eDeviceManager_NetworkState.Online;
                    }
                }

                return eNetworkState;
            }
        }


        /// <summary>
        /// Non-silent form: the informational and error message boxes may be shown.
        /// </summary>
        public bool SetNetworkOnline(eSynchronisationType eSyncType)
        {
            return SetNetworkOnline(eSyncType, false);
        }

        /// <summary>
        /// Returns true when every device was already connected or the worker connected all of
        /// them. On success it stores each device's values and tells the user when a device is
        /// still recording or holds downloadable recordings, unless bSilent is true.
        /// </summary>
        public bool SetNetworkOnline(eSynchronisationType eSyncType, bool bSilent)
        {
            Trace.WriteLine("SetNetworkOnline(): Begin ");

            // Standard ist keine Verbindung aufbauen !
            bool bReturn = false;

            bool balleVerbunden = true;
            // The loop stops at the first device that is offline or fails CheckConnection; null
            // entries count as connected. With zero devices the flag stays true, so the manager is
            // marked online without connecting anything.
            for (int iIndex = 0; (iIndex < Count) && (balleVerbunden != false); iIndex++)
            {
                IDevice oDevice = null;

                oDevice = this.DeviceFromIndex(iIndex);
                if (oDevice != null)
                {
                    if (oDevice.DeviceOnline == false)
                    {
                        balleVerbunden = false;
                    }
                    else  if (oDevice.CheckConnection() == false)
                    {
                        balleVerbunden = false;
                    }
                }
            }

            if (balleVerbunden == false)
            {
                ProgressWindow oProgressWindow = new ProgressWindow(this, this);

                oProgressWindow.Text = Translate("CommonTitle.Connecting","Verbinde...");
                oProgressWindow.AllowAbort = false;

                // The order must match the worker, which reads the sync type at index 0 and the
                // silent flag at index 1.
                ArrayList alProcessData = new ArrayList();
                alProcessData.Add(eSyncType);
                alProcessData.Add(bSilent);

                oProgressWindow.ProcessData = alProcessData;

                oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(SetNetworkOnline_Worker), ThreadPriority.Normal, "SetNetworkOnline_Worker");
              
                // Anything other than a boxed true counts as failure, including the false the
                // worker stores before it starts connecting.
                if (oProgressWindow.ProcessResult is bool && (bool)(oProgressWindow.ProcessResult) == true)
                {
                    bReturn = true;
                    balleVerbunden = true;
                }
            }
            else
            {
                bReturn         = true;
                // The flag is set here only on the already-connected path; on the worker path, the
                // worker sets it itself.
                m_bNetworkOnline = true;
            }

            Trace.WriteLine("SetNetworkOnline(): NetworkStateChanged_Raise ");
            // Raised whatever the outcome, with null event args.
            NetworkStateChanged_Raise(this, null);

            // Throws NullReferenceException when no MultiSequenz is set.
            PlugInModule.UpdateControls();

            // hole Geräte-Werte und lege diese temporär ab
            if (bReturn == true)
            {
                // Runs only after success; each non-null device is passed to KnownDevices_Update.
                for (int iIndex = 0; iIndex < Count; iIndex++)
                {
                    IDevice oDevice = null;

                    oDevice = this.DeviceFromIndex(iIndex);
                    if (oDevice != null)
                    {
                        KnownDevices_Update(oDevice);
                    }
                }

                // prüfen, ob Geräte noch im Aufnahme-Modus sind oder Aufnahme-Ergebnisse existieren
                {
                    bool bDeviceRecording = false;
                    bool bDeviceHasRecording = false;
                    for (int iIndex = 0; iIndex < Count; iIndex++)
                    {
                        IDevice oDevice = null;
                        IDevice_V0101 oDevice_ext = null;


                        oDevice = this.DeviceFromIndex(iIndex);
                        if (oDevice != null)
                        {
                            if (oDevice.RecordMode != eDevice_RecordMode.Inactive)
                            {
                                // aktuell im Aufnahme-Modus
                                bDeviceRecording = true;
                            }

                            // Devices implementing IDevice_V0101 are judged only by
                            // RecordStatus_V0101, and the others by RecordStatus. A V0101 device
                            // is therefore never checked against its base RecordStatus.
                            oDevice_ext = oDevice as IDevice_V0101;
                            if (oDevice_ext != null)
                            {
                                if (oDevice_ext.RecordStatus_V0101 == eDevice_RecordStatus_V0101.Ready_DataAvailable)
                                {
                                    // Aufnahme-Ergebnes vorhanden
                                    bDeviceHasRecording = true;
                                }
                            }
                            else if (oDevice.RecordStatus == eDevice_RecordStatus.Ready_DataAvailable)
                            {
                                // Aufnahme-Ergebnes vorhanden
                                bDeviceHasRecording = true;
                            }
                        }
                    }

                    String strAppl = "";

                    if (bDeviceRecording == true)
                    {
                        strAppl = String.Format(((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectRemark1", "Ein oder mehrere Geräte befinden sich noch im Aufnahmemodus.\r\nDie Aufnahmesteuerung wurde daher aktiviert."));
                    }
                    if (bDeviceHasRecording == true)
                    {
                        if (strAppl.Length > 0)
                        {
                            strAppl += "\r\n\r\n";
                        }
                        strAppl += String.Format(((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectRemark2", "Auf einem oder mehreren Geräten stehen Aufnahmen zum Herunterladen bereit.\r\nWeitere Informationen finden Sie in der Aufnahmesteuerung"));
                    }
                    // The message is shown only when at least one condition was found and the call
                    // is not silent; with both, the two remarks are separated by a blank line.
                    if (strAppl.Length > 0 && bSilent == false)
                    {
                        MessageBox.Show(strAppl, ((ITranslation_Provider)PlugInModule).Translate("DialogTitle.Info", "Hinweis"));
                    }
                }
            }

            Trace.WriteLine("SetNetworkOnline(): End");

            return bReturn;
        }

        /// <summary>
        /// Worker run by the ProgressWindow. It connects the devices in list order, stops at the
        /// first failure, takes every online device offline again after a failure, and sets the
        /// online flag. It returns, and stores in ProcessResult, a boxed bool.
        /// </summary>
        protected object SetNetworkOnline_Worker(IProgressCallback itfProgressCallback, object oProcessData_SetNetworkOnline)
        {
            object oReturn = false;

            if (itfProgressCallback != null)
            {
                // False is stored before any work, so the caller sees failure if an exception ends
                // the worker early.
                itfProgressCallback.ProcessResult = oReturn;
            }

            try
            {
                // One 1000-unit slice per device, matching the 1000 passed to SetDeviceOnline and
                // SetDeviceOffline. With three devices the range is 0 to 3000, and the bar is set
                // to the end with StepTo only after all connecting and rollback are done.
                Int64           LinearStep         = 1000 * this.Count;
                Int64           LinearStepPosition = LinearStep;

                Int64           LinearResolution   = 10;
                if (LinearResolution < 1) 
                    LinearResolution = 1;


                if (itfProgressCallback != null)
                {
                    itfProgressCallback.Begin(0, LinearStep);
                }

                // Defaults used when the process data is missing, too short or holds values of
                // another type.
                eSynchronisationType eSyncType         = eSynchronisationType.OverrideInPlugIn;
                Boolean              bSilent           = false;

                ArrayList            alProcessData_SetNetworkOnline =oProcessData_SetNetworkOnline as ArrayList;

                if (alProcessData_SetNetworkOnline != null)
                {
                    if (alProcessData_SetNetworkOnline.Count > 0 && alProcessData_SetNetworkOnline[0] is eSynchronisationType)
                    {
                        eSyncType = (eSynchronisationType)alProcessData_SetNetworkOnline[0];
                    }
                    if (alProcessData_SetNetworkOnline.Count > 1 && alProcessData_SetNetworkOnline[1] is bool)
                    {
                        bSilent = (bool)alProcessData_SetNetworkOnline[1];
                    }
                }

                // Login-Skripte der noch nicht verbundenen Geräte ausführen, bevor sie verbunden werden
                SetNetworkOnline_CheckAssemblyVersion();

                string strWarningDevice = ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr1", "Beim Verbinden des Netzwerkes traten folgende Fehler auf:\r\n");
              
                Boolean bReturn = true;
                
                // Devices after the first failure are not attempted; the warning text collects one
                // line for the failing device.
                for (int iIndex = 0; (iIndex < Count) && (bReturn != false); iIndex++)
                {
                    IDevice oDevice = null;

                    oDevice = this.DeviceFromIndex(iIndex);
                    if (oDevice != null)
                    {
                        byte[] arrbyPasswort = null;
                                                      
                        
                        // Anmeldung
                        //-------------------------------------------
                        if (bReturn == true)
                        {
                            // hole Passswort
                            arrbyPasswort = GetDevicePassword(oDevice);
                            // A device without a stored password fails without being contacted.
                            if (arrbyPasswort == null || arrbyPasswort.Length == 0)
                            {
                                strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
                                bReturn = false;
                            }

                            if (bReturn == true)
                            {
                                // Gerät verbinden
                                try
                                {
                                    if (oDevice.SetDeviceOnline(arrbyPasswort, eSyncType, itfProgressCallback, 1000) == false)
                                    {
                                        bReturn = false;
                                        strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden\r\n");
                                    }

                                    else if(oDevice.NetworkName != PlugInModule.NetworkName || oDevice.NetworkID != PlugInModule.NetworkID)
                                    {
                                        oDevice.SetNetworkName(PlugInModule.NetworkName,PlugInModule.NetworkID);
                                    }
                                }
                                catch (Exception oException)
                                {
                                    // SecurityException_V0101 is tested before SecurityException,
                                    // so its own branch, including the device-in-use case, handles
                                    // it. If none of its flags is set, no warning line is added,
                                    // but the attempt still fails.
                                    if (oException is SecurityException_V0101)
                                    {
                                        SecurityException_V0101 oSecurityException = oException as SecurityException_V0101;
                                        
                                        if (oSecurityException.IsPasswordTimeout == true)
                                        {
                                            Trace.WriteLine("SetNetworkOnline_Worker() konnte nicht ausführen" + oException.Message);

                                            strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                                            
                                        }
                                        else if (oSecurityException.IsInvalidPassword == true)
                                        {
                                            Trace.WriteLine("SetNetworkOnline_Worker() ungültiges Passwort" + oException.Message);

                                            // A rejected password is removed from the known
                                            // devices, so the next attempt does not reuse it.
                                            KnownDevices_DeleteDevicePassword(oDevice);
                                            
                                            strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                                        }
                                        else if (oSecurityException.IsDeviceInUse == true)
                                        {
                                            Trace.WriteLine("SetNetworkOnline_Worker() Gerät ist momentan bereits verbunden" + oException.Message);

                                            strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
                                        }

                                    }
                                    else if (oException is SecurityException)
                                    {
                                        SecurityException oSecurityException = oException as SecurityException;
                                        
                                        if (oSecurityException.IsPasswordTimeout == true)
                                        {
                                            Trace.WriteLine("SetNetworkOnline_Worker() konnte nicht ausführen" + oException.Message);

                                            strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
                                            
                                        }
                                        else if (oSecurityException.IsInvalidPassword == true)
                                        {
                                            Trace.WriteLine("SetNetworkOnline_Worker() ungültiges Passwort" + oException.Message);

                                            KnownDevices_DeleteDevicePassword(oDevice);
                                            
                                            strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                                        }
                                        
                                    }
                                    else
                                    {
                                        Trace.WriteLine("SetNetworkOnline_Worker Verbindungsschwierigkeiten" + oException.Message);

                                            strWarningDevice += "  - " + oDevice.GetDisplayName() + ":" + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden\r\n");
                                    }
                                    // Every exception thrown while connecting fails the whole
                                    // operation.
                                    bReturn = false;
                                }
                            }
                        }
                    }
                    
                    
                }

                // Rollback covers every device that reports online, including any that was already
                // online before this call.
                if (bReturn == false)
                {
                    // gestartete verbindungen wieder lösen
                    for (int iIndex = 0; iIndex < Count; iIndex++)
                    {
                        IDevice oDevice = null;

                        oDevice = this.DeviceFromIndex(iIndex);
                        if (oDevice != null && oDevice.DeviceOnline == true) 
                        {
                            try
                            {
                                if (oDevice.SetDeviceOffline(itfProgressCallback, 1000) == false)
                                {
                                    bReturn = false;
                                }
                            }
                            catch (Exception oException)
                            {
                                // Only a SecurityException during disconnect deletes the stored
                                // password; other exceptions are just traced.
                                if (oException is SecurityException)
                                {
                                    Trace.WriteLine("SetNetworkOnline_Worker ungültiges Passwort" + oException.Message);
                                    KnownDevices_DeleteDevicePassword(oDevice);
                                }
                                else if (oException is DeviceException)
                                {
                                    Trace.WriteLine("SetNetworkOnline_Worker Verbindungsschwierigkeiten" + oException.Message);
                                }
                                else
                                {
                                    Trace.WriteLine("SetNetworkOnline_Worker konnte bSetDeviceOffline nicht ausführen" + oException.Message);
                                }
                                bReturn = false;
                            }
                        }
                    }
                }

                oReturn = bReturn;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.ProcessResult = oReturn;
                    itfProgressCallback.StepTo(LinearStepPosition);
                }
                System.Threading.Thread.Sleep(100);

                if (bReturn == false)
                {
                    // On failure the flag is cleared, the advice text is appended to the collected
                    // warnings, and the result is shown as an error box unless silent.
                    m_bNetworkOnline = false;

                    if (bSilent == false)
                    {
                        strWarningDevice += ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.Error_ToDo_Network", "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden");
                        MessageBox.Show(strWarningDevice, ((ITranslation_Provider)PlugInModule).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    m_bNetworkOnline = true;
                }
            }
            catch (Exception oException)
            {
                // An exception outside the per-device handling leaves the online flag unchanged
                // and shows no message; the ProcessResult stored earlier, false or the final
                // result, stays in place.
                oReturn = false;

                Trace.WriteLine("SetNetworkOnline_Worker: " + oException.Message);

                System.Threading.Thread.Sleep(100);
            }
            finally
            {
                if (itfProgressCallback != null)
                {
                    // End runs on every path, including after an exception.
                    itfProgressCallback.End();
                }
            }

            return oReturn;
        }
        #endregion
    }
}
