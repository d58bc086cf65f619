/*
 * Holds the network and identity settings of one device as a serializable value object. The
 * parameterless constructor sets the defaults, and those same defaults serve as fallbacks when
 * saved data lacks a value. The formatter calls GetObjectData, which forwards to Serialize, and
 * the protected constructor forwards to Deserialize, which reads each named entry in its own try
 * block so one missing key leaves the others intact. Names change only through SetNetworkName and
 * SetDeviceName, which truncate the text and raise the matching event only on a real change, while
 * CopyFrom pulls values from the interface family and IsSame decides device identity by unique ID,
 * then MAC address, then IP address.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Diagnostics;
using System.Security.Permissions;

#pragma warning disable 1591

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    // Werte von Device_NetworkProperties.NetworkType: ungueltig=-1; USB=0; Ethernet=1
    public enum eDevice_NetworkType
    {
        /// <summary>
        /// The class stores the network type as a plain int in m_iNetworkType, not as this enum, so
        /// these member values must stay equal to the integer codes used there; eTCPIP = 1 is the
        /// code the constructor stores by default.
        /// </summary>
        eInvalid = -1,
        eUSB = 0,
        eTCPIP = 1
    }

    // ------------- DevicePlugIn-V0100 ---------------------------------------------------------------
    [Serializable]
    public class Device_NetworkProperties : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IDevice_NetworkProperties_V0102, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_NetworkProperties_V0101, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// There is no setter. The value changes only through the constructor, Deserialize or
        /// CopyFrom. IsSame's address tier requires it to be equal on both sides, so objects of
        /// different types never match by IP.
        /// </summary>
        private int m_iNetworkType;									            //ungueltig=-1; USB=0; Ethernet=1
        /// <summary>
        /// This is the preferred identity key: IsSame compares it first whenever both sides hold
        /// more than five characters, and only falls through to MAC or address when one side is
        /// shorter.
        /// </summary>
        private string m_strDeviceUniqueID = "";
        /// <summary>
        /// Both constructors overwrite this initializer. The parameterless one sets an empty
        /// string, and Deserialize sets either the stored text or an empty string, so the initial
        /// value here is never seen by callers.
        /// </summary>
        private string m_strDeviceNetwork_MAC_Address = "00-0E-F0-01-00-01";	//------> nicht  visible type="MAC_Addr">
        /// <summary>
        /// Only 0 and 1 pass the property setter; Deserialize and CopyFrom assign the field
        /// directly and skip that check.
        /// </summary>
        private int m_iDeviceNetwork_AddressSettings;							// RuntimeSettings=0; ManualSettings=1
        private string m_strDeviceNetwork_Address = "";							//SF_IP="192.168.2.10"  type="IP_Addr">
        /// <summary>
        /// Defaults to 10000 in the constructor and in Deserialize. IsSame requires equal data and
        /// message ports in both its MAC and IP tiers, so changing a port makes the same device
        /// compare as different.
        /// </summary>
        private int m_iDeviceNetwork_DataPort;									// 1000 - 1024: Reserved list of service
        private int m_iDeviceNetwork_MessagePort;								// 1000 - 1024: Reserved list of service
        private string m_strDeviceNetwork_Mask = "";
        private string m_strDeviceNetwork_Gateway = "";
        private string m_strDeviceNetwork_HostName = "";
        private string m_strDeviceNetwork_DomainName = "";
        private Version m_oBootloaderVersion = new Version(0, 0, 0, 0);
        private string m_strDeviceNetwork_Search_Address = "";
        private int m_iDeviceNetwork_Search_Port;
        /// <summary>
        /// The property setter keeps this in 1..255. The constructor default is 32, and Deserialize
        /// and CopyFrom store values without clamping.
        /// </summary>
        private int m_iDeviceNetwork_Search_TTL;
        private bool m_bUseProxy;
        private int m_iTimeOut;				//in msec in general
        /// <summary>
        /// There is no setter. It changes only through the constructor (true), Deserialize
        /// (fallback true) and CopyFrom, and is read through IsDeviceConnectable.
        /// </summary>
        private bool m_bDeviceConnectable;
        private string m_strCompanyDefinedName = "";
        /// <summary>
        /// Unlike the other strings it has no initializer, but both constructors assign it, with an
        /// empty string as default and as fallback.
        /// </summary>
        private string m_strHardwareVersion;
        /// <summary>
        /// The parameterless constructor sets 1, while Deserialize falls back to 0 when the entry
        /// is missing.
        /// </summary>
        private UInt32 m_uiApplicationTypeID;
        private string m_strApplicationTypeName = "";
        /// <summary>
        /// Holds a packed four-part version, one byte per part, with the first part in the top
        /// byte; GetApplicationVersion unpacks it. m_uiRequiredExecutingAssemblyVersion uses the
        /// same layout.
        /// </summary>
        private UInt32 m_uiApplicationVersion;
        private UInt32 m_uiRequiredExecutingAssemblyVersion;
        /// <summary>
        /// Set together with the network name in SetNetworkName, or directly by Deserialize and
        /// CopyFrom.
        /// </summary>
        private UInt64 m_ulNetworkID;
        private string m_strNetworkName = "";
        private string m_strDeviceName = "";
        /// <summary>
        /// These are the delegate chains behind the three custom events. Their add and remove
        /// accessors replace them with a compare-and-swap loop, and none of them is serialized.
        /// </summary>
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler m_OnNetworkNameChanged;
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler m_OnDeviceNameChanged;
        /// <summary>
        /// Caller-owned payload that Serialize skips, so it is null after deserialization; CopyFrom
        /// does copy it by reference.
        /// </summary>
        private object m_oTag = null;
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler m_OnDevice_NetworkPropertiesChanged;
        /// <summary>
        /// Serialized under the key "DeviceGUID". The array is held by reference, so a caller that
        /// edits an array it passed in or got back changes this stored value too.
        /// </summary>
        private byte[] m_baDevicePassword = null;

        #region Construction and initialization ...........................
        //----- Network_Properties()
        public Device_NetworkProperties()	//configuration constructor
        {
            // These values double as the fallbacks in Deserialize, so a change here should be
            // mirrored there to keep a fresh object and one read from incomplete data alike.
            m_iNetworkType = 1;			//---ungueltig=-1; USB=0; Ethernet=1
            m_strDeviceUniqueID = "";
            // Replaces the field initializer with an empty string, so the MAC tier of IsSame is
            // skipped for a fresh object until Deserialize or CopyFrom supplies a MAC.
            m_strDeviceNetwork_MAC_Address = "";
            m_iDeviceNetwork_AddressSettings = 0;	//---RuntimeSettings=0; ManualSettings=1
            // Twelve characters, enough for IsSame's more-than-five test, so two fresh objects of
            // the same type compare equal by address and ports.
            m_strDeviceNetwork_Address = "192.168.2.10";	//SF_IP="192.168.2.10"  type="IP_Addr">
            m_iDeviceNetwork_DataPort = 10000;	//---1000 - 1024: Reserved list of service
            m_iDeviceNetwork_MessagePort = 10001;	//---1000 - 1024: Reserved list of service
            m_strDeviceNetwork_Mask = "255.255.0.0";
            m_strDeviceNetwork_Gateway = "0.0.0.0";
            m_strDeviceNetwork_HostName = "";
            m_strDeviceNetwork_DomainName = "";
            m_oBootloaderVersion = new Version(0, 0, 0, 0);
            m_strDeviceNetwork_Search_Address = "239.255.2.3";	//<SFSearchIP="239.255.2.3">
            m_iDeviceNetwork_Search_Port = 10002;	//--- Reserved Port for Multicast DPBs!
            m_iDeviceNetwork_Search_TTL = 32;	//---TTL 32: Site Restriktions     	
            m_bUseProxy = false;
            m_iTimeOut = 2000;		//---in msec in general
            m_bDeviceConnectable = true;	//---true : Network_Properties changeable(Dialog);  false: not changeable	
            m_strCompanyDefinedName = "";	//---External_ID (...but allowed to use instead!)
            m_strHardwareVersion = "";
            m_uiApplicationTypeID = 0x00000001;
            m_strApplicationTypeName = "";
            m_uiApplicationVersion = 0x00000000;
            m_uiRequiredExecutingAssemblyVersion = 0x00000000;
            m_ulNetworkID = 0;
            m_strNetworkName = "";
            m_strDeviceName = "";
            // Tag and password start empty; on load the password falls back to null as well, and
            // the tag is never restored.
            m_oTag = null;
            m_baDevicePassword = null;
            
            return;
        }

        //--- Network_Properties() - of serialization
        protected Device_NetworkProperties(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            // Field initializers have already run by this point. The returned flag is not used
            // here, since every missing entry has already been replaced by its default inside
            // Deserialize.
            Deserialize(oSerInfo, oStrmContext);
            return;
        }

        /// <summary>
        /// The formatter calls this through ISerializable when saving; it forwards to the protected
        /// Serialize so a subclass can reach the same routine.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
            return;
        }

        //--- Network_Props - Serialization
        protected void Serialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            // Each key written here must match the name Deserialize reads, or the value is
            // replaced by its default on load. m_oTag and the three event handler fields are not
            // written.
            oSerInfo.AddValue("NetworkType", this.m_iNetworkType);
            oSerInfo.AddValue("DeviceUniqueID", this.m_strDeviceUniqueID);
            oSerInfo.AddValue("DeviceNetwork_MAC_Address", this.m_strDeviceNetwork_MAC_Address);
            oSerInfo.AddValue("DeviceNetwork_AddressSettings", this.m_iDeviceNetwork_AddressSettings);
            oSerInfo.AddValue("DeviceNetwork_Address", this.m_strDeviceNetwork_Address);
            oSerInfo.AddValue("DeviceNetwork_DataPort", this.m_iDeviceNetwork_DataPort);
            oSerInfo.AddValue("DeviceNetwork_MessagePort", this.m_iDeviceNetwork_MessagePort);
            oSerInfo.AddValue("DeviceNetwork_Mask", this.m_strDeviceNetwork_Mask);
            oSerInfo.AddValue("DeviceNetwork_Gateway", this.m_strDeviceNetwork_Gateway);
            oSerInfo.AddValue("DeviceNetwork_Search_Address", this.m_strDeviceNetwork_Search_Address);
            oSerInfo.AddValue("DeviceNetwork_Search_Port", this.m_iDeviceNetwork_Search_Port);
            oSerInfo.AddValue("DeviceNetwork_Search_TTL", this.m_iDeviceNetwork_Search_TTL);
            oSerInfo.AddValue("UseProxy", this.m_bUseProxy);
            oSerInfo.AddValue("TimeOut", this.m_iTimeOut);
            oSerInfo.AddValue("DeviceConnectable", this.m_bDeviceConnectable);
            oSerInfo.AddValue("CompanyDefinedName", this.m_strCompanyDefinedName);
            oSerInfo.AddValue("HardwareVersion", this.m_strHardwareVersion);
            oSerInfo.AddValue("ApplicationTypeID", this.m_uiApplicationTypeID);
            oSerInfo.AddValue("ApplicationTypeName", this.m_strApplicationTypeName);
            oSerInfo.AddValue("ApplicationVersion", this.m_uiApplicationVersion);
            oSerInfo.AddValue("RequiredExecutingAssemblyVersion", this.m_uiRequiredExecutingAssemblyVersion);
            oSerInfo.AddValue("NetworkID", this.m_ulNetworkID);
            oSerInfo.AddValue("NetworkName", this.m_strNetworkName);
            oSerInfo.AddValue("DeviceName", this.m_strDeviceName);
            // The password array goes under the key "DeviceGUID". Deserialize reads the same key,
            // so both sides must change together.
            oSerInfo.AddValue("DeviceGUID", this.m_baDevicePassword);
             
            // These three entries are written last, and Deserialize treats them as optional, so
            // data without them still loads with a true result.
            oSerInfo.AddValue("DeviceNetwork_HostName", this.m_strDeviceNetwork_HostName);
            oSerInfo.AddValue("DeviceNetwork_DomainName", this.m_strDeviceNetwork_DomainName);
            oSerInfo.AddValue("BootloaderVersion", this.m_oBootloaderVersion);
            return;
        }

        //--- Network_Properties - De-Serialization ( not deserializable:m_oTag ) order unimportant
        protected bool Deserialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            // Starts true and is cleared when any of the first twenty-five entries is missing. The
            // host name, domain name and bootloader version never clear it.
            bool bRetVal = true;

            try
            {
                // A missing key affects only this field. SerializationInfo throws
                // SerializationException when a name is absent, and that is the only exception
                // caught; any other exception, such as a failed type conversion, propagates out of
                // the constructor.
                this.m_iNetworkType = oSerInfo.GetInt32("NetworkType");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // The fallback values below match the parameterless constructor unless noted; here
                // the type falls back to Ethernet (1).
                m_iNetworkType = 1;
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceUniqueID = oSerInfo.GetString("DeviceUniqueID");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strDeviceUniqueID = "";
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceNetwork_MAC_Address = oSerInfo.GetString("DeviceNetwork_MAC_Address");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // Falls back to an empty string, not the field initializer, so a missing MAC also
                // disables IsSame's MAC tier.
                m_strDeviceNetwork_MAC_Address = "";
                bRetVal = false;
            }

            try
            {
                this.m_iDeviceNetwork_AddressSettings = oSerInfo.GetInt32("DeviceNetwork_AddressSettings");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_iDeviceNetwork_AddressSettings = 0;
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceNetwork_Address = oSerInfo.GetString("DeviceNetwork_Address");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strDeviceNetwork_Address = "192.168.2.10";
                bRetVal = false;
            }

            try
            {
                this.m_iDeviceNetwork_DataPort = oSerInfo.GetInt32("DeviceNetwork_DataPort");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_iDeviceNetwork_DataPort = 10000;
                bRetVal = false;
            }

            try
            {
                this.m_iDeviceNetwork_MessagePort = oSerInfo.GetInt32("DeviceNetwork_MessagePort");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_iDeviceNetwork_MessagePort = 10001;
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceNetwork_Mask = oSerInfo.GetString("DeviceNetwork_Mask");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strDeviceNetwork_Mask = "255.255.0.0";
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceNetwork_Gateway = oSerInfo.GetString("DeviceNetwork_Gateway");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strDeviceNetwork_Gateway = "0.0.0.0";
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceNetwork_Search_Address = oSerInfo.GetString("DeviceNetwork_Search_Address");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strDeviceNetwork_Search_Address = "239.255.2.3";
                bRetVal = false;
            }

            try
            {
                this.m_iDeviceNetwork_Search_Port = oSerInfo.GetInt32("DeviceNetwork_Search_Port");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_iDeviceNetwork_Search_Port = 10002;
                bRetVal = false;
            }

            try
            {
                this.m_iDeviceNetwork_Search_TTL = oSerInfo.GetInt32("DeviceNetwork_Search_TTL");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // The stored TTL is not clamped here; only the property setter enforces 1..255.
                m_iDeviceNetwork_Search_TTL = 32;
                bRetVal = false;
            }

            try
            {
                this.m_bUseProxy = oSerInfo.GetBoolean("UseProxy");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_bUseProxy = false;
                bRetVal = false;
            }

            try
            {
                this.m_iTimeOut = oSerInfo.GetInt32("TimeOut");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_iTimeOut = 2000;
                bRetVal = false;
            }

            try
            {
                this.m_bDeviceConnectable = oSerInfo.GetBoolean("DeviceConnectable");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // Falls back to true, as in the constructor, so a device read from incomplete data
                // stays connectable.
                m_bDeviceConnectable = true;
                bRetVal = false;
            }

            try
            {
                this.m_strCompanyDefinedName = oSerInfo.GetString("CompanyDefinedName");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strCompanyDefinedName = "";
                bRetVal = false;
            }

            try
            {
                this.m_strHardwareVersion = oSerInfo.GetString("HardwareVersion");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strHardwareVersion = "";
                bRetVal = false;
            }

            try
            {
                this.m_uiApplicationTypeID = oSerInfo.GetUInt32("ApplicationTypeID");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // Falls back to 0, while the parameterless constructor starts from 1.
                m_uiApplicationTypeID = 0;
                bRetVal = false;
            }

            try
            {
                this.m_strApplicationTypeName = oSerInfo.GetString("ApplicationTypeName");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strApplicationTypeName = "";
                bRetVal = false;
            }

            try
            {
                this.m_uiApplicationVersion = oSerInfo.GetUInt32("ApplicationVersion");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_uiApplicationVersion = 0;
                bRetVal = false;
            }

            try
            {
                this.m_uiRequiredExecutingAssemblyVersion = oSerInfo.GetUInt32("RequiredExecutingAssemblyVersion");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_uiRequiredExecutingAssemblyVersion = 0;
                bRetVal = false;
            }

            try
            {
                // GetUInt64 matches the UInt64 written by Serialize. The ID is read apart from the
                // name, so a missing ID only resets the ID to 0.
                this.m_ulNetworkID = oSerInfo.GetUInt64("NetworkID");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_ulNetworkID = 0;
                bRetVal = false;
            }

            try
            {
                this.m_strNetworkName = oSerInfo.GetString("NetworkName");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strNetworkName = "";
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceName = oSerInfo.GetString("DeviceName");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strDeviceName = "";
                bRetVal = false;
            }

            try
            {
                // If a null array was saved, GetValue with typeof(byte[]) returns null, so an
                // object without a password round-trips as null.
                this.m_baDevicePassword = (byte[])oSerInfo.GetValue("DeviceGUID", typeof(byte[]));
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_baDevicePassword = null;
                bRetVal = false;
            }

            try
            {
                this.m_strDeviceNetwork_HostName = oSerInfo.GetString("DeviceNetwork_HostName");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // There is no bRetVal = false here: the host name, domain name and bootloader
                // version do not affect the overall result.
                m_strDeviceNetwork_HostName = "";
            }

            try
            {
                this.m_strDeviceNetwork_DomainName = oSerInfo.GetString("DeviceNetwork_DomainName");
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_strDeviceNetwork_DomainName = "";
            }

            try
            {
                // Version is serializable, so GetValue restores the stored instance; a missing
                // entry resets it to 0.0.0.0.
                this.m_oBootloaderVersion = (Version)oSerInfo.GetValue("BootloaderVersion", typeof(Version));
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                m_oBootloaderVersion = new Version(0, 0, 0, 0);
            }

            // false tells the caller that at least one required entry fell back to a default; the
            // object is still fully initialized either way.
            return (bRetVal);
        }
        #endregion Construction and initialization ...........................

        // --------- GET-/SET-Properties -----------------------------------------------
        #region DefaultProperty region 


        #region Default Interfacing .................................

        /// <summary>
        /// -1 = ungueltig, 0=USB, 1=Ethernet
        /// </summary>
        public int NetworkType
        {
            get { return this.m_iNetworkType; }
        }

        /// <summary>
        /// Generic Unique ID for device detection
        /// </summary>
        public string DeviceUniqueID
        {
            get { return this.m_strDeviceUniqueID; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string DeviceNetwork_MAC_Address
        { get { return this.m_strDeviceNetwork_MAC_Address; } }

        /// <summary>
        /// Enumerator  RuntimeSettings=0; ManualSettings=1
        /// </summary>
        public int DeviceNetwork_AddressSettings
        {
            set
            {
                // Accepts only the two codes named in the summary. Any other value throws a plain
                // Exception and leaves the stored setting unchanged; for example, assigning 2
                // throws while 1 is stored.
                if (value != 0 && value != 1)
                {
                    Exception e = new Exception("Invalid DeviceNetwork_AddressSettings value");
                    throw e;
                }

                this.m_iDeviceNetwork_AddressSettings = value;
            }
            get { return this.m_iDeviceNetwork_AddressSettings; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string DeviceNetwork_Address
        {
            get { return this.m_strDeviceNetwork_Address; }
            // There is no format check, so any string is stored. IsSame uses the address only when
            // both sides hold more than five characters, and reads its Length, so a null here
            // throws there.
            set { this.m_strDeviceNetwork_Address = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public int DeviceNetwork_DataPort
        {
            get { return this.m_iDeviceNetwork_DataPort; }
            // There is no range check. IsSame treats two objects with different data ports as
            // different devices in both fallback tiers.
            set { this.m_iDeviceNetwork_DataPort = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public int DeviceNetwork_MessagePort
        {
            get { return this.m_iDeviceNetwork_MessagePort; }
            set { m_iDeviceNetwork_MessagePort = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string DeviceNetwork_Mask
        {
            set { this.m_strDeviceNetwork_Mask = value; }
            get { return this.m_strDeviceNetwork_Mask; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string DeviceNetwork_Gateway
        {
            set { this.m_strDeviceNetwork_Gateway = value; }
            get { return this.m_strDeviceNetwork_Gateway; }
        }

        public string DeviceNetwork_HostName
        {
            get { return this.m_strDeviceNetwork_HostName; }
            set { this.m_strDeviceNetwork_HostName = value; }
        }

        public string DeviceNetwork_DomainName
        {
            get { return this.m_strDeviceNetwork_DomainName; }
            set { this.m_strDeviceNetwork_DomainName = value; }
        }

        /// <summary>
        /// Stores the reference given, including null, and Serialize writes it as is.
        /// </summary>
        public Version BootloaderVersion
        {
            get { return this.m_oBootloaderVersion; }
            set { this.m_oBootloaderVersion = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string DeviceNetwork_Search_Address
        {
            get { return this.m_strDeviceNetwork_Search_Address; }
            set { this.m_strDeviceNetwork_Search_Address = value; }
        }


        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public int DeviceNetwork_Search_Port
        {
            set { this.m_iDeviceNetwork_Search_Port = value; }
            get { return this.m_iDeviceNetwork_Search_Port; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public int DeviceNetwork_Search_TTL
        {
            set
            {
                // Clamps instead of rejecting: 0 or a negative value becomes 1 and 300 becomes
                // 255, so a TTL set through here always fits one byte.
                if (value < 1)
                    value = 1;

                if (value > 255)
                    value = 255;

                this.m_iDeviceNetwork_Search_TTL = value;
            }
            get { return this.m_iDeviceNetwork_Search_TTL; }
        }



        //>---- UseProxy ------------------------------------------------
        /// <summary>
        /// -- not doing anything --
        /// </summary>
        public bool UseProxy
        {
            set { this.m_bUseProxy = value; }
            get { return this.m_bUseProxy; }
        }

        /// <summary>
        /// -- duplicates ConnectionSettings ... --
        /// </summary>
        public int TimeOut
        {
            // Stored without a range check; the field comment gives milliseconds, and the
            // constructor default is 2000.
            set { this.m_iTimeOut = value; }
            get { return this.m_iTimeOut; }
        }

        //>---- IsConnectable --------------------------------------------
        public bool IsDeviceConnectable()
        {
            return this.m_bDeviceConnectable;
        }

        //>---- CompanyDefinedName ---------------------------------------
        public string CompanyDefinedName
        {
            get { return this.m_strCompanyDefinedName; }
            set { this.m_strCompanyDefinedName = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string HardwareVersion
        {
            get { return this.m_strHardwareVersion; }
            set { this.m_strHardwareVersion = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public UInt32 ApplicationTypeID
        {
            get { return this.m_uiApplicationTypeID; }
            set { this.m_uiApplicationTypeID = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string ApplicationTypeName
        {
            get
            {
                return this.m_strApplicationTypeName;
            }
            set
            {
                this.m_strApplicationTypeName = value;
            }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public UInt32 ApplicationVersion
        {
            get { return this.m_uiApplicationVersion; }
            set { this.m_uiApplicationVersion = value; }
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string GetApplicationVersion()
        {
            byte b1, b2, b3, b4;
            b1 = (byte)((this.m_uiApplicationVersion >> 24) & 0xFF);
            b2 = (byte)((this.m_uiApplicationVersion >> 16) & 0xFF);
            b3 = (byte)((this.m_uiApplicationVersion >> 8) & 0xFF);
            b4 = (byte)(this.m_uiApplicationVersion & 0xFF);

            return (string.Format("V {0}.{1}.{2}.{3}", b1, b2, b3, b4));
        }

        public UInt32 RequiredExecutingAssemblyVersion
        {
            get { return this.m_uiRequiredExecutingAssemblyVersion; }
            set { this.m_uiRequiredExecutingAssemblyVersion = value; }
        }

        public string GetRequiredExecutingAssemblyVersion()
        {
            byte b1, b2, b3, b4;
            b1 = (byte)((this.m_uiRequiredExecutingAssemblyVersion >> 24) & 0xFF);
            b2 = (byte)((this.m_uiRequiredExecutingAssemblyVersion >> 16) & 0xFF);
            b3 = (byte)((this.m_uiRequiredExecutingAssemblyVersion >> 8) & 0xFF);
            b4 = (byte)(this.m_uiRequiredExecutingAssemblyVersion & 0xFF);

            return (string.Format("V {0}.{1}.{2}.{3}", b1, b2, b3, b4));
        }

        public UInt64 NetworkID
        {
            get { return this.m_ulNetworkID; }
        }
        public string NetworkName
        {
            get { return this.m_strNetworkName; }
        }

        /// <summary>
        /// Name and ID are written together here, since neither NetworkName nor NetworkID has a
        /// setter.
        /// </summary>
        public bool SetNetworkName(string strNetworkName, UInt64 ulNetworkID)
        {
            // Truncates to 64 characters before comparing, so a 70-character name is stored as its
            // first 64, and the event fires only if that prefix differs from the current name. A
            // null name throws NullReferenceException here.
            if (strNetworkName.Length > 64)
                strNetworkName = strNetworkName.Substring(0, 64);

            bool bChanged = false;

            if (strNetworkName != this.m_strNetworkName)
                bChanged = true;

            // The name is stored before the event fires, so handlers reading NetworkName see the
            // new value.
            this.m_strNetworkName = strNetworkName;

            // The event is raised before the network ID is assigned below, so a handler reading
            // NetworkID during the callback still sees the previous ID. The ID is stored even when
            // the name is unchanged, and the method always returns true.
            if (bChanged)
                NetworkNameChanged_Raise();

            this.m_ulNetworkID = ulNetworkID;
            return true;
        }

        public event Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler NetworkNameChanged
        {
            add
            {
                // Lock-free subscribe: build a new chain from a snapshot and publish it with
                // CompareExchange only if the field still holds that snapshot. If another thread
                // changed the field meanwhile, retry with the value CompareExchange returned, so
                // concurrent adds never drop each other.
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler oldHandler = this.m_OnNetworkNameChanged;
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler newHandler = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler)System.Delegate.Combine(assumedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler>(ref this.m_OnNetworkNameChanged, newHandler, assumedHandler);
                } while (oldHandler != assumedHandler);
            }
            remove
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler oldHandler = this.m_OnNetworkNameChanged;
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    // Delegate.Remove drops the last occurrence of value from the chain and
                    // returns null when that was the only entry, leaving the field null; an
                    // unknown handler leaves the chain unchanged.
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler newHandler = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler)System.Delegate.Remove(assumedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler>(ref this.m_OnNetworkNameChanged, newHandler, assumedHandler);
                } while (oldHandler != assumedHandler);
            }
        }
        /// <summary>
        /// Protected virtual so a subclass can change how the change is announced; in this class
        /// only SetNetworkName calls it.
        /// </summary>
        protected virtual void NetworkNameChanged_Raise()
        {
            if (m_OnNetworkNameChanged != null)
            {
                // The payload passes null as the first argument and the already truncated network
                // name as the second. Nothing happens when no handler is subscribed.
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs devEventArgs = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs(null, m_strNetworkName);
                m_OnNetworkNameChanged(this, devEventArgs);
            }
            return;
        }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public string DeviceName
        { get { return this.m_strDeviceName; } }

        /// <summary>
        /// only supported, if DeviceUniqueID is empty (fallback)
        /// </summary>
        public bool SetDeviceName(string strDeviceName)
        {

            // Same pattern as SetNetworkName with a 128-character limit: a 130-character name is
            // cut to 128, the event fires only when that result differs, and true is always
            // returned.
            if (strDeviceName.Length > 128)
                strDeviceName = strDeviceName.Substring(0, 128);

            bool bChanged = false;

            if (strDeviceName != this.m_strDeviceName)
                bChanged = true;

            this.m_strDeviceName = strDeviceName;

            if (bChanged)
                DeviceNameChanged_Raise();

            return (true);
        }

        public event Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler DeviceNameChanged
        {
            add
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler oldHandler = this.m_OnDeviceNameChanged;
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    // Same compare-and-swap retry as NetworkNameChanged, applied to
                    // m_OnDeviceNameChanged.
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler newHandler = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler)System.Delegate.Combine(assumedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler>(ref this.m_OnDeviceNameChanged, newHandler, assumedHandler);
                } while (oldHandler != assumedHandler);
            }
            remove
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler oldHandler = this.m_OnDeviceNameChanged;
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler newHandler = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler)System.Delegate.Remove(assumedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler>(ref this.m_OnDeviceNameChanged, newHandler, assumedHandler);
                } while (oldHandler != assumedHandler);
            }
        }

        /// <summary>
        /// In this class only SetDeviceName calls it, after the new name is stored, so the payload
        /// carries that stored name.
        /// </summary>
        protected virtual void DeviceNameChanged_Raise()
        {
            if (m_OnDeviceNameChanged != null)
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs devEventArgs = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs(null, m_strDeviceName);
                m_OnDeviceNameChanged(this, devEventArgs);
            }
            return;
        }

        public object Tag
        {
            get { return this.m_oTag; }
            set { this.m_oTag = value; }
        }

        public event Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler Device_NetworkPropertiesChanged
        {
            add
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler oldHandler = this.m_OnDevice_NetworkPropertiesChanged;
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    // Same compare-and-swap retry loop, here for
                    // m_OnDevice_NetworkPropertiesChanged.
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler newHandler = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler)System.Delegate.Combine(assumedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler>(ref this.m_OnDevice_NetworkPropertiesChanged, newHandler, assumedHandler);
                } while (oldHandler != assumedHandler);
            }
            remove
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler oldHandler = this.m_OnDevice_NetworkPropertiesChanged;
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler newHandler = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler)System.Delegate.Remove(assumedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler>(ref this.m_OnDevice_NetworkPropertiesChanged, newHandler, assumedHandler);
                } while (oldHandler != assumedHandler);
            }
        }
        /// <summary>
        /// Unlike the two name events, the payload here is the caller-supplied oTag rather than a
        /// field value.
        /// </summary>
        protected virtual void Device_NetworkPropertiesChanged_Raise(object oTag)
        {
            if (m_OnDevice_NetworkPropertiesChanged != null)
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs devEventArgs = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs(null, oTag);
                m_OnDevice_NetworkPropertiesChanged(this, devEventArgs);
            }
            return;
        }
        #endregion Interface

        #endregion DefaultProperty-region

        public void CopyFrom(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties itfNetProp)
        {
            // A null source leaves every field unchanged. Fields are assigned directly, so the
            // setters' AddressSettings check and TTL clamp are skipped and no change event is
            // raised, even when the names differ.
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
                if (itfNetProp is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IDevice_NetworkProperties_V0102)
                {
                    DeviceNetwork_HostName = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IDevice_NetworkProperties_V0102)itfNetProp).DeviceNetwork_HostName;
                    DeviceNetwork_DomainName = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IDevice_NetworkProperties_V0102)itfNetProp).DeviceNetwork_DomainName;
                    BootloaderVersion = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IDevice_NetworkProperties_V0102)itfNetProp).BootloaderVersion;
                }
                else if (itfNetProp is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_NetworkProperties_V0101)
                {
                    DeviceNetwork_HostName = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_NetworkProperties_V0101)itfNetProp).DeviceNetwork_HostName;
                    DeviceNetwork_DomainName = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.IDevice_NetworkProperties_V0101)itfNetProp).DeviceNetwork_DomainName;
                    BootloaderVersion = new Version(0, 0, 0, 0);
                }
                else
                {
                    DeviceNetwork_HostName = "";
                    DeviceNetwork_DomainName = "";
                    BootloaderVersion = new Version(0, 0, 0, 0);
                }
                // Tag is copied by reference even though it is never serialized.
                m_oTag = itfNetProp.Tag;
                // The password is copied only when the source is this concrete class, and the
                // array is shared, not cloned. For any other source the current password is kept.
                if (itfNetProp is Device_NetworkProperties)
                {
                    this.DevicePassword = ((Device_NetworkProperties)itfNetProp).DevicePassword;
                }
               
            }
        }

        public bool IsSame(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties itfNetProp)
        {
            // Identity is decided by the first tier whose key both sides hold with more than five
            // characters. Later tiers are not tried once an earlier one applies, so two long but
            // different unique IDs give false even if their MACs match. itfNetProp must not be
            // null.
            bool bRetVal = false;

            // ---- first try is DeviceUnique-ID
            if (itfNetProp.DeviceUniqueID.Length > 5
                 && this.DeviceUniqueID.Length > 5)
            {
                // CompareTo is culture-sensitive, so equality here follows the current culture's
                // string comparison rather than a byte-wise match.
                if (itfNetProp.DeviceUniqueID.CompareTo(this.DeviceUniqueID) == 0)
                    bRetVal = true;
            }
            else if (itfNetProp.DeviceNetwork_MAC_Address.Length > 5
                    && this.DeviceNetwork_MAC_Address.Length > 5)
            {

                // The same MAC alone is not enough; both ports must match too. For example, equal
                // MACs with data ports 10000 and 10005 give false.
                if (itfNetProp.DeviceNetwork_MAC_Address.CompareTo(this.DeviceNetwork_MAC_Address) == 0
                        && itfNetProp.DeviceNetwork_DataPort == this.DeviceNetwork_DataPort
                        && itfNetProp.DeviceNetwork_MessagePort == this.DeviceNetwork_MessagePort)
                    bRetVal = true;
            }
            else if (itfNetProp.DeviceNetwork_Address.Length > 5
                && this.DeviceNetwork_Address.Length > 5
                && itfNetProp.NetworkType == this.NetworkType)
            {
                if (itfNetProp.DeviceNetwork_Address.CompareTo(this.DeviceNetwork_Address) == 0
                    && itfNetProp.DeviceNetwork_DataPort == this.DeviceNetwork_DataPort
                    && itfNetProp.DeviceNetwork_MessagePort == this.DeviceNetwork_MessagePort)
                    bRetVal = true;
            }

            // false also covers the case where no tier applies, for example when one side has an
            // address of five characters or fewer.
            return (bRetVal);
        }

        public string GetDisplayName()
        {
            return (this.DeviceName + " (" + this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address + ")");
        }

        /// <summary>
        /// appended to DeviceNetwork_Address
        /// </summary>
        public string GetDisplayAddress()
        {
            return (this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address);
        }
        public byte[] DevicePassword
        {
            get
            {
                // Returns the stored array itself, so callers see and can alter the object's
                // password bytes; null means none is set.
                if (m_baDevicePassword == null)
                {
                    return null;
                }

                try
                {
                    return (this.m_baDevicePassword);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                    return (null);
                }
            }
            set
            {
                // Both branches store the reference as given; no copy is made, and null clears the
                // password.
                if (value == null)
                {
                    this.m_baDevicePassword = null;
                }
                else
                {
                    this.m_baDevicePassword = value;
                }
            }
        }
    }
}
