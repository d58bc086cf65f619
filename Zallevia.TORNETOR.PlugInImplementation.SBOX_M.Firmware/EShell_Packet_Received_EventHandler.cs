#region using


#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	/// <summary>
	/// Param 1: Sender
	/// Param 2: arguments
	/// </summary>
	public delegate void EShellPackage_ReceivedEventHandler(object sender, EShellPackage_Received_EventArgs e );
}
