/*
 * Contract for the manager of all devices in a network: it counts and looks up devices by index or
 * network properties, brings the whole network online or offline, adds, closes and deletes
 * devices, reports network changes through DeviceManagerEventHandler events, and handles device
 * passwords and service operations such as password, network setting and firmware changes.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	/// <summary>
	/// Inheriting IEnumerator and IEnumerable lets the manager itself be walked with foreach, with
	/// items typed as object.
	/// </summary>
	public interface IDeviceManager : IHelp_Provider, ITranslation_Provider, IEnumerator, IEnumerable, ICloneable
	{

		int Count { get; }
		int IndexFromDevice(IDevice itfDevice);
		IDevice DeviceFromIndex(int iIndex);
		IDevice DeviceFromNetworkProperties(IDevice_NetworkProperties itfNetProp);

       bool IsDeviceInNetwork(IDevice_NetworkProperties itfNetProp);
	   bool IsDeviceSupported(IDevice_NetworkProperties itfNetProp);

       bool SetNetworkOnline(eSynchronisationType eSyncType);
       /// <summary>
       /// Takes a bSilent flag, whereas SetNetworkOnline takes a synchronisation type instead.
       /// </summary>
       bool SetNetworkOffline(bool bSilent );
       eDeviceManager_NetworkState NetworkState { get; }

		#region DeviceManager-Network functionality ----------------------------

        bool AddDevice(IDevice_NetworkProperties itfNetworkProperties);
		bool CloseDevice(IDevice oDevice);
		bool DeleteDevice(IDevice oDevice);

        void ShowDeviceManager_Dialog();

        event DeviceManagerEventHandler NetworkStateChanged;
        event DeviceManagerEventHandler NetworkNameChanged;
        event DeviceManagerEventHandler NetworkListChanged;
        event DeviceManagerEventHandler NetworkCommunicationError;
        event DeviceManagerEventHandler DeviceAddedToNetwork;
        event DeviceManagerEventHandler DeviceRemovedFromNetwork;
        /// <summary>
        /// Of the same delegate type that IDevice.InitializeDevice takes as its dgtDeviceCommand
        /// argument.
        /// </summary>
        DelegateDeviceCommand DeviceCommand { get; }

        #endregion

		bool NetworkDiscovery_ChangeProperties();
        string FamilyPath { get; }
        string ProjectPath { get; }

		//Passwort Verwaltung
		byte[] GetDevicePassword(IDevice_NetworkProperties itfNetworkProperties);
		/// <summary>
		/// Returns the password as bytes, the form taken by OpenDevicePlugIn, SetDeviceOnline and
		/// Connect; bStorePassword decides whether it is kept for later GetDevicePassword calls.
		/// </summary>
		byte[] EnterEncodeDevicePassword(string strPassword, IDevice_NetworkProperties itfNetworkProperties, bool bStorePassword);

		bool DeviceService_ChangePassword(IDevice_NetworkProperties itfDevice_NetworkProperties);						//Das Passwort des Geräts wird geändert
		bool DeviceService_ChangeNetworkSettings(IDevice_NetworkProperties itfDevice_NetworkProperties);				//Netzwerkeinstellungen werden geändert
		bool DeviceService_ChangeFirmware(IDevice_NetworkProperties itfDevice_NetworkProperties);						//Firmware wird aktualisiert

		bool DeviceService_PingForDevice(IDevice_NetworkProperties itfNetProp);
	}
}
