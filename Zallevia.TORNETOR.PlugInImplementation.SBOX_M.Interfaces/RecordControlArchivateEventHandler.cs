/*
 * Delegate signature for archive handlers receiving a record control status.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region delegates

	public delegate void RecordControlArchivateEventHandler(object sender, RecordControlStatusEventArgs e);

	#endregion delegates
}
