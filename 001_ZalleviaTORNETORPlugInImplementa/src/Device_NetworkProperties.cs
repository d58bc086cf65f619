/*
 * Holds the network and identity settings of one device. The parameterless constructor sets
 * defaults, and the protected serialization constructor restores values from a SerializationInfo.
 * Serialize and Deserialize are matched by key name: GetObjectData writes every field except the
 * tag and the events, and Deserialize reads each key back, falling back to a default when a key is
 * missing. Network name and device name change only through SetNetworkName and SetDeviceName,
 * which truncate the value and raise a change event when it differs. CopyFrom, IsSame and the
 * display helpers let callers clone, match and label devices through the IDevice_NetworkProperties
 * interface.
 */
using System;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Because the class is Serializable and implements ISerializable, the formatter calls
    /// GetObjectData to write it and the protected (SerializationInfo, StreamingContext)
    /// constructor to read it. Any new field must be added to Serialize, Deserialize and CopyFrom,
    /// or it is lost on save, load and copy.
    /// </summary>
    [Serializable] 
    public class Device_NetworkProperties : IDevice_NetworkProperties_V0101 , ISerializable
	{
		#region Member variables

        /// <summary>
        /// Type of network to wich device is connected.
        /// </summary>
        private int m_iNetworkType;

        /// <summary>
        /// Stable identifier of the device. IsSame decides on it alone when both sides hold more
        /// than 5 characters. It has no setter, so only Deserialize and CopyFrom change it after
        /// construction.
        /// </summary>
        private string m_strDeviceUniqueID = "";

        /// <summary>
        /// Network MAC address
        /// </summary>        
        private string m_strDeviceNetwork_MAC_Address = "00-0E-F0-01-00-01";

        /// <summary>
        /// Network configuration.
        /// 0 = Manual
        /// 1 = Automatic
        /// </summary>
		private int m_iDeviceNetwork_AddressSettings;

        /// <summary>
        /// Network IP address.
        /// </summary>
        private string m_strDeviceNetwork_Address = "";

		/// <summary>
		/// Network port for data.
		/// </summary>
		private int m_iDeviceNetwork_DataPort;

        /// <summary>
        /// Network port for message.
        /// </summary>
        private int m_iDeviceNetwork_MessagePort;

        /// <summary>
        /// Network mask.
        /// </summary>
        private string m_strDeviceNetwork_Mask = "";

        /// <summary>
        /// Network gateway.
        /// </summary>
        private string m_strDeviceNetwork_Gateway = "";

        /// <summary>
        /// Hostname.
        /// </summary>
        private string m_strDeviceNetwork_HostName = "";

        /// <summary>
        /// Domainname.
        /// </summary>
        private string m_strDeviceNetwork_DomainName = "";

	    /// <summary>
        /// Network address of the domain server.
        /// </summary>
        private string m_strDeviceNetwork_Search_Address = "";

	    /// <summary>
        /// Network port of the domain serverr.
	    /// </summary>
        private int m_iDeviceNetwork_Search_Port;

	    /// <summary>
        /// Time to live.
	    /// </summary>
        private int m_iDeviceNetwork_Search_TTL;

        /// <summary>
        /// Use proxy for network connection.
        /// </summary>
        private bool m_bUseProxy;

        /// <summary>
        /// Default Time out for connecting devices.
        /// </summary>
        private int m_iTimeOut;

        /// <summary>
        /// Is this device connectable.
        /// </summary>
        private bool m_bDeviceConnectable;

        /// <summary>
        /// Company defined name of the device.
        /// </summary>
        private string m_strCompanyDefinedName = "";

        /// <summary>
        /// Version of the hardware.
        /// </summary>
        private string m_strHardwareVersion;

        /// <summary>
        /// ID of the application which the device type currently runs.
        /// </summary>
        private uint m_uiApplicationTypeID;

        /// <summary>
        /// Name of the application.
        /// </summary>
        private string m_strApplicationTypeName = "";

        /// <summary>
        /// Version of the application.
        /// </summary>
        private uint m_uiApplicationVersion;

        /// <summary>
        /// Required Version of the ExecutingAssembly and Firmware.
        /// </summary>
        private uint m_uiRequiredExecutingAssemblyVersion;

        /// <summary>
        /// ID of the cell the device currently runs.
        /// </summary>
        private ulong m_ulNetworkID;

        /// <summary>
        /// Name of the cell the device currently runs.
        /// </summary>
        private string m_strNetworkName = "";


        /// <summary>
        /// User defined name of the device.
        /// </summary>
        private string m_strDeviceName = "";

        /// <summary>
        /// Raised by SetNetworkName only when the truncated new name differs from the stored one.
        /// The event arguments carry the new name.
        /// </summary>
        public event DeviceEventHandler NetworkNameChanged;

        /// <summary>
        /// Raised by SetDeviceName only when the truncated new name differs from the stored one.
        /// The event arguments carry the new name.
        /// </summary>
        public event DeviceEventHandler DeviceNameChanged;

        /// <summary>
        /// Pointer on devices additional information.
        /// </summary>
        private Object m_oTag;

        /// <summary>
        /// Raised through Device_NetworkPropertiesChanged_Raise, whose payload is the object handed
        /// to that method rather than a field of this instance.
        /// </summary>
        public event DeviceEventHandler Device_NetworkPropertiesChanged;

        /// <summary>
        /// Device password. It is also a guid number.
        /// </summary>
        private byte[] m_baDevicePassword;
        #endregion

        
        #region construction
        /// <summary>
        /// Sets the defaults for a new device. For most fields, Deserialize uses the same literal
        /// values as its fallbacks for missing keys, so a default changed here should be changed
        /// there too, or new objects and partly restored objects will differ.
        /// </summary>
        public Device_NetworkProperties()
        {
            m_iNetworkType = 1;
            m_strDeviceUniqueID = "";
            // Replaces the value from the field initializer with an empty string. A new object
            // therefore has no MAC, and IsSame skips its MAC branch for it.
            m_strDeviceNetwork_MAC_Address = "";
            
            // 0 is one of the only two values the DeviceNetwork_AddressSettings setter accepts.
            m_iDeviceNetwork_AddressSettings = 0;

            // The address and both ports here are the same fallbacks that Deserialize assigns when
            // these keys are missing from a stream.
            m_strDeviceNetwork_Address = "192.168.2.10";
            m_iDeviceNetwork_DataPort = 10000;
            m_iDeviceNetwork_MessagePort = 10001;

            m_strDeviceNetwork_Mask = "255.255.0.0";
            m_strDeviceNetwork_Gateway = "";
            m_strDeviceNetwork_HostName = "";
            m_strDeviceNetwork_DomainName = "";

            // Search endpoint defaults. The TTL of 32 lies inside the 1..255 range that the
            // DeviceNetwork_Search_TTL setter clamps to.
            m_strDeviceNetwork_Search_Address = "239.255.2.3";
            m_iDeviceNetwork_Search_Port = 10002;
            m_iDeviceNetwork_Search_TTL = 32;
            
            m_bUseProxy = false;
            // Time out and connectable flag. The flag has no setter and can later change only
            // through Deserialize or CopyFrom.
            m_iTimeOut = 2000;
            m_bDeviceConnectable = true;
            
            m_strCompanyDefinedName = "";
            m_strHardwareVersion = "";
            m_uiApplicationTypeID = 1;
            m_strApplicationTypeName = "";
            m_uiApplicationVersion  = 0x0;
            m_uiRequiredExecutingAssemblyVersion = 0x0;
            m_ulNetworkID = 0x0;
            m_strNetworkName = "";
            m_strDeviceName = "";

            // No tag and no password: DevicePassword returns null until one is assigned, copied or
            // deserialized.
            m_oTag = null;
            m_baDevicePassword = null;
        }
        /// <summary>
        /// Used for deserialazation. Serialization-Constructor must be protected
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected Device_NetworkProperties(SerializationInfo info, StreamingContext context)
        {
            // Field initializers have already run before this body. Deserialize then overwrites
            // every serialized field with the stored value or its fallback. The bool it returns is
            // discarded here, so missing entries show up only as trace output.
            Deserialize(info, context);
        }
       
		#endregion


		#region methods

        /// <summary>
        /// Implements the ISerializable interface and is called back when serializing
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {			
            // The formatter calls this while serializing. It hands all the work to the protected
            // Serialize, which subclasses can also call.
            Serialize(info,context);
        }
        /// <summary>
        /// Called for serializing the Target object to the formatter
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected void Serialize(SerializationInfo info, StreamingContext context)
        {
            //save settings
            info.AddValue("NetworkType", m_iNetworkType);
            // These key names are the contract with Deserialize and with any data already stored,
            // so renaming a key makes old streams fall back to the default for that field. Each
            // name must be unique, because SerializationInfo.AddValue throws
            // SerializationException on a repeated name.
            info.AddValue("DeviceUniqueID", m_strDeviceUniqueID);            
            info.AddValue("DeviceNetwork_MAC_Address", m_strDeviceNetwork_MAC_Address);            

            // Values are stored with their own types (int, string, bool, uint, ulong), and
            // Deserialize reads each back with the matching GetInt32, GetString, GetBoolean,
            // GetUInt32 or GetUInt64 call.
            info.AddValue("DeviceNetwork_AddressSettings", m_iDeviceNetwork_AddressSettings);
            info.AddValue("DeviceNetwork_Address", m_strDeviceNetwork_Address);            
            info.AddValue("DeviceNetwork_DataPort", m_iDeviceNetwork_DataPort);
            info.AddValue("DeviceNetwork_MessagePort", m_iDeviceNetwork_MessagePort);           
            info.AddValue("DeviceNetwork_Mask", m_strDeviceNetwork_Mask);
            info.AddValue("DeviceNetwork_Gateway", m_strDeviceNetwork_Gateway);
          
            info.AddValue("DeviceNetwork_Search_Address", m_strDeviceNetwork_Search_Address);
            info.AddValue("DeviceNetwork_Search_Port", m_iDeviceNetwork_Search_Port);
            info.AddValue("DeviceNetwork_Search_TTL", m_iDeviceNetwork_Search_TTL);

            info.AddValue("UseProxy", m_bUseProxy);
            info.AddValue("TimeOut", m_iTimeOut);
            info.AddValue("DeviceConnectable", m_bDeviceConnectable);
            
            info.AddValue("CompanyDefinedName", m_strCompanyDefinedName);
            info.AddValue("HardwareVersion", m_strHardwareVersion);
            info.AddValue("ApplicationTypeID", m_uiApplicationTypeID);
            info.AddValue("ApplicationTypeName", m_strApplicationTypeName);
            info.AddValue("ApplicationVersion", m_uiApplicationVersion);
            info.AddValue("RequiredExecutingAssemblyVersion", m_uiRequiredExecutingAssemblyVersion);
            info.AddValue("NetworkID", m_ulNetworkID);
            info.AddValue("NetworkName", m_strNetworkName);
            info.AddValue("DeviceName", m_strDeviceName);

            // The password bytes are stored under the key DeviceGUID, not under a name matching
            // the field. Deserialize reads the same key with GetValue.
            info.AddValue("DeviceGUID", m_baDevicePassword);
            // Host and domain name are written last, and they are the two entries Deserialize
            // treats as optional.
            info.AddValue("DeviceNetwork_HostName", m_strDeviceNetwork_HostName);
            info.AddValue("DeviceNetwork_DomainName", m_strDeviceNetwork_DomainName);
        }

        /// <summary>
        /// Deserialized this object with the binary formatter
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected bool Deserialize(SerializationInfo info, StreamingContext context)
        {
            // Starts true and is set to false by any missing required entry. The result therefore
            // tells whether the stream held every key listed before the Version 0101 comment.
            bool bAllSerialisedEntrysComplete = true;
            //deserialize manually
            
            //restore user settings            
            try { m_iNetworkType = info.GetInt32("NetworkType"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_iNetworkType = 1; bAllSerialisedEntrysComplete = false; }
            // Each entry has its own try block, so a missing key resets only that field.
            // SerializationInfo throws SerializationException for an unknown name; the exception
            // is traced and the default is assigned. For example, a stream without
            // DeviceNetwork_DataPort still restores the address, sets the port to 10000 and makes
            // the method return false.
            try { m_strDeviceUniqueID = info.GetString("DeviceUniqueID"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceUniqueID = ""; bAllSerialisedEntrysComplete = false; }            
            try { m_strDeviceNetwork_MAC_Address = info.GetString("DeviceNetwork_MAC_Address"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceNetwork_MAC_Address = ""; bAllSerialisedEntrysComplete = false; }            
            try { m_iDeviceNetwork_AddressSettings = info.GetInt32("DeviceNetwork_AddressSettings"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_iDeviceNetwork_AddressSettings = 0; bAllSerialisedEntrysComplete = false; }            
            try { m_strDeviceNetwork_Address = info.GetString("DeviceNetwork_Address"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceNetwork_Address = "192.168.2.10"; bAllSerialisedEntrysComplete = false; }            
            try { m_iDeviceNetwork_DataPort = info.GetInt32("DeviceNetwork_DataPort"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_iDeviceNetwork_DataPort = 10000; bAllSerialisedEntrysComplete = false; }            
            try { m_iDeviceNetwork_MessagePort = info.GetInt32("DeviceNetwork_MessagePort"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_iDeviceNetwork_MessagePort = 10001; bAllSerialisedEntrysComplete = false; }            
            try { m_strDeviceNetwork_Mask = info.GetString("DeviceNetwork_Mask"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceNetwork_Mask = "255.255.0.0"; bAllSerialisedEntrysComplete = false; }            
            try { m_strDeviceNetwork_Gateway = info.GetString("DeviceNetwork_Gateway"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceNetwork_Gateway = ""; bAllSerialisedEntrysComplete = false; }            
            try { m_strDeviceNetwork_Search_Address = info.GetString("DeviceNetwork_Search_Address"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceNetwork_Search_Address = "239.255.2.3"; bAllSerialisedEntrysComplete = false; }            
            try { m_iDeviceNetwork_Search_Port = info.GetInt32("DeviceNetwork_Search_Port"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_iDeviceNetwork_Search_Port = 10002; bAllSerialisedEntrysComplete = false; }            
            try { m_iDeviceNetwork_Search_TTL = info.GetInt32("DeviceNetwork_Search_TTL"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_iDeviceNetwork_Search_TTL = 32; bAllSerialisedEntrysComplete = false; }            
            try { m_bUseProxy = info.GetBoolean("UseProxy"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_bUseProxy = false; bAllSerialisedEntrysComplete = false; }            
            try { m_iTimeOut = info.GetInt32("TimeOut"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_iTimeOut = 2000; bAllSerialisedEntrysComplete = false; }            
            try { m_bDeviceConnectable = info.GetBoolean("DeviceConnectable"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_bDeviceConnectable = true; bAllSerialisedEntrysComplete = false; }            
            try { m_strCompanyDefinedName = info.GetString("CompanyDefinedName"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strCompanyDefinedName = ""; bAllSerialisedEntrysComplete = false; }            
            try { m_strHardwareVersion = info.GetString("HardwareVersion"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strHardwareVersion = ""; bAllSerialisedEntrysComplete = false; }            
            try { m_uiApplicationTypeID = info.GetUInt32("ApplicationTypeID"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_uiApplicationTypeID = 0; bAllSerialisedEntrysComplete = false; }            
            try { m_strApplicationTypeName = info.GetString("ApplicationTypeName"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strApplicationTypeName = ""; bAllSerialisedEntrysComplete = false; }            
            try { m_uiApplicationVersion = info.GetUInt32("ApplicationVersion"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_uiApplicationVersion = 0; bAllSerialisedEntrysComplete = false; }            
            try { m_uiRequiredExecutingAssemblyVersion = info.GetUInt32("RequiredExecutingAssemblyVersion"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_uiRequiredExecutingAssemblyVersion = 0; bAllSerialisedEntrysComplete = false; }            
            try { m_ulNetworkID = info.GetUInt64("NetworkID"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_ulNetworkID = 0; bAllSerialisedEntrysComplete = false; }            
            try { m_strNetworkName = info.GetString("NetworkName"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strNetworkName = ""; bAllSerialisedEntrysComplete = false; }            
            try { m_strDeviceName = info.GetString("DeviceName"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceName = ""; bAllSerialisedEntrysComplete = false; }            
            // The password is read as a byte array from the DeviceGUID key. A missing key leaves
            // the password null, so DevicePassword then returns null.
            try { m_baDevicePassword = (byte[]) info.GetValue("DeviceGUID",typeof(byte[])); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_baDevicePassword = null; bAllSerialisedEntrysComplete = false; }           
            // Version 0101
            try { m_strDeviceNetwork_HostName = info.GetString("DeviceNetwork_HostName"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceNetwork_HostName = ""; }            
            // Host and domain name are read last. Unlike the earlier entries, a missing key here
            // does not clear the result flag, so a stream without these two keys still counts as
            // complete and they just become empty strings.
            try { m_strDeviceNetwork_DomainName = info.GetString("DeviceNetwork_DomainName"); } catch (SerializationException exc) { System.Diagnostics.Trace.WriteLine(exc.ToString()); m_strDeviceNetwork_DomainName = ""; }            
            return bAllSerialisedEntrysComplete;
        }

  
        #endregion

        #region implementation of the interface


        /// <summary>
        /// Read-only. Only the constructor, Deserialize and CopyFrom set it, and IsSame requires
        /// equal values before it compares addresses.
        /// </summary>
        public int NetworkType
        {
            get
            {
                return m_iNetworkType;
            }
        }

        public string DeviceUniqueID
        {
            get
            {
                return m_strDeviceUniqueID;
            }
        }

        /// <summary>
        /// Read-only and empty for a new object. IsSame uses it only when both sides hold more than
        /// 5 characters, and the display helpers print it after the address.
        /// </summary>
        public string DeviceNetwork_MAC_Address
        {
            get
            {
                return m_strDeviceNetwork_MAC_Address;
            }
        }

		public int DeviceNetwork_AddressSettings
		{
			get
			{
				return m_iDeviceNetwork_AddressSettings;
			}
            set
            {
                // Only 0 and 1 are accepted. Any other value throws a plain Exception and leaves
                // the stored setting as it was. Deserialize and CopyFrom write the field directly,
                // so their values do not pass this check.
                switch(value)
                {
                    case 0:
                    case 1:
                        m_iDeviceNetwork_AddressSettings = value;
                        break;
                    default:
                        throw new Exception("Invalid DeviceNetwork_AddressSettings value");
                }
            }
		}

        /// <summary>
        /// Stored as given, with no format check. IsSame compares it only when both sides are
        /// longer than 5 characters, and GetDisplayName and GetDisplayAddress print it.
        /// </summary>
        public string DeviceNetwork_Address
        {
            get
            {
                return m_strDeviceNetwork_Address;
            }
            set
            {
                m_strDeviceNetwork_Address = value;
            }
        }

        /// <summary>
        /// Stored without range checks. IsSame requires equal data ports in both its MAC branch and
        /// its address branch.
        /// </summary>
        public int DeviceNetwork_DataPort
		{
			get
			{
				return m_iDeviceNetwork_DataPort;
			}
			set
			{
				m_iDeviceNetwork_DataPort = value;
			}
		}

        /// <summary>
        /// Stored without range checks. Like the data port, IsSame requires it to be equal in the
        /// MAC and address branches.
        /// </summary>
        public int DeviceNetwork_MessagePort
		{
			get
			{
				return m_iDeviceNetwork_MessagePort;
			}
			set
			{
				m_iDeviceNetwork_MessagePort = value;
			}
		}

        /// <summary>
        /// Stored as given, with no check that it is a valid mask. It is serialized under
        /// DeviceNetwork_Mask and falls back to the constructor default when missing.
        /// </summary>
        public string DeviceNetwork_Mask
		{
			get
			{
				return m_strDeviceNetwork_Mask;
			}
			set
			{
				m_strDeviceNetwork_Mask = value;
			}
		}

        /// <summary>
        /// Stored as given. It defaults to empty and is restored from DeviceNetwork_Gateway,
        /// falling back to empty.
        /// </summary>
        public string DeviceNetwork_Gateway
		{
			get
			{
				return m_strDeviceNetwork_Gateway;
			}
			set
			{
				m_strDeviceNetwork_Gateway = value;
			}
		}
        /// <summary>
        /// Part of the V0101 interface. CopyFrom sets it through this setter, taking the value from
        /// a V0101 source or clearing it otherwise.
        /// </summary>
        public string DeviceNetwork_HostName
        {
            get            
            {
                return m_strDeviceNetwork_HostName;
            }
            set            
            {
                m_strDeviceNetwork_HostName = value;
            }
        }
        /// <summary>
        /// Part of the V0101 interface, and handled the same way as the host name in CopyFrom and
        /// Deserialize.
        /// </summary>
        public string DeviceNetwork_DomainName
        {
            get            
            {
                return m_strDeviceNetwork_DomainName;
            }
            set            
            {
                m_strDeviceNetwork_DomainName = value;
            }
        }

        /// <summary>
        /// Stored as given. Together with the search port and TTL, it forms the search settings
        /// that are serialized as three separate keys.
        /// </summary>
        public string DeviceNetwork_Search_Address
        {
            get
            {
                return m_strDeviceNetwork_Search_Address;
            }
            set
            {
                m_strDeviceNetwork_Search_Address = value;
            }
        }

        /// <summary>
        /// Stored without range checks, unlike the TTL next to it.
        /// </summary>
        public int DeviceNetwork_Search_Port
		{
			get
			{
				return m_iDeviceNetwork_Search_Port;
			}
			set
			{
				m_iDeviceNetwork_Search_Port = value;
			}
		}

        public int DeviceNetwork_Search_TTL
		{
			get
			{
				return m_iDeviceNetwork_Search_TTL;
			}
			set
			{
                // Out-of-range values are clamped rather than rejected: 0 or -5 become 1, 300
                // becomes 255, and 64 stays 64. CopyFrom and Deserialize bypass this clamp because
                // they write the field directly.
                if (value < 1)
                    value = 1;
                if (value > 255)
                    value = 255;
				m_iDeviceNetwork_Search_TTL = value;
			}
		}

        /// <summary>
        /// Plain flag, serialized under UseProxy. It defaults to false both in the constructor and
        /// when the key is missing.
        /// </summary>
        public bool UseProxy
        {
            get
            {
                return m_bUseProxy;
            }
            set
            {
                m_bUseProxy = value;
            }
        }

        /// <summary>
        /// Stored without checks. It defaults to 2000 both in the constructor and when the key is
        /// missing on load.
        /// </summary>
        public int TimeOut
        {
            get
            {
                return m_iTimeOut;
            }
            set
            {
                m_iTimeOut = value;
            }
        }

        /// <summary>
        /// Exposed as a method with no setter, so the flag changes only through Deserialize or
        /// CopyFrom.
        /// </summary>
        public bool IsDeviceConnectable()
        {
            return m_bDeviceConnectable;
        }

        /// <summary>
        /// Stored as given, with no length limit, unlike the network and device names.
        /// </summary>
        public string CompanyDefinedName
        {
            get 
            {
                return m_strCompanyDefinedName;
            }
            set 
            {
                m_strCompanyDefinedName = value;
            }
        }

        /// <summary>
        /// Free-form string. It is initialized to empty in the constructor and restored as empty
        /// when missing.
        /// </summary>
        public string HardwareVersion
        {
            get
            {
                return m_strHardwareVersion;
            }
            set
            {
                m_strHardwareVersion = value;
            }
        }

        public uint ApplicationTypeID
        {
            get
            {
                return m_uiApplicationTypeID;
            }
            set
            {
                m_uiApplicationTypeID = value;
            }
        }

        /// <summary>
        /// Stored as given. Serialized under ApplicationTypeName, with empty as the fallback.
        /// </summary>
        public string ApplicationTypeName
        {
            get
            {
                return m_strApplicationTypeName;
            }
            set
            {
                m_strApplicationTypeName = value;
            }
        }

        /// <summary>
        /// Packed version number. GetApplicationVersion unpacks it into four dotted parts, one per
        /// byte.
        /// </summary>
        public uint ApplicationVersion
        {
            get
            {
                return m_uiApplicationVersion;
            }
            set
            {
                m_uiApplicationVersion = value;
            }
        }

        public string GetApplicationVersion()
        {
            byte bMayor = (byte)((m_uiApplicationVersion >> 24) & 0xFF);
            byte bMinor = (byte)((m_uiApplicationVersion >> 16) & 0xFF);
            byte bPatchlevel = (byte)((m_uiApplicationVersion >> 8) & 0xFF);
            byte bBetalevel = (byte)((m_uiApplicationVersion & 0xFF));
            return string.Format("V {0}.{1}.{2}.{3}",bMayor,bMinor,bPatchlevel,bBetalevel);
        }
        /// <summary>
        /// Packed the same way as ApplicationVersion, one part per byte, and unpacked by
        /// GetRequiredExecutingAssemblyVersion.
        /// </summary>
        public uint RequiredExecutingAssemblyVersion
        {
            get
            {
                return m_uiRequiredExecutingAssemblyVersion;
            }
            set
            {
                m_uiRequiredExecutingAssemblyVersion = value;
            }
        }


        public string GetRequiredExecutingAssemblyVersion()
        {
            byte bMayor = (byte)((m_uiRequiredExecutingAssemblyVersion >> 24) & 0xFF);
            byte bMinor = (byte)((m_uiRequiredExecutingAssemblyVersion >> 16) & 0xFF);
            byte bPatchlevel = (byte)((m_uiRequiredExecutingAssemblyVersion >> 8) & 0xFF);
            byte bBetalevel = (byte)((m_uiRequiredExecutingAssemblyVersion & 0xFF));
            return string.Format("V {0}.{1}.{2}.{3}", bMayor, bMinor, bPatchlevel, bBetalevel);
        }

        /// <summary>
        /// Read-only. After construction only SetNetworkName, Deserialize and CopyFrom change it.
        /// </summary>
        public ulong NetworkID
		{
			get
			{
                return m_ulNetworkID;
			}
		}

        /// <summary>
        /// Read-only. SetNetworkName is the public way to change it, and that method also raises
        /// the change event.
        /// </summary>
        public string NetworkName
        {
            get
            {
                return m_strNetworkName;
            }
        }

        /// <summary>
        /// Cuts the name to its first 64 characters, stores it, raises NetworkNameChanged if it
        /// differs, then stores the ID. It always returns true. The name must not be null, since
        /// its Length is read first.
        /// </summary>
        public bool SetNetworkName(string strNetworkName, ulong ulNetworkID)
        {
            if (strNetworkName.Length > 64)
                strNetworkName = strNetworkName.Substring(0, 64);
            bool bChanged = false;
            // The comparison is ordinal and happens after truncation. A 70-character name whose
            // first 64 characters equal the stored name therefore raises no event.
            if (strNetworkName != m_strNetworkName)
                bChanged = true;

            m_strNetworkName = strNetworkName;

            // The event fires before m_ulNetworkID is updated, so a handler that reads NetworkID
            // still sees the old ID.
            if (bChanged)
                NetworkNameChanged_Raise();
            
            m_ulNetworkID = ulNetworkID;

            return true;
        }

        protected virtual void NetworkNameChanged_Raise()
        {
            if (NetworkNameChanged != null)
            {
                // By this point m_strNetworkName already holds the new value, so the event
                // arguments carry the new name.
                DeviceEventArgs e = new DeviceEventArgs(null, m_strNetworkName);
                NetworkNameChanged(this, e);
            }
        }

        public string DeviceName
        {
            get
            {
                return m_strDeviceName;
            }
        }

        /// <summary>
        /// Same pattern as SetNetworkName, with a 128-character limit and no ID. The name must not
        /// be null, and the method always returns true.
        /// </summary>
        public bool SetDeviceName(string strDeviceName)
        {
            if (strDeviceName.Length > 128)
                strDeviceName = strDeviceName.Substring(0, 128);
            bool bChanged = false;
            // Ordinal comparison after truncation: for example, setting the current name again
            // raises no DeviceNameChanged event.
            if (strDeviceName != m_strDeviceName)
                bChanged = true;

            m_strDeviceName = strDeviceName;

            if (bChanged)
                DeviceNameChanged_Raise();

            return true;
        }

        protected virtual void DeviceNameChanged_Raise()
        {
            if (DeviceNameChanged != null)
            {
                DeviceEventArgs e = new DeviceEventArgs(null, m_strDeviceName);
                DeviceNameChanged(this, e);
            }
        }

        /// <summary>
        /// Not serialized, so it is null after deserialization. CopyFrom copies the reference from
        /// the source.
        /// </summary>
        public object Tag
        {
            get
            {
                return m_oTag;
            }
            set
            {
                m_oTag = value;
            }
        }

        /// <summary>
        /// The payload is the oTag argument, not m_oTag, so callers decide what the handlers
        /// receive.
        /// </summary>
        protected virtual void Device_NetworkPropertiesChanged_Raise(object oTag)
        {
            if (Device_NetworkPropertiesChanged != null)
            {
                DeviceEventArgs e = new DeviceEventArgs(null, oTag);
                Device_NetworkPropertiesChanged(this, e);
            }
        }

        /// <summary>
        /// Overwrites every setting with the values of another instance without raising any event,
        /// even when the names change. A null argument leaves this object untouched. Fields are
        /// mostly assigned directly, so the AddressSettings check and the TTL clamp are not applied
        /// to the copied values.
        /// </summary>
        public void CopyFrom(IDevice_NetworkProperties itfNetProp)
        {
            if (itfNetProp != null)
            {
                m_iNetworkType = itfNetProp.NetworkType;
                m_strDeviceUniqueID = itfNetProp.DeviceUniqueID;
                m_strDeviceNetwork_MAC_Address = itfNetProp.DeviceNetwork_MAC_Address;

                m_iDeviceNetwork_AddressSettings = itfNetProp.DeviceNetwork_AddressSettings;
                m_strDeviceNetwork_Address = itfNetProp.DeviceNetwork_Address;
                m_iDeviceNetwork_DataPort = itfNetProp.DeviceNetwork_DataPort;
                m_iDeviceNetwork_MessagePort = itfNetProp.DeviceNetwork_MessagePort;
                m_strDeviceNetwork_Mask = itfNetProp.DeviceNetwork_Mask;
                m_strDeviceNetwork_Gateway = itfNetProp.DeviceNetwork_Gateway;
               
                m_strDeviceNetwork_Search_Address = itfNetProp.DeviceNetwork_Search_Address;
                m_iDeviceNetwork_Search_Port = itfNetProp.DeviceNetwork_Search_Port;
                m_iDeviceNetwork_Search_TTL = itfNetProp.DeviceNetwork_Search_TTL;

                m_bUseProxy = itfNetProp.UseProxy;
                m_iTimeOut = itfNetProp.TimeOut;
                m_bDeviceConnectable = itfNetProp.IsDeviceConnectable();

                m_strCompanyDefinedName = itfNetProp.CompanyDefinedName;
                m_strHardwareVersion = itfNetProp.HardwareVersion;
                m_uiApplicationTypeID = itfNetProp.ApplicationTypeID;
                m_strApplicationTypeName = itfNetProp.ApplicationTypeName;
                m_uiApplicationVersion = itfNetProp.ApplicationVersion;
                m_uiRequiredExecutingAssemblyVersion = itfNetProp.RequiredExecutingAssemblyVersion;
                m_ulNetworkID = itfNetProp.NetworkID;
                m_strNetworkName = itfNetProp.NetworkName;
                m_strDeviceName = itfNetProp.DeviceName;
                // Host and domain name come only from sources that implement the V0101 interface.
                // For other sources they are cleared rather than kept.
                if (itfNetProp is IDevice_NetworkProperties_V0101)
                {
                    DeviceNetwork_HostName = ((IDevice_NetworkProperties_V0101)itfNetProp).DeviceNetwork_HostName ;
                    DeviceNetwork_DomainName = ((IDevice_NetworkProperties_V0101)itfNetProp).DeviceNetwork_DomainName;
                }
                else
                {
                    DeviceNetwork_HostName = "";
                    DeviceNetwork_DomainName = "";
                }

                // The tag is copied by reference, so both objects point to the same tag object.
                m_oTag = itfNetProp.Tag;
                // The password is taken only from a concrete Device_NetworkProperties source; for
                // other implementations this object's current password stays as it was. The array
                // is shared with the source, not cloned.
                if (itfNetProp is Device_NetworkProperties)
                    DevicePassword = ((Device_NetworkProperties)itfNetProp).DevicePassword;
            }
        }

        /// <summary>
        /// Decides whether two property sets describe the same device. It tries up to three
        /// criteria in order and uses only the first whose length test passes.
        /// </summary>
        public bool IsSame(IDevice_NetworkProperties itfNetProp)
        {
            bool bIsSame = false;
            // When both unique IDs are longer than 5 characters, they alone decide. A mismatch
            // then returns false even if MAC, address and ports agree. If only one side has such
            // an ID, matching falls through to the MAC test.
            if (itfNetProp.DeviceUniqueID.Length>5 && DeviceUniqueID.Length > 5){
                // String.CompareTo is a culture-sensitive comparison, and 0 means equal.
                if(itfNetProp.DeviceUniqueID.CompareTo(this.DeviceUniqueID) == 0)
                    bIsSame = true;
            }
            else if (itfNetProp.DeviceNetwork_MAC_Address.Length > 5 && DeviceNetwork_MAC_Address.Length > 5)
            {
                // A matching MAC alone is not enough: the data port and the message port must also
                // be equal.
                if (itfNetProp.DeviceNetwork_MAC_Address.CompareTo(this.DeviceNetwork_MAC_Address) == 0
                    && itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort
                    && itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort)
                    bIsSame = true;
            }
            else if (itfNetProp.DeviceNetwork_Address.Length > 5 && DeviceNetwork_Address.Length > 5 && itfNetProp.NetworkType == NetworkType)
            {
                if (itfNetProp.DeviceNetwork_Address.CompareTo(this.DeviceNetwork_Address) == 0
                    && itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort
                    && itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort)
                    bIsSame = true;
            }

            // If no criterion applies, for example when both addresses are 5 characters or
            // shorter, the result is false.
            return bIsSame;
        }

        public string GetDisplayName()
        {
            return this.DeviceName + " ("+ this.DeviceNetwork_Address +" / "+ this.DeviceNetwork_MAC_Address +")";
        }

        public string GetDisplayAddress()
        {
            return this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address;
        }

        #region IDevice_NetworkProperties_V0101
        public byte[] DevicePassword
        {
            get
            {
                // Returns the stored array itself rather than a copy, so a caller that changes its
                // bytes changes this object's password. Null means no password is set.
                if (m_baDevicePassword == null)
                    return null;

                try
                {
                    return m_baDevicePassword;
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.WriteLine(exc.ToString());
                    return null;
                }
                    
            }
            set
            {
                // Stores the reference passed in, so later changes to that array by the caller
                // show up here. Null clears the password.
                if(value == null)
                    m_baDevicePassword = null;
                else
                    m_baDevicePassword = value;
            }
        }

        #endregion

		#endregion

    }

    /// <summary>
    /// Delegate for thread to run the control without blocking the user interface.
    /// </summary>
    public delegate object DelegateProgressWindowThread(IProgressCallback itfProgressCallback, object ProcessData);
}
