/*
 * Result of an asynchronous package send, given to SendPackageAsync_Ready handlers: a success flag
 * and the reply bytes, with the array reference stored as passed in.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public partial class SendPackageAsync_Ready_EventArgs : EventArgs
    {
        protected bool m_bSuccess;
        protected byte[] m_baReceivedData;

        public SendPackageAsync_Ready_EventArgs(bool iSuccess, byte[] baReceivedData)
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
