/*
 * Lists the network states of the device manager, with fixed values Offline 0, Online 1 and Empty
 * 2.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface    ------------------------------------------------------------------------

	//Status des Devicemanagers
	public enum eDeviceManager_NetworkState
	{
		Offline = 0,
		Online = 1,
		Empty=2
	}

	#endregion Interface    --------------------------------------------------------------------- 
}
