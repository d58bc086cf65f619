/*
 * A command package exchanged with a device through an IDevice_Communicator: the caller sets the
 * command names, version, header word and data, then sends or requests either with a blocking call
 * that returns a bool or with an asynchronous call whose completion is reported through the
 * matching _Ready event, carrying a success flag and the received bytes. Received version and
 * header values are read-only and ErrorReply exposes the reply bytes.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface ICommunicationPackage
    {
        string CommandName_Send { get; set; }
        string CommandName_Request { get; set; }

        ushort Version_Send { get; set; }
        ushort Version_Received { get; }

        ushort HeaderData_Send { get; set; }
        ushort HeaderData_Received { get; }
        byte[] ErrorReply { get; }
        
        byte[] Data { get; set; }
        

        //-------------------------------

        bool SendPackage(IDevice_Communicator itfDevice_Communicator);


        bool SendPackageAsync(IDevice_Communicator itfDevice_Communicator);
        event SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready;
        //EventHandler
        void SendPackageAsync_Ready_Raise(object sender, SendPackageAsync_Ready_EventArgs e);
        
        //-------------------------------

        bool RequestPackage(IDevice_Communicator itfDevice_Communicator);


        bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator);
        event RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready;
        //EventHandler
        void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e);
    }
}
