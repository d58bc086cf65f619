/*
 * Declares a public class with no fields, members or logic beyond an empty parameterless
 * constructor.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class DeviceManager_ServiceConnection 
	{
		public DeviceManager_ServiceConnection()
		{
		}
	}
}
