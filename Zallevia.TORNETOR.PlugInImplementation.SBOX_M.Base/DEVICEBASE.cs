using System;
using System.Diagnostics;
using System.Collections;
using System.Threading;
using System.Runtime.Serialization;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M;


using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base { 
    #region class DeviceManager

    /// <summary>
    /// This class implements the all functions of the IDeviceManager interface. 
    /// 
    /// It is responsible to manage and control all other components of a ecafm sensor box.
    /// </summary>
    public partial class DeviceManager :  ISerializable
    {
        #region private members

        #region class RecordControlDisplayUpdateThreadClass 'thread'
        
        /// <summary>
        /// tread class encapsulation of forked record thread
        /// </summary>
        public class RecordControlDisplayUpdateThreadClass
        {
            private DeviceManager m_oDeviceManager;
            private Object m_oSender;
            private RecordControlStatusEventArgs m_eEventArgs;
            /// <summary>
            /// Initializes the thread class with the device manager, the sender and the event arguments.
            /// </summary>
            /// <param name="oDeviceManager">DeviceManager instance</param>
            /// <param name="sender">sender of event</param>
            /// <param name="e">event arguments for the event</param>
            public RecordControlDisplayUpdateThreadClass(DeviceManager oDeviceManager, Object sender, RecordControlStatusEventArgs e)
            {
                m_oDeviceManager = oDeviceManager;
                m_oSender = sender;
                m_eEventArgs = e;
            }
            /// <summary>
            /// Starts thread
            /// </summary>
            public void Start()
            {
                // Each raise gets its own short-lived thread, so there is no ordering between
                // successive display updates. A later update may reach handlers before an earlier
                // one.
                Thread th = new Thread(new ThreadStart(RecordControlDisplayUpdateThreadClass_Thread));
                th.Name = "RecordControlDisplayUpdateThreadClass";
                // As a background thread it does not keep the process alive. A pending update can
                // be dropped when the application exits.
                th.IsBackground = true;
                th.Start();
            }
            private void RecordControlDisplayUpdateThreadClass_Thread()
            {
                // The handler list is read once when this thread runs, not when the raise happened.
                // Handlers removed in between are not called, and the list may be empty by then,
                // so it is checked again here.
                RecordControlDisplayUpdateEventHandler oHandler = (m_oDeviceManager != null) ? m_oDeviceManager.m_OnRecordControlDisplayUpdate : null;
                if (oHandler != null)
                {
                    oHandler(m_oSender, m_eEventArgs);
                }
                return;
            }
            
        }
        #endregion

        #endregion
        #region Events & Delegates

        #region OnRecordControlArchivate
        
        /// <summary>
        /// Fired if a record control signal displaying process has been finished.
        /// </summary>
        private RecordControlArchivateEventHandler m_OnRecordControlArchivate;
        public event RecordControlArchivateEventHandler RecordControlArchivate
        {
            add { m_OnRecordControlArchivate = (RecordControlArchivateEventHandler)Delegate.Combine(m_OnRecordControlArchivate, value); }
            remove { m_OnRecordControlArchivate = (RecordControlArchivateEventHandler)Delegate.Remove(m_OnRecordControlArchivate, value); }
        }
        
        /// <summary>
        /// Raises the record control archivate event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RecordControlStatusEventArgs"/> instance containing the event data.</param>
        public virtual void RecordControlArchivate_Raise(object sender, RecordControlStatusEventArgs e)
        {
            // Unlike the display update, archive handlers run synchronously on the caller's
            // thread, and any exception they throw propagates to the caller.
            if (m_OnRecordControlArchivate != null)
            {
                m_OnRecordControlArchivate(sender, e);
            }
        }
        #endregion


        /// <summary>
        /// Get's the information if record control is already active.
        /// </summary>
        /// <value><c>true</c> if record control is already active; otherwise, <c>false</c>.</value>
        public bool RecordControl_ArchivationInProgress
        {
            get
            {
                bool bReturnValue;
                // The flag is written from the worker under the same lock, so this read sees the
                // latest value from any thread.
                lock (m_oRecordControl_ThreadLock)
                {
                    bReturnValue = m_bRecordControl_ArchivationInProgress;
                }
                return bReturnValue;
            }
        }
        /// <summary>
        /// Triggers an record control active multi sequence archivation.
        /// </summary>
        protected void RecordControl_ArchivateActiveMultiSequence_Worker()
        {
            try
            {
                lock (m_oRecordControl_ThreadLock)
                {
                    // The flag is set before the event is raised, so
                    // RecordControl_ArchivationInProgress reads true for the whole time the
                    // archive handlers run.
                    m_bRecordControl_ArchivationInProgress = true;
                }

                RecordControlArchivate_Raise(this, new RecordControlStatusEventArgs(m_eRecordControl_DoRecordMode , m_eRecordControl_DoMonitoringMode , m_eRecordControl_DoRecordStatus, false));
            }
            catch (System.Exception ex)
            {
                // Exceptions from handlers are only traced and not rethrown. The worker always
                // returns normally.
                Trace.WriteLine("RecordControl_ArchivateActiveMultiSequence_Worker raised exception: " + ex.ToString());
            }
            finally
            {
                // The reset sits in finally so the flag returns to false even when a handler
                // throws. Without it the flag would stay true for good.
                lock (m_oRecordControl_ThreadLock)
                {
                    m_bRecordControl_ArchivationInProgress = false;
                }
            }
        }
        #region OnRecordControlDisplayUpdate
        /// <summary>
        /// Fired for each single signal if a record has been done.
        /// </summary>
        private RecordControlDisplayUpdateEventHandler m_OnRecordControlDisplayUpdate;
        public event RecordControlDisplayUpdateEventHandler RecordControlDisplayUpdate
        {
            add { m_OnRecordControlDisplayUpdate = (RecordControlDisplayUpdateEventHandler)Delegate.Combine(m_OnRecordControlDisplayUpdate, value); }
            remove { m_OnRecordControlDisplayUpdate = (RecordControlDisplayUpdateEventHandler)Delegate.Remove(m_OnRecordControlDisplayUpdate, value); }
        }
        
        /// <summary>
        /// Raises the record control display update event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RecordControlStatusEventArgs"/> instance containing the event data.</param>
        public virtual void RecordControlDisplayUpdate_Raise(object sender, RecordControlStatusEventArgs e)
        {
            // Display updates never run on the caller's thread. Windows Forms handlers must
            // marshal to the UI thread themselves before touching controls.
            if (m_OnRecordControlDisplayUpdate != null)
            {
                RecordControlDisplayUpdateThreadClass oThread = 
                    new RecordControlDisplayUpdateThreadClass(this, sender, e);
                oThread.Start();
            }
        }
        #endregion  
        #endregion
    }
    #endregion


    #region class SingleSequenzList
    
    /// <summary>
    /// A collection of 'SingleSequenz' instances.
    /// 
    /// Provides all necessary functions to add, change or delete them from the list.
    /// </summary>
    [Serializable()]
    public class SingleSequenzList : ISerializable, ICollection, IDisposable  
    {
        #region private members
        
        /// <summary>flag if object is disposed</summary>
        protected bool m_bIsDisposed;
        
        /// <summary>Flag if at least one element in the list has changed</summary>
        private bool m_bModifiedFlag;
        

        
        #region OnListContentChanged
        
        /// <summary>
        /// Fired if any element in the list has changed
        /// </summary>
        private volatile EventHandler ListContentChangedEvent;   
        #endregion
        
        /// <summary>The internal array which contained all single sequences</summary>
        private ArrayList m_oaArrayList;
        
        /// <summary>The parent of this list</summary>
        private MultiSequenz m_oMultiSequenz;
        #endregion  

        #region constructors and destructor

        /// <summary>
        /// Creates a new list for the given parent multi sequence.
        /// </summary>
        /// <param name="oMultiSequenz">parent multi sequence</param>
        public SingleSequenzList(MultiSequenz oMultiSequenz)
        {
            if (oMultiSequenz == null)
            {
                // A parent is required here. Only the protected constructors create a list without
                // one.
                throw new ArgumentNullException("MultiSequenz oMultiSequenz", "SingleSequenzList(): Contructor was called with null reference");
            }
            m_oMultiSequenz = oMultiSequenz;
            m_oaArrayList = new ArrayList();
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="oSerInfo">serialization info</param>
        /// <param name="oStrmContext">streaming context</param>
        protected SingleSequenzList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // A deserialized list has no parent. Initialize must be called afterwards to set the
            // parent and relink the elements.
            m_oMultiSequenz = null;
            m_oaArrayList = new ArrayList();
            Deserialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Creates a new list without parent.
        /// </summary>
        protected SingleSequenzList()
        {
            m_oMultiSequenz = null;
            m_oaArrayList = new ArrayList();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~SingleSequenzList()
        {
            // Other managed objects may already be finalized here, so held sequences and subscribers
            // are not touched; only this instance is marked as disposed.
            m_bIsDisposed = true;
            m_oaArrayList = null;
            m_oMultiSequenz = null;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Gets if the object is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return m_bIsDisposed; }
        }

        /// <summary>
        /// Disposes all contained single sequences and removes all event handlers.
        /// </summary>
        public void Dispose()
        {
            // The disposed flag is set before any work, so a re-entrant or second call returns at
            // once.
            if (m_bIsDisposed)
            {
                return;
            }
            m_bIsDisposed = true;
            // Clear runs while handlers are still attached, so subscribers get one last
            // ListContentChanged before they are removed.
            Clear();
            Delegate[] oaDelegates = null;
            if (ListContentChangedEvent != null)
            {
                oaDelegates = ListContentChangedEvent.GetInvocationList();
                EventHandler oHandler;
                foreach (Delegate oDelegate in oaDelegates)
                {
                    oHandler = (EventHandler)oDelegate;
                    // Each handler is removed through the event accessor before the field is
                    // nulled, leaving the invocation list empty.
                    ListContentChanged -= oHandler;
                }
                ListContentChangedEvent = null;
            }
            m_oMultiSequenz = null;
        }
        #endregion

        #region serialization

        /// <summary>
        /// Stores the object data for serialization.
        /// </summary>
        /// <param name="oSerInfo">serialization info</param>
        /// <param name="oStrmContext">streaming context</param>
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Writes the list content into the serialization info.
        /// </summary>
        /// <param name="oSerInfo">serialization info</param>
        /// <param name="oStrmContext">streaming context</param>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("SingleSequenceArrayList", m_oaArrayList);
        }

        /// <summary>
        /// Reads the list content from the serialization info.
        /// </summary>
        /// <param name="oSerInfo">serialization info</param>
        /// <param name="oStrmContext">streaming context</param>
        /// <returns><c>true</c> if successful; otherwise <c>false</c></returns>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bReturnValue = true;
            try
            {
                // Only a SerializationException, such as a missing entry, is caught. It yields an
                // empty list and a false result, and any other exception propagates out of the
                // constructor.
                m_oaArrayList = (ArrayList)oSerInfo.GetValue("SingleSequenceArrayList", typeof(ArrayList));
            }
            catch (SerializationException ex)
            {
                Trace.WriteLine(ex.ToString());
                m_oaArrayList = new ArrayList();
                bReturnValue = false;
            }
            return bReturnValue;
        }
        #endregion

        /// <summary>
        /// Creates a copy of the list with copies of all single sequences.
        /// </summary>
        /// <returns>the copy</returns>
        public object Clone()
        {
            // The parameterless constructor gives the clone no parent and no subscribers. The
            // caller must call Initialize on it, and its modified flag starts as true because Add
            // sets it.
            SingleSequenzList oClone = new SingleSequenzList();
            for (int i = 0; i < Count; i++)
            {
                // Each element is copied through its own Clone, so the two lists share no
                // elements. Disposing one list leaves the other's elements untouched.
                oClone.Add((SingleSequenz)this[i].Clone());
            }
            return oClone;
        }

        /// <summary>
        /// Sets the parent and initializes all contained single sequences.
        /// </summary>
        /// <param name="oMultiSequenz">parent multi sequence</param>
        public void Initialize(MultiSequenz oMultiSequenz)
        {
            if (oMultiSequenz == null)
            {
                throw new ArgumentNullException("MultiSequenz oMultiSequenz", "SingleSequenzList(): Initialize was called with null reference");
            }
            m_oMultiSequenz = oMultiSequenz;
            for (int i = 0; i < Count; i++)
            {
                // Each element is handed this list, not the multi sequence, as its owner.
                this[i].Initialize(this);
            }
        }

        /// <summary>
        /// Gets or sets if the list or any of its elements has changed.
        /// </summary>
        public bool ModifiedFlag
        {
            get
            {
                // The list flag latches. Once any element reports a change, the list stays
                // modified even after that element's flag is cleared, until the setter is used.
                bool bElementModified = false;
                foreach (SingleSequenz oSingleSequenz in m_oaArrayList)
                {
                    if (oSingleSequenz.ModifiedFlag)
                    {
                        bElementModified = true;
                    }
                }
                if (bElementModified)
                {
                    m_bModifiedFlag = true;
                }
                return m_bModifiedFlag;
            }
            set
            {
                // Setting the flag also pushes the value to every element, so setting false clears
                // all change tracking at once.
                m_bModifiedFlag = value;
                foreach (SingleSequenz oSingleSequenz in m_oaArrayList)
                {
                    oSingleSequenz.ModifiedFlag = value;
                }
            }
        }

        #region Events & Delegates
        
        #region OnListContentChanged
        /// <summary>
        /// Fired if any element in the list has changed
        /// </summary>
        public event EventHandler ListContentChanged
        {
            add { ListContentChangedEvent = (EventHandler)Delegate.Combine(ListContentChangedEvent, value); }
            remove { ListContentChangedEvent = (EventHandler)Delegate.Remove(ListContentChangedEvent, value); }
        }
        
        /// <summary>
        /// Raises event if any element in the list has changed.
        /// </summary>
        protected virtual void ListContentChanged_Raise()
        {
            // Handlers receive null as event arguments, not EventArgs.Empty.
            if (ListContentChangedEvent != null)
                ListContentChangedEvent(this, null);
        }
        #endregion
        #endregion  

        #region list functions

        /// <summary>
        /// Gets the number of elements.
        /// </summary>
        public int Count
        {
            get
            {
                // Count tolerates a null inner list, which the finalizer leaves behind. The other
                // members dereference it directly.
                if (m_oaArrayList == null)
                {
                    return 0;
                }
                return m_oaArrayList.Count;
            }
        }

        /// <summary>
        /// Gets if the list is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_oaArrayList.IsReadOnly; }
        }

        /// <summary>
        /// Gets or sets the single sequence at the given index.
        /// </summary>
        /// <param name="index">index of the element</param>
        public SingleSequenz this[int index]
        {
            get
            {
                return (SingleSequenz)m_oaArrayList[index];
            }
            set
            {
                // Only a different instance counts as a change. Assigning the same object raises
                // no event. The replaced element is not disposed here.
                if (!Object.ReferenceEquals(m_oaArrayList[index], value))
                {
                    m_bModifiedFlag = true;
                    m_oaArrayList[index] = value;
                    ListContentChanged_Raise();
                }
            }
        }

        /// <summary>
        /// Disposes and removes the element at the given index.
        /// </summary>
        /// <param name="index">index of the element</param>
        public void RemoveAt(int index)
        {
            ((SingleSequenz)m_oaArrayList[index]).Dispose();
            // The element is disposed before it leaves the list. An index out of range throws
            // before anything changes.
            m_oaArrayList.RemoveAt(index);
            m_bModifiedFlag = true;
            ListContentChanged_Raise();
        }

        /// <summary>
        /// Inserts an element at the given index.
        /// </summary>
        /// <param name="index">index of the element</param>
        /// <param name="value">element to insert</param>
        public void Insert(int index, SingleSequenz value)
        {
            m_oaArrayList.Insert(index, value);
            m_bModifiedFlag = true;
            ListContentChanged_Raise();
        }

        /// <summary>
        /// Disposes and removes the given element.
        /// </summary>
        /// <param name="value">element to remove</param>
        public void Remove(SingleSequenz value)
        {
            if (value != null)
            {
                // The element is disposed even if it is not in the list. ArrayList.Remove then
                // does nothing, but the flag and the event still fire. A null value is ignored
                // entirely.
                value.Dispose();
                m_oaArrayList.Remove(value);
                m_bModifiedFlag = true;
                ListContentChanged_Raise();
            }
        }

        /// <summary>
        /// Checks if the list contains the given element.
        /// </summary>
        /// <param name="value">element to look for</param>
        /// <returns><c>true</c> if the element is contained</returns>
        public bool Contains(object value)
        {
            return m_oaArrayList.Contains(value);
        }

        /// <summary>
        /// Disposes and removes all elements.
        /// </summary>
        public void Clear()
        {
            if (m_oaArrayList != null)
            {
                int iCount, i;
                SingleSequenz oSingleSequenz;
                // The lock on SyncRoot covers disposal, clearing and the event, so handlers run
                // while the lock is held.
                lock (m_oaArrayList.SyncRoot)
                {
                    for (iCount = m_oaArrayList.Count, i = 0; i < iCount; i++)
                    {
                        // Entries that are not SingleSequenz, such as null, are skipped rather
                        // than disposed.
                        oSingleSequenz = m_oaArrayList[i] as SingleSequenz;
                        if (oSingleSequenz != null)
                        {
                            oSingleSequenz.Dispose();
                        }
                        oSingleSequenz = null;
                    }
                    m_oaArrayList.Clear();
                    // The flag is set and the event fires even when the list was already empty.
                    m_bModifiedFlag = true;
                    ListContentChanged_Raise();
                }
            }
        }

        /// <summary>
        /// Gets the index of the given element.
        /// </summary>
        /// <param name="value">element to look for</param>
        /// <returns>index of the element or -1</returns>
        public int IndexOf(SingleSequenz value)
        {
            return m_oaArrayList.IndexOf(value);
        }

        /// <summary>
        /// Adds an element to the list.
        /// </summary>
        /// <param name="value">element to add</param>
        /// <returns>index of the added element</returns>
        public int Add(SingleSequenz value)
        {
            // The flag is set before the add. ArrayList accepts null, so a null entry can be added
            // and will be skipped by Clear.
            m_bModifiedFlag = true;
            int iIndex = m_oaArrayList.Add(value);
            ListContentChanged_Raise();
            return iIndex;
        }

        /// <summary>
        /// Gets if the list has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get { return m_oaArrayList.IsFixedSize; }
        }

        /// <summary>
        /// Gets if the list is synchronized.
        /// </summary>
        public bool IsSynchronized
        {
            get { return m_oaArrayList.IsSynchronized; }
        }

        /// <summary>
        /// Copies the elements into the given array.
        /// </summary>
        /// <param name="array">target array</param>
        /// <param name="index">start index in the target array</param>
        public void CopyTo(Array array, int index)
        {
            m_oaArrayList.CopyTo(array, index);
        }

        /// <summary>
        /// Gets the synchronization object.
        /// </summary>
        public object SyncRoot
        {
            get { return m_oaArrayList.SyncRoot; }
        }

        /// <summary>
        /// Gets an enumerator over all elements.
        /// </summary>
        /// <returns>the enumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return m_oaArrayList.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Gets the parent of this list.
        /// </summary>
        public MultiSequenz MultiSequenz
        {
            get { return m_oMultiSequenz; }
        }
    }
    #endregion
}
