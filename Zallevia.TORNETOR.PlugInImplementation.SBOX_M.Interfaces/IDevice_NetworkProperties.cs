/*
 * Describes how one device is identified and reached on the network: hardware identity, its own
 * adapter settings, multicast search settings, connection options, an information block reported
 * by the device, and the network and device names. Names are changed only through SetNetworkName
 * and SetDeviceName and read back through get-only properties, each kind of change having its own
 * DeviceEventHandler event.
 */
using System;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	public interface IDevice_NetworkProperties
	{
        //Network-Properties
        int NetworkType { get; }

        //eigene Hardware (MAC-Adresse)
        string DeviceUniqueID { get; }
        string DeviceNetwork_MAC_Address { get; }

        //eigener Netzwerk-Adaptor
        int DeviceNetwork_AddressSettings { get; set; }
        /// <summary>
        /// Constants has defaults named for these ports: 10000 for the data port and 10001 for the
        /// message port.
        /// </summary>
        string DeviceNetwork_Address { get; set; }
        int DeviceNetwork_DataPort { get; set; }
        int DeviceNetwork_MessagePort { get; set; }

        string DeviceNetwork_Mask { get; set; }
        string DeviceNetwork_Gateway { get; set; }

        /// <summary>
        /// Search address, port and TTL are settable per device; Constants holds defaults named for
        /// them, with port 10002 and TTL 32.
        /// </summary>
        string DeviceNetwork_Search_Address { get; set; }
        int DeviceNetwork_Search_Port { get; set; }
        int DeviceNetwork_Search_TTL { get; set; }

        //equipment specific Settings
        bool UseProxy { get; set; }
        /// <summary>
        /// Constants declares m_iTimeOut_TCPIP = 2000 as the default named for this value.
        /// </summary>
        int TimeOut { get; set; }

        bool IsDeviceConnectable();

        //Network-InformationBlock
        //gerätescpezifisch vom Gerät selber
        string CompanyDefinedName { get; set; }
        string HardwareVersion { get; set; }
        uint ApplicationTypeID { get; set; }
        string ApplicationTypeName { get; set; }
        uint ApplicationVersion { get; set; }
        uint RequiredExecutingAssemblyVersion { get; set; }

        //Wird über Netzwerkmanager gesetzt
        ulong NetworkID { get; }
        string NetworkName { get; }
        /// <summary>
        /// NetworkID and NetworkName are get-only, so this method is the only way this interface
        /// offers to change them, and it takes both together.
        /// </summary>
        bool SetNetworkName(string strNetworkName, ulong ulNetworkID);
        event DeviceEventHandler NetworkNameChanged;

        //eigener Name
        string DeviceName { get; }
        /// <summary>
        /// DeviceName is get-only; renaming goes through this bool-returning method, and
        /// DeviceNameChanged is the matching event.
        /// </summary>
        bool SetDeviceName(string strDeviceName);
        event DeviceEventHandler DeviceNameChanged;


        Object Tag { get; set; }
        
        event DeviceEventHandler Device_NetworkPropertiesChanged;

        /// <summary>
        /// CopyFrom takes values from another instance, and IsSame compares against one.
        /// </summary>
        void CopyFrom(IDevice_NetworkProperties itfDevice_NetworkProperties);
        bool IsSame(IDevice_NetworkProperties itfDevice_NetworkProperties);



        //Funktionen

        string GetDisplayName();
        string GetDisplayAddress();
        string GetApplicationVersion();
        string GetRequiredExecutingAssemblyVersion();
	}
}
