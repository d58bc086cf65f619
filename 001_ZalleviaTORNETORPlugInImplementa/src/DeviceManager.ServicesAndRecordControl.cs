using System;
using System.Collections;
using System.Threading;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Management;
using System.Diagnostics;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base {
	public partial class DeviceManager : ISerializable,
								 IDeviceManager,
								 IHelp_Provider,
								 ITranslation_Provider,
								 IEnumerator,
								 IEnumerable,
								 ICloneable {
		#region Thread

		// Thread

		// Funktion, welche im eigenen Thread ausgeführt wird
		// Parameter: Interface zum Anzeigen der Statusinfos
		//			  Parameter für die interne Verarbeitung (Normal:IDevice_NetworkProperties)
		// Rückgabe (in Interface geschrieben): Verbindung OK (True), Fehler aufgetreten (False)
		protected Object DeviceService_PingForDevice_Worker(IProgressCallback itfProgressCallback, Object oProcessData) {
			// Result is boxed as bool. It is true only when the communicator was created and
			// Connect succeeded. It is also written to ProcessResult on every exit path, so
			// callers can read it from the callback.
			Object returnObj = false;
			try {
				IDevice_NetworkProperties itfNetProp = oProcessData as IDevice_NetworkProperties;
				if (itfNetProp == null) {							// Keine Netzwerkinfo ?
					returnObj = false;								// abbrechen
					if (itfProgressCallback!=null) 
						itfProgressCallback.ProcessResult = returnObj;
					return returnObj;
				}
				if (itfProgressCallback!=null) {						// Anzeige evtl. vorhanden ?
					// Five steps: 1 before and 1 after creating the communicator, 1 before
					// Connect, 2 after it.
					itfProgressCallback.Begin(0, 5);					// Anzeige für 5 Schritte initialisieren
					itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.PingForDevice2","Prüfe..."));
				}	// Anzeige evtl. vorhanden
				bool bConnectionError = false;
				String strErrors = String.Format(PlugInModule.Translate("DeviceManager.ConnectErr16","Bei der Prüfung der Verbindung zu Gerät {0} traten folgende Fehler auf:\r\n"),itfNetProp.DeviceNetwork_Address);
				DeviceManager_Communicator_TCPIP oCompNetwork = null;
				// Only Ethernet_TCPIP creates a communicator. For other network types oCompNetwork
				// stays null, no connect is attempted, and the result is still true because
				// bConnectionError stays false.
				if (!bConnectionError) switch (itfNetProp.NetworkType) {	// abhängig vom Gerätetyp
					case (int) (eDevice_NetworkType.Ethernet_TCPIP) :		// Ethernet TCP/IP
						try {										// Versuchen
							if (itfProgressCallback!=null) itfProgressCallback.Increment(1);	// Fortschritt anzeigen
							oCompNetwork = new DeviceManager_Communicator_TCPIP(this, itfNetProp);	// Geräte KomponenteBE
							if (itfProgressCallback!=null) itfProgressCallback.Increment(1);	// Fortschritt anzeigen
						} catch (Exception e3) {						// Fehler beim Netzwerkverbindung erzeugen
							Trace.WriteLine("SetNetworkOnline_CheckAssemblyVersion konnte DeviceManager_Communicator_TCPIP nicht erzeugen" + e3.Message);
							bConnectionError = true;					// letzter Versuch true
							strErrors = strErrors + "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8"," konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
						}												// fertig
					break;											// abarbeiten
				}	// Netzwerktyp
				if (!bConnectionError && oCompNetwork!=null) {		// keine Fehler bisher und Komponente vorhanden ?
					try {											// Versuchen
						if (itfProgressCallback!=null) itfProgressCallback.Increment(1);	// Fortschritt anzeigen
						if (!oCompNetwork.Connect()) {				// mit Gerät verbinden
							bConnectionError = true;				// letzter Versuch true
							strErrors = strErrors + "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8"," konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
							oCompNetwork.DisConnect();				// Verbindung trennen
						} else oCompNetwork.DisConnect();			// Verbindung trennen
						if (itfProgressCallback!=null) itfProgressCallback.Increment(2);	// Fortschritt anzeigen
					} catch(Exception e3) {							// Fehler aufgetreten
						oCompNetwork.DisConnect();					// Verbindung trennen
						Trace.WriteLine("AddDevice_Worker konnte kein Connect ausführen" + e3.Message);
						bConnectionError = true;					// letzter Versuch true
						strErrors = strErrors + "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8"," konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
					}
				}
				if (bConnectionError) {								// Fehler aufgetreten ?
					strErrors = strErrors + PlugInModule.Translate("DeviceManager.Error_ToDo_Device","\r\nVerbindung prüfen, und gegebenenfalls folgende Schritte ausführen:\r\n- Netzwerkverbindungen prüfen,\r\n- Gerät(e) neu starten");
					// The message box is shown from the worker thread that runs this method.
					System.Windows.Forms.MessageBox.Show(strErrors,PlugInModule.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				}

				returnObj = !bConnectionError;							// Ergebnis anzeigen
				if (itfProgressCallback!=null) 
					itfProgressCallback.ProcessResult = returnObj;
			} catch (Exception e7) {
				Trace.WriteLine("DeviceService_PingForDevice_Worker: " + e7.Message);
				returnObj = false;
				if (itfProgressCallback!=null) 
					itfProgressCallback.ProcessResult = returnObj;
			} finally {
				// End is called on every path, including the early return for missing network
				// properties.
				if (itfProgressCallback!=null) itfProgressCallback.End();
			}
			return returnObj;
		}	// Laeuft im Thread
		#endregion

		#region IDevice Services
		/// <summary>
		/// Device Service: Zugkriff (Passwort) ändern wird nur für Netzwerk kommunikation unterstützt
		/// </summary>
		/// <param name="itfNetProp">Eigentschaften Objekt für die Netzwerkverbindung, mit der andere IDeviceService Funktionen aufgerufen wurden</param>
		public bool DeviceService_ChangePassword(IDevice_NetworkProperties itfNetProp) {
			DeviceManager_Communicator_TCPIP oCommunicator = null;
			try {
				// The connection must exist before the dialog is shown. Every return path after
				// this point disconnects it.
				oCommunicator = DeviceService_CreateConnection(itfNetProp);
				if (oCommunicator == null) return false;
			} catch(Exception e){
				if (oCommunicator != null) oCommunicator.DisConnect();					// Verbindung trennen
				throw e;
			}
			string strCurrentPassword = "";
			string strNewPassword = "";
			Device_ChangePassword_Dlg dlg = new Device_ChangePassword_Dlg(itfNetProp, this);
			
			bool bStorePassword = false;										// Passwort für Gerät nicht speichern
			
			// The dialog is shown again until both passwords are non-empty. Cancel is the only
			// other way out.
			while (strCurrentPassword == null || strNewPassword == null || strCurrentPassword.Length <= 0 || strNewPassword.Length <= 0) {	// Passwort für das Gerät lesen
				dlg.m_bStorePassword = true;						// Passwort für Gerät speichern vorgeben
				if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) {		// bei abbruch:
					oCommunicator.DisConnect();						// Verbindung trennen
					return false;									// und abbrechen
				}
				strCurrentPassword = dlg.m_strCurrentPassword;	// aktuelles Passwort kopieren
				strNewPassword = dlg.m_strNewPassword;				// neuss Passwort kopieren
				bStorePassword = dlg.m_bStorePassword;				// Passwort für Gerät speichern
			}
			// The current password is encoded with store=false, so it is never saved. Only the new
			// password can be stored, if the user chose that.
			byte[] byEncodedCurrentForDevicePassword = EnterEncodeDevicePassword(strCurrentPassword, itfNetProp, false);
			byte[] byEncodedNewForDevicePassword = EnterEncodeDevicePassword(strNewPassword, itfNetProp, bStorePassword);
			try {
				if (!oCommunicator.SendPassword(
					byEncodedCurrentForDevicePassword,
					byEncodedNewForDevicePassword 
					)
					)
				{
					oCommunicator.DisConnect();								// Verbindung trennen
					return false;
				}
			} catch(Exception e){
				oCommunicator.DisConnect();								// Verbindung trennen
				// A SecurityException from the device removes the stored password for this device,
				// so a wrong saved password is not used again.
				if (e is SecurityException) KnownDevices_DeleteDevicePassword(itfNetProp);
				throw e;
			}
			oCommunicator.DisConnect();										// Verbindung trennen
			return true;
		}	// DeviceService_ChangePassword
		/// <summary>
		/// Device Service: Netzwerk Einstellungen ändern  wird nur für Netzwerk kommunikation unterstützt
		/// </summary>
		public bool DeviceService_ChangeNetworkSettings(IDevice_NetworkProperties itfNetProp) {
			// A device without a unique ID is rejected before any dialog is shown.
			if( itfNetProp == null || itfNetProp.DeviceUniqueID.Length == 0 ) return false;
			Device_ChangeNetworkSettings_Dlg dlg = new Device_ChangeNetworkSettings_Dlg(itfNetProp, this, false);

			if( dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK ) return false;

			try {
				// Settings are sent through the multicast discovery address, not through a TCP
				// connection. So this works even when the device's current IP settings are not
				// reachable.
				System.Net.IPAddress deviceNetworkAddress = System.Net.IPAddress.Parse(NetworkDiscoveryProperties.DeviceNetwork_Search_Address);
				DeviceManager_Communicator_Multicast communicator = new DeviceManager_Communicator_Multicast(this, deviceNetworkAddress, NetworkDiscoveryProperties.DeviceNetwork_Search_Port, NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);
				if (!communicator.ChangeDeviceNetworkSettings( itfNetProp ) ) {
					// If the change fails, the device is removed from the known devices. On
					// success its stored entry is updated with the new settings.
					KnownDevices_DeleteDevice( itfNetProp );
					return false;
				}
				KnownDevices_Update( itfNetProp );
			}catch (Exception Ex ) {
				throw new DeviceException(null, "Could not Change Network Settings at Device Service",Ex);
			}

			return true;
		}	// DeviceService_ChangeNetworkSettings
		/// <summary>
		/// Device Service: Firmware wechseln  wird nur für Netzwerk kommunikation unterstützt
		/// </summary>
		/// <param name="itfNetProp">Eigentschaften Objekt für die Netzwerkverbindung, mit der andere IDeviceService Funktionen aufgerufen wurden</param>
		public bool DeviceService_ChangeFirmware(IDevice_NetworkProperties itfNetProp) {
			if (itfNetProp == null) return false;
			
			Device_ChangeFirmware_Dlg dlg = new Device_ChangeFirmware_Dlg(itfNetProp, this, false);
			if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;
 
			return true;
		}	// DeviceService_ChangeFirmware
		/// <summary>
		/// Device Service: Firmware sichern  wird nur für Netzwerk kommunikation unterstützt
		/// </summary>
		/// <param name="itfNetProp">Eigentschaften Objekt für die Netzwerkverbindung, mit der andere IDeviceService Funktionen aufgerufen wurden</param>
		public bool DeviceService_BackupFirmware(IDevice_NetworkProperties itfNetProp) {
			if (itfNetProp == null) return false;
			
			Device_BackupFirmware_Dlg dlg = new Device_BackupFirmware_Dlg(itfNetProp, this);
			if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;
 
			return true;
		}	// FirmwareService
		/// <summary>
		/// Device Service: Firmware laden und AddIn anlegen  wird nur für Netzwerk kommunikation unterstützt
		/// </summary>
		/// <param name="itfNetProp">Eigentschaften Objekt für die Netzwerkverbindung, mit der andere IDeviceService Funktionen aufgerufen wurden</param>
		public bool DeviceService_DownloadAddIn(IDevice_NetworkProperties itfNetProp) {
			if (itfNetProp == null) return false;
			
			Device_ChangeFirmware_Dlg dlg = new Device_ChangeFirmware_Dlg(itfNetProp, this, true);
			if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;

			return true;
		}	// FirmwareService
		#endregion

		#region Translation/Help Interface
		public IHelp_Host HelpHost {
			[System.Diagnostics.DebuggerNonUserCode()]
			get {
				if (m_oMultiSequenz == null) return null;
				return m_oMultiSequenz.PlugInModule;
			}
		}	// Handle zum Programmmodul

		public void AddHelpSupport(Object oObject) {
			if (PlugInModule != null && oObject != null) PlugInModule.AddHelpSupport(oObject);
		}	// Fenster als Uebersetzungssuechtig melden

		public ITranslation_Host Translation_Host {
			[System.Diagnostics.DebuggerNonUserCode()]
			get {
				return PlugInModule;												// IPlugInModule_SBOX_M Interface holen	
			}
		}	// Handle zum Programmmodul

		/// <summary>
		/// Returns an empty string when there is no plug-in module. The two-argument overload
		/// checks the host first, so it returns its default in that case instead.
		/// </summary>
		public String Translate(String strID) {
			if (PlugInModule != null) return PlugInModule.Translate( strID );
			// sonst 
			return "";		// keine Uebersetzung vorhanden
		}	// pruefen ob Translation Handle gueltig ist, dann darüber abarbeiten

		public String Translate(String strID, String strDefault) {
			if (strID == null) return strDefault;								// ungueltig -> default zurück
			if (Translation_Host == null) return strDefault;					// kein Host -> default zurück
			String strRet = Translate(strID);									// Bemerkung ermitteln
			// Only a null result falls back to the default. An empty translation is returned as it
			// is.
			if (strRet == null) {												// Fehler aufgetreten ?
				Trace.WriteLine("Translate: String not found " + strID);		// Meldung ins Ausgabefenster
				return strDefault;												// und Standardstring anzeigen
			}	// Fehler
			return strRet;														// alles OK -> true 
		}	// fertig

		public Version ExecutingAssemblyVersion {
			[DebuggerNonUserCode()]
			get {
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null) return m_oMultiSequenz.PlugInModule.ExecutingAssemblyVersion;
				return null;
			}
		}	// Host Liste

		public String ProjectPath {
			[DebuggerNonUserCode()]
			get {
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null) return m_oMultiSequenz.PlugInModule.ProjectPath;
				return "";
			}
		}	// ProjectPath

		public String FamilyPath {
			[DebuggerNonUserCode()]
			get {
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null) return m_oMultiSequenz.PlugInModule.FamilyPath;
				return "";
			}
		}	// FamilyPath
		#endregion

		#region RecordControl_Methods

		public void	RecordControl_ReSyncWithNetworkState(eDevice_RecordMode eMonitoringMode) {
			Trace.WriteLine("$$$ RecordControl_ReSyncWithNetworkState() Begin");
			switch (NetworkState) {
				case (eDeviceManager_NetworkState.NoDevicesSelected):
				// Any offline device forces measurement off for all devices. The -1 casts are
				// passed as record and monitoring mode, so both modes change to a value outside
				// the named enum members.
				case (eDeviceManager_NetworkState.NotAllDevicesOnline):	// wenn ein Gerät offline ist sind alle Messungen immer aus (Traceability Issue)
					this.RecordControl_ChangeRun(true, (eDevice_RecordMode)(-1), true, (eDevice_RecordMode)(-1), true, eRecordControl_RecordStatus.MeasurementOff);
				break;
				case (eDeviceManager_NetworkState.AllDevicesOnline):
					MultiSequenz oMultiSequenz = this.MultiSequenz;
					if (oMultiSequenz == null) return;
					int iSequCnt = oMultiSequenz.SingleSequenzList.Count;

					eDevice_RecordMode ctrlNewRecordMode	= this.RecordControl_RecordMode;
					eRecordControl_RecordStatus ctrlNewRecordStatus = this.RecordControl_RecordStatus;

					bool bAllAvailableAndOnline = true;
					for (int i = 0; i < iSequCnt; i++) {				// Alle Geräte auf online und present pruefen
						IDevice oDevice = oMultiSequenz.SingleSequenzList[i].Device;
						if (oDevice != null) if (!oDevice.DeviceOnline || oDevice.DeviceStatus != eDevice_DeviceStatus.DeviceAvailable) bAllAvailableAndOnline = false;
					}

					bool bRecordModeConsistent = true;
					eDevice_RecordMode ctrlNewDeviceRecordMode = (eDevice_RecordMode)(-1);
					bool bRefModeSet = false;
					if (bAllAvailableAndOnline) {
						for (int i = 0; i < iSequCnt; i++) {				// Aufzeichnungs-Mode prüfen ob konsistent
							IDevice oDevice = oMultiSequenz.SingleSequenzList[i].Device;
							if (oDevice != null) {
								// The reference value is taken from the first entry that has a
								// device; every later device is compared with it.
								if (!bRefModeSet) { ctrlNewDeviceRecordMode = oDevice.RecordMode; bRefModeSet = true; }
								else {
									if (ctrlNewDeviceRecordMode != oDevice.RecordMode) bRecordModeConsistent = false;
								}
							}
						}
					}

					bool bRecordStatusConsistent = true;
					eDevice_RecordStatus_V0101 ctrlNewDeviceRecordStatus = (eDevice_RecordStatus_V0101.V0101_Unknown);
					bool bRefStatusSet = false;

					// Aufzeichnungsstatus prüfen ob konsistent
					bool bUnreachable = false;
					if (bAllAvailableAndOnline) {
						if (bRecordModeConsistent) {
							for (int i = 0; i < iSequCnt; i++) {				
								IDevice oDevice = oMultiSequenz.SingleSequenzList[i].Device;
								IDevice_V0101 oViboDevice = oDevice as IDevice_V0101;
								if (oViboDevice != null) {
									if (!bRefStatusSet) { ctrlNewDeviceRecordStatus = oViboDevice.RecordStatus_V0101; bRefStatusSet = true; }
									else {
										if (ctrlNewDeviceRecordStatus != oViboDevice.RecordStatus_V0101) bRecordStatusConsistent = false;
									}
									// A negative record status marks the device as unreachable,
									// even when all statuses agree.
									if ((int)oViboDevice.RecordStatus_V0101 < 0) bUnreachable = true;
								} else if (oDevice != null) {
									// Devices without the V0101 interface are compared by the
									// integer value of their plain record status, so both enums
									// must keep matching numbers.
									if (!bRefStatusSet) { ctrlNewDeviceRecordStatus = (eDevice_RecordStatus_V0101)oDevice.RecordStatus; bRefStatusSet = true; }
									else {
										if ((int)ctrlNewDeviceRecordStatus != (int)oDevice.RecordStatus) bRecordStatusConsistent = false;
									}
									if ((int)oDevice.RecordStatus < 0) bUnreachable = true;
								}
							}
 						}
					}

					// The device state is adopted only when every device is online and available,
					// all record modes match, all record statuses match, and none is negative.
					// Otherwise the control shows DataLogMode with DataLoggerNotReachable.
					if (bAllAvailableAndOnline && bRecordModeConsistent!=false && bRecordStatusConsistent!=false && !bUnreachable) {
						ctrlNewRecordMode = ctrlNewDeviceRecordMode;
						switch (ctrlNewDeviceRecordStatus) {
							case (eDevice_RecordStatus_V0101.V0101_RunningInitialization):
							case (eDevice_RecordStatus_V0101.V0101_RunningInitialized):
								ctrlNewRecordStatus = eRecordControl_RecordStatus.InitializationRunning;
								lock(m_oRecordControl_ThreadLock) {
									// The initialization start time is set to now on every resync
									// that sees initialization, not only on the first one.
									m_oRecordControl_InitializationStartDateTime	= DateTime.Now;
								}
							break;
							case (eDevice_RecordStatus_V0101.V0101_RunningRunning):
							case (eDevice_RecordStatus_V0101.V0101_RunningMeasuring):
							case (eDevice_RecordStatus_V0101.V0101_RunningSwapping):
							case (eDevice_RecordStatus_V0101.V0101_RunningUploading):
							case (eDevice_RecordStatus_V0101.V0101_RunningProcessingData):
								ctrlNewRecordStatus = eRecordControl_RecordStatus.DataLog_Measuring;
							break;
							case (eDevice_RecordStatus_V0101.V0101_PausingSleeping):
								ctrlNewRecordStatus = eRecordControl_RecordStatus.DataLog_Pausing;
							break;
							default:
								ctrlNewRecordStatus = eRecordControl_RecordStatus.MeasurementOff;
							break;
						}
					} else {
						ctrlNewRecordMode		= eDevice_RecordMode.DataLogMode;
						ctrlNewRecordStatus		= eRecordControl_RecordStatus.DataLoggerNotReachable;
					}

					// Synchroner Aufruf
					this.RecordControl_ChangeRun(true, ctrlNewRecordMode, true, eMonitoringMode, true, ctrlNewRecordStatus);
					
				break;
			}
			Trace.WriteLine("$$$ RecordControl_ReSyncWithNetworkState() End");
		}	// RecordControl_ReSyncWithNetworkState

		public DateTime RecordControl_InitializationDateTime {
			get {
				DateTime			oRetVal;
				lock(m_oRecordControl_ThreadLock) {						// exklusiven zugriff holen
					oRetVal = m_oRecordControl_InitializationStartDateTime;
				}
				return oRetVal;
			}
		}	// m_oRecordControl_InitializationStartDateTime

		public eDevice_RecordMode	RecordControl_RecordMode {
			[System.Diagnostics.DebuggerStepThrough()]
			get {
				eDevice_RecordMode	oRetVal;
				lock(m_oRecordControl_ThreadLock) {						// exklusiven zugriff holen
					oRetVal = m_eRecordControl_DoRecordMode;
				}
				return oRetVal;
			}
		}	// RecordControl_RecordMode

		public eDevice_RecordMode	RecordControl_MonitoringMode {
			[System.Diagnostics.DebuggerStepThrough()]
			get {
				eDevice_RecordMode	oRetVal;
				lock(m_oRecordControl_ThreadLock) {						// exklusiven zugriff holen
					oRetVal = m_eRecordControl_DoMonitoringMode;
				}
				return oRetVal;
			}
		}	// RecordControl_MonitoringMode

		public eRecordControl_RecordStatus RecordControl_RecordStatus {	// RecordControl_CurrentState
			[System.Diagnostics.DebuggerStepThrough()]
			get {
				eRecordControl_RecordStatus	oRetVal;
				lock(m_oRecordControl_ThreadLock) {						// exklusiven zugriff holen
					oRetVal = m_eRecordControl_DoRecordStatus;
				}
				return oRetVal;
			}
		}	// RecordControl_RecordStatus

		public void	RecordControl_Run() {
			try {
				if (m_oRecordControl_WorkerThread == null || !m_oRecordControl_WorkerThread.IsAlive)			{	// noch kein Workerthread vorhanden ?
					// A fresh finished-event and a cleared stop flag are created whenever there
					// is no running thread; a new thread object is then created as well.
					m_oRecordControl_AutoEventThreadFinished		= new AutoResetEvent(false);	// Threadstopsignal löschen
					lock(m_oRecordControl_ThreadLock) {
						m_bRecordControl_ThreadStop					= false;	// Threadstoppanforderung is aus
					}
					m_oRecordControl_WorkerThread					= new Thread(new ThreadStart(RecordControl_WorkerThread));
					m_oRecordControl_WorkerThread.Name				= "AutoControlThread";
					m_oRecordControl_WorkerThread.IsBackground		= true;
					m_oRecordControl_WorkerThread.Priority			= ThreadPriority.Normal;
					m_oRecordControl_WorkerThread.Start();			// Worker starten
					Thread.Sleep(10);
				}
				// Restarts a thread that is in the Aborted state. Thread.Start on such a thread
				// throws, and the empty catch swallows it.
				if (m_oRecordControl_WorkerThread.ThreadState == System.Threading.ThreadState.Aborted) {
					Trace.WriteLine("$$$ RecordControl_Run: Start Thread");
					m_oRecordControl_WorkerThread.Start();
					Thread.Sleep(10);
				}
				// Wakes a sleeping worker so it picks up new change requests at once instead of
				// after its wait ends.
				if (m_oRecordControl_WorkerThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin) {
					Trace.WriteLine("$$$ RecordControl_Run: Interrupt Thread");
					m_oRecordControl_WorkerThread.Interrupt();
					Thread.Sleep(10);
				}
			} catch {
			}
		}	// RecordControl_Run

		/// <summary>
		/// Only records change requests under the lock; the worker thread applies them. Each flag
		/// is reset to false and each requested value to the current value first, so a call that
		/// passes the current value, or false, leaves no pending request. A later call replaces any
		/// request the worker has not yet taken.
		/// </summary>
		public void	RecordControl_ChangeRun(bool bChangeRecordMode, eDevice_RecordMode eRecordMode, bool bChangeMonitoringMode, eDevice_RecordMode eMonitoringMode, bool bChangeRecordStatus, eRecordControl_RecordStatus eRecordStatus) {
			lock(m_oRecordControl_ThreadLock) {						// exklusiven zugriff holen
				m_bRecordControl_DoRecordMode_ChangeRequest			= false;
				m_eRecordControl_DoRecordMode_ChangeRequest			= m_eRecordControl_DoRecordMode;
				if (bChangeRecordMode && m_eRecordControl_DoRecordMode_ChangeRequest != eRecordMode) {
					Trace.WriteLine("$$$ RecordControl_ChangeRun: Mode change from: " + m_eRecordControl_DoRecordMode + " to " + eRecordMode);
					m_bRecordControl_DoRecordMode_ChangeRequest		= true;	
					m_eRecordControl_DoRecordMode_ChangeRequest		= eRecordMode;		// Wunschwert übergeben
				}
				m_bRecordControl_DoMonitoringMode_ChangeRequest		= false;
				m_eRecordControl_DoMonitoringMode_ChangeRequest		= m_eRecordControl_DoMonitoringMode;
				if (bChangeMonitoringMode && m_eRecordControl_DoMonitoringMode_ChangeRequest != eMonitoringMode) {
					Trace.WriteLine("$$$ RecordControl_ChangeRun: Monitor change from: " + m_eRecordControl_DoMonitoringMode + " to " + eMonitoringMode);
					m_bRecordControl_DoMonitoringMode_ChangeRequest	= true;	
					m_eRecordControl_DoMonitoringMode_ChangeRequest	= eMonitoringMode;	// Wunschwert übergeben
				}
				m_bRecordControl_DoRecordStatus_ChangeRequest		= false;
				m_eRecordControl_DoRecordStatus_ChangeRequest		= m_eRecordControl_DoRecordStatus;
				if (bChangeRecordStatus && m_eRecordControl_DoRecordStatus_ChangeRequest != eRecordStatus) {
					Trace.WriteLine("$$$ RecordControl_ChangeRun: Set Record Status from: " + m_eRecordControl_DoRecordStatus + " to " + eRecordStatus);
					m_bRecordControl_DoRecordStatus_ChangeRequest	= true;	
					m_eRecordControl_DoRecordStatus_ChangeRequest	= eRecordStatus;	// Wunschwert übergeben
				}
			}
			this.RecordControl_Run();
		}	// RecordControl_ChangeRun

		public void	RecordControl_Stop() {								// Worker Thread stoppen
			try {
				lock(m_oRecordControl_ThreadLock) {						// exklusiven zugriff holen
					m_bRecordControl_ThreadStop						= true;	// Threadstoppanforderung ist an
				}
				if (m_oRecordControl_WorkerThread !=null) {				// Thread vorhanden ?
					// Gives the worker 100 ms to see the stop flag. Then it is interrupted and
					// joined for up to 610 ms before Abort is used.
					Thread.Sleep(100);									// kurze Wartezeit (um Thread abarbeiten zu lassen)
					if (m_oRecordControl_WorkerThread.IsAlive) {		// Thread noch vorhanden ?
						m_oRecordControl_WorkerThread.Interrupt();		// Falls Thread im warten : aufhören
						if (!m_oRecordControl_WorkerThread.Join(610)) {	// Auf ende des Threads warten
							// The TimeSpan of 10000 ticks is 1 ms, so this wait is only a short
							// check of the finished event.
							m_oRecordControl_AutoEventThreadFinished.WaitOne(new TimeSpan(10000),true); // Auf ende warten (falls OnIdle schon vorbei)
							m_oRecordControl_WorkerThread.Abort();
							m_oRecordControl_WorkerThread.Join(500);
						}
					}
				}
			} catch(Exception e ) {
				Trace.WriteLine("$$$ " + e.Message);
			}
		}	// RecordControl_Stop

		#endregion

	}	// class DeviceManager

}
