/*
 * A WinForms panel that edits one device's parameter list and keeps it in step with the device.
 * UpdateData_Worker does the work in two directions: with false it copies the list into the
 * controls and sets slider ranges, enabled states, visibility and warning icons; with true it
 * copies the controls back into the list. Control handlers store the changed value and call
 * ValidateAllAndTransmit, which sends the whole list, reads it back and redisplays it. The
 * m_bUpdatingData flag makes these handlers ignore the changes the update pass makes itself. Text
 * boxes are range-checked in Validating before Validated commits them, and most sliders use a
 * logarithmic scale. Device status events, language events and calls from other threads all end in
 * the same display pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    public partial class Device_PropertyCtrl : UserControl, IDevice_PropertyCtrl
    {

        /// <summary>
        /// Builds the panel around a non-null device, and the order of steps matters. The parameter
        /// list is fetched first, InitializeComponent must create the controls before Translate
        /// fills them, and Translate ends in a display pass, after which UpdateData(false) runs
        /// once more. The cast to IHelp_Provider requires the device to implement that interface;
        /// otherwise it throws InvalidCastException.
        /// </summary>
        public Device_PropertyCtrl(Device_Device oDevice)
        {
            if (oDevice == null) throw new ArgumentNullException("Device oDevice", "Device_PropertyCtrl(): Contructor was called with null reference");
            m_oDevice = oDevice;
            // Every handler reads and writes this one list object rather than the device;
            // SendAllParameter and RequestAllParameter on the list move it to and from the device
            // as a whole.
            m_oDevice_ParameterList = m_oDevice.Device_Parameters_Typed;

            InitializeComponent();

            ((IHelp_Provider)this.Device).AddHelpSupport(this);
            // The language, record status and device status subscriptions are removed again in
            // Dispose(true); while attached, the device's events keep a reference to this control.
            m_oDevice.Translation_Host.LanguageChanged += this.OnLanguageChanged;

            // Record and device status changes both lead to DisplayUpdateControls, which
            // re-evaluates whether the controls may be edited while a recording runs.
            m_oDevice.RecordStatusChanged += OnRecordStatusChanged;
            m_oDevice.DeviceStatusChanged += OnDeviceStatusChanged;

            // Translate replaces the combo box items; the indices that the display pass then
            // selects refer to these translated lists, not to the lists built in
            // InitializeComponent.
            Translate();
            UpdateData(false);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) only reaches base.Dispose, so nothing is detached from
        /// the device and no components are disposed from here.
        /// </summary>
        ~Device_PropertyCtrl()
        {
            Dispose(false);
        }

        /// <summary>
        /// Called by the device's translation host; rerunning Translate rebuilds every caption and
        /// combo list and, through its final display pass, reselects the stored values.
        /// </summary>
        public virtual void OnLanguageChanged(object sender, EventArgs e)
        {
            // call your translation methods here
            Translate();

        }

        /// <summary>
        /// Sets every caption from the device's translation table, passing the German text as the
        /// fallback for each key. Does nothing once Device is null, as it is after Dispose.
        /// </summary>
        protected void Translate()
        {
            if (this.Device != null)
            {
                m_oPropTab_Video.Text = Device.Translate("Device_PropertyCtrl.m_oPropTab_Video", "Video");
                m_oLblFrameRate.Text = Device.Translate("Device_PropertyCtrl.m_oLblFrameRate", "Bildrate");
                // Clearing a combo box drops its selection (SelectedIndex becomes -1); the
                // DisplayUpdateControls call at the end selects the stored index again.
                m_oCmBFrameRateUnit.Items.Clear();
                // The list position is the stored value: FrameRateUnit is saved as SelectedIndex,
                // so Item0 is unit 0 and the order of these Add calls must not change.
                m_oCmBFrameRateUnit.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item0", "pro Sekunde"));
                m_oCmBFrameRateUnit.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item1", "pro Minute"));
                m_oCmBFrameRateUnit.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item2", "pro Stunde"));
                m_oCmBFrameRateUnit.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item3", "pro Tag"));
                m_oCmBFrameRateUnit.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item4", "pro Woche"));
                m_oCmBFrameRateUnit.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item5", "pro 30 Tage"));
                m_oCmBFrameRateUnit.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item6", "pro 365 Tage"));
                m_oLblImageQuality.Text = Device.Translate("Device_PropertyCtrl.m_oLblImageQuality", "Bildqualität");
                m_oCmBImageQuality.Items.Clear();
                // Items go from lowest to highest quality, so ImageQuality 0 is the lowest and 3
                // the highest. This order is the one in effect, because Translate runs after
                // InitializeComponent and replaces its list.
                m_oCmBImageQuality.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item3", "Niedrig"));
                m_oCmBImageQuality.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item2", "Mittel"));
                m_oCmBImageQuality.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item1", "Hoch"));
                m_oCmBImageQuality.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item0", "Sehr hoch"));
                m_oLblRecordType.Text = Device.Translate("Device_PropertyCtrl.m_oLblRecordType", "Aufnahmesteuerung");
                m_oCmBRecordType.Items.Clear();
                // RecordType index 2 is the single-image mode; UpdateData_Worker hides both record
                // duration panels for that value.
                m_oCmBRecordType.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordType.Item0", "Starte Aufnahme bei Signal"));
                m_oCmBRecordType.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordType.Item1", "Stoppe Aufnahme bei Signal"));
                m_oCmBRecordType.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordType.Item2", "Ein Bild"));
                m_oLblCalibrate.Text = Device.Translate("Device_PropertyCtrl.m_oLblCalibrate", "Maximalwerte [ms]");
                m_oBtnCalibrate.Text = Device.Translate("Device_PropertyCtrl.m_oBtnCalibrate_Start", "Ermitteln...");

                m_oLblRecordDurationType.Text = Device.Translate("Device_PropertyCtrl.m_oLblRecordDurationType", "Aufnahmedauer");
                m_oCmBRecordDurationType.Items.Clear();
                // RecordDurationType 1 is the fixed-length choice, the only value for which the
                // duration entry row is shown.
                m_oCmBRecordDurationType.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordDurationType.Item0", "Maximale Länge"));
                m_oCmBRecordDurationType.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordDurationType.Item1", "Festgelegte Länge"));
                m_oLblRecordDuration.Text = Device.Translate("Device_PropertyCtrl.m_oLblRecordDuration", "Dauer [ms]");

                m_oLblRecordTriggerDelay.Text = Device.Translate("Device_PropertyCtrl.m_oLblRecordTriggerDelay", "Zeitversatz [ms]");
                m_oRBtnRecordTriggerDelay_Pre.Text = Device.Translate("Device_PropertyCtrl.m_oRBtnRecordTriggerDelay_Pre", "vor Signal   (an Eingang E1, E2)");
                m_oRBtnRecordTriggerDelay_Post.Text = Device.Translate("Device_PropertyCtrl.m_oRBtnRecordTriggerDelay_Post", "nach Signal (an Eingang E1, E2)");
                m_oLblRecordRepeat.Text = Device.Translate("Device_PropertyCtrl.m_oLblRecordRepeat", "Mehrfachaufnahme");
                m_oCmBRecordRepeat.Items.Clear();
                // RecordRepeat 1 is the only value that shows the box for the maximum number of
                // recordings.
                m_oCmBRecordRepeat.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordRepeat.Item0", "Nein"));
                m_oCmBRecordRepeat.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordRepeat.Item1", "Ja, Abbruch wenn Speicher voll"));
                m_oCmBRecordRepeat.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBRecordRepeat.Item2", "Ja, Aufnahme überschreiben"));
                m_oLblRecordRepeat_MaxNumRecords.Text = Device.Translate("Device_PropertyCtrl.m_oLblRecordRepeat_MaxNumRecords", "Max. Anzahl Aufnahmen");

                m_oLblAutoBrightness.Text = Device.Translate("Device_PropertyCtrl.m_oLblBrightness", "Helligkeitssteuerung");
                m_oChBAutoBrightness.Text = Device.Translate("Device_PropertyCtrl.m_oChBAutoBrightness", "Automatische Helligkeitssteuerung");
                m_oLblExposureTime.Text = Device.Translate("Device_PropertyCtrl.m_oLblExposureTime", "Belichtungszeit [µs]");
                m_oLblGain.Text = Device.Translate("Device_PropertyCtrl.m_oLblGain", "Verstärkung");
                m_oLblLightCtrl.Text = Device.Translate("Device_PropertyCtrl.m_oLblLightCtrl", "Interne Beleuchtung");
                m_oCmBLightCtrl.Items.Clear();
                // LightCtrl is stored as this index, so 0 is off and 1 is on; a negative LightCtrl
                // hides the combo instead.
                m_oCmBLightCtrl.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBLightCtrl.Item0", "immer aus"));
                m_oCmBLightCtrl.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBLightCtrl.Item1", "immer ein"));

                m_oChBDualSlopeMode.Text = Device.Translate("Device_PropertyCtrl.m_oChBDualSlopeMode", "Überbelichtungskorrektur: Helligkeit der Pixel rücksetzen");
                m_oLblDualSlopeResetTime.Text = Device.Translate("Device_PropertyCtrl.m_oLblDualSlopeResetTime", "Auf Helligkeit [in %]");
                m_oLblDualSlopeResetLevel.Text = Device.Translate("Device_PropertyCtrl.m_oLblDualSlopeResetLevel", "Bei Belichtungzeitpunkt [%]");

                m_oChBAutoSizeFrame.Text = Device.Translate("Device_PropertyCtrl.m_oChBAutoSizeFrame", "Automatische Anpassung des Bildausschnitts");
                m_oLblFrameWidth.Text = Device.Translate("Device_PropertyCtrl.m_oLblFrameWidth", "Breite [Pixel]");
                m_oLblFrameHeight.Text = Device.Translate("Device_PropertyCtrl.m_oLblFrameHeight", "Höhe [Pixel]");
                m_oLblPosition_X.Text = Device.Translate("Device_PropertyCtrl.m_oLblPosition_X", "Position X [Pixel]");
                m_oLblPosition_Y.Text = Device.Translate("Device_PropertyCtrl.m_oLblPosition_Y", "Position Y [Pixel]");
                m_oPropTab_IOSettings.Text = Device.Translate("Device_PropertyCtrl.m_oPropTab_IOSettings", "E/A");
                m_oLblTriggerInput.Text = Device.Translate("Device_PropertyCtrl.m_oLblTriggerInput", "Triggereingang und -Typ");
                m_oCmBTriggerInput.Items.Clear();
                // TriggerInputType is the index into these four entries: input E0 or E1, each with
                // rising or falling edge.
                m_oCmBTriggerInput.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBTriggerInput.Item0", "E0, steigende Flanke"));
                m_oCmBTriggerInput.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBTriggerInput.Item1", "E0, fallende Flanke"));
                m_oCmBTriggerInput.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBTriggerInput.Item2", "E1, steigende Flanke"));
                m_oCmBTriggerInput.Items.Add(Device.Translate("Device_PropertyCtrl.m_oCmBTriggerInput.Item3", "E1, fallende Flanke"));
                
                m_oPropTab_DeviceInfo.Text = Device.Translate("Device_PropertyCtrl.m_oPropTab_DeviceInfo", "Geräte Info");
                m_oColTitelProperty.Text = Device.Translate("Device_PropertyCtrl.m_oColTitelProperty", "Eigenschaft");
                m_oColTitelValue.Text = Device.Translate("Device_PropertyCtrl.m_oColTitelValue", "Wert");

                // Runs a full display pass and raises DisplayUpdate, which also reselects the
                // indices that the Clear calls above dropped.
                DisplayUpdateControls();
            }
        }

        #region IDevice_PropertyCtrl Members

        public event EventHandler SelectedIndexChanged = null;
        /// <summary>
        /// Invokes subscribers with the caller's sender and arguments after a null check, since an
        /// event with no subscribers is null.
        /// </summary>
        public virtual void SelectedIndexChanged_Raise(Object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(sender, e);
        }

        public event EventHandler TabPageSelected = null;
        /// <summary>
        /// Same null-checked raise pattern as SelectedIndexChanged_Raise, for tab page selection.
        /// </summary>
        public virtual void TabPageSelected_Raise(Object sender, EventArgs e)
        {
            if (TabPageSelected != null)
                TabPageSelected(sender, e);
        }

        public event EventHandler TabPageDeSelected = null;
        /// <summary>
        /// Same null-checked raise pattern, for tab page deselection.
        /// </summary>
        public virtual void TabPageDeSelected_Raise(Object sender, EventArgs e)
        {
            if (TabPageDeSelected != null)
                TabPageDeSelected(sender, e);
        }

        /// <summary>
        /// This control keeps no preferences of its own, so loading and saving are no-ops.
        /// </summary>
        public void LoadPreferences(string strFamilyPath)
        {
            // Do nothing
        }

        public void SavePreferences(string strFamilyPath)
        {
            // Do nothing
        }

        /// <summary>
        /// Maps a parameter value onto a logarithmic slider position: round(2000 * ln(value + 10)).
        /// The +10 offset keeps the logarithm defined for 0 and for negatives down to -9; anything
        /// below -9 is pinned to position 0, the same as -9. Examples: 0 gives 4605, 1 gives
        /// round(4795.8) = 4796, and 400 gives round(12032.3) = 12032. Small values get fine steps
        /// and large values coarse steps on the same short slider.
        /// </summary>
        private int ConvertToTrackbar( int iValue )
        {
            if ( iValue < -9 )
                return 0;
            else
                return ( int )( 0.5 + 2000 * Math.Log( ( double )( iValue + 10 ) ) );
        }

        /// <summary>
        /// Inverse of ConvertToTrackbar: round(exp(position / 2000)) - 10. Position 4796 gives
        /// exp(2.398) = 11.00, rounded to 11, minus 10, which is 1; position 0 gives 1 - 10 = -9.
        /// Near a value of 1 one slider step is worth only about 0.0055, so neighbouring positions
        /// often give the same integer. The round trip returns the original integer while value +
        /// 10 stays below about 2000; above that, one position spans more than one unit.
        /// </summary>
        private int ConvertFromTrackbar( int iValue )
        {
            return ( int )( 0.5 + Math.Exp( ( double )( iValue ) / 2000 ) ) - 10;
        }


        /// <summary>
        /// Refreshes on device status changes, for example so the calibrate button follows
        /// DeviceOnline. UpdateData moves its own work to the UI thread, but DisplayUpdate is
        /// raised on whichever thread delivered this event.
        /// </summary>
        private void OnDeviceStatusChanged(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceStatusEventArgs e)
        {
            DisplayUpdateControls();
        }

        /// <summary>
        /// A recording starting or stopping changes bEnable in the display pass, which locks or
        /// unlocks every editable control.
        /// </summary>
        private void OnRecordStatusChanged(Object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceRecordStatusEventArgs e)
        {
            DisplayUpdateControls();
        }

        /// <summary>
        /// Set by the handlers for frame rate, frame size, image quality, frame rate unit, record
        /// type, trigger side and auto size. It is cleared only after a successful calibration
        /// dialog. Setting it does not redraw anything; the warning icon at the calibrate label
        /// follows it on the next display pass.
        /// </summary>
        public bool CalibrationRequired
        {
            get
            {
                return (m_bCalibrationRequired);
            }

            set
            {
                m_bCalibrationRequired = value;
            }
        }

        /// <summary>
        /// Public refresh: shows the parameter list in the controls, then notifies DisplayUpdate
        /// subscribers.
        /// </summary>
        public void DisplayUpdateControls()
        {
            UpdateData(false);
            DisplayUpdate_Raise();
        }


        public event EventHandler DisplayUpdate = null;
        public void DisplayUpdate_Raise()
        {
            // DisplayUpdate is raised with this control as sender and null event data, so handlers
            // must not use the arguments.
            if (DisplayUpdate != null)
                DisplayUpdate(this, null);
        }

        /// <summary>
        /// Single entry to UpdateData_Worker. Called from a thread other than the control's own,
        /// Invoke runs the worker on the owning thread and blocks the caller until it finishes, so
        /// the update is complete on return in both cases.
        /// </summary>
        public virtual void UpdateData(bool saveandvalidate)
        {
            if (this.InvokeRequired)
            {
                Device_PropertyCtrl.UpdateDataInvoker oInvoker = new UpdateDataInvoker(this.UpdateData_Worker);
                this.Invoke(oInvoker, new Object[] { saveandvalidate });
            }
            else
            {
                this.UpdateData_Worker(saveandvalidate);
            }
        }

        /// <summary>
        /// Setting the mode redraws at once; while it is true, the display pass disables every
        /// editable control.
        /// </summary>
        public bool DisplayPropertyDialogMode
        {
            get
            {
                return (m_bDisplayPropertyDialogMode);
            }
            set
            {
                m_bDisplayPropertyDialogMode = value;
                this.UpdateData(false);
            }
        }

        /// <summary>
        /// Matches UpdateData_Worker so that it can be passed to Control.Invoke, with the bool
        /// argument boxed in an object array.
        /// </summary>
        protected delegate void UpdateDataInvoker(bool saveandvalidate);

        // Handling of suggested range of manufacturer specific parameters is done in this method
        protected void UpdateData_Worker(bool saveandvalidate)
        {
            // Any call that starts while a pass is running returns without doing anything and is
            // not queued. This includes calls reached through control events raised by the pass
            // itself.
            if (m_bUpdatingData)
                return;

            m_bUpdatingData = true;
            // SuspendLayout batches the many size and visibility changes; the matching
            // ResumeLayout is in finally, so layout resumes even when a step throws.
            this.SuspendLayout();
            try
            {

            // Set Range of User-Interface
            m_oLblFrameRate_Limit.Text = m_oDevice_ParameterList.FrameRate_Min.ToString() + "-" + m_oDevice_ParameterList.FrameRate_Max.ToString() + "";
            // Slider ranges are recomputed in slider units on every pass, from the list's current
            // limits. With FrameRate_Min 1 and FrameRate_Max 400 the range is 4796 to 12032. The
            // ranges must be set before any Value is assigned, because TrackBar rejects a Value
            // outside Minimum..Maximum with ArgumentOutOfRangeException.
            m_oTrBFrameRate.Minimum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.FrameRate_Min);
            m_oTrBFrameRate.Maximum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.FrameRate_Max);

            m_oLblExposureTime_Limit.Text = m_oDevice_ParameterList.ExposureTime_Min.ToString() + "-" + m_oDevice_ParameterList.ExposureTime_Max.ToString() + "";
            m_oTrBExposureTime.Minimum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.ExposureTime_Min);
            m_oTrBExposureTime.Maximum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.ExposureTime_Max);

            m_oLblRecordTriggerDelay_Limit.Text = m_oDevice_ParameterList.RecordTriggerDelay_Min.ToString() + "-" + m_oDevice_ParameterList.RecordTriggerDelay_Max.ToString() + "";
            // Long-valued ranges are scaled when needed. If the uncertain maximum reaches
            // int.MaxValue (2147483647) or the minimum reaches int.MinValue, values are divided by
            // 100 before the cast to int, and the slider moves in units of 100. This same test
            // appears wherever this slider is set or read and must stay identical everywhere.
            // Example: a Max_Uncertain of 3,000,000,000 becomes 30,000,000, giving position
            // round(2000 * ln(30,000,010)) = 34433.
            if (m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < 2147483647
                && m_oDevice_ParameterList.RecordTriggerDelay_Min > -2147483648)
            {
                m_oTrBRecordTriggerDelay.Minimum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay_Min);
                // The slider ends at the uncertain maximum, not at RecordTriggerDelay_Max, so it
                // can reach delays that draw the warning icon.
                m_oTrBRecordTriggerDelay.Maximum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain);
            }
            else
            {
                // Scaled branch: a minimum of 0 becomes 0 / 100 = 0, which is position 4605, just
                // as in the unscaled case.
                m_oTrBRecordTriggerDelay.Minimum = this.ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay_Min / 100));
                m_oTrBRecordTriggerDelay.Maximum = this.ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain / 100));
            }

            m_oLblGain_Limit.Text = m_oDevice_ParameterList.Gain_Min.ToString() + "-" + m_oDevice_ParameterList.Gain_Max.ToString() + "";
            m_oTrBGain.Minimum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.Gain_Min);
            m_oTrBGain.Maximum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.Gain_Max);

            // Frame size and position have no sliders, only range labels; the Validating handlers
            // enforce these limits.
            m_oLblFrameWidth_Limit.Text = m_oDevice_ParameterList.FrameWidth_Min.ToString() + "-" + m_oDevice_ParameterList.FrameWidth_Max.ToString() + "";
            m_oLblFrameHeight_Limit.Text = m_oDevice_ParameterList.FrameHeight_Min.ToString() + "-" + m_oDevice_ParameterList.FrameHeight_Max.ToString() + "";
            m_oLblPosition_X_Limit.Text = m_oDevice_ParameterList.Position_X_Min.ToString() + "-" + m_oDevice_ParameterList.Position_X_Max.ToString() + "";
            m_oLblPosition_Y_Limit.Text = m_oDevice_ParameterList.Position_Y_Min.ToString() + "-" + m_oDevice_ParameterList.Position_Y_Max.ToString() + "";

            // Uses the same int-range test and divide-by-100 scaling as the trigger delay slider,
            // applied to the RecordDuration limits.
            m_oLblRecordDuration_Limit.Text = m_oDevice_ParameterList.RecordDuration_Min.ToString() + "-" + m_oDevice_ParameterList.RecordDuration_Max.ToString() + "";
            if (m_oDevice_ParameterList.RecordDuration_Max_Uncertain < 2147483647
                && m_oDevice_ParameterList.RecordDuration_Min > -2147483648)
            {
                m_oTrBRecordDuration.Minimum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration_Min);
                m_oTrBRecordDuration.Maximum = this.ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration_Max_Uncertain);
            }
            else
            {
                m_oTrBRecordDuration.Minimum = this.ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration_Min / 100));
                // The slider's upper end is the uncertain maximum; durations between
                // RecordDuration_Max and this value are reachable but get the warning icon.
                m_oTrBRecordDuration.Maximum = this.ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration_Max_Uncertain / 100));
            }

            m_oLblDualSlopeResetTime_Limit.Text = m_oDevice_ParameterList.DualSlopeResetTime_Min.ToString() + "-" + m_oDevice_ParameterList.DualSlopeResetTime_Max.ToString() + "";
            // The dual-slope sliders are linear: the list's limits are used as positions directly,
            // without ConvertToTrackbar.
            m_oTrBDualSlopeResetTime.Minimum = m_oDevice_ParameterList.DualSlopeResetTime_Min;
            m_oTrBDualSlopeResetTime.Maximum = m_oDevice_ParameterList.DualSlopeResetTime_Max;

            m_oLblDualSlopeResetLevel_Limit.Text = m_oDevice_ParameterList.DualSlopeResetLevel_Min.ToString() + "-" + m_oDevice_ParameterList.DualSlopeResetLevel_Max.ToString() + "";
            m_oTrBDualSlopeResetLevel.Minimum = m_oDevice_ParameterList.DualSlopeResetLevel_Min;
            m_oTrBDualSlopeResetLevel.Maximum = m_oDevice_ParameterList.DualSlopeResetLevel_Max;

            // Validate and Transmit User-Interface
            if (saveandvalidate)
            {
                // m_oTb vorher UpdateData
                m_oDevice_ParameterList.FrameRate = Convert.ToInt32(m_oTbFrameRate.Text);

                // m_oTb nachher UpdateData
                m_oTbFrameRate.Text = m_oDevice_ParameterList.FrameRate.ToString();
                // m_oTr vorher UpdateData
                m_oTrBFrameRate.Value = ConvertToTrackbar(m_oDevice_ParameterList.FrameRate);

                // The frame rate text has just been parsed with Convert.ToInt32, which throws on
                // non-numeric text, so the saved text boxes must hold numbers; the Validating
                // handlers put the old value back on bad input. Combo states are copied as plain
                // indices, so a combo with no selection stores -1.
                m_oDevice_ParameterList.FrameRateUnit = m_oCmBFrameRateUnit.SelectedIndex;
                m_oDevice_ParameterList.ImageQuality = m_oCmBImageQuality.SelectedIndex;
                // ImageProcess is forced to 0 on every save; no control edits it.
                m_oDevice_ParameterList.ImageProcess = 0;
                m_oDevice_ParameterList.RecordType = m_oCmBRecordType.SelectedIndex;
                m_oDevice_ParameterList.RecordDurationType = m_oCmBRecordDurationType.SelectedIndex;

                // m_oTb vorher UpdateData
                m_oDevice_ParameterList.RecordDuration = Convert.ToInt64(m_oTbRecordDuration.Text);

                // m_oTb nachher UpdateData
                m_oTbRecordDuration.Text = m_oDevice_ParameterList.RecordDuration.ToString();
                // m_oTr vorher UpdateData
                if (m_oDevice_ParameterList.RecordDuration_Max_Uncertain < 2147483647 && m_oDevice_ParameterList.RecordDuration_Min > -2147483648)
                {
                    // The slider is set from the value the list holds after assignment, using the
                    // same scaling choice as its range above.
                    m_oTrBRecordDuration.Value = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration);
                }
                else
                {
                    m_oTrBRecordDuration.Value = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration / 100));
                }

                // m_oTb vorher UpdateData
                m_oDevice_ParameterList.RecordTriggerDelay = Convert.ToInt64(m_oTbRecordTriggerDelay.Text);

                // m_oTb nachher UpdateData
                m_oTbRecordTriggerDelay.Text = m_oDevice_ParameterList.RecordTriggerDelay.ToString();
                // m_oTr vorher UpdateData
                if (m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < 2147483647 && m_oDevice_ParameterList.RecordTriggerDelay_Min > -2147483648)
                {
                    m_oTrBRecordTriggerDelay.Value = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay);
                }
                else
                {
                    m_oTrBRecordTriggerDelay.Value = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay / 100));
                }

                // Post maps to +1, and anything else, including neither button checked, maps to
                // -1. The buttons are then set from the stored value, so exactly one ends up
                // checked.
                if (m_oRBtnRecordTriggerDelay_Post.Checked)
                    m_oDevice_ParameterList.RecordTriggerPrePost = 1;
                else
                    m_oDevice_ParameterList.RecordTriggerPrePost = -1;

                if (m_oDevice_ParameterList.RecordTriggerPrePost == 1)
                {
                    m_oRBtnRecordTriggerDelay_Post.Checked = true;
                    m_oRBtnRecordTriggerDelay_Pre.Checked = false;
                }
                else
                {
                    m_oRBtnRecordTriggerDelay_Post.Checked = false;
                    m_oRBtnRecordTriggerDelay_Pre.Checked = true;
                }

                // RecordRepeat_MaxNumRecords is read next even when its box is hidden
                // (RecordRepeat other than 1), so the hidden box must still hold a number.
                m_oDevice_ParameterList.RecordRepeat = m_oCmBRecordRepeat.SelectedIndex;

                // m_oTb vorher UpdateData
                m_oDevice_ParameterList.RecordRepeat_MaxNumRecords = Convert.ToInt32(m_oTbRecordRepeat_MaxNumRecords.Text);

                // m_oTb nachher UpdateData
                m_oTbRecordRepeat_MaxNumRecords.Text = m_oDevice_ParameterList.RecordRepeat_MaxNumRecords.ToString();

                // The check box is hidden and disabled after every pass, so this normally writes
                // back the state the last display pass set from AutoBrightness.
                if (m_oChBAutoBrightness.Checked)
                    m_oDevice_ParameterList.AutoBrightness = 1;
                else
                    m_oDevice_ParameterList.AutoBrightness = 0;

                // -1 marks internal lighting as absent. The combo is hidden exactly when LightCtrl
                // < 0 (see the visibility block below), so a negative value writes -1 back.
                if (m_oDevice_ParameterList.LightCtrl >= 0)
                    m_oDevice_ParameterList.LightCtrl = m_oCmBLightCtrl.SelectedIndex;
                else
                    m_oDevice_ParameterList.LightCtrl = -1;

                // m_oTb vorher UpdateData
                m_oDevice_ParameterList.ExposureTime = Convert.ToInt32(m_oTbExposureTime.Text);

                // m_oTb nachher UpdateData
                m_oTbExposureTime.Text = m_oDevice_ParameterList.ExposureTime.ToString();
                // m_oTr vorher UpdateData
                m_oTrBExposureTime.Value = ConvertToTrackbar(m_oDevice_ParameterList.ExposureTime);

                // m_oTb vorher UpdateData
                m_oDevice_ParameterList.Gain = Convert.ToInt32(m_oTbGain.Text);

                // m_oTb nachher UpdateData
                m_oTbGain.Text = m_oDevice_ParameterList.Gain.ToString();
                // m_oTr vorher UpdateData
                m_oTrBGain.Value = ConvertToTrackbar(m_oDevice_ParameterList.Gain);

                // Dual-slope values are read from the controls only for SensorVersion 2, the only
                // version that shows them; for other sensors the stored values are kept.
                if (m_oDevice_ParameterList.SensorVersion == 2)
                {
                    if (m_oChBDualSlopeMode.Checked == false)
                        m_oDevice_ParameterList.DualSlopeMode = 0;
                    else
                        m_oDevice_ParameterList.DualSlopeMode = 1;

                    // m_oTb vorher UpdateData
                    m_oDevice_ParameterList.DualSlopeResetTime = Convert.ToInt32(m_oTbDualSlopeResetTime.Text);

                    // m_oTb nachher UpdateData
                    m_oTbDualSlopeResetTime.Text = m_oDevice_ParameterList.DualSlopeResetTime.ToString();
                    // m_oTr vorher UpdateData
                    m_oTrBDualSlopeResetTime.Value = m_oDevice_ParameterList.DualSlopeResetTime;

                    // m_oTb vorher UpdateData
                    m_oDevice_ParameterList.DualSlopeResetLevel = Convert.ToInt32(m_oTbDualSlopeResetLevel.Text);

                    // m_oTb nachher UpdateData
                    m_oTbDualSlopeResetLevel.Text = m_oDevice_ParameterList.DualSlopeResetLevel.ToString();
                    // m_oTr vorher UpdateData
                    m_oTrBDualSlopeResetLevel.Value = m_oDevice_ParameterList.DualSlopeResetLevel;
                }

                // With AutoSizeFrame on, width, height and position are not read from their hidden
                // text boxes, so the list keeps its previous or device-supplied values.
                m_oDevice_ParameterList.AutoSizeFrame = m_oChBAutoSizeFrame.Checked;

                if (m_oDevice_ParameterList.AutoSizeFrame)
                {
                }
                else
                {
                    // m_oTb vorher UpdateData
                    m_oDevice_ParameterList.FrameWidth = Convert.ToInt32(m_oTbFrameWidth.Text);

                    // m_oTb nachher UpdateData
                    m_oTbFrameWidth.Text = m_oDevice_ParameterList.FrameWidth.ToString();

                    // m_oTb vorher UpdateData
                    m_oDevice_ParameterList.FrameHeight = Convert.ToInt32(m_oTbFrameHeight.Text);

                    // m_oTb nachher UpdateData
                    m_oTbFrameHeight.Text = m_oDevice_ParameterList.FrameHeight.ToString();

                    // m_oTb vorher UpdateData
                    m_oDevice_ParameterList.Position_X = Convert.ToInt32(m_oTbPosition_X.Text);

                    // m_oTb nachher UpdateData
                    m_oTbPosition_X.Text = m_oDevice_ParameterList.Position_X.ToString();
                    // m_oTb vorher UpdateData
                    m_oDevice_ParameterList.Position_Y = Convert.ToInt32(m_oTbPosition_Y.Text);

                    // m_oTb nachher UpdateData
                    m_oTbPosition_Y.Text = m_oDevice_ParameterList.Position_Y.ToString();
                }

                // The I/O tab's trigger selection is saved last; as with the other combos, its
                // index is the stored value.
                m_oDevice_ParameterList.TriggerInputType = m_oCmBTriggerInput.SelectedIndex;
            }
            else
            {
                // Controls disabled in dialog mode and while a recording is running on the online device
                bool bEnable = true;

                // Editing is off in dialog mode and when there is no device.
                if (DisplayPropertyDialogMode || m_oDevice == null)
                    bEnable = false;
                else
                    if (m_oDevice != null)
                    {
                        // Editing is also locked while the online device records: a record mode
                        // other than Inactive together with a status other than
                        // Ready_NoDataAvailable or Stopped. When the device is offline, the record
                        // fields do not lock the controls.
                        if ((m_oDevice.RecordMode != eDevice_RecordMode.Inactive)
                            && (m_oDevice.RecordStatus != eDevice_RecordStatus.Ready_NoDataAvailable) && (m_oDevice.RecordStatus != eDevice_RecordStatus.Stopped)
                            && (m_oDevice.DeviceOnline == true))
                        {
                            bEnable = false;
                        }
                    }

                // UpdateControls
                // Display all parameter from hold values


                this.UpdateSystemProperties();

                // An exception in the display assignments is shown in a message box and ends the
                // display part of the pass. Examples are a Value outside a slider's range or a
                // SelectedIndex past a combo's items. The visibility steps after the catch still
                // run.
                try
                {
                    // Sliders are set before their text boxes; because m_bUpdatingData is set, the
                    // ValueChanged handlers ignore these assignments.
                    m_oTrBFrameRate.Value = this.ConvertToTrackbar(m_oDevice_ParameterList.FrameRate);
                    m_oTrBFrameRate.Enabled = bEnable;
                    m_oTbFrameRate.Text = m_oDevice_ParameterList.FrameRate.ToString();
                    m_oTbFrameRate.Enabled = bEnable;
                    m_oCmBFrameRateUnit.SelectedIndex = m_oDevice_ParameterList.FrameRateUnit;
                    // The frame rate unit combo shows the stored unit but is disabled on every
                    // pass, whatever bEnable is.
                    m_oCmBFrameRateUnit.Enabled = false;
                    m_oCmBImageQuality.SelectedIndex = m_oDevice_ParameterList.ImageQuality;
                    m_oCmBImageQuality.Enabled = bEnable;
                    m_oCmBRecordType.SelectedIndex = m_oDevice_ParameterList.RecordType;
                    m_oCmBRecordType.Enabled = bEnable;
                    m_oCmBRecordDurationType.SelectedIndex = m_oDevice_ParameterList.RecordDurationType;
                    m_oCmBRecordDurationType.Enabled = bEnable;
                    m_oTbRecordDuration.Text = m_oDevice_ParameterList.RecordDuration.ToString();
                    m_oTbRecordDuration.Enabled = bEnable;
                    // m_oTr vorher UpdateData
                    if (m_oDevice_ParameterList.RecordDuration_Max_Uncertain < 2147483647 && m_oDevice_ParameterList.RecordDuration_Min > -2147483648)
                    {
                        m_oTrBRecordDuration.Value = this.ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration);
                        m_oTrBRecordDuration.Enabled = bEnable;
                    }
                    else
                    {
                        m_oTrBRecordDuration.Value = this.ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration / 100));
                        m_oTrBRecordDuration.Enabled = bEnable;
                    }

                    // Calibration needs a live device, so when offline the button is disabled even
                    // if the other controls are enabled.
                    if (m_oDevice.DeviceOnline)
                        m_oBtnCalibrate.Enabled = bEnable;
                    else
                        m_oBtnCalibrate.Enabled = false;

                    m_oTbRecordTriggerDelay.Text = m_oDevice_ParameterList.RecordTriggerDelay.ToString();
                    m_oTbRecordTriggerDelay.Enabled = bEnable;
                    // m_oTr vorher UpdateData
                    if (m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < 2147483647 && m_oDevice_ParameterList.RecordTriggerDelay_Min > -2147483648)
                    {
                        m_oTrBRecordTriggerDelay.Value = this.ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay);
                        m_oTrBRecordTriggerDelay.Enabled = bEnable;
                    }
                    else
                    {
                        m_oTrBRecordTriggerDelay.Value = this.ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay / 100));
                        m_oTrBRecordTriggerDelay.Enabled = bEnable;
                    }

                    // Only +1 selects the post-trigger button; every other value, including 0,
                    // shows pre-trigger.
                    if (m_oDevice_ParameterList.RecordTriggerPrePost == 1)
                    {
                        m_oRBtnRecordTriggerDelay_Post.Checked = true;
                        m_oRBtnRecordTriggerDelay_Post.Enabled = bEnable;
                        m_oRBtnRecordTriggerDelay_Pre.Checked = false;
                        m_oRBtnRecordTriggerDelay_Pre.Enabled = bEnable;
                    }
                    else
                    {
                        m_oRBtnRecordTriggerDelay_Post.Checked = false;
                        m_oRBtnRecordTriggerDelay_Post.Enabled = bEnable;
                        m_oRBtnRecordTriggerDelay_Pre.Checked = true;
                        m_oRBtnRecordTriggerDelay_Pre.Enabled = bEnable;
                    }

                    m_oCmBRecordRepeat.SelectedIndex = m_oDevice_ParameterList.RecordRepeat;
                    m_oCmBRecordRepeat.Enabled = bEnable;
                    m_oTbRecordRepeat_MaxNumRecords.Text = m_oDevice_ParameterList.RecordRepeat_MaxNumRecords.ToString();
                    m_oTbRecordRepeat_MaxNumRecords.Enabled = bEnable;

                    // AutoBrightness 1 checks the box; any other value leaves it unchecked.
                    m_oChBAutoBrightness.Checked = (m_oDevice_ParameterList.AutoBrightness == 1);
                    m_oChBAutoBrightness.Enabled = bEnable;

                    // Exposure and gain use the log scale; the ranges set at the top must cover
                    // the stored values, or the assignment throws into the catch below.
                    m_oTrBExposureTime.Value = this.ConvertToTrackbar((int)m_oDevice_ParameterList.ExposureTime);
                    m_oTrBExposureTime.Enabled = bEnable;
                    m_oTbExposureTime.Text = m_oDevice_ParameterList.ExposureTime.ToString();
                    m_oTbExposureTime.Enabled = bEnable;
                    m_oTrBGain.Value = this.ConvertToTrackbar((int)m_oDevice_ParameterList.Gain);
                    m_oTrBGain.Enabled = bEnable;
                    m_oTbGain.Text = m_oDevice_ParameterList.Gain.ToString();
                    m_oTbGain.Enabled = bEnable;

                    // The dual-slope controls are filled for every sensor version; the
                    // SensorVersion test below decides whether they are visible.
                    if (m_oDevice_ParameterList.DualSlopeMode == 0)
                    {
                        m_oChBDualSlopeMode.Checked = false;
                        m_oChBDualSlopeMode.Enabled = bEnable;
                    }
                    else
                    {
                        m_oChBDualSlopeMode.Checked = true;
                        m_oChBDualSlopeMode.Enabled = bEnable;
                    }

                    // These sliders take the stored value as their position directly, so it must
                    // lie inside the _Min.._Max range set above.
                    m_oTrBDualSlopeResetTime.Value = m_oDevice_ParameterList.DualSlopeResetTime;
                    m_oTrBDualSlopeResetTime.Enabled = bEnable;
                    m_oTbDualSlopeResetTime.Text = m_oDevice_ParameterList.DualSlopeResetTime.ToString();
                    m_oTbDualSlopeResetTime.Enabled = bEnable;

                    m_oTrBDualSlopeResetLevel.Value = m_oDevice_ParameterList.DualSlopeResetLevel;
                    m_oTrBDualSlopeResetLevel.Enabled = bEnable;
                    m_oTbDualSlopeResetLevel.Text = m_oDevice_ParameterList.DualSlopeResetLevel.ToString();
                    m_oTbDualSlopeResetLevel.Enabled = bEnable;

                    // The dual-slope check box appears only for SensorVersion 2, and its panel
                    // only when DualSlopeMode is non-zero; other versions hide both.
                    if (m_oDevice_ParameterList.SensorVersion == 2)
                    {
                        m_oChBDualSlopeMode.Show();
                        if (m_oDevice_ParameterList.DualSlopeMode == 0)
                        {
                            m_oPnlDualSlopeMode.Hide();
                        }
                        else
                        {
                            m_oPnlDualSlopeMode.Show();
                        }
                    }
                    else
                    {
                        m_oChBDualSlopeMode.Hide();
                        m_oPnlDualSlopeMode.Hide();
                    }

                    // Without internal lighting (negative LightCtrl), the combo keeps its last
                    // selection and enabled state and is hidden further down.
                    if (m_oDevice_ParameterList.LightCtrl >= 0)
                    {
                        m_oCmBLightCtrl.SelectedIndex = m_oDevice_ParameterList.LightCtrl;
                        m_oCmBLightCtrl.Enabled = bEnable;
                    }

                    // Frame size and position are filled even when AutoSizeFrame is on; in that
                    // case the panel holding them is hidden below.
                    m_oChBAutoSizeFrame.Checked = m_oDevice_ParameterList.AutoSizeFrame;
                    m_oChBAutoSizeFrame.Enabled = bEnable;

                    m_oTbFrameWidth.Text = m_oDevice_ParameterList.FrameWidth.ToString();
                    m_oTbFrameWidth.Enabled = bEnable;
                    m_oTbFrameHeight.Text = m_oDevice_ParameterList.FrameHeight.ToString();
                    m_oTbFrameHeight.Enabled = bEnable;
                    m_oTbPosition_X.Text = m_oDevice_ParameterList.Position_X.ToString();
                    m_oTbPosition_X.Enabled = bEnable;
                    m_oTbPosition_Y.Text = m_oDevice_ParameterList.Position_Y.ToString();
                    m_oTbPosition_Y.Enabled = bEnable;

                    // This is a warning, not a rejection: a pre-trigger delay
                    // (RecordTriggerPrePost -1) above RecordTriggerDelay_Max gets the icon, while
                    // a post-trigger delay never does. Example: with Max 500 and a delay of 700,
                    // pre mode shows the icon and post mode clears it.
                    if (m_oDevice_ParameterList.RecordTriggerDelay > m_oDevice_ParameterList.RecordTriggerDelay_Max
                        && m_oDevice_ParameterList.RecordTriggerPrePost == -1)
                    {
                        m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, Device.Translate("Device_PropertyCtrl.ParaErr2", "Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                        m_oRecordTriggerDelay_ErrorProvider.SetIconAlignment(m_oLblRecordTriggerDelay, ErrorIconAlignment.MiddleLeft);
                    }
                    else
                        m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, "");

                    // The same warning applies to durations above RecordDuration_Max, whichever
                    // trigger side is selected.
                    if (m_oDevice_ParameterList.RecordDuration > m_oDevice_ParameterList.RecordDuration_Max)
                    {
                        m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, Device.Translate("Device_PropertyCtrl.ParaErr2", "Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                        m_oRecordDuration_ErrorProvider.SetIconAlignment(m_oLblRecordDuration, ErrorIconAlignment.MiddleLeft);
                    }
                    else
                        m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, "");

                    // The calibration icon mirrors CalibrationRequired at this moment; a change to
                    // the flag elsewhere becomes visible only here.
                    if (this.CalibrationRequired)
                    {
                        m_oCalibration_ErrorProvider.SetError(m_oLblCalibrate, Device.Translate("Device_PropertyCtrl.CalibrationRequest", "Es wurden Parameter geändert, die eine erneute Ermittlung der Maximalwerte erfordern."));
                        m_oCalibration_ErrorProvider.SetIconAlignment(m_oLblCalibrate, ErrorIconAlignment.MiddleLeft);
                    }
                    else
                    {
                        m_oCalibration_ErrorProvider.SetError(m_oLblCalibrate, "");
                    }

                    // Eingang E/A PropTab
                    m_oCmBTriggerInput.SelectedIndex = m_oDevice_ParameterList.TriggerInputType;
                    m_oCmBTriggerInput.Enabled = bEnable;

                }
                catch (Exception exp)
                {
                    // Shows only the exception text; the controls keep whatever values were
                    // assigned before the failing step.
                    System.Windows.Forms.MessageBox.Show(exp.Message);
                }
            }

            // Auto brightness is hidden and disabled on every pass, after both display and save,
            // which overrides the Enabled value set above.
            m_oChBAutoBrightness.Visible = false;
            m_oChBAutoBrightness.Enabled = false;

            // RecordType 2 hides both duration panels. Other types show the outer panel, and the
            // inner value row only for RecordDurationType 1. Example: RecordType 0 with
            // RecordDurationType 0 shows the type combo but no duration value.
            if (m_oDevice_ParameterList.RecordType == 2)
            {
                m_oPnlRecordDurationAll.Hide();
                m_oPnlRecordDuration.Hide();
            }
            else
            {
                m_oPnlRecordDurationAll.Show();
                if (m_oDevice_ParameterList.RecordDurationType == 1)
                    m_oPnlRecordDuration.Show();
                else
                    m_oPnlRecordDuration.Hide();
            }

            if (m_oDevice_ParameterList.RecordRepeat == 1)
            {
                m_oTbRecordRepeat_MaxNumRecords.Show();
                m_oLblRecordRepeat_MaxNumRecords.Show();
            }
            else
            {
                m_oTbRecordRepeat_MaxNumRecords.Hide();
                m_oLblRecordRepeat_MaxNumRecords.Hide();
            }

            // These visibility steps use the list's values; after a save pass, those are the
            // values just copied from the controls.
            if (m_oDevice_ParameterList.LightCtrl < 0)
            {
                m_oCmBLightCtrl.Hide();
                m_oLblLightCtrl.Hide();
            }
            else
            {
                m_oCmBLightCtrl.Show();
                m_oLblLightCtrl.Show();
            }

            if (m_oDevice_ParameterList.AutoSizeFrame)
                m_oPnlSizePos.Hide();
            else
                m_oPnlSizePos.Show();

            // When the device is online, the label shows RecordStatus_RecordDuration_Max in
            // milliseconds, so a TimeSpan of 2.5 s displays as 2500.
            if (m_oDevice.DeviceOnline)
            {
                m_oLblRecordDuration_Limit_Calibration.Show();
                m_oLblRecordDuration_Limit_Calibration.Text = m_oDevice.RecordStatus_RecordDuration_Max.TotalMilliseconds.ToString();
            }
            else
            {
                m_oLblRecordDuration_Limit_Calibration.Hide();
            }

            }
            finally
            {
                // ResumeLayout() with its default argument applies the layout changes batched
                // since SuspendLayout.
                this.ResumeLayout();
                // Cleared at the end of every pass, also when it throws. Until then every control
                // handler ignores its events.
                m_bUpdatingData = false;
            }
        }

        /// <summary>
        /// The style value is only stored and returned; nothing in this control reads it to change
        /// the layout.
        /// </summary>
        public int DisplayStyle
        {
            get
            {
                return (m_iDisplay_Style);
            }
            set
            {
                m_iDisplay_Style = value;
            }
        }

        public Double DisplayPreferredAspectRatio
        {
            // 4:3 is the preferred aspect ratio for the SBox devices
            get { return 4.0 / 3.0; }
        }

        /// <summary>
        /// Always reports the control as in use.
        /// </summary>
        public bool IsUsed()
        {
            return (true);
        }

        /// <summary>
        /// Returns null for every function index; no interface functions are implemented here.
        /// </summary>
        public Object InterfaceFunction(int iFunctionIndex, Object oFunctionData)
        {
            return (null);
        }

        public event EventHandler Device_PropertyCtrl_EventHandler = null;
        /// <summary>
        /// Same null-checked raise pattern as the other events of this interface.
        /// </summary>
        public virtual void Device_PropertyCtrl_EventHandler_Raise(Object sender, EventArgs e)
        {
            if (Device_PropertyCtrl_EventHandler != null)
                Device_PropertyCtrl_EventHandler(sender, e);
        }


        /// <summary>
        /// Recorded and live display data are ignored by this property panel.
        /// </summary>
        public void OnDisplayRecordData(Object sender, DisplayDataEventArgs e)
        {
        }

        public void OnDisplayLiveData(Object sender, DisplayDataEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Reads the full parameter set from the device and redisplays it. The display pass runs
        /// even when the request failed, and then shows the values the list held before.
        /// </summary>
        private void RequestAllRefresh()
        {

            this.RequestParameters();
            this.UpdateData(false);
        }

        /// <summary>
        /// Commit path for every edit. UpdateData(true) copies all controls into the list, then the
        /// whole list is sent. Only after a successful send is the list read back and shown, copied
        /// back from the controls, sent again and read again. This way values the device changed on
        /// the first write reach the controls and are written a second time. There are at most two
        /// sends and two requests, and any failure stops the chain at that step after its message
        /// box.
        /// </summary>
        private void ValidateAllAndTransmit()
        {
            this.UpdateData(true);

            if (SendParameters())
            {
                // DSP-Patch #DSP-100006131
                // After writing the parameters to the device we read back the values again
                // so the application can do adjustments which are necessary.
                // This enables a user to change a parameter back as soon as he/she has changed it
                // e.g. setting frame rate to 0.2fps, and framerateunit to pro Minute.
                // (Framerate changes from 5 to 1 by the device)
                // To avoid two different requests, the RequestParameters() is done in any case
                // the sendparameters are successfull.

                if (this.RequestParameters())
                {
                    // The device's read-back values are shown first and then copied back from the
                    // controls, so the second send carries what the device returned rather than
                    // the user's original input.
                    this.UpdateData(false);
                    this.UpdateData(true);

                    // Try to write parameters again.
                    if (this.SendParameters())
                    {
                        // Try to read again, as parameters maybe have been changed.
                        if (this.RequestParameters())
                        {
                            this.UpdateData(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list's own success flag; an exception during the transfer becomes a
        /// translated error box and false.
        /// </summary>
        private bool SendParameters()
        {
            try
            {
                return m_oDevice_ParameterList.SendAllParameter();
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr4", "Gerät hat Parameter nicht angenommen.\r\nVerbindung prüfen, gegebenenfalls\r\n- Netzwerk Offline gehen,\r\n- Geräte neu starten und danach wieder\r\n- Online gehen"), Device.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Same handling as SendParameters for the read direction: the list's flag, or false after
        /// an error box.
        /// </summary>
        private bool RequestParameters()
        {
            try
            {
                return m_oDevice_ParameterList.RequestAllParameter();
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr5", "Gerät hat auf Parameter-Anfrage nicht geantwortet.\r\nVerbindung prüfen, gegebenenfalls\r\n- Netzwerk Offline gehen,\r\n- Geräte neu starten und danach wieder\r\n- Online gehen"), Device.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Reads the device's current parameters once when the control first loads, before
        /// base.OnLoad raises Load, so Load subscribers already see the refreshed values.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.RequestAllRefresh();

            base.OnLoad(e);
        }

        /// <summary>
        /// The gain, exposure, duration and delay sliders share this pattern. Moves made during an
        /// update are ignored; otherwise the position is converted back to a value and acted on
        /// only when the integer differs from the stored one. The text box is updated before
        /// ValidateAllAndTransmit, because that method re-reads every text box, and old text would
        /// overwrite the new value. Only the frame rate slider also marks calibration as required.
        /// </summary>
        private void m_oTrBFrameRate_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            int iTemp = ConvertFromTrackbar( m_oTrBFrameRate.Value );
            if ( iTemp != m_oDevice_ParameterList.FrameRate )
            {
                m_oDevice_ParameterList.FrameRate = iTemp;
                m_oTbFrameRate.Text = m_oDevice_ParameterList.FrameRate.ToString();

                this.CalibrationRequired = true;
                this.ValidateAllAndTransmit();
            }

        }

        /// <summary>
        /// Exposure time does not set CalibrationRequired, unlike frame rate.
        /// </summary>
        private void m_oTrBExposureTime_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            int iTemp = ConvertFromTrackbar( m_oTrBExposureTime.Value );
            if ( iTemp != m_oDevice_ParameterList.ExposureTime )
            {

                m_oDevice_ParameterList.ExposureTime = iTemp;
                m_oTbExposureTime.Text = m_oDevice_ParameterList.ExposureTime.ToString();
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// Shows or hides the dual-slope panel at once, then sends. UpdateData(true) re-reads the
        /// check box anyway, but only for SensorVersion 2.
        /// </summary>
        private void m_oChBDualSlopeMode_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            if (m_oChBDualSlopeMode.Checked == false)
                m_oDevice_ParameterList.DualSlopeMode = 0;
            else
                m_oDevice_ParameterList.DualSlopeMode = 1;

            if (m_oDevice_ParameterList.DualSlopeMode == 0)
                m_oPnlDualSlopeMode.Hide();
            else
                m_oPnlDualSlopeMode.Show();

            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// Every numeric text box uses this pattern: parse, check against the list's current min
        /// and max, and on failure show a translated message, put the stored value back and cancel,
        /// which keeps focus in the box. A valid value is not stored here; Validated does that.
        /// Example: with limits 0 to 100, both '150' and 'abc' are rejected and the old value
        /// returns.
        /// </summary>
        private void m_oTbDualSlopeResetTime_Validating(object sender, CancelEventArgs e)
        {
            int value = 0;
            // The old value is captured before parsing so that a rejected entry can be undone.
            int valueold = m_oDevice_ParameterList.DualSlopeResetTime;
            int valueMin = m_oDevice_ParameterList.DualSlopeResetTime_Min;
            int valueMax = m_oDevice_ParameterList.DualSlopeResetTime_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbDualSlopeResetTime.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Restoring the text keeps the box numeric, which the Convert calls in Validated
                // and UpdateData(true) rely on.
                m_oTbDualSlopeResetTime.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs only when Validating did not cancel, so the text parses. It sends only on an actual
        /// change, so tabbing through an unchanged box causes no device round trip.
        /// </summary>
        private void m_oTbDualSlopeResetTime_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbDualSlopeResetTime.Text);

            // changed?
            if (value != m_oDevice_ParameterList.DualSlopeResetTime)
            {
                m_oDevice_ParameterList.DualSlopeResetTime = value;
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// Linear slider: the position equals the value, with no logarithmic conversion.
        /// </summary>
        private void m_oTrBDualSlopeResetTime_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            int iTemp = m_oTrBDualSlopeResetTime.Value;
            if (iTemp != m_oDevice_ParameterList.DualSlopeResetTime)
            {
                m_oDevice_ParameterList.DualSlopeResetTime = iTemp;
                m_oTbDualSlopeResetTime.Text = m_oDevice_ParameterList.DualSlopeResetTime.ToString();
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// Same pattern as the reset time box, checked against DualSlopeResetLevel_Min and _Max.
        /// </summary>
        private void m_oTbDualSlopeResetLevel_Validating(object sender, CancelEventArgs e)
        {
            int value = 0;
            int valueold = m_oDevice_ParameterList.DualSlopeResetLevel;
            int valueMin = m_oDevice_ParameterList.DualSlopeResetLevel_Min;
            int valueMax = m_oDevice_ParameterList.DualSlopeResetLevel_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbDualSlopeResetLevel.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbDualSlopeResetLevel.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Commits the level only when it differs from the stored one, then transmits everything.
        /// </summary>
        private void m_oTbDualSlopeResetLevel_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbDualSlopeResetLevel.Text);

            // changed?
            if (value != m_oDevice_ParameterList.DualSlopeResetLevel)
            {
                m_oDevice_ParameterList.DualSlopeResetLevel = value;
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// Linear like the reset time slider; the position is stored as the level unchanged.
        /// </summary>
        private void m_oTrBDualSlopeResetLevel_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            int iTemp = m_oTrBDualSlopeResetLevel.Value;
            if (iTemp != m_oDevice_ParameterList.DualSlopeResetLevel)
            {
                m_oDevice_ParameterList.DualSlopeResetLevel = iTemp;
                m_oTbDualSlopeResetLevel.Text = m_oDevice_ParameterList.DualSlopeResetLevel.ToString();
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// Same logarithmic slider pattern as frame rate, but without setting CalibrationRequired.
        /// </summary>
        private void m_oTrBGain_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            int iTemp = ConvertFromTrackbar( m_oTrBGain.Value );
            if ( iTemp != m_oDevice_ParameterList.Gain )
            {

                m_oDevice_ParameterList.Gain = iTemp;
                m_oTbGain.Text = m_oDevice_ParameterList.Gain.ToString();
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// The check box state is not stored here. UpdateData(true) inside ValidateAllAndTransmit
        /// copies it to AutoSizeFrame, and the following display pass hides or shows the size
        /// panel.
        /// </summary>
        private void m_oChBAutoSizeFrame_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;


            this.CalibrationRequired = true;
            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// The box is hidden and disabled after every update pass, so only Checked changes made
        /// outside an update pass reach this handler.
        /// </summary>
        private void m_oChBAutoBrightness_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// Rebuilds the device info list from scratch on each display pass: clear, then one row per
        /// property. The Tag keeps the raw value, boxed for numbers, while the second column shows
        /// its text.
        /// </summary>
        public void UpdateSystemProperties()
        {
            m_oLstVDeviceInfo.Items.Clear();
            
            // Device_Device converts implicitly to IDevice_NetworkProperties, so this is the same
            // device object seen through that interface.
            IDevice_NetworkProperties oNetworkProperties = m_oDevice;

            if (m_oDevice != null)
            {
                AddSystemPropertyItem(Device.Translate("CommonTitle.NetworkName", "Zugehörig zu Kamera-Netzwerk"), oNetworkProperties.NetworkName, oNetworkProperties.NetworkName, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.DeviceName", "Gerätename"), oNetworkProperties.DeviceName, oNetworkProperties.DeviceName, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.ApplicationTypeName", "Bezeichnung"), oNetworkProperties.ApplicationTypeName, oNetworkProperties.ApplicationTypeName, false);
                // Version rows use the device's formatting method for the displayed text and keep
                // the raw version value in the tag.
                AddSystemPropertyItem(Device.Translate("CommonTitle.ApplicationVersion", "Firmware"), oNetworkProperties.GetApplicationVersion(), (Object)oNetworkProperties.ApplicationVersion, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.CompanyDefinedName", "Seriennummer"), oNetworkProperties.CompanyDefinedName, oNetworkProperties.CompanyDefinedName, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.HardwareVersion", "Hardware Version"), oNetworkProperties.HardwareVersion, oNetworkProperties.HardwareVersion, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.MACAddress", "MAC-Adresse"), oNetworkProperties.DeviceNetwork_MAC_Address, oNetworkProperties.DeviceNetwork_MAC_Address, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.UniqueID", "Unique ID"), oNetworkProperties.DeviceUniqueID, oNetworkProperties.DeviceUniqueID, false);
                // Display device plugin version
                string strAssemblyVersion = System.Reflection.Assembly.GetAssembly(this.GetType()).GetName().Version.ToString();
                AddSystemPropertyItem(Device.Translate("CommonTitle.DevicePlugInVersion", "Geräte PlugIn Version"), "V " + strAssemblyVersion, null, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.RequiredPlugInVersion", "Benötigte SBO..-M PlugIn Version ab"), oNetworkProperties.GetRequiredExecutingAssemblyVersion(), oNetworkProperties.RequiredExecutingAssemblyVersion, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.IPAddressResolution", "IP-Adressvergabe"), oNetworkProperties.DeviceNetwork_AddressSettings.ToString(), oNetworkProperties.DeviceNetwork_AddressSettings, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.IPAddress", "IP-Adresse"), oNetworkProperties.DeviceNetwork_Address, oNetworkProperties.DeviceNetwork_Address, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.SubnetMask", "Netzmaske"), oNetworkProperties.DeviceNetwork_Mask, oNetworkProperties.DeviceNetwork_Mask, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.Gateway", "Gateway"), oNetworkProperties.DeviceNetwork_Gateway.ToString(), oNetworkProperties.DeviceNetwork_Gateway, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.DataPort", "Datenport"), oNetworkProperties.DeviceNetwork_DataPort.ToString(), (Object)oNetworkProperties.DeviceNetwork_DataPort, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.MessagePort", "Nachrichtenport"), oNetworkProperties.DeviceNetwork_MessagePort.ToString(),(Object) oNetworkProperties.DeviceNetwork_MessagePort, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.MulticastAddress", "Multicast Adresse"), oNetworkProperties.DeviceNetwork_Search_Address, oNetworkProperties.DeviceNetwork_Search_Address, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.MulticastPort", "Multicast port"), oNetworkProperties.DeviceNetwork_Search_Port.ToString(), (Object)oNetworkProperties.DeviceNetwork_Search_Port, false);
                AddSystemPropertyItem(Device.Translate("CommonTitle.MulticastReplyTTL", "Sichtbarkeit bei Suchanfragen"), oNetworkProperties.DeviceNetwork_Search_TTL.ToString(), (Object)oNetworkProperties.DeviceNetwork_Search_TTL, false);
            }


        }


        /// <summary>
        /// Adds one two-column row: the title as the item text and the value as its sub-item.
        /// bReadOnly only changes the text colour; every call in this class passes false.
        /// </summary>
        public void AddSystemPropertyItem(string strTitel, string strValue, Object oTag, bool bReadOnly)
        {
            // Create listview item
            ListViewItem oListViewItemInstance = new ListViewItem(strTitel);
            oListViewItemInstance.Tag = oTag;
            // With UseItemStyleForSubItems true, the value column takes the row's ForeColor as
            // well.
            oListViewItemInstance.UseItemStyleForSubItems = true;
            // Check readonly status
            if (bReadOnly == false)
            {
                // Color it as normal text
                oListViewItemInstance.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            }
            else
            {
                // Color it grayed
                oListViewItemInstance.ForeColor = Color.FromKnownColor(KnownColor.GrayText);
            }
            // Add value string as subitem
            oListViewItemInstance.SubItems.Add(strValue);

            // Add it to system properties if not null
            if (m_oLstVDeviceInfo != null)
                m_oLstVDeviceInfo.Items.Add(oListViewItemInstance);
        }

        /// <summary>
        /// Double-clicking a device info row does nothing.
        /// </summary>
        private void m_oLstVSystemProperties_DoubleClick(object sender, EventArgs e)
        {
        }
        //
        //Ende Device Info - Property Tab
        //

        private void m_oTbFrameRate_Validating(object sender, CancelEventArgs e)
        {
            // Accepts FrameRate_Min through FrameRate_Max inclusive. The limits are read at
            // validation time, so they follow the latest parameters read from the device.
            int value = 0;
            int valueold = m_oDevice_ParameterList.FrameRate;
            int valueMin = m_oDevice_ParameterList.FrameRate_Min;
            int valueMax = m_oDevice_ParameterList.FrameRate_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbFrameRate.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbFrameRate.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Commits a validated frame rate: stores it, moves the slider, marks calibration and
        /// transmits. Nothing happens when the typed value equals the stored one.
        /// </summary>
        private void m_oTbFrameRate_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbFrameRate.Text);

            // changed?
            if (value != m_oDevice_ParameterList.FrameRate)
            {
                m_oDevice_ParameterList.FrameRate = value;
                // The slider's ValueChanged runs here, because no update pass is active. It finds
                // the stored value unchanged as long as the logarithmic round trip is exact, and
                // so does not send a second time.
                m_oTrBFrameRate.Value = this.ConvertToTrackbar(m_oDevice_ParameterList.FrameRate);

                this.CalibrationRequired = true;
                this.ValidateAllAndTransmit();
            }
        }

        private void m_oTbExposureTime_Validating(object sender, CancelEventArgs e)
        {
            // Checked against ExposureTime_Min and ExposureTime_Max.
            int value = 0;
            int valueold = m_oDevice_ParameterList.ExposureTime;
            int valueMin = m_oDevice_ParameterList.ExposureTime_Min;
            int valueMax = m_oDevice_ParameterList.ExposureTime_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbExposureTime.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbExposureTime.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Unlike frame rate, the slider is not moved here; the display pass inside
        /// ValidateAllAndTransmit positions it if the send and read-back succeed.
        /// </summary>
        private void m_oTbExposureTime_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbExposureTime.Text);

            // changed?
            if (value != m_oDevice_ParameterList.ExposureTime)
            {
                m_oDevice_ParameterList.ExposureTime = value;
                this.ValidateAllAndTransmit();
            }
        }

        private void m_oTbGain_Validating(object sender, CancelEventArgs e)
        {
            // Checked against Gain_Min and Gain_Max.
            int value = 0;
            int valueold = m_oDevice_ParameterList.Gain;
            int valueMin = m_oDevice_ParameterList.Gain_Min;
            int valueMax = m_oDevice_ParameterList.Gain_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbGain.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbGain.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        private void m_oTbGain_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbGain.Text);

            // changed?
            if (value != m_oDevice_ParameterList.Gain)
            {
                m_oDevice_ParameterList.Gain = value;
                this.ValidateAllAndTransmit();
            }
        }

        private void m_oTbFrameWidth_Validating(object sender, CancelEventArgs e)
        {
            // Width is checked against FrameWidth_Min and _Max. Width and height changes mark
            // calibration as required; position changes do not.
            int value = 0;
            int valueold = m_oDevice_ParameterList.FrameWidth;
            int valueMin = m_oDevice_ParameterList.FrameWidth_Min;
            int valueMax = m_oDevice_ParameterList.FrameWidth_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbFrameWidth.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbFrameWidth.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A new width sets CalibrationRequired before transmitting.
        /// </summary>
        private void m_oTbFrameWidth_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbFrameWidth.Text);

            // changed?
            if (value != m_oDevice_ParameterList.FrameWidth)
            {
                m_oDevice_ParameterList.FrameWidth = value;

                this.CalibrationRequired = true;
                this.ValidateAllAndTransmit();
            }
        }

        private void m_oTbFrameHeight_Validating(object sender, CancelEventArgs e)
        {
            int value = 0;
            int valueold = m_oDevice_ParameterList.FrameHeight;
            int valueMin = m_oDevice_ParameterList.FrameHeight_Min;
            int valueMax = m_oDevice_ParameterList.FrameHeight_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbFrameHeight.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbFrameHeight.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        private void m_oTbFrameHeight_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbFrameHeight.Text);

            // changed?
            if (value != m_oDevice_ParameterList.FrameHeight)
            {
                m_oDevice_ParameterList.FrameHeight = value;

                this.CalibrationRequired = true;
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// Position X is checked against Position_X_Min and _Max; a change is transmitted without
        /// marking calibration.
        /// </summary>
        private void m_oTbPosition_X_Validating(object sender, CancelEventArgs e)
        {
            int value = 0;
            int valueold = m_oDevice_ParameterList.Position_X;
            int valueMin = m_oDevice_ParameterList.Position_X_Min;
            int valueMax = m_oDevice_ParameterList.Position_X_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbPosition_X.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbPosition_X.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        private void m_oTbPosition_X_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbPosition_X.Text);

            // changed?
            if (value != m_oDevice_ParameterList.Position_X)
            {
                m_oDevice_ParameterList.Position_X = value;
                this.ValidateAllAndTransmit();
            }
        }

        private void m_oTbPosition_Y_Validating(object sender, CancelEventArgs e)
        {
            int value = 0;
            int valueold = m_oDevice_ParameterList.Position_Y;
            int valueMin = m_oDevice_ParameterList.Position_Y_Min;
            int valueMax = m_oDevice_ParameterList.Position_Y_Max;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbPosition_Y.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbPosition_Y.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        private void m_oTbPosition_Y_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbPosition_Y.Text);

            // changed?
            if (value != m_oDevice_ParameterList.Position_Y)
            {
                m_oDevice_ParameterList.Position_Y = value;
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// The new index is not stored here; UpdateData(true) copies SelectedIndex into
        /// ImageQuality and marks nothing else.
        /// </summary>
        private void m_oCmBImageQuality_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.CalibrationRequired = true;
            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// Two-level check with long values. Below RecordTriggerDelay_Min or above Max_Uncertain is
        /// rejected. Between Max and Max_Uncertain is accepted, with the warning icon only in
        /// pre-trigger mode. Example: with Min 0, Max 500 and Max_Uncertain 2000, 1500 in pre mode
        /// passes with the icon, while 2500 is rejected and the old value restored.
        /// </summary>
        private void m_oTbRecordTriggerDelay_Validating(object sender, CancelEventArgs e)
        {
            long value = 0;
            long valueold = m_oDevice_ParameterList.RecordTriggerDelay;
            long valueMin = m_oDevice_ParameterList.RecordTriggerDelay_Min;
            long valueMax = m_oDevice_ParameterList.RecordTriggerDelay_Max;
            long valueMaxUncertain = m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt64(m_oTbRecordTriggerDelay.Text);
                //check the range of the value
                if (value < valueMin || value > valueMaxUncertain)
                    error = true;
                else
                    if (value > valueMax && m_oDevice_ParameterList.RecordTriggerPrePost == -1)
                    {
                        m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, Device.Translate("Device_PropertyCtrl.ParaErr2", "Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                        m_oRecordTriggerDelay_ErrorProvider.SetIconAlignment(m_oLblRecordTriggerDelay, ErrorIconAlignment.MiddleLeft);
                    }
                    else
                        m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, "");
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbRecordTriggerDelay.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A long comparison; the warning icon set in Validating is recomputed by the display pass
        /// after sending.
        /// </summary>
        private void m_oTbRecordTriggerDelay_Validated(object sender, EventArgs e)
        {
            long value = Convert.ToInt64(m_oTbRecordTriggerDelay.Text);

            // changed?
            if (value != m_oDevice_ParameterList.RecordTriggerDelay)
            {
                m_oDevice_ParameterList.RecordTriggerDelay = value;
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// Must use the same int-range test as UpdateData_Worker, or the position would be read in
        /// the wrong units. In the scaled branch the result is multiplied by 100 as a long, so
        /// position 4796 reads as 1 and is stored as 100.
        /// </summary>
        private void m_oTrBRecordTriggerDelay_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;




            long iTemp;
            if (m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < 2147483647 && m_oDevice_ParameterList.RecordTriggerDelay_Min > -2147483648)
            {
                iTemp = ConvertFromTrackbar( m_oTrBRecordTriggerDelay.Value );
                if ( iTemp != m_oDevice_ParameterList.RecordTriggerDelay )
                {
                    m_oDevice_ParameterList.RecordTriggerDelay = iTemp;
                    m_oTbRecordTriggerDelay.Text = m_oDevice_ParameterList.RecordTriggerDelay.ToString();
                    this.ValidateAllAndTransmit();
                }
            }
            else
            {
                iTemp = ConvertFromTrackbar( m_oTrBRecordTriggerDelay.Value ) * 100L;
                if ( iTemp != m_oDevice_ParameterList.RecordTriggerDelay )
                {
                    m_oDevice_ParameterList.RecordTriggerDelay = iTemp;
                    m_oTbRecordTriggerDelay.Text = m_oDevice_ParameterList.RecordTriggerDelay.ToString();
                    this.ValidateAllAndTransmit();
                }
            }

        }

        /// <summary>
        /// A change of either radio button marks calibration as required; the new side is stored by
        /// UpdateData(true) from the Post button's state.
        /// </summary>
        private void m_oRBtnRecordTriggerDelay_Pre_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.CalibrationRequired = true;
            this.ValidateAllAndTransmit();
        }

        private void m_oRBtnRecordTriggerDelay_Post_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.CalibrationRequired = true;
            this.ValidateAllAndTransmit();
        }

        private void m_oCmBRecordType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.CalibrationRequired = true; // because with several record types the position of the slider changes
            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// Same scaling choice as the trigger delay slider, tested on the RecordDuration limits.
        /// </summary>
        private void m_oTrBRecordDuration_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;


            long iTemp;
            if (m_oDevice_ParameterList.RecordDuration_Max_Uncertain < 2147483647 && m_oDevice_ParameterList.RecordDuration_Min > -2147483648)
            {
                iTemp = ConvertFromTrackbar( m_oTrBRecordDuration.Value );
                if ( iTemp != m_oDevice_ParameterList.RecordDuration )
                {
                    m_oDevice_ParameterList.RecordDuration = iTemp;
                    m_oTbRecordDuration.Text = m_oDevice_ParameterList.RecordDuration.ToString();
                    this.ValidateAllAndTransmit();
                }
            }
            else
            {
                iTemp = ConvertFromTrackbar( m_oTrBRecordDuration.Value ) * 100L;
                if ( iTemp != m_oDevice_ParameterList.RecordDuration )
                {
                    m_oDevice_ParameterList.RecordDuration = iTemp;
                    m_oTbRecordDuration.Text = m_oDevice_ParameterList.RecordDuration.ToString();
                    this.ValidateAllAndTransmit();
                }
            }
        }

        /// <summary>
        /// Same two-level check as the trigger delay box, against the RecordDuration limits, with
        /// the warning shown whichever trigger side is selected.
        /// </summary>
        private void m_oTbRecordDuration_Validating(object sender, CancelEventArgs e)
        {
            long value = 0;
            long valueold = m_oDevice_ParameterList.RecordDuration;
            long valueMin = m_oDevice_ParameterList.RecordDuration_Min;
            long valueMax = m_oDevice_ParameterList.RecordDuration_Max;
            long valueMaxUncertain = m_oDevice_ParameterList.RecordDuration_Max_Uncertain;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt64(m_oTbRecordDuration.Text);
                //check the range of the value
                if (value < valueMin || value > valueMaxUncertain)
                    error = true;
                else
                    if (value > valueMax)
                    {
                        m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, Device.Translate("Device_PropertyCtrl.ParaErr2", "Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                        m_oRecordDuration_ErrorProvider.SetIconAlignment(m_oLblRecordDuration, ErrorIconAlignment.MiddleLeft);
                    }
                    else
                        m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, "");
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbRecordDuration.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        private void m_oTbRecordDuration_Validated(object sender, EventArgs e)
        {
            long value = Convert.ToInt64(m_oTbRecordDuration.Text);

            // changed?
            if (value != m_oDevice_ParameterList.RecordDuration)
            {
                m_oDevice_ParameterList.RecordDuration = value;
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// A change of frame rate unit marks calibration as required before transmitting.
        /// </summary>
        private void m_oCmBFrameRateUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.CalibrationRequired = true;
            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// The duration type changes only which panel is visible and what is sent; it does not set
        /// the calibration flag.
        /// </summary>
        private void m_oCmBRecordDurationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.ValidateAllAndTransmit();
        }

        private void m_oCmBRecordRepeat_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// Fixed limits instead of list values: at least 1, with int.MaxValue as the upper bound,
        /// so any positive int is accepted. Empty or non-numeric text, 0 and negatives are
        /// rejected.
        /// </summary>
        private void m_oTbRecordRepeat_MaxNumRecords_Validating(object sender, CancelEventArgs e)
        {
            int value = 1;
            int valueold = m_oDevice_ParameterList.RecordRepeat_MaxNumRecords;
            int valueMin = 1;
            int valueMax = Int32.MaxValue;
            bool error = false;
            e.Cancel = false;

            //try to convert textbox to number value
            try
            {
                value = Convert.ToInt32(m_oTbRecordRepeat_MaxNumRecords.Text);
                //check the range of the value
                if (value < valueMin || value > valueMax)
                    error = true;
            }
            catch
            {   //never convertable
                error = true;
            }

            if (error)
            {
                //reset old value
                System.Windows.Forms.MessageBox.Show(this.Device.Translate("Device_PropertyCtrl.ParaErr1", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), this.Device.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_oTbRecordRepeat_MaxNumRecords.Text = valueold.ToString();
                e.Cancel = true;
            }
        }

        private void m_oTbRecordRepeat_MaxNumRecords_Validated(object sender, EventArgs e)
        {
            int value = Convert.ToInt32(m_oTbRecordRepeat_MaxNumRecords.Text);

            // changed?
            if (value != m_oDevice_ParameterList.RecordRepeat_MaxNumRecords)
            {
                m_oDevice_ParameterList.RecordRepeat_MaxNumRecords = value;
                this.ValidateAllAndTransmit();
            }
        }

        /// <summary>
        /// The light selection is stored by UpdateData(true) only while LightCtrl is non-negative.
        /// </summary>
        private void m_oCmBLightCtrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.ValidateAllAndTransmit();

        }

        /// <summary>
        /// The trigger selection is stored by UpdateData(true) as TriggerInputType, then everything
        /// is sent.
        /// </summary>
        private void m_oCmBTriggerInput_SelectedIndexChanged(object sender, EventArgs e)
        {
           if (m_bUpdatingData)
                return;

            this.ValidateAllAndTransmit();
        }

        private void m_oCmBTriggerInput_SelectedIndexChanged_2(object sender, EventArgs e)
        {
            if (m_bUpdatingData)
                return;

            this.ValidateAllAndTransmit();
        }

        /// <summary>
        /// Runs the modal calibration dialog for this device. Only a successful calibration clears
        /// CalibrationRequired. In every case the parameters are then read back and redisplayed, so
        /// the new maxima and the calibration label appear.
        /// </summary>
        private void m_oBtnCalibrate_Click(object sender, EventArgs e)
        {
            if (m_oDevice == null) return;

            Device_Calibrate_Dlg oCalibrateDlg = new Device_Calibrate_Dlg(m_oDevice);
            oCalibrateDlg.ShowDialog();
            if (oCalibrateDlg.CalibrationSuccessfull)
            {
                CalibrationRequired = false;
            }
            this.RequestParameters();
            this.UpdateData(false);
        }
    }
}
