using System;
using System.Runtime.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface ---------------------------------------------------------------------------------

	/// <summary>
	/// Interface-Definition für klasse SequenzData_IO
	/// </summary>
	public interface ISequenzData_IO : ISequenzData, IDisposable, ICloneable, ISerializable
	{
        //Event für den zugriff von aussen
        event EventHandler IODataChanged;

        //gibt die interne ParaID-InterfaceData-Liste zurück, welche in dieser Klasse ein-/gefügte wurde
        //Das zugriff auf die eingefügte Objekte erfolgt über das IO_List-Interface
        ISequenzData_IOList IOList { get; }
	}

	#endregion Interface ------------------------------------------------------------------------------
}
