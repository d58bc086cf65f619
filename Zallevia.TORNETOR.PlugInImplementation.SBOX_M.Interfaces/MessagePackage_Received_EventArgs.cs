/*
 * Event data pairing a device with a communication package, both fixed in the constructor and
 * exposed through virtual read-only properties, so subclasses may override how they are returned.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public partial class MessagePackage_Received_EventArgs : EventArgs
    {
        protected IDevice m_itfDevice;
        protected ICommunicationPackage m_itfMessagePackage;

        public MessagePackage_Received_EventArgs(IDevice itfDevice, ICommunicationPackage itfMessagePackage)
        {
            m_itfDevice = itfDevice;
            m_itfMessagePackage = itfMessagePackage;
        }

        public virtual IDevice Device
        {
            get
            {
                return m_itfDevice;
            }
        }

        public virtual ICommunicationPackage MessagePackage
        {
            get
            {
                return m_itfMessagePackage;
            }
        }
    }
}
