/*
 * Exposes a device's network description, which this command's data package carries as one
 * fixed-layout byte package, as typed properties. Every property reads or writes its own byte
 * range of the shared buffer m_baData. Integers are stored little-endian through
 * BinaryReader/BinaryWriter, addresses as raw bytes, and texts as zero-padded single-byte
 * characters. An access is silently skipped or yields a default when the buffer ends before the
 * field. The string properties DeviceNetwork_Address, _Mask and _Gateway pick the IPv4 or IPv6
 * slot by testing which address field holds nonzero bytes. CopyFrom fills the package from another
 * IDevice_NetworkProperties in a fixed order, IsSame matches two descriptions by unique ID, MAC or
 * address, and the two name setters raise change events after writing.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;

using System.Net;
using System.Net.Sockets;

using System.Resources;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
#region DataPackageManager classes
//encapsulate the data package and any other required data and functions for a specific command.
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// switch -UNETINF "network adapter NIC info"
    /// </summary>
    public class DeviceManager_DataPackage_NetInf : DeviceManager_DataPackage, IDevice_NetworkProperties
    {
        /// <summary>
        /// Full package length: the last field, DeviceName, starts at 318 and is 128 bytes long, so
        /// 318 + 128 = 446 bytes cover the whole layout. The constructor allocates exactly this
        /// size, and IsValidMuticasted rejects any shorter buffer.
        /// </summary>
        const int m_iInitialSize = 446;
        /// <summary>
        /// Kept outside m_baData, so it is not part of the byte package; CopyFrom transfers it
        /// separately through UseProxy.
        /// </summary>
        bool m_bUseProxy = false;
        /// <summary>
        /// Caller-owned object returned by Tag; it lives outside the byte package and is cleared to
        /// null by Dispose.
        /// </summary>
        object m_oTag;
        /// <summary>
        /// Search port default, held outside the byte package and exposed unchanged through
        /// DeviceNetwork_Search_Port; no range check is applied when it is set.
        /// </summary>
        int m_iDeviceNetwork_Search_Port = 10002;
        /// <summary>
        /// Timeout in milliseconds, held outside the byte package and exposed through TimeOut with
        /// no range check.
        /// </summary>
        int m_iTimeOut = 2000;

        /// <summary>
        /// constructor
        /// </summary>
        public DeviceManager_DataPackage_NetInf()
        {
            // Command name pair for this package: the first names the request switch, the second
            // the send switch.
            m_strCommandName_Request = "-UNETINF";
            m_strCommandName_Send = "-DNETINF";

            // Both package versions start at zero for this command.
            m_usiVersionSend = 0;

            m_usiVersionReceived = 0;

            // Header data for send and receive both start at 1; HeaderData_ResponseTTL reads and
            // writes only the send value, so the default response TTL is 1.
            m_usiHeaderDataSend = 1;
            m_usiHeaderDataReceived = 1;


            // Both bytes of the inherited error reply array are reset to zero; the array must
            // already hold at least two elements or these writes throw.
            m_caErrorReply[0] = 0x00;
            m_caErrorReply[1] = 0x00;


            // A fresh zero-filled buffer means every numeric field reads 0, every text reads
            // empty, both address fields are unset so IsIP_V4 reports true, and the IPv4
            // properties read as 0.0.0.0.
            m_baData = new byte[m_iInitialSize];

        }
        /// <summary>
        /// destructor
        /// </summary>
        ~DeviceManager_DataPackage_NetInf()
        {
            // The finalizer routes through Dispose, so the base cleanup and the release of the tag
            // also run when a caller never disposed the instance.
            Dispose();
        }

        /// <summary>
        /// dispose the instance and frees unmanaged resources.
        /// </summary>
        override public void Dispose()
        {
            // Base cleanup runs first, then the tag reference is dropped, so Tag returns null
            // after disposal.
            base.Dispose();
            m_oTag = null;
        }

        /// <summary>
        /// true if the package was received from a valid endpoint and holds the full data size
        /// </summary>
        public bool IsValidMuticasted
        {
            get
            {
                // Starts as valid, and each failed check below clears it; the checks are
                // independent, so any one failure is enough to return false.
                bool bIsValidMuticasted = true;
                // m_IPEndPoint_ReceivedFrom is the inherited sender endpoint; null means the
                // package did not come from a receive.
                if (m_IPEndPoint_ReceivedFrom == null)
                {
                    bIsValidMuticasted = false;
                }
                else
                {
                    // Port 0 is treated as having no usable sender endpoint.
                    if (m_IPEndPoint_ReceivedFrom.Port == 0)
                    {
                        bIsValidMuticasted = false;
                    }
                    // A buffer shorter than 446 bytes cannot hold every field through DeviceName,
                    // so the package is rejected even with a valid sender.
                    if (m_baData.Length < m_iInitialSize)
                    {
                        bIsValidMuticasted = false;
                    }
                }
                return bIsValidMuticasted;
            }
        }
        /// <summary>
        /// network type NIC through using MUlticasted (UDP) packages. Use this to do a search on the network.
        /// </summary>
        public int NetworkType
        {
            // Constant type value; IsSame requires both sides to report the same type in its
            // address-based branch.
            get { return 1; }
        }

        /// <summary>
        /// response TTL kept in the send header data
        /// </summary>
        public ushort HeaderData_ResponseTTL
        {
            // Maps onto the send header value, not onto a field of m_baData; the constructor
            // initialises it to 1.
            get { return m_usiHeaderDataSend; }
            set { m_usiHeaderDataSend = value; }
        }

        /// <summary>
        /// six byte field unique piece of information to identify the Device,
        /// formatted as hex bytes separated by ':'
        /// </summary>
        public string DeviceUniqueID
        {
            get
            {
                // Each of the six bytes becomes two uppercase hex digits, joined by ':'. For
                // example, bytes 00 1A 2B 3C 4D 5E give "00:1A:2B:3C:4D:5E". DeviceUniqueID_Bytes
                // always returns six bytes, so the text is always 17 characters long.
                string strDeviceIdentifier = "";
                byte[] bDeviceIdentifier = DeviceUniqueID_Bytes;

                for (int i = 0; i < bDeviceIdentifier.Length; i++)
                {
                    strDeviceIdentifier += String.Format("{0:X2}", bDeviceIdentifier[i]);
                    if (i < bDeviceIdentifier.Length - 1)
                    {
                        strDeviceIdentifier += ":";
                    }
                }
                return strDeviceIdentifier;
            }
            set
            {
                // An empty string leaves the stored ID unchanged, so CopyFrom from a source with
                // an empty ID keeps this package's previous value.
                if (value.Length == 0)
                {
                    return;
                }
                try
                {
                    // Text parsing is delegated to Utils.FormatedHexToByteArray with an expected
                    // count of 6. The bytes are written only when exactly six come back; any other
                    // count leaves the field untouched.
                    byte[] baParameter = Utils.FormatedHexToByteArray(value, 6);
                    if (baParameter.Length == 6)
                    {
                        DeviceUniqueID_Bytes = baParameter;
                    }
                }
                catch (Exception e)
                {
                    // A parsing failure is only traced, not rethrown, so the setter returns
                    // normally and the field keeps its previous bytes.
                    System.Diagnostics.Trace.WriteLine("DeviceUniqueID:set :" + e.Message);
                }
            }
        }

        /// <summary>
        /// six byte field unique piece of information to identify the Device on byte level
        /// </summary>
        /// <remarks>
        /// as mentioned in section DeviceUniqueID
        /// </remarks>
        public byte[] DeviceUniqueID_Bytes  // 6...11  6 byte
        {
            get
            {
                // Unique ID occupies bytes 6..11, directly after the static IPv4 address at 2..5.
                int iIndexStart = 6;
                int iLength = 6;
                // A new array is returned on each call, so changing it does not alter the package.
                // A buffer shorter than 12 bytes yields six zero bytes.
                byte[] caDataBlock = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        caDataBlock[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        caDataBlock[i] = 0;
                    }
                }
                return caDataBlock;
            }
            set
            {
                int iIndexStart = 6;
                int iLength = 6;

                // Null or any length other than six is ignored silently rather than partially
                // written.
                if (value == null || value.Length != iLength)
                {
                    return;
                }
                // When the buffer ends before byte 12, nothing is written and no error is
                // reported.
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        m_baData[i + iIndexStart] = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// six byte MAC address of the device NIC, formatted as hex bytes separated by '-'
        /// </summary>
        public string DeviceNetwork_MAC_Address
        {
            get
            {
                // Same formatting as DeviceUniqueID but joined by '-'; for example, bytes 00 1A 2B
                // 3C 4D 5E give "00-1A-2B-3C-4D-5E", always 17 characters.
                string strDeviceNetwork_MAC = "";
                byte[] bDeviceNetwork_MAC = DeviceNetwork_MAC_Address_Bytes;

                for (int i = 0; i < bDeviceNetwork_MAC.Length; i++)
                {
                    strDeviceNetwork_MAC += String.Format("{0:X2}", bDeviceNetwork_MAC[i]);
                    if (i < bDeviceNetwork_MAC.Length - 1)
                    {
                        strDeviceNetwork_MAC += "-";
                    }
                }
                return strDeviceNetwork_MAC;
            }
            set
            {
                // An empty string keeps the current MAC, so CopyFrom from a source with an empty
                // MAC does not clear it.
                if (value.Length == 0)
                {
                    return;
                }
                try
                {
                    // The MAC is written only when the helper yields exactly six bytes; other
                    // results leave bytes 12..17 unchanged.
                    byte[] baParameter = Utils.FormatedHexToByteArray(value, 6);
                    if (baParameter.Length == 6)
                    {
                        DeviceNetwork_MAC_Address_Bytes = baParameter;
                    }
                }
                catch (Exception e)
                {
                    // A parsing failure is traced and swallowed, and the previous MAC stays in
                    // place.
                    System.Diagnostics.Trace.WriteLine("DeviceNetwork_MAC_Address:set :" + e.Message);

                }
            }
        }
        /// <summary>
        /// device MAC address - see related property
        /// </summary>
        public byte[] DeviceNetwork_MAC_Address_Bytes  // 12...17  6 byte
        {
            get
            {
                // MAC occupies bytes 12..17. A new array is returned each call, and a buffer that
                // is too short gives six zeros.
                int iIndexStart = 12;
                int iLength = 6;
                byte[] caDataBlock = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        caDataBlock[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        caDataBlock[i] = 0;
                    }
                }
                return caDataBlock;
            }
            set
            {
                int iIndexStart = 12;
                int iLength = 6;

                // Null or wrong-length input is ignored without error.
                if (value == null || value.Length != iLength)
                {
                    return;
                }
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        m_baData[i + iIndexStart] = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// device network settings  0=manual 1=automatic
        /// </summary>
        public int DeviceNetwork_AddressSettings
        {
            get
            {
                // Bytes 18..21 hold a little-endian Int32; a buffer too short to hold it reads as
                // 0, the manual setting.
                int iValue = 0;
                int iIndexStart = 18;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    // The MemoryStream covers only the four-byte slice, so the reader cannot run
                    // into neighbouring fields.
                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    iValue = pBR.ReadInt32();
                    pBR.Close();
                    pMS.Close();
                }

                return iValue;
            }
            set
            {
                // Only 0 and 1 are accepted; any other value throws before anything is written,
                // and CopyFrom lets that exception escape.
                if (value != 0 && value != 1)
                {
                    Exception eFormat = new Exception("Invalid DeviceNetwork_AddressSettings value");
                    throw (eFormat);
                }
                int iValue = value;
                int iIndexStart = 18;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryWriter pBW = null;

                    // A MemoryStream over an existing array writes straight into m_baData, so no
                    // copy-back is needed after the write.
                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBW = new BinaryWriter(pMS);
                    // BinaryWriter stores the Int32 little-endian: value 1 becomes bytes 01 00 00
                    // 00 at 18..21.
                    pBW.Write(iValue);
                    pBW.Close();
                    pMS.Close();
                }
            }
        }

        /// <summary>
        /// true if the IPv4 address field is set, or if neither an IPv4 nor an IPv6 address is set
        /// </summary>
        public bool IsIP_V4
        {
            get
            {
                // IPv4 counts as set when any byte of the current IPv4 field at 22..25 is nonzero.
                bool bIsIP_V4 = false;
                int iIndexStart = 22;
                int iLength = 4;
                // j walks the four field indexes 22..25; i only holds the field length as the loop
                // bound.
                for (int i = iLength, j = iIndexStart; j < iIndexStart + i; j++)
                {
                    if (m_baData[j] != 0)
                    {
                        bIsIP_V4 = true;
                    }
                }
                // Fallback: when neither address field holds nonzero bytes, the package is treated
                // as IPv4. A fresh package therefore formats as IPv4, and IPv4 also wins when both
                // fields are set.
                if (!bIsIP_V4 && IsIP_V6 == false)
                {
                    bIsIP_V4 = true;
                }
                return bIsIP_V4;
            }
        }
        /// <summary>
        /// true if the IPv6 address field is set
        /// </summary>
        public bool IsIP_V6
        {
            get
            {
                // IPv6 counts as set when any of the 16 bytes at 26..41 is nonzero.
                bool bIsIP_V6 = false;
                int iIndexStart = 26;
                int iLength = 16;
                for (int i = iLength, j = iIndexStart; j < iIndexStart + i; j++)
                {
                    if (m_baData[j] != 0)
                    {
                        bIsIP_V6 = true;
                    }
                }
                return bIsIP_V6;
            }
        }

        /// <summary>
        /// device network current Address 4byte IPV4 or 16 byte IPV6 as string
        /// </summary>
        /// <remarks>
        /// with manual address settings and a static IPv4 address set, the static address is returned
        /// </remarks>
        public string DeviceNetwork_Address
        {
            get
            {
                try
                {
                    // Family choice follows IsIP_V4: the IPv4 path is taken when the IPv4 field is
                    // nonzero or both fields are empty, and the IPv6 path otherwise.
                    if (IsIP_V4 == true)
                    {
                        // With manual settings (0) and a static address that
                        // Utils_V0101.IPV4AddressToLong converts to nonzero, the static address
                        // from bytes 2..5 is shown. Otherwise the current address from 22..25 is
                        // shown.
                        if (DeviceNetwork_AddressSettings == 0 && Utils_V0101.IPV4AddressToLong(this.IPv4_StaticAddress) != 0)
                        {
                            return this.IPv4_StaticAddress.ToString();
                        }
                        else
                        {
                            return this.IPv4_Address.ToString();
                        }
                    }
                    else //if IPV6
                    {
                        return this.IPv6_Address.ToString();
                    }
                }
                catch
                {
                    // Any exception while formatting yields an empty string. GetDisplayName then
                    // shows nothing for the address, and IsSame treats it as too short to compare.
                    return "";
                }
            }
            set
            {
                // IPAddress.Parse throws on text that is not an address, including an empty
                // string. The exception is not caught here, so it reaches the caller, for example
                // CopyFrom. The Loopback initial value is always overwritten by the parse.
                System.Net.IPAddress pIPAddress = System.Net.IPAddress.Loopback;
                pIPAddress = System.Net.IPAddress.Parse(value);

                if (pIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)//IPV4
                {
                    // An IPv4 value always updates the current address, and also the static
                    // address when the settings are already manual. This is why CopyFrom sets
                    // DeviceNetwork_AddressSettings before this property.
                    this.IPv4_Address = pIPAddress;
                    if (DeviceNetwork_AddressSettings == 0)
                    {
                        this.IPv4_StaticAddress = pIPAddress;
                    }
                }
                else if (pIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)//IPV6
                {
                    // An IPv6 value updates only the current IPv6 field; parsed addresses of any
                    // other family are ignored.
                    this.IPv6_Address = pIPAddress;
                }
            }
        }

        /// <summary>
        /// device network Static IPv4 Address 4byte
        /// </summary>
        public IPAddress IPv4_StaticAddress  // 2...5  4 byte
        {
            get
            {
                // Static IPv4 address occupies bytes 2..5 at the front of the package, ahead of
                // the unique ID.
                int iIndexStart = 2;
                int iLength = 4;

                byte[] IP2User;
                IP2User = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = 0;
                    }
                }
                //define with default not resolved.
                System.Net.IPAddress pIP_Address = System.Net.IPAddress.Loopback;
                if (IP2User.Length >= 4)
                {
                    // The four field bytes are joined with dots, first byte first, and parsed
                    // back; for example, bytes 1,2,3,4 give 1.2.3.4.
                    pIP_Address = System.Net.IPAddress.Parse(String.Format("{0}.{1}.{2}.{3}", IP2User[0].ToString(), IP2User[1].ToString(), IP2User[2].ToString(), IP2User[3].ToString()));
                }
                return pIP_Address;
            }
            set
            {
                // Only an IPv4 address is stored; an IPv6 value leaves bytes 2..5 unchanged.
                if (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    int iIndexStart = 2;
                    int iLength = 4;
                    byte[] IP2User;
                    IP2User = new byte[4];

                    // GetAddressBytes returns the octets first-to-last, the same order the getter
                    // reads them back in, so a set followed by a get round-trips.
                    IP2User = value.GetAddressBytes();
                    if (IP2User.Length == iLength && m_baData.Length >= iIndexStart + iLength)
                    {
                        for (int i = 0; i < iLength; i++)
                        {
                            m_baData[i + iIndexStart] = (IP2User[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// device network current IPv4 Address 4byte
        /// </summary>
        public IPAddress IPv4_Address  // 22...25  4 byte
        {
            get
            {
                // Current IPv4 address occupies bytes 22..25. IsIP_V4 tests these same bytes, so
                // writing a nonzero value here switches every string property to the IPv4 slots.
                int iIndexStart = 22;
                int iLength = 4;

                byte[] IP2User;
                IP2User = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = 0;
                    }
                }

                //define with default not resolved.
                System.Net.IPAddress pIP_Address = System.Net.IPAddress.Loopback;
                if (IP2User.Length >= 4)
                {
                    // Field bytes are joined in order with dots and parsed into an IPAddress, the
                    // same way as the static address.
                    pIP_Address = System.Net.IPAddress.Parse(String.Format("{0}.{1}.{2}.{3}", IP2User[0].ToString(), IP2User[1].ToString(), IP2User[2].ToString(), IP2User[3].ToString()));
                }
                return pIP_Address;
            }
            set
            {
                // Non-IPv4 values are ignored, and the field keeps its bytes.
                if (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    int iIndexStart = 22;
                    int iLength = 4;
                    byte[] IP2User;
                    IP2User = new byte[4];

                    IP2User = value.GetAddressBytes();
                    if (IP2User.Length == iLength && m_baData.Length >= iIndexStart + iLength)
                    {
                        for (int i = 0; i < iLength; i++)
                        {
                            m_baData[i + iIndexStart] = (IP2User[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// device network current IPv6 Address 16byte
        /// </summary>
        public IPAddress IPv6_Address  // 26...41  16 byte
        {
            get
            {
                // Current IPv6 address occupies bytes 26..41, and IsIP_V6 tests the same range.
                int iIndexStart = 26;
                int iLength = 16;

                byte[] IP2User;
                IP2User = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = 0;
                    }
                }

                // The 16-byte IPAddress constructor always produces an IPv6 address; an all-zero
                // field formats as "::".
                System.Net.IPAddress pIP_Address = new IPAddress(IP2User);
                return pIP_Address;
            }
            set
            {
                // Only IPv6 values are stored; an IPv4 value leaves bytes 26..41 unchanged.
                if (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    int iIndexStart = 26;
                    int iLength = 16;
                    byte[] IP2User;
                    IP2User = new byte[4];

                    // GetAddressBytes returns 16 bytes for an IPv6 address, so the length check
                    // passes and all 16 bytes are copied.
                    IP2User = value.GetAddressBytes();
                    if (IP2User.Length == iLength && m_baData.Length >= iIndexStart + iLength)
                    {
                        for (int i = 0; i < iLength; i++)
                        {
                            m_baData[i + iIndexStart] = (IP2User[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// four byte IP4 number of Data Port that you may use to contact the device
        /// user stream for all non messaging command and media content
        /// </summary>
        public int DeviceNetwork_DataPort// 42...45  4 byte
        {
            get
            {
                // Bytes 42..45 hold the data port as a little-endian Int32; for example, port 8080
                // (0x1F90) is stored as 90 1F 00 00. A buffer too short to hold it reads 0.
                int iValue = 0;
                int iIndexStart = 42;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    iValue = pBR.ReadInt32();
                    pBR.Close();
                    pMS.Close();
                }

                return iValue;
            }
            set
            {
                // Any int is stored as-is; no port range check is applied.
                int iValue = value;
                int iIndexStart = 42;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryWriter pBW = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBW = new BinaryWriter(pMS);
                    pBW.Write(iValue);
                    pBW.Close();
                    pMS.Close();
                }
            }
        }

        /// <summary>
        /// four byte IP4 number of Data Port that you may use to contact the device
        /// service stream for any messages to or from the device.
        /// </summary>
        public int DeviceNetwork_MessagePort// 46...49  4 byte
        {
            get
            {
                int iValue = 0;
                // Bytes 46..49 hold the message port in the same little-endian Int32 form; a
                // buffer too short to hold it reads 0.
                int iIndexStart = 46;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    iValue = pBR.ReadInt32();
                    pBR.Close();
                    pMS.Close();
                }

                return iValue;
            }
            set
            {
                // Written unchecked in the same way as the data port; IsSame compares both ports
                // in its MAC and address branches.
                int iValue = value;
                int iIndexStart = 46;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryWriter pBW = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBW = new BinaryWriter(pMS);
                    pBW.Write(iValue);
                    pBW.Close();
                    pMS.Close();
                }
            }
        }

        /// <summary>
        /// device network current Mask 4byte IPV4 or 16 byte IPV6 as string
        /// </summary>
        public string DeviceNetwork_Mask
        {
            get
            {
                try
                {
                    // The mask slot is chosen by IsIP_V4, which looks at the address fields, not
                    // at the mask fields. A package whose IPv4 address is empty but whose IPv6
                    // address is set therefore reports the IPv6 mask.
                    if (IsIP_V4 == true)
                    {
                        return IPv4_Mask.ToString();
                    }
                    else //if IPV6
                    {
                        return IPv6_Mask.ToString();
                    }
                }
                catch
                {
                    // Formatting failures yield an empty string instead of an exception.
                    return "";
                }
            }
            set
            {
                System.Net.IPAddress pIPAddress = System.Net.IPAddress.Loopback;
                // An unparsable mask text throws out of the setter. The parsed family alone
                // decides which mask field is written, independent of which address family the
                // package currently uses.
                pIPAddress = System.Net.IPAddress.Parse(value);

                if (pIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)//IPV4
                {
                    this.IPv4_Mask = pIPAddress;
                }
                else if (pIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)//IPV6
                {
                    this.IPv6_Mask = pIPAddress;
                }
            }
        }

        /// <summary>
        /// device network current IPv4 Mask 4byte
        /// </summary>
        public IPAddress IPv4_Mask  // 50...53  4 byte
        {
            get
            {
                // IPv4 mask occupies bytes 50..53, read as four dotted octets in field order.
                int iIndexStart = 50;
                int iLength = 4;

                byte[] IP2User;
                IP2User = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = 0;
                    }
                }

                //define with default not resolved.
                System.Net.IPAddress pIP_Address = System.Net.IPAddress.Loopback;
                if (IP2User.Length >= 4)
                {
                    pIP_Address = System.Net.IPAddress.Parse(String.Format("{0}.{1}.{2}.{3}", IP2User[0].ToString(), IP2User[1].ToString(), IP2User[2].ToString(), IP2User[3].ToString()));
                }
                return pIP_Address;
            }
            set
            {
                // Only IPv4 masks are written here; other families leave the bytes unchanged.
                if (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    int iIndexStart = 50;
                    int iLength = 4;
                    byte[] IP2User;
                    IP2User = new byte[4];

                    IP2User = value.GetAddressBytes();
                    if (IP2User.Length == iLength && m_baData.Length >= iIndexStart + iLength)
                    {
                        for (int i = 0; i < iLength; i++)
                        {
                            m_baData[i + iIndexStart] = (IP2User[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// device network current IPv6 Mask 16byte
        /// </summary>
        public IPAddress IPv6_Mask  // 54...69  16 byte
        {
            get
            {
                // IPv6 mask occupies bytes 54..69; an all-zero field formats as "::".
                int iIndexStart = 54;
                int iLength = 16;

                byte[] IP2User;
                IP2User = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = 0;
                    }
                }

                System.Net.IPAddress pIP_Address = new IPAddress(IP2User);

                return pIP_Address;
            }

            set
            {
                // Only IPv6 masks are written; an IPv4 value is ignored.
                if (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    int iIndexStart = 54;
                    int iLength = 16;
                    byte[] IP2User;
                    IP2User = new byte[4];

                    IP2User = value.GetAddressBytes();
                    if (IP2User.Length == iLength && m_baData.Length >= iIndexStart + iLength)
                    {
                        for (int i = 0; i < iLength; i++)
                        {
                            m_baData[i + iIndexStart] = (IP2User[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// device network current Gateway 4byte IPV4 or 16 byte IPV6 as string
        /// </summary>
        public string DeviceNetwork_Gateway
        {
            get
            {
                try
                {
                    // Like the mask, the gateway slot is chosen from the address fields through
                    // IsIP_V4, so the gateway family follows the address family.
                    if (IsIP_V4 == true)
                    {
                        return IPv4_Gateway.ToString();
                    }
                    else //if IPV6
                    {
                        return IPv6_Gateway.ToString();
                    }
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                System.Net.IPAddress pIPAddress = System.Net.IPAddress.Loopback;
                // Parse exceptions reach the caller. The parsed family picks the IPv4 or IPv6
                // gateway field, and other families are ignored.
                pIPAddress = System.Net.IPAddress.Parse(value);

                if (pIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)//IPV4
                {
                    this.IPv4_Gateway = pIPAddress;
                }
                else if (pIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)//IPV6
                {
                    this.IPv6_Gateway = pIPAddress;
                }
            }
        }

        /// <summary>
        /// device network current IPv4 Gateway 4byte
        /// </summary>
        public IPAddress IPv4_Gateway  // 70...73  4 byte
        {
            get
            {
                // IPv4 gateway occupies bytes 70..73, read as four dotted octets in field order.
                int iIndexStart = 70;
                int iLength = 4;

                byte[] IP2User;
                IP2User = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = 0;
                    }
                }

                //define with default not resolved.
                System.Net.IPAddress pIP_Address = System.Net.IPAddress.Loopback;
                if (IP2User.Length >= 4)
                {
                    pIP_Address = System.Net.IPAddress.Parse(String.Format("{0}.{1}.{2}.{3}", IP2User[0].ToString(), IP2User[1].ToString(), IP2User[2].ToString(), IP2User[3].ToString()));
                }
                return pIP_Address;
            }
            set
            {
                // Only IPv4 gateways are written; other families leave bytes 70..73 as they were.
                if (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    int iIndexStart = 70;
                    int iLength = 4;
                    byte[] IP2User;
                    IP2User = new byte[4];

                    IP2User = value.GetAddressBytes();
                    if (IP2User.Length == iLength && m_baData.Length >= iIndexStart + iLength)
                    {
                        for (int i = 0; i < iLength; i++)
                        {
                            m_baData[i + iIndexStart] = (IP2User[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// device network current IPv6 Gateway 16byte
        /// </summary>
        public IPAddress IPv6_Gateway  // 74...89  16 byte
        {
            get
            {
                // IPv6 gateway occupies bytes 74..89, the last address field before the search TTL
                // at 90.
                int iIndexStart = 74;
                int iLength = 16;

                byte[] IP2User;
                IP2User = new byte[iLength];

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = (m_baData[i + iIndexStart]);
                    }
                }
                else
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        IP2User[i] = 0;
                    }
                }

                System.Net.IPAddress pIP_Address = new IPAddress(IP2User);

                return pIP_Address;
            }
            set
            {
                // Only IPv6 gateways are written; an IPv4 value is ignored.
                if (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    int iIndexStart = 74;
                    int iLength = 16;
                    byte[] IP2User;
                    IP2User = new byte[4];

                    IP2User = value.GetAddressBytes();
                    if (IP2User.Length == iLength && m_baData.Length >= iIndexStart + iLength)
                    {
                        for (int i = 0; i < iLength; i++)
                        {
                            m_baData[i + iIndexStart] = (IP2User[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// device network Search Address, fixed IPV4 multicast address
        /// </summary>
        public string DeviceNetwork_Search_Address
        {
            // Fixed multicast group text, not stored in the package; the setter discards its
            // value, so CopyFrom cannot change it.
            get { return "239.255.2.3"; }
            set { }
        }

        /// <summary>
        /// device network Search Port 4byte IPV4
        /// </summary>
        public int DeviceNetwork_Search_Port
        {
            // Held in m_iDeviceNetwork_Search_Port outside the byte package, so it is never part
            // of m_baData.
            get { return m_iDeviceNetwork_Search_Port; }
            set { m_iDeviceNetwork_Search_Port = value; }
        }


        /// <summary>
        /// device network Search TTL, limited to 1...255
        /// </summary>
        public int DeviceNetwork_Search_TTL// 90  4 byte
        {
            get
            {
                // Bytes 90..93 hold the TTL as a little-endian Int32; a buffer too short to hold
                // it reads 0, which the setter itself never stores.
                int iValue = 0;
                int iIndexStart = 90;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    iValue = pBR.ReadInt32();
                    pBR.Close();
                    pMS.Close();
                }

                return iValue;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: 0 or any negative value
                // becomes 1, and 300 becomes 255.
                if (value < 1)
                {
                    value = 1;
                }
                if (value > 255)
                {
                    value = 255;
                }

                // The clamped value is still written as a full four-byte Int32, for example 255 as
                // FF 00 00 00.
                int iValue = value;
                int iIndexStart = 90;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryWriter pBW = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBW = new BinaryWriter(pMS);
                    pBW.Write(iValue);
                    pBW.Close();
                    pMS.Close();
                }
            }
        }

        /// <summary>
        /// connect to a proxy instead of connecting to the device
        /// </summary>
        public bool UseProxy
        {
            // Kept outside m_baData and copied by CopyFrom.
            get { return m_bUseProxy; }
            set { m_bUseProxy = value; }
        }

        /// <summary>
        /// timeout in miliseconds - 2000 = 2seconds (set if not otherwise)
        /// </summary>
        public int TimeOut
        {
            // Millisecond value kept outside the package; the default is 2000.
            get { return m_iTimeOut; }
            set { m_iTimeOut = value; }
        }

        /// <summary>
        /// is the device connectable?
        /// </summary>
        public bool IsDeviceConnectable()
        {
            // Status byte 94: zero means connectable. A buffer too short to hold byte 94 also
            // reports connectable, because bValue keeps its default of 0.
            byte bValue = 0;
            int iIndexStart = 94;
            int iLength = 1;
            if (m_baData.Length >= iIndexStart + iLength)
            {
                bValue = m_baData[iIndexStart];
            }
            return (bValue == 0);
        }

        /// <summary>
        /// status byte 2
        /// </summary>
        public byte Status_2  // 95  1 byte
        {
            get
            {
                // Read-only status byte 95; a buffer too short to hold it reads 0.
                byte bValue = 0;
                int iIndexStart = 95;
                int iLength = 1;
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    bValue = m_baData[iIndexStart];
                }
                return bValue;
            }
        }

        /// <summary>
        /// status byte 3
        /// </summary>
        public byte Status_3  // 96  1 byte
        {
            get
            {
                // Read-only status byte 96; a buffer too short to hold it reads 0.
                byte bValue = 0;
                int iIndexStart = 96;
                int iLength = 1;
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    bValue = m_baData[iIndexStart];
                }
                return bValue;
            }
        }

        /// <summary>
        /// status byte 4
        /// </summary>
        public byte Status_4  // 97  1 byte
        {
            get
            {
                // Read-only status byte 97; a buffer too short to hold it reads 0.
                byte bValue = 0;
                int iIndexStart = 97;
                int iLength = 1;
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    bValue = m_baData[iIndexStart];
                }
                return bValue;
            }
        }

        /// <summary>
        /// device manufacturer user defined name about the unit
        /// </summary>
        public string CompanyDefinedName  // 98...161  64 byte
        {
            get
            {
                // Text field occupying bytes 98..161. The read stops at the first zero byte or
                // after 64 bytes, whichever comes first.
                int iIndexStart = 98;
                int iLength = 64;

                string value = "";
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    Boolean noEOL = false;
                    for (int i = 0; i < iLength && !noEOL; i++)
                    {
                        if (m_baData[i + iIndexStart] != 0)
                        {
                            // Each byte is cast straight to char, so bytes above 127 come back as
                            // the characters U+0080..U+00FF rather than being decoded.
                            value += (char)(m_baData[i + iIndexStart]);
                        }
                        else
                        {
                            noEOL = true;
                        }
                    }
                }

                return value;
            }
            set
            {
                String sTemp = value;

                int iIndexStart = 98;
                int iLength = 64;

                // Text longer than the field is cut to its first 64 characters before encoding.
                if (sTemp.Length > iLength)
                {
                    sTemp = sTemp.Substring(0, iLength);
                }

                // ASCII encoding gives one byte per character and replaces any non-ASCII character
                // with '?', so the byte count equals the character count.
                byte[] baTemp = System.Text.Encoding.ASCII.GetBytes(sTemp.ToCharArray());
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    // The whole 64-byte field is rewritten: the text followed by zeros, so a
                    // shorter new value fully clears an older, longer one. For example, "ABC"
                    // becomes 41 42 43 followed by 61 zero bytes. A 64-character text leaves no
                    // terminating zero, and the getter then stops at the field end.
                    for (int i = 0; i < iLength; i++)
                    {
                        if (i < baTemp.Length)
                        {
                            m_baData[i + iIndexStart] = baTemp[i];
                        }
                        else
                        {
                            m_baData[i + iIndexStart] = 0;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// manufacturing information about the hosted hardware platform
        /// </summary>
        public string HardwareVersion  // 162...169  8 byte
        {
            get
            {
                // Eight-byte text field occupying bytes 162..169, read up to the first zero byte.
                int iIndexStart = 162;
                int iLength = 8;

                string value = "";
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    Boolean noEOL = false;
                    for (int i = 0; i < iLength && !noEOL; i++)
                    {
                        if (m_baData[i + iIndexStart] != 0)
                        {
                            value += (char)(m_baData[i + iIndexStart]);
                        }
                        else
                        {
                            noEOL = true;
                        }
                    }
                }

                return value;
            }
            set
            {

                int iIndexStart = 162;
                int iLength = 8;

                // Null is treated as empty, which zero-fills the field.
                String sTemp = value ?? "";

                if (sTemp.Length > iLength)
                {
                    sTemp = sTemp.Substring(0, iLength);
                }

                byte[] baTemp = System.Text.Encoding.ASCII.GetBytes(sTemp.ToCharArray());
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        if (i < baTemp.Length)
                        {
                            m_baData[i + iIndexStart] = baTemp[i];
                        }
                        else
                        {
                            m_baData[i + iIndexStart] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 4byte ID that should identify the application type of the device
        /// </summary>
        public UInt32 ApplicationTypeID  // 170...173  4 byte
        {
            get
            {
                UInt32 value = 0;
                // Bytes 170..173 hold a little-endian UInt32; a buffer too short to hold it reads
                // 0.
                int iIndexStart = 170;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    value = pBR.ReadUInt32();
                    pBR.Close();
                    pMS.Close();
                }

                return value;
            }
            set
            {
                UInt32 value2set = value;
                int iIndexStart = 170;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryWriter pBW = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBW = new BinaryWriter(pMS);
                    pBW.Write(value2set);
                    pBW.Close();
                    pMS.Close();
                }
            }
        }

        /// <summary>
        /// 64 char textblock that holds the application type name of the device
        /// </summary>
        public string ApplicationTypeName  // 174...237  64 byte
        {
            get
            {
                // 64-byte text field occupying bytes 174..237, read up to the first zero byte.
                int iIndexStart = 174;
                int iLength = 64;

                string value = "";
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    Boolean noEOL = false;
                    for (int i = 0; i < iLength && !noEOL; i++)
                    {
                        if (m_baData[i + iIndexStart] != 0)
                        {
                            value += (char)(m_baData[i + iIndexStart]);
                        }
                        else
                        {
                            noEOL = true;
                        }
                    }
                }

                return value;
            }
            set
            {
                String sTemp = value;

                int iIndexStart = 174;
                int iLength = 64;

                // Cut to 64 characters, ASCII-encoded and zero-padded exactly like
                // CompanyDefinedName.
                if (sTemp.Length > iLength)
                {
                    sTemp = sTemp.Substring(0, iLength);
                }

                byte[] baTemp = System.Text.Encoding.ASCII.GetBytes(sTemp.ToCharArray());
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    for (int i = 0; i < iLength; i++)
                    {
                        if (i < baTemp.Length)
                        {
                            m_baData[i + iIndexStart] = baTemp[i];
                        }
                        else
                        {
                            m_baData[i + iIndexStart] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// application version in memory of device, 4byte format=255.255.255.255
        /// </summary>
        public UInt32 ApplicationVersion  // 238...241  4 byte
        {
            get
            {
                UInt32 value = 0;
                // Bytes 238..241 hold the version as a little-endian UInt32.
                int iIndexStart = 238;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    value = pBR.ReadUInt32();
                    pBR.Close();
                    pMS.Close();
                }

                return value;
            }
            set
            {
                UInt32 value2set = value;
                int iIndexStart = 238;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryWriter pBW = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBW = new BinaryWriter(pMS);
                    pBW.Write(value2set);
                    pBW.Close();
                    pMS.Close();
                }
            }
        }

        /// <summary>
        /// decoded firmware version in format V 255.255.255.255
        /// </summary>
        public string GetApplicationVersion()
        {
            string sVersion = "";
            UInt32 ulData = this.ApplicationVersion;
            byte[] baVersion = new byte[4];
            baVersion[0] = (byte)((ulData >> 24) & 0xFF);
            baVersion[1] = (byte)((ulData >> 16) & 0xFF);
            baVersion[2] = (byte)((ulData >> 8) & 0xFF);
            baVersion[3] = (byte)((ulData >> 0) & 0xFF);
            sVersion = string.Format("V {0}.{1}.{2}.{3}", baVersion[0], baVersion[1], baVersion[2], baVersion[3]);
            return sVersion;
        }

        /// <summary>
        /// required executing assembly assembly version in memory of device intended for the plugIn to take over if we expect differences
        /// </summary>
        public UInt32 RequiredExecutingAssemblyVersion     // 242...245  4 byte
        {
            get
            {
                UInt32 value = 0;
                // Bytes 242..245 hold a little-endian UInt32, decoded for display by
                // GetRequiredExecutingAssemblyVersion.
                int iIndexStart = 242;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    value = pBR.ReadUInt32();
                    pBR.Close();
                    pMS.Close();
                }

                return value;
            }
            set
            {
                UInt32 value2set = value;
                int iIndexStart = 242;
                int iLength = 4;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryWriter pBW = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBW = new BinaryWriter(pMS);
                    pBW.Write(value2set);
                    pBW.Close();
                    pMS.Close();
                }
            }
        }

        /// <summary>
        /// decoded assembly version in format V 255.255.255.255
        /// </summary>
        public string GetRequiredExecutingAssemblyVersion()
        {
            string sVersion = "";
            // Same decomposition as GetApplicationVersion: the highest byte of the value becomes
            // the first number after "V ".
            UInt32 ulData = this.RequiredExecutingAssemblyVersion;
            byte[] baVersion = new byte[4];
            baVersion[0] = (byte)((ulData >> 24) & 0xFF);
            baVersion[1] = (byte)((ulData >> 16) & 0xFF);
            baVersion[2] = (byte)((ulData >> 8) & 0xFF);
            baVersion[3] = (byte)((ulData >> 0) & 0xFF);
            sVersion = string.Format("V {0}.{1}.{2}.{3}", baVersion[0], baVersion[1], baVersion[2], baVersion[3]);
            return sVersion;
        }

        /// <summary>
        /// network service ID
        /// </summary>
        public ulong NetworkID // 246...253  8 byte
        {
            get
            {
                // Bytes 246..253 hold a little-endian UInt64. The property is read-only; only
                // SetNetworkName writes this field.
                ulong value = 0;
                int iIndexStart = 246;
                int iLength = 8;

                if (m_baData.Length >= iIndexStart + iLength)
                {
                    MemoryStream pMS = null;
                    BinaryReader pBR = null;

                    pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                    pBR = new BinaryReader(pMS);
                    value = pBR.ReadUInt64();
                    pBR.Close();
                    pMS.Close();
                }

                return value;
            }
        }

        /// <summary>
        /// 64 byte network display name (friendly)
        /// </summary>
        public string NetworkName  // 254...317  64 byte
        {
            get
            {
                // 64-byte text occupying bytes 254..317, read up to the first zero byte; it is
                // written only through SetNetworkName.
                int iIndexStart = 254;
                int iLength = 64;

                string value = "";
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    Boolean noEOL = false;
                    for (int i = 0; i < iLength && !noEOL; i++)
                    {
                        if (m_baData[i + iIndexStart] != 0)
                        {
                            value += (char)(m_baData[i + iIndexStart]);
                        }
                        else
                        {
                            noEOL = true;
                        }
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// set the network name and the network ID
        /// </summary>
        /// <param name="strNetworkName">network name, cut to 64 characters</param>
        /// <param name="ulNetworkID">network ID</param>
        /// <returns>always true</returns>
        public bool SetNetworkName(string strNetworkName, ulong ulNetworkID)
        {
            // Names longer than the field keep only their first 64 characters.
            if (strNetworkName.Length > 64)
            {
                strNetworkName = strNetworkName.Substring(0, 64);
            }


            String sTemp = strNetworkName;

            int iIndexStart = 254;
            int iLength = 64;

            if (sTemp.Length > iLength)
            {
                sTemp = sTemp.Substring(0, iLength);
            }

            // ASCII encoding with '?' for non-ASCII characters, as in the other text setters.
            byte[] baTemp = System.Text.Encoding.ASCII.GetBytes(sTemp.ToCharArray());
            if (m_baData.Length >= iIndexStart + iLength)
            {
                // The full 64-byte field is overwritten: text bytes first, then zeros to the end.
                for (int i = 0; i < iLength; i++)
                {
                    if (i < baTemp.Length)
                    {
                        m_baData[i + iIndexStart] = baTemp[i];
                    }
                    else
                    {
                        m_baData[i + iIndexStart] = 0;
                    }
                }
            }

            //take over the id
            ulong value2set = ulNetworkID;
            // The ID goes into bytes 246..253, written little-endian after the name.
            iIndexStart = 246;
            iLength = 8;

            if (m_baData.Length >= iIndexStart + iLength)
            {
                MemoryStream pMS = null;
                BinaryWriter pBW = null;

                pMS = new MemoryStream(m_baData, iIndexStart, iLength);
                pBW = new BinaryWriter(pMS);
                pBW.Write(value2set);
                pBW.Close();
                pMS.Close();
            }



            // Raised after both writes and regardless of whether the buffer could hold the fields;
            // SetDeviceName, by contrast, raises only when it wrote.
            NetworkNameChanged_Raise();
            return true;
        }

        /// <summary>
        /// Raised by SetNetworkName and therefore also by CopyFrom.
        /// </summary>
        public event DeviceEventHandler NetworkNameChanged;
        protected virtual void NetworkNameChanged_Raise()
        {
            // Handlers receive the name read back from the buffer, so they see the truncated,
            // '?'-replaced stored form, with null as the first DeviceEventArgs argument.
            if (this.NetworkNameChanged != null)
            {
                String strValue = this.NetworkName;
                DeviceEventArgs pDeviceEventArgs = new DeviceEventArgs(null, strValue);
                this.NetworkNameChanged(this, pDeviceEventArgs);
            }
        }

        /// <summary>
        /// device name, 128 byte
        /// </summary>
        public string DeviceName  // 318...445  128 byte
        {
            get
            {
                // DeviceName occupies bytes 318..445, the last field; its end at 446 is the
                // m_iInitialSize length.
                int iIndexStart = 318;
                int iLength = 128;

                string value = "";
                if (m_baData.Length >= iIndexStart + iLength)
                {
                    Boolean noEOL = false;
                    for (int i = 0; i < iLength && !noEOL; i++)
                    {
                        if (m_baData[i + iIndexStart] != 0)
                        {
                            value += (char)(m_baData[i + iIndexStart]);
                        }
                        else
                        {
                            noEOL = true;
                        }
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// set the device name, cut to 128 characters
        /// </summary>
        /// <param name="strDeviceName">the new device name</param>
        /// <returns>always true</returns>
        public bool SetDeviceName(string strDeviceName)
        {
            // Names longer than the field keep only their first 128 characters.
            if (strDeviceName.Length > 128)
            {
                strDeviceName = strDeviceName.Substring(0, 128);
            }

            String sTemp = strDeviceName;

            int iIndexStart = 318;
            int iLength = 128;
            if (sTemp.Length > iLength)
            {
                sTemp = sTemp.Substring(0, iLength);
            }

            // ASCII-encoded, one byte per character, with '?' for non-ASCII characters.
            byte[] baTemp = System.Text.Encoding.ASCII.GetBytes(sTemp.ToCharArray());
            if (m_baData.Length >= iIndexStart + iLength)
            {
                for (int i = 0; i < iLength; i++)
                {
                    if (i < baTemp.Length)
                    {
                        m_baData[i + iIndexStart] = baTemp[i];
                    }
                    else
                    {
                        m_baData[i + iIndexStart] = 0;
                    }
                }
                // The event fires only when the field was actually written, because the buffer was
                // long enough to hold bytes 318..445.
                DeviceNameChanged_Raise();
            }


            return true;
        }
        /// <summary>
        /// Raised by SetDeviceName, which CopyFrom calls first.
        /// </summary>
        public event DeviceEventHandler DeviceNameChanged;
        protected virtual void DeviceNameChanged_Raise()
        {
            if (this.DeviceNameChanged != null)
            {
                // Handlers get the stored name read back from the buffer, not the argument that
                // was passed in.
                String strValue = this.DeviceName;
                DeviceEventArgs pDeviceEventArgs = new DeviceEventArgs(null, strValue);
                this.DeviceNameChanged(this, pDeviceEventArgs);
            }
        }

        /// <summary>
        /// an optional application specific object, intended to be used to hold a value for "off line" reference
        /// </summary>
        public object Tag
        {
            // Reference stored as given; it is not part of the byte package.
            get { return m_oTag; }
            set { m_oTag = value; }
        }

        //===================
        // raised when the network properties of the device changed
        public event DeviceEventHandler Device_NetworkPropertiesChanged;
        protected virtual void Device_NetworkPropertiesChanged_Raise(object oTag)
        {
            // Unlike the name events, the caller-supplied tag is passed as the event value.
            if (this.Device_NetworkPropertiesChanged != null)
            {
                DeviceEventArgs pDeviceEventArgs = new DeviceEventArgs(null, oTag);
                this.Device_NetworkPropertiesChanged(this, pDeviceEventArgs);
            }
        }

        /// <summary>
        /// copy all properties of the passed object into this datapackage
        /// </summary>
        /// <param name="itfNetProp">the object that provides the properties to be copied.</param>
        public void CopyFrom(IDevice_NetworkProperties itfNetProp)
        {
            // A null source leaves the package unchanged.
            if (itfNetProp != null)
            {
                // Each value passes through this package's own setters, with their validation,
                // truncation and events, so a DeviceNameChanged event fires here first.
                this.SetDeviceName(itfNetProp.DeviceName);
                // ID and MAC travel as text and are re-parsed; an empty source text keeps the
                // current value.
                this.DeviceUniqueID = itfNetProp.DeviceUniqueID;
                this.DeviceNetwork_MAC_Address = itfNetProp.DeviceNetwork_MAC_Address;

                // Must precede the address copy: the address setter writes the static IPv4 field
                // only when this setting is already manual. A source value other than 0 or 1
                // throws here, leaving the fields copied above already changed.
                this.DeviceNetwork_AddressSettings = itfNetProp.DeviceNetwork_AddressSettings;
                // The address travels as text. If the source getter failed and returned "", Parse
                // throws here, leaving the earlier fields copied.
                this.DeviceNetwork_Address = itfNetProp.DeviceNetwork_Address;
                this.DeviceNetwork_DataPort = itfNetProp.DeviceNetwork_DataPort;
                this.DeviceNetwork_MessagePort = itfNetProp.DeviceNetwork_MessagePort;

                // Mask and gateway are re-parsed from text, and each lands in the field of its own
                // parsed family.
                this.DeviceNetwork_Mask = itfNetProp.DeviceNetwork_Mask;
                this.DeviceNetwork_Gateway = itfNetProp.DeviceNetwork_Gateway;

                // No effect, because this setter ignores its value.
                this.DeviceNetwork_Search_Address = itfNetProp.DeviceNetwork_Search_Address;
                this.DeviceNetwork_Search_Port = itfNetProp.DeviceNetwork_Search_Port;
                // The source TTL is clamped to 1..255 on the way in.
                this.DeviceNetwork_Search_TTL = itfNetProp.DeviceNetwork_Search_TTL;

                this.UseProxy = itfNetProp.UseProxy;
                this.TimeOut = itfNetProp.TimeOut;

                // Text fields are truncated to their field sizes and stored as ASCII.
                this.CompanyDefinedName = itfNetProp.CompanyDefinedName;
                this.HardwareVersion = itfNetProp.HardwareVersion;
                this.ApplicationTypeID = itfNetProp.ApplicationTypeID;
                this.ApplicationTypeName = itfNetProp.ApplicationTypeName;
                this.ApplicationVersion = itfNetProp.ApplicationVersion;
                this.RequiredExecutingAssemblyVersion = itfNetProp.RequiredExecutingAssemblyVersion;
                // Copies the network name and ID together and raises NetworkNameChanged.
                this.SetNetworkName(itfNetProp.NetworkName, itfNetProp.NetworkID);

                // The tag reference is shared with the source, not duplicated.
                this.Tag = itfNetProp.Tag;
            }
        }

        /// <summary>
        /// check if the passed object is the same as this object is.
        /// </summary>
        /// <param name="itfNetProp">the object to compare.</param>
        /// <returns>true if both of them are the same, false if not.</returns>
        /// <remarks>
        /// compares the unique device id, else the MAC address and ports, else network type, address and ports.
        /// </remarks>
        public bool IsSame(IDevice_NetworkProperties itfNetProp)
        {
            // Only the first applicable branch decides. Once both sides have a usable unique ID,
            // differing IDs return false even when MAC, address and ports match.
            bool iIsSame = false;
            // The ID string is "XX:XX:XX:XX:XX:XX" (17 characters) whenever the package holds at
            // least 12 bytes, so an all-zero (unset) ID is also excluded here, letting the MAC and
            // address branches decide for devices without a unique ID.
            if (itfNetProp.DeviceUniqueID.Length > 5 && this.DeviceUniqueID.Length > 5 && itfNetProp.DeviceUniqueID != "00:00:00:00:00:00" && this.DeviceUniqueID != "00:00:00:00:00:00")
            {
                // IDs are compared as formatted strings, so both sides must produce the same hex
                // text for a match.
                if (itfNetProp.DeviceUniqueID.CompareTo(this.DeviceUniqueID) == 0)
                {
                    iIsSame = true;
                }
            }
            else if (itfNetProp.DeviceNetwork_MAC_Address.Length > 5 && this.DeviceNetwork_MAC_Address.Length > 5)
            {
                // Requires equal MAC text plus equal data and message ports. This class always
                // formats its MAC as 17 characters, so the branch is taken whenever the other
                // side's MAC text is longer than 5 characters.
                if (itfNetProp.DeviceNetwork_MAC_Address.CompareTo(this.DeviceNetwork_MAC_Address) == 0 && itfNetProp.DeviceNetwork_DataPort == this.DeviceNetwork_DataPort && itfNetProp.DeviceNetwork_MessagePort == this.DeviceNetwork_MessagePort)
                {
                    iIsSame = true;
                }
            }
            else if (itfNetProp.DeviceNetwork_Address.Length > 5 && this.DeviceNetwork_Address.Length > 5)
            {
                // Reached only when a MAC text has 5 characters or fewer. It requires the same
                // NetworkType, equal address text and both ports equal, and an empty address from
                // a failed getter is excluded by the length test.
                if (itfNetProp.NetworkType == this.NetworkType && itfNetProp.DeviceNetwork_Address.CompareTo(this.DeviceNetwork_Address) == 0 && itfNetProp.DeviceNetwork_DataPort == this.DeviceNetwork_DataPort && itfNetProp.DeviceNetwork_MessagePort == this.DeviceNetwork_MessagePort)
                {
                    iIsSame = true;
                }
            }
            // False when no branch applies or the chosen branch finds a difference.
            return iIsSame;
        }

        /// <summary>
        /// return Display information about the device
        /// </summary>
        /// <returns>human readable short description to be used in list display</returns>
        public string GetDisplayName()
        {
            // Builds "name (address / MAC)". The address follows DeviceNetwork_Address's
            // static-or-current choice and is empty when that getter fails.
            return this.DeviceName + " (" + this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address + ")";
        }

        /// <summary>
        /// return Display information about the address of the device
        /// </summary>
        /// <returns>human readable short description to be used in list display</returns>
        public string GetDisplayAddress()
        {
            // Same address and MAC pair as GetDisplayName, without the device name or brackets.
            return this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address;
        }
    }
}
#endregion
