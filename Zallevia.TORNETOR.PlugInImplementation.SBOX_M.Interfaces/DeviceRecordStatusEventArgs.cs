/*
 * Event data for a device's record status: the device, its record mode and its record status,
 * fixed at construction and exposed read-only through virtual properties for RecordStatusChanged
 * handlers.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public class DeviceRecordStatusEventArgs : EventArgs
    {
        protected IDevice m_itfDevice;
        protected eDevice_RecordMode m_eDevice_RecordMode;
        protected eDevice_RecordStatus m_eDeviceRecordStatus;

        /// <summary>
        /// The parameterless constructor yields no device, mode Inactive and status Error, so a
        /// handler given a default instance sees an error state rather than a neutral one; code
        /// that reads Device must allow for null here.
        /// </summary>
        public DeviceRecordStatusEventArgs()
        {
            m_itfDevice = null;
            m_eDevice_RecordMode = eDevice_RecordMode.Inactive;
            m_eDeviceRecordStatus = eDevice_RecordStatus.Error;
        }

        public DeviceRecordStatusEventArgs(IDevice itfDevice, eDevice_RecordMode eRecordMode, eDevice_RecordStatus eRecordStatus)
        {
            m_itfDevice = itfDevice;
            m_eDevice_RecordMode = eRecordMode;
            m_eDeviceRecordStatus = eRecordStatus;
        }

        public virtual IDevice Device
        {
            get
            {
                return m_itfDevice;
            }
        }

        public virtual eDevice_RecordMode RecordMode
        {
            get
            {
                return m_eDevice_RecordMode;
            }
        }

        public virtual eDevice_RecordStatus RecordStatus
        {
            get
            {
                return m_eDeviceRecordStatus;
            }
        }
    }
}
