/*
 * Holds one device's image and recording settings as typed fields and exposes each through a
 * property that clamps it, snaps it and sets the shared modified flag. The same values are
 * reachable by numeric parameter ID through GetParameterValue and SetParameterValue. A fixed list
 * of Device_Parameter entries, built by InitParameterArray, sets which IDs exist and the order in
 * which SendAllParameter writes them into a "PARAM_" package and RequestAllParameter reads them
 * back. The ID accessors and Deserialize store raw values that are corrected only on the next
 * property access. Settings persist through ISerializable under fixed names.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
    #region CLASS Device_ParameterList [1.0.0.0]
    /// <summary>
    /// This class implements the IDevice_ParameterList interface
    /// </summary>
    [Serializable]
    public class Device_ParameterList : IDevice_ParameterList, ISerializable, IList, ICollection, IEnumerable, IEnumerator
    {
        #region BASIC - SUB SECTION MEMBER VARIABLES

        #region > EVENTS

        #region EVENT ListContentChanged

        /// <summary>
        ///   Event if something in the parameter list have changed
        /// </summary>
        private EventHandler m_delEvent_ListContentChanged;

        /// <summary>
        ///   Event
        /// </summary>
        public event EventHandler ListContentChanged
        {
            // MethodImplOptions.Synchronized on these instance accessors makes each add or remove
            // take a lock on this list object. Subscriptions made from several threads at once
            // therefore run one at a time on the delegate field.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_delEvent_ListContentChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_delEvent_ListContentChanged -= value;
            }
        }
        
        /// <summary>
        ///   Raising method of event ListContentChanged
        /// </summary>
        protected void ListContentChanged_Raise()
        {
            // The null check skips the call when no handler is attached. Handlers receive this
            // list as sender and a null EventArgs, so they must not read members of the second
            // argument.
            if(m_delEvent_ListContentChanged != null)
                m_delEvent_ListContentChanged(this , null);
        }
        #endregion

        #endregion

        #region > MEMBERS

        /// <summary>
        ///   Reference on the device object which implements this interface.
        /// </summary>
        private Device_Device m_oDevice = null;

        #region DISPOSABLE

        /// <summary>
        ///   Flag: The current object is disposed
        /// </summary>
        protected bool m_bIsDisposed = false;

        #endregion

        #endregion
		
        #endregion

        #region SUB SECTION PARAMETER MEMBER VARIABLES

        #region < ARRAY LIST >
		
        /// <summary>
        ///   Internal object to handle the parameters
        /// </summary>
        private ArrayList m_oaParameterArrayList = null;
		#endregion

        /// <summary>
        /// These window and frame fields have no initializer and hold 0 until Deserialize,
        /// SetParameterValue or a setter assigns them. Because m_bAutoSizeFrame starts true, the
        /// FrameWidth and FrameHeight getters still report the maximum sizes, and the position
        /// getters report 0, until auto sizing is switched off.
        /// </summary>
        protected int		m_iPosition_X;
        protected int		m_iPosition_Y;
        protected int		m_iFrameWidth;
        protected int		m_iFrameHeight;
        /// <summary>
        /// m_iFrameDepth is never range-checked or snapped: FrameDepth returns and stores whatever
        /// value it was given, and it stays 0 after construction until a value is assigned.
        /// </summary>
        protected int		m_iFrameDepth;

        /// <summary>
        /// Unlike the other IDs, this one is private. Its parameter is stored as a bool, but
        /// GetParameterValue and SetParameterValue exchange it as the int 1 or 0.
        /// </summary>
        private UInt16		m_usiAutoSizeFrame_ID			= 8726;
        /// <summary>
        /// While this is true, FrameWidth and FrameHeight are pinned to their maximums and
        /// Position_X and Position_Y to 0 on every read and write, so the user's window settings
        /// have no effect.
        /// </summary>
        protected bool		m_bAutoSizeFrame				= true;

        /// <summary>
        /// Each UInt16 ID names one parameter. InitParameterArray creates a list entry with it, and
        /// GetParameterValue and SetParameterValue compare incoming IDs against it. Changing an ID
        /// value changes which parameter the list answers to. IDs must stay distinct, because the
        /// first matching comparison wins.
        /// </summary>
        protected UInt16	m_usiPosition_X_ID				= 8710;
        protected UInt16	m_usiPosition_Y_ID				= 8711;
        protected UInt16	m_usiFrameWidth_ID				= 8712;
        protected UInt16	m_usiFrameWidth_Min_ID			= 8713;
        /// <summary>
        /// FrameWidth_Min snaps this bound down to a multiple of 8 when it is read. The initial 2
        /// gives 2 % 8 = 2, so the getter returns 0, stores 0 back and sets the modified flag.
        /// </summary>
        protected int		m_iFrameWidth_Min				= 2;
        protected UInt16	m_usiFrameWidth_Max_ID			= 8714;
        /// <summary>
        /// 640 is already a multiple of 8, so FrameWidth_Max returns it unchanged. Position_X_Max
        /// is computed against the same 640, as 640 minus the frame width.
        /// </summary>
        protected int		m_iFrameWidth_Max				= 640;
        protected UInt16	m_usiFrameHeight_ID				= 8715;
        protected UInt16	m_usiFrameHeight_Min_ID			= 8716;
        /// <summary>
        /// Like the width minimum, 3 % 8 = 3, so FrameHeight_Min reads as 0 and writes 0 back the
        /// first time it is read.
        /// </summary>
        protected int		m_iFrameHeight_Min				= 3;
        protected UInt16	m_usiFrameHeight_Max_ID			= 8717;
        protected int		m_iFrameHeight_Max				= 480;
        protected UInt16	m_usiImageQuality_ID			= 8718;
        /// <summary>
        /// ImageQuality clamps into [ImageQuality_Min, ImageQuality_Max]. Those bounds default to 0
        /// and 4 and are changed only through SetParameterValue or Deserialize.
        /// </summary>
        protected int		m_iImageQuality					= 0;
        protected UInt16	m_usiImageQuality_Min_ID		= 8719;
        protected int		m_iImageQuality_Min				= 0;
        protected UInt16	m_usiImageQuality_Max_ID		= 8720;
        protected int		m_iImageQuality_Max				= 4;
        protected UInt16	m_usiImageProcess_ID			= 8721;
        protected int		m_iImageProcess					= 0;
        protected UInt16	m_usiFrameRate_ID				= 8964;
        /// <summary>
        /// FrameRate clamps this value into [FrameRate_Min, FrameRate_Max], which default to 1 and
        /// 400. The starting value 1 sits at the lower bound.
        /// </summary>
        protected int		m_iFrameRate					= 1;
        protected UInt16	m_usiFrameRate_Min_ID			= 8965;
        protected int		m_iFrameRate_Min				= 1;
        protected UInt16	m_usiFrameRate_Max_ID			= 8966;
        protected int		m_iFrameRate_Max				= 400;
        protected UInt16	m_usiFrameRateUnit_ID			= 8967;
        protected int		m_iFrameRateUnit				= 0;
        protected UInt16	m_usiAutoBrightness_ID			= 8971;
        protected int		m_iAutoBrightness				= 0;
        protected UInt16	m_usiExposureTime_ID			= 8961;
        /// <summary>
        /// ExposureTime clamps into [ExposureTime_Min, ExposureTime_Max], by default 33 to 10000. A
        /// requested 20 is stored as 33, and 12000 is stored as 10000.
        /// </summary>
        protected int		m_iExposureTime					= 1000;
        protected UInt16	m_usiExposureTime_Min_ID		= 8962;
        protected int		m_iExposureTime_Min				= 33;
        protected UInt16	m_usiExposureTime_Max_ID		= 8963;
        protected int		m_iExposureTime_Max				= 10000;
        protected UInt16	m_usiGain_ID					= 8968;
        /// <summary>
        /// Gain clamps into [Gain_Min, Gain_Max], by default 1 to 11. The starting value 3 lies
        /// inside that range.
        /// </summary>
        protected int		m_iGain							= 3;
        protected UInt16	m_usiGain_Min_ID				= 8969;
        protected int		m_iGain_Min						= 1;
        protected UInt16	m_usiGain_Max_ID				= 8970;
        protected int		m_iGain_Max						= 11;
        protected UInt16	m_usiFrameDepth_ID				= 8972;


        protected UInt16	m_usiRecordTriggerPrePost_ID	= 9217;
        /// <summary>
        /// The RecordTriggerPrePost property maps any value of 0 or above to 1, any value below -1
        /// to -1, and keeps -1. Through the property it therefore only ever yields 1 or -1.
        /// </summary>
        protected int		m_iRecordTriggerPrePost			= 1;
        protected UInt16	m_usiRecordTriggerDelay_ID		= 9218;
        /// <summary>
        /// RecordTriggerDelay clamps into [RecordTriggerDelay_Min,
        /// RecordTriggerDelay_Max_Uncertain]. The upper bound is 1.5 times the stored maximum, not
        /// the maximum itself.
        /// </summary>
        protected long		m_lRecordTriggerDelay			= 0;
        protected UInt16	m_usiRecordTriggerDelay_Min_ID	= 9219;
        protected long		m_lRecordTriggerDelay_Min		= 0;
        protected UInt16	m_usiRecordTriggerDelay_Max_ID	= 9220;
        /// <summary>
        /// This field starts at 10000, the same value Deserialize falls back to, so
        /// RecordTriggerDelay_Max_Uncertain is 15000 until it is deserialized or set through its ID.
        /// </summary>
        protected long		m_lRecordTriggerDelay_Max		= 10000;
        protected UInt16	m_usiRecordType_ID				= 9221;
        protected int		m_iRecordType					= 0;
        protected UInt16	m_usiRecordDurationType_ID		= 9222;
        protected int		m_iRecordDurationType			= 0;
        protected UInt16	m_usiRecordDuration_ID			= 9223;
        protected UInt16	m_usiRecordDuration_Min_ID		= 9224;
        /// <summary>
        /// RecordDuration may reach RecordDuration_Max_Uncertain, which is 1.5 times this maximum:
        /// 7500 with the default 5000.
        /// </summary>
        protected long		m_lRecordDuration_Min			= 0;
        protected UInt16	m_usiRecordDuration_Max_ID		= 9225;
        protected long		m_lRecordDuration_Max			= 5000;
        /// <summary>
        /// No initializer: the duration starts at 0, which equals the default lower bound, so the
        /// RecordDuration getter leaves it unchanged.
        /// </summary>
        protected long		m_lRecordDuration;
        protected UInt16	m_usiRecordRepeat_ID			= 9226;
        protected int		m_iRecordRepeat					= 0;
        protected UInt16	m_usiRecordRepeat_MaxNumRecords_ID = 9227;
        /// <summary>
        /// 1 is also the lowest value RecordRepeat_MaxNumRecords accepts. That property has no
        /// upper bound.
        /// </summary>
        protected int		m_iRecordRepeat_MaxNumRecords	= 1;

        protected UInt16	m_usiLightCtrl_ID				= 8973;
        /// <summary>
        /// -1 is the lowest value LightCtrl accepts, named GPIO1_PinUse.HighActive. The upper bound
        /// is 1.
        /// </summary>
        protected int		m_iLightCtrl					= -1;
        protected UInt16	m_usiTriggerInputType_ID		= 9473;
        /// <summary>
        /// TriggerInputType clamps into 0..3, named by GPIO1_InputType.Low_Trigger and
        /// GPIO1_InputType.Optical_Command. 2 is inside that range.
        /// </summary>
        protected int		m_iTriggerInputType				= 2;
	
        #region SERIALIZATION AREA - MEMBERS

        /// <summary>
        ///   Flag to see if the member a modified since the last save/load operation
        /// </summary>
        private bool m_bModifiedFlag = false;
        #endregion


        #endregion
		
        #region SUB SECTION ENUMERATOR MEMBERS

        /// <summary>
        ///   Position indicator for the enumeration function
        /// </summary>
        private int m_iEnumeratorPos = -1;
		
        #endregion

        #region BASIC - SUB SECTION CONSTRUCTOR/DESTRUCTOR

        /// <summary>
        ///   Contructor 
        /// </summary>
        /// <param name="oDevice">Reference on the device object which implements this interface</param>
        public Device_ParameterList( Device_Device oDevice )
        {
            // A null device is rejected here. SendAllParameter and RequestAllParameter later
            // dereference m_oDevice to reach its communicator.
            if(oDevice == null)
                throw new System.ArgumentNullException("Device oDevice" , "Device_Parameters(): Contructor was called with null reference");

            // Store reference to "parent"
            m_oDevice = oDevice;

            // Create unique ParameterArrayList
            m_oaParameterArrayList = new ArrayList();
            // The parameter entries are created after the list exists. Each entry receives this
            // list as its last constructor argument.
            InitParameterArray();
        }
		
        /// <summary>
        ///   Constructor 
        /// </summary>
        public Device_ParameterList ()
        {
            // This constructor leaves the device reference null. Initialize must supply one before
            // SendAllParameter or RequestAllParameter is called, since both read
            // m_oDevice.Device_Communicator without a null check.
            m_oDevice = null;

            // Create unique ParameterArrayList
            m_oaParameterArrayList = new ArrayList();
            InitParameterArray();
        }

        /// <summary>
        ///   Serialization constructor
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        protected Device_ParameterList ( System.Runtime.Serialization.SerializationInfo oSerInfo , 
            System.Runtime.Serialization.StreamingContext oStrmContext )
        {
            m_oDevice = null;

            // Create unique ParameterArrayList
            m_oaParameterArrayList = new ArrayList();
            // The entries are built before Deserialize runs. Deserialize only assigns the backing
            // fields and does not rebuild or touch the entry list.
            InitParameterArray();

            // The bool returned by Deserialize is discarded. A stream with missing names still
            // yields an object, with fallback values in place of the missing ones, and no error
            // reaches the caller.
            Deserialize(oSerInfo , oStrmContext);
        }
		
        /// <summary>
        ///   Destructor
        /// </summary>
        ~Device_ParameterList()
        {
            // The finalizer runs the same Dispose as explicit callers. Because of the
            // m_bIsDisposed check, an object that was already disposed does nothing more here.
            Dispose();
        }
        #endregion
    
        #region SUB SECTION DISPOSABLE

        /// <summary>
        ///   Returns if the current object is disposed
        /// </summary>
        public bool IsDisposed
        {
            // This reports whether Dispose has run. It does not stop other members from being used
            // afterwards, when the entry list is empty.
            get { return m_bIsDisposed; }
        }

        /// <summary>
        ///   Destructor
        /// </summary>
        public void Dispose()
        {
            // Dispose can be called any number of times: every call after the first returns here
            // without touching the list or the event.
            if( m_bIsDisposed == true )
                return;

            // The flag is set before the entries are disposed. Any call back into Dispose during
            // that loop therefore returns at once instead of walking the list again.
            m_bIsDisposed = true;
            int iCount = 0;
			
            #region Dispose ArrayList
            // delete the list
            if(m_oaParameterArrayList != null)
            {
                for(iCount = 0; iCount < m_oaParameterArrayList.Count; iCount++)
                {
                    // Entries that are not Device_Parameter are skipped. The (object) cast makes
                    // the following null test a plain reference comparison, so no == operator
                    // defined on Device_Parameter is used.
                    Device_Parameter oParam = m_oaParameterArrayList[iCount] as Device_Parameter;
                    if((object)oParam != null)
                        oParam.Dispose();
                }
                // After this, Count is 0, so enumeration, indexing and both transfer methods see
                // an empty list.
                m_oaParameterArrayList.Clear();
            }
            #endregion

            #region Remove all event handlers
			
            if(m_delEvent_ListContentChanged != null)
            {
                // The invocation list is copied first so that each handler can be removed while
                // iterating over the copy. The field is then set to null so that later
                // ListContentChanged_Raise calls do nothing.
                System.Delegate[] delegateList = m_delEvent_ListContentChanged.GetInvocationList();
                foreach( System.Delegate MyDelegate in delegateList)
                {
                    EventHandler EvHandler = (EventHandler) MyDelegate;
                    m_delEvent_ListContentChanged -= EvHandler; 
                }
                m_delEvent_ListContentChanged = null;	
            }
			
            #endregion

            #region free references
            
            // free the references
            m_oDevice = null;
            
            #endregion
        }
        #endregion
        
        #region SUB SECTION INTERNAL METHODS - INITIALIZING

        /// <summary>
        ///   Supports the constructors to fill the ArrayList of the configuration parameter.
        /// </summary>
        //-----------------------------------------------------------------------------
        private void InitParameterArray ()
        {
            // prepare the list
            if ( m_oaParameterArrayList == null )
                m_oaParameterArrayList = new ArrayList();

            // Clearing first keeps the entries from being added twice if this runs again. IndexOf
            // stops at the first match, so a duplicate would shadow the later copy.
            if ( m_oaParameterArrayList.Count > 0 )
                m_oaParameterArrayList.Clear();

            // add the parameter which can be used
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameRate_ID , (byte)0 , this));
            // Every entry is created with the byte argument 0. GetParameterValue and
            // SetParameterValue answer only for SubIndex 0, and IndexOf matches on both ID and
            // SubIndex.
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameRate_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameRate_Max_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameRateUnit_ID , (byte)0 , this));

            // The order of these Add calls is the order in which SendAllParameter writes the
            // entries and RequestAllParameter reads them. Inserting, removing or moving an entry
            // changes the layout of the exchanged "PARAM_" data.
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiExposureTime_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiExposureTime_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiExposureTime_Max_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiGain_ID , (byte)0 , this));

            m_oaParameterArrayList.Add( new Device_Parameter(m_usiGain_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiGain_Max_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiAutoBrightness_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameDepth_ID , (byte)0 , this));

            // The frame size and position entries follow the light-control group. Their order is
            // part of the exchanged layout like all the others.
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameWidth_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameWidth_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameWidth_Max_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameHeight_ID , (byte)0 , this));

            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameHeight_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiFrameHeight_Max_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiPosition_X_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiPosition_Y_ID , (byte)0 , this));
            
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiImageQuality_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiImageQuality_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiImageQuality_Max_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiImageProcess_ID , (byte)0 , this));

            // The four trigger entries hold long values in GetParameterValue and
            // SetParameterValue, unlike the int entries before them.
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordTriggerPrePost_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordTriggerDelay_ID , (byte)0 , this));		
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordTriggerDelay_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordTriggerDelay_Max_ID , (byte)0 , this));

            // RecordDuration and its two bounds are longs as well. RecordRepeat_MaxNumRecords is
            // placed after TriggerInputType rather than next to RecordRepeat, and that placement
            // fixes its slot in the transfer.
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordType_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordDurationType_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordDuration_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordDuration_Min_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordDuration_Max_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordRepeat_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiLightCtrl_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiTriggerInputType_ID , (byte)0 , this));
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiRecordRepeat_MaxNumRecords_ID , (byte)0 , this));

            // The auto-size entry comes last, so it occupies the final slot in both transfer
            // directions.
            m_oaParameterArrayList.Add( new Device_Parameter(m_usiAutoSizeFrame_ID , (byte)0 , this));
        }

        #endregion

        #region SUB SECTION MISC

        /// <summary>
        ///   Supports the serialization constructor to init the parameters from the memory.
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        /// <returns></returns>
        //-----------------------------------------------------------------------------
        protected bool Deserialize ( System.Runtime.Serialization.SerializationInfo oSerInfo , 
            System.Runtime.Serialization.StreamingContext oStrmContext )
        {
            // bSucceeded turns false as soon as any single name cannot be read. Reading continues,
            // so all the other values are still loaded.
            bool bSucceeded = true;

            #region < try to init the attribut members >
            // Each name is read in its own try block. A missing name makes SerializationInfo throw
            // SerializationException, and the catch logs it, assigns the fallback value and clears
            // bSucceeded. Exceptions of any other type are not caught and leave the method.
            try{ m_iFrameRate						= oSerInfo.GetInt32("FrameRate");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameRate = 100; bSucceeded = false;}
            try{ m_iFrameRate_Min					= oSerInfo.GetInt32("FrameRate_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameRate_Min = 1; bSucceeded = false;}
            try{ m_iFrameRate_Max					= oSerInfo.GetInt32("FrameRate_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameRate_Max = 400; bSucceeded = false;}
            try{ m_iFrameRateUnit						= oSerInfo.GetInt32("FrameRateUnit");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameRateUnit = 0; bSucceeded = false;}

            try{ m_iExposureTime					= oSerInfo.GetInt32("ExposureTime");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iExposureTime = 1000; bSucceeded = false;}
            try{ m_iExposureTime_Min					= oSerInfo.GetInt32("ExposureTime_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iExposureTime_Min = 33; bSucceeded = false;}
            try{ m_iExposureTime_Max					= oSerInfo.GetInt32("ExposureTime_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iExposureTime_Max = 10000; bSucceeded = false;}
            try{ m_iGain						= oSerInfo.GetInt32("Gain");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iGain = 3; bSucceeded = false;}
            try{ m_iGain_Min					= oSerInfo.GetInt32("Gain_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iGain_Min = 1; bSucceeded = false;}
            try{ m_iGain_Max					= oSerInfo.GetInt32("Gain_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iGain_Max = 11; bSucceeded = false;}
            try{ m_iAutoBrightness					= oSerInfo.GetInt32("AutoBrightness");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iAutoBrightness = 1; bSucceeded = false;}
            try{ m_iFrameDepth					= oSerInfo.GetInt32("FrameDepth");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameDepth = 8; bSucceeded = false;}
		
            try{ m_iFrameWidth					= oSerInfo.GetInt32("FrameWidth");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameWidth = 640; bSucceeded = false;}
            try{ m_iFrameWidth_Min					= oSerInfo.GetInt32("FrameWidth_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameWidth_Min = 3; bSucceeded = false;}
            try{ m_iFrameWidth_Max					= oSerInfo.GetInt32("FrameWidth_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameWidth_Max = 640; bSucceeded = false;}
            // FrameRate is read before this line, so the fallback height uses the value just
            // loaded. For example, a frame rate of 100 gives 54720 / 100 = 547.2, truncated to
            // 547; a frame rate of 400 gives 136.8, truncated to 136.
            try{ m_iFrameHeight					= oSerInfo.GetInt32("FrameHeight");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameHeight = (int)( 54720d / m_iFrameRate); bSucceeded = false;}
            try{ m_iFrameHeight_Min					= oSerInfo.GetInt32("FrameHeight_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameHeight_Min = 2; bSucceeded = false;}
            try{ m_iFrameHeight_Max					= oSerInfo.GetInt32("FrameHeight_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iFrameHeight_Max = 480; bSucceeded = false;}
            try{ m_iPosition_X					= oSerInfo.GetInt32("Position_X");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iPosition_X = 0; bSucceeded = false;}
            try{ m_iPosition_Y					= oSerInfo.GetInt32("Position_Y");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iPosition_Y = 0; bSucceeded = false;}
            // AutoSizeFrame is stored as a bool by Serialize, so it must be read back with
            // GetBoolean rather than GetInt32.
            try{ m_bAutoSizeFrame					= oSerInfo.GetBoolean("AutoSizeFrame");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_bAutoSizeFrame = true; bSucceeded = false;}
            try{ m_iImageQuality				= oSerInfo.GetInt32("ImageQuality");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iImageQuality = 0; bSucceeded = false;}
            try{ m_iImageQuality_Min				= oSerInfo.GetInt32("ImageQuality_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iImageQuality_Min = 0; bSucceeded = false;}
            try{ m_iImageQuality_Max				= oSerInfo.GetInt32("ImageQuality_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iImageQuality_Max = 4; bSucceeded = false;}
            try{ m_iImageProcess				= oSerInfo.GetInt32("ImageProcess");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iImageProcess = 0; bSucceeded = false;}
            try{ m_iRecordTriggerPrePost	= oSerInfo.GetInt32("RecordTriggerPrePost");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iRecordTriggerPrePost = 1; bSucceeded = false;}
            // The trigger delay values and the record duration values are written as longs, so
            // they are read with GetInt64 to match.
            try{ m_lRecordTriggerDelay			= oSerInfo.GetInt64("RecordTriggerDelay");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_lRecordTriggerDelay = 0; bSucceeded = false;}
            try{ m_lRecordTriggerDelay_Min			= oSerInfo.GetInt64("RecordTriggerDelay_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_lRecordTriggerDelay_Min = 0; bSucceeded = false;}
            try{ m_lRecordTriggerDelay_Max			= oSerInfo.GetInt64("RecordTriggerDelay_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_lRecordTriggerDelay_Max = 10000; bSucceeded = false;}
            try{ m_iRecordType				= oSerInfo.GetInt32("RecordType");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iRecordType = 0; bSucceeded = false;}
            try{ m_iRecordDurationType			= oSerInfo.GetInt32("RecordDurationType");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iRecordDurationType = 0; bSucceeded = false;}
            try{ m_lRecordDuration				= oSerInfo.GetInt64("RecordDuration");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_lRecordDuration = 10; bSucceeded = false;}
            try{ m_lRecordDuration_Min			= oSerInfo.GetInt64("RecordDuration_Min");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_lRecordDuration_Min = 0; bSucceeded = false;}
            try{ m_lRecordDuration_Max			= oSerInfo.GetInt64("RecordDuration_Max");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_lRecordDuration_Max = 5000; bSucceeded = false;}
            try{ m_iRecordRepeat			= oSerInfo.GetInt32("RecordRepeat");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iRecordRepeat = 0; bSucceeded = false;}

            try{ m_iLightCtrl					= oSerInfo.GetInt32("LightCtrl");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iLightCtrl = 0; bSucceeded = false;}
            try{ m_iTriggerInputType				= oSerInfo.GetInt32("TriggerInputType");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iTriggerInputType = 2; bSucceeded = false;}		
            // The fallback for a missing RecordRepeat_MaxNumRecords is 1000, while a freshly
            // constructed list starts at 1.
            try{ m_iRecordRepeat_MaxNumRecords				= oSerInfo.GetInt32("RecordRepeat_MaxNumRecords");}
            catch(SerializationException e){System.Diagnostics.Trace.WriteLine(e.ToString()); m_iRecordRepeat_MaxNumRecords = 1000; bSucceeded = false;}

            #endregion

            // True only if every name was found. The serialization constructor ignores this
            // result.
            return bSucceeded;

        }

		/// <summary>
        ///   Initialise the object
        /// </summary>
        /// <param name="oDevice"></param>
        //-----------------------------------------------------------------------------
        public void Initialize ( Device_Device oDevice )
        {
            // Initialize only replaces the device reference. It does not reload, send or reset any
            // parameter value.
            if(oDevice == null)
                throw new System.ArgumentNullException("Device oDevice" , "Device_Parameters(): Initialize was called with null reference");
			
            // Store reference to "parent"
            m_oDevice = oDevice;

        }

        /// <summary>
        ///   Support the operation to store the parameters
        /// </summary>
        //-----------------------------------------------------------------------------
        protected void Serialize ( System.Runtime.Serialization.SerializationInfo oSerInfo , 
            System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            // These names must match the names Deserialize reads. A renamed key is not found on
            // load and silently falls back to its default. The raw fields are written, not the
            // clamped property values.
            oSerInfo.AddValue("FrameRate"				, m_iFrameRate);
            oSerInfo.AddValue("FrameRate_Min"			, m_iFrameRate_Min);
            oSerInfo.AddValue("FrameRate_Max"			, m_iFrameRate_Max);
            oSerInfo.AddValue("FrameRateUnit"			, m_iFrameRateUnit);

            oSerInfo.AddValue("ExposureTime"			, m_iExposureTime);
            oSerInfo.AddValue("ExposureTime_Min"		, m_iExposureTime_Min);
            oSerInfo.AddValue("ExposureTime_Max"		, m_iExposureTime_Max);
            oSerInfo.AddValue("Gain"					, m_iGain);

            oSerInfo.AddValue("Gain_Min"				, m_iGain_Min);
            oSerInfo.AddValue("Gain_Max"				, m_iGain_Max);
            oSerInfo.AddValue("AutoBrightness"			, m_iAutoBrightness);
            oSerInfo.AddValue("FrameDepth"				, m_iFrameDepth);

            // The width and height are stored as they are, even when they are not multiples of 8.
            // Only the setters and SendAllParameter snap them.
            oSerInfo.AddValue("FrameWidth"				, m_iFrameWidth);
            oSerInfo.AddValue("FrameWidth_Min"			, m_iFrameWidth_Min);			
            oSerInfo.AddValue("FrameWidth_Max"			, m_iFrameWidth_Max);
            oSerInfo.AddValue("FrameHeight"				, m_iFrameHeight);
		
            oSerInfo.AddValue("FrameHeight_Min"			, m_iFrameHeight_Min);
            oSerInfo.AddValue("FrameHeight_Max"			, m_iFrameHeight_Max);
            oSerInfo.AddValue("Position_X"				, m_iPosition_X);
            oSerInfo.AddValue("Position_Y"				, m_iPosition_Y);

            // This is the only value stored as a bool. All others are ints or, from the trigger
            // delay onward, longs.
            oSerInfo.AddValue("AutoSizeFrame"			, m_bAutoSizeFrame);
            oSerInfo.AddValue("ImageQuality"			, m_iImageQuality);
            oSerInfo.AddValue("ImageQuality_Min"		, m_iImageQuality_Min);
            oSerInfo.AddValue("ImageQuality_Max"		, m_iImageQuality_Max);
            oSerInfo.AddValue("ImageProcess"			, m_iImageProcess);

		
            oSerInfo.AddValue("RecordTriggerPrePost"	, m_iRecordTriggerPrePost);
            // These four trigger values are longs and must keep that type, or the GetInt64 reads
            // in Deserialize will not match.
            oSerInfo.AddValue("RecordTriggerDelay"		, m_lRecordTriggerDelay);
            oSerInfo.AddValue("RecordTriggerDelay_Min"	, m_lRecordTriggerDelay_Min);
            oSerInfo.AddValue("RecordTriggerDelay_Max"	, m_lRecordTriggerDelay_Max);
            oSerInfo.AddValue("RecordType"				, m_iRecordType);		
            oSerInfo.AddValue("RecordDurationType"		, m_iRecordDurationType);
            oSerInfo.AddValue("RecordDuration"			, m_lRecordDuration);
            oSerInfo.AddValue("RecordDuration_Min"		, m_lRecordDuration_Min);
            oSerInfo.AddValue("RecordDuration_Max"		, m_lRecordDuration_Max);
            oSerInfo.AddValue("RecordRepeat"			, m_iRecordRepeat);

            oSerInfo.AddValue("LightCtrl"				, m_iLightCtrl);
            oSerInfo.AddValue("TriggerInputType"		, m_iTriggerInputType);
            oSerInfo.AddValue("RecordRepeat_MaxNumRecords"			, m_iRecordRepeat_MaxNumRecords);
        }

        /// <summary>
        ///   Support the operation to store the parameters
        /// </summary>
        //-----------------------------------------------------------------------------
        public void GetObjectData ( System.Runtime.Serialization.SerializationInfo oSerInfo , 
            System.Runtime.Serialization.StreamingContext oStrmContext )
        {
            // This is the ISerializable entry point used by a formatter. It pairs with the
            // protected serialization constructor, which reads the same names back.
            Serialize(oSerInfo , oStrmContext);
        }

        /// <summary>
        ///   Copies values from a given object list to this one
        /// </summary>
        /// <param name="itfDevice_ParameterList"></param>
        //-----------------------------------------------------------------------------
        public void CopyFrom ( IDevice_ParameterList itfDevice_ParameterList )
        {
            // Each entry of this list is looked up in the source list by the same ID. Only IDs the
            // source can answer are copied, and the others keep their current values. A null
            // source throws as soon as the first entry is reached.
            IDevice_Parameter oParam = null;
            for(int iCount = 0; iCount < Count; iCount++)
            {
                oParam = this[iCount] as IDevice_Parameter;
                if(oParam != null)
                {
                    // oValue starts as a boxed byte and is replaced only when the source finds the
                    // ID. When the lookup returns false, nothing is assigned.
                    ValueType oValue = new byte();
                    if(itfDevice_ParameterList.GetParameterValue(oParam , ref oValue))
                        oParam.Value = oValue;
                }
            }
        }

        //-----------------------------------------------------------------------------
        public bool SendAllParameter() // Message
        {
            // Without a communicator nothing is sent or modified, and the method returns false.
            // m_oDevice itself must not be null here.
            if(m_oDevice.Device_Communicator != null)
            {
                // Block false data
                int ModouloFrameWidth = 	m_iFrameWidth % 8;
                // The raw width is rounded down to a multiple of 8 before sending; for example,
                // 645 % 8 = 5 gives 640. This works on the field directly, so the min/max clamping
                // of the property is not applied here.
                if( ModouloFrameWidth != 0 )
                {
                    m_iFrameWidth = m_iFrameWidth - ModouloFrameWidth;
                    m_bModifiedFlag = true;
                }

                // Block false data
                int ModouloFrameHeight = 	m_iFrameHeight % 8;
                // The height is snapped the same way; for example, 479 becomes 472. The modified
                // flag is set only if the value actually changes.
                if( ModouloFrameHeight != 0 )
                {
                    m_iFrameHeight = m_iFrameHeight - ModouloFrameHeight;
                    m_bModifiedFlag = true;
                }

                // Block false data
                int ModouloPosX = 	m_iPosition_X % 2;
                // Positions are made even; for example, 101 % 2 = 1 gives 100. A negative odd
                // value moves toward zero, because C# % keeps the sign of the dividend: -3 becomes
                // -2.
                if( ModouloPosX != 0 )
                {
                    m_iPosition_X = m_iPosition_X - ModouloPosX;
                    m_bModifiedFlag = true;
                }

                // Block false data
                int ModouloPosY = 	m_iPosition_Y % 2;
                if( ModouloPosY != 0 )
                {
                    m_iPosition_Y = m_iPosition_Y - ModouloPosY;
                    m_bModifiedFlag = true;
                }

                // The buffer size is counted in a first pass so that the array exactly fits what
                // the second pass writes.
                int iBufferSize = 0;
                int iParamCount = m_oaParameterArrayList.Count;

                // count up the needed bytes to store the parameter within the reports
                for(int iCount = 0; iCount < iParamCount; iCount++)
                {
                    // Entries that are not IDevice_Parameter are skipped in both passes, so the
                    // count and the writing stay consistent.
                    IDevice_Parameter oParam = m_oaParameterArrayList[iCount] as IDevice_Parameter;
                    if(oParam != null)
                    {
                        // Count up the ID and SUB Index fields (2 byte and 2 byte)
                        iBufferSize += 4;

                        // The size depends on the runtime type of each entry's Value. A null Value
                        // would throw NullReferenceException at GetType.
                        Object oParamValue = oParam.Value;
                        Type oValType = oParamValue.GetType();
                        // bool and int each add 4 bytes and long adds 8. Any other type, such as
                        // byte, adds nothing beyond the 4 header bytes. For example, an int entry
                        // takes 4 + 4 = 8 bytes and a long entry 4 + 8 = 12.
                        if(oValType == typeof(bool))
                            iBufferSize += 4;
                        if(oValType == typeof(int))
                            iBufferSize += 4;
                        else if(oValType == typeof(long))
                            iBufferSize += 8;
                    }
                }
				
                // create the buffer
                byte[] oDataBuffer = new byte[iBufferSize];
                System.IO.MemoryStream StreamMem = null;
                System.IO.BinaryWriter oBufferWriter = null;	

                // A MemoryStream built over an existing array cannot grow. If CANBinaryWriter
                // wrote more bytes than were counted above, writing past the end would throw
                // NotSupportedException.
                StreamMem = new System.IO.MemoryStream(oDataBuffer, 0 , oDataBuffer.Length);
                oBufferWriter = new System.IO.BinaryWriter( StreamMem );

                for(int iCount = 0; iCount < iParamCount; iCount++)
                {
                    IDevice_Parameter oParam = m_oaParameterArrayList[iCount] as IDevice_Parameter;
                    if(oParam != null)
                        CANBinaryWriter.Write(oBufferWriter , oParam );
                }

                // Closing the writer and stream does not release oDataBuffer. The array still
                // holds the written bytes and is handed to the package below.
                oBufferWriter.Close();
                StreamMem.Close();

                // The package name "PARAM_" is the same one RequestAllParameter asks for. Both
                // directions use the same entry order.
                Device_DataPackage Package_PARAM = new Device_DataPackage("PARAM_");
                Package_PARAM.Data = oDataBuffer;

                // The package is disposed on success and on failure. Any exception from sending is
                // wrapped in a DeviceException with the original as its inner exception, naming
                // this device as the source.
                try
                {
                    bool bRetVal = Package_PARAM.SendPackage(m_oDevice.Device_Communicator);
                    // Free the Package
                    Package_PARAM.Dispose();
                    return bRetVal;
                }
                catch(System.Exception e)
                {
                    Package_PARAM.Dispose();
                    // throw it to the upper layer
                    throw new DeviceException( m_oDevice as IDevice , "Could not send PARAM_" , e );
                }		
            }

            // Device was not connected
            return false;
        }
	
        //-----------------------------------------------------------------------------
        public bool RequestAllParameter() // Message
        {
            bool bRetVal = false;

            // Without a communicator the method returns false without creating a package.
            if(m_oDevice.Device_Communicator != null)
            {
                Device_DataPackage Package_PARAM = new Device_DataPackage ("PARAM_");

                try
                {
                    // If the request throws, the package is disposed and the error is raised again
                    // as a DeviceException. No parameter is changed in that case.
                    bRetVal = Package_PARAM.RequestPackage(m_oDevice.Device_Communicator);
                }
                catch(System.Exception e)
                {
                    // Free the Package
                    Package_PARAM.Dispose();
                    // throw it to the upper layer
                    throw new DeviceException( m_oDevice as IDevice , "Could not Request PARAM_" , e );
                }

                // The reply is parsed only when the request reported success. Otherwise bRetVal
                // stays false and the package is just disposed.
                if(bRetVal == true)
                {
                    byte[] oDataBuffer= Package_PARAM.Data;
                    System.IO.MemoryStream StreamMem= null;
                    System.IO.BinaryReader oBufferReader = null;

                    StreamMem = new System.IO.MemoryStream(oDataBuffer, 0 , oDataBuffer.Length);
                    oBufferReader = new System.IO.BinaryReader( StreamMem );

                    // A reply shorter than 296 bytes is rejected as a whole: no entry is read and
                    // the method returns false. Longer replies are read entry by entry in list
                    // order, the same order SendAllParameter writes.
                    if(StreamMem.Length >= 296)
                    {
                        int iParamCount = m_oaParameterArrayList.Count;
                        for(int iCount = 0; iCount < iParamCount; iCount++)
                        {
                            IDevice_Parameter oParam = m_oaParameterArrayList[iCount] as IDevice_Parameter;
                            if(oParam != null)
                                CANBinaryReader.Read(oBufferReader,oParam);
                        }
                    }
                    else
                        bRetVal = false;

                    // Closing the reader and stream here releases the wrapper objects; the
                    // package's Data array is left to the package's own Dispose.
                    oBufferReader.Close();
                    StreamMem.Close();
                }

                // Free the Package
                Package_PARAM.Dispose();
            }

            return bRetVal;
        }

        public bool ValidateAllParameter()
        {
            return true;
        }

        public bool DefaultAllParameter()
        {
            return true;
        }
		
        #endregion

        #region SUB SECTION DEVICE PARAMETER 


    #region --- MAIN IMAGE---
    // ---------- MAIN IMAGE PROPERTIES ----------

    //-----------------------------------------------------------------------------
		
    /// <summary>
    ///   Enabled/disables the automatic resizing of the frame size depending on framerate
    /// </summary>
    public bool AutoSizeFrame 
    {
        // The getter returns the flag as stored, without side effects.
        get
        {
            return m_bAutoSizeFrame;
        }
        set
        {
            // The flag is set only if the value differs from the current one. The normalization
            // below may set it again.
            if(m_bAutoSizeFrame != value)
                m_bModifiedFlag = true;
				
            m_bAutoSizeFrame = value;

            // Enabling auto size immediately forces the stored frame to its maximum size and the
            // window to position 0. With the default bounds that is 640 by 480 at (0, 0).
            // Disabling leaves all four fields as they are.
            if(m_bAutoSizeFrame == true)
            {
                if(m_iFrameHeight != FrameHeight_Max)
                    m_bModifiedFlag = true;
                m_iFrameHeight = FrameHeight_Max;
                if(m_iFrameWidth != FrameWidth_Max)
                    m_bModifiedFlag = true;
                m_iFrameWidth = FrameWidth_Max;

                // Lock position mechanic coordinates
                if(m_iPosition_X != Position_X_Min)
                    m_bModifiedFlag = true;
                m_iPosition_X = Position_X_Min;
                if(m_iPosition_Y != Position_Y_Min)
                    m_bModifiedFlag = true;	
                m_iPosition_Y = Position_Y_Min;			
            }

        }
    }

    //-----------------------------------------------------------------------------

    /// <summary>
    ///   Position of the picture window: X
    /// </summary>
    public int Position_X
    {
        // This getter can change state: it rewrites m_iPosition_X and may set the modified flag.
        // Simply reading the property can therefore mark the list as modified.
        get
        {
            #region PROPERTIES

            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				if(m_iPosition_X != Position_X_Min)
					m_bModifiedFlag = true;
				m_iPosition_X = Position_X_Min;
			}


            // Position_X_Max calls the FrameWidth getter, which may itself rewrite the width. With
            // a width of 320, values above 320 become 320.
            if(m_iPosition_X < Position_X_Min)
            {
                if(m_iPosition_X != Position_X_Min)
                    m_bModifiedFlag = true;
                m_iPosition_X = Position_X_Min;
            }
            else if(m_iPosition_X > Position_X_Max)
            {
                if(m_iPosition_X != Position_X_Max)
					m_bModifiedFlag = true;
                m_iPosition_X = Position_X_Max;
            }
            
            // Block false data
			int Modouloetwas = 	m_iPosition_X % 2;
            // After clamping, an odd position is rounded down to an even one; for example, 101
            // becomes 100.
            if( Modouloetwas != 0 )
            {
				m_bModifiedFlag = true;
                m_iPosition_X = m_iPosition_X - Modouloetwas;
            }
            #endregion

            return m_iPosition_X;
        }
        set
        {
            // The new value is stored first, then corrected by the same rules as the getter. With
            // auto size off and a width of 320, setting 333 yields 320, setting 101 yields 100,
            // and setting -4 yields 0.
            if(m_iPosition_X != value)
                m_bModifiedFlag = true;

            m_iPosition_X = value;

            #region PROPERTIES

            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				if(m_iPosition_X != Position_X_Min)
					m_bModifiedFlag = true;
				m_iPosition_X = Position_X_Min;
			}


            if(m_iPosition_X < Position_X_Min)
            {
                if(m_iPosition_X != Position_X_Min)
                    m_bModifiedFlag = true;
                m_iPosition_X = Position_X_Min;
            }
            else if(m_iPosition_X > Position_X_Max)
            {
                if(m_iPosition_X != Position_X_Max)
					m_bModifiedFlag = true;
                m_iPosition_X = Position_X_Max;
            }
            
            // Block false data
			int Blubb = 	m_iPosition_X % 2;
            if( Blubb != 0 )
            {
				m_bModifiedFlag = true;
                m_iPosition_X = m_iPosition_X - Blubb;
            }
            #endregion

        }
    }


    //-----------------------------------------------------------------------------

    /// <summary>
    ///   Position of the picture window: X  minimum
    /// </summary>
    public int Position_X_Min
    {
        get
        {
            // The window origin cannot go below 0 on either axis.
            return 0;
        }
    }


    //-----------------------------------------------------------------------------

    /// <summary>
    ///   Position of the picture window: X maximum
    /// </summary>
    public int Position_X_Max
    {
        get
        {
            #region PROPERTIES
            // The window must fit inside 640 columns. A width of 640 leaves only position 0, and a
            // width of 320 allows up to 320.
            return 640 - FrameWidth ;
            #endregion
        }
    }

    //-----------------------------------------------------------------------------

    /// <summary>
    ///   Position of the picture window: Y
    /// </summary>
    public int Position_Y
    {
        get
        {
            #region PROPERTIES

            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				// The Y position follows the same rules as X: auto size pins it to 0, then it is
				// clamped, then rounded down to an even number.
				if(m_iPosition_Y != Position_Y_Min)
					m_bModifiedFlag = true;
				m_iPosition_Y = Position_Y_Min;
			}

            if(m_iPosition_Y < Position_Y_Min)
            {
                if(m_iPosition_Y != Position_Y_Min)
                    m_bModifiedFlag = true;
                m_iPosition_Y = Position_Y_Min;
            }
            else if(m_iPosition_Y > Position_Y_Max)
            {
                if(m_iPosition_Y != Position_Y_Max)
					m_bModifiedFlag = true;
                m_iPosition_Y = Position_Y_Max;
            }
            
            // Block false data
			int Modouloetwas = 	m_iPosition_Y % 2;
            if( Modouloetwas != 0 )
            {
				m_bModifiedFlag = true;
                m_iPosition_Y = m_iPosition_Y - Modouloetwas;
            }
            #endregion

            return m_iPosition_Y;
        }
        set
        {
            // As with X, setting Y stores the value and then normalizes it. With a height of 240
            // and auto size off, setting 301 gives 240, and setting 55 gives 54.
            if(m_iPosition_Y != value)
                m_bModifiedFlag = true;

            m_iPosition_Y = value;

            #region PROPERTIES

            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				if(m_iPosition_Y != Position_Y_Min)
					m_bModifiedFlag = true;
				m_iPosition_Y = Position_Y_Min;
			}


            if(m_iPosition_Y < Position_Y_Min)
            {
                if(m_iPosition_Y != Position_Y_Min)
                    m_bModifiedFlag = true;
                m_iPosition_Y = Position_Y_Min;
            }
            else if(m_iPosition_Y > Position_Y_Max)
            {
                if(m_iPosition_Y != Position_Y_Max)
					m_bModifiedFlag = true;
                m_iPosition_Y = Position_Y_Max;
            }
            
            // Block false data
			int Modouloetwas = 	m_iPosition_Y % 2;
            if( Modouloetwas != 0 )
            {
				m_bModifiedFlag = true;
                m_iPosition_Y = m_iPosition_Y - Modouloetwas;
            }
            #endregion

        }
    }

    //-----------------------------------------------------------------------------

    /// <summary>
    ///   Position of the picture window: Y  minimum
    /// </summary>
    public int Position_Y_Min
    {
        get
        {
            return 0;
        }
    }


    //-----------------------------------------------------------------------------


    /// <summary>
    ///   Position of the picture window: Y maximum
    /// </summary>
    public int Position_Y_Max
    {
        get
        {
            #region PROPERTIES
            // The window must fit inside 480 rows, so the highest Y position is 480 minus the
            // current frame height.
            return 480 - FrameHeight;
            #endregion
        }
    }


    #endregion

    #region --- IMAGE SIZE ---
    //-----------------------------------------------------------------------------

    public int FrameWidth
    {
        // The getter applies auto size and clamps, but does not snap to a multiple of 8. A raw
        // width of 101 set through SetParameterValue reads as 101, while 645 reads as 640.
        get
        {
            #region PROPERTIES

            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				if(m_iFrameWidth != FrameWidth_Max)
					m_bModifiedFlag = true;
				m_iFrameWidth = FrameWidth_Max;
			}

            if(m_iFrameWidth < FrameWidth_Min)
            {
                if(m_iFrameWidth != FrameWidth_Min)
                    m_bModifiedFlag = true;
                m_iFrameWidth = FrameWidth_Min;
            }
            else if(m_iFrameWidth  > FrameWidth_Max)
            {
                if(m_iFrameWidth != FrameWidth_Max)
					m_bModifiedFlag = true;
                m_iFrameWidth = FrameWidth_Max;
            }
            #endregion

            return m_iFrameWidth;
        }
        set
        {
            #region PROPERTIES
            // The requested width is stored, pinned to the maximum if auto size is on, clamped,
            // and then rounded down to a multiple of 8. With auto size off, 101 gives 96 and 700
            // gives 640.
            if(m_iFrameWidth != value)
                m_bModifiedFlag = true;

            m_iFrameWidth = value;

            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				if(m_iFrameWidth != FrameWidth_Max)
					m_bModifiedFlag = true;
				m_iFrameWidth = FrameWidth_Max;
			}


            // Both bounds come from getters that already round them to multiples of 8. A clamped
            // width that is then snapped down therefore cannot fall below FrameWidth_Min.
            if(m_iFrameWidth < FrameWidth_Min)
            {
                if(m_iFrameWidth != FrameWidth_Min)
                    m_bModifiedFlag = true;
                m_iFrameWidth = FrameWidth_Min;
            }
            else if(m_iFrameWidth  > FrameWidth_Max)
            {
                if(m_iFrameWidth != FrameWidth_Max)
					m_bModifiedFlag = true;
                m_iFrameWidth = FrameWidth_Max;
            }
            // Block false data
			int ModouloFrameWidth = 	m_iFrameWidth % 8;
            if( ModouloFrameWidth != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameWidth = m_iFrameWidth - ModouloFrameWidth;
            }
			
            // Block false data
			int ModouloFrameHeight = 	m_iFrameHeight % 8;
            // Setting the width also snaps the stored height to a multiple of 8, even though the
            // height was not changed. For example, a raw height of 479 becomes 472.
            if( ModouloFrameHeight != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameHeight = m_iFrameHeight - ModouloFrameHeight;
            }

            #endregion
        }
    }

    //-----------------------------------------------------------------------------
    public int FrameWidth_Min
    {
        // This getter rewrites the stored minimum as well as returning it. Any value fed in
        // through SetParameterValue or Deserialize is rounded down to a multiple of 8 on the next
        // read.
        get
        {
            #region PROPERTIES

            // Block false data
            int Modoulo = 	m_iFrameWidth_Min % 8;
            if( Modoulo != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameWidth_Min = m_iFrameWidth_Min - Modoulo;
            }
		
            #endregion


            return m_iFrameWidth_Min;
        }
    }
    //-----------------------------------------------------------------------------
    public int FrameWidth_Max
    {
        // The maximum is rounded down to a multiple of 8 on read. A maximum of 650 set through
        // SetParameterValue reads as 648.
        get
        {
            #region PROPERTIES


            // Block false data
            int Modoulo = 	m_iFrameWidth_Max % 8;
            if( Modoulo != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameWidth_Max = m_iFrameWidth_Max - Modoulo;
            }

            #endregion


            return m_iFrameWidth_Max;
        }
    }
    //-----------------------------------------------------------------------------

    public int FrameHeight
    {
        // Like FrameWidth, this getter pins to the maximum under auto size and clamps, but does
        // not round to 8.
        get
        {
            #region PROPERTIES
            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				if(m_iFrameHeight != FrameHeight_Max)
					m_bModifiedFlag = true;
				m_iFrameHeight = FrameHeight_Max;
			}

            if(m_iFrameHeight < FrameHeight_Min)
            {
                if(m_iFrameHeight != FrameHeight_Min)
                    m_bModifiedFlag = true;
                m_iFrameHeight = FrameHeight_Min;
            }
            else if(m_iFrameHeight  > FrameHeight_Max)
            {
                if(m_iFrameHeight != FrameHeight_Max)
					m_bModifiedFlag = true;
                m_iFrameHeight = FrameHeight_Max;
            }
            #endregion

            return m_iFrameHeight;
        }
        set
        {
            // The flow mirrors the FrameWidth setter. The requested height is stored, pinned,
            // clamped and rounded down to a multiple of 8; for example, 300 becomes 296. The
            // stored width is snapped as well.
            if(m_iFrameHeight != value)
                m_bModifiedFlag = true;
            m_iFrameHeight = value;
            #region PROPERTIES
            // Check Auto Werte
            
			if(m_bAutoSizeFrame == true)
			{
				if(m_iFrameHeight != FrameHeight_Max)
					m_bModifiedFlag = true;
				m_iFrameHeight = FrameHeight_Max;
			}


            if(m_iFrameHeight < FrameHeight_Min)
            {
                if(m_iFrameHeight != FrameHeight_Min)
                    m_bModifiedFlag = true;
                m_iFrameHeight = FrameHeight_Min;
            }
            else if(m_iFrameHeight  > FrameHeight_Max)
            {
                if(m_iFrameHeight != FrameHeight_Max)
					m_bModifiedFlag = true;
                m_iFrameHeight = FrameHeight_Max;
            }


            // Block false data
			int ModouloFrameWidth = 	m_iFrameWidth % 8;
            if( ModouloFrameWidth != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameWidth = m_iFrameWidth - ModouloFrameWidth;
            }
			
            // Block false data
			int ModouloFrameHeight = 	m_iFrameHeight % 8;
            if( ModouloFrameHeight != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameHeight = m_iFrameHeight - ModouloFrameHeight;
            }

			#endregion
        }
    }

    //-----------------------------------------------------------------------------
    public int FrameHeight_Min
    {
        // With the initial minimum of 3, this returns 0 and stores 0 back.
        get
        {
            #region PROPERTIES

            // Block false data
            int Modoulo = 	m_iFrameHeight_Min % 8;
            if( Modoulo != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameHeight_Min = m_iFrameHeight_Min - Modoulo;
            }

            #endregion


            return m_iFrameHeight_Min;
        }
    }

    //-----------------------------------------------------------------------------

    public int FrameHeight_Max
    {
        // With the default 480, already a multiple of 8, nothing changes. A value such as 490 set
        // through SetParameterValue reads as 488.
        get
        {
            #region PROPERTIES


            // Block false data
            int Modoulo = 	m_iFrameHeight_Max % 8;
            if( Modoulo != 0 )
            {
				m_bModifiedFlag = true;
                m_iFrameHeight_Max = m_iFrameHeight_Max - Modoulo;
            }

            #endregion


            return m_iFrameHeight_Max;
        }
    }
    #endregion

    #region --- IMAGE QUALITY ---

    //-----------------------------------------------------------------------------
    public int ImageQuality
    {
        get
        {
            #region PROPERTIES
            // Reading clamps into [ImageQuality_Min, ImageQuality_Max] and sets the modified flag
            // only when a correction is made.
            if(m_iImageQuality < ImageQuality_Min)
            {
                m_iImageQuality = ImageQuality_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iImageQuality > ImageQuality_Max)
            {
                m_iImageQuality = ImageQuality_Max;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iImageQuality;
        }
        set
        {
            #region PROPERTIES
            // Setting marks the list modified when the value differs, then clamps; with the
            // default bounds 0..4, setting 7 stores 4.
            if(m_iImageQuality != value)
                m_bModifiedFlag = true;

            m_iImageQuality = value;

            if(m_iImageQuality < ImageQuality_Min)
            {
                m_iImageQuality = ImageQuality_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iImageQuality > ImageQuality_Max)
            {
                m_iImageQuality = ImageQuality_Max;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------

    public int ImageQuality_Min
    {
        get	// Quelle: Help Tool
        {
            // The bounds are returned as stored and are not checked against each other.
            // SetParameterValue can set a minimum above the maximum.
            return m_iImageQuality_Min;
        }
    }

    //-----------------------------------------------------------------------------

    public int ImageQuality_Max
    {
        get	// Quelle: Help Tool
        {
            return m_iImageQuality_Max;

        }
    }

    //-----------------------------------------------------------------------------

    #endregion

    #region --- IMAGE AUGMENTED ---
    //-----------------------------------------------------------------------------
    public int ImageProcess
    {
        get
        {
            #region PROPERTIES
            // Values below 0 become Image_Processing.Normal (0) and values above 5 become
            // Image_Processing.Left_Right_Inversion_And_Upside_Down (5). Values from 0 to 5 are
            // kept as given.
            if(m_iImageProcess < 0)
            {
                m_iImageProcess = (int)Image_Processing.Normal;
                m_bModifiedFlag = true;
            }
            else if(m_iImageProcess > 5)
            {
                m_iImageProcess = (int)Image_Processing.Left_Right_Inversion_And_Upside_Down;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iImageProcess;
        }
        set
        {
            #region PROPERTIES
            // Setting 9 stores 9, sets the modified flag and then clamps it to 5; setting 3 is
            // kept as 3.
            if(m_iImageProcess != value)
                m_bModifiedFlag = true;

            m_iImageProcess = value;

            if(m_iImageProcess < 0)
            {
                m_iImageProcess = (int)Image_Processing.Normal;
                m_bModifiedFlag = true;
            }
            else if(m_iImageProcess > 5)
            {
                m_iImageProcess = (int)Image_Processing.Left_Right_Inversion_And_Upside_Down;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------

    #endregion

    #region --- IMAGE TIMING ---
    //-----------------------------------------------------------------------------
    public int FrameRate
    {
        get
        {
            #region PROPERTIES
            // Reading clamps into [FrameRate_Min, FrameRate_Max]; with the defaults, a raw 0 reads
            // as 1 and a raw 500 reads as 400.
            if(m_iFrameRate < FrameRate_Min)
            {
                m_iFrameRate = FrameRate_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iFrameRate > FrameRate_Max)
            {
                m_iFrameRate = FrameRate_Max;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iFrameRate;
        }
        set
        {
            #region PROPERTIES
            // Setting applies the same range. The frame size does not change with the frame rate
            // here; only Deserialize's fallback height uses it.
            if(m_iFrameRate != value)
                m_bModifiedFlag = true;

            m_iFrameRate = value;

            if(m_iFrameRate < FrameRate_Min)
            {
                m_iFrameRate = FrameRate_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iFrameRate > FrameRate_Max)
            {
                m_iFrameRate = FrameRate_Max;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------

    public int FrameRate_Min
    {
        get
        {
            return m_iFrameRate_Min;
        }
    }

    //-----------------------------------------------------------------------------

    public int FrameRate_Max
    {
        get
        {
            return m_iFrameRate_Max;
        }
    }

    //-----------------------------------------------------------------------------

    public int FrameRateUnit
    {
        get
        {
            #region PROPERTIES
            // The unit is limited to 0..6 by literal bounds. There are no bound fields or
            // parameter IDs for them.
            if(m_iFrameRateUnit < 0)
            {
                m_iFrameRateUnit = 0;
                m_bModifiedFlag = true;
            }
            else if(m_iFrameRateUnit > 6)
            {
                m_iFrameRateUnit = 6;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iFrameRateUnit;
        }

        set
        {
            #region PROPERTIES
            if(m_iFrameRateUnit != value)
                m_bModifiedFlag = true;

            m_iFrameRateUnit = value;

            if(m_iFrameRateUnit < 0)
            {
                m_iFrameRateUnit = 0;
                m_bModifiedFlag = true;
            }
            else if(m_iFrameRateUnit > 6)
            {
                m_iFrameRateUnit = 6;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }


    //-----------------------------------------------------------------------------

    #endregion

    #region --- LIGHT CONTROL ---

    //-----------------------------------------------------------------------------

    public int AutoBrightness
    {
        get
        {
            #region PROPERTIES
            // Values below 0 become Image_Brightness.Manually (0), and values above 1 become 1.
            if(m_iAutoBrightness < 0)
            {
                m_bModifiedFlag = true;
                m_iAutoBrightness = (int)Image_Brightness.Manually;
            }
            else if(m_iAutoBrightness > 1)
            {
                m_iAutoBrightness = 1;
                m_bModifiedFlag = true;
            }
                #endregion

            return m_iAutoBrightness;
        }
        set
        {
            #region PROPERTIES
            if(m_iAutoBrightness != value)
                m_bModifiedFlag = true;

            m_iAutoBrightness = value;

            if(m_iAutoBrightness < 0)
            {
                m_bModifiedFlag = true;
                m_iAutoBrightness = (int)Image_Brightness.Manually;
            }
            else if(m_iAutoBrightness > 1)
            {
                m_iAutoBrightness = 1;
                m_bModifiedFlag = true;
            }
                #endregion
        }
    }

    //-----------------------------------------------------------------------------

    public int ExposureTime
    {
        get
        {
            #region PROPERTIES
            // Reading or writing keeps the exposure time inside [ExposureTime_Min,
            // ExposureTime_Max], which are only changed through SetParameterValue or Deserialize.
            if(m_iExposureTime < ExposureTime_Min)
            {
                m_iExposureTime = ExposureTime_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iExposureTime > ExposureTime_Max)
            {
                m_iExposureTime = ExposureTime_Max;
                m_bModifiedFlag = true;
            }
                #endregion

            return m_iExposureTime;
        }
        set
        {
            #region PROPERTIES
            if(m_iExposureTime != value)
                m_bModifiedFlag = true;

            m_iExposureTime = value;

            if(m_iExposureTime < ExposureTime_Min)
            {
                m_iExposureTime = ExposureTime_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iExposureTime > ExposureTime_Max)
            {
                m_iExposureTime = ExposureTime_Max;
                m_bModifiedFlag = true;
            }
                #endregion
        }
    }

    //-----------------------------------------------------------------------------

    public int ExposureTime_Min
    {
        get
        {
            return m_iExposureTime_Min;
        }
    }

    //-----------------------------------------------------------------------------

    public int ExposureTime_Max
    {
        get
        {
            return m_iExposureTime_Max;
        }
    }

    //-----------------------------------------------------------------------------

    public int Gain
    {
        get
        {
            #region PROPERTIES
            // Reading or writing keeps the gain inside [Gain_Min, Gain_Max]; with the defaults, a
            // request of 0 becomes 1 and 20 becomes 11.
            if(m_iGain < Gain_Min)
            {
                m_iGain = Gain_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iGain > Gain_Max)
            {
                m_iGain = Gain_Max;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iGain;
        }
        set
        {
            #region PROPERTIES
            if(m_iGain != value)
                m_bModifiedFlag = true;

            m_iGain = value;

            if(m_iGain < Gain_Min)
            {
                m_iGain = Gain_Min;
                m_bModifiedFlag = true;
            }
            else if(m_iGain > Gain_Max)
            {
                m_iGain = Gain_Max;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------

    public int Gain_Min
    {
        get
        {
            return m_iGain_Min;
        }
    }

    //-----------------------------------------------------------------------------

    public int Gain_Max
    {
        get
        {
            return m_iGain_Max;
        }
    }

    //-----------------------------------------------------------------------------

    public int FrameDepth
    {
        get
        {
            return m_iFrameDepth;
        }
        set
        {
            #region PROPERTIES
            // FrameDepth has no range: any value is stored, and the modified flag is set only when
            // it differs.
            if(m_iFrameDepth != value)
                m_bModifiedFlag = true;

            m_iFrameDepth = value;
            #endregion
        }
    }

    //-----------------------------------------------------------------------------

    #endregion

    #region --- Var 2 ---
    //-----------------------------------------------------------------------------
    public int RecordTriggerPrePost
    {
        get
        {
            #region PROPERTIES
            // Every value of 0 or above is replaced by 1, so this property only ever yields 1 or
            // -1. A stored 0 is rewritten to 1 on read.
            if(m_iRecordTriggerPrePost >= 0)
            {
                m_iRecordTriggerPrePost = 1;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordTriggerPrePost < (-1))
            {
                m_iRecordTriggerPrePost = -1;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iRecordTriggerPrePost;
        }
        set
        {
            #region PROPERTIES
            // Setting 0 stores 1 and setting -5 stores -1; setting -1 is kept.
            if(m_iRecordTriggerPrePost != value)
                m_bModifiedFlag = true;

            m_iRecordTriggerPrePost = value;

            if(m_iRecordTriggerPrePost >= 0)
            {
                m_iRecordTriggerPrePost = 1;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordTriggerPrePost < (-1))
            {
                m_iRecordTriggerPrePost = -1;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------
    public long RecordTriggerDelay
    {
        get
        {
            #region PROPERTIES
            // The upper limit is RecordTriggerDelay_Max_Uncertain, not RecordTriggerDelay_Max.
            // With the default maximum of 10000, a delay of 12000 is accepted and 20000 is reduced
            // to 15000.
            if(m_lRecordTriggerDelay < RecordTriggerDelay_Min)
            {
                m_lRecordTriggerDelay = RecordTriggerDelay_Min;
                m_bModifiedFlag = true;
            }
            else if(m_lRecordTriggerDelay > RecordTriggerDelay_Max_Uncertain)
            {
                m_lRecordTriggerDelay = RecordTriggerDelay_Max_Uncertain;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_lRecordTriggerDelay;
        }
        set
        {
            #region PROPERTIES
            if(m_lRecordTriggerDelay != value)
                m_bModifiedFlag = true;

            // Setting follows the same bounds; a negative delay with the default minimum 0 is
            // stored as 0.
            m_lRecordTriggerDelay = value;

            if(m_lRecordTriggerDelay < RecordTriggerDelay_Min)
            {
                m_lRecordTriggerDelay = RecordTriggerDelay_Min;
                m_bModifiedFlag = true;
            }
            else if(m_lRecordTriggerDelay > RecordTriggerDelay_Max_Uncertain)
            {
                m_lRecordTriggerDelay = RecordTriggerDelay_Max_Uncertain;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }
    //-----------------------------------------------------------------------------
    public long RecordTriggerDelay_Min
    {
        get
        {
            return m_lRecordTriggerDelay_Min;
        }
    }
    //-----------------------------------------------------------------------------
    public long RecordTriggerDelay_Max
    {
        get
        {
            return m_lRecordTriggerDelay_Max;
        }
    }

    //-----------------------------------------------------------------------------
    public long RecordTriggerDelay_Max_Uncertain
    {
        get
        {
            // The product is computed in double and truncated back to long. For example, a maximum
            // of 10001 gives 15001.5, returned as 15001.
            return (long)((double)RecordTriggerDelay_Max * 1.5);
        }
    }
    //-----------------------------------------------------------------------------
    public int RecordType
    {
        get
        {
            #region PROPERTIES
            // Values below 0 become Image_ImageRecording.Manual_Start (0), and values above 2
            // become Image_ImageRecording.End_Trigger (2).
            if(m_iRecordType < 0)
            {
                m_iRecordType = (int)Image_ImageRecording.Manual_Start;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordType > 2)
            {
                m_iRecordType = (int)Image_ImageRecording.End_Trigger;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iRecordType;
        }
        set
        {
            #region PROPERTIES
            if(m_iRecordType != value)
                m_bModifiedFlag = true;

            m_iRecordType = value;

            if(m_iRecordType < 0)
            {
                m_iRecordType = (int)Image_ImageRecording.Manual_Start;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordType > 2)
            {
                m_iRecordType = (int)Image_ImageRecording.End_Trigger;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------
    public int RecordDurationType
    {
        get
        {
            #region PROPERTIES
            // The duration type is limited to Image_RecordingDuration.Time (0) or
            // Image_RecordingDuration.Images (1).
            if(m_iRecordDurationType < 0)
            {
                m_iRecordDurationType = (int)Image_RecordingDuration.Time;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordDurationType > 1)
            {
                m_iRecordDurationType = (int)Image_RecordingDuration.Images;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iRecordDurationType;
        }
        set
        {
            #region PROPERTIES
            if(m_iRecordDurationType != value)
                m_bModifiedFlag = true;

            m_iRecordDurationType = value;

            if(m_iRecordDurationType < 0)
            {
                m_iRecordDurationType = (int)Image_RecordingDuration.Time;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordDurationType > 1)
            {
                m_iRecordDurationType = (int)Image_RecordingDuration.Images;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }


    //-----------------------------------------------------------------------------
    public long RecordDuration
    {
        get
        {
            #region PROPERTIES
            // Like the trigger delay, the duration may exceed RecordDuration_Max by half. With the
            // default maximum of 5000, a value of 6000 is kept and 9000 becomes 7500.
            if(m_lRecordDuration < RecordDuration_Min)
            {
                m_lRecordDuration = RecordDuration_Min;
                m_bModifiedFlag = true;
            }
            else if(m_lRecordDuration > RecordDuration_Max_Uncertain)
            {
                m_lRecordDuration = RecordDuration_Max_Uncertain;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_lRecordDuration;
        }
        set
        {
            #region PROPERTIES
            if(m_lRecordDuration != value)
                m_bModifiedFlag = true;

            m_lRecordDuration = value;

            if(m_lRecordDuration < RecordDuration_Min)
            {
                m_lRecordDuration = RecordDuration_Min;
                m_bModifiedFlag = true;
            }
            else if(m_lRecordDuration > RecordDuration_Max_Uncertain)
            {
                m_lRecordDuration = RecordDuration_Max_Uncertain;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------
    public long RecordDuration_Min
    {
        get
        {
            return m_lRecordDuration_Min;
        }
    }
    //-----------------------------------------------------------------------------
    public long RecordDuration_Max
    {
        get
        {
            return m_lRecordDuration_Max;
        }
    }

    //-----------------------------------------------------------------------------
    public long RecordDuration_Max_Uncertain
    {
        get
        {
            // 5000 * 1.5 gives 7500. An odd maximum such as 5001 gives 7501.5, truncated to 7501.
            return (long)((double)RecordDuration_Max * 1.5);
        }
    }

    //-----------------------------------------------------------------------------
    public int RecordRepeat
    {
        get
        {
            #region PROPERTIES
            // Values below 0 become Image_RecordingRepeat.Single (0), and values above 2 become
            // Image_RecordingRepeat.Restart_EdgeTrigger (2).
            if(m_iRecordRepeat < 0)
            {
                m_iRecordRepeat = (int)Image_RecordingRepeat.Single;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordRepeat > 2)
            {
                m_iRecordRepeat = (int)Image_RecordingRepeat.Restart_EdgeTrigger;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iRecordRepeat;
        }
        set
        {
            #region PROPERTIES
            if(m_iRecordRepeat != value)
                m_bModifiedFlag = true;

            m_iRecordRepeat = value;

            if(m_iRecordRepeat < 0)
            {
                m_iRecordRepeat = (int)Image_RecordingRepeat.Single;
                m_bModifiedFlag = true;
            }
            else if(m_iRecordRepeat > 2)
            {
                m_iRecordRepeat = (int)Image_RecordingRepeat.Restart_EdgeTrigger;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }

    //-----------------------------------------------------------------------------
    public int RecordRepeat_MaxNumRecords
    {
        get
        {
            #region PROPERTIES
            // Only a lower bound exists: 0 or a negative count becomes 1, while any positive count
            // is kept.
            if(m_iRecordRepeat_MaxNumRecords < 1)
            {
                m_iRecordRepeat_MaxNumRecords = 1;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iRecordRepeat_MaxNumRecords;
        }
        set
        {
            #region PROPERTIES
            if(m_iRecordRepeat_MaxNumRecords != value)
                m_bModifiedFlag = true;

            m_iRecordRepeat_MaxNumRecords = value;

            if(m_iRecordRepeat_MaxNumRecords < 1)
            {
                m_iRecordRepeat_MaxNumRecords = 1;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }
    //-----------------------------------------------------------------------------
    public int LightCtrl
    {
        get
        {
            #region PROPERTIES
            // The accepted range is -1..1, named GPIO1_PinUse.HighActive and
            // GPIO1_PinUse.Optical_Command. -3 becomes -1 and 4 becomes 1.
            if(m_iLightCtrl < (-1))
            {
                m_iLightCtrl = (int)GPIO1_PinUse.HighActive;
                m_bModifiedFlag = true;
            }
            else if(m_iLightCtrl > 1)
            {
                m_iLightCtrl = (int)GPIO1_PinUse.Optical_Command;
                m_bModifiedFlag = true;
            }
            #endregion

            return m_iLightCtrl;
        }
        set
        {
            #region PROPERTIES
            if(m_iLightCtrl != value)
                m_bModifiedFlag = true;

            m_iLightCtrl = value;

            if(m_iLightCtrl < (-1))
            {
                m_iLightCtrl = (int)GPIO1_PinUse.HighActive;
                m_bModifiedFlag = true;
            }
            else if(m_iLightCtrl > 1)
            {
                m_iLightCtrl = (int)GPIO1_PinUse.Optical_Command;
                m_bModifiedFlag = true;
            }
            #endregion
        }
    }


        public int TriggerInputType
        {
            get
            {
                #region PROPERTIES
                // The accepted range is 0..3. -1 becomes GPIO1_InputType.Low_Trigger (0), and 5
                // becomes GPIO1_InputType.Optical_Command (3).
                if(m_iTriggerInputType < 0)
                {
                    m_iTriggerInputType = (int)GPIO1_InputType.Low_Trigger;
                    m_bModifiedFlag = true;
                }
                else if(m_iTriggerInputType > 3)
                {
                    m_iTriggerInputType = (int)GPIO1_InputType.Optical_Command;
                    m_bModifiedFlag = true;
                }
                #endregion

                return m_iTriggerInputType;
            }
            set
            {
                #region PROPERTIES
                if(m_iTriggerInputType != value)
                    m_bModifiedFlag = true;

                m_iTriggerInputType = value;

                if(m_iTriggerInputType < 0)
                {
                    m_iTriggerInputType = (int)GPIO1_InputType.Low_Trigger;
                    m_bModifiedFlag = true;
                }
                else if(m_iTriggerInputType > 3)
                {
                    m_iTriggerInputType = (int)GPIO1_InputType.Optical_Command;
                    m_bModifiedFlag = true;
                }
                #endregion
            }
        }

        #endregion



        #endregion

        #region SUB SECTION LIST ACCESS METHODS

        /// <summary>
        ///   Returns the index of an parameter which was identified by its
        ///   id and subindex
        /// </summary>
        /// <param name="itfParaID">Interface which should identify the parameter</param>
        /// <returns>-1 if not found else index of parameter</returns>
        //-----------------------------------------------------------------------------
        public int IndexOf ( IDevice_Parameter_ID itfParaID )
        {
            // A null identifier is treated as not found rather than throwing. This overload
            // matches by ID and SubIndex, while IndexOf(object) below compares list elements by
            // object equality.
            if(itfParaID == null)
                return -1;

            // Other indexer
            int iCount = m_oaParameterArrayList.Count;
            int iRetPos = -1;

            // The loop condition stops after the first match, so if two entries shared an ID and
            // SubIndex, the earlier one would win.
            for(int iIndex = 0; iIndex < iCount && iRetPos < 0; iIndex++)
            {
                IDevice_Parameter_ID itfParaIDCampared = m_oaParameterArrayList[iIndex] 
                    as IDevice_Parameter_ID;

                if(itfParaIDCampared != null)
                    if( itfParaID.ID == itfParaIDCampared.ID 
                        && itfParaID.SubIndex == itfParaIDCampared.SubIndex )
                    {
                        iRetPos = iIndex;
                    }
            }

            return iRetPos;	
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        ///   Returns if a parameter is allready inserted into the list which was 
        ///   identified by its id and subindex
        /// </summary>
        /// <param name="itfParaID">Interface which should identify the parameter</param>
        /// <returns>True/False the list contains this parameter</returns>
        //-----------------------------------------------------------------------------
        public bool Contains ( IDevice_Parameter_ID itfParaID )
        {
            // The same matching is used, so this answers whether an entry with that ID and
            // SubIndex exists, not whether that exact object is in the list.
            return (IndexOf(itfParaID) >= 0);
        }
		
        //-----------------------------------------------------------------------------
        /// <summary>
        ///   Gets a parameter which was identified by its
        ///   id and subindex
        /// </summary>
        /// <param name="itfParaID">Interface which should identify the parameter</param>
        /// <returns>-1 if not found else index of parameter</returns>
        //-----------------------------------------------------------------------------
        public IDevice_Parameter GetParameter ( IDevice_Parameter_ID itfParaID )
        {
            // The result is null when no entry matches. It is also null when the matching element
            // is not an IDevice_Parameter.
            int iIndex = IndexOf(itfParaID);
            
            if( iIndex < 0)
                return null;
            else
                return this[iIndex] as IDevice_Parameter;
        }
		
        //-----------------------------------------------------------------------------
        /// <summary>
        ///   Gets the value of a parameter which was identified by its
        ///   id and subindex
        /// </summary>
        /// <param name="itfParaID">Interface which should identify the parameter</param>
        /// <param name="oValue">Returning value of the parameter</param>
        /// <returns>-1 if not found else index of parameter</returns>
        //-----------------------------------------------------------------------------
        public bool GetParameterValue(IDevice_Parameter_ID itfParaID , ref ValueType oValue)
        {
            // A null identifier or any nonzero SubIndex returns false and leaves oValue as the
            // caller passed it. Otherwise the IDs are compared one after another, and the first
            // match returns.
            if(itfParaID != null)
            {
                if(itfParaID.SubIndex != 0)
                    return false;

                #region CONFIGURATION REPORT
                // Most branches box the raw backing field, so the value may be out of range or
                // unsnapped, and reading it does not change the modified flag. Int fields come
                // back as boxed int and long fields as boxed long.
                if(itfParaID.ID == m_usiFrameRate_ID)
                {
                    oValue = m_iFrameRate;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameRate_Min_ID)
                {
                    oValue = m_iFrameRate_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameRate_Max_ID)
                {
                    oValue = m_iFrameRate_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameRateUnit_ID)
                {
                    oValue = m_iFrameRateUnit;
                    return true;
                }

                if(itfParaID.ID == m_usiExposureTime_ID)
                {
                    oValue = m_iExposureTime;
                    return true;
                }
                if(itfParaID.ID == m_usiExposureTime_Min_ID)
                {
                    oValue = m_iExposureTime_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiExposureTime_Max_ID)
                {
                    oValue = m_iExposureTime_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiGain_ID)
                {
                    oValue = m_iGain;
                    return true;
                }
                if(itfParaID.ID == m_usiGain_Min_ID)
                {
                    oValue = m_iGain_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiGain_Max_ID)
                {
                    oValue = m_iGain_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiAutoBrightness_ID)
                {
                    oValue = m_iAutoBrightness;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameDepth_ID)
                {
                    oValue = m_iFrameDepth;
                    return true;
                }

                if(itfParaID.ID == m_usiFrameWidth_ID)
                {
                    oValue = m_iFrameWidth;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameWidth_Min_ID)
                {
                    oValue = m_iFrameWidth_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameWidth_Max_ID)
                {
                    oValue = m_iFrameWidth_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameHeight_ID)
                {
                    oValue = m_iFrameHeight;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameHeight_Min_ID)
                {
                    oValue = m_iFrameHeight_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiFrameHeight_Max_ID)
                {
                    oValue = m_iFrameHeight_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiPosition_X_ID)
                {
                    oValue = m_iPosition_X;
                    return true;
                }
                if(itfParaID.ID == m_usiPosition_Y_ID)
                {
                    oValue = m_iPosition_Y;
                    return true;
                }
                if(itfParaID.ID == m_usiImageQuality_ID)
                {
                    oValue = m_iImageQuality;
                    return true;
                }
                if(itfParaID.ID == m_usiImageQuality_Min_ID)
                {
                    oValue = m_iImageQuality_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiImageQuality_Max_ID)
                {
                    oValue = m_iImageQuality_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiImageProcess_ID)
                {
                    oValue = m_iImageProcess;
                    return true;
                }

                if(itfParaID.ID == m_usiRecordTriggerPrePost_ID)
                {
                    oValue = m_iRecordTriggerPrePost;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordTriggerDelay_ID)
                {
                    // The trigger delay and duration values are returned as boxed long. A caller
                    // must unbox them as long, not int.
                    oValue = m_lRecordTriggerDelay;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordTriggerDelay_Min_ID)
                {
                    oValue = m_lRecordTriggerDelay_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordTriggerDelay_Max_ID)
                {
                    oValue = m_lRecordTriggerDelay_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordType_ID)
                {
                    oValue = m_iRecordType;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordDurationType_ID)
                {
                    oValue = m_iRecordDurationType;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordDuration_ID)
                {
                    oValue = m_lRecordDuration;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordDuration_Min_ID)
                {
                    oValue = m_lRecordDuration_Min;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordDuration_Max_ID)
                {
                    oValue = m_lRecordDuration_Max;
                    return true;
                }
                if(itfParaID.ID == m_usiRecordRepeat_ID)
                {
                    oValue = m_iRecordRepeat;
                    return true;
                }
                if(itfParaID.ID == m_usiLightCtrl_ID)
                {
                    oValue = m_iLightCtrl;
                    return true;
                }
                if(itfParaID.ID == m_usiTriggerInputType_ID)
                {
                    // This branch and the next read through the properties, so the returned value
                    // is clamped and the call can rewrite the field and set the modified flag.
                    oValue = TriggerInputType;
                    return true;
                }			
                if(itfParaID.ID == m_usiRecordRepeat_MaxNumRecords_ID)
                {
                    oValue = RecordRepeat_MaxNumRecords;
                    return true;
                }

                if(itfParaID.ID == m_usiAutoSizeFrame_ID)
                {
                    // The bool is converted to the int 1 or 0, which is the form SetParameterValue
                    // expects back.
                    if(AutoSizeFrame)
                        oValue = 1;
                    else
                        oValue = 0;
                    return true;
                }
                #endregion

            }
            // IDs this list does not know return false, and oValue keeps the caller's value.
            return false;
        }

        /// <summary>
        ///   Sets the value of a parameter which was identified by its
        ///   id and subindex
        /// </summary>
        /// <param name="itfParaID">Interface which should identify the parameter</param>
        /// <param name="oValue">Value to set the parameter</param>
        /// <returns>True succeeded set --> false failed to set the parameter</returns>
        //-----------------------------------------------------------------------------
        public bool SetParameterValue(IDevice_Parameter_ID itfParaID , ValueType oValue)
        {
            // Values are written straight into the backing fields without clamping or setting the
            // modified flag. They are corrected only the next time the matching property is read.
            // A null identifier or a nonzero SubIndex returns false.
            if(itfParaID != null)
            {
                if(itfParaID.SubIndex != 0)
                    return false;

                #region CONFIGURATION REPORT
                // Each cast is an unboxing conversion, which requires the exact boxed type. A
                // boxed long sent to an int parameter, or a null value, throws. The catch below
                // logs the message and the method returns false without changing anything.
                try
                {
                    if(itfParaID.ID == m_usiFrameRate_ID)
                    {
                        // This writes the raw value even if it lies outside
                        // FrameRate_Min..FrameRate_Max. The FrameRate getter clamps it later.
                        m_iFrameRate = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameRate_Min_ID)
                    {
                        m_iFrameRate_Min = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameRate_Max_ID)
                    {
                        m_iFrameRate_Max = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameRateUnit_ID)
                    {
                        m_iFrameRateUnit = (int)oValue;
                        return true;
                    }

                    if(itfParaID.ID == m_usiExposureTime_ID)
                    {
                        m_iExposureTime = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiExposureTime_Min_ID)
                    {
                        m_iExposureTime_Min = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiExposureTime_Max_ID)
                    {
                        m_iExposureTime_Max = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiGain_ID)
                    {
                        m_iGain = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiGain_Min_ID)
                    {
                        m_iGain_Min = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiGain_Max_ID)
                    {
                        m_iGain_Max = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiAutoBrightness_ID)
                    {
                        m_iAutoBrightness = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameDepth_ID)
                    {
                        m_iFrameDepth = (int)oValue;
                        return true;
                    }

                    if(itfParaID.ID == m_usiFrameWidth_ID)
                    {
                        // No snapping to multiples of 8 happens here. A width of 101 stays 101
                        // until the FrameWidth setter or SendAllParameter rounds it.
                        m_iFrameWidth = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameWidth_Min_ID)
                    {
                        m_iFrameWidth_Min = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameWidth_Max_ID)
                    {
                        m_iFrameWidth_Max = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameHeight_ID)
                    {
                        m_iFrameHeight = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameHeight_Min_ID)
                    {
                        m_iFrameHeight_Min = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiFrameHeight_Max_ID)
                    {
                        m_iFrameHeight_Max = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiPosition_X_ID)
                    {
                        m_iPosition_X = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiPosition_Y_ID)
                    {
                        m_iPosition_Y = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiImageQuality_ID)
                    {
                        m_iImageQuality = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiImageQuality_Min_ID)
                    {
                        m_iImageQuality_Min = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiImageQuality_Max_ID)
                    {
                        m_iImageQuality_Max = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiImageProcess_ID)
                    {
                        m_iImageProcess = (int)oValue;
                        return true;
                    }

                    if(itfParaID.ID == m_usiRecordTriggerPrePost_ID)
                    {
                        m_iRecordTriggerPrePost = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordTriggerDelay_ID)
                    {
                        // The delay fields are long, so the value must be a boxed long; a boxed
                        // int 5 would throw InvalidCastException and the call would return false.
                        m_lRecordTriggerDelay = (long)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordTriggerDelay_Min_ID)
                    {
                        m_lRecordTriggerDelay_Min = (long)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordTriggerDelay_Max_ID)
                    {
                        m_lRecordTriggerDelay_Max = (long)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordType_ID)
                    {
                        m_iRecordType = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordDurationType_ID)
                    {
                        m_iRecordDurationType = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordDuration_ID)
                    {
                        m_lRecordDuration = (long)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordDuration_Min_ID)
                    {
                        m_lRecordDuration_Min = (long)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordDuration_Max_ID)
                    {
                        m_lRecordDuration_Max = (long)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiRecordRepeat_ID)
                    {
                        m_iRecordRepeat = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiLightCtrl_ID)
                    {
                        m_iLightCtrl = (int)oValue;
                        return true;
                    }
                    if(itfParaID.ID == m_usiTriggerInputType_ID)
                    {
                        m_iTriggerInputType = (int)oValue;
                        return true;
                    }			
                    if(itfParaID.ID == m_usiRecordRepeat_MaxNumRecords_ID)
                    {
                        m_iRecordRepeat_MaxNumRecords = (int)oValue;
                        return true;
                    }

                    if(itfParaID.ID == m_usiAutoSizeFrame_ID)
                    {
                        // Only the int 1 enables auto size; any other int, including 2, disables
                        // it. This branch goes through the AutoSizeFrame property, so enabling it
                        // also resizes the frame, resets the position and sets the modified flag.
                        if((int)oValue == 1)
                            AutoSizeFrame = true;
                        else
                            AutoSizeFrame = false;
                        return true;
                    }
                }
                catch (System.Exception e)
                {
                    // needed to see values inside the debugger
                    System.Diagnostics.Trace.WriteLine("SetParameterValue " + e.Message);
                }
                #endregion

            }
            // This is reached for an unknown ID or after an exception was logged; in both cases no
            // field was changed.
            return false;
        }

        #region MODIFIED FLAG

        /// <summary>
        ///   Sets or gets the state change flag
        /// </summary>
        public bool ModifiedFlag
        {
            get
            {
                // True once any setter or normalizing getter changed a value since the flag was
                // last cleared. Deserialize, SetParameterValue and CopyFrom do not set it
                // themselves.
                return m_bModifiedFlag;
            }
            set
            {
                // Callers can clear the flag after saving. Nothing else in this list resets it to
                // false.
                m_bModifiedFlag = value;
            }

        }
        #endregion
		
        #endregion

        #region SUB SECTION COLLECTION BASE MEMBERS

        public bool IsSynchronized
        {
            // Synchronization reporting and SyncRoot come straight from the inner ArrayList, so
            // locking on SyncRoot locks the same object the list uses.
            get { return m_oaParameterArrayList.IsSynchronized; }
        }
        public void CopyTo(Array array, int index)
        {
            // Copying out through ICollection.CopyTo is refused for every argument, including an
            // empty target array.
            throw new NotSupportedException();
        }
        public Object SyncRoot
        {
            get { return m_oaParameterArrayList.SyncRoot; }
        }
		
        #endregion

        #region SUB SECTION IENUMERATOR MEMBERS

        public void Reset()
        {
            // This resets the list's own IEnumerator position so that the next MoveNext returns
            // the first entry.
            m_iEnumeratorPos = -1;
        }
        public object Current
        {
            get 
            {
                // Current throws before the first MoveNext, after Reset, and after MoveNext has
                // returned false, because each of these leaves the position at -1.
                if (m_iEnumeratorPos < 0 || m_iEnumeratorPos >= Count)
                    throw new InvalidOperationException("Out of Bounds");
				
                return this[m_iEnumeratorPos];
            }
        }
        public bool MoveNext()
        {
            // At the end, the position wraps back to -1, so a further MoveNext call starts again
            // from the first entry. With an empty list, Count - 1 is -1, and the first call
            // returns false.
            if (m_iEnumeratorPos < (Count - 1)) 
            {
                m_iEnumeratorPos++;
                return true;
            } 
            else 
            {
                m_iEnumeratorPos = -1;
                return false;
            }
        }
		
        #endregion

        #region SUB SECTION ILIST MEMBERS

        public IEnumerator GetEnumerator ()
        {
            // foreach uses this ArrayList enumerator, which is independent of m_iEnumeratorPos.
            // The list's own MoveNext, Current and Reset are only used when this object is driven
            // directly as an IEnumerator.
            return this.m_oaParameterArrayList.GetEnumerator();
        }
        public int Count
        {
            get { return m_oaParameterArrayList.Count; }
        }
        public Object this[int index]
        {
            get
            {
                // Reading passes the index to ArrayList, so an index outside 0..Count-1 throws
                // ArgumentOutOfRangeException.
                return m_oaParameterArrayList[index];
            }
            set
            {
                // Entries cannot be replaced through the indexer; values are changed through the
                // properties or SetParameterValue instead.
                throw new NotSupportedException();
            }
        }
        public int IndexOf (object value)
        {
            // This overload compares the given object with the stored entries by Equals. Passing a
            // variable typed as IDevice_Parameter_ID selects the ID-matching overload above
            // instead.
            return m_oaParameterArrayList.IndexOf(value);
        }
        public bool Contains (object value)
        {
            return m_oaParameterArrayList.Contains(value);
        }
        public bool IsReadOnly
        {
            // The list reports itself as read-only and fixed-size. Every IList mutator below
            // throws NotSupportedException, so the entries set up by InitParameterArray are the
            // only ones the list ever holds.
            get { return true; }
        }
        public void RemoveAt (Int32 index)
        {
            throw new NotSupportedException();
        }
        public void Insert (Int32 index , object value)
        {
            throw new NotSupportedException();
        }
        public void Remove (object value)
        {
            throw new NotSupportedException();
        }
        public void Clear ( )
        {
            throw new NotSupportedException();
        }
        public Int32 Add (object value)
        {
            throw new NotSupportedException();
        }
        public bool IsFixedSize
        {
            get { return true; }
        }
		
        #endregion
    }
    #endregion

    // Values of the parameters the property setters clamp to (lowest / highest accepted value).
    public enum Image_Processing { Normal = 0, Left_Right_Inversion_And_Upside_Down = 5 }
    /// <summary>
    /// Only the lower bound is named for brightness; the AutoBrightness property uses the literal 1
    /// as its upper bound.
    /// </summary>
    public enum Image_Brightness { Manually = 0 }
    public enum Image_ImageRecording { Manual_Start = 0, End_Trigger = 2 }
    public enum Image_RecordingDuration { Time = 0, Images = 1 }
    public enum Image_RecordingRepeat { Single = 0, Restart_EdgeTrigger = 2 }
    /// <summary>
    /// The two members are the bounds of LightCtrl, -1 and 1. The value 0 between them is accepted
    /// but has no name here.
    /// </summary>
    public enum GPIO1_PinUse { HighActive = -1, Optical_Command = 1 }
    public enum GPIO1_InputType { Low_Trigger = 0, Optical_Command = 3 }
}
