/*
 * Declares a public class with no fields or methods beyond a parameterless constructor whose empty
 * body sets up no state.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.Common.ArchivateSupport;
using Zallevia.Common.HelpSupport;
using System.Xml.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class DeviceManager_ServiceConnection
	{
		/// <summary>
		/// constructor
		/// </summary>
		public DeviceManager_ServiceConnection()
		{}
	}
}
