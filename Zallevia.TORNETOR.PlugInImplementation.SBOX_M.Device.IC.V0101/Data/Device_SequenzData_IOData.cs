/*
 * Holds one integer I/O value of a device sequence. It is keyed by a ushort ID and a byte
 * sub-index, and also carries a name, an optional back-reference to the owning I/O list and a
 * ValueChanged event. The list reference comes from the first constructor or from Initialize, and
 * Dispose drops it. Clone, serialization and CompareTo work only on ID, sub-index, value and name.
 * Setting Value raises ValueChanged only when the stored integer actually changes.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Data
{
  #region Device_IOData
  [Serializable]
  public class Device_SequenzData_IOData : ISequenzData_IOData, IDisposable, ICloneable, ISerializable, IDevice_Parameter, IDevice_Parameter_ID
  {
    #region Member

    /// <summary>
    /// Set once by Dispose; after that Dispose returns at once, including the call made by the
    /// finalizer.
    /// </summary>
    protected bool m_bIsDisposed = false;

    /// <summary>
    /// Stored and returned as is; nothing in this class sets it, and it is neither cloned nor
    /// serialized.
    /// </summary>
    private bool m_bModifiedFlag = false;
    protected ushort m_ID = 0;
    protected byte m_bSubIndex = 0;
    protected int m_iValue = 0;
    protected string m_strName = "";

    /// <summary>
    /// Back-reference to the list that owns this entry. It is null after the four-argument
    /// constructor, after Clone and after Dispose, until Initialize is called again.
    /// </summary>
    private ISequenzData_IOList m_oISequenzData_IOList = null;

    #endregion Member

    #region Konstruktoren/Destruktoren

    public Device_SequenzData_IOData()
    {
    }

    /// <summary>
    /// The formatter uses this constructor to deserialize. The false result of Deserialize for
    /// missing entries is ignored here, so such an object simply carries default values.
    /// </summary>
    protected Device_SequenzData_IOData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      Deserialize(oSerInfo, oStrmContext);
    }

    public Device_SequenzData_IOData(ISequenzData_IOList itfSequenzData_IOList, ushort ID, byte bSubIndex, int iValue, string strName)
    {
      m_oISequenzData_IOList = itfSequenzData_IOList;
      m_ID = ID;
      m_bSubIndex = bSubIndex;
      m_iValue = iValue;
      m_strName = strName;
    }

    public Device_SequenzData_IOData(ushort ID, byte bSubIndex, int iValue, string strName)
    {
      m_oISequenzData_IOList = null;
      m_ID = ID;
      m_bSubIndex = bSubIndex;
      m_iValue = iValue;
      m_strName = strName;
    }

    ~Device_SequenzData_IOData()
    {
      Dispose();
    }

    #endregion Konstruktoren/Destruktoren

    #region IDisposable

    public bool IsDisposed()
    {
      return m_bIsDisposed;
    }

    public void Dispose()
    {
      if (m_bIsDisposed)
        return;
      m_bIsDisposed = true;

      // Only the list reference is released; the value, name and event subscribers stay in place.
      m_oISequenzData_IOList = null;
    }

    #endregion IDisposable

    #region ICloneable

    public object Clone()
    {
      // The copy has no list reference, a cleared modified flag and no ValueChanged subscribers;
      // Initialize can attach a list to it.
      return new Device_SequenzData_IOData(this.m_ID, this.m_bSubIndex, this.m_iValue, this.m_strName);
    }

    #endregion ICloneable

    #region ISerializable

    public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      Serialize(oSerInfo, oStrmContext);
    }

    /// <summary>
    /// Writes the four entries under the names Deserialize reads back; the modified flag and the
    /// list are not stored.
    /// </summary>
    protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      oSerInfo.AddValue("ID", m_ID);
      oSerInfo.AddValue("SubIndex", m_bSubIndex);
      oSerInfo.AddValue("Value", m_iValue);
      oSerInfo.AddValue("Name", m_strName);
    }

    protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
    {
      // Each entry is read in its own try block. One missing or mistyped entry resets only that
      // field to its default (0 or an empty string) and makes the result false, while the other
      // entries still load.
      bool bReturn = true;
      try
      {
        m_ID = (ushort)oSerInfo.GetUInt16("ID");
      }
      catch (SerializationException ex)
      {
        System.Diagnostics.Trace.WriteLine(ex.ToString());
        m_ID = 0;
        bReturn = false;
      }
      try
      {
        m_bSubIndex = oSerInfo.GetByte("SubIndex");
      }
      catch (SerializationException ex)
      {
        System.Diagnostics.Trace.WriteLine(ex.ToString());
        m_bSubIndex = 00;
        bReturn = false;
      }
      try
      {
        m_iValue = oSerInfo.GetInt32("Value");
      }
      catch (SerializationException ex)
      {
        System.Diagnostics.Trace.WriteLine(ex.ToString());
        m_iValue = 0;
        bReturn = false;
      }
      try
      {
        m_strName = oSerInfo.GetString("Name");
      }
      catch(SerializationException ex)
      {
        System.Diagnostics.Trace.WriteLine(ex.ToString());
        m_strName = "";
        bReturn = false;
      }

      return bReturn;
    }

    #endregion ISerializable

    #region ISequenzData_IOData

    public bool Initialize(ISequenzData_IOList itfSequenzData_IOList)
    {
      m_oISequenzData_IOList = itfSequenzData_IOList;
      return true;
    }

    public bool ModifiedFlag
    {
      get
      {
        return m_bModifiedFlag;
      }
      set
      {
        m_bModifiedFlag = value;
      }
    }

    public ISequenzData_IOList SequenzData_IOList
    {
      get
      {
        return m_oISequenzData_IOList;
      }
    }

    #endregion ISequenzData_IOData

    #region ISequenzData

    public ushort ID
    {
      get
      {
        return m_ID;
      }
      set
      {
        m_ID = value;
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
        m_bSubIndex = value;
      }
    }

    public Type UsedType
    {
      get
      {
        // m_iValue is an int, so this is always typeof(int).
        return m_iValue.GetType();
      }
    }

    private System.EventHandler m_evValueChanged;

    public event EventHandler ValueChanged
    {
      // Synchronized accessors lock on this instance, so adding and removing handlers from several
      // threads do not lose updates.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_evValueChanged += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_evValueChanged -= value;
      }
    }

    public virtual void ValueChanged_Raise(object sender, EventArgs e)
    {
      if (m_evValueChanged != null)
        m_evValueChanged(sender, e);
    }

    public ValueType Value
    {
      get
      {
        // Boxes the int, so callers must unbox the result as int.
        return (ValueType)m_iValue;
      }
      set
      {
        int iOldValue = m_iValue;
        // The cast unboxes, so the assigned value must be a boxed int. A boxed short or long makes
        // it throw InvalidCastException and leaves the old value in place.
        m_iValue = (int)value;
        // An equal value raises nothing; on a change, subscribers get this instance as sender and
        // null event arguments.
        if (iOldValue != m_iValue)
          ValueChanged_Raise(this, null);
      }
    }

    public string Name
    {
      get
      {
        return m_strName;
      }
      set
      {
        m_strName = value;
      }
    }

    #endregion ISequenzData

    /// <summary>
    /// Orders by ID, then sub-index, in the reversed direction of Device_Parameter_ID.CompareTo.
    /// </summary>
    public int CompareTo(object obj)
    {
      IDevice_Parameter_ID itfParaID = obj as IDevice_Parameter_ID;
      if (itfParaID == null)
        throw new System.ArgumentException("Object has no IDevice_Parameter_ID");
      // The ushort operands are promoted to int, so the difference cannot overflow; for example,
      // ID 5 compared with another ID 3 gives 3 - 5 = -2.
      if (m_ID != itfParaID.ID)
        return (itfParaID.ID - m_ID);
      // Entries with the same ID are ordered by the byte sub-index in the same way, and equal ID
      // and sub-index give 0.
      return (itfParaID.SubIndex - m_bSubIndex);
    }
  }
  #endregion Device_IOData
} // namespace 
