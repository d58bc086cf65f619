/*
 * Reports read or write progress as a current count against a maximum, tagged with the kind of
 * operation.
 */
using System;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public enum eProgressIOOperationType
    {
        Read,
        Write
    }
    
    #region Event    --------------------------------------------------------------------------------
    public partial class ProgressIOEventArgs : EventArgs
    {
        /// <summary>
        /// Current and Max are unsigned 64-bit values. Nothing checks that Current is at most Max
        /// or that Max is above zero, so a percentage computed from them must handle Max being
        /// zero.
        /// </summary>
        public UInt64 Current;
        public UInt64 Max;
        public eProgressIOOperationType OperationType;

        public ProgressIOEventArgs(UInt64 Current,
                                        UInt64 Max,
                                        eProgressIOOperationType OperationType)
        {
            this.Current = Current;
            this.Max = Max;
            this.OperationType = OperationType;
        }
    }
    #endregion Event    -------------------------------------------------------------------------- 
}
