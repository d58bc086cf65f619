/*
 * Delegate signature for handlers of completed asynchronous package requests.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region delegates
	
	public delegate void RequestPackageAsync_ReadyEventHandler(object sender, RequestPackageAsync_Ready_EventArgs e);
	
	#endregion delegates
}
