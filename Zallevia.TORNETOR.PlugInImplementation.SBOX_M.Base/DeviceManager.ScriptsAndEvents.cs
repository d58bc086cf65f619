/*
 * Runs the login and logout scripts the device sends, checks the network for communication errors,
 * adds devices chosen in the network dialog, and forwards device-level events as manager events.
 * Each script runs the same way: the script XML is requested from the device by name through a
 * data package, then validated and executed by a file-exchange script object, with a share of the
 * caller's progress budget. Two flags, read and written under lock(this), are shared by the error
 * paths: one marks device-error handling in progress, and the other keeps the network error event
 * from running again while its handlers are still running.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Xml.XPath;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;  
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public partial class DeviceManager : ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
	{
		#region Public methods

		public String ExecuteLoginScript(IDevice_Communicator itfCommunicator, IProgressCallback itfProgressCallback, long lUseProgressSteps)
		{
			// The end position is the current position plus the whole budget; the final StepTo
			// jumps there, so the budget counts as used even when the script is skipped or fails.
			long lStartProgress = 0;
			if (itfProgressCallback != null)
				lStartProgress = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lIgnoreSmallSteps = 10;
			// Each visible step is a tenth of the budget, at least 1. For a budget of 100: step
			// 10, two increments use 20, and the script gets 100 - 8*10 = 20.
			long lStepSize = lUseProgressSteps / lIgnoreSmallSteps;
			if (lStepSize < 1)
				lStepSize = 1;
			if (itfCommunicator != null)
			{
                FileInfo oFileInfo = null;
                // With no local file, the package is identified only by the resource name and is
                // fetched from the device.
                DeviceManager_DataPackage_File oDeviceManager_DataPackage_File = new DeviceManager_DataPackage_File(oFileInfo, 1, "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.LoginScript.xml", 0, new DateTime(0), 0);
                Boolean bScriptRequest = true;
                String strDataAsString = "";
                try
                {
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.Increment(lStepSize);
                        itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText6", "Lese PlugIn Dateien"));
                    }
                    // RequestPackage reports whether the device delivered the script; DataAsString
                    // is read before Dispose, because the text is still needed afterwards.
                    bScriptRequest = oDeviceManager_DataPackage_File.RequestPackage(itfCommunicator);
                    strDataAsString = oDeviceManager_DataPackage_File.DataAsString;
                    oDeviceManager_DataPackage_File.Dispose();
                }
                catch (Exception ex)
                {
                    // The package is disposed on the failure path too, then the error is wrapped
                    // in a DeviceManagerException.
                    oDeviceManager_DataPackage_File.Dispose();
                    Trace.WriteLine("ExecuteLoginScript: " + ex.Message);
                    throw new DeviceManagerException(null, "Could not load Login Script", ex);
                }
                if (bScriptRequest.Equals(true))
                {
                    try
                    {
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.Increment(lStepSize);
                            itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText7", "Prüfe PlugIn Dateien"));
                        }
                        DeviceManager_FileExchangeScript oDeviceManager_FileExchangeScript = new DeviceManager_FileExchangeScript(itfCommunicator, strDataAsString, FamilyPath, ProjectPath);
                        // The script runs only if validation passes. On success the method returns
                        // the start assembly name here, skipping the final StepTo, so the progress
                        // position is left where the script put it.
                        if ((oDeviceManager_FileExchangeScript.ValidateScript()) && (oDeviceManager_FileExchangeScript.ExecuteScript(itfProgressCallback, lUseProgressSteps - 8 * lStepSize)))
                            return oDeviceManager_FileExchangeScript.StartAssemblyName;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("ExecuteLoginScript: " + ex.Message);
                        throw new DeviceManagerException(null, "Could not execute Login Script", ex);
                    }
                }
			}

			if (itfProgressCallback != null)
				itfProgressCallback.StepTo(lStartProgress);
			// An empty string means no communicator, the script was not delivered, or it failed
			// validation or execution.
			return "";
		}

		/// <summary>
		/// Returns false for a null sequence or device, true for an offline device (no script
		/// needed), and otherwise the script's success.
		/// </summary>
		public Boolean ExecuteLogoutScript(SingleSequenz oSingleSequenz, IProgressCallback itfProgressCallback, long lUseProgressSteps)
		{
			long lStartProgress = 0;
			if (itfProgressCallback != null)
				lStartProgress = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lIgnoreSmallSteps = 10;
			long lStepSize = lUseProgressSteps / lIgnoreSmallSteps;
			if (lStepSize < 1)
				lStepSize = 1;
			Boolean bReturnValue = false;
			if (oSingleSequenz != null)
			{
				if (oSingleSequenz.Device != null)
				{
					if (oSingleSequenz.Device.DeviceOnline)
					{
                        FileInfo oFileInfo = null;
                        DeviceManager_DataPackage_File oDeviceManager_DataPackage_File = new DeviceManager_DataPackage_File(oFileInfo, 1, "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.LogoutScript.xml", 0, new DateTime(0), 0);
                        Boolean bScriptRequest = true;
                        String strDataAsString = "";
						try
						{
							if (itfProgressCallback != null)
							{
								itfProgressCallback.Increment(lStepSize);
								itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText8", "Führe Verbindungstrennungs Funktionen aus"));
							}
							// The script is fetched through the communicator of the sequence's own
							// device, not one passed in by the caller.
							bScriptRequest = oDeviceManager_DataPackage_File.RequestPackage(oSingleSequenz.Device.Device_Communicator);
							strDataAsString = oDeviceManager_DataPackage_File.DataAsString;
							oDeviceManager_DataPackage_File.Dispose();
						}
						catch (Exception ex)
						{
							oDeviceManager_DataPackage_File.Dispose();
							throw new DeviceManagerException(null, "Could not load Loout Script", ex);
						}
						if (bScriptRequest.Equals(true))
						{
							try
							{
								if (itfProgressCallback != null)
								{
									itfProgressCallback.Increment(lStepSize);
									itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText7", "Prüfe PlugIn Dateien"));
								}

								DeviceManager_FileExchangeScript oDeviceManager_FileExchangeScript = new DeviceManager_FileExchangeScript(oSingleSequenz.Device.Device_Communicator, strDataAsString, FamilyPath, ProjectPath);
								if ((oDeviceManager_FileExchangeScript.ValidateScript()) && (oDeviceManager_FileExchangeScript.ExecuteScript(itfProgressCallback, lUseProgressSteps - 8 * lStepSize)))
									bReturnValue = true;
							}
							catch (Exception ex)
							{
								throw new DeviceManagerException(null, "Could not execute LoOut Script", ex);
							}
						}
					}
					else
					{
						bReturnValue = true;
					}

				}
			}

			if (itfProgressCallback != null)
				itfProgressCallback.StepTo(lStartProgress);
			return bReturnValue;
		}

		/// <summary>
		/// Returns false at once if device-error handling is already in progress.
		/// </summary>
		public Boolean CheckNetworkCommunicationError()
		{
			lock(this)
			{
				if (m_bProcessingDeviceCommunicationError == true)
				{
					return false;
				}
			}
			bool bResult = true;
			try
			{
				IDevice oDevice_ErrorDevice = null;
				// The loop stops at the first online device whose CheckConnection fails; that
				// device is passed with the raised event. Offline and null devices are skipped.
				for(int iAktDevice = 0; iAktDevice < Count && bResult; iAktDevice++)
				{
					IDevice oDevice = null;
					oDevice = DeviceFromIndex(iAktDevice);
					if (oDevice != null)
					{
						if (oDevice.DeviceOnline)
						{
							if (!oDevice.CheckConnection())
							{
								bResult = false;
								oDevice_ErrorDevice = oDevice;
							}
						}
					}
				}
				// The flag is read again under the lock, because device-error handling may have
				// started while connections were being checked.
				Boolean bProcessingDeviceCommunicationError;
				lock(this)
				{bProcessingDeviceCommunicationError = m_bProcessingDeviceCommunicationError;}

				if ((bResult == false) && (bProcessingDeviceCommunicationError == false))
				{
					NetworkCommunicationError_Raise(this, new DeviceManager_EventArgs(oDevice_ErrorDevice, null));
				}
				else
				{
					// This trace is written whenever the event is not raised, including when all
					// connections are fine.
					Trace.WriteLine("Prevented a reentry !");
				}
			}
			catch
			{
				// Any exception while checking is reported as a failed network check.
				bResult = false;
			}
			return bResult;
		}

		public void ShowDeviceManager_Dialog()
		{
			DeviceManager_Dlg oDlg = 
				new DeviceManager_Dlg(this);

			oDlg.ShowDialog();
		}

		public void ShowNetworkAdd_Dialog(bool bMultiSelect)
		{
			Device_NetworkAdd_Dlg oDlg = new Device_NetworkAdd_Dlg(this, bMultiSelect);
			// Devices are only added if the dialog closes with OK; each checked list item is
			// examined in order.
			if (oDlg.ShowDialog() == DialogResult.OK)
			{
				// The current cursor is saved and shown as a wait cursor while devices are added,
				// then restored.
				System.Windows.Forms.Cursor oWaitCursor = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				int iMax = 0;
				for (int i = 0;i<oDlg.m_oLstVNetworkList.Items.Count;i++)
				{
					if (oDlg.m_oLstVNetworkList.Items[i].Checked)
					{
						// iMax counts devices added successfully, so with multi-select off only
						// the first checked item that gets added counts, and the rest are ignored.
						if ((bMultiSelect == true) || (iMax < 1))
						{
							if (oDlg.m_oLstVNetworkList.Items[i].Tag is IDevice_NetworkProperties)
							{
								IDevice_NetworkProperties oDevice_NetworkProperties = (IDevice_NetworkProperties)oDlg.m_oLstVNetworkList.Items[i].Tag;
								// An item is added only if it passes all four checks: connectable,
								// supported by this manager, application type ID equal to 1, and
								// not already in the network.
								Boolean bAddDevice = true;
								if (!oDevice_NetworkProperties.IsDeviceConnectable())
								{
									bAddDevice = false;
								}
                                if (!IsDeviceSupported(oDevice_NetworkProperties))
								{
									bAddDevice = false; // type not supported by manager
								}
								if (oDevice_NetworkProperties.ApplicationTypeID != 1)
								{
									bAddDevice = false;
								}
								if (IsDeviceInNetwork(oDevice_NetworkProperties))
								{
									bAddDevice = false; // already in network
								}
								if (bAddDevice)
								{
									// iMax only goes up when AddDevice reports success, so a
									// rejected item does not use up the single slot.
									if (AddDevice(oDevice_NetworkProperties))
										iMax++;
								}
							}
						}
					}
				}
				System.Windows.Forms.Cursor.Current = oWaitCursor;
			}
		}
		#endregion

		#region Delegates
		public DelegateDeviceCommand DeviceCommand
		{
			get{return m_Delegate_DeviceCommand;}
		}

		public void Delegate_SendDeviceCommand(
			object sender,
			eDeviceCommand eCommand)
		{
			eDeviceCommand eTmpCommand;
			eTmpCommand = eCommand;
		}
		#endregion
		#region Events
		public event DeviceManagerEventHandler NetworkCommunicationError;

		/// <summary>
		/// The flag stops a handler that raises this event again from running the handlers again;
		/// the nested call just returns.
		/// </summary>
		public virtual void NetworkCommunicationError_Raise(object sender, DeviceManager_EventArgs e)
		{
			lock(this)
			{
				if (m_bProcessingNetworkCommunicationError == true)
					return;
				m_bProcessingNetworkCommunicationError = true;
			}
			try
			{
				if(NetworkCommunicationError != null)
					NetworkCommunicationError(sender, e);
			}
			catch(Exception ex)
			{
				// Handler exceptions are traced and not passed on, so a failing subscriber cannot
				// break the caller's communication path.
				Trace.WriteLine(ex.ToString());
			}
			finally
			{
				lock(this)
				{
					// Cleared in finally so a later error can raise the event again even if a
					// handler threw.
					m_bProcessingNetworkCommunicationError = false;
				}
			}
        }

        /// <summary>
        /// Only one device error is handled at a time; errors reported while one is being handled
        /// are dropped.
        /// </summary>
        protected virtual void OnDeviceCommunicationError(object sender, DeviceEventArgs e)
		{
			lock(this)
			{
				if (m_bProcessingDeviceCommunicationError == true)
					return;
				m_bProcessingDeviceCommunicationError = true;
			}
			try
			{
				CheckNetworkCommunicationError();
				// The error event is only raised while the whole network is online, with the
				// device and the original arguments.
				if (NetworkState == eDeviceManager_NetworkState.Online)
				{
					NetworkCommunicationError_Raise(this, new DeviceManager_EventArgs(e.Device, e));
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			finally
			{
				lock(this)
				{
					m_bProcessingDeviceCommunicationError = false;
				}
			}
		}

		public event DeviceManagerEventHandler DeviceAddedToNetwork;
		public virtual void DeviceAddedToNetwork_Raise(object sender, DeviceManager_EventArgs e)
		{
			if(DeviceAddedToNetwork != null)
				DeviceAddedToNetwork(sender, e);
		}

		public event DeviceManagerEventHandler DeviceRemovedFromNetwork;
		public virtual void DeviceRemovedFromNetwork_Raise(object sender, DeviceManager_EventArgs e)
		{
			if(DeviceRemovedFromNetwork != null)
				DeviceRemovedFromNetwork(sender, e);
		}

		public event DeviceManagerEventHandler NetworkListChanged;
		public virtual void NetworkListChanged_Raise(object sender, DeviceManager_EventArgs e)
		{
			if(NetworkListChanged != null)
				NetworkListChanged(sender, e);
		}

        private void OnDeviceNameChanged(object sender, DeviceEventArgs e)
		{
            // A device name change is reported to subscribers as a change of the network list,
            // carrying the device and its tag.
            DeviceManager_EventArgs oDeviceManagersEventArgs = new DeviceManager_EventArgs(e.Device, e.Tag);
			NetworkListChanged_Raise(this, oDeviceManagersEventArgs);
		}

		public event DeviceManagerEventHandler DeviceStatusChanged;
		public virtual void DeviceStatusChanged_Raise(object sender, DeviceManager_EventArgs e)
		{
			if(DeviceStatusChanged != null)
				DeviceStatusChanged(sender, e);
		}

        private void OnDeviceStatusChanged(object sender, DeviceStatusEventArgs e)
        {
            // The original status arguments are kept inside the manager arguments, so subscribers
            // can still read the status details.
            DeviceManager_EventArgs oDeviceManagersEventArgs = new DeviceManager_EventArgs(e.Device, e);
            DeviceStatusChanged_Raise(this, oDeviceManagersEventArgs);
        }

        public event DeviceManagerEventHandler NetworkNameChanged;
		public virtual void NetworkNameChanged_Raise(object sender, DeviceManager_EventArgs e)
		{
			if(NetworkNameChanged != null)
				NetworkNameChanged(sender, e);
		}

		/// <summary>
		/// Returns false without raising an event when there is no multi-sequence or sequence list.
		/// </summary>
		public Boolean SetNetworkName(string strNetworkName, UInt64 ulNetworkID)
		{
			if (m_oMultiSequenz == null)
			{
				return false;
			}
			if (m_oMultiSequenz.SingleSequenzList == null)
			{
				return false;
			}
			Boolean bResult = true;

			foreach(SingleSequenz oSingleSequenz in m_oMultiSequenz.SingleSequenzList)
			{
				if (oSingleSequenz != null)
				{
					if( oSingleSequenz.Device != null)
					{
						try
						{
							((IDevice_NetworkProperties)oSingleSequenz.Device).SetNetworkName(strNetworkName, ulNetworkID);
						}
						catch (Exception ex)
						{
							Trace.WriteLine(ex.ToString());
							bResult = false;
						}
					}
				}
			}
			// The event is raised even if some devices failed, with no device and the new name as
			// the tag.
			DeviceManager_EventArgs oDeviceManagersEventArgs = new DeviceManager_EventArgs(null, strNetworkName);
			NetworkNameChanged_Raise(this, oDeviceManagersEventArgs);

			return bResult;
		}


		/// <summary>
		/// Returns 0 without searching when no discovery properties are set; otherwise found
		/// devices are added to the given list and the search result is returned.
		/// </summary>
		public int DeviceFind(Device_NetworkPropertyList oaFoundDevices_NetworkProperties)
		{
			if (m_oDevice_NetworkDiscoveryProperties == null)
			{
				return 0;
			}
			try
			{
				// IPAddress.Parse throws on a malformed search address; that exception reaches the
				// caller.
				IPAddress oIPAddress_CommunicationTarget = IPAddress.Parse(m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Address);
				// The multicast search uses the configured address, port and TTL, and runs for the
				// configured search time.
				DeviceManager_Communicator_Multicast oDeviceManager_Communicator_Multicast =
					new DeviceManager_Communicator_Multicast(
					this,
					oIPAddress_CommunicationTarget, 
					m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Port, 
					m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);

				return oDeviceManager_Communicator_Multicast.FindDevices_Multicast(oaFoundDevices_NetworkProperties, m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Time);
			}
			catch (Exception ex)
			{
				throw ex;
			}
        }
		#endregion
	}
}
