/*
 * Holds one device's acquisition and recording settings as typed fields and exposes them three
 * ways: as properties that clamp and align values, as ID-keyed values through GetParameterValue
 * and SetParameterValue, and as a fixed, read-only list of Device_Parameter entries built by
 * InitParameterArray. The properties keep values in range and on step grids, and they raise
 * ModifiedFlag whenever they change a value, including from getters. SendAllParameter writes the
 * list entries in list order into a PARAM_ package for the device's communicator.
 * RequestAllParameter reads a PARAM_ reply back through the same entries in the same order. Values
 * also persist through ISerializable under named keys, with fallbacks for keys that are missing.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Collections;
	using System.Runtime.Serialization;

	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

	#region class Device_ParameterList
	/// <summary>
	/// Implements IEnumerator on itself, so the enumeration cursor lives in the instance, while
	/// GetEnumerator hands out the inner ArrayList's own enumerator instead.
	/// </summary>
	[Serializable]
	public class Device_ParameterList : IDevice_ParameterList, ISerializable, IList, ICollection, IEnumerable, IEnumerator
	{
		/// <summary>
		/// Subscribers receive this list as sender and null in place of EventArgs, so handlers must
		/// not dereference the second argument.
		/// </summary>
		public event EventHandler ListContentChanged;
		/// <summary>
		/// Protected so derived classes can raise the event; does nothing when there are no
		/// subscribers.
		/// </summary>
		protected void ListContentChanged_Raise()
		{
			if (this.ListContentChanged != null)
				ListContentChanged(this, null);
		}

		#region Members
		/// <summary>
		/// Backing fields for the frame window and record duration carry no initializer, so a fresh
		/// instance holds 0 here until a property setter, SetParameterValue or deserialization
		/// fills them.
		/// </summary>
		protected int m_iPosition_X;
		protected int m_iPosition_Y;
		protected int m_iFrameWidth;
		protected int m_iFrameHeight;
		protected int m_iFrameDepth;
		/// <summary>
		/// Upper bound reported for the trigger delay; RecordTriggerDelay itself clamps against 1.5
		/// times this value, through RecordTriggerDelay_Max_Uncertain.
		/// </summary>
		protected long m_lRecordTriggerDelay_Max = 10000;
		protected long m_lRecordDuration;
		/// <summary>
		/// Owning device, read by SendAllParameter and RequestAllParameter for its communicator. It
		/// is not serialized, so it is null after the parameterless or deserialization constructor
		/// until Initialize sets it.
		/// </summary>
		private Device_Device m_oDevice = null;
		/// <summary>
		/// Holds the Device_Parameter entries whose order is the byte order of PARAM_ packages;
		/// only InitParameterArray fills it, and every public mutator of the list throws.
		/// </summary>
		private ArrayList m_oaParameterArrayList = null;
		/// <summary>
		/// Has no ID and no list entry, so it never travels in a PARAM_ package and persists only
		/// through serialization. While true, the frame size and position properties force full
		/// size at the origin.
		/// </summary>
		protected bool m_bAutoSizeFrame = true;
		/// <summary>
		/// Each _ID field names a parameter in the ID space shared by InitParameterArray,
		/// GetParameterValue and SetParameterValue; the matching value field usually sits next to
		/// it, except for position, frame size, frame depth, record duration and the trigger delay
		/// maximum, whose value fields are declared above.
		/// </summary>
		protected ushort m_usiPosition_X_ID = 8710;
		protected ushort m_usiPosition_Y_ID = 8711;
		protected ushort m_usiFrameWidth_ID = 8712;
		protected ushort m_usiFrameWidth_Min_ID = 8713;
		/// <summary>
		/// Read through FrameWidth_Min, which rounds the field down to a multiple of 8 and stores
		/// the result, so the initial 2 is reported as 0.
		/// </summary>
		protected int m_iFrameWidth_Min = 2;
		protected ushort m_usiFrameWidth_Max_ID = 8714;
		protected int m_iFrameWidth_Max = 640;
		protected ushort m_usiFrameHeight_ID = 8715;
		protected ushort m_usiFrameHeight_Min_ID = 8716;
		/// <summary>
		/// FrameHeight_Min applies the same rounding, so the initial 3 reads back as 0 (3 - 3 % 8).
		/// </summary>
		protected int m_iFrameHeight_Min = 3;
		protected ushort m_usiFrameHeight_Max_ID = 8717;
		protected int m_iFrameHeight_Max = 480;
		protected ushort m_usiImageQuality_ID = 8718;
		/// <summary>
		/// ImageQuality clamps between the two fields below, which are returned as stored with no
		/// rounding.
		/// </summary>
		protected int m_iImageQuality = 0;
		protected ushort m_usiImageQuality_Min_ID = 8719;
		protected int m_iImageQuality_Min = 0;
		protected ushort m_usiImageQuality_Max_ID = 8720;
		protected int m_iImageQuality_Max = 4;
		protected ushort m_usiImageProcess_ID = 8721;
		protected int m_iImageProcess = 0;
		protected ushort m_usiFrameRate_ID = 8964;
		/// <summary>
		/// The initial 1 differs from the 100 that Deserialize uses when the FrameRate key is
		/// missing, so a fresh object and one restored from an incomplete stream start at different
		/// rates.
		/// </summary>
		protected int m_iFrameRate = 1;
		protected ushort m_usiFrameRate_Min_ID = 8965;
		protected int m_iFrameRate_Min = 1;
		protected ushort m_usiFrameRate_Max_ID = 8966;
		protected int m_iFrameRate_Max = 400;
		protected ushort m_usiFrameRateUnit_ID = 8967;
		/// <summary>
		/// FrameRateUnit keeps this within 0 to 6.
		/// </summary>
		protected int m_iFrameRateUnit = 0;
		protected ushort m_usiAutoBrightness_ID = 8971;
		/// <summary>
		/// AutoBrightness keeps this at 0 or 1; Deserialize falls back to 1 rather than this
		/// initial 0.
		/// </summary>
		protected int m_iAutoBrightness = 0;
		protected ushort m_usiExposureTime_ID = 8961;
		/// <summary>
		/// The initial 1000 lies inside the default 33 to 10000 range that ExposureTime clamps to.
		/// </summary>
		protected int m_iExposureTime = 1000;
		protected ushort m_usiExposureTime_Min_ID = 8962;
		protected int m_iExposureTime_Min = 33;
		protected ushort m_usiExposureTime_Max_ID = 8963;
		protected int m_iExposureTime_Max = 10000;
		protected ushort m_usiGain_ID = 8968;
		/// <summary>
		/// The initial 3 lies inside the default 1 to 11 range that Gain clamps to.
		/// </summary>
		protected int m_iGain = 3;
		protected ushort m_usiGain_Min_ID = 8969;
		protected int m_iGain_Min = 1;
		protected ushort m_usiGain_Max_ID = 8970;
		protected int m_iGain_Max = 11;
		/// <summary>
		/// Frame depth has no range check anywhere in this class, and its value field starts at 0;
		/// Deserialize falls back to 8 when the key is missing.
		/// </summary>
		protected ushort m_usiFrameDepth_ID = 8972;
		protected ushort m_usiRecordTriggerPrePost_ID = 9217;
		/// <summary>
		/// RecordTriggerPrePost normalizes to either 1 or -1; the initial 1 is already one of them.
		/// </summary>
		protected int m_iRecordTriggerPrePost = 1;
		protected ushort m_usiRecordTriggerDelay_ID = 9218;
		protected long m_lRecordTriggerDelay = 0;
		protected ushort m_usiRecordTriggerDelay_Min_ID = 9219;
		protected long m_lRecordTriggerDelay_Min = 0;
		protected ushort m_usiRecordTriggerDelay_Max_ID = 9220;
		protected ushort m_usiRecordType_ID = 9221;
		protected int m_iRecordType = 0;
		protected ushort m_usiRecordDurationType_ID = 9222;
		protected int m_iRecordDurationType = 0;
		protected ushort m_usiRecordDuration_ID = 9223;
		protected ushort m_usiRecordDuration_Min_ID = 9224;
		protected long m_lRecordDuration_Min = 0;
		protected ushort m_usiRecordDuration_Max_ID = 9225;
		protected long m_lRecordDuration_Max = 5000;
		protected ushort m_usiRecordRepeat_ID = 9226;
		protected int m_iRecordRepeat = 0;
		protected ushort m_usiLightCtrl_ID = 8973;
		/// <summary>
		/// LightCtrl ranges from -1 to 1; the initial -1 is the low end, while Deserialize falls
		/// back to 0 when the key is missing.
		/// </summary>
		protected int m_iLightCtrl = -1;
		/// <summary>
		/// Set by setters and by getters that normalize a stored value; nothing here clears it
		/// except the ModifiedFlag setter, so callers decide when a change counts as handled.
		/// SetParameterValue and Deserialize do not touch it.
		/// </summary>
		private bool m_bModifiedFlag = false;
		#endregion

		/// <summary>
		/// Builds one entry per ID, each with this list as its owner. The order of the Add calls is
		/// the order SendAllParameter writes and RequestAllParameter reads, so reordering, adding
		/// or removing a line changes the PARAM_ byte layout and breaks agreement with the device.
		/// Creating the list when null and clearing it when filled lets the method serve as a full
		/// rebuild.
		/// </summary>
		private void InitParameterArray()
		{
			if (m_oaParameterArrayList == null)
				m_oaParameterArrayList = new ArrayList();
			if (m_oaParameterArrayList.Count > 0)
				m_oaParameterArrayList.Clear();

			// All 35 entries are created alike; AutoSizeFrame has no ID and therefore no entry.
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
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerPrePost_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerDelay_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerDelay_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordTriggerDelay_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordType_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDurationType_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDuration_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDuration_Min_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordDuration_Max_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiRecordRepeat_ID, 0, this));
			m_oaParameterArrayList.Add(new Device_Parameter(m_usiLightCtrl_ID, 0, this));
        }

		#region Constructor
		/// <summary>
		/// Rejects a null device up front, since SendAllParameter and RequestAllParameter
		/// dereference it.
		/// </summary>
		public Device_ParameterList(Device_Device oDevice)
		{
			if (oDevice == null)
				throw new System.ArgumentNullException("Device oDevice", "Device_Parameters(): Contructor was called with null reference");
			m_oDevice = oDevice;
			m_oaParameterArrayList = new ArrayList();
			InitParameterArray();
		}

		/// <summary>
		/// Leaves the device null; Initialize must supply one before SendAllParameter or
		/// RequestAllParameter, which read m_oDevice.Device_Communicator without a null check.
		/// </summary>
		public Device_ParameterList()
		{
			m_oDevice = null;
			m_oaParameterArrayList = new ArrayList();
			InitParameterArray();
		}

		/// <summary>
		/// The list is rebuilt from the IDs rather than read from the stream, then Deserialize
		/// overwrites the value fields. Its success result is discarded, so a stream missing keys
		/// still yields an object, using fallbacks for those keys and no device.
		/// </summary>
		protected Device_ParameterList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			m_oDevice = null;
			m_oaParameterArrayList = new ArrayList();
			InitParameterArray();
			Deserialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Reads each key in its own try so that one missing key does not stop the rest; the
		/// SerializationInfo getters throw SerializationException for an absent name, which each
		/// catch turns into a fallback value and a false result. Values go straight into the fields
		/// without the clamping the properties apply, so range checks happen on the next property
		/// access.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bSuccessful = true;
			// Read first because the FrameHeight fallback below divides by it.
			try	{ m_iFrameRate = oSerInfo.GetInt32("FrameRate"); }
			catch (SerializationException)	{ m_iFrameRate = 100; bSuccessful = false; }
			try	{ m_iFrameRate_Min = oSerInfo.GetInt32("FrameRate_Min"); }
			catch (SerializationException)	{ m_iFrameRate_Min = 1; bSuccessful = false; }
			try	{ m_iFrameRate_Max = oSerInfo.GetInt32("FrameRate_Max"); }
			catch (SerializationException)	{ m_iFrameRate_Max = 400; bSuccessful = false; }
			try	{ m_iFrameRateUnit = oSerInfo.GetInt32("FrameRateUnit"); }
			catch (SerializationException)	{ m_iFrameRateUnit = 0; bSuccessful = false; }

			try	{ m_iExposureTime = oSerInfo.GetInt32("ExposureTime"); }
			catch (SerializationException)	{ m_iExposureTime = 1000; bSuccessful = false; }
			try	{ m_iExposureTime_Min = oSerInfo.GetInt32("ExposureTime_Min"); }
			catch (SerializationException)	{ m_iExposureTime_Min = 33; bSuccessful = false; }
			try	{ m_iExposureTime_Max = oSerInfo.GetInt32("ExposureTime_Max"); }
			catch (SerializationException)	{ m_iExposureTime_Max = 10000; bSuccessful = false; }
			try	{ m_iGain = oSerInfo.GetInt32("Gain"); }
			catch (SerializationException)	{ m_iGain = 3; bSuccessful = false; }
			try	{ m_iGain_Min = oSerInfo.GetInt32("Gain_Min"); }
			catch (SerializationException)	{ m_iGain_Min = 1; bSuccessful = false; }
			try	{ m_iGain_Max = oSerInfo.GetInt32("Gain_Max"); }
			catch (SerializationException)	{ m_iGain_Max = 11; bSuccessful = false; }
			try	{ m_iAutoBrightness = oSerInfo.GetInt32("AutoBrightness"); }
			catch (SerializationException)	{ m_iAutoBrightness = 1; bSuccessful = false; }
			try	{ m_iFrameDepth = oSerInfo.GetInt32("FrameDepth"); }
			catch (SerializationException)	{ m_iFrameDepth = 8; bSuccessful = false; }
			try	{ m_iFrameWidth = oSerInfo.GetInt32("FrameWidth"); }
			catch (SerializationException)	{ m_iFrameWidth = 640; bSuccessful = false; }
			try	{ m_iFrameWidth_Min = oSerInfo.GetInt32("FrameWidth_Min"); }
			catch (SerializationException)	{ m_iFrameWidth_Min = 3; bSuccessful = false; }
			try	{ m_iFrameWidth_Max = oSerInfo.GetInt32("FrameWidth_Max"); }
			catch (SerializationException)	{ m_iFrameWidth_Max = 640; bSuccessful = false; }
			try	{ m_iFrameHeight = oSerInfo.GetInt32("FrameHeight"); }
			catch (SerializationException)	{ m_iFrameHeight = (int)(54720d/m_iFrameRate); bSuccessful = false; }
			try	{ m_iFrameHeight_Min = oSerInfo.GetInt32("FrameHeight_Min"); }
			catch (SerializationException)	{ m_iFrameHeight_Min = 2; bSuccessful = false; }
			try	{ m_iFrameHeight_Max = oSerInfo.GetInt32("FrameHeight_Max"); }
			catch (SerializationException)	{ m_iFrameHeight_Max = 480; bSuccessful = false; }
			try	{ m_iPosition_X = oSerInfo.GetInt32("Position_X"); }
			catch (SerializationException)	{ m_iPosition_X = 0; bSuccessful = false; }
			try	{ m_iPosition_Y = oSerInfo.GetInt32("Position_Y"); }
			catch (SerializationException)	{ m_iPosition_Y = 0; bSuccessful = false; }
			// The only boolean key; it is read with GetBoolean to match what Serialize writes.
			try	{ m_bAutoSizeFrame = oSerInfo.GetBoolean("AutoSizeFrame"); }
			catch (SerializationException)	{ m_bAutoSizeFrame = true; bSuccessful = false; }
			try	{ m_iImageQuality = oSerInfo.GetInt32("ImageQuality"); }
			catch (SerializationException)	{ m_iImageQuality = 0; bSuccessful = false; }
			try	{ m_iImageQuality_Min = oSerInfo.GetInt32("ImageQuality_Min"); }
			catch (SerializationException)	{ m_iImageQuality_Min = 0; bSuccessful = false; }
			try	{ m_iImageQuality_Max = oSerInfo.GetInt32("ImageQuality_Max"); }
			catch (SerializationException)	{ m_iImageQuality_Max = 4; bSuccessful = false; }
			try	{ m_iImageProcess = oSerInfo.GetInt32("ImageProcess"); }
			catch (SerializationException)	{ m_iImageProcess = 0; bSuccessful = false; }
			try	{ m_iRecordTriggerPrePost = oSerInfo.GetInt32("RecordTriggerPrePost"); }
			catch (SerializationException)	{ m_iRecordTriggerPrePost = 1; bSuccessful = false; }
			// The trigger delay and record duration keys are read with GetInt64, matching the long
			// fields Serialize writes; all other numeric keys are Int32.
			try	{ m_lRecordTriggerDelay = oSerInfo.GetInt64("RecordTriggerDelay"); }
			catch (SerializationException)	{ m_lRecordTriggerDelay = 0; bSuccessful = false; }
			try	{ m_lRecordTriggerDelay_Min = oSerInfo.GetInt64("RecordTriggerDelay_Min"); }
			catch (SerializationException)	{ m_lRecordTriggerDelay_Min = 0; bSuccessful = false; }
			try	{ m_lRecordTriggerDelay_Max = oSerInfo.GetInt64("RecordTriggerDelay_Max"); }
			catch (SerializationException)	{ m_lRecordTriggerDelay_Max = 10000; bSuccessful = false; }
			try	{ m_iRecordType = oSerInfo.GetInt32("RecordType"); }
			catch (SerializationException)	{ m_iRecordType = 0; bSuccessful = false; }
			try	{ m_iRecordDurationType = oSerInfo.GetInt32("RecordDurationType"); }
			catch (SerializationException)	{ m_iRecordDurationType = 0; bSuccessful = false; }
			try	{ m_lRecordDuration = oSerInfo.GetInt64("RecordDuration"); }
			catch (SerializationException)	{ m_lRecordDuration = 10; bSuccessful = false; }
			try	{ m_lRecordDuration_Min = oSerInfo.GetInt64("RecordDuration_Min"); }
			catch (SerializationException)	{ m_lRecordDuration_Min = 0; bSuccessful = false; }
			try	{ m_lRecordDuration_Max = oSerInfo.GetInt64("RecordDuration_Max"); }
			catch (SerializationException)	{ m_lRecordDuration_Max = 5000; bSuccessful = false; }

            try { m_iRecordRepeat = oSerInfo.GetInt32("RecordRepeat"); }
            catch (SerializationException) { m_iRecordRepeat = 0; bSuccessful = false; }

            try { m_iLightCtrl = oSerInfo.GetInt32("LightCtrl"); }
            catch (SerializationException) { m_iLightCtrl = 0; bSuccessful = false; }
			return bSuccessful;
		}

		/// <summary>
		/// Attaches the device after the parameterless or deserialization constructor, and can also
		/// replace one already set; parameter values are left untouched.
		/// </summary>
		public void Initialize(Device_Device oDevice)
		{
			if (oDevice == null)
				throw new System.ArgumentNullException("Device oDevice", "Device_Parameters(): Initialize was called with null reference");
			this.m_oDevice = oDevice;
		}

		/// <summary>
		/// Writes every value field under the same key names Deserialize reads, so a new field
		/// needs a matching pair in both plus a fallback. Fields are stored raw, not through the
		/// properties, so unclamped values round-trip as they are; the device and the list entries
		/// are not stored.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("FrameRate", m_iFrameRate);
			oSerInfo.AddValue("FrameRate_Min", m_iFrameRate_Min);
			oSerInfo.AddValue("FrameRate_Max", m_iFrameRate_Max);
			oSerInfo.AddValue("FrameRateUnit", m_iFrameRateUnit);

			oSerInfo.AddValue("ExposureTime", m_iExposureTime);
			oSerInfo.AddValue("ExposureTime_Min", m_iExposureTime_Min);
			oSerInfo.AddValue("ExposureTime_Max", m_iExposureTime_Max);
			oSerInfo.AddValue("Gain", m_iGain);
			oSerInfo.AddValue("Gain_Min", m_iGain_Min);
			oSerInfo.AddValue("Gain_Max", m_iGain_Max);
			oSerInfo.AddValue("AutoBrightness", m_iAutoBrightness);
			oSerInfo.AddValue("FrameDepth", m_iFrameDepth);
			oSerInfo.AddValue("FrameWidth", m_iFrameWidth);
			oSerInfo.AddValue("FrameWidth_Min", m_iFrameWidth_Min);
			oSerInfo.AddValue("FrameWidth_Max", m_iFrameWidth_Max);
			oSerInfo.AddValue("FrameHeight", m_iFrameHeight);
			oSerInfo.AddValue("FrameHeight_Min", m_iFrameHeight_Min);
			oSerInfo.AddValue("FrameHeight_Max", m_iFrameHeight_Max);
			oSerInfo.AddValue("Position_X", m_iPosition_X);
			oSerInfo.AddValue("Position_Y", m_iPosition_Y);
			oSerInfo.AddValue("AutoSizeFrame", m_bAutoSizeFrame);
			oSerInfo.AddValue("ImageQuality", m_iImageQuality);
			oSerInfo.AddValue("ImageQuality_Min", m_iImageQuality_Min);
			oSerInfo.AddValue("ImageQuality_Max", m_iImageQuality_Max);
			oSerInfo.AddValue("ImageProcess", m_iImageProcess);
			oSerInfo.AddValue("RecordTriggerPrePost", m_iRecordTriggerPrePost);
			oSerInfo.AddValue("RecordTriggerDelay", m_lRecordTriggerDelay);
			oSerInfo.AddValue("RecordTriggerDelay_Min", m_lRecordTriggerDelay_Min);
			oSerInfo.AddValue("RecordTriggerDelay_Max", m_lRecordTriggerDelay_Max);
			oSerInfo.AddValue("RecordType", m_iRecordType);
			oSerInfo.AddValue("RecordDurationType", m_iRecordDurationType);
			oSerInfo.AddValue("RecordDuration", m_lRecordDuration);
			oSerInfo.AddValue("RecordDuration_Min", m_lRecordDuration_Min);
			oSerInfo.AddValue("RecordDuration_Max", m_lRecordDuration_Max);
            
            oSerInfo.AddValue("RecordRepeat", m_iRecordRepeat);
            oSerInfo.AddValue("LightCtrl", m_iLightCtrl);
		}

		/// <summary>
		/// ISerializable entry point; the deserialization constructor rebuilds the list and
		/// Initialize supplies the device, so neither needs to be written here.
		/// </summary>
		public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Pulls values from another parameter list by ID: each entry of this list serves as the
		/// lookup key on the source, and only entries the source answers for are assigned through
		/// IDevice_Parameter.Value, while the others keep their values. The source must not be null
		/// when this list has entries, because its method is called directly.
		/// </summary>
		public void CopyFrom(IDevice_ParameterList itfDevice_ParameterList)
		{
			IDevice_Parameter oPara = null;
			for (int iPara = 0; iPara < Count; iPara++)
			{
				oPara = this[iPara] as IDevice_Parameter;
				if (oPara != null)
				{
					// The boxed 0 is only a placeholder; it is used only when the source reports
					// success, and then it has already been replaced.
					ValueType oVal = (System.ValueType)0;
					// The explicit cast throws InvalidCastException if an entry does not implement
					// IDevice_Parameter_ID.
					if (itfDevice_ParameterList.GetParameterValue((IDevice_Parameter_ID)oPara, ref oVal))
						oPara.Value = oVal;
				}
			}
		}
        #endregion

		/// <summary>
		/// Returns false without sending when the device has no communicator; otherwise it returns
		/// what SendPackage reports and wraps any exception from sending in a DeviceException that
		/// names the device. m_oDevice must be set, or reading Device_Communicator throws
		/// NullReferenceException.
		/// </summary>
		public bool SendAllParameter()
		{
			if (m_oDevice.Device_Communicator != null)
			{
				// Aligns the raw fields directly rather than through the properties. Width and
				// height are rounded toward zero to a multiple of 8, and positions to an even
				// number: width 645 becomes 640 and X 301 becomes 300. No range clamping happens
				// here.
				int iStep = m_iFrameWidth%8;
				if (iStep != 0)
				{
					m_iFrameWidth -= iStep;
					m_bModifiedFlag = true;
				}

				iStep = m_iFrameHeight%8;
				if (iStep != 0)
				{
					m_iFrameHeight -= iStep;
					m_bModifiedFlag = true;
				}

				int iMod = m_iPosition_X%2;
				if (iMod != 0)
				{
					m_iPosition_X -= iMod;
					m_bModifiedFlag = true;
				}
				iMod = m_iPosition_Y%2;
				if (iMod != 0)
				{
					m_iPosition_Y -= iMod;
					m_bModifiedFlag = true;
				}

				// A MemoryStream over an existing array cannot grow, so if the entries ever need
				// more than these 304 bytes, the writes throw NotSupportedException; bytes left
				// unwritten stay 0.
				byte[] a_cData = new byte[304];
				MemoryStream  oMemStream = null;
				BinaryWriter oBinWriter = null;
				oMemStream = new MemoryStream(a_cData, 0, a_cData.Length);
				oBinWriter = new BinaryWriter(oMemStream);

				// Entries are written in list order, which must match the order
				// RequestAllParameter reads; entries that are not IDevice_Parameter are skipped.
				int iParaCount = m_oaParameterArrayList.Count;
				IDevice_Parameter oParameter;
				for (int iPara = 0; iPara < iParaCount; iPara++)
				{
					oParameter = m_oaParameterArrayList[iPara] as IDevice_Parameter;
					if (oParameter != null)
						CANBinaryWriter.Write(oBinWriter, oParameter);
				}

				// Closing the writer and stream leaves a_cData intact, and the package sends it
				// afterwards.
				oBinWriter.Close();
				oMemStream.Close();

				// Uses the same package name that RequestAllParameter asks for, so both directions
				// share one layout.
				Device_DataPackage oPackage = new Device_DataPackage("PARAM_");
				oPackage.Data = a_cData;
				
				try
				{
					return oPackage.SendPackage(
						m_oDevice.Device_Communicator);
				}
				catch (Exception oException)
				{
					// Any failure inside SendPackage surfaces as a DeviceException carrying the
					// original as inner exception, never as a false return.
					throw new DeviceException(m_oDevice, "Could not send PARAM_",
						oException);
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Asks the device for its PARAM_ package and, on success, reads the entries back in list
		/// order. Returns false when there is no communicator, when the request reports failure, or
		/// when the reply is shorter than 296 bytes. Request exceptions are wrapped in
		/// DeviceException, and m_oDevice must be set.
		/// </summary>
		public bool RequestAllParameter()
		{
			bool bSuccess = false;
			if (m_oDevice.Device_Communicator != null)
			{
				Device_DataPackage oPackage = new Device_DataPackage("PARAM_");
				try
				{
					bSuccess = oPackage.RequestPackage(m_oDevice.Device_Communicator);
				}
				catch (Exception oException)
				{
					throw new DeviceException(m_oDevice, "Could not Request PARAM_",
						oException);
				}

				if (bSuccess)
				{
					// After a successful request, Data must hold the reply bytes; its Length is
					// read on the next lines.
					byte[] a_cData = oPackage.Data;
					MemoryStream oMemStream = null;
					BinaryReader oBinReader = null;
					oMemStream = new MemoryStream(a_cData, 0, a_cData.Length);
					oBinReader = new BinaryReader(oMemStream);

					// A reply shorter than 296 bytes leaves every entry unchanged and turns the
					// result to false.
					if (oMemStream.Length >= 296)
					{
						int iParaCount = m_oaParameterArrayList.Count;
						IDevice_Parameter oParameter;

						for (int iPara = 0; iPara < iParaCount; iPara++)
						{
							oParameter = m_oaParameterArrayList[iPara] as IDevice_Parameter;
							if (oParameter != null)
								CANBinaryReader.Read(oBinReader, oParameter);
						}
					}
					else
						bSuccess  = false;

					// The reader and stream are closed on both the short and the full path, before
					// the result is returned.
					oBinReader.Close();
					oMemStream.Close();
				}
			}
			return bSuccess;
		}
		/// <summary>
		/// Always returns true and performs no checks; range rules live only in the property
		/// getters and setters.
		/// </summary>
		public bool ValidateAllParameter()
		{
			return true;
		}
		/// <summary>
		/// Always returns true and resets nothing; defaults come only from field initializers and
		/// Deserialize fallbacks.
		/// </summary>
		public bool DefaultAllParameter()
		{
			return true;
		}
		
		/// <summary>
		/// Turning the flag on snaps width and height to their maximums and both positions to 0,
		/// flagging a change only for values that actually moved. Turning it off changes only the
		/// flag and leaves size and position as they were. Reading FrameWidth_Max and
		/// FrameHeight_Max here can also round and store those maximums.
		/// </summary>
		public bool AutoSizeFrame
		{
			get
			{
				return this.m_bAutoSizeFrame;
			}
			set
			{
				if (m_bAutoSizeFrame != value)
					m_bModifiedFlag = true;
				m_bAutoSizeFrame = value;
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;

					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;

					if (m_iPosition_X != Position_X_Min)
						m_bModifiedFlag = true;
					m_iPosition_X = Position_X_Min;

					if (m_iPosition_Y != Position_Y_Min)
						m_bModifiedFlag = true;
					m_iPosition_Y = Position_Y_Min;
				}
			}
		}

		/// <summary>
		/// The getter normalizes the stored field before returning it and may set ModifiedFlag, so
		/// even a read changes state. The order is: AutoSizeFrame forces 0, then the value is
		/// clamped to 0 through Position_X_Max, then rounded down to even. With FrameWidth 320 a
		/// stored 401 is clamped to 320, and a stored 301 becomes 300.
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

				int iMod = m_iPosition_X%2;
				if (iMod != 0)
				{
					m_bModifiedFlag = true;
					m_iPosition_X -= iMod;
				}

				return m_iPosition_X;
			}
			// Flags any value that differs from the stored one, then applies the same steps as the
			// getter; with AutoSizeFrame on, every assignment ends at 0.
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
				int iMod = m_iPosition_X%2;
				if (iMod != 0)
				{
					m_bModifiedFlag = true;
					m_iPosition_X -= iMod;
				}
			}
		}
		/// <summary>
		/// The left edge is fixed at 0; AutoSizeFrame and the lower clamp both use it.
		/// </summary>
		public int Position_X_Min
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Uses a fixed 640 rather than FrameWidth_Max and reads FrameWidth through its property,
		/// so evaluating it can normalize the width and set ModifiedFlag. With FrameWidth 640 the
		/// window has no room left and the maximum is 0.
		/// </summary>
		public int Position_X_Max
		{
			get
			{
				return 640 - FrameWidth;
			}
		}
		/// <summary>
		/// Mirrors Position_X against Position_Y_Max: with FrameHeight 240 the maximum is 240, so a
		/// stored 250 reads as 240 and 121 reads as 120.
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
				int iMod = m_iPosition_Y%2;
				if (iMod != 0)
				{
					m_bModifiedFlag = true;
					m_iPosition_Y -= iMod;
				}

				return m_iPosition_Y;
			}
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
				int iMod = m_iPosition_Y%2;
				if (iMod != 0)
				{
					m_bModifiedFlag = true;
					m_iPosition_Y -= iMod;
				}
			}
		}
		/// <summary>
		/// The top edge is fixed at 0.
		/// </summary>
		public int Position_Y_Min
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Uses a fixed 480 rather than FrameHeight_Max and reads FrameHeight through its property,
		/// with the same side effects as Position_X_Max.
		/// </summary>
		public int Position_Y_Max
		{
			get
			{
				return 480 - FrameHeight;
			}
		}
		/// <summary>
		/// The getter forces FrameWidth_Max under AutoSizeFrame and then clamps to FrameWidth_Min
		/// through FrameWidth_Max, but it does not round to 8. A width stored raw through
		/// SetParameterValue or Deserialize keeps its remainder until the setter or
		/// SendAllParameter aligns it.
		/// </summary>
		public int FrameWidth
		{
			get
			{
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;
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
			// After clamping, rounds both width and height down to multiples of 8, so setting the
			// width also realigns a height that was stored raw. Assigning 100 passes the clamp,
			// and 100 % 8 = 4 leaves 96; assigning 700 clamps to 640.
			set
			{
				if (m_iFrameWidth != value)
					m_bModifiedFlag = true;
				m_iFrameWidth = value;
				
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameWidth != FrameWidth_Max)
						m_bModifiedFlag = true;
					m_iFrameWidth = FrameWidth_Max;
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

				int iStep = m_iFrameWidth%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameWidth -= iStep;
				}
				iStep = m_iFrameHeight%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameHeight -= iStep;
				}
			}
		}
		/// <summary>
		/// Rounds the stored minimum down to a multiple of 8 on every read and writes the result
		/// back, flagging the change; a minimum of 12 received through SetParameterValue would
		/// become 8.
		/// </summary>
		public int FrameWidth_Min
		{
			get
			{
				int iStep = m_iFrameWidth_Min%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameWidth_Min -= iStep;
				}
				return m_iFrameWidth_Min;
			}
		}
		/// <summary>
		/// The same write-back rounding applies to the maximum: 640 is already aligned, while a
		/// maximum of 650 received through SetParameterValue would read as 648.
		/// </summary>
		public int FrameWidth_Max
		{
			get
			{
				int iStep = m_iFrameWidth_Max%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameWidth_Max -= iStep;
				}
				return m_iFrameWidth_Max;
			}
		}
		/// <summary>
		/// Same steps as the FrameWidth getter using the height bounds; again no rounding to 8
		/// happens on read.
		/// </summary>
		public int FrameHeight
		{
			get
			{
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;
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
			// Realigns both dimensions after clamping, like the FrameWidth setter: assigning 250
			// stores 248.
			set
			{
				if (m_iFrameHeight != value)
					m_bModifiedFlag = true;
				m_iFrameHeight = value;
				
				if (m_bAutoSizeFrame)
				{
					if (m_iFrameHeight != FrameHeight_Max)
						m_bModifiedFlag = true;
					m_iFrameHeight = FrameHeight_Max;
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

				int iStep = m_iFrameWidth%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameWidth -= iStep;
				}
				iStep = m_iFrameHeight%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameHeight -= iStep;
				}
			}
		}
		/// <summary>
		/// Same write-back rounding as FrameWidth_Min, applied to the height minimum.
		/// </summary>
		public int FrameHeight_Min
		{
			get
			{
				int iStep = m_iFrameHeight_Min%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameHeight_Min -= iStep;
				}
				return m_iFrameHeight_Min;
			}
		}
		/// <summary>
		/// The default 480 is a multiple of 8 and passes unchanged.
		/// </summary>
		public int FrameHeight_Max
		{
			get
			{
				int iStep = m_iFrameHeight_Max%8;
				if (iStep != 0)
				{
					m_bModifiedFlag = true;
					m_iFrameHeight_Max -= iStep;
				}
				return m_iFrameHeight_Max;
			}
		}

		/// <summary>
		/// Clamps against ImageQuality_Min and ImageQuality_Max, 0 to 4 by default: a stored 7
		/// reads back as 4 and sets ModifiedFlag.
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
			// The first check flags any assignment that differs from the stored value, and the
			// clamp flags again when it has to move the value, so the flag is set even when
			// clamping returns the old value: stored 4, assign 9, result 4, flag set.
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
		/// The range 0 to 5 is fixed in code, with no _Min or _Max fields and no IDs for its
		/// bounds.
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
				else if (m_iImageProcess > 5)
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
				else if (m_iImageProcess > 5)
				{
					m_iImageProcess = 5;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Clamps to FrameRate_Min through FrameRate_Max, 1 to 400 by default; the bounds
		/// themselves can be changed only through SetParameterValue or deserialization.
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
		/// Fixed range 0 to 6 with no bound fields.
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
		/// Any positive value becomes 1 and any negative value becomes 0, so only 0 and 1 survive.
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
				else if (m_iAutoBrightness > 1)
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
		/// With the default bounds, an exposure of 20 is raised to 33 and 20000 is lowered to
		/// 10000.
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
		/// Clamps to Gain_Min through Gain_Max, 1 to 11 by default.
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
		/// No range check; the setter flags only a real change.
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
		/// Normalizes to 1 or -1: any value from 0 up becomes 1, anything below -1 becomes -1, and
		/// -1 is kept. Because the first branch also matches a stored 1, every read or write while
		/// the value is non-negative sets ModifiedFlag, even when nothing changes.
		/// </summary>
		public int RecordTriggerPrePost
		{
			get
			{
				if (m_iRecordTriggerPrePost >= 0)
				{
					m_iRecordTriggerPrePost = 1;
					m_bModifiedFlag = true;
				}
				else if ((m_iRecordTriggerPrePost < -1))
				{
					m_iRecordTriggerPrePost = -1;
					m_bModifiedFlag = true;
				}
				return m_iRecordTriggerPrePost;
			}
			set
			{
				if (m_iRecordTriggerPrePost  != value)
					m_bModifiedFlag = true;
				m_iRecordTriggerPrePost = value;
				// -1 is the only negative value that survives: -5 becomes -1 and 0 becomes 1.
				if (m_iRecordTriggerPrePost >= 0)
				{
					m_iRecordTriggerPrePost = 1;
					m_bModifiedFlag = true;
				}
				else if ((m_iRecordTriggerPrePost < -1))
				{
					m_iRecordTriggerPrePost = -1;
					m_bModifiedFlag = true;
				}
			}
		}

		/// <summary>
		/// Clamps to RecordTriggerDelay_Min through RecordTriggerDelay_Max_Uncertain rather than
		/// RecordTriggerDelay_Max, so values up to 1.5 times the maximum pass: with the default
		/// maximum 10000, 14000 is kept and 20000 becomes 15000.
		/// </summary>
		public long RecordTriggerDelay
		{
			get
			{
				if (m_lRecordTriggerDelay < RecordTriggerDelay_Min)
				{
					m_lRecordTriggerDelay = RecordTriggerDelay_Min;
					m_bModifiedFlag = true;
				}
				else if (m_lRecordTriggerDelay > RecordTriggerDelay_Max_Uncertain)
				{
					m_lRecordTriggerDelay = RecordTriggerDelay_Max_Uncertain;
					m_bModifiedFlag = true;
				}
				return m_lRecordTriggerDelay;
			}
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
				else if (m_lRecordTriggerDelay > RecordTriggerDelay_Max_Uncertain)
				{
					m_lRecordTriggerDelay = RecordTriggerDelay_Max_Uncertain;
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
		/// <summary>
		/// Multiplies as a double and truncates when casting back: 10000 gives 15000, while an odd
		/// maximum such as 7 gives 10, from 10.5.
		/// </summary>
		public long RecordTriggerDelay_Max_Uncertain
		{
			get
			{
				return (long)(RecordTriggerDelay_Max * 1.5);
			}
		}

		/// <summary>
		/// Fixed range 0 to 2.
		/// </summary>
		public int RecordType
		{
			get
			{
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

		/// <summary>
		/// Fixed range 0 to 1.
		/// </summary>
		public int RecordDurationType
		{
			get
			{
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

		/// <summary>
		/// Uses the widened bound as well: with the default maximum 5000 the upper limit is 7500,
		/// so 9000 reads as 7500.
		/// </summary>
		public long RecordDuration
		{
			get
			{
				if (m_lRecordDuration < RecordDuration_Min)
				{
					m_lRecordDuration = RecordDuration_Min;
					m_bModifiedFlag = true;
				}
				else if (m_lRecordDuration > RecordDuration_Max_Uncertain)
				{
					m_lRecordDuration = RecordDuration_Max_Uncertain;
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
				else if (m_lRecordDuration > RecordDuration_Max_Uncertain)
				{
					m_lRecordDuration = RecordDuration_Max_Uncertain;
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
		/// <summary>
		/// Same 1.5 factor and truncation as RecordTriggerDelay_Max_Uncertain; GetParameterValue
		/// reports RecordDuration_Max, not this widened bound.
		/// </summary>
		public long RecordDuration_Max_Uncertain
		{
			get
			{
				return (long)(RecordDuration_Max * 1.5);
			}
		}

		/// <summary>
		/// Fixed range 0 to 2.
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
		/// Fixed range -1 to 1.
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
		/// Searches linearly, comparing both ID and SubIndex; the loop condition stops at the first
		/// match, so with duplicate keys the earliest entry wins. Entries that do not implement
		/// IDevice_Parameter_ID are skipped, and a null argument or no match gives -1.
		/// </summary>
		public int IndexOf(IDevice_Parameter_ID itfParaID)
		{
			if (itfParaID != null)
			{
				int iSize = m_oaParameterArrayList.Count;
				int iIndex = -1;

				for (int iPara = 0; (iPara < iSize)&&(iIndex < 0); iPara++)
				{
					IDevice_Parameter_ID itfPara = m_oaParameterArrayList[iPara] as IDevice_Parameter_ID;
					if (itfPara != null)
						if (itfParaID.ID == itfPara.ID)
						if (itfParaID.SubIndex == itfPara.SubIndex)
							iIndex = iPara;
				}
				return iIndex;
			}
			return -1;
		}
		public bool Contains(IDevice_Parameter_ID itfParaID)
		{
			return (IndexOf(itfParaID) >= 0);
		}
		/// <summary>
		/// Returns null for an unknown or null key; otherwise the explicit cast throws if the found
		/// entry is not an IDevice_Parameter.
		/// </summary>
		public IDevice_Parameter GetParameter(IDevice_Parameter_ID itfParaID)
		{
			int iIndex = IndexOf(itfParaID);
			if (iIndex < 0)
				return null;
			return (IDevice_Parameter)this[iIndex];
		}

		#region ID Mapping
		/// <summary>
		/// Maps an ID to its property and boxes the result: an int for most IDs and a long for the
		/// trigger delay and record duration values. Reading goes through the clamping getters, so
		/// this can change stored fields and set ModifiedFlag. A nonzero SubIndex, an unknown ID or
		/// a null key returns false and leaves oValue untouched.
		/// </summary>
		public bool GetParameterValue(IDevice_Parameter_ID itfParaID, ref ValueType oValue)
		{
			if (itfParaID != null)
			{
				// Only SubIndex 0 is answered, for every ID.
				if (itfParaID.SubIndex != 0)
					return false;
				if (itfParaID.ID == m_usiFrameRate_ID)
				{
					oValue = this.FrameRate;
					return true;
				}
				if (itfParaID.ID == m_usiFrameRate_Min_ID)
				{
					oValue = this.FrameRate_Min;
					return true;
				}
				if (itfParaID.ID == m_usiFrameRate_Max_ID)
				{
					oValue = this.FrameRate_Max;
					return true;
				}
				if (itfParaID.ID == m_usiFrameRateUnit_ID)
				{
					oValue = this.FrameRateUnit;
					return true;
				}
				if (itfParaID.ID == m_usiExposureTime_ID)
				{
					oValue = this.ExposureTime;
					return true;
				}
				if (itfParaID.ID == m_usiExposureTime_Min_ID)
				{
					oValue = this.ExposureTime_Min;
					return true;
				}
				if (itfParaID.ID == m_usiExposureTime_Max_ID)
				{
					oValue = this.ExposureTime_Max;
					return true;
				}
				if (itfParaID.ID == m_usiGain_ID)
				{
					oValue = this.Gain;
					return true;
				}
				if (itfParaID.ID == m_usiGain_Min_ID)
				{
					oValue = this.Gain_Min;
					return true;
				}
				if (itfParaID.ID == m_usiGain_Max_ID)
				{
					oValue = this.Gain_Max;
					return true;
				}
				if (itfParaID.ID == m_usiAutoBrightness_ID)
				{
					oValue = this.AutoBrightness;
					return true;
				}
				if (itfParaID.ID == m_usiFrameDepth_ID)
				{
					oValue = this.FrameDepth;
					return true;
				}
				if (itfParaID.ID == m_usiFrameWidth_ID)
				{
					oValue = this.FrameWidth;
					return true;
				}
				if (itfParaID.ID == m_usiFrameWidth_Min_ID)
				{
					oValue = this.FrameWidth_Min;
					return true;
				}
				if (itfParaID.ID == m_usiFrameWidth_Max_ID)
				{
					oValue = this.FrameWidth_Max;
					return true;
				}
				if (itfParaID.ID == m_usiFrameHeight_ID)
				{
					oValue = this.FrameHeight;
					return true;
				}
				if (itfParaID.ID == m_usiFrameHeight_Min_ID)
				{
					oValue = this.FrameHeight_Min;
					return true;
				}
				if (itfParaID.ID == m_usiFrameHeight_Max_ID)
				{
					oValue = this.FrameHeight_Max;
					return true;
				}
				if (itfParaID.ID == m_usiPosition_X_ID)
				{
					oValue = this.Position_X;
					return true;
				}
				if (itfParaID.ID == m_usiPosition_Y_ID)
				{
					oValue = this.Position_Y;
					return true;
				}
				if (itfParaID.ID == m_usiImageQuality_ID)
				{
					oValue = this.ImageQuality;
					return true;
				}
				if (itfParaID.ID == m_usiImageQuality_Min_ID)
				{
					oValue = this.ImageQuality_Min;
					return true;
				}
				if (itfParaID.ID == m_usiImageQuality_Max_ID)
				{
					oValue = this.ImageQuality_Max;
					return true;
				}
				if (itfParaID.ID == m_usiImageProcess_ID)
				{
					oValue = this.ImageProcess;
					return true;
				}
				if (itfParaID.ID == m_usiRecordTriggerPrePost_ID)
				{
					oValue = this.RecordTriggerPrePost;
					return true;
				}
				// Reports the clamped delay, while the maximum entry below reports
				// RecordTriggerDelay_Max, so the returned delay can exceed the reported maximum by
				// up to half of it.
				if (itfParaID.ID == m_usiRecordTriggerDelay_ID)
				{
					oValue = this.RecordTriggerDelay;
					return true;
				}
				if (itfParaID.ID == m_usiRecordTriggerDelay_Min_ID)
				{
					oValue = this.RecordTriggerDelay_Min;
					return true;
				}
				if (itfParaID.ID == m_usiRecordTriggerDelay_Max_ID)
				{
					oValue = this.RecordTriggerDelay_Max;
					return true;
				}
				if (itfParaID.ID == m_usiRecordType_ID)
				{
					oValue = this.RecordType;
					return true;
				}
				if (itfParaID.ID == m_usiRecordDurationType_ID)
				{
					oValue = this.RecordDurationType;
					return true;
				}
				if (itfParaID.ID == m_usiRecordDuration_ID)
				{
					oValue = this.RecordDuration;
					return true;
				}
				if (itfParaID.ID == m_usiRecordDuration_Min_ID)
				{
					oValue = this.RecordDuration_Min;
					return true;
				}
				if (itfParaID.ID == m_usiRecordDuration_Max_ID)
				{
					oValue = this.RecordDuration_Max;
					return true;
				}
				if (itfParaID.ID == m_usiRecordRepeat_ID)
				{
					oValue = this.RecordRepeat;
					return true;
				}
                if (itfParaID.ID == m_usiLightCtrl_ID)
                {
                    oValue = this.LightCtrl;
                    return true;
                }
			}
			return false;
		}
		/// <summary>
		/// Writes the raw field for an ID with no clamping, no step rounding and no change to
		/// ModifiedFlag; the properties normalize the value on their next access. Unboxing requires
		/// the exact boxed type: int for most IDs, long for the trigger delay and record duration
		/// ones. A boxed long sent to FrameRate, a boxed int sent to RecordDuration, or a null
		/// value throws inside the try and ends as false.
		/// </summary>
		public bool SetParameterValue(IDevice_Parameter_ID itfParaID, System.ValueType oValue)
		{
			if (itfParaID != null)
			{
				// As in GetParameterValue, any nonzero SubIndex is refused before any field is
				// touched.
				if (itfParaID.SubIndex != 0)
					return false;

                try
                {
                    if (itfParaID.ID == m_usiFrameRate_ID)
                    {
                        m_iFrameRate = (int)oValue;
                        return true;
                    }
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
                        m_iFrameDepth = (int)oValue;
                        return true;
                    }
                    // Width and height are stored without step rounding; the FrameWidth or
                    // FrameHeight setter, or SendAllParameter, aligns them later.
                    if (itfParaID.ID == m_usiFrameWidth_ID)
                    {
                        m_iFrameWidth = (int)oValue;
                        return true;
                    }
                    // Changing a minimum or maximum here moves the clamp range that the matching
                    // property uses from its next access on.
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
                    if (itfParaID.ID == m_usiImageQuality_Min_ID)
                    {
                        m_iImageQuality_Min = (int)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiImageQuality_Max_ID)
                    {
                        m_iImageQuality_Max = (int)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiImageProcess_ID)
                    {
                        m_iImageProcess = (int)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordTriggerPrePost_ID)
                    {
                        m_iRecordTriggerPrePost = (int)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordTriggerDelay_ID)
                    {
                        m_lRecordTriggerDelay = (long)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordTriggerDelay_Min_ID)
                    {
                        m_lRecordTriggerDelay_Min = (long)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordTriggerDelay_Max_ID)
                    {
                        m_lRecordTriggerDelay_Max = (long)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordType_ID)
                    {
                        m_iRecordType = (int)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordDurationType_ID)
                    {
                        m_iRecordDurationType = (int)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordDuration_ID)
                    {
                        m_lRecordDuration = (long)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordDuration_Min_ID)
                    {
                        m_lRecordDuration_Min = (long)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordDuration_Max_ID)
                    {
                        m_lRecordDuration_Max = (long)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiRecordRepeat_ID)
                    {
                        m_iRecordRepeat = (int)oValue;
                        return true;
                    }
                    if (itfParaID.ID == m_usiLightCtrl_ID)
                    {
                        m_iLightCtrl = (int)oValue;
                        return true;
                    }
                }
                catch (Exception oEx)
                {
                    // The exception message goes to the trace listeners, and the method falls
                    // through to return false, so the caller sees only the failed result.
                    Trace.WriteLine("SetParameterValue " + oEx.Message);
                }
			}
			return false;
		}
		#endregion

		#region Properties
		/// <summary>
		/// A plain flag with no side effects; setting it to false is the only way to clear changes
		/// recorded by the properties.
		/// </summary>
		public bool ModifiedFlag
		{
			get
			{
				return (this.m_bModifiedFlag);
			}
			set
			{
				this.m_bModifiedFlag = value;
			}
		}
		#endregion

		#region IList Member
		/// <summary>
		/// Delegates to the inner ArrayList.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return m_oaParameterArrayList.IsSynchronized;
			}
		}

		/// <summary>
		/// Always throws, even though the interface allows copying.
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

		/// <summary>
		/// Cursor for the IEnumerator members implemented on this class, where -1 means before the
		/// first entry. It is shared by every user of this instance's MoveNext and Current, unlike
		/// the enumerator that GetEnumerator returns.
		/// </summary>
		private int m_iEnumeratorPos = -1;
		public void Reset()
		{
			m_iEnumeratorPos = -1;
		}

		/// <summary>
		/// Throws InvalidOperationException before the first MoveNext and after MoveNext has
		/// returned false, because both leave the cursor at -1.
		/// </summary>
		public object Current
		{
			get
			{
				if ((m_iEnumeratorPos >= 0)
					&& (m_iEnumeratorPos < Count))
					return (this[m_iEnumeratorPos]);
				else
					throw (new InvalidOperationException("Out of Bounds"));
			}
		}

		/// <summary>
		/// Advances until the last index; on reaching the end it returns false and resets the
		/// cursor to -1 itself, so the next MoveNext starts again at index 0. With an empty list
		/// the first call returns false.
		/// </summary>
		public bool MoveNext()
		{
			if (m_iEnumeratorPos < (Count-1))
			{
				m_iEnumeratorPos += 1;
				return true;
			}
			else
			{
				m_iEnumeratorPos = -1;
				return false;
			}
		}

		/// <summary>
		/// foreach uses this ArrayList enumerator, which does not touch m_iEnumeratorPos.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_oaParameterArrayList.GetEnumerator();
		}

		#region IList Implementation

		/// <summary>
		/// Stays at 35 after construction, since only constructors fill the list and every mutator
		/// throws.
		/// </summary>
		public int Count
		{
			get
			{
				return m_oaParameterArrayList.Count;
			}
		}

		/// <summary>
		/// Reading an index outside 0 to Count - 1 throws from the inner ArrayList; writing always
		/// throws.
		/// </summary>
		public object this[int index]
		{
			get
			{
				return m_oaParameterArrayList[index];
			}
			set
			{
				throw (new NotSupportedException());
			}
		}
		/// <summary>
		/// The IList overload matches through the ArrayList's Equals comparison, unlike
		/// IndexOf(IDevice_Parameter_ID), which matches on ID and SubIndex; a different object with
		/// the same ID is found only if its Equals says so.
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
		/// Both IsReadOnly and IsFixedSize report true, matching the mutators below that always
		/// throw.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Each mutator throws NotSupportedException, so the entry set stays exactly as
		/// InitParameterArray built it.
		/// </summary>
		public void RemoveAt(int index)
		{
			throw (new NotSupportedException());
		}
		public void Insert(int index, Object value)
		{
			throw (new NotSupportedException());
		}
		public void Remove(Object value)
		{
			throw (new NotSupportedException());
		}
		public void Clear()
		{
			throw (new NotSupportedException());
		}
		public int Add(Object value)
		{
			throw (new NotSupportedException());
		}


		public bool IsFixedSize
		{
			get
			{
				return true;
			}
		}
		#endregion

		#endregion
	}
	#endregion
}
