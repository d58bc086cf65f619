/*
 * Exposes the devices held in the manager's multi-sequence as an indexed, enumerable collection,
 * manages device passwords and the preference list of known devices, and adds new devices. Lookups
 * read each device from the Device property of the SingleSequenzList entries, and a missing
 * multi-sequence or list is treated as an empty collection. A password comes from the known-device
 * entry or from a dialog, EncodePassword turns it into an MD5-crypt style string, and the result
 * may be written back to the known-device list. AddDevice runs a worker behind a progress window,
 * then registers the returned sequence, its event handlers and its settings tab, and restores the
 * earlier online or offline state.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Management;
using System.Runtime;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.Common.ArchivateSupport;
using Zallevia.Common.HelpSupport;
using System.Security.Cryptography;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// DeviceManager.
	/// </summary>
	public partial class DeviceManager : ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
	{
		/// <summary>
		/// Enumerator function: Move position to next device
		/// </summary>
		public bool MoveNext()
		{
			// Steps the IEnumerator position held in m_iDeviceEnumeratorPos. Past the last device
			// it resets the position to -1 and returns false, so a further call starts again at
			// the first device.
			if (m_oMultiSequenz == null)
				return false;
			if (m_oMultiSequenz.SingleSequenzList == null)
				return false;
			// With 3 devices, positions 0 to 2 are reachable. From position 2 the test 2 < 2 fails
			// and the position goes back to -1.
			if (m_iDeviceEnumeratorPos < (m_oMultiSequenz.SingleSequenzList.Count - 1))
			{
				m_iDeviceEnumeratorPos++;
				return true;
			}
			m_iDeviceEnumeratorPos = -1;
			return false;
		}

		/// <summary>
		/// Enumerator function: Returns enumeretor.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// Returns a fresh iterator that never touches m_iDeviceEnumeratorPos, so foreach loops
			// and the MoveNext cursor do not disturb each other.
			return EnumerateDevices();
		}

		private IEnumerator EnumerateDevices()
		{
			// Count is read on each pass, so devices added during the loop are also yielded.
			for (int i = 0; i < Count; i++)
				yield return DeviceFromIndex(i);
		}

		/// <summary>
		/// Gets the number of devices.
		/// </summary>
		public int Count
		{
			get
			{
				if (m_oMultiSequenz == null)
					return 0;
				if (m_oMultiSequenz.SingleSequenzList == null)
					return 0;
				return m_oMultiSequenz.SingleSequenzList.Count;
			}
		}

		/// <summary>
		/// Returns the index of a specific device, or -1.
		/// </summary>
		public int IndexFromDevice(IDevice itfDevice)
		{
			if (itfDevice == null)
				return -1;
			if (m_oMultiSequenz == null)
				return -1;
			if (m_oMultiSequenz.SingleSequenzList == null)
				return -1;
			int iRet = -1;
			// Compares references, since == on interface types cannot be overloaded, and stops at
			// the first match. A device object listed twice yields its lowest index.
			for (int iIndex = 0; iIndex < Count && iRet == -1; iIndex++)
			{
				if (itfDevice == DeviceFromIndex(iIndex))
					iRet = iIndex;
			}
			return iRet;
		}

		/// <summary>
		/// Returns the device object from its index, or null.
		/// </summary>
		public IDevice DeviceFromIndex(int iIndex)
		{
			if (m_oMultiSequenz == null)
				return null;
			if (m_oMultiSequenz.SingleSequenzList == null)
				return null;
			if (iIndex < 0 || iIndex >= m_oMultiSequenz.SingleSequenzList.Count)
				return null;
			return m_oMultiSequenz.SingleSequenzList[iIndex].Device;
		}

		/// <summary>
		/// Returns the device object with the same network properties, or null.
		/// </summary>
		public IDevice DeviceFromNetworkProperties(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null)
				return null;
			for (int iIndex = 0; iIndex < Count; iIndex++)
			{
				IDevice itfDevice = DeviceFromIndex(iIndex);
				// Each device must implement IDevice_NetworkProperties, otherwise the cast throws.
				// The first device that the given properties call the same is returned.
				if (itfDevice != null && itfNetProp.IsSame((IDevice_NetworkProperties)itfDevice))
					return itfDevice;
			}
			return null;
		}

		//-----------------------------------------------------------------------
		/// <summary>
		/// Gets the device password or null.
		/// </summary>
		public byte[] GetDevicePassword(IDevice_NetworkProperties itfNetProp)
		{
			byte[] daPassword = null;

			// Looks up the entry without creating one, so a device never seen before gets no entry
			// here.
			Device_NetworkProperties DeviceNetProp = KnownDevices_GetCreate(itfNetProp,false);
			if (DeviceNetProp != null)
				daPassword = DeviceNetProp.DevicePassword;
			// When there is no entry or no stored password, the user is asked, with storing
			// preselected. A cancelled dialog leaves null as the result.
			if (daPassword == null)
				daPassword = EnterEncodeDevicePassword("",itfNetProp,true);
			return daPassword;
		}

		/// <summary>
		/// Let the user enters and encodes the device password. Returns null on cancel.
		/// Optionally stores the password in the device database.
		/// </summary>
		public byte[] EnterEncodeDevicePassword(string strPassword, IDevice_NetworkProperties itfNetProp, bool bStorePassword)
		{
			// Loops until a non-empty password exists, so confirming the dialog with an empty
			// field shows it again. A non-empty password from the caller skips the dialog
			// entirely.
			while (strPassword == null || strPassword.Length == 0)
			{
				// Asked from a worker thread (connecting, going online), the dialog is shown on the thread of the open window (a second UI thread crashes under Mono).
				Form oUIForm = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
				if (oUIForm != null && oUIForm.InvokeRequired)
					return (byte[])oUIForm.Invoke(new Func<string, IDevice_NetworkProperties, bool, byte[]>(EnterEncodeDevicePassword), strPassword, itfNetProp, bStorePassword);
				Device_EnterPassword_Dlg dlg = new Device_EnterPassword_Dlg(this);

				if (itfNetProp != null)
				{
					dlg.m_strDeviceName = itfNetProp.DeviceName;
					dlg.m_strDisplayNetwork_Address = itfNetProp.GetDisplayAddress();
				}

				dlg.m_bStorePassword = bStorePassword;
				if (dlg.ShowDialog() != DialogResult.OK)
					return null;

				strPassword = dlg.m_strPassword;
				// The user may change the store choice in the dialog, and that choice overrides
				// the caller's flag.
				bStorePassword = dlg.m_bStorePassword;
			}

			byte[] daPassword = EncodePassword(strPassword);

			if (bStorePassword)
			{
				// Creates the known-device entry if it is absent, so storing a password also
				// registers the device.
				Device_NetworkProperties DeviceNetProp = KnownDevices_GetCreate(itfNetProp,true);
				if (DeviceNetProp != null)
				{
					DeviceNetProp.DevicePassword = daPassword;

					KnownDevices_Update(DeviceNetProp);
				}
			}

			return daPassword;
		}

		/// <summary>
		/// Encodes a password string into a byte array using the MD5-Salt-Message algorithm.
		/// </summary>
		public byte[] EncodePassword(string strPassword)
		{
			//$1$theSalt$theEncodedPassword

			byte[] daPw = new byte[0];
			byte[] daSalt = new byte[0];
			byte[] daPrefix = new byte[0];
			byte[] daSuffix = new byte[0];

			byte[] daA = new byte[0];
			byte[] daI1 = new byte[0];
			byte[] daB = new byte[0];

			// Builds an MD5-crypt string in three stages. Digest A hashes password, salt,
			// password. Digest B hashes password, "$1$", salt, A and a bit-driven byte sequence.
			// Then 1000 rounds mix the result. ASCII encoding turns non-ASCII characters into '?',
			// so such characters all hash alike.
			daPw = System.Text.Encoding.ASCII.GetBytes(strPassword);
			daSalt = System.Text.Encoding.ASCII.GetBytes("");
			daPrefix = System.Text.Encoding.ASCII.GetBytes("$1$");
			daSuffix = System.Text.Encoding.ASCII.GetBytes("$");


			// MD5_Init
			MD5 oMd5A = new MD5CryptoServiceProvider();
			oMd5A.Initialize();

			// MD5_Update
			oMd5A.TransformBlock(daPw, 0, daPw.Length, daPw, 0);
			oMd5A.TransformBlock(daSalt, 0, daSalt.Length, daSalt, 0);

			// MD5_Final
			oMd5A.TransformFinalBlock(daPw, 0, daPw.Length);
			daA = oMd5A.Hash;


			MD5 oMd5B = new MD5CryptoServiceProvider();
			oMd5B.Initialize();
			oMd5B.TransformBlock(daPw, 0, daPw.Length, daPw, 0);
			oMd5B.TransformBlock(daPrefix, 0, daPrefix.Length, daPrefix, 0);
			oMd5B.TransformBlock(daSalt, 0, daSalt.Length, daSalt, 0);
			int i = 0;
			i = daPw.Length;
			// Feeds A once for each full 16 password bytes and then the remainder. For a 20-byte
			// password this adds 16 bytes, then 4 bytes of A.
			while (i > 16)
			{
				oMd5B.TransformBlock(daA, 0, 16, daA, 0);
				i -= 16;
			}
			oMd5B.TransformBlock(daA, 0, i, daA, 0);

			// Only byte 0 of A is read below, so zeroing that byte supplies the zero byte used for
			// set bits.
			daA[0] = 0;
			i = daPw.Length;
			// Walks the bits of the password length from the lowest. A set bit adds the zero byte
			// and a clear bit adds the first password byte, and the highest bit uses
			// TransformFinalBlock to close the digest. For length 5 (binary 101) it adds zero
			// byte, password byte, zero byte.
			while (i != 0)
			{
				if ((i >> 1) > 0)
				{
					if ((i & 0x1) != 0)
						oMd5B.TransformBlock(daA, 0, 1, daA, 0);
					else
						oMd5B.TransformBlock(daPw, 0, 1, daPw, 0);
				}
				else
				{
					if ((i & 0x1) != 0)
						oMd5B.TransformFinalBlock(daA, 0, 1);
					else
						oMd5B.TransformFinalBlock(daPw, 0, 1);
				}
				i = (i >> 1);
			}
			daB = oMd5B.Hash;


			daI1 = daB;
			i = 0;
			// Each round hashes a mix chosen by i. Odd rounds start with the password and end with
			// the previous digest, and even rounds do the reverse. Salt is added unless i is
			// divisible by 3, and the password unless i is divisible by 7.
			while (i < 1000)
			{
				MD5 oMd5C;
				oMd5C = new MD5CryptoServiceProvider();
				oMd5C.Initialize();
				if ((i & 0x1) != 0)
					oMd5C.TransformBlock(daPw, 0, daPw.Length, daPw, 0);
				else
					oMd5C.TransformBlock(daI1, 0, 16, daI1, 0);
				if ((i % 3) != 0)
					oMd5C.TransformBlock(daSalt, 0, daSalt.Length, daSalt, 0);
				if ((i % 7) != 0)
					oMd5C.TransformBlock(daPw, 0, daPw.Length, daPw, 0);
				if ((i & 0x1) != 0)
					oMd5C.TransformFinalBlock(daI1, 0, 16);
				else
					oMd5C.TransformFinalBlock(daPw, 0, daPw.Length);
				daI1 = oMd5C.Hash;
				i++;
			}


			// The six calls emit 4+4+4+4+4+2 = 22 characters. The 64-byte buffer starts zeroed, so
			// the search for the first zero byte below finds exactly this length.
			byte[] daTemp = new byte[64];
			int iTempPos = 0;
			b64_from_24bit(ref daTemp, ref iTempPos, daI1[0], daI1[6], daI1[12], 4);
			b64_from_24bit(ref daTemp, ref iTempPos, daI1[1], daI1[7], daI1[13], 4);
			b64_from_24bit(ref daTemp, ref iTempPos, daI1[2], daI1[8], daI1[14], 4);
			b64_from_24bit(ref daTemp, ref iTempPos, daI1[3], daI1[9], daI1[15], 4);
			b64_from_24bit(ref daTemp, ref iTempPos, daI1[4], daI1[10], daI1[5], 4);
			b64_from_24bit(ref daTemp, ref iTempPos, 0, 0, daI1[11], 2);

			// find first zero byte
			int i64l = 0;
			for (i64l = 0; i64l < daTemp.Length; i64l++)
			{
				if (daTemp[i64l] == 0)
					break;
			}
			byte[] dae = new byte[i64l];
			for (i = 0; i < i64l; i++)
				dae[i] = daTemp[i];

			// The result is laid out as prefix, salt, the "$" separator, then the 22 hash
			// characters.
			byte[] daPassword = new byte[daPrefix.Length + daSalt.Length + daSuffix.Length + dae.Length];
			daPrefix.CopyTo(daPassword, 0);
			daSalt.CopyTo(daPassword, daPrefix.Length);
			daSuffix.CopyTo(daPassword, daPrefix.Length + daSalt.Length);
			dae.CopyTo(daPassword, daPrefix.Length + daSalt.Length + daSuffix.Length);

			return daPassword;
		}

		/// <summary>
		/// Emits n characters for the 24-bit value B2:B1:B0, six bits at a time from the lowest,
		/// using the ./0-9A-Za-z alphabet, and moves iResultPos past them. For B0 = 1, the others 0
		/// and n = 2, it writes '/' then '.'.
		/// </summary>
		protected void b64_from_24bit(ref byte[] baResult, ref int iResultPos, byte B2, byte B1, byte B0, int n)
		{
			byte[] daChars = System.Text.Encoding.ASCII.GetBytes("./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz");

			int iResultSize = baResult.Length;
			uint w = (uint)((B2 << 16) | (B1 << 8) | B0);
			while (n-- > 0 && iResultSize > 0)
			{
				baResult[iResultPos++] = daChars[w & 0x3F];
				iResultSize--;
				w >>= 6;
			}
		}

		//-----------------------------------------------------------------------
		public Device_NetworkProperties KnownDevices_GetCreate(IDevice_NetworkProperties itfNetProp, bool bCreateIfNonExisting)
		{
			bool bFoundIndex = false;
			Device_NetworkProperties oRetDeviceNetProp = null;

			// Searches the preferences' known-device list linearly for the first entry that IsSame
			// calls equal. Entries of other types are skipped.
			for (int i = 0; !bFoundIndex && i < this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; i++)
			{
				if (this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] is Device_NetworkProperties)
				{
					Device_NetworkProperties DeviceNetProp = null;
					DeviceNetProp = this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] as Device_NetworkProperties;

					if (DeviceNetProp.IsSame(itfNetProp))
					{
						bFoundIndex = true;
						oRetDeviceNetProp = DeviceNetProp;
					}
				}
			}

			if (!bFoundIndex)
			{
				if (bCreateIfNonExisting)
				{
					// Create a new device network property.
					Device_NetworkProperties DeviceNetProp = new Device_NetworkProperties();
					// The list stores a new object filled by CopyFrom, not the caller's object.
					DeviceNetProp.CopyFrom(itfNetProp);

					// Add it at the end of the list.
					this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Add(DeviceNetProp);

					// Return the new prop
					oRetDeviceNetProp = DeviceNetProp;
				}
			}

			// Returns null when nothing matches and creation was not requested.
			return oRetDeviceNetProp;
		}
		/// <summary>
		/// Copies the given properties into the first matching known-device entry. Nothing is added
		/// when no entry matches.
		/// </summary>
		public void KnownDevices_Update(IDevice_NetworkProperties itfNetProp)
		{
			bool bFoundIndex = false;

			for (int i = 0; !bFoundIndex && i < this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; i++)
			{
				if (this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] is Device_NetworkProperties)
				{
					Device_NetworkProperties DeviceNetProp = null;
					DeviceNetProp = this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] as Device_NetworkProperties;

					if (DeviceNetProp.IsSame(itfNetProp))
					{
						bFoundIndex = true;

						DeviceNetProp.CopyFrom(itfNetProp);
					}
				}
			}
		}
		/// <summary>
		/// Clears only the stored password, and the entry stays in the known list.
		/// </summary>
		public void KnownDevices_DeleteDevicePassword(IDevice_NetworkProperties itfNetProp)
		{
			Device_NetworkProperties DeviceNetProp = null;
			DeviceNetProp = KnownDevices_GetCreate(itfNetProp,false);
			if (DeviceNetProp != null)
				DeviceNetProp.DevicePassword = null;
		}
		/// <summary>
		/// Removes the first matching known-device entry, if there is one.
		/// </summary>
		public void KnownDevices_DeleteDevice(IDevice_NetworkProperties itfNetProp)
		{
			bool bFoundIndex = false;
			Device_NetworkProperties oRetDeviceNetProp = null;

			for (int i = 0; !bFoundIndex && i < this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; i++)
			{
				if (this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] is Device_NetworkProperties)
				{
					Device_NetworkProperties DeviceNetProp = null;
					DeviceNetProp = this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] as Device_NetworkProperties;

					if (DeviceNetProp.IsSame(itfNetProp))
					{
						bFoundIndex = true;
						oRetDeviceNetProp = DeviceNetProp;
					}
				}
			}

			if (bFoundIndex)
			{
				this.MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Remove(oRetDeviceNetProp);
			}
		}
		/// <summary>
		/// Non-silent overload.
		/// </summary>
		public bool AddDevice(IDevice_NetworkProperties itfNetProp)
		{
			return AddDevice(itfNetProp, false);
		}

		/// <summary>
		/// Version 1.2.0.12 : Adding a parameter in order to suppress error messages during offline addition of a SBOX-M in OnlineSetting
		/// </summary>
		public bool AddDevice(IDevice_NetworkProperties itfNetProp, bool bSilent)
		{
			// Records whether the network was online before the add, so that state can be restored
			// afterwards.
			bool bOffline = true;

			if (NetworkState == eDeviceManager_NetworkState.Online)
				bOffline = false;

			// Create the dialog
			ProgressWindow oProgressWindow = new ProgressWindow(this, this);

			// Set dialog captions
			oProgressWindow.Text = Translate("CommonTitle.Connecting", "Verbinde...");

			// Do not allow aborting.
			oProgressWindow.AllowAbort = false;

			// store additional parameter.
			oProgressWindow.ProcessData = itfNetProp;

			// Show the dialog and start the thread.
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(AddDevice_Worker), ThreadPriority.Normal, "AddDevice_Worker");

			// Wait for thread and return the resulting sequence.
			object oDeviceObject = oProgressWindow.ProcessResult;
			// Only a SingleSequenz result counts as success. Any other result, including null,
			// leaves the lists unchanged and returns false.
			if(oDeviceObject is SingleSequenz)
			{
				SingleSequenz oORetSingleSequenz = oDeviceObject as SingleSequenz;

				// Add the devices sequence to the list of sequences.
				m_oMultiSequenz.SingleSequenzList.Add(oORetSingleSequenz);

				// Register at the device event for network name changes.
				((IDevice_NetworkProperties)oORetSingleSequenz.Device).DeviceNameChanged += new DeviceEventHandler(OnDeviceNameChanged);
				// Status and communication-error events of the new device are routed to the
				// manager's handlers.
				oORetSingleSequenz.Device.DeviceStatusChanged += new DeviceStatusEventHandler(OnDeviceStatusChanged);
				oORetSingleSequenz.Device.DeviceCommunicationError += new DeviceEventHandler(OnDeviceCommunicationError);

				ITabPage_DeviceSettings oTabs = null;
                oTabs = m_oMultiSequenz.PlugInModule.AddDeviceSettingsControls(oORetSingleSequenz);
                // A settings tab, when one is created, is captioned with the device name.
                if (oTabs != null)
				    oTabs.Text = ((IDevice_NetworkProperties)oORetSingleSequenz.Device).DeviceName;

				DeviceManager_EventArgs oEventArgs = new DeviceManager_EventArgs(oORetSingleSequenz.Device, oDeviceObject);
				// The events are raised after the sequence is in the list, so handlers already see
				// it through Count and DeviceFromIndex.
				DeviceAddedToNetwork_Raise(this, oEventArgs);
				NetworkListChanged_Raise(this, oEventArgs);

				// Update device is known list:
				KnownDevices_GetCreate(oORetSingleSequenz.Device, true);

				// The device has just been recorded in the known list, and this re-applies the
				// earlier state with the new device included. Online uses OverrideInPlugIn
				// synchronisation and passes bSilent on, while offline calls
				// SetNetworkOffline(true).
				if (!bOffline)
					SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, bSilent);
				else
					SetNetworkOffline(true);

				return true;
			}
			
			return false;
		}
	}
}
