/*
 * Delegate signature for display update handlers; it takes the same RecordControlStatusEventArgs
 * as the archive delegate.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface ---------------------------------------------------------------------------------
	public delegate void RecordControlDisplayUpdateEventHandler(object sender, RecordControlStatusEventArgs e);
	#endregion Interface ------------------------------------------------------------------------------
}
