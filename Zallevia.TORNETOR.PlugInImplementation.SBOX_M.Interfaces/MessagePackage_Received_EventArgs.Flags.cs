/*
 * Holds eight public boolean flags that mark which kinds of content a received message package
 * carries; the constructor sets all of them.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Event    --------------------------------------------------------------------------------
	public partial class MessagePackage_Received_EventArgs : EventArgs
	{
		/// <summary>
		/// Nothing enforces exclusivity, so one package may set several flags at once, or none.
		/// </summary>
		public bool bPing;
		public bool bLiveData;
		public bool bOPCUAData;
		public bool bRecordData;
		public bool bRecordControl;
		public bool bMsgCmdFromDevice;
		public bool bMsgNotificationFromDevice;
		public bool bClose;
		/// <summary>
		/// The parameters share the field names, so each assignment needs the this qualifier.
		/// Without it, the parameter would be assigned to itself and the field would stay false.
		/// </summary>
		public MessagePackage_Received_EventArgs(bool bPing, 
                                                 bool bLiveData,
                                                 bool bOPCUAData,
                                                 bool bRecordData,
                                                 bool bRecordControl, 
                                                 bool bMsgCmdFromDevice, 
                                                 bool bMsgNotificationFromDevice,
                                                 bool bClose)
		{
			this.bPing = bPing;
			this.bLiveData = bLiveData;
			this.bOPCUAData = bOPCUAData;
			this.bRecordData = bRecordData;
			this.bRecordControl = bRecordControl;
			this.bMsgCmdFromDevice = bMsgCmdFromDevice;
			this.bMsgNotificationFromDevice = bMsgNotificationFromDevice;
			this.bClose = bClose;
		}
	}
	#endregion Event    -------------------------------------------------------------------------- 
}
