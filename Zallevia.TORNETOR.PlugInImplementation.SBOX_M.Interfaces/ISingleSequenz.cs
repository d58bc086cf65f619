using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface ---------------------------------------------------------------------------------

	/// <summary>
	/// Interface-Definition für klasse SingleSequenz
	/// </summary>
	public interface ISingleSequenz : IHelp_Host, IHelp_Provider, ITranslation_Host, ITranslation_Provider, ICloneable
	{
		/// <summary>
		/// Everything here is read-only: a sequence exposes its device, data list and paths to
		/// consumers, but they cannot replace them.
		/// </summary>
		IDevice_PlugInManager Device_PlugInManager { get; }
		IDevice Device { get; }
		ISequenzDataList SequenzDataList { get; }
		string ProjectPath { get; }
		string FamilyPath { get; }
		/// <summary>
		/// Only consulted when UseTempFileFolder is true; otherwise files go to ProjectPath.
		/// </summary>
		string TempFileFolderPath { get; }
		bool UseTempFileFolder { get; }
		//zeigt an, ob die Daten nach einer alterung zum speichern markiert sind
		//diese Funktion wird benötigt, da wenn Daten einer Sequenz auf dem File gespeichert werden
		//das the Marker wieder aufgehoben wird
		bool ModifiedFlag { get; set; }

		//wenn neue Daten empfangen worden sind
		event EventHandler DataChanged;

		//darstellen der empfanngenen Daten (Record)
		event DisplayData DisplayRecordData;

		//darstellen der empfanngenen Daten (Live)
		event DisplayData DisplayLiveData;
	}
	#endregion Interface ------------------------------------------------------------------------------
}
