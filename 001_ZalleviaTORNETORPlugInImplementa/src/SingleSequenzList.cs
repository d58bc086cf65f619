using System;
using System.Collections;
using System.Runtime.Serialization;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{


  #region CLASS SingleSequenz List

  //***********************************************************************************
  /// <summary>
  ///  Implementaion of SingleSequenz - List
  ///  This is a helper class for accessing member fields of class MultiSequenz
  /// </summary>
  ///************************************************************************************
  [Serializable()]
  public class SingleSequenzList : System.Runtime.Serialization.ISerializable,
                                                         System.Collections.ICollection,
                                                         System.Collections.IEnumerable,
                                                         System.IDisposable
  {
    /// <summary>
    /// Ctor without initialization
    /// </summary>
    public SingleSequenzList(MultiSequenz oMultiSequenz)
    {
      if (oMultiSequenz == null)
        throw new ArgumentNullException("MultiSequenz oMultiSequenz",
                                        "SingleSequenzList(): Contructor was called with null reference");

      m_oMultiSequenz = oMultiSequenz;
      m_oaArrayList = new System.Collections.ArrayList();
    }


    /// <summary>
    /// Ctor for deserialization
    /// </summary>
    protected SingleSequenzList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      m_oMultiSequenz = null;
      m_oaArrayList = new System.Collections.ArrayList();
      // The parent reference is not part of the serialized data; Initialize must be called after
      // deserialization to restore it and to hand this list to every sequence.
      Deserialize(oSerInfo, oStrmContext);
    }


    /// <summary>
    /// Ctor without initialization, default
    /// </summary>
    protected SingleSequenzList()
    {
      m_oMultiSequenz = null;
      m_oaArrayList = new System.Collections.ArrayList();
    }


    /// <summary>
    /// Dtor
    /// </summary>
    ~SingleSequenzList()
    {
      // Other managed objects may already be finalized here, so held sequences and subscribers
      // are not touched; only this instance is marked as disposed.
      m_bIsDisposed = true;
      m_oaArrayList = null;
      m_oMultiSequenz = null;
    }


    //helper var for dispose direct or through destructor:
    protected Boolean m_bIsDisposed = false;

    /// <summary>
    /// read only indicator if object was disposed
    /// </summary>
    public bool IsDisposed
    {
      get
      {
        return m_bIsDisposed;
      }
    }


    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      if (m_bIsDisposed)
        return;

      m_bIsDisposed = true;
      // Clear runs after the disposed mark is set, so it still disposes every held sequence, sets
      // the modified flag and raises ListContentChanged once more before the subscribers are
      // detached below.
      Clear();

      //decouple all event subscribers
      EventHandler oCurrentEvHB; 
      if (ListContentChanged != null)
      {
        Delegate[] ao_evDelegate_Dispose = ListContentChanged.GetInvocationList();
        // Iterates a snapshot of the invocation list, so removing handlers inside the loop does
        // not disturb the iteration.
        for (int i = 0; i < ao_evDelegate_Dispose.Length; i++)
        {
          oCurrentEvHB = (EventHandler)ao_evDelegate_Dispose[i];
          ListContentChanged -= oCurrentEvHB;
        }
        ListContentChanged = null;
      }

      m_oMultiSequenz = null;
    }


    /// <summary>
    /// Serialization method. Mandatory interface method. Called by die .NET framework
    /// </summary>
    public virtual void GetObjectData(SerializationInfo oSerInfo,
                                      StreamingContext oStrmContext)
    {
      Serialize(oSerInfo, oStrmContext);
    }


    /// <summary>
    /// Serialization method. Serializes data
    /// </summary>
    protected void Serialize(SerializationInfo oSerInfo,
                                      StreamingContext oStrmContext)
    {
      oSerInfo.AddValue("SingleSequenceArrayList", m_oaArrayList);
    }


    /// <summary>
    /// Deserialization method.Deserializes data.
    /// </summary>
    protected Boolean Deserialize(SerializationInfo oSerInfo,
                                      StreamingContext oStrmContext)
    {
      Boolean bOK = true;

      try
      {
        m_oaArrayList = (System.Collections.ArrayList)oSerInfo.GetValue("SingleSequenceArrayList",
                                                                          typeof(System.Collections.ArrayList));
      }
      catch (SerializationException oEx)
      {
        System.Diagnostics.Trace.WriteLine(oEx.ToString());
        // On a missing or unreadable entry the list is restored empty instead of failing
        // construction; the returned false is the only sign of this.
        m_oaArrayList = new System.Collections.ArrayList();
        bOK = false;
      }

      return bOK;
    }


    /// <summary>
    /// Clone clones this instance of SingleSequenceList
    /// </summary>
    public object Clone()
    {
      // Uses the parameterless constructor, so the clone has no parent MultiSequenz until
      // Initialize is called on it.
      SingleSequenzList oResultSegment = new SingleSequenzList();

      for (int i = 0; i < Count; i++)
        oResultSegment.Add((SingleSequenz)this[i].Clone());

      return oResultSegment;
    }


    /// <summary>
    /// Initialize initializes the list of SingleSequenz
    /// </summary>
    public void Initialize(MultiSequenz oMultiSequenz)
    {
      if (oMultiSequenz == null)
        throw new ArgumentNullException("MultiSequenz oMultiSequenz",
                                        "SingleSequenzList(): Initialize was called with null reference");

      m_oMultiSequenz = oMultiSequenz;
      // Every held sequence is given this list, so call this after items are added or after
      // deserialization.
      for (int i = 0; i < Count; i++)
        this[i].Initialize(this);
    }


    /// <summary>
    /// Indicates if the index was changed in any single sequence of 
    /// the MultiSequence
    /// </summary>
    public bool ModifiedFlag
    {
      get
      { 
        //if any SingleSequenz.ModifiedFlag is true
        // => this.m_bModifiedFlag returns true

         Boolean bModifiedFlagTemp = false;

         foreach (SingleSequenz oCurrentSingleSeq in this.m_oaArrayList)
         {
           if (oCurrentSingleSeq.ModifiedFlag)
           {
             bModifiedFlagTemp = true;
           }
         }

         if (bModifiedFlagTemp)
         {
           this.m_bModifiedFlag = true;
         }

        // The flag is sticky: once any held sequence reports modified, this list's own flag is set
        // and stays set after that sequence's flag clears, until the setter resets it.
        return this.m_bModifiedFlag; 
      }
      
      set 
      { 
        m_bModifiedFlag = value;

        //iterate all single sequenzes
        foreach (SingleSequenz oCurrentSingleSeq in this.m_oaArrayList)
        {
          // Setting the flag pushes the same value to every held sequence, so false is the way to
          // reset the whole tree after a save.
          oCurrentSingleSeq.ModifiedFlag = value;
        }
      }
    }


    // event
    public event System.EventHandler ListContentChanged;


    /// <summary>
    /// ListContentChanged_Raise() event :  
    /// </summary>
    protected virtual void ListContentChanged_Raise()
    {
      if (ListContentChanged != null)
      {
        // Raised with null event arguments; handlers must not rely on the EventArgs parameter.
        ListContentChanged(this, null);
      }
    }


    private bool m_bModifiedFlag = false;       // Modified-Flag 


    /// <summary>
    ///  Anzahl der SingleSequenzs
    /// </summary>
    public int Count
    {
      get
      {
        // Guards against a null list, which only happens after finalization.
        if (m_oaArrayList == null)
          return 0;
        else
          return m_oaArrayList.Count;
      }
    }

    /// <summary>
    ///  True if SingleSequenzs list is readonly
    /// </summary>
    public bool IsReadOnly
    {
      get { return m_oaArrayList.IsReadOnly; }
    }


    private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz m_oMultiSequenz;


    private System.Collections.ArrayList m_oaArrayList = null;    // Array-List


    /// <summary>
    /// Element-Zugriff(Get/Set-Methode) 
    /// </summary>
    public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz this[int index]
    {
      get
      {
        return (SingleSequenz)m_oaArrayList[index];
      }
      set
      {
        // Compares by reference; assigning the same instance changes nothing and raises no event,
        // and the replaced sequence is not disposed.
        if (m_oaArrayList[index] != value)
        {
          m_bModifiedFlag = true;
          m_oaArrayList[index] = value;
          ListContentChanged_Raise();
        }
      }
    }


    /// <summary>
    /// Loeschen Element an gegebenem Index
    /// </summary>
    /// 
    public void RemoveAt(int index)
    {
      ((SingleSequenz)m_oaArrayList[index]).Dispose();
      // The sequence is disposed before it is taken out of the list, so the caller must not use it
      // afterwards.
      m_oaArrayList.RemoveAt(index);
      m_bModifiedFlag = true;
      ListContentChanged_Raise();
    }


    /// <summary>
    /// Einfuegen Element an gegebenem Index
    /// </summary>
    /// 
    public void Insert(int index, SingleSequenz value)
    {
      // Inserted sequences are not disposed or initialized here; the list owns them from now on
      // and disposes them on Remove, RemoveAt or Clear.
      m_oaArrayList.Insert(index, value);
      m_bModifiedFlag = true;
      ListContentChanged_Raise();
    }


    /// <summary>
    /// Entfernen Element
    /// </summary>
    /// 
    public void Remove(SingleSequenz value)
    {
      if (value != null)
      {
        // Disposed even if it is not held in this list; passing null does nothing and raises no
        // event.
        value.Dispose();
        m_oaArrayList.Remove(value);
        m_bModifiedFlag = true;
        ListContentChanged_Raise();
      }
    }


    /// <summary>
    /// referenz auf gegebenes Element
    /// </summary>
    public bool Contains(object value)
    {
      return m_oaArrayList.Contains(value);
    }


    /// <summary>
    /// Entfernen Elemente
    /// </summary>
    /// 
    public void Clear()
    {
      if (m_oaArrayList != null)
      {
        int nSize;
        SingleSequenz oSingleSeq;

        // Disposing and clearing happen under SyncRoot, and ListContentChanged is raised while the
        // lock is still held.
        lock(m_oaArrayList.SyncRoot)
        {
          nSize = m_oaArrayList.Count;
          for (int i = 0; i < nSize; i++)
          {
            oSingleSeq = m_oaArrayList[i] as SingleSequenz;
            if (oSingleSeq != null)
              oSingleSeq.Dispose();
            oSingleSeq = null;
          }

          m_oaArrayList.Clear();
          // Clearing an already empty list still marks it modified and raises the event.
          m_bModifiedFlag = true;
          ListContentChanged_Raise();
        }
      }
    }


    /// <summary>
    /// Index eines gegebenen Elements
    /// </summary>
    public int IndexOf(SingleSequenz value)
    {
      return m_oaArrayList.IndexOf(value);
    }


    /// <summary>
    /// Hinzufuegen Element
    /// </summary>
    public int Add(SingleSequenz value)
    {
      // The flag is set before the add, so it stays set even if the add throws.
      m_bModifiedFlag = true;
      int nIndex = m_oaArrayList.Add(value);
      ListContentChanged_Raise();
      return nIndex;
    }


    /// <summary>
    ///  True if SingleSequenzs list is fixed size
    /// </summary>
    public bool IsFixedSize
    {
      get { return m_oaArrayList.IsFixedSize; }
    }


    /// <summary>
    ///  True if SingleSequenzs list has Synch.- access
    /// </summary>
    public bool IsSynchronized
    {
      get { return m_oaArrayList.IsSynchronized; }
    }


    /// <summary>
    /// collection to an array
    /// </summary>
    public void CopyTo(Array array, int index)
    {
      m_oaArrayList.CopyTo(array, index);
    }


    /// <summary>
    /// Synch.- Item
    /// </summary>
    public object SyncRoot
    {
      get
      {
        return m_oaArrayList.SyncRoot;
      }
    }


    /// <summary>
    /// GetEnumerator. Mandatory interface-method for Collections
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
      return m_oaArrayList.GetEnumerator();
    }


    /// <summary>
    /// Reference to parent MultiSequenz
    /// </summary>
    public MultiSequenz MultiSequenz
    {
      get
      {
        return m_oMultiSequenz;
      }
    }

  }
  #endregion CLASS SingleSequenz List

}
