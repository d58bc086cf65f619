/*
 * Describes a command that is only sent to the device. The send name is the package name with a -C
 * prefix, and every request path is turned off: GetRequestData returns null, both request methods
 * return false and the async ready hook does nothing.
 */
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Data;




namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
	/// <summary>
	/// Summary description for CommandPackage.
	/// </summary>
	public class Device_CommandPackage : Device_DataPackage
	{
		public Device_CommandPackage(string strPackageName)				
		{
			// For example, the package name "Reset" gives "-CReset".
			m_strCommandName_Send		= "-C" + strPackageName;

			m_strCommandName_Request	= "";

			m_usiVersionSend			= 0;
			m_usiVersionReceived		= 0;

			m_usiHeaderDataSend		= 0;
			m_usiHeaderDataReceived	= 0;

			m_caErrorReply[0]			= 0;
			m_caErrorReply[1]			= 0;
		}


		~Device_CommandPackage()
		{
			Dispose();
		}
		
		public override byte[] GetRequestData()
		{
			return (null);
		}

		public override bool RequestPackage(
			IDevice_Communicator itfDevice_Communicator)
		{
			return (false);
		}

		public override void RequestPackageAsync_Ready_Raise(
			object sender, 
			RequestPackageAsync_Ready_EventArgs e)
		{
		}

		public override bool RequestPackageAsync(
			IDevice_Communicator itfDevice_Communicator)
		{
			return (false);
		}
	}
}
