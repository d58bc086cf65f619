using System;
using System.IO;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface    ------------------------------------------------------------------------

	/// <summary>
	/// Interface-Definition für klasse SequenzData
	/// </summary>
	public interface ISequenzDataList : ISerializable, ICloneable, IList, IDisposable
	{
		//Initialisiert den DataClient
		bool Initialize(ISingleSequenz itfSingleSequenz, IDevice itfDevice);
		//gibt das DeviceInterface zurück
		IDevice Device { get; }
		//gibt das SingleSequenzInterface zurück
		ISingleSequenz SingleSequenz { get; }

		//Diese Methode wird aufgerufen, bevor der Network-Name sich ändert
		bool BeforeNetworkNameChanged(string strName);
		//Diese Methode wird aufgerufen, wenn der Network-Name sich geändert hat
		bool NetworkNameChanged(string strName);


		//Diese Methode wird aufgerufen, bevor der Projekt-Verzeichnis-Name sich ändert
		bool BeforeProjectPathChanged();
		//Diese Methode wird aufgerufen, wenn der Projekt-Verzeichnis-Name sich geändert hat oder sich gleich bleibt
		bool ProjectPathChanged(string strName);


		//Diese Methode gibt alle Filenames zurück, welche mit diesem SequenzData verbunden sind
		//Diese Methode wird verwendet, wenn im SingleSequenz mittels der Methode "Copy_ToOtherSequenz"
		//die Liste der SequenzDaten in ein neuen SingleSequenz-Verzeichnis kopiert wird
		//So ist gewährleistet, dass alle files welche mit diesen SequenzData verbunden sind,
		//auch korrekt behandelt werden
		StringCollection GetProjectFiles();
		//Diese Methode gibt eine Liste mit allen File-Extension zurück welche unter dem key value.Name gefunden werden.
		//Diese Methode wird verwendet wenn im SingleSequenz mittels der Methode SingleSequenz_Delete
		//die Liste der SequenzDaten aus dem Verzeichnis gelöscht wird.
		//So ist gewährleistet, dass alle files welche mit den SequenzDaten verbunden sind,
		//gelöscht werden können.
		StringCollection GetDeleteableFileExtensions();
		//Diese Methode gibt alle TempFilenames zurück, welche mit diesem SequenzData verbunden sind
		//Diese Methode wird verwendet, wenn im SingleSequenz mittels der Methode "Close"
		//die Liste der SequenzDaten wieder geschlossen wird
		//So ist gewährleistet, dass alle TempFiles, welche mit diesen SequenzDaten verbunden sind,
		//gelöscht werden können.
		StringCollection GetTempFiles();
			
		//Methoden des FilteFiffo's
		bool SequenzDataListFile_SetUsage(bool UseitOrUnuseit, bool bUseTempFileFolder);
		/// <summary>
		/// Reports whether the list file is in use; set through SequenzDataListFile_SetUsage, whose
		/// second argument picks the temp file folder over the project folder.
		/// </summary>
		bool SequenzDataListFile_IsUsed { get; }
		string SequenzDataListFile_Name { get; }
		/// <summary>
		/// Opening is separate from usage: a list can be marked as used while its file is still
		/// closed, so check SequenzDataListFile_IsOpened before touching the stream.
		/// </summary>
		bool SequenzDataListFile_Open(bool bUseTempFileFolder);
		bool SequenzDataListFile_Close();
		bool SequenzDataListFile_IsOpened { get; }
		/// <summary>
		/// The stream belongs to the list; callers read or write through it but leave closing to
		/// SequenzDataListFile_Close.
		/// </summary>
		FileStream SequenzDataListFile_Stream { get; }

		/// <summary>
		/// Set when entries change and cleared once the list has been written to its XML file; a
		/// caller that saves must reset it, or the list keeps reporting unsaved changes.
		/// </summary>
		bool ModifiedFlag { get; set; } //Werte dieser List wurde noch nicht im XML-File gespeichert

		//SyncData
		DateTime SyncronisationTime { get ; set; }
		/// <summary>
		/// Lower bound of the time span covered by the stored entries, used together with
		/// GetMaxTime to size a time axis.
		/// </summary>
		DateTime GetMinTime();
		DateTime GetMaxTime();
		/// <summary>
		/// The returned ArrayList is untyped, so callers must cast each element themselves.
		/// </summary>
		ArrayList GetSequenzData_TriggerTimes();
		ArrayList GetSequenzData_StartTimes_StopTimes();

		//Event
		event EventHandler ListContentChanged;

		//Holt/schickt die Daten über den DataCollectionClient
		bool AppendData(byte[] baData);
		/// <summary>
		/// Unlike AppendData, which adds to the existing content, SetData takes the byte array as
		/// the whole new content.
		/// </summary>
		bool SetData(byte[] baData);


		//Methoden zum Holen und Setzten von ioeingefügten Objekten
		Object GetSequenzData(DateTime oTime);
		/// <summary>
		/// Removes count entries starting at index, following the IList index rules, so index plus
		/// count must stay within Count.
		/// </summary>
		void RemoveRange(int index, int count);


		//Event
		event EventHandler DisplayStyleChanged;


		//setzt und gibt die Einstellungen im Sequenz-Diagram zurück
		void ImageProcess(ref Bitmap oImage, eImageProcess eProcess);

		//Diese Klasse speichert die Einstellungen für das Darstellen von Bildern im SequenzDiagram
		eImageProcess DisplayImage_Process { get ; set ; }

		//Diese Klasse speichert die Einstellungen für den Export des SequenzDiagramms
		Point ExportData_Pos { get ; set ; }
		/// <summary>
		/// The style is a plain int with no enum behind it, so the meaning of each value is fixed
		/// by the implementation.
		/// </summary>
		int ExportData_Style { get ; set ; }

		//Diese Klasse speichert die Einstellungen für den Export des Images des SequenzDiagramms
		Point ExportImage_Pos { get ; set ; }
		/// <summary>
		/// Position and size together give the rectangle the image takes up in the exported
		/// diagram.
		/// </summary>
		Size ExportImage_Size { get ; set ; }
		int ExportImage_Style { get ; set ; }
	}
	#endregion Interface    ---------------------------------------------------------------------  
}
