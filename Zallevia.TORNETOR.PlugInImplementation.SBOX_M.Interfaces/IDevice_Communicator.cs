/*
 * Transport to a device with two parallel paths, send and request: each has a blocking call that
 * returns the reply bytes, and an asynchronous Beginn/End pair that takes the originating
 * ICommunicationPackage, with a Ready event, its Raise method and a method taking a byte array for
 * the received data; Status reports the communicator's state.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	public interface IDevice_Communicator
	{

        byte[] SendData(byte[] baSendData);
        
        event EventHandler SendDataAsync_Ready;                 //EventHandler

        void SendDataAsync_Ready_Raise(object sender, System.EventArgs e);
        bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData);
        bool EndSendDataAsync();
        bool SendDataAsync_GetReceivedData(byte[] baReceivedData);

        byte[] RequestData(byte[] baRequestData);
        
        event EventHandler RequestDataAsync_Ready;              //EventHandler
        void RequestDataAsync_Ready_Raise(object Requester, EventArgs e);
        bool BeginnRequestDataAsync(ICommunicationPackage itfRequesterPackage, byte[] baRequestData);
        bool EndRequestDataAsync();
        bool RequestDataAsync_GetReceivedData(byte[] baReceivedData);

        eDevice_CommunicatorStatus Status { get; } //Statusanzeige

	}
}
