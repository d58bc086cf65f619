using System;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Data
{
    public class Device_SequenzData_IOData : ISequenzData_IOData
    {
        #region Events

        /// <summary>
        /// Occurs when a value changed by calling the Value property setter
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Members

        private ISequenzData_IOList m_oISequenzData_IOList = null;
        private bool m_bModifiedFlag = false;

        #endregion

        #region CTOR/DTOR

        public Device_SequenzData_IOData()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the parent list as given, with no null check, and always returns true. Calling it
        /// again replaces the parent.
        /// </summary>
        public bool Initialize(ISequenzData_IOList itfSequenzData_IOList)
        {
            m_oISequenzData_IOList = itfSequenzData_IOList;

            return true;
        }

        #endregion

        #region ISequenzData_IOData Members

        /// <summary>
        /// This Property sets or gets a ModifiedFlag corresponding with the data of this sequence io.
        /// </summary>
        public bool ModifiedFlag
        {
            get { return m_bModifiedFlag; }
            // Stored as given; nothing here sets or clears it.
            set { m_bModifiedFlag = value; }
        }

        /// <summary>
        /// Gets the ISequenzData_IOList class.
        /// </summary>
        public ISequenzData_IOList SequenzData_IOList
        {
            // Returns null until Initialize has been called.
            get { return m_oISequenzData_IOList; }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy starts empty: it has no parent I/O list until Initialize is called, and its
            // ModifiedFlag is false whatever this instance holds.
            return new Device_SequenzData_IOData();
        }

        #endregion

    }
}
