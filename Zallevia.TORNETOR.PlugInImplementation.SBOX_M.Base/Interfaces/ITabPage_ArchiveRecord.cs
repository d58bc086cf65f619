/*
 * Describes an archive record tab page that combines the basic and versioned basic control
 * interfaces with disposal and a settable Text string.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces
{
	/// <summary>
	/// Summary description for ITabPage_ArchiveRecord.
	/// </summary>
	public interface ITabPage_ArchiveRecord : 
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ITabPage_BasicCtrl_V0101, 
		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl, 
		System.IDisposable
	{
		string Text{get;set;}
	}
}
