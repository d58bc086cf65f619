/*
 * Models one device reached over TCP/IP for the host application. It holds the device's network
 * and identity settings, its parameter list and its live and record data lists, and turns method
 * calls into named command and data packages sent through a Device_Communicator_TCPIP. Connect,
 * OpenDevicePlugIn and SetDeviceOnline build a session in a fixed order (connect, SYNCRO, login,
 * message reception, STATUS, NETDAT, AUTOST, time, live mode), and DisConnect takes it down step
 * by step. Messages from the device enter through the public *_Raise methods, which decode status
 * and data, update record and device status fields under lock(this) and raise events; live frames
 * and communication errors are each handed to one background worker at a time. Automatic live mode
 * streams only while viewers are registered and no recording is active, and serialization stores
 * the network and identity properties, the parameter list and the live list trimmed to its first
 * entry.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Serialized through GetObjectData and the protected (SerializationInfo, StreamingContext)
	/// constructor, so any new persisted field has to be added to both Serialize and Deserialize
	/// under the same key name and type.
	/// </summary>
	[Serializable]
	public class Device_Device : ISerializable, IDevice_V0102, IDevice_V0101, IDevice, IDevice_NetworkProperties, IHelp_Provider, ITranslation_Provider, IDisposable, ICloneable, IHelp_Provider_V0102
	{

		#region "Member Variables"

		/// <summary>
		/// Set once by Dispose so that every later call, including the one from the finalizer,
		/// returns at once.
		/// </summary>
		protected	bool							m_bIsDisposed								= false;
		/// <summary>
		/// Set only by InitializeDevice when a non-null manager is passed; IsUsed reports true only
		/// when this and the record list are both set.
		/// </summary>
		protected	IDeviceManager						m_itfDeviceManager							= null;	
		private	Device_ParameterList				m_oDevice_ParameterList							= null;
		private	ISingleSequenz						m_itfSingleSequenz							= null;
		/// <summary>
		/// Stored by InitializeDevice when a non-null delegate is passed; a null argument keeps the
		/// previous value.
		/// </summary>
		public 	DelegateDeviceCommand					m_Delegate_DeviceCommand						= null;

		/// <summary>
		/// Created by Connect and disposed and set to null by both DisConnect methods. Most send
		/// and request methods test it for null, and DeviceOnline is false while it is null.
		/// </summary>
		private	Device_Communicator_TCPIP			m_oDevice_Communicator							= null;
		
		/// <summary>
		/// InitializeDevice accepts only 1 here after copying network properties; any other value
		/// makes it return false.
		/// </summary>
		private	int							m_iNetworkType;
		/// <summary>
		/// Overwritten by RequestNetDat with six hex bytes joined by colons; IsSame relies on it
		/// only when both sides hold more than five characters.
		/// </summary>
		private	string		  					m_strDeviceUniqueID							= "";
		/// <summary>
		/// Overwritten by RequestNetDat with six hex bytes joined by hyphens, and used as the first
		/// part of record file names in AutoDownloadData_Ready_Raise.
		/// </summary>
		private	string							m_strDeviceNetwork_MAC_Address					= "00-0E-F0-01-00-01";
		private	int							m_iDeviceNetwork_AddressSettings;			// 0 = Static, 1 = DHCP + AutoIP
		private	string							m_strDeviceNetwork_Address						= "";
		/// <summary>
		/// Compared together with the message port by IsSame whenever identity falls back to the
		/// MAC or IP address.
		/// </summary>
		private	int							m_iDeviceNetwork_DataPort;
		private	int							m_iDeviceNetwork_MessagePort;
		private	string							m_strDeviceNetwork_Mask							= "";
		private	string							m_strDeviceNetwork_Gateway						= "";
		private	string							m_strDeviceNetwork_Search_Address					= "";
		private	int							m_iDeviceNetwork_Search_Port;
		/// <summary>
		/// The property setter clamps this to 1..255, while RequestNetDat, CopyFrom and Deserialize
		/// store the incoming value as given.
		/// </summary>
		private	int							m_iDeviceNetwork_Search_TTL;
		private	bool							m_bUseProxy;
		private	int							m_iTimeOut;								// in Millisekunden, default 2000
		/// <summary>
		/// Reset to true by construction and by both disconnect paths, and taken from the
		/// connectable byte of a NETDAT reply, where zero means connectable.
		/// </summary>
		private	bool							m_bDeviceConnectable;						// zur Zeit verfügbar - ruft auch per Netz u.U. MAC Adresse des Gerätes ab
		private 	string							m_strCompanyDefinedName;						// Herstellerbezeichnung
		private 	string							m_strHardwareVersion;						// 001;
		private	uint							m_uiApplicationTypeID;
		private 	string							m_strApplicationTypeName;						// Identcode: z.B. "[VED]-K7-IC1-DN-SB3-SB4-SB3 -DO-N11 -CO-BO001R"
		/// <summary>
		/// Holds four version bytes; GetApplicationVersion prints them highest byte first.
		/// </summary>
		private	uint    						m_uiApplicationVersion;						// Versionsnummer der Firmware
		private	uint	 						m_uiRequiredExecutingAssemblyVersion;			// Version der HMI Datei
		/// <summary>
		/// Carried as 8 bytes in both APPDAT and NETDAT and replaced by whatever the device sends
		/// back.
		/// </summary>
		private	ulong 						m_ulNetworkID;								// eindeutige ID für ein achsüberreifendes Netzwerk
		private 	string							m_strNetworkName;							// Bezeichnung für das Netzwerk
		private 	string							m_strDeviceName;							// z.B. Profilgerät
		/// <summary>
		/// Free slot for callers; not serialized, but copied by CopyFrom and therefore by Clone.
		/// </summary>
		private	object						m_oTag;
		/// <summary>
		/// Set to true by every setter that changes a value and by device replies that differ from
		/// the stored values; the ModifiedFlag getter also folds in the flags of the child lists.
		/// </summary>
		private	bool							m_bModifiedFlag								= false;
		
		/// <summary>
		/// Receives decoded live frames on the live worker thread; only its first entry survives
		/// serialization.
		/// </summary>
		private	Device_SequenzDataList				m_oaLive_SequenzDataList						= null;
		/// <summary>
		/// Supplied from outside through InitializeDevice or SetRecord_SequenzDataList; record
		/// messages and downloaded record data are appended to it.
		/// </summary>
		private	Device_SequenzDataList				m_oaRecord_SequenzDataList						= null;
		
		/// <summary>
		/// Hand-off slot between LiveDataReceived_Raise and its worker thread, together with the
		/// sender below; the gate admits one frame at a time, so one slot is enough.
		/// </summary>
		protected	byte[]							m_baTempLiveData							= null;
		protected	object							m_oTempLiveData_Sender						= null;
		/// <summary>
		/// Gate for live frames: it starts signalled, LiveDataReceived_Raise takes it without
		/// waiting and the worker sets it again in its finally block, so a frame that arrives while
		/// another is being processed is dropped.
		/// </summary>
		protected	System.Threading.AutoResetEvent	m_oProcessingLiveData						= new System.Threading.AutoResetEvent(true);
		/// <summary>
		/// True while the live worker runs; read under lock(this) by ProcessingLiveData.
		/// </summary>
		protected	bool							m_bProcessingLiveData						= false;
		/// <summary>
		/// Starts unsignalled; the worker sets it once it runs, and the raising thread blocks on it
		/// before returning.
		/// </summary>
		private	System.Threading.AutoResetEvent	m_oLiveDataReceived_Raise_Worker_Started			= new System.Threading.AutoResetEvent(false);


		/// <summary>
		/// Mirrors the record mode reported by the last AUTOST reply and is guarded by lock(this).
		/// HandleLiveMode sends LIVEON or LIVEOF only while this is Inactive.
		/// </summary>
		private	eDevice_RecordMode				m_eRecordMode 								= eDevice_RecordMode.Inactive;
		/// <summary>
		/// Memory and duration figures from the last AUTOST reply of at least 40 bytes; durations
		/// arrive as milliseconds and are stored as TimeSpan ticks.
		/// </summary>
		private	int							m_iRecordStatus_RecordMem_Used					= 0;
		private	int							m_iRecordStatus_RecordMem_Available				= 0;
		private	TimeSpan						m_oRecordStatus_RecordDuration_Max				= new TimeSpan(0);
		private	TimeSpan						m_oRecordStatus_RecordDuration_Used				= new TimeSpan(0);
		private	TimeSpan						m_oRecordStatus_RecordDuration_Available			= new TimeSpan(0);
		/// <summary>
		/// Progress flags of the record sequence, cleared by InitializeRecord and set from each
		/// received record status or by failing record commands; the IsRecord_* methods read them.
		/// </summary>
		protected	bool							m_bRecordStatus_Initialized					= false;
		protected	bool							m_bRecordStatus_RecordContinued					= false;
		protected	bool							m_bRecordStatus_Recorded						= false;
		protected	bool							m_bRecordStatus_Stopped							= false;
		protected	bool							m_bRecordStatus_DataStatusReceived				= false;
		protected	bool							m_bRecordDownloadData_Ready					= false;
		/// <summary>
		/// When true, downloaded record data goes to a file instead of being appended to the record
		/// list.
		/// </summary>
		protected	bool							m_bRecordToFile_Enable							= false;
		/// <summary>
		/// Prepended to the generated file name as is, so the value must end with a path separator.
		/// </summary>
		protected 	string							m_strRecordToFile_Path							= "C:\\temp\\";
		private	eDevice_RecordStatus_V0101		m_eRecordStatus;
		
		protected	eDevice_LiveStatus			m_eLiveStatus 								= eDevice_LiveStatus.Off;
		protected	eDevice_LiveMode				m_eLiveMode									= eDevice_LiveMode.Permanent;
		/// <summary>
		/// Viewers that want live frames in Automatic live mode; their count decides between LIVEON
		/// and LIVEOF. Dispose sets it to null, after which the viewer methods return 0 or do
		/// nothing.
		/// </summary>
		protected	ArrayList						m_oaLiveViewerObjects							= new ArrayList();

		/// <summary>
		/// Changed through SetDeviceStatus, except at the end of a failing DisConnect, which writes
		/// it directly without raising DeviceStatusChanged.
		/// </summary>
		protected	eDevice_DeviceStatus		    	m_eDeviceStatus 								= eDevice_DeviceStatus.Offline;
		protected 	int						    	m_iDeviceStatus_ErrorCode						= 0;

		/// <summary>
		/// Same one-worker gate, busy flag, args slot and start handshake as for live data, here
		/// used to deliver communication errors.
		/// </summary>
		protected	System.Threading.AutoResetEvent	m_oProcessingDeviceCommunicationError				= new System.Threading.AutoResetEvent(true);
		protected	bool							m_bProcessingDeviceCommunicationError				= false;
		protected	DeviceEventArgs					m_oTempCommunicationErrorData	 				= null;
		private	System.Threading.AutoResetEvent	m_oDeviceCommunicationError_Raise_Worker_Started	= new System.Threading.AutoResetEvent(false);

		#endregion


		#region Constructors

		/// <summary>
		/// Sets every field to its default; the live list is a fresh empty list and the parameter
		/// list is created with this device as its owner.
		/// </summary>
		public Device_Device()
		{
			m_itfDeviceManager = null;
			m_itfSingleSequenz = null;
			m_oaRecord_SequenzDataList = null;
			m_oaLive_SequenzDataList = new Device_SequenzDataList();
			m_eRecordStatus = eDevice_RecordStatus_V0101.Ready_NoDataAvailable;
			m_eRecordMode = eDevice_RecordMode.Inactive;
			m_iRecordStatus_RecordMem_Used = 0;
			m_iRecordStatus_RecordMem_Available = 0;
			m_oRecordStatus_RecordDuration_Max = new TimeSpan(0);
			m_oRecordStatus_RecordDuration_Used = new TimeSpan(0);
			m_oRecordStatus_RecordDuration_Available = new TimeSpan(0);
			m_bDeviceConnectable = true;

			// Parameter initialisieren
			m_oDevice_ParameterList = new Device_ParameterList(this);
			
			// Network
			// Device SearchData
			m_iNetworkType = 1;
			// Default identity; RequestNetDat and CopyFrom overwrite it.
			m_strDeviceUniqueID = "00:00:00:00:00:00:00:00";
			m_strDeviceNetwork_MAC_Address = "00-0E-F0-01-00-01";
			m_iDeviceNetwork_AddressSettings = 0;				// Static
			// These network defaults are repeated in the other two constructors and, for most
			// fields, as the fallback values in Deserialize, so a change has to be made in every
			// place.
			m_strDeviceNetwork_Address = "192.168.2.10";
			m_iDeviceNetwork_DataPort = 10000;
			m_iDeviceNetwork_MessagePort = 10001;
			m_strDeviceNetwork_Mask = "255.255.0.0";
			m_strDeviceNetwork_Gateway = "0.0.0.0";
			m_strDeviceNetwork_Search_Address = "239.255.2.3";
			m_iDeviceNetwork_Search_Port = 10002;
			m_iDeviceNetwork_Search_TTL	= 32;
			m_bUseProxy = false;
			m_iTimeOut = 2000;							// 2000 Millisekunden
			m_bDeviceConnectable = true;

			// netdat
			m_strCompanyDefinedName = "";
			m_strHardwareVersion = "";					// 001;
			m_uiApplicationTypeID = 1;
			m_strApplicationTypeName = "";				// Identcode: z.B. "[VED]-K7-IC1-DN-SB3-SB4-SB3 -DO-N11 -CO-BO001R"
			m_uiApplicationVersion = 0;					// Versionsnummer der Software
			m_uiRequiredExecutingAssemblyVersion = 0;		// Version der HMI Datei
			m_ulNetworkID = 0;							// eindeutige ID für ein achsüberreifendes Netzwerk
			m_strNetworkName = "";						// Bezeichnung für das Netzwerk
			m_strDeviceName = "";							// z.B. Profilgerät
			
			m_oTag = null;
		}


		/// <summary>
		/// Same defaults as the parameterless constructor, but the given live list replaces the
		/// fresh one; Clone passes a cloned list here.
		/// </summary>
		public Device_Device(Device_SequenzDataList oaLive_SequenzDataList)
		{
			m_itfDeviceManager = null;
			m_itfSingleSequenz = null;
			m_oaRecord_SequenzDataList = null;
			m_oaLive_SequenzDataList = new Device_SequenzDataList();
			m_eRecordStatus = eDevice_RecordStatus_V0101.Ready_NoDataAvailable;
			m_eRecordMode = eDevice_RecordMode.Inactive;
			m_iRecordStatus_RecordMem_Used = 0;
			m_iRecordStatus_RecordMem_Available = 0;
			m_oRecordStatus_RecordDuration_Max = new TimeSpan(0);
			m_oRecordStatus_RecordDuration_Used = new TimeSpan(0);
			m_oRecordStatus_RecordDuration_Available = new TimeSpan(0);
			m_bDeviceConnectable = true;

			// Parameter initialisieren
			m_oDevice_ParameterList = new Device_ParameterList(this);
			
			// Network
			// Device SearchData
			m_iNetworkType = 1;
			m_strDeviceUniqueID = "00:00:00:00:00:00:00:00";
			m_strDeviceNetwork_MAC_Address = "00-0E-F0-01-00-01";
			m_iDeviceNetwork_AddressSettings = 0;				// Static
			m_strDeviceNetwork_Address = "192.168.2.10";
			m_iDeviceNetwork_DataPort = 10000;
			m_iDeviceNetwork_MessagePort = 10001;
			m_strDeviceNetwork_Mask = "255.255.0.0";
			m_strDeviceNetwork_Gateway = "0.0.0.0";
			m_strDeviceNetwork_Search_Address = "239.255.2.3";
			m_iDeviceNetwork_Search_Port = 10002;
			m_iDeviceNetwork_Search_TTL	= 32;
			m_bUseProxy = false;
			m_iTimeOut = 2000;							// 2000 Millisekunden
			m_bDeviceConnectable = true;

			// netdat
			m_strCompanyDefinedName = "";
			m_strHardwareVersion = "";					// 001;
			m_uiApplicationTypeID = 1;
			m_strApplicationTypeName = "";				// Identcode: z.B. "[VED]-K7-IC1-DN-SB3-SB4-SB3 -DO-N11 -CO-BO001R"
			m_uiApplicationVersion = 0;					// Versionsnummer der Firmware
			m_uiRequiredExecutingAssemblyVersion = 0;		// Version der HMI Datei
			m_ulNetworkID = 0;							// eindeutige ID für ein achsüberreifendes Netzwerk
			m_strNetworkName = "";						// Bezeichnung für das Netzwerk
			m_strDeviceName = "";							// z.B. Profilgerät
			
			m_oTag = null;

			// Live Sequenz
			m_oaLive_SequenzDataList = oaLive_SequenzDataList;
			// SingleSequenz is still null at this point, so the list is initialized without a
			// sequence; InitializeDevice initializes it again with the host's sequence.
			if (m_oaLive_SequenzDataList != null)		m_oaLive_SequenzDataList.Initialize(SingleSequenz,this);
		}


		/// <summary>
		/// Deserialization constructor: applies the same defaults first and then overwrites them
		/// with every key found in the stored data.
		/// </summary>
		protected Device_Device(SerializationInfo oSerInfo,StreamingContext oStrmContext)
		{
			m_itfDeviceManager = null;
			m_itfSingleSequenz = null;
			m_oaRecord_SequenzDataList = null;
			m_oaLive_SequenzDataList = new Device_SequenzDataList();
			m_eRecordStatus = eDevice_RecordStatus_V0101.Ready_NoDataAvailable;
			m_eRecordMode = eDevice_RecordMode.Inactive;
			m_iRecordStatus_RecordMem_Used = 0;
			m_iRecordStatus_RecordMem_Available = 0;
			m_oRecordStatus_RecordDuration_Max = new TimeSpan(0);
			m_oRecordStatus_RecordDuration_Used = new TimeSpan(0);
			m_oRecordStatus_RecordDuration_Available = new TimeSpan(0);
			m_bDeviceConnectable = true;

			// Parameter initialisieren
			m_oDevice_ParameterList = new Device_ParameterList(this);
			
			// Network
			// Device SearchData
			m_iNetworkType = 1;
			m_strDeviceUniqueID = "00:00:00:00:00:00:00:00";
			m_strDeviceNetwork_MAC_Address = "00-0E-F0-01-00-01";
			m_iDeviceNetwork_AddressSettings = 0;				// Static
			m_strDeviceNetwork_Address = "192.168.2.10";
			m_iDeviceNetwork_DataPort = 10000;
			m_iDeviceNetwork_MessagePort = 10001;
			m_strDeviceNetwork_Mask = "255.255.0.0";
			m_strDeviceNetwork_Gateway = "0.0.0.0";
			m_strDeviceNetwork_Search_Address = "239.255.2.3";
			m_iDeviceNetwork_Search_Port = 10002;
			m_iDeviceNetwork_Search_TTL	= 32;
			m_bUseProxy = false;
			m_iTimeOut = 2000;							// 2000 Millisekunden
			m_bDeviceConnectable = true;

			// netdat
			m_strCompanyDefinedName = "";
			m_strHardwareVersion = "";
			m_uiApplicationTypeID = 1;
			m_strApplicationTypeName = "";
			m_uiApplicationVersion = 0;
			m_uiRequiredExecutingAssemblyVersion = 0;
			m_ulNetworkID = 0;
			m_strNetworkName = "";
			m_strDeviceName = "";
			
			m_oTag = null;

			// gespeicherte Daten laden
			Deserialize(oSerInfo,oStrmContext);

			// SingleSequenz is null here as well; the lists get their sequence when
			// InitializeDevice runs later.
			if(m_oaRecord_SequenzDataList != null)	m_oaRecord_SequenzDataList.Initialize(SingleSequenz,this);
			if(m_oaLive_SequenzDataList != null)	m_oaLive_SequenzDataList.Initialize(SingleSequenz,this);
			if(m_oDevice_ParameterList != null)		m_oDevice_ParameterList.Initialize(this);

			// Aufnahmestatus wird nicht gespeichert
			lock(this)
			{
				// Done last and under lock(this), so a loaded device always starts with mode
				// Inactive and no record data, whatever was stored.
				m_eRecordStatus = eDevice_RecordStatus_V0101.Ready_NoDataAvailable;
				m_eRecordMode = eDevice_RecordMode.Inactive;
			}
		}

		
		#endregion


		#region Destructor

		/// <summary>
		/// Finalizer: runs Dispose, which returns at once if it already ran; the null assignments
		/// after it only repeat what Dispose does.
		/// </summary>
		~Device_Device()
		{
			Dispose();

			m_oTempLiveData_Sender = null;
			m_oTag = null;

			m_oaLiveViewerObjects = null;
			m_oDevice_Communicator = null;
			m_oaRecord_SequenzDataList = null;
			m_oaLive_SequenzDataList = null;
			m_oDevice_ParameterList = null;
			m_itfDeviceManager = null;
			m_itfSingleSequenz = null;
		}

		#endregion


		#region IDisposable Member

		public bool IsDisposed()
		{
			return m_bIsDisposed;
		}
		
		
		/// <summary>
		/// Runs only once thanks to m_bIsDisposed. The viewer list is cleared first, while the
		/// communicator still exists, so Automatic live mode can still send LIVEOF; only then are
		/// the communicator, both data lists, the parameter list and the wait handles released.
		/// </summary>
		public void Dispose()
		{
			if (m_bIsDisposed)	return;
			m_bIsDisposed = true;
			

			try
			{
				// Exceptions from stopping live mode are only traced, so the rest of the cleanup
				// always runs.
				LiveModeAutomatic_ResetViewers();
			}
			catch
			{
				Trace.WriteLine("LiveModeAutomatic_ResetViewers trew an exception");
			}


			if(m_oDevice_Communicator != null)		{m_oDevice_Communicator.Dispose();}    
			
			if(m_oaRecord_SequenzDataList != null)		{m_oaRecord_SequenzDataList.Dispose();}
			
			if(m_oaLive_SequenzDataList != null)		{m_oaLive_SequenzDataList.Dispose();}
			
			if (m_oDevice_ParameterList != null)		{m_oDevice_ParameterList.Dispose();}
			
			if(m_oProcessingLiveData != null)			{m_oProcessingLiveData.Close();m_oProcessingLiveData = null;}
			
			if(m_oLiveDataReceived_Raise_Worker_Started != null)	{m_oLiveDataReceived_Raise_Worker_Started.Close();m_oLiveDataReceived_Raise_Worker_Started = null;}


			if(m_oProcessingDeviceCommunicationError != null)			{m_oProcessingDeviceCommunicationError.Close();m_oProcessingDeviceCommunicationError = null;}
			
			if(m_oDeviceCommunicationError_Raise_Worker_Started != null)	{m_oDeviceCommunicationError_Raise_Worker_Started.Close();m_oDeviceCommunicationError_Raise_Worker_Started = null;}

			// Alle Events auf null setzen
			if(this.DeviceCommunicationError != null)
			{
				Delegate[] arDelegates = this.DeviceCommunicationError.GetInvocationList();
				DeviceEventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (DeviceEventHandler)arDelegates[i];
					this.DeviceCommunicationError-=del;
				}
				this.DeviceCommunicationError = null;
			}
			if(this.DeviceStatusChanged != null)
			{
				Delegate[] arDelegates = this.DeviceStatusChanged.GetInvocationList();
				DeviceStatusEventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (DeviceStatusEventHandler)arDelegates[i];
					this.DeviceStatusChanged-=del;
				}
				this.DeviceStatusChanged = null;
			}
			if(this.LiveDataReceived != null)
			{
				Delegate[] arDelegates = this.LiveDataReceived.GetInvocationList();
				EventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (EventHandler)arDelegates[i];
					this.LiveDataReceived-=del;
				}
				this.LiveDataReceived = null;
			}
			if(this.Device_NetworkPropertiesChanged != null)
			{
				Delegate[] arDelegates = this.Device_NetworkPropertiesChanged.GetInvocationList();
				DeviceEventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (DeviceEventHandler)arDelegates[i];
					this.Device_NetworkPropertiesChanged-=del;
				}
				this.Device_NetworkPropertiesChanged = null;
			}
			if(this.NetworkNameChanged != null)
			{
				Delegate[] arDelegates = this.NetworkNameChanged.GetInvocationList();
				DeviceEventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (DeviceEventHandler)arDelegates[i];
					this.NetworkNameChanged-=del;
				}
				this.NetworkNameChanged = null;
			}
			if(this.DeviceNameChanged != null)
			{
				Delegate[] arDelegates = this.DeviceNameChanged.GetInvocationList();
				DeviceEventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (DeviceEventHandler)arDelegates[i];
					this.DeviceNameChanged-=del;
				}
				this.DeviceNameChanged = null;
			}
			if(this.RecordDataReceived != null)
			{
				Delegate[] arDelegates = this.RecordDataReceived.GetInvocationList();
				EventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (EventHandler)arDelegates[i];
					this.RecordDataReceived-=del;
				}
				this.RecordDataReceived = null;
			}
			if(this.RecordStatusChanged != null)
			{
				Delegate[] arDelegates = this.RecordStatusChanged.GetInvocationList();
				DeviceRecordStatusEventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (DeviceRecordStatusEventHandler)arDelegates[i];
					this.RecordStatusChanged-=del;
				}
				this.RecordStatusChanged = null;
			}
			if(this.RecordDownloadData_Ready != null)
			{
				Delegate[] arDelegates = this.RecordDownloadData_Ready.GetInvocationList();
				RequestPackageAsync_ReadyEventHandler del;
				for(int i = 0;i<arDelegates.Length;i++)
				{
					del = (RequestPackageAsync_ReadyEventHandler)arDelegates[i];
					this.RecordDownloadData_Ready-=del;
				}
				this.RecordDownloadData_Ready = null;
			}

			// Objekt-Referenzen freigeben
			m_oTempLiveData_Sender = null;
			m_oTag = null;

			m_oaLiveViewerObjects = null;
			m_oDevice_Communicator = null;
			m_oaRecord_SequenzDataList = null;
			m_oaLive_SequenzDataList = null;
			m_oDevice_ParameterList = null;
			m_itfDeviceManager = null;
			m_itfSingleSequenz = null;
		}

		#endregion


		#region Serialize

		/// <summary>
		/// Reads each key in its own try block: an absent key traces the SerializationException,
		/// puts a default value in place and makes the result false, but reading goes on, so data
		/// stored with fewer keys still loads. The deserialization constructor does not look at the
		/// result.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo,StreamingContext oStrmContext)
		{
			bool bRet = true;
			SerializationException ex;
			
			try{m_iNetworkType = (int)oSerInfo.GetInt32("NetworkType");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_iNetworkType = (int)1;
				bRet = false;
			}
			
			try{m_strDeviceUniqueID = (string)oSerInfo.GetString("DeviceUniqueID");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strDeviceUniqueID = "";
				bRet = false;
			}

			try{m_strDeviceNetwork_MAC_Address = (string)oSerInfo.GetString("DeviceNetwork_MAC_Address");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strDeviceNetwork_MAC_Address = "";
				bRet = false;
			}
			
			try{m_iDeviceNetwork_AddressSettings = (int)oSerInfo.GetInt32("DeviceNetwork_AddressSettings");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_iDeviceNetwork_AddressSettings = 0;
				bRet = false;
			}
			
			try{m_strDeviceNetwork_Address = (string)oSerInfo.GetString("DeviceNetwork_Address");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strDeviceNetwork_Address = "192.168.2.10";
				bRet = false;
			}
			
			try{m_iDeviceNetwork_DataPort = (int)oSerInfo.GetInt32("DeviceNetwork_DataPort");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_iDeviceNetwork_DataPort = 10000;
				bRet = false;
			}
			
			try{m_iDeviceNetwork_MessagePort = (int)oSerInfo.GetInt32("DeviceNetwork_MessagePort");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_iDeviceNetwork_MessagePort = 10001;
				bRet = false;
			}

			try{m_strDeviceNetwork_Mask = (string)oSerInfo.GetString("DeviceNetwork_Mask");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strDeviceNetwork_Mask = "255.255.0.0";
				bRet = false;
			}
			
			try{m_strDeviceNetwork_Gateway = (string)oSerInfo.GetString("DeviceNetwork_Gateway");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strDeviceNetwork_Gateway = "0.0.0.0";
				bRet = false;
			}

			try{m_strDeviceNetwork_Search_Address = (string)oSerInfo.GetString("DeviceNetwork_Search_Address");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strDeviceNetwork_Search_Address = "239.255.2.3";
				bRet = false;
			}

			try{m_iDeviceNetwork_Search_Port = (int)oSerInfo.GetInt32("DeviceNetwork_Search_Port");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_iDeviceNetwork_Search_Port = 10002;
				bRet = false;
			}

			try{m_iDeviceNetwork_Search_TTL = (int)oSerInfo.GetInt32("DeviceNetwork_Search_TTL");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_iDeviceNetwork_Search_TTL = 32;
				bRet = false;
			}

			try{m_bUseProxy = (bool)oSerInfo.GetBoolean("UseProxy");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_bUseProxy = false;
				bRet = false;
			}

			try{m_iTimeOut = (int)oSerInfo.GetInt32("TimeOut");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_iTimeOut = 2000;
				bRet = false;
			}

			try{m_bDeviceConnectable = true;}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_bDeviceConnectable = true;
				bRet = false;
			}

			try{m_strCompanyDefinedName = (string)oSerInfo.GetString("CompanyDefinedName");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strCompanyDefinedName = "";
				bRet = false;
			}
			
			try{m_strHardwareVersion = (string)oSerInfo.GetString("HardwareVersion");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strHardwareVersion = "";
				bRet = false;
			}
			
			try{m_uiApplicationTypeID = (uint)oSerInfo.GetUInt32("ApplicationTypeID");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_uiApplicationTypeID = 0;
				bRet = false;
			}
            
			try{m_strApplicationTypeName = (string)oSerInfo.GetString("ApplicationTypeName");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strApplicationTypeName = "";
				bRet = false;
			}
			
			try{m_uiApplicationVersion = (uint)oSerInfo.GetUInt32("ApplicationVersion");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_uiApplicationVersion = 0;
				bRet = false;
			}
			
			try{m_uiRequiredExecutingAssemblyVersion = (uint)oSerInfo.GetUInt32("RequiredExecutingAssemblyVersion");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_uiRequiredExecutingAssemblyVersion = 0;
				bRet = false;
			}

			try{m_ulNetworkID = (ulong)oSerInfo.GetUInt64("NetworkID");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_ulNetworkID = 0;
				bRet = false;
			}
			
			try{m_strNetworkName = (string)oSerInfo.GetString("NetworkName");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strNetworkName = "";
				bRet = false;
			}
			
			try{m_strDeviceName = (string)oSerInfo.GetString("DeviceName");}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_strDeviceName = "";
				bRet = false;
			}

			// Device_Parameters
			try{m_oDevice_ParameterList = (Device_ParameterList)oSerInfo.GetValue("Device_Parameters",typeof(Device_ParameterList));}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_oDevice_ParameterList = new Device_ParameterList(this);
				bRet = false;
			}

			// LifeList
			try{m_oaLive_SequenzDataList = (Device_SequenzDataList)oSerInfo.GetValue("Live_SequenzDataList",typeof(Device_SequenzDataList));}
			catch (SerializationException e)
			{
				ex = e;
				Trace.WriteLine(ex.ToString());
				m_oaLive_SequenzDataList = new Device_SequenzDataList();
				bRet = false;
			}

			return bRet;
		}


		/// <summary>
		/// Writes exactly the keys Deserialize reads, so key names and value types must stay the
		/// same on both sides.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo,StreamingContext oStrmContext)
		{
			// Network
			oSerInfo.AddValue("NetworkType",m_iNetworkType);
			oSerInfo.AddValue("DeviceUniqueID",(string)m_strDeviceUniqueID);

			oSerInfo.AddValue("DeviceNetwork_MAC_Address",(string)m_strDeviceNetwork_MAC_Address);
			oSerInfo.AddValue("DeviceNetwork_AddressSettings",(int)m_iDeviceNetwork_AddressSettings);
			oSerInfo.AddValue("DeviceNetwork_Address",(string)m_strDeviceNetwork_Address);
			oSerInfo.AddValue("DeviceNetwork_DataPort",(int)m_iDeviceNetwork_DataPort);
			oSerInfo.AddValue("DeviceNetwork_MessagePort",(int)m_iDeviceNetwork_MessagePort);
			oSerInfo.AddValue("DeviceNetwork_Mask",(string)m_strDeviceNetwork_Mask);
			oSerInfo.AddValue("DeviceNetwork_Gateway",(string)m_strDeviceNetwork_Gateway);
			oSerInfo.AddValue("DeviceNetwork_Search_Address",(string)m_strDeviceNetwork_Search_Address);
			oSerInfo.AddValue("DeviceNetwork_Search_Port",(int)m_iDeviceNetwork_Search_Port);
			oSerInfo.AddValue("DeviceNetwork_Search_TTL",(int)m_iDeviceNetwork_Search_TTL);

			oSerInfo.AddValue("UseProxy",(bool)m_bUseProxy);
			oSerInfo.AddValue("TimeOut",(int)m_iTimeOut);

			oSerInfo.AddValue("CompanyDefinedName",(string)m_strCompanyDefinedName);
			oSerInfo.AddValue("HardwareVersion",(string)m_strHardwareVersion);	// 001;
			oSerInfo.AddValue("ApplicationTypeID",(uint)m_uiApplicationTypeID);
			oSerInfo.AddValue("ApplicationTypeName",(string)m_strApplicationTypeName);	// Identcode: z.B. "[VED]-K7-IC1-DN-SB3-SB4-SB3 -DO-N11 -CO-BO001R"
			oSerInfo.AddValue("ApplicationVersion",(uint)m_uiApplicationVersion);		// Versionsnummer der Firmware
			oSerInfo.AddValue("RequiredExecutingAssemblyVersion",(uint)m_uiRequiredExecutingAssemblyVersion);		// Version der HMI
			oSerInfo.AddValue("NetworkID",(ulong)m_ulNetworkID);			// eindeutige ID für ein achsüberreifendes Netzwerk
			oSerInfo.AddValue("NetworkName",(string)m_strNetworkName);		// Bezeichnung für das Netzwerk
			oSerInfo.AddValue("DeviceName",(string)m_strDeviceName);			// z.B. Profilgerät

			// serialize parameterts
			oSerInfo.AddValue("Device_Parameters",(object)m_oDevice_ParameterList);
			// Trimming and storing happen while holding the live list's lock, on the device's own
			// list: a list with 5 entries has the range 1..4 removed and is stored with only its
			// first entry.
			lock(m_oaLive_SequenzDataList)
			{	
				// Alle bis auf die aktuellen Daten entfernen --> werden nie gespeichert
				if(m_oaLive_SequenzDataList.Count > 1)	m_oaLive_SequenzDataList.RemoveRange(1,(m_oaLive_SequenzDataList.Count-1));
				oSerInfo.AddValue("Live_SequenzDataList",(object)m_oaLive_SequenzDataList);
			}
		}


		/// <summary>
		/// Called by the formatter; all the work is in Serialize.
		/// </summary>
		public void GetObjectData(SerializationInfo oSerInfo,StreamingContext oStrmContext)
		{
		    Serialize(oSerInfo,oStrmContext);
		}


		/// <summary>
		/// Builds a new device around a cloned live list, then copies the network properties, the
		/// Tag and the parameter values. The copy has no communicator, record list, sequence or
		/// device manager until InitializeDevice is called on it.
		/// </summary>
		public object Clone()
		{
			Device_Device oClone = null;
			oClone = new Device_Device((Device_SequenzDataList)m_oaLive_SequenzDataList.Clone());
			oClone.CopyFrom(this);
			oClone.Device_ParameterList.CopyFrom(this.Device_ParameterList);
			return oClone;
		}

		#endregion


		/// <summary>
		/// Returns the same object as Device_Parameters_Typed, once as the interface and once as
		/// the concrete type.
		/// </summary>
		public IDevice_ParameterList Device_ParameterList
		{
			get	{return m_oDevice_ParameterList;}
		}


		public Device_ParameterList	Device_Parameters_Typed
		{
			get	{return m_oDevice_ParameterList;}
		}


		/// <summary>
		/// Host sequence set by InitializeDevice or SetRecord_SequenzDataList; translation and help
		/// go through it, and it is null before either is called.
		/// </summary>
		public ISingleSequenz SingleSequenz
		{
			get	{return m_itfSingleSequenz;}
		}


		public int NetworkType	// 1 = TCP/IP -- zukünftig alternativ: CAN, etc
		{
			get	{return m_iNetworkType;}
		}


		public string DeviceUniqueID
		{
			get	{return m_strDeviceUniqueID;}
		}


		public string DeviceNetwork_MAC_Address
		{
			get	{return m_strDeviceNetwork_MAC_Address;}
		}


		/// <summary>
		/// Only 0 and 1 are accepted; any other value throws before the stored value or the
		/// modified flag is touched.
		/// </summary>
		public int DeviceNetwork_AddressSettings		// 0 = Static, 1 = DHCP + AutoIP
		{
			get	{return m_iDeviceNetwork_AddressSettings;}
			set	
			{
				if((value != 0) && (value != 1))
				{
					Exception e = new Exception("Invalid DeviceNetwork_AddressSettings value");
					throw e;
				}
				if(m_iDeviceNetwork_AddressSettings != value) m_bModifiedFlag = true;
				m_iDeviceNetwork_AddressSettings = value;
			}
		}


		/// <summary>
		/// Like the other network setters, this sets the modified flag only when the value really
		/// changes; the text is first parsed as an IP address when SendNetDat builds NETDAT.
		/// </summary>
		public string DeviceNetwork_Address
		{
			get	{return m_strDeviceNetwork_Address;}
			set
			{
				if(m_strDeviceNetwork_Address != value) m_bModifiedFlag = true;
				m_strDeviceNetwork_Address = value;
			}
		}


		public int DeviceNetwork_DataPort											// default 10000
		{
			get	{return m_iDeviceNetwork_DataPort;}
			set	
			{
				if(m_iDeviceNetwork_DataPort != value)		m_bModifiedFlag = true;
				m_iDeviceNetwork_DataPort = value;
			}
		}


		public int DeviceNetwork_MessagePort											// default 10001
		{
			get	{return m_iDeviceNetwork_MessagePort;}
			set	
			{
				if(m_iDeviceNetwork_MessagePort != value)	m_bModifiedFlag = true;
				m_iDeviceNetwork_MessagePort = value;
			}
		}


		public string DeviceNetwork_Mask											// default 255.255.0.0
		{
			get	{return m_strDeviceNetwork_Mask;}
			set
			{
				if(m_strDeviceNetwork_Mask != value) m_bModifiedFlag = true;
				m_strDeviceNetwork_Mask = value;
			}
		}


		public string DeviceNetwork_Gateway											// default 0.0.0.0
		{
			get	{return m_strDeviceNetwork_Gateway;}
			set
			{
				if(m_strDeviceNetwork_Gateway != value) m_bModifiedFlag = true;
				m_strDeviceNetwork_Gateway = value;
			}
		}


		public string DeviceNetwork_Search_Address									// default 239.255.2.3
		{
			get	{return m_strDeviceNetwork_Search_Address;}
			set
			{
				if(m_strDeviceNetwork_Search_Address != value) m_bModifiedFlag = true;
				m_strDeviceNetwork_Search_Address = value;
			}
		}


		public int DeviceNetwork_Search_Port											// default 10002
		{
			get	{return m_iDeviceNetwork_Search_Port;}
			set	
			{
				if(m_iDeviceNetwork_Search_Port != value)	m_bModifiedFlag = true;
				m_iDeviceNetwork_Search_Port = value;
			}
		}


		public int DeviceNetwork_Search_TTL											// default 32
		{
			get	{return m_iDeviceNetwork_Search_TTL;}
			set
			{
				// Clamps into 1..255 before comparing, so 0 is stored as 1 and 300 as 255.
				if(value < 1) value = 1;
				if(value > 255) value = 255;
				if(m_iDeviceNetwork_Search_TTL != value)	m_bModifiedFlag = true;
				m_iDeviceNetwork_Search_TTL = value;
			}
		}
		
		public bool UseProxy
		{
			get	{return m_bUseProxy;}
			set
			{
				if(m_bUseProxy != value)	m_bModifiedFlag = true;
				m_bUseProxy = value;
			}
		}


		public int TimeOut
		{
			get	{return m_iTimeOut;}
			set
			{
				if(m_iTimeOut != value)	m_bModifiedFlag = true;
				m_iTimeOut = value;
			}
		}


		/// <summary>
		/// Reports the connectable flag from the last NETDAT reply, or true after construction or
		/// disconnect.
		/// </summary>
		public bool IsDeviceConnectable()
		{
			return m_bDeviceConnectable;
		}


		public string CompanyDefinedName
		{
			get	{return m_strCompanyDefinedName;}
			set
			{
				if(m_strCompanyDefinedName != value) m_bModifiedFlag = true;
				m_strCompanyDefinedName = value;
			}
		}


		public string HardwareVersion
		{
			get	{return m_strHardwareVersion;}
			set
			{
				if(m_strHardwareVersion != value)	m_bModifiedFlag = true;
				m_strHardwareVersion = value;
			}
		}
		
		public uint ApplicationTypeID
		{
			get	{return m_uiApplicationTypeID;}
			set
			{
				if(m_uiApplicationTypeID != value)	m_bModifiedFlag = true;
				m_uiApplicationTypeID = value;
			}
		}
		
		public string ApplicationTypeName
		{
			get	{return m_strApplicationTypeName;}
			set 
			{
				if(m_strApplicationTypeName != value) m_bModifiedFlag = true;
				m_strApplicationTypeName = value;
			}
		}


		public uint ApplicationVersion
		{
			get	{return m_uiApplicationVersion;}
			set
			{
				if(m_uiApplicationVersion != value)	m_bModifiedFlag = true;
				m_uiApplicationVersion = value;
			}
		}


		public string GetApplicationVersion()		//	"V 1.2.2.0"
		{
			byte b1 = (byte)((m_uiApplicationVersion >> 24) & 0xFF);
			byte b2 = (byte)((m_uiApplicationVersion >> 16) & 0xFF);
			byte b3 = (byte)((m_uiApplicationVersion >> 8) & 0xFF);
			byte b4 = (byte)((m_uiApplicationVersion) & 0xFF);
			return string.Format("V {0}.{1}.{2}.{3}",b1,b2,b3,b4.ToString());		//	"V 1.2.2.0"
		}


		public uint RequiredExecutingAssemblyVersion
		{
			get	{return m_uiRequiredExecutingAssemblyVersion;}
			set
			{
				if(m_uiRequiredExecutingAssemblyVersion != value)	m_bModifiedFlag = true;
				m_uiRequiredExecutingAssemblyVersion = value;
			}
		}


		public string GetRequiredExecutingAssemblyVersion()		//	"V 1.2.2.0"
		{
			// Same byte split as GetApplicationVersion, applied to the required assembly version.
			byte b1 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 24) & 0xFF);
			byte b2 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 16) & 0xFF);
			byte b3 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 8) & 0xFF);
			byte b4 = (byte)((m_uiRequiredExecutingAssemblyVersion) & 0xFF);
			return string.Format("V {0}.{1}.{2}.{3}",b1,b2,b3,b4);		//	"V 1.2.2.0"
		}


		/// <summary>
		/// Read-only here; changed by SetNetworkName, CopyFrom, Deserialize and by APPDAT or NETDAT
		/// replies.
		/// </summary>
		public ulong NetworkID						// eindeutige ID für ein achsübergreifendes Netzwerk
		{
			get	{return m_ulNetworkID;}
		}
																

		public string NetworkName						// Bezeichnung für das Netzwerk
		{
			get	{return m_strNetworkName;}
		}
		
		
		/// <summary>
		/// Cuts the name to 64 characters, stores name and ID, then sends APPDAT and reads it back,
		/// so afterwards both fields hold what the device returned. NetworkNameChanged fires only
		/// on success and only if the requested name differed from the old one. A refused send
		/// throws just like an exception does, so the method returns true or throws, and the new
		/// values stay stored in both cases.
		/// </summary>
		public bool SetNetworkName(string strNetworkName,ulong ulNetworkID)
		{
			// string muss mit \0 enden und darf max 64 Zeichen haben. Aus Kompatibilitätsgründen sollte man aber nur 48 Zeichen + 1 \0 verwenden
			if(strNetworkName.Length > 64) strNetworkName = strNetworkName.Substring(0,64);
			bool bNetworkNameChanged = false;
			if(strNetworkName != m_strNetworkName) bNetworkNameChanged = true;
			m_strNetworkName = strNetworkName;
			m_ulNetworkID = ulNetworkID;
			m_bModifiedFlag = true;
          
			try
			{
				if(SendNetworkName())
				{
					if(bNetworkNameChanged)NetworkNameChanged_Raise();
					return true;
				}
			}
			
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not send Network name",ex);
			}
			
			throw new DeviceException(this,"Could not send Network name");
		}
		
		
		public event DeviceEventHandler NetworkNameChanged;
		
        
		protected void NetworkNameChanged_Raise()
		{
			if(NetworkNameChanged != null)
			{
				// The event args carry the current network name as their tag object, which after a
				// successful send is the name read back from the device.
				DeviceEventArgs e = new DeviceEventArgs(this,(object)m_strNetworkName);
				NetworkNameChanged(this,e);
			}
		}

        
		/// <summary>
		/// Read-only here; changed by SetDeviceName, CopyFrom, Deserialize and by APPDAT or NETDAT
		/// replies.
		/// </summary>
		public string DeviceName								// z.B. Profilgerät
		{
			get	{return m_strDeviceName;}
		}

		
		/// <summary>
		/// Cuts the name to 128 characters (a 150-character name keeps its first 128), stores it
		/// and sends it in APPDAT together with the network ID and name, then reads APPDAT back. On
		/// a false result or an exception the previous name is put back, though the modified flag
		/// stays set. DeviceNameChanged fires only after success and only when the name differed
		/// from the old one.
		/// </summary>
		public bool SetDeviceName(string strDeviceName)
		{
			// Bei Änderung neue mit der neuen Netzwerk-ID mit unseren Geräten / DeviceManagern kommunizieren - falls Gerät verbunden ist !
			if(strDeviceName.Length > 128) strDeviceName = strDeviceName.Substring(0,128);       
			bool bDeviceNameChanged = false;
			if(strDeviceName != m_strDeviceName) bDeviceNameChanged = true;

			// string muss mit \0 enden und darf max 128 Zeichen haben. Aus Kompatibilitätsgründen sollte man aber nur 100 Zeichen + 1 \0 verwenden
			if(strDeviceName.Length > 128) strDeviceName = strDeviceName.Substring(0,128);
            
			// Wir sichern den alten Wert um im Fall eines Kommunikationsfehlers diesen zu erhalten und dem Benutzer wiederherstellen zu können
			string strSaveOldName = m_strDeviceName;
			m_strDeviceName = strDeviceName;
			m_bModifiedFlag = true;
          
			try
			{
				if(SendDeviceName())
				{
					if(bDeviceNameChanged)	DeviceNameChanged_Raise();
					return true;
				}
			}
			
			catch
			{
				m_strDeviceName = strSaveOldName;
				throw new DeviceException(this,"Could not send Device name");
			}
			
			m_strDeviceName = strSaveOldName;
			return false;
		}

		public event DeviceEventHandler DeviceNameChanged;

		protected void DeviceNameChanged_Raise()
		{
			if(DeviceNameChanged != null)
			{
                
				// The args carry the current name, which after RequestAppDat is the name the
				// device sent back.
				DeviceEventArgs e = new DeviceEventArgs(this,(object)m_strDeviceName);
				DeviceNameChanged(this,e);
			}
		}


		public object Tag										// frei verfügbares Feld
		{
			get	{return m_oTag;}
			set {m_oTag = value;}
		}


		public event DeviceEventHandler Device_NetworkPropertiesChanged;

		protected void Device_NetworkPropertiesChanged_Raise(object oTag)
		{
			if(Device_NetworkPropertiesChanged != null)
			{
				// Passes the caller's object as the event tag.
				DeviceEventArgs e = new DeviceEventArgs(this,oTag);
				Device_NetworkPropertiesChanged(this,e);
			}
		}


		/// <summary>
		/// Copies every network and identity property, the connectable state and the Tag from the
		/// given object and marks this device modified; a null argument changes nothing. No events
		/// are raised and the live, record and parameter lists stay as they are.
		/// </summary>
		public void CopyFrom(IDevice_NetworkProperties itfNetProp)
		{

			if(itfNetProp != null)
			{
				m_iNetworkType = itfNetProp.NetworkType;
				m_strDeviceName = itfNetProp.DeviceName;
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
				m_strNetworkName =  itfNetProp.NetworkName;
				m_strDeviceName = itfNetProp.DeviceName;
				m_oTag = itfNetProp.Tag;
                
				m_bModifiedFlag = true;
			}
		}


		/// <summary>
		/// Decides in three tiers. If both unique IDs are longer than five characters they alone
		/// decide; otherwise, if both MAC strings are longer than five characters, the MACs and
		/// both ports must match; otherwise both addresses must be longer than five characters and
		/// network type, address and both ports must match. Example: equal MACs with data ports
		/// 10000 and 10003 are not the same device.
		/// </summary>
		public bool IsSame(IDevice_NetworkProperties itfNetProp)
		{
			bool bReturn = false;

			// Network-Eigenschaften vergleichen um mehr als eine Verbindung zum gleichen Gerät zu verhindern
			if(itfNetProp.DeviceUniqueID.Length > 5 && DeviceUniqueID.Length > 5)	// bei z.B. VED7 erst mal vorhanden !
			{
				if(itfNetProp.DeviceUniqueID.CompareTo(DeviceUniqueID) == 0) bReturn = true;
			}
			else
			{
				if(itfNetProp.DeviceNetwork_MAC_Address.Length > 5 && DeviceNetwork_MAC_Address.Length > 5)
				{
					if(itfNetProp.DeviceNetwork_MAC_Address.CompareTo(DeviceNetwork_MAC_Address) == 0)
					{
						if(itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort && 
							itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort) bReturn = true;
					}
				}
				else
				{
					if(itfNetProp.DeviceNetwork_Address.Length > 5 && DeviceNetwork_Address.Length > 5)
					{
						if(itfNetProp.NetworkType == NetworkType && 
							itfNetProp.DeviceNetwork_Address.CompareTo(DeviceNetwork_Address) == 0)
						{
							if(itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort && 
								itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort) bReturn = true;
						}
					}
				}
			}

			return bReturn;
		}


		public string GetDisplayName()
		{
			return DeviceName + " (" + DeviceNetwork_Address + " / " + DeviceNetwork_MAC_Address + ")";
		}

		public string GetDisplayAddress()
		{
			return DeviceNetwork_Address + " / " + DeviceNetwork_MAC_Address;
		}


		

		/***********************************************************************
		*	Translation
		/**********************************************************************/

		#region "Translation"

		public ITranslation_Host Translation_Host
		{
			// Explicit cast of the sequence: yields null while no sequence is set and throws
			// InvalidCastException if the sequence does not implement ITranslation_Host.
			get	{return (ITranslation_Host)m_itfSingleSequenz;}
		}


		public string Translate(string strID)
		{
			// Returns an empty string when no sequence is set; otherwise whatever the host
			// returns, which the two-argument overload treats as "not found" when it is null.
			if(m_itfSingleSequenz != null)	return m_itfSingleSequenz.Translate(strID);
			else 							return "";
		}

		public string Translate(string strID,string strDefault)
		{
			// Falls back to the default for a null ID, when there is no translation host, or when
			// the host returns null; an empty string from the host is returned as is.
			if(strID == null)			return strDefault;
			if(this.Translation_Host == null)	return strDefault;

			string strTranslation = Translate(strID);
			if(strTranslation == null)
			{
				Trace.Write("Translate: String not found " + strID + "\r\n");
				return strDefault;
			}
			else	return strTranslation;
		}

		#endregion


		#region IDevice Member

		public bool ModifiedFlag
		{
			get
			{
				// Any child list that reports a change latches this device's own flag to true, so
				// the flag stays set even if a child flag is later cleared on its own; the setter
				// pushes the value down to the parameter, live and record lists.
				bool bParameterListModified = false;
				if(m_oDevice_ParameterList != null) if(m_oDevice_ParameterList.ModifiedFlag) bParameterListModified = true;
				if(m_oaLive_SequenzDataList != null) if(m_oaLive_SequenzDataList.ModifiedFlag) bParameterListModified = true;
				if(m_oaRecord_SequenzDataList != null) if(m_oaRecord_SequenzDataList.ModifiedFlag) bParameterListModified = true;
				if(bParameterListModified) m_bModifiedFlag = true;
				return m_bModifiedFlag;
			}
			set
			{
				m_bModifiedFlag = value;
				if(m_oDevice_ParameterList != null) m_oDevice_ParameterList.ModifiedFlag = value;
				if(m_oaLive_SequenzDataList != null)	m_oaLive_SequenzDataList.ModifiedFlag = value;
				if(m_oaRecord_SequenzDataList != null)	m_oaRecord_SequenzDataList.ModifiedFlag = value;
			}
		}

		/// <summary>
		/// Shows a modal dialog with the current name; Cancel or an empty name returns false
		/// without contacting the device. The result of SetDeviceName is not checked, only an
		/// exception changes the outcome, and any exception, including a DeviceException, is
		/// wrapped in another DeviceException.
		/// </summary>
		public bool ChangeDeviceName()
		{
			// DeviceName erfragen
			Device_ChangeName_Dlg		oDevice_ChangeName_Dlg			= new Device_ChangeName_Dlg(this);
			oDevice_ChangeName_Dlg.m_strDeviceName = m_strDeviceName;

			if(oDevice_ChangeName_Dlg.ShowDialog() != DialogResult.OK)	return false;
			if(oDevice_ChangeName_Dlg.m_strDeviceName.Length <= 0)	return false;
			
			try
			{
				// Befehl ausführen
				this.SetDeviceName(oDevice_ChangeName_Dlg.m_strDeviceName);
			}
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not send Device name",ex);
			}

			return true;
		}

		
		/// <summary>
		/// Sends APPDAT and only on success reads it back; both steps must succeed for true.
		/// SendNetworkName does the same, because APPDAT carries the network ID and both names
		/// together.
		/// </summary>
		private bool SendDeviceName()
		{
			bool bRet = false;
			try
			{
				// APPDAT an Gerät senden
				if(SendAppDat())
				{
					// APPDAT vom Gerät abholen
					if(RequestAppDat())
						bRet = true;
				}
			}
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not send Device name",ex);
			}
			return bRet;
		}


		/// <summary>
		/// Same two steps as SendDeviceName; only the exception message differs.
		/// </summary>
		private bool SendNetworkName()
		{
			bool bRet = false;
			try
			{
				// APPDAT an Gerät senden
				if(SendAppDat())
				{
					// APPDAT vom Gerät abholen
					if(RequestAppDat())
						bRet = true;
				}
			}
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not send Network name",ex);
			}
			return bRet;
		}


		/// <summary>
		/// Builds a fixed 200-byte APPDAT payload: the 8-byte network ID, then 64 bytes of network
		/// name and 128 bytes of device name, each padded with zeros (8 + 64 + 128 = 200). Each
		/// char is cast to one byte, so only its low 8 bits are sent, and names longer than the
		/// field are cut.
		/// </summary>
		protected bool SendAppDat()
		{
			bool bSend = false;

			// MemoryStream für Optionen
			byte[] baAppDat = new byte[200];
			MemoryStream memOptions = null;
			BinaryWriter wswOptions = null;
			memOptions = new MemoryStream(baAppDat,0,baAppDat.Length);
			wswOptions = new BinaryWriter(memOptions);

			int iCharIndex;
			// BinaryWriter writes integers little-endian, and RequestAppDat reads them back the
			// same way.
			wswOptions.Write((ulong)m_ulNetworkID);

			for(iCharIndex = 0;iCharIndex < 64;iCharIndex++)
			{
				if(iCharIndex < m_strNetworkName.Length)						wswOptions.Write((byte)m_strNetworkName[iCharIndex]);
				else                                						wswOptions.Write((byte)0);
			}

			for(iCharIndex = 0;iCharIndex < 128;iCharIndex++)
			{
				if(iCharIndex < m_strDeviceName.Length)						wswOptions.Write((byte)m_strDeviceName[iCharIndex]);
				else                                						wswOptions.Write((byte)0);
			}

			// stream schliessen, ohne diese Anweisung funktioniert es nicht
			wswOptions.Close();
			memOptions.Close();

			// The package is disposed on both the success and the exception path; a refused send
			// is returned as false without throwing.
			Device_DataPackage oCpAPPDAT = new Device_DataPackage("APPDAT");
			oCpAPPDAT.Data = baAppDat;

			try
			{
				bSend = oCpAPPDAT.SendPackage(m_oDevice_Communicator);
				oCpAPPDAT.Dispose();
			}
			catch(Exception ex)
			{
				oCpAPPDAT.Dispose();
				throw new DeviceException(this,"Could not send APPDAT",ex);
			}
			return bSend;
		}


		/// <summary>
		/// Requests APPDAT and parses it with the layout SendAppDat writes. A reply shorter than
		/// 200 bytes returns false and changes nothing; otherwise network ID, network name and
		/// device name are overwritten and each differing value sets the modified flag.
		/// </summary>
		protected bool RequestAppDat()
		{			
			Device_DataPackage oCpAPPDAT = new Device_DataPackage("APPDAT");
			bool bReq = false;

			try{bReq = oCpAPPDAT.RequestPackage(m_oDevice_Communicator);}
			catch(Exception ex){throw new DeviceException(this,"Could not Received APPDAT name",ex);}

			if(bReq == false) return bReq;

			MemoryStream memAPPDAT = null;
			BinaryReader brdAPPDAT = null;
			byte[] baAPPDAT = oCpAPPDAT.Data;
			// A short reply leaves every field untouched; the length check comes before any read.
			if(baAPPDAT.Length < 200) return false;

			memAPPDAT = new MemoryStream(baAPPDAT,0,baAPPDAT.Length);
			brdAPPDAT = new BinaryReader(memAPPDAT);

			ulong ulNetworkID = brdAPPDAT.ReadUInt64();
			if(m_ulNetworkID != ulNetworkID)		m_bModifiedFlag = true;
			m_ulNetworkID = ulNetworkID;

			string strName = "";
			int iCharIndex = 0;
			byte by;
			for(iCharIndex = 0;iCharIndex < 64;iCharIndex++)
			{
				by = brdAPPDAT.ReadByte();
				// Zero bytes are skipped wherever they appear, not treated as a terminator: the
				// bytes 'A', 'B', 0, 'C' give "ABC".
				if(by != 0)	strName += ((char)by);
			}
			if(strName != m_strNetworkName)	m_bModifiedFlag = true;
			m_strNetworkName = strName;

			strName = "";
			iCharIndex = 0;
			for(iCharIndex = 0;iCharIndex < 128;iCharIndex++)
			{
				by = brdAPPDAT.ReadByte();
				if(by != 0)	strName += ((char)by);
			}
			if(strName != m_strDeviceName)	m_bModifiedFlag = true;
			m_strDeviceName = strName;
                
			brdAPPDAT.Close();
			memAPPDAT.Close();
			oCpAPPDAT.Dispose();
			return true;
		}


		/// <summary>
		/// The communicator is null whenever the device is not connected.
		/// </summary>
		public IDevice_Communicator Device_Communicator	// kommunikationsobjekt, welches das versenden und empfangen von Daten übernimmt
		{
			get	{return m_oDevice_Communicator;}
		}


		public ISequenzDataList Live_SequenzDataList		// Live Messdatenliste
		{
			get	{return m_oaLive_SequenzDataList;}
		}


		/// <summary>
		/// Same live list as Live_SequenzDataList, returned as the concrete type.
		/// </summary>
		public Device_SequenzDataList Device_Live_SequenzDataList
		{
			get	{return m_oaLive_SequenzDataList;}
		}


		public ISequenzDataList Record_SequenzDataList	// Aufnahme-Messdatenliste
		{
			get	{return m_oaRecord_SequenzDataList;}
		}


		/// <summary>
		/// Same record list as Record_SequenzDataList, returned as the concrete type.
		/// </summary>
		public Device_SequenzDataList Device_Record_SequenzDataList
		{
			get	{return m_oaRecord_SequenzDataList;}
		}


		public event DeviceStatusEventHandler	DeviceStatusChanged;	// OK (Online) or Device not online (e.g. Network error)
		/// <summary>
		/// Public so other objects can report status through this device; a null args object is
		/// replaced by NotAvailable with error code 0, and nothing happens without subscribers.
		/// </summary>
		public void DeviceStatusChanged_Raise(object sender,DeviceStatusEventArgs e)
		{
			if(DeviceStatusChanged != null)
			{
				if(e == null) e = new DeviceStatusEventArgs(this, eDevice_DeviceStatus.NotAvailable ,0);
				DeviceStatusChanged(sender,e);
			}
		}


		public event EventHandler				LiveDataReceived;
		/// <summary>
		/// True while a live worker thread is decoding a frame or raising LiveDataReceived.
		/// </summary>
		public bool ProcessingLiveData
		{
			get
			{
				lock(this){return m_bProcessingLiveData;}
			}
		}

		/// <summary>
		/// Called with each incoming live message. It takes the gate without waiting, so if the
		/// previous frame is still being handled the new one is dropped instead of queued;
		/// otherwise the frame goes into the shared slot, a background thread is started, and this
		/// call blocks until the worker signals that it runs.
		/// </summary>
		public void LiveDataReceived_Raise(object sender,byte[] baMessageData)
		{
			if(baMessageData == null)					return;
			if(!m_oProcessingLiveData.WaitOne(0,false))		return;

			try
			{
				m_oTempLiveData_Sender = sender;
				m_baTempLiveData = baMessageData;

				System.Threading.Thread oLiveDataReceived_Raise_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(LiveDataReceived_Raise_Worker));
				oLiveDataReceived_Raise_Thread.Name = "LiveDataReceived_Raise_Thread";
				oLiveDataReceived_Raise_Thread.Priority = System.Threading.ThreadPriority.Normal;
				oLiveDataReceived_Raise_Thread.IsBackground = true;
				oLiveDataReceived_Raise_Thread.Start();

				// Auf Initialisierung des Worker-Threads warten
				m_oLiveDataReceived_Raise_Worker_Started.WaitOne();
			}
			catch
			{
				// If the thread cannot be started, the start signal is cleared and the gate
				// reopened so the next frame can try again.
				m_oLiveDataReceived_Raise_Worker_Started.Reset();
				m_oProcessingLiveData.Set();
			}
		}

		/// <summary>
		/// Marks processing, releases the raising thread, decodes the frame into the live list,
		/// clears the slot and raises LiveDataReceived with the sender passed in and null args. The
		/// gate is reopened in finally even when decoding or a handler throws; such exceptions are
		/// only traced.
		/// </summary>
		protected void LiveDataReceived_Raise_Worker()
		{
			// Flag, dass Daten gerade bearbeitet werden...
			lock(this){m_bProcessingLiveData = true;}
			m_oLiveDataReceived_Raise_Worker_Started.Set();

			try
			{
				if(m_baTempLiveData != null && m_oaLive_SequenzDataList != null) m_oaLive_SequenzDataList.DecodeData(m_baTempLiveData,true);
				m_baTempLiveData = null;
				if(LiveDataReceived != null) LiveDataReceived(m_oTempLiveData_Sender,null);
			}
			catch(System.Threading.ThreadAbortException ex)
			{
				// ResetAbort stops an abort of this thread from propagating beyond this handler,
				// so the finally block still reopens the gate and the thread ends normally.
				System.Threading.Thread.ResetAbort();
				System.Diagnostics.Trace.Write((string)ex.ExceptionState);
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.Write("Fehler in LiveDataReceived_Raise_Thread" + ex);  
			}
			finally
			{
				// Datenverarbeitungs-Thread freigeben
				m_oProcessingLiveData.Set();
				lock(this){m_bProcessingLiveData = false;}
			}
		}


		public event EventHandler				RecordDataReceived;

		/// <summary>
		/// Appends each record message to the record list and then raises RecordDataReceived, also
		/// when the message is null or the append fails. If appending fails or throws during a Live
		/// recording, AUTOOF is sent and the local state is reset to Inactive with every completion
		/// flag set, so the IsRecord_* and IsRecordDownloadData_Ready checks report the recording
		/// as finished.
		/// </summary>
		public void RecordDataReceived_Raise(object sender,byte[] baMessageData)
		{
			// eingehende Recorddaten an Recorddatenliste anhängen und an Clients weiterleiten
			try
			{
				if(baMessageData != null)
				{
					if(!Record_SequenzDataList.AppendData(baMessageData))
					{
						// Datenfehler bei Aufnahme
						if(RecordMode == eDevice_RecordMode.Live)
						{
							// AbortRecord sends over the network before the lock is taken; the
							// flags are then set together under lock(this).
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

				if(RecordDataReceived != null) RecordDataReceived(sender,null);
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.Write("Fehler in RecordDataReceived_Raise" + ex);  

				// Datenfehler bei Aufnahme
				if(RecordMode == eDevice_RecordMode.Live)
				{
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


		/// <summary>
		/// Requests an AUTOST package synchronously and passes it to RecordStatusReceived_Raise, so
		/// the status flags and RecordStatusChanged are updated exactly as for any other AUTOST.
		/// Returns false without a communicator or when the request is refused.
		/// </summary>
		public bool RequestRecordStatus()
		{
			if(m_oDevice_Communicator == null) return false;
	
			Device_DataPackage oCpAUTOST = new Device_DataPackage("AUTOST");
			try
			{
				if(!oCpAUTOST.RequestPackage(m_oDevice_Communicator))
				{
					oCpAUTOST.Dispose();
					return false;
				}
			}
			catch(Exception ex)
			{
				oCpAUTOST.Dispose();
				throw new DeviceException(this,"Could not get AUTOST Package  Record Status",ex);
			}
			this.RecordStatusReceived_Raise(this,new MessagePackage_Received_EventArgs(this,oCpAUTOST));
			oCpAUTOST.Dispose();
			return true;	// Auto RecordStatus erfragt
		}

		
		// empfangener Auto-Aufnahmestatus an anfragende Module weiterreichen
		public event DeviceRecordStatusEventHandler RecordStatusChanged;
		/// <summary>
		/// Snapshots mode and status, decodes an AUTOST payload of at least 40 bytes, sets the
		/// record progress flags from the new status and finally compares old and new values.
		/// RecordStatusChanged fires only if mode or status differs, and a change from any active
		/// mode to Inactive queues a live-mode update.
		/// </summary>
		public void RecordStatusReceived_Raise(object sender,MessagePackage_Received_EventArgs e)
		{
			Device_Device oDevice = this;
			
			eDevice_RecordMode eAlt_RecordMode,eNeu_RecordMode;
			eDevice_RecordStatus_V0101 eAlt_RecordStatus,eNeu_RecordStatus;
			lock(oDevice)
			{
				eAlt_RecordMode = m_eRecordMode;
				eAlt_RecordStatus = m_eRecordStatus;
			}

			if(e == null)
			{
				e = new MessagePackage_Received_EventArgs(this,null);
			}
			else
			{
				if(e.MessagePackage != null)
				{
					MemoryStream memData = null;
					BinaryReader brd = null;

					memData = new MemoryStream(e.MessagePackage.Data,0,e.MessagePackage.Data.Length);
					brd = new BinaryReader(memData);

					// Layout: mode (4), status (4), memory used (4), memory available (4), then
					// maximum, used and available duration as 8-byte millisecond counts, 4*4 + 3*8
					// = 40 bytes. A shorter payload changes no value, though the status switch
					// below still runs on the current status.
					if(memData.Length >= 40)		// Grösse der Daten
					{
						int iMode,iStatus;
						Int64 iInt64;
						iMode = brd.ReadInt32();
						iStatus = brd.ReadInt32();
						m_iRecordStatus_RecordMem_Used = brd.ReadInt32();
						m_iRecordStatus_RecordMem_Available = brd.ReadInt32();

						// Milliseconds times 10,000 gives ticks: 1500 ms becomes 15,000,000 ticks,
						// a TimeSpan of 1.5 seconds.
						iInt64 = brd.ReadInt64() * 10000;
						m_oRecordStatus_RecordDuration_Max = new TimeSpan(iInt64);		// 10.000 ticks = 1 Millisekunde

						iInt64 = brd.ReadInt64() * 10000;
						m_oRecordStatus_RecordDuration_Used = new TimeSpan(iInt64);

						iInt64 = brd.ReadInt64() * 10000;
						m_oRecordStatus_RecordDuration_Available = new TimeSpan(iInt64);

						// Status setzen
						Device_Device oDev = this;
						lock(oDev)
						{
							// The raw integers are cast straight to the enums, so the device's
							// numeric codes must match the enum values.
							m_eRecordMode = (eDevice_RecordMode)iMode;
							m_eRecordStatus = (eDevice_RecordStatus_V0101)iStatus;
							Trace.WriteLine("AUTOST empfangen: Mode = " + m_eRecordMode.ToString() + " / Status = " + m_eRecordStatus.ToString());
						}
					}

					if(brd != null)		brd.Close();
					if(memData != null)	memData.Close();

                    
					Device_Device oDevDev = this;
					lock(oDevDev)
					{
						switch(m_eRecordStatus)
						{
							// Every error state and NotAvailable is collapsed to
							// Ready_NoDataAvailable with mode Inactive, so RecordStatus_V0101 and
							// the change event never show the error value itself. If the device
							// was already Ready_NoDataAvailable and Inactive, an error reply
							// therefore raises no event at all.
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

							// Both Ready states set every completion flag, including Stopped and
							// DataStatusReceived, and clear RecordContinued.
							case eDevice_RecordStatus_V0101.Ready_NoDataAvailable:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_RecordContinued = false;
								m_bRecordStatus_Recorded = true;
								m_bRecordStatus_Stopped = true;
								m_bRecordStatus_DataStatusReceived = true;
								break;

							case eDevice_RecordStatus_V0101.Ready_DataAvailable:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_RecordContinued = false;
								m_bRecordStatus_Recorded = true;
								m_bRecordStatus_Stopped = true;
								m_bRecordStatus_DataStatusReceived = true;
								break;

							case eDevice_RecordStatus_V0101.Initializing:
								m_bRecordStatus_Initialized = false;
								m_bRecordStatus_RecordContinued = false;
								m_bRecordStatus_Recorded = false;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = false;
								break;

							case eDevice_RecordStatus_V0101.Initialized:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_RecordContinued = false;
								m_bRecordStatus_Recorded = false;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = false;
								break;

							// The waiting and recording states leave RecordContinued as it was, so
							// a continued recording keeps that flag until a state that clears it
							// arrives.
							case eDevice_RecordStatus_V0101.RecordCtrl_Waiting:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_Recorded = false;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = false;
								break;

							case eDevice_RecordStatus_V0101.RecordCtrl_Waited:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_Recorded = false;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = false;
								break;

							case eDevice_RecordStatus_V0101.RecordCtrl_Recording:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_Recorded = false;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = false;
								break;

							case eDevice_RecordStatus_V0101.RecordCtrl_Recorded:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_RecordContinued = false;
								m_bRecordStatus_Recorded = true;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = false;
								break;

							case eDevice_RecordStatus_V0101.Stopping:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_RecordContinued = false;
								m_bRecordStatus_Recorded = true;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = false;
								break;
							
							case eDevice_RecordStatus_V0101.Stopped:
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_RecordContinued = false;
								m_bRecordStatus_Recorded = true;
								m_bRecordStatus_Stopped = true;
								m_bRecordStatus_DataStatusReceived = false;
								break;

							// Download, archive and abort states leave every flag unchanged.
							case eDevice_RecordStatus_V0101.Downloading:
								break;

							case eDevice_RecordStatus_V0101.Downloaded:
								break;

							case eDevice_RecordStatus_V0101.Archivating:
								break;

							case eDevice_RecordStatus_V0101.Archivated:
								break;
						
							case eDevice_RecordStatus_V0101.Abort:
								break;

							// Continued sets DataStatusReceived and RecordContinued while Recorded
							// and Stopped stay false.
							case eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued:    
								m_bRecordStatus_Initialized = true;
								m_bRecordStatus_RecordContinued = true;
								m_bRecordStatus_Recorded = false;
								m_bRecordStatus_Stopped = false;
								m_bRecordStatus_DataStatusReceived = true;
								break;
						}
					}
				}
			}

			// Status ändern?
			Device_Device oDevCheck;
			lock(oDevCheck = this)
			{
				eNeu_RecordMode = m_eRecordMode;
				eNeu_RecordStatus = m_eRecordStatus;
			}
			// Record ended: open views get live frames again. Queued: this may be the message reception
			// thread, which goes on reading while LIVEON waits for the data connection.
			if(eAlt_RecordMode != eDevice_RecordMode.Inactive && eNeu_RecordMode == eDevice_RecordMode.Inactive)
				System.Threading.ThreadPool.QueueUserWorkItem(delegate { LiveModeAutomatic_UpdateDevice(); });

			// The event carries the sender passed in, which for RequestRecordStatus is this
			// device, together with the new mode and status.
			if(RecordStatusChanged != null)
			{
				if(eAlt_RecordMode != eNeu_RecordMode || eAlt_RecordStatus != eNeu_RecordStatus)
				{
					RecordStatusChanged(sender, new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.DeviceRecordStatus_V0101_EventArgs(this, eNeu_RecordMode, eNeu_RecordStatus));
				}
			}
		}

		
		public eDevice_RecordMode	RecordMode
		{
			get
			{
				lock(this){return m_eRecordMode;}
			}
		}


		/// <summary>
		/// Values not covered by the switch keep the translated "unknown" text.
		/// </summary>
		public string RecordMode_GetString(eDevice_RecordMode eRecordMode)
		{
			string strRetVal = Translate("eDevice_RecordMode.Unknown","Modus unbekannt");

			switch(eRecordMode)
			{
				case eDevice_RecordMode.Inactive:		strRetVal = Translate("eDevice_RecordMode.Inactive","Inaktiv");	break;
				case eDevice_RecordMode.Auto:			strRetVal = Translate("eDevice_RecordMode.Auto","Gesteuert");	break;
				case eDevice_RecordMode.Immediate:		strRetVal = Translate("eDevice_RecordMode.Immediate","Sofort");	break;
				case eDevice_RecordMode.Live:			strRetVal = Translate("eDevice_RecordMode.Live","Live");	break;
			}
			return strRetVal;
		}


		/// <summary>
		/// Only NotAvailable is mapped by name; every other V0101 value is cast by number to the
		/// older enum, so those numbers must be the same in both enums.
		/// </summary>
		public eDevice_RecordStatus RecordStatus
		{
			get
			{
				Trace.WriteLine("Depercated Device-Interface Function was called !");
				Device_Device oDevice = this;
				eDevice_RecordStatus_V0101 eRecordStatus;
				lock(oDevice)	eRecordStatus = m_eRecordStatus;

				eDevice_RecordStatus eRetVal;
				if(eRecordStatus == eDevice_RecordStatus_V0101.NotAvailable)
				{
					eRetVal = eDevice_RecordStatus.NotAvailable;
				}
				else 		eRetVal = (eDevice_RecordStatus)eRecordStatus;
				return eRetVal;
			}
		}
		
		public eDevice_RecordStatus_V0101 RecordStatus_V0101
		{
			get
			{
				lock(this){return m_eRecordStatus;}
			}
		}


		/// <summary>
		/// Casts the older enum to V0101 by number and reuses the V0101 texts.
		/// </summary>
		public string RecordStatus_GetString(eDevice_RecordStatus eRecordStatus)
		{
			Trace.WriteLine("Deperacted Device-Interface Function was called !");
			return RecordStatus_GetString((eDevice_RecordStatus_V0101)eRecordStatus);
		}

		/// <summary>
		/// Each case looks up a translation key with a German default. Abort keeps the "unknown"
		/// text, RecordCtrl_Waiting chooses its key from IsRecord_Continued, and
		/// RecordCtrl_RecordContinued uses the Pausing key.
		/// </summary>
		public string RecordStatus_GetString(eDevice_RecordStatus_V0101 eRecordStatus_V0101)
		{
			string strRetVal = Translate("eDevice_RecordStatus.Unknown","Status unbekannt");

			switch(eRecordStatus_V0101)
			{
				case eDevice_RecordStatus_V0101.Archivating_Error:		strRetVal = Translate("eDevice_RecordStatus.Archivating_Error","Fehler bei 'Aufnahme wird archiviert'");	break;
				case eDevice_RecordStatus_V0101.Downloading_Error:		strRetVal = Translate("eDevice_RecordStatus.Downloading_Error","Fehler bei 'Aufnahme wird übertragen'");	break;
				case eDevice_RecordStatus_V0101.Stopping_Error:		strRetVal = Translate("eDevice_RecordStatus.Stopping_Error","Fehler bei 'Aufnahme wird abgeschlossen'");	break;
				case eDevice_RecordStatus_V0101.RecordCtrl_Recording_Error:	strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Recording_Error","Fehler bei 'Aufnahme'");	break;
				case eDevice_RecordStatus_V0101.RecordCtrl_Waiting_Error:		strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Waiting_Error","Fehler bei 'Aufnahme wartend'");	break;
				case eDevice_RecordStatus_V0101.Initializing_Error:		strRetVal = Translate("eDevice_RecordStatus.Initializing_Error","Fehler bei 'Initialisierung'");	break;
				case eDevice_RecordStatus_V0101.Error:				strRetVal = Translate("eDevice_RecordStatus.Error","Fehler");	break;
				case eDevice_RecordStatus_V0101.NotAvailable:			strRetVal = Translate("eDevice_RecordStatus.NotAvailable","Status nicht verfügbar");	break;
				case eDevice_RecordStatus_V0101.Ready_NoDataAvailable:				strRetVal = Translate("eDevice_RecordStatus.Ready_NoDataAvailable","Bereit (keine Aufnahme verfügbar)");	break;
				case eDevice_RecordStatus_V0101.Ready_DataAvailable:		strRetVal = Translate("eDevice_RecordStatus.Ready_DataAvailable","Bereit (Aufnahme verfügbar)");	break;
				case eDevice_RecordStatus_V0101.Initializing:			strRetVal = Translate("eDevice_RecordStatus.Initializing","Initialisierung...");break;
				case eDevice_RecordStatus_V0101.Initialized:			strRetVal = Translate("eDevice_RecordStatus.Initialized","Initialisiert");break;
				case eDevice_RecordStatus_V0101.RecordCtrl_Waiting:
					if(this.IsRecord_Continued())	strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_WaitingContinued","Aufnahme wartend auf Fortsetzung nach Pause...");
					else 						strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Waiting","Aufnahme wartend...");	
					break;
				case eDevice_RecordStatus_V0101.RecordCtrl_Waited:			strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Waited","Aufnahme wartend beendet");	break;
				case eDevice_RecordStatus_V0101.RecordCtrl_Recording:		strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Recording","Aufnahme...");	break;
				case eDevice_RecordStatus_V0101.RecordCtrl_Recorded:		strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Recorded","Aufnahme beendet");	break;
				case eDevice_RecordStatus_V0101.Stopping:				strRetVal = Translate("eDevice_RecordStatus.Stopping","Aufnahme wird abgeschlossen...");	break;
				case eDevice_RecordStatus_V0101.Stopped:				strRetVal = Translate("eDevice_RecordStatus.Stopped","Aufnahme abgeschlossen");	break;
				case eDevice_RecordStatus_V0101.Downloading:			strRetVal = Translate("eDevice_RecordStatus.Downloading","Aufnahme wird übertragen...");	break;
				case eDevice_RecordStatus_V0101.Downloaded:			strRetVal = Translate("eDevice_RecordStatus.Downloaded","Aufnahme übertragen");	break;
				case eDevice_RecordStatus_V0101.Archivating:			strRetVal = Translate("eDevice_RecordStatus.Archivating","Aufnahme wird archiviert...");	break;
				case eDevice_RecordStatus_V0101.Archivated:			strRetVal = Translate("eDevice_RecordStatus.Archivated","Aufnahme archiviert");	break;
				case eDevice_RecordStatus_V0101.Abort:				break;
				case eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued:		strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Pausing","Aufnahme pausiert...");	break;
			}
			return strRetVal;
		}

		/// <summary>
		/// These five values come from the last AUTOST reply of at least 40 bytes and are zero
		/// until one arrives.
		/// </summary>
		public int RecordStatus_RecordMem_Used		{get{return m_iRecordStatus_RecordMem_Used;}}			// RecordMem already used, Size of Recorded Data in Bytes
		public int RecordStatus_RecordMem_Available	{get{return m_iRecordStatus_RecordMem_Available;}}		// RecordMem available, Size of free Memory in Byte
		public TimeSpan RecordStatus_RecordDuration_Max	{get{return m_oRecordStatus_RecordDuration_Max;}}		// Auto-Mode: Maximale Recordlänge in Sekunden / Manual-Mode: Zeitslot des Recorders in Sekunden
		public TimeSpan RecordStatus_RecordDuration_Used	{get{return m_oRecordStatus_RecordDuration_Used;}}		// Auto-Mode: Verwendete Record Länge in Sekunden / Manual-Mode: Gerade aufgenommene Zeit in Sekunden
		public TimeSpan RecordStatus_RecordDuration_Available {get{return m_oRecordStatus_RecordDuration_Available;}}	// Auto-Mode: Verfügbare Länge der Recorders in Sekunden / Manual-Mode: Restzeit des noch aktuellen Zeitslots in Sekunden



		public bool IsRecord_Initialized()			// Auto-Aufnahme initialisiert?
		{
			return m_bRecordStatus_Initialized;
		}


		/// <summary>
		/// Clears every progress flag, then sends AUTOIN with the record mode, the PC's local time
		/// and the time master address; the flags are set again only by later AUTOST replies.
		/// Without a communicator or on a refused send the status becomes Initializing_Error and
		/// false is returned; exceptions, including the inner DeviceException, are wrapped in a
		/// DeviceException by the outer catch.
		/// </summary>
		public bool InitializeRecord(eDevice_RecordMode eRecordMode,System.Net.IPAddress oIPAddressTimeMaster)			// Auto-Aufnahme initialisieren		-CAUTOIN oder -CAUTOON
		{
			Trace.WriteLine("§§§ -CAUTOIN: InitializeRecord for mode = " + eRecordMode.ToString() + " for " + DeviceName);
 
			try
			{
				lock(this)
				{
					m_bRecordStatus_Initialized = false;
					m_bRecordStatus_Recorded = false;
					m_bRecordStatus_RecordContinued = false;
					m_bRecordStatus_Stopped = false;
					m_bRecordDownloadData_Ready = false;
					m_bRecordStatus_DataStatusReceived = false;
				}
			
				if(m_oDevice_Communicator == null)
				{
					lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.Initializing_Error;}
					return false;
				}

				// 52 bytes: mode (4), seven time fields (7*4 = 28), IPv4 field (4) and IPv6 field
				// (16).
				byte[] baAUTOIN = new byte[4+7*4+4+16];
					
				MemoryStream memAUTOIN = null;
				BinaryWriter wswAUTOIN = null;
				memAUTOIN = new MemoryStream(baAUTOIN,0,baAUTOIN.Length);
				wswAUTOIN = new BinaryWriter(memAUTOIN);

				// Modes map to -1, 0, 1 and 2; a value outside the switch stays 0 and is therefore
				// sent the same as Auto.
				int iMode = 0;
				switch(eRecordMode)
				{
					case eDevice_RecordMode.Inactive:		iMode = -1;	break;
					case eDevice_RecordMode.Auto:			iMode = 0;	break;
					case eDevice_RecordMode.Immediate:		iMode = 1;	break;
					case eDevice_RecordMode.Live:			iMode = 2;	break;
				}
				wswAUTOIN.Write(iMode);
				
				DateTime oDatTim = DateTime.Now;
				// Milliseconds are multiplied by 1000, so 250 ms goes out as 250000; second,
				// minute, hour, day, month and year follow as 32-bit integers.
				wswAUTOIN.Write(oDatTim.Millisecond * 1000);
				wswAUTOIN.Write(oDatTim.Second);
				wswAUTOIN.Write(oDatTim.Minute);
				wswAUTOIN.Write(oDatTim.Hour);
				wswAUTOIN.Write(oDatTim.Day);
				wswAUTOIN.Write(oDatTim.Month);
				wswAUTOIN.Write(oDatTim.Year);
					
				byte[] baZeitMaster;
				baZeitMaster = oIPAddressTimeMaster.GetAddressBytes();
				if(baZeitMaster.Length == 4)
				{
					int iByte;
					for(iByte = 0;iByte < 4;iByte++)
					{
						if(iByte < baZeitMaster.Length)	wswAUTOIN.Write(baZeitMaster[iByte]);
						else 						wswAUTOIN.Write((byte)0);
					}
					for(iByte = 0;iByte < 16;iByte++)
					{
						wswAUTOIN.Write((byte)0);
					}
				}
				else if(baZeitMaster.Length == 16)
				{
					int iByte;
					for(iByte = 0;iByte < 4;iByte++)
					{
						wswAUTOIN.Write((byte)0);
					}
					for(iByte = 0;iByte < 16;iByte++)
					{
						if(iByte < baZeitMaster.Length)	wswAUTOIN.Write(baZeitMaster[iByte]);
						else 						wswAUTOIN.Write((byte)0);
					}
				}

				wswAUTOIN.Close();
				memAUTOIN.Close();
              
				// The package is disposed on the success, refusal and exception paths alike.
				Device_CommandPackage oCpAUTOIN = new Device_CommandPackage("AUTOIN");
				try
				{
					oCpAUTOIN.Data = baAUTOIN;
					bool bSend = oCpAUTOIN.SendPackage(m_oDevice_Communicator);
					oCpAUTOIN.Dispose();
					oCpAUTOIN = null;
					if (!bSend)
					{
						lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.Initializing_Error;}
						return false;
					}
				}
	            
				catch(Exception ex)
				{
					oCpAUTOIN.Dispose();
					oCpAUTOIN = null;
					throw new DeviceException(this,"Could not initialize Auto Mode",ex);
				}
	            
				return true;
			}
			
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not Initialize Auto Record",ex);
			}
		}


		/// <summary>
		/// Sends AUTOON with no payload; the mode argument appears only in the trace. Flags and
		/// status change only when a later AUTOST reply arrives.
		/// </summary>
		public bool StartRecord(eDevice_RecordMode eRecordMode) 		// Aufnahme starten / fortsetzen
		{
			Trace.WriteLine("§§§ -CAUTOON: StartRecord for mode = " + eRecordMode.ToString() + " for " + DeviceName);

			try
			{
				if(m_oDevice_Communicator == null)
				{
					lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.RecordCtrl_Recording_Error;}
					return false;
				}
                
				// Befehle erzeugen
				Device_CommandPackage oCpAUTOON = new Device_CommandPackage("AUTOON");
              
				try
				{
					bool bSend = oCpAUTOON.SendPackage(m_oDevice_Communicator);
					oCpAUTOON.Dispose();
					oCpAUTOON = null;
					if (!bSend)
					{
						lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.RecordCtrl_Recording_Error;}
						return false;
					}
				}
	            
				catch(Exception ex)
				{
					oCpAUTOON.Dispose();
					oCpAUTOON = null;
					throw new DeviceException(this,"Could not start Auto Mode",ex);
				}
	           
				return true;
			}
			
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not Start Auto Record",ex);
			}
		}


		/// <summary>
		/// Reads the flag under lock(this), as RecordStatusReceived_Raise writes it.
		/// </summary>
		public bool IsRecord_Continued()			// Auto-Aufnahme fortgesetzt/gestartet?
		{
			bool bRecordStatus_RecordContinued = false;
			lock(this){bRecordStatus_RecordContinued = m_bRecordStatus_RecordContinued;}
			return bRecordStatus_RecordContinued;
		}


		public bool IsRecord_Recorded()			// Auto-Aufnahme beendet?
		{
			bool bRecordStatus_Recorded = false;
			lock(this){bRecordStatus_Recorded = m_bRecordStatus_Recorded;}
			return bRecordStatus_Recorded;
		}


		public bool IsRecord_Stopped()			// Auto-Aufnahme gestoppt?
		{
			bool bStopped = false;
			lock(this){bStopped = m_bRecordStatus_Stopped;}
			return bStopped;
		}


		public bool IsRecord_DataStatusReceived()	// Auto-AufnahmeStatus empfangen
		{
			bool bDataStatusReceived = false;
			lock(this){bDataStatusReceived = m_bRecordStatus_DataStatusReceived;}
			return bDataStatusReceived;
		}


		/// <summary>
		/// Set true by RecordDownloadData when there is nothing to fetch, by
		/// AutoDownloadData_Ready_Raise when a download ends, and by the error paths of recording
		/// and abort.
		/// </summary>
		public bool IsRecordDownloadData_Ready()
		{
            
			bool bData_Ready = false;
			lock(this){bData_Ready = m_bRecordDownloadData_Ready;}
			return bData_Ready;
		}


		/// <summary>
		/// Sends AUTOOF and then re-evaluates Automatic live mode. The local record mode is not
		/// changed here, so unless it was already Inactive, HandleLiveMode still sees a recording
		/// and sends nothing; streaming resumes when the next AUTOST reports Inactive and
		/// RecordStatusReceived_Raise queues the update.
		/// </summary>
		public bool AbortRecord()					// Auto-Aufnahme abbrechen			-CAUTOOF
		{
			Trace.WriteLine("§§§ -CAUTOOF: AbortRecord of " + DeviceName);

			// Befehle erzeugen
			if(m_oDevice_Communicator == null)
			{
				lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.Stopping_Error;}
				return false;
			}

			Device_CommandPackage oCpAUTOOF = new Device_CommandPackage("AUTOOF");
			try
			{
				bool bSend = oCpAUTOOF.SendPackage(m_oDevice_Communicator);
				oCpAUTOOF.Dispose();
				oCpAUTOOF = null;
				if (!bSend)
				{
					// A refused AUTOOF marks Stopping_Error and Recorded but leaves Stopped and
					// the download flag as they were, while an exception also sets those, so only
					// the exception case makes the recording look finished.
					lock(this)
					{
						m_eRecordStatus = eDevice_RecordStatus_V0101.Stopping_Error;
						m_bRecordStatus_RecordContinued = false;
						m_bRecordStatus_Recorded = true;
					}
					return false;
				}
			}
			
			catch(Exception ex)
			{
				oCpAUTOOF.Dispose();
				oCpAUTOOF = null;
				lock(this)
				{
					m_eRecordStatus = eDevice_RecordStatus_V0101.Stopping_Error;
					m_bRecordStatus_RecordContinued = false;
					m_bRecordStatus_Recorded = true;

					m_bRecordStatus_Stopped = true;
					m_bRecordDownloadData_Ready = true;
					m_bRecordStatus_DataStatusReceived = true;
				}
				throw new DeviceException(this,"Could not stop Auto Mode",ex);
			}
	            
			LiveModeAutomatic_UpdateDevice();
			
			return true;
		}


		/// <summary>
		/// Starts the asynchronous AUTODT download. Without Ready_DataAvailable there is
		/// nothing to fetch: the download is marked ready at once and true is returned without
		/// using the connection. Otherwise true only means the request has started; the result
		/// arrives through AutoDownloadData_Ready_Raise.
		/// </summary>
		public bool RecordDownloadData()			// Auto-Aufnahme herunterladen	-UAUTODT
		{
			Trace.WriteLine("§§§ -UAUTODT: RecordDownloadData from "+  DeviceName);

			// Reads the status under lock through RecordStatus_V0101; any state other than
			// Ready_DataAvailable counts as nothing to download.
			if(RecordStatus_V0101 != eDevice_RecordStatus_V0101.Ready_DataAvailable)
			{
				// keine Aufnahmedaten verfügbar --> signal zugestandener Ablauf
				lock(this){m_bRecordDownloadData_Ready = true;}
				return true;
			}

			// normale Abarbeitung mit Datenübertragung
			lock(this){m_bRecordDownloadData_Ready = false;}

			// Befehle erzeugen	    
			if(m_oDevice_Communicator == null)
			{
				lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.Downloading_Error;}
				return false;
			}

			// The handler is attached before the request starts, so a reply that arrives at once
			// still reaches it; it is detached on both failure paths, and on success
			// AutoDownloadData_Ready_Raise detaches it and disposes the package.
			Device_DataPackage oCp_AUTODT = new Device_DataPackage("AUTODT");
			oCp_AUTODT.RequestPackageAsync_Ready += new RequestPackageAsync_ReadyEventHandler(AutoDownloadData_Ready_Raise);

			try
			{
				if(!oCp_AUTODT.RequestPackageAsync(m_oDevice_Communicator))
				{
					// Removing a new delegate with the same target and method removes the one
					// attached above.
					oCp_AUTODT.RequestPackageAsync_Ready -= new RequestPackageAsync_ReadyEventHandler(AutoDownloadData_Ready_Raise);
					oCp_AUTODT.Dispose();
					lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.Downloading_Error;}
					return false;
				}
			}
			catch(Exception ex)
			{
				oCp_AUTODT.RequestPackageAsync_Ready -= new RequestPackageAsync_ReadyEventHandler(AutoDownloadData_Ready_Raise);
				oCp_AUTODT.Dispose();
				lock(this){m_eRecordStatus = eDevice_RecordStatus_V0101.Downloading_Error;}
				throw new DeviceException(this,"Could not start downloading Record Data",ex);
			}
			
			return true;		// gestartet über RecordDownloadData_Ready--Event !
		}


		public bool RecordToFile_Enable
		{
			get	{return m_bRecordToFile_Enable;}
			set 	{m_bRecordToFile_Enable = value;}
		}


		public string RecordToFile_Path
		{
			get	{return m_strRecordToFile_Path;}
			set 	{m_strRecordToFile_Path = value;}
		}


		// Event wird geworfen, wenn anfragende Module das herunterladen auswerten können sollen
		public event RequestPackageAsync_ReadyEventHandler RecordDownloadData_Ready;

		/// <summary>
		/// Completion handler of the AUTODT request. On success the data is appended to the record
		/// list, or written to a new .sbor file when RecordToFile_Enable is set; a failed write or
		/// null args become failure args with no data. In every case the download is marked ready,
		/// RecordDownloadData_Ready is raised, Automatic live mode is re-evaluated and the package
		/// is detached and disposed.
		/// </summary>
		public void AutoDownloadData_Ready_Raise(object oDevice_DataPackageSender,RequestPackageAsync_Ready_EventArgs oAsync_Received_EventArgs)
		{
			if(oAsync_Received_EventArgs != null)
			{
				if(oAsync_Received_EventArgs.Success)
				{
					// Messdaten sofort auswerten oder irgendwo hinspeichern (-> zukünftig ?), damit keine Daten verlorengehen
					if(!RecordToFile_Enable)
					{
						// With no data or no record list nothing is appended, but the download
						// still counts as ready and listeners get the success args.
						if(oAsync_Received_EventArgs.ReceivedData != null && m_oaRecord_SequenzDataList != null) m_oaRecord_SequenzDataList.AppendData(oAsync_Received_EventArgs.ReceivedData);
					}
					else
					{
						// In Datei speichern
						try
						{
							// Dateiname generieren
							string strPath = DeviceNetwork_MAC_Address + " " + System.DateTime.Now.ToString();
							// The name is the MAC plus the current time in the local culture's
							// format; ':' becomes '-' and '\\', '/', '*' and '?' become '_', so a
							// time shown as 14:05:09 appears as 14-05-09 in the file name.
							strPath = strPath.Replace(":","-");
							strPath = strPath.Replace('\\','_');
							strPath = strPath.Replace('/','_');
							strPath = strPath.Replace('*','_');
							strPath = strPath.Replace('?','_');
							// RecordToFile_Path is prepended without adding a separator.
							strPath = RecordToFile_Path + strPath;

							if(strPath.Length > 0)
							{
								FileInfo fif = null;
								int	   iSuffixNumber = 0;
								// Tries the suffixes _0, _1, ... until the name does not exist
								// yet; if "…_0.sbor" exists the data goes to "…_1.sbor".
								do
								{
									fif = new FileInfo(strPath + "_" + iSuffixNumber.ToString() + ".sbor");
									iSuffixNumber ++;
								}
								while(fif.Exists);
								
								// The chosen name was just found to be free, so OpenOrCreate
								// creates a new file; FileShare.Read lets other processes read it
								// while it is written.
								FileStream fstr = fif.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
								fstr.Write(oAsync_Received_EventArgs.ReceivedData, 0, oAsync_Received_EventArgs.ReceivedData.Length);
								fstr.Flush();
								fstr.Close();
								fstr = null;
								fif = null;
							}
						}
						catch(System.IO.IOException e)
						{
							Trace.WriteLine(e.ToString());
							oAsync_Received_EventArgs = new RequestPackageAsync_Ready_EventArgs(false,null);
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							oAsync_Received_EventArgs = new RequestPackageAsync_Ready_EventArgs(false,null);
						}
					}					
				}
			}
			else
			{
				oAsync_Received_EventArgs = new RequestPackageAsync_Ready_EventArgs(false,null);
			}

			// RecordStatus: Download im Gerät fertig
			lock(this){m_bRecordDownloadData_Ready = true;}

			// Listeners get either the args from the request or the failure args built above.
			if(RecordDownloadData_Ready != null) RecordDownloadData_Ready(this,oAsync_Received_EventArgs);
			LiveModeAutomatic_UpdateDevice();	// starte Live-Modus, wenn benötigt !
			Device_DataPackage oCp_AUTODT = oDevice_DataPackageSender as Device_DataPackage;
			if(oCp_AUTODT!= null)
			{
				oCp_AUTODT.RequestPackageAsync_Ready -= new RequestPackageAsync_ReadyEventHandler(AutoDownloadData_Ready_Raise);
				oCp_AUTODT.Dispose();
			}
			oCp_AUTODT = null;
            
			GC.Collect();
		}

		#endregion


		/// <summary>
		/// Each call builds a new control bound to this device.
		/// </summary>
		public Control GetNewPropertyCtrl()
		{
			return new Device_PropertyCtrl(this);
		}


		public Control GetNewLiveCtrl()
		{
			return new Device_LiveCtrl(this);
		}


		public eDevice_LiveStatus LiveStatus
		{
			get
			{
				lock(this){return m_eLiveStatus;}
			}
		}


		/// <summary>
		/// Stores the live mode, then asks HandleLiveMode to switch streaming on; in Automatic mode
		/// nothing is sent until at least one viewer is registered. Returns false only without a
		/// communicator or when LIVEON is refused.
		/// </summary>
		public bool StartLive(eDevice_LiveMode eLiveMode)			// Device Livemode einstellen
		{
			Trace.Write("bStartLive: Device\r\n");
			if(m_oDevice_Communicator == null) return false;
			lock(this){m_eLiveMode = eLiveMode;}
			return HandleLiveMode(eDevice_LiveStatus.On);
		}


		/// <summary>
		/// Without a communicator returns false; otherwise HandleLiveMode sends LIVEOF only if
		/// streaming is on and no recording is active.
		/// </summary>
		public bool StopLive()									// Device Livemode beenden
		{
			Trace.Write("bStopLive: Device\r\n");
			if(m_oDevice_Communicator == null) return false;
			return HandleLiveMode(eDevice_LiveStatus.Off);
		}


		/// <summary>
		/// The only place that sends LIVEON and LIVEOF. When the device is not online it records
		/// Off and returns true. Streaming is switched on for Permanent mode, or for Automatic mode
		/// with at least one viewer, and only while the record mode is Inactive; in all other cases
		/// nothing is sent and true is returned, so true does not mean the status changed.
		/// </summary>
		protected bool HandleLiveMode(eDevice_LiveStatus eSetLiveStatus)	// Device Livemode setzen ohne Live Modus zu ändern
		{
			
			// Ist das Gerät auf Aufnahmemodus geschaltet, können wir das Livemode Streaming nicht akzeptieren
			// erst nach Beendigung des Recordmode können wir auch das Streaming Beginnen

			
			// Wenn das Gerät noch Offline ist, kann noch kein Livemode aktiviert werden
			if(!DeviceOnline)
			{
				lock(this){m_eLiveStatus = eDevice_LiveStatus.Off;}
				return true;
			}
			
			eDevice_RecordMode eRecordMode;
			eDevice_LiveMode eLiveMode;
			eDevice_LiveStatus eLiveStatus;
			lock(this)
			{
				eRecordMode = m_eRecordMode;
				eLiveMode = m_eLiveMode;
				eLiveStatus = m_eLiveStatus;
			}

			// Example: Automatic mode with 0 viewers and On requested matches neither branch, so
			// nothing is sent and the live status stays as it was.
			if(((eSetLiveStatus == eDevice_LiveStatus.On) && (eLiveMode == eDevice_LiveMode.Permanent))
				|| ((eSetLiveStatus == eDevice_LiveStatus.On) && (eLiveMode == eDevice_LiveMode.Automatic) && ((this.LiveModeAutomatic_ViewerCount) > 0)))		//	Livemodus soll aktiviert werden
			{
				if(eLiveStatus == eDevice_LiveStatus.Off)		// Noch nicht aktiviert
				{
					// LIVEON
					if(eRecordMode == eDevice_RecordMode.Inactive)
					{
						Device_CommandPackage oCpLIVEON = new Device_CommandPackage("LIVEON");
						try
						{
							bool bSend = oCpLIVEON.SendPackage(m_oDevice_Communicator);
							oCpLIVEON.Dispose();
							oCpLIVEON = null;
							// A refused LIVEON leaves the status Off and returns false; only a
							// successful send switches it On.
							if (!bSend)
							{
								Trace.Write("bStartLive: Device oCLIVEON.bSendPackage return false !\r\n");
								lock(this){m_eLiveStatus = eDevice_LiveStatus.Off;}
								return false;
							}
						}
						
						catch (Exception ex)
						{
							oCpLIVEON.Dispose();
							oCpLIVEON = null;
							lock(this){m_eLiveStatus = eDevice_LiveStatus.Off;}
							throw new DeviceException(this,"Could not start Live Mode",ex);
						}
                        
						// gestartet...erfolgreich auf aktiv schalten
						lock(this){m_eLiveStatus = eDevice_LiveStatus.On;}
					}
				}
			}
			else if(eSetLiveStatus == eDevice_LiveStatus.Off)		//	Livemodus soll deaktiviert werden
			{
				if(eLiveStatus == eDevice_LiveStatus.On)		// Livemodus ist gestartet
				{
					// LIVEOF
					if(eRecordMode == eDevice_RecordMode.Inactive)
					{
						Device_CommandPackage oCpLIVEOF = new Device_CommandPackage("LIVEOF");
						try
						{
							bool bSend = oCpLIVEOF.SendPackage(m_oDevice_Communicator);
							oCpLIVEOF.Dispose();
							oCpLIVEOF = null;
							if (!bSend)
							{
								// A refused LIVEOF keeps the status On, but an exception sets it
								// Off before the DeviceException is thrown.
								lock(this){m_eLiveStatus = eDevice_LiveStatus.On;}
								return false;
							}
						}
						
						catch (Exception ex)
						{
							oCpLIVEOF.Dispose();
							oCpLIVEOF = null;
							lock(this){m_eLiveStatus = eDevice_LiveStatus.Off;}
							throw new DeviceException(this,"Could not stop Live Mode",ex);
						}
                        
						// gestoppt...erfolgreich auf inaktiv schalten
						lock(this){m_eLiveStatus = eDevice_LiveStatus.Off;}
					}
				}
			}
			return true;
		}


		/// <summary>
		/// The setter stores the mode and re-applies the current live status through
		/// HandleLiveMode; errors there are only traced.
		/// </summary>
		public eDevice_LiveMode	LiveMode									// Live Mode einstellen / erfragen ( Manual / UpdateOnly / Auto )
		{
			get 
			{
				lock(this) {return m_eLiveMode;}
			}
			set
			{
				lock(this){m_eLiveMode = value;}
				try{HandleLiveMode(this.LiveStatus);}
				catch(Exception E)
				{
					Trace.WriteLine("LiveMode setter: HandleLiveMode threw: " + E.Message);
				}
				return;
			}
		}


		/// <summary>
		/// Adds the viewer only once (Contains compares with Equals) and re-evaluates Automatic
		/// live mode only when it was really added; returns the new count, or 0 after Dispose.
		/// </summary>
		public int LiveModeAutomatic_AddViewer(object oViewer)
		{
			if(m_oaLiveViewerObjects == null) return 0;
			if(!m_oaLiveViewerObjects.Contains(oViewer))
			{
				m_oaLiveViewerObjects.Add(oViewer);
				LiveModeAutomatic_UpdateDevice();
			}
			return m_oaLiveViewerObjects.Count;
		}


		/// <summary>
		/// Mirror of AddViewer: an unknown viewer changes nothing, and removing the last one lets
		/// Automatic mode send LIVEOF.
		/// </summary>
		public int LiveModeAutomatic_RemoveViewer(object oViewer)
		{
			if(m_oaLiveViewerObjects == null) return 0;
			if(m_oaLiveViewerObjects.Contains(oViewer))
			{
				m_oaLiveViewerObjects.Remove(oViewer);
				LiveModeAutomatic_UpdateDevice();
			}
			return m_oaLiveViewerObjects.Count;
		}


		/// <summary>
		/// Does nothing unless the live mode is Automatic: no viewers requests Off, any viewer
		/// requests On, both still subject to HandleLiveMode's online and record-mode checks.
		/// Exceptions are traced, so this method does not throw from event handlers or the thread
		/// pool.
		/// </summary>
		public void LiveModeAutomatic_UpdateDevice()				// Live Mode im Automatismus aktualisieren
		{
			if(m_oaLiveViewerObjects == null) return;
			if(m_eLiveMode == eDevice_LiveMode.Automatic)
			{
				try
				{
					if(m_oaLiveViewerObjects.Count <= 0) 	HandleLiveMode(eDevice_LiveStatus.Off);
					else                        		HandleLiveMode(eDevice_LiveStatus.On);
				}
				catch(Exception E)
				{
					Trace.WriteLine("LiveModeAutomatic_UpdateDevice: HandleLiveMode threw: " + E.Message);
				}
			}
		}


		/// <summary>
		/// Zero after Dispose has cleared the list reference.
		/// </summary>
		public int LiveModeAutomatic_ViewerCount		// Anzahl der eingetragenenen Clients
		{
			get
			{
				if(m_oaLiveViewerObjects == null) return 0;
				return m_oaLiveViewerObjects.Count;
			}
		}


		/// <summary>
		/// Clears every viewer and re-evaluates, which in Automatic mode stops streaming; Dispose
		/// calls this first.
		/// </summary>
		public void LiveModeAutomatic_ResetViewers()		// alle eingetragenen Clients löschen
		{
			if(m_oaLiveViewerObjects == null) return;
			m_oaLiveViewerObjects.Clear();
			LiveModeAutomatic_UpdateDevice();
		}


		public Control GetNewPlayCtrl()
		{
			return new Device_PlayerCtrl(this);
		}


		public Control GetNewExportCtrl()
		{
			return new Device_ExportCtrl(this);
		}


		public Control GetNewRecordCtrl()
		{
			return new Device_RecordCtrl(this);
		}


		#region "DeviceStatus"

		/// <summary>
		/// Needs at least 8 bytes: status code then error code as little-endian 32-bit integers.
		/// Shorter or absent data changes nothing and raises no event.
		/// </summary>
		public void DeviceStatusReceived_Raise(object sender,MessagePackage_Received_EventArgs e)
		{
			if(e == null) 
			{
				e = new MessagePackage_Received_EventArgs(this,null);
			}
			else
			{
				if(e.MessagePackage != null)
				{
					if(e.MessagePackage.Data.Length >= (4+4))		// Grösse der Daten
					{
						MemoryStream memData = null;
						BinaryReader brd = null;

						memData = new MemoryStream(e.MessagePackage.Data,0,e.MessagePackage.Data.Length);
						brd = new BinaryReader(memData);

						int iStatusCode = brd.ReadInt32();
						int iDeviceStatus_ErrorCode = brd.ReadInt32();

						if(brd != null)		brd.Close();
						if(memData != null)	memData.Close();

						SetDeviceStatus(iStatusCode,iDeviceStatus_ErrorCode);
					}
				}
			}
		}


		/// <summary>
		/// Only the OK_Online and Error_Online codes are taken over; every other code, including
		/// the number of Offline, becomes NotAvailable. The error code is passed through unchanged
		/// and the result is always true.
		/// </summary>
		public bool SetDeviceStatus(int iStatusCode,int iDeviceStatus_ErrorCode)
		{
			switch(iStatusCode)
			{
				case (int)eDevice_DeviceStatus.OK_Online:
					SetDeviceStatus(eDevice_DeviceStatus.OK_Online,iDeviceStatus_ErrorCode);
					break;
				case (int)eDevice_DeviceStatus.Error_Online:
					SetDeviceStatus(eDevice_DeviceStatus.Error_Online,iDeviceStatus_ErrorCode);
					break;
				default:
					SetDeviceStatus(eDevice_DeviceStatus.NotAvailable,iDeviceStatus_ErrorCode);
					break;
			}
			return true;
		}


		/// <summary>
		/// Raises DeviceStatusChanged only when the status or the error code differs from the
		/// stored pair, so the same status with a new error code also counts as a change.
		/// </summary>
		public bool SetDeviceStatus(eDevice_DeviceStatus eDeviceStatus,int iDeviceStatus_ErrorCode)
		{
			if(	(eDeviceStatus != m_eDeviceStatus) ||
				(iDeviceStatus_ErrorCode != m_iDeviceStatus_ErrorCode))
			{
				m_eDeviceStatus = eDeviceStatus;
				m_iDeviceStatus_ErrorCode = iDeviceStatus_ErrorCode;
				DeviceStatusChanged_Raise(this,new DeviceStatusEventArgs(this, eDeviceStatus ,iDeviceStatus_ErrorCode));
			}
			return true;
		}


		public int DeviceStatus_ErrorCode
		{
			get {return m_iDeviceStatus_ErrorCode;}	
		}


		/// <summary>
		/// Builds the key from the number: code 12 gives "eDevice_DeviceStatus_Error.12"; without a
		/// translation for it the generic "unknown" description is returned.
		/// </summary>
		public string DeviceStatus_ErrorCode_GetString(int iErrorCode)
		{
			string strErrorDesc = Translate("eDevice_DeviceStatus_Error.Unknown","Fehlerbeschreibung nicht verfügbar");
			string strTranslate = "eDevice_DeviceStatus_Error." + iErrorCode.ToString();
			strErrorDesc = Translate(strTranslate,strErrorDesc);
			return strErrorDesc;
		}


		/// <summary>
		/// Checks the connection locally before asking the device. No communicator sets Offline,
		/// and a communicator in any state other than OK_Online sets Error_Online; both return false.
		/// </summary>
		public bool RequestDeviceStatus()
		{
			if(m_oDevice_Communicator == null)
			{
				SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
				return false;
			}
			else if(m_oDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
			{
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				return false;
			}

			// STATUS is requested synchronously and decoded by DeviceStatusReceived_Raise, which
			// may raise DeviceStatusChanged.
			Device_DataPackage oCpSTATUS = new Device_DataPackage("STATUS");
			try
			{
				if(!oCpSTATUS.RequestPackage(m_oDevice_Communicator))
				{
					oCpSTATUS.Dispose();
					return false;
				}
			}
			catch(Exception ex)
			{
				oCpSTATUS.Dispose();
				throw new DeviceException(this,"Could not request Device Status",ex);
			}
			this.DeviceStatusReceived_Raise(this,new MessagePackage_Received_EventArgs(this,oCpSTATUS));
			oCpSTATUS.Dispose();
			return true;
		}


		/// <summary>
		/// Reading this can change the status and raise DeviceStatusChanged. No communicator, or
		/// one that is Offline, gives Offline; any other non-OK state gives Error_Online. With an OK
		/// communicator, the last status reported by the device is returned.
		/// </summary>
		public eDevice_DeviceStatus DeviceStatus
		{
			get
			{
				if(m_oDevice_Communicator == null)
				{
					SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
				}
				else if(m_oDevice_Communicator.Status == eDevice_CommunicatorStatus.Offline)
				{
					SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
				}
				else
				{
					if(m_oDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online) SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				}

				return m_eDeviceStatus;
			}
		}


		/// <summary>
		/// Values not covered by the switch fall back to the NotAvailable text.
		/// </summary>
		public string DeviceStatus_GetString(eDevice_DeviceStatus eDeviceStatus)
		{
			string strRetVal = Translate("eDevice_DeviceStatus.NotAvailable","Status nicht verfügbar");

			switch(eDeviceStatus)
			{
				case eDevice_DeviceStatus.NotAvailable:
					strRetVal = Translate("eDevice_DeviceStatus.NotAvailable","Status nicht verfügbar");
					break;

				case eDevice_DeviceStatus.OK_Online: 		
					strRetVal = Translate("eDevice_DeviceStatus.OK_Online","Bereit");
					break;
	
				case eDevice_DeviceStatus.Error_Online:	
					strRetVal = Translate("eDevice_DeviceStatus.Error_Online","Fehlerzustand");
					break;
				
				case eDevice_DeviceStatus.Offline:		
					strRetVal = Translate("eDevice_DeviceStatus.Offline","Getrennt");
					break;

				case eDevice_DeviceStatus.ConnectionFailed:	
					strRetVal = Translate("eDevice_DeviceStatus.ConnectionFailed","Verbindung unterbrochen");
					break;
			}
			return strRetVal;
		}

		#endregion


		#region "Connect & Synchronization"

		/********************************************************************
		 *********************** Connect / DisConnect komplet *************** 
		 ********************************************************************/

		public bool Connect(byte[] baDevicePassword,IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			// Opens the whole session in a fixed order: keep a working connection, otherwise
			// create the communicator, connect, send SYNCRO twice, log in, start the watchdog and
			// message reception, then read STATUS, NETDAT and AUTOST, send the PC time when no
			// recording runs and start Automatic live mode. Each failure sets Offline or
			// Error_Online and either returns false or throws a DeviceException; a
			// SecurityException from login passes through unchanged.
			long lReachPosition = 0;
			if(itfProgressCallback != null) lReachPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			// The progress budget is split in eighths of at least 1: 80 steps give 10 per stage, 5
			// steps give 1. Every return, true or false, first steps the callback to current
			// position plus lUseProgressSteps.
			long lStepIncrement = lUseProgressSteps / 8;
			if(lStepIncrement < 1) lStepIncrement = 1;

			// Prüfen, ob bereits Verbindung hergestellt--> VIsibility oder so
			Trace.Write("Connect(): Prüfe auf bestehende Verbindung\r\n");
			// An existing online connection that passes CheckConnection is kept and nothing is
			// resent; one that fails is disconnected before a new one is built.
			if(DeviceOnline)
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText1","Prüfe Verbindung mit {0}"),DeviceName));
				}
				if(CheckConnection())
				{
					Trace.Write("Bestehende Verbindung OK\r\n");
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return true;
				}
				DisConnect(null,0);
			}
			if(itfProgressCallback != null)
			{
				itfProgressCallback.Increment(lStepIncrement);
				itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText2","Vorbereitung für Verbindungsaufbau mit {0}"),DeviceName));
			}
			
			// A null live list, as Dispose leaves it, is rebuilt and initialized before any live
			// data can arrive.
			if(m_oaLive_SequenzDataList == null)
			{
				m_oaLive_SequenzDataList = new Device_SequenzDataList();
				m_oaLive_SequenzDataList.Initialize(SingleSequenz,this);
			}

			// Kommunikationsobjekt erzeugen
			try
			{
				// An existing communicator is reused; only a null one is replaced with a new
				// TCP/IP communicator.
				if (m_oDevice_Communicator == null)
				{
					Trace.Write("Keine Verbindung - erstelle Kommunikator: Device_Communicator_TCPIP\r\n");
					m_oDevice_Communicator = new Device_Communicator_TCPIP(this);
				}

				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText3","Verbindung zu {0} erstellen"),DeviceName));
				}
				// A refused connection returns false without changing the device status.
				if(!m_oDevice_Communicator.Connect(this,baDevicePassword))
				{
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return false;
				}
			}
			catch (Exception ex)
			{
				SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
				throw new DeviceException(this,"Could not create new Connection",ex);
			}
	        
			// SYNCRO -> Verbindungstest
			Device_CommandPackage oCpSYNCRO = new Device_CommandPackage("SYNCRO");
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText1","Prüfe Verbindung zu {0}"),DeviceName));
				}
				bool bSend = oCpSYNCRO.SendPackage(m_oDevice_Communicator);
				oCpSYNCRO.Dispose();
				oCpSYNCRO = null;
				if (!bSend)
				{
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return false;
				}
			}
			catch(Exception ex)
			{
				oCpSYNCRO.Dispose();
				oCpSYNCRO = null;
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could test Connection",ex);
			}

			// Und noch ein SYNCRO
			Device_CommandPackage oCpSYNCRO2 = new Device_CommandPackage("SYNCRO");
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText1","Prüfe Verbindung zu {0}"),DeviceName));
				}
				bool bSend = oCpSYNCRO2.SendPackage(m_oDevice_Communicator);
				oCpSYNCRO2.Dispose();
				oCpSYNCRO2 = null;
				if (!bSend)
				{
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return false;
				}
			}
			catch(Exception ex)
			{
				oCpSYNCRO2.Dispose();
				oCpSYNCRO2 = null;
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could test Connection",ex);
			}
	        
			// Login
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText4","Führe Authentifizierung mit {0} durch"),DeviceName));
				}
				// Runs after the SYNCRO checks and before the watchdog and message reception
				// start. A SecurityException is rethrown as is, which lets SetDeviceOnline and
				// OpenDevicePlugIn choose the shorter teardown that sends no LOGOUT.
				Send_Login(baDevicePassword);
			}
			catch(SecurityException ex)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw ex;
			}
			catch(Exception ex)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could not login to device",ex);
			}

			// Nachrichtenreceiverthread starten - Es wird nun auf Daten vom Gerät hin abgefragt !
			try{m_oDevice_Communicator.StartCommunicationWatchDog();		}	
			catch(Exception ex)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could not start CommunicationWatchDog",ex);
			}
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText5","Nachrichten-Verbindung zu {0} erstellen"),DeviceName));
				}
				if(!m_oDevice_Communicator.StartMessageReception())
				{
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return false;
				}
			}
			catch(Exception ex)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could not start Message Reception",ex);
			}
	        
			// Device-Status abfragen
			if(itfProgressCallback != null)
			{
				itfProgressCallback.Increment(lStepIncrement);
				itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText7","Lese Geräte Status von {0}"),DeviceName));
			}
			try
			{
				// A false result is turned into a DeviceException, which the catch below wraps
				// again after setting Error_Online; the same holds for NETDAT and AUTOST.
				if(!RequestDeviceStatus()) throw new DeviceException(this,"Could not read Device Status");
			}
			catch(Exception ex)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could not read Device Status",ex);
			}

			// NetDat abfragen
			try
			{
				if(!RequestNetDat()) throw new DeviceException(this,"Could not read netdat");
			}
			catch(Exception ex)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could not read netdat",ex);
			}
	        

			// Recordstatus abfragen
			try
			{
				if(!RequestRecordStatus()) throw new DeviceException(this,"Could not read RecordStatus");
			}
			catch(Exception ex)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could not read RecordStatus",ex);
			}

			// Zeit zu Gerät senden
			eDevice_RecordMode eRecordMode;
			Device_Device oDev;
			lock(oDev = this)
			{
				eRecordMode = m_eRecordMode;
			}
			// Uses the record mode from the AUTOST reply just read; while a recording runs, SETIME
			// is not sent.
			if(eRecordMode == eDevice_RecordMode.Inactive)
			{
				try
				{
					 Send_Time();
				}
				catch(Exception ex)
				{
					SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
					throw new DeviceException(this,"Could not Send_Time",ex);
				}
			}

			// LiveMode starten
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText6","Starte Live-Modus von {0}"),DeviceName));
				}
				// Automatic mode sends LIVEON only once a viewer is registered, so a fresh
				// connection without viewers does not stream yet.
				if(!StartLive(eDevice_LiveMode.Automatic))
				{
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return false;
				}
			}
			catch(Exception ex)
			{		
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				throw new DeviceException(this,"Could not start Live Mode",ex);
			}

			if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
			return true;
		}


		/// <summary>
		/// Payload is the password length as a 4-byte little-endian integer followed by the
		/// password bytes: a 6-byte password gives a 10-byte payload starting 06 00 00 00. The
		/// error reply decides the exception: 0x11 0x11 gives code 1 (invalid password), 0x22 0x22
		/// code 2 (timeout), 0x33 0x33 code 3 (used by another user); any other refusal is a
		/// DeviceException, and an exception during sending is reported as code 3.
		/// </summary>
		private void Send_Login(byte[] baDevicePassword)
		{
			// Without a communicator the login is skipped without error.
			if(m_oDevice_Communicator == null) return;
			
			// LOGIN Befehl an das Gerät senden
			byte[] baLOGIN = new byte[4 + baDevicePassword.Length];   // 4 Bytes für Länge des Devices Passworts

			// MemoryStream für Login
			MemoryStream memLOGIN = null;
			BinaryWriter wswLOGIN = null;
			memLOGIN = new MemoryStream(baLOGIN,0,baLOGIN.Length);
			wswLOGIN = new BinaryWriter(memLOGIN);
	        
			// Account für MemoryStream vorbereiten
			wswLOGIN.Write(baDevicePassword.Length);
			wswLOGIN.Write(baDevicePassword);

			// stream schliessen, ohne diese Anweisung funktioniert es nicht
			wswLOGIN.Close();
			memLOGIN.Close();
            
			Device_CommandPackage oCpLOGIN = new Device_CommandPackage("LOGIN_");
			oCpLOGIN.Data = baLOGIN;
            
			byte[] baERROR = new byte[0];
			bool bSend = true;
			try
			{
				bSend = oCpLOGIN.SendPackage(m_oDevice_Communicator);
				// ErrorReply is taken before the package is disposed because the refusal handling
				// below needs it.
				baERROR = oCpLOGIN.ErrorReply;
				oCpLOGIN.Dispose();
				oCpLOGIN = null;
			}
			catch
			{
				oCpLOGIN.Dispose();
				oCpLOGIN = null;
				throw new SecurityException(3,"Device used by other user");
			}

	        
			if(!bSend)
			{
				// check if it is a login error...
				if(baERROR.Length >= 2)
				{
					// wrong password error: byte0 + byte1 +16
					if (baERROR[0] == 0x11 && baERROR[1] == 0x11)
					{
						throw new SecurityException(1,"Invalid Password");
					}
					// password timeout error: byte0 + byte1 + 32
					if (baERROR[0] == 0x22 && baERROR[1] == 0x22)
					{
						throw new SecurityException(2,"Password Timeout");
					}
					// login failed error: byte0 + byte1 + 48
					// Device is used by a other user
					if (baERROR[0] == 0x33 && baERROR[1] == 0x33)
					{
						throw new SecurityException(3,"Device used by other user");
					}
				}
				// any other error
				throw new DeviceException(this,"Could not send password to device");
			}
		}


		/// <summary>
		/// A refused LOGOUT is ignored; exceptions are rethrown so DisConnect can collect them.
		/// </summary>
		private void Send_Logout()
		{
			if(m_oDevice_Communicator == null) return;

			Trace.WriteLine("Send_Logout() Sende LOGOUT an Gerät !");
            
			Device_CommandPackage oCpLOGOUT = new Device_CommandPackage("LOGOUT");
			try
			{
				bool bSend = oCpLOGOUT.SendPackage(m_oDevice_Communicator);
				oCpLOGOUT.Dispose();
				oCpLOGOUT = null;
				if (!bSend)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				oCpLOGOUT.Dispose();
				oCpLOGOUT = null;
				throw ex;
			}
		}


		/// <summary>
		/// Sends 28 bytes of seven 32-bit integers taken from local time: microseconds (ms * 1000),
		/// second, minute, hour, day, month and year, the same block AUTOIN carries. Any failure
		/// ends in an exception rather than a false result.
		/// </summary>
		private void Send_Time()
		{
			// Zeit an Gerät senden
			byte[] baSETIME = new byte[7*4];
			MemoryStream memSETIME = null;
			BinaryWriter wswSETIME = null;
			memSETIME = new MemoryStream(baSETIME,0,baSETIME.Length);
			wswSETIME = new BinaryWriter(memSETIME);
			DateTime oDatTim = DateTime.Now;
			wswSETIME.Write(oDatTim.Millisecond * 1000);
			wswSETIME.Write(oDatTim.Second);
			wswSETIME.Write(oDatTim.Minute);
			wswSETIME.Write(oDatTim.Hour);
			wswSETIME.Write(oDatTim.Day);
			wswSETIME.Write(oDatTim.Month);
			wswSETIME.Write(oDatTim.Year);
			wswSETIME.Close();
			memSETIME.Close();
			Device_CommandPackage oCpSETIME = new Device_CommandPackage("SETIME");
			oCpSETIME.Data = baSETIME;
			try
			{
				bool bSend = oCpSETIME.SendPackage(m_oDevice_Communicator);
				oCpSETIME.Dispose();
				oCpSETIME = null;
				if (!bSend)
				{
					throw new DeviceException(this,"Could not send time to device");
				}
			}
			catch
			{
				oCpSETIME.Dispose();
				oCpSETIME = null;
				throw new DeviceException(this,"Could not send time to device");
			}
		}


		/// <summary>
		/// Takes the session down in order: abort a Live recording, stop streaming, stop the
		/// watchdog, send LOGOUT, then disconnect and dispose the communicator. Each step has its
		/// own try block so a failure does not skip the later ones; only the last failure is kept
		/// and thrown at the very end, after the communicator is gone. Recordings in other modes
		/// keep running on the device.
		/// </summary>
		public bool DisConnect(IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			long lReachPosition = 0;
			if(itfProgressCallback != null) lReachPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			// Three progress increments: 90 steps give 30 each.
			long lStepIncrement = lUseProgressSteps / 3;
			if(lStepIncrement < 1) lStepIncrement = 1;
			
			Trace.WriteLine("DisConnect() Verbindung trennen / m_oDevice_Communicator löschen");
			Exception exThrowAtEnd = null;
			// Without a communicator there is nothing to close: the device is marked connectable
			// and Offline and true is returned.
			if(m_oDevice_Communicator == null)
			{
				m_bDeviceConnectable = true;
				SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				return true;
			}

			// Recording beenden
			try
			{
				if(this.RecordMode == eDevice_RecordMode.Live)
				{
					Trace.WriteLine("DisConnect() Live-Aufnahmemodus wird jetzt beendet");
					this.AbortRecord();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("DisConnect() Exception bei Live-Aufnahmemodus beenden");
				exThrowAtEnd = new DeviceException(this,"Could not stop Live-Record Mode",ex);
			}

			// LiveMode beenden
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText8","Beende Live-Modus von {0}"),DeviceName));
				}
				Trace.WriteLine("DisConnect() Live-Streaming wird jetzt beendet");
				StopLive();
			}
			catch(Exception ex)
			{
				Trace.WriteLine("DisConnect() Exception bei Live-Streaming beenden");
				exThrowAtEnd = new DeviceException(this,"Could not stop Live Mode",ex);
			}

			// Nachrichtenempfang
			try{m_oDevice_Communicator.StopCommunicationWatchDog();		}
			catch(Exception ex)
			{
				Trace.WriteLine("DisConnect() Exception bei StopCommunicationWatchDog");
				exThrowAtEnd = new DeviceException(this,"Could not stop CommunicationWatchDog",ex);
			}

			// Logout
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText9","Trenne Verbindung zu {0}"),DeviceName));
				}
				Send_Logout();
			}	
			catch(Exception ex)
			{
				Trace.WriteLine("DisConnect() Exception bei LOGOUT");
				exThrowAtEnd = new DeviceException(this,"Could not Disconnect",ex);
			}

			// Communicationobjekt löschen
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText9","Trenne Verbindung zu {0}"),DeviceName));
				}
				Trace.WriteLine("DisConnect() m_oDevice_Communicator.DisConnect()");
				m_oDevice_Communicator.DisConnect();
			}
	        
			catch(Exception ex)
			{
				Trace.WriteLine("DisConnect() Exception bei m_oDevice_Communicator.DisConnect()");
				exThrowAtEnd = new DeviceException(this,"Could not Disconnect",ex);
			}

			m_bDeviceConnectable = true;
			Trace.WriteLine("DisConnect() SetDeviceStatus to eDevice_DeviceStatus.Offline");
			try
			{
				// On success DeviceStatusChanged fires; after any failure the fields are written
				// directly, so no status event is raised before the exception is thrown.
				if(exThrowAtEnd == null) SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
				else
				{
					m_eDeviceStatus = eDevice_DeviceStatus.Offline;
					m_iDeviceStatus_ErrorCode = 0;
				}
			}
			catch(Exception ex)
			{
				exThrowAtEnd = new DeviceException(this,"Could Set Device Status",ex);
			}
			// Live status is forced Off whether or not LIVEOF went through.
			lock(this){m_eLiveStatus = eDevice_LiveStatus.Off;}
			Trace.WriteLine("DisConnect() SetDeviceStatus was set to eDevice_DeviceStatus.Offline");

			// Communicationobjekt löschen
			Trace.WriteLine("DisConnect() m_oDevice_Communicator.Dispose()");
			m_oDevice_Communicator.Dispose();
			m_oDevice_Communicator = null;

			if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
			if(exThrowAtEnd != null)
			{
				Trace.WriteLine("DisConnect() Fehler aufgetreten ! exThrowAtEnd");
				throw exThrowAtEnd;
			}
			return true;
		}


		/// <summary>
		/// Shorter teardown used after a SecurityException: no record abort, LIVEOF or LOGOUT is
		/// sent, only the watchdog is stopped and the communicator disconnected and disposed. The
		/// whole progress budget is one increment, and the device ends Offline with
		/// DeviceStatusChanged raised.
		/// </summary>
		public bool DisConnect_AfterSecurityException(IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			long lReachPosition = 0;
			if(itfProgressCallback != null) lReachPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lStepIncrement = lUseProgressSteps / 1;
			if(lStepIncrement < 1) lStepIncrement = 1;
			
			Trace.WriteLine("DisConnect_AfterSecurityException() Verbindung trennen / m_oDevice_Communicator löschen");
			Exception exThrowAtEnd = null;
			if(m_oDevice_Communicator == null)
			{
				SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				return true;
			}

			
			// Nachrichtenempfang
			try{m_oDevice_Communicator.StopCommunicationWatchDog();		}
			catch(Exception ex)
			{
				Trace.WriteLine("DisConnect() Exception bei StopCommunicationWatchDog");
				exThrowAtEnd = new DeviceException(this,"Could not stop CommunicationWatchDog",ex);
			}

			// Communicationobjekt löschen
			try
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText9","Trenne Verbindung zu {0}"),DeviceName));
				}
				Trace.WriteLine("DisConnect_AfterSecurityException() m_oDevice_Communicator.DisConnect()");
				m_oDevice_Communicator.DisConnect();
			}
			catch(Exception ex)
			{
				Trace.WriteLine("DisConnect_AfterSecurityException() Exception bei m_oDevice_Communicator.DisConnect()");
				// A failed disconnect first reports Error_Online and then Offline, so listeners
				// can see two changes in a row.
				SetDeviceStatus(eDevice_DeviceStatus.Error_Online,0);
				exThrowAtEnd = new DeviceException(this,"Could not Disconnect",ex);
			}

			m_bDeviceConnectable = true;
			Trace.WriteLine("DisConnect_AfterSecurityException() SetDeviceStatus to eDevice_DeviceStatus.Offline");
			SetDeviceStatus(eDevice_DeviceStatus.Offline,0);
			lock(this){m_eLiveStatus = eDevice_LiveStatus.Off;}
			Trace.WriteLine("DisConnect_AfterSecurityException() SetDeviceStatus was set to eDevice_DeviceStatus.Offline");

			// Communicationobjekt löschen
			Trace.WriteLine("DisConnect_AfterSecurityException() m_oDevice_Communicator.Dispose()");
			m_oDevice_Communicator.Dispose();
			m_oDevice_Communicator = null;

			if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
			if(exThrowAtEnd != null)
			{
				Trace.WriteLine("DisConnect_AfterSecurityException() Fehler aufgetreten ! exThrowAtEnd");
				throw exThrowAtEnd;
			}
			return true;
		}


		/// <summary>
		/// Returns true when the device is not online, as there is nothing to test. Otherwise a
		/// SYNCRO and a STATUS request must both succeed; exceptions are traced and turned into
		/// false.
		/// </summary>
		public bool CheckConnection()
		{
			if(DeviceOnline)
			{
				// SYNCRO -> Verbindungstest
				Device_CommandPackage oCpSYNCRO = new Device_CommandPackage("SYNCRO");
				try
				{
					bool bSend = oCpSYNCRO.SendPackage(m_oDevice_Communicator);
					oCpSYNCRO.Dispose();
					oCpSYNCRO = null;
					if (!bSend)
					{
						return false;
					}

					// Device-Status abfragen
					if(!RequestDeviceStatus()) return false;
				}
	        
				catch (Exception ex)
				{
					if(oCpSYNCRO != null)
					{
						oCpSYNCRO.Dispose();
						oCpSYNCRO = null;
					}
					Trace.WriteLine("CheckConnection has failed: " + ex.Message);
					return false;
				}
			}

			return true;
		}

		#endregion


		#region "Device Communication Error"

		public event DeviceEventHandler	DeviceCommunicationError;


		public bool ProcessingDeviceCommunicationError
		{
			get
			{
				// True while an error worker thread is delivering DeviceCommunicationError.
				lock(this){return m_bProcessingDeviceCommunicationError;}
			}
		}


		/// <summary>
		/// Hands the error data to one background worker; while an earlier error is still being
		/// delivered, new ones are dropped. The caller blocks until the worker has started.
		/// </summary>
		public void DeviceCommunicationError_Raise(object oCommunicationErrorData)
		{
			if(!m_oProcessingDeviceCommunicationError.WaitOne(0,false)) return;

			try
			{
				m_oTempCommunicationErrorData = new DeviceEventArgs(this,oCommunicationErrorData);

				System.Threading.Thread oDeviceCommunicationError_Raise_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(DeviceCommunicationError_Raise_Worker));
				oDeviceCommunicationError_Raise_Thread.Name = "DeviceCommunicationError_Raise_Worker";
				oDeviceCommunicationError_Raise_Thread.Priority = System.Threading.ThreadPriority.Normal;
				oDeviceCommunicationError_Raise_Thread.IsBackground = true;
				oDeviceCommunicationError_Raise_Thread.Start();

				// Auf Initialisierung des Worker-Threads warten
				m_oDeviceCommunicationError_Raise_Worker_Started.WaitOne();
			}
			catch
			{
				m_oDeviceCommunicationError_Raise_Worker_Started.Reset();
				m_oProcessingDeviceCommunicationError.Set();
			}
		}


		/// <summary>
		/// Raises DeviceCommunicationError with the stored args, then in finally clears the args
		/// slot and reopens the gate, whatever the handlers do; their exceptions are only traced.
		/// </summary>
		protected void DeviceCommunicationError_Raise_Worker()
		{
			// Flag, dass Daten gerade bearbeitet werden...
			lock(this){m_bProcessingDeviceCommunicationError = true;}
			m_oDeviceCommunicationError_Raise_Worker_Started.Set();

			try
			{
				if(DeviceCommunicationError != null) DeviceCommunicationError(this,m_oTempCommunicationErrorData);
			}
			catch(System.Threading.ThreadAbortException ex)
			{
				System.Threading.Thread.ResetAbort();
				System.Diagnostics.Trace.Write((string)ex.ExceptionState);
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.Write("Fehler in DeviceCommunicationError_Raise_Thread" + ex);  
			}
			finally
			{
				// Temp-Objekt löschen
				m_oTempCommunicationErrorData = null;
 
				// Datenverarbeitungs-Thread freigeben
				m_oProcessingDeviceCommunicationError.Set();
				lock(this){m_bProcessingDeviceCommunicationError = false;}
			}
		}


		#endregion


		#region "Set & Get Data"

		/// <summary>
		/// Connects if needed and then synchronizes parameters according to eSyncType. Already
		/// online returns true at once with no synchronization, and a null password returns false.
		/// Connect gets seven of the eight progress shares: 80 steps give 70 to Connect and 10 to
		/// each later stage.
		/// </summary>
		public bool SetDeviceOnline(byte[] baDevicePassword,eSynchronisationType eSyncType,IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			Trace.WriteLine("SetDeviceOnline(): Begin");
			long lReachPosition = 0;
			if(itfProgressCallback != null) lReachPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lStepIncrement = lUseProgressSteps / 8;
			if(lStepIncrement < 1) lStepIncrement = 1;

			if(this.DeviceOnline)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				return true;
			}

			bool bRet = true;

			if(baDevicePassword == null)
			{
				if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
				return false;
			}
				
			try
			{
				if(!Connect(baDevicePassword,itfProgressCallback,lStepIncrement*7))
				{
					Trace.Write("bSetDeviceOnline():Device Verbindung konnte nicht hergestellt werden\r\n");
					CloseDevicePlugIn(itfProgressCallback,lStepIncrement*7);
					return false;
				}
			}
			catch(SecurityException ex)
			{
				// A SecurityException uses the teardown that sends no LOGOUT and is rethrown
				// unchanged; a failing teardown is only traced.
				Trace.WriteLine("SetDeviceOnline(): Device bei Connect() eine SecurityException geworfen: " + ex.Message);
				try{CloseDevicePlugIn_AfterSecurityException(itfProgressCallback,lStepIncrement);}
				catch{Trace.Write("SetDeviceOnline():Exception bei CloseDevicePlugIn_AfterSecurityException\r\n");}
				throw ex;
			}
			catch(Exception ex)
			{
				try{CloseDevicePlugIn(itfProgressCallback,lStepIncrement);}
				catch{Trace.Write("SetDeviceOnline():Exception bei CloseDevicePlugIn\r\n");}
				throw new DeviceException(this,"OpenDevicePlugInCould not connect to Device",ex);
			}

			if(m_oDevice_ParameterList == null) m_oDevice_ParameterList = new Device_ParameterList();

			Trace.WriteLine("SetDeviceOnline(): Daten mit Gerät austauschen. Synchronisationsart: " + eSyncType.ToString());
			bool bSyncPara_RecordModeInactive = false;
			// While a recording runs the device's parameters are not changed, so OverrideInDevice
			// is downgraded to comparing, and the compare path then offers only "use device
			// values" or "close".
			if(this.RecordMode != eDevice_RecordMode.Inactive)
			{
				// Wenn der Aufnahmemodus aktiv ist, können wir natürlich nichts setzen !
				bSyncPara_RecordModeInactive = true;
				if(eSyncType == eSynchronisationType.OverrideInDevice)
				{
					// ...also nur Daten abholen und vergleichen
					eSyncType = eSynchronisationType.CompareAndRequestUser;
				}
			}

			// OverrideInDevice pushes the project's parameters to the device; a false result
			// closes the connection and returns false.
			if(eSyncType == eSynchronisationType.OverrideInDevice)
			{
				try
				{
					if(itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lStepIncrement);
						itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText10","Übertrage Daten zu {0}"),DeviceName));
					}
					if(!SendAllData())
					{
						Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
						CloseDevicePlugIn(itfProgressCallback,lStepIncrement);
						
						if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
						return false;
					}
				}
				catch(Exception ex)
				{
					try	{CloseDevicePlugIn(itfProgressCallback,lStepIncrement);}
					catch {}
					throw new DeviceException(this,"Could not send Data while Set Device Online",ex);
				}
			}
			else if(eSyncType == eSynchronisationType.OverrideInPlugIn)
			{
				// OverrideInPlugIn reads NETDAT and all parameters from the device into this
				// object.
				try
				{
					if(itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lStepIncrement);
						itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText11","Lese Daten von {0}"),DeviceName));
					}
					if(!RequestAllData())
					{
						Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
						CloseDevicePlugIn(itfProgressCallback,lStepIncrement);
						
						if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
						return false;
					}
				}
				catch(Exception ex)
				{
					try	{CloseDevicePlugIn(itfProgressCallback,lStepIncrement);}
					catch {}
					throw new DeviceException(this,"Could not get Data while Set Device Online",ex);
				}
			}
			else	// (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eSynchronisationType.CompareAndRequestUser) 
			{
				// Keeps a copy of the project's parameters, because RequestAllData overwrites the
				// parameter list with the device's values.
				Device_ParameterList oUserParameterList = new Device_ParameterList();
				oUserParameterList.CopyFrom(m_oDevice_ParameterList);

				if(itfProgressCallback != null)
				{
					itfProgressCallback.Increment(lStepIncrement);
					itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText12","Lese und vergleiche Daten von {0}"),DeviceName));
				}
				if(!RequestAllData())
				{
					Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
					CloseDevicePlugIn(itfProgressCallback,lStepIncrement);
					
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return false;
				}

				// die beiden Parameter Listen vergleichen
				bool bSynchronizeRequired = false;
				int iCount = oUserParameterList.Count; 
				int iIndex;
				// Only parameters that GetParameter finds in the device list are compared, project
				// parameters the device lacks are ignored, and a single difference is enough to
				// ask the user.
				for(iIndex = 0;iIndex < iCount;iIndex++)
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfUserPara = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter)oUserParameterList[iIndex];
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfDevicePara = null;
					itfDevicePara = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter)m_oDevice_ParameterList.GetParameter(itfUserPara);
					if(itfDevicePara != null)
					{
						if(!itfUserPara.Equals(itfDevicePara))
						{
							bSynchronizeRequired = true;
						}
					}
				}
				if(bSynchronizeRequired)
				{
					if(!bSyncPara_RecordModeInactive)
					{
						// Interaktive Nachfrage, welche Parameter Liste gilt
						if(System.Windows.Forms.DialogResult.Yes != System.Windows.Forms.MessageBox.Show(Translate("Device_PropertyCtrl.ParaSync","Parametereinstellungen im Projekt weichen von denen im Gerät ab.\r\nSollen die Einstellungen des Gerätes übernommen werden ?\r\n(Mit 'Nein' werden die Einstellungen des Projekts zum Gerät übertragen.)"),string.Format(Translate("CommonTitle.ConnectWith","Verbinden mit {0}"),this.GetQualifiedName()),System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question))
						{
							// Answer "No": the saved project values are restored and sent to the
							// device; "Yes" keeps the device values already loaded.
							m_oDevice_ParameterList.CopyFrom(oUserParameterList);
							if(!SendAllData())
							{
								Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
								CloseDevicePlugIn(itfProgressCallback,lStepIncrement);
								
								if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
								return false;
							}
						}
					}
					else
					{
						if(System.Windows.Forms.DialogResult.Yes != System.Windows.Forms.MessageBox.Show(Translate("Device_PropertyCtrl.ParaSync2","Some parameter settings are different between project and device.\r\nSince the device is in recording mode, the parameter setting of the device can not be adjusted.\r\nUse the parameter setting of the device for the project?\r\n(With 'No' the connection wil be closed)"),string.Format(Translate("CommonTitle.ConnectWith","Verbinden mit {0}"),this.GetQualifiedName()),System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question))
						{
							// During a recording, "No" restores the project values locally and
							// closes the connection, returning false.
							m_oDevice_ParameterList.CopyFrom(oUserParameterList);
							CloseDevicePlugIn(itfProgressCallback,lStepIncrement);
							if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
							return false;
						}
					}
				}
			}

			if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
			return bRet;
		}


		/// <summary>
		/// Wraps DisConnect; any exception becomes a DeviceException and a success is traced.
		/// </summary>
		public bool SetDeviceOffline(IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			bool bRet = true;
			try{Trace.Write("SetDeviceOffline():Gerät " + DeviceName + " geht offline\r\n");bRet = DisConnect(itfProgressCallback,lUseProgressSteps);}
			catch(Exception ex)
			{
				Trace.Write("SetDeviceOffline():Exception bei Gerät " + DeviceName + " offline gehen\r\n");
				throw new DeviceException(this,"Could not Set Device Offline",ex);
			}
			Trace.Write("SetDeviceOffline():Gerät " + DeviceName + " erfolgreich offline gegangen\r\n\r\n");
			return bRet;
		}


		/// <summary>
		/// True for every status except Offline, so Error_Online, NotAvailable and ConnectionFailed
		/// still count as online. Reading it goes through DeviceStatus and can therefore raise
		/// DeviceStatusChanged.
		/// </summary>
		public bool DeviceOnline
		{
			get
			{
				if(m_oDevice_Communicator == null)	return false;
                   
				eDevice_DeviceStatus eDevStatus = this.DeviceStatus;
				if(eDevStatus == eDevice_DeviceStatus.Offline)
					return false;
                
				return true;
			}
		}


		/// <summary>
		/// Reads NETDAT, then all parameters; false if not online or NETDAT is refused. A null
		/// parameter list is skipped and still counts as success.
		/// </summary>
		public bool RequestAllData()
		{
			if(!this.DeviceOnline)		return false;

			// Netzwerkeinstellungen abfragen
			try
			{
				if(!RequestNetDat())	return false;
			}
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not Request NETDAT",ex);
			}

			// Parameter abfragen
			try
			{
				if (m_oDevice_ParameterList != null)	m_oDevice_ParameterList.RequestAllParameter();
			}
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not Request PARAM_",ex);
			}

			return true;
		}


		/// <summary>
		/// Sends only the parameters, not NETDAT; a null parameter list gives false.
		/// </summary>
		public bool SendAllData()
		{
			bool bRet = false;
			try
			{
				if (m_oDevice_ParameterList != null)	bRet = m_oDevice_ParameterList.SendAllParameter();
			}
			catch(Exception ex)
			{
				throw new DeviceException(this,"Could not send PARAM_",ex);
			}

			return bRet;
		}


		/// <summary>
		/// Sends LEDTST when online; refusals are ignored and exceptions only traced, so the caller
		/// gets no result either way.
		/// </summary>
		public void IdentifyDevice()
		{
			if(!this.DeviceOnline)	return;

			Device_CommandPackage oCpLEDTST = new Device_CommandPackage("LEDTST");
	            
			try
			{
				bool bSend = oCpLEDTST.SendPackage(m_oDevice_Communicator);
				oCpLEDTST.Dispose();
				oCpLEDTST = null;
				if (!bSend)
				{
					return;
				}
			}
			
			catch(Exception e)
			{
				oCpLEDTST.Dispose();
				oCpLEDTST = null;
				Trace.WriteLine(e.ToString());
				Trace.WriteLine("Could not send LEDTST command");
			}
		}

		#endregion


		#region "Device Manager & Import/Export"


		/// <summary>
		/// True only when a device manager and a record list are both set.
		/// </summary>
		public bool IsUsed()
		{
			if(m_itfDeviceManager == null) return false;
			if(m_oaRecord_SequenzDataList == null) return false;
            
			return true;
		}


		/// <summary>
		/// Takes over the host sequence only if none is set yet. A list of another implementing
		/// type returns false and keeps the current list; null clears the record list and returns
		/// false; otherwise the result of Initialize is returned.
		/// </summary>
		public bool SetRecord_SequenzDataList(ISingleSequenz itfSingleSequenz,ISequenzDataList itfSequenzDataList)
		{
			bool bRes = false;
			// Recorddaten setzen
			if(itfSequenzDataList != null)
			{
				if(m_itfSingleSequenz == null) 			m_itfSingleSequenz = itfSingleSequenz;
				if(!(itfSequenzDataList is Device_SequenzDataList)) 	return false;
				m_oaRecord_SequenzDataList = (Device_SequenzDataList)itfSequenzDataList;
				bRes = m_oaRecord_SequenzDataList.Initialize(this.SingleSequenz,this);
				m_bModifiedFlag = true;
			}
			else
				m_oaRecord_SequenzDataList = null;

			return bRes;
		}


		/// <summary>
		/// Binds the device to its host: sequence, record and live lists (each initialized with
		/// that sequence), device manager and command delegate, then copies network properties from
		/// a found device. Returns false if the record list is not a Device_SequenzDataList (null
		/// included), a list fails to initialize, or the copied network type is not 1. Help setup
		/// failing is only traced; translation setup runs last and needs the sequence to implement
		/// ITranslation_Host.
		/// </summary>
		public bool InitializeDevice(ISingleSequenz itfSingleSequenz,ISequenzDataList itfSequenzDataList,IDeviceManager itfDeviceManagerRef,DelegateDeviceCommand dgtDeviceCommand,IDevice_NetworkProperties itfNetProp)
		{
			m_itfSingleSequenz = itfSingleSequenz;
			if(!(itfSequenzDataList is Device_SequenzDataList)) return false;
			if(itfSequenzDataList != null)
			{
				m_oaRecord_SequenzDataList = (Device_SequenzDataList)itfSequenzDataList;
				if(!m_oaRecord_SequenzDataList.Initialize(this.SingleSequenz,this)) return false;
			}
			if(m_oaLive_SequenzDataList != null) if(!m_oaLive_SequenzDataList.Initialize(this.SingleSequenz,this)) return false;
			if(itfDeviceManagerRef != null) m_itfDeviceManager = itfDeviceManagerRef;
			if(dgtDeviceCommand != null) m_Delegate_DeviceCommand = dgtDeviceCommand;
        
			// Kopiere Network-Eigenschaften aus gefundenem Gerät in dieses Objekt
			if(itfNetProp != null)
			{
				this.CopyFrom(itfNetProp);

				// Kommunikationsobjekt alle Objekte müssen vorher gesetzt sein !
				if(this.NetworkType != 1)	// TCP/IP
				{
					return false;
				}
			}

			if(!CreateHelpSupport())
			{
				Trace.Write("Open():Hilfe konnten nicht empfangen oder erzeugt werden werden\r\n");
			}

			// add translation support
			((ITranslation_Host)m_itfSingleSequenz).CreateTranslationSupport(m_itfSingleSequenz.FamilyPath + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.TranslationTable.xml");

			return true;
		}


		/// <summary>
		/// Already online returns true at once without requesting data. Otherwise it connects with
		/// seven eighths of the progress, reads all data, and fails if the status is then Offline
		/// or ConnectionFailed; each failure closes the connection again, and a SecurityException
		/// uses the shorter teardown and is rethrown unchanged.
		/// </summary>
		public bool OpenDevicePlugIn(byte[] baDevicePassword,IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			long lReachPosition = 0;
			if(itfProgressCallback != null) lReachPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			long lStepIncrement = lUseProgressSteps / 8;
			if(lStepIncrement < 1) lStepIncrement = 1;

			// eine Verbindung herstellen bzw. prüfen, ob bereits eine besteht...
			if(!DeviceOnline)
			{
				Trace.Write("OpenDevicePlugIn:Device Verbindung herstellen\r\n");
				
				try
				{
					Trace.Write("OpenDevicePlugIn():Connect to Device\r\n");
					if(!Connect(baDevicePassword,itfProgressCallback,lStepIncrement*7))
					{
						Trace.Write("OpenDevicePlugIn:Device Verbindung konnte nicht hergestellt werden\r\n");
						CloseDevicePlugIn(itfProgressCallback,lStepIncrement);
						if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
						return false;
					}
				}
				catch(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException ex)
				{
					try{CloseDevicePlugIn_AfterSecurityException(itfProgressCallback,lStepIncrement);}
					catch{}
					throw ex;
				}
				catch(Exception ex)
				{
					try{CloseDevicePlugIn(itfProgressCallback,lStepIncrement);}
					catch{}
					throw new DeviceException(this,"OpenDevicePlugInCould not connect to Device",ex);
				}
				
				// Daten abfragen
				try
				{
					if(itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lStepIncrement);
						itfProgressCallback.SetInfoText(string.Format(Translate("Device.ConnectInfoText11","Lese Daten von {0}"),DeviceName));
					}
					Trace.Write("OpenDevicePlugIn():Device Alle Daten von Gerät holen\r\n");
					if(!RequestAllData())
					{
						Trace.Write("OpenDevicePlugIn:DeviceDaten konnten nicht empfangen werden\r\n");
						CloseDevicePlugIn(itfProgressCallback,lStepIncrement);
						if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
						return false;
					}
				}
				catch(Exception ex)
				{
					try{CloseDevicePlugIn(itfProgressCallback,lStepIncrement);}
					catch{}
					throw new DeviceException(this,"OpenDevicePlugIn: Could not get Data",ex);
				}

				// Device-Status abfragen
				Trace.Write("OpenDevicePlugIn:Device Device-Status abfragen\r\n");
				// DeviceStatus is read twice, and each read may update the status from the
				// communicator's state.
				if((DeviceStatus == eDevice_DeviceStatus.Offline) || (DeviceStatus == eDevice_DeviceStatus.ConnectionFailed))
				{
					Trace.Write("Device-Status nicht OK\r\n");
					try{CloseDevicePlugIn(itfProgressCallback,lStepIncrement);}
					catch{}
					if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
					return false;
				}
			}
			Trace.Write("Open():Device Verbindung zu Gerät ist OK, Daten & Status OK\r\n");

			if(itfProgressCallback != null) itfProgressCallback.StepTo(lReachPosition);
			return true;
		}


		/// <summary>
		/// Returns true at once when not online; otherwise returns the result of the short
		/// teardown, with its exceptions wrapped in a DeviceException.
		/// </summary>
		public bool CloseDevicePlugIn_AfterSecurityException(IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			if(!DeviceOnline)		return true;

			try{if(!DisConnect_AfterSecurityException(itfProgressCallback,lUseProgressSteps))
				{
					return false;	// DeviceStatus konnch nicht Offline gesetzt werden oder eine andere Exception ist aufgetreten die aber noch abgefangen werden kann --> ignorieren
				}
			}
			catch(Exception ex) {throw new DeviceException(this,"Could Close Device PlugIn",ex);}

			return true;
		}

		/// <summary>
		/// Returns true at once when not online; otherwise returns the result of DisConnect, with
		/// its exceptions wrapped in a DeviceException.
		/// </summary>
		public bool CloseDevicePlugIn(IProgressCallback itfProgressCallback,long lUseProgressSteps)
		{
			if(!DeviceOnline)		return true;

			try{if(!DisConnect(itfProgressCallback,lUseProgressSteps))
				{
					return false;	// DeviceStatus konnch nicht Offline gesetzt werden oder eine andere Exception ist aufgetreten die aber noch abgefangen werden kann --> ignorieren
				}
			}
			catch(Exception ex) {throw new DeviceException(this,"Could Close Device PlugIn",ex);}

			return true;
		}

		#endregion


		/***********************************************************************
		 *   Other stuff						       *
		 ***********************************************************************/

		#region "Other stuff"

		public override string ToString()
		{
			return GetQualifiedName();
		}

		public string GetQualifiedName()
		{
			return m_strDeviceName + " (" + m_strDeviceUniqueID + ") " + m_strDeviceNetwork_Address;
		}


		/***********************************************************************
		 *   Online Help Support						       *
		 ***********************************************************************/

		#region "Online Help Support"

		private bool CreateHelpSupport()
		{
			// Builds the help XML path under the sequence's FamilyPath and "Help\\" and asks the
			// host to set up help there; the sequence must implement IHelp_Host. Returns false
			// only when no sequence is set.
			if(m_itfSingleSequenz != null && this != null)
			{
				string strHelpFileSource = m_itfSingleSequenz.FamilyPath + "Help\\" + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Help.xml";
				string strHelpFileDestination = m_itfSingleSequenz.FamilyPath + "Help";
				((IHelp_Host)m_itfSingleSequenz).CreateHelpSupport(strHelpFileSource,strHelpFileDestination);
				
				return true;
			}
			return false;
		}


		public IHelp_Host HelpHost
		{
			get {return this.SingleSequenz;}
		}


		/// <summary>
		/// Casts the sequence to IHelp_Provider; a null sequence or object does nothing.
		/// </summary>
		public void AddHelpSupport(object oObject)
		{
			if(m_itfSingleSequenz != null && oObject != null)
			{
				((IHelp_Provider)m_itfSingleSequenz).AddHelpSupport(oObject);
			}
		}


		/// <summary>
		/// Uses the V0102 host interface when the sequence offers it; otherwise the request is only
		/// traced.
		/// </summary>
		public void RemoveHelpSupport(object oObject)
		{
			IHelp_Host_V0102 itfHost2 = m_itfSingleSequenz as IHelp_Host_V0102;
			if(itfHost2 != null)
			{
				itfHost2.RemoveHelpSupport(oObject);
			}
			else
			{
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}
		}

		#endregion


		/// <summary>
		/// Sends CALIBR with the calibration type as one 4-byte little-endian integer; false on
		/// refusal, a DeviceException on error.
		/// </summary>
		public bool SendCalibrateCommand(int iCalibrationType)
		{
			// MemoryStream für Optionen
			byte[] baCY_CALIBR = new byte[4];
			MemoryStream memOptions = null;
			BinaryWriter wswOptions = null;
			memOptions = new MemoryStream(baCY_CALIBR,0,baCY_CALIBR.Length);
			wswOptions = new BinaryWriter(memOptions);
			wswOptions.Write(iCalibrationType);

			// stream schliessen, ohne diese Anweisung funktioniert es nicht
			wswOptions.Close();
			memOptions.Close();

			Device_CommandPackage oCpCALIBR = new Device_CommandPackage("CALIBR");
			oCpCALIBR.Data = baCY_CALIBR;

			try
			{
				bool bSend = oCpCALIBR.SendPackage(m_oDevice_Communicator);
				oCpCALIBR.Dispose();
				oCpCALIBR = null;
				if (!bSend)
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				oCpCALIBR.Dispose();
				oCpCALIBR = null;
				throw new DeviceException(this,"Could not send CALIBR command",ex);
			}

			return true;
		}


		#region ":)"

		/// <summary>
		/// Serializes all network and identity settings into the 446-byte NETDAT layout that
		/// RequestNetDat reads and sends it, only while online. Address, mask and gateway must
		/// parse as IP addresses, otherwise a DeviceException is thrown before anything is sent.
		/// </summary>
		public bool SendNetDat()
		{
			if(!this.DeviceOnline) return false;

			// NetDat Package mit den Einstellungen für das Netzwerk an das Gerät senden
			int iNETDAT_BuffSize = 446;
			byte[] baNETDAT = new byte[iNETDAT_BuffSize];

			// MemoryStream für die erste Map:
			MemoryStream memNETDAT = null;
			BinaryWriter wswNETDAT = null;
			memNETDAT = new MemoryStream(baNETDAT,0,baNETDAT.Length);
			wswNETDAT = new BinaryWriter(memNETDAT);

			// The first 18 bytes are sent as zeros; when reading, the same range holds 6 skipped
			// bytes, the unique ID and the MAC, which this method never writes.
			if(true)	// schreibe Reserved 18 Bytes
			{
				int iLauf = 0;
				for(iLauf = 0;iLauf < 18;iLauf++) wswNETDAT.Write((byte)0);
			}
    
			// Netzwerkeinstellungen schreiben
			wswNETDAT.Write(m_iDeviceNetwork_AddressSettings);
        
			System.Net.IPAddress itfIPAddress;
			try
			{
				itfIPAddress = System.Net.IPAddress.Parse(m_strDeviceNetwork_Address);
			}
			catch(Exception ex)
			{
				throw new DeviceException(this, "Invalid Network properties: IP Address invalid", ex);
			}
			byte[] baAdresseG = itfIPAddress.GetAddressBytes();
			if(baAdresseG.Length == 4)		// es ist eine IPV4 Adresse
			{
				int iByte;
				for(iByte = 0;iByte < 4;iByte++)
				{
					if(iByte < baAdresseG.Length)	wswNETDAT.Write(baAdresseG[iByte]);
					else 						wswNETDAT.Write((byte)0);
				}
				for(iByte = 0;iByte < 16;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
			}
			else if(baAdresseG.Length == 16)	// es ist eine IPV6 Adresse
			{
				int iByte;
				for(iByte = 0;iByte < 4;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
				for(iByte = 0;iByte < 16;iByte++)
				{
					if(iByte < baAdresseG.Length)	wswNETDAT.Write(baAdresseG[iByte]);
					else 						wswNETDAT.Write((byte)0);
				}
			}
			else									// ungültig
			{
				int iByte;
				for(iByte = 0;iByte < 20;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
			}
			// Ports are 32-bit integers: the address field ends at offset 42, so the data port
			// sits at 42, the message port at 46, the mask at 50 and the gateway at 70.
			wswNETDAT.Write(m_iDeviceNetwork_DataPort);
			wswNETDAT.Write(m_iDeviceNetwork_MessagePort);
        
			try
			{
				itfIPAddress = System.Net.IPAddress.Parse(m_strDeviceNetwork_Mask);
			}
			catch(Exception ex)
			{
				throw new DeviceException(this, "Invalid Network properties: Network Mask invalid", ex);
			}
			baAdresseG = itfIPAddress.GetAddressBytes();
			if(baAdresseG.Length == 4)		// es ist eine IPV4 Adresse
			{
				int iByte;
				for(iByte = 0;iByte < 4;iByte++)
				{
					if(iByte < baAdresseG.Length)	wswNETDAT.Write(baAdresseG[iByte]);
					else 						wswNETDAT.Write((byte)0);
				}
				for(iByte = 0;iByte < 16;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
			}
			else if(baAdresseG.Length == 16)	// es ist eine IPV6 Adresse
			{
				int iByte;
				for(iByte = 0;iByte < 4;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
				for(iByte = 0;iByte < 16;iByte++)
				{
					if(iByte < baAdresseG.Length)	wswNETDAT.Write(baAdresseG[iByte]);
					else 						wswNETDAT.Write((byte)0);
				}
			}
			else									// ungültig
			{
				int iByte;
				for(iByte = 0;iByte < 20;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
			}

			try
			{
				itfIPAddress = System.Net.IPAddress.Parse(m_strDeviceNetwork_Gateway);
			}
			catch(Exception ex)
			{
				throw new DeviceException(this, "Invalid Network properties: Gateway Address invalid", ex);
			}
			baAdresseG = itfIPAddress.GetAddressBytes();
			if(baAdresseG.Length == 4)		// es ist eine IPV4 Adresse
			{
				int iByte;
				for(iByte = 0;iByte < 4;iByte++)
				{
					if(iByte < baAdresseG.Length)	wswNETDAT.Write(baAdresseG[iByte]);
					else 						wswNETDAT.Write((byte)0);
				}
				for(iByte = 0;iByte < 16;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
			}
			else if(baAdresseG.Length == 16)	// es ist eine IPV6 Adresse
			{
				int iByte;
				for(iByte = 0;iByte < 4;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
				for(iByte = 0;iByte < 16;iByte++)
				{
					if(iByte < baAdresseG.Length)	wswNETDAT.Write(baAdresseG[iByte]);
					else 						wswNETDAT.Write((byte)0);
				}
			}
			else									// ungültig
			{
				int iByte;
				for(iByte = 0;iByte < 20;iByte++)
				{
					wswNETDAT.Write((byte)0);
				}
			}

			// The TTL is sent as stored, at offset 90, followed by 4 reserved bytes.
			wswNETDAT.Write(m_iDeviceNetwork_Search_TTL);

			// Reserved 4 Byte (offset 94)
			int iRes;
			for(iRes = 0;iRes < 4;iRes++) wswNETDAT.Write((byte)0);

			// CompanyDefinedName
			int iCharIndex;
			// From offset 98: company name 64, hardware version 8, type ID 4, type name 64,
			// application version 4, required assembly version 4, network ID 8, network name 64,
			// device name 128, ending exactly at 446. Strings are cut to their field size and each
			// char keeps only its low byte.
			for(iCharIndex = 0;iCharIndex < 64;iCharIndex++)
			{
				if(iCharIndex < m_strCompanyDefinedName.Length)					wswNETDAT.Write((byte)m_strCompanyDefinedName[iCharIndex]);
				else															wswNETDAT.Write((byte)0);
			}
        
			// HardwareVersion       
			for(iCharIndex = 0;iCharIndex < 8;iCharIndex++)
			{
				if(iCharIndex < m_strHardwareVersion.Length)					wswNETDAT.Write((byte)m_strHardwareVersion[iCharIndex]);
				else															wswNETDAT.Write((byte)0);
			}
        
			// ApplicationTypeID
			wswNETDAT.Write(m_uiApplicationTypeID);
			
			// ApplicationTypeName
			for(iCharIndex = 0;iCharIndex < 64;iCharIndex++)
			{
				if(iCharIndex < m_strApplicationTypeName.Length)					wswNETDAT.Write((byte)m_strApplicationTypeName[iCharIndex]);
				else                                    						wswNETDAT.Write((byte)0);
			}
        
			// ApplicationVersion
			wswNETDAT.Write(m_uiApplicationVersion);

			// Required Executing Assembly Version
			wswNETDAT.Write(m_uiRequiredExecutingAssemblyVersion);

			// NetworkID
			wswNETDAT.Write(m_ulNetworkID);

			// NetworkName
			for(iCharIndex = 0;iCharIndex < 64;iCharIndex++)
			{
				if(iCharIndex < m_strNetworkName.Length)						wswNETDAT.Write((byte)m_strNetworkName[iCharIndex]);
				else                                						wswNETDAT.Write((byte)0);
			}
			
			// DeviceName
			for(iCharIndex = 0;iCharIndex < 128;iCharIndex++)
			{
				if(iCharIndex < m_strDeviceName.Length)						wswNETDAT.Write((byte)m_strDeviceName[iCharIndex]);
				else                                						wswNETDAT.Write((byte)0);
			}

			// wenn kein Write folgen soll, dann flush (schreibe Reste) sonst eine Exception: Read of Closed Stream
			wswNETDAT.Close();
			memNETDAT.Close();

			// Paket zuerst packen und anschliessend an das Gerät senden
			Device_DataPackage oCpNETDAT = new Device_DataPackage("NETDAT");
			oCpNETDAT.Data = baNETDAT;
        
			try
			{
				if(!oCpNETDAT.SendPackage(m_oDevice_Communicator))
				{
					// check if it is a login error...
					byte[] baErrBuff = oCpNETDAT.ErrorReply;
					// A reply of exactly 0x11 0x11 throws a DeviceException, which the catch below
					// wraps again after disposing the package; other refusals return false.
					if(baErrBuff.Length == 2)
					{
						// wrong password error: byte0 + byte1 +16
						if (baErrBuff[0] == 0x11 && baErrBuff[1] == 0x11)
						{
							throw new DeviceException(this,"Could not send Network settings");
						}
					}
					oCpNETDAT.Dispose();
					return false;	// send NETDAT error
				}
			}
			catch(Exception ex)
			{
				oCpNETDAT.Dispose();
				throw new DeviceException(this,"Could not send Network settings",ex);
			}
			oCpNETDAT.Dispose();
			return true;
		}


		/// <summary>
		/// Requests NETDAT and overwrites every network and identity field from it, setting the
		/// modified flag for each value that differs. Replies shorter than 446 bytes are rejected
		/// without any change.
		/// </summary>
		public bool RequestNetDat()
		{
			if(!this.DeviceOnline) return false;

			Device_DataPackage oCpNETDAT = new Device_DataPackage("NETDAT");
			try
			{
				if(!oCpNETDAT.RequestPackage(m_oDevice_Communicator))
				{
					oCpNETDAT.Dispose();
					return false;
				}
			}
			catch(Exception ex)
			{
				oCpNETDAT.Dispose();
				throw new DeviceException(this,"Could not Request Network settings",ex);
			}

			byte[] baNETDATBuff = oCpNETDAT.Data;
			if(baNETDATBuff.Length < 446)
			{
				oCpNETDAT.Dispose();
				return false;
			}

			MemoryStream memNETDAT = null;
			BinaryReader brdNETDAT = null;
			memNETDAT = new MemoryStream(baNETDATBuff,0,baNETDATBuff.Length);
			brdNETDAT = new BinaryReader(memNETDAT);

			// erste 6 Bytes 0xFF überlesen (oiUserInfoHash)
			brdNETDAT.ReadBytes(6);

			// Bytes 6 to 11 become the unique ID as colon-separated hex, so 01 02 0A 0B 0C 0D
			// gives "01:02:0A:0B:0C:0D"; bytes 12 to 17 become the MAC in the same way with
			// hyphens.
			string strMAC = "";

			// Unique ID aufbauen
			byte[] oaBytes = brdNETDAT.ReadBytes(6);
			for(int i = 0 ; i < oaBytes.Length ; i ++)
			{
				strMAC += string.Format("{0:X2}",oaBytes[i]);
				if(i < oaBytes.Length-1) strMAC += ":";
			}
			if(strMAC != m_strDeviceUniqueID) m_bModifiedFlag = true;
			m_strDeviceUniqueID = strMAC;

			strMAC = "";
			// MAC Adresse auslesen
			oaBytes = brdNETDAT.ReadBytes(6);
			for(int i = 0 ; i < oaBytes.Length ; i ++)
			{
				strMAC += string.Format("{0:X2}",oaBytes[i]);
				if(i < oaBytes.Length-1) strMAC += "-";
			}
			if(strMAC != m_strDeviceNetwork_MAC_Address) m_bModifiedFlag = true;
			m_strDeviceNetwork_MAC_Address = strMAC;

			// Adressenzuweisungseinstellung
			int iAddressSettings = brdNETDAT.ReadInt32();
			if(iAddressSettings != m_iDeviceNetwork_AddressSettings) m_bModifiedFlag = true;
			m_iDeviceNetwork_AddressSettings = iAddressSettings;

			int iByteIndex;

			byte[] oiAdresseG = brdNETDAT.ReadBytes(4);
			byte[] oiAdresse6 = brdNETDAT.ReadBytes(16);
			// The IPv4 flag is set if any of the four IPv4 bytes of the address is non-zero, and
			// the same flag then decides for mask and gateway. An all-zero IPv4 address switches
			// all three to their 16-byte IPv6 fields, which give "::" when those are zero as well.
			bool bIPv4 = false;	// Adresse war vom Typ IPv4 ??
			for(iByteIndex = 0 ; iByteIndex < 4 ; iByteIndex++) if(oiAdresseG[iByteIndex]!= 0) bIPv4 = true;

			string strAdresse = "";
			if(bIPv4)
			{
				strAdresse = string.Format("{0}.{1}.{2}.{3}",oiAdresseG[0],oiAdresseG[1],oiAdresseG[2],oiAdresseG[3]);
			}
			else
			{
				strAdresse = new System.Net.IPAddress(oiAdresse6).ToString();
			}
			if(strAdresse != m_strDeviceNetwork_Address) m_bModifiedFlag = true;
			m_strDeviceNetwork_Address = strAdresse;

			// m_strSenderPort
			int iPort = brdNETDAT.ReadInt32();
			if(iPort != m_iDeviceNetwork_DataPort) m_bModifiedFlag = true;
			m_iDeviceNetwork_DataPort = iPort;

			// m_strEmpfaengerPort
			iPort = brdNETDAT.ReadInt32();
			if(iPort != m_iDeviceNetwork_MessagePort) m_bModifiedFlag = true;
			m_iDeviceNetwork_MessagePort = iPort;
        
			// Netzwerkmaske
			oiAdresseG = brdNETDAT.ReadBytes(4);
			oiAdresse6 = brdNETDAT.ReadBytes(16);
			strAdresse = "";
			if(bIPv4)
			{
				strAdresse = string.Format("{0}.{1}.{2}.{3}",oiAdresseG[0],oiAdresseG[1],oiAdresseG[2],oiAdresseG[3]);
			}
			else
			{
				strAdresse = new System.Net.IPAddress(oiAdresse6).ToString();
			}
			if(strAdresse != m_strDeviceNetwork_Mask) m_bModifiedFlag = true;
			m_strDeviceNetwork_Mask = strAdresse;
			
			// Gateway
			oiAdresseG = brdNETDAT.ReadBytes(4);
			oiAdresse6 = brdNETDAT.ReadBytes(16);
			strAdresse = "";
			if(bIPv4)
			{
				strAdresse = string.Format("{0}.{1}.{2}.{3}",oiAdresseG[0],oiAdresseG[1],oiAdresseG[2],oiAdresseG[3]);
			}
			else
			{
				strAdresse = new System.Net.IPAddress(oiAdresse6).ToString();
			}
			if(strAdresse != m_strDeviceNetwork_Gateway) m_bModifiedFlag = true;
			m_strDeviceNetwork_Gateway = strAdresse;

			// Net_Search_TTL
			int iSearchTTL = brdNETDAT.ReadInt32();
			// Stored without the 1..255 clamp that the property setter applies.
			if(iSearchTTL != m_iDeviceNetwork_Search_TTL) m_bModifiedFlag = true;
			m_iDeviceNetwork_Search_TTL = iSearchTTL;

			// DeviceConnectable
			if(brdNETDAT.ReadByte() == 0) m_bDeviceConnectable = true;
			else m_bDeviceConnectable = false;

			// 3 Byte Reserved Space
			brdNETDAT.ReadBytes(3);



			// Herstellername
			string strTemp;
			// Offset 94 held the connectable byte (zero means connectable) and 95 to 97 were
			// skipped; from 98 the strings and versions follow the layout SendNetDat writes, with
			// zero bytes dropped wherever they appear.
			strTemp = "";
			for(iByteIndex=0;iByteIndex<64;iByteIndex++)
			{
				byte by = brdNETDAT.ReadByte();
				if(by != 0)	strTemp += ((char)by);
			}
			if(strTemp != m_strCompanyDefinedName) m_bModifiedFlag = true;
			m_strCompanyDefinedName = strTemp;		// herstellerbezeichnung
			
			// Hardwarerevision
			strTemp = "";
			for(iByteIndex=0;iByteIndex<8;iByteIndex++)
			{
				byte by = brdNETDAT.ReadByte();
				if(by != 0)	strTemp += ((char)by);
			}
			if(strTemp != m_strHardwareVersion) m_bModifiedFlag = true;
			m_strHardwareVersion = strTemp;		// Hardwarerevision

			uint uiReadATypeID = brdNETDAT.ReadUInt32();
			if(uiReadATypeID != m_uiApplicationTypeID) m_bModifiedFlag = true;
			m_uiApplicationTypeID = uiReadATypeID;

			strTemp = "";
			for(iByteIndex=0;iByteIndex<64;iByteIndex++)
			{
				byte by = brdNETDAT.ReadByte();
				if(by != 0)	strTemp += ((char)by);
			}
			if(strTemp != m_strApplicationTypeName) m_bModifiedFlag = true;
			m_strApplicationTypeName = strTemp;		// Idcode

			uint uiReadAVersion = brdNETDAT.ReadUInt32();
			if(uiReadAVersion != m_uiApplicationVersion) m_bModifiedFlag = true;
			m_uiApplicationVersion = uiReadAVersion;	// Version der Applikation

			// Required Executing Assembly Version
			m_uiRequiredExecutingAssemblyVersion = brdNETDAT.ReadUInt32();	// Version der Applikation

			// Network ID and both names come from the same values APPDAT carries, so either
			// request refreshes them.
			ulong ulReadNetworkID = brdNETDAT.ReadUInt64();
			if(ulReadNetworkID != m_ulNetworkID) m_bModifiedFlag = true;
			m_ulNetworkID = ulReadNetworkID;	// NetworkID

			strTemp = "";
			for(iByteIndex=0;iByteIndex<64;iByteIndex++)
			{
				byte by = brdNETDAT.ReadByte();
				if(by != 0)	strTemp += ((char)by);
			}
			if(strTemp != m_strNetworkName) m_bModifiedFlag = true;
			m_strNetworkName = strTemp;

			strTemp = "";
			for(iByteIndex=0;iByteIndex<128;iByteIndex++)
			{
				byte by = brdNETDAT.ReadByte();
				if(by != 0)	strTemp += ((char)by);
			}
			if(strTemp != m_strDeviceName) m_bModifiedFlag = true;
			m_strDeviceName = strTemp;		// Name des Gerätes
                    
			brdNETDAT.Close();
			memNETDAT.Close();
			oCpNETDAT.Dispose();
			return true;
		}

		#endregion

		#endregion
	}

}
