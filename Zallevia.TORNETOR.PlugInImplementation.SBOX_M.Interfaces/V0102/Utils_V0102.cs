using System.Net;
using System.Net.Sockets;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102
{
    /// <summary>
    /// Utils V
    /// </summary>
    public class Utils_V0102
    {

        /// <summary>
        /// Converts an IPv4 Address to long.
        /// </summary>
        /// <param name="oIPAddress"></param>
        /// <returns>long: converted value</returns>
        public static long IPV4AddressToLong(IPAddress oIPAddress)
        {

            // Null, non-IPv4 and malformed input all yield 0, indistinguishable from 0.0.0.0.
            if (oIPAddress == null)
                return 0;

            if (oIPAddress.AddressFamily != AddressFamily.InterNetwork)
                return 0;

            byte[] ipbytes = oIPAddress.GetAddressBytes();

            if (ipbytes.Length != 4)
                return 0;

            long iRet = ipbytes[0] + ((long)(ipbytes[1]) << 8) + ((long)(ipbytes[2]) << 16) + ((long)(ipbytes[3]) << 24);

            return iRet;
        }

    }
}
