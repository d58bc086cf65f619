/*
 * Holds compile-time defaults for a device's network setup: TCP/IP address settings, mask,
 * gateway, message and data ports, proxy use and timeout, the multicast search group with its
 * port, TTL and search time, and block sizes for sending, receiving and multicast sending.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public class Constants
    {
        public const string m_strDeviceProductionPassword = "PRODUCTION_PASSWORD_PLACEHOLDER";
        public const int m_iDeviceNetwork_AddressSettings = 0;
        public const string m_strDeviceNetwork_Address_TCPIP = "192.168.2.10";
        public const string m_strDeviceNetwork_Mask_TCPIP = "255.255.0.0";
        public const string m_strDeviceNetwork_Gateway_TCPIP = "0.0.0.0";
        public const int m_iDeviceNetwork_MessagePort_TCPIP = 10001;
        public const int m_iDeviceNetwork_DataPort_TCPIP = 10000;
        public const bool m_bUseProxy_TCPIP = false;
        public const int m_iTimeOut_TCPIP = 2000;

        public const string m_strDeviceNetwork_Search_Address = "239.255.2.3";
        public const int m_iDeviceNetwork_Search_Port = 10002;
        public const int m_iDeviceNetwork_Search_TTL = 32;
        public const int m_iDeviceNetwork_Search_Time = 2000;
  

        /// <summary>
        /// Evaluates to 16384, a quarter of the receive block size of 65536 declared on the next
        /// line.
        /// </summary>
        public const int m_iDeviceNetwork_SendBlockSize_TCPIP = (64 * 256);
        public const int m_iDeviceNetwork_ReceiveBlockSize_TCPIP = (64 * 1024);
        public const int m_iDeviceNetwork_ReadTimeout_TCPIP = 20000;

        public const int m_iDeviceNetwork_SendBlockSize_Multicast = 500;

        /// <summary>
        /// The constructor is protected, so code outside the class and its subclasses cannot create
        /// instances with new; the values are read as Constants.name without any instance.
        /// </summary>
        protected Constants()
        {
        }
    }
}
