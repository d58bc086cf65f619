using System;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Data
{
    /// <summary>
    /// One input/output value of a frame. The value is held as a double, because the live and
    /// player views cast Value to double.
    /// </summary>
    [Serializable]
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
        private ushort m_usiID = 0;
        private byte m_bSubIndex = 0;
        private double m_dValue = 0;
        private string m_strName = "";

        #endregion

        #region CTOR/DTOR

        public Device_SequenzData_IOData()
        {
        }

        public Device_SequenzData_IOData(ushort usiID, byte bSubIndex, double dValue, string strName)
        {
            m_usiID = usiID;
            m_bSubIndex = bSubIndex;
            m_dValue = dValue;
            m_strName = strName;
        }

        protected Device_SequenzData_IOData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            try { m_usiID = oSerInfo.GetUInt16("ID"); } catch (SerializationException) { m_usiID = 0; }
            try { m_bSubIndex = oSerInfo.GetByte("SubIndex"); } catch (SerializationException) { m_bSubIndex = 0; }
            try { m_dValue = oSerInfo.GetDouble("Value"); } catch (SerializationException) { m_dValue = 0; }
            try { m_strName = oSerInfo.GetString("Name"); } catch (SerializationException) { m_strName = ""; }
        }

        /// <summary>
        /// Only drops the link to the owning list.
        /// </summary>
        public void Dispose()
        {
            m_oISequenzData_IOList = null;
        }

        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // The list link and ModifiedFlag are not written.
            oSerInfo.AddValue("ID", m_usiID);
            oSerInfo.AddValue("SubIndex", m_bSubIndex);
            oSerInfo.AddValue("Value", m_dValue);
            oSerInfo.AddValue("Name", m_strName);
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

        #region IDevice_Parameter Members

        public ushort ID
        {
            get { return m_usiID; }
            set { m_usiID = value; }
        }

        public byte SubIndex
        {
            get { return m_bSubIndex; }
            set { m_bSubIndex = value; }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// Always typeof(double), since the value is stored as a double.
        /// </summary>
        public Type UsedType
        {
            get { return m_dValue.GetType(); }
        }

        /// <summary>
        /// Takes any boxed number; ValueChanged fires only when the stored value really changes.
        /// </summary>
        public ValueType Value
        {
            get { return m_dValue; }
            set
            {
                double dValue = Convert.ToDouble(value);
                if (dValue != m_dValue)
                {
                    m_dValue = dValue;
                    m_bModifiedFlag = true;
                    if (ValueChanged != null) ValueChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Orders by ID and sub-index, with the same reversed sign as Device_Parameter_ID.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is IDevice_Parameter_ID)
            {
                IDevice_Parameter_ID oPara2 = (IDevice_Parameter_ID)obj;
                if (m_usiID != oPara2.ID)
                    return (oPara2.ID - m_usiID);
                else if (m_bSubIndex != oPara2.SubIndex)
                    return (oPara2.SubIndex - m_bSubIndex);
                else
                    return 0;
            }
            else
                throw new System.ArgumentException("Object has no IDevice_Parameter_ID");
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy has no parent I/O list until Initialize is called, and its ModifiedFlag is
            // false whatever this instance holds.
            return new Device_SequenzData_IOData(m_usiID, m_bSubIndex, m_dValue, m_strName);
        }

        #endregion

    }
}
