/*
 * Keeps a device's settings as fields, each paired with a ushort ID, and builds an ArrayList
 * holding one Device_Parameter per ID. That list's fixed order is the order in which
 * SendAllParameter writes and RequestAllParameter reads a "PARAM_" package through the device's
 * communicator. The public properties clamp and round values on both get and set, raising
 * m_bModifiedFlag whenever they change a value. GetParameterValue and SetParameterValue map IDs
 * directly to the raw fields. The ISerializable members save and restore the fields by name, with
 * a per-key default. Transfers need the device reference from the first constructor or from
 * Initialize.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	#region List of used classes

	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Collections;
	using System.Windows.Forms;
	using System.Runtime.Serialization;
	using System.Runtime.CompilerServices;

	#endregion

	/// <summary>
	/// Class Device_Parameters contains the parameters of the device.
	/// </summary>
	[Serializable()]
	public class Device_ParameterList : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_ParameterList, ISerializable, IList, ICollection, IEnumerable, IEnumerator
	{
		#region Private members

		/// <summary>
		/// Backing delegate for ListContentChanged; the synchronized add and remove accessors
		/// combine and detach handlers on it, and Dispose empties it handler by handler before
		/// nulling it.
		/// </summary>
		private EventHandler m_evtEvent = null;


		/// <summary>
		/// Region origin and size fields, all starting at 0. They are normally read through the
		/// clamping properties, but SendAllParameter, SetParameterValue and the auto-size setter
		/// also write them directly.
		/// </summary>
		protected int m_iPosition_X = 0;

		protected int m_iPosition_Y = 0;

		protected int m_iFrameWidth = 0;

		protected int m_iFrameHeight = 0;

		protected int m_iFrameDepth = 0;

		// Record Trigger
		protected long m_lRecordTriggerDelay_Max = 10000;

		// Record Duration
		protected long m_lRecordDuration = 0;

		#endregion

		#region Global Data

		/// <summary>
		/// Owning device. Only SendAllParameter, RequestAllParameter and the DeviceException they
		/// throw dereference it, so it must be set before those calls. It is set by the device
		/// constructor or Initialize, left null by the other constructors and cleared again by
		/// Dispose.
		/// </summary>
		private Device_Device m_oDevice = null;
		/// <summary>
		/// Set once by the first Dispose call so that later calls, including the one from the
		/// finalizer, return at once.
		/// </summary>
		protected bool m_bIsDisposed = false;


		/// <summary>
		/// Holds one Device_Parameter per ID, filled by InitParameterArray. Its order decides the
		/// byte layout of the PARAM_ package, and the IList and enumerator members of this class
		/// read straight from it.
		/// </summary>
		private System.Collections.ArrayList m_oaParameterArrayList = null;

		/// <summary>
		/// Each setting has a ushort ID field and a value field. The same ID field is used to build
		/// the list entry, to match requests in GetParameterValue and SetParameterValue, and
		/// indirectly to address the setting on the device.
		/// </summary>
		private ushort m_usiAutoSizeFrame_ID = 0x2216;
		/// <summary>
		/// Starts as true, so right after construction FrameWidth and FrameHeight read as their
		/// maxima and Position_X and Position_Y as 0, until AutoSizeFrame is turned off.
		/// </summary>
		protected bool m_bAutoSizeFrame = true;

		protected ushort m_usiPosition_X_ID = 0x2206;
		protected ushort m_usiPosition_Y_ID = 0x2207;
		protected ushort m_usiFrameWidth_ID = 0x2208;
		protected ushort m_usiFrameWidth_Min_ID = 0x2209;
		/// <summary>
		/// The width and height bounds are not used as stored. The FrameWidth_Min, FrameWidth_Max,
		/// FrameHeight_Min and FrameHeight_Max getters first round these fields down to a multiple
		/// of 8, so the stored 2 and 3 read back as 0.
		/// </summary>
		protected int m_iFrameWidth_Min = 2;
		protected ushort m_usiFrameWidth_Max_ID = 0x220A;
		protected int m_iFrameWidth_Max = 640;
		protected ushort m_usiFrameHeight_ID = 0x220B;
		protected ushort m_usiFrameHeight_Min_ID = 0x220C;
		protected int m_iFrameHeight_Min = 3;
		protected ushort m_usiFrameHeight_Max_ID = 0x220D;
		protected int m_iFrameHeight_Max = 480;
		protected ushort m_usiImageQuality_ID = 0x220E;
		protected int m_iImageQuality = (int)0; // (0:BestPerformance, 1:BestQuality)
		protected ushort m_usiImageQuality_Min_ID = 0x220F;
		protected int m_iImageQuality_Min = (int)0;
		protected ushort m_usiImageQuality_Max_ID = 0x2210;
		protected int m_iImageQuality_Max = (int)4;
		protected ushort m_usiImageProcess_ID = 0x2211;
		protected int m_iImageProcess = (int)0; // (0:Normal, 1:DualSlope)

		protected ushort m_usiFrameRate_ID = 0x2304;
		protected int m_iFrameRate = 1;
		protected ushort m_usiFrameRate_Min_ID = 0x2305;
		protected int m_iFrameRate_Min = 1;
		protected ushort m_usiFrameRate_Max_ID = 0x2306;
		protected int m_iFrameRate_Max = 400;
		protected ushort m_usiFrameRateUnit_ID = 0x2307;
		protected int m_iFrameRateUnit = 0; // (0:FPS, 1:mS/Frame)

		protected ushort m_usiAutoBrightness_ID = 0x230B;
		protected int m_iAutoBrightness = (int)0; // Send as int covert =0:Off, 1:On
		protected ushort m_usiExposureTime_ID = 0x2301;
		protected int m_iExposureTime = 1000;
		protected ushort m_usiExposureTime_Min_ID = 0x2302;
		protected int m_iExposureTime_Min = 33;
		protected ushort m_usiExposureTime_Max_ID = 0x2303;
		protected int m_iExposureTime_Max = 10000;
		protected ushort m_usiGain_ID = 0x2308;
		protected int m_iGain = 3;
		protected ushort m_usiGain_Min_ID = 0x2309;
		protected int m_iGain_Min = 1;
		protected ushort m_usiGain_Max_ID = 0x230A;
		protected int m_iGain_Max = 11;
		protected ushort m_usiFrameDepth_ID = 0x230C;

		// Sensor Version
		protected ushort m_usiSensorVersion_ID = 0x230E;
		protected int m_iSensorVersion = (int)1;

		// DualSlope
		protected ushort m_usiDualSlopeResetTime_ID = 0x230F;
		protected int m_iDualSlopeResetTime = 10;
		protected ushort m_usiDualSlopeResetTime_Min_ID = 0x2310;
		protected int m_iDualSlopeResetTime_Min = 5;
		protected ushort m_usiDualSlopeResetTime_Max_ID = 0x2311;
		protected int m_iDualSlopeResetTime_Max = 95;
		protected ushort m_usiDualSlopeResetLevel_ID = 0x2312;
		protected int m_iDualSlopeResetLevel = 60;
		protected ushort m_usiDualSlopeResetLevel_Min_ID = 0x2313;
		protected int m_iDualSlopeResetLevel_Min = 1;
		protected ushort m_usiDualSlopeResetLevel_Max_ID = 0x2314;
		protected int m_iDualSlopeResetLevel_Max = 95;
		protected ushort m_usiDualSlopeMode_ID = 0x2315;
		protected int m_iDualSlopeMode = (int)0; // (0:Off, 1:On)

		// Record Trigger
		protected ushort m_usiRecordTriggerPrePost_ID = 0x2401;
		/// <summary>
		/// Only 1 and -1 survive the RecordTriggerPrePost property. Any value of 0 or above becomes
		/// 1, and anything below -1 becomes -1.
		/// </summary>
		protected int m_iRecordTriggerPrePost = 1; // PostEnd = -1, PreStart = 1
		protected ushort m_usiRecordTriggerDelay_ID = 0x2402;
		protected long m_lRecordTriggerDelay = 0;
		protected ushort m_usiRecordTriggerDelay_Min_ID = 0x2403;
		protected long m_lRecordTriggerDelay_Min = 0;
		protected ushort m_usiRecordTriggerDelay_Max_ID = 0x2404;
		protected ushort m_usiRecordType_ID = 0x2405;
		protected int m_iRecordType = (int)0; // (0:Continue, 1:SingleFrame, 2:SingleSequence)

		// Record Duration
		protected ushort m_usiRecordDurationType_ID = 0x2406;
		protected int m_iRecordDurationType = (int)0; // (0:NumFrames, 1:TimeDuration)
		protected ushort m_usiRecordDuration_ID = 0x2407;
		protected ushort m_usiRecordDuration_Min_ID = 0x2408;
		protected long m_lRecordDuration_Min = 0;
		protected ushort m_usiRecordDuration_Max_ID = 0x2409;
		protected long m_lRecordDuration_Max = 5000;

		// Record Repeat
		protected ushort m_usiRecordRepeat_ID = 0x240A;
		protected int m_iRecordRepeat = (int)0; // Once = 0, Continuously = 1, Sequential = 2
		protected ushort m_usiRecordRepeat_MaxNumRecords_ID = 0x240B;
		protected int m_iRecordRepeat_MaxNumRecords = 1;

		// Light Control
		protected ushort m_usiLightCtrl_ID = 0x230D;
		/// <summary>
		/// Starts at -1, the lower end of the -1 to 1 range that LightCtrl clamps to. Deserialize
		/// falls back to 0 when the key is missing.
		/// </summary>
		protected int m_iLightCtrl = -1;

		protected ushort m_usiTriggerInputType_ID = 0x2501;
		protected int m_iTriggerInputType = 2;

		/// <summary>
		/// Raised by every property or normalization step that changes a value, and by some clamp
		/// branches even without a change. Only the ModifiedFlag setter can clear it.
		/// SetParameterValue writes fields without touching it, except for the AutoSizeFrame ID.
		/// </summary>
		private bool m_bModifiedFlag = false;

		#endregion

		#region Contructors/Destructors

		/// <summary>
		/// Binds the list to its device at once, so SendAllParameter and RequestAllParameter can be
		/// called without a separate Initialize. A null device throws ArgumentNullException before
		/// any state is built.
		/// </summary>
		public Device_ParameterList(Device_Device oDevice)
		{
			if (oDevice == null)
				throw new ArgumentNullException("Device oDevice", "Device_Parameters(): Contructor was called with null reference");
			m_oDevice = oDevice;

			// The list is created before InitParameterArray runs. InitParameterArray would also
			// create it if it were null, so here it simply starts empty.
			m_oaParameterArrayList = new System.Collections.ArrayList();

			InitParameterArray();
		}

		/// <summary>
		/// Builds the full parameter list without a device. Initialize must be called before
		/// SendAllParameter or RequestAllParameter, both of which read
		/// m_oDevice.Device_Communicator.
		/// </summary>
		public Device_ParameterList()
		{
			m_oDevice = null;

			m_oaParameterArrayList = new System.Collections.ArrayList();

			InitParameterArray();
		}

		/// <summary>
		/// Runs the same cleanup as Dispose if the object is collected without an explicit call.
		/// The disposed flag stops the work from being done twice.
		/// </summary>
		~Device_ParameterList()
		{
			this.Dispose();
		}

		public bool IsDisposed { get { return m_bIsDisposed; } }

		/// <summary>
		/// Idempotent teardown. It disposes every Device_Parameter in the list, empties the list so
		/// Count becomes 0, detaches all event handlers and drops the device reference. The flag is
		/// set first, so a repeated call, including one from the finalizer, does nothing.
		/// </summary>
		public void Dispose()
		{
			if (this.m_bIsDisposed) return;
			this.m_bIsDisposed = true;
			
			int iCount = 0;
			Device_Parameter oParam = null;

			if (m_oaParameterArrayList != null)
			{
				for (iCount = 0; iCount < m_oaParameterArrayList.Count; iCount++)
				{
					// The as-cast skips any entry that is not a Device_Parameter instead of
					// throwing, so only entries of that type are disposed.
					oParam = m_oaParameterArrayList[iCount] as Device_Parameter;
					if ((object)oParam != null)
						oParam.Dispose();
				}
				m_oaParameterArrayList.Clear();
			}
			// Handlers are removed one by one from the invocation list before the field is nulled,
			// so the delegate holds no subscriber references afterwards.
			if (this.m_evtEvent != null)
			{
				Delegate[] aDelegates = this.m_evtEvent.GetInvocationList();
				int nDelegates = aDelegates.Length;
				for (int i = 0; i < nDelegates; i++)
				{
					EventHandler fn = (EventHandler)aDelegates[i];
					this.m_evtEvent -= fn;
				}
				this.m_evtEvent = null;
			}

			m_oDevice = null;
		}

		#endregion
#region Event management Methods

		/// <summary>
		/// Both accessors are marked Synchronized, so adding and removing handlers lock on this
		/// instance and cannot interleave with each other across threads.
		/// </summary>
		public event EventHandler ListContentChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_evtEvent += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_evtEvent -= value; }
		}

		/// <summary>
		/// Calls every handler with this list as sender and null event arguments. Handlers must not
		/// read the EventArgs parameter. Nothing happens when no handler is attached.
		/// </summary>
		protected void ListContentChanged_Raise()
		{
			if (this.m_evtEvent != null)
				this.m_evtEvent(this, null);
		}



		#endregion

		#region Private Methods

		/// <summary>
		/// Rebuilds the list with one Device_Parameter per ID. Each entry gets 0 as its second
		/// argument and this list as its owner. Clearing first makes a repeated call replace the
		/// entries rather than duplicate them.
		/// </summary>
		private void InitParameterArray()
		{
			if (m_oaParameterArrayList == null)
				m_oaParameterArrayList = new System.Collections.ArrayList();

			if (m_oaParameterArrayList.Count > 0)
				m_oaParameterArrayList.Clear();

			// This order is the wire order. SendAllParameter writes, and RequestAllParameter
			// reads, one record per entry in exactly this sequence, so inserting, removing or
			// moving a line changes the PARAM_ layout on both sides.
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameRate_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameRate_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameRate_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameRateUnit_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiExposureTime_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiExposureTime_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiExposureTime_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiGain_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiGain_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiGain_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiAutoBrightness_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameDepth_ID, 0, this));

			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameWidth_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameWidth_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameWidth_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameHeight_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameHeight_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiFrameHeight_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiPosition_X_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiPosition_Y_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiImageQuality_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiImageQuality_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiImageQuality_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiImageProcess_ID, 0, this));

			// Record Trigger
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerPrePost_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerDelay_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerDelay_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerDelay_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordType_ID, 0, this));

			// Record Duration
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDurationType_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDuration_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDuration_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDuration_Max_ID, 0, this));

			// Record Repeat
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordRepeat_ID, 0, this));

			m_oaParameterArrayList.Add(new Device_Parameter(m_usiLightCtrl_ID, (int)0, this));

			m_oaParameterArrayList.Add(new Device_Parameter(m_usiTriggerInputType_ID, 0, this));

			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordRepeat_MaxNumRecords_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiAutoSizeFrame_ID, (int)0, this));

			m_oaParameterArrayList.Add(new Device_Parameter(m_usiSensorVersion_ID, (int)0, this));

			// <-- [StatusBar->Parameter send when unit is running] for compatible SBOX
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiDualSlopeResetTime_ID, (int)0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiDualSlopeResetTime_Min_ID, (int)0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiDualSlopeResetTime_Max_ID, (int)0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiDualSlopeResetLevel_ID, (int)0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiDualSlopeResetLevel_Min_ID, (int)0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiDualSlopeResetLevel_Max_ID, (int)0, this));
			// -->

			// <-- Dual-Slope for SBOX-M
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiDualSlopeMode_ID, (int)0, this));
			// -->
		}

		/// <summary>
		/// ISerializable constructor. It builds a device-less list in the default layout and then
		/// overwrites the fields from the stream. Initialize must follow before any transfer.
		/// </summary>
		protected Device_ParameterList(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			m_oDevice = null;

			m_oaParameterArrayList = new System.Collections.ArrayList();
			// The list must exist before Deserialize runs. Deserialize only sets fields and never
			// touches the list, so the list's entries and order are always the default ones.
			InitParameterArray();

			Deserialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Reads each field by its key in its own try block. A missing key, or one that cannot be
		/// read as the requested type, raises SerializationException; that key is traced and takes
		/// a fallback while later keys still load. The result is false if any key fell back. The
		/// fallbacks come from this method, not from the field initializers.
		/// </summary>
		protected bool Deserialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			bool bReturnValue = true;
			System.Runtime.Serialization.SerializationException oEx = null;

			try
			{	// validated default FrameRate value is 100 with Left, Top, Height, Width default value
				m_iFrameRate = oSerInfo.GetInt32("FrameRate");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameRate = 100;
				bReturnValue = false;
			}
			try
			{
				m_iFrameRate_Min = oSerInfo.GetInt32("FrameRate_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameRate_Min = 1;
				bReturnValue = false;
			}
			try
			{
				m_iFrameRate_Max = oSerInfo.GetInt32("FrameRate_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameRate_Max = 400;
				bReturnValue = false;
			}
			try
			{
				m_iFrameRateUnit = oSerInfo.GetInt32("FrameRateUnit");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameRateUnit = 0;
				bReturnValue = false;
			}
			try
			{	// validated default ExposureTime value is 1000
				m_iExposureTime = oSerInfo.GetInt32("ExposureTime");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iExposureTime = 1000;
				bReturnValue = false;
			}
			try
			{
				m_iExposureTime_Min = oSerInfo.GetInt32("ExposureTime_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iExposureTime_Min = 33;
				bReturnValue = false;
			}
			try
			{
				m_iExposureTime_Max = oSerInfo.GetInt32("ExposureTime_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iExposureTime_Max = 10000;
				bReturnValue = false;
			}
			try
			{	// validated default Gain value is 3
				m_iGain = oSerInfo.GetInt32("Gain");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iGain = 3;
				bReturnValue = false;
			}
			try
			{
				m_iGain_Min = oSerInfo.GetInt32("Gain_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iGain_Min = 1;
				bReturnValue = false;
			}
			try
			{
				m_iGain_Max = oSerInfo.GetInt32("Gain_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iGain_Max = 11;
				bReturnValue = false;
			}
			try
			{	// validated default AutoBrightness value is 1
				m_iAutoBrightness = oSerInfo.GetInt32("AutoBrightness");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iAutoBrightness = 1;
				bReturnValue = false;
			}
			try
			{
				m_iFrameDepth = oSerInfo.GetInt32("FrameDepth");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameDepth = 8;
				bReturnValue = false;
			}
			try
			{
				m_iFrameWidth = oSerInfo.GetInt32("FrameWidth");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameWidth = 640;
				bReturnValue = false;
			}
			try
			{
				m_iFrameWidth_Min = oSerInfo.GetInt32("FrameWidth_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameWidth_Min = 3;
				bReturnValue = false;
			}
			try
			{
				m_iFrameWidth_Max = oSerInfo.GetInt32("FrameWidth_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameWidth_Max = 640;
				bReturnValue = false;
			}
			try
			{
				m_iFrameHeight = oSerInfo.GetInt32("FrameHeight");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				// The height fallback depends on m_iFrameRate, which the code above has already
				// loaded or set to 100. For example, a rate of 100 gives 54720.0 / 100 = 547.2,
				// truncated to 547, and a rate of 400 gives 136.
				m_iFrameHeight = (int)(54720.0 / m_iFrameRate);
				bReturnValue = false;
			}
			try
			{
				m_iFrameHeight_Min = oSerInfo.GetInt32("FrameHeight_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameHeight_Min = 2;
				bReturnValue = false;
			}
			try
			{
				m_iFrameHeight_Max = oSerInfo.GetInt32("FrameHeight_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iFrameHeight_Max = 480;
				bReturnValue = false;
			}
			try
			{
				m_iPosition_X = oSerInfo.GetInt32("Position_X");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iPosition_X = 0;
				bReturnValue = false;
			}
			try
			{
				m_iPosition_Y = oSerInfo.GetInt32("Position_Y");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iPosition_Y = 0;
				bReturnValue = false;
			}
			try
			{
				// The only value stored as a Boolean. Serialize writes it with the same type, so
				// GetBoolean must stay paired with that write.
				m_bAutoSizeFrame = oSerInfo.GetBoolean("AutoSizeFrame");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_bAutoSizeFrame = true;
				bReturnValue = false;
			}
			try
			{
				m_iImageQuality = oSerInfo.GetInt32("ImageQuality");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iImageQuality = 0;
				bReturnValue = false;
			}
			try
			{
				m_iImageQuality_Min = oSerInfo.GetInt32("ImageQuality_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iImageQuality_Min = 0;
				bReturnValue = false;
			}
			try
			{
				m_iImageQuality_Max = oSerInfo.GetInt32("ImageQuality_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iImageQuality_Max = 4;
				bReturnValue = false;
			}
			try
			{
				m_iImageProcess = oSerInfo.GetInt32("ImageProcess");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iImageProcess = 0;
				bReturnValue = false;
			}
			try
			{
				m_iRecordTriggerPrePost = oSerInfo.GetInt32("RecordTriggerPrePost");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iRecordTriggerPrePost = 1;
				bReturnValue = false;
			}
			try
			{
				// Trigger delay and duration values are longs, and Serialize stores them as longs
				// under the same keys. A stream that holds an Int32 for these keys is handled by
				// SerializationInfo's own conversion, not by this code.
				m_lRecordTriggerDelay = oSerInfo.GetInt64("RecordTriggerDelay");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_lRecordTriggerDelay = 0;
				bReturnValue = false;
			}
			try
			{
				m_lRecordTriggerDelay_Min = oSerInfo.GetInt64("RecordTriggerDelay_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_lRecordTriggerDelay_Min = 0;
				bReturnValue = false;
			}
			try
			{
				m_lRecordTriggerDelay_Max = oSerInfo.GetInt64("RecordTriggerDelay_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_lRecordTriggerDelay_Max = 10000;
				bReturnValue = false;
			}
			try
			{
				m_iRecordType = oSerInfo.GetInt32("RecordType");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iRecordType = 0;
				bReturnValue = false;
			}
			try
			{
				m_iRecordDurationType = oSerInfo.GetInt32("RecordDurationType");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iRecordDurationType = 0;
				bReturnValue = false;
			}
			try
			{
				m_lRecordDuration = oSerInfo.GetInt64("RecordDuration");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_lRecordDuration = 10;
				bReturnValue = false;
			}
			try
			{
				m_lRecordDuration_Min = oSerInfo.GetInt64("RecordDuration_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_lRecordDuration_Min = 0;
				bReturnValue = false;
			}
			try
			{
				m_lRecordDuration_Max = oSerInfo.GetInt64("RecordDuration_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_lRecordDuration_Max = 5000;
				bReturnValue = false;
			}
			try
			{
				m_iRecordRepeat = oSerInfo.GetInt32("RecordRepeat");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iRecordRepeat = 0;
				bReturnValue = false;
			}
			try
			{
				m_iLightCtrl = oSerInfo.GetInt32("LightCtrl");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iLightCtrl = 0;
				bReturnValue = false;
			}

			try
			{
				m_iTriggerInputType = oSerInfo.GetInt32("TriggerInputType");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iTriggerInputType = 2;
				bReturnValue = false;
			}

			try
			{
				m_iRecordRepeat_MaxNumRecords = oSerInfo.GetInt32("RecordRepeat_MaxNumRecords");

			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iRecordRepeat_MaxNumRecords = 1000;
				bReturnValue = false;
			}

			try
			{    
				m_iSensorVersion = oSerInfo.GetInt32("SensorVersion");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{    
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iSensorVersion = 1;
				bReturnValue = false;
			}

			try
			{
				m_iDualSlopeResetTime = oSerInfo.GetInt32("DualSlopeResetTime");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iDualSlopeResetTime = 10;
				bReturnValue = false;
			}
			try
			{
				m_iDualSlopeResetTime_Min = oSerInfo.GetInt32("DualSlopeResetTime_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iDualSlopeResetTime_Min = 5;
				bReturnValue = false;
			}
			try
			{
				m_iDualSlopeResetTime_Max = oSerInfo.GetInt32("DualSlopeResetTime_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iDualSlopeResetTime_Max = 95;
				bReturnValue = false;
			}
			try
			{
				m_iDualSlopeResetLevel = oSerInfo.GetInt32("DualSlopeResetLevel");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iDualSlopeResetLevel = 60;
				bReturnValue = false;
			}
			try
			{
				m_iDualSlopeResetLevel_Min = oSerInfo.GetInt32("DualSlopeResetLevel_Min");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iDualSlopeResetLevel_Min = 1;
				bReturnValue = false;
			}
			try
			{
				m_iDualSlopeResetLevel_Max = oSerInfo.GetInt32("DualSlopeResetLevel_Max");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iDualSlopeResetLevel_Max = 95;
				bReturnValue = false;
			}

			try
			{    // DualSlope
				m_iDualSlopeMode = oSerInfo.GetInt32("DualSlopeMode");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{    // DualSlopeMode
				oEx = ex;
				Trace.WriteLine(oEx.ToString());
				m_iDualSlopeMode = 0;
				bReturnValue = false;
			}

			// The constructor ignores this result, so a partially defaulted object looks the same
			// to callers as a fully restored one, apart from the trace output.
			return bReturnValue;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Attaches or replaces the device used by SendAllParameter and RequestAllParameter. A null
		/// device throws ArgumentNullException and leaves the current reference unchanged.
		/// </summary>
		public void Initialize(Device_Device oDevice)
		{
			if (oDevice == null)
				throw new ArgumentNullException("Device oDevice", "Device_Parameters(): Initialize was called with null reference");
			m_oDevice = oDevice;
		}

		/// <summary>
		/// Writes the raw fields, not the clamped property values, under fixed keys. Every key and
		/// value type here must match the matching read in Deserialize, or that value falls back to
		/// its default on load.
		/// </summary>
		protected void Serialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("FrameRate", (int)m_iFrameRate);
			oSerInfo.AddValue("FrameRate_Min", (int)m_iFrameRate_Min);
			oSerInfo.AddValue("FrameRate_Max", (int)m_iFrameRate_Max);
			oSerInfo.AddValue("FrameRateUnit", (int)m_iFrameRateUnit);
			oSerInfo.AddValue("ExposureTime", (int)m_iExposureTime);
			oSerInfo.AddValue("ExposureTime_Min", (int)m_iExposureTime_Min);
			oSerInfo.AddValue("ExposureTime_Max", (int)m_iExposureTime_Max);
			oSerInfo.AddValue("Gain", (int)m_iGain);
			oSerInfo.AddValue("Gain_Min", (int)m_iGain_Min);
			oSerInfo.AddValue("Gain_Max", (int)m_iGain_Max);
			oSerInfo.AddValue("AutoBrightness", (int)m_iAutoBrightness);
			oSerInfo.AddValue("FrameDepth", (int)m_iFrameDepth);
			oSerInfo.AddValue("FrameWidth", (int)m_iFrameWidth);
			oSerInfo.AddValue("FrameWidth_Min", (int)m_iFrameWidth_Min);
			oSerInfo.AddValue("FrameWidth_Max", (int)m_iFrameWidth_Max);
			oSerInfo.AddValue("FrameHeight", (int)m_iFrameHeight);
			oSerInfo.AddValue("FrameHeight_Min", (int)m_iFrameHeight_Min);
			oSerInfo.AddValue("FrameHeight_Max", (int)m_iFrameHeight_Max);
			oSerInfo.AddValue("Position_X", (int)m_iPosition_X);
			oSerInfo.AddValue("Position_Y", (int)m_iPosition_Y);
			oSerInfo.AddValue("AutoSizeFrame", (bool)m_bAutoSizeFrame);
			oSerInfo.AddValue("ImageQuality", (int)m_iImageQuality);
			oSerInfo.AddValue("ImageQuality_Min", (int)m_iImageQuality_Min);
			oSerInfo.AddValue("ImageQuality_Max", (int)m_iImageQuality_Max);
			oSerInfo.AddValue("ImageProcess", (int)m_iImageProcess);
			// Record Trigger
			oSerInfo.AddValue("RecordTriggerPrePost", (int)m_iRecordTriggerPrePost);
			oSerInfo.AddValue("RecordTriggerDelay", (long)m_lRecordTriggerDelay);
			oSerInfo.AddValue("RecordTriggerDelay_Min", (long)m_lRecordTriggerDelay_Min);
			oSerInfo.AddValue("RecordTriggerDelay_Max", (long)m_lRecordTriggerDelay_Max);
			oSerInfo.AddValue("RecordType", (int)m_iRecordType);
			// Record Duration
			oSerInfo.AddValue("RecordDurationType", (int)m_iRecordDurationType);
			oSerInfo.AddValue("RecordDuration", (long)m_lRecordDuration);
			oSerInfo.AddValue("RecordDuration_Min", (long)m_lRecordDuration_Min);
			oSerInfo.AddValue("RecordDuration_Max", (long)m_lRecordDuration_Max);
			// Record Repeat
			oSerInfo.AddValue("RecordRepeat", (int)m_iRecordRepeat);

			oSerInfo.AddValue("LightCtrl", (int)m_iLightCtrl);

			oSerInfo.AddValue("TriggerInputType", (int)m_iTriggerInputType);

			oSerInfo.AddValue("RecordRepeat_MaxNumRecords", (int)m_iRecordRepeat_MaxNumRecords);

			oSerInfo.AddValue("SensorVersion", (int)m_iSensorVersion);

			// <-- [StatusBar->Parameter send when unit is running] for compatible SBOX
			oSerInfo.AddValue("DualSlopeResetTime", (int)m_iDualSlopeResetTime);
			oSerInfo.AddValue("DualSlopeResetTime_Min", (int)m_iDualSlopeResetTime_Min);
			oSerInfo.AddValue("DualSlopeResetTime_Max", (int)m_iDualSlopeResetTime_Max);
			oSerInfo.AddValue("DualSlopeResetLevel", (int)m_iDualSlopeResetLevel);
			oSerInfo.AddValue("DualSlopeResetLevel_Min", (int)m_iDualSlopeResetLevel_Min);
			oSerInfo.AddValue("DualSlopeResetLevel_Max", (int)m_iDualSlopeResetLevel_Max);
			// -->

			// <-- Dual-Slope for SBOX-M (for compatible SBOX)
			oSerInfo.AddValue("DualSlopeMode", (int)m_iDualSlopeMode);
			// -->
		}

		/// <summary>
		/// ISerializable entry point. It only forwards to Serialize, so all persisted names and
		/// value types are defined in that one method.
		/// </summary>
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}

		#region IDevice_Parameters Member

		/// <summary>
		/// Pulls values from another list for each entry here, matched through the other list's
		/// GetParameterValue. Entries the source does not answer for keep their current value. The
		/// argument must not be null, and each entry must be castable to IDevice_Parameter_ID, or
		/// the cast on the call throws.
		/// </summary>
		public void CopyFrom(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_ParameterList itfDevice_ParameterList)
		{
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfParam = null;
			for (int iPos = 0; iPos < this.Count; iPos++)
			{
				itfParam = this[iPos] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter;
				if (itfParam != null)
				{
					// The value starts as a boxed int 0. If the source reports false, the value is
					// discarded and the entry is not assigned.
					ValueType oVal = (ValueType)(int)0;
					if (itfDevice_ParameterList.GetParameterValue((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID)itfParam, ref oVal))
					{
						itfParam.Value = oVal;
					}
				}
			}
		}



		/// <summary>
		/// Normalizes the frame geometry fields, computes the package size, serializes every list
		/// entry in list order into one buffer and sends it as a "PARAM_" package. It returns false
		/// without sending when the device has no communicator. Exceptions from the send are
		/// wrapped in DeviceException.
		/// </summary>
		public bool SendAllParameter()
		{
            if (m_oDevice.Device_Communicator != null)
            {
				// These steps round the raw fields down directly, without the min/max clamping the
				// properties apply. For example, a width of 645 gives 645 % 8 = 5 and becomes 640.
				// Because C# remainders keep the dividend's sign, an X of -3 becomes -2, rounding
				// toward zero.
				int iTempRemForFrameWidth = m_iFrameWidth % 8;
				if (iTempRemForFrameWidth != 0)
				{	// FrameWidth must be a multiple of 8 
					m_iFrameWidth -= iTempRemForFrameWidth;		// round down to make it with in a frame
					m_bModifiedFlag = true;
				}

				int iTempRemForFrameHeight = m_iFrameHeight % 8;
				if (iTempRemForFrameHeight != 0)
				{	// FrameHeight must be a multiple of 8 
					m_iFrameHeight -= iTempRemForFrameHeight;		// round down to make it with in a frame
					m_bModifiedFlag = true;
				}

				int iTempRemForPosX = m_iPosition_X % 2;
				if (iTempRemForPosX != 0)
				{	// PositionX must be a multiple of 2 
					m_iPosition_X -= iTempRemForPosX;		// round down to make it with in a frame
					m_bModifiedFlag = true;
				}

				int iTempRemForPOsY = m_iPosition_Y % 2;
				if (iTempRemForPOsY != 0)
				{	// PositionY must be a multiple of 2 
					m_iPosition_Y -= iTempRemForPOsY;		// round down to make it with in a frame
					m_bModifiedFlag = true;
				}

				// Calculate the total size in bytes of all params
				int iDataSize = 0;	
				// The size pass and the fill pass walk the same list in the same order and use the
				// same type test. The byte count computed here must equal exactly what
				// CANBinaryWriter.Write emits for each entry.
				int iCount = m_oaParameterArrayList.Count;
				for(int iPos = 0; iPos < iCount; iPos++)
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfParam = m_oaParameterArrayList[iPos] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter;
					if (itfParam != null)
					{
						// Each record costs 4 header bytes plus its payload. An int entry takes 8
						// bytes and a long entry 12, so a list with one of each needs 20 bytes. A
						// value of any other type adds only the header.
						iDataSize += 4;		// for param id and sub id (2 shorts, each 2 Bytes)

						Object objValue = itfParam.Value;
						Type cType = objValue.GetType();
						// This is a separate if rather than part of the else-if chain below. A
						// Boolean is not Int32, so it still gets counted only once.
						if (cType == typeof(System.Boolean))
						{
							iDataSize += 4;	// send booleans as int (0/1)
						}
						if (cType == typeof(System.Int32))
						{
							iDataSize += 4;	// int
						}
						else if (cType == typeof(System.Int64))
						{
							iDataSize += 8;	// long
						}
					}
				}

				// Reserve the memory for all params
				byte[] arrData = new byte[iDataSize];

				// create a memory stream and use it to read the parameter data
				System.IO.MemoryStream oStream = null;
				BinaryWriter oStreamWriter = null;

				// A MemoryStream built over an existing array cannot grow. Writing past the
				// computed size throws NotSupportedException, and writing less leaves trailing
				// zero bytes in arrData.
				oStream = new MemoryStream(arrData, 0, arrData.Length);

				oStreamWriter = new BinaryWriter(oStream);

				// fill the data buffer
				for(int iPos = 0; iPos < iCount; iPos++)
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfParam = m_oaParameterArrayList[iPos] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter;
					if (itfParam != null)
					{
						// Each entry's ID header and value go straight into arrData through the
						// stream wrapped around it.
						CANBinaryWriter.Write(oStreamWriter, itfParam);
					}
				}

				// Cleanup
				oStreamWriter.Close();
				// Closing the stream does not affect arrData. The written bytes already live in
				// that array, which is handed to the package next.
				oStream.Close();

				// Send the data
				Device_DataPackage oParameter = new Device_DataPackage("PARAM_");
				oParameter.Data =  arrData;

				try
				{
					// The package is disposed on both the success and the failure path. A failure
					// is re-thrown as DeviceException with the original exception kept as inner
					// exception.
					bool result = oParameter.SendPackage(m_oDevice.Device_Communicator);
					oParameter.Dispose();

					return result;
				}
				catch(Exception ex)
				{
					oParameter.Dispose();
					throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceException(m_oDevice, "Could not send PARAM_", ex);
				}
			}
			// Reached only when the device has no communicator. No data is sent in that case, but
			// the geometry fields are not touched either.
			return false;
		}
		
		/// <summary>
		/// Request data via can_communicator over can-bus
		/// </summary>
		/// <returns></returns>
		public bool RequestAllParameter()
		{
			// Stays false when there is no communicator, when the request fails, or when the reply
			// is too short to parse. Only a successful request with a long enough reply returns
			// true.
			bool result = false;


            if (m_oDevice.Device_Communicator != null)
			{
				Device_DataPackage oDataPackage = new Device_DataPackage("PARAM_");

				try
				{
					// A throwing request disposes the package and is re-thrown as DeviceException.
					// A false result skips parsing and falls through to the Dispose below.
					result = oDataPackage.RequestPackage(m_oDevice.Device_Communicator);
				}
				catch(Exception ex)
				{
					oDataPackage.Dispose();
					throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceException(m_oDevice, "Could not Request PARAM_", ex);
				}

				if (result)
				{
					byte[] arrData = oDataPackage.Data;

					// create a memory stream and use it to read the parameter data
					System.IO.MemoryStream oStream = null;
					BinaryReader oStreamReader = null;

					oStream = new MemoryStream(arrData, 0, arrData.Length);

					oStreamReader = new BinaryReader(oStream);

					// Only a reply of at least 296 bytes is parsed. A shorter reply leaves every
					// parameter untouched and turns the result to false, even though the package
					// itself arrived.
					if (oStream.Length >= 296)
					{
						// fill the data buffer
						int iCount = m_oaParameterArrayList.Count;
						// Records are read in list order, the same order SendAllParameter writes.
						// Each entry consumes whatever CANBinaryReader.Read takes for it, so the
						// layout depends on the list's order and on each entry's value type.
						for(int iPos = 0; iPos < iCount; iPos++)
						{
							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfParam = m_oaParameterArrayList[iPos] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter;
							if (itfParam != null)
								CANBinaryReader.Read(oStreamReader, itfParam);
						}
					}
					else
						result = false;

					oStreamReader.Close();
					oStream.Close();
				}
				oDataPackage.Dispose();
			}
			return result;
		}

		/// <summary>
		/// Performs no checks and always reports success.
		/// </summary>
		public bool ValidateAllParameter() 
		{
			return true;
		}

		/// <summary>
		/// Changes nothing and always reports success.
		/// </summary>
		public bool DefaultAllParameter()
		{
			return true;
		}

		/////////////////////////////Camera ////////////////////



		public bool AutoSizeFrame
		{
			get { return m_bAutoSizeFrame; }
			// Turning auto-size on forces the frame to full size at the origin by writing the
			// fields directly, and flags each value that changes. Turning it off leaves the
			// current geometry as it is, so the next reads clamp it against the then-current
			// limits.
			set
			{
				if (m_bAutoSizeFrame != value)
					m_bModifiedFlag = true;
				m_bAutoSizeFrame = value;
				if (m_bAutoSizeFrame)		// start auto-frame mode
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;		// frame height is always max

					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;			// frame width is always max

					if (m_iPosition_X != Position_X_Min)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Min;			// position X is always MIN

					if (m_iPosition_Y != Position_Y_Min)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Min;			// position Y is always MIN
				}
			}
		}

		/// <summary>
		/// Both accessors apply the same pipeline: the auto-size override, then clamping to 0
		/// through Position_X_Max, then rounding down to an even number. The getter can therefore
		/// change the stored value and raise the modified flag just by being read.
		/// </summary>
		public int Position_X
		{
			get
			{
				if (m_bAutoSizeFrame)
				{
					if (m_iPosition_X != Position_X_Min)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Min;
				}

				// Position_X_Max reads FrameWidth, whose getter may itself normalize the width
				// first, so the bound always reflects the current clamped width.
				if (m_iPosition_X < Position_X_Min)
				{
					if (m_iPosition_X != Position_X_Min)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Min;
				}
				else if (m_iPosition_X > Position_X_Max)
				{
					if (m_iPosition_X != Position_X_Max)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Max;
				}

				int iTempRem = m_iPosition_X % 2;
				if (iTempRem != 0)
				{	// Position_X must be a multiple of 2 
					m_bModifiedFlag = true;
					m_iPosition_X -= iTempRem;		
				}
				return m_iPosition_X;
			}

			// For example, with auto-size off and a width of 632, Position_X_Max is 8. A value of
			// 11 is clamped to 8 and stays 8, while a value of 7 passes the clamp and is rounded
			// to 6.
			set 
			{
				if (m_iPosition_X != value)
					m_bModifiedFlag = true;
				m_iPosition_X = value;

				if (m_bAutoSizeFrame)
				{				
					if (m_iPosition_X != Position_X_Min)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Min;
				}

				if (m_iPosition_X < Position_X_Min)
				{
					if (m_iPosition_X != Position_X_Min)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Min;
				}
				else if (m_iPosition_X > Position_X_Max)
				{
					if (m_iPosition_X != Position_X_Max)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Max;
				}

				int iTempRem = m_iPosition_X % 2;
				if (iTempRem != 0)
				{	// Position_X must be a multiple of 2 
					m_bModifiedFlag = true;
					m_iPosition_X -= iTempRem;		
				}
			}
		}

		public int Position_X_Min
		{
			get
			{
				// The left bound is fixed at 0. The auto-size mode and AutoSizeFrame's setter both
				// pin X to this value.
				return (int)0;
			}
		}

		public int Position_X_Max
		{
			get
			{
				// Uses a literal 640 rather than FrameWidth_Max. A width of 320 gives a maximum X
				// of 320, and a full-width frame gives 0.
				return (int)(640 - FrameWidth);
			}
		}

		/// <summary>
		/// Mirrors Position_X on the vertical axis. It applies the auto-size override, then
		/// clamping to 0 through Position_Y_Max, which depends on FrameHeight, then rounding down
		/// to an even number.
		/// </summary>
		public int Position_Y
		{
			get
			{
				if (m_bAutoSizeFrame)
				{
					if (m_iPosition_Y != Position_Y_Min)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Min;
				}

				if (m_iPosition_Y < Position_Y_Min)
				{
					if (m_iPosition_Y != Position_Y_Min)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Min;
				}
				else if (m_iPosition_Y > Position_Y_Max)
				{
					if (m_iPosition_Y != Position_Y_Max)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Max;
				}

				int iTempRem = m_iPosition_Y % 2;
				if (iTempRem != 0)
				{	// Position_Y must be a multiple of 2 
					m_bModifiedFlag = true;
					m_iPosition_Y -= iTempRem;		
				}
				return m_iPosition_Y;
			}
			// For example, with auto-size off and a height of 472, the maximum Y is 8. Setting 9
			// clamps to 8, and setting 5 rounds down to 4.
			set 
			{
				if (m_iPosition_Y != value)
					m_bModifiedFlag = true;
				m_iPosition_Y = value;

				if (m_bAutoSizeFrame)
				{
					if (m_iPosition_Y != Position_Y_Min)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Min;
				}
				if (m_iPosition_Y < Position_Y_Min)
				{
					if (m_iPosition_Y != Position_Y_Min)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Min;
				}
				else if (m_iPosition_Y > Position_Y_Max)
				{
					if (m_iPosition_Y != Position_Y_Max)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Max;
				}

				int iTempRem = m_iPosition_Y % 2;
				if (iTempRem != 0)
				{	// Position_Y must be a multiple of 2 
					m_bModifiedFlag = true;
					m_iPosition_Y -= iTempRem;		
				}
			}
		}

		public int Position_Y_Min
		{
			get
			{
				return (int)0;
			}
		}

		public int Position_Y_Max
		{
			get
			{
				// Uses a literal 480 rather than FrameHeight_Max. A height of 472 gives 8, and a
				// full-height frame gives 0.
				return (int)(480 - FrameHeight);
			}
		}


        /// <summary>   between min , default
        /// change frame - width will affect postion
        /// </summary>
		public int FrameWidth
		{
			// The getter clamps to FrameWidth_Min through FrameWidth_Max, and reads the full width
			// while auto-size is on. It does not round to a multiple of 8; only the setter and
			// SendAllParameter do that.
			get
			{
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;			// width is always max
				}

				if (m_iFrameWidth < FrameWidth_Min)
				{
					if (m_iFrameWidth != FrameWidth_Min)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Min;
				}
				else if (m_iFrameWidth > FrameWidth_Max)
				{
					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;
				}



				return m_iFrameWidth;
			}
			// The setter clamps and rounds the new width to a multiple of 8, and also rounds the
			// stored height. For example, setting 300 with auto-size off gives 300 % 8 = 4, so the
			// width becomes 296.
			set
			{
				if (m_iFrameWidth != value)
					m_bModifiedFlag = true;
				m_iFrameWidth = value;

				if (m_bAutoSizeFrame)
				{
					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;			// width is always max
				}
				if (m_iFrameWidth < FrameWidth_Min)
				{
					if (m_iFrameWidth != FrameWidth_Min)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Min;
				}
				else if (m_iFrameWidth > FrameWidth_Max)
				{
					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;
				}

				int iTempRem = m_iFrameWidth % 8;
				if (iTempRem != 0)
				{	// FrameWidth must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameWidth -= iTempRem;		// round down to make it with in a frame
				}

				// Setting the width also re-aligns the raw height field, though without clamping
				// it. FrameHeight's setter does the same for the width.
				iTempRem = m_iFrameHeight % 8;
				if (iTempRem != 0)
				{	// FrameHeight must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameHeight -= iTempRem;		// round down to make it with in a frame
				}
			}
		}

		/// <summary>
		/// Each read rounds the stored minimum down to a multiple of 8 and raises the modified flag
		/// if it changed. The initial 2 becomes 0, and so does the Deserialize fallback of 3.
		/// </summary>
		public int FrameWidth_Min
		{
			get
			{
				int iTempRem = m_iFrameWidth_Min % 8;
				if (iTempRem != 0)
				{	// FrameWidth_Min must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameWidth_Min -= iTempRem;		// round down to make it with in a frame
				}
				return m_iFrameWidth_Min;
			}
		}

		/// <summary>
		/// Each read rounds the stored maximum down to a multiple of 8. The default 640 is left
		/// alone, while a loaded 650 would become 648.
		/// </summary>
		public int FrameWidth_Max
		{
			get
			{
				int iTempRem = m_iFrameWidth_Max % 8;
				if (iTempRem != 0)
				{	// FrameWidth_Max must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameWidth_Max -= iTempRem;		// round down to make it with in a frame
				}
				return m_iFrameWidth_Max;
			}
		}

		/// <summary>
		/// Same scheme as FrameWidth. The getter applies the auto-size override and min/max
		/// clamping, and the setter additionally rounds both height and width down to multiples of
		/// 8.
		/// </summary>
		public int FrameHeight
		{
			get
			{
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;		// frame height is always max
				}

				if (m_iFrameHeight < FrameHeight_Min)
				{
					if (m_iFrameHeight != FrameHeight_Min)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Min;
				}
				else if (m_iFrameHeight > FrameHeight_Max)
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;
				}
				return m_iFrameHeight;
			}
			// For example, setting 250 with auto-size off gives 250 % 8 = 2, so the stored height
			// becomes 248, provided FrameHeight_Max is at least 250.
			set
			{
				if (m_iFrameHeight != value)
					m_bModifiedFlag = true;
				m_iFrameHeight = value;
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;		// frame height is always max
				}

				if (m_iFrameHeight < FrameHeight_Min)
				{
					if (m_iFrameHeight != FrameHeight_Min)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Min;
				}
				else if (m_iFrameHeight > FrameHeight_Max)
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;
				}

				int iTempRem = m_iFrameWidth % 8;
				if (iTempRem != 0)
				{	// FrameWidth must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameWidth -= iTempRem;		// round down to make it with in a frame
				}

				iTempRem = m_iFrameHeight % 8;
				if (iTempRem != 0)
				{	// FrameHeight must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameHeight -= iTempRem;		// round down to make it with in a frame
				}
			}
		}

		/// <summary>
		/// Rounds the stored minimum down to a multiple of 8 on every read. The initial 3 reads as
		/// 0, and so does the Deserialize fallback of 2.
		/// </summary>
		public int FrameHeight_Min
		{
			get
			{
				int iTempRem = m_iFrameHeight_Min % 8;
				if (iTempRem != 0)
				{	// FrameHeight_Min must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameHeight_Min -= iTempRem;		// round down to make it with in a frame
				}
				return m_iFrameHeight_Min;
			}
		}

		/// <summary>
		/// Rounds the stored maximum down to a multiple of 8 on every read. The default 480 is
		/// unchanged, while a loaded 500 becomes 496.
		/// </summary>
		public int FrameHeight_Max
		{
			get
			{
				int iTempRem = m_iFrameHeight_Max % 8;
				if (iTempRem != 0)
				{	// FrameHeight_Max must be a multiple of 8 
					m_bModifiedFlag = true;
					m_iFrameHeight_Max -= iTempRem;		// round down to make it with in a frame
				}
				return m_iFrameHeight_Max;
			}
		}

		/// <summary>
		/// Clamps to ImageQuality_Min through ImageQuality_Max on both get and set. With the
		/// defaults 0 and 4, setting 7 stores 4 and setting -2 stores 0.
		/// </summary>
		public int ImageQuality
		{
			get
			{
				if (m_iImageQuality < ImageQuality_Min)
				{
					m_iImageQuality = ImageQuality_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iImageQuality > ImageQuality_Max)
				{
					m_iImageQuality = ImageQuality_Max;
					m_bModifiedFlag = true;
				}
				return m_iImageQuality;
			}
			set 
			{
				if (m_iImageQuality != value)
					m_bModifiedFlag = true;
				m_iImageQuality = value;

				if (m_iImageQuality < ImageQuality_Min)
				{
					m_iImageQuality = ImageQuality_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iImageQuality > ImageQuality_Max)
				{
					m_iImageQuality = ImageQuality_Max;
					m_bModifiedFlag = true;
				}
			}
		}

		public int ImageQuality_Min
		{
			get
			{
				return m_iImageQuality_Min;
			}
		}

		public int ImageQuality_Max
		{
			get
			{
				return m_iImageQuality_Max;
			}
		}

		/// <summary>
		/// Clamps to the fixed range 0 to 5 on both get and set, independent of any min or max
		/// field.
		/// </summary>
		public int ImageProcess
		{
			get
			{
				if (m_iImageProcess < 0)
				{
					m_iImageProcess = 0;
					m_bModifiedFlag = true;
				}
                else if (m_iImageProcess > 5) // level 0~5
				{
                    m_iImageProcess = 5;
					m_bModifiedFlag = true;
				}
				return m_iImageProcess;
			}
			set 
			{
				if (m_iImageProcess != value)
					m_bModifiedFlag = true;
				m_iImageProcess = value;

				if (m_iImageProcess < 0)
				{
					m_iImageProcess = 0;
					m_bModifiedFlag = true;
				}
                else if (m_iImageProcess > 5)// level 0~5
				{
					m_iImageProcess = 5;
					m_bModifiedFlag = true;
				}

				
               
			}
		}

		/// <summary>
		/// Clamps to FrameRate_Min through FrameRate_Max on both get and set. With the defaults 1
		/// and 400, setting 0 stores 1 and setting 500 stores 400. The bounds come from fields that
		/// SetParameterValue or deserialization can replace.
		/// </summary>
		public int FrameRate
		{
			get
			{
				if (m_iFrameRate < FrameRate_Min)
				{
					m_iFrameRate = FrameRate_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iFrameRate > FrameRate_Max)
				{
					m_iFrameRate = FrameRate_Max;
					m_bModifiedFlag = true;
				}
				return m_iFrameRate;
			}
			set 
			{
				if (m_iFrameRate != value)
					m_bModifiedFlag = true;
				m_iFrameRate = value;

				if (m_iFrameRate < FrameRate_Min)
				{
					m_iFrameRate = FrameRate_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iFrameRate > FrameRate_Max)
				{
					m_iFrameRate = FrameRate_Max;
					m_bModifiedFlag = true;
				}
			}
		}

		public int FrameRate_Min
		{
			get
			{
				return m_iFrameRate_Min;
			}
		}

		public int FrameRate_Max
		{
			get
			{
				return m_iFrameRate_Max;
			}
		}

		/// <summary>
		/// Clamps to the fixed range 0 to 6 on both get and set.
		/// </summary>
		public int FrameRateUnit
		{
			get
			{
				if (m_iFrameRateUnit < 0)
				{
					m_iFrameRateUnit = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iFrameRateUnit > 6)
				{
					m_iFrameRateUnit = 6;
					m_bModifiedFlag = true;
				}
				return m_iFrameRateUnit;
			}
			set 
			{
				if (m_iFrameRateUnit != value)
					m_bModifiedFlag = true;
				m_iFrameRateUnit = value;

				if (m_iFrameRateUnit < 0)
				{
					m_iFrameRateUnit = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iFrameRateUnit > 6)
				{
					m_iFrameRateUnit = 6;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Clamps to 0 or 1. Any positive value becomes 1, and any negative value becomes 0.
		/// </summary>
		public int AutoBrightness
		{
			get
			{
				if (m_iAutoBrightness < 0)
				{
					m_bModifiedFlag = true;
					m_iAutoBrightness = 0;
				}
				else if (m_iAutoBrightness > 1) // 0: Off, 1: On
				{
					m_iAutoBrightness = 1;
					m_bModifiedFlag = true;
				}
				return m_iAutoBrightness;
			}
			set 
			{
				if (m_iAutoBrightness != value)
					m_bModifiedFlag = true;
				m_iAutoBrightness = value;

				if (m_iAutoBrightness < 0)
				{
					m_bModifiedFlag = true;
					m_iAutoBrightness = 0;
				}
				else if (m_iAutoBrightness > 1)
				{
					m_iAutoBrightness = 1;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Clamps to ExposureTime_Min through ExposureTime_Max, which default to 33 and 10000.
		/// Setting 20 stores 33.
		/// </summary>
		public int ExposureTime
		{
			get
			{
				if (m_iExposureTime < ExposureTime_Min)
				{
					m_iExposureTime = ExposureTime_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iExposureTime > ExposureTime_Max)
				{
					m_iExposureTime = ExposureTime_Max;
					m_bModifiedFlag = true;
				}
				return m_iExposureTime;
			}
			set 
			{
				if (m_iExposureTime != value)
					m_bModifiedFlag = true;
				m_iExposureTime = value;

				if (m_iExposureTime < ExposureTime_Min)
				{
					m_iExposureTime = ExposureTime_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iExposureTime > ExposureTime_Max)
				{
					m_iExposureTime = ExposureTime_Max;
					m_bModifiedFlag = true;
				}
			}
		}

		public int ExposureTime_Min
		{
			get
			{
				return m_iExposureTime_Min;
			}
		}

		public int ExposureTime_Max
		{
			get
			{
				return m_iExposureTime_Max;
			}
		}

		/// <summary>
		/// Clamps to Gain_Min through Gain_Max, which default to 1 and 11. Setting 12 stores 11.
		/// </summary>
		public int Gain
		{
			get
			{
				if (m_iGain < Gain_Min)
				{
					m_iGain = Gain_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iGain > Gain_Max)
				{
					m_iGain = Gain_Max;
					m_bModifiedFlag = true;
				}
				return m_iGain;
			}
			set 
			{
				if (m_iGain != value)
					m_bModifiedFlag = true;
				m_iGain = value;

				if (m_iGain < Gain_Min)
				{
					m_iGain = Gain_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iGain > Gain_Max)
				{
					m_iGain = Gain_Max;
					m_bModifiedFlag = true;
				}
			}
		}

		public int Gain_Min
		{
			get
			{
				return m_iGain_Min;
			}
		}

		public int Gain_Max
		{
			get
			{
				return m_iGain_Max;
			}
		}

		/// <summary>
		/// Stored without any range check. Only a changed value raises the modified flag.
		/// </summary>
		public int FrameDepth
		{
			get
			{
				return m_iFrameDepth;
			}
			set 
			{
				if (m_iFrameDepth != value)
					m_bModifiedFlag = true;
				m_iFrameDepth = value;
			}
		}

		/// <summary>
		/// Stored without any range check. Only a changed value raises the modified flag.
		/// </summary>
		public int SensorVersion
		{
			get
			{
				return m_iSensorVersion;
			}
			set 
			{
				if (m_iSensorVersion != value)
					m_bModifiedFlag = true;
				m_iSensorVersion = value;
			}
		}

		// <-- [StatusBar->Parameter send when unit is running] for compatible SBOX
		public int DualSlopeResetTime
		{
			// Clamps to DualSlopeResetTime_Min through DualSlopeResetTime_Max, which default to 5
			// and 95. Setting 100 stores 95.
			get
			{
				if (m_iDualSlopeResetTime < DualSlopeResetTime_Min)
				{
					m_iDualSlopeResetTime = DualSlopeResetTime_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iDualSlopeResetTime > DualSlopeResetTime_Max)
				{
					m_iDualSlopeResetTime = DualSlopeResetTime_Max;
					m_bModifiedFlag = true;
				}
				return m_iDualSlopeResetTime;
			}
			set 
			{
				if (m_iDualSlopeResetTime != value)
					m_bModifiedFlag = true;
				m_iDualSlopeResetTime = value;

				if (m_iDualSlopeResetTime < DualSlopeResetTime_Min)
				{
					m_iDualSlopeResetTime = DualSlopeResetTime_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iDualSlopeResetTime > DualSlopeResetTime_Max)
				{
					m_iDualSlopeResetTime = DualSlopeResetTime_Max;
					m_bModifiedFlag = true;
				}
			}
		}

		public int DualSlopeResetTime_Min
		{
			get
			{
				return m_iDualSlopeResetTime_Min;
			}
		}

		public int DualSlopeResetTime_Max
		{
			get
			{
				return m_iDualSlopeResetTime_Max;
			}
		}

		/// <summary>
		/// Clamps to DualSlopeResetLevel_Min through DualSlopeResetLevel_Max, which default to 1
		/// and 95. Setting 0 stores 1.
		/// </summary>
		public int DualSlopeResetLevel
		{
			get
			{
				if (m_iDualSlopeResetLevel < DualSlopeResetLevel_Min)
				{
					m_iDualSlopeResetLevel = DualSlopeResetLevel_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iDualSlopeResetLevel > DualSlopeResetLevel_Max)
				{
					m_iDualSlopeResetLevel = DualSlopeResetLevel_Max;
					m_bModifiedFlag = true;
				}
				return m_iDualSlopeResetLevel;
			}
			set 
			{
				if (m_iDualSlopeResetLevel != value)
					m_bModifiedFlag = true;
				m_iDualSlopeResetLevel = value;

				if (m_iDualSlopeResetLevel < DualSlopeResetLevel_Min)
				{
					m_iDualSlopeResetLevel = DualSlopeResetLevel_Min;
					m_bModifiedFlag = true;
				}
				else if (m_iDualSlopeResetLevel > DualSlopeResetLevel_Max)
				{
					m_iDualSlopeResetLevel = DualSlopeResetLevel_Max;
					m_bModifiedFlag = true;
				}
			}
		}

		public int DualSlopeResetLevel_Min
		{
			get
			{
				return m_iDualSlopeResetLevel_Min;
			}
		}

		public int DualSlopeResetLevel_Max
		{
			get
			{
				return m_iDualSlopeResetLevel_Max;
			}
		}
		// -->

		// <-- Dual-Slope for SBOX-M
		public int DualSlopeMode
		{
			// Clamps to 0 or 1. A value above 1 becomes 1, and a negative value becomes 0.
			get
			{
				if (m_iDualSlopeMode < 0)
				{
					m_iDualSlopeMode = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iDualSlopeMode > 1) // 0: Off, 1: On
				{
					m_iDualSlopeMode = 1;
					m_bModifiedFlag = true;
				}
				return m_iDualSlopeMode;
			}
			set 
			{
				if (m_iDualSlopeMode != value)
					m_bModifiedFlag = true;
				m_iDualSlopeMode = value;

				if (m_iDualSlopeMode < 0)
				{
					m_iDualSlopeMode = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iDualSlopeMode > 1)
				{
					m_iDualSlopeMode = 1;
					m_bModifiedFlag = true;
				}
			}
		}
		// -->

		#region Record Trigger
		public int RecordTriggerPrePost
		{
			// Collapses every value to 1 or -1. For example, 0 and 5 become 1, -1 stays as it is,
			// and -7 becomes -1.
			get
			{
				if (m_iRecordTriggerPrePost >= 0)
				{
					m_iRecordTriggerPrePost = 1;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordTriggerPrePost < -1)
				{
					m_iRecordTriggerPrePost = -1;
					m_bModifiedFlag = true;
				}
				return m_iRecordTriggerPrePost;
			}
			set 
			{
				if (m_iRecordTriggerPrePost != value)
					m_bModifiedFlag = true;
				m_iRecordTriggerPrePost = value;

				if (m_iRecordTriggerPrePost >= 0)
				{
					m_iRecordTriggerPrePost = 1;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordTriggerPrePost < -1)
				{
					m_iRecordTriggerPrePost = -1;
					m_bModifiedFlag = true;
				}
			}
		}

		public long RecordTriggerDelay
		{
			get
			{
				// The upper bound is RecordTriggerDelay_Max_Uncertain rather than
				// RecordTriggerDelay_Max, so the value can exceed the stored maximum by up to half
				// of it.
				if (m_lRecordTriggerDelay < RecordTriggerDelay_Min)
				{
					m_lRecordTriggerDelay = RecordTriggerDelay_Min;
					m_bModifiedFlag = true;
				}
				else if (m_lRecordTriggerDelay > (long)RecordTriggerDelay_Max_Uncertain)
				{
					m_lRecordTriggerDelay = (long)RecordTriggerDelay_Max_Uncertain;
					m_bModifiedFlag = true;
				}
				return m_lRecordTriggerDelay;
			}
			// For example, with a minimum of 0 and a stored maximum of 10000, setting 20000 stores
			// 15000 and setting -5 stores 0.
			set 
			{
				if (m_lRecordTriggerDelay != value)
					m_bModifiedFlag = true;
				m_lRecordTriggerDelay = value;

				if (m_lRecordTriggerDelay < RecordTriggerDelay_Min)
				{
					m_lRecordTriggerDelay = RecordTriggerDelay_Min;
					m_bModifiedFlag = true;
				}
				else if (m_lRecordTriggerDelay > (long)RecordTriggerDelay_Max_Uncertain)
				{
					m_lRecordTriggerDelay = (long)RecordTriggerDelay_Max_Uncertain;
					m_bModifiedFlag = true;
				}
			}
		}

		public long RecordTriggerDelay_Min
		{
			get
			{
				return m_lRecordTriggerDelay_Min;
			}
		}

		public long RecordTriggerDelay_Max
		{
			get
			{
				return m_lRecordTriggerDelay_Max;
			}
		}

		// max +50% uncertainty
		public long RecordTriggerDelay_Max_Uncertain
		{
			get
			{
				// The upper bound for RecordTriggerDelay is computed in double and truncated: a
				// max of 10000 gives 15000, a max of 3 gives 4. The initial max is 10000, the
				// value Deserialize falls back to, until a real max is loaded.
				return (long)(RecordTriggerDelay_Max*1.5);
			}
		}
		
		public int RecordType
		{
			get
			{
				// Clamps to 0 through 2 on both get and set.
				if (m_iRecordType < 0)
				{
					m_iRecordType = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordType > 2)
				{
					m_iRecordType = 2;
					m_bModifiedFlag = true;
				}
				return m_iRecordType;
			}
			set 
			{
				if (m_iRecordType != value)
					m_bModifiedFlag = true;
				m_iRecordType = value;

				if (m_iRecordType < 0)
				{
					m_iRecordType = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordType > 2)
				{
					m_iRecordType = 2;
					m_bModifiedFlag = true;
				}
			}
		}
		#endregion

		#region Record Duration

		public int RecordDurationType
		{
			get
			{
				// Clamps to 0 or 1 on both get and set.
				if (m_iRecordDurationType < 0)
				{
					m_iRecordDurationType = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordDurationType > 1)
				{
					m_iRecordDurationType = 1;
					m_bModifiedFlag = true;
				}
				return m_iRecordDurationType;
			}
			set 
			{
				if (m_iRecordDurationType != value)
					m_bModifiedFlag = true;
				m_iRecordDurationType = value;

				if (m_iRecordDurationType < 0)
				{
					m_iRecordDurationType = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordDurationType > 1)
				{
					m_iRecordDurationType = 1;
					m_bModifiedFlag = true;
				}
			}
		}

		public long RecordDuration
		{
			get
			{
				// Clamped to RecordDuration_Min below and to RecordDuration_Max_Uncertain above.
				// With the defaults 0 and 5000, setting 9000 stores 7500.
				if (m_lRecordDuration < RecordDuration_Min)
				{
					m_lRecordDuration = RecordDuration_Min;
					m_bModifiedFlag = true;
				}
				else if (m_lRecordDuration > (long)RecordDuration_Max_Uncertain)
				{
					m_lRecordDuration = (long)RecordDuration_Max_Uncertain;
					m_bModifiedFlag = true;
				}
				return m_lRecordDuration;
			}
			set 
			{
				if (m_lRecordDuration != value)
					m_bModifiedFlag = true;
				m_lRecordDuration = value;

				if (m_lRecordDuration < RecordDuration_Min)
				{
					m_lRecordDuration = RecordDuration_Min;
					m_bModifiedFlag = true;
				}
				else if (m_lRecordDuration > (long)RecordDuration_Max_Uncertain)
				{
					m_lRecordDuration = (long)RecordDuration_Max_Uncertain;
					m_bModifiedFlag = true;
				}
			}
		}

		public long RecordDuration_Min
		{
			get
			{
				return m_lRecordDuration_Min;
			}
		}

		public long RecordDuration_Max
		{
			get
			{
				return m_lRecordDuration_Max;
			}
		}

		// max +50% uncertainty
		public long RecordDuration_Max_Uncertain
		{
			get
			{
				// The double product is truncated toward zero. For example, 5000 gives 7500 and 7
				// gives 10, since 10.5 drops its fraction.
				return (long)(RecordDuration_Max*1.5);
			}
		}

		#endregion

		#region Record Repeat

		/// <summary>
		/// Clamps to 0 through 2 on both get and set.
		/// </summary>
		public int RecordRepeat
		{
			get
			{
				if (m_iRecordRepeat < 0)
				{
					m_iRecordRepeat = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordRepeat > 2)
				{
					m_iRecordRepeat = 2;
					m_bModifiedFlag = true;
				}
				return m_iRecordRepeat;
			}
			set 
			{
				if (m_iRecordRepeat != value)
					m_bModifiedFlag = true;
				m_iRecordRepeat = value;

				if (m_iRecordRepeat < 0)
				{
					m_iRecordRepeat = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iRecordRepeat > 2)
				{
					m_iRecordRepeat = 2;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Only a lower bound applies. Values below 1, including 0 and negatives, become 1, and
		/// there is no upper limit.
		/// </summary>
		public int RecordRepeat_MaxNumRecords
		{
			get
			{
				if (m_iRecordRepeat_MaxNumRecords < 1)
				{
					m_iRecordRepeat_MaxNumRecords = 1;
					m_bModifiedFlag = true;
				}
				return m_iRecordRepeat_MaxNumRecords;
			}
			set 
			{
				if (m_iRecordRepeat_MaxNumRecords != value)
					m_bModifiedFlag = true;
				m_iRecordRepeat_MaxNumRecords = value;

				if (m_iRecordRepeat_MaxNumRecords < 1)
				{
					m_iRecordRepeat_MaxNumRecords = 1;
					m_bModifiedFlag = true;
				}
			}
		}

		#endregion

		/// <summary>
		/// Clamps to -1 through 1, which includes the initial -1.
		/// </summary>
		public int LightCtrl
		{
			get
			{
				if (m_iLightCtrl < -1)
				{
					m_iLightCtrl = -1;
					m_bModifiedFlag = true;
				}
				else if (m_iLightCtrl > 1)
				{
					m_iLightCtrl = 1;
					m_bModifiedFlag = true;
				}
				return m_iLightCtrl;
			}
			set 
			{
				if (m_iLightCtrl != value)
					m_bModifiedFlag = true;
				m_iLightCtrl = value;

				if (m_iLightCtrl < -1)
				{
					m_iLightCtrl = -1;
					m_bModifiedFlag = true;
				}
				else if (m_iLightCtrl > 1)
				{
					m_iLightCtrl = 1;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Clamps to 0 through 3. GetParameterValue reads this property rather than the field, so a
		/// clamped value is what gets reported.
		/// </summary>
		public int TriggerInputType
		{
			get
			{
				if (m_iTriggerInputType < 0)
				{
					m_iTriggerInputType = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iTriggerInputType > 3)
				{
					m_iTriggerInputType = 3;
					m_bModifiedFlag = true;
				}
				return m_iTriggerInputType;
			}
			set 
			{
				if (m_iTriggerInputType != value)
					m_bModifiedFlag = true;
				m_iTriggerInputType = value;

				if (m_iTriggerInputType < 0)
				{
					m_iTriggerInputType = 0;
					m_bModifiedFlag = true;
				}
				else if (m_iTriggerInputType > 3)
				{
					m_iTriggerInputType = 3;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Finds an entry by matching both ID and SubIndex. The loop condition stops at the first
		/// match, and the method returns -1 for a null argument or when no entry matches.
		/// </summary>
		public int IndexOf(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfParaID)
		{
			if(itfParaID == null)
				return -1;
			else
			{
				int iSize = m_oaParameterArrayList.Count;
				int iIndex = -1;

				for(int i=0; i<iSize && iIndex<0; i++)
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfParam = m_oaParameterArrayList[i] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID;
					if(itfParam != null)
					{
						if (itfParaID.ID == itfParam.ID && itfParaID.SubIndex == itfParam.SubIndex)
						{
							iIndex = i;
						}
					}
				}
				return iIndex;
			}
		}

		/// <summary>
		/// Uses the ID-based IndexOf when the argument's compile-time type is IDevice_Parameter_ID.
		/// A plain object argument goes to the reference-based overload further down instead.
		/// </summary>
		public bool Contains(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfParaID)
		{
			return (IndexOf(itfParaID) >= 0);
		}

		/// <summary>
		/// Returns null when the ID is not in the list. Otherwise it returns the list entry itself,
		/// not a copy of its value.
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter GetParameter(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfParaID)
		{
			int iIndex = IndexOf(itfParaID);
			if(iIndex < 0)
				return null;
			else
				return (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter)this[iIndex];
		}

		/// <summary>
		/// Maps an ID to its current value without clamping, boxing ints as Int32 and the
		/// trigger-delay and duration values as Int64. It reports false for a null ID, a non-zero
		/// SubIndex, or an unknown ID, leaving oValue as it was.
		/// </summary>
		public bool GetParameterValue(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfParaID, ref ValueType oValue)
		{
			if(itfParaID != null)
			{
				if (itfParaID.SubIndex != 0)
					return false;

				if (itfParaID.ID == m_usiFrameRate_ID)
				{
					oValue = (ValueType)m_iFrameRate;
					return true;
				}

				if (itfParaID.ID == m_usiFrameRate_Min_ID)
				{
					oValue = (ValueType)m_iFrameRate_Min;
					return true;
				}

				if (itfParaID.ID == m_usiFrameRate_Max_ID)
				{
					oValue = (ValueType)m_iFrameRate_Max;
					return true;
				}
				if (itfParaID.ID == m_usiFrameRateUnit_ID)
				{
					oValue = (ValueType)m_iFrameRateUnit;
					return true;
				}

				///////
				if (itfParaID.ID == m_usiExposureTime_ID)
				{
					oValue = (ValueType)m_iExposureTime;
					return true;
				}
				if (itfParaID.ID == m_usiExposureTime_Min_ID)
				{
					oValue = (ValueType)m_iExposureTime_Min;
					return true;
				}
				if (itfParaID.ID == m_usiExposureTime_Max_ID)
				{
					oValue = (ValueType)m_iExposureTime_Max;
					return true;
				}

				/////
				if (itfParaID.ID == m_usiGain_ID)
				{
					oValue = (ValueType)m_iGain;
					return true;
				}
				if (itfParaID.ID == m_usiGain_Min_ID)
				{
					oValue = (ValueType)m_iGain_Min;
					return true;
				}
				if (itfParaID.ID == m_usiGain_Max_ID)
				{
					oValue = (ValueType)m_iGain_Max;
					return true;
				}
				if (itfParaID.ID == m_usiAutoBrightness_ID)
				{
					oValue = (ValueType)m_iAutoBrightness;
					return true;
				}

				if (itfParaID.ID == m_usiFrameDepth_ID)
				{
					oValue = (ValueType)m_iFrameDepth;
					return true;
				}

				if (itfParaID.ID == m_usiFrameWidth_ID)
				{
					oValue = (ValueType)m_iFrameWidth;
					return true;
				}

				if (itfParaID.ID == m_usiFrameWidth_Min_ID)
				{
					oValue = (ValueType)m_iFrameWidth_Min;
					return true;
				}

				if (itfParaID.ID == m_usiFrameWidth_Max_ID)
				{
					oValue = (ValueType)m_iFrameWidth_Max;
					return true;
				}

				if (itfParaID.ID == m_usiFrameHeight_ID)
				{
					oValue = (ValueType)m_iFrameHeight;
					return true;
				}
				if (itfParaID.ID == m_usiFrameHeight_Min_ID)
				{
					oValue = (ValueType)m_iFrameHeight_Min;
					return true;
				}

				if (itfParaID.ID == m_usiFrameHeight_Max_ID)
				{
					oValue = (ValueType)m_iFrameHeight_Max;
					return true;
				}
				if (itfParaID.ID == m_usiPosition_X_ID)
				{
					oValue = (ValueType)m_iPosition_X;
					return true;
				}

				if (itfParaID.ID == m_usiPosition_Y_ID)
				{
					oValue = (ValueType)m_iPosition_Y;
					return true;
				}

				if (itfParaID.ID == m_usiImageQuality_ID)
				{
					oValue = (ValueType)m_iImageQuality;
					return true;
				}

				if(itfParaID.ID == m_usiImageQuality_Min_ID)
				{
					oValue = (ValueType)m_iImageQuality_Min;
					return(true);
				}

				if(itfParaID.ID == m_usiImageQuality_Max_ID)
				{
					oValue = (ValueType)m_iImageQuality_Max;
					return(true);
				}

				if(itfParaID.ID == m_usiImageProcess_ID)
				{
					oValue = (ValueType)m_iImageProcess;
					return(true);
				}
				if(itfParaID.ID == m_usiRecordTriggerPrePost_ID)
				{
					oValue = (ValueType)m_iRecordTriggerPrePost;
					return true;
				}

				if(itfParaID.ID == m_usiRecordTriggerDelay_ID)
				{
					oValue = (ValueType)m_lRecordTriggerDelay;
					return true;
				}

				if(itfParaID.ID == m_usiRecordTriggerDelay_Min_ID)
				{
					oValue = (ValueType)m_lRecordTriggerDelay_Min;
					return true;
				}

				if(itfParaID.ID == m_usiRecordTriggerDelay_Max_ID)
				{
					oValue = (ValueType)m_lRecordTriggerDelay_Max;
					return true;
				}

				if(itfParaID.ID == m_usiRecordType_ID)
				{
					oValue = (ValueType)m_iRecordType;
					return true;
				}

				if(itfParaID.ID == m_usiRecordDurationType_ID)
				{
					oValue = (ValueType)m_iRecordDurationType;
					return true;
				}

				if(itfParaID.ID == m_usiRecordDuration_ID)
				{
					oValue = (ValueType)m_lRecordDuration;
					return true;
				}

				if(itfParaID.ID == m_usiRecordDuration_Min_ID)
				{
					oValue = (ValueType)m_lRecordDuration_Min;
					return true;
				}

				if(itfParaID.ID == m_usiRecordDuration_Max_ID)
				{
					oValue = (ValueType)m_lRecordDuration_Max;
					return true;
				}

				if(itfParaID.ID == m_usiRecordRepeat_ID)
				{
					oValue = (ValueType)m_iRecordRepeat;
					return true;
				}

				if (itfParaID.ID == m_usiLightCtrl_ID)
				{
					oValue = (ValueType)m_iLightCtrl;
					return true;
				}

				if (itfParaID.ID == m_usiTriggerInputType_ID)
				{
					// Unlike most branches, this one reads the property, so the value is clamped
					// to 0 through 3 and reading can raise the modified flag.
					oValue = (ValueType)TriggerInputType;
					return true;
				}

				if(itfParaID.ID == m_usiRecordRepeat_MaxNumRecords_ID)
				{
					// Read through the property, so a stored value below 1 is reported, and
					// stored, as 1.
					oValue = (ValueType)RecordRepeat_MaxNumRecords;
					return true;
				}

				if (itfParaID.ID == m_usiAutoSizeFrame_ID)
				{
					// The Boolean is reported as an int. Reading AutoSizeFrame has no side
					// effects, since its getter only returns the field.
					if(AutoSizeFrame)
						oValue = (ValueType)1;
					else
						oValue = (ValueType)0;
					return true;
				}

				if (itfParaID.ID == m_usiSensorVersion_ID)
				{
					oValue = (ValueType)m_iSensorVersion;
					return(true);
				}
				// <-- [StatusBar->Parameter send when unit is running] for compatible SBOX
				if(itfParaID.ID == m_usiDualSlopeResetTime_ID)
				{
					oValue = (ValueType)m_iDualSlopeResetTime;
					return true;
				}
				if (itfParaID.ID == m_usiDualSlopeResetTime_Min_ID)
				{
					oValue = (ValueType)m_iDualSlopeResetTime_Min;
					return true;
				}
				if (itfParaID.ID == m_usiDualSlopeResetTime_Max_ID)
				{
					oValue = (ValueType)m_iDualSlopeResetTime_Max;
					return true;
				}
				if(itfParaID.ID == m_usiDualSlopeResetLevel_ID)
				{
					oValue = (ValueType)m_iDualSlopeResetLevel;
					return true;
				}
				if (itfParaID.ID == m_usiDualSlopeResetLevel_Min_ID)
				{
					oValue = (ValueType)m_iDualSlopeResetLevel_Min;
					return true;
				}
				if (itfParaID.ID == m_usiDualSlopeResetLevel_Max_ID)
				{
					oValue = (ValueType)m_iDualSlopeResetLevel_Max;
					return true;
				}
				// -->

				// <-- Dual-Slope for SBOX-M (for compatible SBOX)
				if (itfParaID.ID == m_usiDualSlopeMode_ID)
				{
					oValue = (ValueType)m_iDualSlopeMode;
					return true;
				}
				// -->
			}
			return false;
		}

		/// <summary>
		/// Writes raw fields by ID without clamping or raising the modified flag, except for the
		/// auto-size ID. It returns false for a null ID, a non-zero SubIndex, an unknown ID, or a
		/// value of the wrong boxed type.
		/// </summary>
		public bool SetParameterValue(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfParaID, ValueType oValue)
		{
			if(itfParaID != null)
			{
				if (itfParaID.SubIndex != 0)
					return false;
				// Unboxing needs the exact boxed type. A boxed long passed for an int ID, or a
				// boxed int for a long ID, throws InvalidCastException, which the catch below
				// turns into a false result.
				try
				{
					if (itfParaID.ID == m_usiFrameRate_ID)
					{
						m_iFrameRate = (int)oValue;
						return true;
					}

					//////
					if (itfParaID.ID == m_usiFrameRate_Min_ID)
					{
						m_iFrameRate_Min = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiFrameRate_Max_ID)
					{
						m_iFrameRate_Max = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiFrameRateUnit_ID)
					{
						m_iFrameRateUnit = (int)oValue;
						return true;
					}

					///////
					if (itfParaID.ID == m_usiExposureTime_ID)
					{
						m_iExposureTime = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiExposureTime_Min_ID)
					{
						m_iExposureTime_Min = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiExposureTime_Max_ID)
					{
						m_iExposureTime_Max = (int)oValue;
						return true;
					}

					/////
					if (itfParaID.ID == m_usiGain_ID)
					{
						m_iGain = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiGain_Min_ID)
					{
						m_iGain_Min = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiGain_Max_ID)
					{
						m_iGain_Max = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiAutoBrightness_ID)
					{
						m_iAutoBrightness = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiFrameDepth_ID)
					{
						m_iFrameDepth= (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiFrameWidth_ID)
					{
						m_iFrameWidth = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiFrameWidth_Min_ID)
					{
						m_iFrameWidth_Min = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiFrameWidth_Max_ID)
					{
						m_iFrameWidth_Max = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiFrameHeight_ID)
					{
						m_iFrameHeight = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiFrameHeight_Min_ID)
					{
						m_iFrameHeight_Min = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiFrameHeight_Max_ID)
					{
						m_iFrameHeight_Max = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiPosition_X_ID)
					{
						m_iPosition_X = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiPosition_Y_ID)
					{
						m_iPosition_Y = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiImageQuality_ID)
					{
						m_iImageQuality = (int)oValue;
						return true;
					}
					if(itfParaID.ID == m_usiImageQuality_Min_ID)
					{
						m_iImageQuality_Min = (int)oValue;
						return(true);
					}

					if(itfParaID.ID == m_usiImageQuality_Max_ID)
					{
						m_iImageQuality_Max = (int)oValue;
						return(true);
					}

					if(itfParaID.ID == m_usiImageProcess_ID)
					{
						m_iImageProcess = (int)oValue;
						return(true);
					}

					if(itfParaID.ID == m_usiRecordTriggerPrePost_ID)
					{
						m_iRecordTriggerPrePost = (int)oValue;
						return true;
					}

					if(itfParaID.ID == m_usiRecordTriggerDelay_ID)
					{
						// The trigger-delay and duration IDs require a boxed Int64. For example,
						// passing (ValueType)5 for this ID fails, while passing (ValueType)5L
						// succeeds.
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

					if (itfParaID.ID == m_usiLightCtrl_ID)
					{
						m_iLightCtrl = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiTriggerInputType_ID)
					{
						m_iTriggerInputType = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiRecordRepeat_MaxNumRecords_ID)
					{
						m_iRecordRepeat_MaxNumRecords = (int)oValue;
						return true;
					}

					if (itfParaID.ID == m_usiAutoSizeFrame_ID)
					{
						// Only exactly 1 enables auto-size, and values such as 0, 2 or -1 disable
						// it. This branch goes through the property, so enabling also resets the
						// frame geometry and raises the modified flag.
						if ((int)oValue == 1)
							AutoSizeFrame = true;
						else
							AutoSizeFrame = false;
						return true;
					}
					if (itfParaID.ID == m_usiSensorVersion_ID)
					{
						m_iSensorVersion = (int)oValue;
						return(true);
					}
					// <-- [StatusBar->Parameter send when unit is running] for compatible SBOX
					if(itfParaID.ID == m_usiDualSlopeResetTime_ID)
					{
						m_iDualSlopeResetTime = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiDualSlopeResetTime_Min_ID)
					{
						m_iDualSlopeResetTime_Min = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiDualSlopeResetTime_Max_ID)
					{
						m_iDualSlopeResetTime_Max = (int)oValue;
						return true;
					}
					if(itfParaID.ID == m_usiDualSlopeResetLevel_ID)
					{
						m_iDualSlopeResetLevel = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiDualSlopeResetLevel_Min_ID)
					{
						m_iDualSlopeResetLevel_Min = (int)oValue;
						return true;
					}
					if (itfParaID.ID == m_usiDualSlopeResetLevel_Max_ID)
					{
						m_iDualSlopeResetLevel_Max = (int)oValue;
						return true;
					}
					// -->

					// <-- Dual-Slope for SBOX-M (for compatible SBOX)
					if (itfParaID.ID == m_usiDualSlopeMode_ID)
					{
						m_iDualSlopeMode = (int)oValue;
						return true;
					}
					// -->
				}
				catch(Exception e)
				{
					// Only the message is traced. Execution then falls through to the false
					// return.
					Trace.WriteLine("SetParameterValue "+e.Message);
				}
			}
			return false;
		}

		/// <summary>
		/// Lets callers read and clear the change marker. Property reads as well as writes can
		/// raise it again, so a caller that clears it should do so after its own reads.
		/// </summary>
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
		#endregion
		#endregion

		#region IList Member

		/// <summary>
		/// Reports the underlying ArrayList's synchronization. This class adds no locking of its
		/// own for list access.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return m_oaParameterArrayList.IsSynchronized;
			}
		}

		/// <summary>
		/// Copying into an array is not supported. Callers must index or enumerate the list
		/// instead.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			throw new NotSupportedException();
		}

		public object SyncRoot
		{
			get
			{
				return m_oaParameterArrayList.SyncRoot;
			}
		}

		#endregion

		#region IEnumerator Member

		/// <summary>
		/// Cursor for the class's own IEnumerator members. It is shared per instance, so two loops
		/// driving MoveNext on the same object interfere with each other.
		/// </summary>
		private int m_iEnumeratorPos = -1;

		public void Reset()
		{
			m_iEnumeratorPos = -1;
		}

		/// <summary>
		/// Valid only after a MoveNext that returned true. Before the first call, or after
		/// enumeration ends, the position is -1 and reading Current throws
		/// InvalidOperationException.
		/// </summary>
		public object Current
		{
			get
			{
				if (m_iEnumeratorPos < 0 || m_iEnumeratorPos >= this.Count)
					throw new InvalidOperationException("Out of Bounds");
				return this[m_iEnumeratorPos];
			}
		}

		/// <summary>
		/// For example, with 3 entries, calls advance the position to 0, 1 and 2 and return true.
		/// The fourth call returns false and resets the position to -1, so a further call starts
		/// again from the first entry.
		/// </summary>
		public bool MoveNext()
		{
			if (m_iEnumeratorPos < (this.Count - 1))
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

		#region IEnumerable Member

		/// <summary>
		/// Returns the ArrayList's own enumerator. A foreach over this object therefore never uses
		/// or moves m_iEnumeratorPos.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_oaParameterArrayList.GetEnumerator();
		}

		#endregion

		#region IList Member


		/// <summary>
		/// Reports the number of list entries, which drops to 0 after Dispose clears the list.
		/// </summary>
		public int Count
		{
			get
			{
				return m_oaParameterArrayList.Count;
			}
		}

		/// <summary>
		/// Entries can only be read. Replacing one throws NotSupportedException, which keeps the
		/// list in line with the fixed wire layout.
		/// </summary>
		public object this[int index]
		{
			get
			{
				return m_oaParameterArrayList[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Finds an entry by object equality through the ArrayList, not by ID. To look up by ID,
		/// pass an IDevice_Parameter_ID so that the other overload is chosen.
		/// </summary>
		public int IndexOf(object value)
		{
			return m_oaParameterArrayList.IndexOf(value);
		}

		public bool Contains(object value)
		{
			return m_oaParameterArrayList.Contains(value);
		}

		/// <summary>
		/// Always true. Callers cannot add, remove or replace entries, since all mutating IList
		/// members throw.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The list's contents and order are fixed by InitParameterArray, so this and the other
		/// mutating members below throw NotSupportedException.
		/// </summary>
		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		public void Remove(object value)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public int Add(object value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Always true. The entry count is set at construction, and the only change comes from
		/// Dispose, which clears the list.
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return true;
			}
		}

		#endregion



	}

}
