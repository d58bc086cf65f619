/*
 * Delegate signature for handlers of received message package events.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region delegates

	public delegate void MessagePackage_ReceivedEventHandler(object sender, MessagePackage_Received_EventArgs e);

	#endregion delegates
}
