/*
 * Manages the devices held as sequences in the multi-sequence list, plus the preferences' list of
 * known devices with their encoded passwords. Lookups by index, by reference or by network
 * properties walk the SingleSequenzList, and they return null or -1 when the list is absent. A
 * device password comes from the known-device list first. Otherwise the user is prompted, the text
 * is hashed in MD5-crypt form, and the result may be stored back. Adding a device connects through
 * a progress window's worker, then wires events, creates a settings tab, records the device as
 * known and brings the network online or offline to match its prior state.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Web;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;



namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Device management
	/// </summary>
	public partial class DeviceManager : ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
	{

		//
		// member functions
		//



		#region IEnumerator,

		// gehört zu IEnumerator
		public object Current 
		{
			// Throws when the shared position is outside the list, for example after MoveNext has
			// returned false and set it back to -1.
			get
			{
				if (m_iDeviceEnumeratorPos < 0 || m_iDeviceEnumeratorPos >= m_oMultiSequenz.SingleSequenzList.Count)
					throw new System.InvalidOperationException("Out of Bounds");

				return DeviceFromIndex(m_iDeviceEnumeratorPos);
			}
		}
	

		// gehört zu IEnumerator
		public bool MoveNext()
		{
			if		(m_oMultiSequenz == null) return false;
			else if (m_oMultiSequenz.SingleSequenzList == null) return false;

			else if (m_iDeviceEnumeratorPos < m_oMultiSequenz.SingleSequenzList.Count - 1)
			{
				m_iDeviceEnumeratorPos ++;
				return true;
			}
			else
			{
				// Reaching the end also rewinds, so a following MoveNext increments from -1 to
				// index 0 and starts again.
				m_iDeviceEnumeratorPos = -1;	// -1 for reset
				return false;
			}
		}
	

		// gehört zu IEnumerable
		public IEnumerator GetEnumerator()
		{
			// foreach uses this iterator, not the class's own MoveNext and Current, so it never
			// touches m_iDeviceEnumeratorPos and several loops can run at once.
			return EnumerateDevices();
		}

		private IEnumerator EnumerateDevices()
		{
			// Count is read on each step, so devices added during enumeration are yielded too.
			for (int i = 0; i < Count; i++)
				yield return DeviceFromIndex(i);
		}
		#endregion


		public int Count
		{
			get
			{
				if      (m_oMultiSequenz == null) return 0;
				else if (m_oMultiSequenz.SingleSequenzList == null) return 0;
				else return m_oMultiSequenz.SingleSequenzList.Count;
			}
		}


		public int IndexFromDevice(IDevice itfDevice)
		{
			if      (itfDevice == null) return -1;
			if      (m_oMultiSequenz == null) return -1;
			else if (m_oMultiSequenz.SingleSequenzList == null) return -1;
			else
			{
				int iReturn = -1;
				// Compares by reference, not with IsSame, so only the exact device object matches.
				// The loop stops at the first hit because iReturn no longer holds -1.
				for (int i=0; i<Count && iReturn==-1; i++)
					if (itfDevice == DeviceFromIndex(i))
						iReturn = i;
				return iReturn;
			}
		}


		/// <summary>
		/// Returns null instead of throwing for a missing list or an index outside 0..Count-1, such
		/// as index 3 when there are 3 sequences.
		/// </summary>
		public IDevice DeviceFromIndex(int iIndex)
		{
			if      (m_oMultiSequenz == null) return null;
			else if (m_oMultiSequenz.SingleSequenzList == null) return null;
			else if (iIndex < 0 || iIndex >= m_oMultiSequenz.SingleSequenzList.Count) return null;

			else return m_oMultiSequenz.SingleSequenzList[iIndex].Device;
		}


		public IDevice DeviceFromNetworkProperties(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null) return null;
			else
			{
				// Returns the first device that IsSame considers equal to itfNetProp. Returns null
				// when none matches or the list is empty.
				for (int i=0; i<this.Count; i++)
				{
					IDevice itfDevice = DeviceFromIndex(i);
					if (itfDevice!=null && itfNetProp.IsSame(itfDevice))
					return itfDevice;
				}
				return null;
			}
		}


		public byte[] GetDevicePassword(IDevice_NetworkProperties itfNetProp)
		{
			byte[] baReturnValue = null;
			Device_NetworkProperties  oNetProp_Known = null;

			// Passwort in KnownList suchen
			oNetProp_Known = KnownDevices_GetCreate(itfNetProp, false);
			// The lookup never creates an entry, so merely asking adds nothing to the known list.
			// An entry without a stored password also falls through to the prompt. The prompt
			// starts with an empty string so the dialog shows, and storing is preselected.
			if (oNetProp_Known != null)
				baReturnValue = oNetProp_Known.DevicePassword;

			// Passwort gefunden ?
			if (baReturnValue == null)
				baReturnValue = EnterEncodeDevicePassword("", itfNetProp, true);
			
			// Null here means the user cancelled the dialog.
			return baReturnValue;
		}


		// Gerätepassword eingeben und in byte[] verschlüsseln
		// strPassword kann auch angegeben werden, tritt das Passwort aber falsch ein, wird trotzdem der Dialog angezeigt
		public byte[] EnterEncodeDevicePassword(string strPassword, IDevice_NetworkProperties itfNetProp, bool bStorePassword)
		{
			// The dialog reopens until the user confirms a non-empty password. Cancel returns null
			// before anything is encoded or stored. A non-empty strPassword skips the dialog
			// entirely.
			Device_EnterPassword_Dlg	Device_EnterPassword_Dlg;

			// Passwort eingeben lassen
			while (strPassword==null || strPassword.Length==0)
			{
				Device_EnterPassword_Dlg = new Device_EnterPassword_Dlg(this);
				
				if (itfNetProp != null)
				{
					Device_EnterPassword_Dlg.m_strDeviceName = itfNetProp.DeviceName;
					Device_EnterPassword_Dlg.m_strDisplayNetwork_Address = itfNetProp.GetDisplayAddress();
				}

				Device_EnterPassword_Dlg.m_bStorePassword = bStorePassword;
				if (Device_EnterPassword_Dlg.ShowDialog() != DialogResult.OK)
					return null;

				strPassword = Device_EnterPassword_Dlg.m_strPassword;
				// The dialog's choice replaces the caller's bStorePassword, which only sets its
				// initial state.
				bStorePassword = Device_EnterPassword_Dlg.m_bStorePassword;
			}

			// Passwort in Bytearray verschlüsseln
			byte[] baEncodedPassword = EncodePassword(strPassword);

			// Passwort in KnownList ablegen
			if (bStorePassword)
			{
				Device_NetworkProperties  oNetProp_Known = null;
				// Storing creates the known-device entry if it is missing, so a first-time
				// password is kept.
				oNetProp_Known = KnownDevices_GetCreate(itfNetProp, true);
				if (oNetProp_Known != null)
				{
					oNetProp_Known.DevicePassword = baEncodedPassword;
					KnownDevices_Update(oNetProp_Known);
				}
			}

			return baEncodedPassword;
		}

		
		/// <summary>
		/// Builds an MD5-crypt style result from the ASCII bytes of the password. It computes
		/// digest b, then digest c, which mixes in b and bytes that depend on the length, then 1000
		/// rehash rounds. The output is 22 characters of the crypt alphabet after the "$1$" prefix,
		/// the salt and "$".
		/// </summary>
		public byte[] EncodePassword(string strPassword)
		{
			byte[] baPassword;
			byte[] baSalt;
			byte[] baMagik;
			byte[] baDollar;
			byte[] baAlternate;
			byte[] baPasswordSaltAlternate;
			byte[] baFinal;
			MD5 oMD5_1, oMD5_2, oMD5_3;

			baPassword = System.Text.ASCIIEncoding.ASCII.GetBytes(strPassword);
			baSalt = System.Text.ASCIIEncoding.ASCII.GetBytes("");
			baMagik = System.Text.ASCIIEncoding.ASCII.GetBytes("$1$");
			baDollar = System.Text.ASCIIEncoding.ASCII.GetBytes("$");
			

			// Alternate MD5 Hash berechnen b = md5(pw + salt + pw)
			oMD5_1 = new MD5CryptoServiceProvider();
			// Each MD5 object accumulates every TransformBlock and yields Hash only after
			// TransformFinalBlock. The output-buffer arguments are the input arrays themselves.
			oMD5_1.Initialize();
			// pw
			oMD5_1.TransformBlock(baPassword,  0, baPassword.Length,  baPassword,  0);
			// salt
			oMD5_1.TransformBlock(baSalt,      0, baSalt.Length,      baSalt,      0);
			// pw
			oMD5_1.TransformFinalBlock(baPassword,  0, baPassword.Length);
			baAlternate = oMD5_1.Hash;


			// MD5 Hash berechnen: c = md5(pw + magik + salt + b, herefter alle pw.lenth, abhängig von den bitstellen)
			// c ist baPasswordSaltAlternate
			oMD5_2 = new MD5CryptoServiceProvider();
			// b is fed once per started 16 bytes of password: a 20-byte password adds all 16 bytes
			// of b, then its first 4.
			oMD5_2.Initialize();
			// pw
			oMD5_2.TransformBlock(baPassword,  0, baPassword.Length,  baPassword,  0);
			// magik
			oMD5_2.TransformBlock(baMagik,     0, baMagik.Length,     baMagik,     0);
			// salt
			oMD5_2.TransformBlock(baSalt,      0, baSalt.Length,      baSalt,      0);
			// b
			for (int i = baPassword.Length; i>0; i-=16)
				oMD5_2.TransformBlock(baAlternate,   0, (i>16)?16:i,baAlternate, 0);
				
			
			// Einige Bits vom Klartsext passwort Abhängige Bits hinzufügen
			baAlternate[0] = 0;

			// With b's first byte zeroed, each bit of the password length, lowest first, adds one
			// byte: a zero byte for a 1 bit, the password's first byte for a 0 bit. The last bit
			// uses TransformFinalBlock. Length 5 (binary 101) adds a zero byte, the first password
			// byte, then a zero byte.
			for (int i = baPassword.Length; i>0; i>>=1)
			{
				if (i >> 1 > 0)
				{
					if ((i & 1) != 0) oMD5_2.TransformBlock(baAlternate,  0, 1, baAlternate, 0);
					else              oMD5_2.TransformBlock(baPassword,   0, 1, baPassword,  0);
				}
				else
				{
					if ((i & 1) != 0) oMD5_2.TransformFinalBlock(baAlternate, 0, 1);
					else              oMD5_2.TransformFinalBlock(baPassword,  0, 1);
				}
			}

			// c, a 16-byte digest, seeds the rounds below.
			baPasswordSaltAlternate = oMD5_2.Hash;

			
			// The following is supposed to make
			// things run slower.

			// In perl this was 1000 for n and they used 1 << n which I believe
			// to be 2^n.  For n == 12, this makes 4096 iterations.  I have it at
			// 1000 to be a little faster and it seems to be secure enough (the
			// depth here is not that great of a concern since passwords are
			// nowhere near 12 characters).

			baFinal = baPasswordSaltAlternate;


			// Each round hashes afresh. Odd rounds start with the password and end with the
			// previous digest, even rounds do the reverse. The salt joins when i is not a multiple
			// of 3, and the password again when i is not a multiple of 7. So round 0 is
			// md5(previous + password), and round 1 is md5(password + salt + password + previous).
			for (int i = 0; i < 1000; i++)
			{
				oMD5_3 = new MD5CryptoServiceProvider();
				oMD5_3.Initialize();
				if (((i & 1) != 0))
				{
					oMD5_3.TransformBlock(baPassword,  0, baPassword.Length,         baPassword,  0);
				}
				else
				{
					oMD5_3.TransformBlock(baFinal,  0, 16,                       baFinal,  0);
				}
				
				if ((i % 3) != 0)
				{
					oMD5_3.TransformBlock(baSalt,      0, baSalt.Length,             baSalt,      0);
				}
				if ((i % 7) != 0)
				{
					oMD5_3.TransformBlock(baPassword,  0, baPassword.Length,         baPassword,  0);
				}
				if ((i & 1) != 0)
				{
					oMD5_3.TransformFinalBlock(baFinal,   0, 16);
				}
				else
				{
					oMD5_3.TransformFinalBlock(baPassword,   0, baPassword.Length);
				}
				
				baFinal = oMD5_3.Hash;
			}

			// The six calls below write 5×4+2 = 22 characters into this zero-filled buffer.
			byte[] baTmp1 = new byte[64];	// Buffer für generiertes Passwort
			int    iTmpPos = 0;

			// Digest bytes are taken three at a time in the crypt order, with the first as the
			// high byte. The last call uses byte 11 alone for 2 characters.
			b64_from_24bit(ref baTmp1, ref iTmpPos, baFinal[0], baFinal[6], baFinal[12], 4);
			b64_from_24bit(ref baTmp1, ref iTmpPos, baFinal[1], baFinal[7], baFinal[13], 4);
			b64_from_24bit(ref baTmp1, ref iTmpPos, baFinal[2], baFinal[8], baFinal[14], 4);
			b64_from_24bit(ref baTmp1, ref iTmpPos, baFinal[3], baFinal[9], baFinal[15], 4);
			b64_from_24bit(ref baTmp1, ref iTmpPos, baFinal[4], baFinal[10], baFinal[5], 4);
			b64_from_24bit(ref baTmp1, ref iTmpPos,        0,         0, baFinal[11], 2);

			int i1 = 0;
			// Every alphabet character is non-zero, so the first zero byte marks the end of the
			// written text, which is index 22 here.
			for (i1=0; i1<baTmp1.Length; i1++)
				if (baTmp1[i1] == 0x00)
					break;

			byte[] baTmp2 = new byte[i1];

			for (int i2 = 0; i2<i1; i2++)
				baTmp2[i2] = baTmp1[i2];

			// The result is returned as ASCII bytes, not a string: "$1$", salt, "$", then the 22
			// characters.
			byte[] baBufferComb = (new byte[baMagik.Length + baSalt.Length + baDollar.Length + baTmp2.Length]);

			// copy Portions in right order into Buffer
			baMagik.CopyTo(baBufferComb, 0);
			baSalt.CopyTo(baBufferComb, baMagik.Length);
			baDollar.CopyTo(baBufferComb, baMagik.Length+baSalt.Length);
			baTmp2.CopyTo(baBufferComb, baMagik.Length+baSalt.Length+baDollar.Length);
			
			return baBufferComb;
		}



		/// <summary>
		/// Packs the three bytes as B2&lt;&lt;16 | B1&lt;&lt;8 | B0 and emits n characters, lowest
		/// 6 bits first, each one indexing the 64-letter alphabet. For example, B0 = 5 with zeros
		/// elsewhere gives '3' then '.'. iResultPos advances by ref, so consecutive calls append.
		/// </summary>
		protected void b64_from_24bit (ref byte[] baResult, ref int iResultPos, byte B2, byte B1, byte B0, int n)
		{
			byte[] cm_baLetters = System.Text.ASCIIEncoding.ASCII.GetBytes("./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz");
			int   outSizeToDo = baResult.Length;
			uint  outBufferValue =  (uint)(((B2) << 16) | ((B1) <<  8) | (B0));

			while (n-- > 0 && outSizeToDo > 0)
			{
				baResult[iResultPos++] = cm_baLetters[outBufferValue & 0x3f];
				outSizeToDo --;
				outBufferValue >>= 6;
			}
		}



		/// <summary>
		/// Scans the preferences' KnownDeviceList for the first Device_NetworkProperties entry that
		/// IsSame matches, skipping entries of other types. It returns that list entry itself, so
		/// callers change it in place.
		/// </summary>
		public Device_NetworkProperties KnownDevices_GetCreate(IDevice_NetworkProperties itfNetProp, bool bCreateIfNonExisting)
		{
			bool  bFound = false;
			Device_NetworkProperties  oNetProp_Known = null;

			// Passwort in KnownList suchen
			for (int i=0; !bFound && i<MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; i++)
			{
				if (MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] is Device_NetworkProperties)
				{
					Device_NetworkProperties oDevice_Network = null;
					oDevice_Network = (Device_NetworkProperties)MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i];

					if (oDevice_Network.IsSame(itfNetProp))
					{
						bFound = true;
						oNetProp_Known = oDevice_Network;
					}
				}
			}

			// KnownDevices exisitert nicht, anlegen ?
			if (!bFound)
			{
				// Without bCreateIfNonExisting, a miss returns null. Otherwise a new entry filled
				// by CopyFrom is appended and returned, not itfNetProp itself.
				if (bCreateIfNonExisting)
				{
					// KnownList stimmt wirklich nicht, neu eintragen
					// Das Device wird in der KnownDevices Liste abgelegt
					Device_NetworkProperties	 oNewDevice = new Device_NetworkProperties();
					oNewDevice.CopyFrom(itfNetProp);
					MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Add(oNewDevice);

					// Das neu angelegte Device in die KnowneDevice.List kopieren
					oNetProp_Known = oNewDevice;
				} // of need to create new device
			}

			return oNetProp_Known;
		}



		/// <summary>
		/// Copies itfNetProp into the first matching entry only. A device that is not yet known is
		/// not added.
		/// </summary>
		public void KnownDevices_Update(IDevice_NetworkProperties itfNetProp)
		{
			bool  bFound = false;
			Device_NetworkProperties  oNetProp_Known = null;

			// Passwort in KnownList suchen
			for (int i=0; !bFound && i<MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; i++)
			{
				if (MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] is Device_NetworkProperties)
				{
					Device_NetworkProperties oDevice_Network = null;
					oDevice_Network = (Device_NetworkProperties)MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i];

					if (oDevice_Network.IsSame(itfNetProp))
					{
						bFound = true;
						oNetProp_Known = oDevice_Network;
						oDevice_Network.CopyFrom(itfNetProp);
					}
				}
			}
		}


			
		/// <summary>
		/// Clears only the stored password and keeps the entry, so the next GetDevicePassword
		/// prompts again.
		/// </summary>
		public void KnownDevices_DeleteDevicePassword(IDevice_NetworkProperties itfNetProp)
		{
			Device_NetworkProperties  oNetProp_Known = null;

			// Passwort in KnownList suchen
			oNetProp_Known = KnownDevices_GetCreate(itfNetProp, false);
			if (oNetProp_Known != null)
					oNetProp_Known.DevicePassword = null;
		}


		/// <summary>
		/// Removes only the first IsSame match from the known list.
		/// </summary>
		public void KnownDevices_DeleteDevice(IDevice_NetworkProperties itfNetProp)
		{
			bool  bFound = false;
			Device_NetworkProperties  oNetProp_Known = null;

			// Passwort in KnownList suchen
			for (int i=0; !bFound && i<MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; i++)
			{
				if (MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i] is Device_NetworkProperties)
				{
					Device_NetworkProperties oDevice_Network = null;
					oDevice_Network = (Device_NetworkProperties)MultiSequenz.PlugInModule.Preferences.KnownDeviceList[i];

					if (oDevice_Network.IsSame(itfNetProp))
					{
						bFound = true;
						oNetProp_Known = oDevice_Network;
					}
				}
			}
			if (bFound)
				MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Remove(oNetProp_Known);
		}



		public bool AddDevice(IDevice_NetworkProperties itfNetProp)
		{
			// The short form always connects non-silently.
			return AddDevice(itfNetProp, false);
		}

	
		public bool AddDevice(IDevice_NetworkProperties itfNetProp, bool bSilent)
		{
			// The network state is read before connecting, so the new device can be brought into
			// the same online or offline state afterwards.
			bool bAddOnline=true;
			if (this.NetworkState == eDeviceManager_NetworkState.Offline)
				bAddOnline = false;


			// Progressbar für den Verbindungsaufbau anzeigen
			ProgressWindow ProgressWindow = new ProgressWindow(this, this);
			ProgressWindow.Text = Translate("CommonTitle.Connecting", "Verbinde...");
			ProgressWindow.AllowAbort = false;
			ProgressWindow.ProcessData = itfNetProp;
			// AddDevice_Worker does the connection work with itfNetProp as ProcessData. Its
			// outcome is read from ProcessResult, and anything that is not a SingleSequenz counts
			// as a failed connection and returns false.
			ProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(this.AddDevice_Worker), System.Threading.ThreadPriority.Normal, "AddDevice_Worker");
			SingleSequenz oSeq = ProgressWindow.ProcessResult as SingleSequenz;

			// hat der Verbindungnsaufbau geklappt, wurde ein SingleSequenzobjekt angelegt ?
			if (oSeq != null)
			{
				// The sequence is added before events are wired and before DeviceAddedToNetwork is
				// raised, so handlers already see it through Count and DeviceFromIndex.
				m_oMultiSequenz.SingleSequenzList.Add(oSeq);

				oSeq.Device.DeviceNameChanged					+= new DeviceEventHandler(OnDeviceNameChanged);
				oSeq.Device.DeviceStatusChanged					+= new DeviceStatusEventHandler(OnDeviceStatusChanged);
				oSeq.Device.DeviceCommunicationError			+= new DeviceEventHandler(OnDeviceCommunicationError);

				ITabPage_DeviceSettings oTabPage = null;
				// The settings tab may be null, in which case only setting its title is skipped.
				oTabPage = m_oMultiSequenz.PlugInModule.AddDeviceSettingsControls(oSeq);
				if (oTabPage != null)
					oTabPage.Text = oSeq.Device.DeviceName;

				// Event melden
				DeviceManager_EventArgs devicemanager_EventArgs = new DeviceManager_EventArgs (oSeq.Device, oSeq);
				DeviceAddedToNetwork_Raise(this, devicemanager_EventArgs);
				NetworkListChanged_Raise(this, devicemanager_EventArgs);

				// Records the connected device in the known list, creating an entry if needed.
				KnownDevices_GetCreate(oSeq.Device, true);

				// bSilent reaches only SetNetworkOnline. Going offline always passes true.
				if (bAddOnline)
					SetNetworkOnline(eSynchronisationType.None, bSilent);
				else
					SetNetworkOffline(true);

				return true;
			}
			else
				return false;
		}
	}
}
