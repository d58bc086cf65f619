/*
 * Defines the contract for a device plug-in module, which also takes on the help and translation
 * host and provider roles it inherits. It creates and removes tab pages for device settings per
 * single sequence and for archive records per multi-sequence. It also exposes assembly
 * information, network name and ID, folder paths and flags, the active sequence, archive, device
 * manager and preferences. Events signal environment changes and display updates.
 */
using System;
using System.Reflection;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces
{
	/// <summary>
	/// The values are set explicitly in steps of 8, so any stored or compared numbers depend on
	/// them staying as they are.
	/// </summary>
	public enum eUserInformationServiceType
	{
		Off					=  0,
		Recorded			=  8,
		Error				= 16,
		ProgramStartStop	= 24,
		ProgramDiagnosis	= 32
	}

	public interface IDevicePlugInModule_SBOX_M :
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Host,
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider,
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Host,
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider
		{

		#region Methods
		/// <summary>
		/// Each Add method returns a tab page built for the given sequence, and its Remove
		/// counterpart takes a sequence of the same type.
		/// </summary>
		ITabPage_DeviceSettings AddDeviceSettingsControls(SingleSequenz oSingleSequenz);
		void RemoveDeviceSettingsControls(SingleSequenz oSingleSequenz);

		ITabPage_ArchiveRecord AddArchiveRecordControls(MultiSequenz oMultiSequenz);
		void RemoveArchiveRecordControls(MultiSequenz oMultiSequenz);

		#endregion // Methods

		#region Properties
		Assembly ExecutingAssembly{get;}
		Version ExecutingAssemblyVersion{get;}

        event EventHandler EnvironmentChanged;

		string				NetworkName{get;}
		ulong				NetworkID{get;}
		string				FamilyPath{get;}
		string				ProjectPath{get;}
		string				TempFileFolderPath{get;}
		bool				UseTempFileFolder{get;}
		bool				UseSequenzDataListFile{get;}

		MultiSequenz		ActiveMultiSequenz{get;}

		MultiSequenzList	MultiSequenzArchive{get;}

		DeviceManager		ActiveDeviceManager{get;}

		Preferences			Preferences{get;}

        void UpdateControls();
		event EventHandler DisplayUpdate;

		#endregion // Properties
	}
}
