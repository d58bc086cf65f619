using System;
using System.Runtime.Serialization;
using System.Collections;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface    ------------------------------------------------------------------------

	/// <summary>
	/// Interface-Definition für klasse SequenzData_IOList
	/// </summary>
	public interface ISequenzData_IOList : IDisposable, ICloneable, ISerializable, IList //IList-Methode überschreiben
	{
		/// <summary>
		/// Binds this list to its owning SequenzData, which the SequenzData property then returns.
		/// </summary>
		bool Initialize(ISequenzData itfSequenzData);
		//gibt das SequenzData-Interface zurück
		ISequenzData SequenzData { get; }

		//gibt den Index in der Liste zurück, an welchem der Parameter, welche über das ID-Parameter gesteuert wird,
		//sich in der Liste befindet
		Int32 IndexOf(IDevice_Parameter_ID itfParaID);

		//prüft, ob der in der Liste der Parameter vorhanden ist, welche über das ID-Parameter gesteuert wird
		bool Contains(IDevice_Parameter_ID itfParaID);

		//Event
		event EventHandler ListContentChanged;

		//interface des Ein-/Ausgabe-Eintrags bzgl. des Parameter id holen
		ISequenzData_IOData GetIOData(IDevice_Parameter_ID itfParaID);

		//speichert den Wert in Abhängikeit der Einstellungen übers Device
		//im ParameterExtended als MinValueUsage
		bool GetIODataValue(IDevice_Parameter_ID itfParaID, ref ValueType oValue);
		/// <summary>
		/// Returns false when the value could not be stored, for example when no entry matches the
		/// given parameter id; the Get counterpart passes its value back by ref.
		/// </summary>
		bool SetIODataValue(IDevice_Parameter_ID itfParaID, ValueType oValue);

		//Diese Methode überträgt die komplette Daten-Liste von der externen
		//Liste(ISequenzData_IOList)in diese Liste(ISequenzData_IOList)
		void CopyFrom(ISequenzData_IOList itfSequenzData_IOList);

	}
	#endregion Interface    ---------------------------------------------------------------------  
}
