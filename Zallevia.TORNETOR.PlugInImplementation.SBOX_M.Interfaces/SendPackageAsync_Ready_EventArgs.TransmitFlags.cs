/*
 * Reports whether an asynchronous send timed out and whether the transmission succeeded.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Event    --------------------------------------------------------------------------------
	public partial class SendPackageAsync_Ready_EventArgs : EventArgs
	{
		/// <summary>
		/// The two flags are set independently, and no combination of them is excluded.
		/// </summary>
		public bool bTimeOut;
		public bool bTransmitOK;

		public SendPackageAsync_Ready_EventArgs(bool bTimeOut, bool bTransmitOK)
		{
			this.bTimeOut = bTimeOut;
			this.bTransmitOK = bTransmitOK;
		}	
	}
	#endregion Event    -------------------------------------------------------------------------- 
}
