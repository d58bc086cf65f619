/*
 * Defines exception types for the device plug-in: a security exception carrying an integer type
 * code compared against eSecurityException values, and three exceptions that each carry the object
 * they concern, a sequence for the device manager and a device for device and communication
 * failures. Every type offers the three usual constructor forms (no message, message, message with
 * inner exception), and each form records its type code or context object.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    /// <summary>
    /// The type codes of a SecurityException.
    /// </summary>
    public enum eSecurityException
    {
        /// <summary>
        /// These numbers are what SecurityException stores and compares, so changing one changes
        /// how already-thrown codes are classified.
        /// </summary>
        InvalidPassword = 1,
        PasswordTimeout = 2,
        DeviceInUse = 3
    }

    public class SecurityException : Exception
    {
        /// <summary>
        /// Held as a plain int, so any integer passed to a constructor is kept, including values
        /// that match no eSecurityException member.
        /// </summary>
        protected int m_iExceptionType;

        /// <summary>
        /// Without a message argument the base Exception supplies its default message text.
        /// </summary>
        public SecurityException(int iType)
        {
            m_iExceptionType = iType;
        }
        public SecurityException(int iType, string strMessage)
            : base(strMessage)
        {
            m_iExceptionType = iType;
        }
        public SecurityException(int iType, string strMessage, Exception exInnerexception)
            : base(strMessage, exInnerexception)
        {
            m_iExceptionType = iType;
        }
        /// <summary>
        /// True only when the stored code equals 1 (InvalidPassword); any other code, including 3
        /// for DeviceInUse, yields false.
        /// </summary>
        public virtual bool IsInvalidPassword
        {
                get
                {
                    if (m_iExceptionType == (int)eSecurityException.InvalidPassword)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
        }
        /// <summary>
        /// True only for code 2 (PasswordTimeout); for example a SecurityException built with type
        /// 1 returns false here and true from IsInvalidPassword.
        /// </summary>
        public virtual bool IsPasswordTimeout
        {
            get
            {
                if (m_iExceptionType == (int)eSecurityException.PasswordTimeout)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    public class DeviceManagerException : Exception
    {
        /// <summary>
        /// The sequence is stored as given and may be null if the caller passed null; catch blocks
        /// read it back through SingeSequenz.
        /// </summary>
        protected ISingleSequenz m_itfSingleSequenz;
        public DeviceManagerException(ISingleSequenz itfSingleSequenz)
        {
            m_itfSingleSequenz = itfSingleSequenz;
        }
        public DeviceManagerException(ISingleSequenz itfSingleSequenz, string strMessage)
            : base(strMessage)
        {
            m_itfSingleSequenz = itfSingleSequenz;
        }
        public DeviceManagerException(ISingleSequenz itfSingleSequenz, string strMessage, Exception exInnerexception)
            : base(strMessage, exInnerexception)
        {
            m_itfSingleSequenz = itfSingleSequenz;
        }
        public virtual ISingleSequenz SingeSequenz
        {
            get
            {
                return m_itfSingleSequenz;
            }
        }
    }


    /// <summary>
    /// Carries the failing device; being a separate type from DeviceCommunicationException lets a
    /// catch block tell general device errors from communication errors.
    /// </summary>
    public class DeviceException : Exception
    {
        protected IDevice m_itfDevice;
        public DeviceException(IDevice itfDevice)
        {
            m_itfDevice = itfDevice;
        }
        public DeviceException(IDevice itfDevice, string strMessage)
            : base(strMessage)
        {
            m_itfDevice = itfDevice;
        }
        public DeviceException(IDevice itfDevice, string strMessage, Exception exInnerexception)
            : base(strMessage, exInnerexception)
        {
            m_itfDevice = itfDevice;
        }
        public virtual IDevice Device
        {
            get
            {
                return m_itfDevice;
            }
        }
    }
    /// <summary>
    /// Same payload as DeviceException, the device involved, kept as its own type so communication
    /// failures can be caught separately.
    /// </summary>
    public class DeviceCommunicationException : Exception
    {
        protected IDevice m_itfDevice;
        public DeviceCommunicationException(IDevice itfDevice)
        {
            m_itfDevice = itfDevice;
        }
        public DeviceCommunicationException(IDevice itfDevice, string strMessage)
            : base(strMessage)
        {
            m_itfDevice = itfDevice;
        }
        public DeviceCommunicationException(IDevice itfDevice, string strMessage, Exception exInnerexception)
            : base(strMessage, exInnerexception)
        {
            m_itfDevice = itfDevice;
        }
        public virtual IDevice Device
        {
            get
            {
                return m_itfDevice;
            }
        }
    }

}
