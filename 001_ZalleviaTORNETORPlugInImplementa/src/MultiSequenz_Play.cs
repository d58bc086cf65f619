/*
 * Keeps the playback state of the multi-sequence: playable range, marker, current frame time,
 * speed shift and the selected single sequence, plus two display events that pass frame data to
 * listeners. Range and marker setters clamp against the earliest and latest recorded times found
 * across all single sequences. Every setter marks the instance modified and raises DataChanged
 * only on a real change. PlayRecord feeds a frame to DisplayRecordData, which first moves the
 * current time to that frame.
 */
using System;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// MultiSequenz ist das zentrale PlayPause-Management des SBOX/M
    /// </summary>
	public partial class MultiSequenz
	{
		// Events
		//
		public event DisplayData            DisplayLiveData;

        protected void DisplayLiveData_Raise(object sender, DisplayDataEventArgs e)
		{
            if (DisplayLiveData != null) DisplayLiveData(sender, e);
		}
        public event DisplayData            DisplayRecordData;

        protected void DisplayRecordData_Raise(object sender, DisplayDataEventArgs e)
		{
            // The current time follows every played frame and marks the instance modified, but
            // DataChanged is not raised here, so frame-by-frame playback fires no change
            // notifications. A null argument skips the update but is still passed on to
            // subscribers.
            if (e != null)
            {
                if (m_oPlay_CurrentTime != e.FrameTime)
                {
                    m_bModifiedFlag = true;
                    m_oPlay_CurrentTime = e.FrameTime;
                }
            }

            if (DisplayRecordData != null) DisplayRecordData(sender, e);
        }

		
		// Display Control
        private System.Windows.Forms.Control        m_oPlay_ManagerCtrl          = null;

        /// <summary>
        /// Plain holder: changing it neither marks the instance modified nor raises DataChanged,
        /// and Clone sets it to null on the copy.
        /// </summary>
        public System.Windows.Forms.Control Play_ManagerCtrl
        {
            get {  return m_oPlay_ManagerCtrl; }
            set {  m_oPlay_ManagerCtrl = value; }
        }



        /// <summary>
        /// Always returns true; the frame and reference time travel only through the
        /// DisplayRecordData event.
        /// </summary>
        public bool PlayRecord(DateTime oFrameTime, DateTime oReferenceTime)
        {
            // Display related Singals and Values
            DisplayRecordData_Raise(this, new DisplayDataEventArgs(oFrameTime, oReferenceTime));


            return true;
        }
		

		// Time
        private DateTime  m_oPlay_CurrentTime     = new System.DateTime(0);
        public DateTime Play_CurrentTime
		{
            get {  return m_oPlay_CurrentTime; }
		}


        // Playable time range
        private DateTime  m_oPlay_StartTime       = new System.DateTime(0);

        public DateTime Play_StartTime
        {
            get {  return m_oPlay_StartTime; }
            set 
            {
                // Start is only raised, never lowered: with recorded data beginning at 10:00:02, a
                // value of 10:00:00 stores 10:00:02. Without data the minimum is
                // DateTime.MinValue, so any value is taken as it is.
                DateTime oMinTime = GetRecordData_MinTime();

                if (value < oMinTime)
                {
                    if (m_oPlay_StartTime != oMinTime)
                    {
                        m_bModifiedFlag = true;
                        m_oPlay_StartTime = oMinTime;
                        DataChanged_Raise();
                    }
                }
                else
                {
                    if (m_oPlay_StartTime != value)
                    {
                        m_bModifiedFlag = true;
                        m_oPlay_StartTime = value;
                        DataChanged_Raise();
                    }
                }
            }
        }

        private DateTime  m_oPlay_StopTime        = new System.DateTime(0);


        public DateTime Play_StopTime
        {
            get {  return m_oPlay_StopTime; }
            set 
            {
                // Mirror of the start time: values past the latest recorded time are cut down to
                // it. Without data the maximum is DateTime.MaxValue, so nothing is cut.
                DateTime oEndTime = GetRecordData_MaxTime();

                if (value > oEndTime)
                {
                    if (m_oPlay_StopTime != oEndTime)
                    {
                        m_bModifiedFlag = true;
                        m_oPlay_StopTime = oEndTime;
                        DataChanged_Raise();
                    }
                }
                else
                {
                    if (m_oPlay_StopTime != value)
                    {
                        m_bModifiedFlag = true;
                        m_oPlay_StopTime = value;
                        DataChanged_Raise();
                    }
                }
            }
        }

        private DateTime  m_oPlay_MarkerTime       = new System.DateTime(0);

        public DateTime Play_MarkerTime
        {
            get {  return m_oPlay_MarkerTime; }
            set 
            {
                // The marker is clamped on both sides into the recorded range. The change test
                // runs on the clamped value, so setting the same out-of-range value twice raises
                // DataChanged at most once.
                DateTime oMinTime = GetRecordData_MinTime();
                if (value < oMinTime) value = oMinTime;

                DateTime oMaxTime = GetRecordData_MaxTime();
                if (value > oMaxTime) value = oMaxTime;


                if (m_oPlay_MarkerTime != value)
                {
                    m_bModifiedFlag = true;
                    m_oPlay_MarkerTime = value;
                    DataChanged_Raise();
                }
            }
        }

        
		// Speed factors etc.
        private System.TimeSpan m_oPlay_SpeedShift_TimeSpan    = new System.TimeSpan(0);

        public System.TimeSpan Play_SpeedShift_TimeSpan
        {
            get { return m_oPlay_SpeedShift_TimeSpan; }
            set
            {
                if (m_oPlay_SpeedShift_TimeSpan != value)
                {
                    m_bModifiedFlag = true;
                    m_oPlay_SpeedShift_TimeSpan = value;
                    DataChanged_Raise();
                }
            }
        }


		// List of SBOX
        private int       m_iPlay_SelectedSingleSequenzIndex = 0;

        public int Play_SelectedSingleSequenzIndex
		{
			get
			{
				if (m_oaSingleSequenzList == null) return -1;
                // The getter itself writes -1 into the field once the list holds fewer entries
                // than the stored index, so reading can change state. -1 means no selection and is
                // also returned while there is no list.
                if (m_iPlay_SelectedSingleSequenzIndex >= m_oaSingleSequenzList.Count) m_iPlay_SelectedSingleSequenzIndex = -1;

                return m_iPlay_SelectedSingleSequenzIndex;
			}
			set
			{
                // Any index outside 0..Count-1 is stored as -1; with three sequences, setting 5
                // selects nothing.
                if (value < 0 || value >= m_oaSingleSequenzList.Count) value = -1;

                if (m_iPlay_SelectedSingleSequenzIndex != value)
				{
                    m_bModifiedFlag = true;
                    m_iPlay_SelectedSingleSequenzIndex = value;
                    DataChanged_Raise();
				}
			}
        }
	}
}
