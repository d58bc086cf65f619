/*
 * Provides a Windows Forms property panel for one camera device. A Video tab holds text boxes,
 * trackbars, combo boxes and check boxes for frame rate, image quality, recording control,
 * brightness and image area, and a Device Info tab lists network and version properties.
 * UpdateData copies values between these controls and the device's typed parameter list, in the
 * direction its flag selects, and runs that work on the UI thread. A user edit first passes a
 * range check in Validating or a guarded change handler; ValidateAllAndTransmit then saves the
 * controls, sends the list, reads it back and refreshes. The shared m_bUpdatingData flag stops
 * refreshes from triggering transmission, and CalibrationRequired marks the measured maximum
 * values as stale.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
/// <summary>
/// The control keeps no parameter values of its own. Every value it shows or edits is read from,
/// and written to, the device's typed parameter list held in m_oDevice_ParameterList.
/// </summary>
public class Device_PropertyCtrl : System.Windows.Forms.UserControl,IDevice_PropertyCtrl
    {
    /// <summary>
    /// Controls created in InitializeComponent. Frame rate, exposure, gain, record duration and
    /// trigger delay each pair a text box with a trackbar on the logarithmic scale of
    /// ConvertToTrackbar. Most inputs also have a _Limit label that UpdateData_Worker fills with
    /// the Min-Max range from the parameter list.
    /// </summary>
    private System.Windows.Forms.TabControl m_oPropertyTabCtrl;
    private System.Windows.Forms.TabPage m_oPropTab_Video;
    private System.Windows.Forms.Label m_oLblFrameRate;
    private System.Windows.Forms.TextBox m_oTbFrameRate;
    private System.Windows.Forms.Label m_oLblFrameRate_Limit;
    private System.Windows.Forms.TrackBar m_oTrBFrameRate;
    private System.Windows.Forms.ComboBox m_oCmBFrameRateUnit;
    private System.Windows.Forms.Label m_oLblImageQuality;
    private System.Windows.Forms.ComboBox m_oCmBImageQuality;
    private System.Windows.Forms.Label m_oLblRecordType;
    private System.Windows.Forms.ComboBox m_oCmBRecordType;
    private System.Windows.Forms.Label m_oLblCalibrate;
    private System.Windows.Forms.Button m_oBtnCalibrate;
    private System.Windows.Forms.Label m_oLblRecordDuration_Limit_Calibration;
    private System.Windows.Forms.Label m_oLblRecordDurationType;
    private System.Windows.Forms.ComboBox m_oCmBRecordDurationType;
    private System.Windows.Forms.Panel m_oPnlRecordDurationAll;
    private System.Windows.Forms.Label m_oLblRecordDuration;
    private System.Windows.Forms.TextBox m_oTbRecordDuration;
    private System.Windows.Forms.Label m_oLblRecordDuration_Limit;
    private System.Windows.Forms.TrackBar m_oTrBRecordDuration;
    private System.Windows.Forms.Panel m_oPnlRecordDuration;
    private System.Windows.Forms.Label m_oLblRecordTriggerDelay;
    private System.Windows.Forms.TextBox m_oTbRecordTriggerDelay;
    private System.Windows.Forms.Label m_oLblRecordTriggerDelay_Limit;
    private System.Windows.Forms.TrackBar m_oTrBRecordTriggerDelay;
    private System.Windows.Forms.RadioButton m_oRBtnRecordTriggerDelay_Pre;
    private System.Windows.Forms.RadioButton m_oRBtnRecordTriggerDelay_Post;
    private System.Windows.Forms.Label m_oLblRecordRepeat;
    private System.Windows.Forms.ComboBox m_oCmBRecordRepeat;
    private System.Windows.Forms.CheckBox m_oChBAutoBrightness;
    private System.Windows.Forms.Panel m_oPnlBrightness;
    private System.Windows.Forms.Label m_oLblExposureTime;
    private System.Windows.Forms.TextBox m_oTbExposureTime;
    private System.Windows.Forms.Label m_oLblExposureTime_Limit;
    private System.Windows.Forms.TrackBar m_oTrBExposureTime;
    private System.Windows.Forms.Label m_oLblGain;
    private System.Windows.Forms.TextBox m_oTbGain;
    private System.Windows.Forms.Label m_oLblGain_Limit;
    private System.Windows.Forms.TrackBar m_oTrBGain;
    private System.Windows.Forms.CheckBox m_oChBAutoSizeFrame;
    private System.Windows.Forms.Panel m_oPnlSizePos;
    private System.Windows.Forms.Label m_oLblFrameWidth;
    private System.Windows.Forms.TextBox m_oTbFrameWidth;
    private System.Windows.Forms.Label m_oLblFrameWidth_Limit;
    private System.Windows.Forms.Label m_oLblFrameHeight;
    private System.Windows.Forms.TextBox m_oTbFrameHeight;
    private System.Windows.Forms.Label m_oLblFrameHeight_Limit;
    private System.Windows.Forms.Label m_oLblPosition_X;
    private System.Windows.Forms.TextBox m_oTbPosition_X;
    private System.Windows.Forms.Label m_oLblPosition_X_Limit;
    private System.Windows.Forms.Label m_oLblPosition_Y;
    private System.Windows.Forms.TextBox m_oTbPosition_Y;
    private System.Windows.Forms.Label m_oLblPosition_Y_Limit;
    /// <summary>
    /// Three separate ErrorProviders are used so the duration, trigger-delay and calibration
    /// warnings can be set and cleared independently. Each one attaches its icon to a label, not to
    /// the text box.
    /// </summary>
    private System.Windows.Forms.ErrorProvider m_oRecordDuration_ErrorProvider;
    private System.Windows.Forms.ErrorProvider m_oRecordTriggerDelay_ErrorProvider;
    private System.Windows.Forms.TabPage m_oPropTab_DeviceInfo;
    private System.Windows.Forms.ListView m_oLstVDeviceInfo;
    private System.Windows.Forms.ColumnHeader m_oColTitelProperty;
    private System.Windows.Forms.ColumnHeader m_oColTitelValue;
    private System.Windows.Forms.Label m_oLblLightCtrl;
    private System.Windows.Forms.ComboBox m_oCmBLightCtrl;
    private System.Windows.Forms.Label m_oLblAutoBrightness;
    private System.Windows.Forms.ErrorProvider m_oCalibration_ErrorProvider;

		/// <summary>
		/// Disposed in Dispose only when it is not null.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set once in the constructor and cleared again by the finalizer. The language and record
		/// status subscriptions made in the constructor are attached to this device, and Dispose
		/// and the finalizer detach from the same object.
		/// </summary>
		protected Device_Device                 m_oDevice = null;
		/// <summary>
		/// Typed parameter list taken from the device. Both directions of UpdateData, the
		/// Validating handlers and the change handlers read and write it. SendAllParameter and
		/// RequestAllParameter move its contents to the device and back.
		/// </summary>
		protected Device_ParameterList          m_oDevice_ParameterList = null;
        /// <summary>
        /// Set by the handlers for frame rate, frame rate unit, image quality, record type, the
        /// pre/post buttons, automatic framing, width and height. It is cleared only after the
        /// calibration dialog reports success.
        /// </summary>
        protected bool                          m_bCalibrationRequired = false;
        /// <summary>
        /// Re-entrancy guard owned by UpdateData_Worker. It is true while that method writes
        /// control values, and each change handler returns at once while it is set.
        /// </summary>
        protected bool                          m_bUpdatingData = false;

		/// <summary>
		/// Stored and returned through DisplayStyle; nothing in this control reads it to change
		/// what is shown.
		/// </summary>
		protected int                           m_iDisplay_Style = 0;

		//********************************************************************************

		//////////////////////////////////////////
		// Contructor / Destructor /
		// Init
		//////////////////////////////////////////
		public Device_PropertyCtrl(Device_Device oDevice)
			{
            // Every member dereferences m_oDevice, so a null device is rejected immediately.
            if (oDevice == null)
                    throw new System.ArgumentNullException("Device oDevice", "Device_PropertyCtrl(): Contructor was called with null reference");

			// The device reference is stored first, because the next line and every later member
			// read from it.
			m_oDevice = oDevice;
            // The parameter list must be set before InitializeComponent, because designer-wired
            // handlers and UpdateData read it.
            m_oDevice_ParameterList = m_oDevice.Device_Parameters_Typed;

			// Creates the controls and wires their Validating, Validated and change handlers.
			// Those handlers use m_oDevice_ParameterList, which is why that list is assigned
			// above.
			InitializeComponent();

            // Request Help Support
            m_oDevice.AddHelpSupport(this);

            // Translation Support
            m_oDevice.Translation_Host.LanguageChanged      += this.OnLanguageChanged;

            // Record status events set Enabled, or trigger a full refresh when the argument is
            // null; see OnRecordStatusChanged. This subscription is removed again in Dispose and
            // in the finalizer.
            m_oDevice.RecordStatusChanged                   += this.OnRecordStatusChanged;

            // Translate already refreshes the controls through DisplayUpdateControls. The explicit
            // UpdateData follows it.
            Translate();
            // Loads the parameter list into the controls a second time after Translate. It does
            // not request anything from the device; that happens later in OnLoad through
            // RequestAllParameter.
            UpdateData(false);
			}
			//----------------------------------------------------------------------------

        ~Device_PropertyCtrl()
            {
            // Unsubscribes from the device events so the device no longer calls into this control.
            // This only runs once the finalizer runs.
            if (m_oDevice != null)
                {
                // The translation host is checked for null before unsubscribing, because it may
                // already be gone when the finalizer runs.
                if (m_oDevice.Translation_Host != null)
                    m_oDevice.Translation_Host.LanguageChanged    -= this.OnLanguageChanged;
                m_oDevice.RecordStatusChanged -=this.OnRecordStatusChanged;
                };
            // Clearing the reference makes Device return null afterwards, and Translate then does
            // nothing.
            m_oDevice = null;
            }

		//////////////////////////////////////////
		//	Functions
		//////////////////////////////////////////

		//////////////////////////////////////////
		// Windows Forms Designer
		//////////////////////////////////////////

		/// <summary>
		/// Die einzelnen verwendeten Resourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
			{
			// Only an explicit disposal unhooks the device events here; the finalizer unhooks them
			// on its own path. After this, the device no longer calls OnLanguageChanged or
			// OnRecordStatusChanged on this control.
			if( disposing )
				{
				// A null device skips the unhooking, so Dispose still completes if the finalizer
				// cleared the reference earlier.
				if (m_oDevice != null)
					{
					if (m_oDevice.Translation_Host != null)
						m_oDevice.Translation_Host.LanguageChanged    -= this.OnLanguageChanged;
					m_oDevice.RecordStatusChanged -= this.OnRecordStatusChanged;
					}
				// components stays null unless something is added to it, so the check prevents a
				// NullReferenceException.
				if ( components != null )
					components.Dispose();
				}
			// base.Dispose runs for both disposing and finalizing calls, after this control's own
			// cleanup.
			base.Dispose( disposing );
			}

		/// <summary>
		/// UserControl für Windows Forms-Designerunterstützung:
		/// Der Inhalt der Prozedur wird verändert.
		/// </summary>
		private void InitializeComponent()
			{
            this.m_oPropTab_Video = new System.Windows.Forms.TabPage();
            this.m_oLblAutoBrightness = new System.Windows.Forms.Label();
            this.m_oPnlRecordDurationAll = new System.Windows.Forms.Panel();
            this.m_oPnlRecordDuration = new System.Windows.Forms.Panel();
            this.m_oTbRecordDuration = new System.Windows.Forms.TextBox();
            this.m_oTrBRecordDuration = new System.Windows.Forms.TrackBar();
            this.m_oLblRecordDuration_Limit = new System.Windows.Forms.Label();
            this.m_oLblRecordDuration = new System.Windows.Forms.Label();
            this.m_oLblRecordDurationType = new System.Windows.Forms.Label();
            this.m_oCmBRecordDurationType = new System.Windows.Forms.ComboBox();
            this.m_oLblRecordDuration_Limit_Calibration = new System.Windows.Forms.Label();
            this.m_oBtnCalibrate = new System.Windows.Forms.Button();
            this.m_oRBtnRecordTriggerDelay_Pre = new System.Windows.Forms.RadioButton();
            this.m_oPnlSizePos = new System.Windows.Forms.Panel();
            this.m_oLblPosition_Y = new System.Windows.Forms.Label();
            this.m_oTbPosition_X = new System.Windows.Forms.TextBox();
            this.m_oTbPosition_Y = new System.Windows.Forms.TextBox();
            this.m_oLblFrameWidth = new System.Windows.Forms.Label();
            this.m_oLblFrameWidth_Limit = new System.Windows.Forms.Label();
            this.m_oLblFrameHeight_Limit = new System.Windows.Forms.Label();
            this.m_oLblPosition_X_Limit = new System.Windows.Forms.Label();
            this.m_oLblPosition_Y_Limit = new System.Windows.Forms.Label();
            this.m_oLblPosition_X = new System.Windows.Forms.Label();
            this.m_oTbFrameWidth = new System.Windows.Forms.TextBox();
            this.m_oTbFrameHeight = new System.Windows.Forms.TextBox();
            this.m_oLblFrameHeight = new System.Windows.Forms.Label();
            this.m_oPnlBrightness = new System.Windows.Forms.Panel();
            this.m_oCmBLightCtrl = new System.Windows.Forms.ComboBox();
            this.m_oLblLightCtrl = new System.Windows.Forms.Label();
            this.m_oTbExposureTime = new System.Windows.Forms.TextBox();
            this.m_oLblExposureTime_Limit = new System.Windows.Forms.Label();
            this.m_oTrBExposureTime = new System.Windows.Forms.TrackBar();
            this.m_oLblExposureTime = new System.Windows.Forms.Label();
            this.m_oLblGain_Limit = new System.Windows.Forms.Label();
            this.m_oLblGain = new System.Windows.Forms.Label();
            this.m_oTbGain = new System.Windows.Forms.TextBox();
            this.m_oTrBGain = new System.Windows.Forms.TrackBar();
            this.m_oChBAutoSizeFrame = new System.Windows.Forms.CheckBox();
            this.m_oTrBFrameRate = new System.Windows.Forms.TrackBar();
            this.m_oLblFrameRate_Limit = new System.Windows.Forms.Label();
            this.m_oLblFrameRate = new System.Windows.Forms.Label();
            this.m_oTbFrameRate = new System.Windows.Forms.TextBox();
            this.m_oChBAutoBrightness = new System.Windows.Forms.CheckBox();
            this.m_oTbRecordTriggerDelay = new System.Windows.Forms.TextBox();
            this.m_oLblRecordTriggerDelay = new System.Windows.Forms.Label();
            this.m_oCmBImageQuality = new System.Windows.Forms.ComboBox();
            this.m_oLblImageQuality = new System.Windows.Forms.Label();
            this.m_oRBtnRecordTriggerDelay_Post = new System.Windows.Forms.RadioButton();
            this.m_oLblRecordTriggerDelay_Limit = new System.Windows.Forms.Label();
            this.m_oTrBRecordTriggerDelay = new System.Windows.Forms.TrackBar();
            this.m_oCmBFrameRateUnit = new System.Windows.Forms.ComboBox();
            this.m_oLblRecordType = new System.Windows.Forms.Label();
            this.m_oCmBRecordType = new System.Windows.Forms.ComboBox();
            this.m_oLblRecordRepeat = new System.Windows.Forms.Label();
            this.m_oCmBRecordRepeat = new System.Windows.Forms.ComboBox();
            this.m_oLblCalibrate = new System.Windows.Forms.Label();
            this.m_oPropTab_DeviceInfo = new System.Windows.Forms.TabPage();
            this.m_oLstVDeviceInfo = new System.Windows.Forms.ListView();
            this.m_oColTitelProperty = new System.Windows.Forms.ColumnHeader();
            this.m_oColTitelValue = new System.Windows.Forms.ColumnHeader();
            this.m_oPropertyTabCtrl = new System.Windows.Forms.TabControl();
            this.m_oRecordDuration_ErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.m_oRecordTriggerDelay_ErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.m_oCalibration_ErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.m_oPropTab_Video.SuspendLayout();
            this.m_oPnlRecordDurationAll.SuspendLayout();
            this.m_oPnlRecordDuration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordDuration)).BeginInit();
            this.m_oPnlSizePos.SuspendLayout();
            this.m_oPnlBrightness.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBExposureTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBGain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBFrameRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordTriggerDelay)).BeginInit();
            this.m_oPropTab_DeviceInfo.SuspendLayout();
            this.m_oPropertyTabCtrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oPropTab_Video
            // 
            this.m_oPropTab_Video.AutoScroll = true;
            this.m_oPropTab_Video.Controls.Add(this.m_oLblAutoBrightness);
            this.m_oPropTab_Video.Controls.Add(this.m_oPnlRecordDurationAll);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblRecordDuration_Limit_Calibration);
            this.m_oPropTab_Video.Controls.Add(this.m_oBtnCalibrate);
            this.m_oPropTab_Video.Controls.Add(this.m_oRBtnRecordTriggerDelay_Pre);
            this.m_oPropTab_Video.Controls.Add(this.m_oPnlSizePos);
            this.m_oPropTab_Video.Controls.Add(this.m_oPnlBrightness);
            this.m_oPropTab_Video.Controls.Add(this.m_oChBAutoSizeFrame);
            this.m_oPropTab_Video.Controls.Add(this.m_oTrBFrameRate);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblFrameRate_Limit);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblFrameRate);
            this.m_oPropTab_Video.Controls.Add(this.m_oTbFrameRate);
            this.m_oPropTab_Video.Controls.Add(this.m_oChBAutoBrightness);
            this.m_oPropTab_Video.Controls.Add(this.m_oTbRecordTriggerDelay);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblRecordTriggerDelay);
            this.m_oPropTab_Video.Controls.Add(this.m_oCmBImageQuality);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblImageQuality);
            this.m_oPropTab_Video.Controls.Add(this.m_oRBtnRecordTriggerDelay_Post);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblRecordTriggerDelay_Limit);
            this.m_oPropTab_Video.Controls.Add(this.m_oTrBRecordTriggerDelay);
            this.m_oPropTab_Video.Controls.Add(this.m_oCmBFrameRateUnit);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblRecordType);
            this.m_oPropTab_Video.Controls.Add(this.m_oCmBRecordType);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblRecordRepeat);
            this.m_oPropTab_Video.Controls.Add(this.m_oCmBRecordRepeat);
            this.m_oPropTab_Video.Controls.Add(this.m_oLblCalibrate);
            this.m_oPropTab_Video.Location = new System.Drawing.Point(4, 22);
            this.m_oPropTab_Video.Name = "m_oPropTab_Video";
            this.m_oPropTab_Video.Size = new System.Drawing.Size(430, 556);
            this.m_oPropTab_Video.TabIndex = 0;
            this.m_oPropTab_Video.Text = "Video";
            // 
            // m_oLblAutoBrightness
            // 
            this.m_oLblAutoBrightness.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblAutoBrightness.Location = new System.Drawing.Point(8, 320);
            this.m_oLblAutoBrightness.Name = "m_oLblAutoBrightness";
            this.m_oLblAutoBrightness.Size = new System.Drawing.Size(160, 21);
            this.m_oLblAutoBrightness.TabIndex = 21;
            this.m_oLblAutoBrightness.Text = "Helligkeitssteuerung";
            this.m_oLblAutoBrightness.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPnlRecordDurationAll
            // 
            this.m_oPnlRecordDurationAll.Controls.Add(this.m_oPnlRecordDuration);
            this.m_oPnlRecordDurationAll.Controls.Add(this.m_oLblRecordDurationType);
            this.m_oPnlRecordDurationAll.Controls.Add(this.m_oCmBRecordDurationType);
            this.m_oPnlRecordDurationAll.Location = new System.Drawing.Point(8, 168);
            this.m_oPnlRecordDurationAll.Name = "m_oPnlRecordDurationAll";
            this.m_oPnlRecordDurationAll.Size = new System.Drawing.Size(408, 48);
            this.m_oPnlRecordDurationAll.TabIndex = 12;
            // 
            // m_oPnlRecordDuration
            // 
            this.m_oPnlRecordDuration.Controls.Add(this.m_oTbRecordDuration);
            this.m_oPnlRecordDuration.Controls.Add(this.m_oTrBRecordDuration);
            this.m_oPnlRecordDuration.Controls.Add(this.m_oLblRecordDuration_Limit);
            this.m_oPnlRecordDuration.Controls.Add(this.m_oLblRecordDuration);
            this.m_oPnlRecordDuration.Location = new System.Drawing.Point(0, 24);
            this.m_oPnlRecordDuration.Name = "m_oPnlRecordDuration";
            this.m_oPnlRecordDuration.Size = new System.Drawing.Size(416, 24);
            this.m_oPnlRecordDuration.TabIndex = 40;
            // 
            // m_oTbRecordDuration
            // 
            this.m_oTbRecordDuration.Location = new System.Drawing.Point(160, 2);
            this.m_oTbRecordDuration.Name = "m_oTbRecordDuration";
            this.m_oTbRecordDuration.Size = new System.Drawing.Size(72, 20);
            this.m_oTbRecordDuration.TabIndex = 1;
            this.m_oTbRecordDuration.Text = "";
            this.m_oTbRecordDuration.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbRecordDuration_Validating);
            this.m_oTbRecordDuration.Validated += new System.EventHandler(this.m_oTbRecordDuration_Validated);
            // 
            // m_oTrBRecordDuration
            // 
            this.m_oTrBRecordDuration.AutoSize = false;
            this.m_oTrBRecordDuration.Location = new System.Drawing.Point(312, 0);
            this.m_oTrBRecordDuration.Name = "m_oTrBRecordDuration";
            this.m_oTrBRecordDuration.Size = new System.Drawing.Size(96, 24);
            this.m_oTrBRecordDuration.TabIndex = 3;
            this.m_oTrBRecordDuration.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBRecordDuration.ValueChanged += new System.EventHandler(this.m_oTrBRecordDuration_ValueChanged);
            // 
            // m_oLblRecordDuration_Limit
            // 
            this.m_oLblRecordDuration_Limit.Location = new System.Drawing.Point(238, 2);
            this.m_oLblRecordDuration_Limit.Name = "m_oLblRecordDuration_Limit";
            this.m_oLblRecordDuration_Limit.Size = new System.Drawing.Size(76, 20);
            this.m_oLblRecordDuration_Limit.TabIndex = 2;
            this.m_oLblRecordDuration_Limit.Text = "2s";
            this.m_oLblRecordDuration_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblRecordDuration
            // 
            this.m_oLblRecordDuration.Location = new System.Drawing.Point(16, 2);
            this.m_oLblRecordDuration.Name = "m_oLblRecordDuration";
            this.m_oLblRecordDuration.Size = new System.Drawing.Size(137, 20);
            this.m_oLblRecordDuration.TabIndex = 0;
            this.m_oLblRecordDuration.Text = "Dauer";
            this.m_oLblRecordDuration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblRecordDurationType
            // 
            this.m_oLblRecordDurationType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblRecordDurationType.Location = new System.Drawing.Point(16, 0);
            this.m_oLblRecordDurationType.Name = "m_oLblRecordDurationType";
            this.m_oLblRecordDurationType.Size = new System.Drawing.Size(144, 21);
            this.m_oLblRecordDurationType.TabIndex = 0;
            this.m_oLblRecordDurationType.Text = "Aufnahmedauer";
            this.m_oLblRecordDurationType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oCmBRecordDurationType
            // 
            this.m_oCmBRecordDurationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBRecordDurationType.Items.AddRange(new object[] {
                                                                          "Maximale Länge",
                                                                          "Festgelegte Länge"});
            this.m_oCmBRecordDurationType.Location = new System.Drawing.Point(160, 0);
            this.m_oCmBRecordDurationType.Name = "m_oCmBRecordDurationType";
            this.m_oCmBRecordDurationType.Size = new System.Drawing.Size(248, 21);
            this.m_oCmBRecordDurationType.TabIndex = 1;
            this.m_oCmBRecordDurationType.SelectedIndexChanged += new System.EventHandler(this.m_oCmBRecordDurationType_SelectedIndexChanged);
            // 
            // m_oLblRecordDuration_Limit_Calibration
            // 
            this.m_oLblRecordDuration_Limit_Calibration.Location = new System.Drawing.Point(264, 136);
            this.m_oLblRecordDuration_Limit_Calibration.Name = "m_oLblRecordDuration_Limit_Calibration";
            this.m_oLblRecordDuration_Limit_Calibration.Size = new System.Drawing.Size(120, 24);
            this.m_oLblRecordDuration_Limit_Calibration.TabIndex = 11;
            this.m_oLblRecordDuration_Limit_Calibration.Text = "Maximum: ca. 2s";
            this.m_oLblRecordDuration_Limit_Calibration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oBtnCalibrate
            // 
            this.m_oBtnCalibrate.Location = new System.Drawing.Point(168, 136);
            this.m_oBtnCalibrate.Name = "m_oBtnCalibrate";
            this.m_oBtnCalibrate.Size = new System.Drawing.Size(88, 24);
            this.m_oBtnCalibrate.TabIndex = 10;
            this.m_oBtnCalibrate.Text = "Ermitteln...";
            this.m_oBtnCalibrate.Click += new System.EventHandler(this.m_oBtnCalibrate_Click);
            // 
            // m_oRBtnRecordTriggerDelay_Pre
            // 
            this.m_oRBtnRecordTriggerDelay_Pre.Location = new System.Drawing.Point(168, 264);
            this.m_oRBtnRecordTriggerDelay_Pre.Name = "m_oRBtnRecordTriggerDelay_Pre";
            this.m_oRBtnRecordTriggerDelay_Pre.Size = new System.Drawing.Size(224, 16);
            this.m_oRBtnRecordTriggerDelay_Pre.TabIndex = 18;
            this.m_oRBtnRecordTriggerDelay_Pre.Text = "vor Signal   (an Eingang E1, E2)";
            this.m_oRBtnRecordTriggerDelay_Pre.CheckedChanged += new System.EventHandler(this.m_oRBtnRecordTriggerDelay_Pre_CheckedChanged);
            // 
            // m_oPnlSizePos
            // 
            this.m_oPnlSizePos.Controls.Add(this.m_oLblPosition_Y);
            this.m_oPnlSizePos.Controls.Add(this.m_oTbPosition_X);
            this.m_oPnlSizePos.Controls.Add(this.m_oTbPosition_Y);
            this.m_oPnlSizePos.Controls.Add(this.m_oLblFrameWidth);
            this.m_oPnlSizePos.Controls.Add(this.m_oLblFrameWidth_Limit);
            this.m_oPnlSizePos.Controls.Add(this.m_oLblFrameHeight_Limit);
            this.m_oPnlSizePos.Controls.Add(this.m_oLblPosition_X_Limit);
            this.m_oPnlSizePos.Controls.Add(this.m_oLblPosition_Y_Limit);
            this.m_oPnlSizePos.Controls.Add(this.m_oLblPosition_X);
            this.m_oPnlSizePos.Controls.Add(this.m_oTbFrameWidth);
            this.m_oPnlSizePos.Controls.Add(this.m_oTbFrameHeight);
            this.m_oPnlSizePos.Controls.Add(this.m_oLblFrameHeight);
            this.m_oPnlSizePos.Location = new System.Drawing.Point(16, 448);
            this.m_oPnlSizePos.Name = "m_oPnlSizePos";
            this.m_oPnlSizePos.Size = new System.Drawing.Size(400, 104);
            this.m_oPnlSizePos.TabIndex = 25;
            // 
            // m_oLblPosition_Y
            // 
            this.m_oLblPosition_Y.Location = new System.Drawing.Point(8, 80);
            this.m_oLblPosition_Y.Name = "m_oLblPosition_Y";
            this.m_oLblPosition_Y.Size = new System.Drawing.Size(144, 20);
            this.m_oLblPosition_Y.TabIndex = 9;
            this.m_oLblPosition_Y.Text = "Position Y";
            this.m_oLblPosition_Y.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbPosition_X
            // 
            this.m_oTbPosition_X.Location = new System.Drawing.Point(152, 56);
            this.m_oTbPosition_X.Name = "m_oTbPosition_X";
            this.m_oTbPosition_X.Size = new System.Drawing.Size(72, 20);
            this.m_oTbPosition_X.TabIndex = 7;
            this.m_oTbPosition_X.Text = "0";
            this.m_oTbPosition_X.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbPosition_X_Validating);
            this.m_oTbPosition_X.Validated += new System.EventHandler(this.m_oTbPosition_X_Validated);
            // 
            // m_oTbPosition_Y
            // 
            this.m_oTbPosition_Y.Location = new System.Drawing.Point(152, 80);
            this.m_oTbPosition_Y.Name = "m_oTbPosition_Y";
            this.m_oTbPosition_Y.Size = new System.Drawing.Size(72, 20);
            this.m_oTbPosition_Y.TabIndex = 10;
            this.m_oTbPosition_Y.Text = "0";
            this.m_oTbPosition_Y.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbPosition_Y_Validating);
            this.m_oTbPosition_Y.Validated += new System.EventHandler(this.m_oTbPosition_Y_Validated);
            // 
            // m_oLblFrameWidth
            // 
            this.m_oLblFrameWidth.Location = new System.Drawing.Point(8, 8);
            this.m_oLblFrameWidth.Name = "m_oLblFrameWidth";
            this.m_oLblFrameWidth.Size = new System.Drawing.Size(144, 20);
            this.m_oLblFrameWidth.TabIndex = 0;
            this.m_oLblFrameWidth.Text = "Breite";
            this.m_oLblFrameWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblFrameWidth_Limit
            // 
            this.m_oLblFrameWidth_Limit.Location = new System.Drawing.Point(224, 8);
            this.m_oLblFrameWidth_Limit.Name = "m_oLblFrameWidth_Limit";
            this.m_oLblFrameWidth_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblFrameWidth_Limit.TabIndex = 2;
            this.m_oLblFrameWidth_Limit.Text = "2 - 640";
            this.m_oLblFrameWidth_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblFrameHeight_Limit
            // 
            this.m_oLblFrameHeight_Limit.Location = new System.Drawing.Point(224, 32);
            this.m_oLblFrameHeight_Limit.Name = "m_oLblFrameHeight_Limit";
            this.m_oLblFrameHeight_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblFrameHeight_Limit.TabIndex = 5;
            this.m_oLblFrameHeight_Limit.Text = "3 - 480";
            this.m_oLblFrameHeight_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblPosition_X_Limit
            // 
            this.m_oLblPosition_X_Limit.Location = new System.Drawing.Point(224, 56);
            this.m_oLblPosition_X_Limit.Name = "m_oLblPosition_X_Limit";
            this.m_oLblPosition_X_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblPosition_X_Limit.TabIndex = 8;
            this.m_oLblPosition_X_Limit.Text = "0 - 640";
            this.m_oLblPosition_X_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblPosition_Y_Limit
            // 
            this.m_oLblPosition_Y_Limit.Location = new System.Drawing.Point(224, 80);
            this.m_oLblPosition_Y_Limit.Name = "m_oLblPosition_Y_Limit";
            this.m_oLblPosition_Y_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblPosition_Y_Limit.TabIndex = 11;
            this.m_oLblPosition_Y_Limit.Text = "0 - 480";
            this.m_oLblPosition_Y_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblPosition_X
            // 
            this.m_oLblPosition_X.Location = new System.Drawing.Point(8, 56);
            this.m_oLblPosition_X.Name = "m_oLblPosition_X";
            this.m_oLblPosition_X.Size = new System.Drawing.Size(144, 20);
            this.m_oLblPosition_X.TabIndex = 6;
            this.m_oLblPosition_X.Text = "Position X";
            this.m_oLblPosition_X.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbFrameWidth
            // 
            this.m_oTbFrameWidth.Location = new System.Drawing.Point(152, 8);
            this.m_oTbFrameWidth.Name = "m_oTbFrameWidth";
            this.m_oTbFrameWidth.Size = new System.Drawing.Size(72, 20);
            this.m_oTbFrameWidth.TabIndex = 1;
            this.m_oTbFrameWidth.Text = "";
            this.m_oTbFrameWidth.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbFrameWidth_Validating);
            this.m_oTbFrameWidth.Validated += new System.EventHandler(this.m_oTbFrameWidth_Validated);
            // 
            // m_oTbFrameHeight
            // 
            this.m_oTbFrameHeight.Location = new System.Drawing.Point(152, 32);
            this.m_oTbFrameHeight.Name = "m_oTbFrameHeight";
            this.m_oTbFrameHeight.Size = new System.Drawing.Size(72, 20);
            this.m_oTbFrameHeight.TabIndex = 4;
            this.m_oTbFrameHeight.Text = "";
            this.m_oTbFrameHeight.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbFrameHeight_Validating);
            this.m_oTbFrameHeight.Validated += new System.EventHandler(this.m_oTbFrameHeight_Validated);
            // 
            // m_oLblFrameHeight
            // 
            this.m_oLblFrameHeight.Location = new System.Drawing.Point(8, 32);
            this.m_oLblFrameHeight.Name = "m_oLblFrameHeight";
            this.m_oLblFrameHeight.Size = new System.Drawing.Size(144, 20);
            this.m_oLblFrameHeight.TabIndex = 3;
            this.m_oLblFrameHeight.Text = "Höhe";
            this.m_oLblFrameHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPnlBrightness
            // 
            this.m_oPnlBrightness.Controls.Add(this.m_oCmBLightCtrl);
            this.m_oPnlBrightness.Controls.Add(this.m_oLblLightCtrl);
            this.m_oPnlBrightness.Controls.Add(this.m_oTbExposureTime);
            this.m_oPnlBrightness.Controls.Add(this.m_oLblExposureTime_Limit);
            this.m_oPnlBrightness.Controls.Add(this.m_oTrBExposureTime);
            this.m_oPnlBrightness.Controls.Add(this.m_oLblExposureTime);
            this.m_oPnlBrightness.Controls.Add(this.m_oLblGain_Limit);
            this.m_oPnlBrightness.Controls.Add(this.m_oLblGain);
            this.m_oPnlBrightness.Controls.Add(this.m_oTbGain);
            this.m_oPnlBrightness.Controls.Add(this.m_oTrBGain);
            this.m_oPnlBrightness.Location = new System.Drawing.Point(16, 336);
            this.m_oPnlBrightness.Name = "m_oPnlBrightness";
            this.m_oPnlBrightness.Size = new System.Drawing.Size(400, 80);
            this.m_oPnlBrightness.TabIndex = 23;
            // 
            // m_oCmBLightCtrl
            // 
            this.m_oCmBLightCtrl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBLightCtrl.Items.AddRange(new object[] {
                                                                  "immer ein",
                                                                  "immer aus"});
            this.m_oCmBLightCtrl.Location = new System.Drawing.Point(152, 56);
            this.m_oCmBLightCtrl.Name = "m_oCmBLightCtrl";
            this.m_oCmBLightCtrl.Size = new System.Drawing.Size(248, 21);
            this.m_oCmBLightCtrl.TabIndex = 9;
            this.m_oCmBLightCtrl.SelectedIndexChanged += new System.EventHandler(this.m_oCmBLightCtrl_SelectedIndexChanged);
            // 
            // m_oLblLightCtrl
            // 
            this.m_oLblLightCtrl.Location = new System.Drawing.Point(8, 56);
            this.m_oLblLightCtrl.Name = "m_oLblLightCtrl";
            this.m_oLblLightCtrl.Size = new System.Drawing.Size(144, 20);
            this.m_oLblLightCtrl.TabIndex = 8;
            this.m_oLblLightCtrl.Text = "Interne Beleuchtung";
            this.m_oLblLightCtrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbExposureTime
            // 
            this.m_oTbExposureTime.Location = new System.Drawing.Point(152, 8);
            this.m_oTbExposureTime.Name = "m_oTbExposureTime";
            this.m_oTbExposureTime.Size = new System.Drawing.Size(72, 20);
            this.m_oTbExposureTime.TabIndex = 1;
            this.m_oTbExposureTime.Text = "";
            this.m_oTbExposureTime.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbExposureTime_Validating);
            this.m_oTbExposureTime.Validated += new System.EventHandler(this.m_oTbExposureTime_Validated);
            // 
            // m_oLblExposureTime_Limit
            // 
            this.m_oLblExposureTime_Limit.Location = new System.Drawing.Point(224, 0);
            this.m_oLblExposureTime_Limit.Name = "m_oLblExposureTime_Limit";
            this.m_oLblExposureTime_Limit.Size = new System.Drawing.Size(80, 32);
            this.m_oLblExposureTime_Limit.TabIndex = 2;
            this.m_oLblExposureTime_Limit.Text = "33 - 8265us";
            this.m_oLblExposureTime_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTrBExposureTime
            // 
            this.m_oTrBExposureTime.AutoSize = false;
            this.m_oTrBExposureTime.Location = new System.Drawing.Point(304, 8);
            this.m_oTrBExposureTime.Name = "m_oTrBExposureTime";
            this.m_oTrBExposureTime.Size = new System.Drawing.Size(96, 24);
            this.m_oTrBExposureTime.TabIndex = 3;
            this.m_oTrBExposureTime.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBExposureTime.ValueChanged += new System.EventHandler(this.m_oTrBExposureTime_ValueChanged);
            // 
            // m_oLblExposureTime
            // 
            this.m_oLblExposureTime.Location = new System.Drawing.Point(8, 8);
            this.m_oLblExposureTime.Name = "m_oLblExposureTime";
            this.m_oLblExposureTime.Size = new System.Drawing.Size(144, 20);
            this.m_oLblExposureTime.TabIndex = 0;
            this.m_oLblExposureTime.Text = "Belichtungszeit";
            this.m_oLblExposureTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblGain_Limit
            // 
            this.m_oLblGain_Limit.Location = new System.Drawing.Point(224, 32);
            this.m_oLblGain_Limit.Name = "m_oLblGain_Limit";
            this.m_oLblGain_Limit.Size = new System.Drawing.Size(80, 20);
            this.m_oLblGain_Limit.TabIndex = 6;
            this.m_oLblGain_Limit.Text = "1 - 11";
            this.m_oLblGain_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblGain
            // 
            this.m_oLblGain.Location = new System.Drawing.Point(8, 32);
            this.m_oLblGain.Name = "m_oLblGain";
            this.m_oLblGain.Size = new System.Drawing.Size(144, 20);
            this.m_oLblGain.TabIndex = 4;
            this.m_oLblGain.Text = "Verstärkung";
            this.m_oLblGain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbGain
            // 
            this.m_oTbGain.Location = new System.Drawing.Point(152, 32);
            this.m_oTbGain.Name = "m_oTbGain";
            this.m_oTbGain.Size = new System.Drawing.Size(72, 20);
            this.m_oTbGain.TabIndex = 5;
            this.m_oTbGain.Text = "";
            this.m_oTbGain.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbGain_Validating);
            this.m_oTbGain.Validated += new System.EventHandler(this.m_oTbGain_Validated);
            // 
            // m_oTrBGain
            // 
            this.m_oTrBGain.AutoSize = false;
            this.m_oTrBGain.Location = new System.Drawing.Point(304, 32);
            this.m_oTrBGain.Name = "m_oTrBGain";
            this.m_oTrBGain.Size = new System.Drawing.Size(96, 24);
            this.m_oTrBGain.TabIndex = 7;
            this.m_oTrBGain.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBGain.ValueChanged += new System.EventHandler(this.m_oTrBGain_ValueChanged);
            // 
            // m_oChBAutoSizeFrame
            // 
            this.m_oChBAutoSizeFrame.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oChBAutoSizeFrame.Location = new System.Drawing.Point(8, 424);
            this.m_oChBAutoSizeFrame.Name = "m_oChBAutoSizeFrame";
            this.m_oChBAutoSizeFrame.Size = new System.Drawing.Size(376, 24);
            this.m_oChBAutoSizeFrame.TabIndex = 24;
            this.m_oChBAutoSizeFrame.Text = "Automatische Anpassung des Bildausschnitts";
            this.m_oChBAutoSizeFrame.CheckedChanged += new System.EventHandler(this.m_oChBAutoSizeFrame_CheckedChanged);
            // 
            // m_oTrBFrameRate
            // 
            this.m_oTrBFrameRate.AutoSize = false;
            this.m_oTrBFrameRate.Location = new System.Drawing.Point(160, 40);
            this.m_oTrBFrameRate.Name = "m_oTrBFrameRate";
            this.m_oTrBFrameRate.Size = new System.Drawing.Size(264, 24);
            this.m_oTrBFrameRate.TabIndex = 4;
            this.m_oTrBFrameRate.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBFrameRate.ValueChanged += new System.EventHandler(this.m_oTrBFrameRate_ValueChanged);
            this.m_oTrBFrameRate.Scroll += new System.EventHandler(this.m_oTrBFrameRate_Scroll);
            // 
            // m_oLblFrameRate_Limit
            // 
            this.m_oLblFrameRate_Limit.Location = new System.Drawing.Point(240, 16);
            this.m_oLblFrameRate_Limit.Name = "m_oLblFrameRate_Limit";
            this.m_oLblFrameRate_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblFrameRate_Limit.TabIndex = 2;
            this.m_oLblFrameRate_Limit.Text = "1-400";
            this.m_oLblFrameRate_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblFrameRate
            // 
            this.m_oLblFrameRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblFrameRate.Location = new System.Drawing.Point(8, 16);
            this.m_oLblFrameRate.Name = "m_oLblFrameRate";
            this.m_oLblFrameRate.Size = new System.Drawing.Size(160, 20);
            this.m_oLblFrameRate.TabIndex = 0;
            this.m_oLblFrameRate.Text = "Bildrate";
            this.m_oLblFrameRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbFrameRate
            // 
            this.m_oTbFrameRate.Location = new System.Drawing.Point(168, 16);
            this.m_oTbFrameRate.Name = "m_oTbFrameRate";
            this.m_oTbFrameRate.Size = new System.Drawing.Size(72, 20);
            this.m_oTbFrameRate.TabIndex = 1;
            this.m_oTbFrameRate.Text = "";
            this.m_oTbFrameRate.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbFrameRate_Validating);
            this.m_oTbFrameRate.Validated += new System.EventHandler(this.m_oTbFrameRate_Validated);
            // 
            // m_oChBAutoBrightness
            // 
            this.m_oChBAutoBrightness.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oChBAutoBrightness.Location = new System.Drawing.Point(168, 312);
            this.m_oChBAutoBrightness.Name = "m_oChBAutoBrightness";
            this.m_oChBAutoBrightness.Size = new System.Drawing.Size(248, 24);
            this.m_oChBAutoBrightness.TabIndex = 22;
            this.m_oChBAutoBrightness.Text = "Automatische Helligkeitssteuerung";
            this.m_oChBAutoBrightness.CheckedChanged += new System.EventHandler(this.m_oChBAutoBrightness_CheckedChanged);
            // 
            // m_oTbRecordTriggerDelay
            // 
            this.m_oTbRecordTriggerDelay.Location = new System.Drawing.Point(168, 224);
            this.m_oTbRecordTriggerDelay.Name = "m_oTbRecordTriggerDelay";
            this.m_oTbRecordTriggerDelay.Size = new System.Drawing.Size(72, 20);
            this.m_oTbRecordTriggerDelay.TabIndex = 14;
            this.m_oTbRecordTriggerDelay.Text = "0";
            this.m_oTbRecordTriggerDelay.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbRecordTriggerDelay_Validating);
            this.m_oTbRecordTriggerDelay.Validated += new System.EventHandler(this.m_oTbRecordTriggerDelay_Validated);
            // 
            // m_oLblRecordTriggerDelay
            // 
            this.m_oLblRecordTriggerDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblRecordTriggerDelay.Location = new System.Drawing.Point(24, 224);
            this.m_oLblRecordTriggerDelay.Name = "m_oLblRecordTriggerDelay";
            this.m_oLblRecordTriggerDelay.Size = new System.Drawing.Size(144, 20);
            this.m_oLblRecordTriggerDelay.TabIndex = 13;
            this.m_oLblRecordTriggerDelay.Text = "Zeitversatz";
            this.m_oLblRecordTriggerDelay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oCmBImageQuality
            // 
            this.m_oCmBImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBImageQuality.Items.AddRange(new object[] {
                                                                    "Sehr hoch",
                                                                    "Hoch",
                                                                    "Mittel",
                                                                    "Niedrig"});
            this.m_oCmBImageQuality.Location = new System.Drawing.Point(168, 72);
            this.m_oCmBImageQuality.Name = "m_oCmBImageQuality";
            this.m_oCmBImageQuality.Size = new System.Drawing.Size(248, 21);
            this.m_oCmBImageQuality.TabIndex = 6;
            this.m_oCmBImageQuality.SelectedIndexChanged += new System.EventHandler(this.m_oCmBImageQuality_SelectedIndexChanged);
            // 
            // m_oLblImageQuality
            // 
            this.m_oLblImageQuality.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblImageQuality.Location = new System.Drawing.Point(8, 72);
            this.m_oLblImageQuality.Name = "m_oLblImageQuality";
            this.m_oLblImageQuality.Size = new System.Drawing.Size(160, 21);
            this.m_oLblImageQuality.TabIndex = 5;
            this.m_oLblImageQuality.Text = "Bildqualität";
            this.m_oLblImageQuality.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oRBtnRecordTriggerDelay_Post
            // 
            this.m_oRBtnRecordTriggerDelay_Post.Location = new System.Drawing.Point(168, 248);
            this.m_oRBtnRecordTriggerDelay_Post.Name = "m_oRBtnRecordTriggerDelay_Post";
            this.m_oRBtnRecordTriggerDelay_Post.Size = new System.Drawing.Size(224, 16);
            this.m_oRBtnRecordTriggerDelay_Post.TabIndex = 17;
            this.m_oRBtnRecordTriggerDelay_Post.Text = "nach Signal (an Eingang E1, E2)";
            this.m_oRBtnRecordTriggerDelay_Post.CheckedChanged += new System.EventHandler(this.m_oRBtnRecordTriggerDelay_Post_CheckedChanged);
            // 
            // m_oLblRecordTriggerDelay_Limit
            // 
            this.m_oLblRecordTriggerDelay_Limit.Location = new System.Drawing.Point(240, 224);
            this.m_oLblRecordTriggerDelay_Limit.Name = "m_oLblRecordTriggerDelay_Limit";
            this.m_oLblRecordTriggerDelay_Limit.Size = new System.Drawing.Size(80, 20);
            this.m_oLblRecordTriggerDelay_Limit.TabIndex = 15;
            this.m_oLblRecordTriggerDelay_Limit.Text = "1 ms";
            this.m_oLblRecordTriggerDelay_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTrBRecordTriggerDelay
            // 
            this.m_oTrBRecordTriggerDelay.AutoSize = false;
            this.m_oTrBRecordTriggerDelay.Location = new System.Drawing.Point(320, 224);
            this.m_oTrBRecordTriggerDelay.Name = "m_oTrBRecordTriggerDelay";
            this.m_oTrBRecordTriggerDelay.Size = new System.Drawing.Size(96, 24);
            this.m_oTrBRecordTriggerDelay.TabIndex = 16;
            this.m_oTrBRecordTriggerDelay.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBRecordTriggerDelay.ValueChanged += new System.EventHandler(this.m_oTrBRecordTriggerDelay_ValueChanged);
            // 
            // m_oCmBFrameRateUnit
            // 
            this.m_oCmBFrameRateUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBFrameRateUnit.Items.AddRange(new object[] {
                                                                     "pro Sekunde",
                                                                     "pro Minute",
                                                                     "pro Stunde",
                                                                     "pro Tag",
                                                                     "pro Woche",
                                                                     "pro Monat",
                                                                     "pro Jahr"});
            this.m_oCmBFrameRateUnit.Location = new System.Drawing.Point(312, 16);
            this.m_oCmBFrameRateUnit.Name = "m_oCmBFrameRateUnit";
            this.m_oCmBFrameRateUnit.Size = new System.Drawing.Size(104, 21);
            this.m_oCmBFrameRateUnit.TabIndex = 3;
            this.m_oCmBFrameRateUnit.SelectedIndexChanged += new System.EventHandler(this.m_oCmBFrameRateUnit_SelectedIndexChanged);
            // 
            // m_oLblRecordType
            // 
            this.m_oLblRecordType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblRecordType.Location = new System.Drawing.Point(8, 104);
            this.m_oLblRecordType.Name = "m_oLblRecordType";
            this.m_oLblRecordType.Size = new System.Drawing.Size(160, 21);
            this.m_oLblRecordType.TabIndex = 7;
            this.m_oLblRecordType.Text = "Aufnahmesteuerung";
            this.m_oLblRecordType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oCmBRecordType
            // 
            this.m_oCmBRecordType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBRecordType.Items.AddRange(new object[] {
                                                                  "Starte Aufnahme bei Signal",
                                                                  "Stoppe Aufnahme bei Signal",
                                                                  "Ein Bild"});
            this.m_oCmBRecordType.Location = new System.Drawing.Point(168, 104);
            this.m_oCmBRecordType.Name = "m_oCmBRecordType";
            this.m_oCmBRecordType.Size = new System.Drawing.Size(248, 21);
            this.m_oCmBRecordType.TabIndex = 8;
            this.m_oCmBRecordType.SelectedIndexChanged += new System.EventHandler(this.m_oCmBRecordType_SelectedIndexChanged);
            // 
            // m_oLblRecordRepeat
            // 
            this.m_oLblRecordRepeat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblRecordRepeat.Location = new System.Drawing.Point(24, 288);
            this.m_oLblRecordRepeat.Name = "m_oLblRecordRepeat";
            this.m_oLblRecordRepeat.Size = new System.Drawing.Size(144, 21);
            this.m_oLblRecordRepeat.TabIndex = 19;
            this.m_oLblRecordRepeat.Text = "Mehrfachaufnahme";
            this.m_oLblRecordRepeat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oCmBRecordRepeat
            // 
            this.m_oCmBRecordRepeat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBRecordRepeat.Items.AddRange(new object[] {
                                                                    "Nein",
                                                                    "Ja, Abbruch wenn Speicher voll",
                                                                    "Ja, Aufnahme überschreiben"});
            this.m_oCmBRecordRepeat.Location = new System.Drawing.Point(168, 288);
            this.m_oCmBRecordRepeat.Name = "m_oCmBRecordRepeat";
            this.m_oCmBRecordRepeat.Size = new System.Drawing.Size(224, 21);
            this.m_oCmBRecordRepeat.TabIndex = 20;
            this.m_oCmBRecordRepeat.SelectedIndexChanged += new System.EventHandler(this.m_oCmBRecordRepeat_SelectedIndexChanged);
            // 
            // m_oLblCalibrate
            // 
            this.m_oLblCalibrate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblCalibrate.Location = new System.Drawing.Point(24, 136);
            this.m_oLblCalibrate.Name = "m_oLblCalibrate";
            this.m_oLblCalibrate.Size = new System.Drawing.Size(144, 24);
            this.m_oLblCalibrate.TabIndex = 9;
            this.m_oLblCalibrate.Text = "Maximalwerte";
            this.m_oLblCalibrate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPropTab_DeviceInfo
            // 
            this.m_oPropTab_DeviceInfo.Controls.Add(this.m_oLstVDeviceInfo);
            this.m_oPropTab_DeviceInfo.Location = new System.Drawing.Point(4, 22);
            this.m_oPropTab_DeviceInfo.Name = "m_oPropTab_DeviceInfo";
            this.m_oPropTab_DeviceInfo.Size = new System.Drawing.Size(430, 556);
            this.m_oPropTab_DeviceInfo.TabIndex = 2;
            this.m_oPropTab_DeviceInfo.Text = "Geräte Info";
            // 
            // m_oLstVDeviceInfo
            // 
            this.m_oLstVDeviceInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                                this.m_oColTitelProperty,
                                                                                                this.m_oColTitelValue});
            this.m_oLstVDeviceInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLstVDeviceInfo.FullRowSelect = true;
            this.m_oLstVDeviceInfo.GridLines = true;
            this.m_oLstVDeviceInfo.Location = new System.Drawing.Point(0, 0);
            this.m_oLstVDeviceInfo.MultiSelect = false;
            this.m_oLstVDeviceInfo.Name = "m_oLstVDeviceInfo";
            this.m_oLstVDeviceInfo.Size = new System.Drawing.Size(430, 556);
            this.m_oLstVDeviceInfo.TabIndex = 0;
            this.m_oLstVDeviceInfo.View = System.Windows.Forms.View.Details;
            this.m_oLstVDeviceInfo.DoubleClick += new System.EventHandler(this.m_oLstVSystemProperties_DoubleClick);
            // 
            // m_oColTitelProperty
            // 
            this.m_oColTitelProperty.Text = "Eigenschaft";
            this.m_oColTitelProperty.Width = 180;
            // 
            // m_oColTitelValue
            // 
            this.m_oColTitelValue.Text = "Wert";
            this.m_oColTitelValue.Width = 200;
            // 
            // m_oPropertyTabCtrl
            // 
            this.m_oPropertyTabCtrl.Controls.Add(this.m_oPropTab_Video);
            this.m_oPropertyTabCtrl.Controls.Add(this.m_oPropTab_DeviceInfo);
            this.m_oPropertyTabCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPropertyTabCtrl.ItemSize = new System.Drawing.Size(42, 18);
            this.m_oPropertyTabCtrl.Location = new System.Drawing.Point(5, 5);
            this.m_oPropertyTabCtrl.Name = "m_oPropertyTabCtrl";
            this.m_oPropertyTabCtrl.SelectedIndex = 0;
            this.m_oPropertyTabCtrl.Size = new System.Drawing.Size(438, 582);
            this.m_oPropertyTabCtrl.TabIndex = 0;
            // 
            // m_oRecordDuration_ErrorProvider
            // 
            this.m_oRecordDuration_ErrorProvider.ContainerControl = this;
            // 
            // m_oRecordTriggerDelay_ErrorProvider
            // 
            this.m_oRecordTriggerDelay_ErrorProvider.ContainerControl = this;
            // 
            // m_oCalibration_ErrorProvider
            // 
            this.m_oCalibration_ErrorProvider.ContainerControl = this;
            // 
            // Device_PropertyCtrl
            // 
            this.Controls.Add(this.m_oPropertyTabCtrl);
            this.DockPadding.All = 5;
            this.Name = "Device_PropertyCtrl";
            this.Size = new System.Drawing.Size(448, 592);
            this.m_oPropTab_Video.ResumeLayout(false);
            this.m_oPnlRecordDurationAll.ResumeLayout(false);
            this.m_oPnlRecordDuration.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordDuration)).EndInit();
            this.m_oPnlSizePos.ResumeLayout(false);
            this.m_oPnlBrightness.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBExposureTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBFrameRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordTriggerDelay)).EndInit();
            this.m_oPropTab_DeviceInfo.ResumeLayout(false);
            this.m_oPropertyTabCtrl.ResumeLayout(false);
            this.ResumeLayout(false);

			}
		//----------------------------------------------------------------------------



	    //////////////////////////////////////////
	    // Translation_Support_Handler
	    //////////////////////////////////////////
	    public virtual void OnLanguageChanged(object sender,EventArgs e)
		    {
			// Raised by the device's translation host when the language changes. Translate
			// rebuilds every text and combo item list and then refreshes the values through
			// DisplayUpdateControls.
			Translate();
		    }
	    //----------------------------------------------------------------------------

	    protected void Translate()
		    {
		    // Device is the IDevice view of m_oDevice. Without a device nothing is translated and
		    // the texts set in InitializeComponent remain. Each Device.Translate call passes a key
		    // and a German text as its second argument.
		    if (Device != null)
			    {
			    // Control
                    // Tab Video
                m_oPropTab_Video.Text                    = Device.Translate("Device_PropertyCtrl.m_oPropTab_Video"                    ,"Video");
                    // Framerate
                m_oLblFrameRate.Text                     = Device.Translate("Device_PropertyCtrl.m_oLblFrameRate"                     ,"Bildrate");
                // Clearing the items drops the current selection. DisplayUpdateControls at the end
                // of Translate selects the indices again from the parameter list.
                m_oCmBFrameRateUnit.Items.Clear();
                // The unit list is built in index order 0 to 6. The selected index is stored as
                // FrameRateUnit, so it is the position in this list, not the text, that reaches
                // the device.
                m_oCmBFrameRateUnit.Items.Add(   Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item0"        ,"pro Sekunde"));
                m_oCmBFrameRateUnit.Items.Add(   Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item1"        ,"pro Minute"));
                m_oCmBFrameRateUnit.Items.Add(   Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item2"        ,"pro Stunde"));
                m_oCmBFrameRateUnit.Items.Add(   Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item3"        ,"pro Tag"));
                m_oCmBFrameRateUnit.Items.Add(   Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item4"        ,"pro Woche"));
                // Items 5 and 6 read "30 days" and "365 days" here, while the list from
                // InitializeComponent says month and year. The index sent to the device is the
                // same either way.
                m_oCmBFrameRateUnit.Items.Add(   Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item5"        ,"pro 30 Tage"));
                m_oCmBFrameRateUnit.Items.Add(   Device.Translate("Device_PropertyCtrl.m_oCmBFrameRateUnit.Item6"        ,"pro 365 Tage"));
                    // Image Quality
                m_oLblImageQuality.Text                  = Device.Translate("Device_PropertyCtrl.m_oLblImageQuality"                  ,"Bildqualität");
                m_oCmBImageQuality.Items.Clear();
                // Items are added from Item3 down to Item0, so index 0 is "Niedrig". The index
                // goes straight into ImageQuality, so this order defines the values sent, not the
                // designer's order.
                m_oCmBImageQuality.Items.Add(    Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item3"             ,"Niedrig"));
                m_oCmBImageQuality.Items.Add(    Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item2"             ,"Mittel"));
                m_oCmBImageQuality.Items.Add(    Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item1"             ,"Hoch"));
                m_oCmBImageQuality.Items.Add(    Device.Translate("Device_PropertyCtrl.m_oCmBImageQuality.Item0"             ,"Sehr hoch"));
                    // Record Type/Duration
                m_oLblRecordType.Text                    = Device.Translate("Device_PropertyCtrl.m_oLblRecordType"                    ,"Aufnahmesteuerung");
                // Record type indices are 0 for start on signal, 1 for stop on signal and 2 for a
                // single image. UpdateData_Worker tests for 2 to hide the duration panels, so this
                // order must not change.
                m_oCmBRecordType.Items.Clear();
                m_oCmBRecordType.Items.Add(      Device.Translate("Device_PropertyCtrl.m_oCmBRecordType.Item0"            ,"Starte Aufnahme bei Signal"));
                m_oCmBRecordType.Items.Add(      Device.Translate("Device_PropertyCtrl.m_oCmBRecordType.Item1"            ,"Stoppe Aufnahme bei Signal"));
                m_oCmBRecordType.Items.Add(      Device.Translate("Device_PropertyCtrl.m_oCmBRecordType.Item2"            ,"Ein Bild"));
                    // Calibration
                m_oLblCalibrate.Text                     = Device.Translate("Device_PropertyCtrl.m_oLblCalibrate"                     ,"Maximalwerte [ms]");
                // The button text comes from the _Start key, and no other code in this control
                // changes it.
                m_oBtnCalibrate.Text                     = Device.Translate("Device_PropertyCtrl.m_oBtnCalibrate_Start"               ,"Ermitteln...");
                    // RecordDuration
                m_oLblRecordDurationType.Text            = Device.Translate("Device_PropertyCtrl.m_oLblRecordDurationType"            ,"Aufnahmedauer");
                // Duration type index 0 is maximum length and 1 is fixed length. UpdateData_Worker
                // shows the duration input panel only for index 1.
                m_oCmBRecordDurationType.Items.Clear();
                m_oCmBRecordDurationType.Items.Add(      Device.Translate("Device_PropertyCtrl.m_oCmBRecordDurationType.Item0"   ,"Maximale Länge"));
                m_oCmBRecordDurationType.Items.Add(      Device.Translate("Device_PropertyCtrl.m_oCmBRecordDurationType.Item1"   ,"Festgelegte Länge"));
                // The label texts here add units in brackets: ms for duration and delay, µs for
                // exposure and pixels for size and position. The text boxes take plain integers in
                // those units.
                m_oLblRecordDuration.Text                = Device.Translate("Device_PropertyCtrl.m_oLblRecordDuration"                ,"Dauer [ms]");
                    // Record Trigger Delay
                m_oLblRecordTriggerDelay.Text            = Device.Translate("Device_PropertyCtrl.m_oLblRecordTriggerDelay"            ,"Zeitversatz [ms]");
                // The radio button texts only change the display. The state is stored as
                // RecordTriggerPrePost, 1 for post and -1 for pre.
                m_oRBtnRecordTriggerDelay_Pre.Text       = Device.Translate("Device_PropertyCtrl.m_oRBtnRecordTriggerDelay_Pre"       ,"vor Signal   (an Eingang E1, E2)");
                m_oRBtnRecordTriggerDelay_Post.Text      = Device.Translate("Device_PropertyCtrl.m_oRBtnRecordTriggerDelay_Post"      ,"nach Signal (an Eingang E1, E2)");
                    // Record Repeat
                m_oLblRecordRepeat.Text                  = Device.Translate("Device_PropertyCtrl.m_oLblRecordRepeat"                  ,"Mehrfachaufnahme");
                // Repeat indices are 0 for no repeat, 1 to stop when memory is full and 2 to
                // overwrite. The combo is disabled on every refresh, so it only shows the device's
                // value.
                m_oCmBRecordRepeat.Items.Clear();
                m_oCmBRecordRepeat.Items.Add(    Device.Translate("Device_PropertyCtrl.m_oCmBRecordRepeat.Item0"             ,"Nein"));
                m_oCmBRecordRepeat.Items.Add(    Device.Translate("Device_PropertyCtrl.m_oCmBRecordRepeat.Item1"             ,"Ja, Abbruch wenn Speicher voll"));
                m_oCmBRecordRepeat.Items.Add(    Device.Translate("Device_PropertyCtrl.m_oCmBRecordRepeat.Item2"             ,"Ja, Aufnahme überschreiben"));
                    // DeviceParameter / Brightness
                m_oLblAutoBrightness.Text                = Device.Translate("Device_PropertyCtrl.m_oLblBrightness"                    ,"Helligkeitssteuerung");
                // The auto-brightness check box is translated, but UpdateData_Worker always hides
                // and disables it.
                m_oChBAutoBrightness.Text                = Device.Translate("Device_PropertyCtrl.m_oChBAutoBrightness"                ,"Automatische Helligkeitssteuerung");
                m_oLblExposureTime.Text                  = Device.Translate("Device_PropertyCtrl.m_oLblExposureTime"                  ,"Belichtungszeit [µs]");
                m_oLblGain.Text                          = Device.Translate("Device_PropertyCtrl.m_oLblGain"                          ,"Verstärkung");
                m_oLblLightCtrl.Text                     = Device.Translate("Device_PropertyCtrl.m_oLblLightCtrl"                     ,"Interne Beleuchtung");
                m_oCmBLightCtrl.Items.Clear();
                // Index 0 is "immer aus" and index 1 is "immer ein". This is the reverse of the
                // designer list, and the index is sent as LightCtrl.
                m_oCmBLightCtrl.Items.Add(       Device.Translate("Device_PropertyCtrl.m_oCmBLightCtrl.Item0"             ,"immer aus"));
                m_oCmBLightCtrl.Items.Add(       Device.Translate("Device_PropertyCtrl.m_oCmBLightCtrl.Item1"             ,"immer ein"));
                    // DeviceParameter / SizePos
                m_oChBAutoSizeFrame.Text                 = Device.Translate("Device_PropertyCtrl.m_oChBAutoSizeFrame"                 ,"Automatische Anpassung des Bildausschnitts");
                // These labels belong to the size and position panel, which is hidden while
                // AutoSizeFrame is true.
                m_oLblFrameWidth.Text                    = Device.Translate("Device_PropertyCtrl.m_oLblFrameWidth"                    ,"Breite [Pixel]");
                m_oLblFrameHeight.Text                   = Device.Translate("Device_PropertyCtrl.m_oLblFrameHeight"                   ,"Höhe [Pixel]");
                m_oLblPosition_X.Text                    = Device.Translate("Device_PropertyCtrl.m_oLblPosition_X"                    ,"Position X [Pixel]");
                m_oLblPosition_Y.Text                    = Device.Translate("Device_PropertyCtrl.m_oLblPosition_Y"                    ,"Position Y [Pixel]");
                    // Tab Device Info
                m_oPropTab_DeviceInfo.Text               = Device.Translate("Device_PropertyCtrl.m_oPropTab_DeviceInfo"               ,"Geräte Info");
                // The column headers title the two sub-items that AddSystemPropertyItem adds for
                // each row: the property title and its value text.
                m_oColTitelProperty.Text                 = Device.Translate("Device_PropertyCtrl.m_oColTitelProperty"                 ,"Eigenschaft");
                m_oColTitelValue.Text                    = Device.Translate("Device_PropertyCtrl.m_oColTitelValue"                    ,"Wert");
			    // Refreshes the controls and raises DisplayUpdate after the texts and item lists
			    // have been rebuilt.
			    DisplayUpdateControls();
			    }
		    }
	    //----------------------------------------------------------------------------

        //////////////////////////////////////////
        // Calibration
        //////////////////////////////////////////
        public bool CalibrationRequired
            {
            // While true, the next refresh shows a warning that the maximum values must be
            // measured again.
            get {return(m_bCalibrationRequired);}
            // The setter only stores the flag and does not refresh. Handlers set it before
            // ValidateAllAndTransmit, and the final UpdateData(false) there shows or clears the
            // calibration icon.
            set {m_bCalibrationRequired = value;}
            }


    /// <summary>
    /// Public refresh entry point used by Translate and by OnRecordStatusChanged when its argument
    /// is null. It always loads from the parameter list (false) and never saves.
    /// </summary>
    public void DisplayUpdateControls()
        {
        UpdateData(false);
        // Listeners are told after the controls have been refreshed.
        if (IDevice_PropertyCtrl_DisplayUpdate != null)
		    IDevice_PropertyCtrl_DisplayUpdate(this,null);
        }

    /// <summary>
    /// Backing delegate for the DisplayUpdate event. The explicit add and remove accessors store
    /// subscribers here so DisplayUpdateControls can invoke it directly with this control as sender
    /// and null EventArgs.
    /// </summary>
    private System.EventHandler  IDevice_PropertyCtrl_DisplayUpdate = null;
    public event System.EventHandler DisplayUpdate
        {
	    add	    {IDevice_PropertyCtrl_DisplayUpdate += value;}
	    remove  {IDevice_PropertyCtrl_DisplayUpdate -= value;}
	    }

    /// <summary>
    /// Delegate type used to pass UpdateData_Worker and its bool argument to Control.Invoke.
    /// </summary>
    protected delegate void UpdateDataInvoker(bool saveandvalidate);
	/// <summary>
	/// Entry point for both directions. True copies the controls into the parameter list, and false
	/// loads the list into the controls. It is virtual, so a derived control can replace the whole
	/// refresh.
	/// </summary>
	public virtual void UpdateData(bool saveandvalidate)
        {
		// Device events can arrive on other threads, so the worker is marshalled onto the UI
		// thread. Invoke blocks until it has finished.
		if (this.InvokeRequired)
            {
			UpdateDataInvoker updateDataInvoker = new UpdateDataInvoker(UpdateData_Worker);
			this.Invoke(updateDataInvoker,new object[] {saveandvalidate});
            }
        else
			{
			UpdateData_Worker(saveandvalidate);
			}
        }

    /// <summary>
    /// Does the work of UpdateData on the UI thread. It first sets Enabled from the record mode and
    /// online state. It then sets limit labels and trackbar ranges, copies data in the chosen
    /// direction, and finally applies the visibility rules that depend on the resulting list
    /// values.
    /// </summary>
    protected void UpdateData_Worker(bool saveandvalidate)
        {
        // Editing is only allowed while no recording mode is active (RecordMode -1) or while the
        // device is offline.
        if (m_oDevice != null)
            if (((int)m_oDevice.RecordMode == -1) || (!m_oDevice.DeviceOnline))
                this.Enabled = true;
            else
                this.Enabled = false;
            // Setting control values below fires ValueChanged, CheckedChanged and
            // SelectedIndexChanged. The handlers check this flag and return, so a refresh never
            // triggers another ValidateAllAndTransmit, and nested UpdateData calls return at once.
            if (m_bUpdatingData == true)
                return;
            // The flag is cleared again in the finally block at the end, even when an exception
            // escapes.
            m_bUpdatingData = true;
            // The try/finally ensures ResumeLayout and the flag reset always run. An exception
            // thrown by a Convert call in the save path still reaches the caller after the finally
            // block has run.
            try
            {
            // Layout is suspended while many control properties change, and resumed in the finally
            // block.
            this.SuspendLayout();
            // constraints / triggerbars
            m_oLblFrameRate_Limit.Text                      = m_oDevice_ParameterList.FrameRate_Min.ToString() + '-' + m_oDevice_ParameterList.FrameRate_Max.ToString();
            // Trackbar limits are set on the logarithmic scale. For example, a minimum of 1 gives
            // (int)(0.5 + 2000·ln 11) = 4796, and a maximum of 400 gives (int)(0.5 + 2000·ln 410)
            // = 12032. If a new Minimum is above the current Maximum, TrackBar raises Maximum to
            // match, and Value is kept inside the range.
            m_oTrBFrameRate.Minimum                         = ConvertToTrackbar(m_oDevice_ParameterList.FrameRate_Min);
            m_oTrBFrameRate.Maximum                         = ConvertToTrackbar(m_oDevice_ParameterList.FrameRate_Max);
            // Exposure uses the same pattern as the frame rate: the label shows the plain int
            // limits and the trackbar shows their logarithmic positions.
            m_oLblExposureTime_Limit.Text                   = m_oDevice_ParameterList.ExposureTime_Min.ToString() + '-' + m_oDevice_ParameterList.ExposureTime_Max.ToString();
            m_oTrBExposureTime.Minimum                      = ConvertToTrackbar(m_oDevice_ParameterList.ExposureTime_Min);
            m_oTrBExposureTime.Maximum                      = ConvertToTrackbar(m_oDevice_ParameterList.ExposureTime_Max);
            // The delay label shows Min-Max with the safe maximum, while the trackbar below
            // extends to Max_Uncertain. Values between those two bounds are accepted with a
            // warning.
            m_oLblRecordTriggerDelay_Limit.Text             = m_oDevice_ParameterList.RecordTriggerDelay_Min.ToString() + '-' + m_oDevice_ParameterList.RecordTriggerDelay_Max.ToString();
            // When the uncertain maximum or the minimum does not fit in an int, the trackbar works
            // in units of 100. Both limits are divided by 100 here, and every later Value
            // assignment and ValueChanged handler must use the same test and scale. For example, a
            // delay of 250000 becomes trackbar input 2500.
            if ((m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordTriggerDelay_Min > int.MinValue))
                {
                // In this branch both long values fit in an int, so the casts keep the exact
                // values.
                m_oTrBRecordTriggerDelay.Minimum                = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay_Min);
                m_oTrBRecordTriggerDelay.Maximum                = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain);
                }
            else
                {
                // Example: a Max_Uncertain of 5,000,000,000 becomes 50,000,000, and
                // ConvertToTrackbar gives (int)(0.5 + 2000·ln 50,000,010) = 35455. A value exactly
                // equal to int.MaxValue also takes this branch, because the test is strictly less
                // than.
                m_oTrBRecordTriggerDelay.Minimum                = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay_Min /100));
                m_oTrBRecordTriggerDelay.Maximum                = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain /100));
                }
            // Gain follows the same label and trackbar pattern as the frame rate and exposure.
            m_oLblGain_Limit.Text                           = m_oDevice_ParameterList.Gain_Min.ToString() + '-' + m_oDevice_ParameterList.Gain_Max.ToString();
            m_oTrBGain.Minimum                              = ConvertToTrackbar(m_oDevice_ParameterList.Gain_Min);
            m_oTrBGain.Maximum                              = ConvertToTrackbar(m_oDevice_ParameterList.Gain_Max);
            // Size and position have no trackbar, so only their limit labels are refreshed here.
            m_oLblFrameWidth_Limit.Text                     = m_oDevice_ParameterList.FrameWidth_Min.ToString() + '-' + m_oDevice_ParameterList.FrameWidth_Max.ToString();
            m_oLblFrameHeight_Limit.Text                    = m_oDevice_ParameterList.FrameHeight_Min.ToString() + '-' + m_oDevice_ParameterList.FrameHeight_Max.ToString();
            m_oLblPosition_X_Limit.Text                     = m_oDevice_ParameterList.Position_X_Min.ToString() + '-' + m_oDevice_ParameterList.Position_X_Max.ToString();
            m_oLblPosition_Y_Limit.Text                     = m_oDevice_ParameterList.Position_Y_Min.ToString() + '-' + m_oDevice_ParameterList.Position_Y_Max.ToString();
            // As with the delay, the label shows the safe maximum, although the text box accepts
            // values up to Max_Uncertain.
            m_oLblRecordDuration_Limit.Text                 = m_oDevice_ParameterList.RecordDuration_Min.ToString() + '-' + m_oDevice_ParameterList.RecordDuration_Max.ToString();
            // Same int-range test and divide-by-100 scaling as for the trigger delay. It must
            // match the tests in the save, load and ValueChanged paths, or the trackbar and the
            // text box disagree by a factor of 100.
            if ((m_oDevice_ParameterList.RecordDuration_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordDuration_Min > int.MinValue))
                {
                m_oTrBRecordDuration.Minimum                    = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration_Min);
                m_oTrBRecordDuration.Maximum                    = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration_Max_Uncertain);
                }
            else
                {
                m_oTrBRecordDuration.Minimum                    = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration_Min /100));
                m_oTrBRecordDuration.Maximum                    = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration_Max_Uncertain /100));
                }

            // true copies the controls into the parameter list and echoes back the list's values.
            // false copies the parameter list into the controls. The echo shows any value the
            // parameter list changed on assignment.
            if (saveandvalidate == true)
                {
                // textboxes / trackbars
                m_oDevice_ParameterList.FrameRate               = Convert.ToInt32(m_oTbFrameRate.Text);
                m_oTbFrameRate.Text                             = m_oDevice_ParameterList.FrameRate.ToString();
                // Value must lie between the Minimum and Maximum set above, otherwise TrackBar
                // throws ArgumentOutOfRangeException. Because the range comes from the same list
                // that limited the value, the position normally fits.
                m_oTrBFrameRate.Value                           = ConvertToTrackbar(m_oDevice_ParameterList.FrameRate);
                // comboboxes
                m_oDevice_ParameterList.FrameRateUnit           = m_oCmBFrameRateUnit.SelectedIndex;
                // Combo indices are stored unchanged. When nothing is selected, SelectedIndex is
                // -1, and that is what the list receives.
                m_oDevice_ParameterList.ImageQuality            = m_oCmBImageQuality.SelectedIndex;
                // Image processing is always sent as 0; this panel offers no control for it.
                m_oDevice_ParameterList.ImageProcess            = 0;
                // Record type and duration type go to the list first. The visibility rules after
                // this branch read them back to show or hide the duration panels.
                m_oDevice_ParameterList.RecordType              = m_oCmBRecordType.SelectedIndex;
                m_oDevice_ParameterList.RecordDurationType      = m_oCmBRecordDurationType.SelectedIndex;
                // Duration and delay are long values. Convert.ToInt64 throws FormatException on
                // empty or non-numeric text, and that exception leaves this method through the
                // finally block.
                m_oDevice_ParameterList.RecordDuration          = Convert.ToInt64(m_oTbRecordDuration.Text);
                m_oTbRecordDuration.Text                        = m_oDevice_ParameterList.RecordDuration.ToString();
                // This test must match the one used for the trackbar range above, so that Value
                // uses the same scale as Minimum and Maximum.
                if ((m_oDevice_ParameterList.RecordDuration_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordDuration_Min > int.MinValue))
                    m_oTrBRecordDuration.Value                      = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration);
                else
                    m_oTrBRecordDuration.Value                      = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration /100)); ;
                // The delay follows the same steps as the duration: parse, store, echo to the text
                // box, then set the trackbar with the same scaling test.
                m_oDevice_ParameterList.RecordTriggerDelay      = Convert.ToInt64(m_oTbRecordTriggerDelay.Text);
                m_oTbRecordTriggerDelay.Text                    = m_oDevice_ParameterList.RecordTriggerDelay.ToString();
                if ((m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordTriggerDelay_Min > int.MinValue))
                    m_oTrBRecordTriggerDelay.Value                  = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay);
                else
                    m_oTrBRecordTriggerDelay.Value                  = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay /100));
                // The radio buttons are reduced to 1 (post) or -1 (pre) and then written back, so
                // exactly one of them ends up checked.
                if (m_oRBtnRecordTriggerDelay_Post.Checked == true)
                    m_oDevice_ParameterList.RecordTriggerPrePost    = 1;
                else
                    m_oDevice_ParameterList.RecordTriggerPrePost    = -1;
                if (m_oDevice_ParameterList.RecordTriggerPrePost == 1)
                    {
                    m_oRBtnRecordTriggerDelay_Post.Checked      = true;
                    m_oRBtnRecordTriggerDelay_Pre.Checked       = false;
                    }
                else
                    {
                    m_oRBtnRecordTriggerDelay_Post.Checked      = false;
                    m_oRBtnRecordTriggerDelay_Pre.Checked       = true;
                    }
                // Repeat is taken from the combo even though the combo is disabled, so normally
                // the value the load path set is sent back.
                m_oDevice_ParameterList.RecordRepeat            = m_oCmBRecordRepeat.SelectedIndex;
                // AutoBrightness is stored as 1 or 0. The check box is hidden and disabled, so
                // this normally sends back the value the load path put there.
                if (m_oChBAutoBrightness.Checked == true)
                    m_oDevice_ParameterList.AutoBrightness      = 1;
                else
                    m_oDevice_ParameterList.AutoBrightness      = 0;
                // A hidden light control means the device reported no light control. -1 is stored
                // so the next refresh keeps the combo hidden.
                if (m_oCmBLightCtrl.Visible == true)
                    m_oDevice_ParameterList.LightCtrl           = m_oCmBLightCtrl.SelectedIndex;
                else
                    m_oDevice_ParameterList.LightCtrl          = -1;
                // Exposure and gain are parsed, stored and echoed like the frame rate, then their
                // trackbars are set from the list values.
                m_oDevice_ParameterList.ExposureTime            = Convert.ToInt32(m_oTbExposureTime.Text);
                m_oTbExposureTime.Text                          = m_oDevice_ParameterList.ExposureTime.ToString();
                m_oTrBExposureTime.Value                        = ConvertToTrackbar(m_oDevice_ParameterList.ExposureTime);
                m_oDevice_ParameterList.Gain                    = Convert.ToInt32(m_oTbGain.Text);
                m_oTbGain.Text                                  = m_oDevice_ParameterList.Gain.ToString();
                m_oTrBGain.Value                                = ConvertToTrackbar(m_oDevice_ParameterList.Gain);

                // The check box state is stored before the branch below tests it, so turning
                // automatic framing on also stops the size and position boxes from being read.
                m_oDevice_ParameterList.AutoSizeFrame           = m_oChBAutoSizeFrame.Checked;
                // Width, height and position are taken from the text boxes only while automatic
                // framing is off; otherwise the device's values are kept.
                if (m_oDevice_ParameterList.AutoSizeFrame == false)
                    {
                    // Each of the four values is stored and then echoed, so the text box shows
                    // whatever the list kept from the assignment.
                    m_oDevice_ParameterList.FrameWidth          = Convert.ToInt32(m_oTbFrameWidth.Text);
                    m_oTbFrameWidth.Text                        = m_oDevice_ParameterList.FrameWidth.ToString();
                    m_oDevice_ParameterList.FrameHeight         = Convert.ToInt32(m_oTbFrameHeight.Text);
                    m_oTbFrameHeight.Text                       = m_oDevice_ParameterList.FrameHeight.ToString();
                    m_oDevice_ParameterList.Position_X          = Convert.ToInt32(m_oTbPosition_X.Text);
                    m_oTbPosition_X.Text                        = m_oDevice_ParameterList.Position_X.ToString();
                    m_oDevice_ParameterList.Position_Y          = Convert.ToInt32(m_oTbPosition_Y.Text);
                    m_oTbPosition_Y.Text                        = m_oDevice_ParameterList.Position_Y.ToString();
                    };
                }
            else
                {
                // system properties on the ListView m_oLstVDeviceInfo
                UpdateSystemProperties();
                // Load path. Every control is set from the list while m_bUpdatingData is true, so
                // no change handler transmits during this refresh.
                try {
                    // video page properties
                    m_oTrBFrameRate.Value                       = ConvertToTrackbar(m_oDevice_ParameterList.FrameRate);
                    m_oTbFrameRate.Text                         = m_oDevice_ParameterList.FrameRate.ToString();
                    // SelectedIndex throws if the stored index is outside the item list. The catch
                    // below shows the message and leaves the remaining controls unset.
                    m_oCmBFrameRateUnit.SelectedIndex           = m_oDevice_ParameterList.FrameRateUnit;
                    // The image quality index follows the reversed item order built in Translate,
                    // so index 0 selects the last designer entry.
                    m_oCmBImageQuality.SelectedIndex            = m_oDevice_ParameterList.ImageQuality;
                    m_oCmBRecordType.SelectedIndex              = m_oDevice_ParameterList.RecordType;
                    m_oCmBRecordDurationType.SelectedIndex      = m_oDevice_ParameterList.RecordDurationType;
                    // The duration text shows the full long value, while the trackbar gets the
                    // scaled position under the same test as its range.
                    m_oTbRecordDuration.Text                    = m_oDevice_ParameterList.RecordDuration.ToString();
                    if ((m_oDevice_ParameterList.RecordDuration_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordDuration_Min > int.MinValue))
                        m_oTrBRecordDuration.Value                  = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordDuration);
                    else
                        m_oTrBRecordDuration.Value                  = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordDuration /100));
                    // The delay text and trackbar follow the same pattern as the duration.
                    m_oTbRecordTriggerDelay.Text                = m_oDevice_ParameterList.RecordTriggerDelay.ToString();
                    if ((m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordTriggerDelay_Min > int.MinValue))
                        m_oTrBRecordTriggerDelay.Value              = ConvertToTrackbar((int)m_oDevice_ParameterList.RecordTriggerDelay);
                    else
                        m_oTrBRecordTriggerDelay.Value              = ConvertToTrackbar((int)(m_oDevice_ParameterList.RecordTriggerDelay /100));
                    // Only 1 selects post; any other value, including 0, selects pre.
                    if (m_oDevice_ParameterList.RecordTriggerPrePost == 1)
                        {
                        m_oRBtnRecordTriggerDelay_Post.Checked  = true;
                        m_oRBtnRecordTriggerDelay_Pre.Checked   = false;
                        }
                    else
                        {
                        m_oRBtnRecordTriggerDelay_Post.Checked  = false;
                        m_oRBtnRecordTriggerDelay_Pre.Checked   = true;
                        }
                    // An index outside the three repeat items throws here and lands in the catch
                    // below, like the other combo indices.
                    m_oCmBRecordRepeat.SelectedIndex            = m_oDevice_ParameterList.RecordRepeat;
                    // Only 1 counts as checked; any other stored value leaves the hidden check box
                    // unchecked.
                    m_oChBAutoBrightness.Checked                = (m_oDevice_ParameterList.AutoBrightness == 1);
                    m_oTrBExposureTime.Value                    = ConvertToTrackbar(m_oDevice_ParameterList.ExposureTime);
                    m_oTbExposureTime.Text                      = m_oDevice_ParameterList.ExposureTime.ToString();
                    m_oTrBGain.Value                            = ConvertToTrackbar(m_oDevice_ParameterList.Gain);
                    m_oTbGain.Text                              = m_oDevice_ParameterList.Gain.ToString();
                    // A negative LightCtrl means the device has no light control, so the combo
                    // selection is left unchanged.
                    if (m_oDevice_ParameterList.LightCtrl >= 0)
                        m_oCmBLightCtrl.SelectedIndex           = m_oDevice_ParameterList.LightCtrl;
                    // This only sets the check box. The panel's visibility is decided after the
                    // try from the same list value.
                    m_oChBAutoSizeFrame.Checked                 = m_oDevice_ParameterList.AutoSizeFrame;
                    // Size and position texts are loaded even while their panel is hidden, so they
                    // are current when automatic framing is switched off.
                    m_oTbFrameWidth.Text                        = m_oDevice_ParameterList.FrameWidth.ToString();
                    m_oTbFrameHeight.Text                       = m_oDevice_ParameterList.FrameHeight.ToString();
                    m_oTbPosition_X.Text                        = m_oDevice_ParameterList.Position_X.ToString();
                    m_oTbPosition_Y.Text                        = m_oDevice_ParameterList.Position_Y.ToString();
                    // set warnings if device properties are within the range but outside the save range
                    if ((m_oDevice_ParameterList.RecordTriggerDelay > m_oDevice_ParameterList.RecordTriggerDelay_Max) && (m_oDevice_ParameterList.RecordTriggerPrePost == -1))
                        {
                        // The safe-limit warning applies to the delay only in pre-trigger mode
                        // (-1). Above Max in post mode, the else branch clears the icon.
                        m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, Device.Translate("Device_PropertyCtrl.ParaErr2","Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                        m_oRecordTriggerDelay_ErrorProvider.SetIconAlignment(m_oLblRecordTriggerDelay, ErrorIconAlignment.MiddleRight);
                        }
                    else
                        {
                        // An empty string clears the ErrorProvider icon.
                        m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, "");
                        };

                    // The duration warning depends only on Max. It is set even when the record
                    // type hides the duration panel.
                    if (m_oDevice_ParameterList.RecordDuration > m_oDevice_ParameterList.RecordDuration_Max)
                        {
                        m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, Device.Translate("Device_PropertyCtrl.ParaErr2","Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                        m_oRecordDuration_ErrorProvider.SetIconAlignment(m_oLblRecordDuration, ErrorIconAlignment.MiddleRight);
                        }
                    else
                        {
                        m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, "");
                        };

                    // warning if parameter which affect calibration have changed
                    if (CalibrationRequired == true)
                        {
                        // The calibration icon sits on the Maximalwerte label and stays until
                        // CalibrationRequired is cleared by a successful calibration.
                        m_oCalibration_ErrorProvider.SetError(m_oLblCalibrate, Device.Translate("Device_PropertyCtrl.CalibrationRequest","Es wurden Parameter geändert, die eine erneute Ermittlung der Maximalwerte erfordern."));
                        m_oCalibration_ErrorProvider.SetIconAlignment(m_oLblCalibrate, ErrorIconAlignment.MiddleRight);
                        }
                    else
                        {
                        m_oCalibration_ErrorProvider.SetError(m_oLblCalibrate, "");
                        };
                    }
                catch (Exception myErr)
                    {
                    // Any load failure, for example a combo index outside its item list, is shown
                    // in a message box. The visibility rules after the catch still run.
                    MessageBox.Show(myErr.Message);
                    }
                }

            // static controls
            m_oChBAutoBrightness.Visible                    = false;
            // Together with the line above, the auto-brightness check box is hidden and disabled
            // on every refresh, whatever AutoBrightness holds, so its value only round-trips
            // between the load and save paths.
            m_oChBAutoBrightness.Enabled                    = false;
            // Record type 2 is the third entry, a single image; it has no duration, so both
            // duration panels are hidden.
            if (m_oDevice_ParameterList.RecordType == 2)
                {
                // Hiding the outer panel also hides the inner duration panel; the inner one is
                // hidden as well so its state is consistent when the outer panel is shown again.
                m_oPnlRecordDurationAll.Hide();
                m_oPnlRecordDuration.Hide();
                }
            else
                {
                // The outer panel with the duration type combo is shown for the start and stop
                // record types. The inner input depends on the duration type below.
                m_oPnlRecordDurationAll.Show();
                // The duration input is shown only for duration type 1, a fixed length; type 0
                // records the maximum length.
                if (m_oDevice_ParameterList.RecordDurationType == 1)
                    m_oPnlRecordDuration.Show();
                else
                    m_oPnlRecordDuration.Hide();
                };
            // A negative LightCtrl hides both the combo and its label. The save path tests the
            // combo's Visible property to decide whether to store -1.
            if (m_oDevice_ParameterList.LightCtrl < 0)
                {
                m_oCmBLightCtrl.Hide();
                m_oLblLightCtrl.Hide();
                }
            else
                {
                m_oCmBLightCtrl.Show();
                m_oLblLightCtrl.Show();
                };
            // Automatic framing hides the size and position panel, and the save path also skips
            // those text boxes in that case.
            if (m_oDevice_ParameterList.AutoSizeFrame == true)
                m_oPnlSizePos.Hide();
            else
                m_oPnlSizePos.Show();
                       
            // Device dependent Controls
            if (m_oDevice.DeviceOnline == true)
                {
                // Calibration needs a connected device, so the button and the measured maximum are
                // available only while the device is online.
                m_oBtnCalibrate.Enabled = true;
                m_oLblRecordDuration_Limit_Calibration.Visible  = true;
                // Shows the measured maximum record duration in milliseconds, as reported by the
                // device's record status.
                m_oLblRecordDuration_Limit_Calibration.Text     = m_oDevice.RecordStatus_RecordDuration_Max.TotalMilliseconds.ToString();
                }
            else
                {
                m_oBtnCalibrate.Enabled = false;
                m_oLblRecordDuration_Limit_Calibration.Visible  = false;
                }

            // The repeat and frame rate unit combos are always shown read-only.
            m_oCmBRecordRepeat.Enabled = false; ;
            m_oCmBFrameRateUnit.Enabled = false;
            }
            finally
            {
            // Runs on every exit, including exceptions from the save path. Clearing the flag
            // re-arms the change handlers for user input.
            this.ResumeLayout();
            m_bUpdatingData = false;
            }
        }
    //----------------------------------------------------------------------------
		




    // updates the trackbar with a better resolution around the important values
    private int ConvertToTrackbar(int iValue)
        {
        // Values below -9 would make the logarithm's argument zero or negative, so they all map to
        // position 0.
        if (iValue < -9)
            return(0);
        // Maps v to round(2000·ln(v + 10)). The +10 keeps 0 valid: 0 gives (int)(0.5 + 2000·ln 10)
        // = 4605, and 100 gives (int)(0.5 + 2000·ln 110) = 9401. Small values get many positions
        // each, and large values share them.
        return ((int)(0.5 + (2000 * Math.Log(iValue + 10))));
        }
    //----------------------------------------------------------------------------

    private int ConvertFromTrackbar(int iValue)
        {
        // Inverse of ConvertToTrackbar: round(exp(p / 2000)) minus 10. For example, 9401 gives
        // exp(4.7005) ≈ 110.0, so 110 - 10 = 100. Above about 1990, one trackbar step covers more
        // than one device value, so not every value can be reached by dragging.
        return ((int)(0.5 + (Math.Exp(((double)iValue)/2000))) -10);
        }
    //----------------------------------------------------------------------------

	//////////////////////////////////////////
    // RecordStatus
    //////////////////////////////////////////
    private delegate void RecordStatusChangedInvoker(object sender, DeviceRecordStatusEventArgs e);
	/// <summary>
	/// Handler for the device's RecordStatusChanged event. It may be raised on another thread,
	/// which is why it checks InvokeRequired first.
	/// </summary>
	private void OnRecordStatusChanged(object sender, DeviceRecordStatusEventArgs e)
        {
        if (this.InvokeRequired)
            {
            // Invoke runs this same method with the same arguments on the UI thread. The return
            // stops the body from also running on the calling thread.
            this.Invoke(new RecordStatusChangedInvoker(OnRecordStatusChanged), new object[] {sender, e});
            return;
            }
        // A null argument means a general change, so the whole panel is refreshed. Otherwise only
        // the enabled state follows the record mode and status.
        if (e == null)
            DisplayUpdateControls();
        else
            {
            // Editing stays possible while no recording mode is active or the record status is
            // still Init.
            if (((int)e.RecordMode == -1) || (e.RecordStatus == eDevice_RecordStatus.Initialized))
                this.Enabled = true;
            else
                this.Enabled = false;
            }
        }



    //////////////////////////////////////////
    // implementation of IDevice_PropertyCtrl
    //////////////////////////////////////////
    public IDevice Device
        {
        // Returns the device given to the constructor as IDevice. After the finalizer clears
        // m_oDevice it returns null, which Translate checks.
        get	{return(m_oDevice);}
        }
    //----------------------------------------------------------------------------

	public int DisplayStyle
		{
		// Only stores and returns the value; it has no effect on how this control is drawn.
		get{return(m_iDisplay_Style);}
        set{m_iDisplay_Style=value;}
    	}
	
    //----------------------------------------------------------------------------

    public void OnDisplayRecordData(object sender,DisplayDataEventArgs e)
        {
        }
    //----------------------------------------------------------------------------

    public void OnDisplayLiveData(object sender,DisplayDataEventArgs e)
        {
        }
    //----------------------------------------------------------------------------

    public double DisplayPreferredAspectRatio
        {   
        // Preferred display ratio 640/480 = 1.333.
        get{return(640.0/480.0);}
        }
    //----------------------------------------------------------------------------
   
    public bool IsUsed()
        {
        // Always reports the panel as in use.
        return (true);
        }
    //----------------------------------------------------------------------------
   
    public void LoadPreferences(string strFamilyPath)
        {
        }
    //----------------------------------------------------------------------------

    public void SavePreferences(string strFamilyPath)
        {
        }
    //----------------------------------------------------------------------------
 
    public object InterfaceFunction(int iFunctionIndex,Object oFunctionData)
        {
        // No interface functions are implemented here; every index returns null, whatever the
        // data.
        return(null);
        }
    //----------------------------------------------------------------------------
    private System.EventHandler IDevice_PropertyCtrl_SelectedIndexChanged = null;
    /// <summary>
    /// The add and remove accessors keep subscribers in the private delegate declared above, as for
    /// DisplayUpdate.
    /// </summary>
    public event System.EventHandler SelectedIndexChanged
        {
	    add	    {IDevice_PropertyCtrl_SelectedIndexChanged += value;}
	    remove  {IDevice_PropertyCtrl_SelectedIndexChanged -= value;}
        }
    //----------------------------------------------------------------------------
    private System.EventHandler IDevice_PropertyCtrl_TabPageSelected = null;
    public event System.EventHandler TabPageSelected
        {
	    add	    {IDevice_PropertyCtrl_TabPageSelected += value;}
	    remove  {IDevice_PropertyCtrl_TabPageSelected -= value;}
        }
    //----------------------------------------------------------------------------
    private System.EventHandler IDevice_PropertyCtrl_TabPageDeSelected = null;
    public event System.EventHandler TabPageDeSelected
        {
	    add	    {IDevice_PropertyCtrl_TabPageDeSelected += value;}
	    remove  {IDevice_PropertyCtrl_TabPageDeSelected -= value;}
        }
    //----------------------------------------------------------------------------
    private System.EventHandler IDevice_PropertyCtrl_EventHandler = null;
    public event System.EventHandler Device_PropertyCtrl_EventHandler
        {
	    add	    {IDevice_PropertyCtrl_EventHandler += value;}
	    remove  {IDevice_PropertyCtrl_EventHandler -= value;}
        }
    //----------------------------------------------------------------------------

    //////////////////////////////////////////
    // COM-COmmands
    //////////////////////////////////////////
    private void RequestAllRefresh()
        {
        // Reads the parameters from the device, then loads them into the controls. The refresh
        // runs even if the request failed, showing whatever the list currently holds.
        RequestParameters();
        UpdateData(false);
        }
    //----------------------------------------------------------------------------

    private void ValidateAllAndTransmit()
        {
        // Saves the controls into the parameter list, sends them, reads back what the device
        // accepted, then saves and sends a second time using the read-back state. Each step runs
        // only if the previous send or request returned true. The final UpdateData(false) shows
        // the device's values.
        UpdateData(true);
        if (SendParameters())
            if (RequestParameters())
                {
                UpdateData(false);
                UpdateData(true);
                if (SendParameters())
                    if (RequestParameters())
                        UpdateData(false);
                };
        }
    //----------------------------------------------------------------------------

    private bool SendParameters()
        {
        // A thrown exception is reported to the user and turned into false, so callers only need
        // to check the return value.
        try
            {
            // The result of SendAllParameter is passed through. A false return shows no message
            // here; only an exception does.
            return(m_oDevice_ParameterList.SendAllParameter());
            }
        catch {MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr4","Gerät hat Parameter nicht angenommen.\r\nVerbindung prüfen, gegebenenfalls\r\n- Netzwerk Offline gehen,\r\n- Geräte neu starten und danach wieder\r\n- Online gehen"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);};
        // Reached only after the catch, so an exception always yields false.
        return(false);
        }
    //----------------------------------------------------------------------------

    private bool RequestParameters()
        {
        // A thrown exception is reported to the user and turned into false, so callers only need
        // to check the return value.
        try 
            {
            // Same pattern as SendParameters: the request result is passed through, and an
            // exception becomes a message box and false.
            return(m_oDevice_ParameterList.RequestAllParameter());
            }
        catch
            {MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr5","Gerät hat auf Parameter-Anfrage nicht geantwortet.\r\nVerbindung prüfen, gegebenenfalls\r\n- Netzwerk Offline gehen,\r\n- Geräte neu starten und danach wieder\r\n- Online gehen"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);};
        return(false);
        }
    //____________________________________________________________________________

	//////////////////////////////////////////
	// Events
	//////////////////////////////////////////
    protected override void OnLoad(EventArgs e)
        {
        // Fetches the device's parameters before the first display, so the controls start from the
        // device state rather than the designer defaults.
        RequestAllRefresh();
        // The refresh has already set the same value, so normally no CheckedChanged follows. If it
        // did change, the flag is already cleared and the handler would transmit.
        m_oChBAutoSizeFrame.Checked                     = m_oDevice_ParameterList.AutoSizeFrame;
        // base.OnLoad raises the Load event after the parameters are in place.
        base.OnLoad(e);
        }
    //----------------------------------------------------------------------------

    private void m_oTrBFrameRate_ValueChanged(object sender, System.EventArgs e)
        {
        // Ignored during refreshes, so setting Value from UpdateData_Worker does not send
        // anything.
        if (m_bUpdatingData == true)
            return;
        // The trackbar position is converted back to a device value and mirrored in the text box
        // before transmitting.
        m_oDevice_ParameterList.FrameRate  = ConvertFromTrackbar(m_oTrBFrameRate.Value);
        m_oTbFrameRate.Text             = m_oDevice_ParameterList.FrameRate.ToString();
        // Frame rate changes invalidate the measured maximum values.
        CalibrationRequired             = true;
        // ValidateAllAndTransmit starts with UpdateData(true), which parses the text box written
        // above. The trackbar value therefore reaches the device through that text.
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------

    private void m_oTrBExposureTime_ValueChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // Exposure changes do not set CalibrationRequired, unlike frame rate changes.
        m_oDevice_ParameterList.ExposureTime  = ConvertFromTrackbar(m_oTrBExposureTime.Value);
        m_oTbExposureTime.Text             = m_oDevice_ParameterList.ExposureTime.ToString();
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------

    private void m_oTrBGain_ValueChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // Gain follows the exposure pattern and does not request recalibration either.
        m_oDevice_ParameterList.Gain  = ConvertFromTrackbar(m_oTrBGain.Value);
        m_oTbGain.Text             = m_oDevice_ParameterList.Gain.ToString();
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------

    private void m_oChBAutoSizeFrame_CheckedChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // Toggling automatic framing changes the image area, so the maximum values are marked
        // stale. The refresh that follows hides or shows the size and position panel.
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------

    private void m_oChBAutoBrightness_CheckedChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // The check box is hidden and disabled by every refresh, so this runs only if Checked
        // changes outside a refresh.
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------


    //////////////////////////////////////////
    // System Properties/ Device Info
    //////////////////////////////////////////
    public void UpdateSystemProperties()
        {
        // Should only be called from Highlevel (= UpdateData)
        m_oLstVDeviceInfo.Items.Clear();
        // Assumes the device also implements IDevice_NetworkProperties; the as-cast gives null
        // otherwise.
        IDevice_NetworkProperties myMCI = (m_oDevice as IDevice_NetworkProperties);
        // Rows are rebuilt from scratch on every load refresh, and each value is read from the
        // network properties at this point.
        if (m_oDevice != null)
            {
            // The Tag of each row holds the raw property value, and the sub-item holds its display
            // text.
            AddSystemPropertyItem(Device.Translate("CommonTitle.NetworkName","Zugehörig zu Kamera-Netzwerk"),
                myMCI.NetworkName,
                myMCI.NetworkName, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.DeviceName","Gerätename"),
                myMCI.DeviceName,
                myMCI.DeviceName, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.ApplicationTypeName","Bezeichnung"),
                myMCI.ApplicationTypeName,
                myMCI.ApplicationTypeName, false);
            // The firmware row shows the text from GetApplicationVersion but keeps the raw
            // ApplicationVersion as its Tag. The required-version row below does the same.
            AddSystemPropertyItem(Device.Translate("CommonTitle.ApplicationVersion","Firmware"),
                myMCI.GetApplicationVersion(),
                myMCI.ApplicationVersion, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.CompanyDefinedName","Seriennummer"),
                myMCI.CompanyDefinedName,
                myMCI.CompanyDefinedName, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.HardwareVersion","Hardware Version"),
                myMCI.HardwareVersion,
                myMCI.HardwareVersion, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.MACAddress","MAC-Adresse"),
                myMCI.DeviceNetwork_MAC_Address,
                myMCI.DeviceNetwork_MAC_Address, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.UniqueID","Unique ID"),
                myMCI.DeviceUniqueID,
                myMCI.DeviceUniqueID, false);
            // The plug-in version is read from this assembly and has no device value, so its Tag
            // is null.
            string strDevicePlugInVersion = System.Reflection.Assembly.GetAssembly(this.GetType()).GetName().Version.ToString();
            // The assembly version is shown with a "V " prefix.
            AddSystemPropertyItem(Device.Translate("CommonTitle.DevicePlugInVersion","Geräte PlugIn Version"),
                "V " + strDevicePlugInVersion,
                null, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.RequiredPlugInVersion","Benötigte SBO..-M PlugIn Version ab"),
                myMCI.GetRequiredExecutingAssemblyVersion(),
                myMCI.RequiredExecutingAssemblyVersion, false);
            // Values that are not strings are shown through ToString and kept as the original
            // objects in the Tag.
            AddSystemPropertyItem(Device.Translate("CommonTitle.IPAddressResolution","IP-Adressvergabe"),
                myMCI.DeviceNetwork_AddressSettings.ToString(),
                myMCI.DeviceNetwork_AddressSettings, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.IPAddress","IP-Adresse"),
                myMCI.DeviceNetwork_Address,
                myMCI.DeviceNetwork_Address, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.SubnetMask","Netzmaske"),
                myMCI.DeviceNetwork_Mask,
                myMCI.DeviceNetwork_Mask, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.Gateway","Gateway"),
                myMCI.DeviceNetwork_Gateway.ToString(),
                myMCI.DeviceNetwork_Gateway, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.DataPort","Datenport"),
                myMCI.DeviceNetwork_DataPort.ToString(),
                myMCI.DeviceNetwork_DataPort, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.MessagePort","Nachrichtenport"),
                myMCI.DeviceNetwork_MessagePort.ToString(),
                myMCI.DeviceNetwork_MessagePort, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.MulticastAddress","Multicast Adresse"),
                myMCI.DeviceNetwork_Search_Address,
                myMCI.DeviceNetwork_Search_Address, false);
            AddSystemPropertyItem(Device.Translate("CommonTitle.MulticastPort","Multicast port"),
                myMCI.DeviceNetwork_Search_Port.ToString(),
                myMCI.DeviceNetwork_Search_Port, false);
            // All rows pass false for bReadOnly, so every row is drawn in the normal control text
            // color.
            AddSystemPropertyItem(Device.Translate("CommonTitle.MulticastReplyTTL","Sichtbarkeit bei Suchanfragen"),
                myMCI.DeviceNetwork_Search_TTL.ToString(),
                myMCI.DeviceNetwork_Search_TTL, false);
            }
       }
    //----------------------------------------------------------------------------


    public void AddSystemPropertyItem(string strTitel, string strValue, object oTag, bool bReadOnly)
        {
        // Adds one property row to the device info list. Read-only rows are drawn in gray text.
        ListViewItem myLVItem = new ListViewItem(strTitel);
        // The Tag keeps the unformatted value next to the displayed text; it may be null, as for
        // the plug-in version row.
        myLVItem.Tag = oTag;
        // Makes the value column use the row's ForeColor, so the read-only gray applies to the
        // whole row.
        myLVItem.UseItemStyleForSubItems = true;
        if (bReadOnly == false)
            myLVItem.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
        else
            myLVItem.ForeColor = Color.FromKnownColor(KnownColor.GrayText);
        // The value becomes the second column, under the value header set in Translate.
        myLVItem.SubItems.Add(strValue);

        // The item is still created when the list view is null, but it is then discarded.
        if (m_oLstVDeviceInfo != null)
            m_oLstVDeviceInfo.Items.Add(myLVItem);
        }
    //----------------------------------------------------------------------------

    private void m_oLstVSystemProperties_DoubleClick(object sender, System.EventArgs e)
        {
        }
   //----------------------------------------------------------------------------

    //////////////////////////////////////////
    // Validation Handler's
    //////////////////////////////////////////
    private void m_oTbFrameRate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		// Checks that the text parses as an int within the device's limits. If not, it warns,
		// restores the last accepted value and cancels the event, which keeps the focus in the
		// text box. Validated, and therefore transmission, only runs after this check passes.
		int iTmpValue, iOldValue;
        // The old value comes from the parameter list, not the text box, so a rejected entry
        // reverts to the last value the list holds.
        iOldValue           = m_oDevice_ParameterList.FrameRate;
        int iLowerLimit     = m_oDevice_ParameterList.FrameRate_Min;
        int iUpperLimit     = m_oDevice_ParameterList.FrameRate_Max;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			iTmpValue = Convert.ToInt32(m_oTbFrameRate.Text);
			// Limits are inclusive. With a minimum of 1 and a maximum of 400, both 1 and 400 pass,
			// while 0 and 401 fail.
			if (iTmpValue < iLowerLimit || iTmpValue > iUpperLimit) 
				bValidate = false;
			}
		catch 
			{
			// Convert.ToInt32 throws on empty, non-numeric or out-of-int text, and any such
			// failure counts as invalid.
			bValidate = false;
			}
		if (bValidate==false)
			{
            MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			m_oTbFrameRate.Text = iOldValue.ToString();
			// Cancelling keeps the focus in the box and suppresses Validated, so nothing is
			// transmitted for the rejected entry.
			e.Cancel = true;
			};
		}
	//----------------------------------------------------------------------------

    private void m_oTbFrameRate_Validated(object sender, System.EventArgs e)
		{
        // Frame rate changes invalidate the measured maximum values, so a new calibration is
        // requested.
        m_oDevice_ParameterList.FrameRate  = Convert.ToInt32(m_oTbFrameRate.Text);
        // If this changes the trackbar position, ValueChanged is raised while m_bUpdatingData is
        // false, so the trackbar handler also converts and transmits before the call below.
        m_oTrBFrameRate.Value           = ConvertToTrackbar(m_oDevice_ParameterList.FrameRate);
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTbExposureTime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		int iTmpValue, iOldValue;
        // Same check as for the frame rate, using the exposure limits from the parameter list.
        iOldValue           = m_oDevice_ParameterList.ExposureTime;
        int iLowerLimit     = m_oDevice_ParameterList.ExposureTime_Min;
        int iUpperLimit     = m_oDevice_ParameterList.ExposureTime_Max;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			iTmpValue = Convert.ToInt32(m_oTbExposureTime.Text);
			if (iTmpValue < iLowerLimit || iTmpValue > iUpperLimit) 
				bValidate = false;
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate==false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			// Reverting the text to the list value means the box again holds a value that passes
			// this check.
			m_oTbExposureTime.Text = iOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbExposureTime_Validated(object sender, System.EventArgs e)
		{
        // The value reaches the parameter list through UpdateData(true) inside
        // ValidateAllAndTransmit.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTbGain_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		int iTmpValue, iOldValue;
        // Same check as for the frame rate, using the gain limits.
        iOldValue           = m_oDevice_ParameterList.Gain;
        int iLowerLimit     = m_oDevice_ParameterList.Gain_Min;
        int iUpperLimit     = m_oDevice_ParameterList.Gain_Max;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			iTmpValue = Convert.ToInt32(m_oTbGain.Text);
			if (iTmpValue < iLowerLimit || iTmpValue > iUpperLimit)
				bValidate = false;
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate==false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			m_oTbGain.Text = iOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbGain_Validated(object sender, System.EventArgs e)
		{
        // Gain changes do not request recalibration.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTbFrameWidth_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
        int iTmpValue, iOldValue;
        // Same check, using the width limits. Width and height are only transmitted while
        // automatic framing is off, because the save path skips them otherwise.
        iOldValue           = m_oDevice_ParameterList.FrameWidth;
        int iLowerLimit     = m_oDevice_ParameterList.FrameWidth_Min;
        int iUpperLimit     = m_oDevice_ParameterList.FrameWidth_Max;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			iTmpValue = Convert.ToInt32(m_oTbFrameWidth.Text);
			if (iTmpValue < iLowerLimit || iTmpValue > iUpperLimit) 
				bValidate = false;
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate==false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			m_oTbFrameWidth.Text = iOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbFrameWidth_Validated(object sender, System.EventArgs e)
		{
        // Changing the image area invalidates the measured maximum values.
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTbFrameHeight_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		int iTmpValue, iOldValue;
        // Same check, using the height limits.
        iOldValue           = m_oDevice_ParameterList.FrameHeight;
        int iLowerLimit     = m_oDevice_ParameterList.FrameHeight_Min;
        int iUpperLimit     = m_oDevice_ParameterList.FrameHeight_Max;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			iTmpValue = Convert.ToInt32(m_oTbFrameHeight.Text);
			if (iTmpValue < iLowerLimit || iTmpValue > iUpperLimit) 
				bValidate = false;
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate==false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			m_oTbFrameHeight.Text = iOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbFrameHeight_Validated(object sender, System.EventArgs e)
		{
        // Height also changes the image area and marks the maximum values stale, like width.
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTbPosition_X_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		int iTmpValue, iOldValue;
        // Same check, using the X position limits.
        iOldValue           = m_oDevice_ParameterList.Position_X;
        int iLowerLimit     = m_oDevice_ParameterList.Position_X_Min;
        int iUpperLimit     = m_oDevice_ParameterList.Position_X_Max;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			iTmpValue = Convert.ToInt32(m_oTbPosition_X.Text);
			if (iTmpValue < iLowerLimit || iTmpValue > iUpperLimit) 
				bValidate = false;
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate==false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			m_oTbPosition_X.Text = iOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbPosition_X_Validated(object sender, System.EventArgs e)
        {
        // Position changes do not set CalibrationRequired, unlike width and height.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTbPosition_Y_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		int iTmpValue, iOldValue;
        // Same check, using the Y position limits.
        iOldValue           = m_oDevice_ParameterList.Position_Y;
        int iLowerLimit     = m_oDevice_ParameterList.Position_Y_Min;
        int iUpperLimit     = m_oDevice_ParameterList.Position_Y_Max;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			iTmpValue = Convert.ToInt32(m_oTbPosition_Y.Text);
			if (iTmpValue < iLowerLimit || iTmpValue > iUpperLimit) 
				bValidate = false;
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate==false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			m_oTbPosition_Y.Text = iOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbPosition_Y_Validated(object sender, System.EventArgs e)
        {
        // Transmits like the other position box, without requesting recalibration.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oCmBImageQuality_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        // Ignored during refreshes, because Translate and UpdateData_Worker set the index
        // programmatically.
        if (m_bUpdatingData == true)
            return;
        // Image quality changes request recalibration. The index sent follows the reversed item
        // order from Translate.
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTbRecordTriggerDelay_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		// The delay uses long limits, with three bounds. Values below Min or above Max_Uncertain
		// are rejected. Values above Max, and only in pre-trigger mode, are accepted with a
		// warning icon.
		long lTmpValue, lOldValue;
        lOldValue = m_oDevice_ParameterList.RecordTriggerDelay;
        long lLowerLimit                        = m_oDevice_ParameterList.RecordTriggerDelay_Min;
        long lErrLimit                          = m_oDevice_ParameterList.RecordTriggerDelay_Max;
        long lUpperLimit                        = m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			lTmpValue = Convert.ToInt64(m_oTbRecordTriggerDelay.Text);
			// Example with Min 0, Max 500 and Max_Uncertain 2000: 1500 in pre mode is accepted
			// with a warning, 1500 in post mode is accepted silently, and 2500 or -1 is rejected.
			if (lTmpValue < lLowerLimit || lTmpValue > lUpperLimit) 
				bValidate = false;
            else
                if ((lTmpValue > lErrLimit) && (m_oDevice_ParameterList.RecordTriggerPrePost ==-1))
                    {
                    // The warning depends on the pre/post value stored in the list, not on the
                    // radio button currently shown.
                    m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, Device.Translate("Device_PropertyCtrl.ParaErr2","Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                    m_oRecordTriggerDelay_ErrorProvider.SetIconAlignment(m_oLblRecordTriggerDelay, ErrorIconAlignment.MiddleRight);
                    }
                else
                    m_oRecordTriggerDelay_ErrorProvider.SetError(m_oLblRecordTriggerDelay, "");
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate == false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			// Only the rejection path reverts the text; the warning path keeps the typed value.
			m_oTbRecordTriggerDelay.Text = lOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbRecordTriggerDelay_Validated(object sender, System.EventArgs e)
        {
        // The delay reaches the list through UpdateData(true). The final load inside
        // ValidateAllAndTransmit checks the warning again against the device's read-back value.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oTrBRecordTriggerDelay_ValueChanged(object sender, System.EventArgs e)
		{
        if (m_bUpdatingData == true)
            return;
        // Reverses the divide-by-100 scaling chosen in UpdateData_Worker. The test must stay
        // identical to the one used there.
        if ((m_oDevice_ParameterList.RecordTriggerDelay_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordTriggerDelay_Min > int.MinValue))
            m_oDevice_ParameterList.RecordTriggerDelay  = ConvertFromTrackbar(m_oTrBRecordTriggerDelay.Value);
        else
            m_oDevice_ParameterList.RecordTriggerDelay  = ConvertFromTrackbar(m_oTrBRecordTriggerDelay.Value)*100;
        // In the scaled branch, position 35455 converts back to about 50,000,000 and becomes about
        // 5,000,000,000 after the multiplication by 100. The text box then shows that full value.
        m_oTbRecordTriggerDelay.Text                    = m_oDevice_ParameterList.RecordTriggerDelay.ToString();
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oRBtnRecordTriggerDelay_Pre_CheckedChanged(object sender, System.EventArgs e)
		{
        if (m_bUpdatingData == true)
            return;
        // Both radio buttons fire CheckedChanged on one switch, so one change transmits twice.
        CalibrationRequired             = true;
        // Runs for each of the two CheckedChanged events that one switch between the buttons
        // raises.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oRBtnRecordTriggerDelay_Post_CheckedChanged(object sender, System.EventArgs e)
		{
        if (m_bUpdatingData == true)
            return;
        // Same as the pre button handler; the save path reads the post button to decide between 1
        // and -1.
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oCmBRecordType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
        if (m_bUpdatingData == true)
            return;
        // Record type changes request recalibration. The refresh then hides the duration panels
        // for the single image type.
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------

    private void m_oTrBRecordDuration_ValueChanged(object sender, System.EventArgs e)
		{
        if (m_bUpdatingData == true)
            return;
        // Reverses the divide-by-100 scaling chosen in UpdateData_Worker. The test must stay
        // identical to the one used there.
        if ((m_oDevice_ParameterList.RecordDuration_Max_Uncertain < int.MaxValue) && (m_oDevice_ParameterList.RecordDuration_Min > int.MinValue))
            m_oDevice_ParameterList.RecordDuration      = ConvertFromTrackbar(m_oTrBRecordDuration.Value);
        else
            m_oDevice_ParameterList.RecordDuration      = ConvertFromTrackbar(m_oTrBRecordDuration.Value)*100;
        // The text box gets the converted value before transmitting, because UpdateData(true)
        // parses it back from there.
        m_oTbRecordDuration.Text                        = m_oDevice_ParameterList.RecordDuration.ToString();
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------

    private void m_oTbRecordDuration_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{ //Validiere ob im zulässigen Gültigkeitsbereich
		// Values above Max_Uncertain are rejected, while values between Max and Max_Uncertain are
		// accepted with a warning icon.
		long lTmpValue, lOldValue;
        lOldValue = m_oDevice_ParameterList.RecordDuration;
        long lLowerLimit                        = m_oDevice_ParameterList.RecordDuration_Min;
        long lErrLimit                          = m_oDevice_ParameterList.RecordDuration_Max;
        long lUpperLimit                        = m_oDevice_ParameterList.RecordDuration_Max_Uncertain;
		bool bValidate = true;
		e.Cancel = false;
		try
			{
			lTmpValue = Convert.ToInt64(m_oTbRecordDuration.Text);
			// Example with Min 1, Max 2000 and Max_Uncertain 3000: 2500 passes with the warning
			// icon, while 3500 and 0 are rejected.
			if (lTmpValue < lLowerLimit || lTmpValue > lUpperLimit) 
				bValidate = false;
            else
                if (lTmpValue > lErrLimit)
                    {
                    m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, Device.Translate("Device_PropertyCtrl.ParaErr2","Wert ist Ausserhalb der sicheren Grenzen, dies kann zu einer unvollständigen Aufnahme führen"));
                    m_oRecordDuration_ErrorProvider.SetIconAlignment(m_oLblRecordDuration, ErrorIconAlignment.MiddleRight);
                    }
                else
                    m_oRecordDuration_ErrorProvider.SetError(m_oLblRecordDuration, "");
			}
		catch 
			{
			bValidate = false;
			}
		if (bValidate == false)
			{
			MessageBox.Show(Device.Translate("Device_PropertyCtrl.ParaErr1","Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"),Device.Translate("DialogTitle.Error","Fehler"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			// Reverts to the list value and cancels, so Validated does not run and nothing is
			// sent.
			m_oTbRecordDuration.Text = lOldValue.ToString();
			e.Cancel = true;
			};
        }
	//----------------------------------------------------------------------------

    private void m_oTbRecordDuration_Validated(object sender, System.EventArgs e)
        {
        // The parsed duration is stored by UpdateData(true) at the start of
        // ValidateAllAndTransmit.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oCmBFrameRateUnit_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // The combo is disabled by every refresh, so this runs only if the selection changes
        // outside a refresh. A unit change still marks the maximum values stale.
        CalibrationRequired             = true;
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oCmBRecordDurationType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // Switching duration type does not request recalibration. The refresh shows or hides the
        // fixed-length input.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oCmBRecordRepeat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // The repeat combo is disabled by every refresh, so this only fires if the selection
        // changes outside a refresh.
        ValidateAllAndTransmit();
        }
	//----------------------------------------------------------------------------

    private void m_oCmBLightCtrl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        if (m_bUpdatingData == true)
            return;
        // Light control changes are transmitted without requesting recalibration.
        ValidateAllAndTransmit();
        }
    //----------------------------------------------------------------------------

    private void m_oBtnCalibrate_Click(object sender, System.EventArgs e)
        {   // invoke Calibration dialog
        // No dialog is opened without a device.
        if (m_oDevice == null)
            return;
        // The dialog receives the device itself. ShowDialog blocks until the dialog closes, so the
        // result below is final.
        Device_Calibrate_Dlg myDlg  = new Device_Calibrate_Dlg(m_oDevice);
        myDlg.ShowDialog();
        // The calibration warning is cleared only after a successful run. Parameters are re-read
        // in either case, because the dialog may have changed them on the device.
        if (myDlg.CalibrationSuccessfull == true)
            CalibrationRequired     = false;
        // The request's result is not checked here, and the refresh runs either way.
        RequestParameters();
        UpdateData(false);
        }
	//____________________________________________________________________________





  private void m_oTrBFrameRate_Scroll(object sender, System.EventArgs e)
    {
   	
    }
	//____________________________________________________________________________
	}
	//________________________________________________________________________________
}
//________________________________________________________________________________
