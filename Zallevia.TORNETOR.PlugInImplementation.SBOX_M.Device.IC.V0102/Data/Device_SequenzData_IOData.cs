/*
 * Holds one IO entry of a sequence: an ID and SubIndex pair that identifies it, an int value, a
 * name and a back reference to the owning ISequenzData_IOList. Only ID, SubIndex, Value and Name
 * go through ISerializable, so a deserialized or cloned entry has no owner until Initialize is
 * called, which the list does in Add, Insert, its indexer and its own Initialize. Writing Value
 * raises ValueChanged only when the stored int actually changes.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Data
{
	[Serializable]
	public class Device_SequenzData_IOData :
		ISequenzData_IOData
    {
        /// <summary>
        /// Set once by Dispose so that a second call, such as one from the finalizer, returns at
        /// once.
        /// </summary>
        protected bool m_bIsDisposed = false;
        /// <summary>
        /// Not serialized; restored only through Initialize or the five-argument constructor.
        /// </summary>
        private ISequenzData_IOList m_oISequenzData_IOList=null;
        private bool m_bModifiedFlag = false;
        protected ushort m_ID = 0;
        protected byte m_bSubIndex = 0;
        protected int m_iValue = 0;
        protected string m_strName = "";

        public Device_SequenzData_IOData()
            : base() { }

        protected Device_SequenzData_IOData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            this.Deserialize(oSerInfo, oStrmContext);
        }

		public Device_SequenzData_IOData(ISequenzData_IOList itfSequenzData_IOList, ushort ID, byte bSubIndex, int iValue, string strName)
			: base()
		{
			m_oISequenzData_IOList = itfSequenzData_IOList;
			m_ID = ID;
			m_bSubIndex = bSubIndex;
			m_iValue = iValue;
			m_strName = strName;
		}

        public Device_SequenzData_IOData(ushort ID, byte bSubIndex, int iValue, string strName)
            : base()
        {
            m_oISequenzData_IOList = null;
            m_ID = ID;
            m_bSubIndex = bSubIndex;
            m_iValue = iValue;
            m_strName = strName;
        }

		~Device_SequenzData_IOData()
		{
			this.Dispose();
		}

		#region Realisierung ISerializable
		public bool IsDisposed()
		{
			return m_bIsDisposed;
		}

		public void Dispose()
		{
			// Dispose only drops the owner reference; ID, SubIndex, Value and Name stay readable
			// afterwards.
			if(m_bIsDisposed)
				return;

			m_bIsDisposed = true;

			m_oISequenzData_IOList = null;
		}

		public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}

		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("ID", m_ID);
			oSerInfo.AddValue("SubIndex", m_bSubIndex);
			oSerInfo.AddValue("Value", m_iValue);
			oSerInfo.AddValue("Name", m_strName);
		}

		/// <summary>
		/// Each field is read in its own try block, so a missing or mismatched entry resets only
		/// that field to its default (0 or "") and makes the result false, while the other fields
		/// still load.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bRet = true;
			SerializationException oSerEx;

			try
			{
				m_ID = oSerInfo.GetUInt16("ID");
			}
			catch (SerializationException oSerExcp)
			{
				oSerEx = oSerExcp;
				Trace.WriteLine(oSerEx.ToString());
				m_ID = 0;
				bRet = false;
			}

			try
			{
				m_bSubIndex = oSerInfo.GetByte("SubIndex");
			}
			catch (SerializationException oSerExcp)
			{
				oSerEx = oSerExcp;
				Trace.WriteLine(oSerEx.ToString());
				m_bSubIndex = 0;
				bRet = false;
			}

			try
			{
				m_iValue = oSerInfo.GetInt32("Value");
			}
			catch (SerializationException oSerExcp)
			{
				oSerEx = oSerExcp;
				Trace.WriteLine(oSerEx.ToString());
				m_iValue = 0;
				bRet = false;
			}

			try
			{
				m_strName = oSerInfo.GetString("Name");
			}
			catch (SerializationException oSerExcp)
			{
				oSerEx = oSerExcp;
				Trace.WriteLine(oSerEx.ToString());
				m_strName = "";
				bRet = false;
			}

			return bRet;
		}
		#endregion

		#region Realisierung ISequenzData_IOData
		/// <summary>
		/// Always returns true; a null argument simply detaches the entry from its list.
		/// </summary>
		public bool Initialize(ISequenzData_IOList itfSequenzData_IOList)
		{
			m_oISequenzData_IOList=itfSequenzData_IOList;

			return true;
		}

		public bool ModifiedFlag
		{
			set
			{
				m_bModifiedFlag = value; 
			}
			get
			{
				return m_bModifiedFlag;
			}
		}
		#endregion

		#region Realisierung Device_Parameter
		public ISequenzData_IOList SequenzData_IOList
		{
			get
			{
				return m_oISequenzData_IOList;
			}
		}
		#endregion

		#region Realisierung IDevice_Parameter_ID
		public ushort ID
		{
			get
			{
				return m_ID;
			}
			set
			{
				m_ID=value;
			}
		}

		public byte SubIndex
		{
			get
			{
				return m_bSubIndex;
			}
			set
			{
				m_bSubIndex=value;
			}
		}

        /// <summary>
        /// Always typeof(int), because the value is stored as an int whatever was passed in.
        /// </summary>
        public Type UsedType { get { return m_iValue.GetType(); } }
        #endregion

		#region Realisierung IComparable
		/// <summary>
		/// Ordered like Device_Parameter_ID: by ID, then SubIndex.
		/// </summary>
		public int CompareTo(object obj)
		{
			IDevice_Parameter_ID oPara = obj as IDevice_Parameter_ID;
			if (oPara == null)
				throw new System.ArgumentException("Object has no IDevice_Parameter_ID");
			// ushort and byte operands are promoted to int, so the subtraction cannot overflow.
			// Example: this ID 5 against ID 3 returns 3 - 5 = -2, so larger IDs sort first; with
			// equal IDs the same applies to SubIndex.
			if (m_ID != oPara.ID) return (oPara.ID - m_ID);
			return (oPara.SubIndex - m_bSubIndex);
		}
		#endregion

		#region Realisierung ICloneable
		public object Clone()
		{
			// The copy gets no owner list; whoever adds it to a list binds it through Initialize.
			return new Device_SequenzData_IOData(this.m_ID, this.m_bSubIndex, this.m_iValue, this.m_strName);
		}
		#endregion

        #region Realisierung IDevice_Parameter
        public event EventHandler ValueChanged;
        public virtual void ValueChanged_Raise(object sender, EventArgs e)
        {
            // Raised with null EventArgs from the Value setter, so handlers must not rely on e.
            if (this.ValueChanged != null)
                this.ValueChanged(sender, e);
        }

        public ValueType Value
        {
            set
            {
                int iValue=m_iValue;
                // Unboxing needs a boxed int exactly; a boxed short or long throws
                // InvalidCastException before anything changes.
                m_iValue=(int)value;
                // Example: stored 3, set 3 raises nothing; set 7 stores 7 and raises ValueChanged
                // once.
                if(iValue!=m_iValue)
                    this.ValueChanged_Raise(this, null);
            }
            get
            {
                return (ValueType)m_iValue;
            }
        }

        public string Name
        {
            set
            {
                m_strName=value;
            }
            get
            {
                return m_strName;
            }
        }

		#endregion
    }

}
