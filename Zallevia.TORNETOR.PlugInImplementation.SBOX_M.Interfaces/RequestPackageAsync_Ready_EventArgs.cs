/*
 * Result of an asynchronous package request, given to RequestPackageAsync_Ready handlers: whether
 * it succeeded and the bytes received. The array reference is stored as given, so handler and
 * raiser share one array.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public partial class RequestPackageAsync_Ready_EventArgs : EventArgs
    {
        protected bool m_bSuccess;
        protected byte[] m_baReceivedData;

        public RequestPackageAsync_Ready_EventArgs(bool iSuccess, byte[] baReceivedData)
        {
            m_bSuccess = iSuccess;
            m_baReceivedData = baReceivedData;
        }

        public virtual bool Success
        {
            get
            {
                return m_bSuccess;
            }
        }

        public virtual byte[] ReceivedData
        {
            get
            {
                return m_baReceivedData;
            }
        }
    }
}
