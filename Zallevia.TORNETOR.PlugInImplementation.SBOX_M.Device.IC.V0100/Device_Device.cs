/*
 * Represents one networked device inside a sequence and drives it over a TCP communicator by
 * exchanging named command and data packages. The device keeps its network identity and settings,
 * a parameter list, and two sequence data lists: a live list fed by streamed frames and a record
 * list fed by recordings. Connect, OpenDevicePlugIn and SetDeviceOnline build the link in a fixed
 * order: communicator, SYNCRO checks, login, message reception, STATUS, NETDAT, AUTOST, time, then
 * live start. DisConnect reverses that order and always ends by disposing and nulling the
 * communicator. Messages from the device enter through the *_Raise methods, which update status
 * fields, decode live frames on a worker thread and append record data before raising events.
 * Property setters, APPDAT and NETDAT replies and the child lists all feed one modified flag, and
 * serialization keeps the settings, the parameters and only the first live entry.
 */
using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Net;
using System.Diagnostics;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	[Serializable]
	public partial class Device_Device : ISerializable,
		IDevice, IDevice_NetworkProperties, IHelp_Provider, ITranslation_Provider, IDisposable, ICloneable
	{
		/// <summary>
		/// Set once by Dispose; any later call, for example from the finalizer after an explicit
		/// Dispose, returns at once.
		/// </summary>
		protected bool m_bIsDisposed = false;
		public bool IsDisposed() { return(m_bIsDisposed); }
		/// <summary>
		/// The finalizer runs the full Dispose path first and then drops the manager, sequence and
		/// parameter list references.
		/// </summary>
		~Device_Device() { 
			Dispose();
			m_itfDeviceManager = null;
			m_itfSingleSequenz	= null;
			m_oDevice_ParameterList = null;
		}

		/// <summary>
		/// Unregisters all live viewers and then disposes the record and live sequence lists. The
		/// communicator is not touched here; DisConnect is the only place that disposes it.
		/// </summary>
		public void Dispose()
		{
			if ( m_bIsDisposed ) return;
			// The flag is set before any work, so a nested call made while the viewers are reset
			// returns immediately instead of disposing the lists twice.
			m_bIsDisposed = true;
			try {
				// Clearing the viewers runs LiveModeAutomatic_UpdateDevice, which in Automatic
				// mode can send LIVEOF to a connected device. Any exception is only traced, so the
				// lists below are still disposed.
				LiveModeAutomatic_ResetViewers();
			}
			catch {
				Trace.WriteLine( "LiveModeAutomatic_ResetViewers trew an exception" );
			}
			// The record list is null until InitializeDevice or SetRecord_SequenzDataList supplies
			// one, hence the null checks.
			if ( m_oaRecord_SequenzDataList != null ) m_oaRecord_SequenzDataList.Dispose();
			if ( m_oaLive_SequenzDataList != null ) m_oaLive_SequenzDataList.Dispose();
		}

		/// <summary>
		/// Base constructor, also chained by the other two constructors. It creates an empty
		/// parameter list that refers back to this device and an empty live list. The record list,
		/// communicator and sequence all stay null until later calls set them.
		/// </summary>
		public Device_Device()
		{
			// Base accepts only devices of application type 1 (SingleSequenz.InitializeDevicePlugIn).
			m_uiApplicationTypeID = 1;
			m_oDevice_ParameterList = new Device_ParameterList(this);
			m_oaLive_SequenzDataList = new Device_SequenzDataList();
		}

		/// <summary>
		/// Used by Clone: takes over the given live list in place of a fresh one.
		/// </summary>
		public Device_Device( Device_SequenzDataList oaLive_SequenzDataList ) : this()
		{
			// Replaces the fresh list that this() created. A null argument leaves the live list
			// null, and Connect creates a new one in that case.
			m_oaLive_SequenzDataList = oaLive_SequenzDataList;
			// Binds the taken-over list to this device. SingleSequenz is still null at this point
			// because no constructor assigns the sequence.
			if ( m_oaLive_SequenzDataList != null ) m_oaLive_SequenzDataList.Initialize( SingleSequenz, this );
		}

		/// <summary>
		/// Deserialization constructor. this() runs first, so every field holds its default and new
		/// lists exist before Deserialize overwrites whatever the stream contains.
		/// </summary>
		protected Device_Device( SerializationInfo oSerInfo, StreamingContext oStrmContext ) : this()
		{
			// The boolean result, which is false when any key was absent, is not used; absent
			// values simply keep the fallback that Deserialize assigns.
			Deserialize( oSerInfo, oStrmContext );
			// The restored parameter list has no device yet; the record status is not stored.
			if ( m_oDevice_ParameterList != null ) m_oDevice_ParameterList.Initialize( this );
			// The restored live list gets its back reference to this device. The sequence is not
			// part of the stream, so null is passed until InitializeDevice supplies it.
			if ( m_oaLive_SequenzDataList != null ) m_oaLive_SequenzDataList.Initialize( SingleSequenz, this );
		}

		/// <summary>
		/// Set by InitializeDevice only when a non-null manager is passed. IsUsed needs it together
		/// with a record list.
		/// </summary>
		protected IDeviceManager m_itfDeviceManager;
		private Device_ParameterList	m_oDevice_ParameterList = null;
		/// <summary>
		/// Host sequence. It also serves as translation host and help host through Translation_Host
		/// and HelpHost, and it is cast to ITranslation_Provider and IHelp_Provider when used.
		/// </summary>
		private ISingleSequenz	m_itfSingleSequenz;
		/// <summary>
		/// Command delegate stored by InitializeDevice when one is given.
		/// </summary>
		public DelegateDeviceCommand m_Delegate_DeviceCommand;
		
		/// <summary>
		// IDevice_NetworkProperties (dgType based)
		/// </summary>
		
		/// <summary>
		/// Member to copy dgType independent
		/// </summary>
		private	int		m_iNetworkType = 1;				// is always 1 --> ETHERNET


		/// <summary>
		// Member from IDevice_NetworkProperties is the Super Interface of SPX
		/// </summary>
		private string	m_strDeviceUniqueID = "";					
		/// <summary>
		/// The network fields below mirror the NETDAT layout. RequestNetDat fills them from the
		/// device, SendNetDat writes them back, and Deserialize and CopyFrom restore them. Their
		/// initial values equal the fallbacks Deserialize uses for absent keys, except for the
		/// device address.
		/// </summary>
		private string	m_strDeviceNetwork_MAC_Address = "";			
		/// <summary>
		/// Only 0 or 1 pass the property setter. The value travels as a 32-bit integer in NETDAT.
		/// </summary>
		private int	m_iDeviceNetwork_AddressSettings = 0;					
		private string	m_strDeviceNetwork_Address = "";				
		private int	m_iDeviceNetwork_DataPort = 10000;			
		private int	m_iDeviceNetwork_MessagePort = 10001;			
		private string	m_strDeviceNetwork_Mask = "255.255.0.0";					
		private string	m_strDeviceNetwork_Gateway = "";				
		private string	m_strDeviceNetwork_Search_Address = "239.255.2.3";			
		private	int		m_iDeviceNetwork_Search_Port = 10002;				
		/// <summary>
		/// The property setter clamps this to 1..255. RequestNetDat, CopyFrom and Deserialize
		/// assign it without clamping.
		/// </summary>
		private	int		m_iDeviceNetwork_Search_TTL = 32;			
		private bool	m_bUseProxy = false;
		private int	m_iTimeOut = 2000;
		/// <summary>
		/// This field is not written by Serialize. Deserialize and both disconnect paths set it to
		/// true. RequestNetDat sets it from the flag byte of the reply, where zero means
		/// connectable.
		/// </summary>
		private bool	m_bDeviceConnectable = true;
		private string	m_strCompanyDefinedName = "";
		private string	m_strHardwareVersion = "";
		/// <summary>
		/// The constructor sets this to 1. Deserialize, CopyFrom and RequestNetDat overwrite it
		/// with the stored or reported value.
		/// </summary>
		private uint	m_uiApplicationTypeID = 0;
		private string	m_strApplicationTypeName = "";
		private uint	m_uiApplicationVersion = 0;
		/// <summary>
		/// A packed 32-bit version, shown as four dotted bytes by
		/// GetRequiredExecutingAssemblyVersion.
		/// </summary>
		private uint	m_uiRequiredExecutingAssemblyVersion = 0;
		/// <summary>
		/// The network ID and network name travel in both APPDAT and NETDAT. The name occupies a
		/// 64-byte field on the wire.
		/// </summary>
		private ulong	m_ulNetworkID = 0;
		private string	m_strNetworkName = "";

		/// <summary>
		/// The device name occupies a 128-byte field in APPDAT and NETDAT, which is why
		/// SetDeviceName cuts longer names.
		/// </summary>
		private string m_strDeviceName = "";
		/// <summary>
		/// Free data owned by callers. Serialize does not write it, but CopyFrom copies it.
		/// </summary>
		private object m_oTag = null;
		/// <summary>
		/// This device's own flag. The ModifiedFlag property combines it with the flags of the
		/// parameter list and both sequence lists.
		/// </summary>
		private bool m_bModifiedFlag = false;

		/// <summary>
		/// Deserialisation helper
		/// </summary>
		protected bool Deserialize( SerializationInfo oSerInfo, StreamingContext oStrmContext )
		{
			// Starts true and becomes false as soon as one key is absent. Each key sits in its own
			// try block, so one absent value does not stop the remaining reads.
			bool bRetVal = true;

			// von Device_NetworkParameters z.B.:
			try {
				// GetInt32, GetString and the other getters throw SerializationException when the
				// key is not in the stream, and each catch block assigns that field's fallback.
				m_iNetworkType = oSerInfo.GetInt32( "NetworkType" );
			}
			catch( SerializationException ) {
				m_iNetworkType = 1;
				bRetVal = false;
			}

			try {
				m_strDeviceUniqueID = oSerInfo.GetString( "DeviceUniqueID" );
			}
			catch( SerializationException ) {
				m_strDeviceUniqueID = "";
				bRetVal = false;
			}

			try {
				m_strDeviceNetwork_MAC_Address = oSerInfo.GetString( "DeviceNetwork_MAC_Address" );
			}
			catch( SerializationException ) {
				m_strDeviceNetwork_MAC_Address = "";
				bRetVal = false;
			}


			try {
				m_iDeviceNetwork_AddressSettings = oSerInfo.GetInt32( "DeviceNetwork_AddressSettings" );
			}
			catch( SerializationException ) {
				m_iDeviceNetwork_AddressSettings = 0;
				bRetVal = false;
			}

			try {
				m_strDeviceNetwork_Address = oSerInfo.GetString( "DeviceNetwork_Address" );
			}
			catch( SerializationException ) {
				// An absent address falls back to a fixed address rather than to the empty string
				// the field starts with.
				m_strDeviceNetwork_Address = "192.168.2.10";
				bRetVal = false;
			}

			try {
				m_iDeviceNetwork_DataPort = oSerInfo.GetInt32( "DeviceNetwork_DataPort" );
			}
			catch( SerializationException ) {
				m_iDeviceNetwork_DataPort = 10000;
				bRetVal = false;
			}

			try {
				m_iDeviceNetwork_MessagePort = oSerInfo.GetInt32( "DeviceNetwork_MessagePort" );
			}
			catch( SerializationException ) {
				m_iDeviceNetwork_MessagePort = 10001;
				bRetVal = false;
			}

			try {
				m_strDeviceNetwork_Mask = oSerInfo.GetString( "DeviceNetwork_Mask" );
			}
			catch( SerializationException ) {
				m_strDeviceNetwork_Mask = "255.255.0.0";
				bRetVal = false;
			}

			try {
				m_strDeviceNetwork_Gateway = oSerInfo.GetString( "DeviceNetwork_Gateway" );
			}
			catch( SerializationException ) {
				m_strDeviceNetwork_Gateway = "";
				bRetVal = false;
			}
			
			try {
				m_strDeviceNetwork_Search_Address = oSerInfo.GetString( "DeviceNetwork_Search_Address" );
			}
			catch( SerializationException ) {
				m_strDeviceNetwork_Search_Address = "239.255.2.3";
				bRetVal = false;
			}

			try {
				m_iDeviceNetwork_Search_Port = oSerInfo.GetInt32( "DeviceNetwork_Search_Port" );
			}
			catch( SerializationException ) {
				m_iDeviceNetwork_Search_Port = 10002;
				bRetVal = false;
			}

			try {
				m_iDeviceNetwork_Search_TTL = oSerInfo.GetInt32( "DeviceNetwork_Search_TTL" );
			}
			catch( SerializationException ) {
				m_iDeviceNetwork_Search_TTL = 32;
				bRetVal = false;
			}		

			try {
				m_bUseProxy = oSerInfo.GetBoolean( "UseProxy" );
			}
			catch( SerializationException ) {
				m_bUseProxy = false;
				bRetVal = false;
			}

			try {
				m_iTimeOut = oSerInfo.GetInt32( "TimeOut" );
			}
			catch( SerializationException ) {
				m_iTimeOut = 2000;
				bRetVal = false;
			}
			
			try {
				m_bDeviceConnectable = true;
			}
			catch( SerializationException ) {
				m_bDeviceConnectable = true;
				bRetVal = false;
			}
			
			try {
				m_strCompanyDefinedName = oSerInfo.GetString( "CompanyDefinedName" );
			}
			catch( SerializationException ) {
				m_strCompanyDefinedName = "";
				bRetVal = false;
			}
			
			try {
				m_strHardwareVersion = oSerInfo.GetString( "HardwareVersion" );
			}
			catch( SerializationException ) {
				m_strHardwareVersion = "";
				bRetVal = false;
			}

			try {
				m_uiApplicationTypeID = oSerInfo.GetUInt32( "ApplicationTypeID" );
			}
			catch( SerializationException ) {
				m_uiApplicationTypeID = 0;
				bRetVal = false;
			}

			try {
				m_strApplicationTypeName = oSerInfo.GetString( "ApplicationTypeName" );
			}
			catch( SerializationException ) {
				m_strApplicationTypeName = "";
				bRetVal = false;
			}

			try {
				m_uiApplicationVersion = oSerInfo.GetUInt32( "ApplicationVersion" );
			}
			catch( SerializationException ) {
				m_uiApplicationVersion = 0;
				bRetVal = false;
			}

			try {
				m_uiRequiredExecutingAssemblyVersion = oSerInfo.GetUInt32( "RequiredExecutingAssemblyVersion" );
			}
			catch( SerializationException ) {
				m_uiRequiredExecutingAssemblyVersion = 0;
				bRetVal = false;
			}
			
			try {
				m_ulNetworkID = oSerInfo.GetUInt64( "NetworkID" );
			}
			catch( SerializationException ) {
				m_ulNetworkID = 0;
				bRetVal = false;
			}
			
			try {
				m_strNetworkName = oSerInfo.GetString( "NetworkName" );
			}
			catch( SerializationException ) {
				m_strNetworkName = "";
				bRetVal = false;
			}
						
			try {
				m_strDeviceName = oSerInfo.GetString( "DeviceName" );
			}
			catch( SerializationException ) {
				m_strDeviceName = "";
				bRetVal = false;
			}
			
			// von Device_Device z.B.:
			try {
				// The parameter list is restored as one object. If the key is absent, a new list
				// bound to this device is created. A restored list gets its device reference
				// later, in the constructor.
				m_oDevice_ParameterList = (Device_ParameterList)oSerInfo.GetValue( "Device_Parameters", typeof( Device_ParameterList ) );
			}
			catch( SerializationException ) {
				m_oDevice_ParameterList = new Device_ParameterList(this);
				bRetVal = false;
			}
			
			//
			// store only one process data list used for livestream
			// all other lists wil be used via Process 
			//
			try {
				// The stream holds only one live list, already trimmed by Serialize to at most one
				// entry. If it is absent, an empty list replaces it.
				m_oaLive_SequenzDataList = (Device_SequenzDataList)oSerInfo.GetValue( "Live_SequenzDataList", typeof( Device_SequenzDataList ) );
			}
			catch( SerializationException ) {
				m_oaLive_SequenzDataList = new Device_SequenzDataList();
				bRetVal = false;
			}			

			return ( bRetVal);
		}

		protected void Serialize( SerializationInfo oSerInfo, StreamingContext oStrmContext )
		{
			// Writes every network field and the device name under the same keys that Deserialize
			// reads. The connectable flag and Tag are not written.
			oSerInfo.AddValue( "NetworkType", m_iNetworkType );
			oSerInfo.AddValue( "DeviceUniqueID", m_strDeviceUniqueID );
			oSerInfo.AddValue( "DeviceNetwork_MAC_Address", m_strDeviceNetwork_MAC_Address );
			oSerInfo.AddValue( "DeviceNetwork_AddressSettings", m_iDeviceNetwork_AddressSettings );
			oSerInfo.AddValue( "DeviceNetwork_Address", m_strDeviceNetwork_Address );
			oSerInfo.AddValue( "DeviceNetwork_DataPort", m_iDeviceNetwork_DataPort );
			oSerInfo.AddValue( "DeviceNetwork_MessagePort", m_iDeviceNetwork_MessagePort );
			oSerInfo.AddValue( "DeviceNetwork_Mask", m_strDeviceNetwork_Mask );
			oSerInfo.AddValue( "DeviceNetwork_Gateway", m_strDeviceNetwork_Gateway );
			oSerInfo.AddValue( "DeviceNetwork_Search_Address", m_strDeviceNetwork_Search_Address );
			oSerInfo.AddValue( "DeviceNetwork_Search_Port", m_iDeviceNetwork_Search_Port );
			oSerInfo.AddValue( "DeviceNetwork_Search_TTL", m_iDeviceNetwork_Search_TTL );
			oSerInfo.AddValue( "UseProxy", m_bUseProxy);
			oSerInfo.AddValue( "TimeOut", m_iTimeOut );
			oSerInfo.AddValue( "CompanyDefinedName", m_strCompanyDefinedName);
			oSerInfo.AddValue( "HardwareVersion", m_strHardwareVersion);
			oSerInfo.AddValue( "ApplicationTypeID", m_uiApplicationTypeID);
			oSerInfo.AddValue( "ApplicationTypeName", m_strApplicationTypeName);
			oSerInfo.AddValue( "ApplicationVersion", m_uiApplicationVersion );
			oSerInfo.AddValue( "RequiredExecutingAssemblyVersion", m_uiRequiredExecutingAssemblyVersion );
			oSerInfo.AddValue( "NetworkID", m_ulNetworkID );
			oSerInfo.AddValue( "NetworkName", m_strNetworkName );
			oSerInfo.AddValue( "DeviceName", m_strDeviceName );
			
			// von Device_Device z.B.:
			oSerInfo.AddValue( "Device_Parameters", m_oDevice_ParameterList );

			//
			// store only one process data list used for livestream
			// all other lists wil be used via Process
			//
			lock( m_oaLive_SequenzDataList ) {	// lock data before remove
				// Trims the live list itself, not a copy, so after saving, the in-memory list also
				// keeps only its first entry. For example, with 5 entries RemoveRange(1, 4) leaves
				// 1; with 0 or 1 entries nothing is removed.
				if ( m_oaLive_SequenzDataList.Count > 1) {
					m_oaLive_SequenzDataList.RemoveRange( 1, (m_oaLive_SequenzDataList.Count - 1 ) );
				}				
				// Added while the lock is held, so code that also locks the list cannot insert
				// entries between the trim and the hand-over.
				oSerInfo.AddValue("Live_SequenzDataList",m_oaLive_SequenzDataList );
			}
		}
	
		/// <summary>
		/// ISerializable entry point. Everything is delegated to Serialize, which also trims the
		/// live list.
		/// </summary>
		public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// von Object
			Serialize( oSerInfo, oStrmContext );
		}
        
		/// <summary>
		/// Builds a new device around a clone of the live list, copies all network properties with
		/// CopyFrom, then copies the parameter values into the new device's own parameter list. The
		/// record list, sequence, manager, communicator and event subscribers are not carried over.
		/// </summary>
		public object Clone()
		{
			Device_Device oRetVal = null;

			// von Object

			// DONT copy Device_Parameters & Live_SequenzDataList
			// create 
			oRetVal = new Device_Device( (Device_SequenzDataList)m_oaLive_SequenzDataList.Clone() );
			// CopyFrom also sets the new device's modified flag, so a clone always starts as
			// modified.
			oRetVal.CopyFrom(this);

			// copy parameter
			oRetVal.Device_ParameterList.CopyFrom(this.Device_ParameterList);

			return oRetVal;
		}

		#region IDevice Members
		// from IDevice
		
		//
		// Property with getter and setter member function
		//
		public IDevice_ParameterList Device_ParameterList
		{
			// Returns the same list as Device_Parameters_Typed, typed as the interface here and as
			// the concrete class there.
			get{ return m_oDevice_ParameterList;}
		}
		
		public Device_ParameterList Device_Parameters_Typed
		{
			get{ return m_oDevice_ParameterList;}
		}
			
		//
		// readonly Property without external set member function
		//
		public ISingleSequenz SingleSequenz
		{
			// Null until InitializeDevice or SetRecord_SequenzDataList assigns a sequence.
			// Translate, help and list initialization all depend on it.
			get { return(m_itfSingleSequenz); }
		}

		#endregion

		#region IDevice_NetworkProperties
		/// <summary>
		/// Read-only here; only Deserialize and CopyFrom change it. InitializeDevice rejects a
		/// copied network type other than 1.
		/// </summary>
		public int NetworkType
		{
			get { return( m_iNetworkType ); }
		}

		public string DeviceUniqueID 
		{
			get { return( m_strDeviceUniqueID ); }
		}
		public string DeviceNetwork_MAC_Address 
		{
			get { return( m_strDeviceNetwork_MAC_Address ); }
		}
		public int DeviceNetwork_AddressSettings 
		{
			get { return( m_iDeviceNetwork_AddressSettings ); }
			// Values other than 0 and 1 throw a plain Exception before the field or the modified
			// flag change.
			set 
			{ 
				if  (  ( value != (int)0 ) &&
					( value != (int)1 ) ) {
					//Code to handle other Values 
					Exception ex;
					ex = new System.Exception("Invalid DeviceNetwork_AddressSettings value");
					throw(ex);
				}
			
				// Like every setter below, the modified flag is raised only on a real change, so
				// assigning the current value does not mark the device as changed.
				if (m_iDeviceNetwork_AddressSettings != value) {
					m_bModifiedFlag = true;
				}
				m_iDeviceNetwork_AddressSettings = value; 
			}
		}
		public string DeviceNetwork_Address 
		{
			get { return( m_strDeviceNetwork_Address ); }
			set 
			{ 
				if (m_strDeviceNetwork_Address != value) {
					m_bModifiedFlag = true;
				}
				m_strDeviceNetwork_Address = value; 
			}
		}
		public int DeviceNetwork_DataPort 
		{
			get { return( m_iDeviceNetwork_DataPort ); }
			set 
			{ 
				if (m_iDeviceNetwork_DataPort != value) {
					m_bModifiedFlag = true;
				}
				m_iDeviceNetwork_DataPort = value; 
			}
		}
		public int DeviceNetwork_MessagePort 
		{
			get { return( m_iDeviceNetwork_MessagePort ); }
			set 
			{ 
				if (m_iDeviceNetwork_MessagePort != value) {
					m_bModifiedFlag = true;
				}
				m_iDeviceNetwork_MessagePort = value; 
			}
		}
		public string DeviceNetwork_Mask 
		{
			get { return( m_strDeviceNetwork_Mask ); }
			set 
			{ 
				if (m_strDeviceNetwork_Mask != value) {
					m_bModifiedFlag = true;
				}
				m_strDeviceNetwork_Mask = value; 
			}
		}
		public string DeviceNetwork_Gateway 
		{
			get { return( m_strDeviceNetwork_Gateway ); }
			set 
			{ 
				if (m_strDeviceNetwork_Gateway != value) {
					m_bModifiedFlag = true;
				}
				m_strDeviceNetwork_Gateway = value; 
			}
		}
		public string DeviceNetwork_Search_Address 
		{
			get { return( m_strDeviceNetwork_Search_Address ); }
			set 
			{ 
				if (m_strDeviceNetwork_Search_Address != value) {
					m_bModifiedFlag = true;
				}
				m_strDeviceNetwork_Search_Address = value; 
			}
		}
		public int DeviceNetwork_Search_Port 
		{
			get {return ( m_iDeviceNetwork_Search_Port );}
			set 
			{ 
				if (m_iDeviceNetwork_Search_Port != value) {
					m_bModifiedFlag = true;
				}
				m_iDeviceNetwork_Search_Port = value; 
			}
		}
		public int DeviceNetwork_Search_TTL 
		{
			get { return( m_iDeviceNetwork_Search_TTL ); }
			set 
			{ 
				// Out-of-range values are clamped rather than rejected: 0 becomes 1 and 300
				// becomes 255. The change check runs on the clamped value.
				if (value < 1) value = 1;
				if (value > 255) value = 255;
				if (m_iDeviceNetwork_Search_TTL != value) {
					m_bModifiedFlag = true;
				}
				m_iDeviceNetwork_Search_TTL = value; 
			}
		}
		public bool UseProxy 
		{
			get { return( m_bUseProxy ); }
			set 
			{ 
				if (m_bUseProxy != value) {
					m_bModifiedFlag = true;
				}
				m_bUseProxy = value; 
			}
		}
		public int TimeOut 
		{
			get { return( m_iTimeOut ); }
			set 
			{ 
				if (m_iTimeOut != value) {
					m_bModifiedFlag = true;
				}
				m_iTimeOut = value; 
			}
		}
		/// <summary>
		/// Reflects the last NETDAT flag byte, or true after deserialization and after a
		/// disconnect.
		/// </summary>
		public bool IsDeviceConnectable( )
		{
			return( m_bDeviceConnectable );
		}
		public string CompanyDefinedName 
		{
			get { return( m_strCompanyDefinedName ); }
			set 
			{ 
				if (m_strCompanyDefinedName != value) {
					m_bModifiedFlag = true;
				}
				m_strCompanyDefinedName = value; 
			}
		}
		public string HardwareVersion 
		{
			get { return( m_strHardwareVersion ); }
			set 
			{ 
				if (m_strHardwareVersion != value) {
					m_bModifiedFlag = true;
				}
				m_strHardwareVersion = value; 
			}
		}
		public uint ApplicationTypeID 
		{
			get { return( m_uiApplicationTypeID ); }
			set 
			{ 
				if (m_uiApplicationTypeID != value) {
					m_bModifiedFlag = true;
				}
				m_uiApplicationTypeID = value; 
			}
		}
		public string ApplicationTypeName 
		{
			get { return( m_strApplicationTypeName ); }
			set 
			{ 
				if (m_strApplicationTypeName != value) {
					m_bModifiedFlag = true;
				}
				m_strApplicationTypeName = value; 
			}
		}
		
		public uint ApplicationVersion 
		{
			get { return( m_uiApplicationVersion ); }
			set 
			{ 
				if (m_uiApplicationVersion != value) {
					m_bModifiedFlag = true;
				}
				m_uiApplicationVersion = value; 
			}
		}
		
		public string GetApplicationVersion() {
			byte Byte0 = (byte)((m_uiApplicationVersion >> 24) & 0xFF);
			byte Byte1 = (byte)((m_uiApplicationVersion >> 16) & 0xFF);
			byte Byte2 = (byte)((m_uiApplicationVersion >> 8) & 0xFF);
			byte Byte3 = (byte)((m_uiApplicationVersion ) & 0xFF);
			return ( String.Format("V {0}.{1}.{2}.{3}", Byte0, Byte1, Byte2, Byte3.ToString()));
		}
		
		public uint RequiredExecutingAssemblyVersion 
		{
			get { return( m_uiRequiredExecutingAssemblyVersion ); }
			set 
			{ 
				if (m_uiRequiredExecutingAssemblyVersion != value) {
					m_bModifiedFlag = true;
				}
				m_uiRequiredExecutingAssemblyVersion = value; 
			}
		}
		public string GetRequiredExecutingAssemblyVersion() {
			byte Byte0 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 24) & 0xFF);
			byte Byte1 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 16) & 0xFF);
			byte Byte2 = (byte)((m_uiRequiredExecutingAssemblyVersion >> 8) & 0xFF);
			byte Byte3 = (byte)((m_uiRequiredExecutingAssemblyVersion ) & 0xFF);
			return ( String.Format("V {0}.{1}.{2}.{3}", Byte0, Byte1, Byte2, Byte3));
		}
		public ulong NetworkID 
		{
			get { return( m_ulNetworkID ); }
		}
		public string NetworkName 
		{
			get { return( m_strNetworkName ); }
		}

		/// <summary>
		/// Stores the name and ID, writes APPDAT to the device and reads it back. The changed event
		/// fires only when the name text differs from before. A false transfer result becomes an
		/// exception. Unlike SetDeviceName, the new values are not rolled back on failure. A null
		/// name throws at the length check.
		/// </summary>
		public bool SetNetworkName( string strNetworkName, ulong ulNetworkID ) 
		{
			// Cut to 64 characters to fit the APPDAT field. For example, a 70-character name keeps
			// characters 0 to 63.
			if (strNetworkName.Length > 64) strNetworkName = strNetworkName.Substring(0,64);
			bool bHasChanged = false;
			if (strNetworkName != m_strNetworkName) bHasChanged = true;
			m_strNetworkName = strNetworkName;
			m_ulNetworkID = ulNetworkID;
			// Set even when the name text is unchanged, because the network ID may still have
			// changed.
			m_bModifiedFlag = true;

			try {
				// SendNetworkName writes APPDAT and then re-reads it, so the stored ID, network
				// name and device name end up as the device reports them.
				if ( SendNetworkName()) {
					if (bHasChanged) NetworkNameChanged_Raise();
					return ( true );
				}
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not send Network name", ex ));
			}
			// Reached when the transfer returned false without throwing.
			throw(new DeviceException( this, "Could not send Network name" ));
		}
		
		public event DeviceEventHandler NetworkNameChanged;
		/// <summary>
		// Protected function for trigger event
		/// </summary>
		protected void NetworkNameChanged_Raise() 
		{ 
			// Handlers receive the current network name as the event's data.
			if( NetworkNameChanged != null )
			{
				DeviceEventArgs e = new DeviceEventArgs(this, m_strNetworkName);
				NetworkNameChanged(this,e);
			}
		}
		
		#endregion
		#region IDevice Members

		// from IDevice
		public string DeviceName 
		{
			get { return( m_strDeviceName ); }
		}
		/// <summary>
		/// Cuts the name to 128 characters, applies it, and pushes it with an APPDAT write followed
		/// by a read-back. On a false result or an exception the previous name is restored. The
		/// changed event fires only on success with a different name, and the modified flag stays
		/// set in every case.
		/// </summary>
		public bool SetDeviceName( string strDeviceName )
		{
			if (strDeviceName.Length > 128) strDeviceName = strDeviceName.Substring(0,128);
			bool bHasChanged = false;
			if (strDeviceName != m_strDeviceName) bHasChanged = true;
			if (strDeviceName.Length > 128) strDeviceName = strDeviceName.Substring(0,128);
			// Kept so the name can be restored when the device does not take the new one.
			string strOldName = m_strDeviceName;
			m_strDeviceName = strDeviceName;
			m_bModifiedFlag = true;

			try {
				if ( SendDeviceName()) {
					if (bHasChanged) DeviceNameChanged_Raise();
					return ( true );
				}
			}
			catch  {
				// Restores the old name and rethrows as a DeviceException without the inner
				// exception.
				m_strDeviceName = strOldName;
				throw(new DeviceException( this, "Could not send Device name" ));
			}
			// The transfer returned false: the old name is restored and false is reported instead
			// of an exception.
			m_strDeviceName = strOldName;
			return ( false );
		}

		public event DeviceEventHandler DeviceNameChanged;

		/// <summary>
		// Protected function for trigger event
		/// </summary>
		protected void DeviceNameChanged_Raise() 
		{ 
			if( DeviceNameChanged != null )
			{
				DeviceEventArgs e = new DeviceEventArgs(this, m_strDeviceName);
				DeviceNameChanged(this,e);
			}
		}
		

		public object Tag 
		{
			get { return( m_oTag ); }
			set { m_oTag = value; }
		}

		public event DeviceEventHandler Device_NetworkPropertiesChanged;
		/// <summary>
		/// Raises Device_NetworkPropertiesChanged with the caller's object as event data, and only
		/// when a handler is attached.
		/// </summary>
		protected void Device_NetworkPropertiesChanged_Raise( object oTag ) 
		{ 
			if( Device_NetworkPropertiesChanged != null )
			{
				DeviceEventArgs e = new DeviceEventArgs(this, oTag );
				Device_NetworkPropertiesChanged(this,e);
			}
		}
		/// <summary>
		/// Copies every network property, the device name and the tag from another instance
		/// straight into the fields. The setters' rules, such as the AddressSettings range and TTL
		/// clamping, are bypassed. A null source leaves everything unchanged, including the
		/// modified flag.
		/// </summary>
		public void CopyFrom( IDevice_NetworkProperties itfNetProp ) 
		{
			if (itfNetProp != null) {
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
				// Read through the method, since the connectable state is only exposed that way.
				m_bDeviceConnectable = itfNetProp.IsDeviceConnectable();
				m_strCompanyDefinedName = itfNetProp.CompanyDefinedName;
				m_strHardwareVersion = itfNetProp.HardwareVersion;
				m_uiApplicationTypeID = itfNetProp.ApplicationTypeID;
				m_strApplicationTypeName = itfNetProp.ApplicationTypeName;
				m_uiApplicationVersion = itfNetProp.ApplicationVersion ;
				m_uiRequiredExecutingAssemblyVersion = itfNetProp.RequiredExecutingAssemblyVersion ;
				m_ulNetworkID = itfNetProp.NetworkID;
				m_strNetworkName = itfNetProp.NetworkName ;
				m_strDeviceName = itfNetProp.DeviceName;
				m_oTag = itfNetProp.Tag;
				m_bModifiedFlag = true;
			}
		}
		
		/// <summary>
		/// Identifies the same physical device by the strongest key both sides have. First choice:
		/// unique IDs longer than 5 characters. Otherwise: MACs longer than 5 characters plus both
		/// ports. Otherwise: address, network type and both ports. Once a tier applies, its result
		/// is final; for example, two different long unique IDs give false even when the MACs
		/// match.
		/// </summary>
		public bool IsSame( IDevice_NetworkProperties itfNetProp )
		{
			// not the instance check but the physical device and the server type/port instance
			bool bRetVal = false;
			
			// The length check applies to both sides, so a short or empty ID on either side moves
			// on to the MAC tier. The argument must not be null.
			if ( (itfNetProp.DeviceUniqueID.Length > 5) && (DeviceUniqueID.Length > 5) ) {
				if ( itfNetProp.DeviceUniqueID.CompareTo(DeviceUniqueID) == 0 ) {
					bRetVal = true;
				}
			} else if ( (itfNetProp.DeviceNetwork_MAC_Address.Length > 5) && (DeviceNetwork_MAC_Address.Length > 5 ) ) {
				// The MAC alone is not enough; the data and message ports must match too.
				if ( (itfNetProp.DeviceNetwork_MAC_Address.CompareTo(DeviceNetwork_MAC_Address) == 0 ) &&
					(itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort ) &&
					(itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort ) ) {
						bRetVal = true;
				}
			} else if ((itfNetProp.DeviceNetwork_Address.Length > 5) && (DeviceNetwork_Address.Length > 5) &&
				(itfNetProp.NetworkType == NetworkType) &&
				(itfNetProp.DeviceNetwork_Address.CompareTo(DeviceNetwork_Address) == 0 )&&
				(itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort ) &&
				(itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort ) ) {
					bRetVal = true;
			}

			return ( bRetVal );
		}

		/// <summary>
		/// Format is name, then address and MAC in parentheses, for example "Box1 (address / MAC)".
		/// </summary>
		public string GetDisplayName()
		{
			return ( DeviceName + " (" + this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address + ")" );
		}

		// from IDevice
		public string GetDisplayAddress()
		{
			return ( this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address );
		}

		#endregion
		
		#region IDevice Members
		/// <summary>
		/// The sequence acts as translation host. The value is null until a sequence is set, and
		/// the two-argument Translate then returns the default.
		/// </summary>
		public ITranslation_Host	Translation_Host
		{
			get { return(m_itfSingleSequenz); }
		}
		

		/// <summary>
		/// Version for Beschreibung-ID
		/// </summary>
		public string Translate(string strID) 
		{
			// Forwards the lookup to the sequence's translator. Without a sequence, every ID
			// yields an empty string.
			if(m_itfSingleSequenz != null) return( ((ITranslation_Provider)m_itfSingleSequenz).Translate(strID));
			// translation for Services Window subitems, as long this can't be changed it is ok:
			return("");
		}

		/// <summary>
		/// Version for Beschreibung-ID & default
		/// </summary>
		public string Translate(string strID, string strDefault) 
		{
			// Returns the default for a null ID or when no host is set. After the lookup, only a
			// null result counts as not found and is traced.
			if(strID == null) return(strDefault);
			if(this.Translation_Host == null) return(strDefault);
			
			// The one-argument overload does the actual lookup through the sequence.
			string strRet = Translate(strID);
			if (strRet == null) {
				Trace.Write("Translate: String not found " + strID + "\r\n");
				return(strDefault);
			}
			return(strRet);
		}
		#endregion



		#region IDevice Members
		/// <summary>
		/// Reports true when this device or any of its three lists is modified. A modified child
		/// also latches this device's own flag, so the result stays true even after that child is
		/// cleared on its own.
		/// </summary>
		public bool ModifiedFlag
		{
			get{
				bool bRetVal=false;
				if( m_oDevice_ParameterList != null 
					&& m_oDevice_ParameterList.ModifiedFlag ) { bRetVal = true; }
				if( m_oaLive_SequenzDataList != null 
					&& m_oaLive_SequenzDataList.ModifiedFlag  ) { bRetVal = true; }
				if( m_oaRecord_SequenzDataList != null 
					&& m_oaRecord_SequenzDataList.ModifiedFlag ){ bRetVal = true; }
				// Latches the child state into this device's own flag.
				if( bRetVal ) m_bModifiedFlag = true;
				return m_bModifiedFlag;
			}
			set{ 
				// The setter pushes the same value to every non-null child list. Setting false is
				// the only way the latched flag is cleared.
				m_bModifiedFlag = value;
				if( m_oDevice_ParameterList != null ) m_oDevice_ParameterList.ModifiedFlag = value;
				if( m_oaLive_SequenzDataList != null ) m_oaLive_SequenzDataList.ModifiedFlag = value;
				if( m_oaRecord_SequenzDataList != null ) m_oaRecord_SequenzDataList.ModifiedFlag = value;
			}
		}
		#endregion
		#region IDevice Members
		/// <summary>
		/// Shows the rename dialog pre-filled with the current name. Cancel or an empty name
		/// returns false without any device traffic. Exceptions from SetDeviceName are wrapped in a
		/// DeviceException.
		/// </summary>
		public bool ChangeDeviceName()
		{
			Device_ChangeName_Dlg oDialog = new Device_ChangeName_Dlg(this);
			oDialog.m_strDeviceName = m_strDeviceName;
			if(oDialog.ShowDialog() != DialogResult.OK) return(false);
			if(oDialog.m_strDeviceName.Length <= 0) return(false);
			try {
				this.SetDeviceName(oDialog.m_strDeviceName);
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not send Device name", ex ));
			}
			return ( true );
		}
		
		/// <summary>
		/// Writes APPDAT and then reads it back; the result is true only when both steps succeed.
		/// Exceptions are wrapped with a message naming the device name.
		/// </summary>
		private bool SendDeviceName()
		{
			bool bRetVal = false;
			try {
				if ( SendAppDat() ) {
					if ( RequestAppDat() ) {
						bRetVal = true;
					}
				}
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not send Device name", ex ));
			}

			return( bRetVal );
		}

		/// <summary>
		/// Identical sequence to SendDeviceName, since APPDAT carries both names. Only the
		/// exception text differs.
		/// </summary>
		private bool SendNetworkName()
		{
			bool bRetVal = false;
			try {
				if ( SendAppDat() ) {
					if ( RequestAppDat() ) {
						bRetVal = true;
					}
				}
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not send Network name", ex ));
			}
			return( bRetVal );
		}

		/// <summary>
		/// Builds the 200-byte APPDAT block: an 8-byte network ID written by BinaryWriter in
		/// little-endian order, 64 bytes of network name and 128 bytes of device name, so 8 + 64 +
		/// 128 = 200. Each character is cast to byte, so only its low 8 bits are sent.
		/// </summary>
		protected bool SendAppDat() 
		{
			bool bRetVal = false;
			// occupied bytes in write package
			byte[] baData = new byte[200];
			MemoryStream	oMemStrm = null;
			BinaryWriter	oBinWriter = null;
			oMemStrm = new MemoryStream(baData,0,baData.Length);
			oBinWriter = new BinaryWriter(oMemStrm);
			oBinWriter.Write( this.m_ulNetworkID );
			// Pads with zeros after the name so the field is always exactly 64 bytes; characters
			// beyond 64 are not written.
			for( int i=0; i<(int)64; i++ ) {		// must writen to device
				if (i < m_strNetworkName.Length ) oBinWriter.Write( (byte)m_strNetworkName[i] );
				else oBinWriter.Write( (byte)0 );
			}
			for( int i=0; i<(int)128; i++ ) {		// must writen to device
				if (i < m_strDeviceName.Length ) oBinWriter.Write( (byte)m_strDeviceName[i] );
				else oBinWriter.Write( (byte)0 );
			}
			// The writer and stream are only wrappers; the bytes stay in baData, which is sent
			// below.
			oBinWriter.Close();
			oMemStrm.Close();
			Device_DataPackage oPacket = new Device_DataPackage( "APPDAT" );
			oPacket.Data = baData;
			try {
				bRetVal = oPacket.SendPackage(m_oDevice_Communicator);
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not send APPDAT", ex ));
			}
			return( bRetVal );
		}
		/// <summary>
		/// Requests APPDAT and reads the same 200-byte layout back into the network ID, network
		/// name and device name. The modified flag is set for each value that changed. A refused
		/// request or a reply shorter than 200 bytes returns false with nothing changed.
		/// </summary>
		protected bool RequestAppDat() 
		{
			Device_DataPackage oPacket = new Device_DataPackage( "APPDAT" );
			bool bRetVal = false;
			try {
				bRetVal = oPacket.RequestPackage(m_oDevice_Communicator);
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not Received APPDAT name", ex ));
			}
			if (bRetVal == false) return( bRetVal);
			MemoryStream	oMemStrm = null;
			BinaryReader	oBinReader = null;
			byte[] baData = oPacket.Data;

			// Guards the fixed-length reads below. The reads need 200 bytes and would fail partway
			// through on a shorter reply.
			if (baData.Length < 200) return( false );
			oMemStrm = new MemoryStream(baData,0,baData.Length);
			oBinReader = new BinaryReader(oMemStrm);
			ulong ulNetworkID = oBinReader.ReadUInt64();
			// The same compare-then-assign pattern is used for every field that RequestAppDat and
			// RequestNetDat read.
			if ( m_ulNetworkID != ulNetworkID) {
				m_bModifiedFlag = true;
			}
			m_ulNetworkID = ulNetworkID;
			string strNetworkName = "";
			// Zero bytes are skipped rather than ending the string, so the text consists of all
			// non-zero bytes in order; for example, bytes A 0 B read as "AB".
			for( int i=0; i<(int)64; i++ ) {
				byte b = oBinReader.ReadByte();
				if( b != (byte)0 )
					strNetworkName += (char)b;
			}
			
			if ( strNetworkName != m_strNetworkName ) {
				m_bModifiedFlag = true;
			}
			m_strNetworkName = strNetworkName ;
			
			string strDeviceName = "";
			for( int i=0; i<(int)128; i++ ) {
				byte b = oBinReader.ReadByte();
				if( b != (byte)0 )
					strDeviceName += (char)b;
			}
			
			if ( strDeviceName != m_strDeviceName) {
				m_bModifiedFlag = true;
			}
			m_strDeviceName = strDeviceName;
			
			oBinReader.Close();
			oMemStrm.Close();
			return ( true );
		}
		#endregion
		
		#region IDevice Members
		/// <summary>
		/// Created by Connect, then disposed and nulled by DisConnect. Many methods treat a null
		/// value here as not connected.
		/// </summary>
		private Device_Communicator_TCPIP m_oDevice_Communicator = null;
		public IDevice_Communicator Device_Communicator
		{
			get { return(m_oDevice_Communicator); }
		}
		//
		// Process mode data used for Live-Viewer
		//
		private Device_SequenzDataList	m_oaLive_SequenzDataList=null;
		/// <summary>
		/// Filled with decoded live frames by the worker thread. Serialize trims it to one entry.
		/// </summary>
		public ISequenzDataList Live_SequenzDataList
		{
			get { return(m_oaLive_SequenzDataList); }
		}

		public Device_SequenzDataList Device_Live_SequenzDataList
		{
			get { return(m_oaLive_SequenzDataList); }
		}
		//
		// Record mode data used for Vault & Player
		//
		private Device_SequenzDataList	m_oaRecord_SequenzDataList=null;
		/// <summary>
		/// Supplied by InitializeDevice or SetRecord_SequenzDataList. It is filled by
		/// RecordDataReceived_Raise and by the asynchronous AUTODT download.
		/// </summary>
		public ISequenzDataList Record_SequenzDataList
		{
			get { return(m_oaRecord_SequenzDataList); }
		}
		public Device_SequenzDataList Device_Record_SequenzDataList
		{
			get { return(m_oaRecord_SequenzDataList); }
		}
		#endregion

		#region IDevice Members
		public event DeviceStatusEventHandler DeviceStatusChanged;
		/// <summary>
		/// Public so that message handlers can forward status changes; the sender is passed through
		/// unchanged.
		/// </summary>
		public void DeviceStatusChanged_Raise( object sender, DeviceStatusEventArgs e )
		{
			// A null argument is replaced with NotAvailable and error code 0, so handlers always
			// receive event arguments.
			if( e == null) e = new DeviceStatusEventArgs(this, eDevice_DeviceStatus.NotAvailable, 0 );
			if( DeviceStatusChanged!= null) DeviceStatusChanged( sender, e );
		}
		#endregion


		#region IDevice Members
		public event EventHandler LiveDataReceived;
		/// <summary>
		/// WaitOne(0) on the AutoResetEvent consumes the signal when the gate is free. Reading this
		/// property while idle therefore returns false and at the same moment claims the gate; the
		/// worker's finally block releases it. A second read before that returns true.
		/// </summary>
		public bool ProcessingLiveData { get { return( !m_oProcessingLiveData.WaitOne(0,false) ); } }
		/// <summary>
		/// Hands one live frame to a background worker that decodes it and notifies viewers. Only
		/// one frame is processed at a time: while the worker runs, new frames are dropped after an
		/// 8 ms sleep. The caller blocks until the worker thread has started.
		/// </summary>
		public void LiveDataReceived_Raise( object sender, byte[] baMessageData )
		{
			// The || short-circuits, so a null frame returns without touching the gate. A non-null
			// frame claims the gate here when it is free.
			if ( (baMessageData==null) || (ProcessingLiveData==true) ) {
				Thread.Sleep(8);	// wait about on schedules & 
				return;
			}
			try {
				// The frame and sender are handed over through fields. A later call cannot
				// overwrite them until the worker releases the gate.
				m_oTempLiveData_Sender = sender;
				m_baTempLiveData = baMessageData;
				Thread oThread = new Thread( new ThreadStart( LiveDataReceived_Raise_Worker ));
				oThread.Name = "LiveDataReceived_Raise_Thread";
				oThread.Priority = ThreadPriority.Normal;
				oThread.IsBackground = true;
				oThread.Start();
				// Returns only after the worker has signalled its start.
				m_oLiveDataReceived_Raise_Worker_Started.WaitOne(); 
			}
			catch {
				// If creating or starting the thread fails, the gate is released again and the
				// start event is reset, so later frames are not dropped.
				m_oLiveDataReceived_Raise_Worker_Started.Reset();
				m_oProcessingLiveData.Set();
			}
		}
		protected byte[] m_baTempLiveData = null;
		protected object m_oTempLiveData_Sender = null;
		/// <summary>
		/// Gate for live decoding. It starts signalled, which means free; LiveDataReceived_Raise
		/// claims it and the worker releases it.
		/// </summary>
		protected System.Threading.AutoResetEvent m_oProcessingLiveData = new System.Threading.AutoResetEvent(true);
		/// <summary>
		/// Start handshake: the worker sets it and the caller waits for it.
		/// </summary>
		private System.Threading.AutoResetEvent m_oLiveDataReceived_Raise_Worker_Started = new System.Threading.AutoResetEvent(false);
		/// <summary>
		/// Signals its start, decodes the frame into the live list, raises LiveDataReceived with
		/// the original sender and null arguments, and releases the gate in every case.
		/// </summary>
		protected void LiveDataReceived_Raise_Worker()
		{
			m_oLiveDataReceived_Raise_Worker_Started.Set();
			try {
				// decode data
				if ( (m_baTempLiveData != null) && ( m_oaLive_SequenzDataList != null ) ) {
					// The true flag is passed to the live list's DecodeData together with the raw
					// frame.
					m_oaLive_SequenzDataList.DecodeData( m_baTempLiveData, true );
				}
				//Send Data to Viewers
				if ( LiveDataReceived != null ) LiveDataReceived( m_oTempLiveData_Sender, null );
			}
			catch ( System.Threading.ThreadAbortException ex ) {
				// ResetAbort cancels the abort so the thread leaves normally through finally; the
				// abort state object is traced.
				System.Threading.Thread.ResetAbort();
				Trace.Write((string)ex.ExceptionState);
			}
			catch ( Exception ex ) {
				Trace.Write( "Fehler in LiveDataReceived_Raise_Thread" + ex);
			}
			finally  {
				// Without this release the gate would stay claimed and every later frame would be
				// dropped.
				m_oProcessingLiveData.Set();
			}
		}
		#endregion
		#region IDevice Members
		public event EventHandler RecordDataReceived;
		/// <summary>
		/// Appends raw record data to the record list through its interface, then notifies
		/// subscribers with null arguments. Any exception, including one caused by a null record
		/// list, is only traced.
		/// </summary>
		public void RecordDataReceived_Raise( object sender, byte[] baMessageData )
		{
			try {
				// decode data
				if ( baMessageData != null )  Record_SequenzDataList.AppendData( baMessageData );
				//Senden an alle anderen
				if ( RecordDataReceived != null ) RecordDataReceived( sender, null );
			}
			catch ( Exception ex ) {
				Trace.Write( "Fehler in RecordDataReceived_Raise" + ex);
			}
		}

		/// <summary>
		/// Without a communicator returns false. Otherwise requests AUTOST and passes the reply
		/// through RecordStatusReceived_Raise, the same path as unsolicited status messages.
		/// </summary>
		public bool RequestRecordStatus()
		{
			if ( m_oDevice_Communicator == null ) return( false );
			// RequestAutoStatus
			Device_DataPackage oPackageAStatus = new Device_DataPackage( "AUTOST" );
			try {
				if ( ! oPackageAStatus.RequestPackage(m_oDevice_Communicator) ) {
					return( false );
				}
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not get AUTOST Package  Record Status", ex ));
			}
			// Running the reply through the shared handler keeps the flags, the event and the
			// live-mode update in one place.
			RecordStatusReceived_Raise( this, new MessagePackage_Received_EventArgs( this, oPackageAStatus) );
	
			return( true );
		}
		#endregion



		#region IDevice Members
		public event DeviceRecordStatusEventHandler RecordStatusChanged;
		/// <summary>
		/// Applies an AUTOST reply or -MAUTOST message: i32 mode, i32 status, i32 memory used, i32
		/// memory available, then three i64 durations in ms (max, used, available), 40 bytes.
		/// RecordStatusChanged is raised when mode or status differ from before.
		/// </summary>
		public void RecordStatusReceived_Raise( object sender, MessagePackage_Received_EventArgs e )
		{
			// The old values are kept so the checks at the end compare against the state before
			// this message.
			eDevice_RecordMode eOldMode = m_eRecordMode;
			eDevice_RecordStatus eOldStatus = m_eRecordStatus;
			if (( e != null ) && ( e.MessagePackage != null ) && ( e.MessagePackage.Data != null )) {
				byte[] baData = e.MessagePackage.Data;
				// A payload shorter than 40 bytes or a missing payload leaves every record field
				// untouched; the checks below then see no change.
				if ( baData.Length >= 40 ) {
					MemoryStream oMemStrm = new MemoryStream( baData, 0, baData.Length );
					BinaryReader oBinReader = new BinaryReader( oMemStrm );
					int iMode = oBinReader.ReadInt32();
					int iStatus = oBinReader.ReadInt32();
					m_iRecordStatus_RecordMem_Used = oBinReader.ReadInt32();
					m_iRecordStatus_RecordMem_Available = oBinReader.ReadInt32();
					// 10000 ticks = 1 ms
					m_oRecordStatus_RecordDuration_Max = new TimeSpan( oBinReader.ReadInt64() * 10000 );
					// Milliseconds times 10000 gives ticks; for example, 1500 ms becomes
					// 15,000,000 ticks, which is 1.5 s.
					m_oRecordStatus_RecordDuration_Used = new TimeSpan( oBinReader.ReadInt64() * 10000 );
					m_oRecordStatus_RecordDuration_Available = new TimeSpan( oBinReader.ReadInt64() * 10000 );
					oBinReader.Close();
					oMemStrm.Close();
					// The raw integers are cast without a range check, so unknown codes become
					// enum values without names.
					m_eRecordMode = (eDevice_RecordMode)iMode;
					m_eRecordStatus = (eDevice_RecordStatus)iStatus;
					Trace.WriteLine( "AUTOST empfangen: Mode = " + m_eRecordMode.ToString() + " / Status = " + m_eRecordStatus.ToString() );
					// Maps the status onto the four progress flags that callers poll through
					// IsRecord_*. Statuses not listed here, such as errors, download, archive and
					// NotAvailable, leave the flags as they were.
					switch ( m_eRecordStatus ) {
						case eDevice_RecordStatus.Ready_NoDataAvailable:
						case eDevice_RecordStatus.Ready_DataAvailable:
							m_bRecordStatus_Initialized = true;
							m_bRecordStatus_Recorded = true;
							m_bRecordStatus_Stopped = true;
							m_bRecordStatus_DataStatusReceived = true;
							break;
						case eDevice_RecordStatus.Initializing:
							m_bRecordStatus_Initialized = false;
							m_bRecordStatus_Recorded = false;
							m_bRecordStatus_Stopped = false;
							m_bRecordStatus_DataStatusReceived = false;
							break;
						case eDevice_RecordStatus.Initialized:
						case eDevice_RecordStatus.RecordCtrl_Waiting:
						case eDevice_RecordStatus.RecordCtrl_Waited:
						case eDevice_RecordStatus.RecordCtrl_Recording:
							m_bRecordStatus_Initialized = true;
							m_bRecordStatus_Recorded = false;
							m_bRecordStatus_Stopped = false;
							m_bRecordStatus_DataStatusReceived = false;
							break;
						case eDevice_RecordStatus.RecordCtrl_Recorded:
						case eDevice_RecordStatus.Stopping:
							m_bRecordStatus_Initialized = true;
							m_bRecordStatus_Recorded = true;
							m_bRecordStatus_Stopped = false;
							m_bRecordStatus_DataStatusReceived = false;
							break;
						case eDevice_RecordStatus.Stopped:
							m_bRecordStatus_Initialized = true;
							m_bRecordStatus_Recorded = true;
							m_bRecordStatus_Stopped = true;
							m_bRecordStatus_DataStatusReceived = false;
							break;
					}
				}
			}
			// Record ended: open views get live frames again. Queued: this may be the message reception
			// thread, which goes on reading while LIVEON waits for the data connection.
			if (( eOldMode != eDevice_RecordMode.Inactive ) && ( m_eRecordMode == eDevice_RecordMode.Inactive ))
				ThreadPool.QueueUserWorkItem( delegate { LiveModeAutomatic_UpdateDevice(); } );
			// Raised only when the mode or the status actually changed, with the original sender.
			if (( RecordStatusChanged != null ) && (( eOldMode != m_eRecordMode ) || ( eOldStatus != m_eRecordStatus )))
				RecordStatusChanged( sender, new DeviceRecordStatusEventArgs( this, m_eRecordMode, m_eRecordStatus ) );
		}

		/// <summary>
		/// Changed only by AUTOST data. HandleLiveMode sends neither LIVEON nor LIVEOF while this
		/// is not Inactive.
		/// </summary>
		private eDevice_RecordMode m_eRecordMode = eDevice_RecordMode.Inactive;
		public eDevice_RecordMode RecordMode { get{ return(m_eRecordMode);} }
		/// <summary>
		/// Returns translated text with a German default. A value without a case keeps the Unknown
		/// text computed first.
		/// </summary>
		public string RecordMode_GetString(eDevice_RecordMode eRecordMode) 
		{
			string strRetVal = Translate("eDevice_RecordMode.Unknown", "Modus unbekannt");
			switch ( eRecordMode ) {
				case eDevice_RecordMode.Inactive:
					strRetVal = Translate("eDevice_RecordMode.Inactive", "Inaktiv");
					break;
				case eDevice_RecordMode.Auto:
					strRetVal = Translate("eDevice_RecordMode.Auto", "Gesteuert");
					break;
				case eDevice_RecordMode.Immediate:
					strRetVal = Translate("eDevice_RecordMode.Immediate", "Sofort");
					break;
				case eDevice_RecordMode.Live:
					strRetVal = Translate("eDevice_RecordMode.Live", "Live");
					break;
			}
			return( strRetVal );
		}
		

		private eDevice_RecordStatus m_eRecordStatus = eDevice_RecordStatus.NotAvailable;
		public eDevice_RecordStatus RecordStatus { get{ return(m_eRecordStatus);} }
		/// <summary>
		/// Same pattern as RecordMode_GetString: an Unknown fallback first, then one translated
		/// case per status.
		/// </summary>
		public string RecordStatus_GetString(eDevice_RecordStatus eRecordStatus) 
		{
			string strRetVal = Translate("eDevice_RecordStatus.Unknown", "Status unbekannt");

			switch ( eRecordStatus ) {
				case eDevice_RecordStatus.Archivating_Error:
					strRetVal = Translate("eDevice_RecordStatus.Archivating_Error", "Fehler bei 'Aufnahme wird archiviert'");
					break;
				case eDevice_RecordStatus.Downloading_Error:
					strRetVal = Translate("eDevice_RecordStatus.Downloading_Error", "Fehler bei 'Aufnahme wird übertragen'");
					break;
				case eDevice_RecordStatus.Stopping_Error:
					strRetVal = Translate("eDevice_RecordStatus.Stopping_Error", "Fehler bei 'Aufnahme wird abgeschlossen'");
					break;
				case eDevice_RecordStatus.RecordCtrl_Recording_Error:
					strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Recording_Error", "Fehler bei 'Aufnahme'");
					break;
				case eDevice_RecordStatus.RecordCtrl_Waiting_Error:
					strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Waiting_Error", "Fehler bei 'Aufnahme wartend'");
					break;
				case eDevice_RecordStatus.Initializing_Error:
					strRetVal = Translate("eDevice_RecordStatus.Initializing_Error", "Fehler bei 'Initialisierung'");
					break;
				case eDevice_RecordStatus.Error:
					strRetVal = Translate("eDevice_RecordStatus.Error", "Fehler");
					break;
				case eDevice_RecordStatus.NotAvailable:
					strRetVal = Translate("eDevice_RecordStatus.NotAvailable", "Status nicht verfügbar");
					break;
				case eDevice_RecordStatus.Ready_NoDataAvailable:
					strRetVal = Translate("eDevice_RecordStatus.Ready_NoDataAvailable", "Bereit (keine Aufnahme verfügbar)");
					break;
				case eDevice_RecordStatus.Ready_DataAvailable:
					strRetVal = Translate("eDevice_RecordStatus.Ready_DataAvailable", "Bereit (Aufnahme verfügbar)");
					break;
				case eDevice_RecordStatus.Initializing:
					strRetVal = Translate("eDevice_RecordStatus.Initializing", "Initialisierung...");
					break;
				case eDevice_RecordStatus.Initialized:
					strRetVal = Translate("eDevice_RecordStatus.Initialized", "Initialisiert");
					break;
				case eDevice_RecordStatus.RecordCtrl_Waiting:
					strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Waiting", "Aufnahme wartend...");
					break;
				case eDevice_RecordStatus.RecordCtrl_Waited:
					strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Waited", "Aufnahme wartend beendet");
					break;
				case eDevice_RecordStatus.RecordCtrl_Recording:
					strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Recording", "Aufnahme...");
					break;
				case eDevice_RecordStatus.RecordCtrl_Recorded:
					strRetVal = Translate("eDevice_RecordStatus.RecordCtrl_Recorded", "Aufnahme beendet");
					break;
				case eDevice_RecordStatus.Stopping:
					strRetVal = Translate("eDevice_RecordStatus.Stopping", "Aufnahme wird abgeschlossen...");
					break;
				case eDevice_RecordStatus.Stopped:
					strRetVal = Translate("eDevice_RecordStatus.Stopped", "Aufnahme abgeschlossen");
					break;
				case eDevice_RecordStatus.Downloading:
					strRetVal = Translate("eDevice_RecordStatus.Downloading", "Aufnahme wird übertragen...");
					break;
				case eDevice_RecordStatus.Downloaded:
					strRetVal = Translate("eDevice_RecordStatus.Downloaded", "Aufnahme übertragen");
					break;
				case eDevice_RecordStatus.Archivating:
					strRetVal = Translate("eDevice_RecordStatus.Archivating", "Aufnahme wird archiviert...");
					break;
				case eDevice_RecordStatus.Archivated:
					strRetVal = Translate("eDevice_RecordStatus.Archivated", "Aufnahme archiviert");
					break;
			}
			return( strRetVal );
		}

		/// <summary>
		/// The two memory values and three durations are set only from AUTOST payloads and keep
		/// their last values otherwise.
		/// </summary>
		private int	m_iRecordStatus_RecordMem_Used=0;// Bytes Used
		public int RecordStatus_RecordMem_Used { get{ return(m_iRecordStatus_RecordMem_Used);}}
		private int	m_iRecordStatus_RecordMem_Available=0;	// Bytes available
		public int RecordStatus_RecordMem_Available { get{ return(m_iRecordStatus_RecordMem_Available);}}
		private TimeSpan m_oRecordStatus_RecordDuration_Max = TimeSpan.Zero;	// Time Periode
		public TimeSpan RecordStatus_RecordDuration_Max { get{ return(m_oRecordStatus_RecordDuration_Max);}}
		private TimeSpan m_oRecordStatus_RecordDuration_Used= TimeSpan.Zero;	// Time Periode
		public TimeSpan RecordStatus_RecordDuration_Used { get{ return(m_oRecordStatus_RecordDuration_Used);}}
		private TimeSpan m_oRecordStatus_RecordDuration_Available= TimeSpan.Zero;// Time Periode	
		public TimeSpan RecordStatus_RecordDuration_Available { get{ return(m_oRecordStatus_RecordDuration_Available);}}


		/// <summary>
		/// Progress flags set by the AUTOST switch, InitializeRecord and AbortRecord, and read
		/// through the IsRecord_* methods.
		/// </summary>
		protected bool m_bRecordStatus_Initialized = false;		// RecordCtrl is initialized
		protected bool m_bRecordStatus_Recorded = false;			// RecordCtrl Record hast stopped
		protected bool m_bRecordStatus_Stopped = false;			// RecordCtrl Record has stopped
		protected bool m_bRecordStatus_DataStatusReceived = false;// RecordCtrl Data received
		/// <summary>
		/// True when a download finished or there was nothing to download. InitializeRecord and the
		/// start of a real download clear it.
		/// </summary>
		protected bool m_bRecordDownloadData_Ready = false;   	// Aufwnahme bereit

		public bool IsRecord_Initialized() 			{ return( m_bRecordStatus_Initialized ); }
		/// <summary>
		/// Clears all progress flags, then sends AUTOIN with a 52-byte block: the mode as an int,
		/// the local time as seven ints, a 4-byte IPv4 slot and a 16-byte IPv6 slot, of which only
		/// one is filled. Without a communicator or on a false send, the status becomes
		/// Initializing_Error and false is returned.
		/// </summary>
		public bool InitializeRecord(eDevice_RecordMode eRecordMode, System.Net.IPAddress oIPAddressTimeMaster) 
		{
			try {
				// Cleared before the communicator check, so even a failed call resets the flags.
				m_bRecordStatus_Initialized = false;
				m_bRecordStatus_Recorded = false;
				m_bRecordStatus_Stopped = false;
				m_bRecordDownloadData_Ready = false;
				m_bRecordStatus_DataStatusReceived = false;
				Trace.Write( "bInitializeAuto: Device\r\n" );
				if( m_oDevice_Communicator == null ) {
					m_eRecordStatus = eDevice_RecordStatus.Initializing_Error;
					return( false );
				}
				Trace.Write( "Starte Initialisierung des Aufnahme Modus: Device_Communicator_TCPIP\r\n" );
				Device_CommandPackage oPackageAUTOIN = new Device_CommandPackage(  "AUTOIN" );
				byte[] baData = new byte[52];
				MemoryStream	oMemStrm = null;
				BinaryWriter	oBinWriter = null;
				oMemStrm = new MemoryStream(baData,0,baData.Length);
				oBinWriter = new BinaryWriter(oMemStrm);
				// Mode codes: Inactive -1, Auto 0, Immediate 1, Live 2. Any other value sends 0.
				int iRecMode = 0;
				switch( eRecordMode ) {
					case eDevice_RecordMode.Inactive:
						iRecMode = -1;
						break;
					case eDevice_RecordMode.Auto:
						iRecMode = 0;
						break;
					case eDevice_RecordMode.Immediate:		// Man, Aufnahme
						iRecMode = 1;
						break;
					case eDevice_RecordMode.Live:
						iRecMode = 2;
						break;
				}
				oBinWriter.Write( iRecMode );
				// current time
				DateTime oTimeNow = DateTime.Now;
				// Milliseconds scaled by 1000, for example 250 becomes 250000. Second, minute,
				// hour, day, month and year follow, four bytes each, so the mode and time together
				// take 32 bytes.
				oBinWriter.Write( oTimeNow.Millisecond * 1000 );
				oBinWriter.Write( oTimeNow.Second );
				oBinWriter.Write( oTimeNow.Minute );
				oBinWriter.Write( oTimeNow.Hour );
				oBinWriter.Write( oTimeNow.Day );
				oBinWriter.Write( oTimeNow.Month );
				oBinWriter.Write( oTimeNow.Year );
				// A null address throws here, and the exception leaves wrapped in the outer
				// DeviceException.
				byte[] baTimeMasterAddress = oIPAddressTimeMaster.GetAddressBytes();
				// An address of any other length writes nothing, and the 20 slot bytes stay zero
				// from the new array.
				if( baTimeMasterAddress.Length == 4 ) {		// IPv4
					for( int i=0; i<(int)4; i++ ) {
						if ( i < baTimeMasterAddress.Length ) oBinWriter.Write( (byte)baTimeMasterAddress[i] );
						else oBinWriter.Write( (byte)0 );
					}
					for( int i=0; i<(int)16; i++ ) {			// for IPv6
						oBinWriter.Write( (byte)0 );
					}
				} else if ( baTimeMasterAddress.Length == 16 )		// IPv6
				 {				// for IPv6
					for( int i=0; i<(int)4; i++ ) {
						oBinWriter.Write( (byte)0 );
					}
					for( int i=0; i<(int)16; i++ ) {
						if ( i < baTimeMasterAddress.Length ) oBinWriter.Write( (byte)baTimeMasterAddress[i] );
						else oBinWriter.Write( (byte)0 );
					}
				}
				oBinWriter.Close();
				oMemStrm.Close();
				oPackageAUTOIN.Data = baData;
				try {
					// An exception here is wrapped twice, first by the inner catch and then by the
					// outer one.
					if ( ! oPackageAUTOIN.SendPackage(m_oDevice_Communicator) ) {
						m_eRecordStatus = eDevice_RecordStatus.Initializing_Error;
						return( false );
					}
				}
				catch (System.Exception ex) {
					throw(new DeviceException( this, "Could not initialize Auto Mode", ex ));
				}
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not Initialize Auto Record", ex ));
			}
			return ( true );
		}

		/// <summary>
		/// Sends AUTOON with no payload. Without a communicator or on a false send, the status
		/// becomes RecordCtrl_Recording_Error and false is returned; exceptions come out wrapped
		/// twice.
		/// </summary>
		public bool StartRecord(eDevice_RecordMode eRecordMode) 
		{
			try {
				Trace.Write( "bStartAuto: Device\r\n" );
				if( m_oDevice_Communicator == null ) {
					m_eRecordStatus = eDevice_RecordStatus.RecordCtrl_Recording_Error;
					return( false );
				}
				Trace.Write( "Starte Auto Modus -CAUTOON : Device_Communicator_TCPIP\r\n" );
				Device_CommandPackage oPackageADATON = new Device_CommandPackage(  "AUTOON" );
				try {
					if ( ! oPackageADATON.SendPackage(m_oDevice_Communicator) ) {
						m_eRecordStatus = eDevice_RecordStatus.RecordCtrl_Recording_Error;
						return( false );
					}
				}
				catch (System.Exception ex) {
					throw(new DeviceException( this, "Could not start Auto Mode", ex ));
				}
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not Start Auto Record", ex ));
			}
			return ( true );
		}

		public bool IsRecord_Recorded() 			{ return( m_bRecordStatus_Recorded ); }
		public bool IsRecord_Stopped() 				{ return( m_bRecordStatus_Stopped ); }
		public bool IsRecord_DataStatusReceived() 	{ return( m_bRecordStatus_DataStatusReceived ); }
		public bool IsRecordDownloadData_Ready() 	{ return( m_bRecordDownloadData_Ready ); }

		/// <summary>
		/// Sends AUTOOF. On success, live mode is re-evaluated so automatic viewers can get the
		/// stream again; the record status itself changes only through AUTOST.
		/// </summary>
		public bool AbortRecord() 
		{
			Trace.Write( "bStopAuto: Device\r\n" );
			if( m_oDevice_Communicator == null ) {
				m_eRecordStatus = eDevice_RecordStatus.Stopping_Error;
				return( false );
			}
			Trace.Write( "* Stoppe Aufnahme Modus -CAUTOOF: Device_Communicator_TCPIP\r\n" );
			Device_CommandPackage oPackageADATOF = new Device_CommandPackage(  "AUTOOF" );
			try {
				if ( ! oPackageADATOF.SendPackage(m_oDevice_Communicator) ) {
					m_eRecordStatus = eDevice_RecordStatus.Stopping_Error;
					// A refused AUTOOF still marks the recording as recorded.
					m_bRecordStatus_Recorded = true;
					return( false );
				}
			}
			catch (System.Exception ex) {
				// On an exception, every waiting flag is set, so IsRecord_Stopped and
				// IsRecordDownloadData_Ready both report true, before the wrapped exception is
				// thrown.
				m_eRecordStatus = eDevice_RecordStatus.Stopping_Error;
				m_bRecordStatus_Recorded = true;
				m_bRecordStatus_Recorded = true;
				m_bRecordStatus_Stopped = true;
				m_bRecordDownloadData_Ready = true;
				m_bRecordStatus_DataStatusReceived = false;
				throw(new DeviceException( this, "Could not stop Auto Mode", ex ));
			}
			// LIVEON is still refused until AUTOST reports the Inactive mode.
			LiveModeAutomatic_UpdateDevice();
			return( true );
		}

		/// <summary>
		/// When the status is not Ready_DataAvailable, there is nothing to fetch: the ready flag is
		/// set and true returned. Otherwise an asynchronous AUTODT request starts. True means the
		/// request started, not that data arrived; completion comes through
		/// AutoDownloadData_Ready_Raise.
		/// </summary>
		public bool RecordDownloadData() 
		{
			// Uses the last AUTOST status, so RequestRecordStatus should run first for a current
			// value.
			if( this.RecordStatus != eDevice_RecordStatus.Ready_DataAvailable) {
				m_bRecordDownloadData_Ready = true;
				return( true );
			}
			m_bRecordDownloadData_Ready = false;
			Trace.Write( "BAutoDownloadData: Device\r\n" );
			if( m_oDevice_Communicator == null ) {
				m_eRecordStatus = eDevice_RecordStatus.Downloading_Error;
				return( false );
			}
			Device_DataPackage oPackageADJDAT = new Device_DataPackage( "AUTODT" );
			// The handler is attached before the request is issued, so the reply cannot arrive
			// before anyone listens for it.
			oPackageADJDAT.RequestPackageAsync_Ready += new RequestPackageAsync_ReadyEventHandler( AutoDownloadData_Ready_Raise );
			try {
				Trace.WriteLine( "* Hole Aufnahme -UAUTODT " + this.DeviceName);
				// A false start or an exception sets Downloading_Error and leaves the ready flag
				// false.
				if ( ! oPackageADJDAT.RequestPackageAsync(m_oDevice_Communicator) ) {
					m_eRecordStatus = eDevice_RecordStatus.Downloading_Error;
					return( false );
				}
			}
			catch (System.Exception ex) {
				m_eRecordStatus = eDevice_RecordStatus.Downloading_Error;
				throw(new DeviceException( this, "Could not start downloading Record Data", ex ));
			}
			return ( true );
		}

		/// <summary>
		/// Forwarded from AutoDownloadData_Ready_Raise after the data has been appended.
		/// </summary>
		public event RequestPackageAsync_ReadyEventHandler RecordDownloadData_Ready;
		/// <summary>
		/// Event wird vom PackageReader getriggert.
		/// </summary>
		public void AutoDownloadData_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e )
		{
			// Appends the data only when the request succeeded, data arrived and a record list
			// exists. A null argument is replaced with a failure argument for the forwarded event.
			if( e != null) {
				RequestPackageAsync_Ready_EventArgs oArgs = e as RequestPackageAsync_Ready_EventArgs;
				if( oArgs.Success == true && oArgs.ReceivedData != null && m_oaRecord_SequenzDataList != null )
					m_oaRecord_SequenzDataList.AppendData( oArgs.ReceivedData );
			}else e = new RequestPackageAsync_Ready_EventArgs(false, null);
			// Set in every case, so a failed download also ends the wait on
			// IsRecordDownloadData_Ready.
			m_bRecordDownloadData_Ready = true;
			if( RecordDownloadData_Ready != null) RecordDownloadData_Ready( sender, e );
			// Re-evaluates live mode after the download, in the same way as after AbortRecord.
			LiveModeAutomatic_UpdateDevice();
		}
		#endregion
	
		#region IDevice Members
		/// <summary>
		/// Each call creates a new control bound to this device. Help support is added only when a
		/// sequence is set.
		/// </summary>
		public System.Windows.Forms.Control GetNewPropertyCtrl()
		{
			Device_PropertyCtrl oDevice_PropertyCtrl;
			oDevice_PropertyCtrl = new Device_PropertyCtrl(this);
			AddHelpSupport( oDevice_PropertyCtrl );
			return( oDevice_PropertyCtrl );
		}
		public System.Windows.Forms.Control GetNewLiveCtrl()
		{
			Device_LiveCtrl oDevice_LiveCtrl;
			oDevice_LiveCtrl = new Device_LiveCtrl(this);
			AddHelpSupport( oDevice_LiveCtrl );
			return( oDevice_LiveCtrl );
		}
		#endregion

		#region IDevice Members
		// Emulation der alten Funktionen
		public bool StartLive( eDevice_LiveMode eLiveMode )
		{
			Trace.Write( "bStartLive: Device\r\n" );
			if( m_oDevice_Communicator == null ) return( false );
			// The mode is stored before HandleLiveMode runs, so the LIVEON decision uses the new
			// mode. Without a communicator the call returns false and the mode is left unchanged.
			m_eLiveMode = eLiveMode;
			return( HandleLiveMode( eDevice_LiveStatus.On ) );
		}
		/// <summary>
		/// Requests Off; without a communicator returns false.
		/// </summary>
		public bool StopLive()
		{
			Trace.Write( "bStopLive: Device\r\n" );
			if( m_oDevice_Communicator == null ) return( false );
			return( HandleLiveMode( eDevice_LiveStatus.Off ) );
		}
		
		/// <summary>
		/// When offline, sets the status to Off and returns true without traffic. For On,
		/// &amp;&amp; binds tighter than ||: it acts in Permanent mode, or in Automatic mode with
		/// at least one viewer. For Off, it acts when the status is On. Both commands are sent only
		/// while the record mode is Inactive; any other combination, such as On in Automatic with
		/// zero viewers, does nothing and returns true.
		/// </summary>
		protected bool HandleLiveMode( eDevice_LiveStatus eSetLiveStatus ) 
		{
			// DeviceOnline also reads DeviceStatus, which may raise a status event.
			if(this.DeviceOnline == false) {
				m_eLiveStatus = eDevice_LiveStatus.Off;
				return( true );
			}

			// Trace for Automatic with two viewers: On and Automatic and 2 > 0 are all true, so
			// LIVEON is sent if the stream is off.
			if (	( eSetLiveStatus == eDevice_LiveStatus.On ) &&	( m_eLiveMode == eDevice_LiveMode.Permanent ) ||
				( eSetLiveStatus == eDevice_LiveStatus.On ) &&	( m_eLiveMode == eDevice_LiveMode.Automatic) && (LiveModeAutomatic_ViewerCount > 0) ) {
				// LIVEON command
				if( m_eLiveStatus == eDevice_LiveStatus.Off && m_eRecordMode == eDevice_RecordMode.Inactive) {
					// Start live stream if not running
					try {
						Device_CommandPackage oPackageCLIVEON = new Device_CommandPackage(  "LIVEON"  );
						// A refused LIVEON leaves the status Off.
						if( oPackageCLIVEON.SendPackage(m_oDevice_Communicator) == false ) {
							Trace.Write( "bStartLive: Device oCLIVEON.bSendPackage return false !\r\n" );
							m_eLiveStatus = eDevice_LiveStatus.Off;	// immer setzen !
							return( false );
						}
					}
					catch (System.Exception ex) {
						m_eLiveStatus = eDevice_LiveStatus.Off;
						throw(new DeviceException( this, "Could not start Live Mode", ex ));
					}
					// The status changes only after the device accepted the command.
					m_eLiveStatus = eDevice_LiveStatus.On;	// immer setzen !
				}
			} else if (	( eSetLiveStatus == eDevice_LiveStatus.Off ) &&
				( m_eLiveStatus == eDevice_LiveStatus.On ) && ( m_eRecordMode == eDevice_RecordMode.Inactive) ) {
				// LIVEOFF command
				try {
					Device_CommandPackage oPackageCLIVEOFF = new Device_CommandPackage(  "LIVEOF" );
					if( oPackageCLIVEOFF.SendPackage(m_oDevice_Communicator) == false ) {
						// A refused LIVEOF keeps the status On; an exception below sets it to Off
						// anyway.
						m_eLiveStatus = eDevice_LiveStatus.On;
						return( false );
					}
				}
				catch (System.Exception ex) {
					m_eLiveStatus = eDevice_LiveStatus.Off;
					throw(new DeviceException( this, "Could not stop Live Mode", ex ));
				}
				m_eLiveStatus = eDevice_LiveStatus.Off;	// immer setzen !
			}
			return( true );
		}

		/// <summary>
		/// The tracked state of the stream, changed only by HandleLiveMode.
		/// </summary>
		protected eDevice_LiveStatus m_eLiveStatus = eDevice_LiveStatus.Off;
		public eDevice_LiveStatus LiveStatus { get{ return(m_eLiveStatus);} }

		protected eDevice_LiveMode m_eLiveMode = eDevice_LiveMode.Permanent;	
		/// <summary>
		/// Stores the mode and calls HandleLiveMode with the current status. Exceptions are traced
		/// and not rethrown.
		/// </summary>
		public eDevice_LiveMode LiveMode { 
			get{ return(m_eLiveMode);} 
			set
			{
				m_eLiveMode = value;
				try {
					HandleLiveMode(LiveStatus);
				}
				catch( System.Exception ex ) {
					Trace.WriteLine( "LiveMode setter: HandleLiveMode threw: " + ex.Message );
				}
			}
		}
		/// <summary>
		/// Registered live viewers in Automatic mode. Membership uses Contains, which relies on
		/// Equals.
		/// </summary>
		protected ArrayList 	m_oaLiveViewerObjects = new ArrayList();
		/// <summary>
		/// A viewer is added only once, and only a real addition triggers a device update. Returns
		/// the new count.
		/// </summary>
		public int LiveModeAutomatic_AddViewer( Object oViewer ) 
		{
			if ( ! m_oaLiveViewerObjects.Contains( oViewer ) ) {
				m_oaLiveViewerObjects.Add( oViewer );
				LiveModeAutomatic_UpdateDevice();
			}
			return( m_oaLiveViewerObjects.Count );
		}
		/// <summary>
		/// Removing an unknown viewer changes nothing and sends nothing.
		/// </summary>
		public int LiveModeAutomatic_RemoveViewer( Object oViewer ) 
		{
			if ( m_oaLiveViewerObjects.Contains( oViewer ) ) {
				m_oaLiveViewerObjects.Remove( oViewer );
				LiveModeAutomatic_UpdateDevice();
			}
			return( m_oaLiveViewerObjects.Count );
		}
		/// <summary>
		/// Acts only in Automatic mode: no viewers requests Off, otherwise On. Exceptions are
		/// traced, not rethrown, so Dispose, AbortRecord and the thread-pool item are not
		/// interrupted.
		/// </summary>
		public void LiveModeAutomatic_UpdateDevice() 
		{
			if( m_eLiveMode == eDevice_LiveMode.Automatic ) {
				try {
					if( m_oaLiveViewerObjects.Count <= 0 )
						HandleLiveMode( eDevice_LiveStatus.Off );
					else
						HandleLiveMode( eDevice_LiveStatus.On );
				}
				catch( System.Exception ex ) {
					Trace.WriteLine( "LiveModeAutomatic_UpdateDevice: HandleLiveMode threw: " + ex.Message );
				}
			}
		}
		/// <summary>
		/// The count also drives HandleLiveMode's Automatic branch.
		/// </summary>
		public int LiveModeAutomatic_ViewerCount 
		{ 
			get{ return( m_oaLiveViewerObjects.Count );} 
		}
		/// <summary>
		/// Empties the list and then applies it, which in Automatic mode may send LIVEOF.
		/// </summary>
		public void LiveModeAutomatic_ResetViewers() 
		{
			m_oaLiveViewerObjects.Clear();
			LiveModeAutomatic_UpdateDevice();
		}

		/// <summary>
		/// Player, export and record controls follow the same pattern as the property control.
		/// </summary>
		public System.Windows.Forms.Control GetNewPlayCtrl()
		{
			Device_PlayerCtrl oDevice_PlayerCtrl;
			oDevice_PlayerCtrl = new Device_PlayerCtrl(this);
			AddHelpSupport( oDevice_PlayerCtrl );
			return( oDevice_PlayerCtrl );
		}
		
		public System.Windows.Forms.Control GetNewExportCtrl()
		{
			Device_ExportCtrl oDevice_ExportCtrl;
			oDevice_ExportCtrl = new Device_ExportCtrl(this);
			AddHelpSupport( oDevice_ExportCtrl );
			return( oDevice_ExportCtrl );
		}



		public System.Windows.Forms.Control GetNewRecordCtrl()
		{
			Device_RecordCtrl oDevice_RecordCtrl;
			oDevice_RecordCtrl = new Device_RecordCtrl(this);
			AddHelpSupport( oDevice_RecordCtrl );
			return( oDevice_RecordCtrl );
		}
		#endregion
		#region IDevice Members
		public void DeviceStatusReceived_Raise( object sender, MessagePackage_Received_EventArgs e ) 
		{
			// no data --> thats ok
			if ( e == null) e = new MessagePackage_Received_EventArgs( this, null );
			else {
				// eDevice_Status
				if (( e.MessagePackage != null ) && (e.MessagePackage.Data.Length >=8) ) {
					MemoryStream	oMemStrm = null;
					BinaryReader	oBinReader = null;
					oMemStrm = new MemoryStream(e.MessagePackage.Data,0,e.MessagePackage.Data.Length);
					oBinReader = new BinaryReader(oMemStrm);
					// The payload holds two 32-bit integers: a status code and then an error code.
					// Payloads shorter than 8 bytes are ignored.
					int iStatusCode = oBinReader.ReadInt32();
					int iStatus_ErrorCode = oBinReader.ReadInt32();
					if (oBinReader != null) oBinReader.Close();
					if (oMemStrm != null) oMemStrm.Close();
					// The codes go through the integer overload, which maps them to the enum.
					SetDeviceStatus( iStatusCode, iStatus_ErrorCode );
				}
			}
		}		
		/// <summary>
		/// Maps 0 to OK_Online, 1 to Error_Online and every other code to NotAvailable. Always
		/// returns true.
		/// </summary>
		public bool SetDeviceStatus( int iStatusCode, int iDeviceStatus_ErrorCode ) 
		{
			switch( iStatusCode ) {
				case (int)0:
					SetDeviceStatus( eDevice_DeviceStatus.OK_Online, iDeviceStatus_ErrorCode );
					break;
				case (int)1:
					SetDeviceStatus( eDevice_DeviceStatus.Error_Online, iDeviceStatus_ErrorCode );
					break;
				default:// -1:
					SetDeviceStatus( eDevice_DeviceStatus.NotAvailable, iDeviceStatus_ErrorCode );
					break;
			}
			return( true );
		}
		/// <summary>
		/// The event fires only when the status or the error code differs from the stored pair; for
		/// example, a repeated Offline with code 0 raises nothing.
		/// </summary>
		public bool SetDeviceStatus( eDevice_DeviceStatus eDeviceStatus , int iDeviceStatus_ErrorCode ) 
		{
			// A change in the error code alone, with the same status, also counts.
			if( eDeviceStatus != m_eDeviceStatus || iDeviceStatus_ErrorCode != m_iDeviceStatus_ErrorCode ) {
				m_eDeviceStatus = eDeviceStatus;
				m_iDeviceStatus_ErrorCode = iDeviceStatus_ErrorCode;	// Errorcode
				DeviceStatusChanged_Raise( this, new DeviceStatusEventArgs(this, eDeviceStatus, iDeviceStatus_ErrorCode) );
			}
			return( true );
		}
		
		public int DeviceStatus_ErrorCode { get{ return( m_iDeviceStatus_ErrorCode );} }
		/// <summary>
		/// Builds the lookup key from the code, for example 5 gives "eDevice_DeviceStatus_Error.5".
		/// An unknown key falls back to the translated generic text.
		/// </summary>
		public string DeviceStatus_ErrorCode_GetString( int iErrorCode ) 
		{
			string strRetVal = Translate("eDevice_DeviceStatus_Error.Unknown", "Fehlerbeschreibung nicht verfügbar");
			string strKey = "eDevice_DeviceStatus_Error." + iErrorCode.ToString();
			strRetVal = Translate(strKey, strRetVal);
			return( strRetVal );
		}

		// Status des Data Ports
		public bool RequestDeviceStatus() 
		{
			// Local state decides first: no communicator means Offline, and a communicator that is
			// not online means Error_Online. In both cases no request is sent.
			if ( m_oDevice_Communicator == null ) {
				SetDeviceStatus( eDevice_DeviceStatus.Offline, 0 );
				return( false );
			}
			// Connect calls this after message reception has started, so the communicator is
			// expected to report OK_Online by then.
			if ( m_oDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online ) {
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				return( false );
			}
			// Abfrage STATUS
			Device_DataPackage oPackageSTATUS = new Device_DataPackage( "STATUS" );
			try {
				// A refused STATUS request returns false without changing the status.
				if ( ! oPackageSTATUS.RequestPackage(m_oDevice_Communicator) ) return( false );
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not request Device Status", ex ));
			}
			// Event Aufruf
			DeviceStatusReceived_Raise( this, new MessagePackage_Received_EventArgs( this, oPackageSTATUS ) );
			// The reply goes through DeviceStatusReceived_Raise, the same path as status messages
			// pushed by the device.
			return( true );
		}
		
		/// <summary>
		/// Starts at NotAvailable and changes through SetDeviceStatus only.
		/// </summary>
		protected eDevice_DeviceStatus m_eDeviceStatus = eDevice_DeviceStatus.NotAvailable;
		/// <summary>
		/// Reading this property is not passive: it may switch the status to Offline or
		/// Error_Online from the communicator's state and raise DeviceStatusChanged.
		/// </summary>
		public eDevice_DeviceStatus DeviceStatus
		{ 
			get { 
				if ( m_oDevice_Communicator == null ) SetDeviceStatus( eDevice_DeviceStatus.Offline, 0 );
				else if ( m_oDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online ) SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				return ( m_eDeviceStatus ); 
			}
		}
		protected int m_iDeviceStatus_ErrorCode=0; 
		
		/// <summary>
		/// Returns the translated German default for each status; values without a case keep the
		/// NotAvailable text.
		/// </summary>
		public string DeviceStatus_GetString(eDevice_DeviceStatus eDeviceStatus) 
		{
			string strRetVal = Translate("eDevice_DeviceStatus.NotAvailable", "Status nicht verfügbar");
			switch ( eDeviceStatus ) {
				case eDevice_DeviceStatus.NotAvailable:
					strRetVal = Translate("eDevice_DeviceStatus.NotAvailable", "Status nicht verfügbar");
					break;
				case eDevice_DeviceStatus.OK_Online:
					strRetVal = Translate("eDevice_DeviceStatus.OK_Online", "Bereit");
					break;
				case eDevice_DeviceStatus.Error_Online:
					strRetVal = Translate("eDevice_DeviceStatus.Error_Online", "Fehlerzustand");
					break;
				case eDevice_DeviceStatus.Offline:
					strRetVal = Translate("eDevice_DeviceStatus.Offline", "Getrennt");
					break;
				case eDevice_DeviceStatus.ConnectionFailed:
					strRetVal = Translate("eDevice_DeviceStatus.ConnectionFailed", "Verbindung unterbrochen");
					break;
			}
			return( strRetVal );
		}
		#endregion

		#region IDevice Members
		/// <summary>
		/// If already online and CheckConnection passes, nothing else happens. Otherwise any old
		/// link is torn down and a new one is built in order: communicator, two SYNCROs, login,
		/// message reception, STATUS, NETDAT, AUTOST, time, live start. A false step returns false,
		/// and exceptions set Error_Online and are wrapped.
		/// </summary>
		public bool Connect ( byte[]	baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps ) 
		{
			#region Progress Anfang
			long lEndPosition = 0;
			if ( itfProgressCallback != null ) {
				lEndPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			}
			// Verbindungsdaten-Anzeige
			long lProgStep = lUseProgressSteps / 8;
			// The budget is split into eight steps with at least one each; for example, 80 gives
			// 10 per step and 5 gives 0, which is raised to 1.
			if ( (lProgStep) < 1 ) lProgStep = 1;
			#endregion

			// test on device connection
			Trace.Write( "Prüfe auf bestehende Verbindung\r\n" );
			// Even on an early return, the progress bar is moved to lEndPosition, as at every exit
			// below.
			if ( DeviceOnline ) {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText1", "Prüfe Verbindung mit {0}"), this.DeviceName) );
				}
				#endregion
				// A healthy existing link is kept as it is.
				if ( CheckConnection() ) {
					Trace.Write( "Bestehende Verbindung OK\r\n" );
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( true );;
				}
				// Any exception from this tear-down leaves Connect unwrapped.
				DisConnect(null, 0);
			}

			#region Progress
			if ( itfProgressCallback != null ) {
				itfProgressCallback.Increment( lProgStep );
				itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText2", "Vorbereitung für Verbindungsaufbau mit {0}"), this.DeviceName) );
			}
			#endregion

			// initialize live streaming lists
			if ( m_oaLive_SequenzDataList == null ) {
				// Covers a device cloned or deserialized without a live list.
				m_oaLive_SequenzDataList = new Device_SequenzDataList();
				m_oaLive_SequenzDataList.Initialize( SingleSequenz, this );
			}		
			// open Communication with Device LIVE port
			try {
				// An existing communicator is reused, and a new one is created only when none
				// exists.
				if ( m_oDevice_Communicator == null ) {
					// create Communicator Type
					Trace.Write("Keine Verbindung - erstelle Kommunikator: Device_Communicator_TCPIP\r\n");
					m_oDevice_Communicator = new Device_Communicator_TCPIP( this );
				}
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText3", "Verbindung zu {0} erstellen"), this.DeviceName) );
				}
				#endregion
				// Connect communicator
				if ( m_oDevice_Communicator.Connect( this, baDevicePassword ) == false ) {
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );
				}
			}
			catch (System.Exception ex) {
				SetDeviceStatus( eDevice_DeviceStatus.Offline, 0 );
				throw(new DeviceException( this, "Could not create new Connection", ex ));
			}
			// Prüfen der Verbindung einmalig
			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText1", "Prüfe Verbindung zu {0}"), this.DeviceName) );
				}
				#endregion
				// The first SYNCRO tests the fresh link; the same command is sent a second time
				// below, and a refusal of either returns false.
				Device_CommandPackage oPackageSYNCRO = new Device_CommandPackage( "SYNCRO" );
				if ( oPackageSYNCRO.SendPackage(m_oDevice_Communicator) == false ) {
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );
				}
			}
			catch (System.Exception ex) {
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could test Connection", ex ));
			}
			// Prüfen der Verbindung wiederhohlend
			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText1", "Prüfe Verbindung zu {0}"), this.DeviceName) );
				}
				#endregion
				// Second SYNCRO, as in the step above.
				Device_CommandPackage oPackageSYNCRO = new Device_CommandPackage( "SYNCRO" );
				if ( oPackageSYNCRO.SendPackage(m_oDevice_Communicator) == false ) {
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );
				}
			}
			catch (System.Exception ex) {
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could test Connection", ex ));
			}
			// Log in
			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText4", "Führe Authentifizierung mit {0} durch"), this.DeviceName) );
				}
				#endregion
				// A SecurityException passes through unchanged, so SetDeviceOnline and
				// OpenDevicePlugIn can choose the close path for security errors. Any other
				// exception is wrapped.
				this.Send_Login( baDevicePassword );
			}
			catch (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException ex) {
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(ex);
			}
			catch (System.Exception ex) {
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could not login to device", ex ));
			}

			// Starten der Messageverbindung
			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText5", "Nachrichten-Verbindung zu {0} erstellen"), this.DeviceName) );
				}
				#endregion
				// Message reception starts only after login; from then on, unsolicited messages
				// reach the *_Raise methods.
				if ( m_oDevice_Communicator.StartMessageReception() == false ) {
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );
				}
			}
			catch (System.Exception ex) {
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could not start Message Reception", ex ));
			}

			#region Progress
			if ( itfProgressCallback != null ) {
				itfProgressCallback.Increment( lProgStep );
				itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText7", "Lese Geräte Status von {0}"), this.DeviceName) );
			}
			#endregion
			try {
				// A false result is turned into an exception, so it lands in the catch below
				// together with thrown failures.
				if ( this.RequestDeviceStatus() == false )
					throw(new DeviceException( this, "Could not read Device Status"));
			}
			catch (System.Exception ex) {
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could not read Device Status", ex ));
			}
			try {
				// NETDAT refreshes the network identity stored in this device.
				if ( this.RequestNetDat() == false )
					throw(new DeviceException( this, "Could not read netdat"));
			}
			catch (System.Exception ex) {
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could not read netdat", ex ));
			}

			// AutoStatus 
			try {
				// The record status is read before the time step, because SETIME is skipped
				// whenever the device reports a record mode other than Inactive.
				if ( this.RequestRecordStatus()==false )
					throw(new DeviceException( this, "Could not read RecordStatus"));
			}
			catch (System.Exception ex) {
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could not read RecordStatus", ex ));
			}

			// Time
			if ( m_eRecordMode == eDevice_RecordMode.Inactive) {
				// A failed SETIME is reported with the same message as a failed live start.
				try {
					this.Send_Time();
				}
				catch (System.Exception ex) {
					SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
					throw(new DeviceException( this, "Could not start Live Mode", ex ));
				}
			}

			// start Live Mode
			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText6", "Starte Live-Modus von {0}"), this.DeviceName) );
				}
				#endregion
				// In Automatic mode with no viewers, no LIVEON is sent; the stream starts when the
				// first viewer registers.
				if ( this.StartLive( eDevice_LiveMode.Automatic) == false ) {
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );
				}
			}
			catch (System.Exception ex) {
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				throw(new DeviceException( this, "Could not start Live Mode", ex ));
			}

			#region Progress Ende
			if ( itfProgressCallback != null ) {
				itfProgressCallback.StepTo( lEndPosition );
			}
			#endregion
			// Reached only when every step succeeded.
			return ( true );
		}
		/// <summary>
		/// Sends LOGIN_ with a 4-byte length followed by the password; for example, a 6-byte
		/// password gives 10 bytes. Without a communicator nothing happens. A null password throws
		/// at the length read.
		/// </summary>
		private void Send_Login(byte[] baDevicePassword)
		{
			// LOGIN
			if ( m_oDevice_Communicator == null ) return;
			Device_CommandPackage oPackageLOGIN = new Device_CommandPackage( "LOGIN_" );
			// Sized exactly, so the writer fills the buffer with no spare bytes.
			byte[] baLoginData = new byte[ 4 + baDevicePassword.Length];
			MemoryStream	oMemStrm = null;
			BinaryWriter	oBinWriter = null;
			oMemStrm = new MemoryStream(baLoginData,0,baLoginData.Length);
			oBinWriter = new BinaryWriter(oMemStrm);
			oBinWriter.Write( (Int32)baDevicePassword.Length );
			oBinWriter.Write( baDevicePassword );
			oBinWriter.Close();
			oMemStrm.Close();
			oPackageLOGIN.Data = baLoginData;
			bool bEnd=true;
			try {
				// An exception during the send is reported as SecurityException code 3.
				bEnd=oPackageLOGIN.SendPackage(m_oDevice_Communicator);
			}
			catch {
				throw( new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException( 3, "Device used by other user" ) );
			}
			if ( bEnd == false ) {
				// A refusal is classified by the first two error-reply bytes into
				// SecurityException codes 1, 2 or 3. A shorter reply or any other pair becomes a
				// DeviceException.
				if ( oPackageLOGIN.ErrorReply.Length >= 2 ) {
					if ( oPackageLOGIN.ErrorReply[0] == 0x11 && oPackageLOGIN.ErrorReply[1] == 0x11 ) {
						throw( new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException( 1, "Invalid Password" ) );
					}
					if ( oPackageLOGIN.ErrorReply[0] ==0x22 && oPackageLOGIN.ErrorReply[1] == 0x22 ) {
						throw( new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException( 2, "Password Timeout" ) );
					}
					if ( oPackageLOGIN.ErrorReply[0] == 0x33 && oPackageLOGIN.ErrorReply[1] == 0x33 ) {
						throw( new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException( 3, "Device used by other user" ) );
					}
				}
				throw(new DeviceException( this, "Could not send password to device" ));
			}
		}

		/// <summary>
		/// Turns keep-alive off before sending LOGOUT. The send result is ignored, and exceptions
		/// are rethrown unchanged.
		/// </summary>
		private void Send_Logout()
		{
			// LOGOUT
			if ( m_oDevice_Communicator == null ) return;
			m_oDevice_Communicator.KeepAlive = false;
			
			Trace.WriteLine( "Send_Logout() Sende LOGOUT an Gerät !" );
			try {
				Device_CommandPackage oPackageLOGOUT = new Device_CommandPackage( "LOGOUT" );
				if ( oPackageLOGOUT.SendPackage(m_oDevice_Communicator) == false ) {}
			}
			catch (System.Exception ex) {
				throw(ex);
			}
		}
		/// <summary>
		/// Sends SETIME with the same seven time integers as AUTOIN: 7 × 4 = 28 bytes. A false send
		/// throws.
		/// </summary>
		private void Send_Time()
		{
			// SETIME
			Device_CommandPackage oPackageSETIME = new Device_CommandPackage( "SETIME" );
			byte[] baData = new byte[28];
			MemoryStream	oMemStrm = null;
			BinaryWriter	oBinWriter = null;
			oMemStrm = new MemoryStream(baData,0,baData.Length);
			oBinWriter = new BinaryWriter(oMemStrm);
			
			DateTime oTimeNow = DateTime.Now;
			oBinWriter.Write( oTimeNow.Millisecond * 1000 );
			oBinWriter.Write( oTimeNow.Second );
			oBinWriter.Write( oTimeNow.Minute );
			oBinWriter.Write( oTimeNow.Hour );
			oBinWriter.Write( oTimeNow.Day );
			oBinWriter.Write( oTimeNow.Month );
			oBinWriter.Write( oTimeNow.Year );
			
			oBinWriter.Close();
			oMemStrm.Close();
			oPackageSETIME.Data = baData;
			// There is no communicator check here; Connect calls this only after the communicator
			// exists.
			if ( oPackageSETIME.SendPackage(m_oDevice_Communicator) == false) 
				throw(new DeviceException( this, "Could not send time to device"  ));
		}


		/// <summary>
		/// Tears the link down in order: stop the Live record mode, stop the live stream, log out,
		/// disconnect the communicator. Each step is tried even when an earlier one failed. The
		/// status always ends Offline and the communicator is always disposed and nulled, and the
		/// last failure is thrown only after that.
		/// </summary>
		public bool DisConnect ( IProgressCallback itfProgressCallback, long lUseProgressSteps ) 
		{
			#region Progress Anfang
			long lEndPosition = 0;
			if ( itfProgressCallback != null ) {
				lEndPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			}
			// Verbindungsdaten-Anzeige
			long lProgStep = lUseProgressSteps / 3;
			// Three visible steps; for example, 9 gives 3 per step and 2 gives 0, which is raised
			// to 1.
			if ( (lProgStep) < 1 ) lProgStep = 1;
			#endregion

			Trace.WriteLine( "DisConnect() Verbindung trennen / m_oDevice_Communicator löschen" );

			// Collects a failure so cleanup can finish before it is thrown.
			System.Exception exThrowAtEnd = null;


			// Without a communicator there is nothing to close, and only the status is set to
			// Offline.
			if (m_oDevice_Communicator == null) {
				SetDeviceStatus( eDevice_DeviceStatus.Offline, 0 );
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				return( true );
			}

			// LIVE mode
			try {
				// Only the Live record mode is aborted here; other record modes continue on the
				// device.
				if ( this.RecordMode == eDevice_RecordMode.Live ) {
					Trace.WriteLine( "DisConnect() Live-Aufnahmemodus wird jetzt beendet" );
					// LIVE-Record-Mode should be abortet
					this.AbortRecord();
				}

			}
			catch( System.Exception ex ) {
				Trace.WriteLine( "DisConnect() Exception bei Live-Aufnahmemodus beenden" );
				// Each failing step replaces this value, so only the last failure is thrown.
				exThrowAtEnd = new DeviceException( this, "Could not stop Live-Record Mode", ex );
			}

			// live video
			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText8", "Beende Live-Modus von {0}"), this.DeviceName) );
				}
				#endregion
				Trace.WriteLine( "DisConnect() Live-Streaming wird jetzt beendet" );
				// StopLive sends LIVEOF only if the stream is on and the record mode is Inactive.
				this.StopLive();
			}
			catch( System.Exception ex ) {
				Trace.WriteLine( "DisConnect() Exception bei Live-Streaming beenden" );
				exThrowAtEnd = new DeviceException( this, "Could not stop Live Mode", ex );
			}

			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText9", "Trenne Verbindung zu {0}"), this.DeviceName) );
				}
				#endregion
				this.Send_Logout();
			}
			catch( System.Exception ex ) {
				Trace.WriteLine( "DisConnect() Exception bei LOGOUT" );
				exThrowAtEnd = new DeviceException( this, "Could not Disconnect", ex );
			}
			
			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText9", "Trenne Verbindung zu {0}"), this.DeviceName) );
				}
				#endregion
				Trace.WriteLine( "DisConnect() m_oDevice_Communicator.DisConnect()" );
				m_oDevice_Communicator.DisConnect();
			}
			catch( System.Exception ex ) {
				Trace.WriteLine( "DisConnect() Exception bei m_oDevice_Communicator.DisConnect()" );
				exThrowAtEnd = new DeviceException( this, "Could not Disconnect", ex );
			}

			// should always be disposed : nach 10 Sekunden das Gerät wieder verbindbar
			m_bDeviceConnectable = true;

			Trace.WriteLine( "DisConnect() SetDeviceStatus to eDevice_DeviceStatus.Offline");
			// The status is set to Offline before disposal, so handlers of the status event still
			// see the communicator.
			SetDeviceStatus( eDevice_DeviceStatus.Offline, 0 );
			Trace.WriteLine( "DisConnect() SetDeviceStatus was set to eDevice_DeviceStatus.Offline");
			Trace.WriteLine( "DisConnect() m_oDevice_Communicator.Dispose()" );
			// After this, every method that checks the communicator treats the device as not
			// connected.
			m_oDevice_Communicator.Dispose();
			m_oDevice_Communicator = null;

			#region Progress Ende
			if ( itfProgressCallback != null ) {
				itfProgressCallback.StepTo( lEndPosition );
			}
			#endregion

			// Thrown after cleanup, so the device is offline even when this throws.
			if  ( exThrowAtEnd != null ) {
				Trace.WriteLine( "DisConnect() Fehler aufgetreten ! exThrowAtEnd" );
				throw( exThrowAtEnd );
			}
			return ( true );
		}

		/// <summary>
		/// Closes only the transport: no record abort, LIVEOF or LOGOUT is sent. Status,
		/// connectable flag and disposal are handled as in DisConnect.
		/// </summary>
		public bool DisConnect_AfterSecurityException ( IProgressCallback itfProgressCallback, long lUseProgressSteps ) 
		{
			#region Progress Anfang
			long lEndPosition = 0;
			if ( itfProgressCallback != null ) {
				lEndPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			}
			// Verbindungsdaten-Anzeige
			long lProgStep = lUseProgressSteps / 1;
			// Only one visible step, so the whole budget goes into one increment.
			if ( (lProgStep) < 1 ) lProgStep = 1;
			#endregion

			Trace.WriteLine( "DisConnect_AfterSecurityException() Verbindung trennen / m_oDevice_Communicator löschen" );

			System.Exception exThrowAtEnd = null;

			if (m_oDevice_Communicator == null) {
				SetDeviceStatus( eDevice_DeviceStatus.Offline, 0 );
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				return( true );
			}

			try {
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText9", "Trenne Verbindung zu {0}"), this.DeviceName) );
				}
				#endregion
				Trace.WriteLine( "DisConnect_AfterSecurityException() m_oDevice_Communicator.DisConnect()" );
				// A failure here sets Error_Online, but the Offline status below overrides it.
				m_oDevice_Communicator.DisConnect();
			}
			catch( System.Exception ex ) {
				Trace.WriteLine( "DisConnect_AfterSecurityException() Exception bei m_oDevice_Communicator.DisConnect()" );
				SetDeviceStatus( eDevice_DeviceStatus.Error_Online, 0 );
				exThrowAtEnd = new DeviceException( this, "Could not Disconnect", ex );
			}

			// should always be disposed : nach 10 Sekunden das Gerät wieder verbindbar
			m_bDeviceConnectable = true;

			Trace.WriteLine( "DisConnect_AfterSecurityException() SetDeviceStatus to eDevice_DeviceStatus.Offline");
			SetDeviceStatus( eDevice_DeviceStatus.Offline, 0 );
			Trace.WriteLine( "DisConnect_AfterSecurityException() SetDeviceStatus was set to eDevice_DeviceStatus.Offline");
			Trace.WriteLine( "DisConnect_AfterSecurityException() m_oDevice_Communicator.Dispose()" );
			m_oDevice_Communicator.Dispose();
			m_oDevice_Communicator = null;

			#region Progress Ende
			if ( itfProgressCallback != null ) {
				itfProgressCallback.StepTo( lEndPosition );
			}
			#endregion

			if  ( exThrowAtEnd != null ) {
				Trace.WriteLine( "DisConnect_AfterSecurityException() Fehler aufgetreten ! exThrowAtEnd" );
				throw( exThrowAtEnd );
			}
			return ( true );
		}


		/// <summary>
		// Check SYNCRO
		/// </summary>
		public bool CheckConnection(  )
		{
			// DeviceIsRunning
			// CSYNCRO
			if ( this.DeviceOnline ) {
                // Sends SYNCRO and then reads STATUS; a refusal or any exception returns false.
                // When the device is not online, this block is skipped and the result is true.
                try {
					Device_CommandPackage oPackageSYNCRO = new Device_CommandPackage( "SYNCRO" );
					// The first failed step ends the check.
					if ( oPackageSYNCRO.SendPackage(m_oDevice_Communicator) == false ) return( false );
					// Abfrage STATUS
					if ( this.RequestDeviceStatus() == false ) return( false );
                }
				catch( Exception ex ) {
					Trace.WriteLine( "CheckConnection has failed: " + ex.Message );
					return( false );

				}
			}
			return( true );
		}
		#endregion

		#region IDevice Members
		public event DeviceEventHandler	DeviceCommunicationError;
		/// <summary>
		/// Raises DeviceCommunicationError with null data, only when a handler is attached.
		/// </summary>
		public void DeviceCommunicationError_Raise() 
		{ 
			if( DeviceCommunicationError != null )
			{
				DeviceEventArgs e = new DeviceEventArgs(this, null);
				DeviceCommunicationError(this,e);
			}
		}

		/// <summary>
		/// Brings the device online and aligns its parameters. OverrideInDevice sends the project's
		/// values, OverrideInPlugIn reads the device's values, and any other type compares the two
		/// and asks the user. Every failure closes the plug-in again.
		/// </summary>
		public bool SetDeviceOnline ( byte[] baDevicePassword, eSynchronisationType eSyncType, IProgressCallback itfProgressCallback, long lUseProgressSteps ) 
		{ 

			#region Progress Anfang
			long lEndPosition = 0;
			if ( itfProgressCallback != null ) {
				lEndPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
			}
			// Verbindungsdaten-Anzeige
			long lProgStep = lUseProgressSteps / 8;
			if ( (lProgStep) < 1 ) lProgStep = 1;
			#endregion


			// Already online: nothing to do, not even a parameter sync.
			if ( DeviceOnline ) {
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				return( true );
			}
			bool bRetVal = true;

			// Without a password there is no connection attempt, and false is returned.
			if( baDevicePassword == null )
			{
				#region Progress Ende
				if ( itfProgressCallback != null ) {
					itfProgressCallback.StepTo( lEndPosition );
				}
				#endregion
				return( false ); // Gerät benötigt Passwort
			}
			try {
				// Connect gets seven of the eight step units; the last unit is used for the sync.
				if ( this.Connect(baDevicePassword, itfProgressCallback, (lProgStep * 7) ) == false ) {
					Trace.Write("bSetDeviceOnline():Device Verbindung konnte nicht hergestellt werden\r\n");
					CloseDevicePlugIn(itfProgressCallback, lProgStep*7);
					return( false );
				}
			}
			catch (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException ex) {
				// Uses the close path for security errors, then rethrows the original exception.
				Trace.WriteLine("SetDeviceOnline(): Device bei Connect() eine SecurityException geworfen: " + ex.Message);
				try {
					this.CloseDevicePlugIn_AfterSecurityException(itfProgressCallback, lProgStep);
				}
				catch { Trace.Write( "SetDeviceOnline():Exception bei CloseDevicePlugIn_AfterSecurityException\r\n" ); }
				throw(ex);
			}
			catch (System.Exception ex) {
				// Any other connect failure closes normally and wraps the exception.
				try {this.CloseDevicePlugIn(itfProgressCallback, lProgStep);}
				catch { Trace.Write( "SetDeviceOnline():Exception bei CloseDevicePlugIn\r\n" ); }
				throw(new DeviceException( this, "OpenDevicePlugInCould not connect to Device", ex ));
			}

			//
			// Daten auf/von Gerät übertragen
			//	- read/write immer über IP Daten Port
			//
			Trace.Write("bSetDeviceOnline():Device Alle Daten von Gerät holen bzw. Synchronisieren\r\n");
			if ( m_oDevice_ParameterList == null ) m_oDevice_ParameterList = new Device_ParameterList();

			// Sends the project's parameters to the device.
			if( eSyncType == eSynchronisationType.OverrideInDevice )
			{
				// Parameter Device Daten senden
				try {
					#region Progress
					if ( itfProgressCallback != null ) {
						itfProgressCallback.Increment( lProgStep );
						itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText10", "Übertrage Daten zu {0}"), this.DeviceName) );
					}
					#endregion
					if (this.SendAllData() == false) {
						Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
						CloseDevicePlugIn(itfProgressCallback, lProgStep);
						#region Progress Ende
						if ( itfProgressCallback != null ) {
							itfProgressCallback.StepTo( lEndPosition );
						}
						#endregion
						return( false );
					}
				}
				catch (System.Exception ex) {
					try {this.CloseDevicePlugIn(itfProgressCallback, lProgStep);}
					catch {}
					throw(new DeviceException( this, "Could not send Data while Set Device Online", ex ));
				}
			}
			else if( eSyncType == eSynchronisationType.OverrideInPlugIn )
			{
				// Parameter Device Daten holen
				try {
					#region Progress
					if ( itfProgressCallback != null ) {
						itfProgressCallback.Increment( lProgStep );
						itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText11", "Lese Daten von {0}"), this.DeviceName) );
					}
					#endregion
					// Overwrites the project's parameters with the device's.
					if (this.RequestAllData() == false)
					{
						Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
						CloseDevicePlugIn(itfProgressCallback, lProgStep);
						#region Progress Ende
						if ( itfProgressCallback != null ) {
							itfProgressCallback.StepTo( lEndPosition );
						}
						#endregion
						return( false );
					}
				}
				catch (System.Exception ex) {
					try {this.CloseDevicePlugIn(itfProgressCallback, lProgStep);}
					catch {}
					throw(new DeviceException( this, "Could not get Data while Set Device Online", ex ));
				}
			}
			else // Abgleich Gerätedaten im System
			{
				//CPARAM
				Device_ParameterList oTheirs = new Device_ParameterList();
				// A snapshot of the project's values, taken before RequestAllData overwrites the
				// list with the device's values.
				oTheirs.CopyFrom(m_oDevice_ParameterList);
				#region Progress
				if ( itfProgressCallback != null ) {
					itfProgressCallback.Increment( lProgStep );
					itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText12", "Lese und vergleiche Daten von {0}"), this.DeviceName) );
				}
				#endregion
				// After this call, m_oDevice_ParameterList holds the device's values.
				if (this.RequestAllData() == false) {
					Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
					CloseDevicePlugIn(itfProgressCallback, lProgStep);
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );
				}
				// bSame ends true when at least one parameter differs.
				bool bSame=false;
				int iCount = oTheirs.Count;
				for(int i=0; i<iCount; i++ )
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter oThey = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter)oTheirs[i];
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter oMy = null;
					// A parameter that GetParameter cannot find is skipped and does not count as a
					// difference.
					oMy = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter)m_oDevice_ParameterList.GetParameter(oThey);
					// Equals compares the project's and the device's version of one parameter.
					if ( (oMy != null) && ! oThey.Equals(oMy) ) bSame = true;
				}
				// The dialog appears only when a difference exists. Yes keeps the device's values;
				// any other answer copies the snapshot back and sends it to the device.
				if ( bSame && (DialogResult.Yes != MessageBox.Show(
					this.Translate("Device_PropertyCtrl.ParaSync", "Parametereinstellungen im Projekt weichen von denen im Gerät ab.\r\nSollen die Einstellungen des Gerätes übernommen werden ?\r\n(Mit 'Nein' werden die Einstellungen des Projekts zum Gerät übertragen.)"),
					String.Format(this.Translate("CommonTitle.ConnectWith", "Verbinden mit {0}"), this.GetQualifiedName()),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question)) )
				{this.m_oDevice_ParameterList.CopyFrom(oTheirs); if (this.SendAllData() == false) {
					Trace.Write("bSetDeviceOnline():DeviceDaten konnten nicht empfangen werden\r\n");
					CloseDevicePlugIn(itfProgressCallback, lProgStep);
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );}}
			}
			#region Progress Ende
			if ( itfProgressCallback != null ) {
				itfProgressCallback.StepTo( lEndPosition );
			}
			#endregion
			return ( bRetVal );
		}

		/// <summary>
		/// When the device is not online this returns true without work. Otherwise it runs
		/// DisConnect and wraps any exception from it.
		/// </summary>
		public bool SetDeviceOffline ( IProgressCallback itfProgressCallback, long lUseProgressSteps  )
		{
			if ( DeviceOnline == false ) {
				// wenn schon offline
				return ( true );
			}

			bool bRetVal = true;
			try {
				Trace.Write( "SetDeviceOffline():Gerät " + this.DeviceName + " geht offline\r\n");
				// The result of DisConnect is passed on unchanged.
				bRetVal = DisConnect(itfProgressCallback, lUseProgressSteps);
			}
			catch (System.Exception ex) {
				Trace.Write( "SetDeviceOffline():Exception bei Gerät " + this.DeviceName + " offline gehen\r\n");
				throw(new DeviceException( this, "Could not Set Device Offline", ex ));
			}
			Trace.Write( "SetDeviceOffline():Gerät " + this.DeviceName + " erfolgreich offline gegangen\r\n\r\n");
			return ( bRetVal );
		}

		/// <summary>
		/// Online means a communicator exists and the status is not Offline; Error_Online and
		/// NotAvailable still count as online.
		/// </summary>
		public bool DeviceOnline
		{
			get
			{
				// No communicator counts as offline without reading the status.
				if ( m_oDevice_Communicator == null ) return ( false );
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_DeviceStatus stat = this.DeviceStatus;
				// Reading DeviceStatus here may itself switch the status and raise its event.
				if ( stat == eDevice_DeviceStatus.Offline ) return( false );
				return ( true );
			}
		}

		/// <summary>
		/// Reads NETDAT and then all parameters, including the macros. Offline or a refused NETDAT
		/// returns false, and exceptions are wrapped per step.
		/// </summary>
		public bool RequestAllData()
		{
			if ( DeviceOnline == false ) return( false );
			try {
				// NETDAT comes first, so the device identity is current before the parameters are
				// requested.
				if ( RequestNetDat() == false) return( false );
			}
			catch ( System.Exception ex ) {
				throw(new DeviceException( this, "Could not Request NETDAT", ex ));
			}
			try {
				// A null parameter list is skipped, and the result is still true.
				if ( m_oDevice_ParameterList != null )
					m_oDevice_ParameterList.RequestAllParameter(); // request alle parameters inkl. Osc-Macros
			}
			catch ( System.Exception ex ) {
				throw(new DeviceException( this, "Could not Request PARAM_", ex ));
			}
			return( true );
		}

		/// <summary>
		/// Sends all parameters without an online check and returns true unless the parameter list
		/// throws.
		/// </summary>
		public bool SendAllData()
		{
			try {
				if ( m_oDevice_ParameterList != null )
					m_oDevice_ParameterList.SendAllParameter();		// Send alle parameters inkl. Osc-Macros
			}
			catch ( System.Exception ex ) {
				throw(new DeviceException( this, "Could not send PARAM_", ex ));
			}				
			return( true );
		}

		//
		// IdentifyDevice
		//
		public void IdentifyDevice()
		{
			// Offline or a refused LEDTST returns silently, and exceptions are only traced.
			if ( DeviceOnline == false ) return;
			Device_CommandPackage oPackage = new Device_CommandPackage( "LEDTST" );
			try {
				if ( oPackage.SendPackage(m_oDevice_Communicator) == false) return;
			}
			catch ( System.Exception ) {
				Trace.WriteLine( "Could not send LEDTST command" );
			}
		}
		#endregion

		#region IDevice Members
		/// <summary>
		/// True only when both a manager and a record list are set.
		/// </summary>
		public bool IsUsed()
		{
			if( m_itfDeviceManager == null ) return( false );
			if( m_oaRecord_SequenzDataList == null ) return( false );
			return( true );
		}
		/// <summary>
		/// A null list clears the record list and returns false. A list that is not a
		/// Device_SequenzDataList is rejected with false and not stored. Otherwise the list is
		/// bound to this device and the device is marked modified.
		/// </summary>
		public bool SetRecord_SequenzDataList( ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList )
		{
			bool bRetVal = false;
			if( itfSequenzDataList != null ) {
				// A sequence that is already set is kept; the argument is used only when none is
				// set.
				if( m_itfSingleSequenz == null ) m_itfSingleSequenz = itfSingleSequenz;
				// This check runs after the sequence may already have been taken over.
				if( (itfSequenzDataList is Device_SequenzDataList) == false ) return( false );
				m_oaRecord_SequenzDataList = (Device_SequenzDataList)itfSequenzDataList;
				bRetVal = m_oaRecord_SequenzDataList.Initialize(SingleSequenz, this);
				m_bModifiedFlag = true;
			}else m_oaRecord_SequenzDataList = null;
			return( bRetVal );
		}

		/// <summary>
		/// Wires the device into its sequence: it binds the record and live lists, keeps the
		/// manager and command delegate when given, and copies network properties. The help file is
		/// then created and the translation table loaded. Returns false when a list fails to
		/// initialize or the copied network type is not 1.
		/// </summary>
		public bool InitializeDevice( ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList, IDeviceManager itfDeviceManagerRef, DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfNetProp )
		{
			m_itfSingleSequenz = itfSingleSequenz;
			// A null list fails the is test, so a call without a list returns false with only the
			// sequence assigned.
			if( (itfSequenzDataList is Device_SequenzDataList) == false ) return( false );
			if( itfSequenzDataList != null ) {
				m_oaRecord_SequenzDataList = (Device_SequenzDataList)itfSequenzDataList ;
				if( m_oaRecord_SequenzDataList.Initialize(SingleSequenz, this) == false ) return( false );
			}
			if ( m_oaLive_SequenzDataList != null )
				if( m_oaLive_SequenzDataList.Initialize(SingleSequenz, this) == false ) return( false );
			// A null manager or a null delegate leaves the previous value in place.
			if( itfDeviceManagerRef != null ) m_itfDeviceManager = itfDeviceManagerRef;
			if( dgtDeviceCommand != null ) m_Delegate_DeviceCommand = dgtDeviceCommand;
			// The network properties are copied before the type check, so a rejected source still
			// overwrites this device's settings.
			if( itfNetProp != null ) {
				this.CopyFrom(itfNetProp);
				// Only network type 1 is accepted.
				if (this.NetworkType != (int)1) return( false );
			}
			// trigger plugin to provide help & translation files and create support
			if( CreateHelpSupport() == false) Trace.Write( "Open():Hilfe konnten nicht empfangen oder erzeugt werden werden\r\n");
			// The translation table is expected in the sequence's FamilyPath folder under this
			// plug-in's full name, so it is only loaded when the sequence is set.
			if( this.m_itfSingleSequenz != null )
				this.m_itfSingleSequenz.CreateTranslationSupport( this.m_itfSingleSequenz.FamilyPath + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.TranslationTable.xml" );
			// Returns true even when help support could not be created.
			return ( true );
		}
		
		
		
		/// <summary>
		/// Acts only when the device is offline: it connects, reads all data, then requires
		/// OK_Online. Connect gets seven of the eight step units. A SecurityException is rethrown
		/// after the security close path, and any other failure closes the plug-in and returns
		/// false or wraps the exception.
		/// </summary>
		public bool OpenDevicePlugIn( byte[] baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps )
		{
		#region Progress Anfang
		long lEndPosition = 0;
		if ( itfProgressCallback != null ) {
			lEndPosition = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;
		}
		// Verbindungsdaten-Anzeige
		long lProgStep = lUseProgressSteps / 8;
		if ( (lProgStep) < 1 ) lProgStep = 1;
		#endregion


			//
			// Verbindung fuer das Device erstellen & aufnehmen
			//
			// Check connection
			if ( DeviceOnline == false ) {
				// Verbindungsaufnahme
				Trace.Write( "OpenDevicePlugIn:Device Verbindung herstellen\r\n" );
				// An already online device skips everything and returns true.
				try {
					Trace.Write( "OpenDevicePlugIn():Connect to Device\r\n");
					if ( this.Connect(baDevicePassword, itfProgressCallback, (lProgStep * 7) ) == false ) {
						Trace.Write( "OpenDevicePlugIn:Device Verbindung konnte nicht hergestellt werden\r\n" );
						CloseDevicePlugIn(itfProgressCallback, lProgStep);
						#region Progress Ende
						if ( itfProgressCallback != null ) {
							itfProgressCallback.StepTo( lEndPosition );
						}
						#endregion
						return( false );
					}
				}
				catch (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException ex) {
					try {this.CloseDevicePlugIn_AfterSecurityException(itfProgressCallback, lProgStep);}
					catch {}
					throw(ex);
				}
				catch (System.Exception ex) {
					try {this.CloseDevicePlugIn(itfProgressCallback, lProgStep);}
					catch {}
					throw(new DeviceException( this, "OpenDevicePlugInCould not connect to Device", ex ));
				}

				//
				// Daten von Gerät holen 
				//	read im StartUp über IP-Daten Port
				//
				try {
					#region Progress
					if ( itfProgressCallback != null ) {
						itfProgressCallback.Increment( lProgStep );
						itfProgressCallback.SetInfoText( String.Format( Translate("Device.ConnectInfoText11", "Lese Daten von {0}"), this.DeviceName) );
					}
					#endregion
					Trace.Write("OpenDevicePlugIn():Device Alle Daten von Gerät holen\r\n");
					// Reads NETDAT and the parameters through RequestAllData.
					if ( !this.RequestAllData()) {
						Trace.Write("OpenDevicePlugIn:DeviceDaten konnten nicht empfangen werden\r\n");
						CloseDevicePlugIn(itfProgressCallback, lProgStep);
						#region Progress Ende
						if ( itfProgressCallback != null ) {
							itfProgressCallback.StepTo( lEndPosition );
						}
						#endregion
						return( false );
					}
				}
				catch (System.Exception ex) {
					try {this.CloseDevicePlugIn(itfProgressCallback, lProgStep);}
					catch {}
					throw(new DeviceException( this, "OpenDevicePlugIn: Could not get Data", ex ));
				}

				// check status
				Trace.Write("OpenDevicePlugIn:Device Device-Status abfragen\r\n");
				// Error_Online or NotAvailable after a successful connect also counts as failure
				// and closes the plug-in.
				if ( DeviceStatus != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_DeviceStatus.OK_Online ) {
					Trace.Write("Device-Status nicht OK\r\n");
					try {this.CloseDevicePlugIn(itfProgressCallback, lProgStep);}
					catch {}
					#region Progress Ende
					if ( itfProgressCallback != null ) {
						itfProgressCallback.StepTo( lEndPosition );
					}
					#endregion
					return( false );
				}
			}
			Trace.Write("Open():Device Verbindung zu Gerät ist OK, Daten & Status OK\r\n");
			#region Progress Ende
			if ( itfProgressCallback != null ) {
				itfProgressCallback.StepTo( lEndPosition );
			}
			#endregion
			return( true );
		}
		/// <summary>
		/// Closes only the transport through DisConnect_AfterSecurityException; an offline device
		/// returns true.
		/// </summary>
		public bool CloseDevicePlugIn_AfterSecurityException(IProgressCallback itfProgressCallback, long lUseProgressSteps  )
		{
			if ( DeviceOnline == false ) {
				// wenn schon offline
				return ( true );
			}
			try {
				if ( this.DisConnect_AfterSecurityException(itfProgressCallback, lUseProgressSteps)== false )
					return( false );
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could Close Device PlugIn", ex ));
			}
			return ( true );
		}

		/// <summary>
		/// Runs the full DisConnect when online and wraps any exception from it.
		/// </summary>
		public bool CloseDevicePlugIn(IProgressCallback itfProgressCallback, long lUseProgressSteps  )
		{
			if ( DeviceOnline == false ) {
				// wenn schon offline
				return ( true );
			}
			try {
				if ( this.DisConnect(itfProgressCallback, lUseProgressSteps)== false )
					return( false );
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could Close Device PlugIn", ex ));
			}
			return ( true );
		}
		#endregion

		#region Object Members
		/// <summary>
		/// The same text as GetQualifiedName, so lists and debug views show the name, unique ID and
		/// address.
		/// </summary>
		public override string ToString()
		{
			return ( GetQualifiedName());
		}
		/// <summary>
		/// Format: name, unique ID in parentheses, then the address.
		/// </summary>
		public string GetQualifiedName()
		{
			return ( m_strDeviceName + " (" + this.m_strDeviceUniqueID + ") " + this.m_strDeviceNetwork_Address );
		}
		#endregion // Object Members

		#region Helper
		/// <summary>
		/// Builds the help file path from the sequence's FamilyPath plus the Help folder and
		/// registers it with the sequence. Without a sequence it returns false.
		/// </summary>
		private bool CreateHelpSupport()
		{
			if((m_itfSingleSequenz != null) && (this != null)) {
				// The help file name uses this plug-in's full namespace, under FamilyPath +
				// "Help".
				String strHelpPathFileGUID = m_itfSingleSequenz.FamilyPath + "Help\\Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Help.xml";
				String strHelpFilePath = m_itfSingleSequenz.FamilyPath + "Help";
				m_itfSingleSequenz.CreateHelpSupport(strHelpPathFileGUID, strHelpFilePath);
				return( true );
			}
			return( false );
		}
		
		/// <summary>
		/// The sequence acts as help host; the value is null until a sequence is set.
		/// </summary>
		public IHelp_Host HelpHost
		{
			get { return(m_itfSingleSequenz); }
		}
		
		/// <summary>
		/// Registers a control with the sequence's help provider; without a sequence or control
		/// nothing happens.
		/// </summary>
		public void AddHelpSupport(object oObject)
		{
			if((m_itfSingleSequenz != null) && (oObject!= null)) {
				((IHelp_Provider)m_itfSingleSequenz).AddHelpSupport(oObject);
			}
		}
		#endregion // Helper
		#region function CDCalib
		/// <summary>
		/// Sends CALIBR with the calibration type as one 4-byte integer. A refused send returns
		/// false, and exceptions are wrapped.
		/// </summary>
		public bool SendCalibrateCommand(int iCalibrationType)
		{
			byte[] baData = new byte[4];
			MemoryStream	oMemStrm = null;
			BinaryWriter	oBinWriter = null;
			oMemStrm = new MemoryStream(baData,0,baData.Length);
			oBinWriter = new BinaryWriter(oMemStrm);
			oBinWriter.Write( iCalibrationType );
			oBinWriter.Close();
			oMemStrm.Close();
			Device_CommandPackage oPackage = new Device_CommandPackage( "CALIBR" );
			oPackage.Data = baData;
			try {
				if ( oPackage.SendPackage(m_oDevice_Communicator) == false ) return( false );
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not send CALIBR command", ex ));
			}
			return ( true );
		}
		#endregion // function CDCalib

		#region function .NetDat
		/// <summary>
		/// Writes all network settings to the device as one 446-byte NETDAT block, the same size
		/// and field order that RequestNetDat reads. Offline returns false. An unparseable address,
		/// mask or gateway throws a DeviceException before anything is sent.
		/// </summary>
		public bool SendNetDat()
		{
			if ( this.DeviceOnline == false ) return( false );
			// Field sizes: 18 + 4 + 20 + 4 + 4 + 20 + 20 + 4 + 4 + 64 + 8 + 4 + 64 + 4 + 4 + 8 +
			// 64 + 128 = 446.
			int iSize = 446;
			byte[] baData = new byte[iSize];
			MemoryStream	oMemStrm = null;
			BinaryWriter	oBinWriter = null;
			oMemStrm = new MemoryStream(baData,0,baData.Length);
			oBinWriter = new BinaryWriter(oMemStrm);
			// The first 18 bytes stay zero. In a NETDAT reply this span holds 6 skipped bytes, the
			// unique ID and the MAC, none of which are set from here.
			for(int i=0; i<18; i++) oBinWriter.Write( (byte)0x00 );

			
			// A 32-bit address mode, then the address in the 20-byte slot pair.
			oBinWriter.Write( m_iDeviceNetwork_AddressSettings );
			System.Net.IPAddress oTmpIP;
			try {
				// IPAddress.Parse throws FormatException on text it cannot read, and that is
				// wrapped with a field-specific message.
				oTmpIP = System.Net.IPAddress.Parse( m_strDeviceNetwork_Address );
			}
			catch (System.Exception ex){
				throw(new DeviceException( this, "Invalid Network properties: IP Address invalid", ex));
			}
			byte[] baIPAddr = oTmpIP.GetAddressBytes();
			// A 4-byte address fills the IPv4 slot and zeroes the IPv6 slot; a 16-byte address
			// does the reverse. The mask and gateway below use the same slot logic.
			if (baIPAddr.Length == 4) {
				for(int i=0; i<4; i++) { if (i<baIPAddr.Length) oBinWriter.Write( baIPAddr[i] ); else oBinWriter.Write( (byte)00 );}
				for(int i=0; i<16; i++) { oBinWriter.Write( (byte)00 );}
			} else if (baIPAddr.Length == 16) {
				for(int i=0; i<4; i++) { oBinWriter.Write( (byte)00 ); }
				for(int i=0; i<16; i++) { if (i<baIPAddr.Length) oBinWriter.Write( baIPAddr[i] ); else oBinWriter.Write( (byte)00 );}
			} else {
				// Any other length fills both slots with zeros.
				for(int i=0; i<20; i++) { oBinWriter.Write( (byte)00 );}
			}
			// Both ports are written as 32-bit integers.
			oBinWriter.Write( m_iDeviceNetwork_DataPort );
			oBinWriter.Write( m_iDeviceNetwork_MessagePort );
			try {
				oTmpIP = System.Net.IPAddress.Parse( m_strDeviceNetwork_Mask );
			}
			catch (System.Exception ex){
				throw(new DeviceException( this, "Invalid Network properties: Network Mask invalid", ex));
			}
			baIPAddr = oTmpIP.GetAddressBytes();
			if (baIPAddr.Length == 4) {
				for(int i=0; i<4; i++) { if (i<baIPAddr.Length) oBinWriter.Write( baIPAddr[i] ); else oBinWriter.Write( (byte)00 );}
				for(int i=0; i<16; i++) { oBinWriter.Write( (byte)00 );}
			} else if (baIPAddr.Length == 16) {
				for(int i=0; i<4; i++) { oBinWriter.Write( (byte)00 ); }
				for(int i=0; i<16; i++) { if (i<baIPAddr.Length) oBinWriter.Write( baIPAddr[i] ); else oBinWriter.Write( (byte)00 );}
			} else {
				for(int i=0; i<20; i++) { oBinWriter.Write( (byte)00 );}
			}
			try {
				oTmpIP = System.Net.IPAddress.Parse( m_strDeviceNetwork_Gateway );
			}
			catch (System.Exception ex){
				throw(new DeviceException( this, "Invalid Network properties: Gateway Address invalid", ex));
			}
			baIPAddr = oTmpIP.GetAddressBytes();
			if (baIPAddr.Length == 4) {
				for(int i=0; i<4; i++) { if (i<baIPAddr.Length) oBinWriter.Write( baIPAddr[i] ); else oBinWriter.Write( (byte)00 );}
				for(int i=0; i<16; i++) { oBinWriter.Write( (byte)00 );}
			} else if (baIPAddr.Length == 16) {
				for(int i=0; i<4; i++) { oBinWriter.Write( (byte)00 ); }
				for(int i=0; i<16; i++) { if (i<baIPAddr.Length) oBinWriter.Write( baIPAddr[i] ); else oBinWriter.Write( (byte)00 );}
			} else {
				for(int i=0; i<20; i++) { oBinWriter.Write( (byte)00 );}
			}
			// The TTL is written as a 32-bit integer.
			oBinWriter.Write( m_iDeviceNetwork_Search_TTL );
			// Four zero bytes; in a reply this span is the connectable flag byte plus 3 alignment
			// bytes, so zero means connectable.
			for(int i=0; i<4; i++) oBinWriter.Write( (byte)00 );		// alignment
			// Text fields are cut or zero-padded to their width: 64 company, 8 hardware version,
			// 64 type name, 64 network name, 128 device name. Each character is sent as its low 8
			// bits.
			for(int i=0; i<64; i++) {
				if (i<m_strCompanyDefinedName.Length) oBinWriter.Write( (byte)m_strCompanyDefinedName[i] );
				else oBinWriter.Write( (byte)0 );
			}
			for(int i=0; i<8; i++) {
				if (i<m_strHardwareVersion.Length) oBinWriter.Write( (byte)m_strHardwareVersion[i] );
				else oBinWriter.Write( (byte)0 );
			}
			// Type ID, version and required version follow as 32-bit values, then the 64-bit
			// network ID.
			oBinWriter.Write( m_uiApplicationTypeID );
			for(int i=0; i<64; i++) {
				if (i<m_strApplicationTypeName.Length) oBinWriter.Write( (byte)m_strApplicationTypeName[i] );
				else oBinWriter.Write( (byte)0 );
			}
			oBinWriter.Write( m_uiApplicationVersion );
			oBinWriter.Write( m_uiRequiredExecutingAssemblyVersion);
			oBinWriter.Write( m_ulNetworkID );
			for(int i=0; i<64; i++) {
				if (i<m_strNetworkName.Length) oBinWriter.Write( (byte)m_strNetworkName[i] );
				else oBinWriter.Write( (byte)0 );
			}
			for(int i=0; i<128; i++) {
				if (i<m_strDeviceName.Length) oBinWriter.Write( (byte)m_strDeviceName[i] );
				else oBinWriter.Write( (byte)0 );
			}
			oBinWriter.Close();
			oMemStrm.Close();
			Device_DataPackage oPacket = new Device_DataPackage( "NETDAT" );
			oPacket.Data = baData;
			try {
				// A refused send with a reply of exactly the two bytes 0x11 0x11 throws. Any other
				// refusal returns false.
				if ( oPacket.SendPackage(m_oDevice_Communicator) == false ) {
					if ( oPacket.ErrorReply.Length == 2 ) {
						if ( oPacket.ErrorReply[0] == 0x11 && oPacket.ErrorReply[1] == 0x11 ) {
							throw( new DeviceException( this, "Could not send Network settings") );
						}
					}
					return( false ); // it means that in Device the password is protected !!!
				}
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not send Network settings", ex ));
			}
			return ( true );
		}
		/// <summary>
		/// Reads NETDAT into the identity and network fields, setting the modified flag for each
		/// value that changed. Offline, a refused request or a reply shorter than 446 bytes returns
		/// false with nothing changed.
		/// </summary>
		public bool RequestNetDat()
		{
			if ( this.DeviceOnline == false ) return( false );
			Device_DataPackage oPacket = new Device_DataPackage( "NETDAT" );
			try {
				if ( oPacket.RequestPackage(m_oDevice_Communicator) == false ) return( false );
			}
			catch (System.Exception ex) {
				throw(new DeviceException( this, "Could not Request Network settings", ex ));
			}
			byte[] baData = oPacket.Data;
			// Shorter replies are rejected, because the reads below consume exactly 446 bytes.
			if (baData.Length < 446) return( false );
			MemoryStream	oMemStrm = null;
			BinaryReader	oBinReader = null;
			oMemStrm = new MemoryStream(baData,0,baData.Length);
			oBinReader = new BinaryReader(oMemStrm);
			// The leading 6 bytes are skipped.
			oBinReader.ReadBytes(6);	// RequestType & Offset
			//
			// Device Info
			//
			string strTmp = "";
			// The unique ID is six bytes shown as hex pairs with ":" separators; for example,
			// bytes 1 to 6 give "01:02:03:04:05:06".
			byte[] baTmp = oBinReader.ReadBytes(6);
			for( int i=0; i<baTmp.Length; i++) {
				strTmp += String.Format("{0:X2}", baTmp[i]);
				if(i<baTmp.Length-1) strTmp += ":";	// bei MAC Trenner : ansonsten Zahlenwert
			}
			if ( strTmp != m_strDeviceUniqueID) {
				m_bModifiedFlag = true;
			}
			m_strDeviceUniqueID = strTmp;
			//
			// Network Address MAC
			//
			string strTmpMAC = "";
			// The MAC uses the same hex pairs with "-" separators, for example
			// "01-02-03-04-05-06".
			byte[] baTmpMAC = oBinReader.ReadBytes(6);
			for( int i=0; i<baTmpMAC.Length; i++) {
				strTmpMAC += String.Format("{0:X2}", baTmpMAC[i]);
				if(i<baTmpMAC.Length-1) strTmpMAC += "-";	// bei MAC Trenner : ansonsten Zahlenwert
			}
			
			if ( strTmpMAC != m_strDeviceNetwork_MAC_Address ) {
				m_bModifiedFlag = true;
			}
			m_strDeviceNetwork_MAC_Address = strTmpMAC;
			//
			// Network Address Mode
			//
			int iAddressMode = oBinReader.ReadInt32();
			
			if ( iAddressMode != m_iDeviceNetwork_AddressSettings ) {
				m_bModifiedFlag = true;
			}
			m_iDeviceNetwork_AddressSettings = iAddressMode;
			
			//
			// Get Network Address
			// Network Address Text (formerly called IP-Address)
			//
			byte[] baBinSave = oBinReader.ReadBytes(4);
			// Both slots are read every time to keep the following offsets aligned, whichever one
			// holds the address.
			byte[] baBinSave16 = oBinReader.ReadBytes(16);
			// check if binary address is IPv4 format or real 16 byte (IPv6) address
			bool bIsIPv4Address = false;
			// Any non-zero byte in the 4-byte slot marks IPv4; four zero bytes select the 16-byte
			// IPv6 slot instead.
			for ( int i=0; i<4; i++) if (baBinSave[i] != (byte)0) bIsIPv4Address = true;
			string strAddress = "";
			if(bIsIPv4Address) {
				strAddress = String.Format("{0}.{1}.{2}.{3}", baBinSave[0].ToString(), baBinSave[1].ToString(), baBinSave[2].ToString(), baBinSave[3].ToString());
			} else  strAddress = new System.Net.IPAddress( baBinSave16 ).ToString();
			if ( strAddress != m_strDeviceNetwork_Address ) {
				m_bModifiedFlag = true;
			}
			m_strDeviceNetwork_Address = strAddress;
			//
			// Get Data & CommandPort
			//
			int iPort = oBinReader.ReadInt32();
			if ( iPort != m_iDeviceNetwork_DataPort ) {
				m_bModifiedFlag = true;
			}
			m_iDeviceNetwork_DataPort = iPort;
			iPort = oBinReader.ReadInt32();
			if ( iPort != m_iDeviceNetwork_MessagePort) {
				m_bModifiedFlag = true;
			}
			m_iDeviceNetwork_MessagePort = iPort;
			//
			// Subnet Address
			//
			baBinSave = oBinReader.ReadBytes(4);
			baBinSave16 = oBinReader.ReadBytes(16);
			strAddress = "";
			// The mask and gateway reuse the IPv4 decision made from the device address rather
			// than checking their own slots.
			if(bIsIPv4Address)
			{
				strAddress = String.Format("{0}.{1}.{2}.{3}", baBinSave[0].ToString(), baBinSave[1].ToString(), baBinSave[2].ToString(), baBinSave[3].ToString());
			} else  strAddress = new System.Net.IPAddress( baBinSave16 ).ToString();
			if ( strAddress != m_strDeviceNetwork_Mask ) {
				m_bModifiedFlag = true;
			}
			m_strDeviceNetwork_Mask = strAddress;
			//
			// Gateway Address
			//
			baBinSave = oBinReader.ReadBytes(4);
			baBinSave16 = oBinReader.ReadBytes(16);
			strAddress = "";
			if(bIsIPv4Address)
			{
				strAddress = String.Format("{0}.{1}.{2}.{3}", baBinSave[0].ToString(), baBinSave[1].ToString(), baBinSave[2].ToString(), baBinSave[3].ToString());
			} else strAddress = new System.Net.IPAddress( baBinSave16 ).ToString();
			if ( strAddress != m_strDeviceNetwork_Gateway ) {
				m_bModifiedFlag = true;
			}
			m_strDeviceNetwork_Gateway = strAddress;
			//
			// TTL
			//
			int iTTL = oBinReader.ReadInt32();
			if ( iTTL != m_iDeviceNetwork_Search_TTL ) {
				m_bModifiedFlag = true;
			}
			m_iDeviceNetwork_Search_TTL = iTTL;
			//
			// bits
			//
			if ( oBinReader.ReadByte() == 0 ) m_bDeviceConnectable = true; else m_bDeviceConnectable = false;
			oBinReader.ReadBytes(3);	// alignment
			//
			// Company Name
			//
			string strAdditionalRequestInfo = "";
			// Zero bytes are skipped, as in RequestAppDat, so the text consists of the field's
			// non-zero bytes in order.
			for (int i=0; i<64; i++ ) {
				byte b = oBinReader.ReadByte();
				if( b != (byte)0 )
					strAdditionalRequestInfo += (char)b;
			}
			if ( strAdditionalRequestInfo != m_strCompanyDefinedName ) {
				m_bModifiedFlag = true;
			}
			m_strCompanyDefinedName = strAdditionalRequestInfo;
			//
			// Hardware Version
			//
			string strHardwareVersion = "";
			for (int i=0; i<8; i++ ) {
				byte b = oBinReader.ReadByte();
				if( b != (byte)0 )
					strHardwareVersion += (char)b;
			}
			if ( strHardwareVersion != m_strHardwareVersion) {
				m_bModifiedFlag = true;
			}
			m_strHardwareVersion = strHardwareVersion;
			//
			// Application Type ID 
			//
			uint uiApplicationTypeID = oBinReader.ReadUInt32();
			if ( uiApplicationTypeID != m_uiApplicationTypeID ) {
				m_bModifiedFlag = true;
			}
			m_uiApplicationTypeID = uiApplicationTypeID;
			//
			// Application Type Name
			//
			string strApplicationTypeName = "";
			for (int i=0; i<64; i++ ) {
				byte b = oBinReader.ReadByte();
				if( b != (byte)0 )
					strApplicationTypeName += (char)b;
			}
			if ( strApplicationTypeName != m_strApplicationTypeName ) {
				m_bModifiedFlag = true;
			}
			m_strApplicationTypeName = strApplicationTypeName;
			//
			// Application Type Version
			//
			uint uiApplicationVersion = oBinReader.ReadUInt32();
			if ( uiApplicationVersion != m_uiApplicationVersion ) {
				m_bModifiedFlag = true;
			}
			m_uiApplicationVersion = uiApplicationVersion;
			//
			// Required PlugIn Version
			//
			m_uiRequiredExecutingAssemblyVersion = oBinReader.ReadUInt32();
			//
			// Application NetworkID
			//
			ulong ulNetworkID = oBinReader.ReadUInt64();
			// The required version just above is assigned without the change check used for the
			// other fields.
			if ( ulNetworkID != m_ulNetworkID ) {
				m_bModifiedFlag = true;
			}
			m_ulNetworkID = ulNetworkID;
			//
			// Application NetworkName
			//
			string strNetworkName = "";
			for (int i=0; i<64; i++ ) {
				byte b = oBinReader.ReadByte();
				if( b != (byte)0 )
					strNetworkName += (char)b;
			}
			if ( strNetworkName != m_strNetworkName) {
				m_bModifiedFlag = true;
			}
			m_strNetworkName = strNetworkName;
			//
			// Application DeviceName
			//
			string strDeviceName = "";
			for (int i=0; i<128; i++ ) {
				byte b = oBinReader.ReadByte();
				if( b != (byte)0 )
					strDeviceName += (char)b;
			}
			
			if ( strDeviceName != m_strDeviceName) {
				m_bModifiedFlag = true;
			}
			m_strDeviceName = strDeviceName;
			// Reaching this point means all 446 bytes were consumed.
			oBinReader.Close();
			oMemStrm.Close();
			return ( true );
		}
		
		#endregion
	}
}
