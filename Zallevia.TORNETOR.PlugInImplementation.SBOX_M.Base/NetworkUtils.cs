/*
 * Decides whether a remote IPv4 endpoint is reachable from this host, and validates IPv4
 * address/mask pairs. The WMI overload enumerates IP-enabled network adapters and passes every
 * combination of each adapter's IPv4 address, subnet mask and default gateway to the six-argument
 * overload. That overload does the bit-mask comparison. All addresses are turned into integers by
 * Utils_V0101.IPV4AddressToLong and compared only with AND, OR and equality.
 * ValidateNetworkAddress works on its own, checking the first octet and that the mask is a
 * contiguous prefix.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    using System;
    using System.Management;
    using System.Net;
    using System.Net.Sockets;

    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

    /// <summary>
    /// Collection of network related utilities functions.
    /// </summary>
    public class NetworkUtils
    {

        /// <summary>
        /// Default constructor.
        /// </summary>
        public NetworkUtils()
        {
        }


        /// <summary>
        /// Check weather the local host can reach the remote address.
        /// </summary>
        /// <param name="oRemote_IPAddress"></param>
        /// <param name="oRemote_NetworkMask"></param>
        /// <param name="oRemote_GatewayAddress"></param>
        /// <returns></returns>
        public static bool IsHostReachable(
            IPAddress oRemote_IPAddress,
            IPAddress oRemote_NetworkMask,
            IPAddress oRemote_GatewayAddress)
        {
            // Only adapters with IP enabled are returned, and the first combination that passes
            // ends the search with true.
            string sWMIQueryText = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'";

            ManagementObjectSearcher oAdaptersSearcher = new ManagementObjectSearcher(sWMIQueryText);
            ManagementObjectCollection oAdaptersCollection = oAdaptersSearcher.Get();
            foreach (ManagementObject currentAdapter in oAdaptersCollection)
            {
                string[] IPString;

                // IPAddress can hold both IPv4 and IPv6 strings; the AddressFamily check skips the
                // IPv6 ones. A missing array is treated as empty, so that adapter adds nothing.
                IPString = (string[])currentAdapter["IPAddress"];
                if (IPString == null) IPString = new string[] { };
                for (int iAddress = 0; iAddress < IPString.Length; iAddress++)
                {
                    if (IPString[iAddress] != null && IPString[iAddress].Length > 0)
                    {
                        IPAddress oLocal_IPAddress = IPAddress.Parse(IPString[iAddress]);
                        if (oLocal_IPAddress.AddressFamily != AddressFamily.InterNetwork) continue;


                        string[] SubnetString;
                        SubnetString = (string[])currentAdapter["IPSubnet"];
                        if (SubnetString == null) SubnetString = new string[] { "0.0.0.0" };
                        for (int iSubnet = 0; iSubnet < SubnetString.Length; iSubnet++)
                        {
                            if (SubnetString[iSubnet] == null || SubnetString[iSubnet].IndexOf('.') < 0) continue;
                            IPAddress oLocal_NetworkMask = IPAddress.Parse(SubnetString[iSubnet]);
                            if (oLocal_NetworkMask.AddressFamily != AddressFamily.InterNetwork) continue;

                            string[] DefaultGatewayString;
                            DefaultGatewayString = (string[])currentAdapter["DefaultIPGateway"];
                            if (DefaultGatewayString == null) DefaultGatewayString = new string[] { "0.0.0.0" };
                            for (int iGateway = 0; iGateway < DefaultGatewayString.Length; iGateway++)
                            {
                                IPAddress oLocal_GatewayAddress = IPAddress.Parse(DefaultGatewayString[iGateway]);
                                // An IPv6 gateway converts to 0, so it selects the no-gateway check like a missing one.


                                if (IsHostReachable(oLocal_IPAddress, oLocal_NetworkMask, oLocal_GatewayAddress, oRemote_IPAddress, oRemote_NetworkMask, oRemote_GatewayAddress)) return true;
                            }
                        }
                    }
                }
            }
            // Reached when no combination passes, including when no adapter is IP-enabled.
            return false;
        }
        /// <summary>
        /// Check weather the local host can reach the remote address.
        /// </summary>
        /// <param name="oLocal_IPAddress"></param>
        /// <param name="oLocal_NetworkMask"></param>
        /// <param name="oLocal_GatewayAddress"></param>
        /// <param name="oRemote_IPAddress"></param>
        /// <param name="oRemote_NetworkMask"></param>
        /// <param name="oRemote_GatewayAddress"></param>
        /// <returns></returns>
        public static bool IsHostReachable(
            IPAddress oLocal_IPAddress,
            IPAddress oLocal_NetworkMask,
            IPAddress oLocal_GatewayAddress,
            IPAddress oRemote_IPAddress,
            IPAddress oRemote_NetworkMask,
            IPAddress oRemote_GatewayAddress)
        {
            // Only the two gateways may be null here; if any of the other four is null, the method
            // throws.
            if (oLocal_IPAddress == null || oLocal_NetworkMask == null || oRemote_IPAddress == null || oRemote_NetworkMask == null) throw new ArgumentNullException("oLocal_IPAddress , oLocal_NetworkMask , oRemote_IPAddress , oRemote_NetworkMask ", "Parameter was null");

            // Each value is the network part of that side's gateway under that side's own mask.
            // They are used only in the gateway branch below.
            long localSubnetAddress = Utils_V0101.IPV4AddressToLong(oLocal_NetworkMask) & Utils_V0101.IPV4AddressToLong(oLocal_GatewayAddress);
            long remoteSubnetAddress = Utils_V0101.IPV4AddressToLong(oRemote_NetworkMask) & Utils_V0101.IPV4AddressToLong(oRemote_GatewayAddress);

            //gatway may be not set from bootp which means we will find 0.0.0.0 as gateway
            if (Utils_V0101.IPV4AddressToLong(oLocal_GatewayAddress) == 0 || Utils_V0101.IPV4AddressToLong(oRemote_GatewayAddress) == 0)
            {
                long allBits = Utils_V0101.IPV4AddressToLong(oLocal_NetworkMask) | Utils_V0101.IPV4AddressToLong(oRemote_NetworkMask);

                long localBcastAdress = allBits & Utils_V0101.IPV4AddressToLong(oLocal_IPAddress);
                long remteBcastAdress = allBits & Utils_V0101.IPV4AddressToLong(oRemote_IPAddress);

                // A network part of 0 also fails, so an all-zero mask or an address in the 0
                // network never counts as reachable.
                if (localBcastAdress == 0 || remteBcastAdress == 0 || localBcastAdress != remteBcastAdress) return false;
            }
            else
            {
                long localSubnetAddressCut = Utils_V0101.IPV4AddressToLong(oLocal_NetworkMask) & Utils_V0101.IPV4AddressToLong(oLocal_IPAddress);
                long remoteSubnetAddressCut = Utils_V0101.IPV4AddressToLong(oRemote_NetworkMask) & Utils_V0101.IPV4AddressToLong(oRemote_IPAddress);

                if (localSubnetAddressCut == 0 || remoteSubnetAddressCut == 0 || localSubnetAddressCut != localSubnetAddress || localSubnetAddress == 0 || remoteSubnetAddress == 0 || remoteSubnetAddressCut != remoteSubnetAddress) return false;
            }
            return true;
        }



        /// <summary>
        /// Validate an IP Network Address/Mask combination.
        /// </summary>
        /// <param name="oIPAddress"></param>
        /// <param name="oNetworkMask"></param>
        /// <returns></returns>
        public static bool ValidateNetworkAddress(IPAddress oIPAddress, IPAddress oNetworkMask)
        {
            // Null input gives false rather than an exception, unlike IsHostReachable.
            if (oIPAddress == null || oNetworkMask == null) return false;

            System.Byte[] ipbytes; ipbytes = oIPAddress.GetAddressBytes();
            System.Byte[] maskbytes; maskbytes = oNetworkMask.GetAddressBytes();

            // ipaddress and mask have to be 4 bytes - ipv4
            if (ipbytes.Length != 4 || maskbytes.Length != 4) return false;

            //everything from 1 up to below multicast is valid
            if (ipbytes[0] < 1 || ipbytes[0] > 223)
            {
                // First octets 0 and 224 to 255 are rejected. Only this octet of the address is
                // checked; the address is not tested against the mask.
                return false;
            }

            // Each mask byte must be one of the nine values made of leading one bits: 0, 0x80,
            // 0xC0 and so on up to 0xFF.
            for (int i = 0; i < maskbytes.Length; i++)
            {
                if (maskbytes[i] != 0 && maskbytes[i] != 0x80 && maskbytes[i] != 0xC0 && maskbytes[i] != 0xE0 && maskbytes[i] != 0xF0 && maskbytes[i] != 0xF8 && maskbytes[i] != 0xFC && maskbytes[i] != 0xFE && maskbytes[i] != 0xFF) return false;
            }

            if (maskbytes[0] == 0)
            {
                // A first mask byte of 0 is rejected, so the shortest accepted mask is 128.0.0.0.
                return false;
            }

            if (maskbytes[0] != 0xFF && (maskbytes[1] != 0 || maskbytes[2] != 0 || maskbytes[3] != 0))
            {
                return false;
            }

            if (maskbytes[1] != 0 && (maskbytes[0] != 0xFF))
            {
                return false;
            }

            if (maskbytes[1] != 0xFF && (maskbytes[2] != 0 || maskbytes[3] != 0))
            {
                return false;
            }

            if (maskbytes[2] != 0 && (maskbytes[0] != 0xFF || maskbytes[1] != 0xFF))
            {
                return false;
            }

            if (maskbytes[2] != 0xFF && maskbytes[3] != 0)
            {
                return false;
            }

            // A last byte of 0xFE or 0xFF is rejected, so the longest accepted mask is
            // 255.255.255.252.
            if (maskbytes[3]==0xFE || maskbytes[3]==0xFF)
            {
                return false;
            }

            if (maskbytes[3] != 0 &&
                (maskbytes[0] != 0xFF || maskbytes[1] != 0xFF || maskbytes[2] != 0xFF))
            {
                return false;
            }

            return true;
        }
    }
}
