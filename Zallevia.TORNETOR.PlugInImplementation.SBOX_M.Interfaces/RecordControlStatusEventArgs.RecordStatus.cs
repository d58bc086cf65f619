using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Enum    ------------------------------------------------------------------------------
	/// <summary>
	/// Each error state is the negative of the step it belongs to, for example Error_DownloadRecord
	/// = -8 against DownloadRecord = 8, so any value below zero marks a failure and its absolute
	/// value names the step.
	/// </summary>
	public enum eRecordControl_RecordStatus
	{
		Inactive = 0

		,InitializeRecord = 1				 //SBOX_M initialisiert
		,Error_InitializeRecord = -1		 //Fehler beim Aufzeichnen aufgetreten beim SBOX_M initialisiert werden

		,Wait_RecordInitialized = 2			 //Warten auf Device, dass der output initialisiert ist
											 //Antwort von Device kommt aus den OnTime_Triggered im SBOX_M

		,StartRecord = 3					 //SBOX_M wieder aufgezeichnet bzw line wird fortgesetz/weitergelesen
		,Error_StartRecord = -3	

		,Wait_RecordContinued = 4			 //warten bis Device wieder weierschreibt (OnTime_Triggered in GardeVariableList)

		,Wait_RecordRecorded = 5			 //Aufzeichnen in Device abgeschlossen
											 //warten bis Device geschrieben hat (OnTime_Status_Ready in GardeVariableList)
		
		,Wait_RecordStopped = 6				 //warten bis Aufzeichnen in device abgeschlossen ist
		
		,WaitDataStatus = 7					 //Wartet bis das Aufzeichnen im Device beendet ist

		,DownloadRecord = 8					 //Daten vom Devcie Laden
		,Error_DownloadRecord = -8

		,Wait_RecordDownloaded = 9			 //Warten bis Daten geladen bzw. übertragen sind

		,ArchivateRecord = 10				 //Daten in die DB eintragen
		,Error_ArchivateRecord = -10

		,Wait_RecordArchivated = 11			 //ausgeben message für externen Archivieren
		,AbortRecord = 12
		,Error_AbortRecord = -12
	}


	/// <summary>
	/// Zero is the only member, so a default-initialized value already reads as
	/// EncounteredCriticalError.
	/// </summary>
	public enum eDeviceCommand
	{
		EncounteredCriticalError = 0
	}
	#endregion Enum    --------------------------------------------------------------------------- 

	#region Event    --------------------------------------------------------------------------------
	public partial class RecordControlStatusEventArgs: EventArgs
	{
		public RecordControlStatusEventArgs(eRecordControl_RecordStatus RecordStatus)
		{
			m_eDeviceRecordStatus = RecordStatus;
		}
	}
	#endregion Event    -------------------------------------------------------------------------- 
}
