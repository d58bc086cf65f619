/*
 * Models one networked device. It keeps the device's network identity and settings, owns a TCP/IP
 * communicator, a parameter list and live and record sequence lists, and drives the device with
 * six-character command and data packages. Connect runs a fixed sequence: connect, two SYNCRO
 * probes, LOGIN_, watchdog, message reception, STATUS, NETDAT, AUTOST, SETIME, live start.
 * DisConnect unwinds that sequence and always drops the communicator. The public *_Raise methods
 * decode incoming payloads and raise events. Live data and communication errors go to background
 * threads behind AutoResetEvent gates, so a message that overlaps one still in progress is
 * dropped. Record and live state shared with those threads is read and written under lock(this).
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Resources;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;




namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
    [Serializable]
    public partial class Device_Device: ISerializable, IDevice_V0101, ICloneable
    {
        #region  -----  private Auto generated Stuff   -----

        //to detect redundant calls
        protected bool                                 m_bIsDisposed; 

        /// <summary>
        /// Finalizer. It calls Dispose, which returns at once when m_bIsDisposed is already set, so
        /// an object the owner already disposed only has its references cleared again here.
        /// </summary>
        ~Device_Device()
        {
            // Explicitly call dispose at destruction wothout parameter -> dispose of managed type data
            Dispose();

            //No Implicitly call Dispose from child objects... 
            m_oTempLiveData_Sender      = null;
            m_oTag                      = null;
            m_oaLiveViewerObjects       = null;
            m_oDevice_Communicator      = null;
            m_oaRecord_SequenzDataList  = null;
            m_oaLive_SequenzDataList    = null;
            m_oDevice_ParameterList     = null;
            m_itfDeviceManager          = null;
            m_itfSingleSequenz          = null;
        }


        //Implementation for IDisposable.
        //Do not make this method virtual. A derived class should not be able to override this method.
        public bool IsDisposed() 
        { 
            return m_bIsDisposed; 
        }
      
        /// <summary>
        /// Tears the device down exactly once. It clears the live viewers, disposes the
        /// communicator and the three child lists, closes the four wait handles, detaches every
        /// event subscriber and finally drops its references. Clearing the viewers comes first
        /// because in automatic live mode it can still send LIVEOF through the communicator that is
        /// disposed right after.
        /// </summary>
        public void Dispose()
        {
            //if not already disposed by this parent dispose class
            if( m_bIsDisposed)  
                return; 
            // The flag is set before any cleanup, so a re-entrant call from a handler or a child's
            // dispose returns at once instead of running the teardown twice.
            m_bIsDisposed = true; 

            try 
            {
                // With automatic live mode, an empty viewer list makes
                // LiveModeAutomatic_UpdateDevice ask for live off while the connection still
                // exists. An exception is only traced so the rest of the teardown still runs.
                LiveModeAutomatic_ResetViewers();
            } 
            catch 
            {
                System.Diagnostics.Trace.WriteLine("LiveModeAutomatic_ResetViewers trew an exception");
            }

            // Disposed only after the viewers were reset, because that reset may still send a
            // command through this communicator.
            if(m_oDevice_Communicator != null)      m_oDevice_Communicator.Dispose();
            if(m_oaRecord_SequenzDataList != null)  m_oaRecord_SequenzDataList.Dispose();
            if(m_oaLive_SequenzDataList != null)    m_oaLive_SequenzDataList.Dispose();
            if(m_oDevice_ParameterList != null)     m_oDevice_ParameterList.Dispose();

            // The raise methods use these handles without null checks, so LiveDataReceived_Raise
            // and DeviceCommunicationError_Raise are only usable before Dispose.
            if(m_oProcessingLiveData != null)
            {
                m_oProcessingLiveData.Close();
                m_oProcessingLiveData = null;
            }
            if(m_oLiveDataReceived_Raise_Worker_Started != null)
            {
                m_oLiveDataReceived_Raise_Worker_Started.Close();
                m_oLiveDataReceived_Raise_Worker_Started = null;
            }

            if(m_oProcessingDeviceCommunicationError != null)
            {
                m_oProcessingDeviceCommunicationError.Close();
                m_oProcessingDeviceCommunicationError = null;
            }
            if(m_oDeviceCommunicationError_Raise_Worker_Started != null)
            {
                m_oDeviceCommunicationError_Raise_Worker_Started.Close();
                m_oDeviceCommunicationError_Raise_Worker_Started = null;
            }

            //Delete all Handlers and subscribers...
            Delegate[] alEventHandler;
            // Each multicast delegate is emptied by removing the members of its invocation list
            // one by one and then nulling the field, so no subscriber stays reachable through this
            // device.
            if(m_evtDevice_NetworkPropertiesChanged != null)
            {
                alEventHandler = m_evtDevice_NetworkPropertiesChanged.GetInvocationList();
                // The loop variable type must match the delegate type of the field being emptied.
                // The event fields use four different delegate types, and a mismatched type would
                // throw InvalidCastException during disposal.
                foreach( DeviceEventHandler DeviceEventHandler in alEventHandler)
                    m_evtDevice_NetworkPropertiesChanged -= DeviceEventHandler;
                m_evtDevice_NetworkPropertiesChanged = null;
            }

            if(m_evtDeviceCommunicationError != null)
            {
                alEventHandler = m_evtDeviceCommunicationError.GetInvocationList();
                foreach( DeviceEventHandler DeviceEventHandler in alEventHandler)
                    m_evtDeviceCommunicationError -= DeviceEventHandler;
                m_evtDeviceCommunicationError = null;
            }


            if(m_evtDeviceNameChanged != null)
            {
                alEventHandler = m_evtDeviceNameChanged.GetInvocationList();
                foreach( DeviceEventHandler DeviceEventHandler in alEventHandler)
                    m_evtDeviceNameChanged -= DeviceEventHandler;
                m_evtDeviceNameChanged = null;
            }

            if(m_evtDeviceStatusChanged != null)
            {
                alEventHandler = m_evtDeviceStatusChanged.GetInvocationList();
                foreach( DeviceStatusEventHandler DeviceStatusEventHandler in alEventHandler)
                    m_evtDeviceStatusChanged -= DeviceStatusEventHandler;
                m_evtDeviceStatusChanged = null;
            }

            if(m_evtLiveDataReceived != null)
            {
                alEventHandler = m_evtLiveDataReceived.GetInvocationList();
                foreach( EventHandler EventHandler in alEventHandler)
                    m_evtLiveDataReceived -= EventHandler;
                m_evtLiveDataReceived = null;
            }

            if(m_evtNetworkNameChanged != null)
            {
                alEventHandler = m_evtNetworkNameChanged.GetInvocationList();
                foreach( DeviceEventHandler DeviceEventHandler in alEventHandler)
                    m_evtNetworkNameChanged -= DeviceEventHandler;
                m_evtNetworkNameChanged = null;
            }

            if(m_evtRecordDataReceived != null)
            {
                alEventHandler = m_evtRecordDataReceived.GetInvocationList();
                foreach( EventHandler EventHandler in alEventHandler)
                    m_evtRecordDataReceived -= EventHandler;
                m_evtRecordDataReceived = null;
            }

            if(m_evtRecordDownloadData_Ready != null)
            {
                alEventHandler = m_evtRecordDownloadData_Ready.GetInvocationList();
                foreach( RequestPackageAsync_ReadyEventHandler RequestPackageAsync_ReadyEventHandler in alEventHandler)
                    m_evtRecordDownloadData_Ready -= RequestPackageAsync_ReadyEventHandler;
                m_evtRecordDownloadData_Ready = null;
            }

            if(m_evtRecordStatusChanged != null)
            {
                alEventHandler = m_evtRecordStatusChanged.GetInvocationList();
                foreach( DeviceRecordStatusEventHandler DeviceRecordStatusEventHandler in alEventHandler)
                    m_evtRecordStatusChanged -= DeviceRecordStatusEventHandler;
                m_evtRecordStatusChanged = null;
            }


            //No Implicitly call Dispose from child objects... 
            m_oTempLiveData_Sender      = null;
            m_oTag                      = null;
            m_oaLiveViewerObjects       = null;
            m_oDevice_Communicator      = null;
            m_oaRecord_SequenzDataList  = null;
            m_oaLive_SequenzDataList    = null;
            m_oDevice_ParameterList     = null;
            m_itfDeviceManager          = null;
            m_itfSingleSequenz          = null;
        }

        #endregion  ------------------------------------------------








        #region      --  Member Variables --


        //hold Reference on IDeviceManager 
        protected IDeviceManager                        m_itfDeviceManager                      = null;     //IDeviceManager;

        /// <summary>
        /// Created by the constructors and by the deserialization fallback. It is replaced by the
        /// stored list when deserialization succeeds and recreated in SetDeviceOnline only when it
        /// is null.
        /// </summary>
        private Device_ParameterList                    m_oDevice_ParameterList                 = null;     //Device_ParameterList 

        //local copy of SingleSequenz Interface
        private ISingleSequenz                          m_itfSingleSequenz                      = null;     //ISingleSequenz

        //local copy of DeviceDelegateCommand Function
        public DelegateDeviceCommand                    m_Delegate_DeviceCommand                = null;     //DelegateDeviceCommand

        //IDevice_NetworkProperties Member
        //Members of original IDevice_NetworkProperties           sbox_Reference.htm#IDevice_NetworkProperties.html
        private int                                     m_iNetworkType                          = 1;        //int  
        /// <summary>
        /// Filled from NETDAT as six hex bytes joined by colons. IsSame compares devices by this
        /// value first when both sides hold more than five characters.
        /// </summary>
        private string                                  m_strDeviceUniqueID                     = "";       //string 
        /// <summary>
        /// Filled from NETDAT as six hex bytes joined by dashes. It is also the first part of the
        /// file name for record data written by AutoDownloadData_Ready_Raise.
        /// </summary>
        private string                                  m_strDeviceNetwork_MAC_Address          = "";       //string 
        /// <summary>
        /// Only 0 or 1 pass the property setter. RequestNetDat stores whatever the device reports
        /// without that check.
        /// </summary>
        private int                                     m_iDeviceNetwork_AddressSettings        = 0;        //int  
        /// <summary>
        /// SendNetDat passes this string to IPAddress.Parse, so it must hold a valid IPv4 or IPv6
        /// literal before network settings can be sent.
        /// </summary>
        private string                                  m_strDeviceNetwork_Address              = "192.168.2.10";//string 
        /// <summary>
        /// Together with the message port, IsSame uses this to tell apart devices that share a MAC
        /// or an address.
        /// </summary>
        private int                                     m_iDeviceNetwork_DataPort               = 10000;    //int  
        private int                                     m_iDeviceNetwork_MessagePort            = 10001;    //int  
        /// <summary>
        /// Parsed like the address when NETDAT is sent. RequestNetDat rebuilds it in the same
        /// address family it chose for the device address.
        /// </summary>
        private string                                  m_strDeviceNetwork_Mask                 = "255.255.0.0";//string
        /// <summary>
        /// Starts empty. SendNetDat passes it to IPAddress.Parse, which throws on an empty string,
        /// so a gateway must be set before network settings can be sent.
        /// </summary>
        private string                                  m_strDeviceNetwork_Gateway              = "";       //string
        /// <summary>
        /// Multicast group for discovery, together with the port and TTL below. Only the TTL is
        /// part of the NETDAT block; address and port are kept and serialized here.
        /// </summary>
        private string                                  m_strDeviceNetwork_Search_Address       = "239.255.2.3";//string 
        private int                                     m_iDeviceNetwork_Search_Port            = 10002;    //int 
        /// <summary>
        /// The setter clamps this to 1..255, while RequestNetDat and CopyFrom assign incoming
        /// values unchecked.
        /// </summary>
        private int                                     m_iDeviceNetwork_Search_TTL             = 32;       //int
        private bool                                    m_bUseProxy                             = false;    //bool 
        private int                                     m_iTimeOut                              = 2000;     //int  
        /// <summary>
        /// Set from the NETDAT reply, where a zero byte means connectable. It is forced back to
        /// true after any disconnect and on deserialization.
        /// </summary>
        private bool                                    m_bDeviceConnectable                    = false;    //bool 
        /// <summary>
        /// Only the first 64 characters reach the device in NETDAT; the rest are dropped when the
        /// block is built.
        /// </summary>
        private string                                  m_strCompanyDefinedName                 = "";       //string 
        /// <summary>
        /// Only the first 8 characters fit into the NETDAT hardware-version field.
        /// </summary>
        private string                                  m_strHardwareVersion                    = "";       //string 
        private uint                                    m_uiApplicationTypeID                   = 1;        //uint         //Device_Application
        private string                                  m_strApplicationTypeName                = "";       //string 
        /// <summary>
        /// Four version bytes packed from most to least significant; GetApplicationVersion turns
        /// them into text.
        /// </summary>
        private uint                                    m_uiApplicationVersion                  = 0;        //uint         //Vs96 : 32 bit version data: { x.x.x.x } 
        /// <summary>
        /// Packed like the application version. RequestNetDat overwrites it without raising the
        /// modified flag.
        /// </summary>
        private uint                                    m_uiRequiredExecutingAssemblyVersion    = 0;                    //Vs97 : 32 bit version data: { x.x.x.x } of minimum required ASSEMBLY
        /// <summary>
        /// Sent and read back as the first 8 bytes of APPDAT and as a field near the end of NETDAT.
        /// </summary>
        private ulong                                   m_ulNetworkID                           = 0;        //ulong
        /// <summary>
        /// At most 64 bytes of this name travel in APPDAT and NETDAT, and SetNetworkName truncates
        /// to that length.
        /// </summary>
        private string                                  m_strNetworkName                        = "";       //string
        /// <summary>
        /// At most 128 bytes of this name travel in APPDAT and NETDAT, and SetDeviceName truncates
        /// to that length.
        /// </summary>
        private string                                  m_strDeviceName                         = "";       //string
        /// <summary>
        /// Opaque caller object. CopyFrom copies the reference, and it is not serialized.
        /// </summary>
        private Object                                  m_oTag                                  = null;     //Object 

        /// <summary>
        /// Property setters raise this only when a value really changes. The device readers raise
        /// it when the device reports a different value. CopyFrom and the name setters raise it
        /// every time. The ModifiedFlag property also folds in the child lists.
        /// </summary>
        private bool                                    m_bModifiedFlag;                                    //bool
        /// <summary>
        /// Null whenever the device is disconnected. Connect creates it, both DisConnect variants
        /// dispose and null it, and DeviceOnline treats null as offline.
        /// </summary>
        private Device_Communicator_TCPIP               m_oDevice_Communicator;                             //Device_Communicator_TCPIP
        /// <summary>
        /// Receives decoded live frames. Serialization writes it cut down to its first entry.
        /// </summary>
        private Device_SequenzDataList                  m_oaLive_SequenzDataList;                           //Device_SequenzDataList
        /// <summary>
        /// Set only by InitializeDevice or SetRecord_SequenzDataList. It receives record data
        /// pushed by the device and, unless file output is enabled, downloaded AUTODT data.
        /// </summary>
        private Device_SequenzDataList                  m_oaRecord_SequenzDataList;                         //Device_SequenzDataList
        #endregion   -------------------------------



        #region      --  Constructors --
        /// <summary>
        /// Starts with an empty live list. The record list stays null until InitializeDevice or
        /// SetRecord_SequenzDataList supplies one.
        /// </summary>
        public Device_Device() : this(new Device_SequenzDataList())
        {
        }
        /// <summary>
        /// Device with the given live list; it gets its own parameter list. Recording is inactive
        /// until the device reports otherwise.
        /// </summary>
        public Device_Device(Device_SequenzDataList oLive_SequenzDataList)
        {
            // The caller's list is stored by reference, so a list passed to two devices is shared
            // between them.
            m_oaLive_SequenzDataList = oLive_SequenzDataList;
            m_oDevice_ParameterList = new Device_ParameterList(this);
            m_oaLiveViewerObjects = new ArrayList();
            m_eRecordMode = eDevice_RecordMode.Inactive;
            m_eRecordStatus = eDevice_RecordStatus_V0101.NotAvailable;
            m_eDeviceStatus = eDevice_DeviceStatus.NotAvailable;
        }
        /// <summary>
        /// Deserialization constructor. Runtime state that is not serialized is reset first, then
        /// Deserialize loads every field, falling back to a default for anything missing.
        /// </summary>
        protected Device_Device(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            m_oaLiveViewerObjects = new ArrayList();
            m_eRecordMode = eDevice_RecordMode.Inactive;
            m_eRecordStatus = eDevice_RecordStatus_V0101.NotAvailable;
            m_eDeviceStatus = eDevice_DeviceStatus.NotAvailable;
            Deserialize(oSerInfo, oStrmContext);
            // The loaded parameter list is bound to this instance only after all fields have been
            // read.
            if (m_oDevice_ParameterList != null) m_oDevice_ParameterList.Initialize(this);
        }
        #endregion   -------------------------------

        #region      --  IDevice_NetworkProperties --
        //public Object Clone
        public Object Clone()
        {
            // Builds the copy around a clone of the live list, then copies network properties and
            // parameters. The copy gets no subscribers, viewers, communicator or record list, and
            // CopyFrom marks it as modified.
            Device_Device oDevice_Device = null;
            //Poll live data is now a new record !

            oDevice_Device = new Device_Device((Device_SequenzDataList)m_oaLive_SequenzDataList.Clone());
            oDevice_Device.CopyFrom(this);//IDevice_NetworkProperties
            oDevice_Device.Device_ParameterList.CopyFrom(Device_ParameterList);//IDevice_ParameterList

            return oDevice_Device;
        }
        public IDevice_ParameterList Device_ParameterList
        {
            get 
            {
                return m_oDevice_ParameterList;
            }
        }
        /// <summary>
        /// Same object as Device_ParameterList, typed as the concrete class for callers that need
        /// its members.
        /// </summary>
        public Device_ParameterList Device_Parameters_Typed
        {
            get 
            {
                return m_oDevice_ParameterList;
            }
        }


        /// <summary>
        /// Host interface set by InitializeDevice or SetRecord_SequenzDataList. It also serves as
        /// translation and help host, so translations fall back to defaults and help is skipped
        /// while it is null.
        /// </summary>
        public ISingleSequenz SingleSequenz
        {
            get 
            {
                return m_itfSingleSequenz;
            }
        }


        #region  #interface IDevice_NetworkProperties

        //public int NetworkType
        public int NetworkType
        {
            get 
            {
                return m_iNetworkType;
            }
        }
        //public string DeviceUniqueID
        public string DeviceUniqueID
        {
            get 
            {
                return m_strDeviceUniqueID;
            }
        }
        //public string DeviceNetwork_MAC_Address
        public string DeviceNetwork_MAC_Address
        {
            get 
            {
                return m_strDeviceNetwork_MAC_Address;
            }
        }
        //changing modifies also ModifiedFlag
        //public int DeviceNetwork_AddressSettings
        public int DeviceNetwork_AddressSettings
        {
            get 
            {
                return m_iDeviceNetwork_AddressSettings;
            }
            set 
            {
                // Values other than 0 and 1 throw before the field or the modified flag is
                // touched. Assigning the current value leaves the modified flag as it was.
                if((value != 0) && (value != 1))
                {
                    Exception serxcp = new Exception("Invalid DeviceNetwork_AddressSettings value");
                    throw serxcp;
                }
                if(m_iDeviceNetwork_AddressSettings != value)
					m_bModifiedFlag = true;
                m_iDeviceNetwork_AddressSettings = value;
            }
        }
        //public string DeviceNetwork_Address
        public string DeviceNetwork_Address
        {
            get 
            {
                return m_strDeviceNetwork_Address;
            }
            set 
            {
				// The modified flag is raised only on a real change. String != compares values, so
				// assigning an equal string is not a change. The other setters follow the same
				// pattern.
				if(m_strDeviceNetwork_Address != value)
					m_bModifiedFlag = true;
                m_strDeviceNetwork_Address = value;
            }
        }
        //public int DeviceNetwork_DataPort
        public int DeviceNetwork_DataPort
        {
            get 
            {
                return m_iDeviceNetwork_DataPort;
            }
            set 
            {
				// Any int is accepted. SendNetDat writes the port as a full little-endian int32.
				if(m_iDeviceNetwork_DataPort != value)
					m_bModifiedFlag = true;
                m_iDeviceNetwork_DataPort = value;
            }
        }
        //public int DeviceNetwork_MessagePort
        public int DeviceNetwork_MessagePort
        {
            get 
            {
                return m_iDeviceNetwork_MessagePort;
            }
            set 
            {
				if(m_iDeviceNetwork_MessagePort != value)
					m_bModifiedFlag = true;
                m_iDeviceNetwork_MessagePort = value;
            }
        }
        //public string DeviceNetwork_Mask
        public string DeviceNetwork_Mask
        {
            get 
            {
                return m_strDeviceNetwork_Mask;
            }
            set 
            {
				if(m_strDeviceNetwork_Mask != value)
					m_bModifiedFlag = true;
                m_strDeviceNetwork_Mask = value;
            }
        }
        //public string DeviceNetwork_Gateway
        public string DeviceNetwork_Gateway
        {
            get 
            {
                return m_strDeviceNetwork_Gateway;
            }
            set 
            {
				if(m_strDeviceNetwork_Gateway != value)
					m_bModifiedFlag = true;
                m_strDeviceNetwork_Gateway = value;
            }
        }

        //auto discover multicast address
        //public string DeviceNetwork_Search_Address
        public string DeviceNetwork_Search_Address
        {
            get 
            {
                return m_strDeviceNetwork_Search_Address;
            }
            set 
            {
				if(m_strDeviceNetwork_Search_Address != value)
					m_bModifiedFlag = true;
                m_strDeviceNetwork_Search_Address = value;
            }
        }
        //auto discover port
        //public int DeviceNetwork_Search_Port
        public int DeviceNetwork_Search_Port
        {
            get 
            {
                return m_iDeviceNetwork_Search_Port;
            }
            set 
            {
				if(m_iDeviceNetwork_Search_Port != value)
					m_bModifiedFlag = true;
                m_iDeviceNetwork_Search_Port = value;
            }
        }
        //changing modifies also ModifiedFlag
        //public int DeviceNetwork_Search_TTL
        public int DeviceNetwork_Search_TTL
        {
            get 
            {
                return m_iDeviceNetwork_Search_TTL;
            }
            set 
            {
                // Clamps instead of rejecting: 0 becomes 1 and 300 becomes 255. The change test
                // below sees the clamped value.
                if(value<1)
					value = 1;
                if(value>255)
					value = 255;
				if(m_iDeviceNetwork_Search_TTL != value)
					m_bModifiedFlag = true;
                m_iDeviceNetwork_Search_TTL = value;
            }
        }

        //public bool UseProxy
        public bool UseProxy
        {
            get 
            {
                return m_bUseProxy;
            }
            set 
            {
				if(m_bUseProxy != value)
					m_bModifiedFlag = true;
                m_bUseProxy = value;
            }
        }
        //public int TimeOut
        public int TimeOut
        {
            get 
            {
                return m_iTimeOut;
            }
            set 
            {
				if(m_iTimeOut != value)
					m_bModifiedFlag = true;
                m_iTimeOut = value;
            }
        }

        //public bool IsDeviceConnectable ()
        public bool IsDeviceConnectable ()
        {
            return m_bDeviceConnectable;
        }

        //public string CompanyDefinedName
        public string CompanyDefinedName
        {
            get 
            {
                return m_strCompanyDefinedName;
            }
            set 
            {
				if(m_strCompanyDefinedName != value)
					m_bModifiedFlag = true;
                m_strCompanyDefinedName = value;
            }
        }
        //public string HardwareVersion
        public string HardwareVersion
        {
            get 
            {
                return m_strHardwareVersion;
            }
            set 
            {
				if(m_strHardwareVersion != value)
					m_bModifiedFlag = true;
                m_strHardwareVersion = value;
            }
        }
        //public uint ApplicationTypeID
        public uint ApplicationTypeID
        {
            get 
            {
                return m_uiApplicationTypeID;
            }
            set 
            {
				if(m_uiApplicationTypeID != value)
					m_bModifiedFlag = true;
                m_uiApplicationTypeID = value;
            }
        }
        //public string ApplicationTypeName
        public string ApplicationTypeName
        {
            get 
            {
                return m_strApplicationTypeName;
            }
            set 
            {
				if(m_strApplicationTypeName != value)
					m_bModifiedFlag = true;
                m_strApplicationTypeName = value;
            }
        }

        //public  uint ApplicationVersion
        public  uint ApplicationVersion
        {
            get 
            {
                return m_uiApplicationVersion;
            }
            set 
            {
				if(m_uiApplicationVersion != value)
					m_bModifiedFlag = true;
                m_uiApplicationVersion = value;
            }
        }
        //public string GetApplicationVersion()
        public string GetApplicationVersion()
        {
            string str;
            byte b,b1,b2,b3;

            // Splits the packed version into four bytes, most significant first. For example,
            // 0x01020304 yields V 1.2.3.4.
            b = (byte)((m_uiApplicationVersion >> 24) & (byte)0xff);
            b1 = (byte)((m_uiApplicationVersion >> 16) & (byte)0xff);
            b2 = (byte)((m_uiApplicationVersion >> 8) & (byte)0xff);
            b3 = (byte)(m_uiApplicationVersion & (byte)0xff);
            str = "V " +  b.ToString()+"."+b1.ToString()+"."+b2.ToString()+"."+b3.ToString();
        
            return str;
        }


        public  uint RequiredExecutingAssemblyVersion
        {
            get 
            {
                return m_uiRequiredExecutingAssemblyVersion;
            }
            set 
            {
				if(m_uiRequiredExecutingAssemblyVersion != value)
					m_bModifiedFlag = true;
                m_uiRequiredExecutingAssemblyVersion = value;
            }
        }
        //public string GetRequiredExecutingAssemblyVersion()
        public string GetRequiredExecutingAssemblyVersion()
        {
            string str;
            byte b,b1,b2,b3;

            // Same unpacking as GetApplicationVersion; the last byte is appended through string
            // concatenation, which produces the same decimal text.
            b = (byte)((m_uiRequiredExecutingAssemblyVersion >> 24) & (byte)0xff);
            b1 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 16) & (byte)0xff);
            b2 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 8) & (byte)0xff);
            b3 = (byte)(m_uiRequiredExecutingAssemblyVersion & (byte)0xff);
            str = "V " +  b.ToString()+"."+b1.ToString()+"."+b2.ToString()+"."+b3;
        
            return str;
        }

        //public ulong NetworkID
        public ulong NetworkID
        {
            get 
            {
                return m_ulNetworkID;
            }
        }
        //public string NetworkName
        public string NetworkName
        {
            get 
            {
                return m_strNetworkName;
            }
        }
        //public bool SetNetworkName(String strNetworkName, ulong ulNetworkID)
        public bool SetNetworkName(String strNetworkName, ulong ulNetworkID)
        {
			// Names longer than the 64-byte APPDAT field are cut to their first 64 characters. A
			// 70-character name keeps characters 0 to 63.
			if( strNetworkName.Length > 64)
				strNetworkName = strNetworkName.Substring( 0, 64);

            // Whether the name differs is decided before it is stored. The change event therefore
            // fires only for a real rename, and only after the device accepted it.
            bool bChanged = false;
            if( strNetworkName != m_strNetworkName)
                bChanged = true;

            m_strNetworkName = strNetworkName;
            // ID and name are stored and flagged as modified before sending, so they stay changed
            // locally even when the send fails.
            m_ulNetworkID = ulNetworkID;
			m_bModifiedFlag = true;

			try
			{
				// SendNetworkName writes APPDAT and reads it back. RequestAppDat then replaces the
				// local network ID, network name and device name with what the device returns.
				if( this.SendNetworkName())
				{
					if(bChanged)
						NetworkNameChanged_Raise();
					return true;
				}
			}
			catch( Exception ex)
			{
				throw new DeviceException(this, "Could not send Network name", ex);
			}
			// Reached when the round trip returns false. Unlike SetDeviceName, this method reports
			// that case by throwing instead of returning false.
			throw new DeviceException(this, "Could not send Network name");
        }
        //public event DeviceEventHandler NetworkNameChanged
        private DeviceEventHandler m_evtNetworkNameChanged;         //DeviceEventHandler
        /// <summary>
        /// Custom accessors keep subscribers in a private field so Dispose can strip them one by
        /// one.
        /// </summary>
        public event DeviceEventHandler NetworkNameChanged
        {
            add
            {
                m_evtNetworkNameChanged += value;
            }
            remove
            {
                m_evtNetworkNameChanged -= value;
            }
        }
        /// <summary>
        /// Raised synchronously on the calling thread, with the current network name as the event
        /// argument payload.
        /// </summary>
        protected void NetworkNameChanged_Raise()
        {
            // Nobody is interested in event ( on main thread context then )...
            if(m_evtNetworkNameChanged == null)
                return;

            // Explicitly create the VerbindungModificationEventArgs ...
            DeviceEventArgs e = new DeviceEventArgs(this, m_strNetworkName);

            // Raise the event...
            m_evtNetworkNameChanged(this, e);
        }
        //public string DeviceName
        public string DeviceName
        {
            get 
            {
                return m_strDeviceName;
            }
        }

        //public bool SetDeviceName(String strDeviceName)
        public bool SetDeviceName(String strDeviceName)
		{
			// Truncated to 128 characters, the width of the device-name field in APPDAT and
			// NETDAT.
			if( strDeviceName.Length > 128)
				strDeviceName = strDeviceName.Substring( 0, 128);

			bool bChanged = false;
			if( strDeviceName != m_strDeviceName)
				bChanged = true;

			if( strDeviceName.Length > 128)
				strDeviceName = strDeviceName.Substring( 0, 128);
			// The previous name is kept so it can be restored when the round trip fails or throws.
			string strDeviceNameBefore = m_strDeviceName;

			m_strDeviceName = strDeviceName;
			m_bModifiedFlag = true;

			try
			{
				// On success the stored name is whatever RequestAppDat read back from the device,
				// not necessarily the text that was passed in.
				if(SendDeviceName())
				{
					if(bChanged)
						DeviceNameChanged_Raise();
					return true;
				}
			}
			catch
			{
				// Any failure, including a DeviceException from the send path, restores the old
				// name. It is rethrown as a new DeviceException that does not carry the original
				// exception.
				m_strDeviceName = strDeviceNameBefore;
				throw new DeviceException( this, "Could not send Device name");
			}
			// A false round trip restores the old name and returns false. The modified flag raised
			// above stays set.
			m_strDeviceName = strDeviceNameBefore;
			return false;
		}


        //public event DeviceEventHandler DeviceNameChanged
        private DeviceEventHandler m_evtDeviceNameChanged;         //DeviceEventHandler
        public event DeviceEventHandler DeviceNameChanged
        {
            add
            {
                m_evtDeviceNameChanged += value;
            }
            remove
            {
                m_evtDeviceNameChanged -= value;
            }
        }
        protected void DeviceNameChanged_Raise()
        {
            // Nobody is interested in event ( on main thread context then )...
            if(m_evtDeviceNameChanged == null)
                return;

            // Explicitly create the VerbindungModificationEventArgs ...
            DeviceEventArgs e = new DeviceEventArgs(this, m_strDeviceName);

            // Raise the event...
            m_evtDeviceNameChanged(this, e);
        }

        //public Object Tag
        public Object Tag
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
        //public event DeviceEventHandler NetworkPropertiesChanged
        private DeviceEventHandler               m_evtDevice_NetworkPropertiesChanged;         //DeviceEventHandler
        public event DeviceEventHandler Device_NetworkPropertiesChanged
        {
            add
            {
                m_evtDevice_NetworkPropertiesChanged += value;
            }
            remove
            {
                m_evtDevice_NetworkPropertiesChanged -= value;
            }
        }
        //public void NetworkPropertiesChanged_Raise(object oTag)
        protected void Device_NetworkPropertiesChanged_Raise(object oTag)
        {
            // Nobody is interested in event ( on main thread context then )...
            if(m_evtDevice_NetworkPropertiesChanged == null)
                return;

            // Explicitly create the VerbindungModificationEventArgs ...
            DeviceEventArgs e = new DeviceEventArgs(this, oTag);

            // Raise the event...
            m_evtDevice_NetworkPropertiesChanged(this, e);
        }
        //public void CopyFrom(IDevice_NetworkProperties itfNetProp)
        public void CopyFrom(IDevice_NetworkProperties itfNetProp)
        {
            // Copies every network property, including names, tag and the connectable state. It
            // marks this device as modified even when all values were equal. A null source changes
            // nothing.
            if(itfNetProp != null)
            {
                m_iNetworkType                          = itfNetProp.NetworkType;                           //int  
                m_strDeviceName                         = itfNetProp.DeviceName;                            //string
                m_strDeviceUniqueID                     = itfNetProp.DeviceUniqueID;                        //string 
                m_strDeviceNetwork_MAC_Address          = itfNetProp.DeviceNetwork_MAC_Address;             //string 
                m_iDeviceNetwork_AddressSettings        = itfNetProp.DeviceNetwork_AddressSettings;         //int  
                m_strDeviceNetwork_Address              = itfNetProp.DeviceNetwork_Address;                 //string 
                m_iDeviceNetwork_DataPort               = itfNetProp.DeviceNetwork_DataPort;                //int
                m_iDeviceNetwork_MessagePort            = itfNetProp.DeviceNetwork_MessagePort;             //int  
                m_strDeviceNetwork_Mask                 = itfNetProp.DeviceNetwork_Mask;                    //string 
                m_strDeviceNetwork_Gateway              = itfNetProp.DeviceNetwork_Gateway;                 //string
                m_strDeviceNetwork_Search_Address       = itfNetProp.DeviceNetwork_Search_Address;          //string 
                m_iDeviceNetwork_Search_Port            = itfNetProp.DeviceNetwork_Search_Port;             //int 
                // Assigned directly, so the 1..255 clamp of the TTL setter does not apply to
                // copied values.
                m_iDeviceNetwork_Search_TTL             = itfNetProp.DeviceNetwork_Search_TTL ;             //int
                m_bUseProxy                             = itfNetProp.UseProxy;                              //bool 
                m_iTimeOut                              = itfNetProp.TimeOut;                               //int  
                m_bDeviceConnectable                    = itfNetProp.IsDeviceConnectable();                 //bool 
                m_strCompanyDefinedName                 = itfNetProp.CompanyDefinedName;                    //string 
                m_strHardwareVersion                    = itfNetProp.HardwareVersion;                       //string 
                m_uiApplicationTypeID                   = itfNetProp.ApplicationTypeID;                     //uint Device_Application
                m_strApplicationTypeName                = itfNetProp.ApplicationTypeName;                   //string 
                m_uiApplicationVersion                  = itfNetProp.ApplicationVersion;                    //uint
                m_uiRequiredExecutingAssemblyVersion    = itfNetProp.RequiredExecutingAssemblyVersion;      //uint
                m_ulNetworkID                           = itfNetProp.NetworkID;                             //ulong
                m_strNetworkName                        = itfNetProp.NetworkName;                           //string
                m_strDeviceName                         = itfNetProp.DeviceName;                            //string
                m_oTag                                  = itfNetProp.Tag;                                   //Object 
				m_bModifiedFlag					 = true;
            }
        }
        //public bool IsSame(IDevice_NetworkProperties itfNetProp)
        public bool IsSame(IDevice_NetworkProperties itfNetProp)
        {
            // Matching is tiered. If both unique IDs have more than five characters, only they are
            // compared. Otherwise, if both MACs do, MAC, data port and message port must all
            // match. Otherwise address, network type and both ports must match. Neither the
            // argument nor its strings may be null, since they are dereferenced directly.
            bool bRet = false;
            if(itfNetProp.DeviceUniqueID.Length > 5 && DeviceUniqueID.Length > 5)
            {
                if( itfNetProp.DeviceUniqueID.CompareTo(DeviceUniqueID) == 0)
                    bRet = true;
            }
            else if(itfNetProp.DeviceNetwork_MAC_Address.Length > 5 && DeviceNetwork_MAC_Address.Length > 5)
            {
                if( (itfNetProp.DeviceNetwork_MAC_Address.CompareTo(DeviceNetwork_MAC_Address) == 0)
                        && (itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort)
                            &&(itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort) )
                    bRet = true;
            }
            else if( ((itfNetProp.DeviceNetwork_Address.Length > 5) && (DeviceNetwork_Address.Length > 5)
                        && (itfNetProp.NetworkType  == NetworkType )
                            && (itfNetProp.DeviceNetwork_Address.CompareTo(DeviceNetwork_Address) == 0) 
                                && (itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort)
                                    && (itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort) ) )
                bRet = true;

            return bRet;
        }
        //public string GetDisplayName()
        public string GetDisplayName()
        {
            return DeviceName + " (" + DeviceNetwork_Address + " / " + DeviceNetwork_MAC_Address + ")";
        }
        //public string GetDisplayAddress()
        public string GetDisplayAddress()
        {
            return DeviceNetwork_Address + " / " + DeviceNetwork_MAC_Address;
        }


        //interface ITranslation_Provider
        public ITranslation_Host Translation_Host
        {
            get 
            {
                return m_itfSingleSequenz;
            }
        } 
        //ITranslation_Provider
        //public string Translate(string strID)
        public string Translate(string strID)
        {
            // Delegates to the host's translation provider through a cast. With no host the result
            // is an empty string, not null.
            if( m_itfSingleSequenz != null)
                return ((ITranslation_Provider)m_itfSingleSequenz).Translate( strID);
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Falls back to strDefault for a null key, a missing host or a null lookup result. Any
        /// non-null result, including an empty string, is returned as it is.
        /// </summary>
        public string Translate(string strID, string strDefault)
        {
			if( strID == null)
				return strDefault;
            if( Translation_Host == null)
                return strDefault;
            string strFound = Translate( strID);
            if( strFound == null)
            {
                System.Diagnostics.Trace.Write("Translate: String not found " + strID + "\r\n");
                return strDefault;
            }
            return strFound;
        }


        //interface ISerializable;
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Each value is read in its own try block. A missing or mismatched entry resets only
            // that field to its default and clears the success flag, and the rest still load. The
            // fallbacks match the field initializers except ApplicationTypeID, which falls back to
            // 0 here and starts at 1 in a new instance.
            bool bLoadSuccessfull = true;
            try { m_iNetworkType                            = oSerInfo.GetInt32("NetworkType"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_iNetworkType = 1; bLoadSuccessfull = false; }                     //1: fcTCPIP
            try { m_strDeviceUniqueID                       = oSerInfo.GetString("DeviceUniqueID"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strDeviceUniqueID = ""; bLoadSuccessfull = false; }
            try { m_strDeviceNetwork_MAC_Address            = oSerInfo.GetString("DeviceNetwork_MAC_Address"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strDeviceNetwork_MAC_Address = ""; bLoadSuccessfull = false; }
            try { m_iDeviceNetwork_AddressSettings          = oSerInfo.GetInt32("DeviceNetwork_AddressSettings"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_iDeviceNetwork_AddressSettings = 0; bLoadSuccessfull = false; }   //0: IPV4
            try { m_strDeviceNetwork_Address                = oSerInfo.GetString("DeviceNetwork_Address"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strDeviceNetwork_Address = "192.168.2.10"; bLoadSuccessfull = false; }
            try { m_iDeviceNetwork_DataPort                 = oSerInfo.GetInt32("DeviceNetwork_DataPort"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_iDeviceNetwork_DataPort = 10000; bLoadSuccessfull = false; }
            try { m_iDeviceNetwork_MessagePort              = oSerInfo.GetInt32("DeviceNetwork_MessagePort"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_iDeviceNetwork_MessagePort = 10001; bLoadSuccessfull = false; }
            try { m_strDeviceNetwork_Mask                   = oSerInfo.GetString("DeviceNetwork_Mask"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strDeviceNetwork_Mask = "255.255.0.0"; bLoadSuccessfull = false; }
            try { m_strDeviceNetwork_Gateway                = oSerInfo.GetString("DeviceNetwork_Gateway"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strDeviceNetwork_Gateway = "" ; bLoadSuccessfull = false; }
            try { m_strDeviceNetwork_Search_Address         = oSerInfo.GetString("DeviceNetwork_Search_Address"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strDeviceNetwork_Search_Address = "239.255.2.3"; bLoadSuccessfull = false; }
            try { m_iDeviceNetwork_Search_Port              = oSerInfo.GetInt32("DeviceNetwork_Search_Port");  }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_iDeviceNetwork_Search_Port = 10002; bLoadSuccessfull = false; }
            try { m_iDeviceNetwork_Search_TTL               = oSerInfo.GetInt32("DeviceNetwork_Search_TTL"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_iDeviceNetwork_Search_TTL = 32; bLoadSuccessfull = false; }
            try { m_bUseProxy                               = oSerInfo.GetBoolean("UseProxy"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_bUseProxy = false;  bLoadSuccessfull = false; }
            try { m_iTimeOut                                = oSerInfo.GetInt32("TimeOut"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_iTimeOut = 2000; bLoadSuccessfull = false; }
            // The connectable flag is not read from the stream; it is always set to true on load.
            try { m_bDeviceConnectable                      = true; }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_bDeviceConnectable = true; bLoadSuccessfull = false; }
            try { m_strCompanyDefinedName                   = oSerInfo.GetString("CompanyDefinedName"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strCompanyDefinedName = ""; bLoadSuccessfull = false; }
            try { m_strHardwareVersion                      = oSerInfo.GetString("HardwareVersion"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strHardwareVersion = "" ; bLoadSuccessfull = false; }
            try { m_uiApplicationTypeID                     = oSerInfo.GetUInt32("ApplicationTypeID"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_uiApplicationTypeID = 0; bLoadSuccessfull = false; }  //Device_Application
            try { m_strApplicationTypeName                  = oSerInfo.GetString("ApplicationTypeName"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strApplicationTypeName = ""; bLoadSuccessfull = false; }

            try { m_uiApplicationVersion                     = oSerInfo.GetUInt32("ApplicationVersion"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_uiApplicationVersion = 0; bLoadSuccessfull = false; }  //uint
            try { m_uiRequiredExecutingAssemblyVersion       = oSerInfo.GetUInt32("RequiredExecutingAssemblyVersion"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_uiRequiredExecutingAssemblyVersion = 0; bLoadSuccessfull = false; }  //uint

            try { m_ulNetworkID                             = oSerInfo.GetUInt64("NetworkID"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_ulNetworkID = 0; bLoadSuccessfull = false; }  //ulong
            try { m_strNetworkName                          = oSerInfo.GetString("NetworkName"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strNetworkName = ""; bLoadSuccessfull = false; }
            try { m_strDeviceName                           = oSerInfo.GetString("DeviceName"); }  
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString()); 
                m_strDeviceName = ""; bLoadSuccessfull = false; }

            // Nested objects are read through GetValue. A missing entry yields a fresh parameter
            // list owned by this device, or an empty live list.
            try { m_oDevice_ParameterList                   = (Device_ParameterList)oSerInfo.GetValue("Device_Parameters", typeof(Device_ParameterList)); }
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString());
                m_oDevice_ParameterList = new Device_ParameterList(this); bLoadSuccessfull = false; }
            try { m_oaLive_SequenzDataList = (Device_SequenzDataList)oSerInfo.GetValue("Live_SequenzDataList", typeof(Device_SequenzDataList)); }
            catch(SerializationException oEx) { System.Diagnostics.Trace.WriteLine(oEx.ToString());
                m_oaLive_SequenzDataList = new Device_SequenzDataList(); bLoadSuccessfull = false; }

            return bLoadSuccessfull;
        }
        /// <summary>
        /// Writes every network property under the same keys Deserialize reads, then the parameter
        /// list and the live list. Tag, record list, viewers and runtime status are not written.
        /// </summary>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("NetworkType",                                                    m_iNetworkType);                            //Network type GT_ABT_TCPIP
            oSerInfo.AddValue("DeviceUniqueID",                                                 m_strDeviceUniqueID);                       //DeviceUniqueID specified by Zallevia or Hardware type identifier  
            oSerInfo.AddValue("DeviceNetwork_MAC_Address",                                      m_strDeviceNetwork_MAC_Address);            //MAC Address of device
            oSerInfo.AddValue("DeviceNetwork_AddressSettings",                                  m_iDeviceNetwork_AddressSettings);          //0: IPV4  1: IPV6
            oSerInfo.AddValue("DeviceNetwork_Address",                                          m_strDeviceNetwork_Address);                //Address   
            oSerInfo.AddValue("DeviceNetwork_DataPort",                                         m_iDeviceNetwork_DataPort);                 //DataPort where responses are send to
            oSerInfo.AddValue("DeviceNetwork_MessagePort",                                      m_iDeviceNetwork_MessagePort);              //MessagePort where notifications are send to
            oSerInfo.AddValue("DeviceNetwork_Mask",                                             m_strDeviceNetwork_Mask);                   //Device Mask
            oSerInfo.AddValue("DeviceNetwork_Gateway",                                          m_strDeviceNetwork_Gateway);                //Gateway to other Networks
            oSerInfo.AddValue("DeviceNetwork_Search_Address",                                   m_strDeviceNetwork_Search_Address);         //auto discover multicast address
            oSerInfo.AddValue("DeviceNetwork_Search_Port",                                      m_iDeviceNetwork_Search_Port);              //auto discover port
            oSerInfo.AddValue("DeviceNetwork_Search_TTL",                                       m_iDeviceNetwork_Search_TTL);               //auto discover time to live
            oSerInfo.AddValue("UseProxy",                                                       m_bUseProxy);                               //Use proxy in some networks
            oSerInfo.AddValue("TimeOut",                                                        m_iTimeOut);                                //Timeout
            oSerInfo.AddValue("CompanyDefinedName",                                             m_strCompanyDefinedName);                   //Company defined name
            oSerInfo.AddValue("HardwareVersion",                                                m_strHardwareVersion);                      //Hardware Version
            oSerInfo.AddValue("ApplicationTypeID",                                              m_uiApplicationTypeID);                     //Special Application Type //Device_Application          
            oSerInfo.AddValue("ApplicationTypeName",                                            m_strApplicationTypeName);                  //Application Type Name
            oSerInfo.AddValue("ApplicationVersion",                                             m_uiApplicationVersion);                    //Application Version     //uint Vs96         
            oSerInfo.AddValue("RequiredExecutingAssemblyVersion",                               m_uiRequiredExecutingAssemblyVersion);      //Minimum required Assembly-Version //Vs97      
            oSerInfo.AddValue("NetworkID",                                                      m_ulNetworkID);                             //network ID
            oSerInfo.AddValue("NetworkName",                                                    m_strNetworkName);                          //editable by user Name  (Windows or OS No)
            oSerInfo.AddValue("DeviceName",                                                     m_strDeviceName);                           //editable by user Name  (saved readonly/RAM)

            //Live Streaming Data
            oSerInfo.AddValue("Device_Parameters", m_oDevice_ParameterList);


			// Under the live list's own lock, the list itself is cut down to its first entry
			// before it is written. Serializing therefore also removes every later live entry from
			// memory. An empty list or a single entry is written unchanged.
			lock(m_oaLive_SequenzDataList)
			{
				if( m_oaLive_SequenzDataList.Count>1)
					m_oaLive_SequenzDataList.RemoveRange(1, m_oaLive_SequenzDataList.Count - 1);
				oSerInfo.AddValue("Live_SequenzDataList", m_oaLive_SequenzDataList);
			}

        }
        /// <summary>
        /// ISerializable entry point called by the formatter; it forwards to Serialize.
        /// </summary>
        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }

        #endregion


        #endregion  --------------------------------------









        #region      --   IDevice members   --


        //public bool ModifiedFlag
        public bool ModifiedFlag
        {
            // Folds the child lists into the device flag. If any child reports a change, the
            // device flag latches to true and stays true after the child flags clear, until the
            // setter resets it.
            get 
            {
                bool bModified = false;
                if(m_oDevice_ParameterList != null && m_oDevice_ParameterList.ModifiedFlag)
                    bModified = true;
                if(m_oaLive_SequenzDataList != null && m_oaLive_SequenzDataList.ModifiedFlag)
                    bModified = true;
                if(m_oaRecord_SequenzDataList != null && m_oaRecord_SequenzDataList.ModifiedFlag)
                    bModified = true;
                if(bModified)
                    m_bModifiedFlag = true;
                return m_bModifiedFlag;
            }
            // Setting the flag pushes the same value to the parameter list and both sequence
            // lists, so clearing it here clears every level.
            set 
            {
                m_bModifiedFlag = value;
                if(m_oDevice_ParameterList != null)
                    m_oDevice_ParameterList.ModifiedFlag = value;
                if(m_oaLive_SequenzDataList != null)
                    m_oaLive_SequenzDataList.ModifiedFlag = value;
                if(m_oaRecord_SequenzDataList != null)
                    m_oaRecord_SequenzDataList.ModifiedFlag = value;
            }
        }

        //public bool ChangeDeviceName()
        public bool ChangeDeviceName()
        {
            // Shows the rename dialog modally. Cancel or an empty name returns false without
            // contacting the device.
            Device_ChangeName_Dlg oDlg = new Device_ChangeName_Dlg(this);
            oDlg.m_strDeviceName = m_strDeviceName;
            if(oDlg.ShowDialog() != DialogResult.OK)
                return false;
            if(oDlg.m_strDeviceName.Length <= 0)
                return false;

            try
            {
                // Exceptions from SetDeviceName are wrapped once more in a DeviceException with
                // the same message.
                SetDeviceName(oDlg.m_strDeviceName);
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not send Device name", exp);
            }
            return true;
        }

        //private bool SendDeviceName()
        private bool SendDeviceName()
        {
            // Writes APPDAT and then reads it back, and both must succeed. Network name and device
            // name share this block, so changing either one resends the other's current value.
            bool bret = false;
            try
            {
                if(SendAppDat() && RequestAppDat())
                    bret = true;
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not send Device name", exp);
            }
            return bret;
        }

        //private bool SendNetworkName()
        private bool SendNetworkName()
        {
            // Same APPDAT round trip as SendDeviceName, reported with a network-name error
            // message.
            bool bret = false;
            try
            {
                if(SendAppDat() && RequestAppDat())
                    bret = true;
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not send Network name", exp);
            }
            return bret;
        }

        //protected bool SendAppDat()
        protected bool SendAppDat()
        {
            // Builds the 200-byte APPDAT block: an 8-byte network ID, 64 bytes of network name and
            // 128 bytes of device name, each name zero-padded. BinaryWriter writes the ID in
            // little-endian byte order.
            bool bret = false;
            byte[] baData = new byte[200];
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;
            // The MemoryStream wraps baData directly, so the bytes stay in the array after the
            // writer and stream are closed.
            oMemoryStream = new System.IO.MemoryStream( baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter( oMemoryStream);

            oBinaryWriter.Write(m_ulNetworkID);             //networkid
            // Each char is cast to a byte, keeping only its low 8 bits. A 3-character name gives 3
            // bytes followed by 61 zeros, and characters beyond the 64th are not written.
            for(int i = 0; i < 64; i++)
            {
                //networkname
                if(i < m_strNetworkName.Length)
                    oBinaryWriter.Write((byte)m_strNetworkName[i]);
                else
                    oBinaryWriter.Write((byte)0);
            }
            for(int i = 0; i < 128; i++)
            {
                //devicename
                if(i < m_strDeviceName.Length)
                    oBinaryWriter.Write((byte)m_strDeviceName[i]);
                else
                    oBinaryWriter.Write((byte)0);
            }

            oBinaryWriter.Close();
            oMemoryStream.Close();

            Device_DataPackage oDevice_DataPackage = new Device_DataPackage("APPDAT");
            oDevice_DataPackage.Data = baData;

            try
            {
                // The package is disposed on both paths, and a send exception is wrapped in a
                // DeviceException.
                bret = oDevice_DataPackage.SendPackage(m_oDevice_Communicator);
                oDevice_DataPackage.Dispose();
            }
            catch(Exception exp)
            {
                oDevice_DataPackage.Dispose();
                throw new DeviceException( this, "Could not send APPDAT", exp);
            }
            return bret;
        }

        //protected bool RequestAppDat()
        protected bool RequestAppDat()
        {
            // Requests APPDAT and decodes the same 200-byte layout that SendAppDat writes. It
            // replaces the local network ID, network name and device name, raising the modified
            // flag for each value that differs.
            Device_DataPackage oDevice_DataPackage = new Device_DataPackage("APPDAT");
            bool bret = false;
            try
            {
                bret = oDevice_DataPackage.RequestPackage(m_oDevice_Communicator);
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not Received APPDAT name", exp);
            }
            if(!bret)
                return bret;

            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryReader oBinaryReader = null;
            byte[] baData = oDevice_DataPackage.Data;
            // Replies shorter than 200 bytes are rejected with false before any field changes.
            if(baData.Length < 200)
                return false;

            oMemoryStream = new System.IO.MemoryStream( baData, 0, baData.Length);
            oBinaryReader = new System.IO.BinaryReader( oMemoryStream);

            // Read in little-endian order, matching how SendAppDat writes it.
            ulong ulNewNetworkID = oBinaryReader.ReadUInt64();
            if(m_ulNetworkID != ulNewNetworkID)
                m_bModifiedFlag = true;
            m_ulNetworkID = ulNewNetworkID;

            string strNewNetworkName = "";
            // Zero bytes are skipped rather than ending the string, so every non-zero byte of the
            // 64 is kept and padding never shows up in the name.
            for(int i = 0; i < 64; i++)
            {
                byte bRet = oBinaryReader.ReadByte();
                if(bRet != (byte)0)
                    strNewNetworkName += (char)bRet;
            }
            if(strNewNetworkName != m_strNetworkName)
                m_bModifiedFlag = true;
            m_strNetworkName = strNewNetworkName;

            string strNewDeviceName = "";
            for(int i = 0; i < 128; i++)
            {
                byte bRet = oBinaryReader.ReadByte();
                if(bRet != (byte)0)
                    strNewDeviceName += (char)bRet;
            }
            if(strNewDeviceName != m_strDeviceName)
                m_bModifiedFlag = true;
            m_strDeviceName = strNewDeviceName;

            oBinaryReader.Close();
            oMemoryStream.Close();
            oDevice_DataPackage.Dispose();
            return true;
        }

        //public IDevice_Communicator Device_Communicator
        public IDevice_Communicator Device_Communicator
        {
            get 
            {
                return m_oDevice_Communicator;
            }
        }
        //public ISequenzDataList Live_SequenzDataList
        public ISequenzDataList Live_SequenzDataList
        {
            get 
            {
                return m_oaLive_SequenzDataList;
            }
        }
        /// <summary>
        /// Concrete-typed view of the same live list.
        /// </summary>
        public Device_SequenzDataList Device_Live_SequenzDataList
        {
            get 
            {
                return m_oaLive_SequenzDataList;
            }
        }
        //public ISequenzDataList Record_SequenzDataList
        public ISequenzDataList Record_SequenzDataList
        {
            get 
            {
                return m_oaRecord_SequenzDataList;
            }
        }
        public Device_SequenzDataList Device_Record_SequenzDataList
        {
            get 
            {
                return m_oaRecord_SequenzDataList;
            }
        }


        #region     #interface IDevice_Events
        

        #region  #interface IDevice Events part Live Replay
        //DeviceStatusEventHandler
        private DeviceStatusEventHandler      m_evtDeviceStatusChanged;   //DeviceStatusEventHandler
        //add remove DeviceStatusChanged
        public event DeviceStatusEventHandler DeviceStatusChanged
        {
            add
            {
                m_evtDeviceStatusChanged += value;
            }
            remove
            {
                m_evtDeviceStatusChanged -= value;
            }
        }
        //void DeviceStatusChanged_Raise(Object sender, DeviceStatusEventArgs e)
        public void DeviceStatusChanged_Raise(Object sender, DeviceStatusEventArgs e)
        {
            // Nobody is interested in event ( on context of main thread then )...
            if(m_evtDeviceStatusChanged == null)
                return;

            // Explicitly create the VerbindungModificationEventArgs ...
            if(e == null)
                e = new DeviceStatusEventArgs(this, eDevice_DeviceStatus.NotAvailable, 0 );

            // Raise the event
            m_evtDeviceStatusChanged(sender, e);
        }


        //EventHandler LiveDataReceived
        private EventHandler m_evtLiveDataReceived;   
        //add remove LiveDataReceived
        public event EventHandler LiveDataReceived
        {
            add
            {
                m_evtLiveDataReceived += value;
            }
            remove
            {
                m_evtLiveDataReceived -= value;
            }
        }

        //bool ProcessingLiveData{get;}
        //This drivers property should be equal to all plug_ins.
        #region    //bool ProcessingLiveData {get;}
        //used to block incomming events from calling clr because it waits for clr to return...
        protected byte[] m_baTempLiveData               = null;//temp store for - ByteArray to process in async process  LiveDataReceived_Raise_Worker
        /// <summary>
        /// Sender and data of the message being processed are parked in these fields for the worker
        /// thread. The m_oProcessingLiveData gate keeps them from being overwritten until the
        /// worker finishes.
        /// </summary>
        protected Object m_oTempLiveData_Sender         = null;//temp store for - Sender object ...                            LiveDataReceived_Raise_Worker
        /// <summary>
        /// Created signaled, so the first message passes. WaitOne(0) in LiveDataReceived_Raise
        /// takes it, and only the worker's finally block, or a failed thread start, sets it again.
        /// </summary>
        protected AutoResetEvent m_oProcessingLiveData               = new AutoResetEvent(true);
        /// <summary>
        /// True while a worker is decoding and raising. It is read through ProcessingLiveData under
        /// lock(this).
        /// </summary>
        protected bool m_bProcessingLiveData            = false;

        //Property
        //public bool ProcessingLiveData
        public bool ProcessingLiveData
        {
            get 
            {
				lock(this)
				{
                    return m_bProcessingLiveData;
				}
			}
        }
        

        //public void LiveDataReceived_Raise(Object sender, byte[] baMessageData)
        public void LiveDataReceived_Raise(Object sender, byte[] baMessageData)
        {
            //Call to independant worker thread within ...
			if( m_oProcessingLiveData.WaitOne(0, false) == false)
	            return;
			// The gate is set again on this path, so a null message after a successful WaitOne
			// does not keep later messages out.
			if( baMessageData == null)
			{
				m_oProcessingLiveData.Set();
				return;
			}

	        //wait for worker thread to say hello ...
			try
			{
				// The caller blocks on the started event until the worker has set its processing
				// flag, so ProcessingLiveData already reports true when this method returns.
				m_oTempLiveData_Sender = sender;    //store actual sender reference
		        m_baTempLiveData = baMessageData;   //store actual data reference
		        // A new background thread is started for each accepted message. As a background
		        // thread it does not keep the process alive at exit.
		        Thread childthread = new Thread(new ThreadStart(this.LiveDataReceived_Raise_Worker));
		        childthread.Name = "LiveDataReceived_Raise_Thread";
		        childthread.Priority = ThreadPriority.Normal;
		        childthread.IsBackground = true;
		        childthread.Start();
		        // Waits without a timeout for the worker to signal that it has started.
		        m_oLiveDataReceived_Raise_Worker_Started.WaitOne(); 
			}
			catch
			{
				// If creating or starting the thread fails, the handshake event is reset and the
				// gate reopened, so later messages are accepted again.
				m_oLiveDataReceived_Raise_Worker_Started.Reset();
				m_oProcessingLiveData.Set();
			}
        }
		/// <summary>
		/// Handshake from worker to caller. As an AutoResetEvent, each Set releases exactly one
		/// waiting caller.
		/// </summary>
		private AutoResetEvent m_oLiveDataReceived_Raise_Worker_Started = new  AutoResetEvent(false);
		/// <summary>
		/// Runs on the background thread. It marks processing, releases the caller, decodes the
		/// parked bytes into the live list and raises LiveDataReceived with the parked sender and
		/// null arguments. Its finally block reopens the gate and clears the flag. Errors are
		/// traced, never rethrown.
		/// </summary>
		protected void LiveDataReceived_Raise_Worker()
        {
            lock(this)
			{
                m_bProcessingLiveData = true;
				//Wooho ! First context switch and Changed variable... - LiveDataReceived_Raise -
			}

			//Sag LiveDataReceived_Raise bescheid dass sein METHOD-Scoped Value uebernommen wurde
			m_oLiveDataReceived_Raise_Worker_Started.Set();

            // Event_OnReceivedLiveData_Raise
            try
            {
				//Angekommene KORREKTE Livedaten dekodieren ...
			    if(m_baTempLiveData != null && m_oaLive_SequenzDataList != null)
                    m_oaLive_SequenzDataList.DecodeData( m_baTempLiveData, true);
				// The data reference is dropped after decoding. The sender field stays set until
				// the next accepted message replaces it or Dispose clears it.
				m_baTempLiveData = null;

				// Subscribers run on this worker thread, not on the thread that received the
				// message.
				if( m_evtLiveDataReceived != null)
					m_evtLiveDataReceived(m_oTempLiveData_Sender, null);
            }
            catch(System.Threading.ThreadAbortException eAbort)
            {
                // ResetAbort cancels the automatic re-raise of a thread abort at the end of this
                // catch, so the worker finishes normally.
                System.Threading.Thread.ResetAbort();
                Trace.Write(eAbort.ExceptionState);
            }
		    catch(Exception exp2)
		    {
                System.Diagnostics.Trace.Write("Fehler in LiveDataReceived_Raise_Thread" + exp2);
		    }
			finally
			{
				// The gate is reopened before the processing flag is cleared. For a brief moment a
				// new message can therefore be accepted while ProcessingLiveData still reports
				// true.
				m_oProcessingLiveData.Set();
                //Force UpdateWindow
                lock(this)
                {
                    m_bProcessingLiveData = false;
		            //Second context ending switch and Changed back variable... - LiveDataReceived_Raise - 
                }
			}
        }
        #endregion    //bool ProcessingLiveData {get;}        
        

        //Record Data
        //add remove RecordDataReceived
        private EventHandler  m_evtRecordDataReceived;   //EventHandler
        public event EventHandler RecordDataReceived
        {
            add
            {
                m_evtRecordDataReceived += value;
            }
            remove
            {
                m_evtRecordDataReceived -= value;
            }
        }
        /// <summary>
        /// Runs synchronously on the caller's thread and appends the data to the record list. If
        /// the list reports no data while recording in Live mode, the record is aborted and the
        /// state forced to Ready_NoDataAvailable and Inactive, with every completion flag set. The
        /// event is raised even for a null message.
        /// </summary>
        public void RecordDataReceived_Raise(Object sender, byte[] baMessageData)
        {
            try
            {
					if( baMessageData != null)
					{
						// Record_SequenzDataList is dereferenced directly. Without a record list
						// the call throws and ends up in the catch below.
						bool bDataAvailable = this.Record_SequenzDataList.AppendData(baMessageData);
						if( !bDataAvailable)
						{
							if(RecordMode == eDevice_RecordMode.Live)
							{
								// AbortRecord sends AUTOOF and, when that succeeds, re-evaluates
								// automatic live mode before the local status is overwritten here.
								AbortRecord();
						        lock(this)
						        {
		                            m_eRecordStatus = eDevice_RecordStatus_V0101.Ready_NoDataAvailable;
									m_eRecordMode = eDevice_RecordMode.Inactive;
									m_bRecordStatus_Recorded = true;
									m_bRecordStatus_RecordContinued = false;
									m_bRecordStatus_Stopped = true;
									m_bRecordDownloadData_Ready = true;
									m_bRecordStatus_DataStatusReceived = true;
						        }
							}
						}
					}

		        // An event handler should protect that .NET telegramms
		        // (pump Windows message queue) are discarded.
		        EventHandler handler = m_evtRecordDataReceived;
		        // The delegate is copied first, so a subscriber removed between the check and the
		        // call cannot leave a null delegate to invoke.
		        if (handler != null)
		            handler(sender, null);//only figured for != null handler events ...
            }
		    catch(Exception exp)
		    {
                System.Diagnostics.Trace.Write("Fehler in RecordDataReceived_Raise" + exp);
				// A failure while recording in Live mode ends the record the same way as an
				// exhausted data list. An exception thrown by AbortRecord inside this catch leaves
				// the method.
				if(this.RecordMode == eDevice_RecordMode.Live)
				{
					//Stop auslösen !
					AbortRecord();
			        lock(this)
			        {
		                m_eRecordStatus = eDevice_RecordStatus_V0101.Ready_NoDataAvailable;
						m_eRecordMode = eDevice_RecordMode.Inactive;
						m_bRecordStatus_Recorded = true;
						m_bRecordStatus_RecordContinued = false;
						m_bRecordStatus_Stopped = true;
						m_bRecordDownloadData_Ready = true;
						m_bRecordStatus_DataStatusReceived = true;
			        }
				}
		    }
        }

        #endregion

        #endregion



        #endregion

        #region     #interface IDevice_RecordStatus

        /// <summary>
        /// Record mode and status are written by RecordStatusReceived_Raise and the record
        /// commands. They are read from several threads, always under lock(this).
        /// </summary>
        private eDevice_RecordMode                      m_eRecordMode;
        private eDevice_RecordStatus_V0101              m_eRecordStatus;
        /// <summary>
        /// Memory figures are stored exactly as the device reports them in AUTOST, without unit
        /// conversion.
        /// </summary>
        private int                                     m_iRecordStatus_RecordMem_Used;
        private int                                     m_iRecordStatus_RecordMem_Available;
        /// <summary>
        /// Durations are converted from the device's milliseconds into TimeSpan values when AUTOST
        /// is decoded.
        /// </summary>
        private TimeSpan                                m_oRecordStatus_RecordDuration_Max;
        private TimeSpan                                m_oRecordStatus_RecordDuration_Used;
        private TimeSpan                                m_oRecordStatus_RecordDuration_Available;
        /// <summary>
        /// Progress flags. Each AUTOST status sets them, InitializeRecord clears them, and the
        /// abort and error paths force them. The IsRecord_* methods read them.
        /// </summary>
        protected bool                                  m_bRecordStatus_Initialized;
        protected bool                                  m_bRecordStatus_RecordContinued;
        protected bool                                  m_bRecordStatus_Recorded;
        protected bool                                  m_bRecordStatus_Stopped;
        protected bool                                  m_bRecordStatus_DataStatusReceived;
        /// <summary>
        /// True once a download has finished or none was needed. RecordDownloadData clears it when
        /// it starts a download.
        /// </summary>
        protected bool                                  m_bRecordDownloadData_Ready;

        //public bool RequestRecordStatus()
        public bool RequestRecordStatus()
        {
            // Returns false without a communicator. Otherwise it requests AUTOST synchronously and
            // feeds the reply through RecordStatusReceived_Raise, so a polled status is decoded
            // and announced exactly like a pushed one.
            if(m_oDevice_Communicator == null)
                return false;

            Device_DataPackage oDevice_DataPackage = new Device_DataPackage("AUTOST");

            try
            {
                if(oDevice_DataPackage.RequestPackage(m_oDevice_Communicator) == false)
                {
                    oDevice_DataPackage.Dispose();
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_DataPackage.Dispose();
                throw new DeviceException( this, "Could not get AUTOST Package  Record Status", exp);
            }

            // The package is handed over before disposal. RecordStatusReceived_Raise reads its
            // data synchronously, so disposal waits until that call returns.
            RecordStatusReceived_Raise( this, new MessagePackage_Received_EventArgs( this, oDevice_DataPackage ) );

            oDevice_DataPackage.Dispose();
            return true;
        }
        //public void RecordStatusReceived_Raise(Object sender, MessagePackage_Received_EventArgs e)
        /// <summary>
        /// Applies an AUTOST reply or -MAUTOST message (i32 mode, i32 status, i32 memory used,
        /// i32 memory available, 3 x i64 durations in ms = 40 bytes) and raises
        /// RecordStatusChanged when mode or status changed. Error states of the device become
        /// Ready_NoDataAvailable / Inactive.
        /// </summary>
        public void RecordStatusReceived_Raise(Object sender, MessagePackage_Received_EventArgs e)
        {
            eDevice_RecordMode eOldRecordMode, eNewRecordMode;
            eDevice_RecordStatus_V0101 eOldRecordStatus, eNewRecordStatus;
            lock(this)
            {
                // Old mode and status are snapshotted so that a change can be detected after
                // decoding.
                eOldRecordMode = m_eRecordMode;
                eOldRecordStatus = m_eRecordStatus;
            }

            // Shorter or missing payloads change nothing, so no event is raised and no live
            // restart is queued below.
            if(e != null && e.MessagePackage != null && e.MessagePackage.Data != null && e.MessagePackage.Data.Length >= 40)
            {
                System.IO.BinaryReader oBinaryReader = new System.IO.BinaryReader( new System.IO.MemoryStream( e.MessagePackage.Data, 0, e.MessagePackage.Data.Length));
                int iMode = oBinaryReader.ReadInt32();
                int iStatus = oBinaryReader.ReadInt32();
                lock(this)
                {
                    m_iRecordStatus_RecordMem_Used = oBinaryReader.ReadInt32();
                    m_iRecordStatus_RecordMem_Available = oBinaryReader.ReadInt32();
                    // 10.000 ticks = 1 Millisekunde
                    m_oRecordStatus_RecordDuration_Max = new TimeSpan(oBinaryReader.ReadInt64() * 10000);
                    m_oRecordStatus_RecordDuration_Used = new TimeSpan(oBinaryReader.ReadInt64() * 10000);
                    m_oRecordStatus_RecordDuration_Available = new TimeSpan(oBinaryReader.ReadInt64() * 10000);
                    // Raw integers are cast to the enums without a range check. Statuses without a
                    // case below, such as Downloading or Abort, leave the progress flags
                    // unchanged.
                    m_eRecordMode = (eDevice_RecordMode)iMode;
                    m_eRecordStatus = (eDevice_RecordStatus_V0101)iStatus;

                    switch(m_eRecordStatus)
                    {
                        // Every error state and NotAvailable are folded into Ready_NoDataAvailable
                        // with mode Inactive. In this case the progress flags keep their previous
                        // values.
                        case eDevice_RecordStatus_V0101.Archivating_Error:
                        case eDevice_RecordStatus_V0101.Downloading_Error:
                        case eDevice_RecordStatus_V0101.Stopping_Error:
                        case eDevice_RecordStatus_V0101.RecordCtrl_Recording_Error:
                        case eDevice_RecordStatus_V0101.RecordCtrl_Waiting_Error:
                        case eDevice_RecordStatus_V0101.Initializing_Error:
                        case eDevice_RecordStatus_V0101.Error:
                        case eDevice_RecordStatus_V0101.NotAvailable:
                            m_eRecordStatus = eDevice_RecordStatus_V0101.Ready_NoDataAvailable;
                            m_eRecordMode = eDevice_RecordMode.Inactive;
                            break;
                        case eDevice_RecordStatus_V0101.Ready_NoDataAvailable:
                        case eDevice_RecordStatus_V0101.Ready_DataAvailable:
                            // Argument order of SetRecordStatusFlags: Initialized,
                            // RecordContinued, Recorded, Stopped, DataStatusReceived.
                            SetRecordStatusFlags(true, false, true, true, true);
                            break;
                        case eDevice_RecordStatus_V0101.Initializing:
                            SetRecordStatusFlags(false, false, false, false, false);
                            break;
                        case eDevice_RecordStatus_V0101.Initialized:
                            SetRecordStatusFlags(true, false, false, false, false);
                            break;
                        // waiting / recording keep RecordContinued, so the text for "waiting to
                        // continue after a pause" can be shown
                        case eDevice_RecordStatus_V0101.RecordCtrl_Waiting:
                        case eDevice_RecordStatus_V0101.RecordCtrl_Waited:
                        case eDevice_RecordStatus_V0101.RecordCtrl_Recording:
                            SetRecordStatusFlags(true, m_bRecordStatus_RecordContinued, false, false, false);
                            break;
                        case eDevice_RecordStatus_V0101.RecordCtrl_Recorded:
                        case eDevice_RecordStatus_V0101.Stopping:
                            SetRecordStatusFlags(true, false, true, false, false);
                            break;
                        case eDevice_RecordStatus_V0101.Stopped:
                            SetRecordStatusFlags(true, false, true, true, false);
                            break;
                        case eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued:
                            // A pause sets RecordContinued. The waiting cases above keep it, so a
                            // later Waiting is shown as waiting to continue.
                            SetRecordStatusFlags(true, true, false, false, true);
                            break;
                    }
                }
                oBinaryReader.Close();
            }

            lock(this)
            {
                // Snapshot after decoding, compared with the one taken before to detect the end of
                // a record and any change.
                eNewRecordMode = m_eRecordMode;
                eNewRecordStatus = m_eRecordStatus;
            }
            // Record ended: open views get live frames again. Queued: this may be the message reception
            // thread, which goes on reading while LIVEON waits for the data connection.
            if(eOldRecordMode != eDevice_RecordMode.Inactive && eNewRecordMode == eDevice_RecordMode.Inactive)
                ThreadPool.QueueUserWorkItem(delegate { LiveModeAutomatic_UpdateDevice(); });
            // Copied to a local before the test. Subscribers receive the sender that was passed
            // in, not necessarily this device, and are called only when mode or status actually
            // changed.
            DeviceRecordStatusEventHandler oHandler = m_evtRecordStatusChanged;
            if(oHandler != null && (eOldRecordMode != eNewRecordMode || eOldRecordStatus != eNewRecordStatus))
                oHandler(sender, new DeviceRecordStatus_V0101_EventArgs(this, eNewRecordMode, eNewRecordStatus));
        }
        /// <summary>
        /// Called only inside lock(this) from RecordStatusReceived_Raise; it takes no lock of its
        /// own.
        /// </summary>
        private void SetRecordStatusFlags(bool bInitialized, bool bRecordContinued, bool bRecorded, bool bStopped, bool bDataStatusReceived)
        {
            m_bRecordStatus_Initialized = bInitialized;
            m_bRecordStatus_RecordContinued = bRecordContinued;
            m_bRecordStatus_Recorded = bRecorded;
            m_bRecordStatus_Stopped = bStopped;
            m_bRecordStatus_DataStatusReceived = bDataStatusReceived;
        }

        //public event DeviceRecordStatusEventHandler RecordStatusChanged
        private DeviceRecordStatusEventHandler m_evtRecordStatusChanged;
        public event DeviceRecordStatusEventHandler RecordStatusChanged
        {
            add
            {
                m_evtRecordStatusChanged += value;
            }
            remove
            {
                m_evtRecordStatusChanged -= value;
            }
        }

        //eDevice_RecordMode RecordMode
        public eDevice_RecordMode RecordMode
        {
            get 
            {
				eDevice_RecordMode eCopyOfRecordMode;
				lock(this)
				{
                    eCopyOfRecordMode = m_eRecordMode;
				}
                return eCopyOfRecordMode;
            }
        }
        //string RecordMode_GetString(eDevice_RecordMode eRecordMode)
        public string RecordMode_GetString(eDevice_RecordMode eRecordMode)
        {
            // Starts from the translated unknown text, so a mode without a case keeps it. Each
            // case looks up a translation key, with the German text as fallback.
            string strRecordMode = Translate("eDevice_RecordMode.Unknown", "Modus unbekannt");

            switch( eRecordMode)
            {
				case eDevice_RecordMode.Inactive :
                    strRecordMode = Translate("eDevice_RecordMode.Inactive", "Inaktiv");
                    break;
				case eDevice_RecordMode.Auto :
                    strRecordMode = Translate("eDevice_RecordMode.Auto", "Gesteuert");
                    break;
                case eDevice_RecordMode.Immediate:
                    strRecordMode = Translate("eDevice_RecordMode.Immediate", "Sofort");
                    break;
                case eDevice_RecordMode.Live:
                    strRecordMode = Translate("eDevice_RecordMode.Live", "Live");
                    break;
            }
            return strRecordMode;
        }

		//eDevice_RecordStatus RecordStatus
		public eDevice_RecordStatus RecordStatus
		{
			get 
			{
                // Reads the V0101 status under lock and maps it to the older enum.
                // Ready_DataAvailable is mapped by name, every other value by numeric cast, which
                // carries the integer over unchanged.
                Trace.WriteLine("Depercated Device-Interface Function was called !");

				eDevice_RecordStatus_V0101 eCopyOfRecordStatus;
				lock(this)
				{
                    eCopyOfRecordStatus = m_eRecordStatus;
				}
				if( eCopyOfRecordStatus == eDevice_RecordStatus_V0101.Ready_DataAvailable)
				{
                    //Vs5 abstraction...
                    return eDevice_RecordStatus.Ready_DataAvailable;  
				}
                return (eDevice_RecordStatus)eCopyOfRecordStatus;
			}
		}

		//eDevice_RecordStatus_V0101 RecordStatus_V0101
		public eDevice_RecordStatus_V0101 RecordStatus_V0101
		{
			get 
			{
				eDevice_RecordStatus_V0101 eCopyOfRecordStatus;
				lock(this)
				{
                    eCopyOfRecordStatus = m_eRecordStatus;
				}
				return eCopyOfRecordStatus;
			}
		}

		//public string RecordStatus_GetString(eDevice_RecordStatus eRecordStatus)
		public string RecordStatus_GetString(eDevice_RecordStatus eRecordStatus)
		{
            Trace.WriteLine("Deperacted Device-Interface Function was called !");
            // Converts by numeric value into the V0101 overload.
            return RecordStatus_GetString((eDevice_RecordStatus_V0101)eRecordStatus);
		}
		//public string RecordStatus_GetString(eDevice_RecordStatus_V0101 eRecordStatus_V0101)
		public string RecordStatus_GetString(eDevice_RecordStatus_V0101 eRecordStatus_V0101)
		{
            // Unhandled values, including Abort, return the translated unknown-status text.
            string strRecordStatus = Translate("eDevice_RecordStatus.Unknown", "Status unbekannt");

			switch( eRecordStatus_V0101)
			{
		        case eDevice_RecordStatus_V0101.Archivating_Error:
		            strRecordStatus = Translate("eDevice_RecordStatus.Archivating_Error", "Fehler bei 'Aufnahme wird archiviert'");
		            break;
		        case eDevice_RecordStatus_V0101.Downloading_Error:
		            strRecordStatus = Translate("eDevice_RecordStatus.Downloading_Error", "Fehler bei 'Aufnahme wird übertragen'");
		            break;
		        case eDevice_RecordStatus_V0101.Stopping_Error:
		            strRecordStatus = Translate("eDevice_RecordStatus.Stopping_Error", "Fehler bei 'Aufnahme wird abgeschlossen'");
		            break;
		        case eDevice_RecordStatus_V0101.RecordCtrl_Recording_Error:
		            strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_Recording_Error", "Fehler bei 'Aufnahme'");
		            break;
		        case eDevice_RecordStatus_V0101.RecordCtrl_Waiting_Error:
		            strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_Waiting_Error", "Fehler bei 'Aufnahme wartend'");
		            break;
		        case eDevice_RecordStatus_V0101.Initializing_Error:
		            strRecordStatus = Translate("eDevice_RecordStatus.Initializing_Error", "Fehler bei 'Initialisierung'");
		            break;
		        case eDevice_RecordStatus_V0101.Error:
		            strRecordStatus = Translate("eDevice_RecordStatus.Error", "Fehler");
		            break;
		        case eDevice_RecordStatus_V0101.NotAvailable:
		            strRecordStatus = Translate("eDevice_RecordStatus.NotAvailable", "Status nicht verfügbar");
		            break;
		        case eDevice_RecordStatus_V0101.Ready_NoDataAvailable:
		            strRecordStatus = Translate("eDevice_RecordStatus.Ready_NoDataAvailable", "Bereit (keine Aufnahme verfügbar)");
		            break;
		        case eDevice_RecordStatus_V0101.Ready_DataAvailable:
		            strRecordStatus = Translate("eDevice_RecordStatus.Ready_DataAvailable", "Bereit (Aufnahme verfügbar)");
		            break;
		        case eDevice_RecordStatus_V0101.Initializing:
		            strRecordStatus = Translate("eDevice_RecordStatus.Initializing", "Initialisierung...");
		            break;
		        case eDevice_RecordStatus_V0101.Initialized:
		            strRecordStatus = Translate("eDevice_RecordStatus.Initialized", "Initialisiert");
		            break;
		        case eDevice_RecordStatus_V0101.RecordCtrl_Waiting:
		            // The waiting text depends on the current RecordContinued flag, not only on
		            // the argument, so the same argument can yield different text as a record
		            // proceeds.
		            if( this.IsRecord_Continued())
		            {
		                strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_WaitingContinued", "Aufnahme wartend auf Fortsetzung nach Pause...");
		            }
		            else
		            {
		                strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_Waiting", "Aufnahme wartend...");
		            }
		            break;
		        case eDevice_RecordStatus_V0101.RecordCtrl_Waited:
		            strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_Waited", "Aufnahme wartend beendet");
		            break;
		        case eDevice_RecordStatus_V0101.RecordCtrl_Recording:
		            strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_Recording", "Aufnahme...");
		            break;
		        case eDevice_RecordStatus_V0101.RecordCtrl_Recorded:
		            strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_Recorded", "Aufnahme beendet");
		            break;
		        case eDevice_RecordStatus_V0101.Stopping:
		            strRecordStatus = Translate("eDevice_RecordStatus.Stopping", "Aufnahme wird abgeschlossen...");
		            break;
		        case eDevice_RecordStatus_V0101.Stopped:
		            strRecordStatus = Translate("eDevice_RecordStatus.Stopped", "Aufnahme abgeschlossen");
		            break;
		        case eDevice_RecordStatus_V0101.Downloading:
		            strRecordStatus = Translate("eDevice_RecordStatus.Downloading", "Aufnahme wird übertragen...");
		            break;
		        case eDevice_RecordStatus_V0101.Downloaded:
		            strRecordStatus = Translate("eDevice_RecordStatus.Downloaded", "Aufnahme übertragen");
		            break;
		        case eDevice_RecordStatus_V0101.Archivating:
		            strRecordStatus = Translate("eDevice_RecordStatus.Archivating", "Aufnahme wird archiviert...");
		            break;
		        case eDevice_RecordStatus_V0101.Archivated:
		            strRecordStatus = Translate("eDevice_RecordStatus.Archivated", "Aufnahme archiviert");
		            break;
				case eDevice_RecordStatus_V0101.Abort:
					break;
				case eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued:
		            strRecordStatus = Translate("eDevice_RecordStatus.RecordCtrl_Pausing", "Aufnahme pausiert...");
		            break;
            }
            return strRecordStatus;
        }

        //int RecordStatus_RecordMem_Used {get;}
        public int RecordStatus_RecordMem_Used
        {
            get
            {
                return m_iRecordStatus_RecordMem_Used;
            }
        }

        //int RecordStatus_RecordMem_Available {get;}
        public int RecordStatus_RecordMem_Available
        {
            get
            {
                return m_iRecordStatus_RecordMem_Available;
            }
        }

        //TimeSpan RecordStatus_RecordDuration_Max {get;}
        public TimeSpan RecordStatus_RecordDuration_Max
        {
            get
            {
                return m_oRecordStatus_RecordDuration_Max;
            }
        }

        //TimeSpan RecordStatus_RecordDuration_Used {get;}
        public TimeSpan RecordStatus_RecordDuration_Used
        {
            get
            {
                return m_oRecordStatus_RecordDuration_Used;
            }
        }

        //TimeSpan RecordStatus_RecordDuration_Available {get;}
        public TimeSpan RecordStatus_RecordDuration_Available
        {
            get
            {
                return m_oRecordStatus_RecordDuration_Available;
            }
        }

        //flags are invalid - changing PlayStatus also resets the recordstatus flags - they are not synchronised anymore with the returning device few msec later...
        //bool IsRecord_Initialized();
        public bool IsRecord_Initialized()
        {
            return m_bRecordStatus_Initialized;
        }
        //bool InitializeRecord(eDevice_RecordMode eRecordMode);
        #region      --   public bool InitializeRecord(eDevice_RecordMode eRecordMode);   --
        public bool InitializeRecord(eDevice_RecordMode eRecordMode, IPAddress oIPAddressTimeMaster)
        {
            // Clears the progress flags, then sends AUTOIN with a 52-byte block: the mode (4
            // bytes), local time as seven int32 values (28 bytes) and the time master's address in
            // a 20-byte slot. With no communicator, or when the send is refused, the status
            // becomes Error and false is returned. Exceptions come back wrapped twice.
            Trace.WriteLine("§§§ -CAUTOIN: InitializeRecord for mode = " + eRecordMode + " for " + DeviceName);
            try
            {
                //reset seitengesteuert
                lock(this)
                {
					m_bRecordStatus_Initialized = false;
					m_bRecordStatus_Recorded = false;
					m_bRecordStatus_RecordContinued = false;
					m_bRecordStatus_Stopped = false;
                    m_bRecordDownloadData_Ready = false;
					m_bRecordStatus_DataStatusReceived = false; //not required immediate returning notify
                }

                if(m_oDevice_Communicator == null)
                {
                    lock(this)
					{
		                m_eRecordStatus = eDevice_RecordStatus_V0101.Error;
					}
                    return false;
                }

                //Data construction
                byte[] baData = new byte[52];
                System.IO.MemoryStream oMemoryStream = null;
                System.IO.BinaryWriter oBinaryWriter = null;
                oMemoryStream = new System.IO.MemoryStream( baData, 0, baData.Length);
                oBinaryWriter = new System.IO.BinaryWriter( oMemoryStream);
        
                //4 Mode
                int iDevice_RecordMode = 0; //eDevice_RecordMode eRecordMode
                // Mode values on the wire: Inactive -1, Auto 0, Immediate 1, Live 2. A value
                // without a case is sent as 0, the same as Auto.
                switch(eRecordMode)
                {
                    case eDevice_RecordMode.Inactive:    iDevice_RecordMode = -1; break;
                    case eDevice_RecordMode.Auto:        iDevice_RecordMode = 0; break;
                    case eDevice_RecordMode.Immediate:   iDevice_RecordMode = 1; break;
                    case eDevice_RecordMode.Live:        iDevice_RecordMode = 2; break;
                }
                oBinaryWriter.Write(iDevice_RecordMode);

                //48 Device Time
                DateTime bdate = System.DateTime.Now;
                // The millisecond part is multiplied by 1000, so 250 ms is sent as 250000.
                // Seconds, minutes, hours, day, month and year follow unscaled.
                oBinaryWriter.Write(bdate.Millisecond*1000);
                oBinaryWriter.Write(bdate.Second);
                oBinaryWriter.Write(bdate.Minute);
                oBinaryWriter.Write(bdate.Hour);
                oBinaryWriter.Write(bdate.Day);
                oBinaryWriter.Write(bdate.Month);
                oBinaryWriter.Write(bdate.Year);

                //IP-Address
                Byte[] baAddr = oIPAddressTimeMaster.GetAddressBytes();
                // IPv4 fills the first 4 bytes of the slot and IPv6 the last 16. Any other length
                // writes nothing and leaves the 20 bytes zero as allocated. A null time master
                // throws, and the outer catch wraps that.
                if(baAddr.Length == 4)  //IPV4 Network
                {
                    for(int i = 0; i < 4; i++)
                    {
                        if(i < baAddr.Length)
                            oBinaryWriter.Write(baAddr[i]);
                        else
                            oBinaryWriter.Write((byte)0);
                    }
                    for(int i = 0; i < 16; i++)
                    {
                        oBinaryWriter.Write((byte)0);
                    }
                }
                else if(baAddr.Length == 16)    //IPV6 Network
                {
                    for(int i = 0; i < 4; i++)
                    {
                        oBinaryWriter.Write((byte)0);
                    }
                    for(int i = 0; i < 16; i++)
                    {
                        if(i < baAddr.Length)
                            oBinaryWriter.Write(baAddr[i]);
                        else
                            oBinaryWriter.Write((byte)0);
                    }
                }


                oBinaryWriter.Close();
                oMemoryStream.Close();

                Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("AUTOIN");

                try
                {
                    oDevice_CommandPackage.Data = baData;
                    // The package is disposed right after sending, on both the success and the
                    // exception path.
                    bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                    oDevice_CommandPackage.Dispose();
                    oDevice_CommandPackage = null;
                    if(!bret)
                    {
                        lock(this)
						{
		                    m_eRecordStatus = eDevice_RecordStatus_V0101.Error;
						}
                        return false;
                    }
                }
                catch(Exception exp)
                {
                    oDevice_CommandPackage.Dispose();
                    oDevice_CommandPackage = null;
                    throw new DeviceException( this, "Could not initialize Auto Mode", exp);
                }

                return true;
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not Initialize Auto Record", exp);
            }
        }
        #endregion

        //bool StartRecord(eDevice_RecordMode eRecordMode);
        #region      --   public bool StartRecord(eDevice_RecordMode eRecordMode);   --
        public bool StartRecord(eDevice_RecordMode eRecordMode)
        {
            // Sends AUTOON with no payload; the resulting recording state is learned later from
            // AUTOST. A missing communicator or a refused send sets the status to Error and
            // returns false.
            Trace.WriteLine("§§§ -CAUTOON: StartRecord for mode = " + eRecordMode + " for " + DeviceName);
            try
            {
                if(m_oDevice_Communicator == null)
                {
                    lock(this)
					{
		                m_eRecordStatus = eDevice_RecordStatus_V0101.Error;
					}
                    return false;
                }

                Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("AUTOON");

                try
                {
                    bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                    oDevice_CommandPackage.Dispose();
                    oDevice_CommandPackage = null;
                    if(!bret)
                    {
                        lock(this)
						{
		                    m_eRecordStatus = eDevice_RecordStatus_V0101.Error;
						}
                        return false;
                    }
                }
                catch(Exception exp)
                {
                    oDevice_CommandPackage.Dispose();
                    oDevice_CommandPackage = null;
                    throw new DeviceException( this, "Could not start Auto Mode", exp);
                }

                return true;
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not Start Auto Record", exp);
            }
        }
        #endregion


        //bool IsRecord_Continued();
        #region      --   public bool IsRecord_Continued();   --
        public bool IsRecord_Continued()
        {
            bool bReturn;
            lock(this)
            {
                // Flag reads take lock(this), so they never see a value half-written by
                // RecordStatusReceived_Raise.
                bReturn = m_bRecordStatus_RecordContinued;
            }
            return bReturn;
        }
        #endregion
        //bool IsRecord_Recorded();
        #region      --   public bool IsRecord_Recorded();   --
        public bool IsRecord_Recorded()
        {
            bool bReturn;
            lock(this)
            {
                bReturn = m_bRecordStatus_Recorded;
            }
            return bReturn;
        }
        #endregion
        //bool IsRecord_Stopped();
        #region      --   public bool IsRecord_Stopped();   --
        public bool IsRecord_Stopped()
        {
            bool bReturn;
            lock(this)
            {
                bReturn = m_bRecordStatus_Stopped;
            }
            return bReturn;
        }
        #endregion
        //bool IsRecord_DataStatusReceived();
        #region      --   public bool IsRecordDataStatusReceived();   --
        public bool IsRecord_DataStatusReceived()
        {
            bool bReturn;
            lock(this)
            {
                bReturn = m_bRecordStatus_DataStatusReceived;
            }
            return bReturn;
        }
        #endregion
        //bool IsDownloadData_Ready();
        #region      --   public bool IsRecordDownloadData_Ready ();   --
        public bool IsRecordDownloadData_Ready()
        {
            bool bReturn;
            lock(this)
            {
                bReturn = m_bRecordDownloadData_Ready;
            }
            return bReturn;
        }
        #endregion

        //bool AbortRecord();
        #region      --   public bool AbortRecord();   --
        public bool AbortRecord()
        {
            // Sends AUTOOF. With no communicator or a refused send the status becomes
            // Stopping_Error and false is returned. An exception additionally marks the record as
            // stopped, downloaded and answered, so waiting callers stop waiting, and then throws.
            Trace.WriteLine("§§§ -CAUTOOF: AbortRecord of " + DeviceName);
            if(m_oDevice_Communicator == null)
            {
                lock(this)
				{
		            m_eRecordStatus = eDevice_RecordStatus_V0101.Stopping_Error;
				}
                return false;
            }

            Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("AUTOOF");

            try
            {
                bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                if(!bret)
                {
                    lock(this)
					{
		                m_eRecordStatus = eDevice_RecordStatus_V0101.Stopping_Error;
						m_bRecordStatus_RecordContinued = false;
						m_bRecordStatus_Recorded = true;
					}
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                lock(this)
				{
		            m_eRecordStatus = eDevice_RecordStatus_V0101.Stopping_Error;
					m_bRecordStatus_RecordContinued = false;
					m_bRecordStatus_Recorded = true;
					m_bRecordStatus_Stopped = true;
					m_bRecordDownloadData_Ready = true;
					m_bRecordStatus_DataStatusReceived = true;
				}
                throw new DeviceException( this, "Could not stop Auto Mode", exp);
            }

            // Automatic live mode is re-evaluated after a successful stop. LIVEON is only sent
            // once the record mode has become Inactive.
            LiveModeAutomatic_UpdateDevice();

            return true;
        }
        #endregion

        //bool RecordDownloadData();
        #region      --   public bool RecordDownloadData();   --
        public bool RecordDownloadData()
        {
			// Starts an asynchronous AUTODT download only when the status is Ready_DataAvailable.
			// In any other state it marks the download as ready and returns true at once. When a
			// download starts, the ready flag stays false until AutoDownloadData_Ready_Raise runs.
			Trace.WriteLine("§§§ -UAUTODT: RecordDownloadData from " + DeviceName);
            Device_DataPackage oDevice_DataPackage;

            //only download data
            if(RecordStatus_V0101 != eDevice_RecordStatus_V0101.Ready_DataAvailable)
            {
                lock(this)
                {    
                    m_bRecordDownloadData_Ready = true;
                }
                return true;
            }


            lock(this)    
            {
                // Cleared under the lock before the request, so a caller polling
                // IsRecordDownloadData_Ready keeps waiting until the completion handler sets it.
                m_bRecordDownloadData_Ready = false;
            }

            if(m_oDevice_Communicator == null)
            {
                lock(this)
				{
		            m_eRecordStatus = eDevice_RecordStatus_V0101.Downloading_Error;
				}
                return false;
            }

            oDevice_DataPackage = new Device_DataPackage("AUTODT");

            // The handler is attached before the request so an early completion is not missed.
            // Each failure path detaches it with an equal delegate, which removes the same method.
            oDevice_DataPackage.RequestPackageAsync_Ready +=new RequestPackageAsync_ReadyEventHandler(this.AutoDownloadData_Ready_Raise);

            try
            {
                if(oDevice_DataPackage.RequestPackageAsync( m_oDevice_Communicator)==false)
                {
                    oDevice_DataPackage.RequestPackageAsync_Ready -= new RequestPackageAsync_ReadyEventHandler(this.AutoDownloadData_Ready_Raise);

                    oDevice_DataPackage.Dispose();
                    lock(this)
					{
		                m_eRecordStatus = eDevice_RecordStatus_V0101.Downloading_Error;
					}
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_DataPackage.RequestPackageAsync_Ready -= new RequestPackageAsync_ReadyEventHandler(this.AutoDownloadData_Ready_Raise);

                oDevice_DataPackage.Dispose();
                lock(this)
				{
		            m_eRecordStatus = eDevice_RecordStatus_V0101.Downloading_Error;

				}
                throw new DeviceException( this, "Could not start downloading Record Data", exp);
            }

			//Wait for Event to close !
            return true;
        }
        #endregion
        //bool RecordToFile_Enable 
        protected bool m_bRecordToFile_Enable = false;
        #region      --   public bool RecordToFile_Enable { get; }   --
        /// <summary>
        /// Chooses where AutoDownloadData_Ready_Raise puts downloaded data: into the record list
        /// when false, into a new file when true.
        /// </summary>
        public bool RecordToFile_Enable
        {
            get
            {
                return m_bRecordToFile_Enable;
            }
            set
            {
                m_bRecordToFile_Enable = value;
            }
        }
        #endregion
        //string RecordToFile_Path
        protected string m_strRecordToFile_Path = "";
        #region      --   public string RecordToFile_Path { get; }   --
        /// <summary>
        /// Used as a plain string prefix of the file name with no separator inserted, so a
        /// directory path needs its own trailing backslash.
        /// </summary>
        public string RecordToFile_Path
        {
            get
            {
                return m_strRecordToFile_Path;
            }
            set
            {
                m_strRecordToFile_Path = value;
            }
        }
        #endregion



        #region      --   public event RequestPackageAsync_ReadyEventHandler RecordDownloadData_Ready   --
        private RequestPackageAsync_ReadyEventHandler m_evtRecordDownloadData_Ready;
        public event RequestPackageAsync_ReadyEventHandler RecordDownloadData_Ready
        {
            add
            {
                m_evtRecordDownloadData_Ready += value;
            }
            remove
            {
                m_evtRecordDownloadData_Ready -= value;
            }
        }
        #endregion
        #region      --   public void AutoDownloadData_Ready_Raise(...)   --
        /// <summary>
        /// Completion handler for AUTODT. It stores the data, sets the ready flag, raises
        /// RecordDownloadData_Ready with the possibly replaced arguments, re-evaluates automatic
        /// live mode, and finally detaches from and disposes the package. A null argument is turned
        /// into a failure result.
        /// </summary>
        public void AutoDownloadData_Ready_Raise(Object oDevice_DataPackageSender, RequestPackageAsync_Ready_EventArgs oAsync_Received_EventArgs)
        {
            //copy Auto-Download-Data to SequenzData or file ...
            if(oAsync_Received_EventArgs != null)
            {
                // Unsuccessful results are passed on unchanged, with nothing stored.
                if(oAsync_Received_EventArgs.Success)
                    if( RecordToFile_Enable == false)
                    {
						// A null payload or a missing record list skips storing but still reports
						// the original success to subscribers.
						if(oAsync_Received_EventArgs.ReceivedData != null && m_oaRecord_SequenzDataList != null)
							m_oaRecord_SequenzDataList.AppendData(oAsync_Received_EventArgs.ReceivedData);
                    }
                    else
                    {
                        try
                        {
                            //Save Filename: {MAC} {Timestamp}_{Counter}.sbor

                            //Timestamp
                            string strFileName = DeviceNetwork_MAC_Address + " " + @System.DateTime.Now.ToString();

                            //Erlaubte Zeichen ermitteln
                            strFileName = strFileName.Replace(":","-");
                            // DateTime.Now.ToString() is culture dependent. Colons become dashes,
                            // and path and wildcard characters become underscores, so the text can
                            // serve as a file name.
                            strFileName = strFileName.Replace("\\","_");
                            strFileName = strFileName.Replace("/","_");
                            strFileName = strFileName.Replace("*","_");
                            strFileName = strFileName.Replace("?","_");

                            // The configured path is prepended exactly as stored.
                            string strPath = m_strRecordToFile_Path + strFileName;
                            if(strPath.Length > 0)
                            {
                                FileInfo oFileTest = null;
                                int counter = 0;
                                // Probes name_0.sbor, name_1.sbor and so on, and uses the first
                                // name that does not exist. With _0 and _1 present, the data goes
                                // to _2.
                                do
                                {
                                    oFileTest = new FileInfo(strPath + "_" +  counter.ToString() + ".sbor");
                                    counter++;
                                } while(oFileTest.Exists == true);

                                System.IO.FileStream oMyFileReadStream;
                                // The whole payload is written in one call, flushed and closed.
                                // Other readers may open the file meanwhile.
                                oMyFileReadStream = oFileTest.Open(System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                                oMyFileReadStream.Write( oAsync_Received_EventArgs.ReceivedData, 0, oAsync_Received_EventArgs.ReceivedData.Length);
                                oMyFileReadStream.Flush();
                                oMyFileReadStream.Close();
                                oMyFileReadStream = null;
                                oFileTest = null;
                            }
                        }
                        catch(System.IO.IOException exio)
                        {
                            // A write failure replaces the arguments with a failure result, so
                            // subscribers learn that the data was not saved.
                            System.Diagnostics.Trace.WriteLine(exio.ToString());
                            //Data was NOT writed to file
                            oAsync_Received_EventArgs = new RequestPackageAsync_Ready_EventArgs( false, null);
                        }
                        catch(Exception exanyio)
                        {
                            System.Diagnostics.Trace.WriteLine(exanyio.ToString());
                            //Data was NOT writed to file
                            oAsync_Received_EventArgs = new RequestPackageAsync_Ready_EventArgs( false, null);
                        }
                    }
            }
            else
                oAsync_Received_EventArgs = new RequestPackageAsync_Ready_EventArgs( false, null);


            // Set before the event, so handlers that check IsRecordDownloadData_Ready already see
            // true.
            lock(this)    
            {
                m_bRecordDownloadData_Ready = true;
            }
            if( m_evtRecordDownloadData_Ready != null)
            {
                m_evtRecordDownloadData_Ready(this, oAsync_Received_EventArgs);
            }

            LiveModeAutomatic_UpdateDevice();


            // The package is found through the sender argument, detached and disposed. On success,
            // this is the only place where the package created in RecordDownloadData is released.
            Device_DataPackage oDevice_DataPackage = oDevice_DataPackageSender as Device_DataPackage;
            if(oDevice_DataPackage != null)
            {
                oDevice_DataPackage.RequestPackageAsync_Ready -= new RequestPackageAsync_ReadyEventHandler(this.AutoDownloadData_Ready_Raise);
                oDevice_DataPackage.Dispose();
            }
            oDevice_DataPackage = null;
            GC.Collect();
        }
        #endregion

        #endregion



        #region      --   Controls   --
        //public Control GetNewPropertyCtrl()
        public Control GetNewPropertyCtrl()
        {
            // Each factory creates a new control bound to this device and registers it with the
            // help host when one is set.
            Control oCtrl = new Device_PropertyCtrl(this);
            AddHelpSupport(oCtrl);
            return oCtrl;
        }
        //public Control GetNewLiveCtrl()
        public Control GetNewLiveCtrl()
        {
            Control oCtrl = new Device_LiveCtrl(this);
            AddHelpSupport(oCtrl);
            return oCtrl;
        }
        //public Control GetNewPlayCtrl()
        public Control GetNewPlayCtrl()
        {
            Control oCtrl = new Device_PlayerCtrl(this);
            AddHelpSupport(oCtrl);
            return oCtrl;
        }
        //public Control GetNewExportCtrl()
        public Control GetNewExportCtrl()
        {
            Control oCtrl = new Device_ExportCtrl(this);
            AddHelpSupport(oCtrl);
            return oCtrl;
        }
        //public Control GetNewRecordCtrl()
        public Control GetNewRecordCtrl()
        {
            Control oCtrl = new Device_RecordCtrl(this);
            AddHelpSupport(oCtrl);
            return oCtrl;
        }
        #endregion








        #region     #interface IDevice_LiveStatus

        /// <summary>
        /// Live status records what was last sent, LIVEON or LIVEOF; it is not a device report.
        /// </summary>
        protected eDevice_LiveStatus                    m_eLiveStatus;
        protected eDevice_LiveMode                      m_eLiveMode;
        /// <summary>
        /// Viewer registry for automatic live mode. Entries are compared by Equals and duplicates
        /// are ignored. It is null after Dispose, which turns the viewer methods into no-ops.
        /// </summary>
        protected ArrayList                             m_oaLiveViewerObjects;

        //protected bool HandleLiveMode(eDevice_LiveStatus eSetLiveStatus)
        protected bool HandleLiveMode(eDevice_LiveStatus eSetLiveStatus)
        {
            // Offline: live is recorded as Off and success is reported without sending anything.
            if(!DeviceOnline)
            {
                lock(this)
                {
                    m_eLiveStatus = eDevice_LiveStatus.Off;
                }
                return true;
            }

            eDevice_RecordMode eCopyOfRecordMode;
            eDevice_LiveMode eCopyOfLiveMode;
            eDevice_LiveStatus eCopyOfLiveStatus;
            // State is copied under lock and commands are sent outside it, so a slow send does not
            // block threads that read status.
            lock(this)
            {
                eCopyOfRecordMode = m_eRecordMode;
                eCopyOfLiveMode = m_eLiveMode;
                eCopyOfLiveStatus = m_eLiveStatus;
            }

            // Permanent mode turns live on when asked; automatic mode turns it on only while at least
            // one viewer is registered.
            if( (eSetLiveStatus == eDevice_LiveStatus.On && eCopyOfLiveMode == eDevice_LiveMode.Permanent)
                    || (eSetLiveStatus == eDevice_LiveStatus.On && eCopyOfLiveMode == eDevice_LiveMode.Automatic && LiveModeAutomatic_ViewerCount > 0) )
            {
                // LIVEON is sent only from Off and only while no record is active. A request while
                // recording, or while already On, changes nothing and returns true.
                if(eCopyOfLiveStatus == eDevice_LiveStatus.Off && eCopyOfRecordMode == eDevice_RecordMode.Inactive)
                {
                    Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("LIVEON");
                    try
                    {
                        bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                        oDevice_CommandPackage.Dispose();
                        oDevice_CommandPackage = null;
                        // A refused LIVEON leaves the status Off and returns false; an exception
                        // does the same and then throws.
                        if(!bret)
                        {
                            Trace.Write("bStartLive: Device oCLIVEON.bSendPackage return false !\r\n");
                            lock(this)
                            {
                                m_eLiveStatus = eDevice_LiveStatus.Off;
                            }
                            return false;
                        }
                    }
                    catch(Exception exp)
                    {
                        oDevice_CommandPackage.Dispose();
                        oDevice_CommandPackage = null;
                        lock(this)
                        {
                            m_eLiveStatus = eDevice_LiveStatus.Off;
                        }
                        throw new DeviceException( this, "Could not start Live Mode", exp);
                    }
                    lock(this)
                    {
                        // On is recorded only after LIVEON was accepted.
                        m_eLiveStatus = eDevice_LiveStatus.On;
                    }
                }
            }
            else if(eSetLiveStatus == eDevice_LiveStatus.Off && eCopyOfLiveStatus == eDevice_LiveStatus.On && eCopyOfRecordMode == eDevice_RecordMode.Inactive)
            {
                // LIVEOF is sent only when live is On and no record is active. A refused LIVEOF
                // keeps the status On, while an exception sets it Off before throwing.
                Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("LIVEOF");
                try
                {
                    bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                    oDevice_CommandPackage.Dispose();
                    oDevice_CommandPackage = null;
                    if(!bret)
                    {
                        lock(this)
                        {
                            m_eLiveStatus = eDevice_LiveStatus.On;
                        }
                        return false;
                    }
                }
                catch(Exception exp)
                {
                    oDevice_CommandPackage.Dispose();
                    oDevice_CommandPackage = null;
                    lock(this)
                    {
                        m_eLiveStatus = eDevice_LiveStatus.Off;
                    }
                    throw new DeviceException( this, "Could not stop Live Mode", exp);
                }
                lock(this)
                {
                    m_eLiveStatus = eDevice_LiveStatus.Off;
                }
            }
            // Requests that match neither branch, such as On in automatic mode with no viewers,
            // return true without sending a command.
            return true;
        }

        //public eDevice_LiveStatus LiveStatus
        public eDevice_LiveStatus LiveStatus
        {
            get
            {
                eDevice_LiveStatus eCopyOfLiveStatus;
                lock(this)
                {
                    eCopyOfLiveStatus = m_eLiveStatus;
                }
                return eCopyOfLiveStatus;
            }
        }

        //public eDevice_LiveMode LiveMode
        public eDevice_LiveMode LiveMode
        {
            get
            {
                eDevice_LiveMode eCopyOfLiveMode;
                lock(this)
                {
                    eCopyOfLiveMode = m_eLiveMode;
                }
                return eCopyOfLiveMode;
            }
            set
            {
                // The mode is stored first and kept even if applying it fails. HandleLiveMode then
                // receives the current live status, and its exceptions are only traced.
                lock(this)
                {
                    m_eLiveMode = value;
                }
                try
                {
                    HandleLiveMode(LiveStatus);
                }
                catch(Exception exp)
                {
                    Trace.WriteLine("LiveMode setter: HandleLiveMode threw: " + exp.Message);
                }
            }
        }

        //public int LiveModeAutomatic_AddViewer(Object oViewer)
        public int LiveModeAutomatic_AddViewer(Object oViewer)
        {
            // Adding a new viewer re-evaluates automatic live mode, so the first viewer can start
            // streaming. A viewer already present is not added again and triggers nothing. Returns
            // the viewer count, or 0 after Dispose.
            if(m_oaLiveViewerObjects == null)
                return 0;
            if(!m_oaLiveViewerObjects.Contains(oViewer))
            {
                m_oaLiveViewerObjects.Add(oViewer);
                LiveModeAutomatic_UpdateDevice();
            }
            return m_oaLiveViewerObjects.Count;
        }

        //public int LiveModeAutomatic_RemoveViewer(Object oViewer)
        public int LiveModeAutomatic_RemoveViewer(Object oViewer)
        {
            if(m_oaLiveViewerObjects == null)
                return 0;
            // Removing the last viewer lets LiveModeAutomatic_UpdateDevice switch live off.
            if(m_oaLiveViewerObjects.Contains(oViewer))
            {
                m_oaLiveViewerObjects.Remove(oViewer);
                LiveModeAutomatic_UpdateDevice();
            }
            return m_oaLiveViewerObjects.Count;
        }

        //public void LiveModeAutomatic_UpdateDevice()
        public void LiveModeAutomatic_UpdateDevice()
        {
            if(m_oaLiveViewerObjects == null)
                return;
            // Only automatic mode reacts to the viewer count; permanent mode is left to StartLive
            // and StopLive. Errors are traced, not thrown, because callers include viewer
            // registration, Dispose and a thread-pool item.
            if(m_eLiveMode == eDevice_LiveMode.Automatic)
            {
                try
                {
                    if(m_oaLiveViewerObjects.Count <= 0)
                        HandleLiveMode(eDevice_LiveStatus.Off);
                    else
                        HandleLiveMode(eDevice_LiveStatus.On);
                }
                catch(Exception exp)
                {
                    Trace.WriteLine("LiveModeAutomatic_UpdateDevice: HandleLiveMode threw: " + exp.Message);
                }
            }
        }

        //public int LiveModeAutomatic_ViewerCount
        public int LiveModeAutomatic_ViewerCount
        {
            get
            {
                if(m_oaLiveViewerObjects == null)
                    return 0;
                return m_oaLiveViewerObjects.Count;
            }
        }


        #region      --   void LiveModeAutomatic_ResetViewers(); forOnlineMode - OFF -  for PropertiesWindow Only on Demand Mode...   --
        //QUICKFIXDCS: 7170: dirty workaround ! If SBOX gets shurtdowned... -> The Live Viewers are still included in a reconstructed SBOX.
        public void LiveModeAutomatic_ResetViewers()
        {
			// Drops all viewers at once and re-evaluates, which asks for live off in automatic
			// mode. Dispose calls this first.
			if(m_oaLiveViewerObjects == null)
                return;
            m_oaLiveViewerObjects.Clear();
            LiveModeAutomatic_UpdateDevice();
        }
        #endregion


        #endregion










        #region      #interface IDevice_DeviceStatus

        /// <summary>
        /// Last known device status. It changes only through SetDeviceStatus, except on
        /// DisConnect's error path, which writes it directly without an event.
        /// </summary>
        protected eDevice_DeviceStatus m_eDeviceStatus;

        //public void DeviceStatusReceived_Raise(Object sender, MessagePackage_Received_EventArgs e)
        public void DeviceStatusReceived_Raise(Object sender, MessagePackage_Received_EventArgs e)
        {
            // Decodes a STATUS reply or message: an int32 status code, then an int32 error code,
            // both little-endian. A null argument, a null package or fewer than 8 bytes leave the
            // status untouched.
            if(e == null)
                e = new MessagePackage_Received_EventArgs(this, (ICommunicationPackage)null);
            else if(e.MessagePackage != null && e.MessagePackage.Data.Length >= 8)
            {
                System.IO.MemoryStream oMemoryStream = null;
                System.IO.BinaryReader oBinaryReader = null;
                oMemoryStream = new System.IO.MemoryStream( e.MessagePackage.Data, 0, e.MessagePackage.Data.Length);
                oBinaryReader = new System.IO.BinaryReader( oMemoryStream);
                int iStatusCode = oBinaryReader.ReadInt32();
                int iErrorCode = oBinaryReader.ReadInt32();
                if(oBinaryReader != null)
                    oBinaryReader.Close();
                if(oMemoryStream != null)
                    oMemoryStream.Close();
                SetDeviceStatus(iStatusCode, iErrorCode);
            }
        }

        //bool SetDeviceStatus(eDevice_DeviceStatus eDeviceStatus, int iDeviceStatus_ErrorCode)
        //public bool SetDeviceStatus(int iStatusCode, int iDeviceStatus_ErrorCode)
        public bool SetDeviceStatus(int iStatusCode, int iDeviceStatus_ErrorCode)
        {
            // Wire status codes: 0 is OK_Online, 1 is Error_Online, any other value is
            // NotAvailable. Always returns true.
            switch (iStatusCode)
            {
                case 0:
                    SetDeviceStatus( eDevice_DeviceStatus.OK_Online, iDeviceStatus_ErrorCode);
                    break;
                case 1:
                    SetDeviceStatus( eDevice_DeviceStatus.Error_Online, iDeviceStatus_ErrorCode);
                    break;
                case -1:
                default:
                    SetDeviceStatus( eDevice_DeviceStatus.NotAvailable, iDeviceStatus_ErrorCode);
                    break;
            }
            return true;
        }
        //bool SetDeviceStatus(eDevice_DeviceStatus eDeviceStatus, int iDeviceStatus_ErrorCode)
        public bool SetDeviceStatus(eDevice_DeviceStatus eDeviceStatus, int iDeviceStatus_ErrorCode)
        {
			// Raises DeviceStatusChanged only when the status or the error code differs, so
			// repeated identical reports stay silent.
			if( eDeviceStatus != m_eDeviceStatus || iDeviceStatus_ErrorCode != m_iDeviceStatus_ErrorCode)
			{
			    m_eDeviceStatus = eDeviceStatus;
			    m_iDeviceStatus_ErrorCode = iDeviceStatus_ErrorCode;
			    // The event is raised inside this call, on whichever thread reported the status.
			    DeviceStatusChanged_Raise( this, new DeviceStatusEventArgs( this, eDeviceStatus, iDeviceStatus_ErrorCode));
			}
            return true;
        }
        //int DeviceStatus_ErrorCode {};
        protected int m_iDeviceStatus_ErrorCode = 0;
        public int DeviceStatus_ErrorCode
        {
            get
            {
                return m_iDeviceStatus_ErrorCode;
            }
        }

        //string DeviceStatus_ErrorCode_GetString(int iErrorCode)
        public string DeviceStatus_ErrorCode_GetString(int iErrorCode)
        {
            // Builds a key per code, so error code 7 looks up eDevice_DeviceStatus_Error.7. When
            // that key has no translation, the translated generic text is used.
            string strDeviceStatus = Translate("eDevice_DeviceStatus_Error.Unknown", "Fehlerbeschreibung nicht verfügbar");

            string strKey = "eDevice_DeviceStatus_Error." + iErrorCode.ToString();
            strDeviceStatus = Translate(strKey, strDeviceStatus);

            return strDeviceStatus;
        }

        //public bool RequestDeviceStatus()
        public bool RequestDeviceStatus()
        {
            // No communicator reports Offline, and a communicator that is not OK_Online reports
            // Error_Online; both return false without a request. Otherwise STATUS is requested and
            // DeviceStatusReceived_Raise decodes the reply.
            if(m_oDevice_Communicator == null)
            {
                SetDeviceStatus(eDevice_DeviceStatus.Offline, 0 );
                return false;
            }

            if( m_oDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
            {
                SetDeviceStatus(eDevice_DeviceStatus.Error_Online, 0 );
                return false;
            }

            Device_DataPackage oDevice_DataPackage = new Device_DataPackage("STATUS");


            try
            {
                if(oDevice_DataPackage.RequestPackage(m_oDevice_Communicator) == false)
                {
                    oDevice_DataPackage.Dispose();
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_DataPackage.Dispose();
                throw new DeviceException( this, "Could not request Device Status", exp);
            }

            DeviceStatusReceived_Raise( this, new MessagePackage_Received_EventArgs( this, oDevice_DataPackage ) );

            oDevice_DataPackage.Dispose();
            return true;
        }
        //public eDevice_DeviceStatus DeviceStatus {get;}
        public eDevice_DeviceStatus DeviceStatus
        {
            get
            {
                // Reading this property can change the status and raise DeviceStatusChanged. No
                // communicator, or a communicator in Error_Online, means Offline. Any other non-OK
                // communicator state means Error_Online. Only with an OK communicator does the
                // last reported device status stand.
                if(m_oDevice_Communicator == null)
                    SetDeviceStatus(eDevice_DeviceStatus.Offline, 0 );
                else if(m_oDevice_Communicator.Status == eDevice_CommunicatorStatus.Error_Online)
                    SetDeviceStatus(eDevice_DeviceStatus.Offline, 0 );
                else if(m_oDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                    SetDeviceStatus(eDevice_DeviceStatus.Error_Online, 0 );

                return m_eDeviceStatus;
            }
        }
        //string DeviceStatus_GetString(eDevice_DeviceStatus eDeviceStatus)
        public string DeviceStatus_GetString(eDevice_DeviceStatus eDeviceStatus)
        {
            string strDeviceStatus = Translate("eDevice_DeviceStatus.NotAvailable", "Status nicht verfügbar");

            switch( eDeviceStatus)
            {
			case eDevice_DeviceStatus.NotAvailable :
                strDeviceStatus = Translate("eDevice_DeviceStatus.NotAvailable", "Status nicht verfügbar");
                break;
			case eDevice_DeviceStatus.OK_Online :
                strDeviceStatus = Translate("eDevice_DeviceStatus.OK_Online", "Bereit");
                break;
			case eDevice_DeviceStatus.Error_Online :
                strDeviceStatus = Translate("eDevice_DeviceStatus.Error_Online", "Fehlerzustand");
                break;
			case eDevice_DeviceStatus.Offline:
                strDeviceStatus = Translate("eDevice_DeviceStatus.Offline", "Getrennt");
                break;
			case eDevice_DeviceStatus.ConnectionFailed:
                strDeviceStatus = Translate("eDevice_DeviceStatus.ConnectionFailed", "Verbindung unterbrochen");
                break;
            }
            return strDeviceStatus;
        }


        #region #interface Device  ------ preview

        //bool Connect(byte[] baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps)
        public bool Connect(byte[] baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
            // The progress budget is split into eighths, at least one step each; 80 steps give 10
            // per stage. Every exit steps to start plus the full budget, so the bar ends at the
            // same place whatever the outcome.
            long lSetProgressTo = 0;
            if(itfProgressCallback != null)
                lSetProgressTo = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
            long lSubProgressStep = lUseProgressSteps / 8;
            if(lSubProgressStep < 1)
                lSubProgressStep = 1;

            Trace.Write("Connect(): Prüfe auf bestehende Verbindung\r\n");
            // An existing connection is kept when SYNCRO and STATUS still succeed; otherwise it is
            // torn down before a fresh attempt.
            if(DeviceOnline)
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText1", "Prüfe Verbindung mit {0}"), DeviceName));
                }

                if(CheckConnection())
                {
                    Trace.Write("Bestehende Verbindung OK\r\n");
                    if(itfProgressCallback != null)
                        itfProgressCallback.StepTo(lSetProgressTo);
                    return true;
                }

                DisConnect(null, 0);
            }


            if(itfProgressCallback != null)
            {
                itfProgressCallback.Increment(lSubProgressStep);
                itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText2", "Vorbereitung für Verbindungsaufbau mit {0}"), DeviceName));
            }
            //Prepare Data for Live View
            if(m_oaLive_SequenzDataList == null)
            {
                // The live list is recreated and bound to the host only when it is missing.
                m_oaLive_SequenzDataList = new Device_SequenzDataList();
                m_oaLive_SequenzDataList.Initialize(SingleSequenz, this); 
            }



            try
            {
                if(m_oDevice_Communicator == null)
				{
                    Trace.Write("Keine Verbindung - erstelle Kommunikator: Device_Communicator_TCPIP\r\n");
                    // A communicator left over from an earlier attempt is reused rather than
                    // replaced.
                    m_oDevice_Communicator = new Device_Communicator_TCPIP( this);
				}
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText3", "Verbindung zu {0} erstellen"), DeviceName));
                }

                // A false return from the communicator ends the attempt with false and no status
                // change; an exception marks the device Offline.
                if( m_oDevice_Communicator.Connect( this, baDevicePassword) == false)
                {
                    if(itfProgressCallback != null)
                        itfProgressCallback.StepTo(lSetProgressTo);
                    return false;
                }
            }
            catch(Exception exp)
            {
                SetDeviceStatus( eDevice_DeviceStatus.Offline,  0 );
                throw new DeviceException( this, "Could not create new Connection", exp);
            }


            //Test 1
            Device_CommandPackage oDevice_CommandPackage;
            // Two SYNCRO probes in a row must both succeed before login. A refusal returns false,
            // and an exception marks the device Error_Online.
            oDevice_CommandPackage = new Device_CommandPackage( "SYNCRO");
            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText1", "Prüfe Verbindung zu {0}"), DeviceName));
                }
                bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                if( bret == false)
                {
                    if(itfProgressCallback != null)
                        itfProgressCallback.StepTo(lSetProgressTo);
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could test Connection", exp);
            }


            //Test 2
            Device_CommandPackage oDevice_CommandPackage2;
            oDevice_CommandPackage2 = new Device_CommandPackage( "SYNCRO");
            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText1", "Prüfe Verbindung zu {0}"), DeviceName));
                }
                bool bret = oDevice_CommandPackage2.SendPackage(m_oDevice_Communicator);
                oDevice_CommandPackage2.Dispose();
                oDevice_CommandPackage2 = null;
                if( bret == false)
                {
                    if(itfProgressCallback != null)
                        itfProgressCallback.StepTo(lSetProgressTo);
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_CommandPackage2.Dispose();
                oDevice_CommandPackage2 = null;
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could test Connection", exp);
            }



            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText4", "Führe Authentifizierung mit {0} durch"), DeviceName));
                }

                // Login failures arrive as SecurityException and are passed through unchanged, so
                // callers can tell wrong password, timeout and device in use apart. Any other
                // error is wrapped.
                Send_Login(baDevicePassword);
            }
            catch(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException Secxcp)
            {
                if(itfProgressCallback != null)
                    itfProgressCallback.StepTo(lSetProgressTo);
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                //Durchreichen an User Interface...
                throw Secxcp;
            }
            catch(Exception exp)
            {
                if(itfProgressCallback != null)
                    itfProgressCallback.StepTo(lSetProgressTo);
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could not login to device", exp);
            }

            //start watchdog ...
            try
            {
                // The watchdog starts only after login succeeded.
                m_oDevice_Communicator.StartCommunicationWatchDog();
            }
            catch(Exception exp)
            {
                if(itfProgressCallback != null)
                    itfProgressCallback.StepTo(lSetProgressTo);
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could not start CommunicationWatchDog", exp);
            }


            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText5", "Nachrichten-Verbindung zu {0} erstellen"), DeviceName));
                }
                // Message reception is started before the STATUS, NETDAT and AUTOST requests that
                // follow.
                if( m_oDevice_Communicator.StartMessageReception() == false)
                {
                    if(itfProgressCallback != null)
                        itfProgressCallback.StepTo(lSetProgressTo);
                    return false;
                }
            }
            catch(Exception exp)
            {
                if(itfProgressCallback != null)
                    itfProgressCallback.StepTo(lSetProgressTo);
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could not start Message Reception", exp);
            }


            //Geräte status einholen
            if(itfProgressCallback != null)
            {
                itfProgressCallback.Increment(lSubProgressStep);
                itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText7", "Lese Geräte Status von {0}"), DeviceName));
            }
            // STATUS, NETDAT and AUTOST are read in this order. A false result is turned into an
            // exception, so each failure leaves the device in Error_Online and throws.
            try
            {
                // Get DeviceStatus
                if( RequestDeviceStatus() == false )
					throw new DeviceException( this, "Could not read Device Status");
            }
            catch(Exception exp)
            {
                if(itfProgressCallback != null)
                    itfProgressCallback.StepTo(lSetProgressTo);
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could not read Device Status", exp);
            }

            //Get PortConfig
            try
            {
                if( RequestNetDat() == false )
                    throw new DeviceException( this, "Could not read netdat");
            }
            catch(Exception exp)
            {
                if(itfProgressCallback != null)
                    itfProgressCallback.StepTo(lSetProgressTo);
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could not read netdat", exp);
            }

            //Get RecordStatus
            try
            {
                if( RequestRecordStatus() == false )
					throw new DeviceException( this, "Could not read RecordStatus");
            }
            catch(Exception exp)
            {
                if(itfProgressCallback != null)
                    itfProgressCallback.StepTo(lSetProgressTo);
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could not read RecordStatus", exp);
            }



            //Send Device time
            eDevice_RecordMode eCopyOfRecordMode;
            lock(this)
            {
                eCopyOfRecordMode = m_eRecordMode;
            }
            // SETIME is sent only when the record mode just read from AUTOST is Inactive; while a
            // record runs, the device clock is left alone.
            if( eCopyOfRecordMode == eDevice_RecordMode.Inactive)
            {
                try
                {
                    Send_Time();
                }
                catch(Exception exp)
                {
                    SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                    throw new DeviceException( this, "Could not Send_Time", exp);
                }
            }


            //Starte Live-Modus
            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText6", "Starte Live-Modus von {0}"), DeviceName));
                }
                // Live starts in automatic mode, so LIVEON is sent only once a viewer is
                // registered; with no viewers this returns true without a command.
                if( StartLive(eDevice_LiveMode.Automatic) == false)
                {
                    if(itfProgressCallback != null)
                        itfProgressCallback.StepTo(lSetProgressTo);
                    return false;
                }
            }
            catch(Exception exp)
            {
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                throw new DeviceException( this, "Could not start Live Mode", exp);
            }



            
            if(itfProgressCallback != null)
                itfProgressCallback.StepTo(lSetProgressTo);
            return true;
        }

        //private void Send_Login(byte[] baDevicePassword)
        private void Send_Login(byte[] baDevicePassword)
        {
            // LOGIN_ payload: an int32 password length followed by the password bytes, so an
            // 8-byte password gives a 12-byte block. A null password throws before anything is
            // sent.
            if(m_oDevice_Communicator == null)
                return;

            byte[] baData = new byte[4 + baDevicePassword.Length];
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;
            oMemoryStream = new System.IO.MemoryStream( baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter( oMemoryStream);
            oBinaryWriter.Write(baDevicePassword.Length);
            oBinaryWriter.Write(baDevicePassword);
            oBinaryWriter.Close();
            oMemoryStream.Close();

            Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("LOGIN_");
            oDevice_CommandPackage.Data = baData;
            byte[] baErrorReply = new byte[0];
            bool bret = true;
            try
            {
                bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                baErrorReply = oDevice_CommandPackage.ErrorReply;
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
            }
            catch
            {
                // Any exception during the send is reported as SecurityException code 3, the same
                // code as a device in use by another user.
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException(3, "Device used by other user");
            }

            if(!bret)
            {
                // A refused login is classified by the first two bytes of the error reply. 0x11
                // 0x11 gives code 1 (invalid password), 0x22 0x22 gives code 2 (timeout) and 0x33
                // 0x33 gives code 3 (device in use). Any other reply becomes a plain
                // DeviceException.
                if(baErrorReply.Length >= 2)
                {
                    if(baErrorReply[0] == (byte)0x11 && baErrorReply[1] == (byte)0x11)
                        throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException(1, "Invalid Password");
                    if(baErrorReply[0] == (byte)0x22 && baErrorReply[1] == (byte)0x22)
                        throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException(2, "Password Timeout");
                    if(baErrorReply[0] == (byte)0x33 && baErrorReply[1] == (byte)0x33)
                        throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException(3, "Device used by other user");
                }
                throw new DeviceException( this, "Could not send password to device");
            }
        }

        //private void Send_Logout()
        private void Send_Logout()
        {
            // LOGOUT is sent without checking the result. Only exceptions matter, and they are
            // rethrown after the package is disposed.
            if(m_oDevice_Communicator == null)
                return;

            Trace.WriteLine("Send_Logout() Sende LOGOUT an Gerät !");
            Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("LOGOUT");
            try
            {
                oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
            }
            catch(Exception exp)
            {
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                throw exp;
            }
        }

        //private void Send_Time()
        private void Send_Time()
        {
            // SETIME carries the same seven int32 time fields as AUTOIN (28 bytes, local time). A
            // refused send and an exception throw the same DeviceException.
            byte[] baData = new byte[28];
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;
            oMemoryStream = new System.IO.MemoryStream( baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter( oMemoryStream);

            DateTime bdate = System.DateTime.Now;
            oBinaryWriter.Write(bdate.Millisecond*1000);
            oBinaryWriter.Write(bdate.Second);
            oBinaryWriter.Write(bdate.Minute);
            oBinaryWriter.Write(bdate.Hour);
            oBinaryWriter.Write(bdate.Day);
            oBinaryWriter.Write(bdate.Month);
            oBinaryWriter.Write(bdate.Year);

            oBinaryWriter.Close();
            oMemoryStream.Close();

            Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("SETIME");
            oDevice_CommandPackage.Data = baData;
            try
            {
                bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                if(!bret)
                    throw new DeviceException( this, "Could not send time to device");
            }
            catch
            {
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                throw new DeviceException( this, "Could not send time to device");
            }
        }

        //bool StartLive(eDevice_LiveMode eLiveMode);
        public bool StartLive(eDevice_LiveMode eLiveMode)
        {
            // Stores the requested live mode, then asks for live On. In automatic mode that only
            // happens while a viewer is registered.
            Trace.Write("bStartLive: Device\r\n");
            if(m_oDevice_Communicator == null)
                return false;

            lock(this)
            {
                m_eLiveMode = eLiveMode;
            } 
            return HandleLiveMode( eDevice_LiveStatus.On);
        }
        //bool StopLive();
        public bool StopLive()
        {
            // Asks for live Off whatever the mode; HandleLiveMode sends LIVEOF only when live is
            // On and no record is active.
            Trace.Write("bStopLive: Device\r\n");
            if(m_oDevice_Communicator == null)
                return false;

            return HandleLiveMode(eDevice_LiveStatus.Off);
        }

        #endregion  ------ preview


        //public bool DisConnect(IProgressCallback itfProgressCallback, long lUseProgressSteps)
        public bool DisConnect(IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
			// Best-effort teardown with the progress budget split into thirds. Each stage runs in
			// its own try, so one failure does not skip the rest: end a Live-mode record, stop
			// live, stop the watchdog, LOGOUT, close the communicator. Only the last failure is
			// kept and thrown at the end, after the communicator is disposed.
			long lSetProgressTo = 0;
			if(itfProgressCallback != null)
				lSetProgressTo = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lSubProgressStep = lUseProgressSteps / 3;
			if(lSubProgressStep < 1)
				lSubProgressStep = 1;

            Trace.WriteLine("DisConnect() Verbindung trennen / m_oDevice_Communicator löschen");
            // Already disconnected: the device is reported Offline and the call succeeds.
            if(m_oDevice_Communicator == null)
            {
                m_bDeviceConnectable = true;
                SetDeviceStatus( eDevice_DeviceStatus.Offline,  0 );
				if(itfProgressCallback != null)
					itfProgressCallback.StepTo(lSetProgressTo);
                return true;
            }
            System.Exception exThrowAtEnd = null;
            try
            {
                // Only a record in Live mode is aborted; Auto and Immediate records are left
                // running on the device.
                if(RecordMode == eDevice_RecordMode.Live)
                {
                    //Rec-Seite
                    Trace.WriteLine("DisConnect() Live-Aufnahmemodus wird jetzt beendet");
                    AbortRecord();
                }
            }
            catch(Exception exp)
            {
                Trace.WriteLine("DisConnect() Exception bei Live-Aufnahmemodus beenden");
                exThrowAtEnd = new DeviceException( this, "Could not stop Live-Record Mode", exp);
            }


            //stop live data capturing
            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText8", "Beende Live-Modus von {0}"), DeviceName));
                }
                Trace.WriteLine("DisConnect() Live-Streaming wird jetzt beendet");
                StopLive(); 
            }
            catch(Exception exp)
            {
                Trace.WriteLine("DisConnect() Exception bei Live-Streaming beenden");
                exThrowAtEnd = new DeviceException( this, "Could not stop Live Mode", exp);
            }


            //stop message generating
            try
            {
                // The watchdog is stopped before LOGOUT and before the communicator disconnects.
                m_oDevice_Communicator.StopCommunicationWatchDog();
            }
            catch(Exception exp)
            {
                Trace.WriteLine("DisConnect() Exception bei StopCommunicationWatchDog");
                exThrowAtEnd = new DeviceException( this, "Could not stop CommunicationWatchDog", exp);
            }


            //send logout
            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText9", "Trenne Verbindung zu {0}"), DeviceName));
                }
                Send_Logout();
            }
            catch(Exception exp)
            {
                Trace.WriteLine("DisConnect() Exception bei LOGOUT");
                exThrowAtEnd = new DeviceException( this, "Could not Disconnect", exp);
            }


            //disconnect communication
            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText9", "Trenne Verbindung zu {0}"), DeviceName));
                }
                Trace.WriteLine("DisConnect() m_oDevice_Communicator.DisConnect()");
                m_oDevice_Communicator.DisConnect(); 
            }
            catch(Exception exp)
            {
                Trace.WriteLine("DisConnect() Exception bei m_oDevice_Communicator.DisConnect()");
                exThrowAtEnd = new DeviceException( this, "Could not Disconnect", exp);
            }

            // After any disconnect the device is marked connectable again, overriding the value
            // NETDAT last reported.
            m_bDeviceConnectable = true;
            Trace.WriteLine("DisConnect() SetDeviceStatus to eDevice_DeviceStatus.Offline");
            try
            {
                // Without an error, Offline is announced through SetDeviceStatus. After an error
                // it is written directly, so no DeviceStatusChanged event fires for it.
                if(exThrowAtEnd == null)
                    SetDeviceStatus( eDevice_DeviceStatus.Offline,  0 );
                else
                {
                    m_eDeviceStatus = eDevice_DeviceStatus.Offline;
                    m_iDeviceStatus_ErrorCode = 0;
                }
            }
            catch(Exception exp)
            {
                exThrowAtEnd = new DeviceException( this, "Could Set Device Status", exp);
            }

            lock(this)
            {
	            // Live status is reset to Off without sending LIVEOF.
	            m_eLiveStatus = eDevice_LiveStatus.Off;
            }
            Trace.WriteLine("DisConnect() SetDeviceStatus was set to eDevice_DeviceStatus.Offline");

            //kill it ... even in case of error...
            Trace.WriteLine("DisConnect() m_oDevice_Communicator.Dispose()");
            // The communicator is disposed and dropped even when a stage failed, which makes
            // DeviceOnline false from here on.
            m_oDevice_Communicator.Dispose();
            m_oDevice_Communicator = null;
            if(itfProgressCallback != null)
                itfProgressCallback.StepTo(lSetProgressTo);
            if(exThrowAtEnd != null)
            {
                Trace.WriteLine("DisConnect() Fehler aufgetreten ! exThrowAtEnd");
                throw exThrowAtEnd;
            }
            return true;
        }

        
        //public bool DisConnect_AfterSecurityException( IProgressCallback itfProgressCallback, long lUseProgressSteps)
        public bool DisConnect_AfterSecurityException( IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
			// Shorter teardown used after a SecurityException. It skips the record abort, LIVEOF
			// and LOGOUT, and only stops the watchdog and closes the communicator, throwing the
			// last failure at the end.
			long lSetProgressTo = 0;
			if(itfProgressCallback != null)
				lSetProgressTo = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lSubProgressStep = lUseProgressSteps / 1;
			if(lSubProgressStep < 1)
				lSubProgressStep = 1;

            Trace.WriteLine("DisConnect_AfterSecurityException() Verbindung trennen / m_oDevice_Communicator löschen");
            if(m_oDevice_Communicator == null)
            {
                SetDeviceStatus( eDevice_DeviceStatus.Offline,  0 );
				if(itfProgressCallback != null)
					itfProgressCallback.StepTo(lSetProgressTo);
                return true;
            }
            System.Exception exThrowAtEnd = null;


            //stop message generating
            try
            {
                m_oDevice_Communicator.StopCommunicationWatchDog();
            }
            catch(Exception exp)
            {
                Trace.WriteLine("DisConnect() Exception bei StopCommunicationWatchDog");
                exThrowAtEnd = new DeviceException( this, "Could not stop CommunicationWatchDog", exp);
            }


            //disconnect communication
            try
            {
                if(itfProgressCallback != null)
                {
                    itfProgressCallback.Increment(lSubProgressStep);
                    itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText9", "Trenne Verbindung zu {0}"), DeviceName));
                }
                Trace.WriteLine("DisConnect_AfterSecurityException() m_oDevice_Communicator.DisConnect()");
                m_oDevice_Communicator.DisConnect(); 
            }
            catch(Exception exp)
            {
                Trace.WriteLine("DisConnect_AfterSecurityException() Exception bei m_oDevice_Communicator.DisConnect()");
                SetDeviceStatus( eDevice_DeviceStatus.Error_Online,  0 );
                exThrowAtEnd = new DeviceException( this, "Could not Disconnect", exp);
            }


            m_bDeviceConnectable = true;
            Trace.WriteLine("DisConnect_AfterSecurityException() SetDeviceStatus to eDevice_DeviceStatus.Offline");
            // Unlike DisConnect, this always goes through SetDeviceStatus, so Offline is announced
            // even after an error. After a close failure the status passes through Error_Online to
            // Offline.
            SetDeviceStatus( eDevice_DeviceStatus.Offline,  0 );
            lock(this)
            {
	            m_eLiveStatus = eDevice_LiveStatus.Off;
            }
            Trace.WriteLine("DisConnect_AfterSecurityException() SetDeviceStatus was set to eDevice_DeviceStatus.Offline");


            //kill it ... even in case of error...
            Trace.WriteLine("DisConnect_AfterSecurityException() m_oDevice_Communicator.Dispose()");
            m_oDevice_Communicator.Dispose();
            m_oDevice_Communicator = null;
            if(itfProgressCallback != null)
                itfProgressCallback.StepTo(lSetProgressTo);
            if(exThrowAtEnd != null)
            {
                Trace.WriteLine("DisConnect_AfterSecurityException() Fehler aufgetreten ! exThrowAtEnd");
                throw exThrowAtEnd;
            }
            return true;
        }
        

        //public bool CheckConnection()
        public bool CheckConnection()
        {
            // Returns true when the device is not online. When online, a SYNCRO send and a STATUS
            // request must both succeed. Exceptions are traced and turned into false.
            if(DeviceOnline)
            {
                Device_CommandPackage oDevice_CommandPackage;
                oDevice_CommandPackage = new Device_CommandPackage( "SYNCRO");

                try
                {
                    bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                    oDevice_CommandPackage.Dispose();
                    oDevice_CommandPackage = null;
                    if( bret == false)
                        return false;

                    if( RequestDeviceStatus() == false )
                        return false;
                }
                catch(Exception exp)
                {
                    if(oDevice_CommandPackage != null)
                    {
                        oDevice_CommandPackage.Dispose();
                        oDevice_CommandPackage = null;
                    }
                    System.Diagnostics.Trace.WriteLine("CheckConnection has failed: " + exp.Message);

                    return false;
                }
            }
            return true;
        }



        #region      --   public event DeviceEventHandler DeviceCommunicationError   --
        private DeviceEventHandler m_evtDeviceCommunicationError;
        public event DeviceEventHandler DeviceCommunicationError
        {
            add
            {
                m_evtDeviceCommunicationError += value;
            }
            remove
            {
                m_evtDeviceCommunicationError -= value;
            }
        }
        #endregion
		#region      --   bool ProcessingDeviceCommunicationError {get;}   --
        /// <summary>
        /// Same gate pattern as live data: created signaled, taken with WaitOne(0) and reopened by
        /// the worker's finally block. An error reported while an earlier one is still being
        /// handled is dropped.
        /// </summary>
        protected AutoResetEvent m_oProcessingDeviceCommunicationError      = new AutoResetEvent(true);
        protected bool m_bProcessingDeviceCommunicationError                = false;
        /// <summary>
        /// Argument for the worker; the raiser builds it and the worker's finally block clears it.
        /// </summary>
        protected DeviceEventArgs m_oTempCommunicationErrorData             = null;

        public bool ProcessingDeviceCommunicationError
        {
            get 
            {
				lock(this)
				{
                    return m_bProcessingDeviceCommunicationError;
				}
			}
        }
        /// <summary>
        /// Returns once the worker has signaled that it started; handlers then run on that
        /// background thread.
        /// </summary>
        public void DeviceCommunicationError_Raise(Object oCommunicationErrorData)
        {
            if(m_oProcessingDeviceCommunicationError.WaitOne(0, false) == false)
                return;

			try
			{
                m_oTempCommunicationErrorData = new DeviceEventArgs(this, oCommunicationErrorData);
		        Thread childthread = new Thread(new ThreadStart(this.DeviceCommunicationError_Raise_Worker));
		        childthread.Name = "DeviceCommunicationError_Raise_Worker";
		        childthread.Priority = ThreadPriority.Normal;
		        childthread.IsBackground = true;
		        childthread.Start();
		        m_oDeviceCommunicationError_Raise_Worker_Started.WaitOne(); 
			}
			catch
			{
				// A failed thread start resets the handshake and reopens the gate, so later errors
				// are not blocked.
				m_oDeviceCommunicationError_Raise_Worker_Started.Reset();
				m_oProcessingDeviceCommunicationError.Set();
			}
        }
		private AutoResetEvent m_oDeviceCommunicationError_Raise_Worker_Started = new  AutoResetEvent(false);
		/// <summary>
		/// Raises DeviceCommunicationError with this device as sender; errors and aborts are
		/// traced. The argument is cleared before the gate reopens, so the next raiser can set a
		/// new one.
		/// </summary>
		protected void DeviceCommunicationError_Raise_Worker()
        {
            lock(this)
			{
                m_bProcessingDeviceCommunicationError = true;
			}

			//Sag DeviceCommunicationError_Raise bescheid dass sein METHOD-Scoped Value uebernommen wurde
			m_oDeviceCommunicationError_Raise_Worker_Started.Set();

            try
            {
				if( m_evtDeviceCommunicationError != null)
					m_evtDeviceCommunicationError(this, m_oTempCommunicationErrorData);
            }
            catch(System.Threading.ThreadAbortException eAbort)
            {
                System.Threading.Thread.ResetAbort();
                Trace.Write(eAbort.ExceptionState);
            }
		    catch(Exception exp2)
		    {
                System.Diagnostics.Trace.Write("Fehler in DeviceCommunicationError_Raise_Thread" + exp2);
		    }
			finally
			{
                m_oTempCommunicationErrorData = null;
				m_oProcessingDeviceCommunicationError.Set();
                lock(this)
                {
                    m_bProcessingDeviceCommunicationError = false;
                }
			}
        }
        #endregion


        #endregion












        #region      #interface IDevice  ------ preview



		//bool SetDeviceOnline(byte[] baDevicePassword, eSynchronisationType eSyncType, IProgressCallback itfProgressCallback, long lUseProgressSteps)
		#region      --   public bool SetDeviceOnline   --
		//public bool SetDeviceOnline(byte[] baDevicePassword, eSynchronisationType eSyncType, IProgressCallback itfProgressCallback, long lUseProgressSteps)
		public bool SetDeviceOnline(byte[] baDevicePassword, eSynchronisationType eSyncType, IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
            // Already online returns true at once, and a null password returns false without
            // connecting. Otherwise Connect gets seven eighths of the budget, then parameters are
            // synchronized by eSyncType. OverrideInDevice sends the local data, OverrideInPlugIn
            // reads the device's, and CompareAndRequestUser reads and asks the user when they
            // differ. Failures close the plug-in.
            Trace.WriteLine("SetDeviceOnline(): Begin");
			long lSetProgressTo = 0;
			if(itfProgressCallback != null)
				lSetProgressTo = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lSubProgressStep = lUseProgressSteps / 8;
			if(lSubProgressStep < 1)
				lSubProgressStep = 1;

            if(DeviceOnline)
            {
				if(itfProgressCallback != null)
                	itfProgressCallback.StepTo(lSetProgressTo);
                return true;
            }


            //Aktionsergebnisse
            bool bSuccessfull = true;


            if(baDevicePassword == null)
            {
				if(itfProgressCallback != null)
					itfProgressCallback.StepTo(lSetProgressTo);
                return false;//fail
            }
            else
            {
                try
                {
                    // Connect receives 7 of the 8 sub-steps; a budget of 80 gives it 70.
                    if(Connect( baDevicePassword, itfProgressCallback, lSubProgressStep*7) == false)
                    {
                        Trace.Write("bSetDeviceOnline():Device Verbindung konnte nicht hergestellt werden\r\n");
                        // A refused connect closes what was opened before returning false.
                        CloseDevicePlugIn(itfProgressCallback, lSubProgressStep*1);
                        return false;
                    }
                }
                catch(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException Sexcp)
                {
                    Trace.WriteLine("SetDeviceOnline(): Device bei Connect() eine SecurityException geworfen: " + Sexcp.Message);
                    
                    // After a security failure the shorter close is used, and the original
                    // SecurityException is rethrown so its code reaches the caller.
                    try { CloseDevicePlugIn_AfterSecurityException(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                    catch {Trace.Write("SetDeviceOnline():Exception bei CloseDevicePlugIn_AfterSecurityException\r\n");}

                    //durchreichen
                    throw Sexcp;
                }
                catch(Exception exp)
                {
                    try { CloseDevicePlugIn(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                    catch {Trace.Write("SetDeviceOnline():Exception bei CloseDevicePlugIn\r\n");}
                    throw new DeviceException( this, "OpenDevicePlugInCould not connect to Device", exp);
                }



                // A missing parameter list is recreated with the parameterless constructor, not
                // bound to this device as in the constructors.
                if( m_oDevice_ParameterList == null)
                    m_oDevice_ParameterList = new Device_ParameterList();



                Trace.WriteLine("SetDeviceOnline(): Daten mit Gerät austauschen. Synchronisationsart: " + eSyncType);
				//Daten mit Gerät synchronisieren
                if(eSyncType == eSynchronisationType.OverrideInDevice)
                {
                    try
                    {
						if(itfProgressCallback != null)
						{
							itfProgressCallback.Increment(lSubProgressStep);
							itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText10", "Übertrage Daten zu {0}"), DeviceName));
						}
                        if( SendAllData() == false)
                        {
                            Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
                            CloseDevicePlugIn(itfProgressCallback, lSubProgressStep);
							if(itfProgressCallback != null)
								itfProgressCallback.StepTo(lSetProgressTo);
                            return false; //fail
                        }
                    }
                    catch(Exception exp)
                    {
                        try { CloseDevicePlugIn(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                        catch {}
                        throw new DeviceException( this, "Could not send Data while Set Device Online", exp);
                    }
                }
                else if(eSyncType == eSynchronisationType.OverrideInPlugIn)
                {
                    try
                    {
						if(itfProgressCallback != null)
						{
							itfProgressCallback.Increment(lSubProgressStep);
							itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText11", "Lese Daten von {0}"), DeviceName));
						}
                        if( RequestAllData() == false)
                        {
                            Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
                            CloseDevicePlugIn(itfProgressCallback, lSubProgressStep);
							if(itfProgressCallback != null)
								itfProgressCallback.StepTo(lSetProgressTo);
                            return false;//fail
                        }
							
                    }
                    catch(Exception exp)
                    {
                        try { CloseDevicePlugIn(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                        catch {}
                        throw new DeviceException( this, "Could not get Data while Set Device Online", exp);
                    }
                }
                else if(eSyncType == eSynchronisationType.CompareAndRequestUser)
                {
                    // The project's parameters are copied before RequestAllData overwrites them
                    // with the device's, so the two can be compared and the project values
                    // restored.
                    Device_ParameterList undo_oDevice_ParameterList = new Device_ParameterList();
                    undo_oDevice_ParameterList.CopyFrom(m_oDevice_ParameterList);

					if(itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lSubProgressStep);
						itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText12", "Lese und vergleiche Daten von {0}"), DeviceName));
					}
                    if( RequestAllData() == false)
                    {
                        Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
                        CloseDevicePlugIn(itfProgressCallback, lSubProgressStep);
						if(itfProgressCallback != null)
							itfProgressCallback.StepTo(lSetProgressTo);
                        return false;//fail
                    }

                    bool bParaEqual = false;
                    int iCount = undo_oDevice_ParameterList.Count;
                    // Each saved parameter is looked up in the refreshed list, and a null lookup
                    // is not counted as a difference. bParaEqual is set as soon as one pair
                    // differs.
                    for(int i = 0; i < iCount; ++i)
                    {
                        IDevice_Parameter oUndoParas = (IDevice_Parameter)undo_oDevice_ParameterList[i];
                        IDevice_Parameter oActuParas = null;
                        {//get from undoList the member at iPos
                            oActuParas = m_oDevice_ParameterList.GetParameter( oUndoParas);
                        }
                        if(oActuParas != null)
                        {
                            if(oUndoParas.Equals( oActuParas) == false)
                                bParaEqual = true;
                        }
                    }

                    if(bParaEqual)
                    {
                        // Yes keeps the device values already loaded. No restores the project
                        // values and sends them to the device.
                        if(DialogResult.Yes != MessageBox.Show( Translate("Device_PropertyCtrl.ParaSync", "Parametereinstellungen im Projekt weichen von denen im Gerät ab.\r\nSollen die Einstellungen des Gerätes übernommen werden ?\r\n(Mit 'Nein' werden die Einstellungen des Projekts zum Gerät übertragen.)"), 
																			string.Format( Translate("CommonTitle.ConnectWith", "Verbinden mit {0}"), GetQualifiedName()), 
																			MessageBoxButtons.YesNo, MessageBoxIcon.Information)
                            )
                        { 
                            //Take the project parameters and send them to the device.
                            m_oDevice_ParameterList.CopyFrom(undo_oDevice_ParameterList);

                            if(SendAllData() == false)
                            {
                                Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
                                CloseDevicePlugIn(itfProgressCallback, lSubProgressStep);
								if(itfProgressCallback != null)
									itfProgressCallback.StepTo(lSetProgressTo);
                                return false;//fail
                            }
                        }
                    }
                }
				if(itfProgressCallback != null)
	                itfProgressCallback.StepTo(lSetProgressTo);
                // Any other eSyncType value, or CompareAndRequestUser with equal parameters, ends
                // here with success.
                return bSuccessfull;
            }
        }
		#endregion



		#region      --   public bool SetDeviceOffline   --
		//public bool SetDeviceOffline(IProgressCallback itfProgressCallback, long lUseProgressSteps)
		public bool SetDeviceOffline(IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
            // Wraps DisConnect. Any exception from it, including the deferred one thrown after the
            // communicator is gone, is wrapped again, so the device is already offline when this
            // throws.
            bool bResult = true;
            try
            {
                Trace.Write("SetDeviceOffline():Gerät " + DeviceName + " geht offline\r\n");
                bResult = DisConnect(itfProgressCallback, lUseProgressSteps);
            }
            catch(Exception exp)
            {
                Trace.Write("SetDeviceOffline():Exception bei Gerät " + DeviceName + " offline gehen\r\n");
				//Durchreichen
                throw new DeviceException( this, "Could not Set Device Offline", exp);
            }
            Trace.Write("SetDeviceOffline():Gerät " + DeviceName + " erfolgreich offline gegangen\r\n\r\n");
            return bResult;
        }
		#endregion



        #region       --   Device Methodes    --

        //public bool DeviceOnline 
        public bool DeviceOnline 
        {
            get 
            {
                // Online means a communicator exists and the computed DeviceStatus is not Offline;
                // NotAvailable and Error_Online count as online. Reading this calls the
                // DeviceStatus getter and can raise DeviceStatusChanged.
                if(m_oDevice_Communicator == null)
                    return false;

                eDevice_DeviceStatus eStatus = DeviceStatus;

                if(eStatus == eDevice_DeviceStatus.Offline)
                    return false;

                return true;
            }
        }
        //bool RequestAllData();
        public bool RequestAllData()
        {
            // Reads NETDAT first, then all parameters. A false NETDAT result returns false before
            // any parameter is requested.
            if( DeviceOnline == false )
                return false;


            try
            {
                if( RequestNetDat() == false )
                    return false;
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not Request NETDAT", exp);
            }


            try
            {
                if( m_oDevice_ParameterList != null)
                    m_oDevice_ParameterList.RequestAllParameter();
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not Request PARAM_", exp);
            }

            return true;
        }
        //bool SendAllData();
        public bool SendAllData()
        {
            // Sends only the parameter list, not NETDAT. Without a parameter list the result is
            // false.
            bool bret = false;

            //Parameter schreiben - synchron
            try
            {
                if( m_oDevice_ParameterList != null)
                {
                    bret = m_oDevice_ParameterList.SendAllParameter();
                }
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could not send PARAM_", exp);
            }

            return bret;
        }
        //void IdentifyDevice();
        public void IdentifyDevice()
        {
            // Sends LEDTST while online. Failures are only traced, and the caller gets no result.
            if(DeviceOnline == false)
                return;

            Device_CommandPackage oDevice_CommandPackage;
            oDevice_CommandPackage = new Device_CommandPackage( "LEDTST");
            try
            {
                bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                if( bret == false)
                    return;
            }
            catch(Exception exp)
            {
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                System.Diagnostics.Trace.WriteLine(exp.ToString());
                System.Diagnostics.Trace.WriteLine("Could not send LEDTST command");
            }

            return;
        }

        #endregion     //Device Methodes

        #endregion












        #region      --  Member Variablesgruppe für Devices  --


        #region      --   IDevice_Device   --


        #region      --   public bool IsUsed() für Device   --
        //public bool IsUsed()
        public bool IsUsed()
        {
			//returns true if device is registered...
			if(m_itfDeviceManager == null)
				return false;

			//returns true at record sequencedata interface
			if(this.m_oaRecord_SequenzDataList == null)
                return false;
            
			// Reached only when a device manager is registered and a record list is present; if
			// either is missing the device counts as unused.
			return true;
        }
        #endregion


        #region      --   public bool SetRecord_SequenzDataList(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList)   --
        //bool SetRecord_SequenzDataList(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList)
        public bool SetRecord_SequenzDataList(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList)
        {
			// A null list detaches the record list and returns false. Otherwise the host is
			// adopted only if none is set yet, and a list of another type is rejected with false.
			// An accepted list is bound to the host and this device and marks the device as
			// modified.
			bool bret = false;
			if(itfSequenzDataList != null)
			{
				//get SingleSequenz instance from device manager that have to create SingleSequenz instance in creation mode...
				if( m_itfSingleSequenz == null)
					m_itfSingleSequenz = itfSingleSequenz;

				// When this rejection happens, the host may already have been adopted above.
				if( !(itfSequenzDataList is Device_SequenzDataList))
					return false;
				m_oaRecord_SequenzDataList = (Device_SequenzDataList)itfSequenzDataList;
                bret = m_oaRecord_SequenzDataList.Initialize(SingleSequenz, this);
                m_bModifiedFlag = true;
			}
			else
				m_oaRecord_SequenzDataList = null;
            return bret;
        }
        #endregion
        #region      --   public bool InitializeDevice(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList, IDeviceManager itfDeviceManagerRef, DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfNetProp)   --
        //bool InitializeDevice(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList, IDeviceManager itfDeviceManagerRef, DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfNetProp)
        public bool InitializeDevice(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList, IDeviceManager itfDeviceManagerRef, DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfNetProp)
        {
            //Overwritten by new interface - may be null
            m_itfSingleSequenz = itfSingleSequenz;

            //init delegates and pass to new sequenzdatalist
            if(! (itfSequenzDataList is Device_SequenzDataList))
                return false;

            // The is test above fails for null, so a null record list makes InitializeDevice
            // return false before any list is bound.
            if(itfSequenzDataList != null)
            {
                m_oaRecord_SequenzDataList = (Device_SequenzDataList)itfSequenzDataList;
                if( m_oaRecord_SequenzDataList.Initialize(SingleSequenz, this) == false)
                    return false;
            }

            // The live list is bound to the same host and device. A false result aborts with the
            // record list already replaced.
            if(m_oaLive_SequenzDataList != null)
            {
                if( m_oaLive_SequenzDataList.Initialize(SingleSequenz, this) == false)
                    return false;
            }

            //Initialize DeviceManager to give Network->Discover a notification
            if(itfDeviceManagerRef != null)
                m_itfDeviceManager = itfDeviceManagerRef;


            //Initialize DeviceCommandManager to allow User-Data Manipulation of the drive from other plugins
            if(dgtDeviceCommand != null)
                m_Delegate_DeviceCommand = dgtDeviceCommand;


            //Initialize Global devicenet properties...
            if(itfNetProp != null)
            {
                // Copying the network properties sets the modified flag. Only network type 1 is
                // accepted afterwards; other types return false with the properties already
                // copied.
                CopyFrom(itfNetProp);

                //actually only TCP/IP is supported here !!
                if(NetworkType != 1)
                    return false;
            }

            //Create Translate - Support for this device
            if( !CreateHelpSupport())
                Trace.Write("Open():Hilfe konnten nicht empfangen oder erzeugt werden werden\r\n");
            // The translation table is loaded from the family path of the host, so it is only
            // loaded when that host is set.
            if( m_itfSingleSequenz != null)
                m_itfSingleSequenz.CreateTranslationSupport( m_itfSingleSequenz.FamilyPath + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.TranslationTable.xml");  
           
            return true;
        }
        #endregion





        #region      --   public bool OpenDevicePlugIn()   --
        //public bool OpenDevicePlugIn( byte[] baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps)
        public bool OpenDevicePlugIn( byte[] baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
			// Succeeds without touching the device when it is already online. Otherwise it
			// connects, reads all data and checks the status. A status of Offline or
			// ConnectionFailed after that closes the connection again and returns false.
			long lSetProgressTo = 0;
			if(itfProgressCallback != null)
				lSetProgressTo = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lSubProgressStep = lUseProgressSteps / 8;
			if(lSubProgressStep < 1)
				lSubProgressStep = 1;



            //Check Connection
            if(DeviceOnline == false)
            {
                Trace.Write("OpenDevicePlugIn:Device Verbindung herstellen\r\n");
                try
                {
                    Trace.Write("OpenDevicePlugIn():Connect to Device\r\n");
                    if(Connect( baDevicePassword, itfProgressCallback, lSubProgressStep*7) == false)
                    {
                        Trace.Write("OpenDevicePlugIn:Device Verbindung konnte nicht hergestellt werden\r\n");
                        CloseDevicePlugIn(itfProgressCallback, lSubProgressStep);
						if(itfProgressCallback != null)
							itfProgressCallback.StepTo(lSetProgressTo);
                        return false;
                    }
                }
                catch(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException Sexcp)
                {
                    try { CloseDevicePlugIn_AfterSecurityException(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                    catch {}
                    //durchreichen
                    throw Sexcp;
                }
                catch(Exception exp)
                {
                    try { CloseDevicePlugIn(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                    catch {}
                    throw new DeviceException( this, "OpenDevicePlugInCould not connect to Device", exp);
                }



                //Alle Daten vom Gerät holen
                try
                {
					if(itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lSubProgressStep);
						itfProgressCallback.SetInfoText( string.Format( Translate("Device.ConnectInfoText11", "Lese Daten von {0}"), DeviceName));
					}
					Trace.Write("OpenDevicePlugIn():Device Alle Daten von Gerät holen\r\n");
                    if( RequestAllData() == false)
                    {
                        Trace.Write("OpenDevicePlugIn:DeviceDaten konnten nicht empfangen werden\r\n");
                        CloseDevicePlugIn(itfProgressCallback, lSubProgressStep);
						if(itfProgressCallback != null)
							itfProgressCallback.StepTo(lSetProgressTo);
                        return false;//fail
                    }
                }
                catch(Exception exp)
                {
                    try { CloseDevicePlugIn(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                    catch {}
                    throw new DeviceException( this, "OpenDevicePlugIn: Could not get Data", exp);
                }



                //Device-Status prüfen
                Trace.Write("OpenDevicePlugIn:Device Device-Status abfragen\r\n");
                // DeviceStatus is read twice here, and each read recomputes it from the
                // communicator.
                if( (DeviceStatus == eDevice_DeviceStatus.Offline)  
                        || (DeviceStatus == eDevice_DeviceStatus.ConnectionFailed) )
                {
                    Trace.Write("Device-Status nicht OK\r\n");
                    try { CloseDevicePlugIn(itfProgressCallback, lSubProgressStep); }     //do not trust watchdog timer -> shutdown parallel thread...
                    catch {}
                    if(itfProgressCallback != null)
                        itfProgressCallback.StepTo(lSetProgressTo);
                    return false;
                }
            }

            Trace.Write("Open():Device Verbindung zu Gerät ist OK, Daten & Status OK\r\n");
            if(itfProgressCallback != null)
                itfProgressCallback.StepTo(lSetProgressTo);
            return true;
        }
        #endregion



        #region      --   public bool CloseDevicePlugIn_AfterSecurityException( IProgressCallback itfProgressCallback, long lUseProgressSteps)   --
        //public bool CloseDevicePlugIn_AfterSecurityException( IProgressCallback itfProgressCallback, long lUseProgressSteps)
        public bool CloseDevicePlugIn_AfterSecurityException( IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
            // Does nothing when already offline; otherwise runs the short disconnect and wraps its
            // errors.
            if(DeviceOnline==false)
                return true;
            try
            {
                if(DisConnect_AfterSecurityException( itfProgressCallback, lUseProgressSteps ) == false)
                    return false;
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could Close Device PlugIn", exp);
            }
            return true;
        }
        #endregion
        #region      --   public bool CloseDevicePlugIn()   --
        //public bool CloseDevicePlugIn( IProgressCallback itfProgressCallback, long lUseProgressSteps)
        public bool CloseDevicePlugIn( IProgressCallback itfProgressCallback, long lUseProgressSteps)
        {
            // Does nothing when already offline; otherwise runs the full disconnect and wraps its
            // errors.
            if(DeviceOnline==false)
                return true;
            try
            {
                if(DisConnect( itfProgressCallback, lUseProgressSteps ) == false)
                    return false;
            }
            catch(Exception exp)
            {
                throw new DeviceException( this, "Could Close Device PlugIn", exp);
            }
            return true;
        }
        #endregion




        #endregion

        #region      --   ToString   --
        /// <summary>
        /// Lists and dialogs show the qualified name: device name, the unique ID in parentheses,
        /// then the address.
        /// </summary>
        public override string ToString()
        {
            return GetQualifiedName();
        }
        public string GetQualifiedName()
        {
            return m_strDeviceName + " (" + m_strDeviceUniqueID + ") " + m_strDeviceNetwork_Address;
        }
        #endregion



        #region      --   protected bool CreateHelpSupport()   --
        //bool CreateHelpSupport()
        private bool CreateHelpSupport()
        {
			// Help is created only when a host is set; otherwise the result is false, which
			// InitializeDevice only traces.
			if( m_itfSingleSequenz != null && this != null)
			{
                // FamilyPath is concatenated directly, so it must end with a path separator for
                // these paths to be valid.
                string strHelpFile = "" + m_itfSingleSequenz.FamilyPath + "Help\\Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Help.xml";
                string strBasePath = "" + m_itfSingleSequenz.FamilyPath + "Help";
				m_itfSingleSequenz.CreateHelpSupport( strHelpFile, strBasePath); // auto hook + dispose included
                return true;
            }
			return false;
		}
        //public IHelp_Host HelpHost
        public IHelp_Host HelpHost
        {
            get 
            {
                return m_itfSingleSequenz;
            }
        }
        //public void AddHelpSupport(Object oObject)
        public void AddHelpSupport(Object oObject)
        {
			// Registers an object with the host's help provider through a cast. A missing host or
			// a null object is ignored.
			if( m_itfSingleSequenz != null && oObject != null)
				((IHelp_Provider)m_itfSingleSequenz).AddHelpSupport(oObject);
        }
        #endregion


        #region      --   public bool SendCalibrateCommand(int iCalibrationType)   --
        //bool SendCalibrateCommand(int iCalibrationType)
        public bool SendCalibrateCommand(int iCalibrationType)
        {
            // CALIBR carries the calibration type as one little-endian int32. Unlike most senders
            // here, it does not check DeviceOnline first.
            byte[] baData = new byte[4];
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;
            oMemoryStream = new System.IO.MemoryStream( baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter( oMemoryStream);
        
            oBinaryWriter.Write(iCalibrationType);

            oBinaryWriter.Close();
            oMemoryStream.Close();

            Device_CommandPackage oDevice_CommandPackage = new Device_CommandPackage("CALIBR");
            oDevice_CommandPackage.Data = baData;

            try
            {
                bool bret = oDevice_CommandPackage.SendPackage(m_oDevice_Communicator);
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                if(!bret)
                    return false;
            }
            catch(Exception exp)
            {
                oDevice_CommandPackage.Dispose();
                oDevice_CommandPackage = null;
                throw new DeviceException( this, "Could not send CALIBR command", exp);
            }
            return true;
        }
        #endregion

        #region      --   public bool SendNetDat()   --
        //bool SendNetDat()
        public bool SendNetDat()
        {
            // Builds the 446-byte NETDAT block from the stored settings and sends it. The layout
            // is 18 zero bytes, address settings (4), address (20), data and message ports (4
            // each), mask (20), gateway (20), TTL (4) and 4 zero bytes. Then come company name
            // (64), hardware version (8), type ID (4), type name (64), application version (4),
            // required version (4), network ID (8), network name (64) and device name (128).
            if(DeviceOnline == false)
                    return false;

            int iLen = (int)446;//sizeof(sbgConfigPort_V2);
            byte[] baCfgPort = new byte[iLen];
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;
            oMemoryStream = new System.IO.MemoryStream( baCfgPort, 0, baCfgPort.Length);
            oBinaryWriter = new System.IO.BinaryWriter( oMemoryStream); 


            //New IPV4 Structur// sbgDeviceConfig
            for(int i = 0; i < 18; i++)
                oBinaryWriter.Write((byte)0);       //ni_busytestreserved

            // The first 18 bytes go out as zeros. RequestNetDat reads the same span as 6 skipped
            // bytes, the 6-byte unique ID and the 6-byte MAC, so those two values are not sent
            // from here.
            oBinaryWriter.Write(m_iDeviceNetwork_AddressSettings);  //ni_addrsettings

            System.Net.IPAddress ipAddress;
            try
            {
                // Each address field is 20 bytes. IPv4 fills the first 4 and zeroes the next 16;
                // IPv6 zeroes the first 4 and fills the last 16; any other length writes 20 zeros.
                // A value that does not parse throws a DeviceException before anything is sent.
                ipAddress = System.Net.IPAddress.Parse( m_strDeviceNetwork_Address);
            }
            catch(Exception exp)
            {
				throw new DeviceException( this, "Invalid Network properties: IP Address invalid", exp);
            }
            byte[] baAddr = ipAddress.GetAddressBytes();
            if(baAddr.Length == 4)  //IPV4 Network
            {
                for(int i = 0; i < 4; i++)
                {
                    if(i < baAddr.Length)
                        oBinaryWriter.Write(baAddr[i]); //[devStatus_devicebase].ni_addredip[...]
                    else
                        oBinaryWriter.Write((byte)0);   //[devStatus_devicebase].ni_addredip[...]
                }
                for(int i = 0; i < 16; i++)
                {
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_addredip[...]
                }
            }
            else if(baAddr.Length == 16)    //IPV6 Network
            {
                for(int i = 0; i < 4; i++)
                {
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_addredip[...]
                }
                for(int i = 0; i < 16; i++)
                {
                    if(i < baAddr.Length)
                        oBinaryWriter.Write(baAddr[i]); //[devStatus_devicebase].ni_addredip[...]
                    else
                        oBinaryWriter.Write((byte)0);   //[devStatus_devicebase].ni_addredip[...]
                }
            }
            else
            {
                for(int i = 0; i < 20; i++)
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_addredip[...]
            }

            oBinaryWriter.Write(m_iDeviceNetwork_DataPort);         //ni_port
            oBinaryWriter.Write(m_iDeviceNetwork_MessagePort);      //ni_port2


            try
            {
                ipAddress = System.Net.IPAddress.Parse( m_strDeviceNetwork_Mask);
            }
            catch(Exception exp)
            {
				throw new DeviceException( this, "Invalid Network properties: Network Mask invalid", exp);
            }
            baAddr = ipAddress.GetAddressBytes();
            if(baAddr.Length == 4)  //IPV4 Network
            {
                for(int i = 0; i < 4; i++)
                {
                    if(i < baAddr.Length)
                        oBinaryWriter.Write(baAddr[i]); //[devStatus_devicebase].ni_mask[...]
                    else
                        oBinaryWriter.Write((byte)0);   //[devStatus_devicebase].ni_mask[...]
                }
                for(int i = 0; i < 16; i++)
                {
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_mask[...]
                }
            }
            else if(baAddr.Length == 16)    //IPV6 Network
            {
                for(int i = 0; i < 4; i++)
                {
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_mask[...]
                }
                for(int i = 0; i < 16; i++)
                {
                    if(i < baAddr.Length)
                        oBinaryWriter.Write(baAddr[i]); //[devStatus_devicebase].ni_mask[...]
                    else
                        oBinaryWriter.Write((byte)0);   //[devStatus_devicebase].ni_mask[...]
                }
            }
            else
            {
                for(int i = 0; i < 20; i++)
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_mask[...]
            }


            try
            {
                ipAddress = System.Net.IPAddress.Parse( m_strDeviceNetwork_Gateway);
            }
            catch(Exception exp)
            {
				throw new DeviceException( this, "Invalid Network properties: Gateway Address invalid", exp);
            }
            baAddr = ipAddress.GetAddressBytes();
            if(baAddr.Length == 4)  //IPV4 Network
            {
                for(int i = 0; i < 4; i++)
                {
                    if(i < baAddr.Length)
                        oBinaryWriter.Write(baAddr[i]); //[devStatus_devicebase].ni_gateway[...]
                    else
                        oBinaryWriter.Write((byte)0);   //[devStatus_devicebase].ni_gateway[...]
                }
                for(int i = 0; i < 16; i++)
                {
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_gateway[...]
                }
            }
            else if(baAddr.Length == 16)    //IPV6 Network
            {
                for(int i = 0; i < 4; i++)
                {
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_gateway[...]
                }
                for(int i = 0; i < 16; i++)
                {
                    if(i < baAddr.Length)
                        oBinaryWriter.Write(baAddr[i]); //[devStatus_devicebase].ni_gateway[...]
                    else
                        oBinaryWriter.Write((byte)0);   //[devStatus_devicebase].ni_gateway[...]
                }
            }
            else
            {
                for(int i = 0; i < 20; i++)
                    oBinaryWriter.Write((byte)0);       //[devStatus_devicebase].ni_gateway[...]
            }


            // TTL as an int32, followed by 4 zero bytes that RequestNetDat reads as the
            // connectable byte and 3 padding bytes.
            oBinaryWriter.Write(m_iDeviceNetwork_Search_TTL);       //ni_timetolive0..253 val
            for(int i = 0; i < 4; i++)
                oBinaryWriter.Write((byte)0);           //ni_debuggnetip_version, ni_netip_reserved
            // Fixed-width text fields are written one byte per char, truncated or zero-padded to
            // their width.
            for(int i = 0; i < 64; i++)
            {
                //ni_company_defined_name
                if(i < m_strCompanyDefinedName.Length)
                    oBinaryWriter.Write((byte)m_strCompanyDefinedName[i]);
                else
                    oBinaryWriter.Write((byte)0);
            }
            for(int i = 0; i < 8; i++)
            {
                //ni_hardware_version
                if(i < m_strHardwareVersion.Length)
                    oBinaryWriter.Write((byte)m_strHardwareVersion[i]);
                else
                    oBinaryWriter.Write((byte)0);
            }
            oBinaryWriter.Write(m_uiApplicationTypeID);     //ni_application_type
            for(int i = 0; i < 64; i++)
            {
                //ni_application_type_name
                if(i < m_strApplicationTypeName.Length)
                    oBinaryWriter.Write((byte)m_strApplicationTypeName[i]);
                else
                    oBinaryWriter.Write((byte)0);
            }
            oBinaryWriter.Write(m_uiApplicationVersion);    //ni_application_version
            oBinaryWriter.Write(m_uiRequiredExecutingAssemblyVersion);    //ni_required_assembly_version
            oBinaryWriter.Write(m_ulNetworkID);             //ni_networkid

        
            for(int i = 0; i < 64; i++)
            {
                //ni_networkname
                if(i < m_strNetworkName.Length)
                    oBinaryWriter.Write((byte)m_strNetworkName[i]);
                else
                    oBinaryWriter.Write((byte)0);
            }
            for(int i = 0; i < 128; i++)
            {
                //ni_devicename
                if(i < m_strDeviceName.Length)
                    oBinaryWriter.Write((byte)m_strDeviceName[i]);
                else
                    oBinaryWriter.Write((byte)0);
            }


            oBinaryWriter.Close();
            oMemoryStream.Close();


            Device_DataPackage oDevice_DataPackage = new Device_DataPackage("NETDAT");
            oDevice_DataPackage.Data = baCfgPort;

            try
            {
                // A refused send whose error reply is exactly 0x11 0x11 throws instead of
                // returning false. The catch below then wraps that exception once more. Any other
                // refusal returns false.
                if(!oDevice_DataPackage.SendPackage(m_oDevice_Communicator))
                {
					//special check to differenciate between invalid password / need-logout-fail And NETDAT could not saved fail...
					if(oDevice_DataPackage.ErrorReply.Length == 2)
						if(oDevice_DataPackage.ErrorReply[0] == (byte)(0x00+0x11) && oDevice_DataPackage.ErrorReply[1] == (byte)(0x00+0x11))
	                        throw new DeviceException(this, "Could not send Network settings");
                    oDevice_DataPackage.Dispose();
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_DataPackage.Dispose();
                throw new DeviceException( this, "Could not send Network settings", exp);
            }
            oDevice_DataPackage.Dispose();

            return true;
        }
        #endregion
        #region      --   public bool RequestNetDat()   --
        //bool RequestNetDat()
        public bool RequestNetDat()
        {
            // Requests NETDAT while online and decodes the layout that SendNetDat writes. It
            // replaces each stored network property and raises the modified flag for each one that
            // differs. Replies shorter than 446 bytes are rejected before any field changes.
            if(DeviceOnline == false)
                    return false;


            Device_DataPackage oDevice_DataPackage = new Device_DataPackage("NETDAT");
            try
            {
                if(oDevice_DataPackage.RequestPackage(m_oDevice_Communicator) == false)
                {
                    oDevice_DataPackage.Dispose();
                    return false;
                }
            }
            catch(Exception exp)
            {
                oDevice_DataPackage.Dispose();
                throw new DeviceException( this, "Could not Request Network settings", exp);
            }

            #region   NETWORKDATA ... // sbgDeviceConfig
            //NetDat buffer array in
            byte[] baCfgPort = oDevice_DataPackage.Data;
            if(baCfgPort.Length < (int)446)//sizeof(sbgConfigPort_V2))
            {
                oDevice_DataPackage.Dispose();
                return false;
            }


            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryReader oBinaryReader = null; 
            oMemoryStream = new System.IO.MemoryStream( baCfgPort, 0, baCfgPort.Length);
            oBinaryReader = new System.IO.BinaryReader( oMemoryStream); 
            //New IPV6 Structur // sbgDeviceConfig

            oBinaryReader.ReadBytes(6);//ni_busytestreserved

            string strNewUniqueID = "";
            {
                // Formatted as two uppercase hex digits per byte joined by colons, so bytes 0A and
                // FF start the text as 0A:FF. The MAC below uses dashes instead.
                byte[] baAddr = oBinaryReader.ReadBytes(6);
                for(int i = 0; i < baAddr.Length; i++)
                {
                    strNewUniqueID += System.String.Format("{0:X2}", baAddr[i]);
                    if(i < (baAddr.Length-1))
                        strNewUniqueID += ":";
                }
            }
            if(strNewUniqueID != m_strDeviceUniqueID)
				m_bModifiedFlag = true;
            m_strDeviceUniqueID = strNewUniqueID;


            string strNewMACAddress = "";
            {
                byte[] baAddr = oBinaryReader.ReadBytes(6);
                for(int i = 0; i < baAddr.Length; i++)
                {
                    strNewMACAddress += System.String.Format("{0:X2}", baAddr[i]);
                    if(i < (baAddr.Length-1))
                        strNewMACAddress += "-";
                }
            }
            if(strNewMACAddress != m_strDeviceNetwork_MAC_Address)
				m_bModifiedFlag = true;
            m_strDeviceNetwork_MAC_Address = strNewMACAddress;


            //changing modifies also ModifiedFlag
            //public int DeviceNetwork_AddressSettings
            int iNewAddrSettings = oBinaryReader.ReadInt32();
            if(iNewAddrSettings != m_iDeviceNetwork_AddressSettings)
				m_bModifiedFlag = true;
            m_iDeviceNetwork_AddressSettings = iNewAddrSettings;


            // The address family is decided once, from the device address. Any non-zero byte in
            // its IPv4 part means IPv4 text; otherwise the 16-byte part is formatted as IPv6. Mask
            // and gateway follow the same decision.
            byte[] baRet = oBinaryReader.ReadBytes(4);
            byte[] baAddr2 = oBinaryReader.ReadBytes(16);
            bool bIPV4 = false;
            for(int i = 0; i < 4; i++)
                if(baRet[i] != 0)
                    bIPV4 = true;

            string strNewIPAddress = "";
            if(bIPV4)
                strNewIPAddress = baRet[0] + "." + baRet[1] + "." + baRet[2] + "." + baRet[3];
            else
                strNewIPAddress = (new System.Net.IPAddress( baAddr2)).ToString();
            if(strNewIPAddress != m_strDeviceNetwork_Address)
				m_bModifiedFlag = true;
            m_strDeviceNetwork_Address = strNewIPAddress;


            int iNewPortData = oBinaryReader.ReadInt32();
            if(iNewPortData != m_iDeviceNetwork_DataPort)
				m_bModifiedFlag = true;
            m_iDeviceNetwork_DataPort = iNewPortData;

            int iNewPortMessage = oBinaryReader.ReadInt32();
            if(iNewPortMessage != m_iDeviceNetwork_MessagePort)
				m_bModifiedFlag = true;
            m_iDeviceNetwork_MessagePort = iNewPortMessage;

            baRet = oBinaryReader.ReadBytes(4);
            baAddr2 = oBinaryReader.ReadBytes(16);
            string strNewMask = "";
            if(bIPV4)
                strNewMask = baRet[0] + "." + baRet[1] + "." + baRet[2] + "." + baRet[3];
            else
                strNewMask = (new System.Net.IPAddress( baAddr2)).ToString();
            if(strNewMask != m_strDeviceNetwork_Mask)
				m_bModifiedFlag = true;
            m_strDeviceNetwork_Mask = strNewMask;

            baRet = oBinaryReader.ReadBytes(4);
            baAddr2 = oBinaryReader.ReadBytes(16);
            string strNewGateway = "";
            if(bIPV4)
                strNewGateway = baRet[0] + "." + baRet[1] + "." + baRet[2] + "." + baRet[3];
            else
                strNewGateway = (new System.Net.IPAddress( baAddr2)).ToString();
            if(strNewGateway != m_strDeviceNetwork_Gateway)
				m_bModifiedFlag = true;
            m_strDeviceNetwork_Gateway = strNewGateway;

            // Taken as reported, without the 1..255 clamp of the setter.
            int iNewTTL = oBinaryReader.ReadInt32();
            if(iNewTTL != m_iDeviceNetwork_Search_TTL)
				m_bModifiedFlag = true;
            m_iDeviceNetwork_Search_TTL = iNewTTL;


            // A zero byte marks the device as connectable and any other value as not. The 3 bytes
            // after it are padding and are skipped.
            byte bRet = oBinaryReader.ReadByte();
            if(bRet == (byte)0)
                m_bDeviceConnectable = true;
            else
                m_bDeviceConnectable = false;
            byte[] baHole = oBinaryReader.ReadBytes(3);


            string strNewCompanyDefinedName = "";
            for(int i = 0; i < 64; i++)
            {
                byte bRet2 = oBinaryReader.ReadByte();
                if(bRet2 != (byte)0)
                    strNewCompanyDefinedName += (char)bRet2;
            }
            if(strNewCompanyDefinedName != m_strCompanyDefinedName)
				m_bModifiedFlag = true;
            m_strCompanyDefinedName = strNewCompanyDefinedName;

            string strNewHardwareVersion = "";
            for(int i = 0; i < 8; i++)
            {
                byte bRet2 = oBinaryReader.ReadByte();
                if(bRet2 != (byte)0)
                    strNewHardwareVersion += (char)bRet2;
            }
            if(strNewHardwareVersion != m_strHardwareVersion)
				m_bModifiedFlag = true;
            m_strHardwareVersion = strNewHardwareVersion;


            uint uiRet = oBinaryReader.ReadUInt32();
            if(uiRet != m_uiApplicationTypeID)
				m_bModifiedFlag = true;
            m_uiApplicationTypeID = uiRet;// Device_Application
            string strNewApplicationTypeName = "";
            for(int i = 0; i < 64; i++)
            {
                byte bRet2 = oBinaryReader.ReadByte();
                if(bRet2 != (byte)0)
                    strNewApplicationTypeName += (char)bRet2;
            }
            if(strNewApplicationTypeName != m_strApplicationTypeName)
				m_bModifiedFlag = true;
            m_strApplicationTypeName = strNewApplicationTypeName;


            uint uiRet2 = oBinaryReader.ReadUInt32();
            if(uiRet2 != m_uiApplicationVersion)
				m_bModifiedFlag = true;
            m_uiApplicationVersion = uiRet2;// Vs96

            // Stored without comparing, so a change here does not raise the modified flag.
            m_uiRequiredExecutingAssemblyVersion = oBinaryReader.ReadUInt32();// Vs97

            ulong ulRet2 = oBinaryReader.ReadUInt64();
            if(ulRet2 != m_ulNetworkID)
				m_bModifiedFlag = true;
            m_ulNetworkID = ulRet2;


            string strNewNetworkName = "";
            for(int i = 0; i < 64; i++)
            {
                byte bRet2 = oBinaryReader.ReadByte();
                if(bRet2 != (byte)0)
                    strNewNetworkName += (char)bRet2;
            }
            if(strNewNetworkName != m_strNetworkName)
				m_bModifiedFlag = true;
            m_strNetworkName = strNewNetworkName;

            string strNewDeviceName = "";
            // Read byte by byte with zeros skipped, the same way as in RequestAppDat.
            for(int i = 0; i < 128; i++)
            {
                byte bRet2 = oBinaryReader.ReadByte();
                if(bRet2 != (byte)0)
                    strNewDeviceName += (char)bRet2;
            }
            if(strNewDeviceName != m_strDeviceName)
				m_bModifiedFlag = true;
            m_strDeviceName = strNewDeviceName;


            oBinaryReader.Close();
            oMemoryStream.Close();
            #endregion


            // The package is disposed only after its data has been fully decoded.
            oDevice_DataPackage.Dispose();
            return true;
        }
        #endregion


        #endregion     //Device Parameters Container Factory



    }//class
}//namespace
