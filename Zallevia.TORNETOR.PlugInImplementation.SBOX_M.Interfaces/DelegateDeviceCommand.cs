/*
 * Declares the delegate types used by the device and device-manager interfaces: one passes a
 * device command value, and the others pass the sender plus the matching event-argument class.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public delegate void DelegateDeviceCommand(object sender, eDeviceCommand eCommand);
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
    public delegate void DeviceManagerEventHandler(object sender, DeviceManager_EventArgs e);
    public delegate void DeviceRecordStatusEventHandler(object sender, DeviceRecordStatusEventArgs e);
    public delegate void DeviceStatusEventHandler(object sender, DeviceStatusEventArgs e);
    public delegate void DisplayData(object sender, DisplayDataEventArgs e);
}
