/*
 * Bundles the outcome of an asynchronous package request: a text and a binary payload, the
 * package's place in a sequence, and one result flag per request kind.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Event    --------------------------------------------------------------------------------
	public partial class RequestPackageAsync_Ready_EventArgs : EventArgs
	{
		public string strData;
		/// <summary>
		/// The args do not check that iPackageNumber lies within iAllPackages, or that either value
		/// is positive.
		/// </summary>
		public Int32 iPackageNumber;
		public Int32 iAllPackages;
		public bool bResult_RecordData;
		public bool bResult_LiveData;
		public bool bResult_Close;
		/// <summary>
		/// Stores the caller's array reference rather than a copy, so later changes to that array
		/// show through these args.
		/// </summary>
		public byte[] baBinaryData;
		public bool bResult_PingWaitForAcknowledge;
		public bool bResult_OPCUA;

		public RequestPackageAsync_Ready_EventArgs(	string strData,
													Int32 iPackageNumber,
													Int32 iAllPackages,
													bool bResult_RecordData,						
													bool bResult_LiveData,
													bool bResult_Close,
													byte[] baBinaryData,
													bool bResult_PingWaitForAcknowledge,
													bool bResult_OPCUA)
		{
			this.strData = strData;
			this.iPackageNumber = iPackageNumber;
			this.iAllPackages = iAllPackages;
			this.bResult_RecordData = bResult_RecordData;
			this.bResult_LiveData = bResult_LiveData;
			this.bResult_Close = bResult_Close;
			this.baBinaryData = baBinaryData;
			this.bResult_PingWaitForAcknowledge = bResult_PingWaitForAcknowledge;
			this.bResult_OPCUA = bResult_OPCUA;
		}
	}
	#endregion Event    -------------------------------------------------------------------------- 
}
