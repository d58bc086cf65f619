/*
 * Event data for one I/O progress step: an operation type, a position and a count, all set by the
 * constructor and read-only afterwards; it is the argument type of
 * IProgressCallback.ProgressIOEventHandler.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public partial class ProgressIOEventArgs : EventArgs
    {
        protected eProgressIOOperationType m_eProgressIOOperationType;
        protected long m_lPosition;
        protected long m_Count;

        /// <summary>
        /// Values are stored as given; position and count are not checked against each other.
        /// </summary>
        public ProgressIOEventArgs(eProgressIOOperationType ioOperationType, long position, long count)
        {
            this.m_eProgressIOOperationType = ioOperationType;
            this.m_lPosition = position;
            this.m_Count = count;
        }

        public eProgressIOOperationType IOOperationType
        {
            get
            {
                return this.m_eProgressIOOperationType;
            }
        }

        public long Position
        {
            get
            {
                return this.m_lPosition;
            }
        }

        public long Count
        {
            get
            {
                return this.m_Count;
            }
        }
    }
}
