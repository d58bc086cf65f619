/*
 * Describes a device settings tab page with the same shape as the archive record page: basic
 * control interfaces, disposal and a settable Text.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces
{
	public interface ITabPage_DeviceSettings : 
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ITabPage_BasicCtrl_V0101, 
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl, 
		System.IDisposable
	{
		#region Properties

		string Text{get;set;}

		#endregion // Properties
	}
}
