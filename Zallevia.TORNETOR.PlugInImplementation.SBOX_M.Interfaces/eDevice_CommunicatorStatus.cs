/*
 * Lists the communicator status values, with NotAvailable at -1 below the online and offline
 * states.
 */
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface    ------------------------------------------------------------------------
	public enum eDevice_CommunicatorStatus
	{
		NotAvailable = -1,
		OK_Online = 0,
		Error_Online = 1,
		Offline = 2,		
		/// <summary>
		/// ConnectionFailed has no explicit value, so it takes 3, one more than Offline.
		/// </summary>
		ConnectionFailed	
	}

	#endregion Interface    --------------------------------------------------------------------- 
}
