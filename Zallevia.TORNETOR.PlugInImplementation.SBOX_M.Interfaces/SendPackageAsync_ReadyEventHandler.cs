namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region delegates
	
	public delegate void SendPackageAsync_ReadyEventHandler(object sender, SendPackageAsync_Ready_EventArgs e);
	
	#endregion delegates
}
