#region using

using System;
using System.Collections;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	#region Firmware Step List

	/// <summary>
	/// The ordered steps of a firmware item. It is stored with the item in .sbof/.sboa files.
	/// </summary>
	[Serializable]
	public class FirmwareStepList : CollectionBase
	{
		public int Add(IFirmwareStep itfFirmwareStep)
		{
			return List.Add(itfFirmwareStep);
		}

		public IFirmwareStep this[int iIndex]
		{
			get
			{
				return (IFirmwareStep)List[iIndex];
			}
		}
	}

	#endregion
}
