/*
 * Declares the recording status and recording mode enums used for device recording; they hold
 * values only and no logic.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Enum    ----------------------------------------------------------------------

	/// <summary>
	/// Every state ending in -ing has an _Error twin with the negated value, for example
	/// Initializing 3 and Initializing_Error -3. Every negative value is an error, so a sign test
	/// finds them all.
	/// </summary>
	public enum eDevice_RecordStatus
	{
		Error = -1
		, NotAvailable = 0 //testDeviceStatus not se
		, Ready_NoDataAvailable = 1//testDeviceStatus get-> nach Initialize
		, Ready_DataAvailable = 2//testDeviceStatus get-> nach abholen der DatenvonProduct
		, Initializing = 3//initialize get/set ->nach neuaufzeichnung
		, Initializing_Error = -3
		, Initialized = 4

		, RecordCtrl_Waiting = 5
		, RecordCtrl_Waiting_Error = -5
		, RecordCtrl_Waited = 6
		, RecordCtrl_Recording = 7
		, RecordCtrl_Recording_Error = -7
		, RecordCtrl_Recorded = 8

		, Stopping = 9
		, Stopping_Error = -9
		, Stopped = 10

		, Downloading = 11
		, Downloading_Error = -11
		, Downloaded = 12

		, Archivating = 13
		, Archivating_Error = -13
		, Archivated = 14

		, Abort = 15
	}

	/// <summary>
	/// Inactive is -1, so the default enum value 0 is Auto and not Inactive.
	/// </summary>
	public enum eDevice_RecordMode
	{
		Inactive = -1,
		Auto = 0,
		Immediate = 1,
		Live = 2
	}
	#endregion Enum    ---------------------------------------------------------------------- 
}
