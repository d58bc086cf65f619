using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
  [Serializable]
  public class MultiSequenzList : ISerializable, ICollection, IEnumerable, ICloneable
  {
    //##################################################################################
    //events
    //****for implements, see section events below
    [NonSerialized]
    private EventHandler m_eventMultiSequenzListChanged;
   
    //##################################################################################
    protected bool m_bIsDisposed = false;

    //##################################################################################
    //members
    private IDevicePlugInModule_SBOX_M m_itfPlugInModule = null;
    private ArrayList m_oaMultiSequenzArrayList = null;
    private int m_iSelectedMultiSequenz;
    private bool m_bModifiedFlag = false;

    //##################################################################################
    //functions
    #region constructors
    public MultiSequenzList(IDevicePlugInModule_SBOX_M itfPlugInModule)
    {
      this.m_itfPlugInModule = itfPlugInModule;
      m_oaMultiSequenzArrayList = new ArrayList();
    }

    //---------------------------------------------------------------------------------
    protected MultiSequenzList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      // The list must exist before Deserialize, because Deserialize calls Clear and the catch path
      // depends on a valid instance.
      m_oaMultiSequenzArrayList = new ArrayList();
      Deserialize(oSerInfo, oStrmContext);
    }

    //---------------------------------------------------------------------------------
    ~MultiSequenzList()
    {
      // Other managed objects may already be finalized here, so held sequences and subscribers
      // are not touched; only this instance is marked as disposed.
      m_bIsDisposed = true;
      m_oaMultiSequenzArrayList = null;
      m_itfPlugInModule = null;
    }
    #endregion constructors

    #region properties
    public bool IsDisposed
    {
      get
      {
        return m_bIsDisposed;
      }
    }
    #endregion properties

    #region methods
    public void Dispose()
    {
      //determines if this class is allready disposed
      if (m_bIsDisposed)
        return;
      //is set here to prohibit recursive calls to dispose
      m_bIsDisposed = true;

      // Clear disposes every entry, so after Dispose the list is empty and the sequences are no
      // longer usable.
      Clear(); //each Multisequenz will be disposed here if necessary

      m_itfPlugInModule = null; //non-owning reference
    }

    //---------------------------------------------------------------------------------
    protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      bool blRet = true;
      // The plug-in module is not serialized; a deserialized list has no module until Initialize
      // is called.
      m_itfPlugInModule = null;

      try
      {
        Clear(); //Multisequenzs will be disposed if necessary
        // Clear ran first so entries already present are disposed rather than dropped before the
        // stored list replaces them.
        m_oaMultiSequenzArrayList = (ArrayList)oSerInfo.GetValue("MultiSequenzArrayList", typeof(ArrayList));
      }
      catch (SerializationException oEx)
      {
        System.Diagnostics.Trace.WriteLine(oEx.ToString());
        // On a broken stream the list falls back to empty instead of staying null, so Count and
        // enumeration still work; the false result reports the failure.
        m_oaMultiSequenzArrayList = new ArrayList();
        blRet = false;
      }
      return blRet;
    }

    //---------------------------------------------------------------------------------
    public void Initialize(IDevicePlugInModule_SBOX_M itfPlugInModule)
    {
      // Each MultiSequenz is initialized with the same module, so a null here would leave every
      // entry without a module.
      if (itfPlugInModule == null)
        throw new ArgumentNullException("IDevicePlugInModule_SBOX_M itfPlugInModule", "MultiSequenzList(): Initialize was called with null reference");
      this.m_itfPlugInModule = itfPlugInModule;

      //initialize each MultiSequenz
      foreach (MultiSequenz mseqCurrent in m_oaMultiSequenzArrayList)
        mseqCurrent.Initialize(itfPlugInModule, false);
    }

    //---------------------------------------------------------------------------------
    protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      // This key must match the one read in Deserialize; event handlers and the selection index
      // are not stored.
      oSerInfo.AddValue("MultiSequenzArrayList", m_oaMultiSequenzArrayList);
    }

    //---------------------------------------------------------------------------------
    public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      Serialize(oSerInfo, oStrmContext);
    }
    #endregion methods

    #region ICollection-interface implementation
    //##################################################################################
    //ICollection-interface implementations
    //properties
    public IDevicePlugInModule_SBOX_M PlugInModule
    {
      get
      {
        return m_itfPlugInModule;
      }
    }

    //#########################################################################################
    //events
    //--------------------------------view--------------------------------------------------
    public event EventHandler ListContentChanged
    {
      // Synchronized locks on this instance, so subscribing and unsubscribing from several threads
      // does not lose handlers.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add { m_eventMultiSequenzListChanged += value; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove { m_eventMultiSequenzListChanged -= value; }
    }
    /// <summary>
    /// The event argument is null, so handlers must not read from it.
    /// </summary>
    protected virtual void ListContentChanged_Raise()
    {
      //guards for Multicast events
      if (m_eventMultiSequenzListChanged != null)
        m_eventMultiSequenzListChanged(this, null);
    }

    //#########################################################################################
    //methods
    /// <summary>
    /// Number of entries inside ArrayList
    /// </summary>
    public int Count
    {
      get { return m_oaMultiSequenzArrayList.Count; }
    }


    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public bool IsReadOnly
    {
      get { return m_oaMultiSequenzArrayList.IsReadOnly; }
    }


    /// <summary>
    /// Using the ArrayList List
    /// see IList interface of .Net Class
    /// </summary>
    public MultiSequenz this[int index]
    {
      get { return (MultiSequenz)m_oaMultiSequenzArrayList[index]; }
      set 
      {
        // Assigning the same reference leaves the modified flag and event untouched; the replaced
        // entry is not disposed.
        if (m_oaMultiSequenzArrayList[index] != value)
        {
          m_bModifiedFlag = true;
          m_oaMultiSequenzArrayList[index] = value;
          ListContentChanged_Raise(); //throws event
        }
      }
    }

    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public void RemoveAt(int index)
    {
      //Multisequenz needs to be disposed before removal from ArrayList
      //Dispose-flag will prohibit endless recursive calls
      if (m_oaMultiSequenzArrayList[index] != null)
        if (!((MultiSequenz)m_oaMultiSequenzArrayList[index]).IsDisposed)
          ((MultiSequenz)m_oaMultiSequenzArrayList[index]).Dispose();
      // The entry is disposed before removal, so the caller must not keep using it afterwards.
      m_oaMultiSequenzArrayList.RemoveAt(index);
      m_bModifiedFlag = true;
      ListContentChanged_Raise(); //throws event
      GC.Collect();
    }

    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public void Insert(int index, MultiSequenz value)
    {
      m_oaMultiSequenzArrayList.Insert(index, value);
      m_bModifiedFlag = true;
      ListContentChanged_Raise(); //throws event
    }

    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public void Remove(MultiSequenz value)
    {
      // Only entries already in the list are disposed; an unknown value is left alone and no event
      // is raised.
      if (Contains(value))
      {
        value.Dispose();
        m_oaMultiSequenzArrayList.Remove(value);
        value = null;
        GC.Collect();
        m_bModifiedFlag = true;
        ListContentChanged_Raise(); //throws event
      }
    }

    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public bool Contains(MultiSequenz value)
    {
      return m_oaMultiSequenzArrayList.Contains(value);
    }

    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public void Clear()
    {
      if (m_oaMultiSequenzArrayList != null)
      {
        //The whole ArrayList and its Multisequenzs need to be locked until cleared
        lock (m_oaMultiSequenzArrayList.SyncRoot) 
        {
          int iCount = m_oaMultiSequenzArrayList.Count;
          // Count is read once under the lock; entries that are not MultiSequenz are skipped by
          // the cast but still removed.
          for (int iCounter = 0; iCounter < iCount; iCounter++)
          {
            //Multisequenz needs to be disposed before removal from ArrayList
            //Dispose-flag will prohibit endless recursive calls
            MultiSequenz oMultiSequenz = m_oaMultiSequenzArrayList[iCounter] as MultiSequenz;
            if (oMultiSequenz != null)
              oMultiSequenz.Dispose();
            oMultiSequenz = null;
          }
          m_oaMultiSequenzArrayList.Clear();
          // Clearing marks the list modified and raises the change event even when it was already
          // empty.
          m_bModifiedFlag = true;
          ListContentChanged_Raise(); //throws event
        }
      }
      GC.Collect();
    }

    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public int IndexOf(MultiSequenz value)
    {
      return m_oaMultiSequenzArrayList.IndexOf(value);
    }

    /// <summary>
    /// See IList interface of .Net Class
    /// </summary>
    public int Add(MultiSequenz value)
    {
      m_bModifiedFlag = true;
      int iRet = m_oaMultiSequenzArrayList.Add(value);
      ListContentChanged_Raise(); //throws event
      return iRet;
    }

    /// <summary>
    /// See ICollection interface of .Net Class
    /// </summary>
    public bool IsFixedSize
    {
      get
      {
        return m_oaMultiSequenzArrayList.IsFixedSize;
      }
    }

    /// <summary>
    /// See ICollection interface of .Net Class
    /// </summary>
    public bool IsSynchronized
    {
      get
      {
        return m_oaMultiSequenzArrayList.IsSynchronized;
      }
    }

    /// <summary>
    /// See ICollection interface of .Net Class
    /// </summary>
    public void CopyTo(Array array, int index)
    {
      m_oaMultiSequenzArrayList.CopyTo(array, index);
    }

    /// <summary>
    /// See ICollection interface of .Net Class
    /// </summary>
    public object SyncRoot
    {
      get
      {
        return m_oaMultiSequenzArrayList.SyncRoot;
      }
    }

    /// <summary>
    /// See IEnumerable interface of .Net Class
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return m_oaMultiSequenzArrayList.GetEnumerator();
    }
    #endregion ICollection-interface implementation

    #region ICloneable interface implementation
    /// <summary>
    /// See ICloneable interface of .Net Class
    /// </summary>
    public object Clone()
    {
      // Returns a shallow ArrayList copy of the entries, not a MultiSequenzList; both copies share
      // the same MultiSequenz objects.
      return m_oaMultiSequenzArrayList.Clone();
    }
    #endregion ICloneable interface implementation

    #region additional stuff
    //##################################################################################
    //events
    [NonSerialized]
    private EventHandler m_eventSelectedMultiSequenzChanged;
    /// <summary>
    /// Throws event on selection change
    /// </summary>
    public event EventHandler SelectedMultiSequenzChanged
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add { m_eventSelectedMultiSequenzChanged += value; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove { m_eventSelectedMultiSequenzChanged -= value; }
    }


    /// <summary>
    /// Index of current selected MultiSequenz
    /// -1 indicates no selection
    /// Computes current list index of the currently selected MultiSequenz
    /// </summary>
    public int SelectedMultiSequenzIndex
    {
      get
      {
        // Reading the index clamps it into range: after removals shrink the list it drops to Count
        // - 1, and on an empty list that gives -1, the no-selection value.
        if (m_iSelectedMultiSequenz >= Count)
          m_iSelectedMultiSequenz = this.Count - 1;
        return m_iSelectedMultiSequenz;
      }
      set 
      {
        // Values below -1 or at or past Count are silently ignored rather than thrown, so the old
        // selection stays.
        if (value >= -1 && value < this.Count)
        {
          // The selection event fires only on a real change, so setting the same index twice
          // raises nothing.
          if (m_iSelectedMultiSequenz != value)
          {
            m_iSelectedMultiSequenz = value;
            //throws event for updating tabs
            if (m_eventSelectedMultiSequenzChanged != null)
              m_eventSelectedMultiSequenzChanged(this, null);
          }
        }
      }
    }

    /// <summary>
    /// Currently selected MultiSequenz
    /// </summary>
    public MultiSequenz SelectedMultiSequenz
    {
      get
      {
        if (m_oaMultiSequenzArrayList == null)
          return null;
        //SelectedMultisequenz is located at SelectedMultiSequenzIndex in the arraylist m_oaMultiSequenzArrayList
        if (SelectedMultiSequenzIndex < 0 || SelectedMultiSequenzIndex >= m_oaMultiSequenzArrayList.Count)
          return null;
        return (MultiSequenz)m_oaMultiSequenzArrayList[SelectedMultiSequenzIndex];
      }

      set
      {
        //Finds out which index corresponds to SelectedMultiSequenz and sets it
        if (m_oaMultiSequenzArrayList != null && m_oaMultiSequenzArrayList.Contains(value))
          SelectedMultiSequenzIndex = IndexOf(value);
        else
          if (value == null)
            //No selection / unselect
            SelectedMultiSequenzIndex = -1;
      }
    }

    /// <summary>
    /// Is the DeviceManager of the current selected MultiSequenz
    /// </summary>
    public DeviceManager CurrentDeviceManager
    {
      get
      {
        MultiSequenz mseqCurrent = this.SelectedMultiSequenz;
        if (mseqCurrent != null)
          return mseqCurrent.DeviceManager;
        return null;
      }
    }

    /// <summary>
    /// Forces Dispose() on any MultiSequenz instance 
    /// and calls Clear()
    /// </summary>
    public void ClosePlugIn()
    {
      // Each entry is closed before disposal; Clear then disposes again, which the disposed flag
      // turns into a no-op.
      foreach (MultiSequenz mseqCurrent in m_oaMultiSequenzArrayList)
      {
        mseqCurrent.CloseMultiSequenz();
        mseqCurrent.Dispose();
      }
      Clear();
    }

    /// <summary>
    /// true if a recalculate of the list index properties becomes necessary
    /// </summary>
    public bool ModifiedFlag
    {
      get
      {
        bool blRet = false;
        // Any modified child makes the list modified too, and the getter copies that into the
        // list's own flag, so it stays set after the child flag is cleared.
        foreach (MultiSequenz mseqCurrent in m_oaMultiSequenzArrayList)
          if (mseqCurrent.ModifiedFlag)
            blRet = true;
        if (blRet)
          m_bModifiedFlag = true;

        return m_bModifiedFlag;

      }
      // Setting the flag propagates to every MultiSequenz, so setting false is the way to clear
      // the whole tree after a save.
      set 
      {
        if (!(m_bModifiedFlag == value))
          m_bModifiedFlag = value;
        foreach (MultiSequenz mseqCurrent in m_oaMultiSequenzArrayList)
          mseqCurrent.ModifiedFlag = value;
      }
    }
    #endregion additional stuff
  }
}
