/*
 * Contract every device plug-in implements: InitializeDevice hands it the sequence, data list,
 * device manager, command delegate and network properties, OpenDevicePlugIn loads and initializes
 * it (reporting failures by exception), and the device is then brought online, connected, queried
 * and controlled. It covers parameters, live and recorded diagnostic data lists, device status,
 * live viewing with viewer registration, the record cycle from setup through download, and factory
 * methods for its Windows Forms controls. Many long-running calls take an IProgressCallback plus a
 * step count.
 */
using System;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    /// <summary>
    /// Through its base interfaces every device also exposes its network properties, help and
    /// translation support, and must be disposable and cloneable.
    /// </summary>
    public interface IDevice : IDevice_NetworkProperties, IHelp_Provider, ITranslation_Provider, IDisposable, ICloneable
    {
		/// <summary>
		/// Setzt die Verweise des im PlugIn verwendeten Systems.
		/// </summary>
		/// <param name="itfSingleSequenz"></param>
		/// <param name="itfSequenzDataList"></param>
		/// <param name="itfDeviceManagerRef"></param>
		/// <param name="dgtDeviceCommand"></param>
		/// <param name="itfDevice_NetworkProperties"></param>
		/// <returns></returns>
		bool InitializeDevice(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList, IDeviceManager itfDeviceManagerRef, DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfDevice_NetworkProperties);
		
		/// <summary>
		/// Lädt das PlugIn und führt die Initialisierung des Device durch,
		/// bei Fehlern Exception (try + catch).
		/// </summary>
		/// <param name="baDevicePassword"></param>
		/// <returns></returns>
		bool OpenDevicePlugIn(byte[] baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps);

		/// <summary>
		/// Counterpart to OpenDevicePlugIn; like SetDeviceOnline, SetDeviceOffline, Connect and
		/// DisConnect it takes a progress callback and a step count.
		/// </summary>
		bool CloseDevicePlugIn(IProgressCallback itfProgressCallback, long lUseProgressSteps);

		/// <summary>
		/// Returns the IDevice_Communicator type that ICommunicationPackage's send and request
		/// methods take as their argument.
		/// </summary>
		IDevice_Communicator Device_Communicator { get; }

		//--------------------------------------------------
		bool SetDeviceOnline(byte[] baDevicePassword, eSynchronisationType eSyncType, IProgressCallback itfProgressCallback, long lUseProgressSteps);

		bool SetDeviceOffline(IProgressCallback itfProgressCallback, long lUseProgressSteps);
		
		/// <summary>
		/// Uses DeviceEventHandler, so handlers receive DeviceEventArgs carrying this device and a
		/// tag.
		/// </summary>
		event DeviceEventHandler DeviceCommunicationError;

		//Parameter-----
		IDevice_ParameterList Device_ParameterList { get; }
		//------------------------------

		//Properties-----
		ISingleSequenz SingleSequenz { get; } //Die aktuelle Sequenz
		/// <summary>
		/// Settable from outside, so callers can both raise and clear it.
		/// </summary>
		bool ModifiedFlag { get; set; }
		//------------------------------
	
		//Diagnose-Daten

		//Jeweils Diagnose-Data Live, und Record 
		//------------------------------
		//Properties-----
		ISequenzDataList Live_SequenzDataList { get; } 
		/// <summary>
		/// LiveDataReceived and RecordDataReceived are plain EventHandler events, so the event
		/// itself carries no data; the lists are exposed by the Live_SequenzDataList and
		/// Record_SequenzDataList properties beside them.
		/// </summary>
		event EventHandler LiveDataReceived;
		ISequenzDataList Record_SequenzDataList { get; }
        event EventHandler RecordDataReceived;

		//Methoden
		bool SetRecord_SequenzDataList(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList);
		//---------------------------

		//Gerätestatus-------------------------
		event DeviceStatusEventHandler DeviceStatusChanged;						//Gerätestatus hat sich verändert

		//Methoden
		bool RequestDeviceStatus();												//Status wird von des Gerät gelesen

		/// <summary>
		/// The same status also arrives with DeviceStatusChanged, whose DeviceStatusEventArgs add
		/// the numeric error code.
		/// </summary>
		eDevice_DeviceStatus DeviceStatus { get; }								//Gerätestatus

		string DeviceStatus_GetString(eDevice_DeviceStatus eDeviceStatus);		
		int DeviceStatus_ErrorCode { get; }
		string DeviceStatus_ErrorCode_GetString(int iErrorCode);

		//--

		bool Connect(byte[] baDevicePassword, IProgressCallback itfProgressCallback, long lUseProgressSteps);
		bool DisConnect(IProgressCallback itfProgressCallback, long lUseProgressSteps);
		bool CheckConnection();

		/// <summary>
		/// True wenn online
		/// </summary>
		bool DeviceOnline { get; }
       
		/// <summary>
		/// RequestAllData and SendAllData return only a bool, so callers learn success or failure
		/// but no detail.
		/// </summary>
		bool RequestAllData();
		bool SendAllData();

		//Name ermitteln mit Namen des Geräts
		string GetQualifiedName();

		void IdentifyDevice();
		bool ChangeDeviceName();

		bool SendCalibrateCommand(int iCalibrationType);
		//Live-Daten----------------------
		//Methoden
		bool StartLive(eDevice_LiveMode eLiveMode);
		bool StopLive();

		//Properties
		eDevice_LiveStatus LiveStatus { get; }				//Live-Status
		/// <summary>
		/// Settable here, while StartLive also takes a mode as its argument.
		/// </summary>
		eDevice_LiveMode LiveMode { get; set; }				//Live-Mode
        /// <summary>
        /// Viewers are registered as untyped objects; both add and remove return an int, and
        /// LiveModeAutomatic_ViewerCount reports the current number.
        /// </summary>
        int LiveModeAutomatic_AddViewer(Object oViewer);
        int LiveModeAutomatic_RemoveViewer(Object oViewer);
        void LiveModeAutomatic_ResetViewers();
        void LiveModeAutomatic_UpdateDevice();
        int LiveModeAutomatic_ViewerCount { get; }
		//-------------------------------

		//Record---------------
		bool RequestRecordStatus();

		/// <summary>
		/// Handlers receive DeviceRecordStatusEventArgs with the device, record mode and record
		/// status.
		/// </summary>
		event DeviceRecordStatusEventHandler RecordStatusChanged;	//Record-Status hat sich verändert

		//Methoden
		eDevice_RecordMode RecordMode { get; }						//Record-Mode
		string RecordMode_GetString(eDevice_RecordMode eRecordMode);

		eDevice_RecordStatus RecordStatus { get; }					//Record-Status
		string RecordStatus_GetString(eDevice_RecordStatus eRecordStatus) ;

		/// <summary>
		/// Record memory is given as int values, while record time is given as TimeSpan values for
		/// maximum, used and available.
		/// </summary>
		int RecordStatus_RecordMem_Used { get; }						//Aufzeichnungsspeicher
		int RecordStatus_RecordMem_Available { get; }
		TimeSpan RecordStatus_RecordDuration_Max { get; }				//Aufzeichnungszeit
		TimeSpan RecordStatus_RecordDuration_Used { get; }
		TimeSpan RecordStatus_RecordDuration_Available { get; }

		/// <summary>
		/// Takes the record mode and the System.Net.IPAddress of a time master.
		/// </summary>
		bool InitializeRecord(eDevice_RecordMode eRecordMode, System.Net.IPAddress oIPAddressTimeMaster);
		bool IsRecord_Initialized();

		bool StartRecord(eDevice_RecordMode eRecordMode);
		bool AbortRecord();

		bool IsRecord_Recorded();
		bool IsRecord_Stopped();
		bool IsRecord_DataStatusReceived();

		bool RecordDownloadData();
		/// <summary>
		/// Shares its handler type with ICommunicationPackage.RequestPackageAsync_Ready;
		/// IsRecordDownloadData_Ready offers a polling alternative to this event.
		/// </summary>
		event RequestPackageAsync_ReadyEventHandler RecordDownloadData_Ready;
		bool IsRecordDownloadData_Ready();

		/// <summary>
		/// Each factory returns a Windows Forms Control so the host can place it in its own forms.
		/// </summary>
		Control GetNewPropertyCtrl();
		Control GetNewLiveCtrl();
		Control GetNewPlayCtrl();
		Control GetNewExportCtrl();
		Control GetNewRecordCtrl();
	}
}
