/*
 * Runs the device-side login and logout scripts, watches connected devices for communication loss,
 * lets the user add discovered devices, relays device events as manager events, and finds and
 * connects to devices on the network. Both script methods fetch an XML script from the device
 * through a communicator, validate it, execute it and split a caller-given progress budget between
 * those steps. Communication errors pass through two instance-locked flags,
 * m_bProcessingDeviceCommunicationError and m_bProcessingNetworkCommunicationError, so nested or
 * concurrent reports are dropped rather than handled twice. Connecting runs password lookup,
 * service creation, TCP connect and login in order, each stage only if the earlier ones passed,
 * and collects every failure into one message box.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Diagnostics;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// This is the base class for device management operations.
	/// </summary>
	public partial class DeviceManager : ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
	{
		#region IDevicemanager overrides and support functions

        /// <summary>
        /// Returns the start assembly name reported by the executed login script, or an empty
        /// string when the communicator is null, the download fails, validation fails or execution
        /// reports false. Load or execution exceptions are traced and rethrown wrapped in
        /// DeviceManagerException.
        /// </summary>
        public string ExecuteLoginScript(IDevice_Communicator itfCommunicator,
                                        IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
            // End position of this method's share of the progress bar, so the bar can be moved to
            // the end of that share whatever happens in between.
            long lStepEnd = 0;
            if (itfProgressCallback != null)
                lStepEnd = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;

            // A tenth of the budget is one progress increment, clamped to at least 1. Example: 100
            // steps gives lStep 10, two increments use 20, and the script receives 100 - 8*10 = 20
            // steps.
            long lStep = lUseProgressSteps / 10;
            if (lStep < 1)
                lStep = 1;

            if (itfCommunicator != null)
            {
                FileInfo oFileInfo = null;
                // The package has no local file; it is described only by the script's resource
                // name and is filled by RequestPackage over the communicator.
                DeviceManager_DataPackage_File oFile_POU =
                    new DeviceManager_DataPackage_File(oFileInfo, 1, "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.LoginScript.xml", 0, new DateTime(), 0);
                bool bSuccess = true;
                string strExecute = "";
                try
                {
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.Increment(lStep);
                        itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText6", "Lese PlugIn Dateien"));
                    }
                    // The text is read before Dispose, because the package's data is not used
                    // after it is disposed.
                    bSuccess = oFile_POU.RequestPackage(itfCommunicator);
                    strExecute = oFile_POU.DataAsString;
                    oFile_POU.Dispose();
                }
                catch (Exception ex)
                {
                    // Disposed here as well, so the package is released on the failure path before
                    // the exception is wrapped.
                    oFile_POU.Dispose();
                    System.Diagnostics.Trace.WriteLine("ExecuteLoginScript: " + ex.Message);
                    throw new DeviceManagerException(null, "Could not load Login Script", ex);
                }
                if (bSuccess)
                {
                    try
                    {
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.Increment(lStep);
                            itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText7", "Prüfe PlugIn Dateien"));
                        }
                        // The script runs against the same communicator and resolves paths through
                        // FamilyPath and ProjectPath.
                        DeviceManager_FileExchangeScript oLoginScript = new DeviceManager_FileExchangeScript(itfCommunicator, strExecute, FamilyPath, ProjectPath);
                        if (oLoginScript.ValidateScript())
                        {
                            // On success this returns at once, so the StepTo below is reached only
                            // on the failing and null-communicator paths.
                            if (oLoginScript.ExecuteScript(itfProgressCallback, lUseProgressSteps - (8 * lStep)))
                                return oLoginScript.StartAssemblyName;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("ExecuteLoginScript: " + ex.Message);
                        throw new DeviceManagerException(null, "Could not execute Login Script", ex);
                    }
                }
            }

            // Jumps the bar to the end of this method's share, covering increments the script did
            // not use.
            if (itfProgressCallback != null)
                itfProgressCallback.StepTo(lStepEnd);
            return "";
        }


        /// <summary>
        /// Returns true when the logout script ran successfully or when the device is already
        /// offline, because an offline device has nothing to log out from. Returns false for a null
        /// sequence or device, or when the script cannot be fetched, validated or executed. Load
        /// and execution exceptions are wrapped in DeviceManagerException.
        /// </summary>
        public bool ExecuteLogoutScript(SingleSequenz oSingleSequenz,
                            IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
            long lStepEnd = 0;
            if (itfProgressCallback != null)
                lStepEnd = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;

            // Same progress split as the login script: a tenth of the budget per increment, at
            // least 1.
            long lStep = lUseProgressSteps / 10;
            if (lStep < 1)
                lStep = 1;

            bool bResult = false;
            if (oSingleSequenz != null &&
                ((IDevice)oSingleSequenz.Device) != null)
            {
                if (oSingleSequenz.Device.DeviceOnline)
                {
                    FileInfo oFileInfo = null;
                    DeviceManager_DataPackage_File oFile_POU =
                        new DeviceManager_DataPackage_File(oFileInfo, 1, "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.LogoutScript.xml", 0, new DateTime(), 0);
                    bool bSuccess = true;
                    string strExecute = "";
                    try
                    {
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.Increment(lStep);
                            itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText8", "Führe Verbindungstrennungs Funktionen aus"));
                        }
                        // The script is downloaded through the device's own communicator rather
                        // than one passed in by the caller.
                        bSuccess = oFile_POU.RequestPackage(oSingleSequenz.Device.Device_Communicator);
                        strExecute = oFile_POU.DataAsString;
                        oFile_POU.Dispose();
                    }
                    catch (Exception ex)
                    {
                        oFile_POU.Dispose();
                        throw new DeviceManagerException(null, "Could not load Loout Script", ex);
                    }
                    if (bSuccess)
                    {
                        try
                        {
                            if (itfProgressCallback != null)
                            {
                                itfProgressCallback.Increment(lStep);
                                itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText7", "Prüfe PlugIn Dateien"));
                            }
                            DeviceManager_FileExchangeScript oLoginScript = new DeviceManager_FileExchangeScript(oSingleSequenz.Device.Device_Communicator, strExecute, FamilyPath, ProjectPath);
                            if (oLoginScript.ValidateScript())
                            {
                                if (oLoginScript.ExecuteScript(itfProgressCallback, lUseProgressSteps - (8 * lStep)))
                                    bResult = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new DeviceManagerException(null, "Could not execute LoOut Script", ex);
                        }
                    }
                }
                else
                {
                    // Offline device: the logout counts as successful without touching the device.
                    bResult = true;
                }
            }
            if (itfProgressCallback != null)
                itfProgressCallback.StepTo(lStepEnd);
            return bResult;
        }

		
		/// <summary>
		/// Checks all known devices in the network if there is a connection available. If not,
		/// an event is sent to indicate the network communication error.
		/// </summary>
		public bool CheckNetworkCommunicationError()
		{
            // Check if network error has not been send, to prevent reentry !!
            lock (this)
            {
                // While a device communication error is being handled, the check is skipped and
                // false is returned without testing any device.
                if (m_bProcessingDeviceCommunicationError)
                    return false;
            }

			bool bRetVal = true;
			try
			{
				IDevice oDevice = null;
				// The loop stops at the first online device whose connection check fails, so
				// oDevice is that first failing device. Offline and null entries are skipped.
				for (int i = 0; i < Count && bRetVal != false; i++)
				{
					IDevice oCurDevice = null;
					oCurDevice = this.DeviceFromIndex(i);
					if (oCurDevice != null && oCurDevice.DeviceOnline)
					{
						if (!oCurDevice.CheckConnection())
						{
							bRetVal = false;
							oDevice = oCurDevice;
						}
					}
				}
                // The flag is read again after the device checks, because a device error may have
                // begun while they ran.
                bool bNewCheck = false;
                lock (this)
                {
                    bNewCheck = m_bProcessingDeviceCommunicationError;
                }
                
                // Only if session device online is offline ...
				if (!bRetVal && !bNewCheck)
                    NetworkCommunicationError_Raise(this, new DeviceManager_EventArgs(oDevice, null));
                else
                    Trace.WriteLine("Prevented a reentry !");
			} 
			catch 
			{ 
				// Any exception during the checks is treated as a communication failure.
				bRetVal = false; 
			} 
			return bRetVal;
		}

		/// <summary>
		/// Executes the device manager dialog. Allows to add and remove devices from the current network.
		/// </summary>
		public void ShowDeviceManager_Dialog()
		{
			// Modal: the call returns only when the dialog closes.
			DeviceManager_Dlg dlg = new DeviceManager_Dlg(this);
			dlg.ShowDialog();
		}

        /// <summary>
		/// Executes the device manager add dialog. Allows to add and remove devices from the current network.
		/// </summary>
		public void ShowNetworkAdd_Dialog(bool bMultiSelect)
		{
			// Only with OK are checked entries applied; any other result leaves the network
			// unchanged.
			Device_NetworkAdd_Dlg dlg = new Device_NetworkAdd_Dlg(this, bMultiSelect);
            // Execute the dialog ...
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Cursor oOldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                int nCountSelected = 0;
                for (int i = 0; i < dlg.m_oLstVNetworkList.Items.Count; i++)
                {
                    if (dlg.m_oLstVNetworkList.Items[i].Checked)
                    {
                        // In single-select mode only the first successful add counts. Example:
                        // three entries checked and the first is rejected by a filter, so the
                        // second is tried; once one is added, later entries are skipped.
                        if (bMultiSelect || nCountSelected < 1)
                        {
                            if (dlg.m_oLstVNetworkList.Items[i].Tag is IDevice_NetworkProperties)
                            {
                                IDevice_NetworkProperties oNetworkProp = 
                                    (IDevice_NetworkProperties)dlg.m_oLstVNetworkList.Items[i].Tag;
                                // A device is added only if it is connectable, supported by this
                                // manager, of application type 1 and not already in the network.
                                bool bApplyDevice = true;
                                if (!oNetworkProp.IsDeviceConnectable())
                                    bApplyDevice = false;
                                if (!IsDeviceSupported(oNetworkProp))
                                    bApplyDevice = false;
                                if (oNetworkProp.ApplicationTypeID != 1) //! Plugin module application type
                                    bApplyDevice = false;
                                if (IsDeviceInNetwork(oNetworkProp))
                                    bApplyDevice = false;

                                if (bApplyDevice)
                                {
                                    // The counter grows only when AddDevice succeeds, so a failed
                                    // add leaves room for another entry in single-select mode.
                                    if (AddDevice(oNetworkProp))
                                        nCountSelected++;
                                }
                            }
                        }
                    }
                }
                Cursor.Current = oOldCursor;
            }	
			
		}


        /// <summary>
        /// Exposes the stored command delegate; it is read-only here.
        /// </summary>
        public DelegateDeviceCommand DeviceCommand
        {
            get { return m_Delegate_DeviceCommand; }
        }


        public void Delegate_SendDeviceCommand(object sender, eDeviceCommand eCommand)
        {
            switch (eCommand)
            {
                case eDeviceCommand.loadSettingsFromDevice:

                    break;
                case eDeviceCommand.saveSettingsToDevice:
                    break;
            }
        }
		#endregion IDevicemanager overrides and support functions

		#region Events
		/// <summary>
		/// Synchronized accessors lock the instance, so subscribing and unsubscribing from several
		/// threads do not lose handlers.
		/// </summary>
		public event DeviceManagerEventHandler NetworkCommunicationError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnNetworkCommunicationError += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnNetworkCommunicationError -= value;
			}
		}

		/// <summary>
		/// Calls that arrive while handlers are still running, from another thread or from inside a
		/// handler, are dropped and not queued.
		/// </summary>
		public virtual void NetworkCommunicationError_Raise(object sender, 
															DeviceManager_EventArgs e)
		{
            //Prevent reentry !!
            lock (this)
            {
                if (m_bProcessingNetworkCommunicationError)
                    return;

                m_bProcessingNetworkCommunicationError = true;
            }

			try
			{
				// Handler exceptions are traced and swallowed so that the flag is always cleared
				// in the finally block.
				if (m_OnNetworkCommunicationError != null)
					m_OnNetworkCommunicationError(sender, e);
			}
			catch (Exception ex) { System.Diagnostics.Trace.WriteLine(ex.ToString());}
			finally
			{
                //allow new network error
                lock (this)
                {
                    m_bProcessingNetworkCommunicationError = false;
                }
			}
		}

		/// <summary>
		/// Handles a communication error reported by a single device. The device flag set here
		/// makes nested device errors return at once until handling finishes.
		/// </summary>
		protected virtual void OnDeviceCommunicationError (	object sender, 
															DeviceEventArgs e)
		{
            lock (this)
            {
                if (m_bProcessingDeviceCommunicationError)
                    return;
                m_bProcessingDeviceCommunicationError = true;
            }

			try
			{
				// The network error event is then raised with the reporting device and its event
				// args only while the network is in Session state.
				CheckNetworkCommunicationError();
				//If the active device is offline, notify main dialog
				if(NetworkState == eDeviceManager_NetworkState.Session)
					NetworkCommunicationError_Raise(this, new DeviceManager_EventArgs(e.Device, e));
			}
			catch (Exception ex) { System.Diagnostics.Trace.WriteLine(ex.ToString());}
			finally
			{
                //allow new network error
                lock (this)
                {
                    // Cleared in finally so that a failing check or handler does not block later
                    // error reports.
                    m_bProcessingDeviceCommunicationError = false;
                }
			}
		}

		public event DeviceManagerEventHandler DeviceAddedToNetwork
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDeviceAddedToNetwork += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDeviceAddedToNetwork -= value;
			}
		}


		/// <summary>
		/// Plain forwarder with a null check; unlike the network error event it has no reentry
		/// guard.
		/// </summary>
		public virtual void DeviceAddedToNetwork_Raise(	object sender, 
														DeviceManager_EventArgs e)
		{
			if (m_OnDeviceAddedToNetwork != null)
				m_OnDeviceAddedToNetwork(sender, e);
		}

		public event DeviceManagerEventHandler DeviceRemovedFromNetwork
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDeviceRemovedFromNetwork += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDeviceRemovedFromNetwork -= value;
			}
		}

		public virtual void DeviceRemovedFromNetwork_Raise(	object sender, 
															DeviceManager_EventArgs e)
		{
			if (m_OnDeviceRemovedFromNetwork != null)
				m_OnDeviceRemovedFromNetwork(sender, e);
		}

		public event DeviceManagerEventHandler NetworkListChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnNetworkListChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnNetworkListChanged -= value;
			}
		}

		public virtual void NetworkListChanged_Raise(	object sender, 
														DeviceManager_EventArgs e)
		{
			if (m_OnNetworkListChanged != null)
				m_OnNetworkListChanged(sender, e);
		}
		
		/// <summary>
		/// A device name change is reported as a network list change, passing the device's tag as
		/// the payload.
		/// </summary>
		private void OnDeviceNameChanged (	object sender, 
											DeviceEventArgs e)
		{
			DeviceManager_EventArgs oEventArgs = new DeviceManager_EventArgs(e.Device, e.Tag);
			NetworkListChanged_Raise(this, oEventArgs);
		}

		public event DeviceManagerEventHandler DeviceStatusChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnDeviceStatusChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnDeviceStatusChanged -= value;
			}
		}

		public virtual void DeviceStatusChanged_Raise(	object sender, 
														DeviceManager_EventArgs e)
		{
			if (m_OnDeviceStatusChanged != null)
				m_OnDeviceStatusChanged(sender, e);
		}
		
		/// <summary>
		/// Wraps the device status args whole, so subscribers can reach the original
		/// DeviceStatusEventArgs through the manager args.
		/// </summary>
		private void OnDeviceStatusChanged (	object sender, 
												DeviceStatusEventArgs e)
		{
			DeviceManager_EventArgs oEventArgs = new DeviceManager_EventArgs(e.Device, e);
			DeviceStatusChanged_Raise(this, oEventArgs);
		}

		public event DeviceManagerEventHandler NetworkNameChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnNetworkNameChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnNetworkNameChanged -= value;
			}
		}

		public virtual void NetworkNameChanged_Raise(	object sender, 
														DeviceManager_EventArgs e)
		{
			if (m_OnNetworkNameChanged != null)
				m_OnNetworkNameChanged(sender, e);
		}

		/// <summary>
		/// Returns false only when there is no sequence list or when at least one device throws.
		/// Failures are traced and the remaining devices are still updated. The name-changed event
		/// is raised once the list exists, even if some devices failed.
		/// </summary>
		public bool SetNetworkName (string strNetworkName, UInt64 ulNetworkID)
		{
			if (m_oMultiSequenz == null)
				return false;

			if (m_oMultiSequenz.SingleSequenzList == null)
				return false;

			bool bRetVal = true;
			foreach (SingleSequenz item in m_oMultiSequenz.SingleSequenzList)
			{
				if (item != null)
				{
					if (item.Device != null)
					{
						try
						{
							((IDevice_NetworkProperties)item.Device).SetNetworkName(strNetworkName, ulNetworkID);
						}
						catch(Exception ex) 
						{
							System.Diagnostics.Trace.WriteLine(ex.ToString());
							bRetVal = false;
						}
					}
				}
			}
			// The event carries no device; the new name is passed as the payload.
			DeviceManager_EventArgs oEventArgs = new DeviceManager_EventArgs(null, strNetworkName);
			NetworkNameChanged_Raise(this, oEventArgs);
			return bRetVal;
		}
		#endregion Events

		#region Network Operations

		/// <summary>
		/// Discover meta information from all Zallevia devices within the network using multicast.
		/// </summary>
		public void DeviceFind(Device_NetworkPropertyList oaFoundDevices_NetworkProperties)
		{
			// Without discovery settings the search is skipped and the caller's list is left
			// untouched.
			if (m_oDevice_NetworkDiscoveryProperties == null)
				return;

			try
			{
				// Parse throws on a malformed address; the exception reaches the caller through
				// the catch below.
				IPAddress oMulticastIP = 
					IPAddress.Parse(m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Address);

				DeviceManager_Communicator_Multicast oMulticastCommunicator = 
					new DeviceManager_Communicator_Multicast(
										this,
										oMulticastIP, 
										m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Port,
										m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);

				// Found devices are added to the caller's list; the return value is their count,
				// used only to warn when it is zero.
				int nFoundDevs = oMulticastCommunicator.FindDevices_Multicast(
					oaFoundDevices_NetworkProperties, 
					m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Time);
				if (nFoundDevs == 0)
					MessageBox.Show(PlugInModule.Translate("DeviceManager.ConnectErr5", "Es wurde kein Gerät über Ethernet gefunden.\nPrüfen Sie die Geräte und gegebenenfalls die Such-Einstellungen."));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Returns a connected, logged-in TCP/IP service with its watchdog started, or null. Each
		/// stage runs only if the previous ones left bExceptionOccured false. Failures add a line
		/// to strExceptionMsg, which is shown once in a message box at the end.
		/// </summary>
		public DeviceManager_Communicator_TCPIP DeviceService_CreateConnection(IDevice_NetworkProperties itfNetProp)
		{
            // check input parameter
			if (itfNetProp == null)
				return null;

            //Prepare DeviceService
			DeviceManager_Communicator_TCPIP oDeviceService = null;
			bool bExceptionOccured = false;
			// The message begins with a translated header naming the device; the stages append one
			// line per failure.
			string strExceptionMsg = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr4",
                                    "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"), itfNetProp.GetDisplayName());
			try 
			{
                // Load password from KnownDevice
				byte[] oPassword_SHA1_KnownDevice = GetDevicePassword(itfNetProp);
                // A missing or empty stored password stops the attempt before any network traffic.
                if (oPassword_SHA1_KnownDevice == null || oPassword_SHA1_KnownDevice.Length == 0)
				{
                    //If no password it could not be validated
					bExceptionOccured = true;
                    strExceptionMsg += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
				}
				#region create service
				if (!bExceptionOccured)
				{
					//Create Service by means of network type
					switch (itfNetProp.NetworkType)
					{
						// Only network type 1 builds a service. Any other type leaves the service
						// null without setting the error flag, so the method returns null and
						// shows no message.
						case 1: //TCPIP
							try
							{
								oDeviceService = new DeviceManager_Communicator_TCPIP(this, itfNetProp);
							} 
							catch (Exception ex) 
							{ 
								bExceptionOccured = true;
                                strExceptionMsg += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                                // The rethrown exception is caught by the outer catch, which
                                // traces it; the message collected so far is still shown at the
                                // end.
                                throw new DeviceManagerException(null, "oDeviceService_CreateConnection: fehlgeschlagen", ex);
							}
							break;
						default: //unknown
							break;
					}
				}
				#endregion create service

				#region connect
				if(!bExceptionOccured)
				{
					if (oDeviceService != null)
					{
						//try to connect to device
                        try
                        {
                            if (!oDeviceService.Connect())
                            {
                                bExceptionOccured = true;
                                strExceptionMsg += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                                // A refused connect is closed at once; the cleanup block at the
                                // end disconnects it again because the reference is still set.
                                oDeviceService.DisConnect();
                            }
                        }
                        catch (Exception ex)
                        {
                            oDeviceService.DisConnect();
                            Trace.WriteLine("DeviceService_CreateConnection konnte kein Connect ausführen" + ex.Message);
                            bExceptionOccured = true;
                            strExceptionMsg += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
                        }
					}
                }
				#endregion connect

				#region Login
				if(!bExceptionOccured)
				{
					if (oDeviceService != null)
					{
						try
						{
							oDeviceService.Send_Login(oPassword_SHA1_KnownDevice);
						} 
						catch(Exception ex) 
						{ 
							bExceptionOccured = true;
							// The V0101 exception type is tested first, and only that branch
							// reports a device already in use by another user.
							if (ex is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.SecurityException_V0101)
							{
								Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.SecurityException_V0101 ex_SecurityException =
									(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.SecurityException_V0101)ex;
								if (ex_SecurityException.IsPasswordTimeout)
								{
									Trace.WriteLine("DeviceService_CreateConnection() konnte nicht ausführen" + ex.Message);
									strExceptionMsg += "  > " + itfNetProp.GetDisplayName() + ":"+PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
								}
                                else if (ex_SecurityException.IsInvalidPassword)
								{
									Trace.WriteLine("DeviceService_CreateConnection() ungültiges Passwort" + ex.Message);
									// A rejected password is deleted from the known devices, so
									// the next attempt does not send it again.
									KnownDevices_DeleteDevicePassword(itfNetProp);
									strExceptionMsg += "  > " + itfNetProp.GetDisplayName() + ":"+PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
								}
								else if (ex_SecurityException.IsDeviceInUse)
								{
									Trace.WriteLine("DeviceService_CreateConnection() Gerät ist momentan bereits verbunden" + ex.Message);
                                    strExceptionMsg += "  > " + itfNetProp.GetDisplayName() + ":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
								}
								//cleanly disconnect via logout message
								try
								{
									// After a security rejection the session is closed with a
									// logout-style disconnect rather than a plain one.
									oDeviceService.DisConnect_AfterSecurityException();//log off 
								}
								catch (Exception ex_disconnect)
								{
									Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + ex_disconnect.Message);
								}
							}
							else if (ex is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException)
							{
								Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException ex_SecurityException =
									(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException)ex;
								if (ex_SecurityException.IsPasswordTimeout)
								{
									Trace.WriteLine("DeviceService_CreateConnection() konnte nicht ausführen" + ex.Message);
									strExceptionMsg += "  > " + itfNetProp.GetDisplayName() + ":"+PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
								}
								else if (ex_SecurityException.IsInvalidPassword)
								{
									Trace.WriteLine("DeviceService_CreateConnection() ungültiges Passwort" + ex.Message);
									KnownDevices_DeleteDevicePassword(itfNetProp);
									strExceptionMsg += "  > " + itfNetProp.GetDisplayName() + ":"+PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
								}
								//cleanly disconnect via logout message
								try
								{
									oDeviceService.DisConnect_AfterSecurityException();//log off 
								}
								catch (Exception ex_disconnect)
								{
									Trace.WriteLine("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + ex_disconnect.Message);
								}
							}
							else
							{
                                // Any other login error is reported as a data exchange problem and
                                // the connection is closed normally.
                                bExceptionOccured = true;
                                strExceptionMsg += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
								Trace.WriteLine("DeviceService_CreateConnection konnte Send_Login nicht ausführen" + ex.Message);
								try
								{
									oDeviceService.DisConnect();//log off
								}
								catch (Exception ex_disconnect)
								{
									Trace.WriteLine("AddDevice_Worker() DisConnect throw: " + ex_disconnect.Message);
								}
							}
							// Cleared so the cleanup block at the end does not disconnect a
							// service that was already closed here.
							oDeviceService = null;
						}
					}
                }
				#endregion Login

				if (!bExceptionOccured)
				{
					if (oDeviceService != null)
					{
						// The watchdog is started only after a successful login, just before the
						// service is handed to the caller.
						oDeviceService.StartCommunicationWatchDog();
						return oDeviceService;
					}
				}
			}
			catch (Exception ex) { Trace.WriteLine("DeviceService_ChangePassword: " + ex.Message); }

			//Disconnect if there was an error occured
			if (oDeviceService != null)
			{
				try
				{
					oDeviceService.DisConnect();
				}
				catch { }
				oDeviceService = null;
			}				
			if (bExceptionOccured)
			{
                // One box lists every collected failure; the null-service path for an unknown
                // network type shows nothing.
                MessageBox.Show(strExceptionMsg,
                    PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return null;
		}

		/// <summary>
		/// The funcion pings for connection to the device.
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns>success if true</returns>
		public bool DeviceService_PingForDevice(IDevice_NetworkProperties itfNetProp)
		{
			// Runs the ping in a worker thread under a progress window and returns true only if
			// the worker left boolean true in ProcessResult.
			if (itfNetProp == null)
				return false;
			//execute dialog !
			ProgressWindow frmProgress = new ProgressWindow(this, this);
			frmProgress.Text = PlugInModule.Translate("DeviceManager.PingForDevice1", "Prüfung der Verbindung");
			// The user cannot cancel the check.
			frmProgress.AllowAbort = false;
			frmProgress.ProcessData = itfNetProp;
            // The network properties reach the worker through ProcessData; the worker writes its
            // outcome to ProcessResult.
            frmProgress.StartThread_DoWork(new DelegateProgressWindowThread(DeviceService_PingForDevice_Worker), ThreadPriority.Normal, "DeviceService_PingForDevice_Worker");
			// A result that is missing or not a bool counts as failure.
			bool bExecuteResult = false;
			//check result
			if (frmProgress.ProcessResult is bool)
				if ((bool)frmProgress.ProcessResult == true)
					bExecuteResult = true;
			return bExecuteResult;
		}

        #endregion Network Operations
	}
}
