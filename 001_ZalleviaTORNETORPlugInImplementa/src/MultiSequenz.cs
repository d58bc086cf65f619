/*
 * Holds one multi-sequence: a named and remarked list of single sequences, the device manager that
 * drives their devices, and the plug-in module it belongs to. The name and remark setters mark the
 * instance modified and raise DataChanged only when the value really changes. Serialization writes
 * the descriptive and play values under fixed keys. Dispose disposes the list and the device
 * manager, detaches every subscriber from the four events and drops the references; a second call
 * does nothing.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// MultiSequenz ist das zentrale Datenmanagement des SBOX/M
    /// </summary>
    [Serializable()]
    public partial class MultiSequenz : ISerializable, ICloneable
    {
        // Disposed
        protected bool      m_bIsDisposed             = false;


        // Referenz
        private IDevicePlugInModule_SBOX_M   m_itfPlugInModule      = null;


        /// <summary>
        /// The finalizer goes through Dispose, so the guard flag stops a second disposal if Dispose
        /// already ran; the field clearing after it repeats what Dispose does.
        /// </summary>
        ~MultiSequenz()
        {
            Dispose();

            this.m_oDeviceManager      = null;
            this.m_oaSingleSequenzList = null;
            this.m_itfPlugInModule     = null;
        }


        public bool IsDisposed
        {
            get { return m_bIsDisposed; }
        }

		
        public void Dispose()
        {
            // The flag is set before any work, so a re-entrant call made while disposing also
            // returns here.
            if (m_bIsDisposed) return;
            m_bIsDisposed = true;


            // Close and Dispose of all 
            //
            if (m_oaSingleSequenzList != null) m_oaSingleSequenzList.Dispose();
            if (m_oDeviceManager      != null) m_oDeviceManager.Dispose();


            // Events entfernen
            //
            if (this.DataChanged != null)
            {
                // GetInvocationList returns a separate array, so removing handlers from the event
                // inside the loop does not disturb the iteration.
                Delegate[] invokes = this.DataChanged.GetInvocationList();

                foreach (EventHandler invoke in invokes)
                {
                    this.DataChanged -= invoke;
                }

                this.DataChanged = null;
            }
            if (this.DisplayLiveData != null)
            {
                Delegate[] invokes = this.DisplayLiveData.GetInvocationList();

                foreach (DisplayData invoke in invokes)
                {
                    // DisplayData handlers are removed with Delegate.Remove on the backing
                    // delegate, which has the same effect as the -= used for the EventHandler
                    // events.
                    this.DisplayLiveData = (DisplayData) Delegate.Remove(this.DisplayLiveData, invoke);
                }

                this.DisplayLiveData = null;
            }
            if (this.DisplayRecordData != null)
            {
                Delegate[] invokes = this.DisplayRecordData.GetInvocationList();

                foreach (DisplayData invoke in invokes)
                {
                    this.DisplayRecordData = (DisplayData) Delegate.Remove(this.DisplayRecordData, invoke);
                }

                this.DisplayRecordData = null;
            }
            if (this.RecordingStateChanged != null)
            {
                Delegate[] invokes = this.RecordingStateChanged.GetInvocationList();

                foreach (EventHandler invoke in invokes)
                {
                    this.RecordingStateChanged -= invoke;
                }

                this.RecordingStateChanged = null;
            }


            // DeReferenz
            m_itfPlugInModule      = null;
            // After these are dropped, later calls on this instance see null and take the
            // early-return paths of the methods that check for a missing list.
            m_oaSingleSequenzList  = null;
            m_oDeviceManager       = null;
        }

		
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			this.Serialize(oSerInfo, oStrmContext);
		}
		
        /// <summary>
        /// Writes name, remark, device manager, single-sequence list, selected index, the four play
        /// times and the speed shift. The recording flag, the modified flag, the plug-in reference
        /// and the display control are not written. Renaming a key changes the stored format.
        /// </summary>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
            oSerInfo.AddValue("MultiSequenzName",             m_strMultiSequenzName);
            oSerInfo.AddValue("MultiSequenzRemark",           m_strMultiSequenzRemark);
            oSerInfo.AddValue("DeviceManager",                this.m_oDeviceManager);
            oSerInfo.AddValue("SingleSequenzList",            this.m_oaSingleSequenzList);
            oSerInfo.AddValue("Play_SelectedSingleSequenzIndex", this.m_iPlay_SelectedSingleSequenzIndex);
            oSerInfo.AddValue("Play_StartTime",               this.m_oPlay_StartTime);
            oSerInfo.AddValue("Play_StopTime",                this.m_oPlay_StopTime);
            oSerInfo.AddValue("Play_MarkerTime",              this.m_oPlay_MarkerTime);
            oSerInfo.AddValue("Play_CurrentTime",             this.m_oPlay_CurrentTime);
            oSerInfo.AddValue("Play_SpeedShift_TimeSpan",     this.m_oPlay_SpeedShift_TimeSpan);
		}



        // Referenz
        public IDevicePlugInModule_SBOX_M PlugInModule
        {
            get { return m_itfPlugInModule; }
        }


        // Notification
		public event EventHandler           DataChanged;

        protected void DataChanged_Raise()
		{
            // Raised with null EventArgs, so handlers must not rely on the second argument.
            if(DataChanged != null) DataChanged(this, null);
		}


        // Name
        private string m_strMultiSequenzName             = null;

        public string MultiSequenzName
        {
            get {  return this.m_strMultiSequenzName; }
            set
            {
                // Assigning the current name again changes nothing: the modified flag is not set
                // and DataChanged is not raised. The remark setter below behaves the same way.
                if (this.m_strMultiSequenzName != value)
                {
                    m_bModifiedFlag = true;
                    this.m_strMultiSequenzName = value;
                    DataChanged_Raise();
                }
            }
        }


        // Remark
        private string m_strMultiSequenzRemark           = null;
		
        public string MultiSequenzRemark
        {
            get {  return this.m_strMultiSequenzRemark; }
            set
            {
                if (this.m_strMultiSequenzRemark != value)
                {
                    m_bModifiedFlag = true;
                    this.m_strMultiSequenzRemark = value;
                    DataChanged_Raise();
                }
            }
        }


        // List of SBOX
        private SingleSequenzList  m_oaSingleSequenzList = null;

        public SingleSequenzList SingleSequenzList
        {
            get {  return m_oaSingleSequenzList; }
        }


        // DeviceManager for the use of devices and active handling
        private DeviceManager      m_oDeviceManager      = null;

        public DeviceManager DeviceManager
        {
            get {  return m_oDeviceManager; }
        }
    }
}
