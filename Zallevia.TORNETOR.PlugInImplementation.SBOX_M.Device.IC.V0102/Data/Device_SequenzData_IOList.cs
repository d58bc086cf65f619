/*
 * Keeps an ordered collection of sequence IO entries on top of an ArrayList and binds each
 * ISequenzData_IOData put in through Add, Insert or the indexer to this list by calling its
 * Initialize. Every change to the content raises ListContentChanged. Entries are looked up by
 * their ID and SubIndex pair with a linear scan, and the value accessors read and write through
 * the entry found. Serialization stores only the ArrayList, so after deserialization
 * Initialize(ISequenzData) must be called to restore the owner and to rebind every entry to this
 * list. Clear, and through it Dispose and CopyFrom, disposes the Device_SequenzData_IOData entries
 * it drops.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Data
{
    [Serializable]
    public class Device_SequenzData_IOList :
        ISequenzData_IOList
    {
        protected bool m_bIsDisposed = false;
        protected ArrayList m_oaArrayList = new ArrayList();
        /// <summary>
        /// Owning sequence; not serialized and null until set by the constructor or Initialize.
        /// </summary>
        private ISequenzData m_itfSequenzData = null;

        public Device_SequenzData_IOList()
            : base()
        {
            m_oaArrayList = new ArrayList();
        }

        public Device_SequenzData_IOList(Device_SequenzData oDevice_SequenzData)
            : base()
        {
            m_oaArrayList = new ArrayList();
            m_itfSequenzData = oDevice_SequenzData;
        }

        #region Realisierung ISerializable
        protected Device_SequenzData_IOList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            m_oaArrayList = new ArrayList();
            this.Deserialize(oSerInfo, oStrmContext);
        }

        ~Device_SequenzData_IOList()
        {
            this.Dispose();
        }
        
        public bool IsDisposed()
        {
            return m_bIsDisposed;
        }
        
        public void Dispose()
        {
            if (m_bIsDisposed)
                return;

            m_bIsDisposed = true;

            // Clear disposes the entries and raises ListContentChanged one last time before the
            // owner reference is dropped.
            this.Clear();
            m_itfSequenzData = null;
        }

        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }

        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("Device_SequenzData_IOList", m_oaArrayList);
        }

        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bRet = true;

            try
            {
                // On failure the list starts empty and the result is false; the deserialization
                // constructor discards that result.
                m_oaArrayList = (ArrayList)oSerInfo.GetValue("Device_SequenzData_IOList", typeof(ArrayList));
            }
            catch (SerializationException oSerEx)
            {
                Trace.WriteLine(oSerEx.ToString());
                m_oaArrayList = new ArrayList();
                bRet = false;
            }

            return bRet;
        }
        #endregion

        /// <summary>
        /// Restores the back references that serialization does not keep; entries not implementing
        /// ISequenzData_IOData are left as they are. Always returns true.
        /// </summary>
        public bool Initialize(ISequenzData itfSequenzData)
        {
            m_itfSequenzData = itfSequenzData;
            int iCount = m_oaArrayList.Count;
            for (int iInd = 0; iInd < iCount; iInd++)
            {
                ISequenzData_IOData IISequenzData_IOData = m_oaArrayList[iInd] as ISequenzData_IOData;
                if (IISequenzData_IOData != null)
                {
                    IISequenzData_IOData.Initialize(this);
                }
            }
            return true;
        }

        public ISequenzData SequenzData
        {
            get
            {
                return m_itfSequenzData;
            }
        }

        #region Realisierung IDevice_ParameterList
        public event System.EventHandler ListContentChanged;

        protected void ListContentChanged_Raise()
        {
            if(this.ListContentChanged!=null)
                this.ListContentChanged(this, null);
        }
        #endregion

        #region Realisierung ISequenzData_IOList
        public void CopyFrom(ISequenzData_IOList itfSequenzData_IOList)
        {
            // Clears this list first, disposing its current Device_SequenzData_IOData entries,
            // before the clones are added.
            this.Clear();

            if (itfSequenzData_IOList != null)
            {
                int iCount = itfSequenzData_IOList.Count;
                for (int iInd = 0; iInd < iCount; iInd++)
                {
                    ISequenzData_IOData itfIOData = itfSequenzData_IOList[iInd] as ISequenzData_IOData;
                    if (itfIOData != null)
                    {
                        // Add binds each clone to this list, since Clone leaves its owner empty;
                        // source items that are not IO data are skipped.
                        this.Add(itfIOData.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// Index of the entry with the parameter's ID and SubIndex, -1 if there is none.
        /// </summary>
        public Int32 IndexOf(IDevice_Parameter_ID itfParaID)
        {
            // Only the first match is returned, so with two entries sharing ID 4 and SubIndex 1,
            // the one at the lower index wins. Example: entries (4,0),(4,1) and a query for (4,1)
            // return 1.
            for (int iInd = 0; iInd < m_oaArrayList.Count; iInd++)
            {
                ISequenzData_IOData itfIOData = m_oaArrayList[iInd] as ISequenzData_IOData;
                if (itfIOData != null && itfIOData.ID == itfParaID.ID && itfIOData.SubIndex == itfParaID.SubIndex)
                    return iInd;
            }
            return -1;
        }

        public bool Contains(IDevice_Parameter_ID itfParaID)
        {
            return this.IndexOf(itfParaID) >= 0;
        }

        public ISequenzData_IOData GetIOData(IDevice_Parameter_ID itfParaID)
        {
            int iInd = this.IndexOf(itfParaID);
            return (iInd < 0) ? null : (ISequenzData_IOData)m_oaArrayList[iInd];
        }

        /// <summary>
        /// When nothing matches, returns false and leaves oValue as the caller passed it.
        /// </summary>
        public bool GetIODataValue(IDevice_Parameter_ID itfParaID, ref ValueType oValue)
        {
            ISequenzData_IOData itfIOData = this.GetIOData(itfParaID);
            if (itfIOData == null)
                return false;
            oValue = itfIOData.Value;
            return true;
        }

        public bool SetIODataValue(IDevice_Parameter_ID itfParaID, ValueType oValue)
        {
            ISequenzData_IOData itfIOData = this.GetIOData(itfParaID);
            if (itfIOData == null)
                return false;
            // Goes through the entry's Value setter, so its ValueChanged fires only if the value
            // differs.
            itfIOData.Value = oValue;
            return true;
        }
        #endregion

        #region Realisierung IList
        public int Add(object value)
        {
            ISequenzData_IOData itfDevice_ParameterID = value as ISequenzData_IOData;
            // Objects that are not IO data are still stored, but without a binding to this list.
            if (itfDevice_ParameterID != null)
                itfDevice_ParameterID.Initialize(this);

            int iRet = m_oaArrayList.Add(value);
            this.ListContentChanged_Raise();

            return iRet;
        }

        /// <summary>
        /// Matches by the items' Equals, unlike the overload that compares ID and SubIndex.
        /// </summary>
        public bool Contains(object value)
        {
            return m_oaArrayList.Contains(value);
        }

        public void Clear()
        {
            // With no underlying ArrayList, returns without raising ListContentChanged.
            if (m_oaArrayList == null)
                return;

            Device_SequenzData_IOData oDevice_SequenzData_IOData;

            lock (m_oaArrayList.SyncRoot)
            {
                int iCount = m_oaArrayList.Count;
                for (int iInd = 0; iInd < iCount; iInd++)
                {
                    // Only this concrete type is disposed, which drops its owner reference; other
                    // item types are only removed.
                    oDevice_SequenzData_IOData = m_oaArrayList[iInd] as Device_SequenzData_IOData;
                    if (oDevice_SequenzData_IOData != null)
                        oDevice_SequenzData_IOData.Dispose();
                    oDevice_SequenzData_IOData = null;
                }
                m_oaArrayList.Clear();
            }
            // Raised even when the list was already empty.
            this.ListContentChanged_Raise();
        }

        public int IndexOf(object value)
        {
            return m_oaArrayList.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            ISequenzData_IOData itfDevice_ParameterID = value as ISequenzData_IOData;
            if (itfDevice_ParameterID != null)
                itfDevice_ParameterID.Initialize(this);

            m_oaArrayList.Insert(index, value);
            this.ListContentChanged_Raise();
        }

        public void Remove(object value)
        {
            // The removed entry is not disposed and keeps its reference to this list; the event
            // fires even if the value was not present.
            m_oaArrayList.Remove(value);
            this.ListContentChanged_Raise();
        }

        public void RemoveAt(int index)
        {
            // An index out of range throws from the ArrayList before the event is raised.
            m_oaArrayList.RemoveAt(index);
            this.ListContentChanged_Raise();
        }

        public bool IsReadOnly
        {
            get
            {
                return m_oaArrayList.IsReadOnly;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return m_oaArrayList.IsFixedSize;
            }
        }
        #endregion

        #region Realisierung ICollection
        public void CopyTo(Array array, int index)
        {
            m_oaArrayList.CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return m_oaArrayList.Count;
            }
        }

        public object SyncRoot
        {
            get
            {
                return m_oaArrayList.SyncRoot;
            }
        }
        #endregion

        #region Realisierung ICloneable
        public object Clone()
        {
            // The new list has no owning ISequenzData; its entries are clones bound to it by
            // CopyFrom.
            Device_SequenzData_IOList oList = new Device_SequenzData_IOList();
            oList.CopyFrom(this);

            return oList;
        }
        #endregion

        #region Realisierung IEnumerable
        public bool IsSynchronized
        {
            get
            {
                return m_oaArrayList.IsSynchronized;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_oaArrayList.GetEnumerator();
        }
        #endregion

        #region Indexer
        public object this[int index]
        {
            get
            {
                return m_oaArrayList[index];
            }
            set
            {
                // Compares references, so assigning the instance already stored does nothing and
                // raises no event; a replaced entry is not disposed.
                if (m_oaArrayList[index] != value)
                {
                    ISequenzData_IOData itfDevice_ParameterID = value as ISequenzData_IOData;
                    if (itfDevice_ParameterID != null)
                        itfDevice_ParameterID.Initialize(this);

                    m_oaArrayList[index] = value;
                    this.ListContentChanged_Raise();
                }
            }
        }
        #endregion
    }
}
