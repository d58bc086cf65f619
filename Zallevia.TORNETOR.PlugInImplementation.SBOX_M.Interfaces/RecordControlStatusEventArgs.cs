/*
 * Record control status event data: a record mode, a monitoring mode, a record-control status and
 * an error flag, set once through a constructor and then read-only.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public partial class RecordControlStatusEventArgs : EventArgs
    {
        protected eDevice_RecordMode m_eDevice_RecordMode;
        /// <summary>
        /// The monitoring mode uses the same eDevice_RecordMode enum as the record mode, so both
        /// draw on the same set of values.
        /// </summary>
        protected eDevice_RecordMode m_eMonitoringMode;
        protected eRecordControl_RecordStatus m_eDeviceRecordStatus;
        protected bool m_bErrorFlag;

        /// <summary>
        /// The default is fully neutral: both modes and the status are Inactive and ErrorFlag is
        /// false, unlike DeviceRecordStatusEventArgs, whose default reports status Error.
        /// </summary>
        public RecordControlStatusEventArgs()
        {
            m_eDevice_RecordMode = eDevice_RecordMode.Inactive;
            m_eMonitoringMode = eDevice_RecordMode.Inactive;
            m_eDeviceRecordStatus = eRecordControl_RecordStatus.Inactive;
            m_bErrorFlag = false;
        }

        public RecordControlStatusEventArgs(eDevice_RecordMode eRecordMode, eDevice_RecordMode eMonitoringMode, eRecordControl_RecordStatus eRecordStatus, bool bErrorFlag)
        {
            m_eDevice_RecordMode = eRecordMode;
            m_eMonitoringMode = eMonitoringMode;
            m_eDeviceRecordStatus = eRecordStatus;
            m_bErrorFlag = bErrorFlag;
        }

        public virtual eDevice_RecordMode RecordMode
        {
            get
            {
                return m_eDevice_RecordMode;
            }
        }

        public virtual eDevice_RecordMode MonitoringMode
        {
            get
            {
                return m_eMonitoringMode;
            }
        }

        public virtual eRecordControl_RecordStatus RecordStatus
        {
            get
            {
                return m_eDeviceRecordStatus;
            }
        }

        /// <summary>
        /// ErrorFlag is the only property here that is not virtual, so subclasses cannot override
        /// it.
        /// </summary>
        public bool ErrorFlag
        {
            get
            {
                return m_bErrorFlag;
            }
        }
    }
}
