/*
 * Event data for DeviceManagerEventHandler events: the device concerned and an untyped tag, both
 * fixed in the constructor and readable through virtual getters; it has the same members as
 * DeviceEventArgs but is a separate type.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public class DeviceManager_EventArgs : EventArgs
    {
        protected IDevice m_itfDevice;
        protected System.Object m_oTag;

        public DeviceManager_EventArgs(IDevice itfDevice, object oTag)
        {
            m_itfDevice = itfDevice;
            m_oTag = oTag;
        }

        public virtual IDevice Device
        {
            get
            {
                return m_itfDevice;
            }
        }

        public virtual Object Tag
        {
            get
            {
                return m_oTag;
            }
        }
    }
}
