/*
 * Event data naming the device an event concerns plus an optional untyped tag; both are set once
 * in the constructor and exposed through read-only virtual properties that subclasses may
 * override.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public class DeviceEventArgs : EventArgs
    {
        protected IDevice m_itfDevice;
        protected System.Object m_oTag;

        public DeviceEventArgs(IDevice itfDevice, object oTag)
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
