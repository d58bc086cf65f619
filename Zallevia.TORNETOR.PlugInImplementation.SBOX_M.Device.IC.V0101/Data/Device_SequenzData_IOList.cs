/*
 * Keeps an ordered, serializable list of I/O entries that belong to one sequence-data object, and
 * raises ListContentChanged after each change. Add, Insert and the indexer setter call
 * Initialize(this) on each ISequenzData_IOData they store, so the entry points back to this list.
 * After deserialization only the ArrayList is restored and the owner is empty, so Initialize sets
 * the owner and re-links every stored entry. Lookups by parameter ID compare ID and SubIndex.
 * Clear, Dispose and CopyFrom dispose the Device_SequenzData_IOData entries they drop, while
 * Remove and RemoveAt only take entries out.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Data
{
    [
        Serializable
    ]
    public partial class Device_SequenzData_IOList : ISequenzData_IOList
    {
        /// <summary>
        /// Backing delegate for ListContentChanged; its add and remove accessors are synchronized
        /// on this instance.
        /// </summary>
        private EventHandler m_oSequenzData_IOList_ContentChanged;

        /// <summary>
        /// Set once by Dispose, so any later call returns at once.
        /// </summary>
        protected bool m_bIsDisposed = false;

        /// <summary>
        /// Owner passed to the constructor or to Initialize; Serialize does not write it, so it is
        /// null after deserialization until Initialize runs.
        /// </summary>
        private ISequenzData m_itfSequenzData = null;

        /// <summary>
        /// Item store; the field initializer and every constructor both create a list, so it is not
        /// null after construction.
        /// </summary>
        protected ArrayList m_oaArrayList = new ArrayList();


        public Device_SequenzData_IOList()
        {
            m_oaArrayList = new ArrayList();
        }


        /// <summary>
        /// Sets the owner directly but, unlike Initialize, does not visit items, since the new list
        /// is empty.
        /// </summary>
        public Device_SequenzData_IOList(Device_SequenzData oDevice_SequenzData)
        {
            m_oaArrayList = new ArrayList();
            m_itfSequenzData = oDevice_SequenzData;
        }


        /// <summary> 
        /// Serialization constructor
        /// </summary>
        protected Device_SequenzData_IOList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            m_oaArrayList = new ArrayList();
            // Reads the items back while the owner stays null; Initialize must be called
            // afterwards to set it and re-link each entry.
            this.Deserialize(oSerInfo, oStrmContext);
        }


        ~Device_SequenzData_IOList()
        {
            Dispose();
        }


        public bool IsDisposed()
        {
            return (m_bIsDisposed);
        }


        public void Dispose()
        {
            if (m_bIsDisposed)
                return;

            // The flag is set before Clear, so a second Dispose, including the one from the
            // finalizer, does nothing.
            m_bIsDisposed = true;

            Clear();
            m_itfSequenzData = null;
        }


        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }


        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Only the item list is stored, under the same key that Deserialize reads.
            oSerInfo.AddValue("Device_SequenzData_IOList", m_oaArrayList);
        }

        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bResult = true;

            try
            {
                // On a SerializationException the list falls back to empty and false is returned;
                // the serialization constructor does not use this result.
                m_oaArrayList = (ArrayList)oSerInfo.GetValue("Device_SequenzData_IOList", typeof(ArrayList));
            }
            catch (SerializationException exc)
            {
                System.Diagnostics.Trace.WriteLine(exc.ToString());
                m_oaArrayList = new ArrayList();
                bResult = false;
            }

            return (bResult);
        }


        /// <summary>
        /// Sets the owner and calls Initialize(this) on every stored ISequenzData_IOData, skipping
        /// elements of other types; the result is always true.
        /// </summary>
        public bool Initialize(ISequenzData itfSequenzData)
        {
            m_itfSequenzData = itfSequenzData;


            int iCount = m_oaArrayList.Count;
            for (int iRun = 0; iRun < iCount; iRun++)
            {
                ISequenzData_IOData itfSequenzData_IOData = m_oaArrayList[iRun] as ISequenzData_IOData;

                if (itfSequenzData_IOData != null)
                    itfSequenzData_IOData.Initialize(this);
            }


            return (true);
        }


        public ISequenzData SequenzData
        {
            get { return (m_itfSequenzData); }
        }

        public event EventHandler ListContentChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_oSequenzData_IOList_ContentChanged +=
                    value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_oSequenzData_IOList_ContentChanged -=
                    value;
            }
        }
        protected void ListContentChanged_Raise()
        {
            // Handlers get this list as sender and null event args, so they must not read the
            // args.
            if (m_oSequenzData_IOList_ContentChanged != null)
                m_oSequenzData_IOList_ContentChanged(
                    this,
                    null);
        }


        /// <summary>
        /// Clear runs first and disposes the current Device_SequenzData_IOData entries. Each
        /// ISequenzData_IOData in the source is then cloned through ICloneable, which it must
        /// implement or the cast throws, and added through Add. That re-links each clone to this
        /// list and fires one change event per clone after the one from Clear. Source elements of
        /// other types are skipped, and a null source leaves the list empty.
        /// </summary>
        public void CopyFrom(ISequenzData_IOList itfSequenzData_IOList)
        {
            Clear();

            if (itfSequenzData_IOList != null)
            {
                int iCount = itfSequenzData_IOList.Count;
                for (int iRun = 0; iRun < iCount; iRun++)
                {
                    ISequenzData_IOData oSequenzData_IOData =
                        itfSequenzData_IOList[iRun] as ISequenzData_IOData;

                    if (oSequenzData_IOData != null)
                        this.Add(((ICloneable)oSequenzData_IOData).Clone());
                }
            }
        }


        /// <summary>
        /// The entry is linked to this list before it is stored, and the event fires afterwards;
        /// the result is the new index from ArrayList.Add.
        /// </summary>
        public int Add(Object value)
        {
            ISequenzData_IOData itfSequenzData_IOData = value as ISequenzData_IOData;
            if (itfSequenzData_IOData != null)
                itfSequenzData_IOData.Initialize(this);

            int i = m_oaArrayList.Add(value);

            ListContentChanged_Raise();

            return (i);
        }

        public bool Contains(Object value)
        {
            return (m_oaArrayList.Contains(value));
        }

        public void Clear()
        {
            if (m_oaArrayList == null)
                return;

            // The lock is held while entries are disposed and removed, and the event is raised
            // only after it is released.
            lock (m_oaArrayList.SyncRoot)
            {
                int iCount = m_oaArrayList.Count;
                for (int iRun = 0; iRun < iCount; iRun++)
                {
                    Device_SequenzData_IOData oDevice_SequenzData_IOData =
                        m_oaArrayList[iRun] as Device_SequenzData_IOData;
                    if (oDevice_SequenzData_IOData != null)
                        oDevice_SequenzData_IOData.Dispose();
                    oDevice_SequenzData_IOData = null;
                }

                m_oaArrayList.Clear();
            }

            ListContentChanged_Raise();
        }

        public int IndexOf(Object value)
        {
            return (m_oaArrayList.IndexOf(value));
        }

        /// <summary>
        /// Linear search for the first element that itself implements IDevice_Parameter_ID with an
        /// equal ID and SubIndex. For example, entries (5,0) and (5,1) with query (5,1) give 1. A
        /// null query or no match gives -1.
        /// </summary>
        public int IndexOf(IDevice_Parameter_ID itfParaID)
        {
            if (itfParaID == null)
                return (-1);

            int iCount = m_oaArrayList.Count;
            for (int iRun = 0; iRun < iCount; iRun++)
            {
                IDevice_Parameter_ID itfParaIDCompared = m_oaArrayList[iRun] as IDevice_Parameter_ID;
                if (itfParaIDCompared != null && itfParaIDCompared.ID == itfParaID.ID && itfParaIDCompared.SubIndex == itfParaID.SubIndex)
                    return (iRun);
            }
            return (-1);
        }

        public bool Contains(IDevice_Parameter_ID itfParaID)
        {
            return (IndexOf(itfParaID) >= 0);
        }

        public ISequenzData_IOData GetIOData(IDevice_Parameter_ID itfParaID)
        {
            int iIndex = IndexOf(itfParaID);
            if (iIndex < 0)
                return (null);
            return (m_oaArrayList[iIndex] as ISequenzData_IOData);
        }

        /// <summary>
        /// On a miss this returns false and leaves oValue as it was passed in.
        /// </summary>
        public bool GetIODataValue(IDevice_Parameter_ID itfParaID, ref ValueType oValue)
        {
            ISequenzData_IOData itfSequenzData_IOData = GetIOData(itfParaID);
            if (itfSequenzData_IOData == null)
                return (false);
            oValue = itfSequenzData_IOData.Value;
            return (true);
        }

        /// <summary>
        /// Writes the Value of the first matching entry only, and returns false if no entry
        /// matches.
        /// </summary>
        public bool SetIODataValue(IDevice_Parameter_ID itfParaID, ValueType oValue)
        {
            ISequenzData_IOData itfSequenzData_IOData = GetIOData(itfParaID);
            if (itfSequenzData_IOData == null)
                return (false);
            itfSequenzData_IOData.Value = oValue;
            return (true);
        }

        public void CopyTo(Array oArray, int iIndex)
        {
            m_oaArrayList.CopyTo(oArray, iIndex);
        }

        public void Insert(int index, Object value)
        {
            ISequenzData_IOData itfSequenzData_IOData = value as ISequenzData_IOData;
            if (itfSequenzData_IOData != null)
                itfSequenzData_IOData.Initialize(this);

            m_oaArrayList.Insert(index, value);

            ListContentChanged_Raise();
        }

        /// <summary>
        /// Unlike Clear, this does not dispose the removed entry, and the event fires even when
        /// value was not in the list.
        /// </summary>
        public void Remove(Object value)
        {
            m_oaArrayList.Remove(value);

            ListContentChanged_Raise();
        }

        public void RemoveAt(int index)
        {
            m_oaArrayList.RemoveAt(index);

            ListContentChanged_Raise();
        }

        public bool IsReadOnly
        {
            get { return (m_oaArrayList.IsReadOnly); }
        }

        public bool IsFixedSize
        {
            get { return (m_oaArrayList.IsFixedSize); }
        }

        public int Count
        {
            get { return (m_oaArrayList.Count); }
        }

        public Object SyncRoot
        {
            get { return (m_oaArrayList.SyncRoot); }
        }

        /// <summary>
        /// The copy is built with the parameterless constructor, so its owner is null until
        /// Initialize is called. Its entries are clones, not shared references.
        /// </summary>
        public Object Clone()
        {
            Device_SequenzData_IOList oDevice_SequenzData_IOList =
                new Device_SequenzData_IOList();
            oDevice_SequenzData_IOList.CopyFrom(this);

            return (oDevice_SequenzData_IOList);
        }

        public bool IsSynchronized
        {
            get { return (m_oaArrayList.IsSynchronized); }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return (m_oaArrayList.GetEnumerator());
        }


        public Object this[int index]
        {
            get
            {
                return (m_oaArrayList[index]);
            }
            set
            {
                // Assigning the reference that is already stored returns early, with no Initialize
                // call and no event.
                if (m_oaArrayList[index] == value)
                    return;

                ISequenzData_IOData itfSequenzData_IOData = value as ISequenzData_IOData;
                if (itfSequenzData_IOData != null)
                    itfSequenzData_IOData.Initialize(this);

                m_oaArrayList[index] = value;

                ListContentChanged_Raise();
            }
        }
    }
}
