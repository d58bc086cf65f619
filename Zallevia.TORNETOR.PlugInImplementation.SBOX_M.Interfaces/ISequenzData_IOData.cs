/*
 * Declares the contract for one IO data entry: a comparable, cloneable, serializable parameter
 * that keeps a link back to its owning list.
 */
using System;
using System.Runtime.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface ---------------------------------------------------------------------------------

	/// <summary>
	/// Interface-Definition für klasse SequenzData_IO_Data
	/// </summary>
	public interface ISequenzData_IOData : IDisposable, ICloneable, ISerializable, IDevice_Parameter, IDevice_Parameter_ID, IComparable
	{
		/// <summary>
		/// Initialize receives the owning list that SequenzData_IOList later returns.
		/// </summary>
		bool Initialize(ISequenzData_IOList itfSequenzData_IOList);
		ISequenzData_IOList SequenzData_IOList { get; }
	}
	#endregion Interface ------------------------------------------------------------------------------
}
