using System;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    partial class Device_PropertyCtrl
    {

        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice Device
        {
            get
            {
                return m_oDevice;
            }
        }

        protected Device_Device m_oDevice = null;
        protected Device_ParameterList m_oDevice_ParameterList = null;

        protected bool m_bCalibrationRequired = false;
        protected bool m_bUpdatingData = false;

        protected bool m_bDisplayPropertyDialogMode = false;
        protected int m_iDisplay_Style = 0;    // 0 = Full Property Control, 1 = Property - Transmission, 2 = Folder - Approval

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabControl m_oPropertyTabCtrl;
        private TabPage m_oPropTab_Video;
        private ErrorProvider m_oRecordDuration_ErrorProvider;
        private ErrorProvider m_oRecordTriggerDelay_ErrorProvider;
        private TabPage m_oPropTab_DeviceInfo;
        private ListView m_oLstVDeviceInfo;
        private ColumnHeader m_oColTitelProperty;
        private ColumnHeader m_oColTitelValue;
        private ErrorProvider m_oCalibration_ErrorProvider;
        private TabPage m_oPropTab_IOSettings;
        private Label m_oLblTriggerInput;
        private ComboBox m_oCmBTriggerInput;
        private Label m_oLblAutoBrightness;
        private Panel m_oPnlRecordDurationAll;
        private Panel m_oPnlRecordDuration;
        private TextBox m_oTbRecordDuration;
        private TrackBar m_oTrBRecordDuration;
        private Label m_oLblRecordDuration_Limit;
        private Label m_oLblRecordDuration;
        private Label m_oLblRecordDurationType;
        private ComboBox m_oCmBRecordDurationType;
        private Label m_oLblRecordDuration_Limit_Calibration;
        private Button m_oBtnCalibrate;
        private RadioButton m_oRBtnRecordTriggerDelay_Pre;
        private Panel m_oPnlSizePos;
        private Label m_oLblPosition_Y;
        private TextBox m_oTbPosition_X;
        private TextBox m_oTbPosition_Y;
        private Label m_oLblFrameWidth;
        private Label m_oLblFrameWidth_Limit;
        private Label m_oLblFrameHeight_Limit;
        private Label m_oLblPosition_X_Limit;
        private Label m_oLblPosition_Y_Limit;
        private Label m_oLblPosition_X;
        private TextBox m_oTbFrameWidth;
        private TextBox m_oTbFrameHeight;
        private Label m_oLblFrameHeight;
        private Panel m_oPnlBrightness;
        private ComboBox m_oCmBLightCtrl;
        private Label m_oLblLightCtrl;
        private TextBox m_oTbExposureTime;
        private Label m_oLblExposureTime_Limit;
        private TrackBar m_oTrBExposureTime;
        private Label m_oLblExposureTime;
        private Label m_oLblGain_Limit;
        private Label m_oLblGain;
        private TextBox m_oTbGain;
        private TrackBar m_oTrBGain;
        private CheckBox m_oChBAutoSizeFrame;
        private TrackBar m_oTrBFrameRate;
        private Label m_oLblFrameRate_Limit;
        private Label m_oLblFrameRate;
        private TextBox m_oTbFrameRate;
        private CheckBox m_oChBAutoBrightness;
        private TextBox m_oTbRecordTriggerDelay;
        private Label m_oLblRecordTriggerDelay;
        private ComboBox m_oCmBImageQuality;
        private Label m_oLblImageQuality;
        private RadioButton m_oRBtnRecordTriggerDelay_Post;
        private Label m_oLblRecordTriggerDelay_Limit;
        private TrackBar m_oTrBRecordTriggerDelay;
        private ComboBox m_oCmBFrameRateUnit;
        private Label m_oLblRecordType;
        private ComboBox m_oCmBRecordType;
        private Label m_oLblRecordRepeat;
        private ComboBox m_oCmBRecordRepeat;
        private Label m_oLblCalibrate;
        private Label m_oLblRecordRepeat_MaxNumRecords;
        private TextBox m_oTbRecordRepeat_MaxNumRecords;
        private CheckBox m_oChBDualSlopeMode;
        private Panel m_oPnlDualSlopeMode;
        private TrackBar m_oTrBDualSlopeResetLevel;
        private TrackBar m_oTrBDualSlopeResetTime;
        private TextBox m_oTbDualSlopeResetLevel;
        private Label m_oLblDualSlopeResetLevel_Limit;
        private Label m_oLblDualSlopeResetLevel;
        private TextBox m_oTbDualSlopeResetTime;
        private Label m_oLblDualSlopeResetTime_Limit;
        private Label m_oLblDualSlopeResetTime;

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                base.Dispose(disposing);
                return;
            }

            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 oHelpHost = (m_oDevice as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102);
            if (oHelpHost != null)
            {
                oHelpHost.RemoveHelpSupport(this);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }

            if (m_oDevice != null)
            {
                if (m_oDevice.Translation_Host != null)
                    m_oDevice.Translation_Host.LanguageChanged -= new EventHandler(this.OnLanguageChanged);

                m_oDevice.RecordStatusChanged -= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceRecordStatusEventHandler(OnRecordStatusChanged);
                m_oDevice.DeviceStatusChanged -= new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceStatusEventHandler(OnDeviceStatusChanged);
            }

            m_oDevice = null;

            // verwaltete Ressourcen löschen
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // nicht verwaltete Ressourcen löschen
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
            this.m_oChBDualSlopeMode = new System.Windows.Forms.CheckBox();
            this.m_oPnlDualSlopeMode = new System.Windows.Forms.Panel();
            this.m_oTrBDualSlopeResetLevel = new System.Windows.Forms.TrackBar();
            this.m_oTbDualSlopeResetLevel = new System.Windows.Forms.TextBox();
            this.m_oLblDualSlopeResetLevel_Limit = new System.Windows.Forms.Label();
            this.m_oLblDualSlopeResetLevel = new System.Windows.Forms.Label();
            this.m_oTrBDualSlopeResetTime = new System.Windows.Forms.TrackBar();
            this.m_oTbDualSlopeResetTime = new System.Windows.Forms.TextBox();
            this.m_oLblDualSlopeResetTime_Limit = new System.Windows.Forms.Label();
            this.m_oLblDualSlopeResetTime = new System.Windows.Forms.Label();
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
            this.m_oLblRecordRepeat_MaxNumRecords = new System.Windows.Forms.Label();
            this.m_oTbRecordRepeat_MaxNumRecords = new System.Windows.Forms.TextBox();
            this.m_oPropTab_DeviceInfo = new System.Windows.Forms.TabPage();
            this.m_oLstVDeviceInfo = new System.Windows.Forms.ListView();
            this.m_oColTitelProperty = new System.Windows.Forms.ColumnHeader();
            this.m_oColTitelValue = new System.Windows.Forms.ColumnHeader();
            this.m_oPropertyTabCtrl = new System.Windows.Forms.TabControl();
            this.m_oPropTab_IOSettings = new System.Windows.Forms.TabPage();
            this.m_oCmBTriggerInput = new System.Windows.Forms.ComboBox();
            this.m_oLblTriggerInput = new System.Windows.Forms.Label();
            this.m_oRecordDuration_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_oRecordTriggerDelay_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_oCalibration_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_oPropTab_Video.SuspendLayout();
            this.m_oPnlRecordDurationAll.SuspendLayout();
            this.m_oPnlRecordDuration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordDuration)).BeginInit();
            this.m_oPnlSizePos.SuspendLayout();
            this.m_oPnlBrightness.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBExposureTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBGain)).BeginInit();
            this.m_oPnlDualSlopeMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBDualSlopeResetLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBDualSlopeResetTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBFrameRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordTriggerDelay)).BeginInit();
            this.m_oPropTab_DeviceInfo.SuspendLayout();
            this.m_oPropertyTabCtrl.SuspendLayout();
            this.m_oPropTab_IOSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oRecordDuration_ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oRecordTriggerDelay_ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oCalibration_ErrorProvider)).BeginInit();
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
            this.m_oPropTab_Video.Controls.Add(this.m_oChBDualSlopeMode);
            this.m_oPropTab_Video.Controls.Add(this.m_oPnlDualSlopeMode);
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
            this.m_oPropTab_Video.Controls.Add(this.m_oLblRecordRepeat_MaxNumRecords);
            this.m_oPropTab_Video.Controls.Add(this.m_oTbRecordRepeat_MaxNumRecords);
            this.m_oPropTab_Video.Location = new System.Drawing.Point(4, 22);
            this.m_oPropTab_Video.Name = "m_oPropTab_Video";
            this.m_oPropTab_Video.Size = new System.Drawing.Size(430, 651);
            this.m_oPropTab_Video.TabIndex = 0;
            this.m_oPropTab_Video.Text = "Video";
            // 
            // m_oLblAutoBrightness
            // 
            this.m_oLblAutoBrightness.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblAutoBrightness.Location = new System.Drawing.Point(7, 338);
            this.m_oLblAutoBrightness.Name = "m_oLblAutoBrightness";
            this.m_oLblAutoBrightness.Size = new System.Drawing.Size(160, 21);
            this.m_oLblAutoBrightness.TabIndex = 47;
            this.m_oLblAutoBrightness.Text = "Helligkeitssteuerung";
            this.m_oLblAutoBrightness.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPnlRecordDurationAll
            // 
            this.m_oPnlRecordDurationAll.Controls.Add(this.m_oPnlRecordDuration);
            this.m_oPnlRecordDurationAll.Controls.Add(this.m_oLblRecordDurationType);
            this.m_oPnlRecordDurationAll.Controls.Add(this.m_oCmBRecordDurationType);
            this.m_oPnlRecordDurationAll.Location = new System.Drawing.Point(7, 162);
            this.m_oPnlRecordDurationAll.Name = "m_oPnlRecordDurationAll";
            this.m_oPnlRecordDurationAll.Size = new System.Drawing.Size(408, 48);
            this.m_oPnlRecordDurationAll.TabIndex = 38;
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
            this.m_oLblRecordDurationType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.m_oLblRecordDuration_Limit_Calibration.Location = new System.Drawing.Point(263, 130);
            this.m_oLblRecordDuration_Limit_Calibration.Name = "m_oLblRecordDuration_Limit_Calibration";
            this.m_oLblRecordDuration_Limit_Calibration.Size = new System.Drawing.Size(120, 24);
            this.m_oLblRecordDuration_Limit_Calibration.TabIndex = 37;
            this.m_oLblRecordDuration_Limit_Calibration.Text = "Maximum: ca. 2s";
            this.m_oLblRecordDuration_Limit_Calibration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oBtnCalibrate
            // 
            this.m_oBtnCalibrate.Location = new System.Drawing.Point(167, 130);
            this.m_oBtnCalibrate.Name = "m_oBtnCalibrate";
            this.m_oBtnCalibrate.Size = new System.Drawing.Size(88, 24);
            this.m_oBtnCalibrate.TabIndex = 36;
            this.m_oBtnCalibrate.Text = "Ermitteln...";
            this.m_oBtnCalibrate.Click += new System.EventHandler(this.m_oBtnCalibrate_Click);
            // 
            // m_oRBtnRecordTriggerDelay_Pre
            // 
            this.m_oRBtnRecordTriggerDelay_Pre.Location = new System.Drawing.Point(167, 258);
            this.m_oRBtnRecordTriggerDelay_Pre.Name = "m_oRBtnRecordTriggerDelay_Pre";
            this.m_oRBtnRecordTriggerDelay_Pre.Size = new System.Drawing.Size(224, 16);
            this.m_oRBtnRecordTriggerDelay_Pre.TabIndex = 44;
            this.m_oRBtnRecordTriggerDelay_Pre.Text = "vor Signal   (an Eingang E0, E1)";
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
            this.m_oPnlSizePos.Location = new System.Drawing.Point(15, 540);
            this.m_oPnlSizePos.Name = "m_oPnlSizePos";
            this.m_oPnlSizePos.Size = new System.Drawing.Size(400, 105);
            this.m_oPnlSizePos.TabIndex = 51;
            // 
            // m_oLblPosition_Y
            // 
            this.m_oLblPosition_Y.Location = new System.Drawing.Point(8, 77);
            this.m_oLblPosition_Y.Name = "m_oLblPosition_Y";
            this.m_oLblPosition_Y.Size = new System.Drawing.Size(144, 20);
            this.m_oLblPosition_Y.TabIndex = 9;
            this.m_oLblPosition_Y.Text = "Position Y";
            this.m_oLblPosition_Y.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbPosition_X
            // 
            this.m_oTbPosition_X.Location = new System.Drawing.Point(152, 53);
            this.m_oTbPosition_X.Name = "m_oTbPosition_X";
            this.m_oTbPosition_X.Size = new System.Drawing.Size(72, 20);
            this.m_oTbPosition_X.TabIndex = 7;
            this.m_oTbPosition_X.Text = "0";
            this.m_oTbPosition_X.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbPosition_X_Validating);
            this.m_oTbPosition_X.Validated += new System.EventHandler(this.m_oTbPosition_X_Validated);
            // 
            // m_oTbPosition_Y
            // 
            this.m_oTbPosition_Y.Location = new System.Drawing.Point(152, 77);
            this.m_oTbPosition_Y.Name = "m_oTbPosition_Y";
            this.m_oTbPosition_Y.Size = new System.Drawing.Size(72, 20);
            this.m_oTbPosition_Y.TabIndex = 10;
            this.m_oTbPosition_Y.Text = "0";
            this.m_oTbPosition_Y.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbPosition_Y_Validating);
            this.m_oTbPosition_Y.Validated += new System.EventHandler(this.m_oTbPosition_Y_Validated);
            // 
            // m_oLblFrameWidth
            // 
            this.m_oLblFrameWidth.Location = new System.Drawing.Point(8, 5);
            this.m_oLblFrameWidth.Name = "m_oLblFrameWidth";
            this.m_oLblFrameWidth.Size = new System.Drawing.Size(144, 20);
            this.m_oLblFrameWidth.TabIndex = 0;
            this.m_oLblFrameWidth.Text = "Breite";
            this.m_oLblFrameWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblFrameWidth_Limit
            // 
            this.m_oLblFrameWidth_Limit.Location = new System.Drawing.Point(224, 5);
            this.m_oLblFrameWidth_Limit.Name = "m_oLblFrameWidth_Limit";
            this.m_oLblFrameWidth_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblFrameWidth_Limit.TabIndex = 2;
            this.m_oLblFrameWidth_Limit.Text = "2 - 640";
            this.m_oLblFrameWidth_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblFrameHeight_Limit
            // 
            this.m_oLblFrameHeight_Limit.Location = new System.Drawing.Point(224, 29);
            this.m_oLblFrameHeight_Limit.Name = "m_oLblFrameHeight_Limit";
            this.m_oLblFrameHeight_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblFrameHeight_Limit.TabIndex = 5;
            this.m_oLblFrameHeight_Limit.Text = "3 - 480";
            this.m_oLblFrameHeight_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblPosition_X_Limit
            // 
            this.m_oLblPosition_X_Limit.Location = new System.Drawing.Point(224, 53);
            this.m_oLblPosition_X_Limit.Name = "m_oLblPosition_X_Limit";
            this.m_oLblPosition_X_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblPosition_X_Limit.TabIndex = 8;
            this.m_oLblPosition_X_Limit.Text = "0 - 640";
            this.m_oLblPosition_X_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblPosition_Y_Limit
            // 
            this.m_oLblPosition_Y_Limit.Location = new System.Drawing.Point(224, 77);
            this.m_oLblPosition_Y_Limit.Name = "m_oLblPosition_Y_Limit";
            this.m_oLblPosition_Y_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblPosition_Y_Limit.TabIndex = 11;
            this.m_oLblPosition_Y_Limit.Text = "0 - 480";
            this.m_oLblPosition_Y_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblPosition_X
            // 
            this.m_oLblPosition_X.Location = new System.Drawing.Point(8, 53);
            this.m_oLblPosition_X.Name = "m_oLblPosition_X";
            this.m_oLblPosition_X.Size = new System.Drawing.Size(144, 20);
            this.m_oLblPosition_X.TabIndex = 6;
            this.m_oLblPosition_X.Text = "Position X";
            this.m_oLblPosition_X.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbFrameWidth
            // 
            this.m_oTbFrameWidth.Location = new System.Drawing.Point(152, 5);
            this.m_oTbFrameWidth.Name = "m_oTbFrameWidth";
            this.m_oTbFrameWidth.Size = new System.Drawing.Size(72, 20);
            this.m_oTbFrameWidth.TabIndex = 1;
            this.m_oTbFrameWidth.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbFrameWidth_Validating);
            this.m_oTbFrameWidth.Validated += new System.EventHandler(this.m_oTbFrameWidth_Validated);
            // 
            // m_oTbFrameHeight
            // 
            this.m_oTbFrameHeight.Location = new System.Drawing.Point(152, 29);
            this.m_oTbFrameHeight.Name = "m_oTbFrameHeight";
            this.m_oTbFrameHeight.Size = new System.Drawing.Size(72, 20);
            this.m_oTbFrameHeight.TabIndex = 4;
            this.m_oTbFrameHeight.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbFrameHeight_Validating);
            this.m_oTbFrameHeight.Validated += new System.EventHandler(this.m_oTbFrameHeight_Validated);
            // 
            // m_oLblFrameHeight
            // 
            this.m_oLblFrameHeight.Location = new System.Drawing.Point(8, 29);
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
            this.m_oPnlBrightness.Location = new System.Drawing.Point(15, 354);
            this.m_oPnlBrightness.Name = "m_oPnlBrightness";
            this.m_oPnlBrightness.Size = new System.Drawing.Size(400, 85);
            this.m_oPnlBrightness.TabIndex = 49;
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
            this.m_oTbExposureTime.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbExposureTime_Validating);
            this.m_oTbExposureTime.Validated += new System.EventHandler(this.m_oTbExposureTime_Validated);
            // 
            // m_oLblExposureTime_Limit
            // 
            this.m_oLblExposureTime_Limit.Location = new System.Drawing.Point(224, 8);
            this.m_oLblExposureTime_Limit.Name = "m_oLblExposureTime_Limit";
            this.m_oLblExposureTime_Limit.Size = new System.Drawing.Size(80, 20);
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
            // m_oChBDualSlopeMode
            // 
            this.m_oChBDualSlopeMode.AutoSize = true;
            this.m_oChBDualSlopeMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oChBDualSlopeMode.Location = new System.Drawing.Point(7, 446);
            this.m_oChBDualSlopeMode.Name = "m_oChBDualSlopeMode";
            this.m_oChBDualSlopeMode.Size = new System.Drawing.Size(349, 17);
            this.m_oChBDualSlopeMode.TabIndex = 18;
            this.m_oChBDualSlopeMode.Text = "Überbelichtungskorrektur: Helligkeit der Pixel rücksetzen";
            this.m_oChBDualSlopeMode.UseVisualStyleBackColor = true;
            this.m_oChBDualSlopeMode.CheckedChanged += new System.EventHandler(this.m_oChBDualSlopeMode_CheckedChanged);
            // 
            // m_oPnlDualSlopeMode
            // 
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oTrBDualSlopeResetLevel);
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oTbDualSlopeResetLevel);
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oLblDualSlopeResetLevel_Limit);
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oLblDualSlopeResetLevel);
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oTrBDualSlopeResetTime);
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oTbDualSlopeResetTime);
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oLblDualSlopeResetTime_Limit);
            this.m_oPnlDualSlopeMode.Controls.Add(this.m_oLblDualSlopeResetTime);
            this.m_oPnlDualSlopeMode.Location = new System.Drawing.Point(15, 465);
            this.m_oPnlDualSlopeMode.Name = "m_oPnlDualSlopeMode";
            this.m_oPnlDualSlopeMode.Size = new System.Drawing.Size(400, 52);
            this.m_oPnlDualSlopeMode.TabIndex = 19;
            // 
            // m_oTrBDualSlopeResetLevel
            // 
            this.m_oTrBDualSlopeResetLevel.AutoSize = false;
            this.m_oTrBDualSlopeResetLevel.Location = new System.Drawing.Point(304, 2);
            this.m_oTrBDualSlopeResetLevel.Name = "m_oTrBDualSlopeResetLevel";
            this.m_oTrBDualSlopeResetLevel.Size = new System.Drawing.Size(96, 24);
            this.m_oTrBDualSlopeResetLevel.TabIndex = 24;
            this.m_oTrBDualSlopeResetLevel.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBDualSlopeResetLevel.ValueChanged += new System.EventHandler(this.m_oTrBDualSlopeResetLevel_ValueChanged);
            // 
            // m_oTbDualSlopeResetLevel
            // 
            this.m_oTbDualSlopeResetLevel.Location = new System.Drawing.Point(152, 1);
            this.m_oTbDualSlopeResetLevel.Name = "m_oTbDualSlopeResetLevel";
            this.m_oTbDualSlopeResetLevel.Size = new System.Drawing.Size(72, 20);
            this.m_oTbDualSlopeResetLevel.TabIndex = 21;
            this.m_oTbDualSlopeResetLevel.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbDualSlopeResetLevel_Validating);
            this.m_oTbDualSlopeResetLevel.Validated += new System.EventHandler(this.m_oTbDualSlopeResetLevel_Validated);
            // 
            // m_oLblDualSlopeResetLevel_Limit
            // 
            this.m_oLblDualSlopeResetLevel_Limit.Location = new System.Drawing.Point(224, 1);
            this.m_oLblDualSlopeResetLevel_Limit.Name = "m_oLblDualSlopeResetLevel_Limit";
            this.m_oLblDualSlopeResetLevel_Limit.Size = new System.Drawing.Size(80, 20);
            this.m_oLblDualSlopeResetLevel_Limit.TabIndex = 22;
            this.m_oLblDualSlopeResetLevel_Limit.Text = "33 - 8265us";
            this.m_oLblDualSlopeResetLevel_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDualSlopeResetLevel
            // 
            this.m_oLblDualSlopeResetLevel.Location = new System.Drawing.Point(8, 1);
            this.m_oLblDualSlopeResetLevel.Name = "m_oLblDualSlopeResetLevel";
            this.m_oLblDualSlopeResetLevel.Size = new System.Drawing.Size(142, 20);
            this.m_oLblDualSlopeResetLevel.TabIndex = 20;
            this.m_oLblDualSlopeResetLevel.Text = "Auf Helligkeit [in %]";
            this.m_oLblDualSlopeResetLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTrBDualSlopeResetTime
            // 
            this.m_oTrBDualSlopeResetTime.AutoSize = false;
            this.m_oTrBDualSlopeResetTime.Location = new System.Drawing.Point(304, 26);
            this.m_oTrBDualSlopeResetTime.Name = "m_oTrBDualSlopeResetTime";
            this.m_oTrBDualSlopeResetTime.Size = new System.Drawing.Size(96, 24);
            this.m_oTrBDualSlopeResetTime.TabIndex = 23;
            this.m_oTrBDualSlopeResetTime.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBDualSlopeResetTime.ValueChanged += new System.EventHandler(this.m_oTrBDualSlopeResetTime_ValueChanged);
            // 
            // m_oTbDualSlopeResetTime
            // 
            this.m_oTbDualSlopeResetTime.Location = new System.Drawing.Point(152, 26);
            this.m_oTbDualSlopeResetTime.Name = "m_oTbDualSlopeResetTime";
            this.m_oTbDualSlopeResetTime.Size = new System.Drawing.Size(72, 20);
            this.m_oTbDualSlopeResetTime.TabIndex = 18;
            this.m_oTbDualSlopeResetTime.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbDualSlopeResetTime_Validating);
            this.m_oTbDualSlopeResetTime.Validated += new System.EventHandler(this.m_oTbDualSlopeResetTime_Validated);
            // 
            // m_oLblDualSlopeResetTime_Limit
            // 
            this.m_oLblDualSlopeResetTime_Limit.Location = new System.Drawing.Point(224, 26);
            this.m_oLblDualSlopeResetTime_Limit.Name = "m_oLblDualSlopeResetTime_Limit";
            this.m_oLblDualSlopeResetTime_Limit.Size = new System.Drawing.Size(80, 20);
            this.m_oLblDualSlopeResetTime_Limit.TabIndex = 19;
            this.m_oLblDualSlopeResetTime_Limit.Text = "33 - 8265us";
            this.m_oLblDualSlopeResetTime_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDualSlopeResetTime
            // 
            this.m_oLblDualSlopeResetTime.Location = new System.Drawing.Point(8, 26);
            this.m_oLblDualSlopeResetTime.Name = "m_oLblDualSlopeResetTime";
            this.m_oLblDualSlopeResetTime.Size = new System.Drawing.Size(142, 20);
            this.m_oLblDualSlopeResetTime.TabIndex = 17;
            this.m_oLblDualSlopeResetTime.Text = "Bei Belichtungzeitpunkt [%]";
            this.m_oLblDualSlopeResetTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oChBAutoSizeFrame
            // 
            this.m_oChBAutoSizeFrame.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oChBAutoSizeFrame.Location = new System.Drawing.Point(7, 522);
            this.m_oChBAutoSizeFrame.Name = "m_oChBAutoSizeFrame";
            this.m_oChBAutoSizeFrame.Size = new System.Drawing.Size(376, 17);
            this.m_oChBAutoSizeFrame.TabIndex = 50;
            this.m_oChBAutoSizeFrame.Text = "Automatische Anpassung des Bildausschnitts";
            this.m_oChBAutoSizeFrame.CheckedChanged += new System.EventHandler(this.m_oChBAutoSizeFrame_CheckedChanged);
            // 
            // m_oTrBFrameRate
            // 
            this.m_oTrBFrameRate.AutoSize = false;
            this.m_oTrBFrameRate.Location = new System.Drawing.Point(159, 34);
            this.m_oTrBFrameRate.Name = "m_oTrBFrameRate";
            this.m_oTrBFrameRate.Size = new System.Drawing.Size(264, 24);
            this.m_oTrBFrameRate.TabIndex = 30;
            this.m_oTrBFrameRate.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_oTrBFrameRate.ValueChanged += new System.EventHandler(this.m_oTrBFrameRate_ValueChanged);
            // 
            // m_oLblFrameRate_Limit
            // 
            this.m_oLblFrameRate_Limit.Location = new System.Drawing.Point(239, 10);
            this.m_oLblFrameRate_Limit.Name = "m_oLblFrameRate_Limit";
            this.m_oLblFrameRate_Limit.Size = new System.Drawing.Size(72, 20);
            this.m_oLblFrameRate_Limit.TabIndex = 28;
            this.m_oLblFrameRate_Limit.Text = "1-400";
            this.m_oLblFrameRate_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblFrameRate
            // 
            this.m_oLblFrameRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblFrameRate.Location = new System.Drawing.Point(7, 10);
            this.m_oLblFrameRate.Name = "m_oLblFrameRate";
            this.m_oLblFrameRate.Size = new System.Drawing.Size(160, 20);
            this.m_oLblFrameRate.TabIndex = 26;
            this.m_oLblFrameRate.Text = "Bildrate";
            this.m_oLblFrameRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbFrameRate
            // 
            this.m_oTbFrameRate.Location = new System.Drawing.Point(167, 10);
            this.m_oTbFrameRate.Name = "m_oTbFrameRate";
            this.m_oTbFrameRate.Size = new System.Drawing.Size(72, 20);
            this.m_oTbFrameRate.TabIndex = 27;
            this.m_oTbFrameRate.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbFrameRate_Validating);
            this.m_oTbFrameRate.Validated += new System.EventHandler(this.m_oTbFrameRate_Validated);
            // 
            // m_oChBAutoBrightness
            // 
            this.m_oChBAutoBrightness.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oChBAutoBrightness.Location = new System.Drawing.Point(167, 330);
            this.m_oChBAutoBrightness.Name = "m_oChBAutoBrightness";
            this.m_oChBAutoBrightness.Size = new System.Drawing.Size(248, 24);
            this.m_oChBAutoBrightness.TabIndex = 48;
            this.m_oChBAutoBrightness.Text = "Automatische Helligkeitssteuerung";
            this.m_oChBAutoBrightness.CheckedChanged += new System.EventHandler(this.m_oChBAutoBrightness_CheckedChanged);
            // 
            // m_oTbRecordTriggerDelay
            // 
            this.m_oTbRecordTriggerDelay.Location = new System.Drawing.Point(167, 218);
            this.m_oTbRecordTriggerDelay.Name = "m_oTbRecordTriggerDelay";
            this.m_oTbRecordTriggerDelay.Size = new System.Drawing.Size(72, 20);
            this.m_oTbRecordTriggerDelay.TabIndex = 40;
            this.m_oTbRecordTriggerDelay.Text = "0";
            this.m_oTbRecordTriggerDelay.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbRecordTriggerDelay_Validating);
            this.m_oTbRecordTriggerDelay.Validated += new System.EventHandler(this.m_oTbRecordTriggerDelay_Validated);
            // 
            // m_oLblRecordTriggerDelay
            // 
            this.m_oLblRecordTriggerDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblRecordTriggerDelay.Location = new System.Drawing.Point(23, 218);
            this.m_oLblRecordTriggerDelay.Name = "m_oLblRecordTriggerDelay";
            this.m_oLblRecordTriggerDelay.Size = new System.Drawing.Size(144, 20);
            this.m_oLblRecordTriggerDelay.TabIndex = 39;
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
            this.m_oCmBImageQuality.Location = new System.Drawing.Point(167, 66);
            this.m_oCmBImageQuality.Name = "m_oCmBImageQuality";
            this.m_oCmBImageQuality.Size = new System.Drawing.Size(248, 21);
            this.m_oCmBImageQuality.TabIndex = 32;
            this.m_oCmBImageQuality.SelectedIndexChanged += new System.EventHandler(this.m_oCmBImageQuality_SelectedIndexChanged);
            // 
            // m_oLblImageQuality
            // 
            this.m_oLblImageQuality.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblImageQuality.Location = new System.Drawing.Point(7, 66);
            this.m_oLblImageQuality.Name = "m_oLblImageQuality";
            this.m_oLblImageQuality.Size = new System.Drawing.Size(160, 21);
            this.m_oLblImageQuality.TabIndex = 31;
            this.m_oLblImageQuality.Text = "Bildqualität";
            this.m_oLblImageQuality.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oRBtnRecordTriggerDelay_Post
            // 
            this.m_oRBtnRecordTriggerDelay_Post.Location = new System.Drawing.Point(167, 242);
            this.m_oRBtnRecordTriggerDelay_Post.Name = "m_oRBtnRecordTriggerDelay_Post";
            this.m_oRBtnRecordTriggerDelay_Post.Size = new System.Drawing.Size(224, 16);
            this.m_oRBtnRecordTriggerDelay_Post.TabIndex = 43;
            this.m_oRBtnRecordTriggerDelay_Post.Text = "nach Signal (an Eingang E0, E1)";
            this.m_oRBtnRecordTriggerDelay_Post.CheckedChanged += new System.EventHandler(this.m_oRBtnRecordTriggerDelay_Post_CheckedChanged);
            // 
            // m_oLblRecordTriggerDelay_Limit
            // 
            this.m_oLblRecordTriggerDelay_Limit.Location = new System.Drawing.Point(239, 218);
            this.m_oLblRecordTriggerDelay_Limit.Name = "m_oLblRecordTriggerDelay_Limit";
            this.m_oLblRecordTriggerDelay_Limit.Size = new System.Drawing.Size(80, 20);
            this.m_oLblRecordTriggerDelay_Limit.TabIndex = 41;
            this.m_oLblRecordTriggerDelay_Limit.Text = "1 ms";
            this.m_oLblRecordTriggerDelay_Limit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTrBRecordTriggerDelay
            // 
            this.m_oTrBRecordTriggerDelay.AutoSize = false;
            this.m_oTrBRecordTriggerDelay.Location = new System.Drawing.Point(319, 218);
            this.m_oTrBRecordTriggerDelay.Name = "m_oTrBRecordTriggerDelay";
            this.m_oTrBRecordTriggerDelay.Size = new System.Drawing.Size(96, 24);
            this.m_oTrBRecordTriggerDelay.TabIndex = 42;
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
            this.m_oCmBFrameRateUnit.Location = new System.Drawing.Point(311, 10);
            this.m_oCmBFrameRateUnit.Name = "m_oCmBFrameRateUnit";
            this.m_oCmBFrameRateUnit.Size = new System.Drawing.Size(104, 21);
            this.m_oCmBFrameRateUnit.TabIndex = 29;
            this.m_oCmBFrameRateUnit.SelectedIndexChanged += new System.EventHandler(this.m_oCmBFrameRateUnit_SelectedIndexChanged);
            // 
            // m_oLblRecordType
            // 
            this.m_oLblRecordType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblRecordType.Location = new System.Drawing.Point(7, 98);
            this.m_oLblRecordType.Name = "m_oLblRecordType";
            this.m_oLblRecordType.Size = new System.Drawing.Size(160, 21);
            this.m_oLblRecordType.TabIndex = 33;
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
            this.m_oCmBRecordType.Location = new System.Drawing.Point(167, 98);
            this.m_oCmBRecordType.Name = "m_oCmBRecordType";
            this.m_oCmBRecordType.Size = new System.Drawing.Size(248, 21);
            this.m_oCmBRecordType.TabIndex = 34;
            this.m_oCmBRecordType.SelectedIndexChanged += new System.EventHandler(this.m_oCmBRecordType_SelectedIndexChanged);
            // 
            // m_oLblRecordRepeat
            // 
            this.m_oLblRecordRepeat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblRecordRepeat.Location = new System.Drawing.Point(23, 282);
            this.m_oLblRecordRepeat.Name = "m_oLblRecordRepeat";
            this.m_oLblRecordRepeat.Size = new System.Drawing.Size(144, 21);
            this.m_oLblRecordRepeat.TabIndex = 45;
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
            this.m_oCmBRecordRepeat.Location = new System.Drawing.Point(167, 282);
            this.m_oCmBRecordRepeat.Name = "m_oCmBRecordRepeat";
            this.m_oCmBRecordRepeat.Size = new System.Drawing.Size(224, 21);
            this.m_oCmBRecordRepeat.TabIndex = 46;
            this.m_oCmBRecordRepeat.SelectedIndexChanged += new System.EventHandler(this.m_oCmBRecordRepeat_SelectedIndexChanged);
            // 
            // m_oLblCalibrate
            // 
            this.m_oLblCalibrate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblCalibrate.Location = new System.Drawing.Point(23, 130);
            this.m_oLblCalibrate.Name = "m_oLblCalibrate";
            this.m_oLblCalibrate.Size = new System.Drawing.Size(144, 24);
            this.m_oLblCalibrate.TabIndex = 35;
            this.m_oLblCalibrate.Text = "Maximalwerte";
            this.m_oLblCalibrate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblRecordRepeat_MaxNumRecords
            // 
            this.m_oLblRecordRepeat_MaxNumRecords.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblRecordRepeat_MaxNumRecords.Location = new System.Drawing.Point(23, 304);
            this.m_oLblRecordRepeat_MaxNumRecords.Name = "m_oLblRecordRepeat_MaxNumRecords";
            this.m_oLblRecordRepeat_MaxNumRecords.Size = new System.Drawing.Size(144, 20);
            this.m_oLblRecordRepeat_MaxNumRecords.TabIndex = 39;
            this.m_oLblRecordRepeat_MaxNumRecords.Text = "Max. Anzahl Aufnahmen";
            this.m_oLblRecordRepeat_MaxNumRecords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbRecordRepeat_MaxNumRecords
            // 
            this.m_oTbRecordRepeat_MaxNumRecords.Location = new System.Drawing.Point(167, 304);
            this.m_oTbRecordRepeat_MaxNumRecords.Name = "m_oTbRecordRepeat_MaxNumRecords";
            this.m_oTbRecordRepeat_MaxNumRecords.Size = new System.Drawing.Size(72, 20);
            this.m_oTbRecordRepeat_MaxNumRecords.TabIndex = 40;
            this.m_oTbRecordRepeat_MaxNumRecords.Text = "0";
            this.m_oTbRecordRepeat_MaxNumRecords.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbRecordRepeat_MaxNumRecords_Validating);
            this.m_oTbRecordRepeat_MaxNumRecords.Validated += new System.EventHandler(this.m_oTbRecordRepeat_MaxNumRecords_Validated);
            // 
            // m_oPropTab_DeviceInfo
            // 
            this.m_oPropTab_DeviceInfo.Controls.Add(this.m_oLstVDeviceInfo);
            this.m_oPropTab_DeviceInfo.Location = new System.Drawing.Point(4, 22);
            this.m_oPropTab_DeviceInfo.Name = "m_oPropTab_DeviceInfo";
            this.m_oPropTab_DeviceInfo.Size = new System.Drawing.Size(430, 651);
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
            this.m_oLstVDeviceInfo.Size = new System.Drawing.Size(430, 580);
            this.m_oLstVDeviceInfo.TabIndex = 0;
            this.m_oLstVDeviceInfo.UseCompatibleStateImageBehavior = false;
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
            this.m_oPropertyTabCtrl.Controls.Add(this.m_oPropTab_IOSettings);
            this.m_oPropertyTabCtrl.Controls.Add(this.m_oPropTab_DeviceInfo);
            this.m_oPropertyTabCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPropertyTabCtrl.ItemSize = new System.Drawing.Size(42, 18);
            this.m_oPropertyTabCtrl.Location = new System.Drawing.Point(5, 5);
            this.m_oPropertyTabCtrl.Name = "m_oPropertyTabCtrl";
            this.m_oPropertyTabCtrl.SelectedIndex = 0;
            this.m_oPropertyTabCtrl.Size = new System.Drawing.Size(438, 677);
            this.m_oPropertyTabCtrl.TabIndex = 0;
            // 
            // m_oPropTab_IOSettings
            // 
            this.m_oPropTab_IOSettings.AutoScroll = true;
            this.m_oPropTab_IOSettings.Controls.Add(this.m_oCmBTriggerInput);
            this.m_oPropTab_IOSettings.Controls.Add(this.m_oLblTriggerInput);
            this.m_oPropTab_IOSettings.Location = new System.Drawing.Point(4, 22);
            this.m_oPropTab_IOSettings.Name = "m_oPropTab_IOSettings";
            this.m_oPropTab_IOSettings.Size = new System.Drawing.Size(430, 651);
            this.m_oPropTab_IOSettings.TabIndex = 3;
            this.m_oPropTab_IOSettings.Text = "E/A";
            // 
            // m_oCmBTriggerInput
            // 
            this.m_oCmBTriggerInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBTriggerInput.Items.AddRange(new object[] {
            "Sehr hoch",
            "Hoch",
            "Mittel",
            "Niedrig"});
            this.m_oCmBTriggerInput.Location = new System.Drawing.Point(171, 32);
            this.m_oCmBTriggerInput.Name = "m_oCmBTriggerInput";
            this.m_oCmBTriggerInput.Size = new System.Drawing.Size(248, 21);
            this.m_oCmBTriggerInput.TabIndex = 8;
            this.m_oCmBTriggerInput.SelectedIndexChanged += new System.EventHandler(this.m_oCmBTriggerInput_SelectedIndexChanged);
            // 
            // m_oLblTriggerInput
            // 
            this.m_oLblTriggerInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblTriggerInput.Location = new System.Drawing.Point(11, 32);
            this.m_oLblTriggerInput.Name = "m_oLblTriggerInput";
            this.m_oLblTriggerInput.Size = new System.Drawing.Size(160, 21);
            this.m_oLblTriggerInput.TabIndex = 7;
            this.m_oLblTriggerInput.Text = "Triggereingang und -Typ";
            this.m_oLblTriggerInput.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.Name = "Device_PropertyCtrl";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(448, 687);
            this.m_oPropTab_Video.ResumeLayout(false);
            this.m_oPropTab_Video.PerformLayout();
            this.m_oPnlRecordDurationAll.ResumeLayout(false);
            this.m_oPnlRecordDuration.ResumeLayout(false);
            this.m_oPnlRecordDuration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordDuration)).EndInit();
            this.m_oPnlSizePos.ResumeLayout(false);
            this.m_oPnlSizePos.PerformLayout();
            this.m_oPnlBrightness.ResumeLayout(false);
            this.m_oPnlBrightness.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBExposureTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBGain)).EndInit();
            this.m_oPnlDualSlopeMode.ResumeLayout(false);
            this.m_oPnlDualSlopeMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBDualSlopeResetLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBDualSlopeResetTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBFrameRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oTrBRecordTriggerDelay)).EndInit();
            this.m_oPropTab_DeviceInfo.ResumeLayout(false);
            this.m_oPropertyTabCtrl.ResumeLayout(false);
            this.m_oPropTab_IOSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_oRecordDuration_ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oRecordTriggerDelay_ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oCalibration_ErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
