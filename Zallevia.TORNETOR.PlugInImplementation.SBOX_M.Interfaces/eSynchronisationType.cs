/*
 * Lists three ways to settle a synchronisation: override in the device, override in the plug-in,
 * or compare and ask the user.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface ---------------------------------------------------------------------------------
	public enum eSynchronisationType
	{
		/// <summary>
		/// The values are implicit, 0 to 2 in declaration order, so reordering the members changes
		/// their numbers.
		/// </summary>
		OverrideInDevice,
		OverrideInPlugIn,
		CompareAndRequestUser
	}
	#endregion Interface ------------------------------------------------------------------------------
}
