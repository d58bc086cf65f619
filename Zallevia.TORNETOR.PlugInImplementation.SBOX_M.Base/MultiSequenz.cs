/*
 * Holds a set of single recordings (sequences) with their device manager, drives recording across
 * all their devices, and keeps a playback window (start, stop, marker, current time) over the
 * recorded data. Recording runs InitializeRecord, then StartRecord, then StopRecord or
 * DownloadRecord. InitializeRecord and StartRecord call AbortRecord to roll back on failure, and
 * each of these steps loops over the sequences and calls their device. Playback bounds are clamped
 * against the earliest and latest data times found across all sequences, and most setters set the
 * modified flag and raise DataChanged. The sequence list and device manager are parented to this
 * object by the constructors or by Initialize, which must be called again after deserialization to
 * attach the plug-in module.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
  using System;
  using System.Diagnostics;
  using System.Net;
  using System.Runtime.Serialization;

  using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
  using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


  /// <summary>
  /// MultiSequenzen sind eine Sammlung von Einzelaufnahmen (Sequenzen).
  /// </summary>
  [Serializable()]
  public class MultiSequenz : ISerializable, ICloneable
  {
    #region Member-Variablen

    /// <summary>
    /// Disposed-Flag
    /// </summary>
    protected bool m_bIsDisposed;

    /// <summary>
    /// Parent module, used for translation at construction and exposed through PlugInModule. It
    /// stays null after the serialization constructor until Initialize is called, and it is null
    /// again after Dispose.
    /// </summary>
    private IDevicePlugInModule_SBOX_M m_itfPlugInModule;
    /// <summary>
    /// Owned list of sequences that every record, time and notification method walks. Methods that
    /// find it null, as after Dispose, return a default result instead of working on it.
    /// </summary>
    private SingleSequenzList m_oaSingleSequenzList;
    /// <summary>
    /// Device manager that receives each sequence's device when the whole set is closed or deleted.
    /// It is serialized together with the list.
    /// </summary>
    private DeviceManager m_oDeviceManager;
    /// <summary>
    /// Playback control reference kept only for callers. It is never serialized, and Clone sets it
    /// to null on the copy.
    /// </summary>
    private System.Windows.Forms.Control m_oPlay_ManagerCtrl;

    /// <summary>
    /// Aufnahmeflag
    /// </summary>
    protected bool m_bIsRecordingFlag;

    /// <summary>
    /// Set by every setter that actually changes a value. The ModifiedFlag getter also merges in
    /// the list's own flag, so once set it stays set until ModifiedFlag is assigned false.
    /// </summary>
    private bool m_bModifiedFlag;
    private string m_strMultiSequenzName = "";
    private string m_strMultiSequenzRemark = "";
    /// <summary>
    /// The playback times start at zero ticks until they are set, deserialized or reset by
    /// Initialize.
    /// </summary>
    private System.DateTime m_oPlay_CurrentTime = new System.DateTime( 0 );
    private System.DateTime m_oPlay_StartTime = new System.DateTime( 0 );
    private System.DateTime m_oPlay_StopTime = new System.DateTime( 0 );
    private System.DateTime m_oPlay_MarkerTime = new System.DateTime( 0 );
    /// <summary>
    /// Default speed-shift step of 5000 ticks. Initialize restores the same value, and Deserialize
    /// uses it when the entry is missing.
    /// </summary>
    private System.TimeSpan m_oPlay_SpeedShift_TimeSpan = new TimeSpan( 5000L );
    /// <summary>
    /// -1 means no sequence is selected; the property forces any out-of-range index back to -1.
    /// </summary>
    private int m_iPlay_SelectedSingleSequenzIndex = -1;

    #endregion

    #region Konstruktoren, Destruktoren, IDisposable-Member

    /// <summary>
    /// 
    /// </summary>
    /// <param name="itfPlugInModule">Verweis auf übergeordnetes Modul</param>
    public MultiSequenz( IDevicePlugInModule_SBOX_M itfPlugInModule )
    {
      // Null is rejected up front because the constructor calls Translate on the module a few
      // lines later.
      if( itfPlugInModule == null )
      {
        throw new System.ArgumentNullException( "IDevicePlugInModule_SBOX_M itfPlugInModule", "MultiSequenz(): Contructor was called with null reference");
      }

      m_itfPlugInModule     = itfPlugInModule;
      // Both helpers receive this object as their parent when they are created.
      m_oaSingleSequenzList = new SingleSequenzList( this );
      m_oDeviceManager      = new DeviceManager( this );
      m_oPlay_ManagerCtrl   = null;

      // The default display name comes from the module's translation lookup, which is given a
      // fallback text.
      m_strMultiSequenzName = m_itfPlugInModule.Translate( "CommonTitle.NoName", "unbenannt");
      m_strMultiSequenzRemark = "";
    }



    /// <summary>
    /// 
    /// </summary>
    /// <param name="itfPlugInModule"></param>
    /// <param name="oaSingleSequenzList"></param>
    /// <param name="oDeviceManager"></param>
    public MultiSequenz( IDevicePlugInModule_SBOX_M itfPlugInModule, SingleSequenzList oaSingleSequenzList, DeviceManager oDeviceManager )
    {
      // Only the module is checked. The list and manager are dereferenced right away, so both must
      // be non-null as well.
      if( itfPlugInModule == null )
      {
        throw new System.ArgumentNullException( "IDevicePlugInModule_SBOX_M itfPlugInModule", "MultiSequenz(): Contructor was called with null reference");
      }

      m_itfPlugInModule          = itfPlugInModule;
      m_oaSingleSequenzList      = oaSingleSequenzList;
      // Re-parents the passed list to this instance. Clone relies on this because it passes
      // freshly cloned list and manager objects.
      m_oaSingleSequenzList.Initialize( this );
      m_oDeviceManager           = oDeviceManager;
      m_oDeviceManager.Initialize( this );
      m_oPlay_ManagerCtrl        = null;

      m_strMultiSequenzName = m_itfPlugInModule.Translate( "CommonTitle.NoName", "unbenannt");
      m_strMultiSequenzRemark = "";
    }



    /// <summary>
    /// Serialisierungskonstrukor
    /// </summary>
    protected MultiSequenz( SerializationInfo oSerInfo, StreamingContext oStrmContext )
    {
      // The module is not part of the serialized data, so it stays null here. Callers must call
      // Initialize afterwards to attach it and to re-parent the deserialized list and manager.
      m_itfPlugInModule = null;

      // Missing entries fall back to defaults inside Deserialize, and this constructor discards
      // its success flag.
      this.Deserialize( oSerInfo, oStrmContext );
    }



    /// <summary>
    /// Destruktor
    /// </summary>
    ~MultiSequenz()
    {
      // The finalizer runs the same teardown as an explicit Dispose. If Dispose already ran, it
      // returns at once and the references below are simply nulled again.
      this.Dispose();
      m_oDeviceManager = null;
      m_oaSingleSequenzList = null;
      m_itfPlugInModule = null;
    }



    /// <summary>
    /// Disposed-Flag.
    /// </summary>
    public bool IsDisposed
    {
      get
      { 
        return  m_bIsDisposed;
      }
    }



    /// <summary>
    /// Dispose-Methode
    /// </summary>
    public void Dispose()
    {
      // Repeated calls return immediately because the flag is set before any cleanup starts.
      if( m_bIsDisposed )
        return;
      
      m_bIsDisposed = true;
      
      // The child objects are disposed first; after that the event handlers are removed and the
      // references cleared.
      if( m_oaSingleSequenzList != null )
      {
        m_oaSingleSequenzList.Dispose();
      }
      if( m_oDeviceManager != null )
      {
        m_oDeviceManager.Dispose();
      }
      // Each handler is removed one by one from a snapshot of the invocation list, and then the
      // field is nulled, so this object keeps no reference to any subscriber.
      if( DataChanged != null )
      {
        Delegate[] delegateList = DataChanged.GetInvocationList();
        foreach( Delegate d in delegateList )
        {
          EventHandler handler = (EventHandler)d;
          DataChanged -= handler;
        }
        DataChanged = null;
      }
      // The same removal pattern is applied to the live-data, record-data and recording-state
      // events in turn.
      if( DisplayLiveData != null )
      {
        Delegate[] delegateList = DisplayLiveData.GetInvocationList();
        foreach( Delegate d in delegateList )
        {
          DisplayData handler = (DisplayData)d;
          DisplayLiveData -= handler;
        }
        DisplayLiveData = null;
      }
      if( DisplayRecordData != null )
      {
        Delegate[] delegateList = DisplayRecordData.GetInvocationList();
        foreach( Delegate d in delegateList )
        {
          DisplayData handler = (DisplayData)d;
          DisplayRecordData -= handler;
        }
        DisplayRecordData = null;
      }
      if( RecordingStateChanged != null )
      {
        Delegate[] delegateList = RecordingStateChanged.GetInvocationList();
        foreach( Delegate d in delegateList )
        {
          EventHandler handler = (EventHandler)d;
          RecordingStateChanged -= handler;
        }
        RecordingStateChanged = null;
      }
      // From here on, methods that check for a null list return early with their default results.
      m_itfPlugInModule = null;
      m_oaSingleSequenzList = null;
      m_oDeviceManager = null;
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Objekt serialisieren.
    /// </summary>
    public virtual void GetObjectData( SerializationInfo oSerInfo, StreamingContext oStrmContext )
    {
      // Overridable entry point for the formatter; the actual field writes are in Serialize.
      Serialize( oSerInfo, oStrmContext );
    }



    /// <summary>
    /// Objekt serialisieren.
    /// </summary>
    protected void Serialize( SerializationInfo oSerInfo, StreamingContext oStrmContext )
    {
      // These entry names must match the names read in Deserialize exactly; a renamed key makes
      // that field fall back to its default on load. The module and the playback control are not
      // written.
      oSerInfo.AddValue( "MultiSequenzName",              m_strMultiSequenzName );
      oSerInfo.AddValue( "MultiSequenzRemark",            m_strMultiSequenzRemark );
      // The manager and list are stored as object graphs, so the formatter must be able to
      // serialize both types.
      oSerInfo.AddValue( "DeviceManager",                 m_oDeviceManager );
      oSerInfo.AddValue( "SingleSequenzList",             m_oaSingleSequenzList ); 
      oSerInfo.AddValue( "Play_SelectedSingleSequenzIndex",     m_iPlay_SelectedSingleSequenzIndex );
      oSerInfo.AddValue( "Play_StartTime",                      m_oPlay_StartTime ); 
      oSerInfo.AddValue( "Play_StopTime",                       m_oPlay_StopTime ); 
      oSerInfo.AddValue( "Play_MarkerTime",                     m_oPlay_MarkerTime ); 
      oSerInfo.AddValue( "Play_CurrentTime",                    m_oPlay_CurrentTime );
      oSerInfo.AddValue( "Play_SpeedShift_TimeSpan",            m_oPlay_SpeedShift_TimeSpan );
    }



    /// <summary>
    /// Objekt deserialisieren.
    /// </summary>
    protected bool Deserialize( SerializationInfo oSerInfo, StreamingContext oStrmContext )
    {
      // Starts true and is cleared by any missing or unreadable entry. Each field is read in its
      // own try block, so one failure does not stop the remaining fields from loading.
      bool bIsOK = true;

      try
      {
        m_strMultiSequenzName = oSerInfo.GetString( "MultiSequenzName" );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        m_strMultiSequenzName = "unbenannt";
        bIsOK = false;
      }
      try
      {
        m_strMultiSequenzRemark = oSerInfo.GetString( "MultiSequenzRemark" );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        m_strMultiSequenzRemark = "";
        bIsOK = false;
      }
      try
      {
        // The manager and list are restored before the times because the time fallbacks below
        // query the list through GetRecordData_MinTime and GetRecordData_MaxTime.
        m_oDeviceManager = (DeviceManager)oSerInfo.GetValue( "DeviceManager", typeof(DeviceManager) );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        // A replacement is created with this object as parent, whereas objects restored from the
        // stream are parented later through Initialize.
        m_oDeviceManager = new DeviceManager( this );
        bIsOK = false;
      }
      try
      {
        m_oaSingleSequenzList = (SingleSequenzList)oSerInfo.GetValue( "SingleSequenzList", typeof(SingleSequenzList) );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        m_oaSingleSequenzList = new SingleSequenzList( this );
        bIsOK = false;
      }
      try
      {
        m_iPlay_SelectedSingleSequenzIndex = oSerInfo.GetInt32( "Play_SelectedSingleSequenzIndex" );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        m_iPlay_SelectedSingleSequenzIndex = -1;
        bIsOK = false;
      }
      try
      {
        m_oPlay_StartTime = (System.DateTime)oSerInfo.GetValue( "Play_StartTime", typeof(System.DateTime) );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        // A missing start time falls back to the earliest data time across all sequences, or to
        // DateTime.MinValue when no sequence has data.
        m_oPlay_StartTime = GetRecordData_MinTime();
        bIsOK = false;
      }
      try
      {
        m_oPlay_StopTime = (System.DateTime)oSerInfo.GetValue( "Play_StopTime", typeof(System.DateTime) );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        // A missing stop time falls back to the latest data time, or to DateTime.MaxValue when no
        // sequence has data.
        m_oPlay_StopTime = GetRecordData_MaxTime();
        bIsOK = false;
      }
      try
      {
        m_oPlay_MarkerTime = (System.DateTime)oSerInfo.GetValue( "Play_MarkerTime", typeof(System.DateTime) );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        m_oPlay_MarkerTime = GetRecordData_MinTime();
        bIsOK = false;
      }
      try
      {
        m_oPlay_CurrentTime = (System.DateTime)oSerInfo.GetValue( "Play_CurrentTime", typeof(System.DateTime) );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        // Falls back to the start time, which is why the start entry has to be read before this
        // one.
        m_oPlay_CurrentTime = m_oPlay_StartTime;
        bIsOK = false;
      }
      try
      {
        m_oPlay_SpeedShift_TimeSpan = (TimeSpan)oSerInfo.GetValue( "Play_SpeedShift_TimeSpan", typeof(TimeSpan) );
      }
      catch( SerializationException ex )
      {
        Trace.WriteLine( ex.ToString() );
        m_oPlay_SpeedShift_TimeSpan = new TimeSpan( 5000L );
        bIsOK = false;
      }
      // True only if every entry was found.
      return  bIsOK;
    }

    #endregion

    #region MultiSequenz Konfigurationsdaten

    /// <summary>
    /// Initialisierungsmethode
    /// </summary>
    /// <param name="itfPlugInModule">PlugInModul</param>
    /// <param name="bIsActiveMultiSequenz">
    ///  true bedeutet: die Initialisierung erfolgt nach einer Neuanlegung einer MultiSequenz
    ///  false bedeutet:die Initialisierung erfolgt nach einer Deserialisierung
    /// </param>
    public void Initialize( IDevicePlugInModule_SBOX_M itfPlugInModule, bool bIsActiveMultiSequenz )
    {
      if( itfPlugInModule == null )
      {
        throw new System.ArgumentNullException( "IDevicePlugInModule_SBOX_M itfPlugInModule", "MultiSequenz(): Initialize was called with null reference");
      }

      // The module is always attached. With true, the playback times, speed step, name and remark
      // are reset as well; with false, the deserialized values are kept. The selected index and
      // the recorded data are left as they are in both cases.
      m_itfPlugInModule = itfPlugInModule;
      if( bIsActiveMultiSequenz )
      {
        m_oPlay_SpeedShift_TimeSpan = new TimeSpan( 5000L );
        m_oPlay_CurrentTime   = new System.DateTime( 0 );
        m_oPlay_StartTime     = new System.DateTime( 0 );
        m_oPlay_StopTime      = new System.DateTime( 0 );
        m_oPlay_MarkerTime    = new System.DateTime( 0 );
        // The name is reset to an empty string, not to the translated default that the
        // constructors use.
        m_strMultiSequenzName = "";
        m_strMultiSequenzRemark = "";
      }
      // Re-parents the manager and list to this instance, which deserialized objects need. Either
      // step is skipped when that object is null.
      if( m_oDeviceManager != null )
      {
        m_oDeviceManager.Initialize( this );
      }

      if( m_oaSingleSequenzList != null )
      {
        m_oaSingleSequenzList.Initialize( this );
      }
    }



    /// <summary>
    /// PlugInModul
    /// </summary>
    public IDevicePlugInModule_SBOX_M PlugInModule
    {
      get
      {
        return  m_itfPlugInModule;
      }
    }

    #endregion

    #region DataChanged - Event

    /// <summary>
    /// Event
    /// </summary>
    public event System.EventHandler DataChanged;



    /// <summary>
    /// Event auslösen
    /// </summary>
    protected void DataChanged_Raise()
    {
      // Raised with null event arguments, so subscribers must not rely on them.
      if( this.DataChanged != null )
      {
        this.DataChanged( this, null );
      }
    }

    #endregion

    /// <summary>
    /// Name der MultiSequenz
    /// </summary>
    public string MultiSequenzName
    {
      get
      {
        return  m_strMultiSequenzName;
      }
      set
      {
        // Assigning the same value does nothing: the modified flag is not set and no event is
        // raised.
        if( m_strMultiSequenzName != value )
        {
          m_bModifiedFlag = true;
          m_strMultiSequenzName = value;
          DataChanged_Raise();
        }
      }
    }



    /// <summary>
    /// Bemerkung zur MultiSequenz
    /// </summary>
    public string MultiSequenzRemark
    {
      get
      {
        return  m_strMultiSequenzRemark;
      }
      set
      {
        if( m_strMultiSequenzRemark != value )
        {
          m_bModifiedFlag = true;
          m_strMultiSequenzRemark = value;
          DataChanged_Raise();
        }
      }
    }



    /// <summary>
    /// Sequenzenliste
    /// </summary>
    public SingleSequenzList SingleSequenzList
    { 
      // Returns the owned list itself, not a copy. Changes made through it reach this object's
      // ModifiedFlag only through the list's own flag.
      get
      {
        return  m_oaSingleSequenzList;
      }
    }



    /// <summary>
    /// Gerätemanager
    /// </summary>
    public DeviceManager DeviceManager
    {
      get
      {
        return  m_oDeviceManager;
      }
    }



    /// <summary>
    /// Referenz der ViewStepper_ManagerCtrl
    /// </summary>
    public System.Windows.Forms.Control Play_ManagerCtrl
    {
      get
      {
        return  m_oPlay_ManagerCtrl;
      }
      set
      {
        m_oPlay_ManagerCtrl = value;
      }
    }



    /// <summary>
    /// Ermöglicht dem Manager, den "aktuellen" Step in der MultiSequenz 
    /// an alle Sequenzen zu übermitteln.
    /// </summary>
    /// <param name="oFrameTime">Position der PlayCurser im zeitlichen Raster der Sequenzen</param>
    /// <param name="oReferenceTime">globaler Zeitpunkt, auf den die Frames der Sequenzen synchronisiert werden sollen</param>
    /// <returns></returns>
    public bool PlayRecord( System.DateTime oFrameTime, System.DateTime oReferenceTime )
    {
      // Always returns true. The current time is updated inside the raise method before the
      // handlers run.
      DisplayRecordData_Raise( this, new DisplayDataEventArgs( oFrameTime, oReferenceTime) );
      return  true;
    }



    /// <summary>
    /// Die Daten der aktuellen Sequenz aufnehmen und 
    /// über das Control ViewStepper_DataCtrl anzeigen.
    /// Innerhalb dieser Methode muss das Control geupdatet werden.
    /// </summary>
    public event DisplayData DisplayRecordData;


    /// <summary>
    /// Event auslösen.
    /// </summary>
    /// <param name="sender">Referenz auf das auslösende Objekt</param>
    /// <param name="e">Daten</param>
    protected void DisplayRecordData_Raise( object sender, DisplayDataEventArgs e )
    {
      // The current time is updated from the frame time before the handlers run, so handlers that
      // read Play_CurrentTime see the new position. This marks the object modified but raises no
      // DataChanged. For example, with the current time at 10:00:00, a frame at 10:00:01 sets it
      // to 10:00:01; a repeated frame at 10:00:01 changes nothing, but the handlers still run.
      if( e != null && m_oPlay_CurrentTime != e.FrameTime )
      {
        m_bModifiedFlag = true;
        m_oPlay_CurrentTime = e.FrameTime;
      }
      if( DisplayRecordData != null )
      {
        DisplayRecordData( sender, e );
      }
    }



    /// <summary>
    /// Die Daten der aktuellen Sequenz aufnehmen und 
    /// über das Control ViewStepper_DataCtrl anzeigen. 
    /// Innerhalb dieser Methode muss das Control geupdatet werden.
    /// </summary>
    public event DisplayData DisplayLiveData;



    /// <summary>
    /// Event auslösen.
    /// </summary>
    /// <param name="sender">Referenz auf das auslösende Objekt</param>
    /// <param name="e">Daten</param>
    protected void DisplayLiveData_Raise( object sender, DisplayDataEventArgs e )
    {
      // Unlike the record-data variant, no state is updated before the handlers run.
      if( DisplayLiveData != null )
      {
        DisplayLiveData( sender, e );
      }
    }



    /// <summary>
    /// Aktuelle Zeit auf dem Wiedergebentimer
    /// </summary>
    public System.DateTime Play_CurrentTime
    {
      get
      {
        // Read-only from outside; only DisplayRecordData_Raise, deserialization and Initialize
        // change it.
        return  m_oPlay_CurrentTime;
      }
    }

    /// <summary>
    /// Startzeit auf dem Wiedergebentimer
    /// </summary>
    public System.DateTime Play_StartTime
    { 
      get
      {
        return   m_oPlay_StartTime;
      } 
      set
      {
        // Browsen nach Min-Grenzen...
        System.DateTime oMin = this.GetRecordData_MinTime();
        // Only the lower bound is enforced, so a start before the earliest data time is moved to
        // that time. With no data the bound is DateTime.MinValue and any value is accepted. For
        // example, with data starting at 10:00:02, a requested 10:00:00 becomes 10:00:02.
        if( value < oMin )
        {
          // Even after clamping, the value counts as a change only if it differs from the stored
          // start.
          if( m_oPlay_StartTime != oMin )
          {
            m_bModifiedFlag = true;
            m_oPlay_StartTime = oMin;
            DataChanged_Raise();
          }
        }
        else
        {
          if( m_oPlay_StartTime != value )
          {
            m_bModifiedFlag = true;
            m_oPlay_StartTime = value;
            DataChanged_Raise();
          }
        }
      }
    }



    /// <summary>
    /// Endzeit auf dem Wiedergebentimer
    /// </summary>
    public System.DateTime Play_StopTime
    { 
      get
      {
        return   m_oPlay_StopTime;
      } 
      set
      {
        // Browsen nach Max-Grenzen...
        System.DateTime oMax = this.GetRecordData_MaxTime();
        // Only the upper bound is enforced here. With no data the bound is DateTime.MaxValue, so
        // nothing is clamped, and start and stop are never checked against each other.
        if( value > oMax )
        {
          if( m_oPlay_StopTime != oMax )
          {
            m_bModifiedFlag = true;
            m_oPlay_StopTime = oMax;
            DataChanged_Raise();
          }
        }
        else
        {
          if( m_oPlay_StopTime != value )
          {
            m_bModifiedFlag = true;
            m_oPlay_StopTime = value;
            DataChanged_Raise();
          }
        }
      } 
    }

    /// <summary>
    /// Marker auf dem Wiedergebentimer
    /// </summary>
    public System.DateTime Play_MarkerTime
    { 
      get
      {
        return  m_oPlay_MarkerTime;
      } 
      set
      {
        // Durchführen der Min-Markerbegrenzung.
        System.DateTime oMin = this.GetRecordData_MinTime();
        // The marker is clamped to both ends of the data range. For example, with data from
        // 10:00:02 to 10:00:09, 10:00:00 becomes 10:00:02 and 10:00:12 becomes 10:00:09. With no
        // data the range is MinValue to MaxValue, so nothing changes.
        if( value < oMin )
        {
          value = oMin;
        }
        // Durchführen der Max-Markerbegrenzung.
        System.DateTime oMax = this.GetRecordData_MaxTime();
        if( value > oMax )
        {
          value = oMax;
        }
        if( m_oPlay_MarkerTime != value )
        {
          m_bModifiedFlag = true;
          m_oPlay_MarkerTime = value;

          DataChanged_Raise();
        }
      }
    }



    /// <summary>
    /// SpeedShift_TimeSpan auf dem Wiedergebentimer
    /// </summary>
    public System.TimeSpan Play_SpeedShift_TimeSpan
    { 
      get
      {
        return  m_oPlay_SpeedShift_TimeSpan;
      } 
      set
      {
        // No range check is made; any span is stored, and DataChanged is raised when it differs
        // from the current one.
        if( m_oPlay_SpeedShift_TimeSpan != value )
        {
          m_bModifiedFlag = true;
          m_oPlay_SpeedShift_TimeSpan = value;

          DataChanged_Raise();
        }
      }
    }



    /// <summary>
    /// Indexposition
    /// </summary>
    public int Play_SelectedSingleSequenzIndex
    { 
      get
      {
        // The getter also repairs a stale index. If the list has shrunk so that the stored index
        // is past the end, the index is reset to -1 without raising DataChanged.
        if( m_oaSingleSequenzList == null )
        {
          return  -1;
        }
        if( m_iPlay_SelectedSingleSequenzIndex >= m_oaSingleSequenzList.Count )
        {
          m_iPlay_SelectedSingleSequenzIndex = -1;
        }
        return  m_iPlay_SelectedSingleSequenzIndex;
      } 
      set
      {
        // Any negative or too-large value becomes -1. For example, with 3 sequences, 2 is kept,
        // while 3 or -5 become -1. The list must be non-null here.
        if( (value < 0) || (value >= m_oaSingleSequenzList.Count) )
        {
          value = -1;
        }
        if( m_iPlay_SelectedSingleSequenzIndex != value )
        {
          m_bModifiedFlag = true;
          m_iPlay_SelectedSingleSequenzIndex = value;

          DataChanged_Raise();
        }
      }
    }


    /// <summary>
    /// Methode, um Aufnahmeflag zu setzen
    /// </summary>
    /// <param name="bIsRecording"></param>
    public void SetRecordingFlag( bool bIsRecording)
    {
      bool bIsSame;
      // The flag is read and written under a lock on this object, the same lock
      // IsMultiSequenzRecording uses. The event is raised outside the lock.
      lock( this )
      {
        bIsSame = m_bIsRecordingFlag;
      }
      // RecordingStateChanged fires only when the value actually flips, and it is raised with null
      // event arguments.
      if( bIsSame != bIsRecording )
      {
        lock( this )
        {
          m_bIsRecordingFlag = bIsRecording;
        }
        OnRecordingStateChanged( this, null );
      }
    }


    /// <summary>
    /// Methode, um Aufnahmestate zu lesen
    /// </summary>
    public bool IsMultiSequenzRecording
    {
      get
      {
        // Locks the same object as SetRecordingFlag, so the read never overlaps a write.
        lock( this )
        {
          return  m_bIsRecordingFlag;
        }
      }
    }


    /// <summary>
    /// OnRecordingStateChanged
    /// </summary>
    public event EventHandler RecordingStateChanged;


    /// <summary>
    /// OnRecordingStateChanged
    /// </summary>
    protected void OnRecordingStateChanged( object sender, EventArgs e )
    {
      if( this.RecordingStateChanged != null )
      {
        RecordingStateChanged( sender, e );
      }
    }



    /// <summary>
    /// Bereitet das Rekorden aller Sequenzen vor...
    /// </summary>
    /// <returns>True : alles ist okay</returns>
    public bool InitializeRecord( eDevice_RecordMode eRecordMode )
    {
      // Without a list nothing is prepared, and the recording flag is left untouched.
      if( m_oaSingleSequenzList == null )
      {
        return  false;
      }
      // Flag setzen
      this.SetRecordingFlag( true );

      // alte Daten löschen.
      foreach( SingleSequenz oSequenz in m_oaSingleSequenzList )
      {
        // Previously recorded data of every sequence is discarded before any device is prepared,
        // so a failed preparation still leaves the sequences empty.
        oSequenz.SequenzDataList.Clear();
      }
      // Id-Adresse des Triggergerätes bestimmen.
      System.Net.IPAddress oTrigger_IPAddress = new IPAddress( 0 );
      // The first sequence's device acts as the trigger: its network address is parsed and passed
      // to every device. If the list is empty, the first sequence has no device, or parsing
      // throws, the address stays the one built from 0.
      if( m_oaSingleSequenzList.Count > 0 )
      {
        try
        {
          SingleSequenz oTriggerSequenz = m_oaSingleSequenzList[ 0 ];
          if( oTriggerSequenz.Device != null )
          {
            oTrigger_IPAddress = System.Net.IPAddress.Parse( oTriggerSequenz.Device.DeviceNetwork_Address );
          }
        }
        catch( System.Exception ex )
        {
          Trace.WriteLine( "InitializeRecord: " + ex.Message );
        }
      }
      // Vorbereitung des Rekordes durchführen.
      bool bResult = true;
      foreach( SingleSequenz oSequenz in m_oaSingleSequenzList )
      {
        if( oSequenz.Device != null )
        {
          if( bResult )
          {
            try
            {
              // Devices are prepared in list order, and after the first failure or exception the
              // remaining devices are skipped. Sequences without a device never affect the result.
              if( !oSequenz.Device.InitializeRecord( eRecordMode, oTrigger_IPAddress ) )
              {
                bResult = false;
              }
            }
            catch( System.Exception ex )
            {
              Trace.WriteLine( ex.ToString() );
              bResult = false;
            }
          }
        }
      }
      if( !bResult )
      {
        // On failure everything is rolled back through AbortRecord. That call clears the recording
        // flag and asks every device to abort, including the ones that were skipped.
        this.AbortRecord();
        return  false;
      }

      return  true;
    }



    /// <summary>
    /// Startet die Aufnahme
    /// </summary>
    /// <returns>True : alles ist okay</returns>
    public bool StartRecord( eDevice_RecordMode eRecordMode )
    {
      if( m_oaSingleSequenzList == null )
      {
        return  false;
      }
      // Flag setzen
      this.SetRecordingFlag( true );

      bool bResult = true;
      // Same pattern as InitializeRecord: each device is started in order, the loop stops calling
      // devices after the first failure, and AbortRecord rolls back. Exceptions are swallowed and
      // count as failure.
      foreach( SingleSequenz oSequenz in m_oaSingleSequenzList )
      {
        if( oSequenz.Device != null )
        {
          if( bResult )
          {
            try
            {
              if( !oSequenz.Device.StartRecord( eRecordMode ) )
              {
                bResult = false;
              }
            }
            catch
            {
              bResult = false;
            }
          }
        }
      }
      if( !bResult )
      {
        this.AbortRecord();
        return  false;
      }
      return  true;
    }



    /// <summary>
    /// Stoppt die Aufnahme
    /// </summary>
    /// <returns></returns>
    public bool StopRecord()
    {
      // Flag setzen
      this.SetRecordingFlag( false );

      // Only clears the recording flag; no device is contacted here.
      return  true;
    }



    /// <summary>
    /// Heruntergeladen der Daten vom Gerät
    /// </summary>
    /// <returns>True : alles ist okay</returns>
    public bool DownloadRecord()
    {
      if( m_oaSingleSequenzList == null )
      {
        return  false;
      }
      bool bResult = true;
      // Downloads the data of each device in order until the first failure. The recording flag is
      // cleared afterwards whether or not the download succeeded, and the combined result is
      // returned.
      foreach( SingleSequenz oSequenz in m_oaSingleSequenzList )
      {
        if( oSequenz.Device != null )
        {
          if( bResult )
          {
            try
            {
              if( !oSequenz.Device.RecordDownloadData() )
              {
                bResult = false;
              }
            }
            catch
            {
              bResult = false;
            }
          }
        }
      }

      // Flag setzen
      this.SetRecordingFlag( false );

      return  bResult;
    }



    /// <summary>
    /// Recorden wird abgebrochen
    /// </summary>
    /// <returns></returns>
    public bool AbortRecord()
    {
      if( m_oaSingleSequenzList == null )
      {
        return  false;
      }
      // Flag setzen
      this.SetRecordingFlag( false );

      bool bResult = true;
      // Unlike the start paths, every device is asked to abort even after one fails, so a single
      // failure does not stop the others from being asked.
      foreach( SingleSequenz oSequenz in m_oaSingleSequenzList )
      {
        if( oSequenz.Device != null )
        {
          try
          {
            if( !oSequenz.Device.AbortRecord() )
            {
              bResult = false;
            }
          }
          catch
          {
            bResult = false;
          }
        }
      }
      return  bResult;
    }



    /// <summary>
    /// Fragt beim Gerät den aktuellen Recordstatus ab
    /// </summary>
    /// <returns>True: bei globalen Erfolg</returns>
    public bool RequestRecordStatus()
    {
      if( m_oaSingleSequenzList == null )
      {
        return  false;
      }
      bool bResult = true;
      // Every device is queried even after a failure. The result is true only if all devices
      // answered true, or if no sequence has a device.
      foreach( SingleSequenz oSequenz in m_oaSingleSequenzList )
      {
        if( oSequenz.Device != null )
        {
          try
          {
            if( !oSequenz.Device.RequestRecordStatus() )
            {
              bResult = false;
            }
          }
          catch
          {
            bResult = false;
          }
        }
      }

      return  bResult;
    }

    #region RecordData-Abfrage-Zeit-Methoden

    /// <summary>
    /// Liefert den zeitlich gesehen frühesten DatenDateTime-Wert aller Sequenzen
    /// </summary>
    /// <returns>DateTime.MinWert = ungültig, sonst Zeitwert</returns>
    public System.DateTime GetRecordData_MinTime()
    {
      if( m_oaSingleSequenzList == null )
      {
        return  System.DateTime.MinValue;
      }
      // Starts at MaxValue and keeps the smallest per-sequence minimum. A sequence whose
      // GetMinTime returns MinValue is treated as empty and skipped. For example, minima of
      // 10:00:02, empty and 10:00:01 give 10:00:01.
      System.DateTime oMinTime = System.DateTime.MaxValue;
      System.DateTime oTime    = oMinTime;
      int iCount = m_oaSingleSequenzList.Count;
      for( int i = 0; i < iCount; i++ )
      {
        SingleSequenz oSequenz = m_oaSingleSequenzList[ i ];
        if( oSequenz != null )
        {
          oTime = oSequenz.SequenzDataList.GetMinTime();
          if( oTime != DateTime.MinValue )
          {
            if( oTime < oMinTime )
            {
              oMinTime = oTime;
            }
          }
          else
          {
            Trace.WriteLine( "GetMinTime: Sequenz hat keine Einträge" );
          }
        }
      }

      // If no sequence had data, the minimum never moved from MaxValue, so MinValue is returned as
      // the invalid marker. Play_StartTime treats that value as no lower bound.
      if( oMinTime == DateTime.MaxValue )
      {
        return  DateTime.MinValue;
      }
      return oMinTime;
    }

    /// <summary>
    /// Liefert den zeitlich gesehen spätesten DatenDateTime-Wert aller Sequenzen
    /// </summary>
    /// <returns>DateTime.MaxWert = ungültig, sonst Zeitwert</returns>
    public System.DateTime GetRecordData_MaxTime()
    {
      if( m_oaSingleSequenzList == null )
      {
        return  System.DateTime.MaxValue;
      }
      // Mirror of the minimum search: it starts at MinValue, skips sequences that report MaxValue,
      // and keeps the largest maximum.
      System.DateTime oMaxTime = System.DateTime.MinValue;
      System.DateTime oTime    = oMaxTime;
      int iCount = m_oaSingleSequenzList.Count;
      for( int i = 0; i < iCount; i++ )
      {
        SingleSequenz oSequenz = m_oaSingleSequenzList[ i ];
        if( oSequenz != null )
        {
          oTime = oSequenz.SequenzDataList.GetMaxTime();
          if( oTime != DateTime.MaxValue )
          {
            if( oTime > oMaxTime )
            {
              oMaxTime = oTime;
            }
          }
          else
          {
            Trace.WriteLine( "GetMaxTime: Sequenz hat keine Einträge" );
          }
        }
      }

      // No data gives MaxValue, which Play_StopTime and Play_MarkerTime treat as no upper bound.
      if( oMaxTime == DateTime.MinValue )
      {
        return  DateTime.MaxValue;
      }
      return  oMaxTime;
    }
    #endregion

    #region RecordData-Darstellungs-Zeit-Methoden

    /// <summary>
    /// Liefert den auf Timewert vorhergehenden Datenwert.
    /// </summary>
    public System.DateTime GetRecordData_PreviousExistingTime( System.DateTime oTimeFrom )
    {
      if( m_oaSingleSequenzList == null )
      {
        return  System.DateTime.MinValue;
      }
      // Looks for the latest time strictly before oTimeFrom across all non-empty sequences,
      // keeping the best candidate so far in this variable.
      System.DateTime oPreviousDateTime = System.DateTime.MinValue;
      int iCount = m_oaSingleSequenzList.Count;
      for( Int32 i = 0; i < iCount; i++ )
      {
        SingleSequenz oSequenz = m_oaSingleSequenzList[ i ];
        if( oSequenz != null && oSequenz.SequenzDataList != null && oSequenz.SequenzDataList.Count > 0 )
        {
          // erste Möglichkeit
          Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData oData = 
             oSequenz.SequenzDataList.GetSequenzData( oTimeFrom ) as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData;
          if( oData != null )
          {
            // The entry returned for oTimeFrom is accepted when it lies before oTimeFrom and beats
            // the current best. Otherwise the entry stored just before it in the list is tried.
            if( oData.Time > oPreviousDateTime && oData.Time < oTimeFrom )
            {
              oPreviousDateTime = oData.Time;
            }
            else
            {
              // letzte Möglichkeit
              Int32 iIndex = 0;
              iIndex = oSequenz.SequenzDataList.IndexOf( oData );
              // Daten vorher ?
              iIndex--;
              // The range check skips this step when the returned entry is the first one in the
              // list.
              if( iIndex >= 0 && iIndex < oSequenz.SequenzDataList.Count )
              {
                oData = oSequenz.SequenzDataList[ iIndex ] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData;
                if( oData != null && oData.Time > oPreviousDateTime && oData.Time < oTimeFrom )
                {
                  oPreviousDateTime = oData.Time;
                }
              }
            }
          }
          else
          {
            // dritte Möglichkeit
            DateTime oBeginTime = oSequenz.SequenzDataList.GetMinTime();
            // When no entry is returned for oTimeFrom, only the sequence's first and last data
            // times are considered as candidates.
            if( oBeginTime > oPreviousDateTime && oBeginTime < oTimeFrom )
            {
              oPreviousDateTime = oBeginTime;
            }
            // vierte Möglichkeit
            DateTime oEndTime = oSequenz.SequenzDataList.GetMaxTime();
            if( oEndTime > oPreviousDateTime && oEndTime < oTimeFrom )
            {
              oPreviousDateTime = oEndTime;
            }
          }
        }
      }

      // If nothing earlier was found, oTimeFrom itself is returned, so stepping backwards at the
      // start stays in place. For example, oTimeFrom 10:00:05 with candidates 10:00:03 and
      // 10:00:04 gives 10:00:04; with only later data it gives 10:00:05.
      if( oPreviousDateTime == DateTime.MinValue )
      {
        return  oTimeFrom;
      }

      return  oPreviousDateTime;
    }

    /// <summary>
    /// Liefert den auf Timewert nächsten Datenwert.
    /// </summary>
    public System.DateTime GetRecordData_NextExistingTime( System.DateTime oTimeFrom )
    {
      if( m_oaSingleSequenzList == null )
      {
        return  System.DateTime.MaxValue;
      }
      // Mirror of the previous-time search: it finds the earliest time strictly after oTimeFrom.
      // It tries the entry for oTimeFrom, then the entry stored after it, then the sequence's
      // first and last times.
      System.DateTime oNextDateTime = System.DateTime.MaxValue;
      int iCount = m_oaSingleSequenzList.Count;
      for( Int32 i = 0; i < iCount; i++ )
      {
        SingleSequenz oSequenz = m_oaSingleSequenzList[ i ];
        if( oSequenz != null && oSequenz.SequenzDataList != null && oSequenz.SequenzDataList.Count > 0 )
        {
          // erste Möglichkeit
          Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData oData = 
             oSequenz.SequenzDataList.GetSequenzData( oTimeFrom ) as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData;
          if( oData != null )
          {
            if( oData.Time < oNextDateTime && oData.Time > oTimeFrom )
            {
              oNextDateTime = oData.Time;
            }
            else
            {
              // letzte Möglichkeit
              Int32 iIndex = 0;
              iIndex = oSequenz.SequenzDataList.IndexOf( oData );
              // Daten hinterher ?
              iIndex++;
              if( iIndex >= 0 && iIndex < oSequenz.SequenzDataList.Count )
              {
                oData = oSequenz.SequenzDataList[ iIndex ] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData;
                if( oData != null && oData.Time < oNextDateTime && oData.Time > oTimeFrom )
                {
                  oNextDateTime = oData.Time;
                }
              }
            }
          }
          else
          {
            // dritte Möglichkeit
            DateTime oBeginTime = oSequenz.SequenzDataList.GetMinTime();
            if( oBeginTime < oNextDateTime && oBeginTime > oTimeFrom )
            {
              oNextDateTime = oBeginTime;
            }
            // vierte Möglichkeit
            DateTime oEndTime = oSequenz.SequenzDataList.GetMaxTime();
            if( oEndTime < oNextDateTime && oEndTime > oTimeFrom )
            {
              oNextDateTime = oEndTime;
            }
          }
        }
      }

      // If no later time was found, oTimeFrom is returned unchanged.
      if( oNextDateTime == DateTime.MaxValue )
      {
        return  oTimeFrom;
      }

      return  oNextDateTime;
    }

    #endregion

    /// <summary>
    /// Methode, um die Zeiten der einzelnen Sequenzen 
    /// auf eine gemeinsamen StartTime abzustimmen (mit Rücksptz-Trigger)
    /// </summary>
    public bool ResyncRecordData_OneTrigger()
    {
      // At least two sequences are needed because the first one serves as the reference. The list
      // must be non-null.
      if( m_oaSingleSequenzList.Count < 2 )
      {
        return  false;
      }

      // StartZeit ermitteln.
      System.DateTime oTriggerTime = new DateTime( 0 );
      SingleSequenz oSequenz = m_oaSingleSequenzList[ 0 ];
      if( oSequenz != null && oSequenz.SequenzDataList != null && oSequenz.SequenzDataList.Count > 0 )
      {
        Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData oData = 
           oSequenz.SequenzDataList[ 0 ] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData;
        if( oData != null )
        {
          // The reference trigger moment is the first entry's time minus its distance to the
          // trigger. For example, 12:00:10 with a distance of 2 s gives 12:00:08.
          oTriggerTime = oData.Time - oData.TimeSpan_TimeToTrigger;
        }
      }
      // Zero ticks means the reference sequence gave no usable first entry, so nothing is shifted
      // and false is returned.
      if( oTriggerTime.Ticks == 0 )
      {
        return  false;
      }
      // Angleichung durchführen.
      for( int i = 1; i < m_oaSingleSequenzList.Count; i++ )
      {
        oSequenz = m_oaSingleSequenzList[ i ];
        if( oSequenz != null )
        {
          System.TimeSpan oOffsetTime = new TimeSpan( 0 );
          if( oSequenz.SequenzDataList != null && oSequenz.SequenzDataList.Count > 0 )
          {
            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData oData = 
  oSequenz.SequenzDataList[ 0 ] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData;
            if( oData != null )
            {
              // Each other sequence computes its own trigger moment the same way, and all of its
              // entries are shifted by the difference. For example, a first entry at 12:00:13 with
              // 3 s gives 12:00:10, an offset of 2 s against 12:00:08, so every entry moves back
              // by 2 s and the trigger moments coincide.
              DateTime oTime = oData.Time - oData.TimeSpan_TimeToTrigger;
              oOffsetTime = oTime - oTriggerTime;
              // A sequence that is already aligned, with a zero offset, is left untouched.
              if( oOffsetTime.Ticks != 0 )
              {
                for( int i2 = 0; i2 < oSequenz.SequenzDataList.Count; i2++ )
                {
                  oData = oSequenz.SequenzDataList[ i2 ] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData;
                  if( oData != null )
                  {
                    oData.Time = oData.Time - oOffsetTime; 
                  }
                }
              }
            }
          }
        }
      }
        
      // Returns true even if some sequences had no data and were not shifted.
      return  true;
    }



    /// <summary>
    /// Löschen der Datenbereiche in den Sequenzen, welche 
    /// außerhalb des StartTime/StopTime-Bereich liegen.
    /// Von jeder einzelnen Sequenz sind die Daten zu löschen.
    /// Der StartTime/StopTime-Bereich muss beinhaltet sein 
    /// </summary>
    public void CutRecordData_ToStartStop()
    { 
      // Uses the stored playback window. Entries outside it are removed, and entries lying exactly
      // on a bound are kept.
      System.DateTime oStartTime = Play_StartTime;
      System.DateTime oStopTime  = Play_StopTime;
      int iCount = m_oaSingleSequenzList.Count;
      for( int i = 0; i < iCount; i++ )
      {
        SingleSequenz oSequenz = m_oaSingleSequenzList[i];
        if( oSequenz != null && oSequenz.SequenzDataList != null && oSequenz.SequenzDataList.Count > 0 )
        {
          DateTime oMinDataTime = oSequenz.SequenzDataList.GetMinTime();
          DateTime oMaxDataTime = oSequenz.SequenzDataList.GetMaxTime();

          // A sequence lying completely inside the window is skipped without scanning its entries.
          if( oMinDataTime < oStartTime || oMaxDataTime > oStopTime )
          {
            // Die Daten zu löschen an beiden Postionen.
            ISequenzData oData = null;
            // Walks backwards so that RemoveAt does not shift entries that are still to be
            // checked. For example, with times 1, 2, 3 and 9 and a window of 2 to 8, entries 9 and
            // 1 are removed, leaving 2 and 3.
            for( int j = oSequenz.SequenzDataList.Count-1; j >= 0; j-- )
            {
              oData = oSequenz.SequenzDataList[j] as ISequenzData;
              if( oData != null )
              {
                if( oData.Time < oStartTime || oData.Time > oStopTime )
                {
                  oSequenz.SequenzDataList.RemoveAt(j);
                }
              }
            }
          }
        }
      }
    }

    #region Stoppen bzw. Löschen der MultiSequenz-Daten

    /// <summary>
    /// Sauberes Schließen/Stoppen der gesammten MultiSequenz.
    /// </summary>
    public void CloseMultiSequenz()
    {
      if( m_oaSingleSequenzList == null )
      {
        return;
      }

      // Sauberes Schließen/Stoppen der gesammten MultiSequenz.
      SingleSequenz oSequenz = null;
      // Closes each sequence's device through the manager, starting from the end of the list.
      // Exceptions from closing are ignored, so every sequence is still disposed. With a null
      // manager nothing is done at all.
      for( int i = m_oaSingleSequenzList.Count-1; i >= 0; i-- )
      {
        oSequenz = m_oaSingleSequenzList[i];
        if( oSequenz != null && m_oDeviceManager != null )
        {
          try
          {
            m_oDeviceManager.CloseDevice( oSequenz.Device );
          }
          catch
          {
          }
          oSequenz.Dispose();
          oSequenz = null;
        }
      }
    }



    /// <summary>
    /// Löschen der gesammten MultiSequenz.
    /// </summary>
    public void DeleteMultiSequenz()
    {
      if( m_oaSingleSequenzList == null )
      {
        return;
      }

      // Löschen der gesammten MultiSequenz.
      SingleSequenz oSequenz = null;
      // Same as CloseMultiSequenz, except that the devices are deleted through the manager instead
      // of closed.
      for( int i = m_oaSingleSequenzList.Count-1; i >= 0; i-- )
      {
        oSequenz = m_oaSingleSequenzList[i];
        if( oSequenz != null && m_oDeviceManager != null )
        {
          try
          {
            m_oDeviceManager.DeleteDevice( oSequenz.Device );
          }
          catch
          {
          }
          oSequenz.Dispose();
          oSequenz = null;
        }
      }
    }

    #endregion

    #region ModifiedFlag-Member

    /// <summary>
    /// Überprüft, ob eine der Sequenzen Daten geändert wurden
    /// und erzeugt dadurch die Meldung an die MultiSequenz, dass
    /// sich ein Modifizierung ereignet hat.
    /// </summary>
    public bool ModifiedFlag
    {
      get
      {
        bool bModified = false;
        // Pulls the list's flag into this object's flag; once true, it stays true until
        // ModifiedFlag is set to false.
        if( m_oaSingleSequenzList != null && m_oaSingleSequenzList.ModifiedFlag )
        {
          bModified = true;
        }
        if( bModified )
          m_bModifiedFlag = true;

        return  m_bModifiedFlag;
      }
      set
      {
        // Setting the flag also sets the list's flag, so assigning false clears both levels at
        // once.
        m_bModifiedFlag = value;
        if( m_oaSingleSequenzList != null )
        {
          m_oaSingleSequenzList.ModifiedFlag = value;
        }
      }
    }

    #endregion

    #region Informierung bei Daten-Änderung Methoden

    /// <summary>
    /// Benachrichtung, dass sich der Projektname ändert
    /// </summary>
    /// <param name="strName">String</param>
    /// <returns>Bool</returns>
    public bool BeforeNetworkNameChanged( string strName )
    {
      // Every sequence's data list is asked, even after one disagrees. The result is true only if
      // all agree or there is no list.
      bool bAgree = true;
      if( m_oaSingleSequenzList == null )
      {
        return  bAgree;
      }

      SingleSequenz oSequenz = null;
      for( int i = 0; i < m_oaSingleSequenzList.Count; i++ )
      {
        oSequenz = m_oaSingleSequenzList[i];
        if( oSequenz != null )
        {
          if( !oSequenz.SequenzDataList.BeforeNetworkNameChanged( strName ) )
          {
            bAgree = false;
          }
        }
      }

      return  bAgree;
    }



    /// <summary>
    /// Benachrichtung, dass sich der Projektname ändert
    /// </summary>
    /// <param name="strName">String</param>
    /// <returns>Bool</returns>
    public bool NetworkNameChanged( string strName )
    {
      bool bAgree = true;
      if( m_oaSingleSequenzList == null )
      {
        return  bAgree;
      }

      SingleSequenz oSequenz = null;
      for( int i = 0; i < m_oaSingleSequenzList.Count; i++ )
      {
        oSequenz = m_oaSingleSequenzList[i];
        if( oSequenz != null )
        {
          if( !oSequenz.SequenzDataList.NetworkNameChanged( strName ) )
          {
            bAgree = false;
          }
        }
      }

      return  bAgree;
    }



    /// <summary>
    /// Benachrichtung, dass sich der Projektname ändert
    /// </summary>
    /// <param name="strName">String</param>
    /// <returns>Bool</returns>
    public bool BeforeProjectPathChanged( string strName )
    {
      bool bAgree = true;
      if( m_oaSingleSequenzList == null )
      {
        return  bAgree;
      }

      SingleSequenz oSequenz = null;
      for( int i = 0; i < m_oaSingleSequenzList.Count; i++ )
      {
        oSequenz = m_oaSingleSequenzList[i];
        if( oSequenz != null )
        {
          if( !oSequenz.SequenzDataList.BeforeProjectPathChanged() )
          {
            bAgree = false;
          }
        }
      }

      return  bAgree;
    }



    /// <summary>
    /// Benachrichtung, dass sich der Projektname ändert
    /// </summary>
    /// <param name="strName">String</param>
    /// <returns>Bool</returns>
    public bool ProjectPathChanged( string strName )
    {
      bool bAgree = true;
      if( m_oaSingleSequenzList == null )
      {
        return  bAgree;
      }

      SingleSequenz oSequenz = null;
      for( int i = 0; i < m_oaSingleSequenzList.Count; i++ )
      {
        oSequenz = m_oaSingleSequenzList[i];
        if( oSequenz != null )
        {
          if( !oSequenz.SequenzDataList.ProjectPathChanged( strName ) )
          {
            bAgree = false;
          }
        }
      }

      return  bAgree;
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Erzeugen des ClonObjektes für die MultiSequenz.
    /// </summary>
    public object Clone()
    {
      // The parameterless clone required by ICloneable uses the overload with true.
      return  this.Clone( true );
    }



    /// <summary>
    /// Erzeugen des ClonObjektes für die MultiSequenz.
    /// </summary>
    public object Clone( bool bIncludeRecordData )
    {
      // The copy gets its own cloned list and manager, which the three-argument constructor then
      // initializes with the copy as their parent.
      MultiSequenz oMultiSequenz = new MultiSequenz( this.PlugInModule,
          (SingleSequenzList)m_oaSingleSequenzList.Clone(),
          (DeviceManager)m_oDeviceManager.Clone() );

      // Values are copied through the public setters, so they are clamped against the copy's data
      // and set its modified flag wherever they differ from the constructor defaults. Start is set
      // before stop and marker, and the selected index is checked against the cloned list's count.
      oMultiSequenz.MultiSequenzName              = this.MultiSequenzName;
      oMultiSequenz.MultiSequenzRemark            = this.MultiSequenzRemark;
      oMultiSequenz.Play_SelectedSingleSequenzIndex = this.Play_SelectedSingleSequenzIndex;
      oMultiSequenz.Play_StartTime                  = this.Play_StartTime;
      oMultiSequenz.Play_StopTime                   = this.Play_StopTime;
      oMultiSequenz.Play_MarkerTime                 = this.Play_MarkerTime;
      oMultiSequenz.Play_SpeedShift_TimeSpan        = this.Play_SpeedShift_TimeSpan;
      // der aktuelle View muss NULL ergeben
      oMultiSequenz.Play_ManagerCtrl      = null;

      // The current time, the recording flag and the event subscriptions are not carried over to
      // the copy.
      return  oMultiSequenz;
    }

    #endregion
  }
}
