/*
 * Event data for DeviceStatusChanged: the device, its status value and a numeric error code, all
 * set in the constructor and read-only afterwards.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public class DeviceStatusEventArgs : EventArgs
    {
        protected IDevice m_itfDevice;
        protected eDevice_DeviceStatus m_eDeviceStatus;
        /// <summary>
        /// The raw integer code travels beside the status; IDevice.DeviceStatus_ErrorCode_GetString
        /// accepts an int of this kind for display.
        /// </summary>
        protected int m_iDeviceStatus_ErrorCode;

        public DeviceStatusEventArgs(IDevice itfDevice, eDevice_DeviceStatus eDeviceStatus, int iDeviceStatus_ErrorCode)
        {
            m_itfDevice = itfDevice;
            m_eDeviceStatus = eDeviceStatus;
            m_iDeviceStatus_ErrorCode = iDeviceStatus_ErrorCode;            
        }

        public virtual IDevice Device
        {
            get
            {
                return m_itfDevice;
            }
        }

        public virtual eDevice_DeviceStatus DeviceStatus
        {
            get
            {
                return m_eDeviceStatus;
            }
        }

        public virtual int ErrorCode
        {
            get
            {
                return m_iDeviceStatus_ErrorCode;
            }
        }
    }
}
